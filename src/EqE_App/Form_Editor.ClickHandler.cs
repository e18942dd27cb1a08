/*
 * Holds the editor form's button handlers: note-shapes, undo and redo, a floating comment toggle,
 * and Click_Handler, which maps click method strings to their handlers. Undo and redo follow one
 * path: check permission, clear the clipboards, find the current page of the topmost page dialog
 * (or fall back to the topmost page), apply the change, then autosave locally. The float comment
 * toggle flips the instance field floatCmtVisible and works on the topmost page. NewSection pairs
 * a row list with a compressed flag.
 */
using System.Linq;
using DebugStuff;

namespace EqE_App {
	public partial class MyForms {

		public partial class Form_Editor : MyForms.MyFormType {

			public static void Button_NoteShapes(string indent) {
				// Messages are turned off on all forms before the disabled check, so this happens
				// even when the action is then refused.
				TurnMsgs_Off_allForms(indent,false,"Button_NoteShapes", "", 2653);
				var my_form = MyForms.getTopInstance(indent);

				// A disabled shapes button means the user has no edit access. The user sees an OK
				// box and no shapes are noted.
				if (MyForms.checkButtonDisabled(indent, _myShapesBut)) {
					APP.SendMsgBox_OK(indent, "File modification disabled.", "Do not have edit access");
					return;
				}
				// Runs on whichever form is on top. If there is none, the null-conditional call
				// does nothing.
				my_form?.doNoteShapesBut(indent);
			}

			public static void Button_Undo(string indent) {
				MyDebug.DPrint(DebugStuff.Global.sprintf("{0}here ", indent));

				// Without permission, nothing is changed: clipboards and page history stay as they
				// are.
				if (CheckHavePermission(indent,false) == false)
				{
					return;
				}

				// Clipboards are cleared before the undo, so any copied content is gone
				// afterwards.
				APP.Clr_AllClipBoards_xml(indent, true);

				var my_page_diag = MyForms.Form_Picker.getTopmostPageDiag(indent);
				// With no page dialog, the method returns without using the topmost-page fallback
				// below.
				if (my_page_diag != null) {
					var my_page = my_page_diag.getCurrentPage(indent);
					MyDebug.DPrint(DebugStuff.Global.sprintf("{0}CurrentPage: {1}", indent, my_page?.namedPtr));

					if (my_page == null) {
						my_page = APP.getTopmostMyPage();
					}

					if (my_page != null) {
						// Debug-only trace: lists every page in the page dialog with its index,
						// then dumps the page being undone.
						if(APP.Debug_Undo)
						{
							MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0} {1}  ", indent, my_page.namedPtr));
							var p_p_diag = my_page.Get_myPageDiag(false);
							MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Panel current Page {1}", indent, p_p_diag.curPageIdx));
							var page_iter = new MyForEach<MyPage>(p_p_diag._myPageList.ToArray(), false, -1);
							while (page_iter.inRange) {
								MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Panel[{1}]:   {2}  ", indent, page_iter.currentIdx, page_iter.current.namedPtr));
								page_iter.next();
							}
							my_page.DumpAll(indent + "Doing Undo: ");
						} // end debug
						MyDebug.DPrint(DebugStuff.Global.sprintf("{0}here have page: {1}", indent, my_page.namedPtr));
						// After a successful undo or redo, the local autosave records the restored
						// state.
						my_page?.UndoXml_doUndo_fmBut(indent);
						APP.DoAutoSave_Local(indent,null);
					}
				}
			}

			public static void Button_Redo(string indent) {
				MyDebug.DPrint(DebugStuff.Global.sprintf("{0}here ", indent));

				if (CheckHavePermission(indent,false) == false)
				{
					return;
				}

				// Clipboards are cleared before redo as well.
				APP.Clr_AllClipBoards_xml(indent, true);

				var my_page_diag = MyForms.Form_Picker.getTopmostPageDiag(indent);
				if (my_page_diag != null) {
					var my_page = my_page_diag.getCurrentPage(indent);
					if (my_page == null) {
						my_page = APP.getTopmostMyPage();
					}
					// Same page lookup as Button_Undo, without the debug trace.
					if (my_page != null) {
						my_page?.UndoXml_List_Redo(indent);
						APP.DoAutoSave_Local(indent,null);
					}
				}
			}

