/*
 * Handles insertion and cursor movement in the editor, acting on the selection and cursor state
 * held on APP: ActiveNode, New_ActiveNode, the Selected_* fields, Selected_Row_List and the
 * clipboard XML. insertShape builds a drawn shape from XML, positions it by kind, adds it to a
 * drawing and makes it the only selected shape. canDo_newRow and newRow find the row to insert
 * beside and queue the insert on APP's to-do list instead of inserting at once. MoveCursor_byArrow
 * routes an arrow key to the first handler that applies: replace mode, an open menu, the active
 * node, the selected drawn shapes, the selected row or field, or the topmost page as a last
 * resort. PasteSection inserts the clipboard row into a section, and appendPageToPanel adds a page
 * to a panel's page list.
 */
using System;
using System.Linq;
using MathNet.Numerics;
using System.Formats.Asn1;

using static DebugStuff.MyDebug;
using static DebugStuff.Global;
using static EqE_App.MyForms;
using DebugStuff;


namespace EqE_App {
    public partial class MyForms {
        public partial class Form_Editor : MyFormType {
            /// <summary>
            /// Parses xml into a drawn shape, places it near __relPt according to its kind, adds it
            /// to selectedDrawing, makes it the only selected shape, then autosaves, relays out and
            /// refreshes. Returns true only when selectedDrawing is null, in which case shape stays
            /// null and nothing else happens. When a drawing is given it returns false, even if the
            /// xml produced no shape.
            /// </summary>
            public static bool insertShape(string indent, string xml,
                MyDrawing selectedDrawing, MyPoint __relPt,
                out MyDrawnShape shape,
                bool ctrlDown = false, bool shiftDown = false, bool noRefresh = false) {
                bool rval = true;
                shape = null;
                MyPoint relPt = new MyPoint(__relPt);
                // Without shift the clipboards are cleared first. Shift keeps them, and further
                // down it also keeps the menus open.
                if (!shiftDown) {
                    APP.Clr_AllClipBoards_xml(indent);
                }
                if (selectedDrawing != null) {
                    DPrint(sprintf("{0}selectedDrawing: {1}", indent, selectedDrawing.namedPtr));
                    DPrint(sprintf("{0}xml: {1}", indent, xml));
                    bool addArray = false;
                    // The parsed node is cast straight to MyDrawnShape. addArray is required by
                    // the call but is not read afterwards.
                    shape = (MyDrawnShape)ML.MakeFromXml(indent,
                        xml, false, null, ref addArray);
                    MyTextField tf = null;
                    int grid_X; int grid_Y;
                    // Finds the grid cell under the click point once. The text box and grid cases
                    // use these grid units, while the default case works in point coordinates.
                    selectedDrawing.getGridFromPt(relPt, out grid_X, out grid_Y);

                    if (shape != null) {
                        switch (shape.myShape) {
                            // For a text box, the first child is used as the text field. It is
                            // named, left aligned, set to leave an empty box, and marked with
                            // skipCalc_XY.
                            case MyBase.eDrawMode_Shape.eTextBox:
                                tf = (MyTextField)shape.ChildFirst();
                                if (tf != null) {
                                    tf.setLB_NamedPtr("Drawn_TFa");
                                    tf.myHorzAlign = eHorzAlign.Left;
                                    tf.setIsLeaveEmptyBox();
                                    tf.skipCalc_XY = true;
                                }
                                MyBase box;
                                // Only when the xml carries the "@@EmptyBox" marker is the empty
                                // box found. It becomes the new active node with its cursor on the
                                // box.
                                if (xml.Contains("@@EmptyBox")) {
                                    box = MyBase.Get_ChildWithEntity(tf, Entity.EmptyBox);
                                    if (box != null) {
                                        box.WhichCursor = eCursorLoc.Box;
                                        APP.setNew_ActiveNode(indent, box);
                                    }
                                }
                                // The box origin is placed five grid units left of the click, on
                                // the same grid row. For example, a click in cell 30,12 puts the
                                // box at 25,12.
                                shape?.setGrid_X(grid_X - 5);
                                shape?.setGrid_Y(grid_Y);
                                shape.adjustShape_SizeLoc(indent, relPt);
                                break;
                            // A grid shape is anchored at a fixed point five units left of the
                            // click. Its start and end are then spread out by the hash counts on
                            // each side.
                            case MyBase.eDrawMode_Shape.eGrid:
                                shape.setGrid_fixed_X(grid_X - 5);
                                shape.setGrid_fixed_Y(grid_Y);
                                DPrint(sprintf("{0}{1} getGrid_fixed_X:Y: {2}:{3} ",
                                    indent, shape.namedPtr,
                                    shape.getGrid_fixed_X, shape.getGrid_fixed_Y));
                                // Example: fixed X 25, two hashes left, three hashes right and
                                // four grids per hash give X = 25 - 8 = 17 and end X = 25 + 12 =
                                // 37. Both ends sit on the fixed Y.
                                shape.setGrid_X(shape.getGrid_fixed_X -
                                    shape.getGrid_hashes_left * MyDrawing.getGridsPerHash);
                                shape.setGrid_Y(shape.getGrid_fixed_Y);
                                shape.setGrid_end_X(shape.getGrid_fixed_X +
                                    shape.getGrid_hashes_right * MyDrawing.getGridsPerHash);
                                shape.setGrid_end_Y(shape.getGrid_fixed_Y);
                                DPrint(sprintf("{0}{1}     getGrid_X:Y: {2}:{3} ",
                                    indent, shape.namedPtr,
                                    shape.getGrid_X, shape.getGrid_Y));
                                DPrint(sprintf("{0}{1} getGrid_end_X:Y: {2}:{3} ",
                                indent, shape.namedPtr,
                                    shape.getGrid_end_X, shape.getGrid_end_Y));
                                // Coordinates are computed, lines and labels are rebuilt and the
                                // shape is sized. After the view stack's CalcSizeLayout, the same
                                // three steps run again, so the shape is recomputed against the
                                // updated layout.
                                shape.calc_XYWHs(indent, selectedDrawing);
                                shape.reAddLinesAndLabels(indent);
                                shape.adjustShape_SizeLoc(indent, relPt);
                                selectedDrawing.Get_myView_Stk(false)?.CalcSizeLayout(indent);
                                shape.calc_XYWHs(indent, selectedDrawing);
                                shape.reAddLinesAndLabels(indent);
                                shape.adjustShape_SizeLoc(indent, relPt);
                                DPrint(sprintf("{0}{1}    grid.rect: ",
                                    indent, shape.namedPtr_rect));
                                break;
                            // Other shapes are offset from the click in point coordinates. With
                            // cursor size C and a 60x30 shape at (200,150), X becomes 200 - 30 +
                            // C/2 and Y becomes 150 - 10 + C/3. A point shape instead moves left
                            // by C and up by C/2.
                            default:
                                MyPoint relPt2 = relPt;
                                if (shape.myShape != MyBase.eDrawMode_Shape.ePoint) {
                                    relPt2.X = relPt2.X - shape.myW / 2;
                                    relPt2.Y = relPt2.Y - shape.myH / 3;
                                    relPt2.X = relPt2.X + SysConst.kDef_DrawingMoveCursorSize / 2;
                                    relPt2.Y = relPt2.Y + SysConst.kDef_DrawingMoveCursorSize / 3;
                                } else {
                                    relPt2.X = relPt2.X - SysConst.kDef_DrawingMoveCursorSize;
                                    relPt2.Y = relPt2.Y - SysConst.kDef_DrawingMoveCursorSize / 2;
                                }
                                // Each axis is clamped to at least 20. For example, a computed
                                // (-5, 40) becomes (20, 40).
                                MyPoint usePt = new MyPoint(
                                    Math.Max(relPt2.X, 20),
                                    Math.Max(relPt2.Y, 20));
                                DPrint(sprintf("{0}use_pt: {1}    ", indent, usePt.ToString()));
                                // MyMove_delta is passed no point. The pan-touch point, the zeroed
                                // view-stack origins and the (1,1) original location set here are
                                // the only position data prepared before it runs.
                                APP.setLastPanTouch_Pt(indent, usePt);
                                MyView_Stk.setOrig_Pt(indent, new MyPoint());
                                MyView_Stk.setOrig_Pt_raw(indent, new MyPoint());
                                shape.setmyOriginalLoc(indent, new MyPoint(1, 1));
                                shape.MyMove_delta(indent, selectedDrawing,
                                    false, noRefresh);
                                shape.adjustShape_SizeLoc(indent, relPt);
                                break;
                        }
                        // Grid shapes are added at index 0 with the flag true, so they come first
                        // among the drawing's children. All other shapes are added with false and
                        // -1.
                        if (shape.myShape == MyBase.eDrawMode_Shape.eGrid) {
                            selectedDrawing.myAddChild(indent, shape, true, 0);
                        } else {
                            selectedDrawing.myAddChild(indent, shape, false, -1);
                        }
                        // Clears the selection and then adds the new shape, so it ends up as the
                        // only selected shape.
                        selectedDrawing.Sel_DrawnShapes__Clr(indent);
                        selectedDrawing.Selected_DrawnShapes__Add(indent, shape);

                    }
                    DPrint(sprintf("{0}after insert", indent));

                    // These steps run even when the xml gave no shape. They autosave, zoom, relay
                    // out the view stack and clear the cached bitmap of the owning drawing row.
                    APP.DoAutoSave_Local(indent);
                    rval = false;

                    zoomDiagWin_Current(indent);
                    DPrint(sprintf("{0} After zoomDiagWin_Current: ", indent));
                    selectedDrawing.Get_myView_Stk(false)?.CalcSizeLayout(indent);
                    selectedDrawing.Get_myEqRowDrw(false)?.myBmpCache?.clrMyGraphicsBM(indent);
                    // Menus are closed only when shift is not held, either as the argument or as
                    // APP.doShift. noRefresh picks the variant that does not refresh and also
                    // skips the final RefreshMe.
                    if (!shiftDown && !APP.doShift) {
                        if (noRefresh) {
                            APP.AllMenus_Off_noRefresh(indent);
                        } else {
                            APP.AllMenus_Off(indent);
                        }
                    }
                    if (!noRefresh) {
                        DPrint(sprintf("{0} RefreshMe: ", indent));
                        APP.RefreshMe(indent, selectedDrawing);
                    }
                }
                return rval;
            }
            /// <summary>
            /// Finds the row a new row will be inserted beside. It tries, in order: the selected eq
            /// row, the selected cell's row, the selected drawing's row, the selected comment row,
            /// then the active node's eq row, drawing row or comment row. Selected_MyComment is the
            /// last fallback. Returns false when nothing is found, or when the row's section fails
            /// checkCompressed; in that second case row is still set.
            /// </summary>
            public static bool canDo_newRow(string indent, out MyBase row) {
                bool rval = true;
                DPrint(sprintf("{0} ", indent));
                MyBase node = APP.Selected_EqRow;
                if (node == null) {
                    node = APP.Selected_Cell?.Get_myEqRow(false);
                }
                if (node == null) {
                    node = APP.Selected_Drawing?.Get_myEqRowDrw(false);
                }
                if (node == null) {
                    node = APP.Selected_EqRowCmt?.Get_myEqRowCmt(false);
                }
                if (node == null && APP.ActiveNode != null) {
                    node = APP.ActiveNode?.Get_myEqRow(false);
                }
                if (node == null && APP.ActiveNode != null) {
                    node = APP.ActiveNode?.Get_myEqRowDrw(false);
                }
                if (node == null && APP.ActiveNode != null) {
                    node = APP.ActiveNode?.Get_myEqRowCmt(false);
                }
                row = null;
                if (node != null) {
                    row = node;
                } else if (APP.Selected_MyComment != null) {
                    row = APP.Selected_MyComment;
                } else {
                    DPrint(sprintf("{0} can NOT do new Row", indent));
                    rval = false;
                }
                // A row whose section fails checkCompressed cannot take a new row. A row with no
                // section passes this check.
                if (rval && row != null) {
                    MySection mySec = row.Get_mySection(false);
                    if (mySec != null) {
                        if (!mySec.checkCompressed(indent)) {
                            DPrint(sprintf("{0} can NOT do new Row", indent));
                            rval = false;
                            return false;
                        }
                    }
                }
                return rval;
            }
            /// <summary>
            /// Does not insert anything itself. It queues eInsert_Row, or eInsert_RowAbove when
            /// below is false, with the found row on APP's to-do list. Returns true only when the
            /// insert was queued.
            /// </summary>
            public static bool newRow(string indent, bool below = true) {
                bool rval = false;
                DPrint(sprintf("{0} ", indent));
                APP.eToDo toDo;
                if (below) {
                    toDo = APP.eToDo.eInsert_Row;
                } else {
                    toDo = APP.eToDo.eInsert_RowAbove;
                }
                MyBase row;
                if (canDo_newRow(indent, out row)) {
                    APP.addMyToDo(indent, toDo, row);
                    rval = true;
                } else {
                    DPrint(sprintf("{0} can NOT do new Row", indent));
                }
                return rval;
            }

