
/*
 * Static click handlers for the editor form's toolbar buttons and panels, plus the button actions
 * they delegate to. Most handlers follow one order: reject the click with a message box if
 * checkButtonDisabled reports the button disabled, then check the page and permission, then either
 * flip a shared static mode flag and refresh, or queue the real work with addMyToDo. Edits that
 * change the document take an undo snapshot of the page first and call DoAutoSave_Local
 * afterwards. State is shared through static fields such as doShift, doSelectShape, doHideShapes,
 * doForcedScrolling and the Selected_* selection fields.
 */
using DebugStuff;
using static EqE_App.APP;
using static DebugStuff.MyDebug;


using static EqE_App.MyForms.Form_Editor;


namespace EqE_App
{

    public partial class MyForms
    {
        public partial class Form_Editor : MyFormType
        {
            /// <summary>
            /// Moves the keyboard cursor up via MyKey when pageCk passes. Like every bool handler
            /// in this file, it returns false on every path.
            /// </summary>
            public static bool BT_Clk__arrowUpBut(string indent)
            {
                if (!pageCk(indent))
                    return false;
                MyKey.My_KeyUp(indent);
                return false;
            }

            public static bool BT_Clk__arrowDownBut(string indent)
            {
                if (!pageCk(indent))
                    return false;
                MyKey.My_KeyDown(indent);
                return false;
            }

            /// <summary>
            /// Toggles shift-lock. While it is on, the shift button stays shown as held; turning it
            /// off also clears both highlighted-key fields.
            /// </summary>
            public static bool BT_Clk__shiftBut(string indent)
            {
                if (!pageCk(indent))
                    return false;
                // The annotation is built before the toggle, so it names the new state: with
                // doShift true the text reads "Shift-Lock Off".
                touchAnnotate_Add(indent, "Shift-Lock " + (doShift ? "Off" : "On"));
                doShift = !doShift;
                if (doShift)
                    Selected_ButtonHold = _myShiftBut.myVS;
                else
                {
                    Selected_ButtonHold = null;
                    CurrentKeyHighlighted = null;
                    CurrentKeyHighlighted_1 = null;
                }

                // Refreshes the form, then its header, then the current keyboard, so the held
                // button and key highlights are redrawn.
                _this_.refreshMe(indent);
                _this_.refreshHeader(indent);
                RefreshMe(indent, CurrentKeyboard);
                return false;
            }

            /// <summary>
            /// Toggles shape-selection mode, which also turns hide-shapes mode off and releases its
            /// held button.
            /// </summary>
            public static bool BT_Clk__selectShapeBut(string indent)
            {
                if (checkButtonDisabled(indent, _mySelectShapeBut))
                {
                    SendMsgBox_OK(indent, "File modification disabled.", "Do not have edit access");
                    return false;
                }

                ___doHideShapes = false;
                Selected_ButtonHold_2 = null;
                // The page and permission check runs only when the mode is being turned on, so
                // turning it off always succeeds. The handler stops only when pageCk fails and
                // CheckHavePermission(indent, false) returns true.
                if (!doSelectShape)
                    if (!pageCk(indent))
                        if (CheckHavePermission(indent, false))
                            return false;

                doSelectShape = !doSelectShape;
                _this_.refreshMe(indent);
                _this_.refreshHeader(indent);
                return false;
            }

            /// <summary>
            /// Toggles hide-shapes mode, which also turns shape selection off. No disabled or
            /// permission check is made.
            /// </summary>
            public static bool BT_Clk__hideShapesBut(string indent)
            {

                ___doSelectShape = false;
                Selected_ButtonHold_2 = null;

                doHideShapes = !doHideShapes;
                if (doHideShapes)
                    Selected_ButtonHold_2 = _myHideShapesBut?.myVS;
                else
                    Selected_ButtonHold_2 = null;


                _this_.refreshMe(indent);
                _this_.refreshHeader(indent);
                return false;
            }

            public static bool BT_Clk__doNothing(string indent)
            {
                return false;
            }


            /// <summary>
            /// Copies the selection, cell or comment through CopySelOrCellOrCmt with the flag set
            /// to true, then refreshes the form and header.
            /// </summary>
            public static bool BT_Clk__copy(string indent)
            {
                if (checkButtonDisabled(indent, _myCopyBut))
                {
                    SendMsgBox_OK(indent, "File modification disabled.", "Must be logged in and in ", "an editable folder.");
                    return false;
                }

                touchAnnotate_Add(indent, kCtrl + "-C  (copy)");
                CopySelOrCellOrCmt(indent, true);
                _this_.refreshMe(indent);
                _this_.refreshHeader(indent);
                return false;
            }

