using System;
using System.Linq;
using DebugStuff;
using static DebugStuff.Global;
#if IS_MAUI
#elif IS_iPAD
#elif IS_MAC
using AppKit;
#else
#endif

namespace EqE_App {
	public abstract partial class MyBase : MyUniveralBase {

		public void CheckDrawCursor(string indent, object g, MyLinkedList<DoLast> draw_LastList, bool force = false) {
			MyBase active = APP.ActiveNode;
			if (APP.New_ActiveNode != null) {
				active = (MyBase)APP.New_ActiveNode;
			}

			if (force || this == active) {
				if (APP.Debug_CursorBlink) { MyDebug.DPrint(sprintf("{0} is active node:           {1}", indent, Dynamics.NamedPtr(APP.ActiveNode))); }
				if (APP.Debug_CursorBlink) { MyDebug.DPrint(sprintf("{0} APP.PauseCursorBlink      {1}", indent, APP.PauseCursorBlink)); }
				if (APP.Debug_CursorBlink) { MyDebug.DPrint(sprintf("{0} MyView_Stk.ActivePanning  {1}", indent, MyView_Stk.ActivePanning)); }
				if (APP.Debug_CursorBlink) { MyDebug.DPrint(sprintf("{0} APP.BlinkCursor_On        {1}", indent, APP.BlinkCursor_On)); }

				// This is required because at times the cell has disapppeared from the _last list, so we need to restore it
				// (like when a cell is deleted).
				if (!APP.PauseCursorBlink && !MyView_Stk.ActivePanning && APP.BlinkCursor_On) {
						if (APP.Debug_CursorBlink) { MyDebug.DPrint(sprintf("{0}{1} ****************** draw the cursor: ******************", indent, Dynamics.NamedPtr(this))); }
						Add_draw_last(indent, draw_LastList, new DoLast(active, DoLast.eDoLast.eCursor));
				} else {
					if (APP.Debug_CursorBlink) {
						MyDebug.DPrint(sprintf("{0}clear the cursor:  {1}  ", indent, Dynamics.NamedPtr(active))); 
						MyDebug.DPrint(sprintf("{0}clear the cursor:   APP.PauseCursorBlink      {1}", indent, APP.PauseCursorBlink)); 
						MyDebug.DPrint(sprintf("{0}clear the cursor:   MyView_Stk.ActivePanning  {1}", indent, MyView_Stk.ActivePanning)); 
						MyDebug.DPrint(sprintf("{0}clear the cursor:   APP.BlinkCursor_On        {1}", indent, APP.BlinkCursor_On)); 
					}
				}
			}
		}

		public void Draw_myShapeList(string indent, object g) {
			if (_myLineList != null) {
				if (APP.Debug_Paint_Verbose) { MyDebug.DPrint(sprintf(""+SysConst.kCheckMyDrawingIsCalled+"{0}have lines", Dynamics.NamedPtr_rect(indent, this))); }

				// shift to correct screen location
				MyPoint offset_pt = CalcLogical_LocOffset(indent, this, false);
				if (!(this is MyView_Stk)) {
					offset_pt += myLoc_Copy;
				}
				foreach (MyDrawnShape current in this._myLineList) {
					MyRectangle rect = new MyRectangle(0, 0, this.mySize_RO, GetRadius(), myRect.WhichCorners);

					MyColor lineColor = current.myOwner.Get_FontColor(indent);
					if (lineColor == null) {
						lineColor = current.StrokeColor;
					}
					if (APP.Debug_Paint_Verbose) { MyDebug.DPrint(sprintf(""+SysConst.kCheckMyDrawingIsCalled+"{0}have lines  color: {1}", Dynamics.NamedPtr_rect(indent, this), lineColor.ToString())); }
					if (lineColor.A == 0 && lineColor.R == 0 && lineColor.G == 0 && lineColor.B == 0) {
						lineColor = MyColors.Black;
					}

					MyDrawnShape currentLine = current;
						if (current.myOwner is MyStack) {
							MyStack myStk = (MyStack)current.myOwner;
							if (myStk.isFraction || myStk.isStacked || myStk._myParent is MyFrac) {	// MyFrac keeps its bar on its vertical stack
								DebugStuff.MyDebug.DoAssert(myStk.Count == 2, "the vertical stack of a Fraction MUST have exactly 2 children: " + Dynamics.NamedPtr(myStk));

								// Calculate to put the line on a valid target Height Pct
								//
								int t_height = myStk.ChildAt(0).myHeight;
								int b_height = myStk.ChildAt(1).myHeight;
								int y_pct = ((t_height * 100) / (t_height + b_height));

								currentLine.PtPct_Start.Y = y_pct;
								currentLine.PtPct_End.Y = y_pct;
							}
						}
					if (currentLine != null) {
						MyPhysicalView.Renderer_DrawLine(indent, g, rect, currentLine, offset_pt, lineColor);
					}
				}
			}
		}

