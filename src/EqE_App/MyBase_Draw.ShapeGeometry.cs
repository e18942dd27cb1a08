/*
 * Lays out a drawn shape's format buttons, samples typed equations into line segments on a graph
 * grid, and turns shapes into lists of line segments (PointPair). calcShapeLocs places each button
 * group in rows beneath the shape, stepping one equation-box height at a time; for grids it also
 * places settings buttons and per-equation boxes. getGraphPoints normalises and classifies each
 * equation, parses it through the static MyEquation helpers, steps x or y across the grid's range,
 * and hands every sample to ProcessResult. ProcessResult clips each sample to the drawing
 * rectangle, scales it to grid pixels, and joins consecutive visible samples into segments.
 * getShapeLineIndicies runs in one of two modes, chosen by which of rect and offset_pt is null;
 * its arc case calls its own rect mode and then samples the ellipse one degree at a time through
 * Get_Pt_OnEllipse.
 */
#region Using directives

using DebugStuff;
								  
using MathNet.Numerics;

using System;
using System.Collections.Generic;

#endregion

namespace EqE_App
{
	public abstract partial class MyBase : MyUniveralBase
	{
		#region Drawing Cursor Location stuff

		/// <summary>
		/// setHighlightScale and clrHighlightScale only set or clear the isHighlightScale flag;
		/// neither method redraws anything.
		/// </summary>
		public void setHighlightScale()
		{
			this.isHighlightScale = true;
		}

		public void clrHighlightScale()
		{
			this.isHighlightScale = false;
		}

		/// <summary>
		/// Goes through the WhichCursor property, so the setter's empty check below still applies.
		/// </summary>
		public void setWhichCursor(eCursorLoc loc)
		{
			this.WhichCursor = loc;
		}

		public eCursorLoc WhichCursor
		{
			get => __WhichCursor;
			set
			{
				// When ML.isEmpty returns true for this object, the requested value is dropped and
				// the cursor location falls back to eCursorLoc.Box.
				if(ML.isEmpty("setting: ", this))
				{
					this.__WhichCursor = eCursorLoc.Box;
				}
				else
				{
					this.__WhichCursor = value;
				}
			}
		}

		#endregion

		/// <summary>
		/// Creates the list on the first add. Duplicates are not checked, so the same shape can be
		/// added twice, and indent is not used.
		/// </summary>
		public void Add_Shape(string indent, MyDrawnShape shape)
		{
			if(_myLineList == null)
			{
				this._myLineList = new List<MyDrawnShape>();
			}

			_myLineList.Add(shape);
		}

