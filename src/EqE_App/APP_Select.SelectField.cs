/*
 * Handles selection, unselection, clipboard XML and keystroke insertion for the editor, all as
 * static members sharing APP's selection state (Selected_Cell, Selected_EqRow, Selected_Drawing,
 * ActiveNode, CurrentActiveView). SelectField turns a clicked node into a text field. It then
 * updates either the drawing's shape selection or the stack selection, and sets the active node
 * and selected text field. The getXmlForSelection overloads turn marked items into concatenated
 * XML, either by walking a stack's children or by flattening lists of lists. UnSelectForm empties
 * every selection slot and queues a refresh. The InsertAtCursor overloads all reach one full
 * overload, which inserts and then redoes the page layout.
 */
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Reflection;
using DebugStuff;
using MathNumerics = MathNet.Numerics;

namespace EqE_App {
    public static partial class APP {
        /// <summary>
        /// Source path passed with a line number to every debug print and exception dump in this
        /// file, so output can be traced back here.
        /// </summary>
        private const string SelectFilePath = "/Users/dev/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP_Select.cs";

        #region ==================== xxxx ==================

        //----------------------------------------------------
        //  DOWN / Select
        //----------------------------------------------------
        public static void SelectField(string indent, MyBase chosen_node,
            MyBase tf, bool shifted = false)
        {
            // Local flag fixed at false, so the guarded debug prints below stay silent unless this
            // line is edited.
            bool debug_this = false;
            try
            {
                // A null node only logs and returns, so the existing selection is left exactly as
                // it was.
                if (chosen_node == null)
                {
                    MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}  chosen_node is null      tf: {1}", indent, Dynamics.NamedPtr(tf)), "SelectField", SelectFilePath, 5882);
                    return;
                }
                if (debug_this) { MyDebug.DPrint(Global.sprintf("{0}  {1} chosen_node: {2}", indent, Dynamics.NamedPtr(tf), Dynamics.NamedPtr(chosen_node)), false, "SelectField", SelectFilePath, 5886, false); }
                // When the caller passes no field, it is derived from the chosen node; it can
                // still be null, hence the null-conditional calls and the guard below.
                if (tf == null) { tf = chosen_node.Get_TextField(indent); }
                tf?.Get_myEqRowCmt(false);
                tf?.Get_myRowNote(false);

                if (tf != null)
                {
                    // The active view is switched before any selection call, so the setters that
                    // follow see the view that owns this field.
                    CurrentActiveView = tf.Get_myView_Stk(false);

                    if (debug_this) { MyDebug.DPrint(Global.sprintf("{0}Container:   {1}  ", indent, Dynamics.NamedPtr(tf)), false, "SelectField", SelectFilePath, 5896, false); }
                    // Re-selecting the field that is already Selected_Cell skips the shape and
                    // stack selection, but the active node and Set_SelectedTextField below still
                    // run.
                    if (Selected_Cell != tf)
                    {
                        // A field inside a drawn shape is selected through its drawing's shape
                        // list rather than straight through Set_Selected.
                        if (tf._myParent is MyDrawnShape)
                        {
                            MyDrawing drawing = tf._myParent.Get_myDrawing(false);
                            // For a text-box shape the inner text field also becomes the selected
                            // text field.
                            if ((tf._myParent as MyDrawnShape).isTextBox)
                            {
                                setSelected_TextField(indent, tf.Get_myTextField(false));
                            }

                            if (drawing != null)
                            {
                                // A first click on an unselected shape selects that shape alone,
                                // plus its grid when it has one. A click on a shape that is
                                // already selected drops the shape selection and selects the
                                // field's stack instead.
                                if (!drawing.Selected_DrawnShapes__Contains(indent, tf._myParent))
                                {
                                    drawing.Sel_DrawnShapes__Clr(indent);
                                    drawing.Selected_DrawnShapes__Add(indent, tf._myParent);

                                    if ((tf._myParent as MyDrawnShape).myGrid != null)
                                    {
                                        drawing.Selected_DrawnShapes__Add(indent, (tf._myParent as MyDrawnShape).myGrid);
                                    }
                                }
                                else
                                {
                                    drawing.Sel_DrawnShapes__Clr(indent);
                                    Set_Selected(indent, (MyStack)tf, 0, shifted);
                                }
                            }
                        }
                        else
                        {
                            // Fields whose parent is not a drawn shape are selected as stacks
                            // directly; the cast throws InvalidCastException if tf is not a
                            // MyStack, and the catch below logs it.
                            Set_Selected(indent, (MyStack)tf, 0, shifted);
                        }
                    }

                    if (tf != null)
                    {
                        if (tf.isEditable && chosen_node != null)
                        {
                            if (debug_this) { MyDebug.DPrint(Global.sprintf("{0} find ActiveNode for chosen_node: {1}", indent, Dynamics.NamedPtr(chosen_node)), false, "SelectField", SelectFilePath, 5941, false); }
                            // The cursor target may be moved to an allowed side of the node; a
                            // null result means no active node is set.
                            chosen_node = MyBase.AdjustCursorForAllowedSide(indent, chosen_node);
                            if (debug_this) { MyDebug.DPrint(Global.sprintf("{0} new chosen_node: {1}", indent, Dynamics.NamedPtr(chosen_node)), false, "SelectField", SelectFilePath, 5945, false); }
                            if (chosen_node != null)
                            {
                                if (debug_this) { MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}Set_NewActiveNode: {1}", indent, Dynamics.NamedPtr(chosen_node)), "SelectField", SelectFilePath, 5949); }
                                Set_NewActiveNode(indent, chosen_node);

                                // The on-screen keyboard is opened only when the field has a text
                                // field, none is showing yet, and the auto-keyboard setting is
                                // checked.
                                if (tf.Get_myTextField(false) != null && CurrentKeyboard == null)
                                {
                                    if (debug_this) { MyDebug.DPrint(Global.sprintf("{0}    before Qwerty", indent), false, "SelectField", SelectFilePath, 5959, false); }
                                    if (MyForms.Form_Settings.isCkd_AutoKeyb)
                                    {
                                        MyForms.Form_Editor.getNextKeyboard(indent, true);
                                    }
                                }
                            }
                        }

                        // This runs for editable and non-editable fields alike.
                        APP.Set_SelectedTextField(indent, (MyStack)tf, shifted);
                        if (debug_this) { MyDebug.DPrint(Global.sprintf("{0}Selected_Cell {1}", indent, Dynamics.NamedPtr_rect(tf)), false, "SelectField", SelectFilePath, 5968, false); }
                    }
                }
            }
            catch (Exception ex) { Global.DumpException(ex, "", "SelectField", SelectFilePath, 5978); }
        }

