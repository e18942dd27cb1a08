using System;
using System.Globalization;
using System.Text;
using DebugStuff;

namespace EqE_App
{
    public partial class MyDrawnShape : MyStack
    {
        #region ---- state ----
        // Attributes kept beside the my_grid_* ones: the corner and free-draw points as a <list>
        // of "x,y" percentages (corners first), a grid's equations as an <eq_list>, a grid's
        // label zoom and hash size, and an image shape's picture (its Base64 copy).
        const string kAttr_GridPts = "my_grid_pts";
        const string kAttr_Image = "my_image";
        const string kAttr_EqList = "my_eq_list";
        const string kAttr_GridZoom = "my_grid_zoom";
        const string kAttr_HashScaler = "my_hash_scaler";
        // A free-draw point at this percentage ends a stroke (it draws as an invalid point).
        const int kStrokeBreak = -100;

        public eDrawMode_Shape myShape { get; set; }
        public MyBase myOwner;
        public MyBase myStart, myEnd;
        public MyPoint_Rel PtPct_Start, PtPct_End;
        public int StrokeWidth_override;
        public MyColor StrokeColor_override;
        public MyPoint savedOffset_pt;
        public bool NeedLogin;
        public bool isHashMark, isHashMarkVert, isHashMark_Minor;
        public bool isGraphEquationBox;
        public MyDrawnShape myGrid;
        public MyGraphEq myGraphEq;
        public MyLinkedList<MyGraphEq> graphEq_List;
        public MyArrayList<MyPoint_Rel> gridPoint_AdjCorners_List, gridPoint_FreeDraw_List;
        bool __setupDone;

        MyArrayList<ShapeCursor> __cursorPts;
        public MyArrayList<ShapeCursor> cursorPts => __cursorPts ??= new MyArrayList<ShapeCursor>();
        ShapeCursor __cursorTouched;
        public ShapeCursor cursorTouched => __cursorTouched;
        public void setcursorTouched(string indent, ShapeCursor touched) { __cursorTouched = touched; }

        public MyShapeButton myBut_FD, myBut_FD_Eraser, myBut_FD_Clr, myBut_FD_Format, myBut_Line_Format;
        public MyShapeButton myBut_DeleteEq, myBut_AddEq;
        public MyLinkedList<MyShapeButton> FD_ThickList, FD_ColorList, FD_ButtonList, Line_ThickList, Line_ColorList;
        MyLinkedList<MyShapeButton> __FD_DashList, __Line_DashList, __GridSettingsButtonList;
        public MyLinkedList<MyShapeButton> FD_DashList { get => __FD_DashList ??= new MyLinkedList<MyShapeButton>(""); set => __FD_DashList = value; }
        public MyLinkedList<MyShapeButton> Line_DashList { get => __Line_DashList ??= new MyLinkedList<MyShapeButton>(""); set => __Line_DashList = value; }
        public MyLinkedList<MyShapeButton> GridSettingsButtonList { get => __GridSettingsButtonList ??= new MyLinkedList<MyShapeButton>(""); set => __GridSettingsButtonList = value; }
        MyArrayList<MyDrawnShape> __lines_horz, __lines_vert;
        // The grid's hash lines: those crossing the x axis, and those crossing the y axis.
        public MyArrayList<MyDrawnShape> myLines_horz => __lines_horz ??= new MyArrayList<MyDrawnShape>();
        public MyArrayList<MyDrawnShape> myLines_vert => __lines_vert ??= new MyArrayList<MyDrawnShape>();
        #endregion

        /// <summary>
        /// A hash line of a grid, in the drawing's grid cells like any shape.
        /// </summary>
        MyDrawnShape(string indent, MyDrawnShape grid)
            : base(indent, getShapeStr(eDrawMode_Shape.eLine), null, true, eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center)
        {
            _myXmlElement = "my_shape";
            myShape = eDrawMode_Shape.eLine;
            myGrid = grid;
            setmyOwner(indent, grid);
        }

        public static string getShapeStr(eDrawMode_Shape shape)
        {
            switch (shape)
            {
                case eDrawMode_Shape.eRect: return DrawMode_Shape__Rect;
                case eDrawMode_Shape.none: return "Shape";
                default: return shape.ToString().Substring(1);
            }
        }