		/// <summary>
		/// Positions all the addition toolbar buttons that allow the users options
		/// for, line width, color of a drawn shape.
		/// </summary>
		public static void calcShapeLocs(string indent, MyDrawnShape shape)
		{
			// The button groups present decide the layout: fill controls appear only when the
			// fill-format button exists, line controls only when the line-format button exists,
			// and the dash row only when dash buttons were created.
			bool hasDashes = (shape.Line_DashList.Count > 0);
			bool hasFill = (shape.myBut_FD_Format != null);
			bool hasLines = (shape.myBut_Line_Format != null);

			// Buttons start at the grid's start X plus half the drawing-cursor size and sit just
			// below the shape (H + 1). One equation-box height serves as both the horizontal step
			// and the row height.
			int x = SysConst.kDef_Grid_Start_X + (SysConst.kDef_DrawingCursorSize / 2);

			int size = SysConst.kDef_Graph_EqBox_Size_H;
			int diff = size;

			int fix_x = x;
			int fix_y = (shape.myRect.H + 1) + (SysConst.kDef_DrawingCursorSize / 2);

			bool isTextBox = (shape.myShape == MyBase.eDrawMode_Shape.eTextBox);

			// Parent rectangles get no format buttons, but a grid still gets its settings row and
			// equation boxes below.
			if(shape.myShape != eDrawMode_Shape.eParentRectangle)
			{
				// The first row holds the fill-format button, then the line-format button (skipped
				// for text boxes). Each one advances X by one step.
				if(hasFill)
				{
					shape.myBut_FD_Format?.setMyLoc(indent, new MyPoint(fix_x, fix_y));
					fix_x += diff;
				}

				if(hasLines && !isTextBox)
				{
					shape.myBut_Line_Format?.setMyLoc(indent, new MyPoint(fix_x, fix_y));
					fix_x += diff;
				}

				// After a half-step gap, the fill, eraser and clear buttons follow on the same
				// row. Example: step 20 from x 10 puts fill format at 10, line format at 30, the
				// gap takes X to 60, then fill 60, eraser 80, clear 100.
				if(hasFill)
				{
					fix_x += (diff / 2);

					shape.myBut_FD?.setMyLoc(indent, new MyPoint(fix_x, fix_y));
					fix_x += diff;

					shape.myBut_FD_Eraser?.setMyLoc(indent, new MyPoint(fix_x, fix_y));
					fix_x += diff;

					shape.myBut_FD_Clr?.setMyLoc(indent, new MyPoint(fix_x, fix_y));
					fix_x += diff;

					// The thickness, dash and colour rows for the fill are stacked under the
					// fill-format button, each starting at that button's X and one step lower than
					// the row before. hasFill guarantees myBut_FD_Format is not null here.
					int FD_startX = shape.myBut_FD_Format.myX;
					fix_x = FD_startX;
					fix_y = shape.myBut_FD_Format.myBottom;

					foreach(MyShapeButton btn in shape.FD_ThickList)
					{
						btn.setMyLoc(indent, new MyPoint(fix_x, fix_y));
						fix_x += diff;
					}

					fix_x = FD_startX;
					fix_y += size;

					foreach(MyShapeButton btn in shape.FD_DashList)
					{
						btn.setMyLoc(indent, new MyPoint(fix_x, fix_y));
						fix_x += diff;
					}

					fix_x = FD_startX;
					fix_y += size;

					foreach(MyShapeButton btn in shape.FD_ColorList)
					{
						btn.setMyLoc(indent, new MyPoint(fix_x, fix_y));
						fix_x += diff;
					}
				}

				if(hasLines)
				{
					int LN_startX;
					// For text boxes the line rows start three button widths to the right of the
					// line-format button, at Y 0. For other shapes they start directly beneath
					// that button.
					if(isTextBox)
					{
						LN_startX = shape.myBut_Line_Format.myX + (shape.myBut_Line_Format.myW * 3);
						fix_y = 0;
					}
					else
					{
						LN_startX = shape.myBut_Line_Format.myX;
						fix_y = shape.myBut_Line_Format.myBottom;
					}

					fix_x = LN_startX;

					foreach(MyShapeButton btn in shape.Line_ThickList)
					{
						btn.setMyLoc(indent, new MyPoint(fix_x, fix_y));
						fix_x += diff;
					}

					fix_x = LN_startX;
					fix_y += size;

					// The dash row takes space only when dashes exist; otherwise the colour row
					// moves up into its place.
					if(hasDashes)
					{
						foreach(MyShapeButton btn in shape.Line_DashList)
						{
							btn.setMyLoc(indent, new MyPoint(fix_x, fix_y));
							fix_x += diff;
						}

						fix_x = LN_startX;
						fix_y += size;
					}

					foreach(MyShapeButton btn in shape.Line_ColorList)
					{
						btn.setMyLoc(indent, new MyPoint(fix_x, fix_y));
						fix_x += diff;
					}
				}
			}

			// Grids also get a settings row. It sits one pixel lower than the format buttons (H +
			// 2) and starts five steps to the right.
			if(shape.myShape == MyBase.eDrawMode_Shape.eGrid)
			{
				size = SysConst.kDef_Graph_EqBox_Size_H;
				diff = size;

				fix_x = SysConst.kDef_Grid_Start_X + (SysConst.kDef_DrawingCursorSize / 2);
				fix_y = (shape.myRect.H + 2) + (SysConst.kDef_DrawingCursorSize / 2);

				fix_x += (size * 5);

				// Each settings button is first given a one-step square size at X 0.
				// setupGridButton then positions the buttons in pairs and advances fix_x by ref.
				// With an odd count, the last button is sized but never paired, so it stays at X
				// 0.
				foreach(MyShapeButton btn in shape.GridSettingsButtonList)
				{
					btn.myRect = new MyRectangle(0, fix_y, diff, size);
					btn.Set_fixed_Size(indent, diff, size);

					btn.SetChildSingleNodeSize(indent);
				}

				for(int i = 0; i < (shape.GridSettingsButtonList.Count - 1); i += 2)
				{
					MyShapeButton btn1 = (MyShapeButton)shape.GridSettingsButtonList.AtIndex(i);
					MyShapeButton btn2 = (MyShapeButton)shape.GridSettingsButtonList.AtIndex(i + 1);

					setupGridButton(indent, btn1, btn2, ref fix_x, fix_y);
				}

				// Equation boxes start at the grid's start Y and stack downward, one shape-button
				// height per equation.
				fix_y = SysConst.kDef_Grid_Start_Y + (SysConst.kDef_DrawingCursorSize / 2);

				if(APP.isValid(shape.graphEq_List))
				{
					foreach(MyDrawnShape.MyGraphEq grEq in shape.graphEq_List)
					{
						diff = SysConst.kDef_ShapeButton_WH;
						size = SysConst.kDef_ShapeButton_WH;

						// Each box sits one box width left of zero. fix_x then jumps to +W, and
						// the line-format, delete and add buttons follow one button width apart,
						// each with Y 0.
						fix_x = -SysConst.kDef_Graph_EqBox_Size_W;

						grEq.eq_box.myLoc_X = fix_x;
						grEq.eq_box.myLoc_Y = fix_y;

						grEq.eq_box.Set_fixed_Size(indent, SysConst.kDef_Graph_EqBox_Size_W, SysConst.kDef_Graph_EqBox_Size_H);

						fix_x += SysConst.kDef_Graph_EqBox_Size_W * 2;

						grEq.eq_box.myBut_Line_Format.myLoc_X = fix_x;
						grEq.eq_box.myBut_Line_Format.myLoc_Y = 0;
						grEq.eq_box.myBut_Line_Format.Set_fixed_Size(indent, diff, size);

						fix_x += diff;

						grEq.eq_box.myBut_DeleteEq.myLoc_X = fix_x;
						grEq.eq_box.myBut_DeleteEq.myLoc_Y = 0;
						grEq.eq_box.myBut_DeleteEq.Set_fixed_Size(indent, diff, size);

						fix_x += diff;

						grEq.eq_box.myBut_AddEq.myLoc_X = fix_x;
						grEq.eq_box.myBut_AddEq.myLoc_Y = 0;
						grEq.eq_box.myBut_AddEq.Set_fixed_Size(indent, diff, size);

						fix_y += size;
					}
				}
			}
		}

