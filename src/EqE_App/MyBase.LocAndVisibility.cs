/*
 * Keeps each node's rectangle (location, size and corner radius) and its visibility flag, clamps
 * requested sizes to fixed, minimum and maximum limits, pushes font and background colours down
 * the child tree, and walks up the parent chain to find enclosing nodes of given types. Size
 * requests enter through setMySize_MinChk, which clamps width and height one at a time, or hands
 * the whole size to Set_mySize when no limits exist; Set_mySize then lets a fixed size override
 * the request. Every parent walk stops at null or at a node that is its own parent, which guards
 * against a self-linked root.
 */
using System;
using MathNet.Numerics.LinearAlgebra.Double;
using DebugStuff;
using MathNet.Numerics;
using System.Linq;

namespace EqE_App
{
    public abstract partial class MyBase : MyUniveralBase
    {
        /// <summary>
        /// Read-only view of the backing original size; nothing in this part assigns it.
        /// </summary>
        public MySize myOriginalSize
        { get { return ___myOriginalSize; } }

        /// <summary>
        /// Delegates to the backing original-location point, passing this node along with the
        /// optional point t.
        /// </summary>
        public MyPoint setmyOriginalLoc(string indent, MyPoint t = null)
        {
            return ___myOriginalLoc.set_w_this(indent, t, this);
        }

