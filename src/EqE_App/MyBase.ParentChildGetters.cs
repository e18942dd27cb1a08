/*
 * Tree-navigation helpers for MyBase nodes. Upward walks follow _myParent from a node, itself
 * included, until the link is null or points back at the same node. Downward searches run
 * depth-first over the arrays ChildListToArray returns. The parent lookups do several jobs:
 * collect one ancestor per type in a single pass, find the nearest stack with a font setting,
 * match an XML element name or a predicate, or hand off to Get_Parent_ClassType through a long run
 * of typed one-line wrappers. The child lookups return the first or last descendant of a type, the
 * first empty box, a dialog button of a given kind, or the stack whose direct child is selected.
 * doAll_OnEdits uses the same upward walk to fire every edit handler on the chain.
 */
using System.Runtime.CompilerServices;
using EqE_App;
using static DebugStuff.Global;
using DebugStuff;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics;

namespace EqE_App
{
public abstract partial class MyBase : MyUniveralBase
{
    /// <summary>
    /// Fills one out slot per type from a single upward walk that starts at lb itself. The walk
    /// always continues to the root and each match overwrites its slot, so a slot ends up holding
    /// the outermost ancestor of that type, not the nearest. With cell C1 inside cell C2, for
    /// example, cell returns C2. Each node fills at most one slot, the first test in the else-if
    /// chain it passes. A null lb leaves every slot null.
    /// </summary>
    public static void Get_Parents(string indent, MyBase lb, out MyOp toolTip,
        out MyPageDiag pagediag, out MyLogicalDiagBase logDiagWin,
        out MyDiagWinBase diagWin,
        out MyRowStk rowStk,
        out MyPage page,
        out MySection section, out MyEqLabel eqLabel, out MyEqRow row,
        out MyEqRowCmt rowCmt, out MyEqRowDrw rowDrw,
        out MyComment cmt, out MyCell cell, out MatrixCell mcell,
        out MyRowNote rowNote, out MyRowNoteResizeBut rn_resize,
        out MyDrawing drawing, out MyDrawnShape shape,
        out MyGrabBar grabBar,
        out MyResizeBar resizeBar, out MyResizeButton resizeBut, out MyDrawingResizeBut drawingResizeBut,
        out MyDrawingAutoRszBut autoResizeBut,
        out MyButton button,
        bool debug_this)
    {
        debug_this = false;
        // Every out parameter must be assigned before return, and clearing them first means a type
        // not met on the walk reports null.
        toolTip = null;
        logDiagWin = null;
        pagediag = null;
        diagWin = null;
        rowStk = null;
        page = null;
        section = null;
        eqLabel = null;
        row = null;
        rowCmt = null;
        rowDrw = null;
        cmt = null;
        cell = null;
        mcell = null;
        rowNote = null;
        rn_resize = null;
        drawing = null;
        shape = null;
        grabBar = null;
        resizeBar = null;
        resizeBut = null;
        drawingResizeBut = null;
        autoResizeBut = null;
        button = null;
        // Starting at lb rather than its parent lets lb fill its own slot.
        MyBase parent = lb;
        while (parent != null)
        {
            // Test order decides which slot a node lands in when its class passes more than one
            // test. Only the first passing branch runs. MyPageDiag is tested before
            // MyLogicalDiagBase and is the one branch that sets two slots.
            if (parent is MyOp) { toolTip = (MyOp)parent; }
            else if (parent is MyPageDiag) { pagediag = (MyPageDiag)parent; logDiagWin = (MyLogicalDiagBase)parent; }
            else if (parent is MyLogicalDiagBase) { logDiagWin = (MyLogicalDiagBase)parent; }
            else if (parent is MyDiagWinBase) { diagWin = (MyDiagWinBase)parent; }
            else if (parent is MyPage) { page = (MyPage)parent; }
            else if (parent is MyRowStk) { rowStk = (MyRowStk)parent; }
            else if (parent is MySection) { section = (MySection)parent; }
            else if (parent is MyEqLabel) { eqLabel = (MyEqLabel)parent; }
            else if (parent is MyEqRow) { row = (MyEqRow)parent; }
            else if (parent is MyEqRowCmt) { rowCmt = (MyEqRowCmt)parent; }
            else if (parent is MyEqRowDrw) { rowDrw = (MyEqRowDrw)parent; }
            else if (parent is MyComment) { cmt = (MyComment)parent; }
            else if (parent is MyCell) { cell = (MyCell)parent; }
            else if (parent is MatrixCell) { mcell = (MatrixCell)parent; }
            else if (parent is MyRowNote) { rowNote = (MyRowNote)parent; }
            else if (parent is MyRowNoteResizeBut) { rn_resize = (MyRowNoteResizeBut)parent; }
            else if (parent is MyDrawing) { drawing = (MyDrawing)parent; }
            else if (parent is MyDrawnShape) { shape = (MyDrawnShape)parent; }
            else if (parent is MyGrabBar) { grabBar = (MyGrabBar)parent; }
            else if (parent is MyResizeBar) { resizeBar = (MyResizeBar)parent; }
            else if (parent is MyResizeButton) { resizeBut = (MyResizeButton)parent; }
            else if (parent is MyDrawingResizeBut) { drawingResizeBut = (MyDrawingResizeBut)parent; }
            else if (parent is MyDrawingAutoRszBut) { autoResizeBut = (MyDrawingAutoRszBut)parent; }
            else if (parent is MyButton) { button = (MyButton)parent; }
            // A root whose _myParent refers to itself ends the walk here. Without this check the
            // loop would never terminate on such a root.
            if (parent == parent._myParent) break;
            parent = parent._myParent;
        }
        if (debug_this)
        {
            if (toolTip != null) { MyDebug.DPrint(sprintf("{0}    toolTip: {1}", indent, Dynamics.NamedPtr(toolTip))); }
            if (logDiagWin != null) { MyDebug.DPrint(sprintf("{0} logDiagWin: {1}", indent, Dynamics.NamedPtr(logDiagWin))); }
            if (diagWin != null) { MyDebug.DPrint(sprintf("{0}    diagWin: {1}", indent, Dynamics.NamedPtr(diagWin))); }
            if (page != null) { MyDebug.DPrint(sprintf("{0}       page: {1}", indent, Dynamics.NamedPtr(page))); }
            if (rowStk != null) { MyDebug.DPrint(sprintf("{0}     rowStk: {1}", indent, Dynamics.NamedPtr(rowStk))); }
            if (section != null) { MyDebug.DPrint(sprintf("{0}    section: {1}", indent, Dynamics.NamedPtr(section))); }
            if (eqLabel != null) { MyDebug.DPrint(sprintf("{0}    eqLabel: {1}", indent, Dynamics.NamedPtr(eqLabel))); }
            if (row != null) { MyDebug.DPrint(sprintf("{0}      eqRow: {1}", indent, Dynamics.NamedPtr(row))); }
            if (rowCmt != null) { MyDebug.DPrint(sprintf("{0}   eqRowCmt: {1}", indent, Dynamics.NamedPtr(rowCmt))); }
            if (rowDrw != null) { MyDebug.DPrint(sprintf("{0}   eqRowDrw: {1}", indent, Dynamics.NamedPtr(rowDrw))); }
            if (cmt != null) { MyDebug.DPrint(sprintf("{0}        cmt: {1}", indent, Dynamics.NamedPtr(cmt))); }
            if (cell != null) { MyDebug.DPrint(sprintf("{0}       cell: {1}", indent, Dynamics.NamedPtr(cell))); }
            if (mcell != null) { MyDebug.DPrint(sprintf("{0}      mcell: {1}", indent, Dynamics.NamedPtr(mcell))); }
            if (rowNote != null) { MyDebug.DPrint(sprintf("{0}    rowNote: {1}", indent, Dynamics.NamedPtr(rowNote))); }
            if (rn_resize != null) { MyDebug.DPrint(sprintf("{0}  rn_resize: {1}", indent, Dynamics.NamedPtr(rn_resize))); }
            if (drawing != null) { MyDebug.DPrint(sprintf("{0}    drawing: {1}", indent, Dynamics.NamedPtr(drawing))); }
            if (shape != null) { MyDebug.DPrint(sprintf("{0}      shape: {1}", indent, Dynamics.NamedPtr(shape))); }
            if (grabBar != null) { MyDebug.DPrint(sprintf("{0}    grabBar: {1}", indent, Dynamics.NamedPtr(grabBar))); }
            if (resizeBar != null) { MyDebug.DPrint(sprintf("{0}  resizeBar: {1}", indent, Dynamics.NamedPtr(resizeBar))); }
            if (resizeBut != null) { MyDebug.DPrint(sprintf("{0}  resizeBut: {1}", indent, Dynamics.NamedPtr(resizeBut))); }
            if (drawingResizeBut != null) { MyDebug.DPrint(sprintf("{0}    dragBut: {1}", indent, Dynamics.NamedPtr(drawingResizeBut))); }
            if (autoResizeBut != null) { MyDebug.DPrint(sprintf("{0} autoResize: {1}", indent, Dynamics.NamedPtr(autoResizeBut))); }
            if (button != null) { MyDebug.DPrint(sprintf("{0}     button: {1}", indent, Dynamics.NamedPtr(button))); }
        }
    }

