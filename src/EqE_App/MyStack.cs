/*
 * MyStack is the container node of an equation tree: it holds an ordered list of MyBase children,
 * which are MyNode leaves or further stacks, and most of its methods walk that tree recursively.
 * One group of walkers pushes formatting down to the leaves: font type, size, colour, scaler,
 * zoom, hyperlinks and role flags. Another group answers questions about the subtree: its sign, a
 * single digit, an integer, its variables, selection counts, or whether it contains a given item.
 * The selection code climbs upward: checkIfWholeFunc_Selected promotes a stack to selected once
 * its children are, then re-checks its parent. getSelections walks downward and gathers contiguous
 * selected runs into lists. The static helpers restructure trees or build XML through ML: they
 * remove mrow_wrapper stacks and outer parentheses, reduce fractions, and build mfrac markup.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Text;
using DebugStuff;

namespace EqE_App;

public class MyStack : MyBase
{
    public bool isMultiLine;

    public float _myZoomScaler;

    public bool checkAnySelected;

    /// <summary>
    /// Shared by all instances: each constructor stores the current value as LB_myInstanceNumber
    /// and then increments it, so the first stack created gets 0.
    /// </summary>
    private static int instanceCnt;

    public string theImage_str;
    private object __theImage;
    public string[] myToolTips;
    public Func<string, MyDiagButton, MyColor, bool, MyButtonTip.ToolTip_Contents> onToolTip_state_func;

    private float __scaledBy; // scaledBy gets set on MyDrawing/MyWordWrap

    public bool isNumerStk;
    public bool isDenomStk;
    public bool isSingleNodeSize;
    public bool isChatMsg;
    public bool isFactorCell;

    /// <summary>
    /// These private one-way flags are set true only by their setters, and nothing in this class
    /// clears them.
    /// </summary>
    bool __noDelete = false;
    bool __isLeave_1 = false;
    bool __IsLeaveEditableSpace = false;
    bool __IsLeaveEmptyBox = false;

    public CornerMask maskingLayers;

    /// <summary>
    /// Backing field for _myStkFontDef; writes go through the property so they can be logged.
    /// </summary>
    FontDef ____myStkFontDef = null;
    public MyColor _myStkFontColor = null; // used for stacks like radical, that do not get a child for the symbol, but hold on to its formatting with this...

    public bool no_CalcLayout_needed;

    public MyColor myCircleColor = null;

    /// <summary>
    /// Set by SetChildren_Font and used there as the fallback when a caller passes eFontType.None.
    /// </summary>
    eFontType _myStacks_Font; // the default for stack/function/combo/key children

    public MyLinkedList<MyBase> SGs_List = null; // temporary holder of SGs divvied up during the read-in process -- MUST set this to NULL once the SGs are used

    /// <summary>
    /// The `indent +=` inside the base call adds "Stk: " to the local indent before the base sees
    /// it. A null rect becomes a 1x1 MyRectangle, so the base never receives null.
    /// </summary>
    public MyStack(string indent, string name, MyRectangle rect, bool read_only, eStkDir dir = eStkDir.Horz_LeftRight, eHorzAlign horz = eHorzAlign.Center, eVertAlign vert = eVertAlign.Center) :
        base(indent += "Stk: ", name, rect != null ? rect : new MyRectangle(1, 1), read_only, dir, horz, vert)
    {
        // Post-increment: this instance takes the old count and the next instance gets one more.
        LB_myInstanceNumber = instanceCnt++;
        myType.SetBit(bClassType.myStack);
        // Every stack starts as "mrow"; callers such as CreateNodesFromStr_wrap overwrite this,
        // and SS_NamedPtr, isMrow and the wrapper-removal code all branch on it.
        _myXmlElement = "mrow";
    }

    /// <summary>
    /// Stores only the string; the display object in __theImage is set separately through setImage.
    /// </summary>
    public void setImage_str(string indent, string str)
    {
        theImage_str = str;
    }

    /// <summary>
    /// Read-only from outside; setImage is the only writer.
    /// </summary>
    public object theImage // this is the actual display image for button functions
    {
        get
        {
            return __theImage;
        }
    }

    /// <summary>
    /// Null is accepted and stored like any other value; the two branches differ only in the debug
    /// message.
    /// </summary>
    public void setImage(string indent, object img)
    {
        if (img == null)
        {
            MyDebug.DPrint_whereFrom($"{indent} setting image NULL: for {namedPtr}");
        }
        else
        {
            MyDebug.DPrint_whereFrom($"{indent} setting valid image for {namedPtr}");
        }

        __theImage = img;
    }

    /// <summary>
    /// The setter stores the value for every stack type; the MyDrawing type test does not change
    /// what is stored.
    /// </summary>
    public float scaledBy
    {
        get
        {
            return __scaledBy;
        }
        set
        {
            if (this is MyDrawing)
            {

            }
            __scaledBy = value;
        }
    }

    public void setnoDelete()
    {
        __noDelete = true;
    }

    public bool noDelete
    {
        get { return __noDelete; }
    }

    public void setIsLeave_1()
    {
        __isLeave_1 = true;
    }
    public bool isLeave_1
    {
        get { return __isLeave_1; }
    }

    public void setIsLeaveEditableSpace() {
        __IsLeaveEditableSpace = true;
    }
    public bool isLeaveEditableSpace
    {
        get { return __IsLeaveEditableSpace; }
    }

    public void setIsLeaveEmptyBox() {
        __IsLeaveEmptyBox = true;
    }
    public bool isLeaveEmptyBox
    {
        get { return __IsLeaveEmptyBox; }
    }

    /// <summary>
    /// Every assignment is logged with this stack's name when APP.Debug_FontDefs is on, which shows
    /// where a stack font was replaced.
    /// </summary>
    public FontDef _myStkFontDef
    {
        get
        {
            return ____myStkFontDef;
        }
        set
        {
            if (APP.Debug_FontDefs)
            {
                MyDebug.DPrint_whereFrom($"{Dynamics.NamedPtr(this)} setting: {value}");
            }
            ____myStkFontDef = value;
        }
    }

    /// <summary>
    /// Bounds-checked child access: an index below 0 or at or past Count returns null instead of
    /// throwing, so with Count 3, AtIndex(3) and AtIndex(-1) both return null.
    /// </summary>
    public MyBase AtIndex(int i)
    {
        if ((i < Count) && (i >= 0))
        {
            return ChildAt(i);
        }
        return null;
    }

    /// <summary>
    /// Accepts a null stk through the ?. operator. Both the enclosing EqRow and EqRowCmt are marked
    /// changed when they exist, so a stack inside either kind of row flags its row.
    /// </summary>
    public static void setRow_IsChanged(string indent, MyBase stk)
    {
        var eqrow = stk?.Get_myEqRow(false);
        if (eqrow != null)
        {
            eqrow.set_isRowChanged(indent);
        }
        var eqrowcmt = stk?.Get_myEqRowCmt(false);
        if (eqrowcmt != null)
        {
            eqrowcmt.set_isRowChanged(indent);
        }
    }

    /// <summary>
    /// Concatenates each child's math text in child order; an empty stack gives "". useMinusSign is
    /// not read, and every child is asked with false.
    /// </summary>
    public string ToMathString(bool useMinusSign = false)
    {
        StringBuilder str = new StringBuilder();
        if (Count > 0)
        {
            MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
            while (itor.inRange)
            {
                MyBase i = itor.current;
                // The cast makes nested stacks use this class's ToMathString, which recurses the
                // same way.
                if (i is MyStack)
                {
                    str.AppendFormat("{0}", (i as MyStack).ToMathString(false));
                }
                else
                {
                    str.AppendFormat("{0}", i.ToMathString(false));
                }
                itor.next();
            }
        }
        return str.ToString();
    }

    /// <summary>
    /// Succeeds only when exactly one sign node exists in the whole subtree, nested stacks
    /// included. For children "-" and "x" it returns true with isNeg true. For "-" and "+" the
    /// second sign forces false, although isNeg may still hold the first sign's value, so callers
    /// must test the return value first.
    /// </summary>
    public bool getSign(out bool isNeg) // returns false if there are more than 1xsign in the Logical stack
    {
        bool gotOne = false;
        isNeg = false;
        if (Count > 0)
        {
            MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
            while (itor.inRange)
            {
                MyBase i = itor.current;
                if (i is MyStack)
                {
                    if ((i as MyStack).getSign(out bool isNeg2))
                    {
                        if (gotOne)
                        {
                            gotOne = false; // disqualify, I can't use multiple parts of this to make a valid result
                            break;
                        }
                        else
                        {
                            isNeg = isNeg2;
                            gotOne = true; // disqualify OTHER sign nodes, as using multiple parts of this to make a valid result
                        }
                    }
                }
                else if (i.isSign)
                {
                    if (gotOne)
                    {
                        gotOne = false; // disqualify, I can't use multiple parts of this to make a valid result
                        break;
                    }
                    if (i.isNegative)
                    {
                        isNeg = true;
                    }
                    gotOne = true;
                }
                itor.next();
            }
        }
        return gotOne;
    }

    /// <summary>
    /// Succeeds only when the whole subtree holds exactly one digit node. For [3, [x]] the nested
    /// stack has no digit, so it is ignored and the result is true with digit 3. For [3, [4, 5]]
    /// the nested stack fails because it has two digits, hasDigit_recur then finds them, and the
    /// result is false.
    /// </summary>
    public bool getNumber_Digit(out int digit) // returns false if there is more than one digit in the Logical stack
    {
        bool gotOne = false;
        digit = 0;
        if (Count > 0)
        {
            MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
            while (itor.inRange)
            {
                MyBase i = itor.current;
                if (i is MyStack)
                {
                    if ((i as MyStack).getNumber_Digit(out int digit2))
                    {
                        if (gotOne)
                        {
                            gotOne = false; // disqualify, I can't use multiple parts of this to make a valid result
                            break;
                        }
                        else
                        {
                            digit = digit2;
                            gotOne = true; // disqualify OTHER digit nodes, as using multiple parts of this to make a valid result
                        }
                    }
                    else if (hasDigit_recur(i as MyStack))
                    {
                        gotOne = false; // disqualify, I can't use multiple parts of this to make a valid result
                        break;
                    }
                }
                else if (i.isNumber_Digit)
                {
                    if (gotOne)
                    {
                        gotOne = false; // disqualify, I can't use multiple parts of this to make a valid result
                        break;
                    }
                    digit = i.getNumber();
                    gotOne = true;
                }
                itor.next();
            }
        }
        return gotOne;
    }

    /// <summary>
    /// Depth-first search that stops at the first digit node anywhere below stk; a stack with no
    /// children, or an invalid array, gives false.
    /// </summary>
    private static bool hasDigit_recur(MyStack stk)
    {
        MyBase[] coll = stk.ChildListToArray();
        if (APP.isValid(coll))
        {
            foreach (MyBase mb in coll)
            {
                if (mb is MyStack ? hasDigit_recur(mb as MyStack) : mb.isNumber_Digit)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Reads digits left to right in base 10: children 1, 2, 3 give 123. The first MyNode that is
    /// not a digit ends the scan. Children that are neither MyNode nor MyStack are skipped. The
    /// result counts as found only when it is non-zero, so "0" returns false with digit 0.
    /// </summary>
    public bool getNumber_Int(out int digit) // returns false if no non-zero number is found in the Logical stack
    {
        digit = 0;
        if (this != null)
        {
            if (this is MyStack stack1)
            {
                if (stack1.HasChildren())
                {
                    MyForEach<MyBase> itor = new MyForEach<MyBase>(stack1.ChildListToArray());
                    while (itor.inRange)
                    {
                        MyBase i = itor.current;
                        if (i is MyStack)
                        {
                            if ((i as MyStack).getNumber_Int(out int iDigit))
                            {
                                // The combined value worked out first is then replaced by the
                                // nested result, so for [1, 2, [4, 5]] the 12 read so far becomes
                                // 45.
                                int magnitude = MyToken.getMagnitude(iDigit);
                                digit = (digit * magnitude) + iDigit;
                                digit = iDigit; // overwrite, dont' add, until I go smarter about dealing with magnitude of each
                            }
                        }
                        else if (i is MyNode node1)
                        {
                            if (node1.isNumber_Digit)
                            {
                                digit = (digit * 10) + node1.getNumber();
                            }
                            else
                            {
                                break; // done
                            }
                        }
                        itor.next();
                    }
                }
            }

        }
        return digit != 0;
    }

    /// <summary>
    /// Collects every variable node of the subtree in document order, duplicates included. vars is
    /// created only when the first variable is found, so it stays null when the method returns
    /// false.
    /// </summary>
    public bool getVars(out MyLinkedList<MyBase> vars)  // returns false if there are no variables in the Logical stack
    {
        bool gotVars = false;
        vars = null;
        if (Count > 0)
        {
            MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
            while (itor.inRange)
            {
                MyBase i = itor.current;
                if (i is MyStack)
                {
                    if ((i as MyStack).getVars(out MyLinkedList<MyBase> vars2))
                    {
                        foreach (var v2 in vars2)
                        {
                            if (vars == null)
                            {
                                vars = new MyLinkedList<MyBase>("");
                            }
                            vars.Add(v2);
                            gotVars = true;
                        }
                    }
                }
                else if (i.isVariable)
                {
                    if (vars == null)
                    {
                        vars = new MyLinkedList<MyBase>("");
                    }
                    vars.Add(i);
                    gotVars = true;
                }
                itor.next();
            }
        }
        return gotVars;
    }
    /// <summary>
    /// Gives the same short debug label as SS_NamedPtr.
    /// </summary>
    public string ToString() // string
    {
        return SS_NamedPtr;
    }

    /// <summary>
    /// Builds a debug label from a short prefix chosen by _myXmlElement, followed by "_" plus
    /// LB_NamedPtr, or by "fix_my_name" when LB_NamedPtr is empty. An "mfrac" stack named "a" gives
    /// "frac_a". An element not listed is used as its own prefix.
    /// </summary>
    public string SS_NamedPtr
    {
        get
        {
            StringBuilder str = new StringBuilder();
            switch (_myXmlElement)
            {
                case "my_project": str.Append("Proj"); break;
                // For a log-dialog page the literal text "get title" is appended after "Page".
                case "my_page": str.Append("Page"); if (myType.isMyLogDialog) { str.Append("get title"); } break;

                case "my_eqrow": str.Append("EqRow"); break;
                case "my_row_note": str.Append("RowNote"); break;
                case "my_row_button": str.Append("RowBut"); break;
                case "my_eqrow_cmt": str.Append("EqRowCmt"); break;
                case "my_eqrow_drw": str.Append("EqRowDrw"); break;

                case "my_eq_cmt": str.Append("Comment"); break;
                case "my_textfield": str.Append("TxtFld"); break;

                case "my_section": str.Append("Sec"); break;
                case "my_section_cmp": str.Append("SecCmp"); break;

                case "my_cell": str.Append("Cell"); break;
                case "matrix_cell": str.Append("mtxCell"); break;
                case "my_flt_cmt": str.Append("Flt_Cell"); break;
                case "my_textbox": str.Append(DrawMode_Shape__TextBox); break;

                case "my_drawing": str.Append("Drawing"); break;
                case "my_shape": str.Append("Shape"); break;
                case "my_eqlabel": str.Append("Label"); break;
                case "my_wordwrap": str.Append("WW"); break;


                case "mfrac": str.Append("frac"); break;
                case "mstacked": str.Append("stacked"); break;
                case "mfunc": str.Append("func"); break;
                case "mover": str.Append("over"); break;
                case "munder": str.Append("under"); break;
                case "munderover": str.Append("overunder"); break;
                case "msup": str.Append("super"); break;
                case "msup_nc": str.Append("super_nc"); break;
                case "msub": str.Append("sub"); break;
                case "msubsup": str.Append("subsup"); break;
                // A plain mrow gets "Stk" or "vStk" only when _namedPtr is empty; a named mrow
                // gets no prefix, so one named "a" shows as "_a".
                case "mrow":
                    if (_namedPtr.Equals("")) // in horz stk
                    {
                        if (myOrientation == eStkDir.Horz_LeftRight) { str.Append("Stk"); }
                        else { str.Append("vStk"); }
                    }
                    break;

                default: str.Append(_myXmlElement); break;
            }
            str.Append(LB_NamedPtr.Equals("") ? "fix_my_name" : "_" + LB_NamedPtr);
            return str.ToString();
        }
    }

    /// <summary>
    /// Each label is six characters wide so that dump columns line up; any other orientation shows
    /// six spaces.
    /// </summary>
    string OrientationString()
    {
        string od = "      ";
        switch (myOrientation)
        {
            case eStkDir.Horz_LeftRight: od = "Horz  "; break;
            case eStkDir.Vert_BotUp: od = "VertBU"; break;
            case eStkDir.Vert_TopDown: od = "VertTD"; break;
        }
        return od;
    }

    /// <summary>
    /// Adds this stack's orientation label to the base dump text.
    /// </summary>
    public string DumpExtraStuff()
    {
        return base.DumpExtraStuff() + "   " + OrientationString();
    }

    public int calc_X_location()
    {
        return 0;
    }

    /// <summary>
    /// Marks every descendant highlighted but not this stack itself. It assumes any child that has
    /// children is a MyStack, because the `as` cast is used without a null check.
    /// </summary>
    public void HilightMe(string indent)
    {
        if (HasChildren())
        {
            MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
            while (itor.inRange)
            {
                MyBase i = itor.current;
                i.setIsHighlight();
                if (i.HasChildren())
                {
                    (i as MyStack).HilightMe(indent + "    ");
                }
                itor.next();
            }
        }
    }

    /// <summary>
    /// which = 0 clears font colours, the copied flag and the selected attribute. Values 1 to 4 set
    /// the matching font-colour flag. Any other value changes nothing but still recurses. Only
    /// descendants are touched, not this stack.
    /// </summary>
    public void ColorMyFont(string indent, int which)
    {
        if (HasChildren())
        {
            MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
            while (itor.inRange)
            {
                MyBase i = itor.current;
                switch (which)
                {
                    case 0: i.clrFontColors(); i.clrIsCopied(); i._myAttr.clrSelected(); break;
                    case 1: i.setisFontColor1(); break;
                    case 2: i.setisFontColor2(); break;
                    case 3: i.setisFontColor3(); break;
                    case 4: i.setisFontColor4(); break;
                }

                if (i.HasChildren())
                {
                    (i as MyStack).ColorMyFont(indent + "    ", which);
                }
                itor.next();
            }
        }
    }

    /// <summary>
    /// Clears highlighting on every descendant, the reverse of HilightMe, with the same assumption
    /// that a child with children is a MyStack.
    /// </summary>
    public void ClearHilight(string indent)
    {
        if (HasChildren())
        {
            MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
            while (itor.inRange)
            {
                MyBase i = itor.current;
                i.clrIsHighlight();
                if (i.HasChildren())
                {
                    (i as MyStack).ClearHilight(indent + "    ");
                }
                itor.next();
            }
        }
    }

    /// <summary>
    /// Makes one centred "mi" MyNode per char of str and appends them in order. When no stack is
    /// given, a new one is created and tagged "mrow_wrapper", which lets Remove_mrow_wrappers
    /// flatten it later. An empty str gives an empty stack.
    /// </summary>
    public static MyStack CreateNodesFromStr_wrap(string indent, MyStack use_this_stk, bool read_only, string str, string named_ptr, MyRectangle stk_rect, MyTouches action = null)
    {
        if (use_this_stk == null)
        {
            use_this_stk = new MyStack(indent, null, stk_rect, read_only);
            use_this_stk._myXmlElement = "mrow_wrapper";
        }

        foreach (char c in str)
        {
            MyRectangle rect = new MyRectangle();
            MyNode n = new MyNode(indent, c.ToString(), rect, read_only, action);
            n._myXmlElement = "mi";
            n.myHorzAlign = eHorzAlign.Center;
            use_this_stk.myAddChild(indent, n);
        }

        return use_this_stk;
    }

    /// <summary>
    /// The types must match exactly through GetType, so a subclass instance never equals a plain
    /// MyStack; only then is the recursive comparison run.
    /// </summary>
    public override bool isEqualTo(string indent, MyBase n)
    {
        if (this.GetType() != n.GetType())
        {
            return false;
        }
        else
        {
            return isEqualTo_recurse(indent + "    ", n);
        }
    }

    /// <summary>
    /// Checks only direct children, and only those typed as MyNode, using Equals; nested stacks are
    /// not searched.
    /// </summary>
    public bool Contains(MyNode n)
    {
        bool rslt = false;
        MyBase[] coll = ChildListToArray();
        if (APP.isValid(coll))
        {
            foreach (MyBase i in coll)
            {
                if (i.myType.isMyNode && i.Equals(n))
                {
                    rslt = true;
                }
            }
        }
        return rslt;
    }
    /// <summary>
    /// A MyKey records the raw size first, so a 0 passed in is stored as 0 there. After that, 0 is
    /// replaced by SysConst.kDef_Node_FontSize for every node below, and the replaced value is
    /// passed down to nested stacks.
    /// </summary>
    public void SetChildren_FontSize(string indent, int size)
    {
        if (this is MyKey)
        {
            if (APP.Debug_ShowFontSize)
            {
                MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}       myChildrenFontSize: {2}", indent, namedPtr, size), MyDebug.kDeepStack);
            }
            (this as MyKey).myChildrenFontSize = size;
        }

        if (!HasChildren())
        {
            return;
        }

        size = size != 0 ? size : SysConst.kDef_Node_FontSize;

        if (APP.Debug_ShowFontSize)
        {
            MyDebug.DPrint(Global.sprintf("{0}{1}       myChildrenFontSize: {2}", indent, namedPtr, size));
        }

        MyBase[] coll = ChildListToArray();

        if (APP.isValid(coll))
        {
            foreach (MyBase i in coll)
            {
                if (i is MyNode)
                {
                    if (APP.Debug_ShowFontSize)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}{1}   fontSize: {2}", indent, namedPtr, size));
                    }

                    (i as MyNode).setMyNodeFontSize(indent, size);
                }
                else if (i is MyStack)
                {
                    (i as MyStack).SetChildren_FontSize(indent + "    ", size);
                }
            }
        }
    }

    /// <summary>
    /// Follows a chain of one-child stacks down to its leaf. [[x]] gives true with myBase = x. An
    /// empty stack gives true with myBase null. Two or more children at any level gives false.
    /// </summary>
    public bool isSingleChildStack(string indent, out MyBase myBase)
    {
        myBase = null;
        bool rslt = false;
        if (!HasChildren())
        {
            return true;
        }

        MyBase[] c = ChildListToArray();
        if (APP.isValid(c))
        {
            if (c.Length != 1)
            {
                return false;
            }
        }

        if (c[0] is MyStack)
        {
            rslt = (c[0] as MyStack).isSingleChildStack(indent + "    ", out MyBase mb);
            myBase = mb;
        }
        else
        {
            myBase = c[0];
            rslt = true;
        }
        return rslt;
    }

    /// <summary>
    /// Runs only for a single-child chain. A null size becomes a new MySize built from _fixed_Size.
    /// The given location is copied; with no location the stack's location is reset, except on
    /// MyView_Stk, which keeps its own.
    /// </summary>
    public void SetChildSingleNodeSize(string indent, MySize size = null, MyPoint newLoc = null, bool skipNode = false, int radius = 0)
    {
        if (isSingleChildStack(indent, out MyBase myBase))
        {
            if (size == null)
            {
                size = new MySize(_fixed_Size);
            }
            isSingleNodeSize = true;
            Set_fixed_Size(indent, size);
            if (ChildFirst() != null)
            {
                ChildFirst().myRect.Radius = radius;
            }
            if (newLoc == null)
            {
                if (!(this is MyView_Stk))
                {
                    setMyLoc(indent, null);
                }
            }
            else
            {
                setMyLoc(indent, new MyPoint(newLoc));
            }

            if (!HasChildren())
            {
                return;
            }

            MyBase[] c = ChildListToArray();

            // The inner call passes only size, so the inner level uses radius 0 and skipNode false
            // whatever this call received.
            if (c[0] is MyStack)
            {
                (c[0] as MyStack).SetChildSingleNodeSize(indent, size, null);
            }
            else if (!skipNode)
            {
                // The leaf takes the same size, has its location reset and becomes an icon button;
                // skipNode leaves the leaf untouched.
                if (c[0] is MyNode)
                {
                    (c[0] as MyNode).Set_fixed_Size(indent, size);
                    (c[0] as MyNode).setMyLoc(indent);
                    (c[0] as MyNode).isIconButton = true;
                }
            }
        }
    }
    /// <summary>
    /// A scaler of 0 is treated as 1. Each node's attributes receive it, tagged with the node's
    /// name for debugging, and nested stacks pass it on unchanged.
    /// </summary>
    public void SetChildren_AttrScaler(string indent, float scaler)
    {
        scaler = scaler != 0 ? scaler : 1f;

        if (!HasChildren())
        {
            return;
        }

        MyBase[] coll = ChildListToArray();

        if (APP.isValid(coll))
        {
            foreach (MyBase mb in coll)
            {
                if (mb is MyNode)
                {
                    (mb as MyNode)._myAttr.setScaler(indent + " " + Dynamics.NamedPtr(mb), scaler, mb);
                }
                else if (mb is MyStack)
                {
                    (mb as MyStack).SetChildren_AttrScaler(indent + "    ", scaler);
                }
            }
        }
    }

    /// <summary>
    /// Changes only fontType on each node's existing _myFontDef. Unlike SetChildren_Font, it
    /// neither stores a stack default nor replaces None.
    /// </summary>
    public void SetChildren_FontType(string indent, eFontType type)
    {
        if (!HasChildren())
        {
            return;
        }

        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase mb = itor.current;
            if (mb is MyNode)
            {
                (mb as MyNode)._myFontDef.fontType = type;
            }
            else if (mb is MyStack)
            {
                (mb as MyStack).SetChildren_FontType(indent + "    ", type);
            }
            itor.next();
        }
    }

    /// <summary>
    /// A null fd does nothing. A null color becomes SysConst.kDef_Node_FontColor. Each node
    /// receives a new FontDef built from fd, the colour, and fd's font size.
    /// </summary>
    public void SetChildren_FontDef(string indent, FontDef fd, MyColor color, bool skipRowNote = false)
    {
        if (fd == null)
        {
            return;
        }

        if (color == null)
        {
            color = SysConst.kDef_Node_FontColor;
        }

        if (!HasChildren())
        {
            return;
        }

        MyBase[] coll = ChildListToArray();

        if (APP.isValid(coll))
        {
            foreach (MyBase mb in coll)
            {
                if (mb is MyNode)
                {
                    (mb as MyNode)._myFontDef = new FontDef(fd);
                    (mb as MyNode)._myFontColor = color;
                    (mb as MyNode).setMyNodeFontSize(indent, fd.fontSize);
                }
                else if (mb is MyStack)
                {
                    // The two branches together recurse into every child stack except a MyRowNote
                    // when skipRowNote is set. Nested calls do not pass skipRowNote, so a row note
                    // deeper than the direct children is still updated.
                    if (skipRowNote && !(mb is MyRowNote)) // skip my rowNotes  and their children
                    {
                        (mb as MyStack).SetChildren_FontDef(indent + "    ", fd, color);
                    }
                    else if (!skipRowNote)
                    {
                        (mb as MyStack).SetChildren_FontDef(indent + "    ", fd, color);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only MyNode descendants get the zoom value; the stacks' own _myZoomScaler fields are left as
    /// they are.
    /// </summary>
    public void SetKids_myZoomScaler(float scale)
    {
        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase mb = itor.current;
            if (mb is MyNode)
            {
                (mb as MyNode)._myZoomScaler = scale;
            }
            else if (mb is MyStack)
            {
                (mb as MyStack).SetKids_myZoomScaler(scale);
            }
            itor.next();
        }
    }

    /// <summary>
    /// This and the following SetKids_ methods share one pattern: set a single role flag on every
    /// MyNode in the subtree, recurse into stacks, and leave the stacks themselves unflagged.
    /// </summary>
    public void SetKids_Sub()
    {
        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase mb = itor.current;
            if (mb is MyNode)
            {
                mb.isNode_Sub = true;
            }
            else if (mb is MyStack)
            {
                (mb as MyStack).SetKids_Sub();
            }
            itor.next();
        }
    }

    public void SetKids_Super()
    {
        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase mb = itor.current;
            if (mb is MyNode)
            {
                mb.isNode_Super = true;
            }
            else if (mb is MyStack)
            {
                (mb as MyStack).SetKids_Super();
            }
            itor.next();
        }
    }

    public void SetKids_Over()
    {
        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase mb = itor.current;
            if (mb is MyNode)
            {
                mb.isNode_Over = true;
            }
            else if (mb is MyStack)
            {
                (mb as MyStack).SetKids_Over();
            }
            itor.next();
        }
    }

    public void SetKids_Under()
    {
        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase mb = itor.current;
            if (mb is MyNode)
            {
                mb.isNode_Under = true;
            }
            else if (mb is MyStack)
            {
                (mb as MyStack).SetKids_Under();
            }
            itor.next();
        }
    }

    public void SetKids_Function()
    {
        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase mb = itor.current;
            if (mb is MyNode)
            {
                mb.isNode_Function = true;
            }
            else if (mb is MyStack)
            {
                (mb as MyStack).SetKids_Function();
            }
            itor.next();
        }
    }

    public void SetKids_Base()
    {
        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase mb = itor.current;
            if (mb is MyNode)
            {
                mb.isNode_Base = true;
            }
            else if (mb is MyStack)
            {
                (mb as MyStack).SetKids_Base();
            }
            itor.next();
        }
    }
    /// <summary>
    /// Clears isNode_Base on every node below, undoing SetKids_Base; only Base and Temp have
    /// clearing walkers in this class.
    /// </summary>
    public void ClrKids_Base()
    {
        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase mb = itor.current;
            if (mb is MyNode)
            {
                mb.isNode_Base = false;
            }
            else if (mb is MyStack)
            {
                (mb as MyStack).ClrKids_Base();
            }
            itor.next();
        }
    }

    /// <summary>
    /// Clears isNode_Temp on every node below, undoing setChildFont_Temp.
    /// </summary>
    public void ClrKids_Temp()
    {
        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase mb = itor.current;
            if (mb is MyNode)
            {
                mb.isNode_Temp = false;
            }
            else if (mb is MyStack)
            {
                (mb as MyStack).ClrKids_Temp();
            }
            itor.next();
        }
    }

    /// <summary>
    /// Same pattern as the other SetKids_ walkers, with the debug indent growing by two spaces per
    /// level.
    /// </summary>
    public void SetKids_Fraction(string indent)
    {
        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase mb = itor.current;
            if (mb is MyNode)
            {
                mb.isNode_Frac = true;
            }
            else if (mb is MyStack)
            {
                (mb as MyStack).SetKids_Fraction(indent + "  ");
            }
            itor.next();
        }
    }

    /// <summary>
    /// Sets isNode_Temp on every node below; ClrKids_Temp resets it.
    /// </summary>
    public void setChildFont_Temp(string indent)
    {
        if (!HasChildren())
        {
            return;
        }

        MyBase[] coll = ChildListToArray();
        if (APP.isValid(coll))
        {
            foreach (MyBase mb in coll)
            {
                if (mb is MyNode)
                {
                    (mb as MyNode).isNode_Temp = true;
                }
                else if (mb is MyStack)
                {
                    (mb as MyStack).setChildFont_Temp(indent + "    ");
                }
            }
        }
    }

    /// <summary>
    /// Sets the explicit font colour on every node below. null is passed through as is.
    /// </summary>
    public void SetChildren_FontColor(string indent, MyColor color)
    {
        if (!HasChildren())
        {
            return;
        }

        MyBase[] coll = ChildListToArray();
        if (APP.isValid(coll))
        {
            foreach (MyBase mb in coll)
            {
                if (mb is MyNode)
                {
                    (mb as MyNode)._myFontColor = color;
                }
                else if (mb is MyStack)
                {
                    (mb as MyStack).SetChildren_FontColor(indent + "    ", color);
                }
            }
        }
    }
    /// <summary>
    /// The explicit colour is always cleared. When a node has attributes, all four colour flags,
    /// the selected flag and the copied flag are cleared, and then the flag for 1 to 4 is set. Any
    /// other number, 0 for example, leaves every flag clear.
    /// </summary>
    public void SetChildren_FontColor(string indent, int color_num)
    {
        if (!HasChildren())
        {
            return;
        }

        MyBase[] coll = ChildListToArray();

        if (APP.isValid(coll))
        {
            foreach (MyBase mb in coll)
            {
                if (mb is MyNode)
                {
                    (mb as MyNode)._myFontColor = null;
                    if (mb._myAttr != null)
                    {
                        mb._myAttr.fontColor1 = false;
                        mb._myAttr.fontColor2 = false;
                        mb._myAttr.fontColor3 = false;
                        mb._myAttr.fontColor4 = false;
                        mb.clrIsSelected();
                        mb.clrIsCopied();
                        switch (color_num)
                        {
                            case 1: mb._myAttr.fontColor1 = true; break;
                            case 2: mb._myAttr.fontColor2 = true; break;
                            case 3: mb._myAttr.fontColor3 = true; break;
                            case 4: mb._myAttr.fontColor4 = true; break;
                        }
                    }
                }
                else if (mb is MyStack)
                {
                    (mb as MyStack).SetChildren_FontColor(indent + "    ", color_num);
                }
            }
        }
    }
    /// <summary>
    /// Every node below gets the link target and SetNoCursor; stacks get neither.
    /// </summary>
    public void SetChildren_HyperLink(string indent, string h_file)
    {
        if (!HasChildren())
        {
            return;
        }

        MyBase[] coll = ChildListToArray();

        if (APP.isValid(coll))
        {
            foreach (MyBase mb in coll)
            {
                if (mb is MyNode)
                {
                    (mb as MyNode)._myHyperLink = h_file;
                    (mb as MyNode).SetNoCursor(indent);
                }
                else if (mb is MyStack)
                {
                    (mb as MyStack).SetChildren_HyperLink(indent + "    ", h_file);
                }
            }
        }
    }
    /// <summary>
    /// Sets line colour number 0, which the existing notes call black, on the line lists of direct
    /// child nodes and stacks. The recursion covers deeper levels. This stack's own lines are not
    /// changed.
    /// </summary>
    public void SetChildren_LineColor_Black(string indent)
    {
        if (!HasChildren())
        {
            return;
        }

        MyBase[] coll = ChildListToArray();

        if (APP.isValid(coll))
        {
            foreach (MyBase mb in coll)
            {
                if (mb is MyNode)
                {
                    if (mb._myLineList != null)
                    {
                        foreach (var l in (mb as MyNode)._myLineList)
                        {
                            l.curLine_ColorNum = 0; // black
                        }
                    }
                }
                else if (mb is MyStack)
                {
                    if (mb._myLineList != null)
                    {
                        foreach (var l in (mb as MyStack)._myLineList)
                        {
                            l.curLine_ColorNum = 0; // black
                        }
                    }
                    (mb as MyStack).SetChildren_LineColor_Black(indent + "    ");
                }
            }
        }
    }

    /// <summary>
    /// Merges attr into this stack's own attributes, or creates them from attr, before visiting the
    /// children. Nested stacks therefore merge into themselves on their own call. Nodes merge or
    /// create the same way. This stack's lines are merged last, and each line is expected to
    /// already have attributes.
    /// </summary>
    public void SetChildren_Attribs(string indent, MyAttrs attr)
    {
        if (_myAttr != null)
        {
            _myAttr.MergeAttr(attr, false);
        }
        else
        {
            _myAttr = new MyAttrs(attr);
        }

        if (HasChildren())
        {
            MyBase[] coll = ChildListToArray();

            if (APP.isValid(coll))
            {
                foreach (MyBase mb in coll)
                {
                    if (mb is MyNode)
                    {
                        if ((mb as MyNode)._myAttr != null)
                        {
                            (mb as MyNode)._myAttr.MergeAttr(attr, false);
                        }
                        else
                        {
                            (mb as MyNode)._myAttr = new MyAttrs(attr);
                        }
                    }
                    else if (mb is MyStack)
                    {
                        (mb as MyStack).SetChildren_Attribs(indent + "  ", attr);
                    }
                }
            }
        }
        if (_myLineList != null && _myLineList.Count > 0)
        {
            foreach (var l in _myLineList)
            {
                l._myAttr.MergeAttr(attr, false);
            }
        }
    }

    /// <summary>
    /// The font is resolved in this order: the argument, then the stored _myStacks_Font, then
    /// eFontType.Default. The result is stored, so a later call with None reuses it. Nested stacks
    /// receive the resolved font and store it as well.
    /// </summary>
    public void SetChildren_Font(string indent, eFontType eFont = eFontType.None)
    {
        if (eFont == eFontType.None)
        {
            eFont = _myStacks_Font;
        }

        if (eFont == eFontType.None)
        {
            eFont = eFontType.Default;
        }

        _myStacks_Font = eFont;

        if (!HasChildren())
        {
            return;
        }
        MyBase[] coll = ChildListToArray();

        if (APP.isValid(coll))
        {
            foreach (MyBase mb in coll)
            {
                if (mb is MyNode)
                {
                    (mb as MyNode)._myFontDef.fontType = eFont;
                }
                else if (mb is MyStack)
                {
                    (mb as MyStack).SetChildren_Font(indent + "    ", eFont);
                }
            }
        }
    }

    /// <summary>
    /// Docks this stack and every descendant stack to the right, except those stretched to full
    /// width; nodes are not docked.
    /// </summary>
    public void setDocked_Right_recur()
    {
        if (!isStretched_Width)
        {
            setDocked_Right();
        }

        if (HasChildren())
        {
            MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
            while (itor != null && itor.inRange)
            {
                if (itor.current is MyStack)
                {
                    (itor.current as MyStack).setDocked_Right_recur();
                }

                itor.next();
            }
        }
    }

    /// <summary>
    /// Sets the background colour on every descendant, stacks and nodes alike, but not on this
    /// stack.
    /// </summary>
    public void SetChildren_BackColor(string indent, MyColor color)
    {
        if (!HasChildren())
        {
            return;
        }

        MyBase[] coll = ChildListToArray();

        if (APP.isValid(coll))
        {
            foreach (MyBase mb in coll)
            {
                mb._myBackgroundColor = color;
                if (mb is MyStack)
                {
                    (mb as MyStack).SetChildren_BackColor(indent + "    ", color);
                }
            }
        }
    }

    /// <summary>
    /// Calls Set_fixed_Size_Temp on this stack first, even when it has no children, and then on
    /// every descendant.
    /// </summary>
    public void ClrChildren_fixedTemp(string indent)
    {
        Set_fixed_Size_Temp(indent);
        if (!HasChildren())
        {
            return;
        }

        MyBase[] coll = ChildListToArray();

        if (APP.isValid(coll))
        {
            foreach (MyBase mb in coll)
            {
                if (mb is MyStack)
                {
                    (mb as MyStack).ClrChildren_fixedTemp(indent + "    ");
                }
                else
                {
                    mb.Set_fixed_Size_Temp(indent);
                }
            }
        }
    }

    /// <summary>
    /// These container kinds return at once, so promotion of a selection never starts at one of
    /// them. A cell or comment also stops the climb further down, so it never passes above them.
    /// </summary>
    public void checkIfWholeFunc_Selected(string indent) // and check if parent is now selected
    {
        if (this is MyCell
            || this is MyComment
            || this is MyEqLabel
            || this is MyEqRow
            || this is MyEqRowCmt
            || this is MyEqRowDrw
            || this is MyDrawnShape
            || this is MyMultiLineStk
            || this is MyMultiLineTF
            || this is MyTextBox
            || this is MyTextField
            || this is MyTextField_Wrp
            )
        {
            return;
        }
        if (APP.Debug_Selection)
        {
            MyDebug.DPrint($"{indent} {namedPtr}");
        }

        bool changed = false;
        // Inside a combo, function or table, only that structure decides whether the selection is
        // complete; the plain child scan below handles ordinary stacks only.
        if (Get_myComboBase(false) != null) // if isn't an mrow, then check to see if the WHOLE SG is selected
        {
            if (Get_myComboBase(false).checkSel_WholeFunc(indent))
            {
                if (APP.Debug_Selection)
                {
                    MyDebug.DPrint($"{indent} {namedPtr} whole Combo is selected, check parent");
                }

                changed = true;
            }
        }
        else if (Get_myFunction(false) != null) // if isn't an mrow, then check to see if the WHOLE SG is selected
        {

            if (Get_myFunction(false).checkSel_WholeFunc(indent))
            {
                if (APP.Debug_Selection)
                {
                    MyDebug.DPrint($"{indent} {namedPtr} whole function is selected, check parent");
                }

                changed = true;
                if (Get_myComboBase(false) != null)
                {
                    Get_myComboBase(false)._myParent?.Get_myComboBase(false)?.checkIfWholeFunc_Selected(indent);
                }
            }
        }
        else if (Get_myTable(false) != null) // if isn't an mrow, then check to see if the WHOLE SG is selected
        {
            if (Get_myTable(false).checkSel_WholeTable(indent))
            {
                if (APP.Debug_Selection)
                {
                    MyDebug.DPrint($"{indent} {namedPtr} whole table is selected, check parent");
                }

                changed = true;
            }
        }

        else
        {
            // An empty stack changes nothing. A selected stack pushes selection down to its direct
            // children. An unselected stack becomes selected when every child is, for example [a,
            // b] with both selected.
            if (HasChildren())
            {
                if (isSelected)  // don't do the reverse, because then we would never empty with too much selected
                {

                    MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
                    while (itor.inRange)
                    {
                        if (!itor.current.isSelected)
                        {
                            itor.current.setMeSelected(indent);
                            changed = true;
                            if (APP.Debug_Selection)
                            {
                                MyDebug.DPrint($"{indent} {namedPtr} setting member of stack selected");
                            }
                        }
                        itor.next();
                    }
                }
                else
                {
                    bool allSelected = true;
                    if (APP.Debug_Selection)
                    {
                        MyDebug.DPrint($"{indent} Checking if all selected:  {namedPtr}");
                    }

                    MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
                    while (itor.inRange)
                    {
                        MyBase child = itor.current;
                        if (APP.Debug_Selection)
                        {
                            MyDebug.DPrint($"{indent} Checking if selected:  {child.namedPtr}      Selected: {child.isSelected}");
                        }

                        if (!child.isSelected)
                        {
                            allSelected = false;
                            break;
                        }
                        itor.next();
                    }

                    if (allSelected)
                    {
                        setIsSelected();
                        changed = true;
                        if (APP.Debug_Selection)
                        {
                            MyDebug.DPrint($"{indent} {namedPtr} setting this stack selected as all children are selected");
                        }
                    }
                }
            }
        }

        // Any change sends the check on to the parent, which is cast to MyStack, so a selection
        // climbs one level per call until some level has an unselected child or a cell or comment
        // is reached.
        if (changed)
        {
            if (!(this is MyCell || this is MyComment)) // don't go above the cell
            {
                if (_myParent != null)
                {
                    if (APP.Debug_Selection)
                    {
                        MyDebug.DPrint($"{indent} {namedPtr} check parent's stack as a child (us) has changed");
                    }

                    (_myParent as MyStack).checkIfWholeFunc_Selected(indent);
                    return;
                }
            }
            else
            {
                if (APP.Debug_Selection)
                {
                    MyDebug.DPrint($"{indent} {namedPtr} don't check above the cell/comment");
                }

            }
        }
    }
    /// <summary>
    /// The caller-info attributes are forwarded to MyDebug.DPrint, so each printed line shows where
    /// dumpSelections was called from. Each inner list is preceded by a dashed line.
    /// </summary>
    public static void dumpSelections(string indent, MyLinkedList<MyLinkedList<MyBase>> list, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
    {
        if (list != null && list.Count > 0)
        {
            indent += "Selections: ";
            foreach (MyLinkedList<MyBase> sel_list in list)
            {
                MyDebug.DPrint($"{indent}--------------------------------------", false, memberName, sourceFilePath, sourceLineNumber);
                foreach (var i in sel_list)
                {
                    MyDebug.DPrint($"{indent}{i.namedPtr}", false, memberName, sourceFilePath, sourceLineNumber);
                }
            }
            MyDebug.DPrint($"{indent}--------------------------------------", false, memberName, sourceFilePath, sourceLineNumber);
        }
    }

    /// <summary>
    /// Walks the children in order and appends selected or copied items to currentList, creating
    /// that list lazily and adding it to list. With multiple selection areas on, children [a*, b*,
    /// c, d*] give two lists {a, b} and {d}; with them off, all three go into one list. list must
    /// not be null.
    /// </summary>
    public void getSelections(string indent, MyLinkedList<MyLinkedList<MyBase>> list, ref MyLinkedList<MyBase> currentList, bool top = true, bool debug_this = false)
    {
        // current list is the best one up to the current point in the list, so start as null

        MyDebug.DoAssert(list != null, "MUST have valid list passed in here");

        top = false;
        var arrayColl = ChildListToArray();
        if (APP.isValid(arrayColl))
        {
            foreach (MyBase me in arrayColl)
            {
                if (debug_this)
                {
                    MyDebug.DPrint($"{indent}{me.namedPtr}        {(me.isSelected ? "Selected" : "")} {(me.isCopied ? "copied" : "")} ");
                }

                // The return ends only this level's scan; the remaining siblings are skipped,
                // while a parent call carries on with its next child.
                if (me is MyRowNote || me is MyRowButton)
                {
                    return;   // note this return JUMPS OUT of the recursion - as rownotes and buttons don't have selectable contents
                }

                bool handled = false;
                // A combo whose nodes count as selected under chkSG_ChildrenSelected is added as
                // one item and not searched further.
                if (me is MyComboBase && chkSG_ChildrenSelected(indent, me as MyComboBase)) // includes the WHOLE mrow, as well as in between the SGs
                {
                    if (currentList == null)
                    {
                        currentList = new MyLinkedList<MyBase>("");
                        list.Add(currentList);
                        if (debug_this)
                        {
                            MyDebug.DPrint($"{indent} get new list add to double-link list ");
                        }
                    }
                    if (debug_this)
                    {
                        MyDebug.DPrint($"{indent} add to selection/copied list: {me.namedPtr}");
                    }

                    currentList.Add(me);
                    handled = true;
                }

                if (!handled)
                {
                    if (me.isSelected || me.isCopied)
                    {
                        if (debug_this)
                        {
                            if (me.isCopied)
                            {
                                MyDebug.DPrint($"{indent} add inner for copied: {me.namedPtr}   =================================================");
                            }
                            else
                            {
                                MyDebug.DPrint($"{indent} add inner for selected: {me.namedPtr}   =================================================");
                            }
                        }

                        if (currentList == null)
                        {
                            currentList = new MyLinkedList<MyBase>("");
                            list.Add(currentList);
                            if (debug_this)
                            {
                                MyDebug.DPrint($"{indent} get new list add to double-link list ");
                            }
                        }
                        if (debug_this)
                        {
                            MyDebug.DPrint($"{indent} add to selection/copied list: {me.namedPtr}");
                        }

                        currentList.Add(me);
                        handled = true;
                    }
                    else if (APP.Use_MultipleSelectionAreas)
                    {
                        currentList = null; // effectively moves me to the next selection, as we no longer add to that list
                    }
                }

                // currentList is passed by ref, so a run of selected items can continue across
                // nesting levels. An unselected stack may have just reset the list to null, so a
                // run inside it starts a new list.
                if (!handled && me is MyStack && me.HasChildren())
                {                                             // inner might have ones that are selected
                    (me as MyStack).getSelections(indent + "Stk:    ", list, ref currentList, top, false);   // and MUST recurse the children
                }
            }
        }
        return;
    }

    /// <summary>
    /// Counts the stacks below whose attributes have isColor_1; such a stack counts once and its
    /// contents are not searched. Nodes are never counted, and every child stack is expected to
    /// have attributes.
    /// </summary>
    public int getAnswerMarks(string indent)
    {
        bool fire = false;
        int cnt = 0;
        var arrayColl = ChildListToArray();
        if (APP.isValid(arrayColl))
        {
            foreach (MyBase me in arrayColl)
            {
                if (me is MyStack)
                {
                    if (fire)
                    {
                        MyDebug.DPrint($"{indent}{me.namedPtr}        {(me.isSelected ? "Selected" : "")} {(me.isCopied ? "copied" : "")} ");
                    }

                    if (me._myAttr.isColor_1)
                    {
                        cnt++;
                    }
                    else if ((me is MyStack) && me.HasChildren())
                    {
                        cnt += (me as MyStack).getAnswerMarks(indent + "    ");
                    }
                }
            }
        }
        return cnt;
    }

    /// <summary>
    /// Convenience overload that discards the copied and inserted counts.
    /// </summary>
    public int checkSelections(string indent, ref int selectedNodes, ref int totalNodes)
    {
        int copiedNodes = 0;
        int insertedNodes = 0;

        return checkSelections(indent, ref selectedNodes, ref copiedNodes, ref insertedNodes, ref totalNodes);
    }
    /// <summary>
    /// Adds to the caller's counters rather than resetting them, so they must start at 0. With 3
    /// nodes and 1 selected it returns 2. A child with children that is not a MyNode is assumed to
    /// be a MyStack.
    /// </summary>
    public int checkSelections(string indent, ref int selectedNodes, ref int copiedNodes, ref int insertedNodes, ref int totalNodes)
    {
        // returns the count of unselected nodes
        var arrayColl = ChildListToArray();
        if (APP.isValid(arrayColl))
        {
            foreach (MyBase me in arrayColl)
            {
                if (me is MyNode)
                {
                    totalNodes++;
                    if (me.isSelected)
                    {
                        selectedNodes++;
                    }
                    if (me.isCopied)
                    {
                        copiedNodes++;
                    }
                    if (me.isInserted)
                    {
                        insertedNodes++;
                    }
                }
                else if (me.HasChildren())
                {
                    (me as MyStack).checkSelections(indent + "   ", ref selectedNodes, ref copiedNodes, ref insertedNodes, ref totalNodes);
                }
            }
        }
        return totalNodes - selectedNodes;
    }

    /// <summary>
    /// Repeats whole passes until one removes nothing, because a pass does not search inside a
    /// wrapper it has just removed. Nested wrappers are found on the next pass. Each pass that
    /// removes something is followed by a full DumpAll.
    /// </summary>
    public void Remove_mrow_wrappers(string indent)
    {
        bool debug_this = false;
        bool removed;
        int pass = 1;

        do
        {
            removed = false;

            string indent2 = indent + "-" + (pass++) + ": ";
            Remove_mrow_wrappers_recur(indent2, ref removed, true, debug_this);

            if (removed)
            {
                DumpAll(indent2);
                if (debug_this)
                {
                    MyDebug.DPrint($"{indent2} ==========================================================");
                }
                if (debug_this)
                {
                    MyDebug.DPrint($"{indent2} ==========================================================");
                }
            }

        }
        while (removed);
    }

    /// <summary>
    /// The top-level stack is never removed, even if it is a wrapper. A lower wrapper is detached,
    /// and its children are moved one by one into its former parent at consecutive indices starting
    /// at the index RemoveMe returned, so their order is kept.
    /// </summary>
    private void Remove_mrow_wrappers_recur(string indent, ref bool something_removed, bool top, bool debug_this)
    {
        if (!top && _myXmlElement == "mrow_wrapper")
        {
            // The parent is read before RemoveMe, since it is needed after the wrapper is
            // detached.
            var outer_parent = _myParent;
            if (debug_this)
            {
                MyDebug.DPrint($"{indent} Found mrow_wrapper: {namedPtr}");
            }
            if (debug_this)
            {
                MyDebug.DPrint($"{indent} Found mrow_wrapper: {_myParent.namedPtr}  ->  {namedPtr}");
            }

            MyDebug.DoAssert(List_Im_On != null, "Must be on a list here, in case the top level is a wrapper to be removed");
            int index_round_up_in_removeme = RemoveMe(indent, false);
            something_removed = true;
            if (debug_this)
            {
                MyDebug.DPrint($"{indent} removed: {namedPtr}");
            }

            MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
            while (itor.inRange)
            {
                MyBase me = itor.current;
                me.RemoveMe(indent, false);
                outer_parent.myAddChild(indent, me, true, index_round_up_in_removeme++, false);

                if (debug_this)
                {
                    MyDebug.DPrint($"{indent} list_im_on <== inner    {outer_parent.namedPtr}  <===  {me.namedPtr}");
                }
                itor.next();
            }
        }
        else
        {
            // Everything below the starting stack is no longer top, so any wrapper found further
            // down can be removed.
            top = false;
            if (debug_this)
            {
                MyDebug.DPrint($"{indent} check children of: {namedPtr}");
            }

            MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
            while (itor.inRange)
            {
                MyBase me = itor.current;
                if (me is MyStack)
                {
                    (me as MyStack).Remove_mrow_wrappers_recur(indent + namedPtr + ": ", ref something_removed, top, debug_this);
                }
                itor.next();
            }
        }
    }

    /// <summary>
    /// A null SG gives false. With checkAnySelected, one selected or copied node in the subtree is
    /// enough. Otherwise every node must be selected or copied. A subtree with no MyNode at all
    /// passes the all-selected test, because the flag starts true.
    /// </summary>
    public static bool chkSG_ChildrenSelected(string indent, MyStack SG_Top)
    {
        if (SG_Top == null)
        {
            return false;
        }

        bool rslt = false;
        if (SG_Top != null)
        {
            bool allNodesSelected = false;
            bool anyNodesSelected = false;

            if (SG_Top.checkAnySelected)
            {
                anyNodesSelected = false;
                SG_Top.areAnyNodesSelected(indent + "   " + SG_Top.namedPtr + ": ", ref anyNodesSelected);
            }
            else
            {
                allNodesSelected = true;
                SG_Top.areAllNodesSelected(indent + "   " + SG_Top.namedPtr + ": ", ref allNodesSelected);
            }
            if (allNodesSelected || anyNodesSelected)
            {
                rslt = true;
            }
        }
        return rslt;
    }

    /// <summary>
    /// A null SG gives false; otherwise every node in the subtree must be marked deleted, and a
    /// subtree with no nodes passes.
    /// </summary>
    public static bool chkSG_ChildrenDeleted(string indent, MyStack SG_Top)
    {
        bool rslt = false;
        bool allNodesDeleted = true;
        if (SG_Top != null)
        {
            SG_Top.areAllNodesDeleted(indent + "   " + SG_Top.namedPtr + ": ", ref allNodesDeleted);
            if (allNodesDeleted)
            {
                rslt = true;
            }
        }
        return rslt;
    }

    /// <summary>
    /// Only MyNode leaves are judged, and copied counts as selected. The scan does not stop at the
    /// first failure, and the flag is only ever set false here.
    /// </summary>
    void areAllNodesSelected(string indent, ref bool isAllSelected)
    {
        bool fire = false;
        if (fire)
        {
            MyDebug.DPrint($"{indent}check: {namedPtr}    Count: {Count}                                              ref isAllSelected: {isAllSelected}");
        }

        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase mb = itor.current;
            if (fire)
            {
                MyDebug.DPrint($"{indent}check: {mb.namedPtr}                                        selected: {mb.isSelected}       ref isAllSelected: {isAllSelected}");
            }

            if (mb is MyNode)
            {
                if ((!mb.isSelected && !mb.isCopied))
                {
                    isAllSelected = false;
                }
            }

            if (mb.HasChildren())
            {
                (mb as MyStack).areAllNodesSelected(indent + "----", ref isAllSelected);
            }

            if (fire)
            {
                MyDebug.DPrint($"{indent}check: {mb.namedPtr}                                        selected: {mb.isSelected}       ref isAllSelected: {isAllSelected}");
            }
            itor.next();
        }
    }

    /// <summary>
    /// The mirror of areAllNodesSelected: the flag is only ever set true, on the first selected or
    /// copied node.
    /// </summary>
    void areAnyNodesSelected(string indent, ref bool isAnySelected)
    {
        bool fire = false;
        if (fire)
        {
            MyDebug.DPrint($"{indent}check: {namedPtr}    Count: {Count}                                              ref isAllSelected: {isAnySelected}");
        }

        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase mb = itor.current;
            if (fire)
            {
                MyDebug.DPrint($"{indent}check: {mb.namedPtr}                                        selected: {mb.isSelected}       ref isAllSelected: {isAnySelected}");
            }

            if (mb is MyNode)
            {
                if ((mb.isSelected || mb.isCopied))
                {
                    isAnySelected = true;
                }
            }

            if (mb.HasChildren())
            {
                (mb as MyStack).areAnyNodesSelected(indent + "----", ref isAnySelected);
            }

            if (fire)
            {
                MyDebug.DPrint($"{indent}check: {mb.namedPtr}                                        selected: {mb.isSelected}       ref isAllSelected: {isAnySelected}");
            }
            itor.next();
        }
    }

    /// <summary>
    /// Only MyNode leaves are judged; the flag is only ever set false, so the caller must start it
    /// true.
    /// </summary>
    void areAllNodesDeleted(string indent, ref bool isAllDeleted)
    {
        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase mb = itor.current;
            if (mb is MyNode)
            {
                if (!mb.isDeleted)
                {
                    isAllDeleted = false;
                }
            }

            if (mb.HasChildren())
            {
                (mb as MyStack).areAllNodesDeleted(indent + "----", ref isAllDeleted);
            }
            itor.next();
        }
    }

    /// <summary>
    /// Selects only this stack through setMeSelected, and always returns false.
    /// </summary>
    public bool stk_DoSetSelected_Recur(string indent)
    {
        bool rslt = false;
        setMeSelected(indent);
        return rslt;
    }

    /// <summary>
    /// Marks every left and right parenthesis node in the subtree as deleted; the nodes stay in the
    /// tree. found is only ever set true, so callers start it false. Only nested functions are
    /// skipped; a MyFunction passed in directly is still walked.
    /// </summary>
    public static void setParensDeleted_recur(string indent, MyBase _mb_, ref bool found)
    {
        if (_mb_ != null)
        {
            if (_mb_ is MyNode)
            {
                if (((_mb_ as MyNode).myEntity == Entity.lpar) || ((_mb_ as MyNode).myEntity == Entity.rpar))
                {
                    _mb_.setIsDeleted();
                    found = true;
                }
            }
            else
            {
                MyForEach<MyBase> itor = new MyForEach<MyBase>(_mb_.ChildListToArray());
                while (itor.inRange)
                {
                    MyBase nm = itor.current;
                    if (!(nm is MyFunction)) // dont' go inside functions, as they have Pars by default, sin, cos, tan, | etc...
                    {
                        setParensDeleted_recur(indent + "    ", nm, ref found);
                    }
                    itor.next();
                }
            }
        }
    }
    /// <summary>
    /// Produces XML only and leaves the tree unchanged. A MyMroot gives its base's XML. A
    /// single-child mrow or mrow_wrapper holding a MyMroot gives the _radical's XML wrapped again
    /// by ML.mrow_wrapper. Anything else gives its own full XML.
    /// </summary>
    public static string removeOuterSqrt(string indent, MyBase _mb_)
    {
        _mb_.DumpAll(indent + "before-remove-Sqrt: ");

        string xml = _mb_.getXml(indent);
        if (_mb_ is MyMroot) // need to remove this wrapper, it will confuse the parse back
        {
            xml = (_mb_ as MyMroot).get_base(indent).getXml(indent);
        }
        else if ((_mb_.Count == 1) && (_mb_._myXmlElement == "mrow" || _mb_._myXmlElement == "mrow_wrapper"))    // the wrapper that would be added when I create the compound stack
        {
            if (_mb_.ChildFirst() is MyMroot) // need to remove this wrapper, it will confuse the parse back
            {
                xml = (_mb_.ChildFirst() as MyMroot)._radical.getXml(indent);
                xml = ML.mrow_wrapper(xml);
            }
        }
        return xml;
    }

    /// <summary>
    /// Same shape as removeOuterSqrt: a MySup, or a single-child mrow holding one, yields the _base
    /// XML, wrapped again in the second case. The tree is not changed.
    /// </summary>
    public static string removeOuterSup(string indent, MyBase _mb_)
    {
        _mb_.DumpAll(indent + "before-remove-Sup: ");

        string xml = _mb_.getXml(indent);
        if (_mb_ is MySup) // need to remove this wrapper, it will confuse the parse back
        {
            xml = (_mb_ as MySup)._base.getXml(indent);
        }
        else if ((_mb_.Count == 1) && (_mb_._myXmlElement == "mrow" || _mb_._myXmlElement == "mrow_wrapper"))    // the wrapper that would be added when I create the compound stack
        {
            if (_mb_.ChildFirst() is MySup) // need to remove this wrapper, it will confuse the parse back
            {
                xml = (_mb_.ChildFirst() as MySup)._base.getXml(indent);
                xml = ML.mrow_wrapper(xml);
            }
        }
        return xml;
    }

    /// <summary>
    /// Returns this stack only when it is a one-child mrow whose child is also a one-child mrow, as
    /// in mrow(mrow(x)); otherwise it returns null.
    /// </summary>
    public MyStack getExtraMrow_Outer()
    {
        if (isMrow() && ChildFirst() is MyStack && (ChildFirst() as MyStack).isMrow())
        {
            return this;
        }

        return null;
    }

    /// <summary>
    /// Requires exactly one child as well as an mrow or mrow_wrapper element, so an mrow with two
    /// children is false.
    /// </summary>
    public bool isMrow()
    {
        return (Count == 1) && ((_myXmlElement == "mrow") || (_myXmlElement == "mrow_wrapper"));
    }


    /// <summary>
    /// For a doubly wrapped stack that has a parent, the inner stack is detached and added to that
    /// parent, and the inner stack is returned. In every other case the input comes back cast to
    /// MyStack, which is null for a non-stack.
    /// </summary>
    public static MyStack CleanExcessWrappers(string indent, MyBase _mb_)
    {
        if (_mb_ is MyStack)
        {
            _mb_.DumpAll(indent);
            MyBase parent = _mb_._myParent;
            MyStack outer_stk = (_mb_ as MyStack).getExtraMrow_Outer();
            if (parent != null && outer_stk != null)
            {
                MyDebug.DPrint($"{indent}stk: {outer_stk.namedPtr}     parent: {parent.namedPtr}");
                if (outer_stk.ChildFirst() is MyStack)
                {
                    outer_stk = outer_stk.ChildFirst() as MyStack;
                    outer_stk.RemoveMe(indent);
                    parent.myAddChild(indent, outer_stk);
                    return outer_stk;
                }
            }
        }
        return _mb_ as MyStack;
    }

    /// <summary>
    /// CleanExcessWrappers is called until it returns the same stack or null, so a stack wrapped in
    /// several nested mrows rises one level per pass.
    /// </summary>
    public static bool removeOuterParens(string indent, MyBase _mb_)
    {
        bool gotParens = false;
        _mb_.DumpAll(indent + "before-remove-pars: ");

        while (true)
        {
            MyStack higherstk = CleanExcessWrappers(indent, _mb_);
            if (higherstk != null && higherstk != _mb_)  // pop up to the higher level
            {
                _mb_ = higherstk;
            }
            else
            {
                break;
            }
        }

        // A leading '(' is removed, and a trailing ')' only if one is present. The result is true
        // whenever a leading '(' was removed, even with no matching ')'.
        _mb_.getFirstLast(indent + "before-remove-pars: ", out MyBase fmb, out MyBase lmb);
        if (fmb.isLPar)
        {
            fmb.RemoveMe(indent);
            if (lmb.isRPar)
            {
                lmb.RemoveMe(indent);
            }
            gotParens = true;
        }
        _mb_.DumpAll(indent + "after-remove-pars: ");
        return gotParens;
    }

    /// <summary>
    /// Returns whether any fraction in the subtree was reduced.
    /// </summary>
    public static bool doReduceFrac(string indent, MyBase _mb_)
    {
        bool changed = false;
        reduceFrac_recur(indent, _mb_, ref changed);
        return changed;
    }

    /// <summary>
    /// Checks _mb_ itself and then each child in order. The child array is read after this level's
    /// reduction, so children moved by it are visited in their new place.
    /// </summary>
    public static void reduceFrac_recur(string indent, MyBase _mb_, ref bool changed)
    {
        if (_mb_ is MyFrac)
        {
            if (reduceFrac(indent, _mb_))
            {
                changed = true;
            }
        }

        if (_mb_.HasChildren())
        {
            MyForEach<MyBase> itor = new MyForEach<MyBase>(_mb_.ChildListToArray());
            while (itor.inRange)
            {
                MyBase nm = itor.current;
                reduceFrac_recur(indent + "   ", nm, ref changed);
                itor.next();
            }
        }
    }

    /// <summary>
    /// Returns false with empty xml when either part is null; otherwise both parts are serialized
    /// and the string overload does the work.
    /// </summary>
    public static bool doFrac(string indent, MyBase numer, MyBase denom, out string xml)
    {
        // numer must be in an MRow, so I can put it inside of an MRow, so the frac can know it's children
        if (numer == null || denom == null)
        {
            xml = "";
            return false;
        }

        MyDebug.DPrint($"{indent} numer: {numer.namedPtr}   denom: {denom.namedPtr}");
        string numer_xml = numer.getXml(indent);
        string denom_xml = denom.getXml(indent);
        return doFrac(indent, numer_xml, denom_xml, out xml);
    }

    /// <summary>
    /// Both strings must pass APP.isValid. The mfrac markup is parsed into a MyFrac and serialized
    /// again, so the result is that node's XML rather than the raw ML.mfrac string.
    /// </summary>
    public static bool doFrac(string indent, string numer_xml, string denom_xml, out string xml)
    {
        if (APP.isValid(numer_xml) && APP.isValid(denom_xml))
        {
            MyDebug.DPrint($"{indent}have numer_xml: '{numer_xml}'");
            MyDebug.DPrint($"{indent}have denom_xml: '{denom_xml}'");

            var newnode = (MyFrac)ML.MakeFromXml(indent, ML.mfrac(numer_xml, denom_xml), false);

            xml = newnode.getXml(indent);
            return true;
        }
        xml = "";
        return false;
    }

    /// <summary>
    /// Serializes the item and uses it as the numerator through the string overload.
    /// </summary>
    public static bool doFracOver(string indent, MyBase _mb_, out string xml)
    {
        MyDebug.DPrint($"{indent} {_mb_.namedPtr} ");
        string sel_xml = _mb_.getXml(indent);
        return doFracOver(indent, sel_xml, out xml);
    }

    /// <summary>
    /// The selection becomes the numerator, and an EmptyBox entity fills the denominator as a
    /// placeholder.
    /// </summary>
    public static bool doFracOver(string indent, string sel_xml, out string xml)
    {
        if (APP.isValid(sel_xml))
        {
            MyDebug.DPrint($"{indent}have selection xml: {sel_xml}");

            var newnode = (MyFrac)ML.MakeFromXml(indent, ML.mfrac(sel_xml, ML.mo(Entity.EmptyBox)), false);

            xml = newnode.getXml(indent);
            return true;
        }
        xml = "";
        return false;
    }

    /// <summary>
    /// The reverse of doFracOver: an EmptyBox numerator above the selection as the denominator.
    /// </summary>
    public static bool doFracUnder(string indent, string sel_xml, out string xml)
    {
        if (APP.isValid(sel_xml))
        {
            MyDebug.DPrint($"{indent}have selection xml: {sel_xml}");

            var newnode = (MyFrac)ML.MakeFromXml(indent, ML.mfrac(ML.mo(Entity.EmptyBox), sel_xml), false);

            xml = newnode.getXml(indent);
            return true;
        }
        xml = "";
        return false;
    }

    /// <summary>
    /// A fraction that is one over one is removed entirely. A fraction whose denominator is one is
    /// replaced by its numerator, placed at the index the removal returned, so x/1 becomes x in the
    /// same position.
    /// </summary>
    static bool reduceFrac(string indent, MyBase _mb_)
    {
        // check if frac it 1 over 1
        // check if frac's denom is one, then move numer up in place of the frac
        bool changed = false;
        MyDebug.DPrint($"{indent} {_mb_.namedPtr} ");
        _mb_.DumpAll(indent + "before-reduceFrac: ");
        APP.getTopmostMyPage()?.DumpAll(indent + "before-reduceFrac: ");

        MyFrac myFrac = _mb_.GetChild_myFrac();
        if (myFrac != null)
        {
            if (myFrac.isOneOverOne(indent))
            {
                myFrac.RemoveMe_LEB_Chk(indent, false, eCursorLoc.Left);
                changed = true;
            }
            else if (myFrac.isDenom_One(indent))
            {
                // The numerator is detached first so that it survives the removal of the fraction;
                // the parent is read before the fraction is removed and is expected to be a
                // MyStack.
                MyBase numer = myFrac._numer;
                numer.RemoveMe(indent);
                MyStack stk = (MyStack)myFrac._myParent;
                int idx = myFrac.RemoveMe_LEB_Chk(indent, false, eCursorLoc.Left);
                stk.myAddChild(indent, numer, true, idx);
                changed = true;
            }
        }

        return changed;
    }

    /// <summary>
    /// Works only for a cell inside an EqRow and returns that row, or null when there is no cell or
    /// row. An empty cell returns the row without adding anything.
    /// </summary>
    public static MyEqRow addParensAround(string indent, MyCell cell)
    {
        MyEqRow eqRow = null;
        if (cell != null)
        {
            eqRow = cell.Get_myEqRow(false);
            if (eqRow != null)
            {
                // The child array is taken before any insertion, so the last element is still the
                // original last child when the right parenthesis is placed after it.
                var kids = cell.ChildListToArray();
                if (APP.isValid(kids))
                {
                    MyNode lpar = MyNode.FromEntity_Node(Entity.lpar, MyAttrs.attr___my_inserted());
                    MyNode rpar = MyNode.FromEntity_Node(Entity.rpar, MyAttrs.attr___my_inserted());
                    eqRow = cell.Get_myEqRow(false);
                    MyBase first = kids[0];
                    // WhichCursor on the anchor tells APP.InsertAtCursor which side to insert on:
                    // Left puts "(" before the first child, and Right puts ")" after the last.
                    first.WhichCursor = eCursorLoc.Left;
                    APP.InsertAtCursor(indent, lpar, first);
                    MyBase last = kids[kids.Length - 1];
                    last.WhichCursor = eCursorLoc.Right;
                    APP.InsertAtCursor(indent, rpar, last);
                }
            }
        }
        return eqRow;
    }

    /// <summary>
    /// Adds parentheses to the left cell and then the right cell; row is replaced by the row
    /// returned from the first call before the right cell is read.
    /// </summary>
    public static MyEqRow addParensAround(string indent, MyEqRow row)
    {
        if (row != null)
        {
            row = addParensAround(indent, row.LeftCell);
            row = addParensAround(indent, row.RightCell);
        }
        return row;
    }

    /// <summary>
    /// Returns whether any parenthesis in the cell was marked deleted.
    /// </summary>
    public static bool setParensDeleted(string indent, MyCell cell)
    {
        bool gotit = false;
        setParensDeleted_recur(indent, cell, ref gotit);
        return gotit;
    }

    /// <summary>
    /// Marks parentheses in both cells of a valid row; the result is true if either cell had one.
    /// </summary>
    public static bool setParensDeleted(string indent, MyEqRow row)
    {
        bool gotit = false;
        if (APP.isValid((MyStack)row))
        {
            setParensDeleted_recur(indent, row.LeftCell, ref gotit);
            setParensDeleted_recur(indent, row.RightCell, ref gotit);
        }
        return gotit;
    }
    /// <summary>
    /// Applies setParensDeleted_recur to every item of every list, for example the lists built by
    /// getSelections.
    /// </summary>
    public static bool setParensDeleted(string indent, MyLinkedList<MyLinkedList<MyBase>> lists)
    {
        bool gotit = false;
        if (APP.isValid(lists))
        {
            MyForEach<MyLinkedList<MyBase>> list_itor = new MyForEach<MyLinkedList<MyBase>>(lists.ToArray());
            while (list_itor.inRange)
            {
                MyForEach<MyBase> itor = new MyForEach<MyBase>(list_itor.current.ToArray());
                while (itor.inRange)
                {
                    MyBase p = itor.current;
                    setParensDeleted_recur(indent, p, ref gotit);
                    itor.next();
                }
                list_itor.next();
            }
        }
        return gotit;
    }

    /// <summary>
    /// The widest child's ChildrenSize_W, but never below 20: widths 12 and 35 give 35, while 5 and
    /// 10 give 20. Every child is cast to MyStack.
    /// </summary>
    public int getMaxLineWidth(string indent)
    {
        int longest = 20;
        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            int len = ((MyStack)itor.current).getItemLen();
            if (longest < len)
            {
                longest = len;
            }
            itor.next();
        }
        return longest;
    }

    /// <summary>
    /// Width of this stack's children, as ChildrenSize_W reports it.
    /// </summary>
    public int getItemLen()
    {
        return ChildrenSize_W;
    }

    /// <summary>
    /// Depth-first search by reference; this stack itself is not compared, so stk.Is_In(stk) is
    /// false unless stk also appears among its own descendants.
    /// </summary>
    public bool Is_In(string indent, MyBase mb_target)
    {
        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase me = itor.current;
            if (mb_target == me)
            {
                return true;
            }
            else if (me.HasChildren() && (me as MyStack).Is_In(indent + "    ", mb_target))
            {
                return true;
            }
            itor.next();
        }
        return false;
    }

    /// <summary>
    /// Returns the first descendant, in pre-order, whose element equals element; this stack itself
    /// is not checked, and a match is returned before its own children are searched.
    /// </summary>
    public MyBase FindInstanceOf(string indent, string element)
    {
        MyForEach<MyBase> itor = new MyForEach<MyBase>(ChildListToArray());
        while (itor.inRange)
        {
            MyBase me = itor.current;
            if (element == me._myXmlElement)
            {
                return me;
            }
            else if (me.HasChildren())
            {
                MyBase parent = (me as MyStack).FindInstanceOf(indent, element);
                if (parent != null)
                {
                    return parent;
                }
            }
            itor.next();
        }
        return null;
    }
}
