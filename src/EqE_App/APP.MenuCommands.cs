/*
 * Menu and toolbar handlers that mostly turn a user command into a queued action: each records an
 * eToDo code plus a target (a right-clicked cell or row, the current selection, or a colour
 * number) with addMyToDo, most then call DoAutoSave_Local, and each returns eKeyBehavior flags for
 * the caller. The handlers here do not edit the equation themselves; they pick the target and the
 * queued action does the work. The colour buttons have a lock mode. A lock handler flips
 * ColorFontLocked or ColorCellLocked and remembers the lock button. While a lock is on, pressing a
 * colour button only stores its number in ColorFontOnTouch or ColorCellOnTouch, and when it is off
 * the colour is applied at once. Replacing a remembered button with a different one queues an
 * eRefreshMB for the old button.
 */
using System;
using DebugStuff;
using static DebugStuff.Global;
using static DebugStuff.Colors;
using static DebugStuff.MyDebug;
using System.Data.Common;
using System.Data.SqlTypes;
using static EqE_App.APP;
using static EqE_App.APP.eToDo;
using static EqE_App.MyForms;
using System.Drawing;

namespace EqE_App
{
    public static partial class APP
    {
        #region DoTri
        /// <summary>
        /// Forwards to m_NewDrawingStuff with a debug label, the eDrawing_Tri_R3060 kind and a side
        /// count of 0, passing the point and modifier keys through unchanged, and returns whatever
        /// that shared routine decides.
        /// </summary>
        public static eKeyBehavior m_NewDrawingTri_R3060(MyPoint relPt, bool ctrlDown, bool shiftDown)
        {
            return m_NewDrawingStuff("Tri_R3060: ", eDrawing_Tri_R3060, relPt, 0, ctrlDown, shiftDown);
        }

        /// <summary>
        /// Same forwarding as the R3060 case, but with the eDrawing_Tri_Eq kind.
        /// </summary>
        public static eKeyBehavior m_NewDrawingTri_Eq(MyPoint relPt, bool ctrlDown, bool shiftDown)
        {
            return m_NewDrawingStuff("Tri_Eq: ", eDrawing_Tri_Eq, relPt, 0, ctrlDown, shiftDown);
        }

        /// <summary>
        /// Same forwarding with the eDrawing_Angle_Adj kind and a side count of 0.
        /// </summary>
        public static eKeyBehavior m_NewDrawingAngleAdj(MyPoint relPt, bool ctrlDown, bool shiftDown)
        {
            return m_NewDrawingStuff("Angle_Adj", eDrawing_Angle_Adj, relPt, 0, ctrlDown, shiftDown);
        }

        /// <summary>
        /// The side count goes both into the label and into m_NewDrawingStuff; for example, sides =
        /// 5 gives the label "Adj_5".
        /// </summary>
        public static eKeyBehavior m_NewDrawingAdj(MyPoint relPt, int sides, bool ctrlDown, bool shiftDown)
        {
            return m_NewDrawingStuff("Adj_" + sides.ToString(), eDrawing_Adj, relPt, sides, ctrlDown, shiftDown);
        }

        /// <summary>
        /// Polygon variant of the Adj wrapper; sides = 6 gives the label "Poly_6" and passes 6 on
        /// with eDrawing_Poly.
        /// </summary>
        public static eKeyBehavior m_NewDrawingPoly(MyPoint relPt, int sides, bool ctrlDown, bool shiftDown)
        {
            return m_NewDrawingStuff("Poly_" + sides.ToString(), eDrawing_Poly, relPt, sides, ctrlDown, shiftDown);
        }
        #endregion DoTri