        #region ---- plain properties ----
        public bool isVisible { get => Get_MyIsVisible(); set => MySetIsVisible("", value); }
        public bool isGrid => myShape == eDrawMode_Shape.eGrid;
        // Hash lines and graph equation boxes are placed by their grid and get no handles.
        public bool noCursors => isHashMark || isHashMarkVert || isHashMark_Minor || isGraphEquationBox;

        /// <summary>
        /// A width or colour given at construction (cursor lines, fraction bars) wins over the
        /// shape's thickness and colour choices.
        /// </summary>
        public int StrokeWidth => StrokeWidth_override > 0 ? StrokeWidth_override : curLine_Thick;
        public MyColor StrokeColor => StrokeColor_override ?? curLine_Color;
        public bool isLine_Dashed => curLine_DashNum == 1;
        public bool isLine_Dotted => curLine_DashNum == 2;

        public bool isFlipped { get => getFlipped; set => _myAttr.setAttr("my_flipped", value ? "True" : null); }
        public int numSides
        {
            get
            {
                if (getNumSides > 0) return getNumSides;
                switch (myShape) { case eDrawMode_Shape.ePoly_Pent: return 5; case eDrawMode_Shape.ePoly_Oct: return 8; default: return 6; }
            }
        }

        public int angleDegrees => getAngle;
        public double angleRadians => deg2Radians(angleDegrees);
        public void set_angleDegrees(string indent, int degrees)
        {
            degrees %= 360;
            if (degrees < 0) degrees += 360;
            _myAttr.setAttr("my_angle", degrees == 0 ? null : degrees.ToString(CultureInfo.InvariantCulture));
        }
        public static double deg2Radians(double degrees) { return degrees * Math.PI / 180.0; }
        public static double rad2Degrees(double radians) { return radians * 180.0 / Math.PI; }

        /// <summary>
        /// Pixels for a remainder in hundredths of a cell, e.g. 50 at spacing 16 gives 8.
        /// </summary>
        public static int getPixelsFrom_rem(int rem, int spacing) { return rem * spacing / 100; }

        public int Grid_Spacing => Get_myDrawing(false)?.grid_Spacing ?? 0;
        // Graph units per major hash (zoom buttons halve or double it).
        public float gridZoomScaler { get => attrF(kAttr_GridZoom); set => setAttrF(kAttr_GridZoom, value); }
        // Major hash size as a multiple of MyDrawing.kGridsPerHash cells.
        public float majorHashSizeScaler { get => attrF(kAttr_HashScaler); set => setAttrF(kAttr_HashScaler, value); }
        float attrF(string name)
        {
            return float.TryParse(_myAttr.getAttr(name), NumberStyles.Float, CultureInfo.InvariantCulture, out float f) && f > 0 ? f : 1f;
        }
        void setAttrF(string name, float f)
        {
            _myAttr.setAttr(name, (f <= 0 || f == 1f) ? null : f.ToString(CultureInfo.InvariantCulture));
        }
        #endregion

        #region ---- grid points ----
        int gridsPerHash => MyDrawing._getGridsPerHash(majorHashSizeScaler);
        // The vertical axis of a grid runs through its fixed cell, hashes_up above to hashes_down
        // below.
        public int getGrid_vertLineTop_X => getGrid_fixed_X;
        public int getGrid_vertLineTop_Y => getGrid_fixed_Y - getGrid_hashes_up * gridsPerHash;
        public int getGrid_vertLineBot_X => getGrid_fixed_X;
        public int getGrid_vertLineBot_Y => getGrid_fixed_Y + getGrid_hashes_down * gridsPerHash;

        /// <summary>
        /// Drawing pixels of a grid cell plus remainders; a hash line without a drawing of its own
        /// uses its grid's.
        /// </summary>
        MyPoint gridPx(int x, int y, int x_rem, int y_rem)
        {
            MyDrawing drawing = Get_myDrawing(false) ?? myGrid?.Get_myDrawing(false);
            int sp = drawing != null ? drawing.grid_Spacing : default_grid_spacing;
            return new MyPoint(x * sp + getPixelsFrom_rem(x_rem, sp), y * sp + getPixelsFrom_rem(y_rem, sp));
        }
        public MyPoint Pt_Grid_Start => gridPx(getGrid_X, getGrid_Y, getGrid_X_rem, getGrid_Y_rem);
        public MyPoint Pt_Grid_End => gridPx(getGrid_end_X, getGrid_end_Y, getGrid_end_X_rem, getGrid_end_Y_rem);
        public MyPoint Pt_Grid_vertLineTop => gridPx(getGrid_vertLineTop_X, getGrid_vertLineTop_Y, 0, 0);
        public MyPoint Pt_Grid_vertLineBot => gridPx(getGrid_vertLineBot_X, getGrid_vertLineBot_Y, 0, 0);
        public MyPoint Pt_Grid_FixedMoveMe(MyDrawing drawing)
        {
            return drawing?.getPtFromGrid(getGrid_fixed_X, getGrid_fixed_Y);
        }