		#region Graph XY stuff

		/// <summary>
		/// Returns segments in grid-pixel coordinates for all equations. _points is set only when a
		/// parametric equation yields an in-range point. A rejected or unparsable equation returns
		/// the segments gathered so far, and a thrown exception is logged and does the same.
		/// </summary>
		public static MyArrayList<PointPair> getGraphPoints(string indent, MyDrawnShape shape, MyLinkedList<string> equations, MyPoint center_pt, MyPoint offset_pt, out MyArrayList<PointPair> _points)
		{
			bool	debug_this	    = false;
			MyArrayList<PointPair> ret_val = new MyArrayList<PointPair>();
			_points						 = null;

			try
			{
				MyDrawing drawing = shape.Get_myDrawing();

				// With no drawing, a grid spacing of 0 or 2, or no equations, an empty list comes
				// back.
				if(drawing == null || shape.Grid_Spacing == 0 || shape.Grid_Spacing == 2 || !APP.isValid(equations))
				{
					return ret_val;
				}

				// The clip rectangle is the grid's extent in grid units times the spacing times
				// the density. Example: X from 0 to 40 with spacing 10 and density 2 gives a width
				// of 800.
				int w = (shape.getGrid_end_X - shape.getGrid_X) * shape.Grid_Spacing * Global.DensityFactor;
				int h = (shape.getGrid_vertLineBot_Y - shape.getGrid_vertLineTop_Y) * shape.Grid_Spacing * Global.DensityFactor;

				MyRectangle draw_rect = new MyRectangle(0, 0, w, h);

				MyPoint hash_pt_horiz = new MyPoint();
				MyPoint hash_pt_vert = new MyPoint();

				int cy = shape.getGrid_Y;
				int cx = shape.getGrid_vertLineTop_X;
				// hash_pt_horiz holds the grid origin in unscaled grid units. ProcessResult adds
				// it to every sample before the clip test.
				hash_pt_horiz.Y = shape.getGrid_Y;
				int xy = (int)(shape.getGrid_Y * drawing.grid_Spacing * Global.DensityFactor);
				hash_pt_horiz.X = shape.getGrid_vertLineTop_X;
				hash_pt_vert = new MyPoint((int)(shape.getGrid_vertLineTop_X * drawing.grid_Spacing * Global.DensityFactor), xy);

				int width = 0;
				int height = 0;
				MyPoint prevPt = null;

				width = draw_rect.W;

				int hashes_left = shape.getGrid_hashes_left;
				int hashes_up = shape.getGrid_hashes_up;
				int hashes_total = shape.getGrid_hashes_up + shape.getGrid_hashes_down;
				int hashes_width = shape.getGrid_hashes_left + shape.getGrid_hashes_right;

				// With more than one equation, each start X is also rounded to one decimal place.
				bool multieq = equations.Count > 1;

				// MyEquation keeps static state, and variables are cleared once for the whole
				// batch. For each sample the calls here run doParse, then setVariables, then
				// getResult_forGraph.
				MyEquation.clearVariables();

				foreach(string org_eq in equations)
				{
					if(debug_this) DebugStuff.MyDebug.DPrint( "{0} {1}".sprintf(indent, org_eq));

					string use_equation = org_eq;

					// The X range runs from hashes left to hashes right and is multiplied by the
					// zoom scaler; the Y range is not zoomed. Example: 10 hashes each way with
					// zoom 0.5 gives X from -5 to 5.
					double from_x = (-hashes_left);
					double too_x = from_x + hashes_width;
					double from_y = (-shape.getGrid_hashes_down);
					double too_y = from_y + hashes_total;

					from_x *= shape.gridZoomScaler;
					too_x *= shape.gridZoomScaler;

					if(debug_this) DebugStuff.MyDebug.DPrint("{0} y_from: {1}  y_too: {2}    this.gridZoomScaler: {3}".sprintf(indent, from_y, too_y, shape.gridZoomScaler));
					if(debug_this) DebugStuff.MyDebug.DPrint("{0} getGrid_hashes_up: {1}  getGrid_hashes_down: {2}    ".sprintf(indent, shape.getGrid_hashes_up, shape.getGrid_hashes_down));

					bool isYequalsX = false;
					bool isXequalsY = false;
					bool isParam = false;

					// Lower-cased with every space removed, so "Y = 2X" becomes "y=2x".
					use_equation = use_equation.ToLower();
					use_equation = use_equation.Trim();
					use_equation = use_equation.Replace(" ", "");

					string sTmp = use_equation;
					string eqX = "";
					string eqY = "";

					// A comma marks a parametric pair: the text before the first comma is the X
					// expression and the rest is the Y expression. Either part being empty ends
					// the whole call.
					if(sTmp.Contains(","))
					{
						eqX = sTmp.Substring(0, sTmp.IndexOf(","));
						eqY = sTmp.Substring(sTmp.IndexOf(",") + 1);

						if(!APP.isValid(eqX) || !APP.isValid(eqY))
						{
							return ret_val;
						}

						isParam = true;
					}

					if(!isParam)
					{
						// Strips an explicit "x=", "=x", "y=" or "=y" side. Replace removes every
						// occurrence, not only the leading or trailing one. Example: "y=2x" leaves
						// "2x" with isYequalsX set.
						if(sTmp.StartsWith("x="))
						{
							isXequalsY = true;
							sTmp = sTmp.Replace("x=", "");
						}
						else if(sTmp.EndsWith("=x"))
						{
							isXequalsY = true;
							sTmp = sTmp.Replace("=x", "");
						}
						else if(sTmp.StartsWith("y="))
						{
							isYequalsX = true;
							sTmp = sTmp.Replace("y=", "");
						}
						else if(sTmp.EndsWith("=y"))
						{
							isYequalsX = true;
							sTmp = sTmp.Replace("=y", "");
						}

						//	allow only one of these because it's goofy, no?
						//	is_x_equals_y: y=x  onlt allows you to swap it.
						//	b/c y is the selected var, the original equation is swapped.
						//	b/c the "use_equation" is in terms of y
						//	y = use_equation_in_terms_of_y

						//	is_y_equals_x: x=y allows everything,
						//	b/c x is the selected (potentially solved for) variable
						//	b/c the "use_equation" is in terms of x
						//	x = use_equation_in_terms_of_x

						if(isYequalsX && isXequalsY)
						{
							return ret_val;
						}
						// The variable being solved for cannot also appear in the expression, so
						// "y=y+1" is rejected.
						if(isYequalsX && sTmp.Contains("y"))
						{
							return ret_val;
						}
						if(isXequalsY && sTmp.Contains("x"))
						{
							return ret_val;
						}

						// With no explicit side, the variable present decides: an expression with
						// x is graphed as y of x, and one with y as x of y. One holding both
						// variables, or neither (such as "5"), is rejected by the next check.
						if(!isYequalsX && !isXequalsY)
						{
							//	if no 'y', then assume 'y'
							if(sTmp.Contains("x"))
							{
								isYequalsX = true;
							}

							//	if no 'x', then assume 'x'
							if(sTmp.Contains("y"))
							{
								isXequalsY = true;
							}
						}

						//	can't allow  both 'x' and 'y' ...
						if(isYequalsX && isXequalsY || !(isYequalsX || isXequalsY))
						{
							return ret_val;
						}
					}

					// A plain expression is parsed once before sampling. The two parametric halves
					// are parsed inside the loop instead.
					if(!isParam)
					{
						if(!MyEquation.doParse(indent, sTmp))
						{
							return ret_val;
						}
					}

					double __x = 0;
					double __y = 0;

					// Both start values are rounded to two decimal places.
					__x = Math.Round(from_x, 2);
					__y = Math.Round(from_y, 2);

					MyPoint last_end_pt = null;

					//	if more than one equation is selected, round the x a lot to make the set a little neater.
					if(multieq)
					{
						__x = System.Math.Round(__x, 1);
					}

					prevPt = null;

					// Each equation is sampled in 10000 steps across the X range, and y reuses the
					// same step. Example: X from -5 to 5 gives a step of 0.001 for both.
					double x_inc = (too_x - from_x) / 10000;
					double y_inc = x_inc;

					if(debug_this) DebugStuff.MyDebug.DPrint_Output("{0}  use_equation:  {1} ".sprintf(indent, sTmp), false, "getGraphPoints");

					if(debug_this) DebugStuff.MyDebug.DPrint("{0}  x:  {1}   >>>:   {2}    x_inc:y {3}:{4}".sprintf(indent, from_x, too_x, x_inc, y_inc));
					// The loop ends when the stepped variable reaches its upper bound, or in
					// parametric mode on a failed parse or NaN or after its single point, or
					// when ProcessResult returns true.
					while(true)
					{
						// Parametric mode evaluates eqX and then eqY without setting a variable. A
						// failed parse or a NaN result ends this equation.
						if(isParam)
						{
							if(!MyEquation.doParse(indent, eqX))
							{
								break;
							}
							__x = MyEquation.getResult_forGraph();
							if(double.IsNaN(__x))
							{
								break;
							}
							if(!MyEquation.doParse(indent, eqY))
							{
								break;
							}
							__y = MyEquation.getResult_forGraph();
							if(double.IsNaN(__y))
							{
								break;
							}
						}
						else
						{
							//	Decides the starting and ending points, like:  do the left to right or 
							//	the up down of the rectangle selected.
							if(isYequalsX)
							{
								// Stepping stops before the variable reaches its upper bound; the
								// bound itself is never sampled.
								if(!(__x < too_x))
								{
									break;
								}
								MyEquation.setVariables(indent, "x", __x);
								__y = MyEquation.getResult_forGraph();
							}
							else
							{
								if(!(__y < too_y))
								{
									break;
								}
								MyEquation.setVariables(indent, "y", __y);
								__x = MyEquation.getResult_forGraph();
							}
						}

						if(debug_this) DebugStuff.MyDebug.DPrint("{0}  y_too {1}      __x, __y  {2}:{3}".sprintf(indent, too_y, __x, __y));

						// ProcessResult returns true only in parametric mode, once the point lands
						// inside the rectangle. Along the way it updates prevPt through ref.
						if(ProcessResult(indent, __x, __y, ret_val, isParam, ref prevPt, ref _points,
											shape, draw_rect, last_end_pt, hash_pt_horiz))
						{
							break;
						}

						// Parametric mode yields at most one point per equation.
						if(isParam)
						{
							break;
						}

						if(isYequalsX)
						{
							__x += x_inc;
						}
						else
						{
							__y += y_inc;
						}
					}
				}
			}
			catch(Exception ex)
			{
				DebugStuff.Global.DumpException_no_Assert(ex, "", "getGraphPoints");
				return ret_val;
			}

			return ret_val;
		}

