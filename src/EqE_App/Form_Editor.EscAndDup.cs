/*
 * Holds the editor's static keyboard actions: Escape handling, nudging a selection rectangle with
 * the arrow keys, replacing selected rows with a calculated result, duplicating an equation row,
 * and copying one side of an equation row to the other. Each editing action follows the same
 * sequence: record an undo snapshot on the page, build new content by serialising existing nodes
 * to XML and parsing it back, insert the copies next to the source, and then redo layout and
 * refresh. The static flag inEditor_DoEsc is shared across calls and keeps Escape handling from
 * re-entering itself. ReplRedLine and DupRow also request a local autosave of the affected page
 * when they finish.
 */
using System;
using System.Linq;
using DebugStuff;

namespace EqE_App
{
    public partial class MyForms
    {
        public partial class Form_Editor : MyFormType
        {
            /// <summary>
            /// Resets the editor to a neutral state in a fixed order: it closes the op menu, clears
            /// highlights, help, sticky buttons and page-level temporary note shapes, then
            /// clipboards and keyboard unless the caller asks to keep them. Next it clears forced
            /// moving, active nodes, the selection rectangle and menus. If the op menu did not
            /// handle the escape, fallbacks run until one takes effect. The re-entrancy flag is set
            /// before any work and cleared only on the last line, so every path after it must fall
            /// through to the end.
            /// </summary>
            public static void Editor_DoEsc(string indent, bool leaveKB = false, bool leaveClipBoard = false)
            {
                // A call made while an earlier Escape is still running is logged with the caller's
                // stack and ignored, so the reset steps never run nested.
                if (inEditor_DoEsc)
                {
                    string str = Global.sprintf("{0} Nested calls skipped", indent);
                    MyDebug.DPrint_whereFrom(str, MyDebug.kDeepStack);
                    MyDebug.DPrint_eyeCatcher(str, "Editor_DoEsc");
                    return;
                }

                inEditor_DoEsc = true;
                MyFormType Me = MyForms.getTopInstance(indent);
                MyDebug.DPrint($"{indent}{Me.NamedPtr}  escape key");
                APP.DD__TT_OpMenu?.DoClose(indent);

                bool tryAgain = false;
                // Both highlighted-key references are cleared before the keyboard is redrawn, so
                // the redraw shows no key as highlighted.
                APP.CurrentKeyHighlighted = null;
                APP.CurrentKeyHighlighted_1 = null;
                APP.RefreshMe(indent, APP.CurrentKeyboard, false);
                Me.TurnHelp_Off(indent);
                APP.clearStickyButtons(indent);
                // The page is read once here and used both for clearing its note-shape state and
                // for the fallback clearSelections call further down.
                MyPage currPage = APP.getTopmostMyPage();
                if (currPage != null)
                {
                    // The temporary note shape, its leader and the stored last shape and end node
                    // are all nulled together, so no partial note-drawing state survives the
                    // escape.
                    currPage.selectedNoteShape_List.ClearList();
                    currPage.active_temp_NoteShape = null;
                    currPage.temp_NoteShape = null;
                    currPage.active_temp_leader = null;
                    currPage.temp_NoteShape__last = null;
                    currPage.endMB__last = null;
                }

                // By default (leaveClipBoard false) an escape also empties every XML clipboard,
                // and passing true keeps the copied content.
                if (!leaveClipBoard)
                {
                    APP.Clr_AllClipBoards_xml(indent, true);
                }

                if (!leaveKB)
                {
                    APP.Keyboard_Off(indent);
                }

                // The multi-row menu list is null-conditional, so this step does nothing when that
                // list was never created.
                MyOp.OpMenus_MultiRow_List?.Clear("");
                APP.clrForcedMoving(indent);
                // The op menu is fetched again after DoClose above, and its doEscape result
                // decides whether the fallback block below runs: true means the menu consumed the
                // escape.
                MyOp myop = APP.DD__TT_OpMenu;
                if (myop != null)
                {
                    if (myop.doEscape(indent))
                        tryAgain = true;
                }

                // Active node, pending active node, selection rectangle, selected fields and drag
                // state are all cleared whether or not the op menu handled the escape.
                APP.setActiveNode(indent, null);
                APP.setNew_ActiveNode(indent, null);
                APP.clrSelRect_TopBottom(indent);
                APP.clearSelected_Fields("");
                APP.DD__Clear(indent);
                APP.AllMenus_Off_noRefresh(indent);

                // The fallbacks run from narrowest to broadest: open dialogs are closed first,
                // page selections are cleared only if no dialog closed, and the form is unselected
                // only if neither of those reported doing anything.
                if (!tryAgain)
                {
                    MyDebug.DPrint($"{indent}{Me.NamedPtr} not handled yet");

                    bool didStuff = false;
                    if (!APP.closeDialogsOnEscape("esc: "))
                    {
                        if (currPage != null)
                        {
                            if (currPage.clearSelections(indent))
                            {
                                didStuff = true;
                            }
                        }
                    }

                    if (!didStuff)
                    {
                        APP.UnSelectForm(indent);
                    }
                }

                // The topmost page is queried again instead of reusing currPage, so the refresh
                // targets whatever page is on top after the steps above.
                APP.RefreshMe(indent, APP.getTopmostMyPage(), false);
                inEditor_DoEsc = false;
            }

