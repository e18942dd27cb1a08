/*
 * Handles taps on a drawn shape and drags it across a grid-based drawing. A tap queues a row
 * redraw when the shape is editable or selectable, and tells the caller to turn menus and the
 * keyboard off. During a pan, canMove checks whether the pan offset, added to the location
 * captured when the pan began, lands on an allowed grid cell. MyMove_delta then turns that same
 * offset into new grid coordinates, with separate handling for lines, grids and single-position
 * shapes. Positions are whole grid cells plus a remainder counted in hundredths of a cell, and a
 * moved line keeps its start-to-end distance. Both methods read APP.LastPanTouch_Pt and
 * MyView_Stk.Orig_Pt, so those must be current before either runs.
 */
using System;
using DebugStuff;
using static DebugStuff.Global;

namespace EqE_App
{
    public partial class MyDrawnShape : MyStack
    {
        /// <summary>
        /// Reacts to a tap on this shape. The returned flags are the same whether or not anything
        /// was redrawn, so a tap on a shape always turns menus and the keyboard off.
        /// </summary>
        public eKeyBehavior MyShapeTapped(string indent, MyPoint pt)
        {
            bool debug = false;
            if (debug)
            {
                MyDebug.DPrint_whereFrom(sprintf("{0}{1}      {2}", indent, Dynamics.NamedPtr_rect(this), myType.ToString()));
            }
            // Only editable or selectable shapes get a row redraw queued. The redraw is added to
            // the app's to-do list, not drawn here.
            if (isEditable || isSelectable)
            {
                if (debug)
                {
                    MyDebug.DPrint(sprintf("{0}{1}    myIsEditable", indent, LB_NamedPtr));
                }
                APP.addToDo_RedrawRow(indent, this);
            }
            return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
        }