			public void BT_Clk__floatCmtOnOffBut(string indent) {
				// The flag flips before the page is checked, so it changes even when there is no
				// topmost page.
				floatCmtVisible = !floatCmtVisible;
				var topmost_page = APP.getTopmostMyPage();

				if (topmost_page != null) {
					MyFloatCmt my_child = topmost_page.GetChild_myFloatCmt();

					if (my_child != null)
					{
						// An existing comment is shown with PopRect, or hidden with PushRect and
						// moved to x = -1000, off screen.
						if (floatCmtVisible == true)
						{
							my_child.PopRect(indent);
						} else
						{
							my_child.PushRect(indent);
							my_child.myLoc_X = -1000; // off screen
						}
					} else
					{
						// With no float comment on the page yet, a new one is built from XML. It
						// is placed at (20, 40) with the default float comment size, left aligned,
						// bordered by eBorderType.All on the first side and none on the other
						// three, and has skipCalc_XY set.
						MyAttrs attrs = new MyAttrs(null);
						attrs.my_widthp = -1;   // max Width for instructions. Allows User to resize
						attrs.justify = eHorzAlign.Left;
						my_child = (MyFloatCmt)ML.MakeFromXml (indent, ML.my_flt_cmt (ML.mi (" ", ""), ""));
						my_child.myRect = new MyRectangle (20, 40, SysConst.kDef_FloatCmt_W, SysConst.kDef_FloatCmt_H);
						my_child.myHorzAlign = eHorzAlign.Left;
						my_child._myXmlElement = "my_flt_cmt";
						my_child.myMargins = new MySize (SysConst.kDef_Mrg_Cell_X, SysConst.kDef_Mrg_Cell_Y);
						my_child.myInnerMargins = new MySize (SysConst.kDef_MrgInner_Cell_X, SysConst.kDef_MrgInner_Cell_Y);
						
						my_child.setIsLeaveEmptyBox ();
						// The width is fixed at the default float comment width, and the height
						// limit is passed as 0.
						my_child.Set_fixed_MaxSize(indent, new MySize (SysConst.kDef_FloatCmt_W, 0),"BT_Clk__floatCmtOnOffBut", "", 2769);
						my_child.skipCalc_XY = true;
						my_child.setBorderType(eBorderType.All, eBorderType.none, eBorderType.none, eBorderType.none);

						topmost_page.myAddChild (indent, my_child, false, -1, false);
						// The view stack's layout is recalculated so the new child gets a size
						// before the refresh below.
						topmost_page?.Get_myView_Stk(false)?.CalcSizeLayout(indent,eDebug.Turn_Off,false,false,false,false,false, "BT_Clk__floatCmtOnOffBut", "", 2775);
					}
				}

				// Every path ends by refreshing the user space view, whether the comment was
				// shown, hidden or created.
				APP.RefreshMe (indent, APP.UserSpace_VS, false);
			}