		/// <summary>
		/// Turns one sample into at most one segment. NaN values, or values outside ±10,000,000,
		/// are skipped and leave prevPt unchanged, so the line bridges them. A point outside the
		/// rectangle clears prevPt, which breaks the line there.
		/// </summary>
		public static bool ProcessResult(string indent, double __x, double __y,
										 MyArrayList<PointPair> ptArray, bool find_pt, ref MyPoint prevPt,
										 ref MyArrayList<PointPair> _points, MyDrawnShape shape, MyRectangle rect, MyPoint lastEnd_pt,
										 MyPoint grid_center_xy, bool debug_this = false)
		{
			bool ret_val = false;

			if(!double.IsNaN(__x) && !double.IsNaN(__y))
			{
				if(-10000000 < __x && __x < 10000000 && -10000000 < __y && __y < 10000000)
				{
					if(debug_this)
					{
						MyDebug.DPrint($"{indent}  __x:y     {__x}   :   {__y}    ");
					}

					MyPoint_Flt pt1 = new MyPoint_Flt((float)__x, (float)__y);

					// Y is negated because screen Y grows downward, so positive math Y is drawn
					// above the axis.
					pt1.Y = -pt1.Y;

					MyPoint_Flt myPt_actual = new MyPoint_Flt(pt1);


					// The clip test uses the unscaled point shifted by the grid origin, not the
					// final scaled point.
					myPt_actual.X = pt1.X + grid_center_xy.X;
					myPt_actual.Y = pt1.Y + grid_center_xy.Y;

					if(rect.Is_In(myPt_actual.to_MyPoint))
					{
						// Visible points are scaled by grid spacing and by grids-per-hash, then
						// divided by zoom. Example: spacing 10, 2 grids per hash and zoom 0.5 take
						// math (1, 1) to (1, -1), (10, -10), (20, -20), then (40, -40).
						pt1.ScaleBy((float)shape.Grid_Spacing);
						pt1.ScaleBy((float)MyDrawing._getGridsPerHash(shape.majorHashSizeScaler),
									(float)MyDrawing._getGridsPerHash(shape.majorHashSizeScaler));
						pt1.ScaleBy(1.0f / shape.gridZoomScaler, 1.0f / shape.gridZoomScaler);

						// Replaces _points with a single pair whose second end is the fixed
						// (-1000000, -1000000). Setting ptArray to null changes only the local
						// parameter; the caller's list is untouched.
						if(find_pt)
						{
							_points = new MyArrayList<PointPair>();
							PointPair pair = new PointPair(pt1.to_MyPoint, new MyPoint(-1000000, -1000000), 0, null);

							_points.Add(pair);
							ptArray = null;

							return true;
						}

						// A segment is added only when the previous sample was also visible. The
						// first visible point after a gap just starts a new run.
						if(prevPt != null)
						{
							//	if you don't do this, you can get some false long diagonal short lines
							//	b/c of the clipping the rect is doing...
							bool is_first = lastEnd_pt != null && (lastEnd_pt.X == prevPt.X && lastEnd_pt.Y == prevPt.Y);

							PointPair pair = new PointPair(prevPt, pt1.to_MyPoint, is_first);

							ptArray.Add(pair);
							lastEnd_pt = pt1.to_MyPoint;
						}

						prevPt = pt1.to_MyPoint;
					}
					else
					{
						if(APP.Debug_Paint_Verbose) MyDebug.DPrint($"{indent} rect: {rect.ToString()}    skip actual {pt1.to_MyPoint.ToString()}  ");

						prevPt = null;
					}
				}
			}

			return ret_val;
		}

