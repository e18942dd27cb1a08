/*
 * Handles the Delete and Backspace keys in the editor and inserts new shapes into a drawing.
 * doDelete picks one deletion path in a fixed order of precedence: a multi-row selection, selected
 * note shapes on the topmost page, nodes inside an active text box or field, selected shapes in a
 * drawing row, a marked selection, single nodes at the cursor, and finally a whole row. Multi-row
 * and whole-row deletions are queued with APP.addMyToDo rather than done here. The direct paths
 * remove content, move the cursor to a neighbouring node, append an undo snapshot, autosave
 * locally and redraw. Each NewDrawing_* method casts the selected drawing to MyDrawing and passes
 * insertShape one fixed ML template constant, chosen by the method or by a side count.
 */
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Security.Policy;
using MathNet.Numerics.Distributions;
using DebugStuff;


namespace EqE_App
{
    public partial class MyForms
    {



        public partial class Form_Editor : MyFormType
        {

            /// <summary>
            /// Entry point for a delete keystroke: forward is true for Delete and false for
            /// Backspace, as the debug print in doDelete_nodes shows, and cnt is how many times the
            /// node deletion repeats. Only the first matching branch runs. A multi-row selection
            /// wins over shape mode, and shape mode wins over text and row deletion.
            /// </summary>
            public static void doDelete(string indent, int cnt, bool forward, bool shifted)
            {
                // Resolves the node to act on from the pending New_ActiveNode and the current
                // ActiveNode. The same pair is checked again after each node deletion to see
                // whether any cursor is left at all.
                MyBase useActiveNode = MyBase.getNonNull((MyBase)APP.New_ActiveNode, APP.ActiveNode);

                ClearDoShift(indent);

                // if we have selected multiple rows, and we hit delete, delete these rows
                MyBase[] selected_rows = null;
                // The row selection list is checked before the op-menu multi-row list, and only
                // one of the two is ever used for the deletion.
                if (APP.isValid(APP.Selected_Row_List, 1))
                {
                    APP.Selected_Row_List.DumpList(indent);
                    selected_rows = APP.Selected_Row_List.ToArray();
                }
                else if (APP.isValid(MyOp.OpMenus_MultiRow_List, 1))
                {
                    MyOp.OpMenus_MultiRow_List.DumpList(indent);
                    selected_rows = MyOp.OpMenus_MultiRow_List.ToArray();
                }

                if (APP.isValid(selected_rows))
                {
                    MyLinkedList<MyBase> sel_rows_list = new MyLinkedList<MyBase>("");
                    // The collected rows are rebuilt into a fresh MyLinkedList, which is handed to
                    // the to-do queue as the payload of eDelete_Rows.
                    MyForEach<MyBase> iter = new MyForEach<MyBase>(selected_rows, false);
                    while (iter.inRange)
                    {
                        sel_rows_list.Add(iter.current);
                        iter.next();
                    }

                    // The selection is cleared before the deletion is queued. The rows travel only
                    // in sel_rows_list from here on.
                    APP.Selected_Row_List__Clr(indent);

                    APP.addMyToDo(indent, APP.eToDo.eDelete_Rows, sel_rows_list);


                    // Returning here leaves the queued to-do to do the real removal, so no undo
                    // snapshot, autosave or refresh happens in this branch.
                    return;
                }
                else if (APP.getTopmostMyPage() is MyPage topmostPg && APP.doSelectShape)
                {
                    topmostPg?.DeleteSelectedNoteShapes(indent);
                    topmostPg?.Page_UndoXmlList_Append(indent);

                    Editor_DoEsc(indent, false, false);

                    APP.RefreshMe(indent, topmostPg);
                }
                else
                {
                    // Node-level editing applies only when the resolved node lies inside a text
                    // box or a text field.
                    bool haveMyTextBoxOrField = false;
                    if (useActiveNode?.Get_myTextBox(false) != null || useActiveNode?.Get_myTextField(false) != null)
                    {   haveMyTextBoxOrField = true;    }

                    MyBase selected_row = APP.getSelected_Row_Cmt_Or_Drawing();
                    // Text-level deletion runs only when no row, comment or drawing row is
                    // selected and the cursor is in a text box or field. Otherwise the selected
                    // row's page drives the fallback chain below.
                    if (selected_row == null & haveMyTextBoxOrField)
                    {
                        if (useActiveNode != null)
                        {
                            doDelete_nodes(indent, useActiveNode.Get_myPage(false), cnt, forward, shifted, useActiveNode);
                            // If neither a pending nor a current active node survives the
                            // deletion, the form selection is dropped as well.
                            if (MyBase.getNonNull((MyBase)APP.New_ActiveNode, APP.ActiveNode) == null)
                                APP.UnSelectForm(indent, null);
                        }

                        // The undo snapshot is appended after the nodes are removed, so it records
                        // the post-delete state, and then the page is saved locally.
                        APP.getTopmostMyPage()?.Page_UndoXmlList_Append(indent);
                        APP.DoAutoSave_Local(indent);
                    }
                    else
                    {
                        // With no selected row there is no page, so nothing is deleted and only
                        // the autosave at the end runs.
                        MyPage pg = selected_row?.Get_myPage(false);
                        if (pg != null)
                        {
                            // The fallbacks are tried in order, each only if the previous one did
                            // nothing: selected drawing shapes, then marked selections, then nodes
                            // at the active cursor, then the whole selected row.
                            if (doDelete_drawingMBs(indent, selected_row))
                            {
                                // After shapes or nodes are removed, the page XML is regenerated
                                // and the note shapes are reloaded from it, so the page's shapes
                                // match its new content.
                                pg.getXml_MyPage(indent, "", false, false);
                                pg.reLoadNoteShapes(indent);
                            }
                            else if (!doDelete_selections(indent, pg, forward, shifted))
                            {
                                if (useActiveNode != null)
                                {
                                    doDelete_nodes(indent, pg, cnt, forward, shifted, useActiveNode);
                                    pg.getXml_MyPage(indent, "", false, false);
                                    pg.reLoadNoteShapes(indent);

                                    if (MyBase.getNonNull((MyBase)APP.New_ActiveNode, APP.ActiveNode) == null)
                                        APP.UnSelectForm(indent, null);
                                }
                                else
                                    doDelete_row(indent, pg, forward, shifted);
                            }
                            APP.RefreshMe(indent, pg);
                        }
                        APP.DoAutoSave_Local(indent);
                    }


                }
            }