        /// <summary>
        /// Decides whether a drag may go ahead, using the pan offset applied to this shape's
        /// original location. Grid and arc-circle shapes are always allowed. Any other shape is
        /// allowed only when the target top-left cell has non-negative grid coordinates. The
        /// drawing argument is replaced by the shape's own drawing before it is used.
        /// </summary>
        public bool canMove(string indent, MyPoint pt, MyDrawing? drawing, MyDrawnShape shape, bool debug_this = false)
        {
            // With no drawing there is no grid to test against, so the move is refused.
            drawing = shape.Get_myDrawing();

            if (drawing == null)
            {
                return false;
            }

            // The offset is measured from the point where the pan started, not from the previous
            // touch. This makes the target absolute: calling this repeatedly during one drag does
            // not build up extra movement.
            MyPoint deltaXY = APP.LastPanTouch_Pt - MyView_Stk.Orig_Pt;

            // The target is the location saved at pan start plus the total pan offset. For
            // example, an original location of (50,40) and an offset of (12,-5) give (62,35).
            MyPoint targetPt = this.myOriginalLoc + deltaXY;

            // Finds the grid cell under the target's top-left corner. Only these two values decide
            // the non-grid, non-arc case below.
            APP.Selected_Drawing!.getGridFromPt(targetPt, out int grid_x, out int grid_y);
            int x_grid_delta = grid_x;
            int y_grid_delta = grid_y;

            // The centre cell is worked out from the target plus the rectangle's centre, and it
            // appears only in the debug trace.
            MyPoint newPt_center = targetPt + myRect.Center;
            APP.Selected_Drawing!.getGridFromPt(newPt_center, out grid_x, out grid_y);
            int x_grid_center_delta = grid_x;
            int y_grid_center_delta = grid_y;

            if (debug_this)
            {
                MyDebug.DPrint(sprintf("{0}{1}  LastPanTouch_Pt: {2}    deltaXY {3}     targetPt: {4}       delta_grid_x:y {5}:{6}       delta_grid_x:y_center {7}:{8}"
                    , indent, shape.namedPtr
                    , APP.LastPanTouch_Pt.ToString()
                    , deltaXY.ToString()
                    , targetPt.ToString()
                    , x_grid_delta, y_grid_delta
                    , x_grid_center_delta, y_grid_center_delta));
            }

            // Grids and arc circles skip the bounds test. MyMove_delta itself keeps a grid's fixed
            // cell at 1 or more, and lets an arc circle's Y go below 1.
            if ((shape.myShape == MyBase.eDrawMode_Shape.eGrid))
            {
                return true;
            }

            if ((shape.myShape == MyBase.eDrawMode_Shape.eArcCircle))
            {
                return true;
            }

            // Zero counts as allowed, so a shape may sit in cell 0 on either axis. A negative cell
            // on either axis refuses the move.
            if (x_grid_delta >= 0 && y_grid_delta >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the shape to its original location plus the current pan offset and rewrites its
        /// grid coordinates. fromTouchUp marks the end of a drag, and noRefresh skips the final app
        /// refresh. Because every call starts again from myOriginalLoc, it can be called on each
        /// pan update without drifting.
        /// </summary>
        public void MyMove_delta(string indent, MyDrawing? drawing, bool fromTouchUp = false, bool noRefresh = false)
        {
            bool debug_this = false;

            // The undo snapshot is appended before anything in this call changes, so it captures
            // the shape as it was before this last move.
            if (fromTouchUp)
            {
                Get_myPage(debug_this)?.Page_UndoXmlList_Append(indent);
            }

            // The total pan offset since the pan began. Each branch below adds it to
            // myOriginalLoc.
            MyPoint deltaXY = APP.LastPanTouch_Pt - MyView_Stk.Orig_Pt;
            // If no original location was saved, one is made before the offset is applied. A grid
            // rebuilds it from its fixed grid cell with a zero remainder. Any other shape uses a
            // copy of its current location.
            if (myOriginalLoc == null && myShape == MyBase.eDrawMode_Shape.eGrid)
            {
                MyDebug.DPrint(sprintf("{0}eGrid myOriginalLoc is null {1}", indent, NamedPtr));
                setmyOriginalLoc(indent, APP.Selected_Drawing!.getPtFromGrid(this.getGrid_fixed_X, this.getGrid_fixed_Y, 0));
            }
            else if (myOriginalLoc == null)
            {
                setmyOriginalLoc(indent, myLoc_Copy);
            }
            if (debug_this)
            {
                MyDebug.DPrint(sprintf("{0}{1} deltaXY: {2}     Orig_Pt: {3}       lastPanTouch_Pt: {4}"
                    , indent, namedPtr_rect, deltaXY?.ToString(), MyView_Stk.Orig_Pt?.ToString(), APP.LastPanTouch_Pt?.ToString()));
            }
            // Each shape kind stores its position differently. A line has a start and an end with
            // remainders. A grid has a fixed cell plus hash counts on each side. Every other kind
            // has a single cell and remainder.
            switch (myShape)
            {
                case MyBase.eDrawMode_Shape.eLine:
                {
                        // Only the line's start follows the pointer. The end is rebuilt so that
                        // the start-to-end distance, in hundredths of a cell, stays the same on
                        // each axis.
                        MyPoint newPt_from2 = this.myOriginalLoc + deltaXY;
                        // Gives the new start's cell and its remainder within that cell. The
                        // arithmetic below treats remainders as hundredths, 100 per cell.
                        APP.Selected_Drawing!.getGridFromPt(newPt_from2, out int grid_x, out int grid_y, out int grid_x_rem, out int grid_y_rem);

                    if(debug_this)
                    {
                        MyDebug.DPrint_eyeCatcher(sprintf("{0} =============================== Calculate X : rem =======================================================", indent));
                    }
                        if(debug_this)
                        {
                            MyDebug.DPrint(sprintf("{0} Org:   grid_x {1, 2} ({2, 2})    grid_end_x {3, 2} ({4, 2})    "
                                            , indent, getGrid_X, getGrid_X_rem, getGrid_end_X, getGrid_end_X_rem));
                        }

                        int x_grid_delta = 0;
                        // This starting value is overwritten in each of the three branches below.
                        int delta_x_rem = getGrid_X;
                            int new_x_end_rem = 0;
                            int new_grid_end_x = 0;
                            bool left = false;
                            bool right = false;
                            int delta_x_rem_new = 0;
                            // Picks a branch by comparing the start and end cells: end to the
                            // right, end to the left, or both in the same cell. Each branch needs
                            // a different formula for the fractional span.
                            if (getGrid_X < getGrid_end_X)
                            {
                                right = true;
                            }
                            else if (getGrid_X > getGrid_end_X)
                            {
                                left = true;
                            }
                            if (right)
                            {
                                if(debug_this)
                                {
                                    MyDebug.DPrint_eyeCatcher(sprintf("{0} =============================== X End to Right in different grid =======================================================", indent));
                                }
                                // For an end to the right, the span is split into whole cells
                                // between the two and a remainder part. The remainder part is the
                                // distance from the start to its cell's right edge, plus the end's
                                // remainder. For example, start 3.40 and end 5.20 give 2 cells and
                                // (100-40)+20 = 80, which is a real distance of 180 hundredths.
                                x_grid_delta = getGrid_end_X - getGrid_X;
                                delta_x_rem = (100 - getGrid_X_rem) + getGrid_end_X_rem;

                                // The start moves to the new cell. Its stored remainder is capped
                                // at 99 so it stays inside the cell, but the uncapped grid_x_rem
                                // is used in the span arithmetic.
                                setGrid_X(grid_x);
                                setGrid_X_rem(Math.Min(99, grid_x_rem));

                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0} Right  delta_x_rem {1}  new_x_rem {2} ",
                                                            indent, delta_x_rem, grid_x_rem));
                                }

                                // Subtracts the part of the span used by the new start's distance
                                // to its cell edge. Continuing the example with a new start of
                                // 7.70: 80-(100-70) = 50, with the end cell at 7+2 = 9, so the end
                                // is 9.50, which is 7.70 plus 1.80.
                                delta_x_rem_new = delta_x_rem - (100 - grid_x_rem);

                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0} Right  x_delta_grids {1}   x {2} ",
                                                        indent, x_grid_delta, grid_x));
                                }

                                new_grid_end_x = grid_x + x_grid_delta;
                                int delta2 = 0;

                                // Carries between cells. With a new start of 7.10: 80-90 = -10,
                                // which becomes 90 in cell 8, giving 8.90. delta2 records the
                                // carry so the check further down can account for it.
                                if (delta_x_rem_new < 0)
                                {
                                    delta_x_rem_new += 100;
                                    new_grid_end_x--;
                                    delta2 = 1;
                                }
                                if (delta_x_rem_new > 100)
                                {
                                    delta_x_rem_new -= 100;
                                    new_grid_end_x++;
                                    delta2 = -1;
                                }
                                new_x_end_rem = delta_x_rem_new;

                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0} Right  delta_x_rem {1}   new_x_rem {2}    new_x_end_rem {3}    new_grid_end_x {3}"
                                                    , indent, delta_x_rem, grid_y_rem, new_x_end_rem, new_grid_end_x));
                                }

                                setGrid_end_X(new_grid_end_x);
                                setGrid_end_X_rem(new_x_end_rem);
                                // Recomputes the span from the stored start and end, with the
                                // carry taken back out. In the 7.10 example: (100-10+90)-100 = 80,
                                // which matches the original 80. The comparison after the branches
                                // uses this.
                                delta_x_rem_new = (100 - getGrid_X_rem + getGrid_end_X_rem) - delta2 * 100;
                            }
                            else if (left)
                            {
                                if(debug_this)
                                {
                                    MyDebug.DPrint_eyeCatcher(sprintf("{0} =============================== X End to Left in different grid =======================================================", indent));
                                }
                                // For an end to the left, the span is the start's own remainder
                                // plus the end's distance to its cell's right edge. For example,
                                // start 5.20 and end 3.40 give 2 cells and 20+(100-40) = 80.
                                x_grid_delta = getGrid_X - getGrid_end_X;
                                delta_x_rem = getGrid_X_rem + (100 - getGrid_end_X_rem);

                                setGrid_X(grid_x);
                                setGrid_X_rem(Math.Min(99, grid_x_rem));

                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0} Left   delta_x_rem {1}  new_x_rem {2} ",
                                                        indent, delta_x_rem, grid_x_rem));
                                }

                                // What is left after the new start's remainder is used. With a new
                                // start of 7.70: 80-70 = 10, with the end cell at 7-2 = 5.
                                delta_x_rem_new = delta_x_rem - grid_x_rem;

                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0} Left   x_delta_grids {1}   x {2}   leftover_end_rem {3}",
                                                    indent, x_grid_delta, grid_x, delta_x_rem_new));
                                }

                                // The end cell counts back from the new start by the original
                                // number of whole cells.
                                new_grid_end_x = grid_x - x_grid_delta;
                                new_x_end_rem = 0;
                                int delta2 = 0;
                                // Carries between cells. With a new start of 7.90: 80-90 = -10,
                                // which becomes 90, and the end cell rises to 6, with delta2 = 1.
                                if (delta_x_rem_new > 100)
                                {
                                    delta_x_rem_new -= 100;
                                    new_grid_end_x--;
                                    delta2 = -1;
                                }
                                if (delta_x_rem_new < 0)
                                {
                                    delta_x_rem_new += 100;
                                    new_grid_end_x++;
                                    delta2 = 1;
                                }
                                // The leftover is measured from the end cell's right edge, so the
                                // end's remainder is its complement. In the examples, 100-10 gives
                                // 5.90 (7.70 minus 1.80) and 100-90 gives 6.10 (7.90 minus 1.80).
                                new_x_end_rem = 100 - delta_x_rem_new;

                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0} Left   delta_x_rem {1}   new_x_rem {2}    new_x_end_rem {3}    new_grid_end_x {3}"
                                                    , indent, delta_x_rem, grid_y_rem, new_x_end_rem, new_grid_end_x));
                                }

                                setGrid_end_X(new_grid_end_x);
                                setGrid_end_X_rem(new_x_end_rem);
                                // Rebuilds the span from the stored values, using the same formula
                                // as the left-branch span, then removes the carry recorded in
                                // delta2 so it can be compared with the span before the move.
                                delta_x_rem_new = getGrid_X_rem + (100 - getGrid_end_X_rem);
                            delta_x_rem_new -= delta2 * 100;
                        }
                        else
                        {
                            if(debug_this)
                            {
                                MyDebug.DPrint_eyeCatcher(sprintf("{0} =============================== X in same grid =======================================================", indent));
                            }
                            x_grid_delta = 0;
                            // When both ends share a cell, the span is simply the end's remainder
                            // minus the start's remainder. It is positive when the end lies to the
                            // right and zero or negative otherwise.
                            delta_x_rem = -getGrid_X_rem + getGrid_end_X_rem;

                            setGrid_X(grid_x);
                            setGrid_X_rem(Math.Min(99, grid_x_rem));

                            new_grid_end_x = grid_x;
                            int delta2 = 0;
                            // Places the end at the new start's remainder plus the span, carrying
                            // into the next cell only above 100. For example, start 4.20 and end
                            // 4.70 (span 50) moved to a start of 6.80 give 130, which becomes 30
                            // in cell 7: an end of 7.30.
                            if (delta_x_rem > 0)
                            {
                                int tmpleftover_end_rem = delta_x_rem + grid_x_rem;
                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0}  end rem is on Right      delta_x_rem {1}  leftover_end_rem {2} "
                                                                , indent, delta_x_rem, tmpleftover_end_rem));
                                }
                                if (tmpleftover_end_rem > 100)
                                {
                                    tmpleftover_end_rem -= 100;
                                    new_grid_end_x++;
                                    delta2 = -1;
                                }
                                new_x_end_rem = tmpleftover_end_rem;
                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0}  end rem is on Right      new_x_end_rem {1}   "
                                                    , indent, new_x_end_rem));
                                }
                            }
                            else
                            {
                                int tmpleftover_end_rem = delta_x_rem + grid_x_rem;
                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0}  end rem is on Left      delta_x_rem {1}  leftover_end_rem {2} "
                                                    , indent, delta_x_rem, tmpleftover_end_rem));
                                }
                                // A negative result borrows a cell. For example, start 4.70 and
                                // end 4.20 (span -50) moved to a start of 6.30 give -20, which
                                // becomes 80 in cell 5: an end of 5.80.
                                if (tmpleftover_end_rem < 0)
                                {
                                    tmpleftover_end_rem += 100;
                                    new_grid_end_x--;
                                    delta2 = 1;
                                }
                                new_x_end_rem = tmpleftover_end_rem;
                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0}  end rem is on Left      new_x_end_rem {1}", indent, new_x_end_rem));
                                }
                            }
                            if(debug_this)
                            {
                                MyDebug.DPrint(sprintf("{0}        delta_x_rem {1}   new_x_rem {2}    new_x_end_rem {3}    new_grid_end_x {3}"
                                                , indent, delta_x_rem, grid_y_rem, new_x_end_rem, new_grid_end_x));
                            }

                            setGrid_end_X(new_grid_end_x);
                            setGrid_end_X_rem(new_x_end_rem);
                            // The span from the stored values, with the carry removed, for the
                            // same-cell consistency check.
                            delta_x_rem_new = -(getGrid_X_rem - getGrid_end_X_rem);
                        delta_x_rem_new -= delta2 * 100;
                    }
                    if(debug_this)
                    {
                        MyDebug.DPrint(sprintf("{0} NEW:   grid_x {1, 2} ({2, 2})    grid_end_x {3, 2} ({4, 2}) "
                                        , indent, getGrid_X, getGrid_X_rem, getGrid_end_X, getGrid_end_X_rem));
                    }
                    if(debug_this) MyDebug.DoAssert(getGrid_end_X_rem >= 0, "Must have positive x rem ");

                    // Compares the span after the move with the span before it. A mismatch is
                    // printed and asserted only when debug_this is set, and the stored values are
                    // left as they are.
                    if(delta_x_rem_new != delta_x_rem)
                    {
                        if(debug_this)
                        {
                            MyDebug.DPrint(sprintf("{0}  new_delta_x_rem: {1, 2}  delta_x_rem {2, 2}"
                                            , indent, delta_x_rem_new, delta_x_rem));
                        }
                        if(debug_this) MyDebug.DoAssert(delta_x_rem_new == delta_x_rem, "Must have the same rem distance");
                    }

                    if(debug_this)
                    {
                        MyDebug.DPrint_eyeCatcher(sprintf("{0} =============================== X Done =======================================================", indent));
                    }
                    if(debug_this)
                    {
                        MyDebug.DPrint(sprintf("{0} Org:   grid_y {1, 2} ({2, 2})    grid_end_y {3, 2} ({4, 2})    "
                                        , indent, getGrid_Y, getGrid_Y_rem, getGrid_end_Y, getGrid_end_Y_rem));
                    }

                        // The Y axis repeats the X procedure with the same formulas. Here "up"
                        // means the start cell is below the end cell in grid numbers, and "down"
                        // means the reverse.
                        int y_grid_delta = 0;
                        int delta_y_rem = getGrid_Y;
                            int new_y_end_rem = 0;
                            int new_grid_end_y = 0;
                            bool up = false;
                            bool down = false;
                            int delta_y_rem_new = 0;
                            if (getGrid_Y < getGrid_end_Y)
                            {
                                up = true;
                            }
                            else if (getGrid_Y > getGrid_end_Y)
                            {
                                down = true;
                            }
                            if (up)
                            {
                                if(debug_this)
                                {
                                    MyDebug.DPrint_eyeCatcher(sprintf("{0} =============================== End Y Below in different grid =======================================================",indent));
                                }
                                // Same span split as for X with the end in a higher cell: whole
                                // cells, plus the start's distance to its cell edge, plus the
                                // end's remainder.
                                y_grid_delta = getGrid_end_Y - getGrid_Y;
                                delta_y_rem = (100 - getGrid_Y_rem) + getGrid_end_Y_rem;

                                setGrid_Y(grid_y);
                                setGrid_Y_rem(Math.Min(99, grid_y_rem));

                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0} Below  delta_y_rem {1}  new_y_rem {2} ",
                                                            indent, delta_y_rem, grid_y_rem));
                                }

                                // The leftover after the new start's distance to its cell edge.
                                // Carries below adjust the end cell by one.
                                delta_y_rem_new = delta_y_rem - (100 - grid_y_rem);

                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0} Below  y_delta_grids {1}   y {2} ",
                                                        indent, y_grid_delta, grid_y));
                                }

                                new_grid_end_y = grid_y + y_grid_delta;
                                int delta2 = 0;

                                if (delta_y_rem_new < 0)
                                {
                                    delta_y_rem_new += 100;
                                    new_grid_end_y--;
                                    delta2 = 1;
                                }
                                if (delta_y_rem_new > 100)
                                {
                                    delta_y_rem_new -= 100;
                                    new_grid_end_y++;
                                    delta2 = -1;
                                }
                                new_y_end_rem = delta_y_rem_new;

                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0} Below  delta_y_rem {1}   new_y_rem {2}    new_y_end_rem {3}    new_grid_end_y {3}"
                                                    , indent, delta_y_rem, grid_y_rem, new_y_end_rem, new_grid_end_y));
                                }

                                setGrid_end_Y(new_grid_end_y);
                                setGrid_end_Y_rem(new_y_end_rem);
                                delta_y_rem_new = (100 - getGrid_Y_rem + getGrid_end_Y_rem) - delta2 * 100;
                            }
                            else if (down)
                            {
                                if(debug_this)
                                {
                                    MyDebug.DPrint_eyeCatcher(sprintf("{0} =============================== End Y above in different grid =======================================================", indent));
                                }
                                // Same as the X left-end case: the start's remainder plus the
                                // end's distance to its cell edge, with the end's remainder later
                                // taken as the complement of the leftover.
                                y_grid_delta = getGrid_Y - getGrid_end_Y;
                                delta_y_rem = getGrid_Y_rem + (100 - getGrid_end_Y_rem);

                                setGrid_Y(grid_y);
                                setGrid_Y_rem(Math.Min(99, grid_y_rem));

                                delta_y_rem_new = delta_y_rem - grid_y_rem;

                                new_grid_end_y = grid_y - y_grid_delta;
                                new_y_end_rem = 0;
                                int delta2 = 0;
                                if (delta_y_rem_new > 100)
                                {
                                    delta_y_rem_new -= 100;
                                    new_grid_end_y--;
                                    delta2 = -1;
                                }
                                if (delta_y_rem_new < 0)
                                {
                                    delta_y_rem_new += 100;
                                    new_grid_end_y++;
                                    delta2 = 1;
                                }
                                new_y_end_rem = 100 - delta_y_rem_new;

                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0} Above  delta_y_rem {1}   new_y_rem {2}    new_y_end_rem {3}    new_grid_end_y {3}"
                                                    , indent, delta_y_rem, grid_y_rem, new_y_end_rem, new_grid_end_y));
                                }

                                setGrid_end_Y(new_grid_end_y);
                                setGrid_end_Y_rem(new_y_end_rem);
                                delta_y_rem_new = getGrid_Y_rem + (100 - getGrid_end_Y_rem);
                            delta_y_rem_new -= delta2 * 100;
                        }
                        else
                        {
                            if(debug_this)
                            {
                                MyDebug.DPrint_eyeCatcher(sprintf("{0} =============================== same Y grid =======================================================", indent));
                            }
                            y_grid_delta = 0;
                            // Same-cell Y span. The end is placed at the new start's remainder
                            // plus this span, with a carry only above 100 or below 0.
                            delta_y_rem = -getGrid_Y_rem + getGrid_end_Y_rem;

                            setGrid_Y(grid_y);
                            setGrid_Y_rem(Math.Min(99, grid_y_rem));
                            if(debug_this)
                            {
                                MyDebug.DPrint(sprintf("{0}        delta_y_rem {1}  new_y_rem {2} ",
                                                 indent, delta_y_rem, grid_y_rem));
                            }
                            new_grid_end_y = grid_y;
                            int delta2 = 0;
                            if (delta_y_rem > 0)
                            {
                                int tmpleftover_end_rem = delta_y_rem + grid_y_rem;
                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0}  end rem is Below      delta_y_rem {1}  leftover_end_rem {2} "
                                                                , indent, delta_y_rem, tmpleftover_end_rem));
                                }
                                if (tmpleftover_end_rem > 100)
                                {
                                    tmpleftover_end_rem -= 100;
                                    new_grid_end_y++;
                                    delta2 = -1;
                                }
                                new_y_end_rem = tmpleftover_end_rem;
                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0}  end rem is Below      new_y_end_rem {1} "
                                                    , indent, new_y_end_rem));
                                }
                            }
                            else
                            {
                                int tmpleftover_end_rem = delta_y_rem + grid_y_rem;
                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0}  end rem is Above      delta_y_rem {1}  leftover_end_rem {2} "
                                                    , indent, delta_y_rem, tmpleftover_end_rem));
                                }
                                if (tmpleftover_end_rem < 0)
                                {
                                    tmpleftover_end_rem += 100;
                                    new_grid_end_y--;
                                    delta2 = 1;
                                }
                                new_y_end_rem = tmpleftover_end_rem;
                                if(debug_this)
                                {
                                    MyDebug.DPrint(sprintf("{0}  end rem is Above      new_y_end_rem {1} ", indent, new_y_end_rem));
                                }
                            }
                            if(debug_this)
                            {
                                MyDebug.DPrint(sprintf("{0}         delta_y_rem {1}   new_y_rem {2}    new_y_end_rem {3}    new_grid_end_y {3}"
                                                , indent, delta_y_rem, grid_y_rem, new_y_end_rem, new_grid_end_y));
                            }

                            setGrid_end_Y(new_grid_end_y);
                            setGrid_end_Y_rem(new_y_end_rem);
                            delta_y_rem_new = -(getGrid_Y_rem - getGrid_end_Y_rem);
                        delta_y_rem_new -= delta2 * 100;
                    }
                    if(debug_this)
                    {
                        MyDebug.DPrint(sprintf("{0} NEW:   grid_y {1, 2} ({2, 2})    grid_end_y {3, 2} ({4, 2})   "
                                        , indent, getGrid_Y, getGrid_Y_rem, getGrid_end_Y, getGrid_end_Y_rem));
                    }
                    if(debug_this) MyDebug.DoAssert(getGrid_end_Y_rem >= 0, "Must have positive y rem ");

                    if(delta_y_rem_new != delta_y_rem)
                    {
                        if(debug_this)
                        {
                            MyDebug.DPrint(sprintf("{0}  new_delta_y_rem: {1, 2}  delta_y_rem {2, 2}"
                                            , indent, delta_y_rem_new, delta_y_rem));
                        }
                        if(debug_this) MyDebug.DoAssert(delta_y_rem_new == delta_y_rem, "Must have the same rem distance");
                    }

                    if(debug_this)
                    {
                        MyDebug.DPrint_eyeCatcher(sprintf("{0} =============================== Y Done =======================================================", indent));
                    }

                    // Once both axes are set, the line's dependent lines and labels are rebuilt.
                    // The size and location are then adjusted from the original location saved at
                    // pan start.
                    this.reAddLinesAndLabels(indent);
                    this.adjustShape_SizeLoc(indent, this.myOriginalLoc);

                    break;
                }

                case MyBase.eDrawMode_Shape.eGrid:
                {
                    // A grid moves by its fixed cell. Its start and end are then derived from that
                    // cell, so its remainders are not used here.
                    MyPoint newPt_from = this.myOriginalLoc + deltaXY;

                    if(debug_this)
                    {
                        MyDebug.DPrint(sprintf("{0}{1} too_pt: {2}    APP.LastPanTouch_Pt: {3} "
                                                , indent, namedPtr, newPt_from.ToString(), APP.LastPanTouch_Pt.ToString()));
                    }

                    if(debug_this)
                    {
                        MyDebug.DPrint(sprintf("{0}{1} this.myOriginalLoc: {2}    deltaXY {3} "
                                                , indent, namedPtr, this.myOriginalLoc.ToString(), deltaXY.ToString()));
                    }

                    APP.Selected_Drawing!.getGridFromPt(newPt_from, out int grid_x, out int grid_y);
                    if(debug_this)
                    {
                        MyDebug.DPrint(sprintf("{0}{1} from too_pt  g_x:y: {2}:{3} "
                                                , indent, namedPtr, grid_x, grid_y));
                    }

                    if(debug_this)
                    {
                        MyDebug.DPrint(sprintf("{0}{1} org getGrid_X:Y: {2}:{3} "
                                                , indent, namedPtr, getGrid_X, getGrid_Y));
                    }
                    // The fixed cell is kept at 1 or more on both axes. For example, a target in
                    // cell (0,3) becomes (1,3).
                    setGrid_fixed_X(Math.Max(1, grid_x));
                    setGrid_fixed_Y(Math.Max(1, grid_y));
                    if(debug_this)
                    {
                        MyDebug.DPrint(sprintf("{0}{1} new getGrid_X:Y: {2}:{3} "
                                                , indent, namedPtr, getGrid_X, getGrid_Y));
                    }

                    // The grid runs horizontally through the fixed cell. Its start is the hash
                    // count to the left times the cells per hash before the fixed cell, and its
                    // end is the same on the right. For example, fixed X 10, 2 hashes left, 3
                    // right and 5 cells per hash give a start of 0 and an end of 25, both at the
                    // fixed Y.
                    setGrid_X(getGrid_fixed_X - getGrid_hashes_left * MyDrawing._getGridsPerHash(majorHashSizeScaler));
                    setGrid_Y(getGrid_fixed_Y);

                    setGrid_end_X(getGrid_fixed_X + getGrid_hashes_right * MyDrawing._getGridsPerHash(majorHashSizeScaler));
                    setGrid_end_Y(getGrid_fixed_Y);

                    // The sizes are recalculated from the new cells before the lines and labels
                    // are rebuilt, so the labels use the moved geometry.
                    this.calc_XYWHs(indent, Get_myDrawing(false));
                    if(debug_this)
                    {
                        MyDebug.DPrint(sprintf("{0}{1}     grid.rect: ", indent, namedPtr_rect));
                    }
                    this.reAddLinesAndLabels(indent);
                    this.adjustShape_SizeLoc(indent, this.myOriginalLoc);

                    break;
                }

                case MyBase.eDrawMode_Shape.ePoint:
                default:
                {
                    // Points and every other kind not handled above have a single position. It is
                    // set to the cell and remainder under the moved location.
                    MyPoint newPt = this.myOriginalLoc + deltaXY;
                    APP.Selected_Drawing!.getGridFromPt(newPt, out int grid_x, out int grid_y, out int grid_x_rem, out int grid_y_rem);
                    setGrid_X(Math.Max(1, grid_x));
                    // X is kept at cell 1 or more for all of these shapes. An arc circle's Y keeps
                    // whatever cell it lands in, including 0 or a negative cell.
                    if (myShape != MyBase.eDrawMode_Shape.eArcCircle)
                    {
                        setGrid_Y(Math.Max(1, grid_y));
                    }
                    else
                    {
                        setGrid_Y(grid_y);
                    }
                    // Remainders are capped at 99 so the stored position stays inside its cell.
                    setGrid_X_rem(Math.Min(99, grid_x_rem));
                    setGrid_Y_rem(Math.Min(99, grid_y_rem));
                    break;
                }
            }
            // After any shape kind moves, the drawing's view stack lays itself out again, so that
            // sizes that depend on the moved shape are up to date.
            drawing?.Get_myView_Stk(false)?.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, 
                    false, false, "MyMove_delta");
            // The app refresh is skipped when noRefresh is set, so the caller can batch several
            // moves and then refresh once.
            if (!noRefresh)
            {
                APP.RefreshMe(indent, APP.Selected_Drawing, false);
            }
        }
    }
}