		#endregion

		#region Cursor

		/// <summary>
		/// Only diag adds lines: the two corner-to-corner diagonals that form an X. Otherwise the
		/// list is empty.
		/// </summary>
		public static MyArrayList<PointPair> getCursorExtraLines(string indent, MyRectangle rect, bool diag)
		{
			int size_w = rect.H / 2;
			int offest = (rect.H / 4);
			int offdiag = (rect.H / 5);

			MyArrayList<PointPair> ret_val = new MyArrayList<PointPair>();

			if(diag)
			{
				ret_val.Add(new PointPair(rect.TopLeft, rect.BottomRight, 0, null));
				ret_val.Add(new PointPair(rect.TopRight, rect.BottomLeft, 0, null));
			}

			return ret_val;
		}

		/// <summary>
		/// Point on the ellipse inscribed in r, with 0° at the right. Because screen Y grows
		/// downward, rising angles turn clockwise. Example: center (50, 50), size 100×40 at 90°
		/// gives (50, 70).
		/// </summary>
		public static MyPoint Get_Pt_OnEllipse(string indent, MyRectangle r, int angle_deg)
		{
			double theta = MyDrawnShape.deg2Radians(angle_deg);
			double x = r.Center.X + (r.Width / 2) * Math.Cos(theta);
			double y = r.Center.Y + (r.Height / 2) * Math.Sin(theta);

			return new MyPoint(x, y);
		}