            /// <summary>
            /// Moves one or both corners of the selection rectangle by 10 units per arrow press
            /// while a corner is being dragged or pressed, then reselects nodes inside the new
            /// rectangle. Returns true whenever a corner is active, even when no page exists to
            /// apply the move to. Any direction other than the four arrows leaves the offset at
            /// zero, and the reselection still runs.
            /// </summary>
            public static bool checkIfSelectRect(string indent, eKeyDirection dir)
            {
                bool didStuff = false;
                // A corner counts as active if it is either in the draggable state or has the
                // mouse down on it, so both keyboard-after-drag and mouse-held cases are handled.
                bool doTL = APP.DD__isStateDraggable(APP.eDD__StateDraggable.selectRect_TL) ||
                            APP.DD__isState(APP.eDD__State.DownOn_SelectRect_TL);

                bool doBR = APP.DD__isStateDraggable(APP.eDD__StateDraggable.selectRect_BR) ||
                            APP.DD__isState(APP.eDD__State.DownOn_SelectRect_BR);

                if (doTL || doBR)
                {
                    didStuff = true;

                    int delt = 10;
                    int dX = 0;
                    int dY = 0;
                    switch (dir)
                    {
                        case eKeyDirection.Up:
                            dY = -delt;
                            break;
                        case eKeyDirection.Down:
                            dY = delt;
                            break;
                        case eKeyDirection.Left:
                            dX = -delt;
                            break;
                        case eKeyDirection.Right:
                            dX = delt;
                            break;
                    }

                    // Worked case: top-left (20,30), bottom-right (80,70), Right with only the
                    // bottom-right corner active gives dX=10, so bottom-right becomes (90,70) and
                    // the rectangle passed on is X=20, Y=30, W=70, H=40.
                    MyPoint del = new MyPoint(dX, dY);
                    MyPage myPage = APP.getTopmostMyPage();
                    if (myPage != null)
                    {
                        MyLogicalDiagWinBase diag = myPage.Get_myLogDiagWin(false);
                        // The corners are copied into new points, so adding the offset changes
                        // only these locals and not APP.selectionRect_TopLt or
                        // APP.selectionRect_BotRt directly.
                        MyPoint mTL = new MyPoint(APP.selectionRect_TopLt);
                        MyPoint mBR = new MyPoint(APP.selectionRect_BotRt);

                        if (doTL)
                        {
                            mTL += del;
                        }

                        if (doBR)
                        {
                            mBR += del;
                        }

                        // Only the top-left point is clamped so that it is no larger than
                        // bottom-right, and width and height are then taken as absolute
                        // differences. This keeps X and Y at the smaller coordinates when a nudge
                        // carries the top-left corner past the other one.
                        mTL.X = Math.Min(mTL.X, mBR.X);
                        mTL.Y = Math.Min(mTL.Y, mBR.Y);

                        int X = mTL.X;
                        int Y = mTL.Y;

                        int W = Math.Abs(mBR.X - mTL.X);
                        int H = Math.Abs(mBR.Y - mTL.Y);

                        // Every node on the page is cleared of its selected state before the
                        // reselection, so the selection comes only from the new rectangle.
                        myPage?.ForceClrIsSelected_recur(indent);

                        // move the selectRect around
                        APP.TurnCurrentCursorOff(indent);
                        diag.SelectNodesInRect(indent, new MyRectangle(X, Y, W, H), null, eCursorLoc.none, null, false, false, APP.DD__Debug);
                        APP.RefreshMe(indent, myPage, false);
                    }
                }

                return didStuff;
            }