        #region LikeTerms
        /// <summary>
        /// Queues eEq_LikeTermsAdd for the right-clicked cell, or for the right-clicked row when no
        /// cell was recorded. A multi-selection on the topmost page is rejected first, and that
        /// check wins even if a right-click target exists. The flag b records whether any message
        /// or queue step already happened, so the final "No Cell selected" box only appears when
        /// nothing did.
        /// </summary>
        public static eKeyBehavior m_LikeTermsAdd(Object o)
        {
            bool b = false;
            string caller = GetIndent("m_LikeTermsAdd");

            if (isValid(getTopmostMyPage().getMultiSelectionList(caller)))
            {
                OpenMsgBox_OKBut("Selection not supported", "Please select a Cell or Row");
                // Setting b here keeps the second message box below from also opening, so the user
                // sees only the "Selection not supported" notice.
                b = true;
            }
            else if (Orig_RightClk_cell != null)
            {
                addMyToDo(caller, eEq_LikeTermsAdd, Orig_RightClk_cell);
                b = true;
            }
            else if (Orig_RightClk_row != null)
            {
                // The else-if order already guarantees the cell is null here; the assert restates
                // that a cell target and a row target are never used together.
                DoAssert(Orig_RightClk_cell == null, "can't be both a MyCell and a MyEqLabel");
                addMyToDo(caller, eEq_LikeTermsAdd, Orig_RightClk_row);
                b = true;
            }

            // The autosave runs on every path, including the rejected multi-selection and the case
            // where nothing was queued.
            DoAutoSave_Local(caller, null);

            DPrint($"{caller} ");
            if (!b)
            {
                MyForms.OpenMsgBox_OKBut("", "No Cell selected");
            }

            return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
        }

        /// <summary>
        /// Unlike the Add handler, this has no multi-selection check and requires a right-clicked
        /// row before it looks at the cell. A recorded cell without a row therefore falls through
        /// to "No Cell selected". The autosave runs only inside the row branch.
        /// </summary>
        public static eKeyBehavior m_LikeTermsMult(Object o)
        {
            bool b = false;
            string caller = GetIndent("m_LikeTermsMult");

            if (Orig_RightClk_row != null)
            {
                if (Orig_RightClk_cell != null)
                {
                    addMyToDo(caller, eEq_LikeTermsMult, Orig_RightClk_cell);
                    b = true;
                }
                else if (Orig_RightClk_row != null)
                {
                    DoAssert(Orig_RightClk_cell == null, "can't be both a MyCell and a MyEqLabel");
                    addMyToDo(caller, eEq_LikeTermsMult, Orig_RightClk_row);
                    b = true;
                }

                DoAutoSave_Local(caller, null);

                DPrint($"{caller} ");
            }

            if (!b)
            {
                MyForms.OpenMsgBox_OKBut("", "No Cell selected");
            }

            return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
        }
        #endregion LikeTerms

        #region Distributive
        /// <summary>
        /// Requires a right-clicked row but queues eEq_Dist with Orig_RightClk_cell, so the target
        /// handed to the queue is the recorded cell and not the row. Returns both flags and
        /// autosaves whether or not anything was queued.
        /// </summary>
        public static eKeyBehavior m_Distributive(Object o)
        {
            bool b = false;
            string caller = GetIndent("m_Distributive");

            if (Orig_RightClk_row != null)
            {
                addMyToDo(caller, eEq_Dist, Orig_RightClk_cell);
                b = true;

                DPrint($"{caller} ");
            }

            if (!b)
            {
                MyForms.OpenMsgBox_OKBut("", "No Cell selected");
            }

            DoAutoSave_Local(caller, null);

            return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
        }
        #endregion Distributive

        /// <summary>
        /// Queues eSquareSelection with no target and checks no selection here. It returns only
        /// Menus_Off, so the keyboard flag is not touched.
        /// </summary>
        public static eKeyBehavior m_SquareSelection(Object o)
        {
            string caller = GetIndent("m_SquareSelection");
            DPrint($"{caller}");

            addMyToDo(caller, eSquareSelection);

            DoAutoSave_Local(caller, null);

            return eKeyBehavior.Menus_Off;
        }