        public void gridPt_FreeDrawListAdd(string indent, MyPoint_Rel pt)
        {
            gridPoint_FreeDraw_List ??= new MyArrayList<MyPoint_Rel>();
            MyPoint_Rel last = gridPoint_FreeDraw_List.Count > 0 ? gridPoint_FreeDraw_List.Last() : null;
            if (last != null && last.X == pt.X && last.Y == pt.Y) return;
            // no stroke starts with a break or has two in a row
            if (pt.X == kStrokeBreak && (last == null || last.X == kStrokeBreak)) return;
            gridPoint_FreeDraw_List.Add(pt);
        }

        /// <summary>
        /// Writes the live point lists (and a grid's equations) into the attributes, so the
        /// shape's xml carries them; ParseGridPts / ParseGraphEqs read them back.
        /// </summary>
        public void syncShapeAttrs(string indent)
        {
            if (noCursors) return;
            StringBuilder sb = new StringBuilder();
            foreach (var lst in new[] { gridPoint_AdjCorners_List, gridPoint_FreeDraw_List })
            {
                if (lst == null) continue;
                foreach (MyPoint_Rel p in lst) sb.Append(ML.obj(p.X.ToString(CultureInfo.InvariantCulture) + "," + p.Y.ToString(CultureInfo.InvariantCulture)));
            }
            _myAttr.setAttr(kAttr_GridPts, sb.Length > 0 ? ML.list(sb.ToString()) : null);
            if (myShape == eDrawMode_Shape.eImage) _myAttr.setAttr(kAttr_Image, theImage_str);
            if (myShape != eDrawMode_Shape.eGrid) return;
            sb.Clear();
            if (graphEq_List != null) foreach (MyGraphEq ge in graphEq_List) sb.Append(TMA_Cloud.CloudML.obj(ge.getXml()));
            _myAttr.setAttr(kAttr_EqList, sb.Length > 0 ? TMA_Cloud.CloudML.eq_list(sb.ToString()) : null);
        }

        /// <summary>
        /// Once per shape read from xml (my_shape), when it is placed on a drawing or first
        /// adjusted: takes the stroke from the format attributes instead of the reading
        /// constructor's, reads the point and equation lists, gives new adjustable shapes their
        /// default corners, and builds the handles, buttons and a grid's hash lines.
        /// </summary>
        void setupDrawnShape(string indent)
        {
            if (__setupDone || noCursors || _myXmlElement != "my_shape") return;
            __setupDone = true;
            StrokeWidth_override = 0;
            StrokeColor_override = null;
            PtPct_Start = PtPct_End = null;
            if (myShape == eDrawMode_Shape.eGrid)
            {
                // hash lines and equation boxes are rebuilt, never read
                foreach (MyBase mb in ChildListToArray() ?? new MyBase[0]) { if (mb is MyDrawnShape) mb.RemoveMe(indent); }
                string eqs = _myAttr.getAttr(kAttr_EqList);
                if (APP.isValid(eqs)) ParseGraphEqs(indent, eqs);
            }
            string pts = _myAttr.getAttr(kAttr_GridPts);
            if (APP.isValid(pts)) ParseGridPts(indent, pts);
            string img = _myAttr.getAttr(kAttr_Image);
            if (myShape == eDrawMode_Shape.eImage && APP.isValid(img))
            {
                setImage(indent, FileIO.getImageFrom(img));
                setImage_str(indent, img);
            }
            gridPoint_AdjCorners_List ??= new MyArrayList<MyPoint_Rel>();
            if (gridPoint_AdjCorners_List.Count == 0)
            {
                switch (myShape)
                {
                    case eDrawMode_Shape.eRect_Adj: gridPoint_AdjCorners_List.AddRange(new[] { new MyPoint_Rel(0, 0), new MyPoint_Rel(100, 0), new MyPoint_Rel(100, 100), new MyPoint_Rel(0, 100) }); break;
                    case eDrawMode_Shape.eTri_Adj: gridPoint_AdjCorners_List.AddRange(new[] { new MyPoint_Rel(50, 0), new MyPoint_Rel(100, 100), new MyPoint_Rel(0, 100) }); break;
                    case eDrawMode_Shape.eAngle_Adj: gridPoint_AdjCorners_List.AddRange(new[] { new MyPoint_Rel(100, 0), new MyPoint_Rel(0, 100), new MyPoint_Rel(100, 100) }); break;
                    // arc: start spoke, end spoke, centre
                    case eDrawMode_Shape.eArc:
                    case eDrawMode_Shape.eArcCircle: gridPoint_AdjCorners_List.AddRange(new[] { new MyPoint_Rel(100, 50), new MyPoint_Rel(50, 0), new MyPoint_Rel(50, 50) }); break;
                }
            }
            if (APP.Debug_Grid) MyDebug.DPrint($"{indent}{namedPtr} setup {myShape}  corners: {gridPoint_AdjCorners_List.Count}  free pts: {gridPoint_FreeDraw_List?.Count}");
            MyDrawing drawing = Get_myDrawing(false);
            addCursorPts(indent, drawing);
            if (myShape == eDrawMode_Shape.eGrid)
            {
                if (drawing != null) calc_XYWHs(indent, drawing);
                reAddLinesAndLabels(indent);
            }
        }