            /// <summary>
            /// Pastes at the cursor, but only if the user has permission on the topmost page. A
            /// read-only page only logs a debug line and changes nothing.
            /// </summary>
            public static bool BT_Clk__paste(string indent)
            {
                if (checkButtonDisabled(indent, _myPasteBut))
                {
                    SendMsgBox_OK(indent, "File modification disabled.", "Must be logged in and in ", "an editable folder.");
                    return false;
                }

                touchAnnotate_Add(indent, kCtrl + "-V  (paste)");

                // No target point is given, so PasteAtCursor receives null and refresh is
                // requested.
                MyPoint vs_to_paste_in = null;

                bool doRefresh = true;

                var myPageTopmost = getTopmostMyPage();
                if (!CheckHavePermission(indent, myPageTopmost, false))
                {
                    MyDebug.DPrint(DebugStuff.Global.sprintf("{0} read only file, do nothing", indent));
                }
                else
                    PasteAtCursor(indent, null, vs_to_paste_in, doRefresh, false);
                return false;
            }

            /// <summary>
            /// Clears colors and then autosaves. Its enabled state is taken from the row-colors
            /// button, not from a button of its own.
            /// </summary>
            public static bool BT_Clk__clearColorsBut(string indent)
            {
                if (checkButtonDisabled(indent, _myRowColorsBut))
                {
                    SendMsgBox_OK(indent, "File modification disabled.", "Do not have edit access");
                    return false;
                }

                // The handler stops here only when pageCk fails and CheckHavePermission returns
                // true, the same gating used by undo, redo and the other edit actions.
                if (!pageCk(indent))
                    if (CheckHavePermission(indent, false))
                        return false;

                do_ColorClear(null, null, true);
                DoAutoSave_Local(indent);
                return false;
            }




            public static void BT_Clk__escapeBut(string indent)
            {
                Button_Escape(indent);
            }

            public static void BT_Clk__degBut(string indent)
            {
                Button_Degree(indent);
            }

            /// <summary>
            /// Delete is refused with a message when the delete button is disabled. Otherwise
            /// Button_Del picks the key to queue.
            /// </summary>
            public static void BT_Clk__delBut(string indent)
            {
                if (checkButtonDisabled(indent, _myDelBut))
                {
                    SendMsgBox_OK(indent, "File modification disabled.", "Do not have edit access");
                    return;
                }

                Button_Del(indent);
            }

            /// <summary>
            /// Hides the on-screen keyboard (SetKeyboard with false) before queueing the move to
            /// the home page.
            /// </summary>
            public static void BT_Clk__homeBut(string indent)
            {
                _this_.SetKeyboard(indent, false);
                NavButton_Home(indent);
            }


            public static void BT_Clk__saveBut(string indent)
            {
                Button_Save(indent);
            }

            public static void BT_Clk__undoBut(string indent)
            {
                if (checkButtonDisabled(indent, _myUndoBut))
                {
                    SendMsgBox_OK(indent, "File modification disabled.", "Do not have edit access");
                    return;
                }

                // The undo snapshot is applied only after the disabled check and the page and
                // permission gate pass.
                if (!pageCk(indent))
                    if (CheckHavePermission(indent, false))
                        return;
                touchAnnotate_Add(indent, "Undo last edit");
                Button_Undo(indent);
            }

            public static void BT_Clk__redoBut(string indent)
            {
                if (checkButtonDisabled(indent, _myRedoBut))
                {
                    SendMsgBox_OK(indent, "File modification disabled.", "Do not have edit access");
                    return;
                }

                if (!pageCk(indent))
                    if (CheckHavePermission(indent, false))
                        return;
                touchAnnotate_Add(indent, "Redo previous edit");
                Button_Redo(indent);
            }