    /// <summary>
    /// Returns the _myStkFontDef of the nearest MyStack, starting at lb, whose font definition is
    /// set. Stacks with a null one are passed over, so an inner stack without its own font picks up
    /// an outer one. lb must be a MyBase or null; any other object makes the cast throw
    /// InvalidCastException. Null comes back for a null lb or when no stack on the chain has a font
    /// set.
    /// </summary>
    public static FontDef Get_Parent_FontDef(object lb, bool debug_this = false)
    {
        MyBase parent = (MyBase)lb;
        FontDef ret = null;
        while (parent != null)
        {
            if (parent is MyStack && ((MyStack)parent)._myStkFontDef != null)
            {
                ret = ((MyStack)parent)._myStkFontDef;
                break;
            }
            else if (parent == parent._myParent) break;
            parent = parent._myParent;
        }
        return (FontDef)ret;
    }

    /// <summary>
    /// Same nearest-first walk as Get_Parent_FontDef, but for _myStkFontColor. Colour and
    /// definition are resolved separately, so they can come from different stacks on the same
    /// chain.
    /// </summary>
    public static MyColor Get_Parent_FontColor(object lb, bool debug_this = false)
    {
        MyBase parent = (MyBase)lb;
        MyColor ret = null;
        while (parent != null)
        {
            if (parent is MyStack && ((MyStack)parent)._myStkFontColor != null)
            {
                ret = ((MyStack)parent)._myStkFontColor;
                break;
            }
            else if (parent == parent._myParent) break;
            parent = parent._myParent;
        }
        return (MyColor)ret;
    }