        public void setmyOwner(string indent, MyBase owner)
        {
            myOwner = owner;
            if (owner is MyDrawing) setupDrawnShape(indent);
        }

        /// <summary>
        /// After a shape's grid values changed (insert, move, resize, typing in a text box): sets
        /// the shape up if that has not happened yet, places it (and the drawing's other shapes)
        /// from the grid values, moves its handles, and writes its lists to the attributes. The
        /// point is only traced. Typing in a graph equation box saves the grid's equations.
        /// </summary>
        public void adjustShape_SizeLoc(string indent, MyPoint pt)
        {
            if (isGraphEquationBox)
            {
                myGrid?.syncShapeAttrs(indent);
                return;
            }
            setupDrawnShape(indent);
            MyDrawing drawing = Get_myDrawing(false);
            if (APP.Debug_Grid) MyDebug.DPrint($"{indent}{namedPtr_rect} pt: {pt?.ToString()}   {getShapeGrid()}");
            if (drawing != null && _myParent == drawing)
            {
                drawing.calc_XYWHs(indent, drawing);
            }
            else
            {
                moveCursorPts_Resize(indent, drawing);
            }
            syncShapeAttrs(indent);
        }
        #endregion

        #region ---- grid hash lines and labels ----
        /// <summary>
        /// Rebuilds a grid's hash lines from its fixed cell and hash counts: a labelled tick at
        /// every major hash of each axis, major lines across the grid at the hashes and minor
        /// lines at the cells between (each part hidden by its grid setting). Other shapes have
        /// no such lines.
        /// </summary>
        public void reAddLinesAndLabels(string indent)
        {
            foreach (MyDrawnShape old in myLines_horz.ToArray()) old.RemoveMe(indent);
            foreach (MyDrawnShape old in myLines_vert.ToArray()) old.RemoveMe(indent);
            myLines_horz.Clear();
            myLines_vert.Clear();
            if (myShape != eDrawMode_Shape.eGrid) return;

            int gph = gridsPerHash, fx = getGrid_fixed_X, fy = getGrid_fixed_Y, tick = Math.Max(1, kHashLineLength / 2);
            int left = getGrid_hashes_left, right = getGrid_hashes_right, up = getGrid_hashes_up, down = getGrid_hashes_down;
            int x0 = fx - left * gph, x1 = fx + right * gph, y0 = fy - up * gph, y1 = fy + down * gph;
            float zoom = gridZoomScaler;
            // x axis: ticks below-left labelled, lines top to bottom
            for (int i = -left; i <= right; i++)
            {
                int x = fx + i * gph;
                if (i != 0) addHashLine(indent, myLines_horz, 1, x, fy + tick, x, fy - tick, hideHashLabels ? null : hashLabel(i * zoom));
                if (up + down == 0) continue;
                if (i != 0 && !hideMajor_HashLines) addHashLine(indent, myLines_horz, 1, x, y0, x, y1, null);
                if (i < right && !hideMinor_HashLines) for (int c = 1; c < gph; c++) addHashLine(indent, myLines_horz, 3, x + c, y0, x + c, y1, null);
            }
            // y axis: ticks labelled on the left, lines left to right; y grows upward
            for (int j = -up; j <= down; j++)
            {
                int y = fy + j * gph;
                if (j != 0) addHashLine(indent, myLines_vert, 2, fx - tick, y, fx + tick, y, hideHashLabels ? null : hashLabel(-j * zoom));
                if (j != 0 && !hideMajor_HashLines) addHashLine(indent, myLines_vert, 2, x0, y, x1, y, null);
                if (j < down && !hideMinor_HashLines) for (int c = 1; c < gph; c++) addHashLine(indent, myLines_vert, 3, x0, y + c, x1, y + c, null);
            }
            if (APP.Debug_Grid) MyDebug.DPrint($"{indent}{namedPtr} hash lines: {myLines_horz.Count} / {myLines_vert.Count}");
        }

