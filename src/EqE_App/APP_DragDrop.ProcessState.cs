using CoreGraphics;
using CoreText;
using DebugStuff;
using Foundation;
using System;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Threading;
using TMA_Cloud;
using static DebugStuff.Global;
using static EqE_App.APP.DD__DraggedStuff;
using static EqE_App.MyForms;
using static TMA_Cloud.CloudML;
#if WINDOWS
using TMA_DataAccess;
using TMA_DataAccess.Database;
using Xamarin.Essentials;
#endif

namespace EqE_App
{
    public static partial class APP
    {

        /// <summary>
        /// Touch clicked on some part of an Equation row. See what changes the touch will cause.
        ///     topMostBase is defined in many ways. May be the row, the cell, an operation applicable to that row/cell.
        ///     
        /// IMPORTANT NOTE!!!!!!! *******************************
        /// 1: if you want this touch to cause Drag-n-Drop, you need to have a isMyNode that has an operation for both Down (i.e. put in the clipboard)
        /// and Up (i.e. paste the clipboard. This pattern keeps the clipboard operations in one, easy-to-maintain place.
        /// 2. if you dont 'need' both Down/Up ops, then DONT have a MyNode to do the paste operation and just do it directly HERE. If appropriate.
        /// 3. The only purpose of a MyNode is really to make it repeatable (endless looping when finger is held down) and 
        /// to have the clipboard op when the finger is first Down. Otherwise the code is written internal to the Touch function
        /// </summary>
        static void __DD__ProcessState(string indent, eDD__Event theEvent, MyPoint touchedPt, 
            out eKeyBehavior keyBehavior, MyView_Stk theVS, out MyBase topMostBase, int delta_ms = 0,
            bool ctrlDown = false, bool shifted = false)
        {
            //================================================================================================
            //*   THE BEGINNING OF THIS GIGANTIC FUNCTION  *
            //================================================================================================

            topMostBase = null;

            if (doSelectShape) { indent += "SelShp: "; }
            if (doHideShapes) { indent += "HdeShp: "; }
            if (doBrackTop) { indent += "BrckTop: "; }
            if (doBrackBot) { indent += "BrckBot: "; }
            if (doLineBot) { indent += "LnBot: "; }
            if (doBrackTopLeader) { indent += "BrckTopLdr: "; }
            if (doBrackBotLeader) { indent += "BrckBotLdr: "; }
            if (doEllipse) { indent += "Ellipse: "; }
            if (doEllipseLeader) { indent += "EllipseLdr: "; }
            if (doRectangleLeader) { indent += "RectLdr: "; }
            if (doRectangle) { indent += "Rect: "; }
            if (doLine) { indent += "Line: "; }

            if (doForcedPalm) { indent += "ForcePalm: "; }
            if (doForcedPan) { indent += "ForcePan: "; }
            if (doForcedScrollHorz) { indent += "ForceScrollHz: ";  }
            if (isDoing_VirtualMouse) { indent = "VM: " + indent;  }

            bool doingHover = (theEvent == eDD__Event.Hover);
            keyBehavior = eKeyBehavior.DoNothing;
            bool debug_DD = DD__Debug;

            shifted = shifted || doShift;

            if (((theEvent == eDD__Event.TouchUpRightClk) || (theEvent == eDD__Event.TouchUp)) && DD__IgnoreTouchUp)
            {
                MyDebug.DPrint($"{indent}DD__IgnoreTouchUp");
                DD__setIgnoreTouchUp(indent, false);
                DD__setTouchHoldDownAt(indent, 0);
                return;
            }

            if (!doingHover && debug_DD)
            {
                DPrint("=============>> ===================================================================================================================================================================================================================");
                DPrint($"{indent}=============>>            Event: {theEvent}   raw touchedPt: {touchedPt}         org  DD__State: {DD__getStateStr}");
            }

            //=======================================================================
            // Adjust position by VM?
            //=======================================================================
            MyPoint original_touchedPt = touchedPt;

            touchedPt = DD__ProcessVM(ref indent, ref theEvent, original_touchedPt, theVS, out bool doingVM);

            if ((theEvent == eDD__Event.TouchDown) && doingVM)
            {
                // do nothing
                return;
            }

            if (touchedPt == null)
            {
                if (debug_DD) { MyDebug.DPrint_eyeCatcher($"{indent} *************************************************** touchedPt == null     original_touchedPt: {original_touchedPt}"); }
                return;
            }

            if (touchedPt != original_touchedPt)
            {
                DPrint($"{indent}==================>>>> VM-adjusted: touched: {original_touchedPt}    use new touchedPt: {touchedPt}");
                indent += "VM: ";
            }

            if (SelectionRect_visible)
            {
                if ((theEvent == eDD__Event.TouchDown) || (theEvent == eDD__Event.TouchUp))
                {
                    if ((Rect_TL_Button != null) && (Rect_BR_Button != null))
                    {
                        if (Rect_TL_Button.Is_In(touchedPt))
                        {
                            DD__setState(indent, eDD__State.DownOn_SelectRect_TL);
                            touchedPt.Y += SysConst.kSelectRectOffsetPt_WH;
                            indent += "TL: ";
                        }

                        if (Rect_BR_Button.Is_In(touchedPt))
                        {
                            DD__setState(indent, eDD__State.DownOn_SelectRect_BR);
                            touchedPt.Y -= SysConst.kSelectRectOffsetPt_WH;
                            indent += "BR: ";
                        }
                    }
                }

                if (theEvent == eDD__Event.Panning)
                {
                    if (DD__isState(eDD__State.DownOn_SelectRect_TL) || DD__isStateDraggable(eDD__StateDraggable.selectRect_TL))
                    {
                        touchedPt.Y += SysConst.kSelectRectOffsetPt_WH;
                    }

                    if (DD__isState(eDD__State.DownOn_SelectRect_BR) || DD__isStateDraggable(eDD__StateDraggable.selectRect_BR))
                    {
                        touchedPt.Y -= SysConst.kSelectRectOffsetPt_WH;
                    }
                }

                if (touchedPt != original_touchedPt)
                {
                    indent += "TL/BR: ";
                }
            }

            setLastPanTouch_Pt(indent, new MyPoint(touchedPt));

            ShapeCursor touched = null;
            bool isRelativeToParent_out = false;
            MyPoint rel_pt_out = null;
            bool nested_child = DD__isStateDraggable(eDD__StateDraggable.freeDraw);
            bool erasing_child = DD__isStateDraggable(eDD__StateDraggable.freeDraw_erase);

            //=======================================================================
            // FIND TOP-MOST BASE
            //=======================================================================
            if (theVS == null)
            {
                topMostBase = UserSpace_VS.FindTopMost_myBase(indent, touchedPt, ref rel_pt_out, out var touched_u, nested_child, isRelativeToParent_out);
                touched = touched_u;
            }
            else if (topMostBase == null)
            {
                topMostBase = theVS.FindTopMost_myBase(indent, touchedPt, ref rel_pt_out, out var touched_u, nested_child, isRelativeToParent_out);
                touched = touched_u;
            }

            // Special case for empty area of a scrollable page
            if (topMostBase is MyScrollablePage)
            {
                if (theEvent == eDD__Event.TouchUpRightClk)
                {
                    bool haveSel = false;
                    var tl_page = APP.getTopmostMyPage();

                    if ((tl_page != null) && DD__haveSelections(indent, out var the_MLL_Bases, tl_page, ref haveSel))
                    {
                        MyForms.Form_Editor.Button_OpMenu(indent, the_MLL_Bases?.First()?.First(), false);
                        return;
                    }
                    else
                    {
                        DPrint($"{indent}==================>>>> topMostBase is scrollablePage, assume last row  {topMostBase.namedPtr}  ");

                        if (tl_page == null)
                        {
                            DebugStuff.MyDebug.DPrint($"{indent}==================>>>> topMostBase is scrollablePage, bail out: {topMostBase.namedPtr}  ");

                            DD__setState(indent, eDD__State.Idle);
                            DD__setStateDraggable(indent, eDD__StateDraggable.Idle);

                            DebugStuff.MyDebug.DPrint($"{indent} do Escape   {theEvent}");
                            addMyToDo(indent, eToDo.eButton_Escape);
                            return;
                        }
                    }
                }

                if ((topMostBase == null) || (topMostBase is MyScrollablePage))
                {
                    if (!DD__isState(eDD__State.Dragging))
                    {
                        DebugStuff.MyDebug.DPrint($"{indent}==================>>>> topMostBase is scrollablePage, bail out: {topMostBase.namedPtr}  ");

                        DD__setState(indent, eDD__State.Idle);
                        DD__setStateDraggable(indent, eDD__StateDraggable.Idle);

                        MyForms.Form_Editor.Editor_DoEsc(indent, true);
                        return;
                    }
                }
            }

            if (theEvent == eDD__Event.Panning)
            {
                var gb = topMostBase?.Get_myGrabBar(true);
                if (gb != null)
                {
                    DPrint($"{indent}{topMostBase?.namedPtr} in grabbar {gb?.namedPtr} ");
                    topMostBase = gb;
                }

                if (topMostBase is MyDrawnShape)
                {
                    Dragging_Shape = (MyDrawnShape)topMostBase;
                }
            }
            else
            {
                Dragging_Shape = null;
            }

            //=======================================================================
            //=======================================================================
            if (debug_DD)
            {
                DPrint($"{indent}==================>>>> Event: {theEvent}  topMostBase: '{topMostBase?.namedPtr}'    '{DD__getStateStr}'   touched: '{touched}'   Draggable: {DD__getStateDraggableStr}     rel_pt_out: {rel_pt_out}     touchedPt: {touchedPt}  cell: {topMostBase?.Get_myCell(false)}   cell.myCol: {topMostBase?.Get_myCell(false)?.myCol}");
            }

            if (theEvent == eDD__Event.Panning)
            {
                if (topMostBase == null) { return; }

                if (DD__isState(eDD__State.DownOn_Node) || DD__isState(eDD__State.DownOn_EqLabel) || DD__isState(eDD__State.DownOn_EqCell) || DD__isState(eDD__State.DownOn_RN_Resize) || DD__isState(eDD__State.DownOn_EqRowCmt) || DD__isState(eDD__State.Dragging))
                {
                    if (DD__isStateDraggable(eDD__StateDraggable.selectRect))
                    {
                        setRect_MouseMove(indent, MyView_Stk.getRectFromOrigPt(indent, touchedPt, out var right, out var down));
                        Rect_MouseMoving_right = right;
                        Rect_MouseMoving_down = down;

                        if ((Math.Abs(Rect_MouseMove.Width) + Math.Abs(Rect_MouseMove.Height)) <= 2)
                        {
                            if (debug_DD) { MyDebug.DPrint($"{indent} Ignore minor panning delta_ms: {Rect_MouseMove}"); }
                            return;
                        }
                    }
                }

                DD__setTouchHoldDownAt(indent, 0);
            }
            else
            {
                if (DD__isState(eDD__State.Dragging))
                {
                    DebugStuff.MyDebug.DPrint($"{indent}==================>>>> still resizing    {theEvent}");
                }
                else if (topMostBase is MyScrollablePage)
                {
                    DebugStuff.MyDebug.DPrint($"{indent}==================>>>> topMostBase == null  or MyScrollablePage (empty space in editor)          {theEvent}");
                    // We don't want anything to happend if user click on "ScrollablePage". Destroys the default behavior "Panning".
                    if (theEvent == eDD__Event.TouchUp)
                    {
                        addMyToDo(indent, eToDo.eButton_Escape);
                    }
                    return;
                }
            }

            if ((topMostBase is MyDrawnShape) && !DD__isState(eDD__State.Dragging))
            {
                ((MyDrawnShape)topMostBase).setcursorTouched(indent, touched);
            }

            //=======================================================================
            // GET THE PARENTS OF THE TOP-MOST BASE
            //=======================================================================
            MyBase.Get_Parents(indent, topMostBase, out MyOp op, out MyPageDiag pageDiag, out MyLogicalDiagBase logDiag, out MyDiagWinBase diagWin,
                out MyRowStk rowStk, out MyPage page, out MySection section, out MyEqLabel eqLabel, out MyEqRow eqRow, out MyEqRowCmt eqRowCmt,
                out MyEqRowDrw eqRowDrw, out MyComment comment, out MyCell cell, out MatrixCell matrixCell, out MyRowNote rowNote,
                out MyRowNoteResizeBut rowNoteResizeBut, out MyDrawing drawing, out MyDrawnShape shape, out MyGrabBar grabBar,
                out MyResizeBar resizeBar, out MyResizeButton resizeBut, out MyDrawingResizeBut drawingResizeBut,
                out MyDrawingAutoRszBut drawingAutoRszBut, out MyButton button, true);

            if ((pageDiag != null) && pageDiag.isCascaded && (grabBar == null))
            {
                DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent} pagediag.isCascaded: {pageDiag.namedPtr}  ");
                return;
            }

            //=======================================================================
            // COLOR ON TOUCH
            //=======================================================================
            if ((theEvent == eDD__Event.TouchUp) && ((ColorFontOnTouch != 0) || (ColorCellOnTouch != 0)))
            {
                MyBase colorTarget = null;
                if (ColorCellOnTouch != 0)
                {
                    if (matrixCell != null) { colorTarget = matrixCell; }
                    else if (cell != null) { colorTarget = cell; }
                    else if (eqRow != null) { colorTarget = eqRow; }

                    if (colorTarget != null)
                    {
                        do_CellColor(ColorCellOnTouch, colorTarget);
                    }
                    return;
                }

                if (matrixCell != null)
                {
                    matrixCell.DoSetSelected_Recur(indent, MyBase.eSelectType.selected, false);
                    colorTarget = matrixCell;
                }
                else if (cell != null)
                {
                    cell.DoSetSelected_Recur(indent, MyBase.eSelectType.selected, false);
                    colorTarget = cell;
                }
                else if (eqRow != null)
                {
                    eqRow.DoSetSelected_Recur(indent, MyBase.eSelectType.selected, false);
                    colorTarget = eqRow;
                }

                if (colorTarget != null)
                {
                    colorTarget.Get_myRowNote(false)?.DoClrSelected(indent, MyBase.eSelectType.selected);
                    if (ColorFontOnTouch != 5)
                    {
                        do_FontColor(ColorFontOnTouch);
                    }
                    else
                    {
                        do_ColorHighlight(colorTarget);
                    }
                }

                if (ColorFontOnTouch != 5)
                {
                    return;
                }
            }
            else if ((theEvent == eDD__Event.TouchUp) && (grabBar != null))
            {
                MyForms.Form_Editor._this_?.TurnMsg_Off_min(indent);
            }

            // if a single shape is selected in the drawing, prefer it over other shapes under the touch
            if ((theEvent == eDD__Event.TouchDown) && (drawing != null) && (drawing.Selected_Shapes.Count == 1) && (touched != null))
            {
                var selected_shape = (MyDrawnShape)drawing.Selected_Shapes.First();
                var cursorsTouched = theVS.FindShapes_Touched(indent, touchedPt, isRelativeToParent_out);
                if (isValid(cursorsTouched) && (cursorsTouched.Count >= 1))
                {
                    foreach (ShapeCursor sc in cursorsTouched)
                    {
                        if (sc.myShape == selected_shape)
                        {
                            DebugStuff.MyDebug.DPrint($"{indent}Change the touched to the selected Shape: {sc} ");
                            touched = sc;
                            shape = (MyDrawnShape)sc.myShape;
                            shape.setcursorTouched(indent, sc);
                            break;
                        }
                    }
                }
            }

            if ((drawing == null) && (eqRowDrw != null))
            {
                drawing = eqRowDrw.GetChild_myDrawing();
            }

            if ((drawingAutoRszBut != null) && (theEvent == eDD__Event.TouchUp))
            {
                if (eqRowDrw != null)
                {
                    eqRowDrw.myBmpCache.clrMyGraphicsBM(indent);
                }
                MyView_Stk.doDrawingAutoResize(indent, drawing, false);
                page?.Page_UndoXmlList_Append(indent);
                DoAutoSave_Local(indent, null);
                return;
            }

            if (debug_DD)
            {
                DebugStuff.MyDebug.DPrint($"{indent} TopMostBase: {topMostBase?.namedPtr}  ");
            }

            MyKeyboard keyboard = null;
            if (topMostBase != null)
            {
                keyboard = topMostBase.Get_myKeyboard(false);
            }

            if ((resizeBar != null) && (resizeBut == null))
            {
                logDiag?.BringToFront_Logical(indent, false);
                return;
            }

