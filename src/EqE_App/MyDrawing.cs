using System;
using DebugStuff;

namespace EqE_App
{
	/// <summary>
	/// The drawing of a drawing row: a grid on which the drawn shapes (MyDrawnShape children)
	/// sit. Shapes keep grid cells (plus remainders in hundredths of a cell); grid_Spacing turns
	/// cells into pixels and follows the zoom. It owns the shape selection and two resize
	/// cursors, shown while the drawing is selected.
	/// </summary>
	public class MyDrawing : MyStack
	{
		public const int kGridsPerHash = 5;
		public static int getGridsPerHash { get { return kGridsPerHash; } }
		/// <summary>
		/// Grid cells per major hash for a grid shape whose hashes are scaled, e.g. 2 gives 10.
		/// </summary>
		public static int _getGridsPerHash(double majorHashSizeScaler)
		{
			int n = (int)Math.Round(kGridsPerHash * (majorHashSizeScaler > 0 ? majorHashSizeScaler : 1));
			return Math.Max(1, n);
		}

		public MyArrayList<MyBase> Selected_Shapes = new MyArrayList<MyBase>();
		public MyDrawingResizeBut resizeCursor;
		public MyDrawingAutoRszBut autoResizeCursor;
		public int prev_h = 0;                   // height saved by doDrawingAutoResize_push
		float __gridScaler = 1f;

		public MyDrawing(string indent, string name, MyRectangle rect, bool read_only)
			: base(indent + "Drawing: ", name, rect, read_only, eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Top)
		{
			_myXmlElement = "my_drawing";
			doNotAlign = true;
			_myBackgroundColor = SysConst.kDef_Drawing_BackColor;
			MyRectangle cur_rect = new MyRectangle(SysConst.kDef_DrawingCursorSize, SysConst.kDef_DrawingCursorSize);
			resizeCursor = new MyDrawingResizeBut(indent, new MyXml(ML.mo(Entity.DoubleUpDownArrow)), "Drawing-Resize", cur_rect,
				new MyTouches(APP.DoNothing, APP.DoNothing));
			autoResizeCursor = new MyDrawingAutoRszBut(indent, new MyXml(ML.mo(Entity.DownArrowBar)), "Drawing-AutoResize", new MyRectangle(cur_rect),
				new MyTouches(APP.DoNothing, APP.DoNothing));
			myAddChild(indent, autoResizeCursor);
			myAddChild(indent, resizeCursor);
			setButtonsVisible(indent, false);
		}

		#region ---------------   grid

		/// <summary>
		/// Pixels per grid cell at the current zoom; the unzoomed spacing is the my_grid_spacing
		/// attribute (MyDrawnShape.default_grid_spacing when absent).
		/// </summary>
		public int grid_Spacing
		{
			get
			{
				int sp = 0;
				int.TryParse(_myAttr?.getAttr("my_grid_spacing"), out sp);
				if (sp <= 0) { sp = MyDrawnShape.default_grid_spacing; }
				return Math.Max(1, (int)Math.Round(sp * __gridScaler));
			}
		}

		public void setGrid_Scaler(string indent, float scaler)
		{
			__gridScaler = scaler > 0 ? scaler : 1f;
			if (APP.Debug_Grid) { MyDebug.DPrint($"{indent}{namedPtr}  grid scaler: {__gridScaler}   spacing: {grid_Spacing}"); }
		}

		// height of the drawing in grid cells (my_grid_h)
		public int drawing_grid_h { get { return _myAttr != null ? _myAttr.grid_h : 0; } }

		/// <summary>
		/// Keeps my_grid_h in step with the height the drawing was given (resized, fitted to its
		/// shapes), so its file reopens at that height; while zoomed the unzoomed height stays.
		/// </summary>
		public void keepGrid_h(string indent)
		{
			int h = fixedMax_H();
			if (h > 0 && __gridScaler == 1f && _myAttr != null) { _myAttr.grid_h = (h + grid_Spacing - 1) / grid_Spacing; }
		}