		public void Draw_myCells_List(string indent, object g) {

			if (this._myLineList != null) {
				if (APP.Debug_Paint_Verbose) { MyDebug.DPrint(sprintf(""+SysConst.kCheckMyDrawingIsCalled+"{0}have lines", Dynamics.NamedPtr_rect(indent, this))); }

				// shift to correct screen location
				MyPoint offset_pt = CalcLogical_LocOffset(indent, this, false);
				if (!(this is MyView_Stk)) {
					offset_pt += myLoc_Copy;
				}
				MyRectangle rect = new MyRectangle(0, 0, this.mySize_RO, GetRadius(), myRect.WhichCorners);

				MyLinkedList<DoLast> draw_LastList = new MyLinkedList<DoLast>("");
				MyColor lineColor = null;		// a do nothing var.
				myDrawingCell?.myDrawMe(indent, g, ref lineColor, draw_LastList);	// uses last_Color, sort of weird.
			}
		}

		public void myDrawMe_Cursor(string indent, object g, bool isHighlightLine) {
			// draw the cursor
			if (isEditable && _cursorLines_Left == null) {
				InitCursorLines(indent);
			}

			// this size changes, so recalculate here, usually.
			//
			if (_cursorLines_Left != null && _cursorLines_Right != null && _cursorLines_Box != null) {
				// shift to correct screen location
				MyPoint offset_pt = CalcLogical_LocOffset(indent, this, APP.Debug_CursorBlink);
				if (APP.Debug_CursorBlink) { MyDebug.DPrint(sprintf("{0}:  {1}     offset_pt: {2}", indent, Dynamics.NamedPtr_rect(this), offset_pt.ToString())); }
				MyRectangle rect = myRect_RO;

				if (this == APP.CurrentKeyHighlighted) {
					switch (WhichCursor) {
					default:
					case eCursorLoc.Box:
						break;

					case eCursorLoc.Right:
						foreach (MyDrawnShape current in this._cursorLines_Right) {
							MyPhysicalView.Renderer_DrawLine(indent, g, rect, current, offset_pt, current.StrokeColor, APP.Debug_CursorBlink);
						}
						break;

					case eCursorLoc.Left:
						foreach (MyDrawnShape current in this._cursorLines_Left) {
							MyPhysicalView.Renderer_DrawLine(indent, g, rect, current, offset_pt, current.StrokeColor, APP.Debug_CursorBlink);
						}
						break;
					}
				} else {
					switch (WhichCursor) {
					default:
						break;

					case eCursorLoc.Left:
						bool hasMyTextBox = Get_myTextBox(false) != null;
						int lineCntr = 0;
						foreach (MyDrawnShape current in this._cursorLines_Left) {
							if (!hasMyTextBox) {
								MyPhysicalView.Renderer_DrawLine(indent, g, rect, current, offset_pt, current.StrokeColor, APP.Debug_CursorBlink);
							} else {
								if (lineCntr++ != _cursorLines_Right.Count - 1) {
									MyPhysicalView.Renderer_DrawLine(indent, g, rect, current, offset_pt, current.StrokeColor, APP.Debug_CursorBlink);
								} else {
									// skip the last one on a textbox.
								}
							}
						}
						break;

					case eCursorLoc.Right:
						bool hasMyTextBox_2 = Get_myTextBox(false) != null;
						int lineCntr_2 = 0;
						foreach (MyDrawnShape current in this._cursorLines_Right) {
							if (!hasMyTextBox_2) {
								MyPhysicalView.Renderer_DrawLine(indent, g, rect, current, offset_pt, current.StrokeColor, APP.Debug_CursorBlink);
							} else {
								if (lineCntr_2++ != _cursorLines_Right.Count - 1) {
									MyPhysicalView.Renderer_DrawLine(indent, g, rect, current, offset_pt, current.StrokeColor, APP.Debug_CursorBlink);
								} else {
									//skip the last one on a textbox.
								}
							}
						}
						break;

					case eCursorLoc.Box:
						foreach (MyDrawnShape current in this._cursorLines_Box) {
							MyPhysicalView.Renderer_DrawLine(indent, g, rect, current, offset_pt, current.StrokeColor, APP.Debug_CursorBlink);
						}
						break;
					}
				}
			}
		}