            /// <summary>
            /// Toggles forced vertical dragging. Any open VM dialog is closed first, whatever the
            /// page state.
            /// </summary>
            public static void BT_Clk__scrollVertBut(string indent)
            {
                touchAnnotate_Add(indent, "Vertical drag On/Off");
                TurnCurrentCursorOff(indent);

                // Closing the dialog clears its reference and releases Selected_ButtonHold_1, then
                // redraws the user space so the dialog disappears.
                if (DD__VM_Diag != null)
                {
                    Dialog_Off(indent, DD__VM_Diag);
                    DD__setVM_Diag(indent, null);
                    Selected_ButtonHold_1 = null;
                    RefreshMe(indent, UserSpace_VS);
                }

                // Only turning the mode on needs pageCk to pass, so the user can always switch
                // dragging off.
                if (!doForcedScrolling)
                    if (!pageCk(indent))
                        return;

                doForcedScrolling = !doForcedScrolling;
                // When dragging is switched off, both drag state machines return to Idle, so no
                // drag left in progress keeps running.
                if (!doForcedScrolling)
                {
                    DD__setState(indent, eDD__State.Idle);
                    DD__setStateDraggable(indent, eDD__StateDraggable.Idle);
                }
            }
            /// <summary>
            /// Horizontal counterpart of the vertical drag toggle. It has no dialog to close but
            /// uses the same on-only pageCk gate and the same reset to Idle.
            /// </summary>
            public static void BT_Clk__scrollHorzBut(string indent)
            {
                touchAnnotate_Add(indent, "Horizontal drag On/Off");
                TurnCurrentCursorOff(indent);

                if (!doForcedScrollHorz)
                    if (!pageCk(indent))
                        return;

                doForcedScrollHorz = !doForcedScrollHorz;
                if (!doForcedScrollHorz)
                {
                    DD__setState(indent, eDD__State.Idle);
                    DD__setStateDraggable(indent, eDD__StateDraggable.Idle);
                }
            }


            /// <summary>
            /// The zoom handlers act only when pageCk passes, and pass null to the zoom routine.
            /// </summary>
            public static void BT_Clk__zoomInBut(string indent)
            {
                if (!pageCk(indent))
                    return;

                m_ZoomIn(null);
            }
            public static void BT_Clk__zoomOutBut(string indent)
            {
                if (!pageCk(indent))
                    return;

                m_ZoomOut(null);
            }
            public static void BT_Clk__zoomResetBut(string indent)
            {
                if (!pageCk(indent))
                    return;
                m_ZoomReset(null);
            }

            /// <summary>
            /// Moves the selected row down by one, revealing one more row in a compressed section
            /// when needed, and moves to the next section's first row after the last row. Example:
            /// in a compressed section with totalRowCount 10 and showRowCnt 3, row 0 just moves to
            /// row 1. Row 2 raises showRowCnt to 4 and selects row 3.
            /// </summary>
            public static void BT_Clk__secRowIncBut(string indent)
            {
                bool didMsg = true;
                var vs = getSelected_Row_Cmt_Or_Drawing();
                if (vs != null)
                {
                    var section = vs.Get_mySection();
                    if (section != null)
                    {
                        // True for every row except the last, counted against totalRowCount rather
                        // than the number of visible rows.
                        if (vs.myIndex < section.totalRowCount - 1)
                        {
                            // The else below belongs to the inner if. Growth happens only when the
                            // selection is on the last shown row and the section still has hidden
                            // rows.
                            if (section.isCompressed && (section.showRowCnt + 1 < section.totalRowCount))
                                if (vs.myIndex < section.showRowCnt - 1)
                                {
                                    setSelected_row_cmt_drw(indent, section.ChildAt(vs.myIndex + 1));
                                    RefreshMe(indent, section);
                                    return;
                                }
                                else
                                {
                                    // Shows one more row; SectionLabelTouch with doRefresh true
                                    // updates the section label for the new count.
                                    section.showRowCnt = section.showRowCnt + 1;
                                    bool doRefresh = true;
                                    section.SectionLabelTouch(indent, doRefresh);
                                }

                            setSelected_row_cmt_drw(indent, section.ChildAt(vs.myIndex + 1));
                            RefreshMe(indent, section);
                        }
                        else
                        {
                            // On the section's last row, selection jumps to the first row of the
                            // following section on the page. On the page's last section nothing
                            // moves, and no message is shown.
                            var page = (MyPage)section._myParent;
                            if (section.myIndex + 1 < page.Count)
                            {
                                section = (MySection)page.ChildAt(section.myIndex + 1);
                                setSelected_row_cmt_drw(indent, section.ChildFirst());
                                RefreshMe(indent, section);
                            }
                        }
                        // Any selection that has a section counts as handled, even if nothing
                        // moved. The message appears only when no row is selected or it has no
                        // section.
                        didMsg = false;
                    }
                }
                if (didMsg)
                    SendMsgBox_OK(indent, "Please select a row in ", "the section to be expanded.");
            }