            /// <summary>
            /// These three methods pass their arguments unchanged to the MyBase static methods of
            /// the same names.
            /// </summary>
            public static void Cell_Far(string indent, eKeyDirection dir, bool shifted) {
                MyBase.Cell_Far(indent, dir, shifted);
            }
            public static void Page_Far(string indent, eKeyDirection dir) {
                MyBase.Page_Far(indent, dir);
            }
            public static void NextCell(string indent, eKeyDirection dir) {
                MyBase.NextCell(indent, dir);
            }

            /// <summary>
            /// Arrow move without shift; shift only affects selection growth and the Left and Right
            /// steps of the active node.
            /// </summary>
            public static MyBase MoveCursor_byArrow(string indent, eKeyDirection dir) {
                return MoveCursor_byArrow(indent, dir, false);
            }

            /// <summary>
            /// Moves the cursor for one arrow key and returns the node it moved to, or null.
            /// Handlers are tried in a fixed order and the first that applies wins: replace mode,
            /// an open menu, the active node (Left and Right only), the selected drawn shapes, the
            /// selected row or field, and finally the topmost page when nothing moved or refreshed.
            /// </summary>
            public static MyBase MoveCursor_byArrow(string indent, eKeyDirection dir, bool shifted) {
                DPrint(sprintf("{0} move: {1} {2} ==========" +
                    "==========================================" +
                    "=========================================",
                    indent, dir, Dynamics.NamedPtr(APP.ActiveNode)));
                MyBase newCursorNode = null;
                bool refresh = false;
                // The move starts where the cursor is going (typed node, new row), as an insert does.
                if (APP.New_ActiveNode != null) { APP.setActiveNode(indent, (MyBase)APP.New_ActiveNode); }
                // In replace mode, all directions go to the active node. This check comes before
                // the menu check.
                if (APP.DD__OPMenu_DoingReplace() && APP.ActiveNode != null) {
                    DPrint(sprintf("{0} {1} moveCursorForActiveNode   {2}", indent, dir,
                        APP.ActiveNode.namedPtr));
                    moveCursor_ActiveNode(indent, dir, ref newCursorNode, shifted);
                    return newCursorNode;
                }
                // An open menu takes every arrow key, and the method returns null.
                if (APP.Current_Menu != null) {
                    DPrint(sprintf("{0} {1} TT_moveByArrow", indent, dir));
                    TT_moveByArrow(indent, dir);
                    return newCursorNode;
                }
                // The active node handles only Left and Right here. Up and Down fall through to
                // the row-level handling below, which still steps from ActiveNode.
                if (APP.ActiveNode != null &&
                    dir != eKeyDirection.Up &&
                    dir != eKeyDirection.Down) {
                    DPrint(sprintf("{0} {1} moveCursorForActiveNode", indent, dir));
                    moveCursor_ActiveNode(indent, dir, ref newCursorNode, shifted);
                    return newCursorNode;
                } else if (APP.Selected_Drawing != null &&
                    APP.isValid(APP.Selected_Drawing.Selected_Shapes)) {
                    {
                        // Works in two passes. The first pass checks each selected shape and stops
                        // at the first one that cannot move, so a blocked shape blocks them all.
                        // Only if every shape passes does the second pass move each shape by one
                        // grid unit.
                        bool doMove = true;
                        foreach (MyBase selectedNode in APP.Selected_Drawing.Selected_Shapes) {
                            switch (dir) {
                                case eKeyDirection.Left:
                                    // Only Left and Up are checked against the grid edge; Right
                                    // and Down leave doMove true. Grid shapes are checked by their
                                    // center and other shapes by their origin. For example, a
                                    // shape at grid X 0 blocks Left because 0 - 1 < 0.
                                    if ((selectedNode as MyDrawnShape).myShape ==
                                        MyBase.eDrawMode_Shape.eGrid) {
                                        doMove = (selectedNode.getGrid_X_center - 1 >= 0);
                                    } else {
                                        doMove = (selectedNode.getGrid_X - 1 >= 0);
                                    }
                                    break;
                                case eKeyDirection.Up:
                                    if ((selectedNode as MyDrawnShape).myShape ==
                                        MyBase.eDrawMode_Shape.eGrid) {
                                        doMove = (selectedNode.getGrid_Y_center - 1 >= 0);
                                        if (doMove) {
                                            // For a grid shape moving up, its center must also lie
                                            // below the drawing height in grid units. For example,
                                            // myH 400 with spacing 10 gives maxY 40, so a grid
                                            // centered at 40 stays put.
                                            int maxY = APP.Selected_Drawing.myH /
                                                APP.Selected_Drawing.grid_Spacing;
                                            doMove = (selectedNode.getGrid_Y_center < maxY);
                                        }
                                    } else {
                                        doMove = (selectedNode.getGrid_Y - 1 >= 0);
                                    }

                                    break;
                            }
                            if (!doMove) break;
                        }
                        if (doMove) {
                            refresh = true;
                            foreach (MyBase selectedNode in APP.Selected_Drawing.Selected_Shapes) {
                                switch (dir) {
                                    case eKeyDirection.Left:
                                        (selectedNode as MyDrawnShape).MyMove_xy_Grid(indent, -1, 0, APP.Selected_Drawing);
                                        break;
                                    case eKeyDirection.Right:
                                        (selectedNode as MyDrawnShape).MyMove_xy_Grid(indent, 1, 0, APP.Selected_Drawing);
                                        break;
                                    case eKeyDirection.Up:
                                        (selectedNode as MyDrawnShape).MyMove_xy_Grid(indent, 0, -1, APP.Selected_Drawing);
                                        break;
                                    case eKeyDirection.Down:
                                        (selectedNode as MyDrawnShape).MyMove_xy_Grid(indent, 0, 1, APP.Selected_Drawing);
                                        break;
                                }
                            }
                        }
                        // Relayout and refresh run whether or not anything moved. newCursorNode is
                        // still null at this point.
                        APP.Selected_Drawing.Get_myView_Stk(false).CalcSizeLayout(indent);
                        APP.Selected_Drawing.Get_myView_Stk(false).DoSyncRefreshAdd(indent, newCursorNode);
                    }
                } else if (APP.Selected_Cell != null ||
                        APP.Selected_EqRowCmt != null ||
                        APP.Selected_EqRowDrw != null ||
                        APP.Selected_Drawing != null ||
                        APP.Selected_MyComment != null ||
                        APP.Selected_Stack != null ||
                        APP.Selected_TextField != null ||
                        APP.Selected_EqRow != null) {
                    // Picks the anchor node and its row by priority. A cell anchors to its eq row
                    // and a comment to its comment row. The drawing, comment row, drawing row, eq
                    // row and text field anchor to themselves; for the drawing, that is its
                    // drawing row.
                    MyBase node = null;
                    MyBase row = null;
                    if (APP.Selected_Cell != null) {
                        node = APP.Selected_Cell;
                        row = node.Get_myEqRow(false);
                    } else if (APP.Selected_Drawing != null) {
                        node = APP.Selected_Drawing.Get_myEqRowDrw(false);
                        row = node;
                    } else if (APP.Selected_EqRowCmt != null) {
                        node = APP.Selected_EqRowCmt;
                        row = node;
                    } else if (APP.Selected_EqRowDrw != null) {
                        node = APP.Selected_EqRowDrw;
                        row = node;
                    } else if (APP.Selected_EqRow != null) {
                        node = APP.Selected_EqRow;
                        row = node;
                    } else if (APP.Selected_TextField != null) {
                        node = APP.Selected_TextField;
                        row = node;
                    } else if (APP.Selected_MyComment != null) {
                        node = APP.Selected_MyComment;
                        row = node.Get_myEqRowCmt(false);
                    }
                    if (row != null) {
                        MyBase startNode = null;
                        // For Up or Down with no active node, startNode becomes the visible row
                        // after the current one on the page. It becomes the first visible row when
                        // the current row is last or not listed. For example, with visible rows A,
                        // B, C, row B gives C and row C gives A. With shift, startNode is added to
                        // the row selection.
                        if (dir == eKeyDirection.Up ||
                            dir == eKeyDirection.Down) {
                            if (APP.ActiveNode == null && row != null) {
                                MyLinkedList<MyBase> visibleNodes = row.Get_myPage(false)?.getVisibleRowList();
                                if (visibleNodes != null) {
                                    // This loop only prints the visible rows for debugging.
                                    foreach (MyBase vis_Row in visibleNodes) {
                                        DPrint(sprintf("{0} row: {1}", indent, vis_Row.namedPtr));
                                    }
                                }
                                if (APP.isValid(visibleNodes)) {
                                    bool found = false;
                                    foreach (MyBase vis_Row in visibleNodes) {
                                        if (found) {
                                            startNode = vis_Row;
                                            break;
                                        } else {
                                            if (row == vis_Row) {
                                                found = true;
                                            }
                                        }
                                    }
                                    if (startNode == null) {
                                        startNode = visibleNodes.First();
                                    }
                                    if (shifted && startNode != null) {
                                        if (!APP.Selected_Row_List.Contains(startNode)) {
                                            APP.Selected_Row_List__Add(indent, startNode);
                                        }
                                    }
                                }
                            }
                        }
                        switch (dir) {
                            case eKeyDirection.Left:
                                // Left and Right get here only with no active node, because the
                                // active node handled them earlier. They step from the anchor node
                                // through NextCursor.
                                newCursorNode = node.NextCursor(indent, eCursorLoc.Left, null);
                                break;//[Flawfinder: ignore]
                            case eKeyDirection.Right:
                                newCursorNode = node.NextCursor(indent, eCursorLoc.Right, null);
                                break;//[Flawfinder: ignore]
                            case eKeyDirection.Up:
                                // With shift, the anchor row and startNode are added to
                                // Selected_Row_List before moving. Contains checks keep each row
                                // in the list at most once.
                                if (shifted && row != null) {
                                    if (!APP.Selected_Row_List.Contains(row)) {
                                        APP.Selected_Row_List__Add(indent, row);
                                    }
                                    if (startNode != null) {
                                        if (!APP.Selected_Row_List.Contains(startNode)) {
                                            APP.Selected_Row_List__Add(indent, startNode);
                                        }
                                    }
                                }
                                // The target comes from ActiveNode, so it is null when there is no
                                // active node. Its row, looked up as eq row, then comment row,
                                // then drawing row, is added to the selection when shift is held.
                                newCursorNode = APP.ActiveNode?.NextCursor_Up(indent);
                                if (newCursorNode != null) {
                                    MyBase startRow = null;
                                    if (startRow == null) {
                                        startRow = newCursorNode.Get_myEqRow(false);
                                    }
                                    if (startRow == null) {
                                        startRow = newCursorNode.Get_myEqRowCmt(false);
                                    }
                                    if (startRow == null) {
                                        startRow = newCursorNode.Get_myEqRowDrw(false);
                                    }
                                    if (shifted && startRow != null) {
                                        if (!APP.Selected_Row_List.Contains(startRow)) {
                                            APP.Selected_Row_List__Add(indent, startRow);
                                        }
                                    }
                                }
                                break;//[Flawfinder: ignore]
                            case eKeyDirection.Down:
                                // With shift, Down only extends the row selection and computes no
                                // target. newCursorNode then falls back to startNode below.
                                if (shifted && row != null) {
                                    if (!APP.Selected_Row_List.Contains(row)) {
                                        APP.Selected_Row_List__Add(indent, row);
                                    }
                                    if (startNode != null) {
                                        if (!APP.Selected_Row_List.Contains(startNode)) {
                                            APP.Selected_Row_List__Add(indent, startNode);
                                        }
                                    }
                                } else {
                                    newCursorNode = APP.ActiveNode?.NextCursor_Down(indent);
                                    if (newCursorNode != null) {
                                        MyBase startRow = null;
                                        if (startRow == null) {
                                            startRow = newCursorNode.Get_myEqRow(false);
                                        }
                                        if (startRow == null) {
                                            startRow = newCursorNode.Get_myEqRowCmt(false);
                                        }
                                        if (startRow == null) {
                                            startRow = newCursorNode.Get_myEqRowDrw(false);
                                        }
                                        if (shifted && startRow != null) {
                                            if (!APP.Selected_Row_List.Contains(startRow)) {
                                                APP.Selected_Row_List__Add(indent, startRow);
                                            }
                                        }
                                    }
                                }
                                break;//[Flawfinder: ignore]
                            // PageUp and PageDown do nothing in this branch.
                            case eKeyDirection.PageUp:
                                break;//[Flawfinder: ignore]
                            case eKeyDirection.PageDown:
                                break;//[Flawfinder: ignore]
                        }
                        // A found target becomes the pending active node and forces a refresh. If
                        // there is no target, startNode takes its place but is not made the
                        // pending active node.
                        if (newCursorNode != null) {
                            APP.setNew_ActiveNode(indent, newCursorNode);
                            refresh = true;
                        }
                        if (newCursorNode == null) {
                            newCursorNode = startNode;
                        }
                        if (newCursorNode != null) {
                            // Landing on a drawing row selects that row and its drawing and clears
                            // the active node. The next arrow key then reaches the drawn-shape
                            // branch, provided the drawing has selected shapes.
                            if (newCursorNode is MyEqRowDrw) {
                                APP.setSelected_EqRowDrw(indent, newCursorNode as MyEqRowDrw, shifted);
                                APP.setSelected_Drawing(indent, (newCursorNode as MyEqRowDrw).Drawing);
                                APP.setActiveNode(indent, null);
                                refresh = true;
                            } else if (newCursorNode.Get_myView_Stk(false) != null) {
                                if (APP.Selected_Stack != null) {
                                    node = newCursorNode.Get_myStack(false);
                                } else {
                                    node = newCursorNode.Get_myTextField(false);
                                }
                                APP.SelectField(indent, newCursorNode, node, shifted);
                                refresh = true;
                            }
                            APP.RefreshMe(indent, newCursorNode);
                        }
                    }
                }
                // Last resort when nothing moved and nothing asked for a refresh. Up goes to the
                // last eq row or comment row of the page's last section. Down goes to the page's
                // comment. In both cases the cursor is placed at the far right.
                if (newCursorNode == null && !refresh) {
                    MyPage page = APP.getTopmostMyPage();
                    if (page != null) {
                        switch (dir) {
                            case eKeyDirection.Up:
                                MyBase child = page.ChildLast();
                                if (child is MySection) {
                                    // Starting at Count and testing --ii visits Count-1 down to 0;
                                    // for example, Count 3 visits 2, 1, 0. The inner break leaves
                                    // this for loop, not the switch.
                                    for (int ii = (child as MySection).Count; --ii >= 0;) {
                                        MyBase child2 = (child as MySection).ChildAt(ii);
                                        if (child2 != null) {
                                            if (child2 is MyEqRow) {
                                                APP.setSelected_EqRow(indent, child2 as MyEqRow, false);
                                                newCursorNode = child2.GetCursorFar(indent, eCursorLoc.Right);
                                                APP.setNew_ActiveNode(indent, newCursorNode);
                                                break;
                                            } else if (child2 is MyEqRowCmt) {
                                                APP.setSelected_EqRowCmt(indent, child2 as MyEqRowCmt, false);
                                                newCursorNode = child2.GetCursorFar(indent, eCursorLoc.Right);
                                                APP.setNew_ActiveNode(indent, newCursorNode);
                                                break;
                                            }
                                        }
                                    }
                                }
                                break;
                            case eKeyDirection.Down:
                                MyComment myComment = page.GetChild_myComment();
                                if (myComment != null) {
                                    newCursorNode = myComment.GetCursorFar(indent, eCursorLoc.Right);
                                }
                                // The comment's row is selected only when a cursor position was
                                // found in the comment.
                                if (newCursorNode != null) {
                                    APP.setSelected_EqRowCmt(indent, myComment.Get_myEqRowCmt(false), false);
                                    APP.setNew_ActiveNode(indent, newCursorNode);
                                }
                                break;
                        }
                    }
                }
                return newCursorNode;
            }
            /// <summary>
            /// Steps the active node's cursor in the given direction and writes the result to node.
            /// Left and Right pass shifted on; Up and Down do not. A drawing-row result selects the
            /// row and its drawing and clears the active node. A view-stack result becomes the new
            /// active node through Set_NewActiveNode. Any non-null result is refreshed; a null
            /// result changes nothing.
            /// </summary>
            private static void moveCursor_ActiveNode(string indent, eKeyDirection dir, ref MyBase node, bool shifted) {
                switch (dir) {//[Flawfinder: ignore]
                    case eKeyDirection.Left:
                        node = APP.ActiveNode?.NextCursor(indent, eCursorLoc.Left, shifted, null);
                        break;
                    case eKeyDirection.Right:
                        node = APP.ActiveNode?.NextCursor(indent, eCursorLoc.Right, shifted, null);
                        break;
                    case eKeyDirection.Up:
                        node = APP.ActiveNode?.NextCursor_Up(indent);
                        break;
                    case eKeyDirection.Down:
                        node = APP.ActiveNode?.NextCursor_Down(indent);
                        break;
                    case eKeyDirection.PageUp:
                        break;
                    case eKeyDirection.PageDown:
                        break;
                }
                if (node != null) {
                    if (node is MyEqRowDrw) {
                        APP.setSelected_EqRowDrw(indent, node as MyEqRowDrw, shifted);
                        APP.setSelected_Drawing(indent, (node as MyEqRowDrw).Drawing);
                        APP.setActiveNode(indent, null);
                    } else if (node.Get_myView_Stk(false) != null) {
                        if (APP.Debug_Cursor) {
                            DPrint(sprintf("{0} set the new cursor {1}", indent, Dynamics.NamedPtr(node)));
                        }
                        APP.Set_NewActiveNode(indent, node);
                    }
                    APP.RefreshMe(indent, node);
                }
            }