        /// <summary>
        /// Square-root counterpart of m_SquareSelection: queues eSqRootSelection with no target,
        /// autosaves and returns only Menus_Off.
        /// </summary>
        public static eKeyBehavior m_SqRootSelection(Object o)
        {
            string caller = GetIndent("m_SqRootSelection");
            DPrint($"{caller}");

            addMyToDo(caller, eSqRootSelection);

            DoAutoSave_Local(caller, null);

            return eKeyBehavior.Menus_Off;
        }

        /// <summary>
        /// Same gating as m_Distributive: a right-clicked row must exist, and the recorded cell is
        /// queued with eEq_RemParens. It returns only Menus_Off.
        /// </summary>
        public static eKeyBehavior m_RemParens(Object o)
        {
            bool b = false;
            string caller = GetIndent("m_RemParens");

            if (Orig_RightClk_row != null)
            {
                addMyToDo(caller, eEq_RemParens, Orig_RightClk_cell);
                b = true;

                DPrint($"{caller} ");
            }

            if (!b)
            {
                MyForms.OpenMsgBox_OKBut("", "No Cell selected");
            }

            DoAutoSave_Local(caller, null);

            return eKeyBehavior.Menus_Off;
        }

        /// <summary>
        /// Queues eCopySelection with no target, then autosaves.
        /// </summary>
        public static eKeyBehavior m_CopySelection(object o)
        {
            string caller = "CopySelection: ";
            DPrint($"{caller} ");

            MyPage pg = getTopmostMyPage();
            addMyToDo(caller, eCopySelection);

            DoAutoSave_Local(caller, null);

            return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
        }

        /// <summary>
        /// Copies the selected row, comment row or drawing by queuing eCopyRow2Clipboard with it.
        /// </summary>
        public static eKeyBehavior m_CopyRow(object o)
        {
            string caller = "CopyRow: ";
            DPrint($"{caller} ");

            MyBase b = getSelected_Row_Cmt_Or_Drawing();
            if (b != null)
            {
                addMyToDo(caller, eCopyRow2Clipboard, b);
            }
            else
            {
                // With nothing to copy, all clipboard XML is cleared (refresh false) before the
                // warning, so the clipboards are not left holding an earlier copy.
                bool refresh = false;
                Clr_AllClipBoards_xml(caller, refresh);
                MyForms.OpenMsgBox_OKBut(caller, new string[] { "No Row selected", "Please select a row to copy" });
            }

            DoAutoSave_Local(caller, null);

            return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
        }

        /// <summary>
        /// Acts only on Selected_EqRow; with no selected equation row it just autosaves.
        /// </summary>
        public static eKeyBehavior m_RemoveRedLine(Object o)
        {
            string caller = GetIndent("m_RemoveRedLine");

            MyBase selRow = Selected_EqRow;

            if (selRow != null)
            {
                MySection sec = selRow.Get_mySection();
                // If the row's section exists and checkCompressed reports false, the handler
                // returns at once, skipping both the queue and the autosave. A row with no section
                // goes ahead.
                if (sec != null && !sec.checkCompressed(caller))
                {
                    // No Equation selected to m_RemoveRedLine
                    // for expanded section
                    return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
                }

                addMyToDo(caller, eRemoveRedLine, selRow);
            }

            DoAutoSave_Local(caller, null);

            return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
        }

        /// <summary>
        /// Queues eSwapSides for the selected equation row when there is one; it autosaves either
        /// way.
        /// </summary>
        public static eKeyBehavior m_SwapSides(Object o)
        {
            string caller = GetIndent("m_SwapSides");

            MyBase selRow = Selected_EqRow;
            if (selRow != null)
            {
                addMyToDo(caller, eSwapSides, selRow);
            }

            DoAutoSave_Local(caller, null);

            return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
        }

