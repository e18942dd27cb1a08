/*
 * Builds and places the drag handles (ShapeCursor entries in cursorPts) and the side buttons a
 * drawn shape shows while it is being edited. addCursorPts picks, for each shape kind, which
 * handles to append and which button groups to add. It creates every handle at 0,0 and then calls
 * moveCursorPts_Resize to place them. moveCursorPts_Resize works in the shape's own coordinates, a
 * rectangle at the origin with myRect_RO's width and height. Line and grid shapes put their
 * handles on stored grid points, most other shapes on the rectangle's corners, top middle and
 * centre, and adjustable shapes also on the points in gridPoint_AdjCorners_List. The corner
 * handles rely on both methods walking that list in the same order.
 */
using DebugStuff;
using static EqE_App.Entity;
using static EqE_App.MyBase;
using static EqE_App.Dynamics;
using MathNet.Numerics;


namespace EqE_App
{
    public partial class MyDrawnShape : MyStack
    {
        /// <summary>
        /// Appends this shape's handles to cursorPts without clearing it first, adds the format,
        /// dash and free-draw buttons the shape kind uses, and ends by placing everything through
        /// moveCursorPts_Resize. The order of the Add calls for each kind is the order in which
        /// moveCursorPts_Resize later visits the handles.
        /// </summary>
        public void addCursorPts(string indent, MyDrawing drawing)
        {
            // A shape flagged noCursors returns here, so it gets no handles and no buttons, and
            // its placement step is skipped too.
            if (this.noCursors)
                return;
            // Three handle sizes. Endpoint, corner and rotate handles use the plain cursor size,
            // move handles use the larger move size, and the flip arrow uses the free-draw size.
            int myCurSize = SysConst.kDef_DrawingCursorSize;
            int myCurSizeMove = SysConst.kDef_DrawingMoveCursorSize;
            int myCurSizeFD = SysConst.kDef_DrawingEnableFD_CursorSize;  // arrows for free draw select mode
            switch (myShape)
            {
                // A shape kind missing from this switch trips the assert and gets no handles or
                // buttons here, but the placement call at the end still runs over cursorPts.
                default:
                    DebugStuff.MyDebug.DoAssert(false, "handle all shapes here, got: " + myShape.ToString());
                    break;
                case eDrawMode_Shape.eTextBox:
                    // A text box gets only a move handle. Despite the moveMe_topRight kind,
                    // moveCursorPts_Resize places it just left of the box's top-left corner.
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSizeMove, myCurSizeMove), eShapeCursor.moveMe_topRight));
                    break;
                case eDrawMode_Shape.eLine:
                    // A line gets one handle on each endpoint and a move handle. It is the only
                    // kind that calls addShapeDashButtons with true; every other kind passes
                    // false.
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.lineStart));
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.lineEnd));
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSizeMove, myCurSizeMove), eShapeCursor.moveMe));

                    addShapeFormatButtons(indent);
                    addShapeDashButtons(indent, true);
                    break;

                // A grid gets handles on both ends of its horizontal line and its vertical line,
                // plus a moveMe_fixed handle that is placed from Pt_Grid_FixedMoveMe rather than
                // from the shape's rectangle.
                case eDrawMode_Shape.eGrid:
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.lineStart));
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.lineEnd));

                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.vertLineTop));
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.vertLineBot));
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSizeMove, myCurSizeMove), eShapeCursor.moveMe_fixed));

                    addFDButtons(indent);

                    // Each call replaces GridSettingsButtonList with a fresh list of fourteen
                    // buttons. All of them are built with the same orect instance, a square whose
                    // side is kDef_Graph_EqBox_Size_H.
                    GridSettingsButtonList = new MyLinkedList<MyShapeButton>("");
                    MyRectangle orect = new MyRectangle(0, 0, SysConst.kDef_Graph_EqBox_Size_H, SysConst.kDef_Graph_EqBox_Size_H);
                    // Each button's label is a MathML row holding one operator symbol, and its
                    // touch handler is the matching gridBut_ method passed as the first MyTouches
                    // argument. The other two MyTouches arguments are null.
                    GridSettingsButtonList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Plus), "")), orect, new MyTouches(this.gridBut_ZoomIn, null, null)));
                    GridSettingsButtonList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Minus), "")), orect, new MyTouches(this.gridBut_ZoomOut, null, null)));
                    GridSettingsButtonList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(MinorGrid), "")), orect, new MyTouches(this.gridBut_MinorGrid, null, null)));
                    GridSettingsButtonList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(MajorGrid), "")), orect, new MyTouches(this.gridBut_MajorGrid, null, null)));
                    GridSettingsButtonList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Axis_X), "")), orect, new MyTouches(this.gridBut_AxisX, null, null)));
                    GridSettingsButtonList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Axis_Y), "")), orect, new MyTouches(this.gridBut_AxisY, null, null)));
                    GridSettingsButtonList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(KeyUp), "")), orect, new MyTouches(this.gridBut_Center_up, null, null)));
                    GridSettingsButtonList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(KeyDown), "")), orect, new MyTouches(this.gridBut_Center_down, null, null)));
                    GridSettingsButtonList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(KeyLeft), "")), orect, new MyTouches(this.gridBut_Center_left, null, null)));
                    GridSettingsButtonList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(KeyRight), "")), orect, new MyTouches(this.gridBut_Center_right, null, null)));
                    GridSettingsButtonList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(HashSizeUp), "")), orect, new MyTouches(this.gridBut_HashZoomIn, null, null)));
                    GridSettingsButtonList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(HashSizeDown), "")), orect, new MyTouches(this.gridBut_HashZoomOut, null, null)));
                    GridSettingsButtonList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(GridLabels), "")), orect, new MyTouches(this.gridBut_Labels, null, null)));
                    GridSettingsButtonList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Reset), "")), orect, new MyTouches(this.gridBut_Reset, null, null)));

                    // Every grid button becomes a child of this shape so that its touches are
                    // routed through the shape. Each one starts hidden and gets a one-pixel dark
                    // blue border.
                    foreach (MyShapeButton childButton in GridSettingsButtonList)
                    {
                        this.myAddChild(indent, childButton); // add thesw as children so all the touches will get routed
                        childButton.MySetIsVisible(indent, false);
                        childButton.Set_myBorder(indent, MyColors.DarkBlue, 1);
                    }
                    break;
                case eDrawMode_Shape.eImage:
                case eDrawMode_Shape.eProtractor:
                    // The rotate handle exists only while APP.Enable_Rotate is set. When present
                    // it is the first entry this case adds.
                    if (APP.Enable_Rotate)
                        cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.rotate));

                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.topLeft));
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSizeMove, myCurSizeMove), eShapeCursor.moveMe));
                    addFDButtons(indent);
                    break;

                case eDrawMode_Shape.eCircle:
                case eDrawMode_Shape.eUnitCircle:
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.topLeft));
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSizeMove, myCurSizeMove), eShapeCursor.moveMe));
                    addFDButtons(indent);
                    addShapeFormatButtons(indent);
                    addShapeDashButtons(indent, false);
                    break;

                // The regular polygons and fixed triangles share the same setup as the
                // rectangle-like shapes: optional rotate, top-left resize, a centred move handle,
                // then free-draw, format and dash buttons.
                case eDrawMode_Shape.eSquare:
                case eDrawMode_Shape.eTri_R3060:
                case eDrawMode_Shape.eTri_Eq:
                case eDrawMode_Shape.ePoly_Hex:
                case eDrawMode_Shape.ePoly_Pent:
                case eDrawMode_Shape.ePoly_Oct:
                    if (APP.Enable_Rotate)
                        cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.rotate));

                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.topLeft));
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSizeMove, myCurSizeMove), eShapeCursor.moveMe));
                    addFDButtons(indent);
                    addShapeFormatButtons(indent);
                    addShapeDashButtons(indent, false);
                    break;

                case eDrawMode_Shape.eEllipse:
                    if (APP.Enable_Rotate)
                        cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.rotate));

                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.topLeft));
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSizeMove, myCurSizeMove), eShapeCursor.moveMe));
                    addFDButtons(indent);
                    addShapeFormatButtons(indent);
                    addShapeDashButtons(indent, false);
                    break;

                // A point can only be moved, so it gets a single move handle and the format
                // buttons. It gets no free-draw or dash buttons.
                case eDrawMode_Shape.ePoint:
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSizeMove, myCurSizeMove), eShapeCursor.moveMe));
                    addShapeFormatButtons(indent);
                    break;

                case eDrawMode_Shape.eArc:
                    if (APP.Enable_Rotate)
                        cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.rotate));

                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.topLeft));
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSizeMove, myCurSizeMove), eShapeCursor.moveMe));
                    // One corner handle is added per entry in gridPoint_AdjCorners_List, tagged
                    // with its index i. The placement code does not read that tag; it pairs the
                    // n-th corner handle it meets with list entry n. The list must therefore still
                    // hold at least as many entries when the handles are placed.
                    if (gridPoint_AdjCorners_List != null)
                    {
                        for (int i = 0; i < (int)gridPoint_AdjCorners_List.Count; ++i)
                        {
                            cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.corner, i));
                        }
                    }
                    addFDButtons(indent);
                    addShapeFormatButtons(indent);
                    addShapeDashButtons(indent, false);
                    break;

                case eDrawMode_Shape.eArcCircle:
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.topLeft));
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSizeMove, myCurSizeMove), eShapeCursor.moveMe));
                    if (gridPoint_AdjCorners_List != null)
                    {
                        for (int i = 0; i < (int)gridPoint_AdjCorners_List.Count; ++i)
                        {
                            cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.corner, i));
                        }
                    }
                    addFDButtons(indent);
                    addShapeFormatButtons(indent);
                    addShapeDashButtons(indent, false);
                    break;

                case eDrawMode_Shape.eTri_Adj:
                case eDrawMode_Shape.eAngle_Adj:
                case eDrawMode_Shape.eRect_Adj:
                    if (APP.Enable_Rotate)
                        cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.rotate));

                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.topLeft));
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSizeMove, myCurSizeMove), eShapeCursor.moveMe));
                    if (gridPoint_AdjCorners_List != null)
                    {
                        for (int i = 0; i < (int)gridPoint_AdjCorners_List.Count; ++i)
                        {
                            cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.corner, i));
                        }
                    }
                    addFDButtons(indent);
                    addShapeFormatButtons(indent);
                    addShapeDashButtons(indent, false);
                    break;

                case eDrawMode_Shape.eRect:
                    if (APP.Enable_Rotate)
                        cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.rotate));

                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.topLeft));
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSizeMove, myCurSizeMove), eShapeCursor.moveMe));
                    addFDButtons(indent);
                    addShapeFormatButtons(indent);
                    addShapeDashButtons(indent, false);
                    break;

                case eDrawMode_Shape.eTri_R:
                    if (APP.Enable_Rotate)
                        cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.rotate));

                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.topLeft));
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSizeMove, myCurSizeMove), eShapeCursor.moveMe));
                    // Only the right triangle adds a horizontal-flip handle. It is sized with the
                    // free-draw cursor size and placed below and to the right of the shape.
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSizeFD, myCurSizeFD), eShapeCursor.flipHorz));
                    addFDButtons(indent);
                    addShapeFormatButtons(indent);
                    addShapeDashButtons(indent, false);
                    break;

                case eDrawMode_Shape.eFreeDraw:
                    if (APP.Enable_Rotate)
                        cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.rotate));

                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSize, myCurSize), eShapeCursor.topLeft));
                    cursorPts.Add(new ShapeCursor(this, new MyRectangle(0, 0, myCurSizeMove, myCurSizeMove), eShapeCursor.moveMe));
                    addFDButtons(indent);
                    break;
            }
            // Placement runs once the handles exist, because every handle above was created at
            // 0,0.
            moveCursorPts_Resize(indent, drawing);
        }

        /// <summary>
        /// Moves each handle in cursorPts to its spot for the current shape size. It chooses the
        /// spot by the handle's cursor kind inside a branch for the shape kind. A handle kind a
        /// branch does not list is left where it is.
        /// </summary>
        public void moveCursorPts_Resize(string indent, MyDrawing drawing)
        {
            // Local switch for the trace output at the start and end of the method. While it is
            // false, nothing prints.
            bool showIt = false;
            if (showIt)
                MyDebug.DPrint($"{indent} resize cur: {namedPtr}");
            // Half of each handle size. Subtracting it from a point centres a handle on that
            // point. With a cursor size of 20, a handle meant for (50,80) is set at (40,70).
            // Integer division drops the remainder, so an odd size of 15 gives 7.
            int cursSize_ShapeEd = SysConst.kDef_DrawingCursorSize / 2;
            int cursSize_ChildEE = SysConst.kDef_DrawingMoveCursorSize / 2;
            MyPoint oPt = new MyPoint(cursSize_ShapeEd, cursSize_ShapeEd);
            // Offset for the flip handle: half a cursor across, and a quarter of the height plus
            // three half-cursors down. With H=100 and cursor size 20 this is (10, 25+30) =
            // (10,55).
            MyPoint oPt_flipH = new MyPoint(cursSize_ShapeEd, myRect_RO.H / 4 + cursSize_ShapeEd * 3);
            MyPoint oPt2 = new MyPoint(cursSize_ChildEE, cursSize_ChildEE);
            // Offset that lifts a handle by one full move-cursor height, used for moveMe_topLeft
            // and moveMe_topRight.
            MyPoint oPt3 = new MyPoint(0, SysConst.kDef_DrawingMoveCursorSize);

            // Handle positions are computed in the shape's own frame, a rectangle at the origin
            // with myRect_RO's width and height, not in the drawing's coordinates.
            MyRectangle rctPt = new MyRectangle(0, 0, myRect_RO.W, myRect_RO.H);
            MyPoint rctPtTopLeft = rctPt.TopLeft;
            MyPoint rctPtTopRight = rctPt.TopRight;
            MyPoint rctPtBottomRight = rctPt.BottomRight;
            MyPoint rctPtBottomLeft = rctPt.BottomLeft;

            // Midpoint of the top edge, the average of the two top corners. For a width of 200
            // this is (100,0). The rotate handle's own top-left is set here without centring.
            MyPoint rctPtTopMid = (rctPtTopRight + rctPtTopLeft).ScaleBy(0.5f);

            // Anchor for the flip handle: three half-cursors right of the bottom-right corner,
            // then one move-cursor height plus 3 lower. With W=200, H=100, cursor size 20 and move
            // size 30, cur_0 is (230,100) and cur_3 is (230,133). Subtracting oPt_flipH (10,55)
            // puts the flip handle at (220,78).
            MyPoint cur_0 = rctPtBottomRight + new MyPoint(cursSize_ShapeEd * 3, 0);
            MyPoint cur_3 = cur_0 + new MyPoint(0, SysConst.kDef_DrawingMoveCursorSize + 3);

            // Computed for every shape kind, although only the grid branch places a handle from
            // it. It is also printed by the grid trace.
            MyPoint myMove_FX = Pt_Grid_FixedMoveMe(drawing);
            switch (myShape)
            {
                case eDrawMode_Shape.eLine:
                    {
                        // A line's handles follow its stored start and end points. If an endpoint
                        // is null, the handles that depend on it keep their previous position.
                        MyPoint oStart = Pt_Grid_Start;
                        MyPoint oEnd = Pt_Grid_End;
                        foreach (ShapeCursor oCur in cursorPts)
                        {
                            switch (oCur.cursor)
                            {
                                case eShapeCursor.lineStart:
                                    if (oStart != null)
                                        oCur.setRectLoc(indent, new MyPoint(oStart.X - cursSize_ShapeEd, oStart.Y - cursSize_ShapeEd), "moveCursorPts_Resize");
                                    break;
                                case eShapeCursor.lineEnd:
                                    if (oEnd != null)
                                        oCur.setRectLoc(indent, new MyPoint(oEnd.X - cursSize_ShapeEd, oEnd.Y - cursSize_ShapeEd), "moveCursorPts_Resize");
                                    break;
                                case eShapeCursor.moveMe:
                                    if (oStart != null)
                                        oCur.setRectLoc(indent, new MyPoint(oStart.X + oCur.rect.W / 4 - oPt.X, oStart.Y - cursSize_ChildEE), "moveCursorPts_Resize");
                                    break;
                            }
                        }
                        break;
                    }

                case eDrawMode_Shape.eGrid:
                    {
                        MyPoint oStart = Pt_Grid_Start;
                        MyPoint oEnd = Pt_Grid_End;

                        MyPoint oVertLineTop = Pt_Grid_vertLineTop;
                        MyPoint oVertLineBot = Pt_Grid_vertLineBot;


                        // When APP.Debug_Grid is set, these four prints trace the grid's
                        // rectangle, the line endpoints, the fixed move point and the raw grid
                        // coordinates before any handle is moved.
                        if (APP.Debug_Grid)
                        {
                            DebugStuff.MyDebug.DPrint($"{indent} {namedPtr}  shape: {this.myRect.ToString()}");
                        }
                        if (APP.Debug_Grid)
                        {
                            DebugStuff.MyDebug.DPrint($"{indent} start/end: {oStart.ToString()}/{oEnd.ToString()}      _moveMeFixed: {myMove_FX.ToString()}    adjust_moveMe: {cursSize_ChildEE.ToString()}");
                        }
                        if (APP.Debug_Grid)
                        {
                            DebugStuff.MyDebug.DPrint($"{indent} this.getGrid_X/Y: {getGrid_X}/{getGrid_Y}      this.getGrid_End_X/Y: {getGrid_end_X}/{getGrid_end_Y}");
                        }
                        if (APP.Debug_Grid)
                        {
                            DebugStuff.MyDebug.DPrint($"{indent} this.getGrid_vertLineTop X/Y: {getGrid_vertLineTop_X}/{getGrid_vertLineTop_Y}      this.getGrid_vertLineBot X/Y: {getGrid_vertLineBot_X}/{getGrid_vertLineBot_Y}");
                        }

                        foreach (ShapeCursor oCur in cursorPts)
                        {
                            switch (oCur.cursor)
                            {
                                // Each grid endpoint handle is centred on its stored point using
                                // the half plain-cursor size. A null point leaves that handle
                                // unmoved.
                                case eShapeCursor.lineStart:
                                    if (oStart != null)
                                        oCur.setRectLoc(indent, new MyPoint(oStart.X - cursSize_ShapeEd, oStart.Y - cursSize_ShapeEd), "moveCursorPts_Resize");
                                    break;
                                case eShapeCursor.lineEnd:
                                    if (oEnd != null)
                                        oCur.setRectLoc(indent, new MyPoint(oEnd.X - cursSize_ShapeEd, oEnd.Y - cursSize_ShapeEd), "moveCursorPts_Resize");
                                    break;

                                case eShapeCursor.vertLineTop:
                                    if (oVertLineTop != null)
                                        oCur.setRectLoc(indent, new MyPoint(oVertLineTop.X - cursSize_ShapeEd, oVertLineTop.Y - cursSize_ShapeEd), "moveCursorPts_Resize");
                                    break;
                                case eShapeCursor.vertLineBot:
                                    if (oVertLineBot != null)
                                        oCur.setRectLoc(indent, new MyPoint(oVertLineBot.X - cursSize_ShapeEd, oVertLineBot.Y - cursSize_ShapeEd), "moveCursorPts_Resize");
                                    break;

                                // The fixed move handle is centred on Pt_Grid_FixedMoveMe with the
                                // half move-cursor size, so it does not follow the shape's
                                // rectangle.
                                case eShapeCursor.moveMe_fixed:
                                    if (myMove_FX != null)
                                        oCur.setRectLoc(indent, new MyPoint(myMove_FX.X - cursSize_ChildEE, myMove_FX.Y - cursSize_ChildEE), "moveCursorPts_Resize");
                                    break;

                            }
                        }
                        break;
                    }

                case eDrawMode_Shape.eTextBox:
                    foreach (ShapeCursor oCur in cursorPts)
                    {
                        switch (oCur.cursor)
                        {
                            case eShapeCursor.rotate:
                                oCur.setRectLoc(indent, new MyPoint(rctPtTopMid), "moveCursorPts_Resize");
                                break;
                            case eShapeCursor.topLeft:
                                oCur.setRectLoc(indent, new MyPoint(rctPtTopLeft - oPt), "moveCursorPts_Resize");
                                break;
                            // A move-cursor width (twice the half size) left of the top-left
                            // corner, top-aligned. With move size 30 this is (-30,0). With an odd
                            // size the gap is one pixel narrower than the handle.
                            case eShapeCursor.moveMe_topRight:     // so arrows don't get covered
                                oCur.setRectLoc(indent, new MyPoint(rctPtTopLeft.X - oPt2.X * 2, rctPtTopLeft.Y), "moveCursorPts_Resize");
                                break;
                        }
                    }
                    break;

                // Rectangle-like shapes. The top-left handle is centred on the top-left corner,
                // and the move handle on the rectangle's centre. moveMe_fixed is listed only so
                // that such a handle is deliberately left where it is.
                case eDrawMode_Shape.eRect:
                case eDrawMode_Shape.eCircle:
                case eDrawMode_Shape.eUnitCircle:
                case eDrawMode_Shape.eEllipse:
                case eDrawMode_Shape.ePoint:
                case eDrawMode_Shape.eSquare:
                case eDrawMode_Shape.eTri_R:
                case eDrawMode_Shape.eTri_R3060:
                case eDrawMode_Shape.eTri_Eq:
                case eDrawMode_Shape.ePoly_Hex:
                case eDrawMode_Shape.ePoly_Pent:
                case eDrawMode_Shape.ePoly_Oct:
                case eDrawMode_Shape.eImage:
                case eDrawMode_Shape.eProtractor:
                case eDrawMode_Shape.eFreeDraw:
                    foreach (ShapeCursor oCur in cursorPts)
                    {
                        switch (oCur.cursor)
                        {
                            case eShapeCursor.rotate:
                                oCur.setRectLoc(indent, new MyPoint(rctPtTopMid), "moveCursorPts_Resize");
                                break;
                            // Only the right triangle creates this handle; its position is worked
                            // through where cur_0 and oPt_flipH are built.
                            case eShapeCursor.flipHorz:
                                oCur.setRectLoc(indent, new MyPoint(cur_3 - oPt_flipH), "moveCursorPts_Resize");
                                break;
                            case eShapeCursor.topLeft:
                                oCur.setRectLoc(indent, new MyPoint(rctPtTopLeft - oPt), "moveCursorPts_Resize");
                                break;
                            case eShapeCursor.moveMe:
                                oCur.setRectLoc(indent, new MyPoint(rctPt.Center - oPt2), "moveCursorPts_Resize");
                                break;
                            case eShapeCursor.moveMe_topLeft:     // so arrows don't get covered
                                oCur.setRectLoc(indent, new MyPoint(rctPtTopLeft - oPt3), "moveCursorPts_Resize");
                                break;
                            case eShapeCursor.moveMe_topRight:     // so arrows don't get covered
                                // Unlike the adjustable-shape branch, this branch places
                                // moveMe_topRight at the top-right corner itself, with no upward
                                // offset.
                                oCur.setRectLoc(indent, new MyPoint(rctPtTopRight), "moveCursorPts_Resize");
                                break;
                            case eShapeCursor.moveMe_fixed:
                                break;
                        }
                    }
                    break;

                // Adjustable shapes share the corner and move placement. They also place each
                // corner handle from gridPoint_AdjCorners_List.
                case eDrawMode_Shape.eArc:
                case eDrawMode_Shape.eArcCircle:
                case eDrawMode_Shape.eTri_Adj:
                case eDrawMode_Shape.eAngle_Adj:
                case eDrawMode_Shape.eRect_Adj:
                    {
                        // Counts the corner handles met so far, so that the n-th corner handle
                        // takes list entry n. This matches the order in which addCursorPts
                        // appended them.
                        int cornerIndex = 0;
                        foreach (ShapeCursor oCur in cursorPts)
                        {
                            switch (oCur.cursor)
                            {
                                case eShapeCursor.rotate:
                                    oCur.setRectLoc(indent, new MyPoint(rctPtTopMid), "moveCursorPts_Resize");
                                    break;
                                case eShapeCursor.topLeft:
                                    oCur.setRectLoc(indent, new MyPoint(rctPtTopLeft - oPt), "moveCursorPts_Resize");
                                    break;
                                case eShapeCursor.topRight:
                                    oCur.setRectLoc(indent, new MyPoint(rctPtTopRight - oPt), "moveCursorPts_Resize");
                                    break;
                                case eShapeCursor.bottomRight:
                                    oCur.setRectLoc(indent, new MyPoint(rctPtBottomRight - oPt), "moveCursorPts_Resize");
                                    break;
                                case eShapeCursor.bottomLeft:
                                    oCur.setRectLoc(indent, new MyPoint(rctPtBottomLeft - oPt), "moveCursorPts_Resize");
                                    break;

                                case eShapeCursor.moveMe:
                                    oCur.setRectLoc(indent, new MyPoint(rctPt.Center - oPt2), "moveCursorPts_Resize");
                                    break;
                                case eShapeCursor.moveMe_topLeft:     // so arrows don't get covered
                                    oCur.setRectLoc(indent, new MyPoint(rctPtTopLeft - oPt3), "moveCursorPts_Resize");
                                    break;
                                case eShapeCursor.moveMe_topRight:     // so arrows don't get covered
                                    oCur.setRectLoc(indent, new MyPoint(rctPtTopRight - oPt3), "moveCursorPts_Resize");
                                    break;

                                case eShapeCursor.corner:
                                    // The list entry's myPt, given the shape's myW and myH, yields
                                    // the corner point. That point is shifted by rctPtTopLeft and
                                    // then by half a plain cursor so the handle is centred on it.
                                    MyPoint orPt = gridPoint_AdjCorners_List.AtIndex(cornerIndex++).myPt(myW, myH);
                                    orPt = orPt + rctPtTopLeft;
                                    oCur.setRectLoc(indent, orPt - oPt, "moveCursorPts_Resize");
                                    break;
                            }
                        }
                    }
                    break;
            }

            // Trailing trace of every handle's final state. It needs both showIt and
            // APP.Debug_EqEditTouches to print.
            if (showIt)
                foreach (ShapeCursor oCur in cursorPts)
                {
                    if (APP.Debug_EqEditTouches)
                        DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(this)} ***********  cur: {oCur.ToString()}");
                }
        }
    }
}
