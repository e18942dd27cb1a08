/*
 * Lets the user edit drawn shapes with the mouse: moving them by whole grid steps, dragging
 * handles to resize, rotate or reshape them, and hit-testing those handles. Every edit is written
 * through the setGrid_* setters, so position and size are stored as grid cells plus sub-cell
 * remainders rather than pixels. MyResize expects cursorTouched to already hold the dragged
 * handle, and the two hit-test methods return handles of that same ShapeCursor type from
 * cursorPts. Line and grid shapes keep their handles in drawing coordinates, while the other
 * shapes keep them relative to the shape's own location. Both edit paths finish by recomputing the
 * selected drawing's view-stack layout and refreshing it, except where MyResize returns early for
 * rotate and corner handles.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Runtime;
using System.Text.Encodings;
using System.Text.Json;
using DebugStuff;
using EqE_App;
using static DebugStuff.MyDebug;

namespace EqE_App
{
    public partial class MyDrawnShape : MyStack
    {
        /// <summary>
        /// Moves the shape by whole grid cells. Lines shift both ends, grids shift their anchor and
        /// rebuild their extents from it, and all other shapes shift only their origin, which is
        /// clamped so it stays at cell 1 or more.
        /// </summary>
        public void MyMove_xy_Grid(string indent, int delta_x_grid, int delta_y_grid, MyDrawing drawing)
        {
            bool Debug_this = APP.Debug_Grid;
            // The undo snapshot is appended before any setter runs, so undoing the move brings
            // back the position the shape had before it.
            Get_myPage(false)?.Page_UndoXmlList_Append(indent);
            switch (myShape)
            {
                case MyBase.eDrawMode_Shape.eLine:
                    // Both endpoints get the same deltas, so the line keeps its length and
                    // direction and only its position changes.
                    setGrid_X(getGrid_X + delta_x_grid);
                    setGrid_Y(getGrid_Y + delta_y_grid);

                    setGrid_end_X(getGrid_end_X + delta_x_grid);
                    setGrid_end_Y(getGrid_end_Y + delta_y_grid);

                    // Lines and labels are rebuilt from the new grid values before the size and
                    // location are adjusted, because the adjustment works from the rebuilt parts.
                    reAddLinesAndLabels(indent);
                    adjustShape_SizeLoc(indent, myOriginalLoc);
                    break;
                case MyBase.eDrawMode_Shape.eGrid:
                    if (APP.Debug_Grid)
                    {
                        DPrint(Global.sprintf("{0}{1} delta_x_grid: {2}   delta_y_grid: {3} ", indent, namedPtr, delta_x_grid, delta_y_grid));
                    }

                    // For a grid, the fixed point is the anchor. It moves, and the start and end
                    // are then derived from it instead of being shifted directly.
                    setGrid_fixed_X(getGrid_fixed_X + delta_x_grid);
                    setGrid_fixed_Y(getGrid_fixed_Y + delta_y_grid);

                    // The left end sits hashes_left hash marks before the anchor. With fixed_X 10,
                    // hashes_left 3 and 2 grids per hash, X becomes 10 - 3*2 = 4.
                    setGrid_X(getGrid_fixed_X - (getGrid_hashes_left * MyDrawing._getGridsPerHash(majorHashSizeScaler)));
                    // Start and end Y are both set to the anchor's Y, so the grid's main axis
                    // always stays on the anchor's row.
                    setGrid_Y(getGrid_fixed_Y);

                    setGrid_end_X(getGrid_fixed_X + (getGrid_hashes_right * MyDrawing._getGridsPerHash(majorHashSizeScaler)));
                    setGrid_end_Y(getGrid_fixed_Y);

                    if (Debug_this)
                    {
                        DPrint(Global.sprintf("{0}{1} grid_y: {2}   end_y: {3} ", indent, namedPtr, getGrid_Y, getGrid_end_Y));
                    }

                    int tmp = getGrid_Y;
                    tmp = getGrid_end_Y;

                    // The show-location debug flag is switched to follow Debug_Grid only while
                    // calc_XYWHs runs. The old value is put back right after, so it does not leak
                    // into other code.
                    bool giztmp = APP.___Debug_ShowLoc_x;
                    APP.___Debug_ShowLoc_x = APP.Debug_Grid;

                    // This call uses the shape's own drawing, not the drawing parameter.
                    calc_XYWHs(indent, Get_myDrawing(false));

                    APP.___Debug_ShowLoc_x = giztmp;

                    if (Debug_this)
                    {
                        DPrint(Global.sprintf("{0}{1}        grid.rect: ", indent, namedPtr_rect));
                    }

                    reAddLinesAndLabels(indent);
                    adjustShape_SizeLoc(indent, myOriginalLoc);
                    break;
                default:
                    // Only the origin moves here, and the size stays the same. For example, X 2
                    // with a delta of -5 gives max(1, -3) = 1, so the shape stops at cell 1.
                    setGrid_X(Math.Max(1, getGrid_X + delta_x_grid));
                    setGrid_Y(Math.Max(1, getGrid_Y + delta_y_grid));
                    break;
            }
            // The null-conditionals mean that a null drawing, or a drawing with no view stack,
            // skips the layout pass, but the refresh below still runs.
            drawing?.Get_myView_Stk(false)?.CalcSizeLayout
                (
                    indent,
                    eDebug.Turn_Off,
                    false,
                    false,
                    false,
                    false,
                    false
                );

            APP.RefreshMe(indent, APP.Selected_Drawing, false);
        }
        /// <summary>
        /// Applies a handle drag at rel_pt to the handle held in cursorTouched. Lines and grids are
        /// edited as endpoints and hash counts, and box shapes are resized, rotated or have a
        /// corner adjusted.
        /// </summary>
        public void MyResize(string indent, MyPoint rel_pt, MyDrawing drawing)
        {
            bool Debug_this = false;

            // The selected drawing is used, whatever drawing the caller passes in.
            drawing = APP.Selected_Drawing;

            // With no handle grabbed there is nothing to resize, so the shape, layout and view are
            // left unchanged.
            if (this.cursorTouched == null)
            {
                if (Debug_this) DPrint(Global.sprintf("{0}{1} cursor null", indent, namedPtr));
                return;
            }

            if (Debug_this) DPrint(Global.sprintf("{0}{1} cursor dragged:   pt: {2}        {3}     grid_Spacing: {4}", indent, Dynamics.NamedPtr_rect(this), rel_pt.ToString(), this.cursorTouched.cursor.ToString(), drawing.grid_Spacing));

            if (Debug_this) DPrint(Global.sprintf("{0}{1}        myTopLeft: {2}", indent, Dynamics.NamedPtr_rect(this), this.myTopLeft.ToString()));
            if (Debug_this) DPrint(Global.sprintf("{0}{1}    myBottomRight: {2}", indent, Dynamics.NamedPtr_rect(this), this.myBottomRight.ToString()));

            switch (myShape)
            {
                case MyBase.eDrawMode_Shape.eLine:
                    // Both endpoints start from their current grid points, and only the one whose
                    // handle was grabbed is replaced. Any other cursor leaves both where they are.
                    MyPoint pt_start = Pt_Grid_Start;
                    MyPoint pt_end = Pt_Grid_End;
                    switch (this.cursorTouched.cursor)
                    {
                        case MyBase.eShapeCursor.lineStart:
                            pt_start = new MyPoint(rel_pt);
                            break;
                        case MyBase.eShapeCursor.lineEnd:
                            pt_end = new MyPoint(rel_pt);
                            break;
                    }
                    if (Debug_this) DPrint(Global.sprintf("{0} {1}", indent, getDumpItStr(indent)));
                    if (Debug_this) DPrint(Global.sprintf("{0} rel_pt: {1}", indent, rel_pt.ToString()));
                    if (Debug_this) DPrint(Global.sprintf("{0} new start/end: {1}   {2}     CursorTouched: {3}", indent, pt_start.ToString(), pt_end.ToString(), cursorTouched.cursor));

                    {
                        drawing.getGridFromPt(pt_start, out int x_start, out int y_start, out int x_start_rem, out int y_start_rem);
                        drawing.getGridFromPt(pt_end, out int x_end, out int y_end, out int x_end_rem, out int y_end_rem);
                        // The new ends are stored only if they fall in different grid cells, so a
                        // drag can never collapse the line to zero length. The remainders keep the
                        // sub-cell offset of each end.
                        if (x_start != x_end || y_start != y_end)
                        {
                            setGrid_X(x_start);
                            setGrid_Y(y_start);
                            setGrid_X_rem(x_start_rem);
                            setGrid_Y_rem(y_start_rem);
                            setGrid_end_X(x_end);
                            setGrid_end_Y(y_end);
                            setGrid_end_X_rem(x_end_rem);
                            setGrid_end_Y_rem(y_end_rem);
                        }
                        if (Debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} ex/y: {1}:{2}   {3}", indent, x_end, y_end, getDumpItStr(indent)));
                    }

                    break;
                case MyBase.eDrawMode_Shape.eGrid:
                    MyPoint pt_Grid_Moved = new MyPoint(rel_pt);
                    // The anchor point does not move. The drag is compared against it to decide
                    // whether the dragged end has left the anchor's cell.
                    MyPoint pt_Grid_Static = Pt_Grid_FixedMoveMe(drawing);
                    if (Debug_this) DPrint(Global.sprintf("{0} {1}", indent, getDumpItStr(indent)));

                    {
                        drawing.getGridFromPt(pt_Grid_Static, out int x_end, out int y_end);
                        drawing.getGridFromPt(pt_Grid_Moved, out int ex, out int ey);
                        if (x_end != ex || y_end != ey)
                        {
                            switch (this.cursorTouched.cursor)
                            {
                                case MyBase.eShapeCursor.lineStart:
                                    setGrid_X(ex);
                                    // Integer division truncates the distance to whole hash marks.
                                    // With fixed_X 20, ex 8 and 5 grids per hash, hashes_left
                                    // becomes 12/5 = 2.
                                    setGrid_hashes_left((getGrid_fixed_X - ex) / MyDrawing._getGridsPerHash(majorHashSizeScaler));
                                    break;
                                case MyBase.eShapeCursor.lineEnd:
                                    setGrid_end_X(ex);
                                    setGrid_hashes_right((ex - getGrid_fixed_X) / MyDrawing._getGridsPerHash(majorHashSizeScaler));
                                    break;
                                case MyBase.eShapeCursor.vertLineTop:
                                    // The vertical handles change only the up and down hash counts
                                    // and never write X or Y, which stay on the anchor row.
                                    setGrid_hashes_up((getGrid_fixed_Y - ey) / MyDrawing._getGridsPerHash(majorHashSizeScaler));
                                    break;
                                case MyBase.eShapeCursor.vertLineBot:
                                    setGrid_hashes_down((ey - getGrid_fixed_Y) / MyDrawing._getGridsPerHash(majorHashSizeScaler));
                                    break;
                            }
                        }
                        if (Debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} ex/y: {1}:{2}   {3}", indent, ex, ey, getDumpItStr(indent)));
                    }
                    // The grid is rebuilt even when the drag stayed in the anchor's cell.
                    reAddLinesAndLabels(indent);
                    adjustShape_SizeLoc(indent, myOriginalLoc);
                    break;

                case MyBase.eDrawMode_Shape.eArc:
                case MyBase.eDrawMode_Shape.eArcCircle:
                case MyBase.eDrawMode_Shape.eRect:
                case MyBase.eDrawMode_Shape.eCircle:
                case MyBase.eDrawMode_Shape.eUnitCircle:
                case MyBase.eDrawMode_Shape.eEllipse:
                case MyBase.eDrawMode_Shape.ePoint:
                case MyBase.eDrawMode_Shape.eSquare:
                case MyBase.eDrawMode_Shape.eTri_R:
                case MyBase.eDrawMode_Shape.eTri_R3060:
                case MyBase.eDrawMode_Shape.eTri_Eq:
                case MyBase.eDrawMode_Shape.eTri_Adj:
                case MyBase.eDrawMode_Shape.eAngle_Adj:
                case MyBase.eDrawMode_Shape.eRect_Adj:
                case MyBase.eDrawMode_Shape.ePoly_Hex:
                case MyBase.eDrawMode_Shape.ePoly_Pent:
                case MyBase.eDrawMode_Shape.ePoly_Oct:
                case MyBase.eDrawMode_Shape.eImage:
                case MyBase.eDrawMode_Shape.eProtractor:
                case MyBase.eDrawMode_Shape.eTextBox:
                case MyBase.eDrawMode_Shape.eFreeDraw:
                    if (Debug_this) DPrint(Global.sprintf("{0}{1}                 myTopLeft: {2}     pt: {3}", indent, Dynamics.NamedPtr_rect(this), this.myTopLeft.ToString(), rel_pt.ToString()));
                    if (Debug_this) DPrint(Global.sprintf("{0}{1}             myBottomRight: {2}     pt: {3}", indent, Dynamics.NamedPtr_rect(this), this.myBottomRight.ToString(), rel_pt.ToString()));
                    if (Debug_this) DPrint(Global.sprintf("{0}{1} this.cursorTouched.cursor: {2}            ", indent, Dynamics.NamedPtr_rect(this), this.cursorTouched.cursor));

                    {
                        // The working corners are edited by the handle cases below. The _orig
                        // copies keep the starting box, so the change in size can be measured
                        // later.
                        MyPoint topLeft = new MyPoint(myTopLeft);
                        MyPoint botRight = new MyPoint(myBottomRight);
                        MyPoint topLeft_orig = new MyPoint(myTopLeft);
                        MyPoint botRight_orig = new MyPoint(myBottomRight);

                        bool moveTop = false;
                        bool moveLeft = false;
                        bool moveBot = false;
                        bool moveRight = false;

                        bool doingRotate = false;
                        bool doingCorner = false;
                        switch (this.cursorTouched.cursor)
                        {
                            case MyBase.eShapeCursor.corner:
                                doingCorner = true;
                                break;
                            case MyBase.eShapeCursor.rotate:
                                doingRotate = true;
                                break;

                            case MyBase.eShapeCursor.topLeft:
                                topLeft = new MyPoint(rel_pt);
                                moveLeft = moveTop = true;
                                break;
                            case MyBase.eShapeCursor.topRight:
                                // The top-right handle sets the top edge and the right edge from
                                // rel_pt, while the left edge and bottom edge keep their current
                                // values.
                                topLeft = new MyPoint(myLeft, rel_pt.Y);
                                botRight = new MyPoint(rel_pt.X, myBottom);
                                moveRight = moveTop = true;
                                break;
                            case MyBase.eShapeCursor.bottomRight:
                                botRight = new MyPoint(rel_pt);
                                moveRight = moveBot = true;
                                break;
                            case MyBase.eShapeCursor.bottomLeft:
                                botRight = new MyPoint(myRight, rel_pt.Y);
                                topLeft = new MyPoint(rel_pt.X, myTop);
                                moveLeft = moveBot = true;
                                break;

                            case MyBase.eShapeCursor.moveMe:
                            case MyBase.eShapeCursor.moveMe_fixed:
                            case MyBase.eShapeCursor.moveMe_topLeft:
                            case MyBase.eShapeCursor.moveMe_topRight:
                                // Move handles are expected to be handled elsewhere. Corner and
                                // rotate handles also leave both corners and all move flags
                                // unchanged.
                                DebugStuff.MyDebug.DoAssert(false, "shouldn't get called for moveMe");
                                break;
                        }
                        if (Debug_this) DPrint(Global.sprintf("{0}cursor dragged: {1}               topLeft: {2}    botRight: {3}", indent, this.cursorTouched.cursor.ToString(), topLeft.ToString(), botRight.ToString()));

                        MyRectangle grid_offset = null;

                        bool doingCircle = false;
                        // For these shapes the box must stay square, so the height is later forced
                        // to equal the width.
                        if (myShape == MyBase.eDrawMode_Shape.eCircle
                            || myShape == MyBase.eDrawMode_Shape.eArcCircle
                            || myShape == MyBase.eDrawMode_Shape.eUnitCircle
                            || myShape == MyBase.eDrawMode_Shape.eProtractor

                            || myShape == MyBase.eDrawMode_Shape.ePoint
                            || myShape == MyBase.eDrawMode_Shape.eSquare

                            || myShape == MyBase.eDrawMode_Shape.ePoly_Hex
                            || myShape == MyBase.eDrawMode_Shape.ePoly_Pent
                            || myShape == MyBase.eDrawMode_Shape.ePoly_Oct

                            || myShape == MyBase.eDrawMode_Shape.eTri_Eq
                            || myShape == MyBase.eDrawMode_Shape.eTri_R3060
                            )
                        {
                            doingCircle = true;
                        }

                        // The size is rounded up to a multiple of two grid spacings. With
                        // grid_Spacing 10, c is 20, so a width of 45 becomes (2+1)*20 = 60, while
                        // a width of 40 stays 40.
                        int c = (drawing.grid_Spacing) * 2;

                        int wc = botRight.X - topLeft.X;
                        int hc = botRight.Y - topLeft.Y;

                        if ((wc % c) != 0)
                        {
                            wc = ((wc / c) + 1) * c;
                        }
                        if ((hc % c) != 0)
                        {
                            hc = ((hc / c) + 1) * c;
                        }
                        if (doingCircle)
                        {
                            // For square-only shapes the rounded width wins, and the vertical drag
                            // distance is ignored.
                            hc = wc;
                        }

                        // Each edge that moved is placed again from the opposite, fixed edge using
                        // the rounded size, so the snapped size is measured from the edge that did
                        // not move.
                        if (moveTop)
                        {
                            topLeft.Y = botRight.Y - hc;
                        }
                        if (moveLeft)
                        {
                            topLeft.X = botRight.X - wc;
                        }
                        if (moveBot)
                        {
                            botRight.Y = topLeft.Y + hc;
                        }
                        if (moveRight)
                        {
                            botRight.X = topLeft.X + wc;
                        }

                        // The box is shifted by half the change in width, which keeps the original
                        // horizontal center. With a right handle, a width going from 50 to 60
                        // gives diffx -10, and the box shifts left by 5. A box spanning 0..50
                        // becomes -5..55, and its center stays at 25.
                        int diffx = (botRight_orig.X - topLeft_orig.X) - wc;
                        if (diffx != 0)
                        {
                            // The sign is flipped whenever a left handle is dragged, so left
                            // handles and right handles shift the box in opposite directions.
                            if (moveLeft)
                            {
                                diffx = -diffx;
                            }
                            topLeft.X += (diffx / 2);
                            botRight.X += (diffx / 2);
                        }

                        // The same half-shift as the width step, applied to the height, keeps the
                        // original vertical center.
                        int diffy = (botRight_orig.Y - topLeft_orig.Y) - hc;
                        if (diffy != 0)
                        {
                            if (moveTop)
                            {
                                diffy = -diffy;
                            }
                            topLeft.Y += (diffy / 2);
                            botRight.Y += (diffy / 2);
                        }

                        // grid_offset is always null here, so the rectangle is built from the two
                        // corners with no offset.
                        MyRectangle new_rect = MyRectangle.getRectFor2Pts(topLeft, botRight, grid_offset);

                        if (Debug_this) DPrint(Global.sprintf("{0}cursor dragged: {1}               new_rect: {2}", indent, this.cursorTouched.cursor.ToString(), new_rect.ToString()));
                        if (Debug_this) DPrint(Global.sprintf("{0}cursor dragged: {1}               original: {2}", indent, this.cursorTouched.cursor.ToString(), getShapeGrid()));
                        if (Debug_this) DPrint(Global.sprintf("{0}cursor dragged: new_rect.ToLoc:  {1}    ", indent, new_rect.ToLoc().ToString()));

                        // The new top-left is converted to a grid cell plus remainders. Only the
                        // resize path below uses these values, because the rotate and corner
                        // branches return first.
                        drawing.getGridFromPt(new_rect.ToLoc(), out int x, out int y, out int x_rem, out int y_rem);

                        if (doingRotate)
                        {
                            // The angle comes from the direction of the drag point relative to the
                            // current rectangle. Changing the angle leaves the stored grid
                            // position and size as they are.
                            int degrees = myRect.getRotationFromVertical(rel_pt);
                            if (Debug_this) DPrint_Output(Global.sprintf("{0}cursor dragged: {1} degrees   rect: {2} ", indent, degrees, myRect.ToString()));
                            set_angleDegrees(indent, degrees);
                            moveCursorPts_Resize(indent, drawing);
                            // Returning here skips the layout and refresh at the end of the
                            // method. Only the cursor points are moved.
                            return;
                        }

                        if (doingCorner)
                        {
                            int corner = this.cursorTouched.myCorner;
                            if (gridPoint_AdjCorners_List != null && gridPoint_AdjCorners_List.Count > corner)
                            {
                                // The drag point is stored as a percentage of the shape's width
                                // and height, measured from its top-left. For example, an offset
                                // of 30 in a width of 120 gives 25.
                                MyPoint offset = rel_pt - myTopLeft;
                                MyPoint size = new MyPoint(myW, myH);
                                int pct_x = (int)((float)offset.X / size.X * 100f);
                                int pct_y = (int)((float)offset.Y / size.Y * 100f);
                                MyPoint_Rel adjCorner = gridPoint_AdjCorners_List.AtIndex(corner);
                                // The percentages are clamped to 0..100, so the adjustable corner
                                // always stays inside the shape's box, even when the drag goes
                                // past an edge.
                                if (pct_x > 100)
                                {
                                    pct_x = 100;
                                }
                                if (pct_x < 0)
                                {
                                    pct_x = 0;
                                }
                                if (pct_y > 100)
                                {
                                    pct_y = 100;
                                }
                                if (pct_y < 0)
                                {
                                    pct_y = 0;
                                }
                                adjCorner.X = pct_x;
                                adjCorner.Y = pct_y;
                                if (Debug_this) DPrint(Global.sprintf("{0}cursor dragged to: {1}", indent, adjCorner.ToString()));
                            }
                            // This runs even when myCorner is past the end of the list, in which
                            // case only the cursor points are moved and no corner is changed.
                            moveCursorPts_Resize(indent, drawing);
                            return;
                        }

                        if (Debug_this) DPrint(Global.sprintf("{0}cursor dragged: {1}          getGridFromPt: {2}:{3}", indent, this.cursorTouched.cursor.ToString(), x, y));

                        int ww;
                        // The pixel width is rounded to the nearest grid cell, and an exact half
                        // rounds down. With spacing 10, a width of 65 gives 6 cells, and a width
                        // of 66 gives 7.
                        ww = new_rect.W / drawing.grid_Spacing;
                        if ((new_rect.W % drawing.grid_Spacing) > (drawing.grid_Spacing / 2))
                        {
                            ww++;
                        }
                        // A shape is never allowed to shrink to zero cells. A width of under half
                        // a spacing still gives one cell.
                        if (ww == 0)
                        {
                            ww++;
                        }
                        if (Debug_this) DPrint(Global.sprintf("{0}new_rect.H: {1}", indent, new_rect.H));
                        int hh = new_rect.H / drawing.grid_Spacing;
                        if ((new_rect.H % drawing.grid_Spacing) > (drawing.grid_Spacing / 2))
                        {
                            hh++;
                        }
                        if (hh == 0)
                        {
                            hh++;
                        }

                        // Position, remainders and size are written together, and only when both
                        // cell counts are positive. Otherwise the shape keeps its old grid values.
                        if (ww > 0 && hh > 0)
                        {
                            setGrid_X(x);
                            setGrid_Y(y);
                            setGrid_X_rem(x_rem);
                            setGrid_Y_rem(y_rem);
                            setGrid_W(ww);
                            setGrid_H(hh);
                        }
                    }

                    break;
                default:
                    // Any shape type not listed above is reported by the assert and left
                    // unchanged.
                    DebugStuff.MyDebug.DoAssert(false, "handle all shapes here, got: " + myShape.ToString());
                    break;
            }

            if (Debug_this) DPrint(Global.sprintf("{0}cursor dragged: {1}                    new grid_x:y  {2}:{3}", indent, this.cursorTouched.cursor.ToString(), getGrid_X, getGrid_Y));
            // Unlike in MyMove_xy_Grid, these calls are not null-conditional, so a selected
            // drawing with a view stack is required here.
            APP.Selected_Drawing.Get_myView_Stk(false).CalcSizeLayout
                (
                    indent,
                    eDebug.Turn_Off,
                    false,
                    false,
                    false,
                    false,
                    false
                );

            APP.RefreshMe(indent, APP.Selected_Drawing, false);
        }
        /// <summary>
        /// Finds the first handle in cursorPts that contains pt and returns it in touched. The
        /// order of cursorPts decides which handle wins where handles overlap.
        /// </summary>
        public bool Is_InCursor(string indent, MyPoint pt, out ShapeCursor touched,
            bool doingFreeDraw, bool doingFreeDraw_erase, bool debug_this = false)
        {
            // The location is read once, so every handle is tested against the same offset.
            MyPoint mLoc_copy = this.myLoc_Copy;
            if (debug_this) DPrint(Global.sprintf("{0}{1} check with pt: {2}", indent, Dynamics.NamedPtr(this), pt.ToString()));

            foreach (ShapeCursor cursor in cursorPts)
            {
                if (debug_this) DPrint(Global.sprintf("{0}{1}   Is_In( {2} )      cursor: {3}", indent, Dynamics.NamedPtr(this), pt.ToString(), cursor.ToString()));

                switch (myShape)
                {
                    // Line and grid handles are stored in drawing coordinates, so the point is
                    // tested as given, without subtracting the location.
                    case MyBase.eDrawMode_Shape.eLine:
                    case MyBase.eDrawMode_Shape.eGrid:
                        if (debug_this) DPrint(Global.sprintf("{0}{1}    isIn( {2} )      cursor: {3}", indent, Dynamics.NamedPtr(this), pt.ToString(), cursor.ToString()));

                        if (cursor.isIn(pt))
                        {
                            if (debug_this) DebugStuff.MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}   %%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%% found cursor: %%%%%%%%%%%%%%%%%%%% {2}",
                                indent, Dynamics.NamedPtr(this), cursor.ToString()));
                            touched = cursor;
                            return true;
                        }
                        break;
                    default:
                        if (debug_this) DPrint(Global.sprintf("{0}{1}   isIn( {2} )      cursor: {3}", indent, Dynamics.NamedPtr(this), (pt - mLoc_copy).ToString(), cursor.ToString()));

                        // For other shapes the point is made relative to the shape. A rotated
                        // handle area, when present, is tested first, and the plain handle
                        // rectangle is still tested if it misses.
                        if (cursor.rect_rotated != null)
                        {
                            if (debug_this) DPrint(Global.sprintf("{0}{1}   isIn( {2} )      cursor: {3}", indent, Dynamics.NamedPtr(this), (pt - mLoc_copy).ToString(), cursor.ToString()));

                            if (cursor.rect_rotated.Is_In(pt - mLoc_copy))
                            {
                                if (debug_this) DebugStuff.MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}   %%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%% found cursor: %%%%%%%%%%%%%%%%%%%% {2}",
                                    indent, Dynamics.NamedPtr(this), cursor.ToString()));
                                touched = cursor;
                                return true;
                            }
                        }
                        if (cursor.isIn(pt - mLoc_copy))
                        {
                            if (debug_this) DebugStuff.MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}   %%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%% found cursor: %%%%%%%%%%%%%%%%%%%% {2}",
                                indent, Dynamics.NamedPtr(this), cursor.ToString()));

                            if (debug_this) DPrint(Global.sprintf("{0}{1}   isIn( {2} )    found cursor: {3}", indent, Dynamics.NamedPtr(this), (pt - mLoc_copy).ToString(), cursor.ToString()));
                            touched = cursor;
                            return true;
                        }
                        break;
                }
            }
            // When no handle matches, touched is null and the result is false.
            touched = null;
            return false;
        }
        /// <summary>
        /// The rectangle version of Is_InCursor returns the first handle in cursorPts whose
        /// rectangle intersects sel_rect.
        /// </summary>
        public bool Is_In_Cursor(string indent, MyRectangle sel_rect, out ShapeCursor touched)
        {
            bool Debug_this = APP.Debug_EqEditTouches;

            // Debug output is forced off here, whatever value APP.Debug_EqEditTouches holds.
            Debug_this = false;

            {
                MyPoint mLoc_copy = this.myLoc_Copy;

                // The selection is moved into shape-relative coordinates with its size kept. Only
                // the non-line shapes use this copy.
                MyRectangle rect = new MyRectangle((sel_rect.ToLoc() - mLoc_copy), sel_rect.ToSize());

                foreach (ShapeCursor cursor in cursorPts)
                {
                    if (Debug_this) DPrint(Global.sprintf("{0}{1}   Is_In( {2} )      cursor: {3}", indent, Dynamics.NamedPtr(this), sel_rect.ToString(), cursor.ToString()));

                    switch (myShape)
                    {
                        case MyBase.eDrawMode_Shape.eLine:
                        case MyBase.eDrawMode_Shape.eGrid:
                            // Line and grid handles are compared against sel_rect without moving
                            // it, matching the drawing-coordinate test in Is_InCursor.
                            if (sel_rect.IntersectsWith(new MyRectangle(cursor.rect.ToLoc(), cursor.rect.ToSize())))
                            {
                                touched = cursor;
                                return true;
                            }
                            break;
                        default:
                            if (Debug_this) DPrint(Global.sprintf("{0}{1}   isIn( {2} )      cursor: {3}", indent, Dynamics.NamedPtr(this), rect.ToString(), cursor.ToString()));

                            if (rect.IntersectsWith(cursor.rect))
                            {
                                if (Debug_this) DPrint(Global.sprintf("{0}{1}   touched cursor: {2}", indent, Dynamics.NamedPtr(this), cursor.ToString()));
                                touched = cursor;
                                return true;
                            }
                            break;
                    }
                }
                // When no handle intersects the selection, touched is null and the result is
                // false.
                touched = null;
                return false;
            }
        }
    }
}