        /// <summary>
        /// Queues eGroup_Section with no target, autosaves, and closes menus and keyboard.
        /// </summary>
        public static eKeyBehavior m_GroupSection(Object o)
        {
            string caller = GetIndent("m_GroupSection");

            addMyToDo(caller, eGroup_Section);

            DoAutoSave_Local(caller, null);

            return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
        }

        /// <summary>
        /// Picks the delete target in a fixed order. A multi-row list comes first:
        /// Selected_Row_List, then MyOp.OpMenus_MultiRow_List, each tested with isValid(list, 1).
        /// Otherwise it takes a single item: the selected equation row, comment row, drawing row,
        /// drawing, and last the row that holds a selected cell. Multi-row deletes use eDelete_Rows
        /// and single ones use eDelete_Row.
        /// </summary>
        public static eKeyBehavior m_DeleteRow(Object o)
        {
            string caller = GetIndent("m_DeleteRow");

            MyBase[] b = null;

            if (isValid(Selected_Row_List, 1))
            {
                Selected_Row_List.DumpList(caller);
                b = Selected_Row_List.ToArray();
            }
            else if (isValid(MyOp.OpMenus_MultiRow_List, 1))
            {
                MyOp.OpMenus_MultiRow_List.DumpList(caller);
                b = MyOp.OpMenus_MultiRow_List.ToArray();
            }

            if (isValid(b))
            {
                // The rows are copied one by one into a new list before Selected_Row_List__Clr
                // runs, so the queued delete holds its own list object rather than the selection
                // list being cleared.
                MyLinkedList<MyBase> move_or_cpy_tree = new MyLinkedList<MyBase>("");
                MyForEach<MyBase> mf = new MyForEach<MyBase>(b, false);
                while (mf.inRange)
                {
                    move_or_cpy_tree.Add(mf.current);
                    mf.next();
                }

                Selected_Row_List__Clr(caller);

                addMyToDo(caller, eDelete_Rows, move_or_cpy_tree);
            }
			else if (Selected_EqRow != null)
			{
                addMyToDo(caller, eDelete_Row, Selected_EqRow);
            }
            else if (Selected_EqRowCmt != null)
            {
                addMyToDo(caller, eDelete_Row, Selected_EqRowCmt);
            }
            else if (Selected_EqRowDrw != null)
            {
                addMyToDo(caller, eDelete_Row, Selected_EqRowDrw);
            }
            else if (Selected_Drawing != null)
            {
                addMyToDo(caller, eDelete_Row, Selected_Drawing);
            }
            else if (Selected_Cell != null)
            {
                // A selected cell never deletes just the cell; its containing row or comment row
                // is looked up and queued for a whole-row delete.
                MyBase row = getSelectedRow_or_Cmt();
                addMyToDo(caller, eDelete_Row, row);
            }
            else
            {
                MyForms.OpenMsgBox_OKBut("", "No Cell or Row selected");
            }

            DoAutoSave_Local(caller, null);

            return eKeyBehavior.Menus_Off;
        }

        /// <summary>
        /// Queues eDelete_Shapes for Selected_Drawing only when have_SelectedDrawing confirms one,
        /// and autosaves either way.
        /// </summary>
        public static eKeyBehavior m_DeleteShapes(object o)
        {
            string caller = GetIndent("m_DeleteShapes");

            if (have_SelectedDrawing(caller))
            {
                addMyToDo(caller, eDelete_Shapes, Selected_Drawing);
            }

            DoAutoSave_Local(caller, null);

            return eKeyBehavior.Menus_Off;
        }