            /// <summary>
            /// Forwards the arrow to the open menu. If the DD__TTDiag_isClose flag is set
            /// afterwards, the DD state is cleared. The menu is refreshed in every case.
            /// </summary>
            private static void TT_moveByArrow(string indent, eKeyDirection dir) {
                switch (dir) {//[Flawfinder: ignore]
                    case eKeyDirection.Up:
                        APP.Current_Menu?.UpArrow();
                        break;
                    case eKeyDirection.Down:
                        APP.Current_Menu?.DownArrow();
                        break;
                    case eKeyDirection.Left:
                        APP.Current_Menu?.LeftArrow();
                        break;
                    case eKeyDirection.Right:
                        APP.Current_Menu?.RightArrow();
                        break;
                    case eKeyDirection.PageUp:
                        break;
                    case eKeyDirection.PageDown:
                        break;
                }
                if (APP.DD__TTDiag_isClose) {
                    APP.DD__Clear(indent);
                }
                APP.RefreshMe(indent, APP.Current_Menu);

            }
            /// <summary>
            /// Inserts the row held in APP.ClipBoard_xml into the section containing row. It goes
            /// after row when insertAfter is true, and at row's index otherwise. With no row, it
            /// only calls getTopmostLogicalDiag and returns.
            /// </summary>
            public static void PasteSection(string indent, MyBase row = null, bool insertAfter = false) {
                if (row == null) {
                    APP.getTopmostLogicalDiag(indent);
                    return;
                }
                MyPage page;
                MySection sec;
                MyEqRow myEqRow;
                MyEqRowDrw myEqRowDrw;
                MyEqRowCmt myEqRowCmt;
                MyCell MyCell;
                MatrixCell myMatrixCell;
                row.Get_Parents(indent, out page, out sec, out myEqRow, out myEqRowDrw, out myEqRowCmt,
                    out MyCell, out myMatrixCell);
                // Rejects the paste, with a message box, when row has no section. It also rejects
                // clipboard XML that does not parse into a MyEqRow; in either case the document is
                // left unchanged.
                if (sec == null) {
                    APP.SendMsgBox_OK(indent, "Please select cell or row", myDoNothing_OK);
                    return;
                }
                bool addArray = false;
                MyBase addNode = ML.MakeFromXml(indent, APP.ClipBoard_xml,
                    false, null, ref addArray);
                if (addNode == null) {
                    APP.SendMsgBox_OK(indent, "Clipboard doesn't contain a valid row", myDoNothing_OK);
                    return;
                }
                if (!(addNode is MyEqRow)) {
                    APP.SendMsgBox_OK(indent, "Clipboard doesn't contain a valid row", myDoNothing_OK);
                    return;
                }
                MyEqRow addRow = (MyEqRow)addNode;
                // The anchor becomes the eq row that contains the given node. Its myIndex is the
                // insert position when not inserting after.
                row = row.Get_myEqRow(false);
                DPrint(sprintf("{0}after insert", indent));
                MySection mySection = row.Get_mySection(false);
                int insertIndex = row.myIndex;
                if (insertAfter) {
                    mySection.myInsertChildAfter(indent, addRow, row);
                } else {
                    mySection.myAddChild(indent, addRow, true, insertIndex);
                }
                // After the insert, labels are reordered and the view is zoomed and relaid out, so
                // the new row's labels follow the new order.
                mySection.reorderLabels(indent);
                zoomDiagWin_Current(indent);
                mySection.Get_myView_Stk(false).CalcSizeLayout(indent);
            }

            /// <summary>
            /// Adds page to the end of the panel's page list. A null panel is ignored. A page
            /// already in the list is flagged through DoAssert before the Add runs.
            /// </summary>
            public static void appendPageToPanel(string indent, MyPageDiag panel, MyPage page) {
                if (panel != null) {
                    DoAssert(!panel._myPageList.Contains(page),
                        "CANNOT be on list already: " + page.namedPtr);
                    panel._myPageList.Add(page);
                    DPrint(sprintf("{0}_myPageList.Add {1}",
                        indent, page?.namedPtr));
                }
            }

        } // partial class Form_Editor : MyFormType

    }
}