		private MyRectangle scaleForTargetHighlight(MyRectangle myRect_RO) {
			MyRectangle newRect = new MyRectangle(myRect_RO, null);
			newRect.Y -= newRect.H / 2;
			newRect.Height = (int)(newRect.H * 1.5f);

			return newRect;
		}

		public static bool isSomethingHighlighted(string indent, MyBase _this_, MyLinkedList<DoLast> draw_LastList) {
			bool doItLater = false;

			bool drawBorderAround; bool dontUnderlineOrEffectIt;
			if (APP.isHighlighted_ToolTip(indent, _this_, out drawBorderAround, out dontUnderlineOrEffectIt)) {
				if (dontUnderlineOrEffectIt) {
					Add_draw_last(indent, draw_LastList, new DoLast(_this_, DoLast.eDoLast.eBorderAll, SysConst.Selected_RowBorder_Color));
				}
			} else if (APP.isValid(APP.Selected_Row_List_forHighlight) && APP.Selected_Row_List_forHighlight.Contains(_this_)) {
				// Draw Multi-Row Highlight
				if (APP.Debug_Highlights) {
					int cntr = 0;
					foreach (MyBase item in APP.Selected_Row_List_forHighlight) {
						MyDebug.DPrint(sprintf("{0} APP.Selected_Row_List[{1}]  {2}", indent, cntr, item.namedPtr));
						cntr++;
					}
				}

				// Top lines
				if (APP.Selected_Row_List_forHighlight.Count > 0) {
					if (APP.Selected_Row_List_forHighlight.IndexOf(_this_) == 0) {
						Add_draw_last(indent, draw_LastList, new DoLast(_this_, DoLast.eDoLast.eBorderAllNoBottom, SysConst.MultiRowBorder_Color));
					} else if (APP.Selected_Row_List_forHighlight.IndexOf(_this_) == APP.Selected_Row_List_forHighlight.Count - 1) {
						Add_draw_last(indent, draw_LastList, new DoLast(_this_, DoLast.eDoLast.eBorderAllNoTop, SysConst.MultiRowBorder_Color));
					} else {
						Add_draw_last(indent, draw_LastList, new DoLast(_this_, DoLast.eDoLast.eBorderLeft, SysConst.MultiRowBorder_Color));
						Add_draw_last(indent, draw_LastList, new DoLast(_this_, DoLast.eDoLast.eBorderRight, SysConst.MultiRowBorder_Color));
					}
				} else {
					Add_draw_last(indent, draw_LastList, new DoLast(_this_, DoLast.eDoLast.eBorderAll, SysConst.Selected_RowBorder_Color));
				}
			} else {
				if (_this_ == APP.Selected_EqRowCmt) {
					Add_draw_last(indent, draw_LastList, new DoLast(_this_, DoLast.eDoLast.eBorderAll, SysConst.Selected_RowBorder_Color));
				} else if (_this_ is MyEqRow && APP.Selected_Cell != null && !APP.Selected_Cell.isBalanceCell && APP.Selected_Cell.Get_myEqRow(false) == _this_) {
					if (APP.Selected_Cell.isLeftCell) {
						Add_draw_last(indent, draw_LastList, new DoLast(_this_, DoLast.eDoLast.eBorderAll, MyColors.LightGrey_2));
						Add_draw_last(indent, draw_LastList, new DoLast(APP.Selected_Cell, DoLast.eDoLast.eBorderAll, SysConst.Selected_RowBorder_Color));
					} else if (APP.Selected_Cell.isRightCell) {
						MyRectangle rRct;
						inRowNote(indent, _this_, out rRct);
						if (APP.Debug_Highlights) { MyDebug.DPrint(sprintf("{0} Border is highlighted: rightCell {1}", Dynamics.NamedPtr_rect(indent, _this_), rRct.ToString())); }

						// move right to hide other cell's border.
						rRct.Width += APP.Selected_Cell.myMargins.W / 2;

						Add_draw_last(indent, draw_LastList, new DoLast(APP.Selected_Cell, DoLast.eDoLast.eBorderRect, SysConst.Selected_RowBorder_Color, rRct));
					}
				} else if ((_this_ is MyEqRow && APP.Selected_EqRow == _this_) ||
					(_this_ is MyDrawing && APP.Selected_Drawing == _this_) ||
					(_this_ is MyEqRowDrw && APP.Selected_EqRowDrw == _this_)) {
					Add_draw_last(indent, draw_LastList, new DoLast(_this_, DoLast.eDoLast.eBorderAll, SysConst.Selected_RowBorder_Color));
				}

				doItLater = true;
			}

			return doItLater;
		}