        static string hashLabel(float value) { return value.ToString("0.##", CultureInfo.InvariantCulture); }

        // kind 1: x-axis hash, 2: y-axis hash, 3: minor line
        void addHashLine(string indent, MyArrayList<MyDrawnShape> list, int kind, int x, int y, int end_x, int end_y, string label)
        {
            MyDrawnShape ln = new MyDrawnShape(indent, this);
            ln.isHashMark = kind == 1;
            ln.isHashMarkVert = kind == 2;
            ln.isHashMark_Minor = kind == 3;
            ln.setGrid_X(x);
            ln.setGrid_Y(y);
            ln.setGrid_end_X(end_x);
            ln.setGrid_end_Y(end_y);
            if (label != null)
            {
                MyBase lbl = ML.MakeFromXml(indent, ML.mrow(ML.mn(label)));
                if (lbl != null) ln.myAddChild(indent, lbl);
            }
            myAddChild(indent, ln);
            list.Add(ln);
        }
        #endregion

        #region ---- buttons ----
        /// <summary>
        /// Shows the shape's tool buttons (free draw, format, grid settings) while it is selected
        /// and hides them, closing its open format rows, when not. A graph equation box always
        /// shows its format button.
        /// </summary>
        public void setupSelectedStuff(string indent, bool selected)
        {
            if (FD_ButtonList != null) foreach (MyShapeButton b in FD_ButtonList) b.MySetIsVisible(indent, selected);
            myBut_Line_Format?.MySetIsVisible(indent, selected || isGraphEquationBox);
            foreach (MyShapeButton b in GridSettingsButtonList) b.MySetIsVisible(indent, selected);
            if (selected) return;
            if (Line_ThickList != null && OpenFormatButtons.Contains(Line_ThickList)) Line_turnFormatButtons(indent, false);
            if (FD_ThickList != null && OpenFormatButtons.Contains(FD_ThickList)) FD_turnFormatButtons(indent, false);
        }

        /// <summary>
        /// The free-draw counterpart of Line_turnFormatButtons: thickness, dash and colour rows.
        /// </summary>
        public void FD_turnFormatButtons(string indent, bool on_off)
        {
            if (on_off)
            {
                OpenFormatButtons.Add(FD_ThickList);
                OpenFormatButtons.Add(FD_DashList);
                OpenFormatButtons.Add(FD_ColorList);
                MyView_Stk.doDrawingAutoResize_push(indent, Get_myDrawing(false));
            }
            else
            {
                OpenFormatButtons.Remove(FD_ThickList);
                OpenFormatButtons.Remove(FD_DashList);
                OpenFormatButtons.Remove(FD_ColorList);
                MyView_Stk.doDrawingAutoResize_pop(indent, Get_myDrawing(false));
            }
            foreach (var list in new[] { FD_ThickList, FD_DashList, FD_ColorList })
            {
                if (list == null) continue;
                foreach (var button in list) button.MySetIsVisible(indent, on_off);
            }
        }

        /// <summary>
        /// The visible shape button (tool, format, grid or equation-box button) under a point in
        /// this shape's own coordinates.
        /// </summary>
        public bool Is_In_Button(string indent, MyPoint pt, out MyButton button, bool debug_this = false)
        {
            foreach (MyBase mb in ChildListToArray() ?? new MyBase[0])
            {
                if (mb is MyShapeButton b && b.Get_MyIsVisible() && b.myRect.Is_In(pt))
                {
                    if (debug_this) MyDebug.DPrint($"{indent}{namedPtr} button: {b.namedPtr}  pt: {pt}");
                    button = b;
                    return true;
                }
            }
            button = null;
            return false;
        }

