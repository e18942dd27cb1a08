/*
 * Works out where and how shapes and their parts are drawn. It adjusts a selected cell's rectangle
 * when a row note and row button share the cell, and places and draws the grab cursors of a drawn
 * shape, including rotated positions. It also turns bit arrays and run arrays into images or line
 * segments, and converts points to angles for arcs. Most members are static and share state only
 * through APP globals (selected cell, active node, platform and debug flags) and the ShapeCursor
 * objects in a shape's cursorPts. DrawShapeCursors writes rect_rotated and, for grids, rect on
 * those cursors, and getShapeBorderPts later reads them.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using DebugStuff;
using static EqE_App.ML;


namespace EqE_App
{
    #region MyBase

    public abstract partial class MyBase : MyUniveralBase /* (abstract) Shape */
    {
    /// <summary>
    /// When moving one shape and we're going right over the top of a RowNote then we need to calculate the rectangle differently on the fly
    /// The screen calls here, and it tells us if we need to change the rect for drawing
    /// 
    /// This is the one time that we rely on Selected_Cell being correct.
    /// </summary>
        static bool inRowNote(string indent, MyBase _this_, out MyRectangle rect)
        {
            // Only becomes true when an active node with its own row note is found; every other
            // path returns false.
            bool isHighlighted = false;
            // The result rectangle starts from the selected cell's rectangle and is returned as is
            // when the cell lacks either a row note or a row button.
            rect = new MyRectangle(APP.Selected_Cell.myRect);
            
            MyRowNote rowNote = APP.Selected_Cell.GetChild_myRowNote();
            MyRowButton rowButton = APP.Selected_Cell.GetChild_myRowButton();
            if (rowNote != null && rowButton != null)
            {
                // The note width is padded per platform: +15 for isIOS, isDrd and isMAC, +20 for
                // isWin. The flags are tested independently, so if several were set their pads
                // would add up. Example: a note 100 wide on Windows gives 120.
                int rowWidth = rowNote.myW;
                if (APP.isIOS) rowWidth += 15;
                if (APP.isWin) rowWidth += 20;
                if (APP.isDrd) rowWidth += 15;
                if (APP.isMAC) rowWidth += 15;

                // The button width gets 20 of padding, which isDrd takes back, so on isDrd it is
                // the bare button width.
                int buttonWidth = rowButton.myW + 20;
                if (APP.isDrd) buttonWidth -= 20;
                // The active node is resolved in order: APP.ActiveNode, then APP.New_ActiveNode,
                // then the first item of the first selection list on the selected cell's page.
                MyBase ActiveNode = APP.ActiveNode;
                if (ActiveNode == null)
                {
                    ActiveNode = (MyBase)APP.New_ActiveNode;
                }
                MyLinkedList<MyLinkedList<MyBase>> s_selListOf_MyBase;
                // Because of short-circuit evaluation, DD__haveSelections is only asked when no
                // active node was found yet.
                if (ActiveNode == null && APP.DD__haveSelections(indent, out s_selListOf_MyBase, APP.Selected_Cell.Get_myPage(false)))
                {
                    // Both the outer and inner first entries are checked so an empty first
                    // selection list leaves ActiveNode null.
                    if (s_selListOf_MyBase.First() != null && s_selListOf_MyBase.First().First() != null)
                    {
                        ActiveNode = s_selListOf_MyBase.First().First();
                    }
                }
                // Highlighted case: the rectangle is cut down to the strip that starts rowWidth
                // before the cell's right edge and stops buttonWidth before it. Example: cell X=0,
                // Width=500, rowWidth=120, buttonWidth=60 gives X=380, Width=60, covering 380..440
                // and leaving 440..500 to the button.
                if (ActiveNode != null && ActiveNode.Get_myRowNote(false) != null)
                {
                    isHighlighted = true;
                    if (APP.Debug_Highlights)
                    {
                        MyDebug.DPrint(Global.sprintf("{0} Row Note is highlighted", Dynamics.NamedPtr(indent, _this_)));
                    }
                    rect.X = rect.X + (rect.Width - rowWidth);
                    rect.Width = rowWidth - buttonWidth;
                }
                else if (APP.Selected_Cell.GetChild_myRowNote() != null)
                {
                    // Not highlighted but the cell has a row note: X is kept and the width loses
                    // the note's padded width plus platform slack (5 on isDrd, 7 on isIOS),
                    // leaving the part of the cell left of the note.
                    if (APP.isDrd)
                    {
                        rect.Width = rect.Width - (rowWidth + 5);
                    }
                    else
                    {
                        if (APP.isIOS)
                        {
                            rect.Width = rect.Width - (rowWidth + 7);
                        }
                        else
                        {
                            rect.Width = rect.Width - rowWidth;
                        }
                    }
                }
                else
                {
                    rect.Width = rect.Width - buttonWidth;
                }

            }
            // rect is assigned on every path, so callers can always use it, but only a true result
            // means it was narrowed to the note strip.
            return isHighlighted;
        }

    /// <summary>
    /// used to add objects to a list to ensure that they are drawn in a specific order
    /// </summary>
        static void Add_draw_last(string indent, MyLinkedList<DoLast> list, DoLast doLast, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            // The Caller attributes carry the caller's member, file and line into the debug print,
            // so the trace shows who queued the item.
            if (APP.Debug_Highlights)
            {
                MyDebug.DPrint(Global.sprintf("{0} Add_draw_last: ", Dynamics.NamedPtr_rect(indent,doLast._myBase)),
                         sourceFilePath: s, memberName: m, sourceLineNumber: n);
            }
            // Appended at the tail with no duplicate check, so queuing the same DoLast twice puts
            // it in the list twice.
            list.Add(doLast);
        }

        /// <summary>
        /// Computes and draws every grab cursor of this shape. The method treats this as a
        /// MyDrawnShape and reads its cursorPts. Section A gives each area cursor a rotated
        /// location when the shape is rotated. The main loop then picks a rectangle per cursor by
        /// shape kind (line, grid, or any area shape) and hands it to the renderer. Move cursors
        /// also get a border around the shape. doingFreeDraw suppresses the cursor drawing but not
        /// those borders.
        /// </summary>
        private void DrawShapeCursors(string indent, MyRectangle rect, MyPoint offset_pt, object g, bool doingFreeDraw = false)
        {
            // A global switch that skips all cursor drawing, including the cursor state updates
            // below.
            if (APP.skipShapeCursorDrawing) return;

            MyDrawnShape shape = this as MyDrawnShape;

            // This copy of rect becomes myOffset below; its location is added to cursor locations
            // that are stored relative to the shape.
            MyRectangle rectCopy = new MyRectangle(rect);

            MyClk.CurrentRunTime();

            MyArrayList<ShapeCursor> shapesPts = shape.cursorPts;

            // Needed only for Pt_Grid_FixedMoveMe, which places the fixed move handle relative to
            // the drawing.
            MyDrawing myDrawing = shape.Get_myDrawing(false);
            MyPoint MatDraw_Offset;
            MatDraw_Offset = myLoc_Copy;
            // A zero angle skips section A entirely, so no rect_rotated values are set on this
            // pass.
            int angleDegrees = shape.angleDegrees;

//      A. Rotated Locations
            if (angleDegrees != 0)
            {
                // The shape's size placed at the origin, so rotated corners and cursor positions
                // are relative to the shape's own top-left; the shape origin is added later at
                // draw time.
                MyRectangle shape_rect =    new MyRectangle(0, 0, shape.myRect_RO.W, shape.myRect_RO.H);
                // Yields the four corner points of shape_rect after rotation by angleDegrees, used
                // as the rotated positions of the four corner cursors.
                shape_rect.rotatedRect(out MyPoint TL_Pt, out MyPoint TR_Pt,out MyPoint BR_Pt, out MyPoint BL_Pt, angleDegrees);

                MyPoint midPt = shape_rect.Center;
                MyPoint TC_Pt_rotated = (TL_Pt + TR_Pt).ScaleBy(0.5f);
                MyPoint BC_Pt_rotated = (BL_Pt + BR_Pt).ScaleBy(0.5f);
                MyPoint RC_Pt_rotated = (TR_Pt + BR_Pt).ScaleBy(0.5f);
                MyPoint LC_Pt_rotated = (TL_Pt + BL_Pt).ScaleBy(0.5f);

                // Half the cursor size, used to center a handle square on a point. Example: with a
                // size of 10, a corner at (100,0) gets a 10x10 handle at (95,-5).
                int half_draw_size = SysConst.kDef_DrawingCursorSize / 2;

                MyPoint TL_adj_Pt = new MyPoint(half_draw_size, half_draw_size);
                // Only the X of this point is used below, to push the flip handle out to the right
                // of the shape.
                MyPoint RC_adj_Pt = new MyPoint(half_draw_size, myRect_RO.H + half_draw_size * 3);

                MySize size = new MySize(half_draw_size * 2, half_draw_size * 2);
                foreach (ShapeCursor cur in shapesPts)
                {
                    switch (cur.cursor)
                    {
                        case MyBase.eShapeCursor.corner:
                            // Corner cursors keep their stored unrotated location in rect and get
                            // a rotated copy, with the same size, in rect_rotated.
                            cur.rect_rotated = new MyRectangle(getRotatedPt(indent, cur, shape, shape_rect),cur.rect.ToSize());
                            break;

                        case MyBase.eShapeCursor.rotate:
                            // The rotate handle is first reset to the top center of the unrotated
                            // shape and then rotated, so it follows the top edge as the shape
                            // turns.
                            cur.rect.loc = new MyPoint(shape_rect.TopCenter);
                            cur.rect_rotated = new MyRectangle(getRotatedPt(indent, cur, shape, shape_rect), cur.rect.ToSize());
                            break;
                        case MyBase.eShapeCursor.flipHorz:
                            // The flip handle is reset to three half-widths right of the
                            // right-center point before rotating, keeping it clear of the shape.
                            cur.rect.loc = new MyPoint(shape_rect.RightCenter + new MyPoint(RC_adj_Pt.X * 3,0));
                            cur.rect_rotated = new MyRectangle(getRotatedPt(indent, cur, shape, shape_rect), cur.rect.ToSize());
                            break;

                        case MyBase.eShapeCursor.topLeft:
                            // The four corner cursors take the rotated corner points directly,
                            // shifted up-left by half the cursor size so the handle is centered on
                            // the corner.
                            cur.rect_rotated = new MyRectangle(new MyPoint(TL_Pt - TL_adj_Pt), size);
                            break;
                        case MyBase.eShapeCursor.topRight:
                            cur.rect_rotated = new MyRectangle(new MyPoint(TR_Pt - TL_adj_Pt), size);
                            break;
                        case MyBase.eShapeCursor.bottomRight:
                            cur.rect_rotated = new MyRectangle(new MyPoint(BR_Pt - TL_adj_Pt), size);
                            break;
                        case MyBase.eShapeCursor.bottomLeft:
                            cur.rect_rotated = new MyRectangle(new MyPoint(BL_Pt - TL_adj_Pt), size);
                            break;
                        // Line and grid end cursors get no rotated location; their positions come
                        // from the shape's grid points in the loop below.
                        case MyBase.eShapeCursor.lineStart:
                            break;
                        case MyBase.eShapeCursor.lineEnd:
                            break;
                        case MyBase.eShapeCursor.vertLineTop:
                            break;
                        case MyBase.eShapeCursor.vertLineBot:
                            break;
                    }
                }
            }

            if (APP.Debug_ShapeCursor)
            {
                MyDebug.DPrint(Global.sprintf("{0}cursorPts.Count {1} ====== offset_pt: {2} ========================================================= ",
                    Dynamics.NamedPtr_rect(indent, this), shapesPts.Count, offset_pt.ToString()));
            }
            if (shapesPts != null && shapesPts.Count > 0)
            {
                // myOffset is the shape's drawing rectangle: its location offsets stored cursor
                // locations, and the whole rectangle is what selected-cursor borders outline.
                MyRectangle myOffset = rectCopy;
                string this_desc = indent + shape.myShape.ToString() + "-cursor: ";

                // Declared outside the loop, so a value set while handling one cursor (the corner
                // color, the free-draw width) carries over to the cursors after it.
                int cursor_scaledLineWidth = SysConst.kDef_ShapeSelected_LineWidth;
                MyColor col = SysConst.kDef_ShapeSelected_Color;

                foreach (ShapeCursor cur in shapesPts)
                {
                    bool isSelected = false;
                    bool flipHorz = false;
                    MyRectangle useCursorRect = null;

                    switch (shape.myShape)
                    {
                        case MyBase.eDrawMode_Shape.eLine:
                            {
                                // Uses the cursor width for both axes, so handles are treated as
                                // square; subtracting Half centers the handle on a point. Example:
                                // width 12 gives Half (6,6), and a start point (40,30) yields a
                                // handle at (34,24).
                                MyPoint Half = new MyPoint(cur.rect.W / 2, cur.rect.W / 2);
                                
                                if (cur.cursor == MyBase.eShapeCursor.lineStart)
                                {
                                    // Line end handles sit on the shape's grid points directly,
                                    // with no myOffset added, unlike the fallback branch.
                                    useCursorRect = new MyRectangle
                                                (shape.Pt_Grid_Start - Half, cur.rect.ToSize());
                                }
                                else if (cur.cursor == MyBase.eShapeCursor.lineEnd)
                                {
                                    useCursorRect = new MyRectangle
                                                (shape.Pt_Grid_End - Half, cur.rect.ToSize());
                                }
                                else if (cur.cursor == MyBase.eShapeCursor.moveMe)
                                {
                                    // With an even width, W/2 - Half.X is zero, so the handle's
                                    // left edge sits on the start X and it is raised by half a
                                    // width. Example: width 12 and start (40,30) give (40,24).
                                    useCursorRect = new MyRectangle
                                                (shape.Pt_Grid_Start.X + cur.rect.W/2 - Half.X, shape.Pt_Grid_Start.Y - Half.X, cur.rect.ToSize());
                                }
                                else if (cur.cursor == MyBase.eShapeCursor.moveMe_fixed)
                                {
                                    // The fixed move handle is centered on the point computed from
                                    // the drawing; the point is computed once per axis.
                                    useCursorRect = new MyRectangle
                                                (shape.Pt_Grid_FixedMoveMe(myDrawing).X - Half.X, shape.Pt_Grid_FixedMoveMe(myDrawing).Y - Half.X, cur.rect.ToSize());
                                }
                                else
                                {
                                    // Any other cursor uses its stored location, which is relative
                                    // to the shape, shifted by the shape origin.
                                    useCursorRect = new MyRectangle(cur.rect.loc + myOffset.ToLoc(),cur.rect.ToSize());
                                }

                                // Lines never request the selected color for a cursor.
                                bool useSelectedColor = false;
                                // Any of the four move cursors counts as selected, which makes a
                                // border be drawn around the shape below.
                                isSelected = cur.cursor is eShapeCursor.moveMe  || 
                                             cur.cursor is eShapeCursor.moveMe_fixed ||
                                             cur.cursor is eShapeCursor.moveMe_topLeft ||
                                             cur.cursor is eShapeCursor.moveMe_topRight;

                                if (APP.Debug_ShapeCursor)
                                {
                                    MyDebug.DPrint(Global.sprintf("{0}draw cursor: {1}   useCursorRect:  {2}", Dynamics.NamedPtr_rect(indent, this), cur.cursor, useCursorRect?.ToString()));
                                }
                                // In free draw the cursor itself is not drawn, but a selected
                                // cursor still gets its border.
                                if (!doingFreeDraw)
                                {
                                    MyPhysicalView.Renderer_DrawingCursor(this_desc, g, useCursorRect, cur, 
                                        SysConst.kDef_ShapeSelected_Color,
                                        SysConst.kDef_ShapeSelected_LineWidth, 
                                        this as MyDrawnShape, 
                                        new MyPoint(offset_pt), 
                                        isSelected, useSelectedColor);
                                }
                                if (isSelected)
                                {
                                    // The border outlines myOffset, the shape rectangle, and is
                                    // drawn once for each selected cursor in the list.
                                    MyPhysicalView.Renderer_DrawBorder(this_desc, g, myOffset, SysConst.kDef_ShapeSelected_Color,
                                        cursor_scaledLineWidth, eBorderType.All, shape, offset_pt);
                                }
                            break;
                            }
                        // Grids add top and bottom handles for the vertical line on top of the
                        // line's start, end and fixed-move handles.
                        case MyBase.eDrawMode_Shape.eGrid:
                            {
                                MyPoint Half = new MyPoint(cur.rect.W / 2, cur.rect.W / 2);

                                if (cur.cursor == MyBase.eShapeCursor.lineStart)
                                {
                                    useCursorRect = new MyRectangle
                                                (shape.Pt_Grid_Start - Half, cur.rect.ToSize());
                                }
                                else if (cur.cursor == MyBase.eShapeCursor.lineEnd)
                                {
                                    useCursorRect = new MyRectangle
                                                (shape.Pt_Grid_End - Half, cur.rect.ToSize());
                                }
                                else if (cur.cursor == MyBase.eShapeCursor.vertLineTop)
                                {
                                    useCursorRect = new MyRectangle
                                                (shape.Pt_Grid_vertLineTop - Half, cur.rect.ToSize());
                                }
                                else if (cur.cursor == MyBase.eShapeCursor.vertLineBot)
                                {
                                    useCursorRect = new MyRectangle
                                                (shape.Pt_Grid_vertLineBot - Half, cur.rect.ToSize());
                                }
                                else if (cur.cursor == MyBase.eShapeCursor.moveMe_fixed)
                                {
                                    useCursorRect = new MyRectangle
                                                (shape.Pt_Grid_FixedMoveMe(myDrawing).X - Half.X, shape.Pt_Grid_FixedMoveMe(myDrawing).Y - Half.X, cur.rect.ToSize());
                                }
                                else
                                {
                                    useCursorRect = new MyRectangle(cur.rect.loc + myOffset.ToLoc(), cur.rect.ToSize());
                                }

                                bool useSelectedColor = false;
                                isSelected = cur.cursor is eShapeCursor.moveMe ||
                                             cur.cursor is eShapeCursor.moveMe_fixed ||
                                             cur.cursor is eShapeCursor.moveMe_topLeft||
                                             cur.cursor is eShapeCursor.moveMe_topRight;

                                if (APP.Debug_ShapeCursor)
                                {
                                    MyDebug.DPrint(Global.sprintf("{0}draw cursor: {1}   useCursorRect:  {2}", Dynamics.NamedPtr_rect(indent, this), cur.cursor, useCursorRect?.ToString()));
                                }
                                // Unlike the line branch, the grid branch stores the final
                                // rectangle back into cur.rect. getShapeBorderPts reads these
                                // positions to build the grid's corners.
                                cur.rect = new MyRectangle(useCursorRect);
                                if (!doingFreeDraw)
                                {
                                    MyPhysicalView.Renderer_DrawingCursor(this_desc, g, useCursorRect, cur,
                                        SysConst.kDef_ShapeSelected_Color,
                                        SysConst.kDef_ShapeSelected_LineWidth,
                                        this as MyDrawnShape,
                                        new MyPoint(offset_pt),
                                        isSelected, useSelectedColor);
                                }
                                if (isSelected)
                                {
                                    MyPhysicalView.Renderer_DrawBorder(this_desc, g, myOffset, SysConst.kDef_ShapeSelected_Color,
                                        cursor_scaledLineWidth, eBorderType.All, shape, offset_pt);
                                }
                            break;
                            }

                            
                        // All area shapes go here; their cursors were optionally given rotated
                        // locations in section A.
                        default:
                            {                                               // all area shapes
                                MyPoint Half = new MyPoint(cur.rect.W / 2, cur.rect.W / 2);

                                // useCursorRect is still null at this point; rect_rotated is
                                // preferred when section A set it, otherwise the stored rect
                                // location is used. Both are shifted by the shape origin and take
                                // their size from cur.rect.
                                if (useCursorRect == null)
                                {
                                    if (cur.rect_rotated == null)
                                    {
                                        useCursorRect = new MyRectangle(cur.rect.loc + myOffset.ToLoc(), cur.rect.ToSize());
                                    }
                                    else
                                    {
                                        useCursorRect = new MyRectangle(cur.rect_rotated.loc + myOffset.ToLoc(), cur.rect.ToSize());
                                    }
                                }
                                if (APP.Debug_ShapeCursor)
                                {
                                    MyDebug.DPrint(Global.sprintf("{0}draw cursor: {1}   useCursorRect:  {2}", Dynamics.NamedPtr_rect(indent, this), cur.cursor, useCursorRect.ToString()));
                                }
                                // Corner handles switch to the adjust color, and that color stays
                                // in col for the cursors that follow.
                                if (cur.cursor == MyBase.eShapeCursor.corner)
                                {
                                    col = SysConst.kDef_AdjShapeSelected_Color;
                                }
                                isSelected = false;
                                bool useSelectedColor = false;
                                flipHorz = false;
                                if (cur.cursor is eShapeCursor.moveMe  || 
                                    cur.cursor is eShapeCursor.moveMe_fixed || 
                                    cur.cursor is eShapeCursor.moveMe_topLeft ||
                                    cur.cursor is eShapeCursor.moveMe_topRight)
                                {
                                        isSelected = true;
                                }
                                // The flip handle passes a flip flag to the renderer so it can be
                                // drawn differently.
                                if (cur.cursor is eShapeCursor.flipHorz)
                                {
                                    flipHorz = true;
                                }
                                // The rotate handle is drawn in the selected color except during
                                // free draw.
                                if (cur.cursor is eShapeCursor.rotate && !doingFreeDraw)
                                {
                                    useSelectedColor = true;
                                }
                                // Free draw draws no cursor but sets the width to 5, which the
                                // border below and later cursors then use.
                                if (doingFreeDraw)
                                {
                                    cursor_scaledLineWidth = 5;
                                }
                                else
                                {
                                    MyPhysicalView.Renderer_DrawingCursor(this_desc, g, useCursorRect, cur, col, cursor_scaledLineWidth, this as MyDrawnShape, new MyPoint(offset_pt), isSelected, useSelectedColor,flipHorz);
                                }
                                if (isSelected)
                                {
                                    MyPhysicalView.Renderer_DrawBorder(this_desc, g, myOffset, SysConst.kDef_ShapeSelected_Color,
                                        cursor_scaledLineWidth, eBorderType.All, shape, offset_pt);
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Rotates the cursor's stored location about the center of shape_rect by the shape's angle
        /// in radians, using x' = x cos - y sin and y' = x sin + y cos, and truncates to int.
        /// Example: center (50,25), point (100,25), angle pi/2 gives offsets (50,0), which rotate
        /// to (0,50), so the result is (50,75).
        /// </summary>
        public static MyPoint getRotatedPt(string indent, ShapeCursor cur, MyDrawnShape shape, MyRectangle shape_rect)
        {
            MyPoint pt;
            if (shape.angleRadians != 0)
            {
                int x = cur.rect.loc.X - shape_rect.Center.X;
                int y = cur.rect.loc.Y - shape_rect.Center.Y;
                double cs = Math.Cos(shape.angleRadians);
                double sn = Math.Sin(shape.angleRadians);
                pt = new MyPoint((int)(x * cs - y * sn) + shape_rect.Center.X, (int)(x * sn + y * cs) + shape_rect.Center.Y);
            }
            else
            {
                // A zero angle returns a new point at the unrotated location.
                pt = new MyPoint(cur.rect.loc);             // no rotation
            }
            return pt;
        }

        /// <summary>
        /// Rasterizes a one-bit-per-pixel array into an RGBA CoreGraphics image: set bits become
        /// opaque color and clear bits fully transparent. Each row of bitAry holds up to 256
        /// columns packed in 64-bit words. A null color means black. A null bitAry returns null
        /// with no image built. The result is the CGImage typed as object.
        /// </summary>
        public static object buildFontBitMap(string indent, ulong[,] bitAry, int cols, int rows, MyColor color, string _name, string str)
        {
            try
            {
                if (color == null)
                {
                    color = MyColors.Black;
                }
                object img = null;
                if (bitAry != null)
                {
                    int cols1 = cols;
                    int rows1 = rows;
                    byte R = color.bR;
                    byte G = color.bG;
                    byte B = color.bB;
                
                    // Four bytes per pixel with a row stride of cols*4, which matches the
                    // bytesPerRow, 8 bits per component and premultiplied-last (RGBA) layout given
                    // to the bitmap context.
                    byte [] data = new byte[cols1 * rows1 * 4];
                    CoreGraphics.CGContext context = new CoreGraphics.CGBitmapContext(data, (IntPtr)cols1, (IntPtr)rows1, (System.IntPtr)8, (System.IntPtr)(cols1 * 4), (CoreGraphics.CGColorSpace.CreateDeviceRGB()),
                                                                                                                    CoreGraphics.CGImageAlphaInfo.PremultipliedLast);

                    int bitsPerRow = 64;                // 64 bits
                    int numSets = 1;
                    // Picks how many 64-bit words a row spans; more than 256 columns leaves it at
                    // one word.
                    if (cols <= 64)
                    {
                        numSets = 1;
                    }
                    else if (cols <= 128)
                    {
                        numSets = 2;
                    }
                    else if (cols <= 192)
                    {
                        numSets = 3;
                    }
                    else if (cols <= 256)
                    {
                        numSets = 4;
                    }
                    // The highest bit index over all words in a row. Example: cols=100 gives
                    // numSets=2 and bitsPerRow=127.
                    bitsPerRow = 64 * numSets - 1;

                    for (int row = 0; row < rows; row++)
                        {
                            for (int col = 0; col < cols; col++)
                            {
                                // Columns are read from the most significant bit of the first word
                                // onward. Example with two words: col 0 gives bitIndex 127, word 1
                                // flipped to 0, bit 63; col 64 gives bitIndex 63, word 0 flipped
                                // to 1, bit 63. So word 0 holds columns 0-63 with the highest bit
                                // first.
                                int bitIndex = bitsPerRow - col;
                                int idX = bitIndex / 64;                // idX now points at which ulong to use
                                idX = numSets - idX - 1; 
                                int shift = (bitIndex) % 64;  

                                int index = (row * cols * 4) + (col * 4);
                                // With alpha 255, premultiplying leaves the color bytes unchanged;
                                // clear bits are written as all zeros so they are transparent
                                // rather than black.
                                if ((bitAry[row,idX] & ((ulong)1 << (shift))) != 0)
                                {
                                    data[index] = R;
                                    data[index + 1] = G;
                                    data[index + 2] = B;
                                    data[index + 3] = 255;
                                }
                                else
                                {
                                    data[index] = 0;
                                    data[index + 1] = 0;
                                    data[index + 2] = 0;
                                    data[index + 3] = 0;
                                }
                            }
                        }
                    // Snapshots the filled pixel buffer into an immutable CGImage, which is what
                    // gets returned.
                    CoreGraphics.CGImage CGImg = context.AsBitmapContext().ToImage();

                    AppKit.NSImage nsImage = new(CGImg, new CoreGraphics.CGSize((int)CGImg.Width, (int)CGImg.Height));
                    img = CGImg;            // as an object for now
               
                }
                return img;
            }
            catch (Exception e)
            {
                // On any exception the message and stack trace are logged before the assertion
                // below.
                MyDebug.DPrint_Output(Global.sprintf("{0} exception: {1}", indent, e.Message));
                MyDebug.DPrint_Output(Global.sprintf("{0} exception: {1}", indent,  e.StackTrace));

                int shift = 64;
                if (cols < 64)
                {
                    shift = 63;
                }
                else if (cols < 128)
                {
                    shift = 127;
                }
                else if (cols < 192)
                {
                    shift = 191;
                }
                else if (cols < 256)
                {
                    shift = 255;
                }
                for (int row = 0; row < rows; row++)
                    {
                        for (int col = 0; col < shift; col++)
                        {
                            int bitIndex = shift - col;
                            int idX = bitIndex / 64;
                            int shift2 = bitIndex % 64;  

                            if ((bitAry[row,idX] & ((ulong)1 << (shift2))) != 0)
                            {
                                var t = color.ToPlatformColor();
                            }
                        }
                    }
                MyDebug.DoAssert(false, "A. invalid bitmap handling for: " + _name);
            }
            // Reached only after the catch block, since the try returns directly; a failure
            // therefore raises both assertions and returns null.
            MyDebug.DoAssert(false, "B. invalid bitmap handling for: " + _name);
            return null;
        }

        /// <summary>
        /// Draws a run array only when it is non-empty and an entity is given; a null color falls
        /// back to black before handing off to the int[,] drawAry.
        /// </summary>
        public static void myDrawMe_bitMap(string indent, object g, MyPoint newPt, int[,] ary, MyColor color, MyNode node, EntityPair ent, int scaledLineWidth = 1)
        {
            
            MyColor useColor;
            if (ary != null && ary.Length > 0 &&  ent != null)
            {
                if (APP.Debug_Paint_Verbose)
                    MyDebug.DPrint(Global.sprintf("{0} xxxx color: {1}     {2}", indent, color?.ToString(), Dynamics.NamedPtr(node)));
            
                if (color != null)
                {
                    useColor = color;
                }
                else
                {
                    useColor = MyColors.Black;
                }
                if (APP.Debug_Paint_Verbose)
                    MyDebug.DPrint(Global.sprintf("{0} xxxx color: {1}     {2}", indent, useColor?.ToString(), Dynamics.NamedPtr(node)));

                drawAry(indent, g, newPt, ary, useColor, node, ent);
            }
        }

        /// <summary>
        /// Same guards and black fallback as the int[,] overload, but for an array of line
        /// definitions.
        /// </summary>
        public static void myDrawMe_bitMap(string indent, object g, MyPoint newPt, MyLineDef[] ary, MyColor color, MyNode node, EntityPair ent, int scaledLineWidth = 1)
        {
            
            MyColor useColor;
            if (ary != null && ary.Length > 0 && ent != null)
            {
                if (APP.Debug_Paint_Verbose)
                    MyDebug.DPrint(Global.sprintf("{0} xxxx color: {1}     {2}", indent, color?.ToString(), Dynamics.NamedPtr(node)));

                if (color != null)
                {
                    useColor = color;
                }
                else
                {
                    useColor = MyColors.Black;
                }
                if (APP.Debug_Paint_Verbose)
                    MyDebug.DPrint(Global.sprintf("{0} xxxx color: {1}     {2}", indent, useColor?.ToString(), Dynamics.NamedPtr(node)));

                drawAry(indent, g, newPt, ary, useColor, node, ent);
            }
        }


        /// <summary>
        /// Draws each line definition whose start and end are both set as one line shifted by
        /// newPt. The line's height is the thickness and the entity's name is the label. Entries
        /// missing an endpoint are skipped.
        /// </summary>
        public static void drawAry(string indent, object g, MyPoint newPt, MyLineDef[] ary, MyColor color, MyNode node, EntityPair ent)
        {
            if (APP.Debug_Paint_Verbose)
                MyDebug.DPrint_whereFrom(Global.sprintf("{0} useColor: {1}      node: {2}", indent, color.ToString(), node?.ToString()));

            MyPoint lastPt = new MyPoint();
            MyPoint curPt = new MyPoint();

            int length = ary.Length;
            foreach (MyLineDef lineDef in ary)
            {
                if (lineDef.start != null && lineDef.end != null)
                    {
                        lastPt = new MyPoint(lineDef.start); 
                        curPt = new MyPoint(lineDef.end.X, lineDef.end.Y);

                        int width = lineDef.width;
                        lastPt += newPt;
                        curPt += newPt;
                        MyPhysicalView.Renderer_DrawLine_Ary(indent, g, color, lineDef.height, lastPt, curPt, ent.getName());
                    }
            }
        }

        /// <summary>
        /// Each row of the N x 3 array is one horizontal run {startX, endX, y}, so Length/3 is the
        /// row count. Example: row {2, 9, 4} with newPt (100,50) draws from (102,54) to (109,54) at
        /// thickness 3.
        /// </summary>
        public static void drawAry(string indent, object g, MyPoint newPt, int[,] ary, MyColor color, MyNode node, EntityPair ent)
        {
            if (APP.Debug_Paint_Verbose)
                MyDebug.DPrint_whereFrom(Global.sprintf("{0} useColor: {1}      node: {2}", indent, color?.ToString(), node?.ToString()));

            MyPoint lastPt = new MyPoint();
            MyPoint curPt = new MyPoint();

            int length = ary.Length / 3;
            for (int idX = 0; idX < length; idX++)
            {
                int anX = ary[idX, 0];
                int cur_X = ary[idX, 1];
                int anY = ary[idX, 2];

                lastPt = new MyPoint(anX, anY);
                curPt = new MyPoint(cur_X, anY);

                lastPt += newPt;
                curPt += newPt;
                MyPhysicalView.Renderer_DrawLine_Ary(indent, g, color, 3, lastPt, curPt, ent.getName());

            }
        }

        /// <summary>
        /// Draws an icon as horizontal line segments, merging each run of equal non-zero pixels in
        /// a row into one line. Pixels come from imgBits when given (a set bit becomes the packed
        /// color, or opaque black if color is null), otherwise from the ARGB values in _iconAry. A
        /// zero value means nothing is drawn there.
        /// </summary>
        public static void myDrawMe_bitMap(string indent, object g, MyPoint newPt, int numRows, int numCols, uint[,] _iconAry, MyImgBits[] imgBits = null, MyColor color = null, string name = "")
        {
            if (APP.Debug_Paint_Verbose)
                MyDebug.DPrint(Global.sprintf("{0}{1}   {2}:{3}   {4}", indent,newPt.ToString(),numRows, numCols, color?.ToString()));

            int rowIndex;
            int increment;

            // Rows are drawn bottom-up: source row 0 lands at newPt.Y + numRows - 1, which flips
            // the icon vertically.
            rowIndex = numRows - 1;
            increment = -1;
            
            
            for (int row = 0; row < numRows; row++)
            {
                int col = 0;
                // -1 means no run is open in this row; it is reset for every row so runs never
                // span rows.
                int startColIndex = -1;
                uint lastSymbol = 0;
                Byte R = 0, G = 0, B = 0, A = 0;

                for (int bit = 0; bit < numCols; bit++)
                {
                    uint symbol = 0;
                    if (imgBits != null)
                    {
                        if (imgBits[row].isSet(bit))
                        {
                            if (color != null)
                            {
                                // Packs the color's A, R, G and B into one 32-bit value so runs
                                // can be compared as plain integers.
                                symbol = (uint)(color.A << 24 | color.R << 16 | color.G << 8 | color.B);

                            }
                            else
                            {
                                symbol = 0xFF000000;
                            }
                        }
                    }
                    else
                    {
                        symbol = _iconAry[row, bit];
                    }
                    if (symbol != 0)
                    {
                        if (startColIndex == -1)
                        {
                            // Opens a run at the absolute x of this column and unpacks its color
                            // components in the order the renderer call expects them.
                            startColIndex = (int)(newPt.X + col);
                            lastSymbol = symbol;
                            MyColor.parseColor(symbol, out G, out B, out R, out A);
                        }
                        else if ((uint)symbol != (uint)lastSymbol)
                        {
                            // A different non-zero value closes the open run at the previous
                            // column and opens a new one here.
                            int Y = (int)(newPt.Y + rowIndex);
                            int endX = (int)(newPt.X + (col)-1);
                            
                            MyPhysicalView.Renderer_DrawLine_Ary(indent, g, G, B, R, A, 1, new MyPoint(startColIndex, Y), new MyPoint(endX, Y), "");

                            startColIndex = (int)(newPt.X + col);
                            lastSymbol = symbol; 
                            MyColor.parseColor(lastSymbol, out G, out B, out R, out A);
                        }
                        // The last column always closes the open run, including this column.
                        // Example: numCols 4 with values [0, A, A, B] draws A over columns 1-2
                        // when B appears, then B over column 3 here.
                        if ((int)(bit + 1) == numCols)
                        {
                            int Y = (int)(newPt.Y + rowIndex);
                            int endX = (int)(newPt.X + col);
                            MyPhysicalView.Renderer_DrawLine_Ary(indent, g, G, B, R, A, 1, new MyPoint(startColIndex, Y), new MyPoint(endX, Y), "");
                        }
                    }
                    else if (startColIndex != -1)
                    {
                        // A zero after an open run closes it at the previous column.
                        int Y = (int)(newPt.Y + rowIndex);
                        int endX = (int)(newPt.X + (col) - 1);
                        MyPhysicalView.Renderer_DrawLine_Ary(indent, g, G, B, R, A, 1, new MyPoint(startColIndex, Y), new MyPoint(endX, Y), "");

                        startColIndex = -1;
                    }
                    // col advances in step with bit, so the two always hold the same value.
                    col++;
                }
                rowIndex = rowIndex + increment;
            }
        }

        /// <summary>
        /// Atan2(X, -Y) measures the angle from straight up (negative Y in screen coordinates)
        /// turning toward +X, truncated to whole degrees. Negative results for X &lt; 0 get 360
        /// added, giving 0..359. Examples: (0,-1) gives 0, (1,0) gives 90, (0,1) gives 180, (-1,0)
        /// gives -90 + 360 = 270.
        /// </summary>
        public static int get360_degFrom(string indent, MyPoint pt)
        {
            int deg = (int)(Math.Atan2(        pt.X, -pt.Y) * 180 / Math.PI);
            if (pt.X < 0) deg = deg + 360;
            return deg;
        }

    /// <summary>
    /// getArcAngles - get the starting and sweeping polar angles
    /// </summary>
        public static bool getArcAngles(string indent, MyPoint ptStart, MyPoint ptSweep, out int start, out int sweep)
        {
            // Returns false, with start and sweep both 0, only when either point is null.
            bool ret = false;
            start = 0;
            sweep = 0;
            if (ptStart != null && ptSweep != null)
            {
                int degStart = get360_degFrom(indent, ptStart);
                int degSweep = get360_degFrom(indent, ptSweep);

                // Subtracting 90 moves the zero from straight up to +X. Example: (1,0) gives 0 and
                // (0,-1) gives -90, so results range from -90 to 269. Sweep is the second point's
                // own angle, not a difference from start.
                start = degStart - 90;
                sweep = degSweep - 90;
                return true;
            }
            return ret;
        }


        /// <summary>
        /// Rebuilds a grid's border corners from its cursor rectangles. lineStart gives the left X,
        /// lineEnd the right X, vertLineTop the top Y and vertLineBot the bottom Y; the center
        /// comes from moveMe or moveMe_fixed, whichever is later in the list. It depends on the
        /// absolute rects written by the grid branch of DrawShapeCursors. Any coordinate whose
        /// cursor is absent stays 0.
        /// </summary>
        public static void getShapeBorderPts(string indent, MyDrawnShape shape, MyPoint offset_pt, 
                out MyPoint center_xy, out MyPoint topLeft, out MyPoint botLeft, out MyPoint botRight, out MyPoint topRight, out MyPoint curSize)
        {
            center_xy = new MyPoint();
            topLeft = new MyPoint();
            botLeft = new MyPoint();
            botRight = new MyPoint();
            topRight = new MyPoint();
            curSize = new MyPoint();
            foreach (ShapeCursor cursor in shape.cursorPts)
            {
                if (cursor.cursor is eShapeCursor.lineStart)
                {
                    topLeft.X = cursor.rect.X;
                    botLeft.X = cursor.rect.X;
                    // Only the lineStart cursor sets the half width, which turns each stored
                    // top-left into a handle center; without it nothing is added.
                    curSize.X = cursor.rect.W / 2;
                    curSize.Y = cursor.rect.W / 2;
                }
                if (cursor.cursor is eShapeCursor.vertLineTop)
                {
                    topLeft.Y = cursor.rect.Y;
                    topRight.Y = cursor.rect.Y;
                }
                if (cursor.cursor is eShapeCursor.vertLineBot)
                {
                    botRight.Y = cursor.rect.Y;
                    botLeft.Y = cursor.rect.Y;
                }
                if (cursor.cursor is eShapeCursor.lineEnd)
                {
                    botRight.X = cursor.rect.X;
                    topRight.X = cursor.rect.X;
                }
                if (cursor.cursor is eShapeCursor.moveMe_fixed)
                {
                    center_xy.X = cursor.rect.X;
                    center_xy.Y = cursor.rect.Y;
                }
                if (cursor.cursor is eShapeCursor.moveMe)
                {
                    center_xy.X = cursor.rect.X;
                    center_xy.Y = cursor.rect.Y;
                }
            }
            
            // Every point gets both the half-width and offset_pt.
            topLeft.Add(curSize); botLeft.Add(curSize); botRight.Add(curSize); topRight.Add(curSize); center_xy.Add(curSize);

            topLeft.Add(offset_pt); botLeft.Add(offset_pt); botRight.Add(offset_pt); topRight.Add(offset_pt); center_xy.Add(offset_pt);
        }
    }
//  This is kind of cute.  One call to set the location of two shapes.
    public abstract partial class MyBase : MyUniveralBase
    {
        /// <summary>
        /// Stacks but1 directly below but0 at the same X and advances _X by but0's width, so
        /// repeated calls lay out button pairs left to right. Example: _X=10, _Y=5, but0 30 wide
        /// and 20 high gives but0 at (10,5), but1 at (10,25), and _X becomes 40.
        /// </summary>
        public static void setupGridButton(string indent, MyShapeButton but0, MyShapeButton but1, ref int _X, int _Y)
        {
            but0.setMyLoc(indent, new MyPoint(_X, _Y));
            but1.setMyLoc(indent, new MyPoint(_X, _Y + but0.myH));
            _X = _X + but0.myW;
        }
    }
    #endregion

}