		public static void Renderer_DrawTMA_icon(string indent, object g, int Width, int Height) {
			bool big = false;
			bool noBitmap = false;
			bool rect1 = false, rect2 = false;
			bool thickLines = false;
			bool simpleHole = false;

			int bigimg_Width = 3150;
			int bigimg_Height = 1800;
			if (APP.isMAC || APP.isIOS || doOnce_waiting) {		// don't show up on Mac anyway.
				MyDebug.DPrint(sprintf("{0} Don't draw Icon in Waiting page as mac/ios don't show up anyway. ", indent));
				return;
			}

			if (APP.Debug_Paint) { MyForms.DumpForm(indent, MyForms.Form_Waiting._this_); }
			if (APP.Debug_Paint) { MyDebug.DPrint(sprintf("{0} draw icon in window: {1}:{2}", indent, Width, Height)); }

			MyView_Stk stk_main = new MyView_Stk(indent, "icon_name", null, true, eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center);
			stk_main.Set_fixed_Size(indent, new MySize(Width, Height));	// adds border line unwantedly.

			// draw Background image from Mobile Platforms
			NSImage _image = MyForms.getImageFrom(indent, SysConst.kGlobalBackgroundImage);
			if (_image == null) {
				MyDebug.DoAssert(_image != null, "must have image here");
			}
			MySystemImage backgrnd = new MySystemImage(indent, "icon_name", _image, null, false);
			backgrnd.Set_fixed_Size(indent, new MySize(Width, Height));
			if (!noBitmap) {
				MyPhysicalView.Renderer_DrawBitmap(indent, g, backgrnd.theImage, new MyPoint(), null, backgrnd);
			}
			int b = (Width / 5);
			int tma_line_width = b / 7;
			if (big) {
				b = bigimg_Height / 4;
				tma_line_width = b / 7;
			}
			if (rect2) {
				b /= 2;
				tma_line_width /= 2;
			}
			if (thickLines) {
				tma_line_width = (int)(tma_line_width * 1.25f);
			}
			MyColor lineColor = MyColors.Black;
			MyRectangle b_rect = new MyRectangle(0, 0, Width, Height);
			if (big) {
				b_rect = new MyRectangle(20, 20, bigimg_Width, bigimg_Height);
			}
			if (rect2) {
				b_rect = new MyRectangle(5, 5, bigimg_Width, bigimg_Height);
			}
			int x = (b_rect.Center.X - (b / 2));
			int y = (b_rect.Center.Y - (b / 2));
			if (big) {
				x = 100;
				y = 100;
			}
			MyRectangle r = new MyRectangle(x, y, b, b);

			// Draw a background rect
			if (rect1) {
				MyPhysicalView.Renderer_DrawRect(indent, g, new MyRectangle(r.X - 100, r.Y - 100, r.W + 200, r.H + 200), MyColors.White, null, eGradientDir.vert, backgrnd, new MyPoint());
			}

			if (big && !rect2 && !simpleHole) {
				MyPhysicalView.Renderer_DrawLine(indent, g, MyColors.Black, 2, b_rect.TopLeft, b_rect.BottomLeft, false, true, "");
				MyPhysicalView.Renderer_DrawLine(indent, g, MyColors.Black, 2, b_rect.BottomLeft, b_rect.BottomRight, false, true, "");
				MyPhysicalView.Renderer_DrawLine(indent, g, MyColors.Black, 2, b_rect.BottomRight, b_rect.TopRight, false, true, "");
				MyPhysicalView.Renderer_DrawLine(indent, g, MyColors.Black, 2, b_rect.TopRight, b_rect.TopLeft, false, true, "");
			}
			// TL -> BL, BR -> TR, RC -
			int x1;
			int y1;
			int x2;
			int y2;
			int line_width = tma_line_width;
			tma_line_width += 8;

			for (int cntr = 0; cntr < 2; cntr++) {
				if (simpleHole) {
					lineColor = new MyColor("DarkGreen_logo_1    ", 27, 123, 29, 255);
				}
				// left side.
				x1 = r.TopLeft.X;
				y1 = r.TopLeft.Y;
				x2 = r.TopLeft.X;
				y2 = r.BottomLeft.Y;

				MyPhysicalView.Renderer_DrawLine(indent, g, lineColor, tma_line_width, new MyPoint(x1, y1), new MyPoint(x2, y2), false, true, "");

				// right side.
				x1 = r.TopRight.X;
				y1 = r.TopRight.Y;
				x2 = r.TopRight.X;
				y2 = r.BottomRight.Y;
				MyPhysicalView.Renderer_DrawLine(indent, g, lineColor, tma_line_width, new MyPoint(x1, y1), new MyPoint(x2, y2), false, true, "");

				// mid (right->center)(not center-left).
				x1 = (r.Center.X + 30);
				y1 = r.RightCenter.Y;
				x2 = r.RightCenter.X;
				y2 = r.RightCenter.Y;
				MyPhysicalView.Renderer_DrawLine(indent, g, lineColor, tma_line_width, new MyPoint(x1, y1), new MyPoint(x2, y2), false, false, "");

				// left to center.
				x1 = r.TopLeft.X;
				y1 = r.TopLeft.Y;
				x2 = r.Center.X;
				y2 = (r.Center.Y + 40);
				MyPhysicalView.Renderer_DrawLine(indent, g, lineColor, tma_line_width, new MyPoint(x1, y1), new MyPoint(x2, y2), false, true, "");

				// right to center.
				x1 = r.TopRight.X;
				y1 = r.TopRight.Y;
				x2 = r.Center.X;
				y2 = (r.Center.Y + 40);
				MyPhysicalView.Renderer_DrawLine(indent, g, lineColor, tma_line_width, new MyPoint(x1, y1), new MyPoint(x2, y2), false, true, "");

				// center to left.
				x1 = (r.TopLeft.X - (b / 4));
				y1 = r.TopLeft.Y;
				x2 = (r.Center.X - (b / 6));
				y2 = r.TopLeft.Y;
				MyPhysicalView.Renderer_DrawLine(indent, g, lineColor, tma_line_width, new MyPoint(x1, y1), new MyPoint(x2, y2), false, true, "");

				if (simpleHole) {
					break;
				} else {
					lineColor = new MyColor("DarkGreen_logo_1    ", 27, 123, 29, 255);
					tma_line_width = line_width;
				}
			}
		}

	}
}