        /// <summary>
        /// Colours a single cell. The target is chosen in this order: the useCell argument, then
        /// Selected_Cell, then Selected_TextField. The colour number is cast to eXmlColors for the
        /// debug print and cast back to int for the queue. For example, do_ColorCell_button(o, 3)
        /// calls do_CellColor(3), which queues eColor_Cell with the value 3. The autosave happens
        /// only when a target was found.
        /// </summary>
        public static void do_CellColor(int c, MyBase useCell = null)
        {
            eXmlColors xmlColor = (eXmlColors)c;

            string caller = "ColorCell: ";
            DPrint($"{caller} xmlColor: "+(xmlColor));

            MyCell cell = Selected_Cell;
            MyTextField tf = Selected_TextField;
            if(useCell == null)
            {
                useCell = cell;
            }
            if (useCell == null)
            {
                useCell = tf;
            }

            if (useCell != null )
            {
                addMyToDo(caller, eColor_Cell, useCell, (int)xmlColor);

                DoAutoSave_Local(caller, null);
            }
            else
            {
                bool refresh = true;
                Clr_AllClipBoards_xml(caller, refresh);
                // The message differs when a text box is selected, pointing the user to the
                // row-colour buttons for text boxes in drawings.
                if (getFirstSelectedTextBox() != null)
                {
                    MyForms.OpenMsgBox_OKBut(caller, new string[] { "No Cell selected.", "Use Row Color button for", "Text boxes in Drawings." });
                }
                else
                {
                    MyForms.OpenMsgBox_OKBut(caller, "No Cell selected.");
                }
            }
        }

        /// <summary>
        /// Applies a row background colour along one of three paths. A multi-row selection queues
        /// one eColor_Row per row, saves and clears the selection. Otherwise the first selected
        /// text box gets eColor_Cell. Otherwise the selected row, comment or drawing is resolved to
        /// its rows.
        /// </summary>
        public static void do_RowColor(eXmlColors xmlColor)
        {
            string caller = "ColorRow: ";
            DPrint($"{caller} xmlColor: " +(xmlColor));

            if (isValid(Selected_Row_List, 1))
            {
                MyForEach<MyBase> mf = new MyForEach<MyBase>(Selected_Row_List.ToArray(), false);
                while (mf.inRange)
                {
                    addMyToDo(caller, eColor_Row, mf.current, (int)xmlColor);
                    mf.next();
                }

                DoAutoSave_Local(caller, null);

                ClearSelections(caller);
            }
            else
            {
                MyBase cell = null;
                cell = getFirstSelectedTextBox();
                if (cell != null)
                {
                    // The highlight is cleared recursively on the text box before its colour is
                    // queued.
                    cell.clrIsHighlighted_recur(caller, true);
                    addMyToDo(caller, eColor_Cell, cell, (int)xmlColor);
                    DoAutoSave_Local(caller, null);

                    ClearSelections(caller);
                }
                else
                {
                    // This save runs before any colour is queued on this path; a second save
                    // follows only if something was queued.
                    DoAutoSave_Local(caller, null);
                    MyBase s_r_cmt_o_d = getSelected_Row_Cmt_Or_Drawing();
                    if(s_r_cmt_o_d != null)
                    {
                        bool found = false;
                        MyEqRow row = s_r_cmt_o_d.Get_myEqRow();
                        MyEqRowDrw dwgr = s_r_cmt_o_d.Get_myEqRowDrw();
                        MyEqRowCmt cmtr = s_r_cmt_o_d.Get_myEqRowCmt();
                        // The three checks are independent, not else-if, so one selected item can
                        // queue eColor_Row for an equation row, a drawing row and a comment row
                        // together when it resolves to more than one.
                        if (row != null)
                        {
                            addMyToDo(caller, eColor_Row, row, (int)xmlColor);
                            found = true;
                        }
                        if (dwgr != null)
                        {
                            addMyToDo(caller, eColor_Row, dwgr, (int)xmlColor);
                            found = true;
                        }
                        if (cmtr != null)
                        {
                            addMyToDo(caller, eColor_Row, cmtr, (int)xmlColor);
                            found = true;
                        }
                        if (found)
                        {
                            DoAutoSave_Local(caller, null);
                        }
                    }
                    else
                    {
                        bool refresh = true;
                        Clr_AllClipBoards_xml(caller, refresh);
                        MyForms.OpenMsgBox_OKBut(caller, "No Row selected");
                    }
                }
            }
        }