        static MyDrawnShape shapeOf(object o) { return (o as MyBase)?._myParent as MyDrawnShape; }

        public static eKeyBehavior myBut_FreeDraw(object o) { return startFreeDraw(MyDebug.GetIndent("myBut_FreeDraw"), o, APP.eDD__StateDraggable.freeDraw); }
        public static eKeyBehavior myBut_FreeDraw_erase(object o) { return startFreeDraw(MyDebug.GetIndent("myBut_FreeDraw_erase"), o, APP.eDD__StateDraggable.freeDraw_erase); }
        /// <summary>
        /// The next drags draw into (or erase from) the button's shape. The state is set first,
        /// since entering free draw clears the current shape.
        /// </summary>
        static eKeyBehavior startFreeDraw(string indent, object o, APP.eDD__StateDraggable state)
        {
            MyDrawnShape shape = shapeOf(o);
            if (shape == null) return eKeyBehavior.DoNothing;
            APP.DD__setStateDraggable(indent, state);
            currentFreeDrawShape = shape;
            APP.addToDo_RedrawRow(indent, shape, "startFreeDraw");
            return eKeyBehavior.DoNothing;
        }
        public static eKeyBehavior myBut_FreeDraw_Clr(object o)
        {
            string indent = MyDebug.GetIndent("myBut_FreeDraw_Clr");
            MyDrawnShape shape = shapeOf(o);
            if (shape == null) return eKeyBehavior.DoNothing;
            shape.Get_myPage(false)?.Page_UndoXmlList_Append(indent);
            shape.gridPoint_FreeDraw_List = new MyArrayList<MyPoint_Rel>();
            shape.syncShapeAttrs(indent);
            APP.DoAutoSave_Local(indent, null, "myBut_FreeDraw_Clr");
            APP.addToDo_RedrawRow(indent, shape, "myBut_FreeDraw_Clr");
            return eKeyBehavior.DoNothing;
        }

        /// <summary>
        /// Adds the point (in the drawing) to the free-draw stroke while it is over the shape;
        /// leaving the shape or lifting the touch ends the stroke. True when a touch is lifted off
        /// the shape, which ends free drawing.
        /// </summary>
        public bool FreeDraw(string indent, MyPoint pt, bool touchUp)
        {
            if (pt == null) return touchUp;
            MyPoint loc = pt - myLoc_Copy;
            bool inside = loc.X >= 0 && loc.Y >= 0 && loc.X <= myW && loc.Y <= myH;
            if (inside && !touchUp)
            {
                gridPt_FreeDrawListAdd(indent, new MyPoint_Rel(loc.X * 100 / Math.Max(1, myW), loc.Y * 100 / Math.Max(1, myH)));
                return false;
            }
            gridPt_FreeDrawListAdd(indent, new MyPoint_Rel(kStrokeBreak, kStrokeBreak));
            if (touchUp) syncShapeAttrs(indent);
            return touchUp && !inside;
        }

        /// <summary>
        /// Removes the free-draw points within a cursor size of the point, splitting the strokes
        /// there. True when a touch is lifted off the shape, which ends erasing.
        /// </summary>
        public bool FreeDrawErase(string indent, MyPoint pt, bool touchUp)
        {
            if (pt == null) return touchUp;
            MyPoint loc = pt - myLoc_Copy;
            bool inside = loc.X >= 0 && loc.Y >= 0 && loc.X <= myW && loc.Y <= myH;
            if (gridPoint_FreeDraw_List != null && inside)
            {
                int r = SysConst.kDef_DrawingEnableFD_CursorSize;
                MyPoint_Rel[] old = gridPoint_FreeDraw_List.ToArray();
                gridPoint_FreeDraw_List = new MyArrayList<MyPoint_Rel>();
                foreach (MyPoint_Rel p in old)
                {
                    MyPoint px = p.myPt(myW, myH);
                    bool hit = p.X != kStrokeBreak && Math.Abs(px.X - loc.X) <= r && Math.Abs(px.Y - loc.Y) <= r;
                    gridPt_FreeDrawListAdd(indent, hit ? new MyPoint_Rel(kStrokeBreak, kStrokeBreak) : p);
                }
            }
            if (touchUp) syncShapeAttrs(indent);
            return touchUp && !inside;
        }
        #endregion