            /// <summary>
            /// Shrinks the shown rows of the selected row's section by one and selects the row at
            /// the new showRowCnt. On the first row it moves instead to the previous section.
            /// </summary>
            public static void BT_Clk__secRowDecBut(string indent)
            {
                bool didMsg = true;
                var vs = getSelected_Row_Cmt_Or_Drawing();
                if (vs != null)
                {
                    var section = vs.Get_mySection();
                    if (section != null)
                    {
                        // Only reached for row 0. The handler then returns, whether or not a
                        // previous section exists, without changing any count.
                        if (vs.myIndex <= section.Count - 1 && vs.myIndex == 0)
                        {
                            if (section.myIndex > 0)
                            {
                                var page = (MyPage)section._myParent;
                                section = (MySection)page.ChildAt(section.myIndex - 1);
                                // A section with showRowCnt 0 that is not compressed shows all
                                // rows, so its last child is selected. Otherwise the child at
                                // index showRowCnt is selected.
                                if ((section.showRowCnt == 0 && !section.isCompressed))
                                    setSelected_row_cmt_drw(indent, section.ChildLast());
                                else
                                    setSelected_row_cmt_drw(indent, section.ChildAt(section.showRowCnt));
                                RefreshMe(indent, section);
                            }
                            return;
                        }

                        // A fully shown section of Count 5 becomes showRowCnt 3: first Count - 1,
                        // then one less. A compressed one loses one row.
                        if (section.Count > 1)
                        {
                            bool doRefresh = true;
                            if ((section.showRowCnt == 0 && !section.isCompressed))
                            {
                                section.showRowCnt = section.Count - 1;
                                section.showRowCnt = section.showRowCnt - 1;
                            }
                            else
                                section.showRowCnt = section.showRowCnt - 1;

                            section.SectionLabelTouch(indent, doRefresh);
                            setSelected_row_cmt_drw(indent, section.ChildAt(section.showRowCnt));
                        }
                        didMsg = false;
                    }
                }
                if (didMsg)
                    SendMsgBox_OK(indent, "Please select a row in ", "the section to be expanded.");
            }

            public static void BT_Clk__helpBut(string indent)
            {
                doHelpButton(indent, _this_.theType);
            }

            /// <summary>
            /// Toggles drawing of lines for the whole editor and swaps the button icon. HideLines
            /// is shown while lines are drawn, HideLines_off while they are skipped.
            /// </summary>
            public static void BT_Clk__hideLinesBut(string indent)
            {
                clrSelRect_TopBottom(indent);
                if (SkipDrawLines)
                {
                    SkipDrawLines = false;
                    setButton_icon(indent, _myHideLinesBut, Entity.HideLines);
                }
                else
                {
                    SkipDrawLines = true;
                    setButton_icon(indent, _myHideLinesBut, Entity.HideLines_off);
                }

                var topmostMyPage = getTopmostMyPage();
                if (topmostMyPage != null)
                {
                    // Row labels, layout and the bitmap cache are rebuilt in that order, so the
                    // page is redrawn with the new line setting rather than taken from cached
                    // bitmaps.
                    topmostMyPage.DoRowLabels(indent);
                    topmostMyPage.CalcSizeLayout(indent, eDebug.Turn_Off);
                    topmostMyPage.clearBitmapCache(indent);
                    RefreshMe(indent, topmostMyPage);
                }
            }

            /// <summary>
            /// Opens the operation menu with default arguments after the usual page and permission
            /// gate, clearing the selection rectangle first.
            /// </summary>
            public static void BT_Clk__opMenuBut(string indent)
            {
                if (!pageCk(indent))
                    if (CheckHavePermission(indent, false))
                        return;
                clrSelRect_TopBottom(indent);
                Button_OpMenu(indent);
            }

            /// <summary>
            /// Toggles the on-screen keyboard and restarts cursor blinking. On iOS it also queues a
            /// refresh of the keyboard picture box's visual.
            /// </summary>
            public static void BT_Clk__keyboardBut(string indent)
            {
                MyKeyboard.ToggleKeyboard(indent, true);
                setPauseCursorBlink(indent, false);
                if (isIOS)
                    addMyToDo(
                            indent,
                            eToDo.eRefreshMB,
                            MyForms.getTopInstance(indent)._myKeyboardPB.getMyVS());

            }

            /// <summary>
            /// The panel click handlers do nothing.
            /// </summary>
            public static void PN_Clk__contentPnl(string indent)
            {
            }

            public static void PN_Clk__headerPnl(string indent)
            {
                return;
            }

            public static void PN_Clk__iconPanel(string indent)
            {
                return;
            }

            public static void PN_Clk__keyboardPnl(string indent)
            {
                return;
            }



