/*
 * Static click, arrow and enter handlers for the rows of the op menu tooltip. Every handler takes
 * an indent string for debug output, the clicked MyRowStk and the tooltip, and returns a bool.
 * Most follow one pattern: remember or clear the row's active state through clearMutEx_Active,
 * then toggle it with setisActive. The equation row and cell handlers go further: they reset the
 * calc rows, record the menu reason, and rebuild the left or right source replace lists in APP
 * from a cell's children. Shared state lives in APP's DD__ members and in static fields such as
 * rs_CopyRowButton and doing_Matrix_R_C, so the outcome of a click depends on what earlier clicks
 * left there.
 */
using System;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Xml.Xsl;
using DebugStuff;
using EqE_App;

namespace EqE_App
{
    // ************************************************************************************************

    public partial class MyOp:MyToolTip
    {

    
        // *********************************************
        public static MyOp.eOMReason DD__OpMenuReason
        {
            // Read-only forward to the value held in APP. do_onClk_cell reads it so that a
            // selection_key reason is not overwritten, and writes go through DD__setOpMenuReason
            // instead.
            get { return APP.DD__OpMenuReason; }
        }
        // *********************************************

        // ************************************************************************************************


        // ***********************************************
        public static bool onClk_eq_row(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt)
        {
            // Both guards return false before any menu or row state is touched, so a missing
            // tooltip or row leaves everything as it was.
            if (tt is null)
                return false;
            if (rowStk is null)
                return false;

            // whichOp is only used for the debug print and the assertion below; the handler's
            // behaviour does not branch on it.
            eOp whichOp = Get_eOp_for(rowStk);

            // ---------------------------------------------------

            MyDebug.DPrint(Global.sprintf("{0} here:    {1} ", indent, whichOp));

            // The assertion only reports a mismatch; execution continues even if the row is not an
            // Equation_row.
            MyDebug.DoAssert(whichOp == eOp.Equation_row, "must only call with Equation_row op here");

            // The clear comes before setisActive(true), the same order used by the other handlers
            // here, so the clear cannot undo this row's activation.
            rowStk.clearMutEx_Active(indent);
            // rs_CopyRowButton is static and may not exist yet when a row is clicked, so it may be
            // null here.
            rs_CopyRowButton?.setisActive(indent, false);
            rowStk.setisActive(indent, true);
            tt.Do_setCurrentRS(indent, rowStk);


            // -----------------------------------------
            // -----------------------------------------
            string xml = ML.mtext(" ", "");

            // Both calc rows get the same xml built by ML.mtext, and it is also stored into the
            // Equation_calc button's OpMenuBut_Stuff, so the calc and calced rows start from
            // identical content.
            APP.DD__TT_OpMenu.setupEquation(indent, xml, eOp.Equation_calc);
            APP.DD__TT_OpMenu.setupEquation(indent, xml, eOp.Equation_calced);

            {
                (((MyOp)tt).getRowStk_for("", eOp.Equation_calc).myObject as OpMenuBut_Stuff).xml = xml;
                ((MyOp)tt).getRowStk_for("", eOp.Equation_calc)?.setisActive(indent, false);
                ((MyOp)tt).getRowStk_for("", eOp.Equation_calced)?.setisActive(indent, false);
                ((MyOp)tt).getRowStk_for("", eOp.Calculator)?.setisActive(indent, false);
            }
            // Layout is recalculated only after the calc rows are reset and deactivated, so the
            // sizes reflect their new contents.
            tt.CalcSizeLayout(indent, eDebug.Turn_Off);
            // -----------------------------------------
            // -----------------------------------------

            if (APP.isValid(APP.DD__RowXml))
            {
                // The reason depends on the menu size, e.g. a full menu gives row_full and a short
                // one gives row.
                eOMReason reason = eOMReason.row;
                if (APP.DD__TT_OpMenu.isFullMenu)
                    reason = eOMReason.row_full;

                // The reason is recorded against APP.DD__Row, the row these later steps copy from.
                DD__setOpMenuReason(indent, reason, APP.DD__Row);

                // Row clicks offer the insert-row button, whereas cell clicks in do_onClk_cell
                // switch to the space button.
                set_InsertRow_Button(indent);

                // Everything that reads the row's cells sits inside this check, because
                // APP.DD__Row can be null even when the row xml is valid.
                if (APP.DD__Row is not null)
                {

                    // Clears the row's cached bitmap so it is redrawn with the copied markings set
                    // below.
                    APP.DD__Row.myBmpCache?.clrMyGraphicsBM(indent);

                    // Each cell is marked copied recursively and then has its own flag cleared,
                    // which leaves the flag on its contents but not on the cell node;
                    // do_onClk_cell uses the same pair for a single cell.
                    APP.DD__Row.LeftCell?.setIsCopied_recur(indent, true);

                    APP.DD__Row.RightCell?.setIsCopied_recur(indent, true);

                    APP.DD__Row.LeftCell?.clrIsCopied();

                    APP.DD__Row.RightCell?.clrIsCopied();

                    // Set 'Selected' clipboard

                    {
                        // The outer list always holds exactly one inner list, filled below with
                        // the left cell's children in order, e.g. children a, +, b give [[a, +,
                        // b]].
                        MyLinkedList<MyLinkedList<MyBase>> new_Source_SelList = new ("");

                        MyLinkedList<MyBase> src_child_list = new("");

                        new_Source_SelList.Add(src_child_list);

                        // The loop walks a snapshot array from ChildListToArray rather than the
                        // live child list, adding each child to the inner list.
                        MyForEach<MyBase> ee = new(APP.DD__Row.LeftCell.ChildListToArray(), false);
                        while (ee.inRange)
                        {
                            src_child_list.Add(ee.current);
                            ee.next();
                        }

                        // Replaces the left-side source list wholesale with the freshly built one.
                        APP.DD__setSource_ReplaceList_lt(indent, new_Source_SelList);
                    }
                    {
                        MyLinkedList<MyLinkedList<MyBase>> new_Source_SelList = new("");

                        MyLinkedList<MyBase> src_child_list = new("");

                        new_Source_SelList.Add(src_child_list);

                        // Same construction as the left side, now for the right cell's children.
                        MyForEach<MyBase> ee = new(APP.DD__Row.RightCell.ChildListToArray(), false);
                        while (ee.inRange)
                        {
                            src_child_list.Add(ee.current);

                            ee.next();
                        }

                        // Stored as the right-side source list, so after a row click both sides
                        // hold the row's current cell contents.
                        APP.DD__setSource_ReplaceList_rt(indent, new_Source_SelList);
                    }
                }
            }

           // Returns false on every path, including the early guard exits.
           return false;

        }