            /// <summary>
            /// Removes the selected shapes of a drawing row. Returns true only when selected_row is
            /// a MyEqRowDrw whose drawing has at least one selected shape; any other row returns
            /// false, and doDelete then tries the next deletion path.
            /// </summary>
            public static bool doDelete_drawingMBs(string indent, MyBase selected_row)
            {
                if (selected_row != null
                    &&
                    selected_row is MyEqRowDrw)
                {
                    MyDrawing drw = (selected_row as MyEqRowDrw).Drawing;

                    if (APP.isValid(drw.Selected_Shapes, 1))
                    {
                        // Unlike the other paths, the undo snapshot is appended before the shapes
                        // are removed.
                        drw.Get_myPage(false)?.Page_UndoXmlList_Append(indent);

                        // Each selected item is resolved to its enclosing drawn shape, and that
                        // shape is removed from the drawing.
                        MyForEach<MyBase> iter = new MyForEach<MyBase>(drw.Selected_Shapes.ToArray(), false); 
                        while (iter.inRange)
                        {
                            iter.current.Get_myDrawnShape(false).RemoveMe(indent, false);
                            iter.next();
                        }
                        APP.DoAutoSave_Local(indent);

                        // The view stack is laid out again so the drawing's size reflects the
                        // removed shapes before it is redrawn.
                        drw.Get_myView_Stk(false)?.CalcSizeLayout(indent, eDebug.Turn_Off);
                        APP.RefreshMe(indent, drw);

                        return true;
                    }
                }


                return false;

            }