            /// <summary>
            /// Deselects everything on all forms, then queues opening the home page, passing the
            /// editor as the form it comes from.
            /// </summary>
            public static void NavButton_Home(string indent)
            {
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0} clicked", indent));
                UnSelectForm_All(indent);

                addMyToDo(
                            indent,
                            eToDo.eOpenHomePage,
                            eForms.eForm_Editor);

            }


            /// <summary>
            /// Queues duplication of the selected row, comment or drawing after the disabled check
            /// and the page gate.
            /// </summary>
            public static void Button_DupLine(string indent)
            {
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ", indent));

                if (checkButtonDisabled(indent, _myDuplicateBut))
                {
                    SendMsgBox_OK(indent, "File modification disabled.", "Do not have edit access");
                    return;
                }

                if (!pageCk(indent))
                    if (CheckHavePermission(indent, false))
                        return;

                var vs = getSelected_Row_Cmt_Or_Drawing();
                if (vs != null)
                {
                    // The undo snapshot is appended before any change, so the duplication can be
                    // undone.
                    vs?.Get_myPage()?.Page_UndoXmlList_Append(indent);
                    var mySection = vs.Get_mySection();
                    // The handler stops when checkCompressed returns false. The undo snapshot
                    // taken above stays in the list.
                    if (mySection != null && !mySection.checkCompressed(indent))
                        return;
                    clrSelRect_TopBottom(indent);
                    // The selection is read again when queueing, so eDupRow receives whatever is
                    // selected at this point.
                    addMyToDo(indent, eToDo.eDupRow, getSelected_Row_Cmt_Or_Drawing());

                    DoAutoSave_Local(indent);
                }
                else
                {
                    OpenMsgBox_OKBut(indent, "No Cell or Row selected");
                }
            }  // Button_DupLine

            /// <summary>
            /// Same flow as Button_DupLine: snapshot, clear the selection rectangle, queue
            /// eReplRedLine, autosave. There is no compressed-section check.
            /// </summary>
            public static void Button_ReplRedLine(string indent)
            {
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ", indent));

                if (checkButtonDisabled(indent, _myReplRedLineBut))
                {
                    SendMsgBox_OK(indent, "File modification disabled.", "Do not have edit access");
                    return;
                }

                if (!pageCk(indent))
                    if (CheckHavePermission(indent, false))
                        return;

                var vs = getSelected_Row_Cmt_Or_Drawing();
                if (vs != null)
                {
                    vs?.Get_myPage()?.Page_UndoXmlList_Append(indent);
                    clrSelRect_TopBottom(indent);
                    addMyToDo(indent, eToDo.eReplRedLine, getSelected_Row_Cmt_Or_Drawing());
                    DoAutoSave_Local(indent);
                }
                else
                {
                    OpenMsgBox_OKBut(indent, "No Cell or Row selected");
                }
            }  // Button_ReplRedLine

            /// <summary>
            /// Queues grouping into a section. It accepts a single selected row or a valid
            /// Selected_Row_List.
            /// </summary>
            public static void Button_Group(string indent)
            {
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ", indent));
                if (checkButtonDisabled(indent, _myGroupBut))
                {
                    SendMsgBox_OK(indent, "File modification disabled.", "Do not have edit access");
                    return;
                }

                if (!pageCk(indent))
                    if (CheckHavePermission(indent, false))
                        return;


                var vs = getSelected_Row_Cmt_Or_Drawing();
                if (vs != null || isValid(Selected_Row_List, 1))
                {
                    // The undo snapshot goes to the page of the single selection, or failing that
                    // to the page of the first listed row. With no page found, nothing happens and
                    // no message is shown.
                    var mypage = vs?.Get_myPage();
                    if (mypage == null)
                        mypage = Selected_Row_List.First().Get_myPage();
                    if (mypage != null)
                    {
                        mypage.Page_UndoXmlList_Append(indent);

                        clrSelRect_TopBottom(indent);
                        // eGroup_Section is queued without an argument.
                        addMyToDo(indent, eToDo.eGroup_Section);
                        DoAutoSave_Local(indent);
                    }
                }
                else
                {
                    OpenMsgBox_OKBut(indent, "No Row(s) selected");
                }
            }  // Button_Group





