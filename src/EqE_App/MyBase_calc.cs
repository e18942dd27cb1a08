/*
 * Lays out MyBase elements within a parent-and-sibling tree. Left-docked elements get an x that
 * abuts the left sibling plus the parent margin, and stretched elements grow to the next sibling
 * or to the parent's inner edge. Row cells are lined up on one column, and children are brought to
 * a shared width or height. DoStretched_recurse sizes each node before descending into its
 * children, so a child sees its parent's new size. The sibling-based steps read the locations
 * siblings hold at call time. AlignChild_h ends by recording the children height, possibly
 * shrinking this element, and then running paren and sibling matching.
 */
using System;
using System.Linq;
using System.Drawing.Design;

using Microsoft.VisualBasic;

using DebugStuff;

namespace EqE_App
{
    public abstract partial class MyBase : MyUniveralBase
    {      
        /// <summary>
        /// Sets myLoc_X for a left-docked element that has a parent; without a parent or left
        /// docking nothing changes. In a horizontal parent any child after the first starts at its
        /// left sibling's right edge, and every case then adds the parent's margin width. Example:
        /// left sibling top-right X 120 and parent margin 4 give x 124, while the first child gets
        /// 4.
        /// </summary>
        internal void Do_IsDockedLeft(string indent)
        {
            bool debug_this = APP.Debug_Allow_DebugCalcs;

            //carry my parent's x margin forward
            if (hasParent && isDocked_Left)
            {
                int x_offset = _myParent.myMargins.Width;
                // If this element is not on the list, IndexOf gives -1 and fails the myIndex > 0
                // test below, so it is placed like a first child.
                var myIndex = List_Im_On.IndexOf(this);

                if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} {Dynamics.NamedPtr_rect(this._myParent)}"); }

                int x = 0;

                // Any child after the first in a horizontal parent takes its x from the left sibling;
                // the first child starts from the parent margin alone.
                if (_myParent.myOrientation == eStkDir.Horz_LeftRight && myIndex > 0)
                {
                    //look at the sib on my left (previous) and move over to it's right boundary
                    //also add in x margin
                    MyBase sibling_l = this.List_Im_On.AtIndex(myIndex - 1);

                    //don't base my x on a drawOnTop MyView_Stk
                    if (!sibling_l.myType.isMyView_Stk || !((MyView_Stk)(sibling_l)).drawOnTop)
                    {
                        // When the left sibling is a drawOnTop MyView_Stk this line is skipped and
                        // x stays 0, so only the parent margin is used.
                        x = sibling_l.myTopRight.X;

                        if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(sibling_l),-40} isDocked_Left  use sibling right {x}"); }
                    }
                    
                }

                // The margin is added on every path, so a first child is inset from the parent's
                // left edge by the same amount a later child is spaced from its sibling.
                x += x_offset;

                myLoc_X = x;

                if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} isDocked_Left  Set location x: {x}"); }