            // return T if deleted selected things
            public static bool doDelete_selections(string indent, MyPage page, bool forward, bool shifted)
            {
                // Returns true whenever DD__haveSelections finds selections on the page, whether
                // they are then red-lined or deleted; returns false when there are none. The
                // blinking cursor is paused and switched off first, so it is not drawn while the
                // selection changes.
                APP.setPauseCursorBlink(indent, true);
                // Kept so that the red-line branch can put the cursor back where it was, since
                // nothing is removed in that case.
                MyBase orig_actnode = APP.ActiveNode;

                APP.TurnCurrentCursorOff(indent);

                if (APP.DD__haveSelections(indent, out MyLinkedList<MyLinkedList<MyBase>> myPageMB_Hierarchy, out MyBase first_MB_inList, page))
                {
                    MyBase newCursor = null;
                    // The replacement cursor is found before anything changes. For Delete it is
                    // the node to the right of the last selected cursor, with the bar on its left
                    // side. For Backspace it is the node to the left of the first selected cursor,
                    // with the bar on its right side. Either way the cursor ends up next to the
                    // gap the deletion leaves.
                    if (forward)
                    {
                        newCursor = first_MB_inList.getLast_CursorInSelections(indent)?.NextCursor(indent, eCursorLoc.Right, new MyLinkedList<MyBase>(""), false);

                        if (newCursor != null)
                            newCursor.setWhichCursor(eCursorLoc.Left);
                    }
                    else
                    {
                        newCursor = first_MB_inList.getFirst_CursorInSelections(indent)?.NextCursor(indent, eCursorLoc.Left, new MyLinkedList<MyBase>(""), false);

                        if (newCursor != null)
                            newCursor.setWhichCursor(eCursorLoc.Right);
                    }

                    // An unshifted delete whose first selected item is an equation row only marks
                    // the selection as deleted, as the annotation text says. Shift, a non-row
                    // selection, or a failed MarkSelectionDeleted falls through to real removal.
                    if (!shifted && first_MB_inList is MyEqRow
                        &&
                        MarkSelectionDeleted(indent, myPageMB_Hierarchy, out first_MB_inList))
                    {
                        // Selection flags are cleared on the whole page after marking, and the
                        // shift state is turned off, so the red-lined parts no longer show as
                        // selected.
                        page.ForceClrIsSelected_recur(indent);

                        APP.doShift = false;

                        APP.touchAnnotate_Add(indent, "Del red-lines a selection.");

                        APP.RefreshMe(indent, page);

                        APP.setNew_ActiveNode(indent, orig_actnode);
                    }
                    else
                    {
                        // The undo snapshot is appended only when doDeleteSelection reports that
                        // it removed something.
                        if (doDeleteSelection(indent, myPageMB_Hierarchy))
                        {
                            APP.getTopmostMyPage()?.Page_UndoXmlList_Append(indent);
                        }


                        // we need lower layer to be generated to accommodate the non-selected rows within the changed colors
                        page?.Get_myView_Stk(false)?.CalcSizeLayout(indent, eDebug.Turn_Off);

                        APP.RefreshMe(indent, page);
                        // When no neighbouring cursor was found, the active node is left as it
                        // was.
                        if (newCursor != null)
                        {
                            MyDebug.DPrint($"{indent} newCursor {newCursor.namedPtr}");

                            APP.setNew_ActiveNode(indent, newCursor);
                        }
                    }

                    return true;
                }
                else
                    return false;
            }


            /// <summary>
            /// Queues the selected row for deletion. An equation row takes precedence over a
            /// comment row. Returns false when neither is selected, and then nothing is queued.
            /// </summary>
            public static bool doDelete_row(string indent, MyPage page, bool forward, bool shifted)
            {
                if (APP.Selected_EqRow != null)
                {
                    APP.addMyToDo(indent, APP.eToDo.eDelete_Row, APP.Selected_EqRow);
                    return true;
                }
                else if (APP.Selected_EqRowCmt != null)
                {
                    APP.addMyToDo(indent, APP.eToDo.eDelete_Row, APP.Selected_EqRowCmt);
                    return true;
                }
                else
                    return false;
            }