    /// <summary>
    /// Returns the nearest node, this included, whose _myXmlElement equals element_name by ordinal
    /// string comparison, or null if the chain ends without one. A null element_name matches the
    /// first node whose _myXmlElement is null.
    /// </summary>
    public MyBase Get_ParentWith(string element_name)
    {
        MyBase parent = this;
        while (parent != null)
        {
            if (parent._myXmlElement == element_name)
            {
                return parent;
            }
            else if (parent == parent._myParent) break;
            parent = parent._myParent;
        }
        return null;
    }

    /// <summary>
    /// Depth-first pre-order search for the first node assignable to T. _this_ itself wins if it is
    /// a T. Otherwise each child is tested and then searched inside before the next sibling is
    /// looked at. Children that are MyNode are tested but never entered. _this_ must be a MyBase or
    /// null; null returns default(T).
    /// </summary>
    public static T Get_Child_ClassType<T>(object _this_, int fromIdx = 0, bool noRecurse = false)
    {
        object ret = null;
        if (_this_ != null)
        {
            // A match on the start node returns before fromIdx is applied, so a caller that is
            // itself a T gets itself back.
            if (_this_ is T) { return (T)_this_; }
            if (((MyBase)_this_).Count != 0)
            {
                MyBase[] child_arr = ((MyBase)_this_).ChildListToArray();
                // fromIdx skips children at this level only. An index at or past the child count
                // finds nothing, and a negative index throws IndexOutOfRangeException.
                for (int ni = fromIdx; ni < child_arr.Length; ni++)
                {
                    MyBase child = child_arr[ni];
                    // Once ret is set the remaining iterations do nothing, so the first match in
                    // pre-order is kept.
                    if (ret == null)
                    {
                        if (child is T) { ret = child; }
                        // With noRecurse only direct children are tested. The recursive call uses
                        // the defaults, so fromIdx does not carry into deeper levels. Example:
                        // children [N, S], where N is a MyNode holding a T and S is a stack
                        // holding a T. The result is the T inside S, because N is never entered.
                        if (!noRecurse && ret == null && !(child is MyNode)) { ret = MyBase.Get_Child_ClassType<T>(child); }
                    }
                }
            }
        }
        if (ret != null) { return (T)ret; }
        // default(T) is null for the reference types the wrappers below use.
        return default(T);
    }