            MyTextBox textBox = null;
            MyDrawnShape drawnShape = null;
            MyTextField textField = null;
            if (topMostBase != null)
            {
                if ((rowNote != null) && debug_DD)
                {
                    DebugStuff.MyDebug.DPrint($"{indent} touchedPt: {touchedPt}  ");
                }

                textBox = topMostBase.Get_myTextBox(false);
                drawnShape = topMostBase.Get_myDrawnShape(false);
                textField = topMostBase.Get_myTextField(false);

                if ((logDiag != null) && (theEvent == eDD__Event.TouchUp) && (touchedPt != null))
                {
                    MyPoint use_pt = touchedPt - logDiag.myLoc_Copy;
                    if (grabBar != null)
                    {
                        if (debug_DD)
                        {
                            DebugStuff.MyDebug.DPrint($"{indent} use_pt: {use_pt}  check grab-bar");
                        }

                        if ((grabBar.Is_InChild(indent, use_pt, ref rel_pt_out, out var gb_cursor, false, nested_child, false, isRelativeToParent_out, null) != null)
                            && grabBar.HandleTouchUp(indent, use_pt, false))
                        {
                            DD__setState(indent, eDD__State.Idle);
                            DD__setStateDraggable(indent, eDD__StateDraggable.Idle);
                            return;
                        }
                    }
                }
            }

            if (debug_DD)
            {
                DebugStuff.MyDebug.DPrint($"{indent}------------->>>>            Event: {theEvent}   org  DD__State: {DD__getStateStr}        pt: {touchedPt}  rel_pt_out {rel_pt_out}      topMostBase: {Dynamics.NamedPtr(topMostBase)}   {(op != null ? ":OpMenu:" : "")}");
            }

            //=======================================================================
            // OFFSET OF THE LOGICAL DIAG WE ARE IN
            //=======================================================================
            MyPoint offset_pt = new MyPoint();
            MyLogicalDiagBase offsetDiag = null;
            if (logDiag != null)
            {
                offsetDiag = logDiag;
                offset_pt = new MyPoint(offsetDiag.myX, offsetDiag.myY);

                if (Rect_MouseMove != null)
                {
                    Rect_MouseMove.X += offset_pt.X;
                    Rect_MouseMove.Y += offset_pt.Y;
                    if (debug_DD)
                    {
                        DebugStuff.MyDebug.DPrint($"{indent} APP.Rect_MouseMove: {Rect_MouseMove}");
                    }
                }
            }

            if (SelectionRect_visible && (page == null))
            {
                page = getTopmostMyPage();
            }