        /// <summary>
        /// Flips ColorFontLocked. Turning the lock on records the pressed button's myVS as the lock
        /// button, resets ColorFontOnTouch and refreshes that button. Turning it off goes through
        /// the property setter, which forgets both buttons and zeroes both on-touch values. It
        /// returns DoNothing rather than Menus_Off.
        /// </summary>
        public static eKeyBehavior m_ColorFont_Lock(object o)
        {
            ColorFontLocked = !ColorFontLocked;
            if (ColorFontLocked)
            {
                // The `as` cast yields null if o is not a MyControl_Button, and reading myVS on
                // that would throw NullReferenceException, so this handler must be wired to a
                // MyControl_Button.
                locked_LockButton = (o as MyControl_Button).myVS;
                ColorFontOnTouch = 0;
                RefreshMe("", locked_LockButton);
            }
            return eKeyBehavior.DoNothing;
        }

        /// <summary>
        /// Font buttons 1 to 4 pass their own number to do_ColorFont_button; the clear button
        /// passes 6 and the highlight button passes 5.
        /// </summary>
        public static eKeyBehavior m_ColorFont_1(object o)
        {
            return do_ColorFont_button(o, 1);
        }

        public static eKeyBehavior m_ColorFont_2(object o)
        {
            return do_ColorFont_button(o, 2);
        }

        public static eKeyBehavior m_ColorFont_3(object o)
        {
            return do_ColorFont_button(o, 3);
        }

        public static eKeyBehavior m_ColorFont_4(object o)
        {
            return do_ColorFont_button(o, 4);
        }

        public static eKeyBehavior m_ColorFont_clr(object o)
        {
            return do_ColorFont_button(o, 6);
        }
        public static eKeyBehavior m_ColorHighlight(object o)
        {
            return do_ColorFont_button(o, 5);
        }

        /// <summary>
        /// Cell counterpart of m_ColorFont_Lock: it flips ColorCellLocked and shares the same
        /// locked_LockButton field, so the font lock and the cell lock record their lock button in
        /// one place.
        /// </summary>
        public static eKeyBehavior m_ColorCell_Lock(object o)
        {
            ColorCellLocked = !ColorCellLocked;
            if (ColorCellLocked)
            {
                locked_LockButton = (o as MyControl_Button).myVS;
                ColorFontOnTouch = 0;
                RefreshMe("", locked_LockButton);
            }
            return eKeyBehavior.DoNothing;
        }

        public static eKeyBehavior m_ColorCell_1(object o)
        {
            return do_ColorCell_button(o, 1);
        }

        public static eKeyBehavior m_ColorCell_2(object o)
        {
            return do_ColorCell_button(o, 2);
        }

        public static eKeyBehavior m_ColorCell_3(object o)
        {
            return do_ColorCell_button(o, 3);
        }

        public static eKeyBehavior m_ColorCell_4(object o)
        {
            return do_ColorCell_button(o, 4);
        }

        public static eKeyBehavior m_ColorCell_5(object o)
        {
            return do_ColorCell_button(o, 5);
        }

        /// <summary>
        /// Row buttons 1 to 5 map to eNode_BackColor_1 to eNode_BackColor_5 and apply at once
        /// through do_RowColor; they have no lock mode.
        /// </summary>
        public static eKeyBehavior m_ColorRow_1(object o)
        {
            do_RowColor(eXmlColors.eNode_BackColor_1);
            return eKeyBehavior.Menus_Off;
        }

        public static eKeyBehavior m_ColorRow_2(object o)
        {
            do_RowColor(eXmlColors.eNode_BackColor_2);
            return eKeyBehavior.Menus_Off;
        }