    /// <summary>
    /// Mirror of Get_Child_ClassType that scans children from last to first. Each child is tested
    /// and then its own children are searched last-first, before the previous sibling. MyNode
    /// children are tested but not entered. indent grows by three spaces per level and is only
    /// passed along. There is no fromIdx or noRecurse here.
    /// </summary>
    public static T Get_LastChild_ClassType<T>(object _this_, string indent = "")
    {
        object ret = null;
        if (_this_ != null)
        {
            if (_this_ is T) { return (T)_this_; }
            if (((MyBase)_this_).Count != 0)
            {
                MyBase[] child_arr = ((MyBase)_this_).ChildListToArray();
                for (int ni = child_arr.Length - 1; ni >= 0; ni--)
                {
                    MyBase child = child_arr[ni];
                    if (ret == null)
                    {
                        if (child is T) { ret = child; }
                        if (ret == null && !(child is MyNode)) { ret = MyBase.Get_LastChild_ClassType<T>(child, $"{indent}   "); }
                    }
                }
            }
        }
        if (ret != null) { return (T)ret; }
        return default(T);
    }

    /// <summary>
    /// Returns this, cast to MyStack, when any direct child has isSelected set; otherwise the first
    /// non-null result of the same search run in each child in order. An unselected child's subtree
    /// is searched before its later siblings are checked, so a selected node deep under an early
    /// child wins over a selected later sibling. A node without children returns null.
    /// </summary>
    public MyStack GetParentWithSelection()
    {
        MyStack pcs = null;

        if (HasChildren())
            foreach (MyBase c in ChildListToArray())
            {
                if (c.isSelected)
                {
                    // The cast throws InvalidCastException if this is not a MyStack at the moment
                    // a selected child is found.
                    pcs = (MyStack)this;
                    break;
                }
                else
                {
                    pcs = c.GetParentWithSelection();
                    if (pcs != null) break;
                }
            }
        return pcs;
    }

    /// <summary>
    /// The result of Get_ParentWithElement is cast to MyStack, so a matching node of another class
    /// would throw here.
    /// </summary>
    public MyStack GetParent_myFrac() { return (MyStack)Get_ParentWithElement(this, "mfrac"); }
    public MyStack GetParent_myStacked() { return (MyStack)Get_ParentWithElement(this, "mstacked"); }

