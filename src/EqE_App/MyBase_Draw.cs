/*
 * Paints one view stack and its overlays: it draws the children recursively, then optionally adds
 * a touch marker on the selected button, a selection rectangle with two handle buttons, and a help
 * or paste-preview panel built on the fly. The DrawChildList entry points create a new deferred
 * DoLast list and a back-color slot, then forward to the full recursive overload. That overload,
 * like myDrawMe, saves four shared APP paint-debug flags, clears them for one node type, calls the
 * real worker and then restores them. DoDrawing catches any exception and dumps it, so a failed
 * frame does not propagate.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using DebugStuff;
using TMA_Cloud;




namespace EqE_App {
	// Definition of MyBase
	public abstract partial class MyBase :  MyUniveralBase {
		/// <summary>
		/// Draws _this_ and its children first, then layers the overlays on top, so later drawing
		/// covers the content. A null _this_ draws nothing.
		/// </summary>
		public static void DoDrawing(string indent, object g, MyView_Stk _this_) {
			try {
				if (_this_ == null) { return; }

				// Seeds the frame's time accumulator. drawDelta_dprint is reset here and added
				// back at the end, so debug-print time is counted once per frame.
				long accum_delta = APP.getFreeRunClkCurrent();
				drawDelta_dprint = 0;

				MyPoint loc = new MyPoint();
				MyDebug.DoAssert(g != null, "MUST have graphic object here");
				if (APP.Debug_Paint_Minimal) {
					MyDebug.DPrint(Global.sprintf("{0}{1}    ", indent, Dynamics.NamedPtr_rect(_this_)), false);
				}

 
				string namedPtr;
				namedPtr = _this_.Get_myView_Stk(false).myControl_BitMap?.NamedPtr;
				int refreshList_count = MyView_Stk.RefreshList.Count;
				if (APP.Debug_DumpAtPaint) {
					_this_.DumpAll(indent, 0, true);
				}

				MyColor backColorOverride = null;
				drawDelta_phys_3 = 0;

				// backColorOverride starts null and is passed by ref, so the child walk can set a
				// color for the rest of this frame.
				DrawChildList(indent, g, _this_, ref backColorOverride);

				// touch point marker on the selected button
				if (APP.Enable_ShowTouches && APP.DD__VM_Diag == null && APP.ShowTouchPt != null && _this_ == APP.Selected_Button) {
					MyColor touchColor;
					// The color shows the touch kind: green for shifted, dark yellow for right,
					// indian red for anything else.
					switch (APP.ShowTouchPt_mod) {
						case APP.eShowTouchType.eShifted:
							touchColor = MyColors.Green;
							break;
						case APP.eShowTouchType.eRight:
							touchColor = MyColors.DarkYellow;
							break;
						default:
							touchColor = MyColors.IndianRed;
							break;
					}
					long touchStart = MyClk.CurrentRunTime();

					int touchSize = SysConst.kHeaderButton_H;
					// Offsets by half the size to center the square on the touch point. For
					// example, a touch at (100, 60) with size 40 gives the rect (80, 40, 40, 40).
					// touchSize / 2 is integer division, so an odd size loses a half pixel.
					double touch_X = APP.ShowTouchPt.X - touchSize / 2;
					double touch_Y = APP.ShowTouchPt.Y - touchSize / 2;
					double touch_W = touchSize;
					double touch_H = touchSize;
					// The ring is drawn four times thicker than a normal selection box line.
					int touchLineWidth = SysConst.kDef_SelectBox_LineWidth * 4;

					MyRectangle touchRect = new MyRectangle(touch_X, touch_Y, touch_W, touch_H);
					MyPhysicalView.Renderer_DrawCircle(indent, g, touchRect, touchColor, touchLineWidth, false, _this_, loc);
				}

				// SELECT RECT render here-----------------------------
				if (MyForms.Form_Settings.isCkd_SelectionRect && (APP.SelectionRect_visible)) {

					MyColor selectionRect_Color = MyColors.Blue;
					long start = MyClk.CurrentRunTime();

					if (APP.Debug_Paint_Verbose) {
						MyDebug.DPrint(Global.sprintf("{0}Draw APP.selectionRect_TopLt: {1}       at:    {2}", indent, APP.selectionRect_TopLt.ToString(), loc?.ToString()), false);
					}

					// The size comes from the two stored corners and is truncated to int. For
					// example, TopLt (10.5, 20) and BotRt (110.9, 70) give width (int)100.4 = 100
					// and height 50. A bottom-right corner left of or above the top-left gives a
					// negative size.
					MyRectangle selectionRect2 = new MyRectangle(APP.selectionRect_TopLt,
																new MySize((int) (APP.selectionRect_BotRt.X - APP.selectionRect_TopLt.X),
																			(int) (APP.selectionRect_BotRt.Y - APP.selectionRect_TopLt.Y) ));

					int buttonOffset = SysConst.kSelectRectOffsetPt_WH;

					// Places the top-left handle half an offset left of the corner and two offsets
					// above it. With an offset of 20 and a corner at (10, 20), the handle sits at
					// (0, -20), size 20, so its bottom edge is at y = 0.
					APP.setRect_TL_Button(
						indent, 
						new MyRectangle(selectionRect2.TopLeft.X - buttonOffset/2, 
									    selectionRect2.TopLeft.Y - buttonOffset*2, 
										buttonOffset, buttonOffset, buttonOffset/2, 0));
					// Places the bottom-right handle one offset below the corner, horizontally
					// centered on it. This mirrors the top-left handle.
					APP.setRect_BR_Button(indent, 
						new MyRectangle(selectionRect2.BottomRight.X - buttonOffset/2, 
										selectionRect2.BottomRight.Y + buttonOffset, 
										buttonOffset, buttonOffset, buttonOffset/2, 0));

					// 4 points for the Selection rect lines (2 small from button to nearest corner)
					MyPoint tl = new MyPoint(selectionRect2.TopLeft.X, selectionRect2.TopLeft.Y - buttonOffset);

					// tl to tl1 is the short connector from the top handle's bottom edge (corner Y
					// minus the offset) down to the corner. br to br1 runs from the bottom corner
					// down to the bottom handle's top edge.
					MyPoint tl1 = new MyPoint(selectionRect2.TopLeft);

					MyPoint br = new MyPoint(selectionRect2.BottomRight);

					MyPoint br1 = new MyPoint(selectionRect2.BottomRight.X, selectionRect2.BottomRight.Y + buttonOffset);

					// --- render border  Actual Selection Rect
					tl += loc;
					tl1 += loc;
					br += loc;
					br1 += loc;

					bool unusedBool1 = APP.DD__isStateDraggable(APP.eDD__StateDraggable.selectRect_TL) || APP.DD__isState(APP.eDD__State.DownOn_SelectRect_TL);
					bool unusedBool2 = APP.DD__isStateDraggable(APP.eDD__StateDraggable.selectRect_BR) || APP.DD__isState(APP.eDD__State.DownOn_SelectRect_BR) || unusedBool1;

					MyPhysicalView.Renderer_DrawBorder(indent, g, selectionRect2, selectionRect_Color, SysConst.kDef_SelectBox_LineWidth, eBorderType.All, _this_, loc);

					MyPhysicalView.Renderer_DrawLine(indent, g, selectionRect_Color, SysConst.kDef_SelectBox_LineWidth, tl, tl1, false, false, "");
					MyPhysicalView.Renderer_DrawLine(indent, g, selectionRect_Color, SysConst.kDef_SelectBox_LineWidth, br, br1, false, false, "");

					// Stores the selection-overlay draw time in a shared field.
					drawDelta_border = MyClk.CurrentRunTime() - start;

 
				}
 
				accum_delta += drawDelta_dprint;

				// ANNOTATION  for WAITING ICON -- render here
				bool render_word_annotation_when_ready = (_this_ == APP.UserSpace_VS);		// waiting ICON
				// The annotation is drawn for the user-space stack, or when the waiting icon is on
				// and the picker form is on top.
				render_word_annotation_when_ready |= (APP.doWaitingIcon && MyForms.getTop(indent) == MyForms.eForms.eForm_Picker);

				if (render_word_annotation_when_ready) {
					if (APP.Debug_Paint_Minimal_1) {
						MyDebug.DPrint(Global.sprintf("{0}Drawing APP.UserSpace_VS should be at the end APP.DD__TT_OpMenu {1}   APP.ClipBoard_multiRow_xml: '{2}'", indent,  APP.DD__TT_OpMenu, APP.ClipBoard_multiRow_xml), false);
					}

					int OK_button_offset = MyMainWindow.MyWidth/2  - 50;
					int height = 200;
					int x_offset = OK_button_offset;

					if (APP.isMAC) x_offset -= 200;
					else if (APP.isIOS) x_offset += 100;
					else if (APP.isWin) x_offset -= 500;
					else if (APP.isDrd) x_offset -= 300;

					ML.EntityPair pasteIcon = null;
					string msg_part2 = null;
					string msg_part1 = null;

					string xml_in = null;

					string isEXIT_menu = " (Esc to end)";

			
					// Live help from the active op menu takes priority. The clipboard and mode
					// messages below are built only when it gives no valid text.
					if (APP.DD__TT_OpMenu != null) {
						msg_part2 = APP.DD__TT_OpMenu.getLiveHelp_Msg_atDraw(indent);
					}
					if (!APP.isValid(msg_part2)) {			// if we have copy/paste text
				
						bool isAnyBoard_Set = APP.isValid(APP.ClipBoard_eqRow_xml);
						isAnyBoard_Set |= APP.isValid(APP.ClpBrd_forLatePaste_xml);
						isAnyBoard_Set |= APP.isValid(APP.ClipBoard_Drawing_xml);
						isAnyBoard_Set |= APP.isValid(APP.ClipBoard_Shapes_xml);
						// Mode and clipboard text is built only in special-edit mode, with shift
						// down, or when one of the four clipboard XML slots is set.
						bool runMenu = APP.doSpecialEditMode || APP.doShift || isAnyBoard_Set;
						if (runMenu ) {
							// The first matching flag wins, so this order sets which message shows
							// when several modes are on at once.
							if (APP.doSelectShape){
								msg_part2 = "Select symbol(s) corner/side/end.     Del/backspace to delete." + isEXIT_menu;
							} else if (APP.doBrackTop) {
								msg_part2 = "Select symbols for top bracket" + isEXIT_menu;
							} else if (APP.doBrackBot) {
								msg_part2 = "Select symbols for bottom bracket" + isEXIT_menu;
							} else if (APP.doLineBot) {
								msg_part2 = "Select symbols for bottom line"+ isEXIT_menu;
							} else if (APP.doEllipse) {
								msg_part2 = "Select symbols for ellipse"+ isEXIT_menu;
							} else if (APP.doRectangle) {
								msg_part2 = "Select symbols for rectangle" + isEXIT_menu;
							} else if (APP.doBrackTopLeader) {
								msg_part2 = "Select symbols for top bracket with line" + isEXIT_menu;
							} else if (APP.doBrackBotLeader) {
								msg_part2 = "Select symbols for bottom bracket with line" + isEXIT_menu;
							} else if (APP.doEllipseLeader) {
								msg_part2 = "Select symbols for ellipse with line" + isEXIT_menu;
							} else if (APP.doRectangleLeader) {
								msg_part2 = "Select symbols for rectangle with line" + isEXIT_menu;
							} else if (APP.doLine) {
								msg_part2 = "Select 2 symbols to draw line. Note: visible line will show when over a valid symbol/shape." + isEXIT_menu;
							} else if (APP.doForcedScrolling) {
								msg_part2 = "Scroll Vertically";
							} else if (APP.doForcedScrollHorz) {
								msg_part2 = "Scroll Horizontally" + isEXIT_menu;
							} else if (APP.doShift) {
								msg_part2 = "Shift lock is Set";
							} else if (APP.haveClipboardXml ) {
								// For a general clipboard, the panel reads as: message, paste
								// icon, second text, then a preview built from xml_in.
								msg_part2 = "Place cursor, touch [" + MyForms.kCmdCtrl + "-V] or ";
								pasteIcon = Entity.But_FilePaste;
								msg_part1 = " to paste:  ";
								xml_in = APP.ClipBoard_xml;

							} else if (APP.isValid(APP.ClipBoard_Shapes_xml)) {
								msg_part2 = "Touch drawing to paste copied shapes. ";
							} else if (APP.isValid(APP.ClipBoard_Drawing_xml)) {
								msg_part2 = "Touch row to paste drawing. ";
							} else if (APP.isValid(APP.ClpBrd_forLatePaste_xml)) {
								// Late-paste XML is offered only when it starts with one of the
								// row tags. Any other content is logged and the slot is cleared,
								// so the next paint goes on to the remaining clipboard checks.
								if (APP.ClpBrd_forLatePaste_xml.StartsWith("<my_eqrow_cmt") ||  APP.ClpBrd_forLatePaste_xml.StartsWith("<my_eqrow>") ||  APP.ClpBrd_forLatePaste_xml.StartsWith("<my_eqrow ") ) {
									msg_part2 = "Place cursor, touch [" + MyForms.kCmdCtrl + "-V] or ";
									pasteIcon = Entity.But_FilePaste;
									msg_part1 = " to paste row:  ";
									xml_in = APP.ClpBrd_forLatePaste_xml;
								} else {

									MyDebug.DPrint(Global.sprintf("{0}    APP.ClpBrd_forLatePaste_xml: '{1}'", indent, APP.ClpBrd_forLatePaste_xml), MyDebug.kNoTrim);
									APP.ClpBrd_forLatePaste_xml = null;
								}
							} else if (APP.isValid(APP.ClipBoard_multiRow_xml)) {
								// The row count in the message comes from the parsed list, and
								// only the first row is used as the preview.
								MyLinkedList<string> xml_list = TMA_Cloud.CloudML.ParseListOfXmlStrings(indent, APP.ClipBoard_multiRow_xml);
								int xml_list_count = xml_list.Count;
								msg_part2 = "Touch row to insert " + xml_list_count.ToString() + " rows:        ";

								if (APP.isValid(xml_list)) {

									xml_in = xml_list.First();
								} else {
									// When the parsed list is not valid, the raw text is logged
									// and the multi-row clipboard is cleared through its setter.
									MyDebug.DPrint(Global.sprintf("{0}    APP.APP.ClipBoard_multiRow_xml: '{1}'", indent, APP.ClipBoard_multiRow_xml), MyDebug.kNoTrim);
									xml_list = TMA_Cloud.CloudML.ParseListOfXmlStrings(indent, APP.ClipBoard_multiRow_xml);
									APP.set_ClipBoard_multiRow_xml(indent, null);
								}

							} else if (APP.isValid(APP.ClipBoard_eqRow_xml)) {
								msg_part2 = "Touch row to paste row:         ";
								xml_in = APP.ClipBoard_eqRow_xml;
							} else if (APP.isValid(APP.ClipBoard_Cmt_xml)) {
								msg_part2 = "Touch row to paste comment row:   ";
								xml_in = APP.ClipBoard_Cmt_xml;

							} else if (APP.isValid(APP.ClipBoard_multiRow_xml)) {
								msg_part2 = "Touch row to paste row:   ";
								xml_in = APP.ClipBoard_multiRow_xml;
 
							} else if (APP.haveClipboardShapesXml) {
								msg_part2 = "Touch drawing to paste shape: " + isEXIT_menu;

							} else{
								if (APP.DD__TT_OpMenu != null && (APP.DD__TT_OpMenu.isTT_Cursor || APP.DD__TT_OpMenu.isTT_SelReplaceTarget)) {
									msg_part2 = "Use Arrows for to select insertion point" + isEXIT_menu;
								} else {
									// Reached in edit mode when no mode flag or clipboard matched.
									// The assertion flags this gap, and msg_part2 stays empty.
									MyDebug.DoAssert(false, "doSpecialEditMode is missing one of the 'mode' flags");
								}
							}
						}
					}

					string label =  null;

					// The panel is built only if there is some text or preview XML to show.
					if (APP.isValid( msg_part2 ) || APP.isValid(msg_part1 ) || APP.isValid( xml_in )) {
						if (APP.Debug_Paint_Minimal_1) {
							MyDebug.DPrint(Global.sprintf("{0}{1}     draw Annotate: '{2}'", indent, Dynamics.NamedPtr(_this_), label), false);
						}

						MyTextField special_edit_annotation_pnl = new MyTextField(indent, "special-edit");
						special_edit_annotation_pnl.myInnerMargins = new MySize(1, 1);
						special_edit_annotation_pnl.myMargins = new MySize(20, 5);

						MyStack   stk1 = null;
						MyStack   stk2 = null;
						MyStack   stk3 = null;
						MyStack   stk4 = null;

						if (APP.isValid(xml_in)) {
							// Fix up paste eqRow --> cell

							xml_in = ML.RemoveElement(indent, xml_in, "my_row_button");
							xml_in = ML.RemoveElement(indent, xml_in, "my_row_note");
							xml_in = ML.RemoveElement(indent, xml_in, "my_eqlabel");

							xml_in = xml_in.Replace("my_cell", "mrow");
							xml_in = xml_in.Replace("my_eq_cmt", "mrow");
							// my_eqrow_cmt is replaced before my_eqrow. In the reverse order,
							// my_eqrow_cmt would become mrow_cmt and would no longer match.
							xml_in = xml_in.Replace("my_eqrow_cmt", "mrow");
							xml_in = xml_in.Replace("my_eqrow", "mrow");
						}

						if (APP.isValid(msg_part2)) {
							// Each part becomes its own child stack only when present. They are
							// added below in the fixed order text, icon, text, preview.
							stk1 = MyForms.makeStackfromString(indent, msg_part2, eHorzAlign.Left);
						}
						if (pasteIcon != null) {
							stk2 = MyForms.makeStackforIcon(indent, Entity.But_FilePaste);
							stk2.Set_fixed_Height(indent, SysConst.kDef_GrabBar_Height);
						}
						if (APP.isValid(msg_part1)) {
							stk3 = MyForms.makeStackfromString(indent, msg_part1, eHorzAlign.Left);
						}
						if ( APP.isValid( xml_in)) {
							// The cleaned XML is wrapped in an mrow and built into a view. The
							// cast assumes ML.MakeFromXml returns a MyStack, and a null result
							// simply leaves the preview out.
							stk4 = (MyStack) ML.MakeFromXml(indent, ML.mrow(xml_in, ""));
							stk4?.setChildFont_Temp(indent);
						}
						special_edit_annotation_pnl.Set_fixed_Height(indent, SysConst.kDef_GrabBar_Height);
						if (stk1 != null) special_edit_annotation_pnl.myAddChild(indent, stk1, false);
						if (stk2 != null) special_edit_annotation_pnl.myAddChild(indent, stk2, false);
						if (stk3 != null) special_edit_annotation_pnl.myAddChild(indent, stk3, false);
						if (stk4 != null) special_edit_annotation_pnl.myAddChild(indent, stk4, false);
 
						// The font size is set on all children before measuring, so the computed
						// size matches the text that is drawn.
						special_edit_annotation_pnl.SetChildren_FontSize(indent, SysConst.kDef_SpecialEdit_FontSize);

						// Measures the panel with a temporary view stack. The centering below
						// needs myW, so this call must come first.
						MyView_Stk.calcSizeLoc_withTempVS(indent, special_edit_annotation_pnl);

						// Centers the panel on the editor's main panel. For example, with a main
						// width of 800 and a panel width of 300, X is 250. The extra 50 of width
						// is added after X is set.
						special_edit_annotation_pnl.myLoc_X =   (int)  (MyForms.Form_Editor._this_._myMainPnl.myW / 2 - special_edit_annotation_pnl.myW / 2);

						special_edit_annotation_pnl._myBackgroundColor = MyColors.DarkSlateGray;
						special_edit_annotation_pnl.SetChildren_FontColor(indent, MyColors.GhostWhite);

						special_edit_annotation_pnl.myLoc_Y = 0;
						special_edit_annotation_pnl.Set_Width(indent, special_edit_annotation_pnl.myW + 50);

						// The three-argument overload draws the panel with its own new deferred
						// list and no back-color override.
						DrawChildList_recurse(indent, g, special_edit_annotation_pnl);
 
					}
				} else if (MyForms.getTop(indent) == MyForms.eForms.eForm_Picker && _this_.isListRowStkVS) {
					string label =  "";
 


					if (APP.isValid(label)) {
						MyTextField graphing_pnl = new MyTextField(indent, "special-edit");
						graphing_pnl.myInnerMargins = new MySize(1, 1);
						graphing_pnl.myMargins = new MySize(20, 10);

						graphing_pnl.SetMyString(indent, label, "", false);
						graphing_pnl.SetChildren_FontSize(indent, SysConst.kDef_SpecialEdit_FontSize);
						
						MyView_Stk.calcSizeLoc_withTempVS(indent, graphing_pnl);

						graphing_pnl.myLoc_X = 0; 

						graphing_pnl._myBackgroundColor = MyColors.DarkSlateGray;

						graphing_pnl.SetChildren_FontColor(indent, MyColors.GhostWhite);
						graphing_pnl.myLoc_Y = 0;
						MyColor backColorOverride1 = null;
						// Uses a local override slot, so the panel cannot change backColorOverride
						// for the main stack.
						DrawChildList_recurse(indent, g, graphing_pnl, ref backColorOverride1, false, false);
 
					}
				}
				return;
			} catch (Exception e1) {
				// Any exception from the drawing above is dumped, and the rest of this frame's
				// overlays are skipped.
				Global.DumpException(e1);
			}
		}
		/// <summary>
		/// Ignores its arguments and returns true for every view.
		/// </summary>
		public static bool OptimizedDrawMe(string indent, MyBase _this_) {
			return true;
		}
 
		/// <summary>
		/// Starts a top-level walk (top = true, local_g = false) with a new deferred list.
		/// </summary>
		public static void DrawChildList(string indent, object g, MyBase _this_, ref MyColor backColorOverride) {
			long start = MyClk.CurrentRunTime();

			bool top = true;
			DrawChildList_recurse(indent, g, _this_, ref backColorOverride, top, false);
		}
		/// <summary>
		/// Used for temporary panels: it is not top-level and gets its own deferred list and a null
		/// back-color slot.
		/// </summary>
		public static void DrawChildList_recurse(string indent, object g, MyBase _this_) {
			MyLinkedList<DoLast> draw_LastList = new MyLinkedList<DoLast>("");
			MyColor backColorOverride = null;
			DrawChildList_recurse(indent, g, _this_, ref backColorOverride, false, false, draw_LastList);
		}
		/// <summary>
		/// Each call creates a new DoLast list, so deferred draws are not shared between separate
		/// calls.
		/// </summary>
		public static void DrawChildList_recurse(string indent, object g, MyBase _this_, ref MyColor backColorOverride, bool top, bool local_g) {
			MyLinkedList<DoLast> draw_LastList = new MyLinkedList<DoLast>("");
			DrawChildList_recurse(indent, g, _this_, ref backColorOverride, top, local_g, draw_LastList);
		}

		/// <summary>
		/// Wraps doMyDrawMe so that MyNode views paint with the four APP paint-debug flags off. The
		/// flags are saved first and put back afterward, so other views keep their settings. The
		/// restore runs only on a normal return, because there is no try/finally.
		/// </summary>
		public MyPoint myDrawMe(string indent, object g, ref MyColor backColorOverride, MyLinkedList<DoLast> draw_LastList) {
			#region debug disable
			bool save_Debug_Paint_Verbose = APP.___Debug_Paint_Verbose;
			bool save_Debug_Paint = APP.______Debug_Paint;
			bool save_Debug_Paint_Minimal = APP.______Debug_Paint_Minimal;
			bool save_Debug_BitmapCache = APP.___Debug_BitmapCache;

			if (this is MyNode) {
				bool useVerbose = false;
				APP.___Debug_Paint_Verbose = useVerbose;
				APP.______Debug_Paint = useVerbose;
				APP.______Debug_Paint_Minimal = useVerbose;
				APP.___Debug_BitmapCache = useVerbose;
			}
			#endregion



			// The returned point is passed back to the caller unchanged.
			MyPoint loctmp = doMyDrawMe(indent, g, ref backColorOverride, draw_LastList);


			#region restore debug
			APP.___Debug_Paint_Verbose = save_Debug_Paint_Verbose;
			APP.______Debug_Paint = save_Debug_Paint;
			APP.______Debug_Paint_Minimal = save_Debug_Paint_Minimal;
			APP.___Debug_BitmapCache = save_Debug_BitmapCache;
			#endregion
			return loctmp;
		}
 
		/// <summary>
		/// Same save, clear and restore pattern as myDrawMe, but keyed on MyPageDiag. The flags
		/// stay off for that diagram's whole subtree, because the restore happens after the worker
		/// returns.
		/// </summary>
		public static void DrawChildList_recurse(string indent, object g, MyBase _this_, ref MyColor backColorOverride, bool top, bool local_g, MyLinkedList<DoLast> draw_LastList) {
			#region debug disable
			bool save_Debug_Paint_Verbose = APP.___Debug_Paint_Verbose;
			bool save_Debug_Paint = APP.______Debug_Paint;
			bool save_Debug_Paint_Minimal = APP.______Debug_Paint_Minimal;
			bool save_Debug_BitmapCache = APP.___Debug_BitmapCache;

			if (_this_ is MyPageDiag) {
				bool useVerbose = false;
				APP.___Debug_Paint_Verbose = useVerbose;
				APP.______Debug_Paint = useVerbose;
				APP.______Debug_Paint_Minimal = useVerbose;
				APP.___Debug_BitmapCache = useVerbose;
			}
			#endregion


			// The deferred draw list is passed through, so items queued anywhere in the subtree
			// land in the caller's list.
			doDrawChildList_recurse(indent, g, _this_, ref backColorOverride, top, local_g, draw_LastList);

			#region restore debug
			APP.___Debug_Paint_Verbose = save_Debug_Paint_Verbose;
			APP.______Debug_Paint = save_Debug_Paint;
			APP.______Debug_Paint_Minimal = save_Debug_Paint_Minimal;
			APP.___Debug_BitmapCache = save_Debug_BitmapCache;
			#endregion
		}
	}
}