        public static eKeyBehavior m_ColorRow_3(object o)
        {
            do_RowColor(eXmlColors.eNode_BackColor_3);
            return eKeyBehavior.Menus_Off;
        }

        public static eKeyBehavior m_ColorRow_4(object o)
        {
            do_RowColor(eXmlColors.eNode_BackColor_4);
            return eKeyBehavior.Menus_Off;
        }

        public static eKeyBehavior m_ColorRow_5(object o)
        {
            do_RowColor(eXmlColors.eNode_BackColor_5);
            return eKeyBehavior.Menus_Off;
        }

        /// <summary>
        /// Queues eClearColors with no target and autosaves.
        /// </summary>
        public static eKeyBehavior m_ColorClear(object o)
        {
            addMyToDo("ColorClear: ", eClearColors);

            DoAutoSave_Local("ColorClear: ", null);

            return eKeyBehavior.Menus_Off;
        }

        #region ColorButton
        /// <summary>
        /// Storing true only sets the flag. Storing false also clears both remembered buttons and
        /// both ColorFontOnTouch and ColorCellOnTouch, so unlocking the font also resets any
        /// pending cell colour.
        /// </summary>
        public static bool ColorFontLocked
        {
            get => ___ColorFontLocked;
            set
            {
                ___ColorFontLocked = value;
                if (!___ColorFontLocked)
                {
                    locked_LockButton = null;
                    locked_ColorButton = null;
                    ColorFontOnTouch = 0;
                    ColorCellOnTouch = 0;
                }
            }
        }

        /// <summary>
        /// Same reset rule as ColorFontLocked: unlocking clears the shared button fields and both
        /// on-touch values.
        /// </summary>
        public static bool ColorCellLocked
        {
            get => ___ColorCellLocked;
            set
            {
                ___ColorCellLocked = value;
                if (!___ColorCellLocked)
                {
                    locked_LockButton = null;
                    locked_ColorButton = null;
                    ColorFontOnTouch = 0;
                    ColorCellOnTouch = 0;
                }
            }
        }

        /// <summary>
        /// Replacing a non-null lock button with any other reference, null included, queues
        /// eRefreshMB for the old one. Assigning the same reference again queues nothing.
        /// </summary>
        public static MyView_Stk locked_LockButton
        {
            get => ___locked_LockButton;
            set
            {
                if (___locked_LockButton != null && !ReferenceEquals(___locked_LockButton, value))
                {
                    addMyToDo("button: ", eRefreshMB, ___locked_LockButton);
                }
                ___locked_LockButton = value;
            }
        }

        /// <summary>
        /// Same refresh-on-replace rule as locked_LockButton, applied to the remembered colour
        /// button.
        /// </summary>
        public static MyView_Stk locked_ColorButton
        {
            get => ___locked_ColorButton;
            set
            {
                if (___locked_ColorButton != null && !ReferenceEquals(___locked_ColorButton, value))
                {
                    addMyToDo("button: ", eRefreshMB, ___locked_ColorButton);
                }
                ___locked_ColorButton = value;
            }
        }
        #endregion ColorButton

        #region ColorFont
        /// <summary>
        /// When the font lock is on, the button is remembered, Skip_DD_Clear is set and the colour
        /// number is stored in ColorFontOnTouch, and the method returns DoNothing without queuing
        /// anything. For example, pressing button 3 while locked leaves ColorFontOnTouch = 3 and
        /// nothing queued. When the lock is off, the state is reset and do_FontColor applies the
        /// colour at once.
        /// </summary>
        public static eKeyBehavior do_ColorFont_button(object o, int c)
        {
            if (ColorFontLocked)
            {
                locked_ColorButton = (o as MyControl_Button).myVS;
                Skip_DD_Clear = true;
                ColorFontOnTouch = c;
                return eKeyBehavior.DoNothing;
            }
            else
            {
                // Through the setters, clearing these queues a refresh only for buttons that were
                // still remembered.
                locked_LockButton = null;
                locked_ColorButton = null;
                ColorFontOnTouch = 0;
            }

            do_FontColor(c);
            return eKeyBehavior.Menus_Off;
        }