            /// <summary>
            /// Toggles the VM dialog at a point offset from the mouse button: X plus 200 and Y
            /// minus 200 from the button's location.
            /// </summary>
            public static void Button_Mouse(string indent)
            {
                if (_myMouseBut == null)
                    return;
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ", indent));

                if (!pageCk(indent))
                    return;

                var x = _myMouseBut.myRect.ToLoc().X + 200;
                var y = _myMouseBut.myRect.ToLoc().Y - 200;
                var point = new MyPoint(x, y);

                // When the toggle returns true and forced vertical scrolling is on, that mode is
                // turned off and both drag states return to Idle.
                if (DD__VM_Toggle(indent, point))
                    if (doForcedScrolling)
                    {
                        doForcedScrolling = false;
                        DD__setState(indent, eDD__State.Idle);
                        DD__setStateDraggable(indent, eDD__StateDraggable.Idle);
                    }
            }

            /// <summary>
            /// Deletes the selection. With an equation row selected, the page's selected nodes are
            /// marked deleted at once. Otherwise a delete key action is queued.
            /// </summary>
            public static void Button_DelSel(string indent)  // The Trash Can
            {
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0}", indent));

                if (!pageCk(indent))
                    if (CheckHavePermission(indent, false))
                        return;


                clrSelRect_TopBottom(indent);
                // Shift-lock is cleared before deleting.
                ClearDoShift(indent);

                UserSpace_VS?.DumpAll(indent + "Before mark deleted: ", 0);

                if (Selected_EqRow != null)
                {
                    var highlightStack = Selected_EqRow.Get_myPage()?.SelectedNodeArray_all;
                    // Every node in the page's SelectedNodeArray_all is marked deleted. The
                    // selected flags are then cleared recursively across the page and the change
                    // is autosaved. The queued path does not autosave here.
                    MarkSelectionDeleted(indent, highlightStack, out _);
                    Selected_EqRow.Get_myPage()?.ForceClrIsSelected_recur(indent);
                    DoAutoSave_Local(indent);
                    return;
                }

                addMyToDo(indent, eToDo.eButton_Delete);
                return;
            }  // Button_DelSel

            /// <summary>
            /// Opens the operation menu for a target. The target is taken, in order, from
            /// topMostBase, then ActiveNode, then the far-right cursor of the selected equation
            /// row, then that of the selected comment, then the selected drawing row's drawing.
            /// </summary>
            public static void Button_OpMenu(
                                            string indent,
                                            MyBase topMostBase = null,
                                            bool matrix = false,
                                            bool start_Menu = false)
            {
                MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0} opening", indent), MyDebug.kDeepStack);

                if (checkButtonDisabled(indent, _myOpMenuBut))
                {
                    SendMsgBox_OK(indent, "File modification disabled.", "Do not have edit access");
                    return;
                }
                // The menu reason is reset before opening, so the switch below does not act on a
                // reason left from an earlier menu.
                MyOp.DD__setOpMenuReason(indent, MyOp.eOMReason.none);

                var isEqRow = false;
                var isComment = false;

                if (topMostBase == null)
                    topMostBase = ActiveNode;

                if (topMostBase == null)
                {
                    topMostBase = Selected_EqRow?
                                                .GetCursorFar(indent, eCursorLoc.Right);
                    if (topMostBase != null)
                        isEqRow = true;
                }
                if (topMostBase == null)
                {
                    topMostBase = Selected_EqRowCmt?
                                                .GetCursorFar(indent, eCursorLoc.Right);
                    if (topMostBase != null)
                        isComment = true;
                }

                MyEqRowDrw eqRowDrw = null;
                if (topMostBase == null)
                {
                    // eqRowDrw comes from the selected drawing row, or else from the selected
                    // drawing's row. It is the only drawing context passed to the menu.
                    topMostBase = Selected_EqRowDrw?.GetChild_myDrawing();
                    eqRowDrw = Selected_EqRowDrw;
                    if (eqRowDrw == null)
                        eqRowDrw = Selected_Drawing?.Get_myEqRowDrw();
                }

                // start_Menu opens a menu with no target and puts dragging into NeedTarget and
                // op_menu. It returns before the no-selection message and before Skip_DD_Clear is
                // set.
                if (start_Menu)
                {
                    if (DD__OpMenu_Open(indent,
                                        null,
                                        true))
                    {
                        DD__setState(indent, eDD__State.NeedTarget);
                        DD__setStateDraggable(indent, eDD__StateDraggable.op_menu);
                    }
                    return;
                }

                if (topMostBase == null)
                {
                    OpenMsgBox_OKBut(indent,
                                        new[] { "Nothing selected. ", "Please select a row or symbols." },
                                        defaultOnOK, null);
                    return;
                }