                // The clamp to zero applies only when myLoc_Copy is not valid; with a valid copy,
                // negative coordinates are kept. It also clamps Y, which this method does not
                // otherwise set.
                if (!myLoc_Copy.IsValid())
                {
                    //if my (x, y) is negative, round it at zero
                    if (myLoc_X < 0)
                    {
                        myLoc_X = 0;
                    }

                    if (myLoc_Y < 0)
                    {
                        myLoc_Y = 0;
                    }

                    if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} Round to zero from negative: "); }

                }


            }

        }



        /// <summary>
        /// Entry point for stretching: starts the recursion with top true, so the node it is called
        /// on is processed even when it is a drawOnTop stack.
        /// </summary>
        private bool CalcStretchedSizes(string indent)
        {

            bool result = DoStretched_recurse(indent, top: true);

            return result;
        }

        /// <summary>
        /// Sizes this node's width and height from its parent and siblings, then recurses into a
        /// snapshot of its children with a deeper indent and top false. The value returned is true
        /// only when some child's call returned true.
        /// </summary>
        private bool DoStretched_recurse(string indent, bool top = true)
        {
            bool result = false;

            //skip calcs on drawOnTops during recursion
            if (!top && myType.isMyView_Stk && ((MyView_Stk)this).drawOnTop)
            {
                // Returning here also skips the recursion at the end, so the whole subtree under a
                // non-top drawOnTop stack is left unstretched.
                MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  Skip the calc on this");
                return result;
            }

            bool debug_this = APP.Debug_Allow_DebugCalcs;

            if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} {ChildrenSize_str}"); }

            if (hasParent)
            {
                
                // The position on List_Im_On picks the sibling to the right (for width) or below
                // (for height) that bounds the stretch.
                var myIndex = List_Im_On.IndexOf(this);

                
                var par_margin_w = _myParent.myMargins.Width;
                var par_w = _myParent.myWidth;
                
                int newWidth = 0;

                // Width has two cases. In a horizontal parent with a sibling to the right, the
                // width reaches that sibling, unless percentage_Width is non-zero, in which case
                // nothing is changed here. The last child, or any child of a non-horizontal
                // parent, instead fills to the parent's inner right edge.
                if (isStretched_Width)
                { 
                    //width stretching
                    if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  isStretched_Right: par_w {par_w}"); }

                    //stretch char in a horz parent like a stack..      
                    if (this._myParent.myOrientation == eStkDir.Horz_LeftRight && myIndex + 1 < List_Im_On.Count)
                    {
                        //Let individual stretch char control that accept their own percentages.
                        if (this.percentage_Width == 0)
                        {

                            //attach to right sibling
                            MyBase sibling_r = List_Im_On.AtIndex(myIndex + 1);

                            // A drawOnTop sibling does not bound the width; newWidth stays 0 and
                            // the fallback below keeps the current width.
                            if (!sibling_r.myType.isMyView_Stk || !((MyView_Stk)(sibling_r)).drawOnTop)
                            {
                                if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} sibling to right: {Dynamics.NamedPtr_rect(sibling_r)}"); }

                                // Gap between the two left edges. Example: sibling X 200 and my X
                                // 50 give 150, and with parent margin 4 the next step makes it
                                // 142.
                                newWidth = sibling_r.myLoc_Copy.X - myLoc_Copy.X;
                            }


                            // Margins are subtracted only from a positive gap, so a zero gap from
                            // a skipped sibling is not turned negative here.
                            if (newWidth > 0)
                            {
                                //The sibling to the right has a non-zero x, offset it by 2 parent margins.
                                newWidth -= 2 * par_margin_w;
                            }

                            // Falls back to the current width when the sibling sits at or left of
                            // this element or the margins consume the gap. Example: gap 6 with
                            // margin 4 gives 6 - 8 = -2, so myWidth is kept.
                            if (newWidth < 1)
                            {
                                //The sibling to the right is either myself, not valid or has zero width. 
                                newWidth = myWidth;
                            }

                            // The floor of 1 covers the case where the fallback width itself is
                            // zero.
                            newWidth = Math.Max(newWidth, 1);



                            if (debug_this || newWidth == 0)
                            {
                                MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  here B   w: {newWidth}");
                            }

                            // The bool from Set_Width_aspectChk only gates the log line; nothing
                            // else depends on it.
                            if (Set_Width_aspectChk(indent, newWidth))
                            {
                                if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} isStretched_Right set width: w {newWidth}"); }
                            }



                        }

                    }
                    else
                    {
                        //just attach to parent

                        newWidth = par_w - 2 * par_margin_w - myLoc_Copy.X;
                        // The width above is the parent width less both margins and this element's
                        // x. Example: parent 300, margin 4, x 10 give 282. Unlike the sibling case
                        // there is no fallback to the current width, only the floor of 1.
                        newWidth = Math.Max(newWidth, 1);

                        if (debug_this || newWidth == 0)
                        {
                            MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  Set_Width_aspectChk  {newWidth}");

                            MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  par_w {par_w}  par_margin_w {par_margin_w} this.myLoc_Copy.X {myLoc_Copy.X}");
                        }

                        if (Set_Width_aspectChk(indent, newWidth))
                        {
                            if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} isStretched_Right set width: w {newWidth}"); }
                        }
                    }

                }//if (this.isStretched_Right)
                else
                {
                    if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  NOT isStretched_Right: par_w {par_w}       {ChildrenSize_str}"); }
                }




                //height stretching
                var par_margin_h = _myParent.myMargins.Height;
                // Height stretching uses the parent's height and vertical margin, independent of
                // the width result above, although both come from the same myIndex.
                var par_h = _myParent.myHeight;

                int newHeight = 0;


                // Height stretches only for isStretched_Bottom; the branch then splits on whether
                // the parent is horizontal.
                if (isStretched_Bottom)
                {
                    if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  isStretched_Height: par_h {par_h}"); }

                    // In a non-horizontal parent the element grows to the top of the sibling
                    // below, or to the parent's height if it is the last child.
                    if (_myParent.myOrientation != eStkDir.Horz_LeftRight)
                    {
                        if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} isStretched_Height    this._myParent.myOrientation != eStkDir.Horz_LeftRight"); }

                        //attach to sibling below
                        if (myIndex + 1 < List_Im_On.Count)
                        {
                            MyBase sibling_d = List_Im_On.AtIndex(myIndex + 1);

                            if (!sibling_d.myType.isMyView_Stk || !((MyView_Stk)(sibling_d)).drawOnTop)
                            {
                                // Distance between the two tops. A drawOnTop sibling leaves
                                // newHeight 0, and the Max below then keeps the current height.
                                newHeight = sibling_d.myLoc_Copy.Y - myLoc_Copy.Y;

                            }
                        }
                        else
                        {
                            //stretch to bottom of thy parent
                            newHeight = _myParent.myHeight - myLoc_Copy.Y;
                        }

                        //within its vertical parent, stretch char substracts 2 times my parent margin_h
                        newHeight = Math.Max(newHeight - par_margin_h * 2, myHeight);


                        // Example: sibling below at Y 180, my Y 40, parent margin 5 give 140 - 10
                        // = 130. The Max with myHeight means this branch never shrinks the
                        // element. RematchChild_forVert runs only when Set_Height_aspectChk
                        // returns true.
                        if (Set_Height_aspectChk(indent, newHeight))
                        {
                            if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} isStretched_Bottom set height: {newHeight}"); }

                            RematchChild_forVert(indent, debug_this);

                        }


                    }
                    else if (_myParent.myOrientation == eStkDir.Horz_LeftRight) //my parent's orientation is horz.
                    {
                        //boundry stretch height is the same as the parent height.
                        newHeight = par_h;
                        // In a horizontal parent the height becomes the parent's full height, with
                        // no margin subtracted, and is never below the current height.
                        newHeight = Math.Max(newHeight, myHeight);


                        if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} isStretched_Bottom check if set height: {newHeight}     par_h: {par_h}"); }


                        // Once the height has changed, the width is recomputed from an aspect
                        // ratio, but only for a stack holding a single child or for an entity-icon
                        // node; other elements keep their width.
                        if (Set_Height_aspectChk(indent, newHeight))
                        {
                            if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} isStretched_Top/Bottom set height: {newHeight}"); }

                            //stretch an individual stack
                            if (this is MyStack)
                            {
                                if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} here A"); }

                                if (((MyStack)this).isSingleChildStack(indent, out MyBase child))
                                {
                                    if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} here B  {Dynamics.NamedPtr_rect(child)}"); }

                                    if (child != null)
                                    {
                                        //we need to keep the aspect ratio constant
                                        float aspectRatio = (float)child.myWidth / child.myHeight;

                                        // The ratio comes from the child's current size. Example:
                                        // child 40x20 gives ratio 2, so a new height of 30 gives
                                        // width 60. The cast truncates any fraction.
                                        var _newWidth = (int)(newHeight * aspectRatio);

                                        if (Set_Width_aspectChk(indent, _newWidth))
                                        {
                                            //nothing
                                        }

                                        if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} here C  {Dynamics.NamedPtr_rect(child)}"); }
                                    }

                                }

                            }
                            else if (this is MyNode)
                            {
                                MyNode node = (MyNode)this;

                                if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} here D  {Dynamics.NamedPtr_rect(node)}"); }

                                if (node.isEntityIcon())
                                {
                                    if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} here D  {Dynamics.NamedPtr_rect(node)}"); }

                                    //we need to keep the aspect ratio constant
                                    float aspectRatio = (float)node.myOriginalSize.Width / node.myOriginalSize.Height;

                                    // The ratio comes from myOriginalSize, not the current size,
                                    // so the truncation from each earlier resize does not feed
                                    // into the next one. Example: original 16x12 with height 24
                                    // gives width 32.
                                    var _newWidth = (int)(newHeight * aspectRatio);

                                    if (Set_Width_aspectChk(indent, _newWidth))
                                    {
                                        //nothing
                                    }



                                }
                            }

                        }
                    }



                }//if (this.isStretched_Height)

            }


            //continue to call children recursively
            if (HasChildren())
            {
                // Children are walked from an array snapshot with top false, so each drawOnTop
                // stack child is skipped along with its subtree.
                MyForEach<MyBase> _forEach = new MyForEach<MyBase>(ChildListToArray());

                while (_forEach.inRange)
                {
                    if (_forEach.current.DoStretched_recurse(indent + "   ", top: false))
                    {
                        result = true; 
                    }
                    _forEach.next();
                }
            }

            return result;
        }



        /// <summary>
        /// Lines up the first column of the rows in this element's section. One pass finds the
        /// largest x among each row's LeftCell, Comment or Drawing, and a second pass gives that
        /// maximum to Set_X_MinChk on each of those cells. Example: x values 30, 45 and 38 make 45
        /// the value passed to all three. Other child types are ignored, and with no section
        /// nothing happens.
        /// </summary>
        private void AlignEqLabel_Xs(string indent, bool debug_this)
        {
            if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} Align Cells AFTER EqLabels"); }

            int col_1_max_x = 0;

            //define col_1_max_x
            var mySection = GetChild_mySection();
            if (mySection != null)
            {
                MyForEach<MyBase> _forEach = new MyForEach<MyBase>(mySection.ChildListToArray());

                while (_forEach.inRange)
                {
                    MyBase current = _forEach.current;

                    if (current is MyEqRow)
                    {
                        col_1_max_x = Math.Max(col_1_max_x, ((MyEqRow)current).LeftCell.myX);
                    }

                    if (current is MyEqRowCmt)
                    {
                        col_1_max_x = Math.Max(col_1_max_x, ((MyEqRowCmt)current).Comment.myX);
                    }

                    if (current is MyEqRowDrw)
                    {
                        col_1_max_x = Math.Max(col_1_max_x, ((MyEqRowDrw)current).Drawing.myX);
                    }

                    _forEach.next();
                }



                // A second walk is needed because the column x is known only after every row has
                // been seen.
                MyForEach<MyBase> _forEach2 = new MyForEach<MyBase>(mySection.ChildListToArray());

                while (_forEach2.inRange)
                {
                    MyBase current = _forEach2.current;

                    MyBase cell = null;

                    if (current is MyEqRow)
                    {
                        cell = ((MyEqRow)current).LeftCell;
                    }

                    if (current is MyEqRowCmt)
                    {
                        cell = ((MyEqRowCmt)current).Comment;
                    }

                    if (current is MyEqRowDrw)
                    {
                        cell = ((MyEqRowDrw)current).Drawing;
                    }

                    if (cell != null)
                    {
                        // cell stays null for children that are not one of the three row types, so
                        // only those rows are adjusted.
                        cell.Set_X_MinChk(indent, col_1_max_x);
                    }

                    _forEach2.next();
                }
            }

        }


        /// <summary>
        /// Gives children a common width. The first pass takes the widest child. The second pass
        /// resizes each child whose width differs and is not marked doNotAlign, keeping its height
        /// and capping the width at myW, then rematches the child's own children horizontally.
        /// </summary>
        private void AlignChild_w(string indent, bool debug_this)
        {
            if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} Align my children widths "); }

            //find the max width of my children

            int max_w = 0;

            MyForEach<MyBase> _forEach = new MyForEach<MyBase>(ChildListToArray());

            while (_forEach.inRange)
            {
                MyBase current = _forEach.current;

                max_w = Math.Max(max_w, current.myWidth);

                if (debug_this) { MyDebug.DPrint($"{indent}max_w: {max_w}   for {Dynamics.NamedPtr_rect(current)}"); }

                _forEach.next();
            }


            //try to set all the widths to the max()
            MyForEach<MyBase> _forEach2 = new MyForEach<MyBase>(ChildListToArray(), false);

            while (_forEach2.inRange)
            {
                MyBase current = _forEach2.current;

                if (!current.doNotAlign && current.myWidth != max_w)
                {
                    var _newHeight = current.myHeight;

                    // The cap is written back into max_w the first time a child needs resizing, so
                    // every later child is compared and sized against the capped value. Example:
                    // widths 80, 120 and 100 with myW 110 make each resized child 110 wide.
                    max_w = Math.Min(myW, max_w);

                    current.setMySize_MinChk(indent, new MySize(max_w, _newHeight));

                    // Runs after the resize so the child's contents are matched against its new
                    // width.
                    current.RematchChild_forHorz(indent, debug_this);

                }

                _forEach2.next();
            }



        }

        /// <summary>
        /// Brings children to a shared height and fits this element to them. It measures the
        /// non-scrollable children and gives each child whose height differs a target: the maximum,
        /// the height of a matched sibling, or nothing. A child with a positive target is resized;
        /// a child with no target can be centered vertically instead. Twice the margin is then
        /// added, the result is stored as the children height, this element may shrink to fit, and
        /// paren and sibling matching run. Returns the measured height including margins.
        /// </summary>
        public int AlignChild_h(string indent, bool debug_this)
        {
            bool debug_force_off = false;
            // The incoming debug_this is always replaced with false, so the debug prints in this
            // method do not run.
            debug_this = debug_force_off; //override incoming always


            if (debug_this) { MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr_rect(this),-40} Align my children heights:"); }

            var old_indent = indent;

            indent = indent + "  ";
            //find the max height of my children

            int max_h = 0;


            //with a stack child, it doesn't report its children's max height.
            int max_child_h = 0;

            //with a text node child, it doesn't report its children's max height.
            int max_node_h = 0;




            MyForEach<MyBase> _forEach = new MyForEach<MyBase>(ChildListToArray());

            while (_forEach.inRange)
            {
                MyBase current = _forEach.current;

                // Scrollable children count toward neither maximum.
                if (!current.isScrollable)
                {
                    if (current is MyNode)
                    {
                        MyNode node = (MyNode)current;

                        // Stretch chars, right-sibling matchers and entity icons are not measured.
                        // The second pass sizes them from max_h or from a sibling, so counting
                        // them would let their old height set the target.
                        if (!ML.isStretchChar(node.myUChar) && !node.MatchSibling_h_Right && !node.isEntityIcon())
                        {
                            if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(current),-40} max_h: {max_h}   NOT A STRETCH CHAR"); }

                            max_h = Math.Max(max_h, current.myHeight);

                            max_node_h = Math.Max(max_node_h, current.myHeight);
                        }
                    }
                    else
                    {

                        if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(current),-40} myHeightNotRN_h: {max_node_h}   max_h: {max_h}"); }

                        // Non-node children always count toward max_h, and toward max_node_h
                        // unless they are a MyRowNote.
                        if (!(current is MyRowNote))
                        { 
                            max_node_h = Math.Max(max_node_h, current.myHeight);
                        }

                        max_h = Math.Max(max_h, current.myHeight);

                        if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(current),-40} new max_h: {max_h}   "); }
                    }

                    if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(current),-40} max_h: {max_h}"); }
                }

                _forEach.next();
            }



            indent = old_indent;

            // For a right cell, children are aligned to max_node_h, which leaves out row notes,
            // while the full maximum is kept for the cell's own height. Example: text 20 and a row
            // note 50 align children to 20 but allow the cell height 50.
            if (this is MyCell && ((MyCell)this).isRightCell)
            {
                max_child_h = max_h; //keep a copy for Set_Height()
                max_h = max_node_h; //replace with max text height
            }

            if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} Align my children heights too: {max_h}"); }


            indent = old_indent + "  ";

            //set all my children's heights to the max height
            var _arr = this.ChildList().ToArray();

            // The second pass works on a fresh array, and APP.isValid gates it; when it fails no
            // child is resized.
            if (APP.isValid(_arr))
            {
                foreach (var current in _arr)
                {

                    MyNode myNode = null;

                    if (current is MyNode)
                    {
                        myNode = (MyNode)current;
                    }

                    //found via testing...
                    var is_MatchSiblingRight = current.MatchSibling_h_Right;

                    // Only children flagged MatchSibling_h_Right look up a right sibling here; for
                    // nodes this lookup is redone below from the flag and the node's character.
                    var sibling_r = is_MatchSiblingRight ? current.NextImmedSibling_Right(indent) : null;

                    //left sibling
                    MyBase sibling_l = null;

                    if (debug_this) { MyDebug.DPrint($"{indent} is_MatchSiblingRight: {is_MatchSiblingRight}  max_h: {max_h}  node: {Dynamics.NamedPtr_rect(myNode)} "); }


                    // Children already at the target height are left untouched, including their y.
                    if (current.myHeight != max_h)
                    {
                        var new_h = 0;

                        // The value chosen in this branch is provisional. A non-zero height from a
                        // right sibling replaces it, and a non-zero height from a left sibling
                        // replaces both.
                        if (current.isMatchedSib_Height)
                        {
                            //the Match sib isn't used to calc my Hieght or Y, just use Max
                            new_h = max_h;

                            if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(current),-40} isMatchedSib_Height  {max_h}"); }
                        }
                        else if (myNode != null)
                        {
                            //if this is myMatchSibling_r, or if my is signed to MatchSibling_h_Right test if my sibling is null
                            sibling_r = (ML.myMatchSibling_r.Contains(myNode.myUChar) || myNode.MatchSibling_h_Right) ? myNode.NextImmedSibling_Right(indent) : null;

                            if (debug_this)
                            {
                                var is_myMatchSibling_l = (ML.myMatchSibling_l.Contains(myNode.myUChar) || myNode.MatchSibling_h_Left);

                                if (is_myMatchSibling_l) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(current),-40} myMatchSibling_l.Contains  {max_h}"); }

                                MyBase t00 = myNode.NextImmedSibling_Left(indent);

                                MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(t00),-40} node.NextImmedSibling_Left  ");
                            }

                            //if myMatchSibling_l, or if my is signed to MatchSibling_h_Left test if my sibling is null
                            sibling_l = (ML.myMatchSibling_l.Contains(myNode.myUChar) || myNode.MatchSibling_h_Left) ? myNode.NextImmedSibling_Left(indent) : null;

                        }


                        if (debug_this) { if (sibling_r != null) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(sibling_r),-40} sibling right: max_h {max_h}"); } }

                        if (debug_this) { if (sibling_l != null) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(sibling_l),-40} sibling left:  max_h {max_h}"); } }

                        //we are matched to a single sibling
                        if (sibling_r != null)
                        {
                            // A sibling with zero height does not override the height already
                            // chosen.
                            new_h = sibling_r.myH != 0 ? sibling_r.myH : new_h;

                            if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(current),-40} match sibling right's height: new_h {new_h}"); }
                        }

                        if (sibling_l != null)
                        {
                            new_h = sibling_l.myH != 0 ? sibling_l.myH : new_h;

                            if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(current),-40} match sibling left's height: new_h {new_h}"); }
                        }


                        // With no matched sibling, non-nodes take max_h, but nodes take it only
                        // when they are stretch chars or entity icons. Other nodes keep 0 and go
                        // to the centering branch.
                        if (sibling_l == null && sibling_r == null)
                        {

                            if (myNode != null)
                            {
                                if (ML.myStretchChars.Contains(myNode.myUChar) || myNode.isEntityIcon())
                                {
                                    new_h = max_h;

                                    if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(current),-40} match parent's height {max_h}"); }
                                }
                            }
                            else
                            {
                                new_h = max_h;
                            }
                        }

                        // With a positive target the child is resized; otherwise its y may be
                        // centered instead.
                        if (new_h > 0)
                        {
                            var new_w = current.myWidth;


                            if (current is MyNode)
                            {
                                MyNode myNode1 = (MyNode)current;

                                // Since && binds tighter than ||, the aspect ratio is kept for an
                                // entity icon, or for a node that is neither a stretch char nor a
                                // right-sibling matcher. Example: height 20 to 30 with width 12
                                // gives width 18.
                                if (!ML.isStretchChar(myNode1.myUChar) && !is_MatchSiblingRight || myNode1.isEntityIcon())
                                {
                                    //we need to keep the aspect ratio constant
                                    new_w = (int)(((float)new_h / myNode1.myHeight) * myNode1.myWidth);

                                    if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(current),-40} keep aspect ratio w: {new_w}"); }
                                }
                            }

                            //maybe set_myWidth is need since stretch with just changed our width?
                            current.setMySize_MinChk(indent, new MySize(new_w, new_h));

                            if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(current),-40} set new height: w:h {new_w}:{new_h}"); }


                        }
                        else if (current.Not_VerticallyCentered)
                        {
                            //center Y only
                            var new_y = (max_h - current.myHeight) / 2;

                            if (!current.skipCalc_XY)
                            {
                                // Example: max_h 30 and child height 18 give y 6, using integer
                                // division. skipCalc_XY blocks the write but not the log line.
                                current.myLoc_Y = new_y;
                            }

                            if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(current),-40} center vertically: new_y {new_y}"); }
                        }
                    }

                } //foreach (MyBase current in _arr)
            }


            indent = old_indent;

            //don't save my own height here.. let parent do it.

            max_h += myMargins.Height * 2;

            if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} max_h: {max_h}  add in margin for top/bottom"); }

            // max_h now includes the top and bottom margins. Example: 30 with margin 3 gives 36,
            // and this value is both stored and returned.
            this.setChildrenSize_h(indent, max_h);


            // This step only shrinks: it runs when this element is taller than a children height
            // above 1. A right cell takes max_child_h, which excludes margins, and other elements
            // take the stored children height.
            if ((ChildrenSize_H > 1) && (myHeight > ChildrenSize_H))
            {
                if (this is MyCell && ((MyCell)this).isRightCell)
                {
                    if (debug_this) { MyDebug.DPrint_whereFrom($"{indent} my right cell: {namedPtr_rect}", MyDebug.kDeepStack); }

                    Set_Height(indent, max_child_h);

                    if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} change my hieght to match children: {max_child_h}"); }

                }
                else
                {
                    Set_Height(indent, ChildrenSize_H);

                    if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} change my hieght to match children: {ChildrenSize_H}"); }

                }
            }

            if (debug_this) { DumpAll(indent + "after align_h: "); }


            // Paren and sibling matching run after every child height has been settled, so they
            // read the final heights.
            MatchParen_H(indent, debug_this);

            
            MatchMaxSiblings_all(indent, debug_this);

         
            return max_h;
        }

        /// <summary>
        /// Right-side matching runs before left-side matching, so the left pass sees any heights
        /// the right pass changed.
        /// </summary>
        private void MatchMaxSiblings_all(string indent, bool debug_this = false)
        {
            MatchMaxSiblings_right(indent, debug_this);

            MatchMaxSiblings_left(indent, debug_this);
        }
    }
}