        #endregion ColorFont

        #region ColorOp
        /// <summary>
        /// Cell counterpart of do_ColorFont_button: it stores into ColorCellOnTouch while locked,
        /// and otherwise applies the colour through do_CellColor.
        /// </summary>
        public static eKeyBehavior do_ColorCell_button(object o, int c)
        {
            if (ColorCellLocked)
            {
                locked_ColorButton = (o as MyControl_Button).myVS;
                Skip_DD_Clear = true;
                ColorCellOnTouch = c;
                return eKeyBehavior.DoNothing;
            }
            else
            {
                locked_LockButton = null;
                locked_ColorButton = null;
                ColorCellOnTouch = 0;
            }

            do_CellColor(c);
            return eKeyBehavior.Menus_Off;
        }

        /// <summary>
        /// Queues eFontColor with only the colour number and no target object, then autosaves.
        /// </summary>
        public static void do_FontColor(int font_color_num)
        {
            string s = "ColorFont: ";
            DPrint($"{s} ");
            addMyToDo(s, eFontColor, font_color_num);

            DoAutoSave_Local(s, null);
        }

        /// <summary>
        /// Queues eColorHighlight for the given cell and autosaves. A null cell instead clears all
        /// clipboard XML (refresh true) and shows "No Row selected".
        /// </summary>
        public static void do_ColorHighlight(MyBase cell)
        {
            string caller = "ColorRow: ";
            DPrint($"{caller} ");

            if (cell != null)
            {
                addMyToDo(caller, eColorHighlight, cell);

                DoAutoSave_Local(caller, null);
            }
            else
            {
                bool refresh = true;
                Clr_AllClipBoards_xml(caller, refresh);
                MyForms.OpenMsgBox_OKBut(caller, "No Row selected");
            }
        }
        #endregion ColorOp

        #region Do_Lines_Brackets
        /// <summary>
        /// Clears doLine and refreshes the topmost page.
        /// </summary>
        public static eKeyBehavior m_doNothing(object o)
        {
            doLine = false;
            RefreshMe("", getTopmostMyPage());
            return eKeyBehavior.Menus_Off;
        }

        /// <summary>
        /// Flips doBrackTop and releases Selected_ButtonHold_2. The held button is saved in a
        /// before the field is cleared, so it can still be refreshed after the release, and then
        /// the page is redrawn.
        /// </summary>
        public static eKeyBehavior m_BracketTop(object o)
        {
            doBrackTop = !doBrackTop;
            MyView_Stk a = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", a);
            RefreshMe("", getTopmostMyPage());
            return eKeyBehavior.Menus_Off;
        }

        /// <summary>
        /// Same sequence as m_BracketTop for doBrackBot.
        /// </summary>
        public static eKeyBehavior m_BracketBot(object o)
        {
            doBrackBot = !doBrackBot;
            MyView_Stk a = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", a);
            RefreshMe("", getTopmostMyPage());
            return eKeyBehavior.Menus_Off;
        }

        /// <summary>
        /// Same sequence for doLineBot.
        /// </summary>
        public static eKeyBehavior m_LineBot(object o)
        {
            doLineBot = !doLineBot;
            MyView_Stk a = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", a);
            RefreshMe("", getTopmostMyPage());
            return eKeyBehavior.Menus_Off;
        }

        /// <summary>
        /// Same sequence for doBrackTopLeader.
        /// </summary>
        public static eKeyBehavior m_BracketTopLeader(object o)
        {
            doBrackTopLeader = !doBrackTopLeader;
            MyView_Stk a = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", a);
            RefreshMe("", getTopmostMyPage());
            return eKeyBehavior.Menus_Off;
        }
        #endregion Do_Lines_Brackets
    }
}
