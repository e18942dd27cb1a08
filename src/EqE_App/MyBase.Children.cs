/*
 * Positions a node's children inside its box and manages the child list that this layout walks.
 * Calc_Xs and Calc_Ys each take a snapshot array of the children. They compute a starting offset
 * from the margins and the alignment or orientation, then step through the children and write each
 * one's myLoc_X or myLoc_Y. Children that are docked, drawn on top or diagram types are skipped or
 * handed to their own docking routines. The remaining members add, find, compare and remove
 * children, and merge parsed attributes into _myAttr. Removal always goes through RemoveMe, which
 * takes the item off whatever list holds it and clears its parent.
 */
using System;
using System.Collections.Generic;

using static DebugStuff.Global;
using static DebugStuff.MyDebug;

namespace EqE_App {
    public abstract partial class MyBase : MyUniveralBase {

        // the backgrounColor, and the GradientDirection
        public eGradientDir _myGradientDirection = eGradientDir.vert;
        public MyColor _myBorderColor = MyColors.Clear;

        // How much to expand from its MyBase_StkRect parent, in x & y
        MySize _myMargins = new MySize();

        /// <summary>
        /// Flag to turn off the visibility.
        /// </summary>
        public bool __myIsVisible = true;

        /// <summary>
        /// Flag int wherein the item displayed should remain the same size on the screen, even if the User changes a zoom level that contains that item.
        /// </summary>
        float ___myFixedScaler = 1f;

        public float PinchScaleReturn = 1f;

        public float currentScale = 1f;

        /// <summary>
        /// Sets the X of each child laid out in the flow, starting at the left margin plus an
        /// alignment offset. In Horz_LeftRight, children are placed side by side, and each step
        /// adds the child's width and a gap. Only a call with top true lays out a MyView_Stk that
        /// is drawn on top; a nested call returns false without moving anything. Children are not
        /// recursed into here.
        /// </summary>
        public bool Calc_Xs(string indent, bool top = true) {
            if (!top && myType.isMyView_Stk && ((MyView_Stk)this).drawOnTop) {
                return false;
            }

            bool debug_calcs = APP.___Debug_ShowLoc_x;
            int max_x = 0;

            if (HasChildren()) {
                int child_width = ChildrenSize_W;
                // ChildrenSize_W is taken as it stands only for Left alignment, where the total
                // width has no effect on the start. Center and Right need it fresh, so
                // CalcChildSizes recomputes it.
                if (myHorzAlign != eHorzAlign.Left) {
                    child_width = CalcChildSizes(indent, true);
                }
                if (debug_calcs) {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} --------- Calc_Xs enter --------   ChildrenSize: {ChildrenSize_str}   Margins: {myMargins.ToString()}");
                }

                int starting_x = myMargins.Width;
                // Free space left over once the children fit. It goes negative when the children
                // are wider than this box.
                int x_adjust = myWidth - child_width;
                if (debug_calcs) {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} --------- Calc_Xs --------   x_adjust: {x_adjust}    this.myWidth: {myWidth}     child_width: {child_width}  ");
                }

                // Example: myWidth 100, child_width 60 and margin width 5 give x_adjust 40. Center
                // then starts at 5 + 20 = 25, Right at 5 + 40 = 45, and Left stays at 5.
                switch (myHorzAlign) {
                    case eHorzAlign.Center:
                        starting_x += x_adjust / 2;
                        break;
                    case eHorzAlign.Right:
                        starting_x += x_adjust;
                        break;
                    case eHorzAlign.Left:
                        break;
                    default:
                        DoAssert(false, "uninitialized myHorzAlign: " + Dynamics.NamedPtr(this));
                        break;
                }
                if (debug_calcs) {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}     {myHorzAlign}   starting_x: {starting_x}  child_width: {child_width}   x_adjust: {x_adjust}");
                }