        // ***********************************************
        public static bool onClk_eq(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt)
        {
            // Same guards as onClk_eq_row: nothing happens without both a tooltip and a row.
            if (tt is null)
                return false;
            if (rowStk is null)
                return false;

            // ---------------------------------------------------

            MyDebug.DPrint(Global.sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

            // Delegates to do_onClk_cell with eOp.Equation. The cell passed is the first item of
            // the first inner list of the current source selection, or null when that list is
            // null, and the xml is the selection xml. A full menu gives the reason equation_full.
            return do_onClk_cell(indent, rowStk, ((MyOp)tt).isFullMenu ? MyOp.eOMReason.equation_full : MyOp.eOMReason.equation,
                tt, eOp.Equation, APP.DD__Source_SelList?.First()?.First(), APP.DD__SelXml); 
        }

        // ***********************************************
        public static bool onClk_comment(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt)
        {
            // ---------------------------------------------------

            MyDebug.DPrint(Global.sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

            // Unlike the row and cell handlers, this activates the row without calling
            // clearMutEx_Active first, and it has no null guards.
            rowStk.setisActive(indent, true);

            // The menu is set up from the comment xml with eOp.Comment instead of the equation
            // calc rows.
            APP.DD__TT_OpMenu.setupEquation(indent, APP.DD__CmtXml, eOp.Comment);

            // The current row stack is set only after the menu is set up, the reverse of the order
            // used by the equation handlers.
            tt.Do_setCurrentRS(indent, rowStk);

            return false;
        }

        // ***********************************************
        public static bool onClk_eq_cell_lt(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt)
        {
             // The three-argument form used for clicks; it forwards with fromClk set to true.
             return onClk_eq_cell_lt(indent, rowStk, tt, true);
        }
        /// <summary>
        /// Left-cell overload that passes the left-cell reason, eOp.Equation_lt, APP.DD__Cell_lt
        /// and its xml to do_onClk_cell.
        /// </summary>
        public static bool onClk_eq_cell_lt(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt,
            bool fromClk)
        {
            // ---------------------------------------------------

            MyDebug.DPrint(Global.sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

            // A full menu gives cell_lt_full, otherwise cell_lt.
            return do_onClk_cell(indent, rowStk, ((MyOp)tt).isFullMenu ? MyOp.eOMReason.cell_lt_full : MyOp.eOMReason.cell_lt, 
                tt, eOp.Equation_lt, APP.DD__Cell_lt, APP.DD__CellXml_lt);
        }

        // ***********************************************
        public static bool onClk_eq_cell_rt(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt
                    )
        {

            // Three-argument form for right-cell clicks, forwarding with fromClk set to true.
            return onClk_eq_cell_rt(indent, rowStk, tt, true);
        }
        /// <summary>
        /// Right-cell counterpart of the left overload; it passes eOp.Equation_rt, APP.DD__Cell_rt
        /// and its xml.
        /// </summary>
        public static bool onClk_eq_cell_rt(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt,
            bool fromClk)
        {
            // ---------------------------------------------------

            MyDebug.DPrint_whereFrom(Global.sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

            // A full menu gives cell_rt_full, otherwise cell_rt; this overload prints through
            // DPrint_whereFrom rather than DPrint.
            return do_onClk_cell(indent, rowStk, ((MyOp)tt).isFullMenu ? MyOp.eOMReason.cell_rt_full : MyOp.eOMReason.cell_rt,
                tt, eOp.Equation_rt, APP.DD__Cell_rt, APP.DD__CellXml_rt);
        }

        // ***********************************************
        public static bool do_onClk_cell(
            String indent,
            MyRowStk rowStk,
            MyOp.eOMReason reason,
            MyToolTip tt,
            MyOp.eOp theOp,
            MyBase cell, string _xml)
        {
            // Guards against a missing row or tooltip; the cell and xml may still be null or
            // empty, and later steps check those separately.
            if ((rowStk is null) || (tt is null))
                return false;

            MyDebug.DPrint(Global.sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

            // Same clear-then-activate sequence as onClk_eq_row, followed by making this row the
            // tooltip's current row stack.
            rowStk.clearMutEx_Active(indent);
            // The copy-row button is static and may not exist yet when a cell is clicked, hence
            // the null check; onClk_eq_row checks it the same way.
            if (rs_CopyRowButton is not null)
                rs_CopyRowButton.setisActive(indent, false);
            rowStk.setisActive(indent, true);
            tt.Do_setCurrentRS(indent, rowStk);

            // -----------------------------------------
            // **  Clear Calc Eq answers
            // -----------------------------------------
            ((MyOp)tt).getRowStk_for("", eOp.Equation_calc)?.setisActive(indent, false);
            ((MyOp)tt).getRowStk_for("", eOp.Calculator)?.setisActive(indent, false);
            ((MyOp)tt).getRowStk_for("", eOp.Frac_ones)?.setisActive(indent, false);
            {
                // Unlike onClk_eq_row, the calc xml comes from the menu's own OpMenuXml_forMenu
                // for Equation_calc, and it is fed to both calc rows.
                string xml = APP.DD__TT_OpMenu.OpMenuXml_forMenu(indent, eOp.Equation_calc);

                APP.DD__TT_OpMenu.setupEquation(indent, xml, eOp.Equation_calc);
                APP.DD__TT_OpMenu.setupEquation(indent, xml, eOp.Equation_calced);

                // Without an Equation_calc row the handler returns here, which skips the layout,
                // the reason update and all clipboard work below.
                MyRowStk ?stk = ((MyOp)tt).getRowStk_for("", eOp.Equation_calc);
                if(stk is null) return false;

                (stk?.myObject as OpMenuBut_Stuff).xml = xml;
                // The calc row is left inactive after its xml is replaced.
                stk?.setisActive(indent, false);
            }
            // The layout is recalculated after the calc rows change and before the reason is
            // updated.
            tt.CalcSizeLayout(indent, eDebug.Turn_Off);

            // -----------------------------------------
            // -----------------------------------------
            if (DD__OpMenuReason != MyOp.eOMReason.selection_key)
                DD__setOpMenuReason(indent, reason, cell);

            // The op's button row and the clipboard are updated only when the xml for this cell or
            // selection is valid; otherwise only the calc reset above has taken effect.
            if (APP.isValid(_xml))
            {
                // The button row for the op that led here (Equation, Equation_lt or Equation_rt)
                // is made the single active one in its group.
                MyRowStk ?eqButtonRow = ((MyOp)tt).getRowStk_for("", theOp);
                eqButtonRow?.clearMutEx_Active(indent);

                eqButtonRow?.setisActive(indent, true);

                // Cell clicks switch to the space button, whereas onClk_eq_row uses the insert-row
                // button.
                set_Space_Button(indent);

                // The clipboard steps need a cell; for onClk_eq that is the first selected item,
                // so an empty selection skips them.
                if (cell is not null)
                {
                    // All copied flags on the cell's whole equation row are cleared first, so only
                    // the marks set below remain.
                    cell.Get_myEqRow(false)?.clrIsCopied_recur(indent, true);

                    // Set 'Selected' clipboard

                    if(theOp ==  MyOp.eOp.Equation)
                    {
                        // For an Equation click, every item in every inner list of the source
                        // selection is marked copied, not just the cell passed in.
                        foreach(MyLinkedList<MyBase> mlt in APP.DD__Source_SelList)
                        {
                            foreach(MyBase myBase in mlt)
                            {
                                myBase.setIsCopied_recur(indent, true);
                            }
                        }
                    }
                    else
                    {
                        // For a single side, the cell's contents are marked and then the cell's
                        // own flag is cleared, as onClk_eq_row does for each cell.
                        cell.setIsCopied_recur(indent, true);
                        cell.clrIsCopied();
                    }

                    {
                        // Builds a one-inner-list structure from the cell's children, e.g. a cell
                        // holding x, =, 2 gives [[x, =, 2]].
                        MyLinkedList<MyLinkedList<MyBase>> new_Source_SelList = new("");

                        MyLinkedList<MyBase> src_child_list = new("");

                        new_Source_SelList.Add(src_child_list);

                        // The loop iterates a snapshot array of the children rather than the live
                        // list.
                        MyForEach<MyBase> ee = new(cell.ChildListToArray(), false);
                        while (ee.inRange)
                        {
                            src_child_list.Add(ee.current);
                            ee.next();
                        }

                        // Only Equation_lt goes to the left list; any other op, including
                        // Equation, replaces the right list.
                        if (theOp == eOp.Equation_lt)
                        {
                            APP.DD__setSource_ReplaceList_lt(indent, new_Source_SelList);
                        }
                        else
                        {
                            APP.DD__setSource_ReplaceList_rt(indent, new_Source_SelList);
                        }
                    }
                }
            }

            // Returns false on every path, including the early exits.
            return false;
        }

        // ***********************************************
        public static bool onArrow_eq(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt)
        {
            // ---------------------------------------------------

            MyDebug.DPrint(Global.sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

            // Arrow handler that only prints a debug line; it changes no state.
            return false;
        }

        // ***********************************************
        public static bool onEnter_eq(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt
                        )
        {

            // ---------------------------------------------------

            MyDebug.DPrint(Global.sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

            // Enter handler that only prints a debug line and returns false.
            return false;
        }

        // ***********************************************
        public static bool onClk_oper_clrColor(
                        String indent,
                        MyRowStk rowStk,
                        MyToolTip tt
            )
        {

            // ---------------------------------------------------

            MyDebug.DPrint(Global.sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

            // This handler activates unconditionally rather than toggling, so repeated clicks keep
            // it active.
            rowStk.clearMutEx_Active(indent);
            rowStk.setisActive(indent, true);

            // An undo entry is appended to the topmost page before DoItButton changes it; the call
            // is skipped when there is no page.
            APP.getTopmostMyPage()?.Page_UndoXmlList_Append(indent);
            ((MyOp)tt).dotIt_Button_Enabled = true;
            // The flag is set true on the line above, so DoItButton always runs here, simulating a
            // touch-up.
            if (((MyOp)tt).dotIt_Button_Enabled)
                ((MyOp)tt).DoItButton(indent, APP.eDD__Event.none, MyOp.eTouchType.touchUp);

            // Returns true, unlike the selection handlers, which return false.
            return true;
        }

        // ***********************************************
        public static bool onClk_replaceSel(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt
                        )
        {

            // ---------------------------------------------------

            rowStk.clearMutEx_Active(indent);
            // The drag state is reset to Idle between clearing the group and activating this row,
            // before the DoIt button fires.
            APP.DD__setState(indent, APP.eDD__State.Idle, null);
            rowStk.setisActive(indent, true);

            ((MyOp)tt).dotIt_Button_Enabled = true;
            // As in onClk_oper_clrColor, the flag was just set, so DoItButton always runs here.
            if (((MyOp)tt).dotIt_Button_Enabled)
                ((MyOp)tt).DoItButton(indent, APP.eDD__Event.none, MyOp.eTouchType.touchUp);

            return true;
        }

        // ***********************************************
        public static bool onClk_copyRow(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt
                        )
        {

            // ---------------------------------------------------

            rowStk.clearMutEx_Active(indent);

            // wasActive is read after clearMutEx_Active, so the toggle works from whatever state
            // the clear left on this row.
            bool wasActive = rowStk.isActive;
            rowStk.setisActive(indent, !wasActive);

            // Copying happens only when this click leaves the button active; a click that turns it
            // off copies nothing.
            if (rowStk.isActive)
            {
                // In row mode the whole selected row, comment or drawing is copied, and the copy
                // is placed after it.
                if (APP.DD__OPMenu_Doing_row)
                {
                    MyBase? sl = APP.getSelected_Row_Cmt_Or_Drawing();

                    // -------------------------------------------------------------
                    // add row after selected row
                    APP.CopyWholeRow_OntoMultiRow(indent, sl);
                    // -------------------------------------------------------------
                }
                else if (APP.DD__OPMenu_Doing_cell_lt || APP.DD__OPMenu_Doing_cell_rt)
                {
                    // Cell mode needs a selected row; a comment selection yields no cell, because
                    // the as MyEqRow cast gives null.
                    MyBase? base_row = APP.getSelectedRow_or_Cmt();

                    if (base_row is not null)
                    {
                        MyCell? cell = null;
                        // If both cell flags were set, the right cell wins, because it is assigned
                        // second.
                        if(APP.DD__OPMenu_Doing_cell_lt)
                             cell = (base_row as MyEqRow)?.LeftCell;
                        if (APP.DD__OPMenu_Doing_cell_rt)
                            cell = (base_row as MyEqRow)?.RightCell;

                        if (cell is not null )
                        {
                            MyDebug.DPrint(Global.sprintf("{0}{1}  copy the MyCell     ", indent, cell.namedPtr));
                            {
                                // The cell is serialized to xml, wrapped by ML.list and stored as
                                // the left or right cell clipboard, matching the side flag.
                                string cell_xml = ML.getXml(indent, cell);

                                if(APP.DD__OPMenu_Doing_cell_lt)
                                    APP.DD__setCellXml_lt(indent, ML.list(cell_xml, ""));
                                else
                                    APP.DD__setCellXml_rt(indent, ML.list(cell_xml, ""));

                            }
                        }
                    }
                }
            }

            // Returns true whether or not anything was copied.
            return true;
        }

        // ***********************************************
        public static bool onClk_oper_replaceSel_redLine(
                        String indent,
                        MyRowStk rowStk,
                        MyToolTip tt
                        )
        {

            // ---------------------------------------------------

            MyDebug.DPrint(Global.sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

            // Adds only a debug print before running the plain replace-selection behaviour,
            // including its return value.
            return onClk_replaceSel(indent, rowStk, tt);
        }

        // ***********************************************
        public static bool onArrow_doNothing(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt
                        )
        {
            // Does nothing and returns false; it is used where an arrow key should have no effect.
            return false;
        }

        // ***********************************************
        public static bool onClk_oper_cursor(
                        String indent,
                        MyRowStk rowStk,
                        MyToolTip tt
                        )
        {

            // ---------------------------------------------------

            MyDebug.DPrint(Global.sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

            // wasActive is read before the clear, so the toggle reflects the state before this
            // click rather than after the group reset.
            bool wasActive = rowStk.isActive;
            rowStk.clearMutEx_Active(indent);

            rowStk.setisActive(indent, !wasActive);

            ((MyOp)tt).dotIt_Button_Enabled = true;
            ((MyOp)tt).setupDoIt_Help_Buttons(indent);
            ((MyOp)tt).setupHelpContents(indent);

            // The view stack is laid out again after the DoIt and help buttons change, and before
            // the dialog is moved.
            tt.Get_myView_Stk(false)?.CalcSizeLayout(indent, eDebug.Turn_Off);

            {
                // Only the x position is recalculated; the dialog keeps its current y.
                int new_stk_x = APP.DD__OpMenu_Diag.calc_X_location();
                APP.DD__OpMenu_Diag.setMyLoc(indent, new MyPoint(new_stk_x, APP.DD__OpMenu_Diag.myY));
            }

            // Repaints the tooltip after the layout and position changes.
            APP.RefreshMe(indent, tt);

            return true;
        }

        // ***********************************************
        public static bool onClk_oper_callDoIt(
                        String indent,
                        MyRowStk rowStk,
                        MyToolTip tt
                        )
        {

            // ---------------------------------------------------

            MyDebug.DPrint(Global.sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

            // Same read-before-clear toggle as onClk_oper_cursor.
            bool wasActive = rowStk.isActive;
            rowStk.clearMutEx_Active(indent);

            {
                // The row is toggled first, then the help and DoIt buttons are set up before
                // DoItButton runs as a touch-up.
                rowStk.setisActive(indent, !wasActive);

                ((MyOp)tt).setupHelpContents(indent);
                ((MyOp)tt).setupDoIt_Help_Buttons(indent);
                ((MyOp)tt).dotIt_Button_Enabled = true;
                ((MyOp)tt).DoItButton(indent, APP.eDD__Event.none, MyOp.eTouchType.touchUp);

                // All clipboard xml is cleared after the operation runs, so a later paste starts
                // empty.
                APP.Clr_AllClipBoards_xml(indent, true);

                // The layout and x position are updated the same way as in onClk_oper_cursor.
                tt.Get_myView_Stk(false)?.CalcSizeLayout(indent, eDebug.Turn_Off);

                {
                    int new_stk_x = APP.DD__OpMenu_Diag.calc_X_location();
                    APP.DD__OpMenu_Diag.setMyLoc(indent, new MyPoint(new_stk_x, APP.DD__OpMenu_Diag.myY));
                }
            }

            // Dumps the tooltip's debug state before the final repaint.
            tt.DumpAll(indent, 0);

            // The repaint happens after the clipboards are cleared and the layout is updated.
            APP.RefreshMe(indent, tt);

            return true;
        }

        // ***********************************************
        public static bool onClk_two_click(
                        String indent,
                        MyRowStk rowStk,
                        MyToolTip tt
                        )
        {
            // The three fraction flags pick the annotation text; other ops run the same click
            // cycle without annotations.
            MyOp.eOp currentOp = Get_eOp_for(rowStk);
            bool isFrac_ones = (currentOp == eOp.Frac_ones);
            bool isFrac_1over = (currentOp == eOp.Frac_1_over);
            bool isFrac_overBox = (currentOp == eOp.Frac_overBox);

            // ---------------------------------------------------


            MyDebug.DPrint(Global.sprintf("{0} here:  {1}   ", indent, currentOp));

            // A three-state cycle: an inactive row is activated, the next click sets touched2, and
            // the one after resets touched2 and deactivates. For example, Frac_ones shows
            // "Fraction from equation", then "Flip fraction", then turns off.
            bool wasActive = rowStk.isActive;
            if (!wasActive)                 // not yet activated
            {
                set_Space_Button(indent);

                rowStk.clearMutEx_Active(indent);
                // wasActive is false in this branch, so this always activates the row.
                rowStk.setisActive(indent, !wasActive);


                if (isFrac_ones)
                    APP.touchAnnotate_Add(indent, "Fraction from equation");
                if (isFrac_1over)
                    APP.touchAnnotate_Add(indent, "Fraction 1 over side");
                if (isFrac_overBox)
                    APP.touchAnnotate_Add(indent, "Fraction side over box");
            }
            else
            if (!rowStk.touched2)         // first time touching
            {
                // touched2 marks the second phase; the fraction ops use it to show the flip
                // annotation.
                rowStk.touched2 = true;

                // The space button stays in place through the first two phases.
                set_Space_Button(indent);

                if (isFrac_ones ||
                    isFrac_1over ||
                    isFrac_overBox)
                    APP.touchAnnotate_Add(indent, "Flip fraction");
            }
            else                            // second time touching
            {
                // touched2 is cleared so the next click starts the cycle again from inactive.
                rowStk.touched2 = false;

                // Leaving the cycle restores the insert-row button before deactivating.
                set_InsertRow_Button(indent);
                rowStk.clearMutEx_Active(indent);
                // wasActive is true in this branch, so this deactivates the row.
                rowStk.setisActive(indent, !wasActive);
            }

            return false;
        }

        // ***********************************************
        public static bool onClk_three_click(
                        String indent,
                        MyRowStk rowStk,
                        MyToolTip tt
                        )
        {
            MyOp.eOp currentOp = Get_eOp_for(rowStk);
            // Only WithParens shows annotations; other ops follow the same four-phase cycle
            // silently.
            bool isParens = (currentOp == eOp.WithParens);

            // ---------------------------------------------------


            MyDebug.DPrint(Global.sprintf("{0} here:  {1}   ", indent, currentOp));

            // A four-state cycle driven by isActive, touched2 and touched3. For WithParens it
            // shows "Parens Both Sides", then "Parens Left Side", then "Parens Right Side", and
            // the fourth click turns it off.
            bool wasActive = rowStk.isActive;
            if (!wasActive)                 // not yet activated
            {
                set_Space_Button(indent);

                rowStk.clearMutEx_Active(indent);
                rowStk.setisActive(indent, !wasActive);


                if (isParens)
                    APP.touchAnnotate_Add(indent, "Parens Both Sides");
            }
            else
            if (!rowStk.touched2 && !rowStk.touched3)   // first time touching
            {
                // touched2 alone marks the second phase.
                rowStk.touched2 = true;

                set_Space_Button(indent);

                if (isParens)
                    APP.touchAnnotate_Add(indent, "Parens Left Side");
            }
            else
            if (rowStk.touched2 && !rowStk.touched3)   // second time touching
            {
                // With touched2 and touched3 both set, the next click falls into the final branch.
                rowStk.touched3 = true;

                set_Space_Button(indent);

                if (isParens)
                    APP.touchAnnotate_Add(indent, "Parens Right Side");
            }
            else                            // third time touching
            {
                // Both touch flags are cleared before deactivating, so the next click starts at
                // the inactive phase.
                rowStk.touched2 = false;
                rowStk.touched3 = false;

                set_InsertRow_Button(indent);
                rowStk.clearMutEx_Active(indent);
                // wasActive is true here, so this deactivates the row and the insert-row button is
                // restored.
                rowStk.setisActive(indent, !wasActive);
            }

            return false;
        }

        // ***********************************************
        public static bool onClk_R_C(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt
                        )
        {
            // Plain read-before-clear toggle.
            bool wasActive = rowStk.isActive;
            rowStk.clearMutEx_Active(indent);
            rowStk.setisActive(indent, !wasActive);

            // doing_Matrix_R_C follows the row's new active state, e.g. turning the button on sets
            // it true.
            if (rowStk.isActive)
            {
                doing_Matrix_R_C = true;
            }
            else
            {
                doing_Matrix_R_C = false;
            }

            // The matrix rows-by-columns work is queued on every click, whether the button was
            // turned on or off.
            APP.addMyToDo(indent, APP.eToDo.eFS_MatrixRxC);
            
            return false;
        }

        // ***********************************************
        public static bool onClk_oper_matrix(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt
                        )
        {
            // A null row makes this a no-op that returns false.
            if (rowStk is not null)
            {

                // ---------------------------------------------------

                MyDebug.DPrint(Global.sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

                bool wasActive = rowStk.isActive;
                rowStk.clearMutEx_Active(indent);

                // Any other matrix op click clears doing_Matrix_R_C, whether it turns that op on
                // or off.
                doing_Matrix_R_C = false;

                {
                    rowStk.setisActive(indent, !wasActive);

                    if (rowStk.isActive)
                    {
                        // The annotation label is shown only when the op is turned on and has a
                        // valid label.
                        string label = DD__getLabel(Get_eOp_for(rowStk));
                        if (APP.isValid(label))
                            APP.touchAnnotate_Add(indent, label);
                    }
                }
            }
            return false;
        }

        // ***********************************************
        public static bool onClk_oper(
                        String indent,
                        MyRowStk rowStk,
                        MyToolTip tt
                        )
        {
            // Generic operator toggle; a null row does nothing.
            if (rowStk is not null)
            {

                // ---------------------------------------------------

                MyDebug.DPrint(Global.sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

                bool wasActive = rowStk.isActive;
                rowStk.clearMutEx_Active(indent);

                {
                    rowStk.setisActive(indent, !wasActive);

                    // Same labelling as onClk_oper_matrix, without touching doing_Matrix_R_C.
                    if (rowStk.isActive)
                    {
                        string label = DD__getLabel(Get_eOp_for(rowStk));
                        if (APP.isValid(label))
                            APP.touchAnnotate_Add(indent, label);
                    }
                }
            }
            return false;
        }

        // ***********************************************
        public static bool onClk_oper_matrix_border(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt
                        )
        {
            // ---------------------------------------------------

            MyDebug.DPrint(Global.sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

            // The clicked border option toggles first, and the side rows are then derived from the
            // resulting state.
            bool wasActive = rowStk.isActive;
            rowStk.clearMutEx_Active(indent);

            rowStk.setisActive(indent, !wasActive);

            {
                MyRowStk? r;
                // The flag is set if any of the four border styles (Brackets, Braces, Bars,
                // Parens) is active after the toggle. The rows are looked up through
                // APP.DD__TT_OpMenu, not through the tt argument.
                bool anyActive_BorderType = false;

                r = APP.DD__TT_OpMenu.getRowStk_for(indent, eOp.Matrix_Brackets);
                if (r is not null)
                    if (r.isActive)
                        anyActive_BorderType = true;
                r = APP.DD__TT_OpMenu.getRowStk_for(indent, eOp.Matrix_Braces);
                if (r is not null)
                    if (r.isActive)
                        anyActive_BorderType = true;
                r = APP.DD__TT_OpMenu.getRowStk_for(indent, eOp.Matrix_Bars);
                if (r is not null)
                    if (r.isActive)
                        anyActive_BorderType = true;
                r = APP.DD__TT_OpMenu.getRowStk_for(indent, eOp.Matrix_Parens);
                if (r is not null)
                    if (r.isActive)
                        anyActive_BorderType = true;

                // With no border style active, all four side rows are turned off.
                if (!anyActive_BorderType)
                {
                    APP.DD__TT_OpMenu.getRowStk_for(indent, eOp.Matrix_Left)?.setisActive(indent, false);
                    APP.DD__TT_OpMenu.getRowStk_for(indent, eOp.Matrix_Right)?.setisActive(indent, false);
                    APP.DD__TT_OpMenu.getRowStk_for(indent, eOp.Matrix_Top)?.setisActive(indent, false);
                    APP.DD__TT_OpMenu.getRowStk_for(indent, eOp.Matrix_Bottom)?.setisActive(indent, false);
                }
                else
                {
                    bool anyActive_LeftRight = false;

                    r = APP.DD__TT_OpMenu.getRowStk_for(indent, eOp.Matrix_Brackets);
                    if (r is not null)
                        if (r.isActive)
                            anyActive_LeftRight = true;
                    r = APP.DD__TT_OpMenu.getRowStk_for(indent, eOp.Matrix_Braces);
                    if (r is not null)
                        if (r.isActive)
                            anyActive_LeftRight = true;
                    r = APP.DD__TT_OpMenu.getRowStk_for(indent, eOp.Matrix_Bars);
                    if (r is not null)
                        if (r.isActive)
                            anyActive_LeftRight = true;
                    r = APP.DD__TT_OpMenu.getRowStk_for(indent, eOp.Matrix_Parens);
                    if (r is not null)
                        if (r.isActive)
                            anyActive_LeftRight = true;

                    // With a style active, Left and Right are turned on and Top and Bottom keep
                    // their current state. For example, turning Brackets on activates Left and
                    // Right.
                    APP.DD__TT_OpMenu.getRowStk_for(indent, eOp.Matrix_Left)?.setisActive(indent, true);
                    APP.DD__TT_OpMenu.getRowStk_for(indent, eOp.Matrix_Right)?.setisActive(indent, true);
                }
            }
            return false;
        }

        // ***********************************************
        public static bool onClk_colorAnswer(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt
                        )
        {
            // Row mode colours the row. Otherwise the left or right cell is first made the
            // selection (right wins if both flags are set) and the cell is coloured. The escape
            // afterwards closes the editor state.
            if (APP.DD__OPMenu_Doing_row)
            {
                APP.m_ColorRow_1(rowStk);
            }
            else
            {
                if (APP.DD__OPMenu_Doing_cell_lt)
                    APP.setSelected_Cell(indent, APP.DD__Cell_lt);
                if (APP.DD__OPMenu_Doing_cell_rt)
                    APP.setSelected_Cell(indent, APP.DD__Cell_rt);

                APP.m_ColorCell_1(rowStk);
            }

            // Runs after colouring on both paths, so the edit always ends once a colour is
            // applied.
            MyForms.Form_Editor.Editor_DoEsc(indent);

            return false;
        }

        // ***********************************************
        public static bool onClk_colorHighlight(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt
                        )
        {
            // Same dispatch as onClk_colorAnswer, using the second row and cell colour.
            if (APP.DD__OPMenu_Doing_row)
            {
                APP.m_ColorRow_2(rowStk);
            }
            else
            {
                if (APP.DD__OPMenu_Doing_cell_lt)
                    APP.setSelected_Cell(indent, APP.DD__Cell_lt);
                if (APP.DD__OPMenu_Doing_cell_rt)
                    APP.setSelected_Cell(indent, APP.DD__Cell_rt);

                APP.m_ColorCell_2(rowStk);
            }

            MyForms.Form_Editor.Editor_DoEsc(indent);

            return false;
        }

        // ***********************************************
        public static bool onClk_colorProblem(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt
                        )
        {
            // Same dispatch using the third colour.
            if (APP.DD__OPMenu_Doing_row)
            {
                APP.m_ColorRow_3(rowStk);
            }
            else
            {
                if (APP.DD__OPMenu_Doing_cell_lt)
                    APP.setSelected_Cell(indent, APP.DD__Cell_lt);
                if (APP.DD__OPMenu_Doing_cell_rt)
                    APP.setSelected_Cell(indent, APP.DD__Cell_rt);

                APP.m_ColorCell_3(rowStk);
            }

            MyForms.Form_Editor.Editor_DoEsc(indent);

            return false;
        }

        // ***********************************************
        public static bool onClk_colorGivens(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt
                        )
        {
            // Same dispatch using the fourth colour.
            if (APP.DD__OPMenu_Doing_row)
            {
                APP.m_ColorRow_4(rowStk);
            }
            else
            {
                if (APP.DD__OPMenu_Doing_cell_lt)
                    APP.setSelected_Cell(indent, APP.DD__Cell_lt);
                if (APP.DD__OPMenu_Doing_cell_rt)
                    APP.setSelected_Cell(indent, APP.DD__Cell_rt);

                APP.m_ColorCell_4(rowStk);
            }

            MyForms.Form_Editor.Editor_DoEsc(indent);

            return false;
        }

        // ***********************************************
        public static bool onClk_colorQuestion(
            String indent,
            MyRowStk rowStk,
            MyToolTip tt
                        )
        {
            // Same dispatch using the fifth colour.
            if (APP.DD__OPMenu_Doing_row)
            {
                APP.m_ColorRow_5(rowStk);
            }
            else
            {
                if (APP.DD__OPMenu_Doing_cell_lt)
                    APP.setSelected_Cell(indent, APP.DD__Cell_lt);
                if (APP.DD__OPMenu_Doing_cell_rt)
                    APP.setSelected_Cell(indent, APP.DD__Cell_rt);

                APP.m_ColorCell_5(rowStk);
            }

            MyForms.Form_Editor.Editor_DoEsc(indent);

            return false;
        }

        // ***********************************************
        public static bool onClk_Selected_Highlight(
                            String indent,
                            MyRowStk rowStk,
                            MyToolTip tt
            )
        {
            // Grey Highlight btnClr
            APP.m_ColorHighlight(rowStk);
            // Unlike the colour handlers, the escape is queued as a to-do item rather than calling
            // Editor_DoEsc directly.
            APP.addMyToDo(indent, APP.eToDo.eButton_Escape);

            return false;
        }

        // ***********************************************
        public static bool onClk_Selected_FontColor_1(
                            String indent,
                            MyRowStk rowStk,
                            MyToolTip tt
            )
        {
            // Only toggles the row within its group; no colour is applied here.
            bool wasActive = rowStk.isActive;
            rowStk.clearMutEx_Active(indent);
            rowStk.setisActive(indent, !wasActive);

            return false;
        }

        // ***********************************************
        public static bool onClk_Selected_FontColor_2(
                            String indent,
                            MyRowStk rowStk,
                            MyToolTip tt
            )
        {
            // Same toggle-only behaviour as onClk_Selected_FontColor_1.
            bool wasActive = rowStk.isActive;
            rowStk.clearMutEx_Active(indent);
            rowStk.setisActive(indent, !wasActive);

            return false;
        }
    }
    // ****************************************************************************
}