        /// <summary>
        /// Clamps each dimension on its own: width becomes max(minWidth, request), then
        /// min(maxWidth, that) only when maxWidth &gt; 0, so a maximum of 0 means no upper limit.
        /// For example, with min 40 and max 200, a width of 30 becomes 40 and 250 becomes 200; with
        /// max 0, 250 stays 250. Height follows the same rules.
        /// </summary>
        public void setMySize_MinChk(string indent, MySize size)
        {
            bool debug_it = false;
            debug_it = APP.Debug_FixedSizes;
            // Snapshot taken before any change, so both the width and height comparisons below are
            // against the size as it was on entry.
            MySize local_size = mySize_RO;

            int cur_width = size.Width;
            int cur_height = size.Height;
            int state = 0;
            bool ChkHeightOnly = false;

            // With a fixed size present, the request is rebuilt as a new MySize with the same
            // width and height.
            if (getfixed_Size() != null)
                { size = new MySize(cur_width, cur_height); }

            if (0 == state) { //width
                int _w = size.Width;
                if (_fixed_MinSize != null) {
                    { _w = Math.Max(_fixed_MinSize.Width, _w); }
                }
                if (_fixed_MaxSize != null) {
                    if (_fixed_MaxSize.Width > 0) {
                        { _w = Math.Min(_fixed_MaxSize.Width, _w); }
                    }
                }
                // Set_Width is called only when the clamped width differs from the entry size, so
                // an unchanged width triggers no update.
                if (local_size.Width != _w) {
                    Set_Width(indent,_w);
                }
            }

            if (!ChkHeightOnly) { //height
                int _h = size.Height;
                if (_fixed_MinSize != null) {
                    { _h = Math.Max(_fixed_MinSize.Height, _h); }
                }

                if (debug_it) {
                    if (_fixed_MaxSize != null) {
                        // Tracing only; it prints when the maximum has any nonzero dimension, even
                        // though only a positive height is used as a limit below.
                        if (_fixed_MaxSize.W != 0 || _fixed_MaxSize.H != 0) {
                            var ss = _fixed_MaxSize?.ToString();
                            MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr_rect(this)}        fixed '{ss}'", MyDebug.kDeepStack);
                        }
                    }
                }

                if (_fixed_MaxSize != null) {
                    // A maximum height of 0 or less places no upper limit on the height.
                    if (_fixed_MaxSize.Height > 0) {
                        { _h = Math.Min(_fixed_MaxSize.Height, _h); }
                        if (debug_it) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}        use fixed max {_h}", false); }
                    }
                }
                // As with width, Set_Height runs only on a real change.
                if (local_size.Height != _h) {
                    Set_Height(indent,_h);
                    if (debug_it) {
                        MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr_rect(this)}        use minimum    changed", MyDebug.kDeepStack);
                    }
                }
            }

            // The whole unclamped size is applied only when there is neither a minimum nor a
            // maximum. Set_mySize still replaces it with any fixed size.
            if (_fixed_MinSize == null && _fixed_MaxSize == null) {
                if (debug_it) {
                    MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}   local_size: {local_size.ToString()}      size: {size.ToString()} ", false);
                }
                // Set_mySize is skipped when both dimensions already match the entry snapshot.
                if (local_size.Width != size.Width || local_size.Height != size.Height) {
                    if (debug_it) {
                        MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}  set size ", false);
                    }

                    Set_mySize(indent,size);
                }
            }
        }

        /// <summary>
        /// Backing rectangle holding location, size, corner radius and corner selection; the getter
        /// returns null until the setter has run once.
        /// </summary>
        public MyRectangle myRect
        {
            get { return ___myRect; }
            // Copies fields into the existing backing object instead of storing value, so the
            // caller's rectangle is never shared. A null value zeroes X, Y, Width and Height but
            // keeps WhichCorners; neither branch copies Radius. Ownership is reasserted on every
            // assignment.
            set
            {
                if (___myRect == null) { ___myRect = new MyRectangle(this); }
                if (value == null) {
                    ___myRect.X = 0;
                    ___myRect.Y = 0;
                    ___myRect.Width = 0;
                    ___myRect.Height = 0;
                } else {
                    ___myRect.X = value.X;
                    ___myRect.Y = value.Y;
                    ___myRect.Width = value.W;
                    ___myRect.Height = value.H;
                    ___myRect.WhichCorners = value.WhichCorners;
                }
                ___myRect.owner = this;
            }
        }

        /// <summary>
        /// Stores the corner radius on the backing rectangle; location and size are untouched.
        /// </summary>
        public void SetRadius(int r)
        {
            myRect.Radius = r;
        }

        public int GetRadius()
        {
            return myRect.Radius;
        }

        /// <summary>
        /// Returns a new rectangle object built from the backing one with this node as owner.
        /// </summary>
        public MyRectangle myRect_RO
        {
            get {
                myRect.owner = this;
                return new MyRectangle(myRect, true, null) { owner = this };
            }
        }

        /// <summary>
        /// The rectangle is applied only when no fixed size is set; with a fixed size, the call
        /// does nothing.
        /// </summary>
        public void Set_LB_myRect(string indent, MyRectangle rect)
        {
            if (getfixed_Size() == null) {
                myRect = new MyRectangle(rect, null);
                myRect.owner = this;
            }
        }

        /// <summary>
        /// Applies a size, letting each fixed dimension override the request only when it is
        /// greater than 1. For example, a fixed size of (0, 30) with a request of (100, 20) gives
        /// (100, 30). Returns true if either dimension changed and false for a null size or an
        /// equal size; X and Y are not touched.
        /// </summary>
        public bool Set_mySize(string indent, MySize sz)
        {
            bool changed = false;
            if (sz == null) {
                return changed;
            }

            MySize fixed_size = getfixed_Size();
            int w = sz.Width;
            int h = sz.Height;
            if (fixed_size != null) {
                if (fixed_size.Width > 1) {
                    w = fixed_size.Width;
                }
                if (fixed_size.Height > 1) {
                    h = fixed_size.Height;
                }
            }

            myRect.owner = this;

            if (myRect.W != w) {
                myRect.Width = w;
                changed = true;
            }

            if (myRect.H != h) {
                myRect.Height = h;
                changed = true;
            }

            myRect.owner = this;
            return changed;
        }

        /// <summary>
        /// Flag toggled only by setUseExistingBM and clrUseExistingBM.
        /// </summary>
        public bool useExistingBM
        {
            get { return ___useExistingBM; }
        }
        public void setUseExistingBM(string indent)
        {
            ___useExistingBM = true;
        }
        public void clrUseExistingBM(string indent)
        {
            ___useExistingBM = false;
        }

        /// <summary>
        /// A point taken from the backing rectangle's location.
        /// </summary>
        public MyPoint myLoc_Copy
        {
            get { return myRect.ToLoc(); }
        }

        public int myLoc_X
        {
            get { return myRect.X; }
            set
            {
                myRect.owner = this;
                myRect.X = value;
            }
        }

        /// <summary>
        /// Setting Y on a MyScrollablePage also prints a deep-stack trace of the caller.
        /// </summary>
        public int myLoc_Y
        {
            get { return myRect.Y; }
            set
            {
                myRect.owner = this;
                if (this is MyScrollablePage) {
                    MyDebug.DPrint_whereFrom($"{Dynamics.NamedPtr((object)this)}   {value.ToString()}", MyDebug.kDeepStack);
                }
                myRect.Y = value;

            }
        }

        /// <summary>
        /// A null point is replaced by a default-constructed MyPoint. Only X and Y change; the size
        /// is kept.
        /// </summary>
        public void setMyLoc(string indent, MyPoint value = null)
        {
            if (value == null) {
                value = new MyPoint();
            }
            myRect.X = value.X;
            myRect.Y = value.Y;

        }

        /// <summary>
        /// Plain accessor over the backing flag; nothing in this part reads it.
        /// </summary>
        public bool skipCalc_XY
        {
            get { return __skipCalc_XY; }
            set { __skipCalc_XY = value; }
        }

        public string namedPtr
        {
            get { return Dynamics.NamedPtr((object)this); }
        }
        public string namedPtr_rect
        { get { return Dynamics.NamedPtr_rect(this); } }

        public string _namedPtr
        {
            get { return ____namedPtr; }
            set { ____namedPtr = value; }
        }
        public void setLB_NamedPtr(string name)
        {
            _namedPtr = name;
        }

        /// <summary>
        /// Builds the name from the stored name, when one exists, followed by the instance number
        /// formatted by Global.AddLeading_Hex. The setter replaces only the name part.
        /// </summary>
        public string LB_NamedPtr
        {
            get
            {
                string s5 = "";
                if (_namedPtr != null) {
                    s5 += _namedPtr;
                }
                s5 += Global.AddLeading_Hex(LB_myInstanceNumber);
                return s5;
            }
            set { _namedPtr = value; }
        }
        /// <summary>
        /// Returns the previous flag so a caller can restore it; for example, hiding a visible node
        /// returns true. The trace prints only when APP.Debug_Visibles is on.
        /// </summary>
        public bool MySetIsVisible(string indent, bool b)
        {
            if (APP.Debug_Visibles) {
                DebugStuff.MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr((object)this)} visible: {b}", false);
            }
            bool _val = __myIsVisible;
            __myIsVisible = b;
            return _val;

        }

        public bool Get_MyIsVisible()
        { return __myIsVisible; }


        /// <summary>
        /// Unlike Set_LB_myRect, this applies the rectangle without a fixed-size check; indent and
        /// parent are not used.
        /// </summary>
        public void Soft_MyLayout(string indent, MyRectangle rect, MyBase parent)
        {
            myRect = new MyRectangle(rect, null);
        }

        /// <summary>
        /// Depth-first pass that sets the percentage width to 0 on this node and on every
        /// descendant. It iterates an array of the children taken at the start.
        /// </summary>
        public void ClearPercentSizes(string indent)
        {
            setPercentage_Width(0);
            var t = new MyForEach<MyBase>(ChildListToArray());
            while (t.inRange) {
                t.current.ClearPercentSizes(indent + "    ");
                t.next();
            }
        }

        /// <summary>
        /// Returns this node's previous font colour. A null colour changes nothing and skips the
        /// children. Otherwise the colour is set here and on every descendant; the previous colours
        /// they return are discarded.
        /// </summary>
        public MyColor setFontColor_recurse(string indent, MyColor color)
        {
            MyColor temp = new MyColor("No Color",50,50,50,255);
            temp = fontColor;
            if (color != null) {
                fontColor = color;
                var t = new MyForEach<MyBase>(ChildListToArray());
                while (t.inRange) {
                    t.current.setFontColor_recurse(indent, color);
                    t.next();
                }
            }
            return temp;
        }

        /// <summary>
        /// Same pattern as setFontColor_recurse, but for the background colour field.
        /// </summary>
        public MyColor setColor_recurse(string indent, MyColor color)
        {
            MyColor temp = new MyColor("No Color", 50, 50, 50, 255);
            temp = _myBackgroundColor;
            if (color != null) {
                _myBackgroundColor = color;
                var t = new MyForEach<MyBase>(ChildListToArray());
                while (t.inRange) {
                    t.current.setColor_recurse(indent, color);
                    t.next();
                }
            }
            return temp;
        }
        public void SetOrientation(eStkDir o)
        {
            myOrientation = o;
        }

        /// <summary>
        /// Starts with this node itself, so a stack matches itself, and compares by reference while
        /// walking up through the parents.
        /// </summary>
        public bool IsOnThisStack(MyStack match_this)
        {
            bool found = false;
            MyBase m = this;

            while (m != null) {
                if (m == match_this) {
                    found = true;
                    break;
                }
                if (m == m._myParent) { break; }
                m = m._myParent;
            }
            return found;
        }

        public bool isTypeSelectable()
        {
            bool _bool = false;
            if (isNodeOrStkSelectable) { _bool = true; }
            return _bool;
        }
        /// <summary>
        /// Same test as isTypeSelectable, except that a MyCell, or any subclass of it, is never
        /// deletable.
        /// </summary>
        public bool isTypeDeletable()
        {
            bool _bool = false;
            if (isNodeOrStkSelectable && !(this is MyCell)) { _bool = true; }
            return _bool;
        }

        /// <summary>
        /// Returns the nearest match, starting with lb itself, or default(T) when the chain has
        /// none. A non-null lb that is neither a T nor a MyBase makes the cast to MyBase throw.
        /// </summary>
        public static T Get_Parent_ClassType<T>(object lb, bool debug_this = false)
        {
            debug_this = false;

            if (debug_this) {
                MyDebug.DPrint($"Get_Parent for {(lb as MyBase)?.namedPtr}");
            }

            // Type test comes before the self-parent check, so a self-linked root can still be
            // returned.
            while (lb != null) {
                if (lb is T) {
                    return (T)lb;
                }

                if (lb == ((MyBase)lb)._myParent) {
                    if (debug_this) { MyDebug.DPrint($" equal parent "); }
                    break;
                }

                lb = ((MyBase)lb)._myParent;
                if (debug_this) {
                    MyDebug.DPrint($" new parent {Dynamics.NamedPtr(lb)}");
                }
            }

            return default(T);
        }

        /// <summary>
        /// Fills each output with the outermost ancestor of that type, because later, higher nodes
        /// overwrite earlier assignments. A node of several listed types fills several outputs,
        /// since the tests are independent ifs and not else-ifs.
        /// </summary>
        public static void Get_Parents(string indent, MyBase _this_,
            out MyTip_VirtualMouse vm, out MyVM_ArrowButton arrow, out MyVM_RightClkButton dblclk, out MyVM_LeftClkButton down,
            out MyVM_MoveButton drag, bool debug_this)
        {
            vm = null;
            arrow = null;
            dblclk = null;
            down = null;
            drag = null;

            MyBase lb = _this_;

            while (lb != null) {
                if (lb is MyTip_VirtualMouse) {
                    vm = (MyTip_VirtualMouse)lb;
                } if (lb is MyVM_ArrowButton) {
                    arrow = (MyVM_ArrowButton)lb;
                } if (lb is MyVM_RightClkButton) {
                    dblclk = (MyVM_RightClkButton)lb;
                } if (lb is MyVM_LeftClkButton) {
                    down = (MyVM_LeftClkButton)lb;
                } if (lb is MyVM_MoveButton) {
                    drag = (MyVM_MoveButton)lb;
                }
                if (lb == ((MyBase)lb)._myParent) { break; }
                lb = ((MyBase)lb)._myParent;
            }
            // When debug_this is set, only the outputs that were found are printed.
            if (debug_this) {
                if (vm != null) { MyDebug.DPrint($"{indent} vm     : {Dynamics.NamedPtr((object)vm)}"); }
                if (arrow != null) { MyDebug.DPrint($"{indent} arrow  : {Dynamics.NamedPtr((object)arrow)}"); }
                if (dblclk != null) { MyDebug.DPrint($"{indent} dblclk : {Dynamics.NamedPtr((object)dblclk)}"); }
                if (down != null) { MyDebug.DPrint($"{indent} down   : {Dynamics.NamedPtr((object)down)}"); }
                if (drag != null) { MyDebug.DPrint($"{indent} drag   : {Dynamics.NamedPtr((object)drag)}"); }
            }
        }

        /// <summary>
        /// Same outermost-wins walk as the other overloads, with two outputs chosen by the
        /// isFactorCell and isChatMsg predicates instead of by type tests. The casts assume these
        /// predicates accept only a MyTextField and a MyStack.
        /// </summary>
        public void Get_Parents(string indent,
            out MyEqRow row, out MyCell cell, out MatrixCell mcell, out MyDrawing drawing, out MyComment cmt,
            out MyEqLabel eqLabel, out MyEqRowCmt eqRowCmt, out MyEqRowDrw eqRowDrw, out MyTextField factor, out MyStack msgStk)
        {
            row = null;
            cell = null;
            mcell = null;
            drawing = null;
            cmt = null;
            eqLabel = null;
            eqRowCmt = null;
            eqRowDrw = null;
            factor = null;
            msgStk = null;

            MyBase lb = this;

            while (lb != null) {
                if (lb is MyEqRow) { row = (MyEqRow)lb; }
                if (lb is MyCell) { cell = (MyCell)lb; }
                if (lb is MatrixCell) { mcell = (MatrixCell)lb; }
                if (lb is MyDrawing) { drawing = (MyDrawing)lb; }
                if (lb is MyComment) { cmt = (MyComment)lb; }
                if (lb is MyEqLabel) { eqLabel = (MyEqLabel)lb; }
                if (lb is MyEqRowCmt) { eqRowCmt = (MyEqRowCmt)lb; }
                if (lb is MyEqRowDrw) { eqRowDrw = (MyEqRowDrw)lb; }
                if (isFactorCell(lb)) { factor = (MyTextField)lb; }
                if (isChatMsg(lb)) { msgStk = (MyStack)lb; }
                if (lb == lb._myParent) { break; }
                lb = lb._myParent;
            }
        }

        /// <summary>
        /// Reduced walk for the row, cell and drawing only. Each output holds the outermost
        /// ancestor of that type, or null.
        /// </summary>
        public void Get_Parents(string indent,
            out MyEqRow row, out MyCell cell, out MyDrawing drawing)
        {
            row = null;
            cell = null;
            drawing = null;

            MyBase lb = this;

            while (lb != null) {
                if (lb is MyEqRow) { row = (MyEqRow)lb; }
                if (lb is MyCell) { cell = (MyCell)lb; }
                if (lb is MyDrawing) { drawing = (MyDrawing)lb; }
                if (lb == lb._myParent) { break; }
                lb = lb._myParent;
            }
        }

        /// <summary>
        /// Like the three-output walk, it also picks up the comment row and drawing row.
        /// </summary>
        public void Get_Parents(string indent,
              out MyEqRow row, out MyCell cell, out MyEqRowCmt rowCmt, out MyEqRowDrw rowDrw, out MyDrawing drawing)
        {
            row = null;
            cell = null;
            rowCmt = null;
            rowDrw = null;
            drawing = null;

            MyBase lb = this;

            while (lb != null) {
                if (lb is MyEqRow) { row = (MyEqRow)lb; }
                if (lb is MyCell) { cell = (MyCell)lb; }
                if (lb is MyEqRowCmt) { rowCmt = (MyEqRowCmt)lb; }
                if (lb is MyEqRowDrw) { rowDrw = (MyEqRowDrw)lb; }
                if (lb is MyDrawing) { drawing = (MyDrawing)lb; }
                if (lb == lb._myParent) { break; }
                lb = lb._myParent;
            }
        }

        /// <summary>
        /// Returns whichever of the three enclosing row kinds getNonNull picks, or whatever
        /// getNonNull gives when all three are null.
        /// </summary>
        public MyBase Get_MyRow(string indent)
        {
            Get_Parents(indent, out MyEqRow eqRow, out MyEqRowCmt rowCmt, out MyEqRowDrw rowDrw);
            return getNonNull(eqRow, rowCmt, rowDrw);
        }

        /// <summary>
        /// Convenience form that discards the combined row.
        /// </summary>
        public void Get_Parents(string indent,
            out MyEqRow eqRow, out MyEqRowCmt rowCmt, out MyEqRowDrw rowDrw)
        {
            MyBase row;
            Get_Parents(indent, out eqRow, out rowCmt, out rowDrw, out row);
        }

        /// <summary>
        /// Walks once and then sets row from the three row kinds through getNonNull, so Get_MyRow
        /// and this method agree.
        /// </summary>
        public void Get_Parents(string indent,
            out MyEqRow eqRow, out MyEqRowCmt rowCmt, out MyEqRowDrw rowDrw, out MyBase row)
        {
            row = null;
            eqRow = null;
            rowCmt = null;
            rowDrw = null;

            MyBase lb = this;

            while (lb != null) {
                if (lb is MyEqRow) { eqRow = (MyEqRow)lb; }
                if (lb is MyEqRowCmt) { rowCmt = (MyEqRowCmt)lb; }
                if (lb is MyEqRowDrw) { rowDrw = (MyEqRowDrw)lb; }
                if (lb == lb._myParent) { break; }
                lb = lb._myParent;
            }
            row = getNonNull(eqRow, rowCmt, rowDrw);
        }


        /// <summary>
        /// Outermost page, section, equation row and comment row; each is null when the chain has
        /// no node of that type.
        /// </summary>
        public void Get_Parents(string indent,
                out MyPage page, out MySection section, out MyEqRow row, out MyEqRowCmt rowCmt)
        {
            row = null;
            page = null;
            section = null;
            rowCmt = null;

            MyBase lb = this;

            while (lb != null) {
                if (lb is MyPage) { page = (MyPage)lb; }
                if (lb is MySection) { section = (MySection)lb; }
                if (lb is MyEqRow) { row = (MyEqRow)lb; }
                if (lb is MyEqRowCmt) { rowCmt = (MyEqRowCmt)lb; }
                if (lb == lb._myParent) { break; }
                lb = lb._myParent;
            }
        }

        /// <summary>
        /// Same walk without the comment row.
        /// </summary>
        public void Get_Parents(string indent,
                out MyPage page, out MySection section, out MyEqRow row)
        {
            page = null;
            section = null;
            row = null;

            MyBase lb = this;

            while (lb != null) {
                if (lb is MyPage) { page = (MyPage)lb; }
                if (lb is MySection) { section = (MySection)lb; }
                if (lb is MyEqRow) { row = (MyEqRow)lb; }
                if (lb == lb._myParent) { break; }
                lb = lb._myParent;
            }
        }

        /// <summary>
        /// Adds cell, matrix cell, drawing row and comment row to the page, section and row walk.
        /// Each output is the outermost match of its type.
        /// </summary>
        public void Get_Parents(string indent,
                out MyPage page, out MySection section, out MyEqRow row,
                out MyEqRowDrw rowDrw, out MyEqRowCmt eqRowCmt,
                out MyCell cell, out MatrixCell mcell)
        {
            page = null;
            section = null;
            row = null;
            cell = null;
            mcell = null;
            rowDrw = null;
            eqRowCmt = null;

            MyBase lb = this;

            while (lb != null) {
                if (lb is MyPage) { page = (MyPage)lb; }
                if (lb is MySection) { section = (MySection)lb; }
                if (lb is MyEqRow) { row = (MyEqRow)lb; }
                if (lb is MyCell) { cell = (MyCell)lb; }
                if (lb is MatrixCell) { mcell = (MatrixCell)lb; }
                if (lb is MyEqRowDrw) { rowDrw = (MyEqRowDrw)lb; }
                if (lb is MyEqRowCmt) { eqRowCmt = (MyEqRowCmt)lb; }
                if (lb == lb._myParent) { break; }
                lb = lb._myParent;
            }
        }

        /// <summary>
        /// Walk used from comment contexts; each output is the outermost match of its type, or
        /// null.
        /// </summary>
        public void Get_Parents(string indent,
                    out MyEqRowCmt rowCmt, out MyComment cmt, out MyEqRow row, out MyPage page)
        {
            rowCmt = null;
            cmt = null;
            row = null;
            page = null;
            MyBase lb = this;

            while (lb != null) {
                if (lb is MyEqRowCmt) { rowCmt = (MyEqRowCmt)lb; }
                if (lb is MyComment) { cmt = (MyComment)lb; }
                if (lb is MyEqRow) { row = (MyEqRow)lb; }
                if (lb is MyPage) { page = (MyPage)lb; }
                if (lb == lb._myParent) { break; }
                lb = lb._myParent;
            }
        }

        /// <summary>
        /// Extends the previous walk with cell, drawing and text field. Because the text field test
        /// is a type test, the outermost MyTextField on the chain wins.
        /// </summary>
        public void Get_Parents(string indent,
                out MyEqRowCmt rowCmt, out MyComment cmt, out MyEqRow row, out MyCell cell, out MyDrawing drawing, out MyTextField tf, out MyPage page)
        {
            rowCmt = null;
            cmt = null;
            row = null;
            cell = null;
            drawing = null;
            tf = null;
            page = null;
            MyBase lb = this;

            while (lb != null) {
                if (lb is MyEqRowCmt) { rowCmt = (MyEqRowCmt)lb; }
                if (lb is MyComment) { cmt = (MyComment)lb; }
                if (lb is MyEqRow) { row = (MyEqRow)lb; }
                if (lb is MyCell) { cell = (MyCell)lb; }
                if (lb is MyDrawing) { drawing = (MyDrawing)lb; }
                if (lb is MyTextField) { tf = (MyTextField)lb; }
                if (lb is MyPage) { page = (MyPage)lb; }
                if (lb == lb._myParent) { break; }
                lb = lb._myParent;
            }
        }

        /// <summary>
        /// Widest walk in this part, also covering row notes and floating comments. As in every
        /// overload, all outputs start as null and take the highest match.
        /// </summary>
        public void Get_Parents(string indent,
                out MyPage page, out MySection section, out MyEqRow row, out MyComment cmt, out MyRowNote rowNote,
                  out MyCell cell, out MatrixCell mcell, out MyFloatCmt flt_cmt, out MyDrawing drawing)
        {
            page = null;
            section = null;
            row = null;
            cmt = null;
            rowNote = null;
            cell = null;
            mcell = null;
            flt_cmt = null;
            drawing = null;

            MyBase lb = this;

            while (lb != null) {
                if (lb is MyPage) { page = (MyPage)lb; }
                if (lb is MySection) { section = (MySection)lb; }
                if (lb is MyEqRow) { row = (MyEqRow)lb; }
                if (lb is MyComment) { cmt = (MyComment)lb; }
                if (lb is MyRowNote) { rowNote = (MyRowNote)lb; }
                if (lb is MyCell) { cell = (MyCell)lb; }
                if (lb is MatrixCell) { mcell = (MatrixCell)lb; }
                if (lb is MyFloatCmt) { flt_cmt = (MyFloatCmt)lb; }
                if (lb is MyDrawing) { drawing = (MyDrawing)lb; }
                if (lb == lb._myParent) { break; }
                lb = lb._myParent;
            }
        }

    }
}