        #endregion
        /// <summary>
        /// Only logs the current active node; callers always get null back.
        /// </summary>
        public static MyBase TabKey(string indent)
        {
            MyDebug.DPrint(Global.sprintf("{0} {1}", indent, Dynamics.NamedPtr(ActiveNode)), false, "TabKey", SelectFilePath, 5987, false);
            return null;
        }
        /// <summary>
        /// Convenience overload that discards the list of collected items.
        /// </summary>
        public static string getXmlForSelection(string indent, MyBase mb) { return APP.getXmlForSelection(indent, mb, out _); }
        /// <summary>
        /// The out list is always replaced with a fresh empty list, even when cell is null and null
        /// is returned.
        /// </summary>
        public static string getXmlForSelection(string indent, MyBase cell, out MyLinkedList<MyBase> list, bool forcedAll = false)
        {
            list = new MyLinkedList<MyBase>("");
            MyStack sel_parent = null;

            if (cell == null) { return null; }

            // if something is already selected, use the parent of the selection to for copy list

            if (forcedAll) { sel_parent = cell.GetParentWithSelection(); }
            else           { sel_parent = (MyStack) cell; }
            // With forcedAll the walk starts at the ancestor that holds the selection; otherwise
            // cell itself must be a MyStack or the cast throws.
            return getXmlForSel_recur(indent, sel_parent, ref list);
        }

        #region ==================== getXmlForSelection ==================

        //------------------------------------------------------------------
        //  getXmlForSelection ==================
        //------------------------------------------------------------------
        //  These are used for copying rows, cells, subgraphs selected to the clipboard
        //      there are two versions (these) with and without list of items selected