                int __x = starting_x;
                // When the children overflow, the start is clamped to 0 so they begin at the left
                // edge instead of at a negative X.
                if (__x < 0) {
                    __x = 0;
                }

                string saved_indent = indent;
                indent += "-   ";

                // Iterates over a snapshot array, so changes to the child list made by docking
                // calls do not disturb the loop.
                MyForEach<MyBase> fe = new MyForEach<MyBase>(ChildListToArray());
                while (fe.inRange) {
                    MyBase lb = fe.current;
                    bool drawnOnTop = lb is MyView_Stk && ((MyView_Stk)lb).drawOnTop;

                    // Children docked right get their own X from Do_IsDockedRight. Drawn-on-top
                    // views and diagram children are left where they are.
                    if (!lb.isDocked_Right && !drawnOnTop && !(lb is MyPageDiag) && !(lb is MyLogicalDiagBase)) {
                        int new_x = __x + lb.shifted_X;
                        if (!lb.skipCalc_XY) {
                            // A stretched multi-line text field is pinned to its parent's left
                            // margin rather than to the running X, since its width spans the
                            // parent.
                            if (lb is MyMultiLineTF && lb.isStretched_Width && lb.hasParent) {
                                lb.myLoc_X = lb._myParent.myMargins.Width;
                            } else {
                                lb.myLoc_X = new_x;
                            }
                            if (debug_calcs) {
                                DPrint($"{indent}{Dynamics.NamedPtr_rect(lb),-40} set myLoc X   __x: {__x}  shifted: {lb.shifted_X}       myMargins: {myMargins.ToString()}");
                                DPrint($"{indent}{Dynamics.NamedPtr(this),-40}  this       ");
                                DPrint($"{indent}{Dynamics.NamedPtr(lb._myParent),-40} lb._myParent");
                            }
                        }

                        if (myOrientation == eStkDir.Horz_LeftRight) {
                            MySize o_size = lb.mySize_RO;
                            // A zero width is raised to 1 here before it is added to the running
                            // X.
                            if (o_size.Width == 0) {
                                DPrint($"{indent}{Dynamics.NamedPtr_rect(lb),-40} Width is zero here");
                                o_size.SetWidth(1, indent, null);
                            }
                            __x += o_size.Width;
                            if (debug_calcs) {
                                DPrint($"{indent}{Dynamics.NamedPtr(lb._myParent),-40} __x: {__x}   o_size.Width: {o_size.Width}");
                            }

                            // Between children the parent's inner margin is the gap. After the
                            // last child the outer margin is added instead, which closes the row.
                            if (lb != ChildLast()) {
                                __x += lb._myParent.myInnerMargins.Width;
                            } else {
                                __x += lb._myParent.myMargins.Width;
                            }
                            if (debug_calcs && lb._myParent.myMargins.Width != 0) {
                                DPrint($"{indent}{Dynamics.NamedPtr_rect(lb),-40}add margins    new __x: {__x} ");
                            }

                            max_x = __x;
                            if (debug_calcs) {
                                DPrint($"{indent}{Dynamics.NamedPtr_rect(lb),-40}set max_x {max_x}  new __x: {__x} ");
                            }
                        } else {
                            // In a vertical stack nothing advances X, so max_x only tracks the
                            // rightmost child edge.
                            max_x = Math.Max(lb.myLoc_Copy.X + lb.myWidth, max_x);
                            if (debug_calcs) {
                                DPrint($"{indent}{Dynamics.NamedPtr_rect(lb),-40} B. set max_x {max_x}");
                            }
                        }
                    } else if (lb.isDocked_Right) {
                        if (debug_calcs) {
                            DPrint($"{indent}{Dynamics.NamedPtr_rect(lb),-40} isDocked_Right, re-calc X");
                        }
                        lb.Do_IsDockedRight(indent);
                    } else if (debug_calcs) {
                        DPrint($"{indent}{Dynamics.NamedPtr_rect(lb),-40} unknown ");
                    }

                    fe.next();
                }