            /// <summary>
            /// Deletes cnt nodes, one per pass, starting at the cursor. The first target is chosen
            /// from the cursor side and the key. Each pass works out where the cursor goes next,
            /// removes the target, and makes the new cursor node the next target. Once the passes
            /// end, the page is autosaved and the layout is recalculated as narrowly as the context
            /// allows. Example: cnt = 3 runs the do-while three times (3 to 2, 2 to 1, 1 to 0, then
            /// it stops); a cnt of 0 or less still runs it once.
            /// </summary>
            static void doDelete_nodes(string indent, MyPage page, int cnt, bool forward, bool shifted, MyBase useActiveNode)
            {
                if (useActiveNode == null)
                {
                    MyDebug.DPrint(DebugStuff.Global.sprintf("{0} no active node (cursor)", indent));
                    return;
                }

                eCursorLoc orig_which = useActiveNode.WhichCursor;  // Left, Right, Box    (cursor location in useActiveNode)

                // Any location other than Left or Right, Box included, is treated as Right, so the
                // node under the cursor becomes the first target.
                if (orig_which != eCursorLoc.Left && orig_which != eCursorLoc.Right)
                    orig_which = eCursorLoc.Right;

                MyDebug.DPrint($"{indent} {(forward ? "DeleteKey" : "Backspace")}: {Dynamics.NamedPtr(useActiveNode)}   {cnt} times");

                MyRowNote r1 = useActiveNode?.Get_myRowNote(false);
                MyEqRow r2 = useActiveNode?.Get_myEqRow(false);
                MyEqRowCmt r3 = useActiveNode?.Get_myEqRowCmt(false);
                MyCell c = useActiveNode?.Get_myCell(false);
                MyDrawnShape ps = useActiveNode?.Get_myDrawnShape(false);
                MyComment com = useActiveNode?.Get_myComment(false);

                // The container used for the relayout is chosen from the equation row, comment
                // row, drawn shape and comment. When there is none, the node is outside any known
                // container and nothing is deleted.
                MyBase row = MyBase.getNonNull((MyBase)r2, r3, ps, com);
                if (row == null)
                {
                    MyDebug.DPrint($"{indent} row, likely format problem");

                    return;
                }

                // The height is recorded before deletion so that the wider page layout further
                // down runs only if the row's height changes.
                int h = row.myH;


                MyBase parent = useActiveNode;

                MyBase deleteMe = null;

                MyBase far_mb_deletion;
                bool DidSomething = false;
                if (orig_which == eCursorLoc.Box)
                {
                    MyDebug.DPrint($"{indent}Cursor was a box, delete this one {Dynamics.NamedPtr(parent)}");

                    deleteMe = parent;
                }
                else if (orig_which == eCursorLoc.Right)
                {
                    MyDebug.DPrint($"{indent}Cursor was on the right, delete this one for both del/backspace {Dynamics.NamedPtr(parent)}");

                    deleteMe = parent;
                }
                else if (orig_which == eCursorLoc.Left)
                {
                    if (forward)
                    {
                        deleteMe = parent;
                        MyDebug.DPrint($"{indent}Cursor was on the left, delete this one for [Del] {Dynamics.NamedPtr(deleteMe)}");

                    }
                    else // backspace
                    {
                        // Backspace with the bar on the left removes the left neighbour. A node
                        // without a parent has no neighbour there, so both active nodes are
                        // cleared and the method returns because deleteMe stays null.
                        if (parent.hasParent)
                        {
                            deleteMe = parent.NextImmedSibling_Left(indent);
                            MyDebug.DPrint_eyeCatcher($"{indent}Cursor was on the left, delete the sibling to the left {Dynamics.NamedPtr(deleteMe)}");
                        }
                        else
                        {
                            APP.setNew_ActiveNode(indent, null);
                            APP.setActiveNode(indent, null);
                        }
                    }
                }

                // far_mb_deletion is the node from which the next cursor is searched; it starts at
                // the first target and moves along with the cursor.
                far_mb_deletion = deleteMe;

                if (deleteMe != null)
                {
                    // The target is flagged as deleted recursively before the removal loop begins.
                    deleteMe.DoSetSelected_Recur(indent, MyBase.eSelectType.deleted);
                    DidSomething = true;
                }
                else
                    return;

                if (!DidSomething)
                {
                    MyDebug.DPrint($"{indent} Nothing to delete from: {Dynamics.NamedPtr(parent)}");
                    return;
                }

                MyBase new_cursor = parent;
                MyDebug.DPrint($"{indent} the actual doDelete loop: cnt {cnt}   new_cursor: {Dynamics.NamedPtr(new_cursor)}");
                do
                {
                    bool stop_at_my_parent = true;

                    MyDebug.DPrint($"{indent} new_cursor: {Dynamics.NamedPtr(new_cursor)}           far_mb_deletion: {Dynamics.NamedPtr(far_mb_deletion)}      orig_which: {orig_which}");
                    if (far_mb_deletion != null)
                    {

                        if (forward)
                        {
                            MyDebug.DPrint($"{indent} forward: {Dynamics.NamedPtr(far_mb_deletion)}           orig_which: {orig_which}");
                            // For Delete, an empty box or space is given a Box cursor and any
                            // other node a Right cursor. The next cursor is then searched to the
                            // right, excluding that node, and stops at its parent. The node that
                            // is found takes a Left cursor, so the bar lands just before whatever
                            // followed the deleted item.
                            if (far_mb_deletion.isEmptyBox || far_mb_deletion.isEmptySpace)
                                far_mb_deletion.WhichCursor = eCursorLoc.Box;
                            else
                                far_mb_deletion.WhichCursor = eCursorLoc.Right;

                            MyLinkedList<MyBase> empty_boxes = new MyLinkedList<MyBase>("");
                            empty_boxes.Add(far_mb_deletion);
                            
                            new_cursor = far_mb_deletion.NextCursor(indent, eCursorLoc.Right, empty_boxes, stop_at_my_parent);
                            
                            MyDebug.DPrint($"{indent}  cnt {cnt}   new_cursor: {Dynamics.NamedPtr(new_cursor)}");

                            if (new_cursor != null)
                                new_cursor.WhichCursor = eCursorLoc.Left;

                        }
                        else
                        {
                            // For Backspace from the Right side, the backspace search gives the
                            // next cursor. When the bar started on the Left, new_cursor keeps its
                            // previous value.
                            if (orig_which != eCursorLoc.Left)
                            {
                                far_mb_deletion.WhichCursor = orig_which;
                                new_cursor = far_mb_deletion.NextCursor_backSpace(indent);
                                MyDebug.DPrint($"{indent} !forward: {Dynamics.NamedPtr(new_cursor)}           orig_which: {orig_which}");
                            }

                        }
                
                        // If the chosen cursor is the node about to be removed, the search steps
                        // back once more so the cursor does not end up on a removed node.
                        if (deleteMe == new_cursor)
                            new_cursor = deleteMe.NextCursor_backSpace(indent);
                    }

                    MyDebug.DPrint_eyeCatcher($"{indent}     DELETING THIS  deleteMe: {Dynamics.NamedPtr(deleteMe)}");

                    // The removal may supply its own cursor, which overrides the one found above.
                    // An empty box gets a Box cursor, and any other node gets the original side.
                    deleteMe.RemoveMe_LEB_Chk(indent, out MyBase newCursor, forward, eCursorLoc.Left);
                    if (newCursor != null)
                    {
                        new_cursor = newCursor;
                        MyDebug.DPrint($"{indent}  cnt {cnt}   new_cursor: {Dynamics.NamedPtr(new_cursor)}");

                        if (new_cursor.isEmptyBox)
                            new_cursor.WhichCursor = eCursorLoc.Box;
                        else
                            new_cursor.WhichCursor = orig_which;
                    }

                    // With no cursor left, the method returns at once, before the autosave and
                    // layout steps at the end.
                    if (new_cursor == null)
                    {
                        return;
                    }

                    MyDebug.DPrint($"{indent}     new_cursor: {Dynamics.NamedPtr(new_cursor)}           far_mb_deletion: {Dynamics.NamedPtr(far_mb_deletion)}   calling APP.setNew_ActiveNode");

                    // When the cursor resolved to the node just removed, both the pending and the
                    // current active node are cleared, and the method returns before the autosave
                    // and layout steps.
                    if (deleteMe == new_cursor)
                    {
                        APP.setNew_ActiveNode(indent, null);
                        APP.setActiveNode(indent, null);

                        MyDebug.DPrint($"{indent}     new_cursor is what we deleted, just clear and bail");
                        // bail, we deleted the last row in mypage
                        return;
                    }
                    else if (new_cursor != null)
                    {
                        // The new cursor node becomes the next pass's search origin and deletion
                        // target. This is how repeated presses remove consecutive nodes.
                        APP.setNew_ActiveNode(indent, new_cursor);
                        far_mb_deletion = new_cursor;
                        deleteMe = new_cursor;
                        // this sets the bar cursor. Is needed for multiple backspaces and delete just outside a comment header
                    }
                    else 
                        APP.setNew_ActiveNode(indent, parent);

                }
                while (--cnt > 0);
                // The relayout is only as wide as needed. A drawn shape gets its own layout and
                // graph recalculation, and a balance cell gets the whole view stack laid out. Any
                // other node gets only its row laid out, plus the page's view stack when the row
                // height changed.
                APP.DoAutoSave_Local(indent);

                if (ps != null)
                {
                    ps?.CalcSizeLayout(indent, eDebug.Turn_Off, true, true, true);

                    ps?.Get_myDrawing(false)?.reCalcGraphs(indent);
                }
                else
                {
                    if (c != null && c.isBalanceCell)
                    {
                        // do a page-wide Calc if it is a balance cell , we must for formatting inter-dependencies

                        row.Get_myView_Stk(false)?.CalcSizeLayout(indent, eDebug.Turn_Off);
                    }
                    else
                    {

                        row?.CalcSizeLayout(indent, eDebug.Turn_Off, false, true, true);

                        // only bother if row height changed
                        if (row.myH != h)
                        {
                            page?.Get_myView_Stk(false)?.CalcSizeLayout(indent, eDebug.Turn_Off);
                        }
                    }
                }

                // The redraw covers the container row, not the whole page.
                APP.RefreshMe(indent, row);
            }