        #region ---- moving ----
        /// <summary>
        /// Moves every selected shape of the drawing (or only the one given) by the pan from
        /// MyView_Stk.Orig_Pt to APP.LastPanTouch_Pt, each from where it was when the move began;
        /// once the move is over (touch up, or no drag going on) that start is forgotten. The
        /// point is only traced.
        /// </summary>
        public static void HandleShapeMove(string indent, MyPoint pt, MyDrawing drawing, bool fromTouchUp, MyDrawnShape only, bool debug_this)
        {
            drawing ??= APP.Selected_Drawing;
            if (drawing == null) return;
            if (debug_this) MyDebug.DPrint($"{indent}{drawing.namedPtr} move pt: {pt?.ToString()}   selected: {drawing.Selected_Shapes.Count}   touch up: {fromTouchUp}");
            bool done = fromTouchUp || !APP.DD__isState(APP.eDD__State.Dragging);
            foreach (MyBase mb in drawing.Selected_Shapes.ToArray())
            {
                if (!(mb is MyDrawnShape shape) || (only != null && shape != only)) continue;
                // a move outside a drag (auto-resize) starts where the shape is, as a touch on it does
                if (shape.myOriginalLoc == null || (done && !fromTouchUp))
                    shape.setmyOriginalLoc(indent, shape.myShape == eDrawMode_Shape.eGrid ? drawing.getPtFromGrid(shape.getGrid_fixed_X, shape.getGrid_fixed_Y, 0) : shape.myLoc_Copy);
                if (shape.canMove(indent, pt, drawing, shape, debug_this)) shape.MyMove_delta(indent, drawing, fromTouchUp, true);
                if (done) shape.setmyOriginalLoc(indent, null);
            }
            APP.RefreshMe(indent, drawing, false);
        }
        #endregion

        #region ---- graph equations ----
        /// <summary>
        /// The next colour number for a new equation of the grid, skipping black (0) and cycling
        /// through the others as equations are added.
        /// </summary>
        public static int getNexGridEqColorNum(string indent, MyDrawnShape grid)
        {
            return 1 + ((grid?.graphEq_List?.Count ?? 0) % (ShapeColorList.Length - 1));
        }

        /// <summary>
        /// Adds an empty equation box to the grid and returns it (null without a grid).
        /// </summary>
        public static MyGraphEq do_gridBut_Add(MyDrawnShape grid)
        {
            string indent = MyDebug.GetIndent("do_gridBut_Add");
            if (grid == null) return null;
            MyGraphEq ge = grid.graphEq_List__Add(indent, ML.mo(Entity.EmptyBox), getNexGridEqColorNum(indent, grid), 2);
            grid.syncShapeAttrs(indent);
            grid.Get_myDrawing(false)?.reCalcGraphs(indent);
            APP.addToDo_RedrawRow(indent, grid, "do_gridBut_Add");
            return ge;
        }
        eKeyBehavior gridBut_Add(object o)
        {
            do_gridBut_Add(this);
            return eKeyBehavior.DoNothing;
        }

        /// <summary>
        /// The delete button of an equation box: removes the box and its equation from the grid.
        /// </summary>
        static eKeyBehavior do_eqBoxBut_del(object o)
        {
            string indent = MyDebug.GetIndent("do_eqBoxBut_del");
            MyDrawnShape box = shapeOf(o);
            MyDrawnShape grid = box?.myGrid;
            if (grid == null) return eKeyBehavior.DoNothing;
            grid.Get_myPage(false)?.Page_UndoXmlList_Append(indent);
            grid.graphEq_List?.Remove(box.myGraphEq);
            box.RemoveMe(indent);
            grid.syncShapeAttrs(indent);
            grid.Get_myDrawing(false)?.reCalcGraphs(indent);
            APP.DoAutoSave_Local(indent, null, "do_eqBoxBut_del");
            APP.addToDo_RedrawRow(indent, grid, "do_eqBoxBut_del");
            return eKeyBehavior.DoNothing;
        }
        #endregion