                indent = saved_indent;
                DoAssert(myHeight != 0, "must have valid width here");
            }

            return true;
        }

        /// <summary>
        /// Vertical counterpart of Calc_Xs. The starting Y depends on myOrientation, not on
        /// myVertAlign. Vert_BotUp pushes the children to the bottom, Vert_TopDown keeps them at
        /// the top margin, and any other orientation centres them. For a MyPage or MySection, the
        /// measured content height then becomes the box height.
        /// </summary>
        public bool Calc_Ys(string indent, bool top = true) {
            bool debug_calcs = APP.Debug_Allow_DebugCalcs;

            if (!top && myType.isMyView_Stk && ((MyView_Stk)this).drawOnTop) {
                if (debug_calcs) {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}     Skip the calc on this");
                }
                return false;
            }

            int max_y = 0;

            if (HasChildren()) {
                if (debug_calcs) {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} --------- Calc_Ys enter --------   margins: {myMargins.ToString()}");
                }

                int child_height = ChildrenSize_H;
                int starting_y = myMargins.Height;
                if (debug_calcs) {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} starting_y: {starting_y}   child_height: {child_height}");
                }

                // Example: myHeight 80, child_height 50 and margin height 4 give y_adjust 30.
                // Vert_BotUp then starts at 4 + 30 = 34, Vert_TopDown at 4, and a horizontal stack
                // at 4 + 15 = 19.
                int y_adjust = myHeight - child_height;
                if (debug_calcs) {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}                   child_height: {child_height}   y_adjust: {y_adjust}");
                }

                switch (myOrientation) {
                    case eStkDir.Vert_BotUp:
                        if (debug_calcs) {
                            DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} {myVertAlign}   starting_y: {starting_y}      {myOrientation.ToString()}");
                        }
                        starting_y += y_adjust;
                        break;
                    case eStkDir.Vert_TopDown:
                        if (debug_calcs) {
                            DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} {myVertAlign}   starting_y: {starting_y}       {myOrientation.ToString()}");
                        }
                        break;
                    default:
                        if (debug_calcs) {
                            DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} {myVertAlign}   starting_y: {starting_y}       {myOrientation.ToString()}");
                        }
                        starting_y += y_adjust / 2;
                        break;
                }

                if (debug_calcs) {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} {myVertAlign}   starting_y: {starting_y}  child_height: {child_height}   y_adjust: {y_adjust}");
                }

                int __y = starting_y;
                if (debug_calcs) {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} {myVertAlign}   starting_y: {starting_y}   --------------");
                }
                // Clamped at 0 when the children are taller than the box, as in Calc_Xs.
                if (__y < 0) {
                    __y = 0;
                }

                string saved_indent = indent;
                indent += "|   ";

                MyForEach<MyBase> fe = new MyForEach<MyBase>(ChildListToArray());
                while (fe.inRange) {
                    MyBase lb = fe.current;
                    bool drawnOnTop = lb is MyView_Stk && ((MyView_Stk)lb).drawOnTop;

                    // A child whose myVertAlign is Bottom is treated like a bottom-docked one. Any
                    // child that fails this test falls to the else branch, including drawn-on-top
                    // views and diagram children.
                    if (!lb.isDocked_Bottom && lb.myVertAlign != eVertAlign.Bottom && !drawnOnTop && !(lb is MyPageDiag) && !(lb is MyLogicalDiagBase)) {
                        int new_y = __y + lb.shifted_Y;
                        if (!lb.skipCalc_XY) {
                            lb.myLoc_Y = new_y;
                            if (debug_calcs) {
                                DPrint($"{indent}{Dynamics.NamedPtr_rect(lb),-40}  set myLoc Y   __y: {__y}          this: {Dynamics.NamedPtr(this)}      shifted_Y: {shifted_Y}");
                                DPrint($"{indent}{Dynamics.NamedPtr(lb),-40}  myVertAlign: {lb.myVertAlign.ToString()}    ");
                            }
                        }

                        // Worked stack: TopDown, margin height 4, inner gap 2, child heights 10
                        // and 20. Child one sits at 4, and __y becomes 4 + 2 + 10 = 16. Child two
                        // sits at 16, and __y becomes 16 + 4 + 20 = 40. max_y ends as 40 + 4 = 44.
                        if (myOrientation == eStkDir.Vert_TopDown || myOrientation == eStkDir.Vert_BotUp) {
                            MySize o_size = lb.mySize_RO;
                            int margin = 0;
                            if (lb != ChildLast()) {
                                margin = lb._myParent.myInnerMargins.Height;
                            } else {
                                margin = lb._myParent.myMargins.Height;
                            }
                            __y += margin + o_size.Height;
                            max_y = Math.Max(__y, max_y);
                            if (debug_calcs) {
                                DPrint($"{indent}{Dynamics.NamedPtr_rect(lb),-40}  set max_y  new __y: {max_y}   {__y}");
                            }
                        } else {
                            // In a horizontal row the children share a line, so the height needed
                            // is the lowest child bottom.
                            max_y = Math.Max(lb.myLoc_Copy.Y + lb.myHeight, max_y);
                            if (debug_calcs) {
                                DPrint($"{indent}{Dynamics.NamedPtr_rect(lb),-40}B. set max_y    {max_y}    __y: {__y}");
                            }
                        }
                    } else {
                        if (debug_calcs) {
                            DPrint($"{indent}{Dynamics.NamedPtr_rect(lb),-40}  isDocked_Bottom");
                        }
                        // Reached for every child the condition above rejects, not only for docked
                        // ones.
                        lb.Do_IsDockedBottom(indent);
                    }

                    fe.next();
                }

                indent = saved_indent;
                // Adds the bottom margin. A box with no children skips this block and keeps max_y
                // at 0.
                max_y += myMargins.Height;
                if (debug_calcs) {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} --------------- done ----------------------");
                }
                DoAssert(myHeight != 0, "must have valid height here");
            }

            // Pages and sections take their height from their content. With no children, 0 is
            // passed to Set_Height.
            if (this is MyPage) {
                (this as MyPage).Set_Height(indent, max_y);
                if (debug_calcs) {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} set new h ");
                }
            }
            if (this is MySection) {
                (this as MySection).Set_Height(indent, max_y);
                if (debug_calcs) {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} set new h ");
                }
            }

            return true;
        }

        public string ToString() {
            return LB_NamedPtr;
        }

        /// <summary>
        /// Font and colour come from the node that GetChild_myNode returns. If there is none, both
        /// the result and color are null, so callers must check before use.
        /// </summary>
        public FontDef GetChildrenFontStyle(string indent, out MyColor color) {
            FontDef fontDef = null;
            color = null;

            MyNode node = GetChild_myNode();
            if (node != null) {
                fontDef = node._myFontDef;
                color = node._myFontColor;
            }
            return fontDef;
        }

        /// <summary>
        /// Falls back to a scale of 1, meaning no scaling, when no child node is found.
        /// </summary>
        public float GetChildrenZoomScaler(string indent) {
            float retVal = 1;

            MyNode node = GetChild_myNode();
            if (node != null) {
                retVal = node._myZoomScaler;
            }
            return retVal;
        }

        public string SortString() {
            return "";
        }

        /// <summary>
        /// new DateTime() is DateTime.MinValue, so every item sorts at the same time.
        /// </summary>
        public DateTime SortTime() {
            return new DateTime();
        }

        MySize ____fixed_MinSize = new MySize();
        MySize ____fixed_MaxSize = new MySize();
        MyColor ____myBackgroundColor = MyColors.Clear;

        MyArrayList<NoteShape_corner> __NoteShapeCornerList = new MyArrayList<NoteShape_corner>();

        /// <summary>
        /// _myAttr is created first and name trimming maps a null name to an empty string. Layout
        /// fields are set only once a non-zero size is known.
        /// </summary>
        public MyBase(string indent, string name, MyRectangle rect, bool read_only,
                     eStkDir dir = eStkDir.Horz_LeftRight, eHorzAlign horz = eHorzAlign.Center, eVertAlign vert = eVertAlign.Center) {

            _myAttr = new MyAttrs(this);

            //
            //  READ ONLY
            //
            savedOriginalName = name;

            LB_NamedPtr = name?.Trim(' ') ?? "";

            isReadOnly = read_only;



            // When a fixed size exists, myRect is not assigned here, so the owner line below works
            // on whatever myRect already holds.
            if (getfixed_Size() == null) {
                myRect = new MyRectangle(rect, null);
            }
            myRect.owner = this;

            // A zero-size rect returns before orientation, alignment and MyChildList are set. The
            // child accessors check MyChildList for null to cope with this.
            if (mySize_RO.Width == 0 && myHeight == 0) {
                // until we set a fixed_size, we can't validate it
                return;
            }
            DoAssert(mySize_RO.Width != 0 || myHeight != 0, "Can't have zero size here");
            myOrientation = dir;
            myHorzAlign = horz;
            myVertAlign = vert;
            MyChildList = new MyLL_MyBase(this);
        }

        public string getXml(string indent = "") {
            
            // Forwards to ML.getXml with every option switched off.
            return ML.getXml(indent, this, false, false, false, false, false);
        }
        public string getXml(string indent, bool no_color_pos = false, bool innerOnly = false, bool no_shapes = false) {
            return ML.getXml(indent, this, no_color_pos, no_color_pos, innerOnly, no_shapes);
        }

        public string getXml(string indent, ML.eGetXml getXml, bool debug_this = false) {
            return ML.getXml(indent, this, getXml, debug_this);
        }

        #region ---------------   attrs.

        /// <summary>
        /// Merges a parsed attribute set into this item. attr is changed in place, so the caller's
        /// object is altered.
        /// </summary>
        public void applyAttrs(string indent, MyAttrs attr, bool skipJustify = false) {

            if (attr.margin_x != 0 || attr.margin_y != 0) {
                // Margins are ignored for projects and pages and zeroed in attr, so the merge
                // below cannot carry them into _myAttr.
                if (!(this is MyProject || this is MyPage)) {
                    myMargins = new MySize(attr.margin_x, attr.margin_y);
                } else {
                    attr.margin_x = 0;
                    attr.margin_y = 0;
                }
            }

            // The note_shape string is parsed into corner entries and stored on this item. It is
            // then blanked so the raw string is not merged as well.
            if (APP.isValid(attr.note_shape)) {
                MyArrayList<NoteShape_corner> stkCorners = NoteShapefromAttr(indent, attr.note_shape);

                if (APP.isValid(stkCorners)) {
                    foreach (MyBase.NoteShape_corner cornerNote in stkCorners) {
                        NoteShapeCornerListAdd(indent, cornerNote);
                    }
                }

                attr.note_shape = "";
            }

            if (this._myAttr != null) {
                this._myAttr.MergeAttr(attr, skipJustify);
            } else {
                this._myAttr = new MyAttrs(attr);
            }

        }
        #endregion // ----------  attrs.


        /// <summary>
        /// obj is cast directly, so a non-MyBase argument throws InvalidCastException. Two stacks
        /// are equal when they have the same Count and each pair of children, compared recursively
        /// in order, is equal. Two empty stacks are equal because the null array skips the loop. A
        /// node defers to MyNode.Equals. Any other type returns false, even when compared with
        /// itself.
        /// </summary>
        public bool Equals(object obj) {
            MyBase comp = (MyBase)obj;
            bool retVal = false;
            if (comp != null) {
                if ((this is MyStack && comp is MyStack) && (Count == comp.Count)) {
                    retVal = true;
                    MyBase[] thisChildren = ChildListToArray();
                    MyBase[] compChildren = comp.ChildListToArray();

                    for (int i = 0; thisChildren != null && i < thisChildren.Length; i++) {
                        if (!(thisChildren[i].Equals(compChildren[i]))) {
                            retVal = false;
                            break;
                        }
                    }
                } else if (this is MyNode) {
                    retVal = ((MyNode)this).Equals(comp);
                }
            }
            return retVal;
        }

        #region -------------- Parents & Children

        #region -------------- Children related
        public MyLL_MyBase ChildList() {
            return MyChildList;
        }
        public MyBase ChildFirst() {
            if (MyChildList != null && MyChildList.Count != 0) {
                return MyChildList.First();
            }

            return null;
        }
        public MyBase ChildAt(int idx) {
            // Returns null instead of throwing when idx is at or past Count, or when the list was
            // never created.
            if (MyChildList != null && MyChildList.Count > idx) {
                return MyChildList.AtIndex(idx);
            }

            return null;
        }
        /// <summary>
        /// Returns null, not an empty array, for no children. Callers wrap it in MyForEach or guard
        /// it with APP.isValid.
        /// </summary>
        public MyBase[] ChildListToArray() {
            if (MyChildList != null && MyChildList.Count != 0) {
                return MyChildList.ToArray();
            }

            return null;
        }
        public bool Child_Contains(MyBase mb) {
            bool retVal = false;
            if (Count != 0) {
                retVal = MyChildList.Contains(mb);
            }

            return retVal;
        }

        /// <summary>
        /// Depth-first search that checks the direct children before descending, and stops at the
        /// first subtree that reports a match.
        /// </summary>
        public bool Child_Contains_recur(MyBase mb) {
            bool retVal = false;

            // first the children
            retVal = Child_Contains(mb);
            if (retVal) {
                return retVal;
            }

            // then the kids children
            if (Count != 0) {
                MyForEach<MyBase> cf = new MyForEach<MyBase>(this.ChildListToArray());
                while (cf != null && cf.inRange) {
                    retVal = cf.current.Child_Contains_recur(mb);
                    if (retVal) {
                        break;
                    }

                    cf.next();
                }
            }

            return retVal;
        }
        public MyBase ChildLast() {
            if (MyChildList != null && MyChildList.Count != 0) {
                return MyChildList.Last();
            }

            return null;
        }
        /// <summary>
        /// Returns the value of MyChildList.Remove. It is 0 when there is nothing to remove or no
        /// list.
        /// </summary>
        public int ChildRemove(MyBase which) {
            int retVal = 0;

            if (which != null && MyChildList != null && MyChildList.Count != 0) {
                DPrint_whereFrom($"{this.namedPtr} removed {which.namedPtr}");

                retVal = MyChildList.Remove(which);
            }

            return retVal;
        }

        public int ChildRemove(int which) {
            int retVal = 0;

            // Only the upper bound is checked here before the index is turned into an item and
            // removed by reference.
            if (MyChildList != null && MyChildList.Count != 0 && which < MyChildList.Count) {
                retVal = ChildRemove(ChildAt(which));
            }

            return retVal;
        }

        public void removeShapes(string indent) {
            MyBase[] sa = this.ChildListToArray();
            if (APP.isValid(sa)) {
                // Walks a snapshot backwards and removes only drawn shapes through RemoveMe, which
                // also clears each shape's parent.
                for (int i = sa.Length - 1; i >= 0; --i) {
                    if (sa[i] is MyDrawnShape) {
                        sa[i].RemoveMe(indent);
                    }
                }
            }
        }

        /// <summary>
        /// True when no node is found, or when every node found is an empty box, empty space or
        /// space. It returns false at the first node with content.
        /// </summary>
        public bool isEmpty {
            get {
                MyLinkedList<MyNode> node_list = new MyLinkedList<MyNode>("");
                if (getListOfNodes("isEmpty: ", node_list, true)) {
                    foreach (MyNode node in node_list) {
                        if (!node.isEmptyBox && !node.isEmptySpace && !node.isSpace) {
                            return false;
                        }
                    }
                }

                return true;
            }
        }
        /// <summary>
        /// True if no nodes are collected, so an item with no nodes also counts as all ones.
        /// </summary>
        public bool isAllOnes {
            get {
                MyLinkedList<MyNode> node_list = new MyLinkedList<MyNode>("");
                if (getListOfNodes("isAllOnes: ", node_list, true)) {
                    foreach (MyNode node in node_list) {
                        if (!node.isOne("")) {
                            return false;
                        }
                    }
                }

                return true;
            }
        }
        public int nodeCount {
            get {
                MyLinkedList<MyNode> node_list = new MyLinkedList<MyNode>("");
                if (getListOfNodes("isAllOnes: ", node_list, true)) {
                    return node_list.Count;
                }

                return 0;
            }
        }

        /// <summary>
        /// Each child is first detached with RemoveMe so its parent link is cleared, then the list
        /// itself is cleared.
        /// </summary>
        public void ChildClearAll(string indent) {
            if (APP.isValid(MyChildList)) {
                foreach (MyBase ptr in this.ChildListToArray()) {
                    ptr.RemoveMe(indent);
                }

                MyChildList.Clear(indent);
            }
        }
        #endregion // -------------- . Children related

        /// <summary>
        /// Removes this item from whatever list holds it, not necessarily its parent's child list,
        /// and then clears the parent. It returns the result of Remove, or -1 when the item is on
        /// no list.
        /// </summary>
        public int RemoveMe(string indent, bool debug_this = false) {
            int foundAt = -1;

            if (List_Im_On != null) {
                if (APP.Debug_Remove) {
                    DPrint_whereFrom($"{indent} {namedPtr}  <<<<<<<========== Remove ");
                }

                foundAt = List_Im_On.Remove(this);
                set_myParent(indent, null);
            }

            return foundAt;
        }

        /// <summary>
        /// Runs the LEB check removal on every child of a snapshot, leaving the decision for each
        /// child to RemoveMe_LEB_Chk.
        /// </summary>
        public void ClearMe_LEB_Chk(string indent) {
            DPrint_whereFrom($"{getDumpItStr(indent)} ");

            MyForEach<MyBase> fe = new MyForEach<MyBase>(this.ChildListToArray());
            while (fe != null && fe.inRange) {
                fe.current.RemoveMe_LEB_Chk(indent);
                fe.next();
            }
        }

        /// <summary>
        /// Tells whether removing the parent's remaining item would empty the stack. A right cell
        /// counts as last at two children, since the right cell is one of them. Other parents count
        /// as last at exactly one child. A null parent gives false.
        /// </summary>
        public static bool isLastItemOnStack(string indent, MyBase parent) {
            bool retVal = false;

            if (parent != null) {
                // this is the last child on this stack If there are only 2 children, and one is a right cell
                if (parent is MyCell && (parent as MyCell).isRightCell) {
                    if (parent.Count == 2) {
                        retVal = true;
                        DPrint($"{indent}  Last item on {parent.namedPtr} which is a Right Cell:  ");
                    }
                } else if (parent.Count == 1) {
                    retVal = true;
                    DPrint($"{indent}  Last item on {parent.namedPtr} after removing {parent.ChildFirst().namedPtr}");
                }
            }
            return retVal;
        }

        /// <summary>
        /// Convenience overload that throws away the MyBase returned through out.
        /// </summary>
        public int RemoveMe_LEB_Chk(string indent, bool forward = false, eCursorLoc orig_which = eCursorLoc.Left) {
            return RemoveMe_LEB_Chk(indent, out MyBase dont_cares, forward, orig_which);
        }

        #endregion // -------------- . Parents & Children

    }
}