            /// <summary>
            /// Image and protractor are the only inserts that return the created shape through
            /// shape_out. selectedDrawing must be a MyDrawing or null, because the explicit cast
            /// throws InvalidCastException for any other type.
            /// </summary>
            public static void NewDrawing_Image(string indent, 
                MyBase selectedDrawing, MyPoint relPt, out MyDrawnShape shape_out,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kEmptyImage, (MyDrawing)selectedDrawing, relPt, out shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_Protractor(string indent,
                MyBase selectedDrawing, MyPoint relPt, out MyDrawnShape shape_out,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kEmptyProtractor, (MyDrawing)selectedDrawing, relPt, out shape_out, ctrlDown, shiftDown);
            }

            /// <summary>
            /// The remaining wrappers follow the same pattern: one fixed template constant is
            /// passed to insertShape and the created shape is discarded.
            /// </summary>
            public static void NewDrawing_Rectangle(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kNewRectangle, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_Square(string indent, 
                        MyBase selectedDrawing, MyPoint relPt,
                        bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kNewSquare, (MyDrawing) selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_Line(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kNewLine, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_Circle(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kNewCircle, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_UnitCircle(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kNewUnitCircle, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_Ellipse(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kNewEllipse, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_Arc(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kNewArc, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_ArcCircle(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kNewArcCircle, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }


            public static void NewDrawing_Point(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kNewPoint, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            /// <summary>
            /// The four Cell_Eq variants differ only in the text template they insert.
            /// </summary>
            public static void NewDrawing_Cell_Eq(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kEmptyTextField, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_Cell_Eq_deg(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kEmptyText_Eq_deg, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_Cell_Eq_rad(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kEmptyText_Eq_rad, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_Cell_Eq_pts(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kEmptyText_Eq_pts, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_Tri_R(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kEmptyTri_R, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            // Tri_R3060
            public static void NewDrawing_Tri_R3060(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kEmptyTri_R3060, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_Tri_Eq(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kEmptyTri_Eq, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_Grid(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kEmptyGrid, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_NumLine(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kEmptyNumLine, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }


            /// <summary>
            /// A side count of 3 inserts the adjustable triangle template, and any other value
            /// inserts the adjustable rectangle; for example, sides = 4 and sides = 7 both give a
            /// rectangle.
            /// </summary>
            public static void NewDrawing_Adj(string indent,
                MyBase selectedDrawing, MyPoint relPt, int sides,
                bool ctrlDown, bool shiftDown)
            {
                if (sides == 3)
                {
                    insertShape(indent, ML.kEmptyTri_Adj, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
                }
                else
                {
                    insertShape(indent, ML.kEmptyRect_Adj, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
                }
            }

            public static void NewDrawing_Angle_Adj(string indent,
                MyBase selectedDrawing, MyPoint relPt,
                bool ctrlDown, bool shiftDown)
            {
                insertShape(indent, ML.kEmptyAngle_Adj, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
            }

            public static void NewDrawing_Poly(string indent,
                MyBase selectedDrawing, MyPoint relPt, int sides,
                bool ctrlDown, bool shiftDown)
            {
                // Only 5, 6 and 8 sides map to a template. Any other count, such as 7, falls to
                // the default case and inserts nothing.
                switch (sides)
                {
                    case 5:
                        insertShape(indent, ML.kEmptyPoly_Pent, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape _, ctrlDown, shiftDown);
                        break;
                    case 6:
                        insertShape(indent, ML.kEmptyPoly_Hex, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape _, ctrlDown, shiftDown);
                        break;
                    case 8:
                        insertShape(indent, ML.kEmptyPoly_Oct, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, ctrlDown, shiftDown);
                        break;
                    default:
                        break;
                }
            }


            /// <summary>
            /// Free drawing passes false for both modifier flags, so Ctrl and Shift have no effect
            /// on this insert.
            /// </summary>
            public static void NewDrawing_FreeDraw(string indent,
                MyBase selectedDrawing, MyPoint relPt)
            {
                insertShape(indent, ML.kEmptyFreeDraw, (MyDrawing)selectedDrawing, relPt, out MyDrawnShape shape_out, false, false);
            }



        }
    }

}