		/// <summary>
		/// With rect null and offset_pt set, it returns line, grid or arc segments shifted by
		/// offset_pt. With rect set and offset_pt null, it returns the outline from rect. Both null
		/// or both set returns an empty list.
		/// </summary>
		public static MyArrayList<PointPair> getShapeLineIndicies(string indent, MyDrawnShape shape, MyRectangle rect, MyPoint offset_pt)
		{
			MyArrayList<PointPair> ret_val = new MyArrayList<PointPair>();
			MyDrawing drawing = shape.Get_myDrawing();

			if(rect == null && offset_pt != null)
			{
				switch(shape.myShape)
				{
					case eDrawMode_Shape.eLine:
						{
							MyPoint start;
							MyPoint end;
							MyPhysicalView.myDrawMe_CalcLineLoc(indent, shape, out start, out end);

							start += offset_pt;
							end += offset_pt;

							// Hash marks take their width and colour from constants, and the minor
							// style wins when both flags are set. Other lines keep width 0 and a
							// null colour.
							int LineWidth = 0;
							MyColor clr = null;
							bool isMinorHash = shape.isHashMark_Minor;
							bool useRect =  isMinorHash|| shape.isHashMark || shape.isHashMarkVert;

							if(shape.isHashMark_Minor)
							{
								LineWidth = SysConst.kDef_MinorHash_LineWidth;
								clr = SysConst.kDef_MinorHash_Color;
							}
							else if(shape.isHashMark || shape.isHashMarkVert)
							{
								LineWidth = SysConst.kDef_MajorHash_LineWidth;
								clr = SysConst.kDef_MajorHash_Color;
							}

							ret_val.Add(new PointPair(start, end, LineWidth, clr));

							break;
						}
					case eDrawMode_Shape.eGrid:
						{
							MyPoint grid_horiz_start = new MyPoint(shape.getGrid_X, shape.getGrid_Y);
							MyPoint grid_horiz_end = new MyPoint(shape.getGrid_end_X, shape.getGrid_end_Y);
							// Axis ends are in grid units, scaled by the drawing's spacing and
							// then by density, ordered by X, and shifted by offset_pt. Each axis
							// is left out when hidden.
							grid_horiz_start.ScaleBy(drawing.grid_Spacing);
							grid_horiz_end.ScaleBy(drawing.grid_Spacing);

							grid_horiz_start.ScaleBy(Global.DensityFactor);
							grid_horiz_end.ScaleBy(Global.DensityFactor);

							if(grid_horiz_start.X > grid_horiz_end.X)
							{
								MyPoint swapper = new MyPoint(grid_horiz_end);
								grid_horiz_end = new MyPoint(grid_horiz_start);
								grid_horiz_start = swapper;
							}

							grid_horiz_start += offset_pt;
							grid_horiz_end += offset_pt;

							if(!shape.hideAxis_X)
							{
								ret_val.Add(new PointPair(grid_horiz_start, grid_horiz_end));
							}

							MyPoint grid_vert_start = new MyPoint(shape.getGrid_vertLineTop_X, shape.getGrid_vertLineTop_Y);
							MyPoint grid_vert_end = new MyPoint(shape.getGrid_vertLineBot_X, shape.getGrid_vertLineBot_Y);
							grid_vert_start.ScaleBy(drawing.grid_Spacing);
							grid_vert_end.ScaleBy(drawing.grid_Spacing);

							grid_vert_start.ScaleBy(Global.DensityFactor);
							grid_vert_end.ScaleBy(Global.DensityFactor);

							if(grid_vert_start.X > grid_vert_end.X)
							{
								MyPoint swapper = new MyPoint(grid_vert_end);
								grid_vert_end = new MyPoint(grid_vert_start);
								grid_vert_start = swapper;
							}

							grid_vert_start += offset_pt;
							grid_vert_end += offset_pt;

							if(!shape.hideAxis_Y)
							{
								ret_val.Add(new PointPair(grid_vert_start, grid_vert_end));
							}

							break;
						}
					case eDrawMode_Shape.eArc:
					case eDrawMode_Shape.eArcCircle:
						{
							// Calls this method in rect mode with the shape's own rectangle. The
							// first points of the first three lines give two vectors measured from
							// the third, and getArcAngles turns them into degrees. With fewer than
							// three lines both vectors stay null.
							MyArrayList<PointPair> arc_lines = getShapeLineIndicies(indent, shape, shape.myRect, null);

							if(arc_lines != null)
							{
								MyPoint vec_start = null;
								MyPoint vec_end = null;

								if(arc_lines.Count > 2)
								{
									vec_start = new MyPoint(arc_lines[0].pt1 - arc_lines[2].pt1);
									vec_end = new MyPoint(arc_lines[1].pt1 - arc_lines[2].pt1);
								}

								arc_lines.Clear();

								int start_deg;
								int end_deg;

								if(getArcAngles(indent, vec_start, vec_end, out start_deg, out end_deg))
								{
									int deg = start_deg;

									// If the start angle exceeds the end, 360 is added so the loop
									// walks forward through 0°. Example: 300 to 30 becomes 300 to
									// 390, giving 90 one-degree segments. Equal angles give no
									// segments.
									if(start_deg > end_deg)
									{
										end_deg += 360;
									}

									while(deg != end_deg)
									{
										MyPoint arc_pt = Get_Pt_OnEllipse(indent, shape.myRect, deg);
										MyPoint arc_next_pt = Get_Pt_OnEllipse(indent, shape.myRect, deg + 1);
										++deg;

										arc_lines.Add(new PointPair(arc_pt + offset_pt, arc_next_pt + offset_pt));
									}

									// If getArcAngles fails, the case falls through to break and
									// the empty ret_val is returned.
									return arc_lines;
								}
							}

							break;
						}
					default:
						{
							DebugStuff.MyDebug.DoAssert(false, $"don't handle this shape here: {shape.ToString()}");
							break;
						}
				}
			}
			else if(rect != null && offset_pt == null)
			{
				// dest is a copy of rect, so the caller's rectangle is never changed.
				MyRectangle dest = new MyRectangle(rect);

				switch(shape.myShape)
				{
					case eDrawMode_Shape.eLine:
						{
							MyPoint start;
							MyPoint end;
							// In rect mode the computed line location is used as-is, with no
							// offset.
							MyPhysicalView.myDrawMe_CalcLineLoc(indent, shape, out start, out end);

							ret_val.Add(new PointPair(start, end));
						}
						break;

					case eDrawMode_Shape.eTri_R:
						{
							// Draws three sides plus a small square right-angle marker one grid
							// spacing wide. Unflipped, the right angle is at bottom-left; flipped,
							// it is at bottom-right. Subtracting grid_pt_up moves a point up on
							// screen.
							MyPoint grid_pt = new MyPoint(shape.Grid_Spacing, 0);
							MyPoint grid_pt_up = new MyPoint(0, shape.Grid_Spacing);

							MyPoint pt;

							if(shape.isFlipped)
							{
								ret_val.Add(new PointPair(new MyPoint(dest.TopRight), new MyPoint(dest.BottomRight)));
								ret_val.Add(new PointPair(new MyPoint(dest.TopRight), new MyPoint(dest.BottomLeft)));
								ret_val.Add(new PointPair(new MyPoint(dest.BottomRight), new MyPoint(dest.BottomLeft)));

								pt = new MyPoint(dest.BottomRight - grid_pt_up - grid_pt);
								ret_val.Add(new PointPair(pt, new MyPoint(dest.BottomRight - grid_pt_up)));

								pt = new MyPoint(dest.BottomRight - grid_pt - grid_pt_up);
								ret_val.Add(new PointPair(new MyPoint(dest.BottomRight - grid_pt), pt));
							}
							else
							{
								ret_val.Add(new PointPair(new MyPoint(dest.TopLeft), new MyPoint(dest.BottomLeft)));
								ret_val.Add(new PointPair(new MyPoint(dest.TopLeft), new MyPoint(dest.BottomRight)));
								ret_val.Add(new PointPair(new MyPoint(dest.BottomLeft), new MyPoint(dest.BottomRight)));

								pt = new MyPoint(dest.BottomLeft - grid_pt_up);
								ret_val.Add(new PointPair(new MyPoint(dest.BottomLeft - grid_pt_up), pt + grid_pt));

								pt = new MyPoint(dest.BottomLeft + grid_pt);
								ret_val.Add(new PointPair(new MyPoint(dest.BottomLeft + grid_pt), pt - grid_pt_up));
							}
						}
						break;

					case eDrawMode_Shape.eTri_R3060:
						{
							// Uses the same three sides as the unflipped right triangle but adds
							// no marker.
							ret_val.Add(new PointPair(new MyPoint(dest.TopLeft), new MyPoint(dest.BottomLeft)));
							ret_val.Add(new PointPair(new MyPoint(dest.TopLeft), new MyPoint(dest.BottomRight)));
							ret_val.Add(new PointPair(new MyPoint(dest.BottomLeft), new MyPoint(dest.BottomRight)));
						}
						break;

					case eDrawMode_Shape.eArc:
					case eDrawMode_Shape.eArcCircle:
						{
							// Each relative corner is resolved against dest's width and height and
							// becomes a segment starting at a new MyPoint(). dest's position is
							// not added.
							float start_w = (dest.W);
							float start_h = (dest.H);

							MyPoint end_pt = null;

							if(shape.gridPoint_AdjCorners_List == null)
							{
								break;
							}

							foreach(MyPoint_Rel pt_rel in shape.gridPoint_AdjCorners_List)
							{
								end_pt = pt_rel.myPt(start_w, start_h);

								MyPoint t = new MyPoint();

								ret_val.Add(new PointPair(t, end_pt));
							}
						}
						break;

					case eDrawMode_Shape.eTri_Adj:
					case eDrawMode_Shape.eAngle_Adj:
					case eDrawMode_Shape.eRect_Adj:
						{
							// Relative corners are resolved against dest's size, shifted by its
							// position, joined in order, and then closed from the first corner to
							// the last. Angles use only the first two corners.
							float start_w = (dest.W);
							float start_h = (dest.H);

							MyPoint end_pt = null;
							MyPoint first_pt = null;
							MyPoint prev_pt = null;

							int cursor = 0;

							if(shape.gridPoint_AdjCorners_List == null)
							{
								break;
							}

							foreach(MyPoint_Rel pt_rel in shape.gridPoint_AdjCorners_List)
							{
								if((eDrawMode_Shape.eAngle_Adj == shape.myShape) && cursor >= 2)
								{
									break;
								}

								end_pt = pt_rel.myPt(start_w, start_h);

								end_pt.X += dest.X;
								end_pt.Y += dest.Y;

								if(first_pt == null)
								{
									first_pt = end_pt;
								}

								if(prev_pt != null)
								{
									ret_val.Add(new PointPair(prev_pt, end_pt));
								}

								prev_pt = end_pt;
								++cursor;
							}

							ret_val.Add(new PointPair(first_pt, prev_pt));
						}
						break;

					case eDrawMode_Shape.eRect:
					case eDrawMode_Shape.eSquare:
					case eDrawMode_Shape.eImage:
					case eDrawMode_Shape.eProtractor:
						{
							ret_val.Add(new PointPair(new MyPoint(dest.TopLeft), new MyPoint(dest.TopRight)));

							ret_val.Add(new PointPair(new MyPoint(dest.BottomLeft), new MyPoint(dest.BottomRight)));

							ret_val.Add(new PointPair(new MyPoint(dest.TopLeft), new MyPoint(dest.BottomLeft)));

							ret_val.Add(new PointPair(new MyPoint(dest.TopRight), new MyPoint(dest.BottomRight)));
						}
						break;

					case eDrawMode_Shape.ePoly_Hex:
					case eDrawMode_Shape.ePoly_Pent:
					case eDrawMode_Shape.ePoly_Oct:
						{
							// Vertices lie on the largest circle that fits dest, starting at 90°,
							// which is straight down on screen. They are joined and then closed.
							// Example: a hexagon puts one vertex every 60°.
							int start_x = dest.Center.X;
							int start_y = dest.Center.Y;

							int radius = Math.Min(dest.W, dest.H) / 2;
							int sides = shape.numSides;

							float degresPerPt = 360f / sides;
							MyPoint first_pt = null;
							MyPoint end_pt = null;
							MyPoint prev_pt = null;

							for(int x = 0; x < sides; ++x)
							{
								end_pt = new MyPoint(start_x + (radius * Math.Cos(MyDrawnShape.deg2Radians(degresPerPt * x + 90))),
													 start_y + (radius * Math.Sin(MyDrawnShape.deg2Radians(degresPerPt * x + 90))));
								if(first_pt == null)
								{
									first_pt = end_pt;
								}

								if(prev_pt != null)
								{
									ret_val.Add(new PointPair(prev_pt, end_pt));
								}

								prev_pt = end_pt;
							}

							ret_val.Add(new PointPair(first_pt, prev_pt));
						}
						break;

					case eDrawMode_Shape.eTri_Eq:
						{
							MyPoint bl = new MyPoint(dest.BottomLeft);
							MyPoint br = new MyPoint(bl.X + dest.W, bl.Y);
							// The apex rises W·sin 60°, about 0.866W. For W 100 that is about 87
							// pixels above the base.
							MyPoint top = new MyPoint((bl.X + dest.W / 2), bl.Y - dest.W * System.Math.Sin(MyDrawnShape.deg2Radians(60)));

							ret_val.Add(new PointPair(bl, br));
							ret_val.Add(new PointPair(br, top));
							ret_val.Add(new PointPair(top, bl));
						}
						break;

					case eDrawMode_Shape.eUnitCircle:
						{
							// Four quadrants, each with an axis spoke 1.2 times the radius plus
							// spokes at 30°, 45° and 60° past it. Example: radius 50 gives axis
							// spokes 60 long.
							MyPoint center = new MyPoint(dest.Center);

							int size_w = dest.W / 2;
							int incr = 0;

							for(int i = 0; i < 4; ++i)
							{
								ret_val.Add(new PointPair(center, pt_onCircle((int)(size_w * 1.2f), incr, center)));

								ret_val.Add(new PointPair(center, pt_onCircle(size_w, incr + 30, center)));
								ret_val.Add(new PointPair(center, pt_onCircle(size_w, incr + 45, center)));
								ret_val.Add(new PointPair(center, pt_onCircle(size_w, incr + 60, center)));

								incr += 90;
							}
						}
						break;
				}
			}

			return ret_val;
		}

		/// <summary>
		/// Casting to int truncates toward zero. Example: radius 10 at 45° gives 7.07, which
		/// becomes 7.
		/// </summary>
		static int x_fromCenterToCircle(int radius, int degrees)
		{
			int result = (int)(radius * Trig.Cos(Trig.DegreeToRadian(degrees)));
			return result;
		}

		static int y_fromCenterToCircle(int radius, int degrees)
		{
			return (int)(radius * Trig.Sin(Trig.DegreeToRadian(degrees)));
		}

		/// <summary>
		/// Builds an integer point at center plus the truncated X and Y offsets, using the same
		/// degree convention as Get_Pt_OnEllipse.
		/// </summary>
		static MyPoint pt_onCircle(int radius, int degrees, MyPoint center)
		{
			int x = center.X + x_fromCenterToCircle(radius, degrees);
			int y = center.Y + y_fromCenterToCircle(radius, degrees);
			MyPoint myPoint = new MyPoint(x, y);
			return myPoint;
		}

		#endregion
	}
}