                MyRowStk rowStk = null;
                // The menu is given the target's page, row, comment, drawing row and a copy of the
                // location of its far-right cursor.
                if (DD__do_OpMenu_Open(indent,
                                            topMostBase,
                                            topMostBase?.Get_myPage(),
                                            topMostBase?.Get_myEqRow(),
                                            topMostBase?.Get_myEqRowCmt(),
                                            eqRowDrw,
                                            topMostBase
                                                .GetCursorFar(
                                                        indent,
                                                        eCursorLoc.Right)
                                                ?.myLoc_Copy,
                                            DD__Debug))
                {
                    // Equation rows and comments preselect their row stack. The switch can then
                    // replace rowStk according to the reason set while opening, and the last value
                    // assigned is made the current tooltip row.
                    if (isEqRow)
                    {
                        rowStk = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Equation_row);
                        MyOp.onClk_eq_row(indent, rowStk, DD__TT_OpMenu);
                    }

                    if (isComment)
                    {
                        rowStk = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Comment);
                        MyOp.onClk_comment(indent, rowStk, DD__TT_OpMenu);
                        DD__TT_OpMenu.setCurrentRS(indent, rowStk);
                    }

                    // The row, notes and comment reasons leave rowStk as it was.
                    switch (MyOp.DD__OpMenuReason)
                    {
                        case MyOp.eOMReason.cell_lt:
                            {
                                rowStk = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Equation_lt);
                                MyOp.onClk_eq_cell_lt(indent, rowStk, DD__TT_OpMenu);
                            }
                            break;
                        case MyOp.eOMReason.cell_rt:
                            {
                                rowStk = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Equation_rt);
                                MyOp.onClk_eq_cell_rt(indent, rowStk, DD__TT_OpMenu);
                            }
                            break;
                        // A selection runs Insert and then Equation. Equation's row stack is the
                        // one kept.
                        case MyOp.eOMReason.selection:
                            {
                                rowStk = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Insert);
                                MyOp.onClk_oper(indent, rowStk, DD__TT_OpMenu);
                                rowStk = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Equation);
                                MyOp.onClk_eq(indent, rowStk, DD__TT_OpMenu);

                            }
                            break;
                        case MyOp.eOMReason.row:
                            {


                            }
                            break;
                        case MyOp.eOMReason.notes:
                            {


                            }
                            break;
                        case MyOp.eOMReason.comment:
                            {


                            }
                            break;
                    }// switch

                    if (rowStk != null)
                        MyToolTip.setCurrentRow(indent, rowStk, MyOp.eTouchType.touchUp);

                } // if

                // Set after any attempt to open the menu, whether or not DD__do_OpMenu_Open
                // succeeded.
                Skip_DD_Clear = true;
            }  // Button_OpMenu

            /// <summary>
            /// Builds an XML list of copies of the selected shapes. Each shape is serialized,
            /// rebuilt through ML.MakeFromXml, and serialized again inside ML.obj. The joined text
            /// is wrapped by ML.list. With no valid selection it returns an empty string and an
            /// empty point list.
            /// </summary>
            public static string getXmlForShapes(string indent, out MyLinkedList<MyPoint> copy_pt_list)
            {
                var shapes = new MyLinkedList<MyBase>();
                copy_pt_list = new MyLinkedList<MyPoint>();
                var shapes_ml_obj = "";
                var selShapes = Selected_Shapes;
                if (isValid(selShapes))
                {
                    // Offsets are measured from the first selected shape, not the smallest point.
                    // For a first shape at (10,20) and another at (15,30), the offsets are (0,0)
                    // and (5,10), and they can be negative.
                    var smallPoint = selShapes.First().myLoc_Copy;
                    foreach (var sel in selShapes)
                    {
                        var xml = sel.getXml(indent, true);
                        var isShape = false;
                        var drawnShape = (MyDrawnShape)ML.MakeFromXml(indent, xml, false, null, ref isShape);
                        copy_pt_list.Add(sel.myLoc_Copy - smallPoint);
                        shapes.Add(drawnShape);
                    }

                    foreach (var shape in shapes)
                    {
                        var xml = shape.getXml(indent, true);
                        shapes_ml_obj += ML.obj(xml);
                    }

                    shapes_ml_obj = ML.list(shapes_ml_obj, "");
                }
                return shapes_ml_obj;
            }

            /// <summary>
            /// Deletes via DeleteKey with a count of 1. It then lays out again the view stack of
            /// the row selected after the deletion, redraws it and autosaves.
            /// </summary>
            public static void Button_DelDelSel(string indent)  // The Trash Can
            {
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0}", indent));

                var eqRow = Selected_EqRow;

                UserSpace_VS?.DumpAll(indent + "Delete deleted: ", 0);

                DeleteKey(indent, 1);

                Selected_EqRow?
                            .Get_myView_Stk()
                            .CalcSizeLayout(indent, eDebug.Turn_Off);
                RefreshMe(indent, Selected_EqRow);

                DoAutoSave_Local(indent);
            }  // Button_DelDelSel

            /// <summary>
            /// mb is dereferenced before doDeletions runs, so it must not be null. The result is
            /// autosaved.
            /// </summary>
            public static void doDelSel(string indent, MyBase mb)
            {
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0}", indent));

                mb.DumpAll(indent + "Before mark deleted: ", 0);
                doDeletions(indent, mb);
                DoAutoSave_Local(indent);

            }

            /// <summary>
            /// Queues the escape action with the current cell as its argument.
            /// </summary>
            public static void Button_Escape(string indent)
            {
                MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}", indent), false);

                addMyToDo(
                            indent,
                            eToDo.eButton_Escape,
                            Selected_Cell);
            }

            /// <summary>
            /// Toggles assumeDegrees and shows Deg_But while degrees are assumed, Rad_But
            /// otherwise.
            /// </summary>
            public static void Button_Degree(string indent)
            {
                MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}", indent), false);

                assumeDegrees = !assumeDegrees;
                if (assumeDegrees)
                    _myDegBut.set_Text_Icon(
                                            indent,
                                            null,
                                            Entity.Deg_But);
                else
                    _myDegBut.set_Text_Icon(
                                            indent,
                                            null,
                                            Entity.Rad_But);
            }

            /// <summary>
            /// On Mac and iOS the delete button queues a backspace; on other platforms it queues a
            /// forward delete.
            /// </summary>
            public static void Button_Del(string indent)
            {
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0}", indent));


                if (APP.isMAC || APP.isIOS)
                {

                    addMyToDo(indent, eToDo.eButton_BackSpace);
                }
                else
                    addMyToDo(indent, eToDo.eButton_Delete);
            }

            /// <summary>
            /// Saving is just the local autosave.
            /// </summary>
            public static void Button_Save(string indent)
            {
                MyDebug.DPrint_eyeCatcher(DebugStuff.Global.sprintf("{0}here  save the page", indent));
                DoAutoSave_Local(indent);
            }

            /// <summary>
            /// Messages on all forms are closed before the top form starts PDF output.
            /// </summary>
            public static void Button_Pdf(string indent)
            {
                TurnMsgs_Off_allForms(indent);
                getTopInstance(indent)?.doMenuPDFBut(indent);
            }

            /// <summary>
            /// The color handlers close messages on every form before the disabled check, so a
            /// refusal message is the only one shown. Both ColorFontLocked and ColorCellLocked are
            /// unlocked before the chooser opens.
            /// </summary>
            public static void Button_RowColors(string indent)
            {
                TurnMsgs_Off_allForms(indent);
                var form = getTopInstance(indent);
                if (checkButtonDisabled(indent, _myRowColorsBut))
                {
                    SendMsgBox_OK(indent, "File modification disabled.", "Do not have edit access");
                    return;
                }

                ColorFontLocked = false;
                ColorCellLocked = false;
                form?.doRowColorsBut(indent);
            }

            /// <summary>
            /// Same flow as Button_RowColors, gated by the cell-colors button and opening the cell
            /// color chooser.
            /// </summary>
            public static void Button_CellColors(string indent)
            {
                TurnMsgs_Off_allForms(indent);
                var form = getTopInstance(indent);
                if (checkButtonDisabled(indent, _myCellColorsBut))
                {
                    SendMsgBox_OK(indent, "File modification disabled.", "Do not have edit access");
                    return;
                }

                ColorFontLocked = false;
                ColorCellLocked = false;
                form?.doCellColorsBut(indent);
            }

            /// <summary>
            /// Same flow again, gated by the font-colors button and opening the font color chooser.
            /// </summary>
            public static void Button_FontColors(string indent)
            {
                TurnMsgs_Off_allForms(indent);
                var form = getTopInstance(indent);
                if (checkButtonDisabled(indent, _myFontColorsBut))
                {
                    SendMsgBox_OK(indent, "File modification disabled.", "Do not have edit access");
                    return;
                }

                ColorFontLocked = false;
                ColorCellLocked = false;
                form?.doFontColorsBut(indent);
            }
        }
    }
}