        //  The list methods are used in other places
        private static string getXmlForSel_recur(string indent, MyStack stack, ref MyLinkedList<MyBase> list, bool debug_this = false)
        {
            string xml = "";
            if (debug_this) { MyDebug.DPrint(Global.sprintf("{0} get selection as xml ", indent), false, "getXmlForSel_recur", SelectFilePath, 6022, false); }
            // A null list is replaced so that Add below cannot fail.
            if (list == null) { list = new MyLinkedList<MyBase>(""); }
            if (stack != null)
            {
                // Children are copied to an array first, and the loop runs over that snapshot.
                MyBase[] pary = stack.ChildListToArray();
                if (isValid(pary))
                {
                    int n = 0;
                    foreach (MyBase mb in pary)
                    {
                        if (debug_this) { MyDebug.DPrint(Global.sprintf("{0} parAry[{1}] {2}", indent, n++, Dynamics.NamedPtr(mb)), false, "getXmlForSel_recur", SelectFilePath, 6036, false); }
                        // A marked child contributes its whole XML and is not descended into. An
                        // unmarked child with children is searched recursively. Example: children
                        // A (selected), B (unmarked, with selected child C) and leaf D give
                        // xml(A)+xml(C) and list [A, C].
                        if (mb.isSelected || mb.isCopied)
                        {
                            if (debug_this) { MyDebug.DPrint(Global.sprintf("{0} ============= get selection as xml {1}", indent, Dynamics.NamedPtr(mb)), false, "getXmlForSel_recur", SelectFilePath, 6039, false); }
                            list.Add(mb);

                            string txt = ML.getXml(indent, mb, false);
                            xml += txt;
                        }
                        else if (mb.HasChildren())
                        {
                            // Assumes any node with children is a MyStack; debug_this is not
                            // passed on, so nested calls default to no debugging.
                            xml += getXmlForSel_recur(indent + "    ", (MyStack) mb, ref list);    //  knocks out all non-selected subitems
                        }
                    }
                }
            }

            if (debug_this) { MyDebug.DPrint(Global.sprintf("{0} selectionXml '{1}'", indent, xml), false, "getXmlForSel_recur", SelectFilePath, 6053, false); }

            return xml;
        }
        /// <summary>
        /// Overload for items already gathered into lists; it neither reads nor changes selection
        /// flags.
        /// </summary>
        public static string getXmlForSelection(string indent, MyLinkedList<MyLinkedList<MyBase>> lists)
        {
            string selectionXml = getXmlForSelection_recur(indent, lists);

            if (DD__Debug) { MyDebug.DPrint(Global.sprintf("{0} get selected xml   '{1}'", indent, selectionXml), false, "getXmlForSelection", SelectFilePath, 6060, false); ; }

            return selectionXml;
        }
        private static string getXmlForSelection_recur(string indent, MyLinkedList<MyLinkedList<MyBase>> lists, bool debug_this = false)
        {
            string selectionXml = "";
            if (debug_this) { MyDebug.DPrint(Global.sprintf("{0} get selection as xml ", indent), false, "getXmlForSelection_recur", SelectFilePath, 6068, false); }
            // Items are emitted in order, outer list first, then each inner list.
            if (isValid(lists))
            {
                foreach (MyLinkedList<MyBase> MyBase_list in lists)
                {
                    foreach (MyBase mb in MyBase_list)
                    {
                        if (debug_this) { MyDebug.DPrint(Global.sprintf("{0} ============= mb on selection list: {1}", indent, Dynamics.NamedPtr(mb)), false, "getXmlForSelection_recur", SelectFilePath, 6078, false); }
                        // The full dump runs for every item, whether or not debug_this is set.
                        mb.DumpAll(indent + mb.ToString() + " ", 0, true, "getXmlForSelection_recur", SelectFilePath, 6079);
                        if (debug_this) { MyDebug.DPrint(Global.sprintf("{0} ============= get selection as xml {1}", indent, Dynamics.NamedPtr(mb)), false, "getXmlForSelection_recur", SelectFilePath, 6085, false); }
                        string childXml = ML.getXml(indent, mb, false);

                        selectionXml += childXml;
                        if (debug_this) { MyDebug.DPrint(Global.sprintf("{0} childXml: {1}", indent, childXml), false, "getXmlForSelection_recur", SelectFilePath, 6090, false); }
                        if (debug_this) { MyDebug.DPrint(Global.sprintf("{0} selectionXml: {1}", indent, selectionXml), MyDebug.kNoTrim, "getXmlForSelection_recur", SelectFilePath, 6091, false); }
                    }
                }
            }
            if (debug_this) { MyDebug.DPrint(Global.sprintf("{0} selectionXml '{1}'", indent, selectionXml), false, "getXmlForSelection_recur", SelectFilePath, 6101, false); }
            // A non-empty result is wrapped with ML.mrow_wrapper and an empty result is returned
            // unwrapped. The stack walker above never wraps its output.
            if (isValid(selectionXml)) { return ML.mrow_wrapper(selectionXml); }

            return selectionXml;
        }
        #endregion
        /// <summary>
        /// Compares by reference; indent is unused, and a null array throws when foreach starts.
        /// </summary>
        public static bool isOnArray(string indent, MyBase ckMB, MyBase[] array)
        {
            foreach (MyBase sibling in array)
            {
                if (ckMB == sibling)
                {
                    return true;
                }
            }
            return false;
        }

