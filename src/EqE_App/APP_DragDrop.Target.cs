/*
 * Drives the drag-and-drop and rectangle-selection side of the editor inside the static APP class.
 * A mouse rectangle is resolved to a span of rows, a scroll request, or a single item that becomes
 * the selection and active node. The op-menu path copies the current selection or row into the
 * shared DD__ source state and opens the operation menu. The paste path selects a target row and
 * cell and then hands off to DD__DoPaste. All DD__ state (state, draggable kind, source, target,
 * XML strings, OpMenu_List) is static and shared between calls, so DD__Clear and DD__clrTarget
 * must reset it between drags.
 */
using DebugStuff;
using System;
using System.Xml.Linq;

namespace EqE_App
{
    public static partial class APP
    {
        /// <summary>
        /// Resizes the second child of an equation row by delta_x, measured from a width cached on
        /// the first call. The result is capped at 75% of the parent's width and also stored as an
        /// integer percentage of it. Items that are not MyEqRow are ignored. Example: parent 800,
        /// cached width 300, delta 400 gives 700, which is capped to 600, so my_widthp becomes 75.
        /// </summary>
        public static void Adjust_BalanceCell(string indent, MyBase item, int delta_x, bool debug_this = false)
        {
            if (item is MyEqRow)
            {
                MyEqRow eqRow = item as MyEqRow;

                // Index 1 is the cell this method treats as the balance cell; index 0 is never
                // touched here.
                MyBase cell_to_resize = eqRow.ChildAt(1);

                // The fixed minimum is cleared before the new width is set, so an earlier minimum
                // cannot hold the cell at its old size.
                cell_to_resize.ClearFixedMinSize(indent);

                // Zero means no baseline has been recorded yet. The first call captures the
                // current width, and every later delta is then measured from that baseline instead
                // of compounding on the already resized width.
                if (MyView_Stk.Orig_Cell_w == 0)
                {
                    MyView_Stk.Orig_Cell_w = cell_to_resize.mySize_RO.Width;
                }
                int new_cell_width = MyView_Stk.Orig_Cell_w + delta_x;
                // Without a parent there is no width to cap against or take a percentage of, so
                // nothing is resized.
                if (cell_to_resize._myParent != null)
                {
                    // The cap uses integer truncation of 75% of the parent width; a 1001-wide
                    // parent caps at 750.
                    if (new_cell_width > (int)(cell_to_resize._myParent.mySize_RO.Width * 0.75f))
                    {
                        new_cell_width = (int)(cell_to_resize._myParent.mySize_RO.Width * 0.75f);
                    }
                    cell_to_resize.Set_Width(indent, new_cell_width);

                    float parent_width = cell_to_resize._myParent.mySize_RO.Width;
                    float new_width_f = new_cell_width;

                    // The percentage is truncated toward zero: a 333 cell in a 1000 parent stores
                    // 33.
                    cell_to_resize._myAttr.my_widthp = (int)((new_width_f * 100.0f) / parent_width);

                    if (debug_this)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}{1}       cell_to_resize._myAttr.my_widthp {2}",
                                                    indent, Dynamics.NamedPtr_rect(cell_to_resize), cell_to_resize._myAttr.my_widthp));
                    }
                }
            }
        }

        //-------------------------------------
        public static void doSelectRect(string indent, MyBase topMostBase, MyPoint offsetPt,
                                       MyLogicalDiagBase logical_ViewStk, MyView_Stk theVS, MyPage page,
                                       MyEqLabel eqLabel, MyEqRow eqRow, MyEqRowCmt eqRowCmt, MyComment comment, MyCell cell,
                                       bool shifted, bool doingFreeDraw, bool fromPanning,
                                       bool debug_this)
        {
            // Turns the current mouse rectangle into one of three outcomes: a scroll request when
            // over a resize or grab bar, a multi-row selection when the corners fall on different
            // rows, or a single-item selection that also sets the active node.
            if (debug_this)
            {
                MyDebug.DPrint(Global.sprintf("{0} ============================ topmostbase: {1}",
                          indent,
                          topMostBase?.namedPtr));
            }

            // Nothing under the cursor: the drag state is wiped, unless a drag is in progress, so
            // a drag that strays off every item keeps going.
            if (topMostBase == null)
            {
                if (debug_this)
                {
                    MyDebug.DPrint(Global.sprintf("{0} topmostbase is null",
                              indent));
                }

                if                      (!DD__isState(APP.eDD__State.Dragging))
                {
                    DD__Clear(indent);
                }
                return;
            }

            // Every later step reads Rect_MouseMove's corners, so without it there is nothing to
            // select.
            if (Rect_MouseMove == null)
            {
                if (debug_this)
                {
                    MyDebug.DPrint(Global.sprintf("{0} Rect_MouseMove is null",
                              indent));
                }
                return;
            }

            // A copy is shifted so the pan offset is subtracted from X and Y, and the shifted
            // rectangle is then stored through setRect_MouseMove. Example: rect at (100,50) with
            // offset (20,10) becomes (80,40).
            MyRectangle lcl_rect = new MyRectangle(Rect_MouseMove);

            if (isNonZero(offsetPt))
            {
                #region adjust lcl_rect for panning
                if (lcl_rect != null)
                {
                    lcl_rect.X -= offsetPt.X;
                    lcl_rect.Y -= offsetPt.Y;
                }

                setRect_MouseMove(indent, new MyRectangle(lcl_rect));
                #endregion
            }

            #region Handle Cursors
            MyPoint closestPt = null;
            MyBase startRect_mb,  endRect_mb;
            ShapeCursor club0, club1;

            // The top-left and bottom-right corners are each resolved to the topmost item under
            // them. closestPt is shared by ref across both lookups, so the second lookup sees what
            // the first left in it.
            startRect_mb = theVS.FindTopMost_myBase(indent, Rect_MouseMove.TopLeft, ref closestPt, out club0, doingFreeDraw);

            endRect_mb = theVS.FindTopMost_myBase(indent, Rect_MouseMove.BottomRight, ref closestPt, out club1, doingFreeDraw);
            if (debug_this)
            {
                MyDebug.DPrint(Global.sprintf("{0}{1} startRect_mb: {2}    endRect_mb: {3}   ",
                          indent,
                          DD__getStateDraggableStr,
                          startRect_mb?.namedPtr,
                          endRect_mb?.namedPtr));
            }

            if (debug_this)
            {
                MyDebug.DPrint(Global.sprintf("{0}{1} topMostBase {2}    startRect_mb.Get_myPage()?.GetChild_myResizeBar(): {3}   ",
                          indent,
                          DD__getStateDraggableStr,
                          topMostBase?.namedPtr,
                          startRect_mb?.Get_myPage(false)?.GetChild_myResizeBar()?.namedPtr));
            }
            // Rows that own each corner item; either is null when its corner hit nothing.
            MyBase row_start = startRect_mb?.Get_my_Row(indent);
            MyBase row_end = endRect_mb?.Get_my_Row(indent);

            // The resize bar is tested before the grab bar. Over the resize bar a scroll-down
            // request of -60 is queued against the start row; over the grab bar a scroll-up
            // request of 60 is queued against the end row.
            if (startRect_mb != null && topMostBase is MyResizeBar)
            {
                addMyToDo(indent, APP.eToDo.eScrollWheelSelectRect_down, row_start, -60);

            }
            else if (endRect_mb != null
                && topMostBase is MyGrabBar)
            {
                addMyToDo(indent, APP.eToDo.eScrollWheelSelectRect_up, row_end, 60);
            }
            #endregion

            else
            {
                #region select rows
                if (debug_this)
                {
                    MyDebug.DPrint(Global.sprintf("{0}{1} start/end_row:  {2}:{3}   ",
                              indent,
                              DD__getStateDraggableStr,
                              row_start?.namedPtr,
                              row_end?.namedPtr));
                }

                // Each pass rebuilds the row list from scratch and forgets the copy source page.
                // Other selections survive only in special edit mode.
                Selected_Row_List__Clr(indent);
                if (doSpecialEditMode == false)
                {
                    ClearSelections(indent);
                }
                RowsCopiedFrom_page = null;

                // A row-span selection needs both corners on rows and on different rows; the same
                // row falls through to the single-item branch below.
                if (doSpecialEditMode == false
                    && row_end != null
                    && row_start != null
                    && (row_end != row_start))
                {

                    // Single-item selections are cleared, so the row list is the only selection
                    // after this branch.
                    setSelected_EqRowCmt(indent, null, kNotShifted);
                    setSelected_EqRowDrw(indent, null, kNotShifted);
                    setSelected_EqRow(indent, null, kNotShifted);
                    setSelected_Drawing(indent, null, false);
                    setSelected_Cell(indent, null);

                    setSelected_MyComment(indent, null, kNotShifted);

                    int idx_start = Math.Min(row_start.myIndex, row_end.myIndex);
                    int idx_end = Math.Max(row_start.myIndex, row_end.myIndex);
                    // The section is taken from the end row's parent and is used below only to
                    // find the page the rows were copied from.
                    MySection sec = (MySection)row_end._myParent;

                    if (debug_this)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}{1} start/end_idx:  {2}:{3}   sec: {4}",
                                  indent,
                                  DD__getStateDraggableStr,
                                  idx_start, idx_end,
                                  sec?.namedPtr));
                    }

                    // Walks every section of the page in order. The flag turns on at row_start and
                    // off after row_end is added, so the rows from start to end are collected
                    // inclusively, even across sections. Example: start at row 2 of section A and
                    // end at row 1 of section B adds A's rows from 2 on, then B's row 1.
                    bool firstFound = false;
                    foreach (MySection lcl_section in page.ChildListToArray())
                    {
                        foreach (MyBase item in lcl_section.ChildListToArray())
                        {
                            if (item == row_start)
                            {
                                firstFound = true;
                            }
                            if (firstFound)
                            {
                                Selected_Row_List__Add(indent, item);
                            }
                            if (item == row_end)
                            {
                                firstFound = false;
                                // The break leaves only the current section's loop; later sections
                                // are still scanned, but with the flag off nothing more is added.
                                break;
                            }
                        }
                    }
                    // The source page is recorded only when the collected row list passes isValid;
                    // otherwise it stays null.
                    if (isValid(Selected_Row_List, 1) == true)
                    {
                        RowsCopiedFrom_page = sec.Get_myPage(false);
                    }
                    else
                    {
                        RowsCopiedFrom_page = null;
                    }
                }
                #endregion select rows   ///////////////////////////////

                #region select row/drwr/cell/text
                else
                {

                    if (debug_this)
                    {
                        MyDebug.DPrint(Global.sprintf("{0} StateDraggable: '{1}' ",
                                  indent, DD__getStateDraggableStr));
                    }
                    // A click on a drawn shape is promoted to its whole drawing, so selection and
                    // the active node apply to the drawing.
                    if (topMostBase is MyDrawnShape)
                    {
                        topMostBase = topMostBase.Get_myDrawing(false);
                    }

                    MyView_Stk.handleSelection(indent, topMostBase,
                                               page, eqRow, eqRowCmt, comment, cell,
                                               logical_ViewStk, Rect_MouseMove,
                                               false, shifted, true,
                                               debug_this);

                    #region set selRect_Pt_topLeft/selRect_Pt_botRight
                    // The selection corners are recorded from the rectangle; DD__clrTarget later
                    // resets both to null.
                    MyView_Stk.setSelRect_Pt_topLeft(indent, Rect_MouseMove.TopLeft);
                    MyView_Stk.setSelRect_Pt_botRight(indent, Rect_MouseMove.BottomRight);
                    #endregion set selRect_Pt_topLeft/selRect_Pt_botRight

                    if (doSpecialEditMode == false)
                    {
                        #region set ActiveNode
                        // Panning only moves the view, so it leaves the active node and cursor
                        // side untouched. Otherwise the cursor side is set to Right before the
                        // node becomes active.
                        if (!fromPanning)
                        {
                            topMostBase.WhichCursor = eCursorLoc.Right;

                            setNew_ActiveNode(indent, topMostBase);
                        }
                        #endregion set ActiveNode

                        // getNonNull chooses between the cell and the comment, and the type test
                        // then picks the matching Set_Selected overload.
                        MyBase cell_or_cmt = MyBase.getNonNull(cell, comment);
                        if (cell_or_cmt is MyCell)
                        {
                            Set_Selected(indent, cell_or_cmt as MyCell);
                        }
                        if (cell_or_cmt is MyComment)
                        {
                            Set_Selected(indent, cell_or_cmt as MyComment);
                        }
                    }
                }
                #endregion  select row/drwr/cell/text
            }
        }   // doSelectRect

        #region DD__ setState/SetStateDraggable
        /// <summary>
        /// Two-step open: DD__OpMenu_getCopy first fills the source and reason, then the menu is
        /// opened for whichever of the three row kinds getNonNull yields. Only when both succeed
        /// does the state move to NeedTarget with draggable op_menu and true is returned. Layout
        /// and a refresh are queued whenever the copy succeeded, even if opening failed.
        /// </summary>
        public static bool DD__do_OpMenu_Open(string indent, MyBase topMostBase, MyPage page,
                                            MyEqRow eqRow, MyEqRowCmt eqRowCmt, MyEqRowDrw eqRowDrw, MyPoint rel_pt_out, bool debug_this)
        {
            bool retVal = false;

            #region get the copy
            bool haveSelections;
            if (DD__OpMenu_getCopy(indent, topMostBase, page, rel_pt_out, out haveSelections, debug_this))
            {
                #region Open and gather info on OpMenu
                if (DD__OpMenu_Open(indent, MyBase.getNonNull(eqRow, eqRowCmt, eqRowDrw)))
                {
                    retVal = true;
                    DD__setState(indent, APP.eDD__State.NeedTarget);
                    DD__setStateDraggable(indent, APP.eDD__StateDraggable.op_menu);

                    // With no selection the copy came from a row, so the menu's current row stack
                    // is switched to the equation-row stack when one exists.
                    if (haveSelections == false)
                    {
                        MyRowStk rowStk_eq = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Equation_row);

                        if (rowStk_eq != null)
                        {
                            DD__TT_OpMenu.setCurrentRS_eq_or_row(indent, rowStk_eq);
                        }
                    }
                }
                #endregion Open and gather info on OpMenu
                else
                {
                    MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}DD__OpMenu_Open failed:     Could not modify copy to paste:  {1}",
                              indent,
                              ActiveNode?.namedPtr));
                }

                // The dialog may be null, hence the conditional call; the refresh request is still
                // queued.
                DD__OpMenu_Diag?.CalcSizeLayout(indent);
                addMyToDo(indent, eToDo.eRefreshMB, DD__OpMenu_Diag);
            }
            #endregion get the copy
            return retVal;
        }

        public static void DD__haveTargetDoPaste(string indent,
                                                 MyBase row, MyBase cell_cmt,
                                                 bool fromPasteMenu, bool deleteSource, bool redlineSource,
                                                 bool shifted, bool ctrlDown)
        {
            // Convenience overload that discards whether a text box was pasted.
            DD__haveTargetDoPaste(indent, row, cell_cmt, fromPasteMenu, deleteSource, redlineSource, out _, shifted, ctrlDown);
        }


        /// <summary>
        /// Selects the target row and cell so the paste has a destination, then runs DD__DoPaste.
        /// pasted_textBox is false on every path unless DD__DoPaste sets it.
        /// </summary>
        public static void DD__haveTargetDoPaste(string indent,
                                                 MyBase row, MyBase cell_cmt,
                                                 bool fromPasteMenu, bool deleteSource, bool redLineSource,
                                                 out bool pasted_textBox,
                                                 bool shifted, bool ctrlDown)
        {
            pasted_textBox = false;
            eDD__Target_Type target_type = DD__Target_Type;
            // The indent prefix only labels debug output. When both flags are set, deleteSource's
            // label wins, but both flags still reach DD__DoPaste unchanged.
            if (deleteSource)
            {
                indent += "Replace: ";
            }
            else if (redLineSource)
            {
                indent += "Replace_w_RL: ";
            }

            if (DD__Debug)
            {
                MyDebug.DPrint(Global.sprintf("{0} Have Target to paste:  '{1}' ",
                          indent, target_type));
            }

            // Without a target row nothing is selected and no paste runs.
            if (row == null)
            {
                if (DD__Debug)
                {

                    MyDebug.DPrint_eyeCatcher(Global.sprintf("{0} row is null:  '{1}' ",
                                      indent, target_type));
                }
                return;
            }

            MyPage pg = row.Get_myPage(false);
            // Called on the row's page before the selection changes and the paste, so anything it
            // records reflects the page as it was before pasting.
            pg?.Page_UndoXmlList_Append(indent);

            // Exactly one row selection setter runs, chosen by row type; a drawn shape selects its
            // owning drawing row. The empty indent only affects debug output.
            if (row is MyEqRow)
            {
                setSelected_EqRow("", row as MyEqRow, kNotShifted);
            }
            else if (row is MyEqRowCmt)
            {
                setSelected_EqRowCmt("", row as MyEqRowCmt, kNotShifted);
            }
            else if (row is MyEqRowDrw)
            {
                setSelected_EqRowDrw("", row as MyEqRowDrw, kNotShifted);
            }
            else if (row is MyDrawnShape)
            {
                setSelected_EqRowDrw("", (row as MyDrawnShape).Get_myEqRowDrw(false), kNotShifted);
            }



            // The cell-or-comment argument is mapped the same way: a cell, a drawing or a comment;
            // any other type selects nothing.
            if (cell_cmt is MyCell)
            {
                setSelected_Cell(indent, cell_cmt as MyCell);
            }
            else if (cell_cmt is MyDrawing)
            {
                setSelected_Drawing(indent, cell_cmt as MyDrawing);
            }
            else if (cell_cmt is MyComment)
            {
                setSelected_MyComment(indent, cell_cmt as MyComment, kNotShifted);
            }

            // Runs only after the target row and cell selections above are set.
            DD__DoPaste(indent,
                        fromPasteMenu, deleteSource, redLineSource, out pasted_textBox,
                        shifted, ctrlDown);
        }
        #endregion DD__ setState/SetStateDraggable

        #region DD__
        // DD__ methods


        public static void DD__clrTarget(string indent, bool skipClearTarget = false)
        {
            // Clears the drop target. Highlights are removed first, while the cells and last nodes
            // are still reachable through the fields, and only then are those fields nulled.
            // skipClearTarget keeps DD__Target_Info but still resets everything else.
            CurrentKeyHighlighted = null;
            CurrentKeyHighlighted_1 = null;

            DD__Target_EqRow?.LeftCell?.clrHighlightScale();
            DD__Target_EqRow?.RightCell?.clrHighlightScale();
            DD__Row_Left_lastNode?.clrHighlightScale();
            DD__Row_Right_lastNode?.clrHighlightScale();
            DD__LastHightlight = null;
            DD__Row_Left_lastNode = null;
            DD__Row_Right_lastNode = null;
            if (skipClearTarget == false)
            {
                DD__Target_Info.setAll(indent);
            }

            DD__setTarget_MB(indent, null);
            DD__setTarget_EqRow(indent, null);
            DD__setTarget_EqRowCmt(indent, null);
            DD__setTarget_EqRowDrw(indent, null);
            DD__setTarget_DrwTextBox(indent, null);
            DD__setTarget_GraphGrid(indent, null);
            DD__Row_ActiveHighlight = false;

            // Also resets the selection-rectangle corners that doSelectRect records.
            MyView_Stk.setSelRect_Pt_topLeft(indent, null);
            MyView_Stk.setSelRect_Pt_botRight(indent, null);
        }


        /// <summary>
        /// Full reset of the drag-and-drop state. Nearly all of it runs only while OpMenu_List
        /// exists; when it is null, only the state reset at the end can run. debug_this is fixed
        /// false, so the trace prints stay off.
        /// </summary>
        public static void DD__Clear(string indent)
        {
            bool debug_this = false;
            if (OpMenu_List != null)
            {
                if (debug_this)
                {
                    MyDebug.DPrint_whereFrom(Global.sprintf("{0} clear the DD__ stuff  current state: {1}",
                              indent, DD__getStateStr),
                              MyDebug.kDeepStack);
                }

                // The list is emptied and the field set to null; it is nulled again further down.
                OpMenu_List.Clear();
                DD__setOpMenu_List(indent, null);

                if (debug_this)
                {
                    MyDebug.DPrint(Global.sprintf("{0} Here B.1",
                              indent));
                }
                // The dialog is cleared and switched off before its field is nulled, so a live
                // dialog is not left on screen unreferenced.
                if (DD__OpMenu_Diag != null)
                {
                    DD__OpMenu_Diag.Clear(indent);
                    Dialog_Off("Drag_Clear", DD__OpMenu_Diag);
                }

                // The source page is read here, before DD__Source.setAll below resets the source,
                // so its selected flags can still be cleared.
                DD__Source.Page?.ForceClrIsSelected_recur(indent);

                if (debug_this)
                {
                    MyDebug.DPrint(Global.sprintf("{0} Here B.2",
                              indent));
                }

                // Every clipboard and XML copy taken for the op menu is dropped, so the next
                // op-menu open must build a fresh copy.
                Clr_RowClipBoards_xml(indent);
                DD__OpMenu_Diag = null;
                DD__setSelXml(indent, null);
                DD__setPrevSelXml(indent, null);

                DD__setRowXml(indent, null);
                if (debug_this)
                {
                    MyDebug.DPrint(Global.sprintf("{0} Here B.3",
                              indent));
                }

                DD__setRowCalcXml(indent, null);
                DD__setRow(indent, null);

                DD__setCmtXml(indent, null);

                DD__setCellXml_lt(indent, null);
                DD__setCellXml_rt(indent, null);

                DD__setCell_lt(indent, null);
                DD__setCell_rt(indent, null);
                if (debug_this)
                {
                    MyDebug.DPrint(Global.sprintf("{0} Here B.4",
                              indent));
                }

                // Resetting the reason to none matters because getRowAndCells only sets a reason
                // while it is still none.
                MyOp.DD__setOpMenuReason(indent, MyOp.eOMReason.none);

                DD__Source.setAll(indent);
                DD__Target_Info.setAll(indent);

                DD__Row_Add = false;

                MyOp.setlastCursor(indent, null);

                if (debug_this)
                {
                    MyDebug.DPrint(Global.sprintf("{0} Here B.5",
                              indent));
                }

                // The static row and column counters on MyOp are zeroed along with the rest of the
                // drag state.
                MyOp.__myRow = 0;
                MyOp.__myCol = 0;

                DD__DownOnThisMB = null;
                DD__DownOnThisNode = null;
                DD__setOpMenu_List(indent, null);
                if (debug_this)
                {
                    MyDebug.DPrint(Global.sprintf("{0} Here B.6",
                              indent));
                }

                // DD__clrTarget resets DD__Target_Info a second time, then clears highlights and
                // target references.
                DD__clrTarget(indent);

                setBlinkCursor_On(indent, false);

                if (debug_this)
                {
                    MyDebug.DPrint(Global.sprintf("{0} Here B.7",
                              indent));
                }

            }
            // An active freeDraw or freeDraw_erase drag keeps its state. Otherwise the state
            // always returns to Idle.
            if (!(  DD__isState(APP.eDD__State.Dragging)
                 && (DD__isStateDraggable(APP.eDD__StateDraggable.freeDraw)
                 || DD__isStateDraggable(APP.eDD__StateDraggable.freeDraw_erase))))
            {
                DD__setState(indent, APP.eDD__State.Idle);
                DD__setStateDraggable(indent, APP.eDD__StateDraggable.Idle);
            }
            if (debug_this)
            {
                MyDebug.DPrint(Global.sprintf("{0} Here B.8",
                          indent));
            }

        } // DD__Clear


        /// <summary>
        /// True only while an op menu list exists and either row XML or comment XML is valid.
        /// </summary>
        public static bool DD__isRow()
        {
            return OpMenu_List != null && (isValid(DD__RowXml) || isValid(DD__CmtXml));
        }


        // given existing OpMenu_List, create new one with this *Copy
        public static bool DD__OpMenu_getCopy(string indent, MyBase topMostBase, MyPage page, MyPoint rel_pt,
                                              out bool haveSelections, bool debug_this = false)
        {
            // Fills the op-menu source either from the current selection or from the row under the
            // pointer; DD__OpMenu_setReason decides success in both cases. haveSelections is true
            // only when the selection path succeeds. A selection touching a row note, comment or
            // drawing is cleared, the user is told to use copy and paste, and false is returned.
            MyDebug.DPrint_whereFrom(Global.sprintf("{0} Here:  ", indent));

            haveSelections = false;
            bool retVal = false;

            #region see if there are Selections -- if yes, the submit method is different
            bool called_ClearSelections__Shouldnt_be = false;
            MyLinkedList<MyLinkedList<MyBase>> selected;
            if (DD__haveSelections(indent,
                              out selected, page,
                              ref called_ClearSelections__Shouldnt_be))
            {
                if (DD__isSelectionInValidCell(indent, selected) == false)
                {
                    ClearSelections(indent);
                    SendMsgBox_OK(indent, "Selection Context Menu is only valid in Equations.",
                                  Global.sprintf("Use {0}-C / {0}-V to copy and paste text.", kCtrl));
                    return false;
                }

                if (DD__OpMenu_setReason(indent, topMostBase, page, rel_pt))
                {
                    if (debug_this)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}haveCopy from selection", indent));
                    }
                    retVal = true;
                    haveSelections = true;
                    // Returns early, so the failure trace below is reached only from the
                    // no-selection path.
                    return retVal;
                }
                else
                {
                    if (debug_this)
                    {
                        MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}APP.DD__OpMenu_setReason returned FALSE", indent));
                    }
                    return retVal;
                }
            }
            #endregion

            #region no selections - try to get copy from row
            else if (DD__OpMenu_setReason(indent, topMostBase, page, rel_pt))
            {
                if (debug_this)
                {
                    MyDebug.DPrint(Global.sprintf("{0}haveCopy from row", indent));
                }
                retVal = true;
            }

            #endregion

            if (retVal == false)
            {
                MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}Could not get copy:  {1}",
                          indent,
                          ActiveNode?.namedPtr));
            }

            return retVal;
        }


        /// <summary>
        /// Copies the left cell, the right cell and the whole row into the DD__ source XML and cell
        /// fields. xml_str is overwritten three times and ends holding the stripped row XML. A
        /// reason is set only while it is still none, checked left cell, then right cell, then row.
        /// Example: with isLeftCell and isRightCell both true and no prior reason, the reason
        /// becomes cell_lt.
        /// </summary>
        public static void getRowAndCells(string indent, MyEqRow row, ref string xml_str,
            bool isLeftCell, bool isRightCell, bool isBalance, bool isLabel)
        {
            if (row == null)
            {
                return;
            }


            if (DD__Debug)
            {
                MyDebug.DPrint(Global.sprintf("{0}Set source for OpMenu from cell: {1}",
                          indent, row.LeftCell.namedPtr));
            }

            // Colors are kept in the cell XML, and the row-note element is removed before the
            // validity check.
            xml_str = ML.getXml_InnerXml_w_colors(indent, row.LeftCell);
            xml_str = ML.RemoveElement(indent, xml_str, "my_row_note");

            if (isValid(xml_str))
            {
                DD__setCellXml_lt(indent, xml_str);
                DD__setCell_lt(indent, row.LeftCell);

                // The replace list is one list holding the left cell's children; unlike the right
                // side, no child is filtered out.
                MyLinkedList<MyLinkedList<MyBase>> cells = new MyLinkedList<MyLinkedList<MyBase>>("");
                MyLinkedList<MyBase> cell = new MyLinkedList<MyBase>("");
                cells.Add(cell);
                foreach (var item in row.LeftCell.ChildListToArray())
                {
                    cell.Add(item);
                }
                DD__setSource_ReplaceList_lt(indent, cells);

                if (MyOp.DD__OpMenuReason == MyOp.eOMReason.none)
                {
                    if (isLeftCell)
                    {
                        MyOp.DD__setOpMenuReason(indent, MyOp.eOMReason.cell_lt, row.LeftCell);
                    }
                }

                // The source is set to the left cell, and the selected cell is cleared; the
                // right-cell and row steps below set the source again.
                DD__Source.setAll(indent, row.LeftCell);
                setSelected_Cell(indent, null);

            }
            else
            {
                // An empty cell leaves its XML and cell fields null, so a stale copy from an
                // earlier drag cannot remain.
                DD__setCellXml_lt(indent, null);
                DD__setCell_lt(indent, null);
            }



            xml_str = ML.getXml_InnerXml_w_colors(indent, row.RightCell);
            xml_str = ML.RemoveElement(indent, xml_str, "my_row_note");
            if (isValid(xml_str))
            {
                DD__setCellXml_rt(indent, xml_str);
                DD__setCell_rt(indent, row.RightCell);

                MyLinkedList<MyLinkedList<MyBase>> cells = new MyLinkedList<MyLinkedList<MyBase>>("");
                MyLinkedList<MyBase> cell = new MyLinkedList<MyBase>("");
                cells.Add(cell);
                // Row-note children are kept out of the right replace list, matching the removal
                // of the row-note element from the XML above.
                foreach (var item in row.RightCell.ChildListToArray())
                {
                    if ((item is MyRowNote) == false)
                    {
                        cell.Add(item);
                    }
                }

                DD__setSource_ReplaceList_rt(indent, cells);


                if (MyOp.DD__OpMenuReason == MyOp.eOMReason.none)
                {
                    if (isRightCell)
                    {
                        MyOp.DD__setOpMenuReason(indent, MyOp.eOMReason.cell_rt, row.RightCell);
                    }
                }

                DD__Source.setAll(indent, row.RightCell);
                setSelected_Cell(indent, null);
            }
            else
            {
                DD__setCellXml_rt(indent, null);
                DD__setCell_rt(indent, null);
            }


            if (DD__Debug)
            {
                MyDebug.DPrint(Global.sprintf("{0}Set source for OpMenu from row: {1}",
                          indent,
                          row.namedPtr
                          ));
            }

            // The row XML passes through stripColors after being read raw, then has its row-note
            // element removed before being stored.
            string xml_raw = ML.getXml_InnerXml(indent, row, true);

            // don't escape unless you strip colors.
            // and strip colors does an unescape.
            xml_str = MyAttrs.stripColors(xml_raw, true);

            xml_str = ML.RemoveElement(indent, xml_str, "my_row_note");

            DD__setRowXml(indent, xml_str);
            DD__setRow(indent, row);

            if (MyOp.DD__OpMenuReason == MyOp.eOMReason.none)
            {
                // The row reason is used only for a balance or label hit, and only if neither cell
                // has already claimed a reason.
                if (isBalance || isLabel)
                {
                    MyOp.DD__setOpMenuReason(indent, MyOp.eOMReason.row, row);
                }
            }
            
            // The source is pointed at the row unless it already is.
            if (DD__Source.EqRow != row)
            {
                DD__Source.setAll(indent, row);
            }

        } // getRowAndCells

        /// <summary>
        /// Returns false as soon as any selected node lies inside a row note, a comment or a
        /// drawing. An empty or invalid list counts as valid and returns true. Each inner list is
        /// walked with MyForEach until inRange fails.
        /// </summary>
        public static bool DD__isSelectionInValidCell(string indent, MyLinkedList<MyLinkedList<MyBase>> lists)
        {
            bool retVal = true;

            if (isValid(lists))
            {
                foreach (var highlights2 in lists.ToArray_Idx())
                {
                    indent += "[" + highlights2.idx.ToString() + "]: ";

                    MyForEach<MyBase> bases_node = new MyForEach<MyBase>(highlights2.value.ToArray(), false);
                    while (bases_node.inRange)
                    {
                        MyBase this_node = bases_node.current;
                        if (this_node.Get_myRowNote(false) != null)
                        {
                            return false;                     
                        }
                        else if (this_node.Get_myComment(false) != null)
                        {
                            return false;                 }
                        else if (this_node.Get_myDrawing(false) != null)
                        {
                            return false;                          }

                        bases_node.next();
                    }
                }
            }

            return retVal;
        }
        #endregion DD__
    }
}