            if ((theEvent == eDD__Event.TouchDown) && !DD__isState(eDD__State.DownOn_SelectRect_TL) && !DD__isState(eDD__State.DownOn_SelectRect_BR))
            {
                if (page == null)
                {
                    logDiag?.ForceClrIsSelected_recur(indent, null);
                    if ((op == null) && (grabBar == null) && (keyboard == null) && (resizeBut == null) && (drawingResizeBut == null) && (drawingAutoRszBut == null) && !(topMostBase is MyTextBox))
                    {
                        if (debug_DD)
                        {
                            DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent} touched empty space, Escape");
                        }
                        MyForms.Form_Editor.Editor_DoEsc(indent, true);
                    }
                }
                else if (DD__haveSel_notCopied(indent, out var selBases_notCopied, page, out bool have_multipleMBLs) && !shifted && !have_multipleMBLs)
                {
                    MyView_Stk.LastPan_lb = selBases_notCopied.First().First();
                    var sel_cell = MyView_Stk.LastPan_lb.Get_myCell(false);
                    if ((sel_cell == null) || (sel_cell != cell))
                    {
                        // the selection is in another cell. just clear
                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}     different cell, clear the selection "); }
                        page.ForceClrIsSelected_recur(indent, null);
                    }
                }
            }

            //=========================================================================================================================================
            // SELECT MULTIPLE CELLS, TEXT BOXES or SHAPES :::
            //=========================================================================================================================================
            if ((theEvent == eDD__Event.TouchUp)
                && !DD__is_OPMenu_Open 
                && !DD__isState(eDD__State.Dragging) 
                && !DD__isState(eDD__State.Dragging_TL)
                && !DD__isState(eDD__State.Dragging_BR)
                && !DD__isState(eDD__State.DownOn_SelectRect_BR) 
                && !DD__isState(eDD__State.DownOn_SelectRect_TL)
                && (page != null)
                && DD__haveSelections(indent, out var touchUp_selLists, page))
            {
                var cell2 = touchUp_selLists.First().First().Get_myCell(false);
                if ((cell2 == null) || (cell2 != cell))
                {
                    // the selection is across rows. just clear
                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}    different cell, clear the selection and be done"); }
                    page.ForceClrIsSelected_recur(indent, null);
                    return;
                }

                MyRectangle rect = null;
                if (Rect_MouseMoving_right)
                {
                    rect = MyView_Stk.getRectFromPts(indent, MyView_Stk.SelRect_Pt_topLeft, touchedPt); 
                    MyView_Stk.LastPan_lb = touchUp_selLists.First().First();
                }
                else
                {
                    rect = MyView_Stk.getRectFromPts(indent, MyView_Stk.SelRect_Pt_botRight, touchedPt);
                    MyView_Stk.LastPan_lb = touchUp_selLists.Last().Last();
                }

                if (isNonZero(offset_pt))
                {
                    if (rect != null)
                    {
                        rect.X -= offset_pt.X;
                        rect.Y -= offset_pt.Y;
                    }
                    setRect_MouseMove(indent, new MyRectangle(rect, null)); 
                }

                MyPoint rPt = null;
                var tl_Base1 = theVS.FindTopMost_myBase(indent, rect.TopLeft, ref rPt, out var upTouchedShape1, nested_child, false);
                var tl_Base2 = theVS.FindTopMost_myBase(indent, rect.BottomRight, ref rPt, out var upTouchedShape2, nested_child, false);

                var start_row = tl_Base1?.Get_my_Row(indent);
                var end_row = tl_Base2?.Get_my_Row(indent);
                if (debug_DD)
                {
                    DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr} start/end_row:  {start_row?.namedPtr}:{end_row?.namedPtr}   ");
                }

                Selected_Row_List__Clr(indent);
                RowsCopiedFrom_page = null;

                if (topMostBase is MyDrawnShape)
                {
                    topMostBase = topMostBase.Get_myDrawing(false);
                }

                MyView_Stk.handleSelection(indent,
                                           topMostBase,
                                           page,
                                           eqRow,
                                           eqRowCmt,
                                           comment,
                                           cell,
                                           offsetDiag,
                                           rect,
                                           true,
                                           shifted,
                                           false,
                                           false);
                MyView_Stk.setSelRect_Pt_topLeft(indent, rect.TopLeft);
                MyView_Stk.setSelRect_Pt_botRight(indent, rect.BottomRight);

                topMostBase.WhichCursor = eCursorLoc.Right;
                setNew_ActiveNode(indent, topMostBase);
                DD__setState(indent, eDD__State.Idle);
                return;
            }

            if (debug_DD && (shape != null))
            {
                MyDebug.DPrint($"{indent}      shape: {Dynamics.NamedPtr(shape)}   touched: {touched}");

                var ds = DD__getState;
                if (touched == null) { shape = null; }  // a shape was touch but it's outlined in red, so ignore
            }

            if (DD__is_OPMenu_Open)
            {
                if ((resizeBut != null) || (drawingResizeBut != null) || (drawingAutoRszBut != null) || (button != null))
                {
                    if (grabBar == null)
                    {
                        DD__Clear(indent);
                    }
                }

                if (touched == null)
                {
                    shape = null;
                }
                else if (DD__isState(eDD__State.NeedTarget) || DD__isState(eDD__State.Dragging) || DD__isState(eDD__State.Dragging_BR) || DD__isState(eDD__State.Dragging_TL))
                {
                    if ((touched.cursor == MyBase.eShapeCursor.moveMe) || (touched.cursor == MyBase.eShapeCursor.moveMe_topRight) || (touched.cursor == MyBase.eShapeCursor.moveMe_topLeft) || 
                        (touched.cursor == MyBase.eShapeCursor.moveMe_fixed))
                    {
                        rel_pt_out += shape.Get_myDrawing(false).myLoc_Copy;
                    }
                }
            }

            if ((theEvent == eDD__Event.TouchDown) && (drawing != null) && (drawing.Selected_Shapes.Count == 1))
            {
                var only_selected = (MyDrawnShape)drawing.Selected_Shapes.First();
                if ((touched != null) && (touched.myShape != only_selected))
                {
                    shape = only_selected;
                }
            }

            //=======================================================================
            // TOUCH UP ON A SELECTED SHAPE - CYCLE TO THE NEXT SHAPE UNDER THE TOUCH
            //=======================================================================
            if ((theEvent == eDD__Event.TouchUp) && DD__isState(eDD__State.DownOn_Shape))
            {
                if (debug_DD)
                {
                    DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getState} ");
                }

                if ((drawing != null) && (drawing.Selected_Shapes.Count == 1))
                {
                    var cur_selected = (MyDrawnShape)drawing.Selected_Shapes.First();
                    if (debug_DD)
                    {
                        DebugStuff.MyDebug.DPrint($"{indent}selected_shape: {cur_selected?.namedPtr} ");
                        DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getState} ");
                    }

                    var shapesUnder = theVS.FindShapes_Touched(indent, touchedPt, isRelativeToParent_out);
                    if (isValid(shapesUnder) && (shapesUnder.Count >= 1))
                    {
                        if (debug_DD)
                        {
                            DebugStuff.MyDebug.DPrint($"{indent}got cursors touched, get next from: {cur_selected?.namedPtr} ");
                            foreach (ShapeCursor under in shapesUnder)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent}Shapes under click: {under} ");
                            }
                        }

                        bool foundSelected = false;
                        foreach (ShapeCursor under in shapesUnder)
                        {
                            if (foundSelected)
                            {
                                (under.myShape as MyDrawnShape).setcursorTouched(indent, under);
                                drawing.Sel_DrawnShapes__Clr(indent);
                                drawing.Selected_DrawnShapes__Add(indent, under.myShape);
                                return;
                            }

                            if (under.myShape == cur_selected)
                            {
                                foundSelected = true;
                            }
                        }

                        if (foundSelected)
                        {
                            // the selected one was last, so wrap around to the first
                            if (shape.cursorTouched.cursor == MyBase.eShapeCursor.flipHorz)
                            {
                                shape.isFlipped = !shape.isFlipped;
                            }
                            (shapesUnder.First().myShape as MyDrawnShape).setcursorTouched(indent, shapesUnder.First());
                            drawing.Sel_DrawnShapes__Clr(indent);
                            drawing.Selected_DrawnShapes__Add(indent, shapesUnder.First().myShape);
                            return;
                        }
                    }
                }
            }

            if ((eqLabel != null) && (theEvent == eDD__Event.TouchUp))
            {
                MyBase labelRow = MyBase.getNonNull(eqRow, eqRowCmt, eqRowDrw);
                if (!shifted && (labelRow != null) && (labelRow.myIndex == 0))
                {
                    DD__setState(indent, eDD__State.Idle);
                    DD__setStateDraggable(indent, eDD__StateDraggable.Idle);
                    labelRow.Get_mySection(false)?.SectionLabelTouch(indent, false, false);
                    return;
                }
            }

            //=======================================================================
            // BUTTONS
            //=======================================================================
            if ((button != null) && (theEvent == eDD__Event.TouchUp) && !DD__isState(eDD__State.NeedTarget))
            {
                if (DD__isState(eDD__State.Dragging) && !DD__isStateDraggable(eDD__StateDraggable.freeDraw) && !DD__isStateDraggable(eDD__StateDraggable.freeDraw_erase))
                {
                    if (debug_DD)
                    {
                        DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent}isMyButton, but we're dragging, so ignore the button {Dynamics.NamedPtr(topMostBase)} ");
                    }
                    DD__setState(indent, eDD__State.Idle);
                    DD__setStateDraggable(indent, eDD__StateDraggable.Idle);
                    return;
                }

                if (debug_DD)
                {
                    DebugStuff.MyDebug.DPrint($"{indent}isMyButton, get the node for action   {Dynamics.NamedPtr(topMostBase)} ");
                }

                if (button.ButtonClick_Action != null)
                {
                    if (button.ButtonClick_Action.onUp != null)
                    {
                        ProcessKeyBehaviorRet(indent, button.ButtonClick_Action.onUp(button));
                        return;
                    }
                }
                else
                {
                    var node = topMostBase?.GetChild_myNode();
                    if (node != null)
                    {
                        keyBehavior = ((MyNode)node).MyNode_Tapped(indent, touchedPt, shifted);
                        return;
                    }

                    if (debug_DD)
                    {
                        DebugStuff.MyDebug.DPrint($"{indent}isMyButton, node is null   {Dynamics.NamedPtr(topMostBase)} ");
                    }
                }
                return;
            }

            if ((button != null) && (theEvent == eDD__Event.TouchDown) && !DD__isState(eDD__State.Dragging) && !DD__isState(eDD__State.NeedTarget))
            {
                if (debug_DD)
                {
                    DebugStuff.MyDebug.DPrint($"{indent}isMyButton, get the node for action   {Dynamics.NamedPtr(topMostBase)} ");
                }

                if ((button.ButtonClick_Action != null) && (button.ButtonClick_Action.onDown != null))
                {
                    ProcessKeyBehaviorRet(indent, button.ButtonClick_Action.onDown(button));
                }
                return;
            }

            if (DD__is_OPMenu_Open && (theEvent == eDD__Event.TouchUpRightClk))
            {
                if (Selected_EqRow != null)
                {
                    Selected_EqRow.myBmpCache?.clrMyGraphicsBM(indent);
                }
                ClearSelections(indent);
                Dialog_Off(indent, Current_Menu);
            }

            //=======================================================================
            // OP MENU IS OPEN OR A MULTI-ROW CLIPBOARD IS WAITING FOR A TARGET
            //=======================================================================
            if (DD__is_OPMenu_Open || isValid(ClipBoard_multiRow_xml))
            {
                if ((theEvent == eDD__Event.TouchUp) && isValid(ClipBoard_multiRow_xml) && (op == null))
                {
                    MyBase pasteRow = MyBase.getNonNull(eqRow, eqRowCmt, eqRowDrw);
                    if (pasteRow != null)
                    {
                        if (MyForms.Form_Editor.CheckHavePermission(indent, page, false))
                        {
                            touchAnnotate_Add(indent, "Touch to Paste");
                            if ((section != null) && section.isCompressed)
                            {
                                pasteRow = section.compressedRows.Last();
                                section.SectionLabelTouch(indent, false, false);
                            }
                            MyForms.Form_Editor.PasteAtCursor(indent, pasteRow, rel_pt_out, false, shifted, drawing);
                        }
                        DD__Clear(indent);
                    }

                    Clr_AllClipBoards_xml(indent, true);
                    Selected_Row_List.Clear("");
                    Selected_Row_List_forHighlight.Clear("");
                    MyOp.OpMenus_MultiRow_List.Clear("");
                    return;
                }

                if (theEvent == eDD__Event.Hover)
                {
                    DD__OverDrawing = (drawing != null);
                    if (delta_ms > ms_1_sec)
                    {
                        if (Debug_Hover)
                        {
                            DebugStuff.MyDebug.DPrint($"{indent} topMostMyBase '{Dynamics.NamedPtr_rect(topMostBase)}'");
                        }

                        if ((op != null) && (rowStk != null))
                        {
                            if (DD__Debug)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent}{theEvent} toolTip: {op.namedPtr}");
                            }

                            if (!MyForms.Form_Settings.isCkd_DisableToolTips)
                            {
                                if (Debug_Hover)
                                {
                                    DebugStuff.MyDebug.DPrint($"{indent} hover-test touchedPt: {touchedPt}  ");
                                }
                                MyForms.myToolTip_turnOn(indent, touchedPt, theVS, rowStk.myToolTips, null);
                                addMyToDo(indent, eToDo.eRefreshMB, theVS);
                            }
                        }
                    }
                }
                else if (DD__OPMenu_DoingReplace(rowStk))
                {
                    switch (theEvent)
                    {
                        case eDD__Event.Timer:
                            if (DD__Debug)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent}{theEvent} Need Target (TT diag is open at this point) {Dynamics.NamedPtr(topMostBase)}");
                            }
                            return;

                        #region Panning (replacing)
                        case eDD__Event.Panning:

                            switch (DD__getState)
                            {
                                case eDD__State.DownOn_SelectRect_TL:

                                    if (debug_DD)
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getStateStr}     dragging select rect top left");
                                    }

                                    DD__setState(indent, eDD__State.Dragging_TL);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.selectRect_TL);
                                    return;

                                case eDD__State.DownOn_SelectRect_BR:

                                    if (debug_DD)
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getStateStr}     dragging select rect bottom right");
                                    }

                                    DD__setState(indent, eDD__State.Dragging_BR);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.selectRect_BR);
                                    return;

                                case eDD__State.DownOn_Node:

                                    if (debug_DD)
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getStateStr}     moved while on a node, switch to dragging");
                                    }

                                    DD__setState(indent, eDD__State.Dragging);
                                    DD__setStateDraggable(indent, doLine ? eDD__StateDraggable.drawingNoteLine : eDD__StateDraggable.selectRect);
                                    return;

                                case eDD__State.DownOn_Drawing:

                                    if (debug_DD)
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getStateStr}     moved while on a node, switch to dragging selection rectangle");
                                    }

                                    DD__setState(indent, eDD__State.Dragging);
                                    DD__setStateDraggable(indent, doLine ? eDD__StateDraggable.drawingNoteLine : eDD__StateDraggable.selectRect);
                                    return;

                                case eDD__State.Dragging:

                                    switch (DD__getStateDraggable)
                                    {
                                        case eDD__StateDraggable.selectRect:
                                            {
                                                if (topMostBase == null)
                                                {
                                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} topmostbase is null"); }
                                                    DD__Clear(indent);
                                                    return;
                                                }

                                                if (Rect_MouseMove == null)
                                                {
                                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} Rect_MouseMove is null"); }
                                                    return;
                                                }

                                                if (debug_DD)
                                                {
                                                    DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   pt: {touchedPt}");
                                                }

                                                var sel_rect = new MyRectangle(Rect_MouseMove, null);
                                                if (isNonZero(offset_pt))
                                                {
                                                    if (sel_rect != null)
                                                    {
                                                        sel_rect.X -= offset_pt.X;
                                                        sel_rect.Y -= offset_pt.Y;
                                                    }
                                                    setRect_MouseMove(indent, new MyRectangle(sel_rect, null));
                                                }

                                                if (topMostBase is MyDrawnShape)
                                                {
                                                    topMostBase = topMostBase.Get_myDrawing(false);
                                                }

                                                MyView_Stk.handleSelection(indent, topMostBase, page, eqRow, eqRowCmt, comment, cell, offsetDiag, Rect_MouseMove, false, shifted, false, false);
                                                topMostBase.WhichCursor = eCursorLoc.Right;
                                                setNew_ActiveNode(indent, topMostBase);
                                                MyView_Stk.setSelRect_Pt_topLeft(indent, Rect_MouseMove.TopLeft);
                                                MyView_Stk.setSelRect_Pt_botRight(indent, Rect_MouseMove.BottomRight);
                                                Set_Selected(indent, cell, 0, false, false);
                                                return;
                                            }

                                        case eDD__StateDraggable.selectRect_TL:
                                        case eDD__StateDraggable.selectRect_BR:
                                            {
                                                if (topMostBase == null)
                                                {
                                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} topmostbase is null"); }
                                                    DD__Clear(indent);
                                                    return;
                                                }

                                                MyPoint origPt;
                                                MyPoint destPt;
                                                if (DD__isStateDraggable(eDD__StateDraggable.selectRect_TL))
                                                {
                                                    destPt = new MyPoint(selectionRect_BotRt);
                                                    origPt = new MyPoint(touchedPt);
                                                }
                                                else
                                                {
                                                    origPt = new MyPoint(selectionRect_TopLt);
                                                    destPt = new MyPoint(touchedPt);
                                                }

                                                int x = Math.Min(origPt.X, destPt.X);
                                                int y = Math.Min(origPt.Y, destPt.Y);
                                                int w = Math.Abs(destPt.X - origPt.X);
                                                int h = Math.Abs(destPt.Y - origPt.Y);
                                                setRect_MouseMove(indent, new MyRectangle(x, y, w, h));

                                                if (debug_DD)
                                                {
                                                    DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   pt: {touchedPt}");
                                                }

                                                if (topMostBase is MyDrawnShape)
                                                {
                                                    topMostBase = topMostBase.Get_myDrawing(false);
                                                }

                                                MyView_Stk.handleSelection(indent, topMostBase, page, eqRow, eqRowCmt, comment, cell, offsetDiag, Rect_MouseMove, false, shifted, false, false);
                                                topMostBase.WhichCursor = eCursorLoc.Right;
                                                setNew_ActiveNode(indent, topMostBase);
                                                MyView_Stk.setSelRect_Pt_topLeft(indent, Rect_MouseMove.TopLeft);
                                                MyView_Stk.setSelRect_Pt_botRight(indent, Rect_MouseMove.BottomRight);
                                                Set_Selected(indent, cell, 0, false, false);
                                                return;
                                            }
                                    }
                                    return;
                            }
                            return;
                        #endregion Panning (replacing)

                        #region TouchDown (replacing)
                        case eDD__Event.TouchDown:

                            if (topMostBase == null)
                            {
                                if (debug_DD)
                                {
                                    DebugStuff.MyDebug.DPrint($"{indent}Nothing touched, do nothing");
                                }

                                DD__Clear(indent);
                                return;
                            }

                            if (DD__TT_OpMenu.isTT_Reduce_Frac || DD__TT_OpMenu.isTT_Reduce_Sqrt)
                            {
                                if (DD__Debug)
                                {
                                    DebugStuff.MyDebug.DPrint($"{indent}{theEvent} DD__TTDiag_ReplaceOnTouch ignore the down");
                                }

                                return;
                            }

                            if ((op != null) && (rowStk != null))
                            {
                                // ignore further downs is important b/c the next clk can close the xray, and re-open it, 
                                // and make an overlay with the next row 
                                if (DD__Debug)
                                {
                                    DebugStuff.MyDebug.DPrint($"{indent}{theEvent} tt_diag clicked, ignore the down");
                                }

                                return;
                            }

                            if (DD__Debug)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent}{theEvent} DD__DoingReplace");
                            }

                            // START OF THE DRAG SEQUENCE !!!!!
                            if ((cell != null) && (drawing != null))
                            {
                                DD__setState(indent, eDD__State.DownOn_Node);
                                DD__setStateDraggable(indent, eDD__StateDraggable.drawingCell);

                                DD__DraggedStuff.setDrawingCell(indent, cell);

                                setSelected_Drawing(indent, Selected_Drawing, false);
                                return;
                            }

                            if ((topMostBase is MyNode) || (topMostBase is MyCell))
                            {
                                DD__setState(indent, eDD__State.DownOn_Node);

                                // 'idling' in this state means we could be selecting a row (to delete/XML/clipboard), a cell or multiple cells (for clibboard),
                                // or multiple rows for some 'ops' (i.e. cap. prof. analysis), etc.
                                DD__setStateDraggable(indent, eDD__StateDraggable.selectRect);

                                // get ready to start the selection rectangle
                                setRect_MouseMove(indent, null);
                                clrSelRect_TopBottom(indent);
                            }
                            return;
                        #endregion TouchDown (replacing)

                        #region TouchUp (replacing)
                        case eDD__Event.TouchUp:
                            {
                                if (DD__Debug) { DebugStuff.MyDebug.DPrint($"{indent}{theEvent} Need Target (TT diag is open at this point) tt: '{op?.namedPtr}'  row: '{rowStk?.namedPtr}'"); }

                                if (topMostBase == null)
                                {
                                    if (debug_DD)
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent}Nothing touched, do nothing");
                                    }

                                    DD__Clear(indent);
                                    return;
                                }

                                // TOUCHING ON THE TT DIAG
                                if ((op != null) && (rowStk != null))
                                {
                                    if (DD__Debug)
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent}{theEvent} Clicked on TT diag, row: {rowStk.myRow}");
                                    }

                                    if (op.isDoIt_Button(indent, rowStk))
                                    {
                                        page?.Page_UndoXmlList_Append(indent);
                                        op.DoItButton(indent, theEvent, MyOp.eTouchType.touchUp, false, (APP.doShift | shifted));
                                        return;
                                    }

                                    if (!op.onClick(indent, rowStk))
                                    {
                                        // sets the DD__Target_xxx if we clicked something dropable in this row
                                        MyToolTip.setCurrentRow(indent, rowStk, MyOp.eTouchType.touchUp);
                                    }
                                    return;
                                }

                                if ((!DD__isState(eDD__State.Dragging))
                                   && !DD__OPMenu_Cursor
                                   && MyView_Stk.handleToggleSelection(indent, topMostBase, debug_DD))
                                {
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}handled selection {topMostBase?.namedPtr}"); }
                                }

                                if (topMostBase is MyNode)
                                {
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}lb.myType.isMyNode  {topMostBase?.namedPtr}"); }

                                    ((MyNode)topMostBase).MyNode_Tapped(indent, touchedPt, shifted);
                                    break;
                                }

                                if (!(topMostBase is MyStack))
                                {
                                    break;
                                }

                                if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}isMyStack  {topMostBase?.namedPtr}"); }

                                if (rel_pt_out == null) { break; }

                                if (cell != null)
                                {
                                    clrCell_Highlight_ifDifferent(indent, cell);
                                    clrComment_Highlight_ifDifferent(indent, comment);
                                    var cell_side = getCellSideTouched(indent, cell, rel_pt_out);

                                    if (debug_DD)
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(cell)} select the cell and pick a cursor on side: {cell_side}      {offset_pt}");
                                    }

                                    var cell_cursor = cell.GetCursorFar(indent, cell_side, false);
                                    Set_NewActiveNode(indent, cell_cursor);
                                    break;
                                }

                                if (comment == null) { break; }

                                setSelected_Cell(indent, null);
                                setSelected_MyComment(indent, comment, kNotShifted);

                                var sel_side = eCursorLoc.Right;

                                if (debug_DD)
                                {
                                    DebugStuff.MyDebug.DPrint($"{indent}{topMostBase?.namedPtr} select the eqCmt and pick a cursor on side: {sel_side}      {offset_pt}");
                                }

                                var cursor = comment.GetCursorFar(indent, sel_side, false);
                                Set_NewActiveNode(indent, cursor);
                                break;
                            }
                        #endregion TouchUp (replacing)

                        default:
                            break;
                    }
                }
                else
                {
                    switch (theEvent)
                    {
                        case eDD__Event.Timer:
                            DebugStuff.MyDebug.DoAssert(false, "This is no longer implemented here");
                            return;

                        case eDD__Event.Panning:

                            if (DD__isStateDraggable(eDD__StateDraggable.freeDraw))
                            {
                                MyDrawnShape.currentFreeDrawShape?.FreeDraw(indent, rel_pt_out, false);
                                return;
                            }

                            if (DD__isStateDraggable(eDD__StateDraggable.freeDraw_erase))
                            {
                                MyDrawnShape.currentFreeDrawShape?.FreeDrawErase(indent, rel_pt_out, false);
                                return;
                            }

                            if (DD__Debug)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent}{theEvent}       OpMenu_Open  ignore this");
                            }
                            return;

                        case eDD__Event.TouchDown:

                            if (topMostBase == null)
                            {
                                if (debug_DD)
                                {
                                    DebugStuff.MyDebug.DPrint($"{indent}Nothing touched, do nothing");
                                }

                                DD__Clear(indent);
                                return;
                            }

                            if ((op != null) && (rowStk != null))
                            {
                                if (DD__Debug)
                                {
                                    DebugStuff.MyDebug.DPrint($"{indent}{theEvent} tt_diag clicked, ignore the down");
                                }
                                return;
                            }

                            if (DD__Debug)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent}{theEvent} Need Target (TT diag is open at this point) {Dynamics.NamedPtr(topMostBase)}   rowStk: '{rowStk?.namedPtr}'");
                            }
                            break;

                        #region TouchUp (op menu open)
                        case eDD__Event.TouchUp:
                            {
                                if (DD__Debug)
                                {
                                    DebugStuff.MyDebug.DPrint($"{indent}{theEvent} Need Target (TT diag is open at this point) tt: '{op?.namedPtr}'  row: '{rowStk?.namedPtr}'");
                                }

                                if (topMostBase == null)
                                {
                                    if (debug_DD)
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent}Nothing touched, do nothing");
                                    }
                                    return;
                                }

                                if ((op != null) && (rowStk != null))
                                {
                                    if (DD__Debug)
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent}{theEvent} toolTip: {op.namedPtr}");
                                    }

                                    if (!op.onClick(indent, rowStk))
                                    {
                                        // sets the DD__Target_xxx if we clicked something dropable in this row
                                        MyToolTip.setCurrentRow(indent, rowStk, MyOp.eTouchType.touchUp);
                                    }

                                    if (DD__Debug)
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent}{theEvent} Clicked on TT diag, row: {rowStk.myRow}:{rowStk.myCol}");
                                    }

                                    if (DD__TTDiag_isClose)
                                    {
                                        DD__Clear(indent);
                                    }
                                    return;
                                }

                                if (MyOp.DD__OpMenuReason == MyOp.eOMReason.drawing)
                                {
                                    if (drawnShape != null)
                                    {
                                        rel_pt_out = MyBase.CalcLoc_Drawing(indent, drawnShape);
                                    }
                                    else if (topMostBase is MyDrawing)
                                    {
                                        // the touch is in the row's coordinates; shapes are placed in the drawing's
                                        rel_pt_out -= topMostBase.myLoc_Copy;
                                    }

                                    DD__setSavedRelativePt(indent, rel_pt_out);

                                    if (DD__OPMenu_wantPasteShape)
                                    {
                                        page?.Page_UndoXmlList_Append(indent);
                                        DD__OPMenu_DoIt(indent, theEvent, MyOp.eTouchType.touchUp, ctrlDown, shifted);
                                    }
                                    return;
                                }

                                if (DD__Debug)
                                {
                                    DebugStuff.MyDebug.DPrint($"{indent}{theEvent} doing: {MyOp.DD__OpMenuReason}");
                                }

                                if (DD__getNewTarget(indent, touchedPt, ctrlDown))
                                {
                                    if (DD__Debug)
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent}{theEvent} Here: {MyOp.DD__OpMenuReason}");
                                    }

                                    if (!MyForms.Form_Editor.CheckHavePermission(indent, getTopmostMyPage(), false))
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent} read only file, do nothing");
                                        return;
                                    }

                                    if (DD__Debug)
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent}{theEvent} doing: {MyOp.DD__OpMenuReason}");
                                    }

                                    if (DD__OPMenu_Doing_row)
                                    {
                                        if (DD__Target_Type == eDD__Target_Type.Row)
                                        {
                                            touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Paste Row"));

                                            DD__Target_Row = eqRow;
                                            if (DD__Debug)
                                            {
                                                DebugStuff.MyDebug.DPrint($"{indent}{theEvent} Need Target over new row {Selected_EqRow?.namedPtr}");
                                            }

                                            page?.Page_UndoXmlList_Append(indent);

                                            DD__haveTargetDoPaste(indent, MyBase.getNonNull(eqRow, eqRowCmt), cell, false, false, false, shifted, ctrlDown);

                                            Clr_AllClipBoards_xml(indent, true);
                                            return;
                                        }

                                        if (DD__Target_Type == eDD__Target_Type.MB)
                                        {
                                            touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Paste"));
                                            page?.Page_UndoXmlList_Append(indent);
                                            DD__haveTargetDoPaste(indent, MyBase.getNonNull(eqRow, eqRowCmt), cell, false, false, false, shifted, ctrlDown);
                                            return;
                                        }

                                        if (DD__Target_Type == eDD__Target_Type.Drawing)
                                        {
                                            touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Paste Drawing"));

                                            page?.Page_UndoXmlList_Append(indent);

                                            // save where we want to paste into
                                            DD__setSavedRelativePt(indent, rel_pt_out);

                                            DD__haveTargetDoPaste(indent, MyBase.getNonNull(eqRow, eqRowCmt, eqRowDrw), cell, false, false, false, out bool didIt, shifted, ctrlDown);
                                            if (didIt && (topMostBase is MyDrawnShape) && ((MyDrawnShape)topMostBase).isTextBox)
                                            {
                                                if (DD__Debug) { MyDebug.DPrint($"{indent}{theEvent} replacing text box: {(topMostBase as MyDrawnShape)?.namedPtr}"); }
                                                ((MyDrawnShape)topMostBase).RemoveMe(indent, false);
                                                return;
                                            }
                                        }
                                        else if (DD__Target_Type == eDD__Target_Type.DrwTxtBox)
                                        {
                                            touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Paste into DrawingTextBox (eGrid)"));

                                            page?.Page_UndoXmlList_Append(indent);

                                            // save where we want to paste into
                                            DD__setSavedRelativePt(indent, rel_pt_out);

                                            DD__haveTargetDoPaste(indent, drawnShape, MyBase.getNonNull(matrixCell, cell), false, false, false, out bool didIt, shifted, ctrlDown);
                                            if (didIt && (topMostBase is MyDrawnShape) && ((MyDrawnShape)topMostBase).isTextBox)
                                            {
                                                if (DD__Debug) { MyDebug.DPrint($"{indent}{theEvent} replacing text box: {(topMostBase as MyDrawnShape)?.namedPtr}"); }
                                                ((MyDrawnShape)topMostBase).RemoveMe(indent, false);
                                                return;
                                            }
                                        }
                                        else if (DD__Target_Type == eDD__Target_Type.Selection)
                                        {
                                            touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Paste"));

                                            page?.Page_UndoXmlList_Append(indent);

                                            DD__haveTargetDoPaste(indent, MyBase.getNonNull(eqRow, eqRowCmt), cell, false, false, false, shifted, ctrlDown);
                                            return;
                                        }
                                        else if (DD__Target_Type == eDD__Target_Type.DrwGraphGrid)
                                        {
                                            touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Paste into DrawingTextBox (eGrid)"));

                                            page?.Page_UndoXmlList_Append(indent);

                                            // save where we want to paste into
                                            DD__setSavedRelativePt(indent, rel_pt_out);

                                            MyBase temp = DD__Target_GraphGrid;

                                            DD__haveTargetDoPaste(indent, DD__Target_GraphGrid, cell, false, false, false, out bool didIt, shifted, ctrlDown);
                                            drawing.Selected_DrawnShapes__Add(indent, temp);
                                            if (didIt && (topMostBase is MyDrawnShape) && ((MyDrawnShape)topMostBase).isTextBox)
                                            {
                                                if (DD__Debug) { MyDebug.DPrint($"{indent}{theEvent} replacing text box: {(topMostBase as MyDrawnShape)?.namedPtr}"); }
                                                ((MyDrawnShape)topMostBase).RemoveMe(indent, false);
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            if (DD__Debug) { MyDebug.DPrint($"{indent}{theEvent} Unknown target type: {DD__Target_Type}"); }
                                            DebugStuff.MyDebug.DoAssert(false, "Must have target if DD__getNewTarget returns true");
                                            return;
                                        }
                                    }
                                    else if (DD__OPMenu_Doing_cell_lt || DD__OPMenu_Doing_cell_rt || DD__OPMenu_Doing_selection || DD__OPMenu_Doing_selection_key || DD__OPMenu_Doing_matrix)
                                    {
                                        // this is a middle click - made for drag-n-drop basically   DRAG_N_DROP
                                        if (!DD__OPMenu_Cursor)
                                        {
                                            if (DD__Target_Type == eDD__Target_Type.MB)
                                            {
                                                touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Paste"));
                                                page?.Page_UndoXmlList_Append(indent);
                                                DD__haveTargetDoPaste(indent, MyBase.getNonNull(eqRow, eqRowCmt), cell, false, false, false, shifted, ctrlDown);
                                                return;
                                            }

                                            if (DD__Target_Type == eDD__Target_Type.Selection)
                                            {
                                                touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Paste"));
                                                page?.Page_UndoXmlList_Append(indent);
                                                DD__haveTargetDoPaste(indent, MyBase.getNonNull(eqRow, eqRowCmt), cell, false, false, false, shifted, ctrlDown);
                                                return;
                                            }

                                            if (DD__Target_Type == eDD__Target_Type.Drawing)
                                            {
                                                touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Paste into Drawing"));
                                                page?.Page_UndoXmlList_Append(indent);
                                                DD__setSavedRelativePt(indent, rel_pt_out);
                                                DD__haveTargetDoPaste(indent, MyBase.getNonNull(eqRow, eqRowCmt, eqRowDrw), cell, false, false, false, out bool pastedDrawing, shifted, ctrlDown);
                                                return;
                                            }

                                            if (DD__Target_Type == eDD__Target_Type.DrwTxtBox)
                                            {
                                                touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Paste into Drawing Text Box (eGrid)"));
                                                page?.Page_UndoXmlList_Append(indent);
                                                DD__setSavedRelativePt(indent, rel_pt_out);
                                                DD__haveTargetDoPaste(indent, DD__Target_DrwTextBox.Get_myDrawnShape(false), cell, false, false, false, out bool didIt, shifted, ctrlDown);
                                                if (didIt && (topMostBase is MyDrawnShape) && ((MyDrawnShape)topMostBase).isTextBox)
                                                {
                                                    if (DD__Debug) { MyDebug.DPrint($"{indent}{theEvent} replacing text box: {(topMostBase as MyDrawnShape)?.namedPtr}"); }
                                                    ((MyDrawnShape)topMostBase).RemoveMe(indent, false);
                                                    return;
                                                }
                                            }
                                            else if (DD__Target_Type == eDD__Target_Type.DrwGraphGrid)
                                            {
                                                touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Paste into Drawing Text Box (eGrid)"));
                                                page?.Page_UndoXmlList_Append(indent);
                                                DD__setSavedRelativePt(indent, rel_pt_out);

                                                MyBase graphGrid = DD__Target_GraphGrid;
                                                DD__haveTargetDoPaste(indent, DD__Target_GraphGrid, cell, false, false, false, out bool pastedGrid, shifted, ctrlDown);
                                                drawing.Selected_DrawnShapes__Add(indent, graphGrid);
                                                return;
                                            }
                                            else if (DD__Debug)
                                            {
                                                DebugStuff.MyDebug.DPrint($"{indent}{theEvent} Unknown target type: {DD__Target_Type}");
                                                return;
                                            }
                                        }
                                        else if (DD__Debug)
                                        {
                                            DebugStuff.MyDebug.DPrint($"{indent}{theEvent} Unknown target type: {DD__Target_Type}");
                                            return;
                                        }
                                    }
                                    else if (DD__OPMenu_Doing_comment)
                                    {
                                        if (DD__Target_Type == eDD__Target_Type.Row)
                                        {
                                            string cmtXml = DD__CmtXml;
                                            if (isValid(cmtXml))
                                            {
                                                cmtXml = $"<my_eqrow_cmt>{kEmptyLabel}<my_eq_cmt>{cmtXml}</my_eq_cmt>  </my_eqrow_cmt>";
                                            }
                                            else
                                            {
                                                cmtXml = kEmptyCmtRow;
                                            }

                                            touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Insert Comment"));

                                            addMyToDo(indent, eToDo.eInsert_RowCmt, cmtXml, MyBase.getNonNull(eqRow, eqRowCmt, eqRowDrw, eqRow));

                                            // we did place or not place - either way, clear what we have
                                            DD__Clear(indent);
                                        }

                                        if (DD__Target_Type == eDD__Target_Type.MB)
                                        {
                                            page?.Page_UndoXmlList_Append(indent);

                                            if (DD__TT_OpMenu?.isTT_InsertRowIntoCmt == true)
                                            {
                                                DD__haveTargetDoPaste(indent, MyBase.getNonNull(eqRow, eqRowCmt), cell, false, false, false, shifted, ctrlDown);
                                                Clr_AllClipBoards_xml(indent, true);
                                            }
                                            else if (eqRowCmt != null)
                                            {
                                                touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Insert Comment."));
                                                DD__haveTargetDoPaste(indent, MyBase.getNonNull(eqRow, eqRowCmt), cell, false, false, false, shifted, ctrlDown);
                                                Clr_AllClipBoards_xml(indent, true);
                                            }
                                            else if (rowNote != null)
                                            {
                                                touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Insert Row Note"));
                                                DD__haveTargetDoPaste(indent, MyBase.getNonNull(eqRow, eqRowCmt), cell, false, false, false, shifted, ctrlDown);
                                                Clr_AllClipBoards_xml(indent, true);
                                            }
                                            else
                                            {
                                                string cmtXml = DD__CmtXml;
                                                if (isValid(cmtXml))
                                                {
                                                    cmtXml = $"<my_eqrow_cmt>{kEmptyLabel}<my_eq_cmt>{cmtXml}</my_eq_cmt>  </my_eqrow_cmt>";
                                                }
                                                else
                                                {
                                                    cmtXml = kEmptyCmtRow;
                                                }

                                                touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Insert new Comment Row"));

                                                addMyToDo(indent, eToDo.eInsert_RowCmt, cmtXml, MyBase.getNonNull(eqRow, eqRowCmt, eqRowDrw, eqRow));
                                            }

                                            DD__Clear(indent);
                                            return;
                                        }

                                        if (DD__Target_Type == eDD__Target_Type.DrwTxtBox)
                                        {
                                            SendMsgBox_OK(indent, $"Paste from comment into ","grid text box not allowed");
                                            return;
                                        }

                                        if (DD__Target_Type == eDD__Target_Type.DrwGraphGrid)
                                        {
                                            SendMsgBox_OK(indent, $"Paste from comment into ","grid text box not allowed");
                                            return;
                                        }

                                        if (DD__Target_Type == eDD__Target_Type.Drawing)
                                        {
                                            touchAnnotate_Add(indent, Shifted_msg(shifted, "Touch to Insert into drawing"));
                                            page?.Page_UndoXmlList_Append(indent);

                                            // save where we want to paste into
                                            DD__setSavedRelativePt(indent, rel_pt_out);

                                            DD__haveTargetDoPaste(indent, MyBase.getNonNull(eqRow, eqRowCmt, eqRowDrw), cell, false, false, false, out bool didIt, shifted, ctrlDown);
                                            if (didIt && (topMostBase is MyDrawnShape) && ((MyDrawnShape)topMostBase).isTextBox)
                                            {
                                                if (DD__Debug) { MyDebug.DPrint($"{indent}{theEvent} replacing text box: {(topMostBase as MyDrawnShape)?.namedPtr}"); }
                                                ((MyDrawnShape)topMostBase).RemoveMe(indent, false);
                                            }

                                            DD__Clear(indent);
                                        }
                                    }
                                    return;
                                }

                                DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent}{theEvent} Target not found");
                                break;
                            }
                        #endregion TouchUp (op menu open)

                        default:
                            break;
                    }
                }

                if (DD__Debug)
                {
                    DebugStuff.MyDebug.DPrint($"{indent}{theEvent} Need Target or dragging done:  ***********************");
                }
                return;
            }

            //=======================================================================
            // PASTE A WAITING CLIPBOARD AT THE TOUCHED ROW
            //=======================================================================
            if ((theEvent == eDD__Event.TouchUp) && !doForcedMoving
                && (isValid(ClipBoard_eqRow_xml) || isValid(ClipBoard_multiRow_xml) || isValid(ClipBoard_Cmt_xml) || isValid(ClipBoard_Drawing_xml) || isValid(ClipBoard_Shapes_xml)))
            {
                MyBase pasteRow = MyBase.getNonNull(eqRow, eqRowCmt, eqRowDrw);
                if (pasteRow != null)
                {
                    if (!MyForms.Form_Editor.CheckHavePermission(indent, page, false))
                    {
                        DebugStuff.MyDebug.DPrint($"{indent} read only file, do nothing");
                        if (!shifted)
                        {
                            Clr_AllClipBoards_xml(indent, true);
                        }
                    }
                    else
                    {
                        MyForms.Form_Editor.PasteAtCursor(indent, pasteRow, rel_pt_out, false, shifted, drawing);
                    }
                    return;
                }
            }

            //=====================================================
            // HANDLE DIFFERENT EVENTS
            //=====================================================
            switch (theEvent)
            {
                #region TIMER

                case eDD__Event.Timer:

                    if (doForcedPalm || doForcedPan || doForcedScrolling || doForcedScrollHorz)
                    {
                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}doing forced somthing, just bail out "); }
                        break;
                    }

                    switch (DD__getState)
                    {
                        // These are needed to open the OpMenu on a touch-hold
                        case eDD__State.DownOn_EqRowCmt:
                        case eDD__State.DownOn_EqCell:
                        case eDD__State.DownOn_RN_Resize:
                        case eDD__State.DownOn_Node:
                        case eDD__State.DownOn_Drawing:
                        case eDD__State.DownOn_Shape:
                            if (hasMouse && !Allow_TouchHold_LeftClk)
                            {
                                if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} ignore touch-hold if have mouse "); }
                            }
                            else if (Allow_TouchHold_LeftClk)
                            {
                                DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent} open the opMenu from here {DD__getState}");
                                setActiveNode(indent, null);
                                MyForms.Form_Editor.Button_OpMenu(indent, topMostBase);
                                DD__setTouchHoldDownAt(indent, 0);
                            }
                            break;

                        case eDD__State.NeedTarget:

                            DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent}shouldn't be here due to new TT_diag mode: //TT-based-DDrop  ");

                            DebugStuff.MyDebug.DoAssert(false, "shouldn't be here due to new TT_diag mode: //TT-based-DDrop  ");
                            break;

                        case eDD__State.Dragging:

                            // do nothing
                            if (debug_DD)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent} dragging do nothing on timer ");
                            }
                            break;

                        default:

                            if (DD__TimeStopped_delta >= kDelta_TargetAquired_sec)
                            {
                                if (debug_DD)
                                {
                                    DebugStuff.MyDebug.DPrint($"{indent}topMostBase: '{topMostBase?.namedPtr}'   DD__State: '{DD__getState}'        call getCopyToDrag");
                                }

                                if ((shape != null) || (grabBar != null) || (resizeBut != null) || (drawingResizeBut != null) || (drawingAutoRszBut != null))
                                {
                                    // do nothing, remain in 'holdDown' state. Otherwise we do an auto-open op menu unexpectedly
                                    if (debug_DD)
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent}over somthing dragable, don't do the OpMenu");
                                    }
                                }
                                else
                                {
                                    if (DD__OpMenu_getCopy(indent, topMostBase, page, rel_pt_out, out var it_selList, debug_DD))
                                    {
                                        if (DD__OpMenu_Open(indent, MyBase.getNonNull(eqRow, eqRowCmt, drawing), false, false))
                                        {
                                            DD__setState(indent, eDD__State.NeedTarget);
                                            DD__setStateDraggable(indent, eDD__StateDraggable.op_menu);
                                        }
                                        else
                                        {
                                            DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent}Could not modify copy to paste:  {ActiveNode?.namedPtr}");
                                        }

                                        if (debug_DD)
                                        {
                                            MyDebug.DPrint($"{indent}DD__State: '{DD__getState}'       Have copy, set first state");
                                        }
                                    }
                                    else
                                    {
                                        DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent}Could not get copy:  {ActiveNode?.namedPtr}");
                                    }
                                }
                            }
                            break;
                    }
                    break;

                #endregion TIMER

                #region TouchDown

                case eDD__Event.TouchDown:
                    {
                        DD__OverDrawing = (drawing != null);

                        if (topMostBase == null)
                        {
                            if (debug_DD)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent}Nothing touched, do nothing");
                            }

                            DD__Clear(indent);
                            return;
                        }

                        if (page != null)
                        {
                            if (doForcedPalm)
                            {
                                if (logDiag?.Get_myLogDiagWin(false)?.dragAllowed == true)
                                {
                                    DD__setState(indent, eDD__State.Dragging);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.grabBar);
                                    DD__DraggedStuff.setDraggedPage(indent, logDiag);
                                }
                                keyBehavior = eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
                            }
                            else if (doForcedPan)
                            {
                                DD__setState(indent, eDD__State.Dragging);
                                DD__setStateDraggable(indent, eDD__StateDraggable.pan);
                                DD__DraggedStuff.setDraggedPage(indent, logDiag);
                                keyBehavior = eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
                            }
                            else if (doForcedScrolling)
                            {
                                DD__setState(indent, eDD__State.Dragging);
                                if (isPhone_ReadOnly)
                                {
                                    DD__setStateDraggable(indent, eDD__StateDraggable.scroll_2D);
                                }
                                else
                                {
                                    DD__setStateDraggable(indent, eDD__StateDraggable.scroll);
                                }
                                DD__DraggedStuff.setDraggedPage(indent, logDiag);
                                keyBehavior = eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
                            }
                            else if (doForcedScrollHorz)
                            {
                                DD__setState(indent, eDD__State.Dragging);
                                DD__setStateDraggable(indent, eDD__StateDraggable.scrollHorz);
                                DD__DraggedStuff.setDraggedPage(indent, logDiag);
                                keyBehavior = eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
                            }
                        }

                        if (!doForcedPalm && !doForcedPan && !doForcedScrolling && !doForcedScrollHorz && !DD__isStateDraggable(eDD__StateDraggable.drawingLeaderLine))
                        {
                            if (debug_DD)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getStateStr}     ");
                            }

                            bool alreadyDraggingPage = DD__isState(eDD__State.Dragging)
                                && (DD__isStateDraggable(eDD__StateDraggable.freeDraw) || DD__isStateDraggable(eDD__StateDraggable.freeDraw_erase)
                                    || DD__isStateDraggable(eDD__StateDraggable.grabBar) || DD__isStateDraggable(eDD__StateDraggable.scroll)
                                    || DD__isStateDraggable(eDD__StateDraggable.scroll_2D) || DD__isStateDraggable(eDD__StateDraggable.pan)
                                    || DD__isStateDraggable(eDD__StateDraggable.scrollHorz));

                            if (!alreadyDraggingPage && !DD__isState(eDD__State.DownOn_SelectRect_TL) && !DD__isState(eDD__State.DownOn_SelectRect_BR))
                            {
                                // START OF THE DRAG SEQUENCE !!!!!
                                if (shape != null)
                                {
                                    if ((drawing != null) && (Selected_Drawing != drawing))
                                    {
                                        UnSelectForm(indent, null, null, false);
                                        setSelected_Drawing(indent, drawing, false);
                                    }

                                    if (shape.cursorTouched == null)
                                    {
                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getStateStr}     shape.cursorTouched == null"); }
                                    }
                                    else
                                    {
                                        DD__DownOnThisShape = shape;
                                        MyPoint orig_loc = DD__DownOnThisShape.myLoc_Copy;
                                        if (shape.myShape == MyBase.eDrawMode_Shape.eGrid)
                                        {
                                            orig_loc = drawing.getPtFromGrid(DD__DownOnThisShape.getGrid_fixed_X, DD__DownOnThisShape.getGrid_fixed_Y, 0);
                                        }
                                        DD__DownOnThisShape.setmyOriginalLoc(indent, orig_loc);

                                        if (isValid(drawing.Selected_Shapes, 1))
                                        {
                                            var selIter = new MyForEach<MyBase>(drawing.Selected_Shapes.ToArray(), false, -1);
                                            while (selIter.inRange)
                                            {
                                                var sel_shape = (MyDrawnShape)selIter.current;
                                                MyPoint sel_loc = sel_shape.myLoc_Copy;
                                                if (sel_shape.myShape == MyBase.eDrawMode_Shape.eGrid)
                                                {
                                                    sel_loc = Selected_Drawing.getPtFromGrid(sel_shape.getGrid_fixed_X, sel_shape.getGrid_fixed_Y, 0);
                                                }
                                                sel_shape.setmyOriginalLoc(indent, sel_loc);
                                                selIter.next();
                                            }
                                        }

                                        DD__setState(indent, eDD__State.DownOn_Shape, touchedPt);
                                        DD__setStateDraggable(indent, doLine ? eDD__StateDraggable.drawingNoteLine : eDD__StateDraggable.selectRect);
                                        DD__DownOnThisMB = drawing;
                                        DD__DownOnThisNode = shape;
                                    }
                                }
                                else if (resizeBut != null)
                                {
                                    page?.Get_myPageDiag(false)?.setisCascaded(indent, false);
                                    DD__DraggedStuff.setResizeBut(indent, resizeBut);
                                    DD__setState(indent, eDD__State.Dragging);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.resizeBut);
                                }
                                else if (rowNoteResizeBut != null)
                                {
                                    page?.Get_myPageDiag(false)?.setisCascaded(indent, false);
                                    DD__DraggedStuff.setRowNoteResizeBut(indent, rowNoteResizeBut);
                                    DD__setState(indent, eDD__State.Dragging);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.rn_resize);
                                }
                                else if (drawingResizeBut != null)
                                {
                                    DD__DraggedStuff.setDrawing(indent, drawing);
                                    DD__setState(indent, eDD__State.Dragging);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.drawingBorder);
                                }
                                else if (button != null)
                                {
                                    var buttonNode = topMostBase?.GetChild_myNode();
                                    if (buttonNode != null)
                                    {
                                        ((MyNode)buttonNode).MyNode_Down(indent, touchedPt);
                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}button down: {Dynamics.NamedPtr(buttonNode)}"); }

                                        if (buttonNode.isRepeatable)
                                        {
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}set LB_Down_ForRepeatHandling  {Dynamics.NamedPtr(buttonNode)}"); }
                                            LB_Down_ForRepeat = buttonNode;
                                            LB_Down_ForRepeatHandling_pt = touchedPt;
                                        }
                                    }
                                }
                                else if (grabBar != null)
                                {
                                    if (logDiag != null)
                                    {
                                        DD__DraggedStuff.setDraggedPage(indent, logDiag);
                                        var logDiagWin = logDiag.Get_myLogDiagWin(false);
                                        if ((logDiagWin != null) && logDiagWin.dragAllowed)
                                        {
                                            DD__setState(indent, eDD__State.Dragging);
                                            DD__setStateDraggable(indent, eDD__StateDraggable.grabBar);
                                        }
                                    }
                                    keyBehavior = eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
                                }
                                else if (eqLabel != null)
                                {
                                    DD__setState(indent, eDD__State.DownOn_EqLabel);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.selectRect);
                                    setSelected_Cell(indent, null);
                                    setActiveNode(indent, null);
                                }
                                else if ((cell != null) && (cell.myCol == MyEqRow.kBal_myCol))
                                {
                                    getTopmostMyPage()?.Page_UndoXmlList_Append(indent);
                                    DD__setState(indent, eDD__State.DownOn_EqCell);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.equityCell);
                                    setActiveNode(indent, null);
                                }
                                else if (topMostBase is MyNode)
                                {
                                    DD__setState(indent, eDD__State.DownOn_Node, touchedPt);

                                    // 'idling' in this state means we could be selecting a row (to delete/XML/clipboard), a cell or multiple cells (for clibboard),
                                    // or multiple rows for some 'ops' (i.e. cap. prof. analysis), etc.
                                    DD__setStateDraggable(indent, doLine ? eDD__StateDraggable.drawingNoteLine : eDD__StateDraggable.selectRect);
                                    DD__DownOnThisNode = topMostBase;
                                    DD__DownOnThisMB = topMostBase.Get_myCell(false);

                                    // get ready to start the selection rectangle
                                    setRect_MouseMove(indent, null);
                                    clrSelRect_TopBottom(indent);

                                    ((MyNode)topMostBase).MyNode_Down(indent, touchedPt);
                                    if (topMostBase.isRepeatable)
                                    {
                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}set LB_Down_ForRepeatHandling  {Dynamics.NamedPtr(topMostBase)}"); }
                                        LB_Down_ForRepeat = topMostBase;
                                        LB_Down_ForRepeatHandling_pt = touchedPt;
                                    }
                                }
                                else if ((cell != null) && (drawing != null))
                                {
                                    DD__setState(indent, eDD__State.DownOn_Node, touchedPt);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.drawingCell);
                                    DD__DownOnThisMB = Selected_Drawing;

                                    // used for every mult-select of text boxes and cell resize which dont have mult-select by definition.
                                    DD__DraggedStuff.setDrawingCell(indent, cell);

                                    setSelected_Drawing(indent, Selected_Drawing, false);
                                    setActiveNode(indent, null);
                                }
                                else if (cell != null)
                                {
                                    DD__setState(indent, eDD__State.DownOn_Node, touchedPt);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.selectRect);
                                    DD__DownOnThisNode = (topMostBase is MyCell) ? null : topMostBase;
                                    setActiveNode(indent, null);
                                    DD__DownOnThisMB = cell;
                                }
                                else if (drawing != null)
                                {
                                    if (doBrackTop || doBrackBot || doLineBot || doEllipse || doRectangle || doNoteLeader)
                                    {
                                        DD__setStateDraggable(indent, doLine ? eDD__StateDraggable.drawingNoteLine : eDD__StateDraggable.selectRect);
                                        DD__setState(indent, eDD__State.DownOn_Node, touchedPt);
                                        DD__DownOnThisNode = topMostBase;
                                        setActiveNode(indent, null);
                                    }
                                    else
                                    {
                                        setSelected_Drawing(indent, drawing, false);
                                        setSelected_EqRowDrw(indent, drawing.Get_myEqRowDrw(false), shifted);

                                        if (topMostBase is MyDrawnShape)
                                        {
                                            DD__setStateDraggable(indent, doLine ? eDD__StateDraggable.drawingNoteLine : eDD__StateDraggable.selectRect);
                                            DD__setState(indent, eDD__State.DownOn_Shape, touchedPt);
                                            DD__DownOnThisNode = topMostBase;
                                        }
                                        else
                                        {
                                            DD__setState(indent, eDD__State.DownOn_Drawing, touchedPt);
                                            DD__DownOnThisNode = null;
                                        }

                                        setActiveNode(indent, null);
                                        DD__DownOnThisMB = drawing;
                                    }
                                }
                                else if (eqRow != null)
                                {
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(topMostBase)} select the whole row?"); }

                                    clrRow_Highlight_ifDifferent(indent, eqRow);
                                    DD__setState(indent, eDD__State.Idle);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.Idle);
                                    setActiveNode(indent, null);
                                }
                                else if (eqRowCmt != null)
                                {
                                    DD__setState(indent, eDD__State.DownOn_EqRowCmt, touchedPt);
                                    DD__DownOnThisNode = (topMostBase is MyEqRowCmt) ? null : topMostBase;
                                    setSelected_EqRowCmt(indent, eqRowCmt, kNotShifted);
                                    setActiveNode(indent, null);
                                }
                                else if (comment != null)
                                {
                                    DD__setState(indent, eDD__State.DownOn_EqRowCmt, touchedPt);
                                    DD__DownOnThisNode = (topMostBase is MyComment) ? null : topMostBase;
                                    setSelected_MyComment(indent, comment, kNotShifted);
                                    setActiveNode(indent, null);
                                }
                            }

                            if (doLine && !DD__isStateDraggable(eDD__StateDraggable.drawingNoteLine))
                            {
                                SendMsgBox_OK(indent, "To draw a Note Line", "touch a number/symbol", "Drag to another number/symbol.");
                            }
                        }
                        break;
                    }
                #endregion TouchDown

                #region TouchUpRightClk

                case eDD__Event.TouchUpRightClk:
                    {
                        if (doForcedPalm || doForcedPan || doForcedScrolling || doForcedScrollHorz)
                        {
                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}doing forced somthing, just bail out "); }
                            break;
                        }

                        if (!MyForms.Form_Editor.CheckHavePermission(indent, true))
                        {
                            // read only: just copy the whole row
                            MyBase rowToCopy = MyBase.getNonNull(eqRow, eqRowCmt, eqRowDrw, comment);
                            rowToCopy = MyBase.getNonNull(rowToCopy, drawing);
                            CopyWholeRow_OntoMultiRow(indent, rowToCopy);
                            break;
                        }

                        if (topMostBase is MyNode)
                        {
                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}lb.myType.isMyNode  {Dynamics.NamedPtr(topMostBase)} "); }
                            DebugStuff.MyDebug.DPrint($"{indent}APP.New_ActiveNode:  {Dynamics.NamedPtr(New_ActiveNode)}");
                        }
                        else if (topMostBase is MyStack)
                        {
                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}isMyStack  {Dynamics.NamedPtr(topMostBase)} "); }

                            if (rel_pt_out != null)
                            {
                                if (rowNote != null)
                                {
                                    clrCell_Highlight_ifDifferent(indent, cell);
                                    clrComment_Highlight_ifDifferent(indent, comment);
                                    var rowNoteCursor = rowNote.GetCursorFar(indent, eCursorLoc.Left, false);
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(rowNote)} select the rowNote and pick a cursor on left side "); }
                                    Set_NewActiveNode(indent, rowNoteCursor?.NextCursor(indent, eCursorLoc.Right, null, false));
                                }
                                else if (cell != null)
                                {
                                    clrCell_Highlight_ifDifferent(indent, cell);
                                    clrComment_Highlight_ifDifferent(indent, comment);
                                    var cellSide = getCellSideTouched(indent, cell, rel_pt_out);
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(topMostBase)} select the cell and pick a cursor on side: {cellSide}      {offset_pt}"); }
                                    var cellCursor = cell.GetCursorFar(indent, cellSide, false);
                                    Set_NewActiveNode(indent, cellCursor);
                                }
                                else if (textBox != null)
                                {
                                    setSelected_Cell(indent, null);
                                    setSelected_MyComment(indent, null, kNotShifted);
                                    setSelected_MyTextBox(indent, textBox);
                                    var textBoxSide = eCursorLoc.Right;
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(topMostBase)} select the textBox and pick a cursor on side: {textBoxSide}      {offset_pt}"); }
                                    textBox.myControl_TextBox?.HandleTouch(indent, null);
                                }
                                else if (comment != null)
                                {
                                    setSelected_Cell(indent, null);
                                    setSelected_MyComment(indent, comment, kNotShifted);
                                    var cmtSide = eCursorLoc.Right;
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(topMostBase)} select the eqCmt and pick a cursor on side: {cmtSide}      {offset_pt}"); }
                                    var cmtCursor = comment.GetCursorFar(indent, cmtSide, false);
                                    Set_NewActiveNode(indent, cmtCursor);
                                }
                            }
                            DebugStuff.MyDebug.DPrint($"{indent}APP.New_ActiveNode:  {Dynamics.NamedPtr(New_ActiveNode)}");
                        }

                        DebugStuff.MyDebug.DPrint($"{indent}APP.New_ActiveNode:  {Dynamics.NamedPtr(New_ActiveNode)}");
                        DebugStuff.MyDebug.DPrint($"{indent}APP.ActiveNode:      {Dynamics.NamedPtr(ActiveNode)}");

                        if (New_ActiveNode != null)
                        {
                            DebugStuff.MyDebug.DPrint($"{indent}APP.New_ActiveNode:  {Dynamics.NamedPtr(New_ActiveNode)}");
                            MyOp.setlastCursor(indent, (MyBase)New_ActiveNode);
                            setNew_ActiveNode(indent, null);
                            setActiveNode(indent, null);
                        }
                        else if (ActiveNode != null)
                        {
                            DebugStuff.MyDebug.DPrint($"{indent}APP.ActiveNode:  {ActiveNode.namedPtr}");
                            MyOp.setlastCursor(indent, ActiveNode);
                            setActiveNode(indent, null);
                        }

                        if (drawing != null)
                        {
                            setSelected_Drawing(indent, drawing, false);
                            DD__Source.setAll(indent, drawing);
                            MyOp.DD__setOpMenuReason(indent, MyOp.eOMReason.drawing, null);
                            DD__setSavedRelativePt(indent, rel_pt_out);

                            if (DD__OpMenu_Open(indent, eqRowDrw, true, false))
                            {
                                DD__setState(indent, eDD__State.NeedTarget);
                                DD__setStateDraggable(indent, eDD__StateDraggable.op_menu);
                            }
                            else
                            {
                                DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent}Could not modify copy to paste:  {ActiveNode?.namedPtr}");
                            }
                        }
                        else if (DD__OpMenu_getCopy(indent, topMostBase, page, rel_pt_out, out var copy_selList, debug_DD))
                        {
                            if (isValid(Selected_Row_List, 1))
                            {
                                MyForms.Form_Editor.CopySelOrCellOrCmt(indent, true, false);
                                addMyToDo(indent, eToDo.eRefreshMB, TopLevel_VS);
                            }
                            else if (DD__OpMenu_Open(indent, MyBase.getNonNull(eqRow, eqRowCmt), true, false))
                            {
                                DD__setState(indent, eDD__State.NeedTarget);
                                DD__setStateDraggable(indent, eDD__StateDraggable.op_menu);

                                var eqRowStk = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Equation_row);
                                if (eqRowStk != null)
                                {
                                    DD__TT_OpMenu.setCurrentRS_eq_or_row(indent, eqRowStk);
                                }
                                addMyToDo(indent, eToDo.eRefreshMB, DD__OpMenu_Diag);
                            }
                            else
                            {
                                DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent}Could not modify copy to paste:  {ActiveNode?.namedPtr}");
                            }
                        }
                        else if (eqRow != null)
                        {
                            setSelected_EqRow(indent, eqRow, kNotShifted);
                        }
                        break;
                    }
                #endregion TouchUpRightClk

                #region TouchUp

                case eDD__Event.TouchUp:
                    {
                        if (DD__Debug) { DebugStuff.MyDebug.DPrint($"{indent}{theEvent} handle touchUp here"); }

                        MyCell targetCell = null;
                        if (DD__Target_MB != null)
                        {
                            DebugStuff.MyDebug.DPrint($"{indent} {DD__Target_MB.namedPtr}");
                            if (targetCell == null) { targetCell = DD__Target_Info.Cell; }
                            DD__setTarget_MB(indent, null);
                        }
                        if (DD__Target_EqRow != null)
                        {
                            DebugStuff.MyDebug.DPrint($"{indent} {DD__Target_EqRow.namedPtr}");
                            if (targetCell == null) { targetCell = DD__Target_Info.Cell; }
                            DD__setTarget_EqRow(indent, null);
                        }
                        if (DD__Target_EqRowDrw != null)
                        {
                            DebugStuff.MyDebug.DPrint($"{indent} {DD__Target_EqRowDrw.namedPtr}");
                            if (targetCell == null) { targetCell = DD__Target_Info.Cell; }
                            DD__setTarget_EqRowDrw(indent, null);
                        }
                        if (DD__Target_SelList != null)
                        {
                            DebugStuff.MyDebug.DPrint($"{indent} {DD__Target_SelList.Count}");
                            if (targetCell == null) { targetCell = DD__Target_Info.Cell; }
                            DD__setTarget_SelList(indent, null, null);
                        }

                        if (page != null)
                        {
                            page.temp_NoteShape = null;
                            page.active_temp_NoteShape = null;
                        }

                        if (doSelectShape && (DD__isState(eDD__State.DownOn_Node) || DD__isState(eDD__State.DownOn_Shape)))
                        {
                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}Selecting Note Shapes"); }
                            page?.get_NoteShapesInSelected(indent, topMostBase);
                            return;
                        }

                        switch (DD__getState)
                        {
                            case eDD__State.NeedTarget:
                                if (debug_DD)
                                {
                                    DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getState}  ");
                                }
                                break;

                            case eDD__State.Dragging:

                                switch (DD__getStateDraggable)
                                {
                                    case eDD__StateDraggable.op_menu:
                                        if (drawing != null)
                                        {
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getState}     just leave as we do those real-time"); }
                                        }
                                        else
                                        {
                                            Dialog_Off(indent, DD__OpMenu_Diag);
                                        }
                                        break;

                                    case eDD__StateDraggable.equityCell:
                                        {
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} doing: {DD__getStateStr}"); }

                                            int delta_x = touchedPt.X - MyView_Stk.Orig_Global_Pt.X;
                                            if (eqRow != null)
                                            {
                                                MySection eqSection = section;
                                                if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} {delta_x}  moving Equality column:  "); }

                                                if (delta_x != 0)
                                                {
                                                    MyView_Stk.total_delta += delta_x;
                                                    eqSection.resizeForBalance(indent, delta_x, null);
                                                    MyView_Stk.setOrig_Pt(indent, touchedPt);
                                                    eqSection.Get_myView_Stk(false).CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
                                                    page?.Page_UndoXmlList_Append(indent);
                                                    DoAutoSave_Local(indent, null);
                                                    addMyToDo(indent, eToDo.eRefreshMB, eqSection.Get_myView_Stk(false));
                                                }
                                            }
                                            break;
                                        }

                                    case eDD__StateDraggable.grabBar:
                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} doing: {DD__getStateStr}:{DD__getStateDraggableStr}"); }
                                        if (DD__DraggedStuff.DraggedPage != null)
                                        {
                                            MyView_Stk.doDragPage(indent, touchedPt, DD__DraggedStuff.DraggedPage);
                                        }
                                        break;

                                    case eDD__StateDraggable.pan:
                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} doing: {DD__getStateStr}:{DD__getStateDraggableStr}"); }
                                        if (DD__DraggedStuff.DraggedPage != null)
                                        {
                                            MyView_Stk.doScrollPage_pan(indent, touchedPt, DD__DraggedStuff.DraggedPage);
                                        }
                                        break;

                                    case eDD__StateDraggable.scroll:
                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} doing: {DD__getStateStr}:{DD__getStateDraggableStr}"); }
                                        if (DD__DraggedStuff.DraggedPage != null)
                                        {
                                            MyView_Stk.doScrollPage_vert(indent, touchedPt, DD__DraggedStuff.DraggedPage);
                                        }
                                        DoAutoSave_Local(indent, null);
                                        MyForms.Form_Editor.BT_Clk__scrollVertBut(indent);
                                        break;

                                    case eDD__StateDraggable.scroll_2D:
                                        {
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} doing: {DD__getStateStr}:{DD__getStateDraggableStr}"); }
                                            if (DD__DraggedStuff.DraggedPage != null)
                                            {
                                                MyView_Stk.doScrollPage_vert(indent, touchedPt, DD__DraggedStuff.DraggedPage);
                                            }

                                            int delta_x = touchedPt.X - MyView_Stk.Orig_Global_Pt.X;
                                            if (eqRow != null)
                                            {
                                                MySection eqSection = section;
                                                if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} {delta_x}  moving Equality column:  "); }

                                                if (delta_x != 0)
                                                {
                                                    MyView_Stk.total_delta += delta_x;
                                                    eqSection.resizeForBalance(indent, delta_x, null);
                                                    MyView_Stk.setOrig_Pt(indent, touchedPt);
                                                    eqSection.Get_myView_Stk(false).CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
                                                    page?.Page_UndoXmlList_Append(indent);
                                                    DoAutoSave_Local(indent, null);
                                                }
                                            }
                                            DoAutoSave_Local(indent, null);
                                            addMyToDo(indent, eToDo.eRefreshMB, page?.Get_myView_Stk(false));
                                            break;
                                        }

                                    case eDD__StateDraggable.scrollHorz:
                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} doing: {DD__getStateStr}:{DD__getStateDraggableStr}"); }
                                        if (DD__DraggedStuff.DraggedPage != null)
                                        {
                                            MyPoint scrolled = MyView_Stk.doScrollPage_horz(indent, touchedPt, DD__DraggedStuff.DraggedPage);
                                            var pageRect = new MyRectangle(DD__DraggedStuff.DraggedPage.myRect, null);
                                            pageRect.X += scrolled.X;
                                            DD__DraggedStuff.DraggedPage?.Get_myLogDiagWin(false)?.myMove(indent, DD__DraggedStuff.DraggedPage.myLoc_Copy, pageRect.ToSize(), false, false, false);
                                        }
                                        addMyToDo(indent, eToDo.eRefreshMB, page?.Get_myView_Stk(false));
                                        break;

                                    case eDD__StateDraggable.resizeBut:
                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} doing: {DD__getStateStr}:{DD__getStateDraggableStr}"); }
                                        MyView_Stk.doResize(indent, touchedPt, DD__DraggedStuff.ResizeBut, false)?.setmyOriginalRect(indent, null);
                                        page?.Page_UndoXmlList_Append(indent);
                                        break;

                                    case eDD__StateDraggable.drawingBorder:
                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} doing: {DD__getStateStr}:{DD__getStateDraggableStr}"); }
                                        MyView_Stk.doDrawingResize(indent, touchedPt, DD__DraggedStuff.Drawing, true);
                                        page?.Page_UndoXmlList_Append(indent);
                                        DoAutoSave_Local(indent, null);
                                        break;

                                    case eDD__StateDraggable.drawingLeaderLine:
                                        if (page != null)
                                        {
                                            if ((topMostBase is MyNode) || (topMostBase is MyDrawnShape))
                                            {
                                                page?.AddNoteLeader(indent, topMostBase);
                                            }
                                            else if (page.temp_NoteShape__last != null)
                                            {
                                                page?.AddNoteShape(indent, page.temp_NoteShape__last);
                                            }
                                            else if (page.endMB__last != null)
                                            {
                                                page?.AddNoteLeader(indent, page.endMB__last);
                                            }
                                            else
                                            {
                                                SendMsgBox_OK(indent, "Release mouse/touch over a number/letter/symbol", "to attach the end of the Note Line", "Line will switch to permanent dark color when", "over a valid number/letter/symbol");
                                            }

                                            page.active_temp_leader = null;
                                            page?.clearSelections(indent);
                                            MyForms.Form_Editor.Editor_DoEsc(indent, false, false);
                                        }
                                        break;

                                    case eDD__StateDraggable.drawingNoteLine:
                                        if (page != null)
                                        {
                                            MyBase startMB = MyBase.getNonNull(DD__DownOnThisNode, DD__DownOnThisShape);
                                            if (((topMostBase is MyNode) || (topMostBase is MyDrawnShape)) && (startMB != null) && (startMB != topMostBase))
                                            {
                                                page.AddNoteShape(indent, startMB, topMostBase, null, null, MyBase.eNoteType.eRectangle, null);
                                            }
                                            else if (page.temp_NoteShape__last != null)
                                            {
                                                page.AddNoteShape(indent, page.temp_NoteShape__last);
                                            }
                                            else
                                            {
                                                SendMsgBox_OK(indent, "Release mouse/touch over a number/letter/symbol", "to attach the end of the Note Line", "Line will switch to permanent dark color when", "over a valid number/letter/symbol");
                                            }

                                            page?.clearSelections(indent);
                                            MyForms.Form_Editor.Editor_DoEsc(indent, false, false);
                                        }
                                        break;

                                    case eDD__StateDraggable.selectRect:
                                        if (page != null)
                                        {
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} doing: {DD__getStateStr}:{DD__getStateDraggableStr}"); }

                                            if ((cell != null) || (drawing != null) || (comment != null))
                                            {
                                                if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} have row: {cell?.namedPtr}        {comment?.namedPtr}{drawing?.namedPtr}"); }

                                                doSelectRect(indent, topMostBase, offset_pt, offsetDiag, theVS, page, eqLabel, eqRow, eqRowCmt, comment, cell, shifted, nested_child, true, false);

                                                if (DD__haveSelections(indent, page) || ((drawing != null) && isValid(drawing.Selected_Shapes, 1)))
                                                {
                                                    MyBase selCursor = null;
                                                    if (Rect_MouseMoving_right)
                                                    {
                                                        selCursor = MyBase.getNonNull(cell, comment, drawing).getLast_CursorInSelections(indent);
                                                    }
                                                    else
                                                    {
                                                        selCursor = MyBase.getNonNull(cell, comment, drawing).getFirst_CursorInSelections(indent);
                                                    }

                                                    if (doSelectShape)
                                                    {
                                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}Selecting Note Shapes"); }
                                                        page.get_NoteShapesInSelected(indent, null);
                                                    }
                                                    else if (doBrackTop || doBrackBot || doLineBot || doEllipse || doRectangle || doNoteLeader)
                                                    {
                                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}Adding Note Shape"); }

                                                        if (page.get_CornersOfSelections(indent, out var corner1, out var corner2, out var corner3, out var corner4) != null)
                                                        {
                                                            if (doNoteLeader)
                                                            {
                                                                page.AddNoteShapeTemp(indent, corner1, corner2, corner3, corner4);
                                                            }
                                                            else
                                                            {
                                                                page.AddNoteShape(indent, corner1, corner2, corner3, corner4, MyBase.eNoteType.eRectangle, null);
                                                            }
                                                        }

                                                        page.clearSelections(indent);

                                                        if (doNoteLeader)
                                                        {
                                                            DD__setStateDraggable(indent, eDD__StateDraggable.drawingLeaderLine);
                                                            addMyToDo(indent, eToDo.eRefreshMB, page?.Get_myView_Stk(false));
                                                            return;
                                                        }

                                                        MyForms.Form_Editor.Editor_DoEsc(indent, false, false);
                                                        page.clearBitmapCache(indent);
                                                        addMyToDo(indent, eToDo.eRefreshMB, page?.Get_myView_Stk(false));
                                                    }
                                                    else if (selCursor != null)
                                                    {
                                                        setNew_ActiveNode(indent, selCursor);
                                                    }
                                                    else if (debug_DD)
                                                    {
                                                        DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent} Cursor not set: {selCursor?.namedPtr}");
                                                    }
                                                }
                                            }
                                            addMyToDo(indent, eToDo.eRefreshMB, page?.Get_myView_Stk(false));
                                        }
                                        break;

                                    case eDD__StateDraggable.selectRect_TL:
                                    case eDD__StateDraggable.selectRect_BR:
                                        {
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} doing: {DD__getStateStr}:{DD__getStateDraggableStr}"); }

                                            if ((cell != null) || (comment != null) || (drawing != null))
                                            {
                                                if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} have row: {cell?.namedPtr}        {comment?.namedPtr}"); }

                                                MyPoint origPt;
                                                MyPoint destPt;
                                                if (DD__isStateDraggable(eDD__StateDraggable.selectRect_TL))
                                                {
                                                    destPt = new MyPoint(selectionRect_BotRt);
                                                    origPt = new MyPoint(touchedPt);
                                                }
                                                else
                                                {
                                                    origPt = new MyPoint(selectionRect_TopLt);
                                                    destPt = new MyPoint(touchedPt);
                                                }

                                                int x = Math.Min(origPt.X, destPt.X);
                                                int y = Math.Min(origPt.Y, destPt.Y);
                                                int w = Math.Abs(destPt.X - origPt.X);
                                                int h = Math.Abs(destPt.Y - origPt.Y);
                                                setRect_MouseMove(indent, new MyRectangle(x, y, w, h));

                                                doSelectRect(indent, topMostBase, offset_pt, offsetDiag, theVS, page, eqLabel, eqRow, eqRowCmt, comment, cell, shifted, nested_child, true, false);

                                                if (DD__haveSelections(indent, page))
                                                {
                                                    MyBase selCursor = null;
                                                    if (Rect_MouseMoving_right)
                                                    {
                                                        selCursor = MyBase.getNonNull(cell, comment, drawing).getLast_CursorInSelections(indent);
                                                    }
                                                    else
                                                    {
                                                        selCursor = MyBase.getNonNull(cell, comment, drawing).getFirst_CursorInSelections(indent);
                                                    }

                                                    if (selCursor != null)
                                                    {
                                                        setNew_ActiveNode(indent, selCursor);
                                                    }
                                                    else if (debug_DD)
                                                    {
                                                        DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent} Cursor not set: {selCursor?.namedPtr}");
                                                    }

                                                    if (doSelectShape)
                                                    {
                                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}Selecting Note Shapes"); }
                                                        page.get_NoteShapesInSelected(indent, null);
                                                    }
                                                    else if (doBrackTop || doBrackBot || doLineBot || doEllipse || doRectangle || doNoteLeader)
                                                    {
                                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}Adding Note Shape"); }

                                                        if (page.get_CornersOfSelections(indent, out var corner1, out var corner2, out var corner3, out var corner4) != null)
                                                        {
                                                            if (doNoteLeader)
                                                            {
                                                                page.AddNoteShapeTemp(indent, corner1, corner2, corner3, corner4);
                                                            }
                                                            else
                                                            {
                                                                page.AddNoteShape(indent, corner1, corner2, corner3, corner4, MyBase.eNoteType.eRectangle, null);
                                                            }
                                                        }

                                                        page.clearSelections(indent);

                                                        if (doNoteLeader)
                                                        {
                                                            DD__setStateDraggable(indent, eDD__StateDraggable.drawingLeaderLine);
                                                            addMyToDo(indent, eToDo.eRefreshMB, page?.Get_myView_Stk(false));
                                                            return;
                                                        }

                                                        MyForms.Form_Editor.Editor_DoEsc(indent, false, false);
                                                    }
                                                }
                                            }
                                            addMyToDo(indent, eToDo.eRefreshMB, page?.Get_myView_Stk(false));
                                            break;
                                        }

                                    case eDD__StateDraggable.drawingCell:
                                        if (!doSpecialEditMode)
                                        {
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} doing: {DD__getStateStr}:{DD__getStateDraggableStr}"); }
                                            MyView_Stk.doMoveCell(indent, touchedPt, DD__DraggedStuff.DrawingCell);
                                            page?.Page_UndoXmlList_Append(indent);
                                            DoAutoSave_Local(indent, null);
                                        }
                                        break;

                                    case eDD__StateDraggable.shapeMove:
                                        if (!doSpecialEditMode)
                                        {
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   rel_pt_out: {rel_pt_out}       offset_pt: {offset_pt}"); }
                                            MyDrawnShape.HandleShapeMove(indent, rel_pt_out, drawing, true, null, false);
                                            page?.Page_UndoXmlList_Append(indent);
                                            DoAutoSave_Local(indent, null);
                                        }
                                        break;

                                    case eDD__StateDraggable.shapeResize:
                                        if (!doSpecialEditMode)
                                        {
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   rel_pt_out: {rel_pt_out}       offset_pt: {offset_pt}"); }
                                            if (drawing != null)
                                            {
                                                bool isRelToParent = false;
                                                MyPoint shape_pt = touchedPt - MyBase.CalcLoc_Recurse(indent, drawing, drawing.myTopLeft, ref isRelToParent, false, false);
                                                DD__shapeDragging?.MyResize(indent, shape_pt, drawing);
                                                page?.Page_UndoXmlList_Append(indent);
                                                DoAutoSave_Local(indent, null);
                                            }
                                        }
                                        break;

                                    case eDD__StateDraggable.freeDraw_erase:
                                        if (!doSpecialEditMode)
                                        {
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   rel_pt_out: {rel_pt_out}       offset_pt: {offset_pt}"); }

                                            bool eraseDone = false;
                                            if ((MyDrawnShape.currentFreeDrawShape != null) && MyDrawnShape.currentFreeDrawShape.FreeDrawErase(indent, rel_pt_out, true))
                                            {
                                                eraseDone = true;
                                            }
                                            page?.Page_UndoXmlList_Append(indent);
                                            DoAutoSave_Local(indent, null);

                                            if (eraseDone)
                                            {
                                                DD__setState(indent, eDD__State.Idle);
                                                DD__setStateDraggable(indent, eDD__StateDraggable.Idle);
                                            }
                                            return;
                                        }
                                        break;

                                    case eDD__StateDraggable.freeDraw:
                                        {
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   rel_pt_out: {rel_pt_out}       offset_pt: {offset_pt}"); }

                                            bool drawDone = false;
                                            if ((MyDrawnShape.currentFreeDrawShape != null) && MyDrawnShape.currentFreeDrawShape.FreeDraw(indent, rel_pt_out, true))
                                            {
                                                drawDone = true;
                                            }
                                            page?.Page_UndoXmlList_Append(indent);
                                            DoAutoSave_Local(indent, null);

                                            if (drawDone)
                                            {
                                                DD__setState(indent, eDD__State.Idle);
                                                DD__setStateDraggable(indent, eDD__StateDraggable.Idle);
                                            }
                                            return;
                                        }
                                }

                                DD__setState(indent, eDD__State.Idle);
                                DD__setStateDraggable(indent, eDD__StateDraggable.Idle);
                                DD__DraggedStuff.clearAll(indent);
                                break;

                            default:

                                if (button != null)
                                {
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}isMyButton, get the node for action   {Dynamics.NamedPtr(topMostBase)} "); }

                                    if (button.ButtonClick_Action != null)
                                    {
                                        button.ButtonClick_Action.onUp(button);
                                    }
                                    else
                                    {
                                        var buttonNode = topMostBase?.GetChild_myNode();
                                        if (buttonNode != null)
                                        {
                                            keyBehavior = ((MyNode)buttonNode).MyNode_Tapped(indent, touchedPt, shifted);
                                        }
                                        else if (debug_DD)
                                        {
                                            DebugStuff.MyDebug.DPrint($"{indent}isMyButton, node is null   {Dynamics.NamedPtr(topMostBase)} ");
                                        }
                                    }
                                }
                                else if (grabBar != null)
                                {
                                    DD__setState(indent, eDD__State.Idle);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.Idle);
                                    keyBehavior = eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
                                }
                                else if (eqLabel != null)
                                {
                                    DD__setState(indent, eDD__State.Idle);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.Idle);

                                    MyBase labelRow = MyBase.getNonNull(eqRow, eqRowCmt, eqRowDrw);
                                    if (!shifted && (labelRow != null) && (labelRow.myIndex == 0))
                                    {
                                        labelRow.Get_mySection(false)?.SectionLabelTouch(indent, false, false);
                                    }
                                    else if (eqRow != null)
                                    {
                                        touchAnnotate_Add(indent, "Touch label to select whole row (i.e. for Delete)");
                                        setSelected_EqRow(indent, eqRow, kNotShifted);
                                    }
                                    else if (eqRowCmt != null)
                                    {
                                        setSelected_EqRowCmt(indent, eqRowCmt, kNotShifted);
                                    }
                                    else if (eqRowDrw != null)
                                    {
                                        setSelected_EqRowDrw(indent, eqRowDrw, kNotShifted);
                                    }
                                    addMyToDo(indent, eToDo.eRefreshMB, labelRow.Get_myView_Stk(false));
                                }
                                else if (topMostBase is MyNode)
                                {
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}lb.myType.isMyNode  {Dynamics.NamedPtr(topMostBase)} "); }

                                    DD__setState(indent, eDD__State.Idle);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.Idle);
                                    keyBehavior = ((MyNode)topMostBase).MyNode_Tapped(indent, touchedPt, shifted);

                                    if ((cell != null) && cell.isBalanceCell)
                                    {
                                        clrCell_Highlight_ifDifferent(indent, cell);
                                        clrComment_Highlight_ifDifferent(indent, comment);
                                        setSelected_EqRow(indent, cell.Get_myEqRow(false), false);
                                        addToDo_RedrawRow(indent, cell.Get_myEqRow(false));
                                    }

                                    if (keyBehavior != eKeyBehavior.LeaveMenus_On)
                                    {
                                        keyBehavior = keyBehavior | eKeyBehavior.Menus_Off;
                                    }
                                }
                                else if (topMostBase is MyComboBase)
                                {
                                    DD__setState(indent, eDD__State.Idle);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.Idle);

                                    var combo_side = eCursorLoc.Right;
                                    if ((rel_pt_out.X - topMostBase.myX) < (topMostBase.myW / 2))
                                    {
                                        combo_side = eCursorLoc.Left;
                                    }
                                    topMostBase.setWhichCursor(combo_side);
                                    Set_NewActiveNode(indent, topMostBase);

                                    if (keyBehavior != eKeyBehavior.LeaveMenus_On)
                                    {
                                        keyBehavior = keyBehavior | eKeyBehavior.Menus_Off;
                                    }
                                }
                                else if (shape != null)
                                {
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}MyDrawnShape:  {Dynamics.NamedPtr(shape)} "); }

                                    var selShapes = drawing.Selected_Shapes;
                                    if (selShapes.Count > 0)
                                    {
                                        foreach (MyDrawnShape selShape in selShapes)
                                        {
                                            DebugStuff.MyDebug.DPrint($"{indent}Selected Shape: {selShape.namedPtr}");
                                        }

                                        if (isValid(drawing._myLineList, 1))
                                        {
                                            DebugStuff.MyDebug.DPrint($"{indent}have lines  {drawing.namedPtr}");
                                            foreach (MyDrawnShape line in drawing._myLineList)
                                            {
                                                DebugStuff.MyDebug.DPrint($"{indent}shape:  {line.namedPtr}");
                                            }
                                        }
                                    }

                                    DD__setState(indent, eDD__State.Idle);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.Idle);

                                    if (!doSpecialEditMode)
                                    {
                                        if (!shifted && !ctrlDown)
                                        {
                                            drawing.Sel_DrawnShapes__Clr(indent);
                                        }
                                        drawing.Selected_DrawnShapes__Add(indent, shape);
                                    }

                                    keyBehavior = shape.MyShapeTapped(indent, touchedPt);
                                    if (keyBehavior != eKeyBehavior.LeaveMenus_On)
                                    {
                                        keyBehavior = keyBehavior | eKeyBehavior.Menus_Off;
                                    }
                                }
                                else if (resizeBut != null)
                                {
                                    page?.Get_myPageDiag(false)?.setisCascaded(indent, false);
                                    DD__setState(indent, eDD__State.Idle);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.Idle);
                                }
                                else if (topMostBase is MyDrawing)
                                {
                                    drawing.Sel_DrawnShapes__Clr(indent);
                                    setSelected_Drawing(indent, drawing, false);
                                }
                                else if ((topMostBase is MyKeyboard) || (topMostBase is MyPage) || (topMostBase is MyView_Stk) || (topMostBase is MyLogicalView_Stk) || (topMostBase is MyEqRow) || (topMostBase is MySection))
                                {
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}do nothing except eKeyBehavior.EverythingOff   {Dynamics.NamedPtr(topMostBase)} "); }
                                    keyBehavior = eKeyBehavior.Menus_Off;
                                }
                                else if (topMostBase is MyEqLabel)
                                {
                                    DD__setState(indent, eDD__State.Idle);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.Idle);
                                    setSelected_EqRow(indent, eqRow, kNotShifted);
                                    keyBehavior = eKeyBehavior.Menus_Off;
                                }
                                else if (topMostBase is MyShapeButton)
                                {
                                    DD__setState(indent, eDD__State.Idle);
                                    DD__setStateDraggable(indent, eDD__StateDraggable.Idle);
                                    keyBehavior = eKeyBehavior.Menus_Off;
                                }
                                else if ((topMostBase is MyStack) || (topMostBase is MyMultiLineStk) || (topMostBase is MyMultiLineTF) || (topMostBase is MyFloatCmt))
                                {
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}isMyStack  {Dynamics.NamedPtr(topMostBase)} "); }

                                    if (rel_pt_out != null)
                                    {
                                        if ((topMostBase is MyMultiLineStk) || (topMostBase is MyMultiLineTF) || (topMostBase is MyFloatCmt))
                                        {
                                            eCursorLoc multi_side;
                                            if (topMostBase is MyMultiLineStk)
                                            {
                                                multi_side = getCellSideTouched(indent, topMostBase as MyMultiLineStk, rel_pt_out);
                                            }
                                            else if (topMostBase is MyMultiLineTF)
                                            {
                                                multi_side = getCellSideTouched(indent, topMostBase as MyMultiLineTF, rel_pt_out);
                                            }
                                            else
                                            {
                                                multi_side = getCellSideTouched(indent, topMostBase as MyFloatCmt, rel_pt_out);
                                            }

                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(topMostBase)} select the cell and pick a cursor on side: {multi_side}      {offset_pt}"); }

                                            MyBase multi_cursor;
                                            if (topMostBase is MyMultiLineStk)
                                            {
                                                multi_cursor = (topMostBase as MyMultiLineStk).GetCursorFar(indent, multi_side, false);
                                            }
                                            else if (topMostBase is MyMultiLineTF)
                                            {
                                                multi_cursor = (topMostBase as MyMultiLineTF).GetCursorFar(indent, multi_side, false);
                                            }
                                            else
                                            {
                                                multi_cursor = (topMostBase as MyFloatCmt).GetCursorFar(indent, multi_side, false);
                                            }

                                            if (multi_cursor != null)
                                            {
                                                if (multi_cursor.Get_myComment(false) != null)
                                                {
                                                    setSelected_MyComment(indent, multi_cursor.Get_myComment(false), false);
                                                }
                                                Set_NewActiveNode(indent, multi_cursor);
                                            }
                                        }
                                        else if (cell != null)
                                        {
                                            clrCell_Highlight_ifDifferent(indent, cell);
                                            clrComment_Highlight_ifDifferent(indent, comment);
                                            var cellSide = getCellSideTouched(indent, cell, rel_pt_out);
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(topMostBase)} select the cell and pick a cursor on side: {cellSide}      {offset_pt}"); }
                                            var cellCursor = cell.GetCursorFar(indent, cellSide, false);
                                            Set_NewActiveNode(indent, cellCursor);
                                        }
                                        else if (textField != null)
                                        {
                                            setSelected_TextField(indent, textField);
                                            var tfSide = eCursorLoc.Right;
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(topMostBase)} select the cell and pick a cursor on side: {tfSide}      {offset_pt}"); }

                                            var tfCursor = textField.GetCursorFar(indent, tfSide, true);
                                            if ((tfCursor != null) && (tfCursor is MyNode))
                                            {
                                                (tfCursor as MyNode).MyNode_Tapped(indent, touchedPt, false);
                                                if (textField.Get_myTextBox(false) != null)
                                                {
                                                    tfCursor.setWhichCursor(eCursorLoc.Right);
                                                }
                                            }
                                        }
                                        else if (drawnShape != null)
                                        {
                                            setSelected_TextField(indent, drawnShape.Get_myTextField(false));
                                            var shapeSide = getCellSideTouched(indent, drawnShape, rel_pt_out);
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(topMostBase)} select the textBoxShape and pick a cursor on side: {shapeSide}      {offset_pt}"); }
                                            var shapeCursor = drawnShape.ChildFirst()?.GetCursorFar(indent, shapeSide, false);
                                            Set_NewActiveNode(indent, shapeCursor);
                                        }
                                        else if (textBox != null)
                                        {
                                            var textBoxSide = eCursorLoc.Right;
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(topMostBase)} touched MyTextBox: {textBoxSide}      {offset_pt}"); }
                                            textBox.myControl_TextBox?.HandleTouch(indent, null);
                                        }
                                        else if (comment != null)
                                        {
                                            var cmtSide = eCursorLoc.Right;
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(topMostBase)} select the eqCmt and pick a cursor on side: {cmtSide}      {offset_pt}"); }

                                            MyNode cmtNode = comment.GetCursorFar(indent, cmtSide, false)?.GetLastChild_myNode();
                                            if (cmtNode != null)
                                            {
                                                cmtNode.MyNode_Tapped(indent, new MyPoint(), shifted);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (debug_DD)
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent}this is for clicks in the empty portion of a page:  topMostBase is  {topMostBase?.namedPtr} ");
                                    }

                                    UnSelectForm_All(indent);
                                }
                                break;
                        }

                        DD__OverDrawing = false;
                        DD__DownOnThisShape = null;
                        DD__DraggedStuff.clearAll(indent);
                        break;
                    }
                #endregion TouchUp

                #region Panning

                case eDD__Event.Panning:

                    DD__OverDrawing = (drawing != null);

                    switch (DD__getState)
                    {
                        case eDD__State.DownOn_SelectRect_TL:

                            if (debug_DD)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getStateStr}     dragging select rect top left");
                            }

                            DD__setState(indent, eDD__State.Dragging);
                            DD__setStateDraggable(indent, eDD__StateDraggable.selectRect_TL);
                            break;

                        case eDD__State.DownOn_SelectRect_BR:

                            if (debug_DD)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getStateStr}     dragging select rect bottom right");
                            }

                            DD__setState(indent, eDD__State.Dragging);
                            DD__setStateDraggable(indent, eDD__StateDraggable.selectRect_BR);
                            break;

                        case eDD__State.DownOn_EqCell:

                            if (debug_DD)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getStateStr}     dragging equality cell");
                            }

                            DD__setState(indent, eDD__State.Dragging);
                            DD__setStateDraggable(indent, eDD__StateDraggable.equityCell);
                            break;

                        case eDD__State.DownOn_RN_Resize:

                            if (debug_DD)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getStateStr}     dragging Row Note resize");
                            }

                            DD__setState(indent, eDD__State.Dragging);
                            DD__setStateDraggable(indent, eDD__StateDraggable.rn_resize);
                            break;

                        case eDD__State.DownOn_EqLabel:
                        case eDD__State.DownOn_EqRowCmt:
                        case eDD__State.DownOn_Node:

                            if (debug_DD)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getStateStr}     moved while on a node, switch to dragging");
                            }

                            DD__setState(indent, eDD__State.Dragging);
                            DD__setStateDraggable(indent, doLine ? eDD__StateDraggable.drawingNoteLine : eDD__StateDraggable.selectRect);
                            break;

                        case eDD__State.DownOn_Drawing:

                            if (debug_DD)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getStateStr}     moved while on a node, switch to dragging selection rectangle");
                            }

                            DD__setState(indent, eDD__State.Dragging);
                            DD__setStateDraggable(indent, eDD__StateDraggable.selectRect);
                            break;

                        case eDD__State.DownOn_Shape:

                            if ((DD__DownOnThisShape == null) || (DD__DownOnThisShape.cursorTouched == null))
                            {
                                if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getStateStr}     shape.cursorTouched == null"); }
                            }
                            else
                            {
                                if (debug_DD)
                                {
                                    DebugStuff.MyDebug.DPrint($"{indent}DD__State: {DD__getStateStr}     moved while on a node, switch to dragging");
                                }

                                shape = DD__DownOnThisShape;

                                DD__setState(indent, eDD__State.Dragging);

                                if (!doSpecialEditMode)
                                {
                                    // we are trying to modify a shape in the drawing
                                    switch (shape.cursorTouched.cursor)
                                    {
                                        case MyBase.eShapeCursor.topLeft:
                                        case MyBase.eShapeCursor.topRight:
                                        case MyBase.eShapeCursor.bottomLeft:
                                        case MyBase.eShapeCursor.bottomRight:
                                        case MyBase.eShapeCursor.lineStart:
                                        case MyBase.eShapeCursor.lineEnd:
                                        case MyBase.eShapeCursor.vertLineTop:
                                        case MyBase.eShapeCursor.vertLineBot:
                                        case MyBase.eShapeCursor.corner:
                                        case MyBase.eShapeCursor.rotate:

                                            DD__setStateDraggable(indent, doLine ? eDD__StateDraggable.drawingNoteLine : eDD__StateDraggable.shapeResize);
                                            DD__shapeDragging = shape;
                                            break;

                                        case MyBase.eShapeCursor.moveMe:
                                        case MyBase.eShapeCursor.moveMe_fixed:
                                        case MyBase.eShapeCursor.moveMe_topLeft:
                                        case MyBase.eShapeCursor.moveMe_topRight:

                                            DD__setStateDraggable(indent, doLine ? eDD__StateDraggable.drawingNoteLine : eDD__StateDraggable.shapeMove);
                                            DD__shapeDragging = shape;
                                            break;
                                    }
                                }
                                else if (doLine)
                                {
                                    DD__setStateDraggable(indent, eDD__StateDraggable.drawingNoteLine);
                                }
                            }
                            break;

                        case eDD__State.NeedTarget:

                            var ds = DD__getStateDraggable;
                            if (debug_DD)
                            {
                                DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent}{DD__getStateDraggable} should never get here with new   TT-based-DDrop");
                                DebugStuff.MyDebug.DPrint($"{indent}Reason is if in NeedTarget state, the TT_Diag is Open so we shouldn't get into this switch/case");
                                DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent}{DD__getStateDraggable} Ignore");
                            }
                            break;

                        case eDD__State.Dragging:

                            switch (DD__getStateDraggable)
                            {
                                case eDD__StateDraggable.op_menu:
                                    if (debug_DD)
                                    {
                                        DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent}should never get here with new   TT-based-DDrop");
                                        DebugStuff.MyDebug.DPrint($"{indent}Reason is if in NeedTarget state, the TT_Diag is Open so we shouldn't get into this switch/case");
                                        DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent}{DD__getStateDraggable} Ignore");
                                    }
                                    break;

                                case eDD__StateDraggable.equityCell:
                                    {
                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} doing: {DD__getStateStr}"); }

                                        int delta_x = touchedPt.X - MyView_Stk.Orig_Global_Pt.X;
                                        if (eqRow == null) { break; }

                                        MySection eqSection = section;
                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} {delta_x}  moving Equality column:  "); }

                                        if (delta_x == 0) { break; }

                                        MyView_Stk.total_delta += delta_x;
                                        if (debug_DD)
                                        {
                                            DebugStuff.MyDebug.DPrint($"{indent} {delta_x}  Equality:  total_delta {MyView_Stk.total_delta}             Orig_Pt: {MyView_Stk.total_delta}");
                                            DebugStuff.MyDebug.DPrint($"{indent} {delta_x}  Equality:                       Orig_Global_Pt: {MyView_Stk.Orig_Global_Pt}");
                                            DebugStuff.MyDebug.DPrint($"{indent} {delta_x}  Equality:                          physical pt: {touchedPt}");
                                            DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(eqRow)}       resize by delta_x:  {delta_x}");
                                        }

                                        for (int i = 0; i < eqSection.Count; i++)
                                        {
                                            Adjust_BalanceCell(indent, eqSection.AtIndex(i), delta_x, false);
                                        }

                                        if (eqSection.isCompressed)
                                        {
                                            for (int i = 0; i < eqSection.compressedRows.Count; i++)
                                            {
                                                Adjust_BalanceCell(indent, eqSection.compressedRows.AtIndex(i), delta_x, false);
                                            }
                                        }

                                        // shifted: move the balance column in every other section of the page too
                                        if (shifted)
                                        {
                                            var sectionIter = new MyForEach<MyBase>(page.ChildListToArray(), false, -1);
                                            while (sectionIter.inRange)
                                            {
                                                var otherSection = (MySection)sectionIter.current;
                                                if ((otherSection != eqSection) && (otherSection != null))
                                                {
                                                    for (int i = 0; i < otherSection.Count; i++)
                                                    {
                                                        Adjust_BalanceCell(indent, otherSection.AtIndex(i), delta_x, false);
                                                    }

                                                    if (otherSection.isCompressed)
                                                    {
                                                        for (int i = 0; i < otherSection.compressedRows.Count; i++)
                                                        {
                                                            Adjust_BalanceCell(indent, otherSection.compressedRows.AtIndex(i), delta_x, false);
                                                        }
                                                    }
                                                }
                                                sectionIter.next();
                                            }
                                        }

                                        MyView_Stk.setOrig_Pt(indent, touchedPt);
                                        eqSection.Get_myView_Stk(false).CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
                                        addMyToDo(indent, eToDo.eRefreshMB, eqSection.Get_myView_Stk(false));
                                        break;
                                    }

                                case eDD__StateDraggable.drawingBorder:
                                    if (debug_DD)
                                    {
                                        DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   Do nothing on the panning. Only do resize on the TouchUp");
                                    }
                                    break;

                                case eDD__StateDraggable.grabBar:
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   pt: {touchedPt}"); }
                                    if (DD__DraggedStuff.DraggedPage != null)
                                    {
                                        MyView_Stk.doDragPage(indent, touchedPt, DD__DraggedStuff.DraggedPage);
                                    }
                                    break;

                                case eDD__StateDraggable.pan:
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   pt: {touchedPt}"); }
                                    if (DD__DraggedStuff.DraggedPage != null)
                                    {
                                        MyView_Stk.doScrollPage_pan(indent, touchedPt, DD__DraggedStuff.DraggedPage);
                                    }
                                    addMyToDo(indent, eToDo.eRefreshMB, page?.Get_myView_Stk(false));
                                    break;

                                case eDD__StateDraggable.scroll:
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   pt: {touchedPt}"); }
                                    if (DD__DraggedStuff.DraggedPage != null)
                                    {
                                        MyView_Stk.doScrollPage_vert(indent, touchedPt, DD__DraggedStuff.DraggedPage);
                                        if (page != null)
                                        {
                                            addMyToDo(indent, eToDo.eRefreshMB, page?.Get_myView_Stk(false));
                                        }
                                    }
                                    break;

                                case eDD__StateDraggable.scroll_2D:
                                    {
                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   pt: {touchedPt}"); }
                                        if (DD__DraggedStuff.DraggedPage != null)
                                        {
                                            MyView_Stk.doScrollPage_vert(indent, touchedPt, DD__DraggedStuff.DraggedPage);
                                        }

                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} doing: {DD__getStateStr}"); }

                                        int delta_x = touchedPt.X - MyView_Stk.Orig_Global_Pt.X;
                                        if (eqRow != null)
                                        {
                                            MySection eqSection = section;
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent} {delta_x}  moving Equality column:  "); }

                                            if (delta_x != 0)
                                            {
                                                MyView_Stk.total_delta += delta_x;
                                                if (debug_DD)
                                                {
                                                    DebugStuff.MyDebug.DPrint($"{indent} {delta_x}  Equality:  total_delta {MyView_Stk.total_delta}             Orig_Pt: {MyView_Stk.total_delta}");
                                                    DebugStuff.MyDebug.DPrint($"{indent} {delta_x}  Equality:                       Orig_Global_Pt: {MyView_Stk.Orig_Global_Pt}");
                                                    DebugStuff.MyDebug.DPrint($"{indent} {delta_x}  Equality:                          physical pt: {touchedPt}");
                                                    DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(eqRow)}       resize by delta_x:  {delta_x}");
                                                }

                                                for (int i = 0; i < eqSection.Count; i++)
                                                {
                                                    Adjust_BalanceCell(indent, eqSection.AtIndex(i), delta_x, false);
                                                }

                                                MyView_Stk.setOrig_Pt(indent, touchedPt);
                                                eqSection.Get_myView_Stk(false).CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
                                                addMyToDo(indent, eToDo.eRefreshMB, eqSection.Get_myView_Stk(false));
                                            }
                                        }
                                        addMyToDo(indent, eToDo.eRefreshMB, page?.Get_myView_Stk(false));
                                        break;
                                    }

                                case eDD__StateDraggable.scrollHorz:
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   pt: {touchedPt}"); }
                                    if (DD__DraggedStuff.DraggedPage != null)
                                    {
                                        MyPoint scrolled = MyView_Stk.doScrollPage_horz(indent, touchedPt, DD__DraggedStuff.DraggedPage);
                                        var pageRect = new MyRectangle(DD__DraggedStuff.DraggedPage.myRect, null);
                                        pageRect.X += scrolled.X;
                                        DD__DraggedStuff.DraggedPage?.Get_myLogDiagWin(false)?.myMove(indent, DD__DraggedStuff.DraggedPage.myLoc_Copy, pageRect.ToSize(), false, false, false);
                                    }
                                    addMyToDo(indent, eToDo.eRefreshMB, page?.Get_myView_Stk(false));
                                    break;

                                case eDD__StateDraggable.resizeBut:
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   pt: {touchedPt}"); }
                                    MyView_Stk.doResize(indent, touchedPt, DD__DraggedStuff.ResizeBut, true);
                                    break;

                                case eDD__StateDraggable.drawingCell:
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   pt: {touchedPt}"); }
                                    if (draggable_FirstTimeInState)
                                    {
                                        draggable_FirstTimeInState = false;
                                        Selected_Drawing?.Get_myPage(false)?.Page_UndoXmlList_Append(indent);
                                    }
                                    MyView_Stk.doMoveCell(indent, touchedPt, DD__DraggedStuff.DrawingCell);
                                    break;

                                case eDD__StateDraggable.drawingLeaderLine:
                                    if ((topMostBase is MyNode) || (topMostBase is MyDrawnShape))
                                    {
                                        page?.AddNoteLeader_tempAttached(indent, topMostBase);
                                    }
                                    else
                                    {
                                        page?.AddNoteLeader_temp(indent, touchedPt);
                                    }
                                    break;

                                case eDD__StateDraggable.drawingNoteLine:
                                    {
                                        MyBase startMB = MyBase.getNonNull(DD__DownOnThisNode, DD__DownOnThisShape);
                                        if (((topMostBase is MyNode) || (topMostBase is MyDrawnShape)) && (startMB != null) && (startMB != topMostBase))
                                        {
                                            page?.AddNoteShapeTemp(indent, startMB, topMostBase);
                                        }
                                        else
                                        {
                                            page?.AddActiveNoteShape(indent, DD__DownOnThisNode, touchedPt);
                                        }
                                        break;
                                    }

                                case eDD__StateDraggable.selectRect:
                                    {
                                        doSelectRect(indent, topMostBase, offset_pt, offsetDiag, theVS, page, eqLabel, eqRow, eqRowCmt, comment, cell, shifted, nested_child, true, false);

                                        if (doSelectShape)
                                        {
                                            if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}Selecting Note Shapes"); }
                                            page.get_NoteShapesInSelected(indent, null);
                                        }
                                        else if (doBrackTop || doBrackBot || doLineBot || doEllipse || doRectangle || doNoteLeader)
                                        {
                                            if (page.get_CornersOfSelections(indent, out var corner1, out var corner2, out var corner3, out var corner4) != null)
                                            {
                                                page.AddNoteShapeTemp(indent, corner1, corner2, corner3, corner4);
                                            }
                                            else if (debug_DD)
                                            {
                                                DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent}{DD__getStateDraggableStr}   no rect selected: ");
                                            }
                                        }
                                        break;
                                    }

                                case eDD__StateDraggable.selectRect_TL:
                                case eDD__StateDraggable.selectRect_BR:
                                    {
                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   touchedPt: {touchedPt}"); }

                                        MyPoint origPt;
                                        MyPoint destPt;
                                        if (DD__isStateDraggable(eDD__StateDraggable.selectRect_TL))
                                        {
                                            destPt = new MyPoint(selectionRect_BotRt);
                                            origPt = new MyPoint(touchedPt);
                                        }
                                        else
                                        {
                                            origPt = new MyPoint(selectionRect_TopLt);
                                            destPt = new MyPoint(touchedPt);
                                        }

                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}  TL/BR   {origPt}  /   {destPt}"); }

                                        int x, y, w, h;
                                        if (destPt.IsZero())
                                        {
                                            x = origPt.X;
                                            y = origPt.Y;
                                            w = 20;
                                            h = 20;
                                        }
                                        else if (origPt.IsZero())
                                        {
                                            x = destPt.X;
                                            y = destPt.Y;
                                            w = 20;
                                            h = 20;
                                        }
                                        else
                                        {
                                            x = Math.Min(origPt.X, destPt.X);
                                            y = Math.Min(origPt.Y, destPt.Y);
                                            w = Math.Abs(destPt.X - origPt.X);
                                            h = Math.Abs(destPt.Y - origPt.Y);
                                        }
                                        setRect_MouseMove(indent, new MyRectangle(x, y, w, h));

                                        doSelectRect(indent, topMostBase, offset_pt, offsetDiag, theVS, page, eqLabel, eqRow, eqRowCmt, comment, cell, shifted, nested_child, true, false);
                                        break;
                                    }

                                case eDD__StateDraggable.shapeMove:
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   rel_pt_out: {rel_pt_out}       offset_pt: {offset_pt}"); }
                                    if (isNonZero(offset_pt))
                                    {
                                        rel_pt_out -= offset_pt;
                                    }
                                    if (draggable_FirstTimeInState)
                                    {
                                        draggable_FirstTimeInState = false;
                                        Selected_Drawing?.Get_myPage(false)?.Page_UndoXmlList_Append(indent);
                                    }
                                    MyDrawnShape.HandleShapeMove(indent, touchedPt, drawing, false, null, debug_DD);
                                    break;

                                case eDD__StateDraggable.shapeResize:
                                    {
                                        if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   rel_pt_out: {rel_pt_out}       offset_pt: {offset_pt}"); }
                                        if (drawing == null) { break; }

                                        if (draggable_FirstTimeInState)
                                        {
                                            draggable_FirstTimeInState = false;
                                            Selected_Drawing?.Get_myPage(false)?.Page_UndoXmlList_Append(indent);
                                        }

                                        bool isRelToParent = false;
                                        MyPoint shape_pt = touchedPt - MyBase.CalcLoc_Recurse(indent, drawing, drawing.myTopLeft, ref isRelToParent, false, false);
                                        DD__shapeDragging?.MyResize(indent, shape_pt, drawing);
                                        break;
                                    }

                                case eDD__StateDraggable.freeDraw:
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   rel_pt_out: {rel_pt_out}       offset_pt: {offset_pt}"); }
                                    if (draggable_FirstTimeInState)
                                    {
                                        draggable_FirstTimeInState = false;
                                        Selected_Drawing?.Get_myPage(false)?.Page_UndoXmlList_Append(indent);
                                    }
                                    MyDrawnShape.currentFreeDrawShape?.FreeDraw(indent, rel_pt_out, false);
                                    break;

                                case eDD__StateDraggable.freeDraw_erase:
                                    if (debug_DD) { DebugStuff.MyDebug.DPrint($"{indent}{DD__getStateDraggableStr}   {DD__shapeDragging?.namedPtr}   rel_pt_out: {rel_pt_out}       offset_pt: {offset_pt}"); }
                                    if (draggable_FirstTimeInState)
                                    {
                                        draggable_FirstTimeInState = false;
                                        Selected_Drawing?.Get_myPage(false)?.Page_UndoXmlList_Append(indent);
                                    }
                                    MyDrawnShape.currentFreeDrawShape?.FreeDrawErase(indent, rel_pt_out, false);
                                    break;
                            }
                            break;
                    }

                    addMyToDo(indent, eToDo.eRefreshMB, page);
                    break;
                #endregion Panning

                #region DBCLK

                case eDD__Event.DblClk:

                    DD__OverDrawing = (drawing != null);
                    if (debug_DD)
                    {
                        DebugStuff.MyDebug.DPrint($"{indent} doing: {DD__getStateStr}");
                    }
                    break;

                #endregion DBCLK
            }

            if (debug_DD)
            {
                MyDebug.DPrint($"{indent}============<<<< DONE with Event: {theEvent}   new  DD__State: {DD__getStateStr}");
            }
        }
    }
}