		public MyPoint getPtFromGrid(int grid_x, int grid_y, int rem = 0)
		{
			int sp = grid_Spacing;
			return new MyPoint(grid_x * sp + rem * sp / 100, grid_y * sp + rem * sp / 100);
		}

		public void getGridFromPt(MyPoint pt, out int grid_x, out int grid_y)
		{
			getGridFromPt(pt, out grid_x, out grid_y, out _, out _);
		}

		/// <summary>
		/// The cell under a point of the drawing and how far into it, in hundredths, e.g. x 25 at
		/// spacing 10 gives cell 2 and 50.
		/// </summary>
		public void getGridFromPt(MyPoint pt, out int grid_x, out int grid_y, out int grid_x_rem, out int grid_y_rem)
		{
			int sp = grid_Spacing;
			grid_x = (int)Math.Floor((double)pt.X / sp);
			grid_y = (int)Math.Floor((double)pt.Y / sp);
			grid_x_rem = (pt.X - grid_x * sp) * 100 / sp;
			grid_y_rem = (pt.Y - grid_y * sp) * 100 / sp;
		}

		#endregion

		#region ---------------   shapes

		MyDrawnShape[] shapes()
		{
			MyBase[] kids = ChildListToArray();
			if (kids == null) { return new MyDrawnShape[0]; }
			return Array.ConvertAll(Array.FindAll(kids, k => k is MyDrawnShape), k => (MyDrawnShape)k);
		}

		/// <summary>
		/// Bottom of the lowest shape; with no shapes, two hash blocks of grid.
		/// </summary>
		public int getShapes_max_H(string indent)
		{
			int h = 2 * getGridsPerHash * grid_Spacing;
			foreach (MyDrawnShape s in shapes()) { h = Math.Max(h, s.myBottom); }
			return h;
		}

		public int getShapes_min_Y(string indent)
		{
			MyDrawnShape[] all = shapes();
			if (all.Length == 0) { return 2 * grid_Spacing; }
			int y = int.MaxValue;
			foreach (MyDrawnShape s in all) { y = Math.Min(y, s.myLoc_Copy.Y); }
			return y;
		}

		/// <summary>
		/// Selects every shape of the drawing, e.g. to move them all together.
		/// </summary>
		public void getShapes_all(string indent)
		{
			Sel_DrawnShapes__Clr(indent);
			foreach (MyDrawnShape s in shapes()) { Selected_DrawnShapes__Add(indent, s); }
		}

		public void Sel_DrawnShapes__Clr(string indent)
		{
			Selected_Shapes.Clear();
		}
		public void Selected_DrawnShapes__Add(string indent, MyBase shape)
		{
			if (shape != null && !Selected_Shapes.Contains(shape)) { Selected_Shapes.Add(shape); }
		}
		public bool Selected_DrawnShapes__Contains(string indent, MyBase shape)
		{
			return shape != null && Selected_Shapes.Contains(shape);
		}
		public void Selected_DrawnShapes__Toggle(string indent, MyBase shape)
		{
			if (Selected_DrawnShapes__Contains(indent, shape)) { Selected_Shapes.Remove(shape); }
			else { Selected_DrawnShapes__Add(indent, shape); }
		}

		/// <summary>
		/// Solves the graph equations of every grid shape again, e.g. after its extent changed.
		/// </summary>
		public void reCalcGraphs(string indent)
		{
			foreach (MyDrawnShape s in shapes())
			{
				if (s.graphEq_List == null) { continue; }
				foreach (MyDrawnShape.MyGraphEq ge in s.graphEq_List.ToArray()) { ge.CalcGraph(indent); }
			}
		}

		#endregion

		/// <summary>
		/// The resize cursors show only while the drawing is the selected one.
		/// </summary>
		public void setButtonsVisible(string indent, bool visible)
		{
			resizeCursor?.MySetIsVisible(indent, visible);
			autoResizeCursor?.MySetIsVisible(indent, visible);
		}
	}
}