            /// <summary>
            /// Replaces the selected rows, or the selected cells of a matrix, with the result of
            /// evaluating them as an equation. Comment and drawing rows are routed to InsertRow
            /// instead. The selection is turned into XML and passed to the calculator. The result
            /// is parsed once and fresh copies of its children are inserted after the last selected
            /// row of each group. The cursor is then placed after the inserted content, the view is
            /// re-laid out, and the page is autosaved.
            /// </summary>
            public static void ReplRedLine(string indent, MyBase selectedRow)
            {
                // Debug output depends only on APP.Debug_Selection, because the local value is set
                // to false before that flag is ORed in.
                bool debug = true;
                debug = false;
                debug = debug || APP.Debug_Selection;

                bool useLocalCalc = true;

                if (selectedRow == null)
                {
                    return;
                }

                if ((selectedRow is MyEqRowCmt) || (selectedRow is MyEqRowDrw))
                {
                    // handle red comment and drawing special rows
                    InsertRow(indent, selectedRow, false);
                    return;
                }

                if (debug)
                {
                    MyDebug.DPrint($"{indent}Doing Ctrl-R {Dynamics.NamedPtr(selectedRow)}  ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
                }

                // Everything below, including the refresh and autosave, needs the row's section,
                // so a row without a section makes the method do nothing after the type check.
                MySection parentSection = selectedRow.Get_mySection(false);
                if (parentSection != null)
                {
                    MyBase mbReturn = null;
                    if (APP.Selected_EqRow != null)
                    {
                        if (debug) APP.Selected_EqRow.DumpAll(indent);
                        // The undo snapshot is appended before any row is touched, so the
                        // replacement can be undone as one step.
                        APP.Selected_EqRow.Get_myPage(false)?.Page_UndoXmlList_Append(indent);

                        // calculate the values
                        string myXml = null;

                        var matXml_all = APP.Selected_EqRow.Get_myPage(false)?.SelectedNodeArray_all;
                        MyLinkedList<MyBase>[] matXml = null;
                        // When the page holds no selected-node groups, a single matrix cell is
                        // used instead. It is the active node's matrix cell if there is one,
                        // otherwise APP.Selected_Cell.
                        if (!APP.isValid(matXml_all))
                        {
                            var selectedCell =
                                (MyTextField)APP.ActiveNode?.Get_MatrixCell(false) ??
                                APP.Selected_Cell;
                            if(selectedCell != null)
                            {
                                bool ignoreIsSelect = true;
                                // Inner XML is taken with isSelected ignored, and the top note row
                                // is removed so that it does not become part of the calculator
                                // input.
                                myXml = ML.getXml_InnerXml(indent, selectedCell, ignoreIsSelect);

                                // remove the comment row at top of matrix
                                myXml = ML.RemoveElement(indent, myXml, "my_row_note");

                                // now collect all the selected rows
                                bool onlyForDiag1 = false;
                                // The cell is marked selected recursively only so that
                                // DD__haveSelections can collect its rows as groups. The selected
                                // and copied marks are cleared again once the groups are captured.
                                selectedCell.DoSetSelected_Recur(indent, MyBase.eSelectType.selected);
                                APP.DD__haveSelections(indent, out var mxml_all, APP.Selected_EqRow.Get_myPage(false), ref onlyForDiag1);
                                {
                                    if (mxml_all != null)
                                    {
                                        matXml = mxml_all.ToArray();

                                        selectedCell.ForceClrIsSelected_recur(indent, MyBase.eSelectType.selected);
                                        selectedCell.ForceClrIsSelected_recur(indent, MyBase.eSelectType.copied);
                                    }
                                }
                            }
                        }

                        // With page-level selections, the XML and the row groups both come from
                        // the same SelectedNodeArray_all, so the calculation and the rows to
                        // replace match.
                        if (APP.isValid(matXml_all))
                        {
                            myXml = APP.getXmlForSelection(indent, matXml_all);
                            matXml = matXml_all.ToArray();
                        }

                        if (APP.isValid(myXml))
                        {
                            {
                                string calcStr = MyOp.makeEquation_calc(indent, myXml, useLocalCalc);
                                // A null or empty result is rejected. So is a result whose MathML
                                // contains the letter sequences N-o-t, N-u-m or b-e-r as separate
                                // tokens, meaning text came back instead of a number. The message
                                // box shows APP.msg2, which is then emptied. This return leaves
                                // the whole method, so no rows are changed, nothing is refreshed
                                // and no autosave is requested.
                                if(!APP.isValid(calcStr) || calcStr.Contains("<mo>N</mo><mi>o</mi><mi>t</mi>") || calcStr.Contains("<mo>N</mo><mi>u</mi><mi>m</mi>") || calcStr.Contains("<mi>b</mi><mi>e</mi><mi>r</mi>"))
                                {
                                    MyDebug.DPrint(Global.sprintf("{0} '{1}'", indent, myXml), MyDebug.kNoTrim);
                                    APP.SendMsgBox_OK(indent, "Invalid input for calculator.", APP.msg2);
                                    APP.msg2 = "";
                                    return;
                                }

                                if (useLocalCalc)
                                {
                                    // Only an exact two-zero decimal tail at the end of the result
                                    // is trimmed. For example, 12.00 ending in
                                    // <mo>.</mo><mn>0</mn><mn>0</mn></mrow> loses that last
                                    // fragment and becomes 12, while 12.50 or 12.000 stays as it
                                    // is.
                                    if (calcStr.EndsWith("<mo>.</mo><mn>0</mn><mn>0</mn></mrow>") ||
                                        calcStr.EndsWith("<mo>.</mo><mn>0</mn><mn>0</mn></mrow_wrapper>"))
                                    {
                                        calcStr = calcStr.Remove(calcStr.LastIndexOf("<mo>.</mo><mn>0</mn><mn>0</mn>"), "<mo>.</mo><mn>0</mn><mn>0</mn>".Length);
                                    }
                                }

                                // The result is wrapped in an mrow and parsed once into a stack.
                                // Its children serve only as templates and are re-created from XML
                                // for every insertion below.
                                MyStack calcStk = (MyStack)ML.MakeFromXml(indent, ML.mrow(calcStr));

                                if (debug)
                                {
                                    MyDebug.DPrint($"{indent}=================================================================================== ");
                                }

                                if (debug)
                                {
                                    MyDebug.DPrint($"{indent}=================================================================================== ");
                                }

                                if (debug)
                                {
                                    MyDebug.DPrint($"{indent}=================================================================================== ");
                                }

                                // Each entry of matXml is one group of selected rows, and each
                                // group is handled separately: it gets its own parent and
                                // insertion point and its own copies of the result.
                                MyForEach<MyLinkedList<MyBase>> fe1 = new MyForEach<MyLinkedList<MyBase>>(matXml);
                                while (fe1.inRange)
                                {
                                    MyBase matParent = null;
                                    MyLinkedList<MyBase> selectedRows = fe1.current;

                                    if (debug) MyDebug.DPrint($"{indent}=================================================================================== ");

                                    MyForEach<MyBase> fe2 = new MyForEach<MyBase>(selectedRows.ToArray());
                                    while (fe2.inRange)
                                    {
                                        var selectedRow1 = fe2.current;

                                        if (debug) MyDebug.DPrint($"{indent}  {selectedRow1.namedPtr}    set to last");

                                        // first get the parent of all selected before we remove any.
                                        if (matParent == null)
                                        {
                                            // The parent is taken from the first row before any
                                            // row is changed. When a later row has a different
                                            // parent, the tracked parent switches, but mbReturn
                                            // stays on the last row seen under the earlier parent.
                                            matParent = selectedRow1._myParent;
                                            if (debug) matParent.DumpAll(indent + "got parent: ");
                                        }

                                        // Each selected row is cleared of its selection and passed
                                        // through setIsDeleted_recur. The rows stay in the tree,
                                        // and the result is inserted after them.
                                        selectedRow1.ForceClrIsSelected_recur(indent);
                                        if (matParent == selectedRow1._myParent)
                                        {
                                            mbReturn = selectedRow1;
                                            MyDebug.DPrint($"{indent}  {selectedRow1.namedPtr}    set to last");
                                        }
                                        else
                                        {
                                            matParent = selectedRow1._myParent;
                                            if (debug) matParent.DumpAll(indent + "got new parent: ");
                                        }

                                        selectedRow1.setIsDeleted_recur(indent, false);

                                        fe2.next();
                                    }

                                    // Insertion needs both a parent and an anchor row. The anchor
                                    // starts at the row's current index and advances to each
                                    // inserted node, so the result keeps its order: children A and
                                    // B after row R end up as R, A, B.
                                    if (matParent != null && mbReturn != null)
                                    {
                                        int index = mbReturn.myIndex;
                                        MyBase mbReturn1 = null;
                                        MyForEach<MyBase> fe4 = new MyForEach<MyBase>(calcStk.ChildListToArray());
                                        while (fe4.inRange)
                                        {
                                            var newXml = fe4.current.getXml(indent);
                                            var mbCopy = ML.MakeFromXml(indent, newXml);
                                            MyDebug.DPrint(Global.sprintf("{0} insert {1}  <<<===== mb_to_paste   {2}  at {3}", indent, matParent?.namedPtr, mbCopy?.namedPtr, index + 1));
                                            if (debug) mbCopy.DumpAll(indent);
                                            if (debug) mbReturn.DumpAll(indent);
                                            // Copied stacks take the parent's stack font in black,
                                            // and a single node gets a new FontDef built from that
                                            // font. Both casts assume the parent is a MyStack.
                                            if (mbCopy is MyStack)
                                            {
                                                ((MyStack)mbCopy).SetChildren_FontDef(indent, ((MyStack)matParent)._myStkFontDef, MyColors.Black, false);
                                            }
                                            else if (mbCopy is MyNode)
                                            {
                                                ((MyNode)mbCopy)._myFontDef = new FontDef(((MyStack)matParent)._myStkFontDef);
                                            }

                                            // An mrow_wrapper is never inserted itself. Its
                                            // children are detached and inserted one by one after
                                            // the moving anchor, which flattens the wrapper into
                                            // the parent.
                                            if (mbCopy._myXmlElement != "mrow_wrapper")
                                            {
                                                matParent?.myInsertChildAfter(indent, mbCopy, mbReturn);
                                                mbReturn = mbCopy;
                                            }
                                            else
                                            {
                                                // its a mrow_wrapper
                                                MyForEach<MyBase> fe3 = new MyForEach<MyBase>(mbCopy.ChildListToArray());
                                                while (fe3.inRange)
                                                {
                                                    var mbCopy1 = fe3.current;
                                                    mbCopy1.RemoveMe(indent, false);
                                                    if (debug) MyDebug.DPrint($"{indent}inside mrow_wrapper:  {mbCopy1.namedPtr} ");
                                                    MyBase mbReturnNext = mbCopy1;
                                                    if (debug) MyDebug.DPrint($"{indent}nextCursor to set after insert:  {mbReturnNext.namedPtr}");
                                                    matParent?.myInsertChildAfter(indent, mbCopy1, mbReturn);
                                                    mbReturn = mbCopy1;
                                                    fe3.next();
                                                }
                                            }

                                            // In fraction-over-box mode, the first inserted copy
                                            // that contains a fraction puts the cursor, as a box,
                                            // on the last node of the denominator. The mbReturn1
                                            // check makes this happen at most once per group.
                                            if (APP.DD__OPMenu_FracOverBox && mbReturn1 == null)
                                            {
                                                var frac = mbCopy?.GetChild_myFrac();
                                                if (frac != null)
                                                {
                                                    var mb1 = frac._denom.GetLastChild_myNode();
                                                    if (mb1 != null)
                                                    {
                                                        mbReturn1 = mb1;
                                                        mb1.WhichCursor = eCursorLoc.Box;
                                                        APP.setNew_ActiveNode(indent, mb1);
                                                    }
                                                }
                                            }

                                            fe4.next();
                                        }

                                    }

                                    fe1.next();
                                }
                            }
                        }
                    }

                    // After all insertions, the cursor goes to the right of the last inserted
                    // node. If nothing was inserted, mbReturn is the last selected row, and the
                    // cursor goes to its right.
                    if (mbReturn != null)
                    {
                        MyBase nextCursor = mbReturn;
                        if (nextCursor != null)
                        {
                            nextCursor.WhichCursor = eCursorLoc.Right;
                            if (debug) MyDebug.DPrint($"{indent} new cursor: {Dynamics.NamedPtr(nextCursor)} ");
                            APP.Set_NewActiveNode(indent, nextCursor);
                        }
                    }

                    // Zoom, layout of the section's view stack and refresh run whenever the
                    // section exists, even when APP.Selected_EqRow was null and nothing was
                    // calculated.
                    zoomDiagWin_Current(indent, false);
                    parentSection.Get_myView_Stk(false).CalcSizeLayout(indent);

                    APP.RefreshMe(indent, parentSection);
                }

                if (parentSection != null)
                {
                    APP.DoAutoSave_Local(indent, parentSection.Get_myPageDiag(false));
                }
            }

            /// <summary>
            /// Duplicates the whole equation row that contains selectedRow and inserts the
            /// simplified copy directly below it. The row goes through a normalising pipeline: XML
            /// export, note and new-row attribute removal, colour and highlight clearing on
            /// children after the first, removal of deleted items and colour arrows, then repeated
            /// reduction. Comment and drawing rows are routed to InsertRow instead.
            /// </summary>
            public static void DupRow(string indent, MyBase selectedRow, bool preview = false)
            {
                bool debug = MyBase.Debug_DupRow;
                MyEqRow newRow = null;

                if (selectedRow == null)
                {
                    return;
                }

                if ((selectedRow is MyEqRowCmt) || (selectedRow is MyEqRowDrw))
                {
                    // handle red comment and drawing special rows
                    InsertRow(indent, selectedRow, false);
                    return;
                }

                if (debug)
                {
                    MyDebug.DPrint($"{indent}Doing DupRow: {Dynamics.NamedPtr(selectedRow)}  ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
                }

                MyPage page;
                MySection pSec;
                MyEqRow pRow;

                // The page, section and row are all resolved from the selected node, so selecting
                // any part inside a row duplicates the entire containing row (pRow), not just the
                // selected part.
                selectedRow.Get_Parents(indent, out page, out pSec, out pRow);
                MyBase returnMB = null;
                // An active page is required as well because its currentScale is used to scale the
                // new row. If any of the four is missing, nothing is inserted.
                if (APP.CurrentActivePage != null && page != null && pSec != null && pRow != null)
                {
                    page?.Page_UndoXmlList_Append(indent);

                    if (debug)
                    {
                        MyDebug.DPrint($"{indent}get the xml: ");
                    }

                    // Selections are cleared before the row is serialised, so no selection marks
                    // are carried into the copy.
                    APP.ClearSelections(indent);
                    string xml = ML.getXml(indent, pRow, false, false, false, true);
                    xml = ML.RemoveElement(indent, xml, "my_row_note");
                    xml = MyAttrs.stripTF_Attribute(xml, MyAttrs.str___my_newrow);

                    if (debug)
                    {
                        MyDebug.DPrint($"{indent}org xml: {xml}");
                    }

                    if (debug) MyDebug.DPrint($"{indent}=============== Done with original row, now modify the copyOfRow =============== preview: {preview}");
                    if (debug) MyDebug.DPrint($"{indent}=============== Done with original row, now modify the copyOfRow =============== preview: {preview}");
                    if (debug) MyDebug.DPrint($"{indent}=============== Done with original row, now modify the copyOfRow =============== preview: {preview}");
                    if (debug) MyDebug.DPrint($"{indent}=============== Done with original row, now modify the copyOfRow =============== preview: {preview}");
                    if (debug) MyDebug.DPrint($"{indent}=============== Done with original row, now modify the copyOfRow =============== preview: {preview}");


                    // makes MyEqRow copyOfRow
                    bool iou1 = false;
                    MyEqRow copyOfRow = (MyEqRow)ML.MakeFromXml(indent, xml, false, null, ref iou1, false, true, false, ref returnMB, false);

                    if (copyOfRow != null)
                    {
                        if (debug)
                        {
                            MyDebug.DPrint($"{indent}=============== copyOfRow.DumpAll A. =============== ");
                            copyOfRow.DumpAll(indent);
                        }

                        // The loop starts at index 1, so the first child keeps its row colour,
                        // font colour and highlight, while every later child is cleared of all
                        // three.
                        for (int i = 1; i < copyOfRow.Count; i++)
                        {
                            copyOfRow.ChildAt(i)._myAttr.clrRowColor();
                            copyOfRow.ChildAt(i).clrFontColor_recur(indent);
                            copyOfRow.ChildAt(i).clrIsHighlighted_recur(indent);
                        }

                        if (debug)
                        {
                            copyOfRow.DumpAll(indent);
                        }

                        if (debug)
                        {
                            copyOfRow.DumpAll(indent);
                            MyDebug.DPrint_eyeCatcher($"{indent}=============== DoRemoveDeleted_recur: =============== ");
                        }

                        // Items marked deleted are removed before reduction, so the reduction
                        // works only on the visible content.
                        copyOfRow.DoRemoveDeleted_recur(indent);

                        if (debug)
                        {
                            MyDebug.DPrint($"{indent}=============== copyOfRow.DumpAll C. =============== ");
                            copyOfRow.DumpAll(indent);
                        }

                        if (debug)
                        {
                            MyDebug.DPrint($"{indent}=============== DoRemoveColorsArrows_recur: =============== ");
                        }

                        copyOfRow.DoRemoveColorsArrows_recur(indent);

                        if (debug)
                        {
                            MyDebug.DPrint($"{indent}=============== copyOfRow.DumpAll D. =============== ");
                            copyOfRow.DumpAll(indent);
                        }

                        if (debug)
                        {
                            MyDebug.DPrint($"{indent}=============== Math_DoReduction: =============== ");
                        }

                        // Reduction and empty-stack removal repeat until a full pass changes
                        // nothing. For example, if pass 1 reduces something and leaves an empty
                        // stack, pass 2 removes that stack, and pass 3 reports no change and ends
                        // the loop.
                        bool didStuffReturn = true;
                        while (didStuffReturn)
                        {
                            didStuffReturn = false;
                            {
                                if (copyOfRow.Math_DoReduction(indent))
                                {
                                    didStuffReturn = true;
                                }

                                if (debug)
                                {
                                    MyDebug.DPrint($"{indent}=============== copyOfRow.DumpAll F. =============== ");
                                    copyOfRow.DumpAll(indent);
                                }
                            }

                            if (debug)
                            {
                                MyDebug.DPrint($"{indent}=============== RemoveEmptyStks: =============== ");
                            }

                            if (copyOfRow.RemoveEmptyStks(indent))
                            {
                                didStuffReturn = true;
                            }

                            if (debug)
                            {
                                MyDebug.DPrint($"{indent}=============== copyOfRow.DumpAll G. =============== ");
                                copyOfRow.DumpAll(indent);
                            }
                        }


                        if (debug)
                        {
                            MyDebug.DPrint($"{indent}getXml: ");
                        }

                        // The reduced row is serialised again, checked with APP.checkIfValidXml
                        // and parsed into a fresh row. The inserted row is therefore built from
                        // clean XML rather than being the edited working copy.
                        xml = ML.getXml(indent, copyOfRow, false, false, false, false);
                        xml = APP.checkIfValidXml(indent, xml);
                        if (debug) MyDebug.DPrint($"{indent}    xml: {xml}");
                        // re-create an MyEqRow with the new items added
                        newRow = (MyEqRow)ML.MakeFromXml(indent, xml, false, null, ref iou1);

                        // Pre-scaled values are saved before scaling to the active page's current
                        // scale, so later rescaling starts from the unscaled sizes.
                        newRow.SavePreScaledValues(indent);
                        newRow.ScaleMe(indent, APP.CurrentActivePage.currentScale, true);

                        // The new row goes immediately after the source row and is remembered in
                        // APP.lastNewRow. Labels are reordered only after the insert, so their
                        // numbering includes the new row.
                        pSec.myInsertChildAfter(indent, newRow, pRow);
                        APP.lastNewRow = newRow;
                        if (debug) MyDebug.DPrint($"{indent}after insert");

                        zoomDiagWin_Current(indent, false);

                        pSec.reorderLabels(indent);

                        // The cursor goes to the far left of the new row's left cell, ready for
                        // editing the duplicate.
                        var mb1 = newRow.LeftCell.GetCursorFar(indent, eCursorLoc.Left);
                        APP.Set_NewActiveNode(indent, mb1);

                        pSec.Get_myView_Stk(false).CalcSizeLayout(indent);

                        APP.RefreshMe(indent, pSec);
                    }
                }
                else
                {
                    if (debug)
                    {
                        for (int i = 0; i < 30; i++)
                        {
                            MyDebug.DPrint($"{indent}Doing DupRow: {Dynamics.NamedPtr(selectedRow)} failed as no parents found --------------------------------------------------------------");
                        }
                        APP.TopLevel_VS.DumpAll(indent);
                    }
                }

                // Autosave runs whenever a section was found, even if the duplication branch was
                // skipped because the page, row or active page was missing.
                if (pSec != null)
                {
                    APP.DoAutoSave_Local(indent, pSec.Get_myPage(false));
                }
            }

            /// <summary>
            /// Appends the inserted content of one side of an equation row to the other side. A
            /// cell at child index 1 copies to index 3, and a cell at index 3 copies to index 1. A
            /// cell at any other index leaves the row unchanged, although an undo snapshot is still
            /// recorded.
            /// </summary>
            public static void DupSide(string indent, MyBase selectedCell, bool preview = false)
            {
                bool debug = true;
                debug = false;

                if (selectedCell == null)
                {
                    return;
                }

                if (debug)
                {
                    MyDebug.DPrint($"{indent}Doing DupSide: {Dynamics.NamedPtr(selectedCell)}  ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
                }

                MyEqRow pRow = selectedCell.Get_myEqRow(false);
                if (pRow != null)
                {
                    // The undo snapshot is recorded as soon as the row is found, before the cell
                    // index is checked.
                    pRow.Get_myPage(false)?.Page_UndoXmlList_Append(indent);
                    MyCell newOtherSide = null;
                    if (selectedCell.myIndex == 1)
                    {
                        // copying regular side
                        newOtherSide = (MyCell)pRow.AtIndex(3);
                    }

                    if (selectedCell.myIndex == 3)
                    {
                        // copying regular side
                        newOtherSide = (MyCell)pRow.AtIndex(1);
                    }


                    if (newOtherSide != null)
                    {
                        // Only the direct children of the selected cell's first child are
                        // considered, and only those flagged isInserted are copied.
                        MyBase[] mbs = selectedCell.ChildFirst().ChildListToArray();

                        if (APP.isValid(mbs))
                        {
                            // All XML is collected first and then parsed into new nodes, so the
                            // source nodes are never moved. The copies are appended after whatever
                            // the target side already holds, and nothing is replaced.
                            MyArrayList<string> mbXmlList = new MyArrayList<string>();

                            for (int i = 0; i < mbs.Length; i++)
                            {
                                MyBase mb = mbs[i];
                                if (mb.isInserted)
                                {
                                    mbXmlList.Add(mb.getXml(indent));
                                }
                            }

                            foreach (var xml in mbXmlList)
                            {
                                MyBase mbCopy = ML.MakeFromXml(indent, xml);
                                newOtherSide.ChildFirst().myAddChild(indent, mbCopy);
                            }
                        }


                        // Layout and refresh run for the row's view stack even when no child
                        // qualified for copying.
                        pRow.Get_myView_Stk(false)?.CalcSizeLayout(indent);
                        APP.RefreshMe(indent, pRow.Get_myView_Stk(false));
                    }


                }
            }
        }
    }
}