        #region ---- grid setting buttons ----
        eKeyBehavior gridBut_ZoomIn(object o) { gridZoomScaler = gridZoomScaler / 2; return gridBut_Done("gridBut_ZoomIn"); }
        eKeyBehavior gridBut_ZoomOut(object o) { gridZoomScaler = gridZoomScaler * 2; return gridBut_Done("gridBut_ZoomOut"); }
        eKeyBehavior gridBut_HashZoomIn(object o) { majorHashSizeScaler = Math.Min(8f, majorHashSizeScaler * 2); return gridBut_Done("gridBut_HashZoomIn"); }
        eKeyBehavior gridBut_HashZoomOut(object o) { majorHashSizeScaler = Math.Max(1f / MyDrawing.kGridsPerHash, majorHashSizeScaler / 2); return gridBut_Done("gridBut_HashZoomOut"); }
        eKeyBehavior gridBut_MinorGrid(object o) { setMinor_HashLines(!hideMinor_HashLines); return gridBut_Done("gridBut_MinorGrid"); }
        eKeyBehavior gridBut_MajorGrid(object o) { setMajor_HashLines(!hideMajor_HashLines); return gridBut_Done("gridBut_MajorGrid"); }
        eKeyBehavior gridBut_AxisX(object o) { setAxis_X(!hideAxis_X); return gridBut_Done("gridBut_AxisX"); }
        eKeyBehavior gridBut_AxisY(object o) { setAxis_Y(!hideAxis_Y); return gridBut_Done("gridBut_AxisY"); }
        eKeyBehavior gridBut_Labels(object o) { setHashLabels(!hideHashLabels); return gridBut_Done("gridBut_Labels"); }
        eKeyBehavior gridBut_Reset(object o)
        {
            gridZoomScaler = 1f;
            majorHashSizeScaler = 1f;
            setMinor_HashLines(false); setMajor_HashLines(false); setHashLabels(false); setAxis_X(false); setAxis_Y(false);
            return gridBut_Done("gridBut_Reset");
        }
        // The centre buttons move the origin one hash inside the grid, which keeps its place.
        eKeyBehavior gridBut_Center_up(object o) { moveOrigin(0, -1); return gridBut_Done("gridBut_Center_up"); }
        eKeyBehavior gridBut_Center_down(object o) { moveOrigin(0, 1); return gridBut_Done("gridBut_Center_down"); }
        eKeyBehavior gridBut_Center_left(object o) { moveOrigin(-1, 0); return gridBut_Done("gridBut_Center_left"); }
        eKeyBehavior gridBut_Center_right(object o) { moveOrigin(1, 0); return gridBut_Done("gridBut_Center_right"); }
        void moveOrigin(int dx, int dy)
        {
            int left = getGrid_hashes_left + dx, right = getGrid_hashes_right - dx;
            int up = getGrid_hashes_up + dy, down = getGrid_hashes_down - dy;
            if (left < 0 || right < 0 || up < 0 || down < 0) return;
            setGrid_fixed_X(getGrid_fixed_X + dx * gridsPerHash);
            setGrid_fixed_Y(getGrid_fixed_Y + dy * gridsPerHash);
            setGrid_hashes_left(left); setGrid_hashes_right(right);
            setGrid_hashes_up(up); setGrid_hashes_down(down);
        }

        /// <summary>
        /// After a grid setting: the axis ends follow the fixed cell and hash counts again, the
        /// hash lines and labels are rebuilt, the graphs recalculated, saved and redrawn.
        /// </summary>
        eKeyBehavior gridBut_Done(string why)
        {
            string indent = MyDebug.GetIndent(why);
            MyDrawing drawing = Get_myDrawing(false);
            Get_myPage(false)?.Page_UndoXmlList_Append(indent);
            setGrid_X(getGrid_fixed_X - getGrid_hashes_left * gridsPerHash);
            setGrid_Y(getGrid_fixed_Y);
            setGrid_end_X(getGrid_fixed_X + getGrid_hashes_right * gridsPerHash);
            setGrid_end_Y(getGrid_fixed_Y);
            reAddLinesAndLabels(indent);
            adjustShape_SizeLoc(indent, null);
            drawing?.Get_myView_Stk(false)?.CalcSizeLayout(indent);
            drawing?.reCalcGraphs(indent);
            APP.DoAutoSave_Local(indent, null, why);
            APP.addToDo_RedrawRow(indent, this, why);
            return eKeyBehavior.DoNothing;
        }
        #endregion
    }
}