			/// <summary>
			/// Maps each "Form_Editor_*" method string to its handler and returns true once a
			/// handler has run. Any other string returns false. Some cases point to handlers whose
			/// names differ from the string: forwardBut goes to MyForms.doForwardButton, zoomReset
			/// to BT_Clk__zoomResetBut, and replRedLineBut to BT_Clk__ReplRedLineBut.
			/// </summary>
			public override bool Click_Handler(string indent, string method_str) {
				bool was_handled = true;
				MyDebug.DPrint(DebugStuff.Global.sprintf("{0} method_str:  {1}  " ,indent ,method_str ));
				switch (method_str) {
					case "Form_Editor_BT_Clk__backBut": Form_Editor.BT_Clk__backBut(indent); break;
					case "Form_Editor_BT_Clk__forwardBut": MyForms.doForwardButton(indent); break;
					case "Form_Editor_BT_Clk__contactsBut": BT_Clk__contactsBut(indent); break;
					case "Form_Editor_BT_Clk__pdfBut": BT_Clk__pdfBut(indent); break;
					case "Form_Editor_BT_Clk__cameraBut": BT_Clk__cameraBut(indent); break;
					case "Form_Editor_BT_Clk__connectedBut": BT_Clk__connectedBut(indent); break;
					case "Form_Editor_BT_Clk__deleteBut": BT_Clk__deleteBut(indent); break;
					case "Form_Editor_BT_Clk__opMenuBut": BT_Clk__opMenuBut(indent); break;
					case "Form_Editor_BT_Clk__hideLinesBut": BT_Clk__hideLinesBut(indent); break;
					case "Form_Editor_BT_Clk__matrixBut": BT_Clk__matrixBut(indent); break;
					case "Form_Editor_BT_Clk__duplicateBut": BT_Clk__duplicateBut(indent); break;
					case "Form_Editor_BT_Clk__replRedLineBut": BT_Clk__ReplRedLineBut(indent); break;
					case "Form_Editor_BT_Clk__escapeBut": BT_Clk__escapeBut(indent); break;
					case "Form_Editor_BT_Clk__delBut": BT_Clk__delBut(indent); break;
					case "Form_Editor_BT_Clk__degBut": BT_Clk__degBut(indent); break;
					case "Form_Editor_BT_Clk__hamburgerBut": BT_Clk__hamburgerBut(indent); break;
					case "Form_Editor_BT_Clk__homeBut": BT_Clk__homeBut(indent); break;
					case "Form_Editor_BT_Clk__keyboardBut": BT_Clk__keyboardBut(indent); break;
					case "Form_Editor_BT_Clk__shiftBut": BT_Clk__shiftBut(indent); break;
					case "Form_Editor_BT_Clk__openPickerBut": BT_Clk__openPickerBut(indent); break;
					case "Form_Editor_BT_Clk__redoBut": BT_Clk__redoBut(indent); break;
					case "Form_Editor_BT_Clk__saveBut": BT_Clk__saveBut(indent); break;
					case "Form_Editor_BT_Clk__scrollVertBut": BT_Clk__scrollVertBut(indent); break;
					case "Form_Editor_BT_Clk__scrollHorzBut": BT_Clk__scrollHorzBut(indent); break;
					case "Form_Editor_BT_Clk__undoBut": BT_Clk__undoBut(indent); break;
					case "Form_Editor_BT_Clk__zoomInBut": BT_Clk__zoomInBut(indent); break;
					case "Form_Editor_BT_Clk__zoomOutBut": BT_Clk__zoomOutBut(indent); break;
					case "Form_Editor_BT_Clk__zoomReset": BT_Clk__zoomResetBut(indent); break;
					case "Form_Editor_BT_Clk__secRowIncBut": BT_Clk__secRowIncBut(indent); break;
					case "Form_Editor_BT_Clk__secRowDecBut": BT_Clk__secRowDecBut(indent); break;
					case "Form_Editor_BT_Clk__mouseBut": BT_Clk__mouseBut(indent); break;
					case "Form_Editor_BT_Clk__helpBut": BT_Clk__helpBut(indent); break;

					// Panel clicks use the PN_Clk__ prefix and go to Form_Editor's panel handlers.
					case "Form_Editor_PN_Clk__contentPnl": Form_Editor.PN_Clk__contentPnl(indent); break;
					case "Form_Editor_PN_Clk__headerPnl": Form_Editor.PN_Clk__headerPnl(indent); break;
					case "Form_Editor_PN_Clk__iconPanel": Form_Editor.PN_Clk__iconPanel(indent); break;
					case "Form_Editor_PN_Clk__keyboardPnl": Form_Editor.PN_Clk__keyboardPnl(indent); break;
					case "Form_Editor_PN_Clk__mainPnl": Form_Editor.PN_Clk__mainPnl(indent); break;

					default: was_handled = false; break;
				}
				return was_handled;
			}





			/// <summary>
			/// Pairs a list of rows with a flag saying whether the section is compressed. The
			/// constructor keeps the given list object as it is.
			/// </summary>
			public class NewSection {
				public bool compressed;
				public MyLinkedList<MyBase> rows;

				public NewSection(MyLinkedList<MyBase> _row_list, bool _compressed) {
					rows = _row_list;
					compressed = _compressed;
				}
			}


		}

	}

}