    /// <summary>
    /// Pre-order search, starting with this, for a MyNode whose isEmptyBox is set; it stops at the
    /// first hit. Unlike Get_Child_ClassType, it also enters MyNode children. indent gains four
    /// spaces per level and is only passed along. Returns null when no empty box exists at or below
    /// this node.
    /// </summary>
    public MyBase getChild_emptyBox(string indent)
    {
        MyBase ret = null;
        MyBase ths = this;
        if (ths != null)
        {
            if (ths is MyNode && (ths as MyNode).isEmptyBox)
            {
                return ths;
            }
            else if (ths.Count != 0)
            {
                MyBase[] child_arr = ths.ChildListToArray();
                foreach (MyBase child in child_arr)
                {
                    ret = child.getChild_emptyBox($"{indent}    ");
                    if (ret != null) { break; }
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Pre-order search, starting with this, for a MyDiagButton whose ButtonType equals type. A
    /// button of another type does not stop the search; its subtree is still searched. Returns null
    /// if nothing matches.
    /// </summary>
    public MyDiagButton GetChild_myDiagButton(eDiagCheckBoxType type)
    {
        object ret = null;
        MyBase ths = this;
        if (ths != null)
        {
            if (ths is MyDiagButton && (ths as MyDiagButton).ButtonType == type)
            {
                return (MyDiagButton)ths;
            }
            else if (ths.Count != 0)
            {
                MyBase[] child_arr = ths.ChildListToArray();
                foreach (MyBase child in child_arr)
                {
                    if (ret == null)
                    {
                        // A matching child is taken directly. Otherwise the recursive call tests
                        // that child again and then its descendants.
                        if (child is MyDiagButton && (child as MyDiagButton).ButtonType == type) { ret = child; }
                        else { ret = child.GetChild_myDiagButton(type); }
                    }
                }
            }
        }
        if (ret != null) { return (MyDiagButton)ret; }
        return null;
    }

    /// <summary>
    /// fromIdx skips only the first direct children; deeper levels are searched from their start. A
    /// caller that is itself the sought type is returned whatever fromIdx is.
    /// </summary>
    public MyEqRowCmt GetMyChildren_myEqRowCmt(int fromIdx = 0) { return Get_Child_ClassType<MyEqRowCmt>(this, fromIdx); }
    public MyEqRow GetMyChildren_myEqRow(int fromIdx = 0) { return Get_Child_ClassType<MyEqRow>(this, fromIdx); }
    public MyEqLabel GetChild_myEqLabel() { return Get_Child_ClassType<MyEqLabel>(this); }
    public MyGrabBar GetChild_myGrabBar() { return Get_Child_ClassType<MyGrabBar>(this); }
    public MyResizeBar GetChild_myResizeBar() { return Get_Child_ClassType<MyResizeBar>(this); }
    public MyDiagButton GetChild_myDiagButton() { return Get_Child_ClassType<MyDiagButton>(this); }
    public MyPage GetChild_myPage() { return Get_Child_ClassType<MyPage>(this); }
    public MyCell GetChild_myCell() { return Get_Child_ClassType<MyCell>(this); }
    public MyTextField GetChild_myTextField() { return (MyTextField)Get_Child_ClassType<MyTextField>(this); }
    public MyComment GetChild_myComment() { return Get_Child_ClassType<MyComment>(this); }
    public MyRowNote GetChild_myRowNote() { return Get_Child_ClassType<MyRowNote>(this); }
    public MyRowButton GetChild_myRowButton() { return Get_Child_ClassType<MyRowButton>(this); }
    public MyFloatCmt GetChild_myFloatCmt() { return Get_Child_ClassType<MyFloatCmt>(this); }
    public MySection GetChild_mySection() { return Get_Child_ClassType<MySection>(this); }
    public MyTextBox GetChild_myTextBox() { return Get_Child_ClassType<MyTextBox>(this); }
    public MyDrawing GetChild_myDrawing() { return Get_Child_ClassType<MyDrawing>(this); }
    public MyMessage GetChild_myMessage() { return Get_Child_ClassType<MyMessage>(this); }
    public MyMultiLineTF GetChild_myMultiLineTF() { return Get_Child_ClassType<MyMultiLineTF>(this); }
    public MyRowStk GetChild_myRowStk() { return Get_Child_ClassType<MyRowStk>(this); }
    public MyScrollablePage GetChild_myScrollablePage() { return Get_Child_ClassType<MyScrollablePage>(this); }
    /// <summary>
    /// Get_Child_ClassType tests a MyNode before declining to enter it, so this returns this if it
    /// is a MyNode, else the first MyNode in pre-order.
    /// </summary>
    public MyNode GetChild_myNode() { return Get_Child_ClassType<MyNode>(this); }
    public MyMroot GetChild_myMroot() { return Get_Child_ClassType<MyMroot>(this); }
    public MySup GetChild_mySup() { return Get_Child_ClassType<MySup>(this); }
    public MyFrac GetChild_myFrac() { return Get_Child_ClassType<MyFrac>(this); }
    /// <summary>
    /// Returns the MyNode met first when children are scanned last-first; see
    /// Get_LastChild_ClassType.
    /// </summary>
    public MyNode GetLastChild_myNode() { return Get_LastChild_ClassType<MyNode>(this); }
    public MyTableStack GetChild_myTableStack() { return Get_Child_ClassType<MyTableStack>(this); }
    public MyTableRow GetChild_myTableRow() { return Get_Child_ClassType<MyTableRow>(this); }
    public MyTableCell GetChild_myTableCell() { return Get_Child_ClassType<MyTableCell>(this); }



    /// <summary>
    /// Unlike the Get_my wrappers below, which go through Get_Parent_ClassType, this lookup stops
    /// only at stacks that have a font definition set.
    /// </summary>
    public FontDef Get_myParentFontDef(bool debug_this = false) { return Get_Parent_FontDef(this, debug_this); }
    public MyRowStk Get_myRowStk(bool debug_this = false) { return (MyRowStk)Get_Parent_ClassType<MyRowStk>(this, debug_this); }
    public MyButton Get_myButton(bool debug_this = false) { return (MyButton)Get_Parent_ClassType<MyButton>(this, debug_this); }
    public MyDiagButton Get_myDiagButton(bool debug_this = false) { return (MyDiagButton)Get_Parent_ClassType<MyDiagButton>(this, debug_this); }
    public MyVM_MoveButton Get_myVM_MoveButton(bool debug_this = false) { return (MyVM_MoveButton)Get_Parent_ClassType<MyVM_MoveButton>(this, debug_this); }
    public MyVM_RightClkButton Get_myVM_RightClkButton(bool debug_this = false) { return (MyVM_RightClkButton)Get_Parent_ClassType<MyVM_RightClkButton>(this, debug_this); }
    public MyVM_LeftClkButton Get_myVM_LeftClkButton(bool debug_this = false) { return (MyVM_LeftClkButton)Get_Parent_ClassType<MyVM_LeftClkButton>(this, debug_this); }
    public MyCell Get_myCell(bool debug_this = false) { return (MyCell)Get_Parent_ClassType<MyCell>(this, debug_this); }
    public MatrixCell Get_MatrixCell(bool debug_this = false) { return (MatrixCell)Get_Parent_ClassType<MatrixCell>(this, debug_this); }
    public MyTextBox Get_myTextBox(bool debug_this = false) { return (MyTextBox)Get_Parent_ClassType<MyTextBox>(this, debug_this); }
    public MyDrawing Get_myDrawing(bool debug_this = false) { return (MyDrawing)Get_Parent_ClassType<MyDrawing>(this, debug_this); }
    public MyDrawnShape Get_myDrawnShape(bool debug_this = false) { return (MyDrawnShape)Get_Parent_ClassType<MyDrawnShape>(this, debug_this); }
    public MyEqLabel Get_myEqLabel(bool debug_this = false) { return (MyEqLabel)Get_Parent_ClassType<MyEqLabel>(this, debug_this); }
    public MyEqRow Get_myEqRow(bool debug_this = false) { return (MyEqRow)Get_Parent_ClassType<MyEqRow>(this, debug_this); }
    public MyEqRowCmt Get_myEqRowCmt(bool debug_this = false) { return (MyEqRowCmt)Get_Parent_ClassType<MyEqRowCmt>(this, debug_this); }
    public MyEqRowDrw Get_myEqRowDrw(bool debug_this = false) { return (MyEqRowDrw)Get_Parent_ClassType<MyEqRowDrw>(this, debug_this); }
    public MyComment Get_myComment(bool debug_this = false) { return (MyComment)Get_Parent_ClassType<MyComment>(this, debug_this); }
    public MyRowNote Get_myRowNote(bool debug_this = false) { return (MyRowNote)Get_Parent_ClassType<MyRowNote>(this, debug_this); }
    public MyRowButton Get_myRowButton(bool debug_this = false) { return (MyRowButton)Get_Parent_ClassType<MyRowButton>(this, debug_this); }
    public MyDialogBase Get_myDiag(bool debug_this = false) { return (MyDialogBase)Get_Parent_ClassType<MyDialogBase>(this, debug_this); }
    public MyDiagWinBase Get_myDiagWin(bool debug_this = false) { return (MyDiagWinBase)Get_Parent_ClassType<MyDiagWinBase>(this, debug_this); }
    public MyLogicalDiagWinBase Get_myLogDiagWin(bool debug_this = false) { return (MyLogicalDiagWinBase)Get_Parent_ClassType<MyLogicalDiagWinBase>(this, debug_this); }
    public MyLogicalDiagBase Get_myLogWin(bool debug_this = false) { return (MyLogicalDiagBase)Get_Parent_ClassType<MyLogicalDiagBase>(this, debug_this); }
    public MyToolTip Get_myToolTip(bool debug_this = false) { return (MyToolTip)Get_Parent_ClassType<MyToolTip>(this, debug_this); }
    public MyDragButton Get_myDragButton(bool debug_this = false) { return (MyDragButton)Get_Parent_ClassType<MyDragButton>(this, debug_this); }
    public MyFileEntry Get_myFileEntry(bool debug_this = false) { return (MyFileEntry)Get_Parent_ClassType<MyFileEntry>(this, debug_this); }
    public MyKey Get_myKey(bool debug_this = false) { return (MyKey)Get_Parent_ClassType<MyKey>(this, debug_this); }
    public MyMenuDialog Get_myMenuDialog(bool debug_this = false) { return (MyMenuDialog)Get_Parent_ClassType<MyMenuDialog>(this, debug_this); }
    public MyPage Get_myPage(bool debug_this = false) { return (MyPage)Get_Parent_ClassType<MyPage>(this, debug_this); }
    public MyPageDiag Get_myPageDiag(bool debug_this = false) { return (MyPageDiag)Get_Parent_ClassType<MyPageDiag>(this, debug_this); }
    public MyResizeBar Get_myResizeBar(bool debug_this = false) { return (MyResizeBar)Get_Parent_ClassType<MyResizeBar>(this, debug_this); }
    public MyGrabBar Get_myGrabBar(bool debug_this = false) { return (MyGrabBar)Get_Parent_ClassType<MyGrabBar>(this, true); }
    public MyResizeButton Get_myResizeButton(bool debug_this = false) { return (MyResizeButton)Get_Parent_ClassType<MyResizeButton>(this, debug_this); }
    public MyScrollablePage Get_myScrollablePage(bool debug_this = false) { return (MyScrollablePage)Get_Parent_ClassType<MyScrollablePage>(this, debug_this); }
    public MyScrollBar Get_myScrollBar(bool debug_this = false) { return (MyScrollBar)Get_Parent_ClassType<MyScrollBar>(this, debug_this); }
    public MyScrollContainer Get_myScrollContainer(bool debug_this = false) { return (MyScrollContainer)Get_Parent_ClassType<MyScrollContainer>(this, debug_this); }
    public MySection Get_mySection(bool debug_this = false) { return (MySection)Get_Parent_ClassType<MySection>(this, debug_this); }
    public MyOp Get_myOp(bool debug_this = false) { return (MyOp)Get_Parent_ClassType<MyOp>(this, debug_this); }
    public MyTableCell Get_myTableCell(bool debug_this = false) { return (MyTableCell)Get_Parent_ClassType<MyTableCell>(this, debug_this); }
    public MyTableRow Get_myTableRow(bool debug_this = false) { return (MyTableRow)Get_Parent_ClassType<MyTableRow>(this, debug_this); }
    public MyTextField Get_myTextField(bool debug_this = false) { return (MyTextField)Get_Parent_ClassType<MyTextField>(this, debug_this); }
    public MyView_Stk Get_myView_Stk(bool debug_this = false) { return (MyView_Stk)Get_Parent_ClassType<MyView_Stk>(this, debug_this); }
    public MyView_Stk_Page Get_myView_Stk_Page(bool debug_this = false) { return (MyView_Stk_Page)Get_Parent_ClassType<MyView_Stk_Page>(this, debug_this); }
    public MyMultiLineTF Get_myMultiLineTF(bool debug_this = false) { return (MyMultiLineTF)Get_Parent_ClassType<MyMultiLineTF>(this, debug_this); }
    public MyMultiLineStk Get_myMultiLineStk(bool debug_this = false) { return (MyMultiLineStk)Get_Parent_ClassType<MyMultiLineStk>(this, debug_this); }
    public MyTable Get_myTable(bool debug_this = false) { return (MyTable)Get_Parent_ClassType<MyTable>(this, debug_this); }
    public MyFunction Get_myFunction(bool debug_this = false) { return (MyFunction)Get_Parent_ClassType<MyFunction>(this, debug_this); }
    public MyComboBase Get_myComboBase(bool debug_this = false) { return (MyComboBase)Get_Parent_ClassType<MyComboBase>(this, debug_this); }
    public MySup Get_mySup(bool debug_this = false) { return (MySup)Get_Parent_ClassType<MySup>(this, debug_this); }
    public MySub Get_mySub(bool debug_this = false) { return (MySub)Get_Parent_ClassType<MySub>(this, debug_this); }
    public MySubSup Get_mySubSup(bool debug_this = false) { return (MySubSup)Get_Parent_ClassType<MySubSup>(this, debug_this); }
    public MyOver Get_myOver(bool debug_this = false) { return (MyOver)Get_Parent_ClassType<MyOver>(this, debug_this); }
    public MyUnder Get_myUnder(bool debug_this = false) { return (MyUnder)Get_Parent_ClassType<MyUnder>(this, debug_this); }
    public MyUnderOver Get_myUnderOver(bool debug_this = false) { return (MyUnderOver)Get_Parent_ClassType<MyUnderOver>(this, debug_this); }
    public MyMroot Get_myMroot(bool debug_this = false) { return (MyMroot)Get_Parent_ClassType<MyMroot>(this, debug_this); }
    public MyFrac Get_myFrac(bool debug_this = false) { return (MyFrac)Get_Parent_ClassType<MyFrac>(this, debug_this); }
    public MyKeyboard Get_myKeyboard(bool debug_this = false) { return (MyKeyboard)Get_Parent_ClassType<MyKeyboard>(this, debug_this); }
    public MyStack Get_myStack(bool debug_this = false) { return (MyStack)Get_Parent_ClassType<MyStack>(this, debug_this); }
    /// <summary>
    /// Looks up the enclosing element named my_row_note and casts it to MyMultiLineStk; a match of
    /// another class would throw.
    /// </summary>
    public MyMultiLineStk Get_NoteField(bool debug_this = false) { return (MyMultiLineStk)Get_ParentWithElement(this, "my_row_note"); }
    /// <summary>
    /// Picks the row that contains this node, in priority order: an equation row, then a comment
    /// row, then a drawing row. If only a drawing is found, the drawing's own _myParent is used as
    /// the row. The result is null when none of these is found.
    /// </summary>
    public MyBase Get_my_Row(string indent)
    {
        MyBase row = null;
        MyEqRow eqrow;
        MyCell cell;
        MyEqRowCmt rowCmt;
        MyEqRowDrw rowDrw;
        MyDrawing drawing;
        Get_Parents(indent, out eqrow, out cell, out rowCmt, out rowDrw, out drawing);
        if (eqrow != null) { row = eqrow; }
        else if (rowCmt != null) { row = rowCmt; }
        else if (rowDrw != null) { row = rowDrw; }
        else if (drawing != null) { row = drawing._myParent; }
        return row;
    }
    /// <summary>
    /// A MyView_Stk whose bitmap control has a button takes the menu item straight from that
    /// button, and skips the ancestor walk. That menu item may itself be null. Every other case
    /// falls back to Get_Parent_ClassType for MyMenuItem.
    /// </summary>
    public MyMenuItem Get_myMenuItem(bool debug_this = false)
    {
        if (this is MyView_Stk && ((MyView_Stk)this).myControl_BitMap != null && ((MyView_Stk)this).myControl_BitMap.myButton != null)
        {
            return ((MyView_Stk)this).myControl_BitMap.myButton.myMenuItem;
        }
        return Get_Parent_ClassType<MyMenuItem>(this, debug_this);
    }
    /// <summary>
    /// Walks up to the nearest ancestor, including this, that isChatMsg accepts. The walk ends when
    /// _myParent is null or refers to itself, and the result is null if no ancestor qualifies.
    /// </summary>
    public MyStack Get_myChatMsg()
    {
        MyBase parent = this;
        MyStack ret = null;
        while (parent != null)
        {
            if (isChatMsg(parent))
            {
                // The cast requires isChatMsg to accept only MyStack nodes; any other node it
                // accepts would throw here.
                ret = (MyStack)parent;
                break;
            }
            else if (parent == parent._myParent) break;
            parent = parent._myParent;
        }
        return ret;
    }
    /// <summary>
    /// Same walk as Get_myChatMsg but with isFactorCell as the test. It returns the nearest
    /// accepted node, this included, cast to MyTextField, or null when the chain ends without one.
    /// </summary>
    public MyTextField Get_myFactorCell()
    {
        MyBase parent = this;
        MyTextField ret = null;
        while (parent != null)
        {
            if (isFactorCell(parent))
            {
                ret = (MyTextField)parent;
                break;
            }
            else if (parent == parent._myParent) break;
            parent = parent._myParent;
        }
        return ret;
    }

    /// <summary>
    /// The is test is already false for null, so each of these predicates returns false for a null
    /// argument.
    /// </summary>
    public static bool isMyCell(object obj) { return obj != null && obj is MyCell; }
    public static bool isMyEqLabel(object obj) { return obj != null && obj is MyEqLabel; }
    public static bool isMyEqRow(object obj) { return obj != null && obj is MyEqRow; }

    /// <summary>
    /// Calls the _myOnEdit handler of this node and of every ancestor, nearest first, each with the
    /// same indent and new_n. Nodes without a handler are skipped. Every handler on the chain runs,
    /// so one edit notifies every enclosing element. A handler that throws stops the handlers
    /// further up.
    /// </summary>
    public void doAll_OnEdits(string indent, object new_n)
    {
        MyBase ths = this;
        while (ths != null)
        {
            if (ths._myOnEdit != null) ths._myOnEdit(indent, new_n);
            // The self-parent test runs after the handler call, so a self-parented root has its
            // handler invoked exactly once before the loop ends.
            if (ths == ths._myParent) break;
            ths = ths._myParent;
        }
    }

}//____________________________________________________________________ class MyBase

}//____ ns EqE_App