        #region -------------------- Unselecting ------------------------------

        /// <summary>
        /// Clears everything, because with no new row or drawing clr_this falls to the current row.
        /// </summary>
        public static void UnSelectForm_All(string indent) { UnSelectForm(indent, null, null); }

        /// <summary>
        /// Unselects current selections as needed for current selection
        /// and optional new row or drawing of selection
        /// NOTE DOES NOT SELECT NEW ROW OR DRAWING
        /// if newRow is given it may or maybe not be unselected, 
        /// if it is the same as the current row - no unselect is done
        /// </summary>
        /// <param name="newRow"></param>
        /// <param name="newDrawing"></param>
        public static void UnSelectForm(string indent, MyEqRow newRow = null, MyDrawing newDrawing = null, bool shifted = false)
        {
            // Picks whose page gets its selected flags cleared. With no target it is the current
            // row; if the current row differs from newRow, that row; else if the current drawing
            // differs from newDrawing, that drawing; else null. Example: passing the row that is
            // already selected, with no drawing selected, leaves it null.
            MyBase clr_this = null;        //  we don't care what is in here - just for highliting
            if (newRow == null && newDrawing == null)
            {
                clr_this = Selected_EqRow;
            }
            else if (Selected_EqRow != null && Selected_EqRow != newRow)
            {
                clr_this = Selected_EqRow;
            }
            else if (Selected_Drawing != null && Selected_Drawing != newDrawing)
            {
                clr_this = Selected_Drawing;
            }

            //  unhighlight current field when not the same as the current drawing or row
            setSelected_TextField(indent, null);
            setSelected_EqRow(indent, null);
            setSelected_EqRowCmt(indent, null);
            setSelected_MyComment(indent, null);
            // Shape selection is cleared while the drawing is still reachable through
            // Selected_EqRowDrw, before that slot is nulled on the next line.
            Selected_EqRowDrw?.Drawing?.Sel_DrawnShapes__Clr(indent);
            setSelected_EqRowDrw(indent, null);
            setSelected_Cell(indent, null);
            setSelected_Stack(indent, null);
            setSelected_Drawing(indent, null);
            DD__DownOnThisMB = null;
            DD__DownOnThisNode = null;
            // A shifted call keeps the multi-row selection list so it can be extended.
            if (!shifted) { Selected_Row_List__Clr(indent); }
            RowsCopiedFrom_page = null;
            // clr_this was captured before the setters ran, so it still refers to the previous row
            // or drawing; when it is null nothing is cleared recursively.
            clr_this?.Get_myPage(false)?.ForceClrIsSelected_recur(indent, null);    // unhighlight what this stack and all below are marked selected 

            // The cursor is turned off while ActiveNode still points at it, before the node is
            // cleared.
            if (ActiveNode != null) { TurnCurrentCursorOff(indent); }
            setActiveNode(indent, null);

            // The refresh is queued against the old selection's view, which is null when clr_this
            // is null.
            addMyToDo(indent, APP.eToDo.eRefreshMB, clr_this?.Get_myView_Stk(false));
        }
        #endregion

        /// <summary>
        /// Built from the main window's current width and height and logged on every call.
        /// </summary>
        public static MySize GetCurrentWindowSize()
        {
            MySize wSize = new MySize(MyMainWindow.MyWidth, MyMainWindow.MyHeight);
            MyDebug.DPrint(Global.sprintf("GetCurrentWindowSize: {0}", wSize.ToString()), false, "GetCurrentWindowSize", SelectFilePath, 6166, false);
            return wSize;
        }

        //--------------------------------------
        //--------------------------------------
        //  handle Keystroke  (INSERT)
        //--------------------------------------
        //--------------------------------------
        public static void HandleKeystroke(string indent, MyBase lb, bool skipSave = false, bool skipRefresh = false, bool leaveActiveNode = false, bool skip_calc = false, MyBase active_node = null)
        {
            // Null keystrokes are ignored.
            if (lb == null) { return; }
            try
            {
                // Maps HandleKeystroke's flags into InsertAtCursor's positional order:
                // leaveActiveNode, skipSave, then skip_calc as noCalc, then skipRefresh.
                InsertAtCursor(indent, lb, active_node, false, leaveActiveNode, skipSave, skip_calc, skipRefresh);
                if(Debug_InsertAt) { APP.getTopmostMyPage()?.DumpAll(indent + "after keystroke: ", 0, true, "HandleKeystroke", SelectFilePath, 6182); }
            }
            catch (Exception ex) { Global.DumpException(ex, indent, "HandleKeystroke", SelectFilePath, 6186); }
        }
        //  common version of three
        public static MyStack InsertAtCursor(string indent, MyBase new_n) {return InsertAtCursor(indent, new_n, null, false, false, false, false, false); }
        /// <summary>
        /// Passes skipSave=true and skipRefresh=true and leaves noCalc false, so graphs are still
        /// recalculated.
        /// </summary>
        public static MyStack InsertAtCursor_noRefresh(string indent, MyBase new_n) { return InsertAtCursor(indent, new_n, null, false, false, true, false, true); }
        public static MyStack InsertAtCursor(string indent, MyBase new_n, MyBase thisActiveNode) { return InsertAtCursor(indent, new_n, thisActiveNode, false); }
        public static MyStack InsertAtCursor_skipSave(string indent, MyBase new_n, MyBase thisActiveNode, bool strip_row_wrapper = false) { return InsertAtCursor(indent, new_n, thisActiveNode, strip_row_wrapper, false, true); }
        public static MyStack InsertAtCursor(string indent, MyBase new_n, MyBase thisActiveNode, bool strip_row_wrapper) { return InsertAtCursor(indent, new_n, thisActiveNode, strip_row_wrapper, false); }
        /// <summary>
        /// The one noCalc flag sets both skipSave and noCalc.
        /// </summary>
        public static MyStack InsertAtCursor(string indent, MyBase new_n, bool noCalc) {return InsertAtCursor(indent, new_n, null, false, false, noCalc, noCalc); }
        public static MyStack InsertAtCursor(
            string indent, MyBase new_n, MyBase thisActiveNode, bool strip_row_wrapper,
            bool leaveActiveNode, bool skipSave = false, bool noCalc = false, bool skipRefresh = false)
        {
            // The caller's skipRefresh is overwritten, so the RefreshMe call at the end does not
            // run from this method.
            skipRefresh = true;
            // Receives the ref output of __do_InsertAtCursor, which this method does not use.
            MyBase ignore = null;
            //  can't set debug from APP_Gen cause it gets redefined by UI version - so do it here

            bool saveDebug_F = __Debug_FontDefs;
            // Font debug flags are saved, forced on if Debug_FontsAtInsert is set, and restored
            // after insertion.
            bool saveDebug_S = __Debug_ShowFontSize;
            if (Debug_FontsAtInsert) { __Debug_FontDefs = true; __Debug_ShowFontSize = true; }

            MyStack page = __do_InsertAtCursor(indent, new_n, thisActiveNode, ref ignore, strip_row_wrapper, leaveActiveNode, skipSave, noCalc, skipRefresh, true);

            //  adjust this here
            MyForms.Form_Editor.zoomDiagWin_Current(indent, false);

            // The page's view is laid out again after insertion and zoom; a null page skips it.
            page?.Get_myView_Stk(false).CalcSizeLayout(indent, eDebug.Turn_Off, false ,false, false ,false, false, "InsertAtCursor", SelectFilePath, 6277);
            // Graphs are recalculated only when the result is a MyDrawing and noCalc is false.
            if (page != null && noCalc == false && page is MyDrawing) { (page as MyDrawing).reCalcGraphs(indent);   }
            if (skipRefresh == false) { RefreshMe(indent, page?.Get_myView_Stk(false)); }

            __Debug_FontDefs = saveDebug_F;
            __Debug_ShowFontSize = saveDebug_S;
            return page;
        }

    }   //  Public Module Common


}   //  namespace
