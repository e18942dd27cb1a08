/*
 * Provides shared types for an equation-editing app that runs on several platforms.
 * DD__EquationInfo finds the page, equation row, comment row, cell and drawing above one element
 * and stores each in its own get_set slot, so drag-and-drop code can read them and ask which side
 * of an equation a touch is on. A few AppKit subclasses log mouse and text events or draw a circle
 * or an oval. Modes holds static connection flags, and its setters log changes and queue follow-up
 * work through addMyToDo using eToDo. The enums name queued actions, drag states and events, and
 * two small classes set up a row button and a read-only note field.
 */
using System;
using System.Diagnostics;
using MathNet.Numerics.LinearAlgebra;
using DebugStuff;
using static DebugStuff.Global;
using static DebugStuff.MyDebug;
using static System.Math;

namespace EqE_App
{
	public static partial class APP
	{
		//-------------------------------------------------------------------------------
		//-------------------------------------------------------------------------------
		#region "DD--EquationInfo"

		public partial class DD__EquationInfo
		{

			/// <summary>
			/// The get_set wrapper is built on first access, so each property and setter can use
			/// ___LogDiag without a null check. The slots that follow use the same lazy pattern.
			/// </summary>
			private get_set<MyLogicalDiagWinBase> ___LogDiag { get { if (this___LogDiag == null) { this___LogDiag = new get_set<MyLogicalDiagWinBase>(); } return this___LogDiag; } }
			public MyLogicalDiagWinBase? LogDiag { get { return ___LogDiag.get; } }
			/// <summary>
			/// This is the only setter that calls plain set. The others call set_w_name, which also
			/// receives debug_name and the setter's own name.
			/// </summary>
			private MyLogicalDiagWinBase? setLogDiag(string indent, MyLogicalDiagWinBase? t)
			{ return ___LogDiag.set(indent, t); }

			private get_set<MyDrawing> ___Drawing { get { if (this___Drawing == null) { this___Drawing = new get_set<MyDrawing>(); } return this___Drawing; } }
			public MyDrawing? Drawing { get { return ___Drawing.get; } }
			/// <summary>
			/// The getters return whatever the last set_w_name call stored. setAll is the only
			/// caller shown, and it refreshes all of these slots together.
			/// </summary>
			private MyDrawing? setDrawing(string indent, MyDrawing? t)
			{ return ___Drawing.set_w_name(indent, t, debug_name, "setDrawing"); }

			private get_set<MyEqRow> ___EqRow { get { if (this___EqRow == null) { this___EqRow = new get_set<MyEqRow>(); } return this___EqRow; } }
			public MyEqRow? EqRow { get { return ___EqRow.get; } }
			private MyEqRow? setEqRow(string indent, MyEqRow? t)
			{ return ___EqRow.set_w_name(indent, t, debug_name, "setEqRow"); }

			private get_set<MyEqRowCmt> ___RowCmt { get { if (this___RowCmt == null) { this___RowCmt = new get_set<MyEqRowCmt>(); } return this___RowCmt; } }
			public MyEqRowCmt? RowCmt { get { return ___RowCmt.get; } }
			private MyEqRowCmt? setRowCmt(string indent, MyEqRowCmt? t)
			{ return ___RowCmt.set_w_name(indent, t, debug_name, "setRowCmt"); }

			private get_set<MyEqRowDrw> ___RowDrw { get { if (this___RowDrw == null) { this___RowDrw = new get_set<MyEqRowDrw>(); } return this___RowDrw; } }
			public MyEqRowDrw? RowDrw { get { return ___RowDrw.get; } }
			private MyEqRowDrw? setRowDrw(string indent, MyEqRowDrw? t)
			{ return ___RowDrw.set_w_name(indent, t, debug_name, "setRowDrw"); }

			private get_set<MyComment> ___Comment { get { if (this___Comment == null) { this___Comment = new get_set<MyComment>(); } return this___Comment; } }
			public MyComment? Comment { get { return ___Comment.get; } }
			private MyComment? setComment(string indent, MyComment? t)
			{ return ___Comment.set_w_name(indent, t, debug_name, "setComment"); }

			private get_set<MyPage> ___Page { get { if (this___Page == null) { this___Page = new get_set<MyPage>(); } return this___Page; } }
			public MyPage? Page { get { return ___Page.get; } }
			private MyPage? setPage(string indent, MyPage? t)
			{ return ___Page.set_w_name(indent, t, debug_name, "setPage"); }

			private get_set<MyCell> ___Cell { get { if (this___Cell == null) { this___Cell = new get_set<MyCell>(); } return this___Cell; } }
			public MyCell? Cell { get { return ___Cell.get; } }
			/// <summary>
			/// Unlike the other setters, this one first prints a debug line with the call site and
			/// the cell's namedPtr. It uses ?. so a null cell can still be printed.
			/// </summary>
			private MyCell? setCell(string indent, MyCell? t)
			{
				sprintf("{0} here:  {1}   ", indent, t?.namedPtr).DPrint_whereFrom();
				return ___Cell.set_w_name(indent, t, debug_name, "setCell");
			}

			/// <summary>
			/// The row comment wins when both slots are set. The cast gives both operands of ?? the
			/// common type MyBase?, which is why the result is typed as the base.
			/// </summary>
			public MyBase? theRow { get { return RowCmt ?? (MyBase?)EqRow; } }


			/// <summary>
			/// Copies the ancestry of mb into the slots. Calling it with no element clears the
			/// slots, so stale targets from an earlier touch do not linger.
			/// </summary>
			public void setAll(string indent,
								 MyBase? mb = null)
			{

				if (mb != null)
				{
					// Get_Parents walks up from mb and returns each kind of ancestor through out
					// parameters. A kind that does not exist above mb comes back null and is
					// stored as null.
					mb.Get_Parents(indent, out MyPage? Page, out MySection? Section
						, out MyEqRow? EqRow
						, out MyComment? Comment
						, out MyRowNote? RowNote
						, out MyCell? Cell
						, out MatrixCell? MatrixCell
						, out MyFloatCmt? FloatComment
						, out MyDrawing? Drawing);

					// The diagram window is taken from the page. A null page gives a null LogDiag
					// through the ?. operator.
					setLogDiag(indent, Page?.Get_myLogDiagWin());
					setPage(indent, Page);
					setEqRow(indent, EqRow);

					// The comment row and drawing row are asked of mb directly, not read from the
					// Get_Parents results.
					setRowCmt(indent, mb.Get_myEqRowCmt());
					setRowDrw(indent, mb.Get_myEqRowDrw());
					setComment(indent, Comment);
					setCell(indent, Cell);
					setDrawing(indent, Drawing);
				}
				else
				{
					// This branch resets the other seven slots to null but leaves LogDiag as it
					// was.
					setPage(indent, null);
					setEqRow(indent, null);
					setRowCmt(indent, null);
					setRowDrw(indent, null);
					setComment(indent, null);
					setCell(indent, null);
					setDrawing(indent, null);
				}

			}

			/// <summary>
			/// Reports which side of an equation the current target is on. It returns true when
			/// either flag is set, and both flags start false, so every path leaves them defined.
			/// </summary>
			public bool getSide(string indent, out bool onLeft, out bool onRight)
			{
				onLeft = false;
				onRight = false;

				// The equation-row case is tested first, so when both an equation cell and a
				// comment row are set, the cell index decides.
				if (EqRow != null && Cell != null)
				{
					// Only index 1 (left) and index 3 (right) set a flag. For example, a cell with
					// myIndex 2 leaves both flags false, and getSide returns false.
					switch (Cell.myIndex)
					{
						case 1: onLeft = true; break;
						case 3: onRight = true; break;
					}
				}
				else if (RowCmt != null && Comment != null)
				{
					// A comment inside a comment row always counts as the right side.
					onRight = true;
				}
				return (onLeft || onRight);
			}
		}

		#endregion

		//-------------------------------------------------------------------------------
		//-------------------------------------------------------------------------------
		public class Mac_MyTextField : AppKit.NSTextField
		{

			/// <summary>
			/// Passes the frame rectangle straight to NSTextField.
			/// </summary>
			public Mac_MyTextField(CoreGraphics.CGRect rect) : base(rect) { }

			public override void DidChange(Foundation.NSNotification notification)
			{
				// Logs the text as it is after the edit, then lets the base class handle the
				// notification.
				MyDebug.DPrint("Changed too: " + this.StringValue);
				base.DidChange(notification);  //This has to be the last statement
			}

			//-------------------------------------	
			public override void MouseUp(AppKit.NSEvent theEvent)
			{
				"got mouseUp!!!!".DPrint();
				base.MouseUp(theEvent);
			}

			//-------------------------------------	
			public override void MouseDown(AppKit.NSEvent theEvent)
			{
				MyDebug.DPrint($"got mouseDown!!!! tag: {this.Tag}");
				base.MouseDown(theEvent);  //This has to be the last statement
			}

			//-------------------------------------	
			public override void DidChange(Foundation.NSKeyValueChange changeKind, Foundation.NSIndexSet indexes, Foundation.NSString forKey)
			{
				// This is the key-value observing overload of DidChange. It logs the changed key
				// and forwards all three arguments unchanged.
				MyDebug.DPrint($"got DidChange!!!! {forKey}");
				base.DidChange(changeKind, indexes, forKey);
			}

			//-------------------------------------	

		}

		/// <summary>
		/// Derives from NSText, not NSTextField. It only logs mouse up and mouse down and then
		/// forwards each event to the base view.
		/// </summary>
		private class MyMac_TextField : AppKit.NSText
		{

			public MyMac_TextField(CoreGraphics.CGRect rect) : base(rect) { }


			//-------------------------------------	
			public override void MouseUp(AppKit.NSEvent theEvent)
			{
				"mouse up".DPrint();
				base.MouseUp(theEvent);
			}
			//-------------------------------------	
			public override void MouseDown(AppKit.NSEvent theEvent)
			{
				"mouse down".DPrint();
				base.MouseDown(theEvent);
			}

		}

		//-------------------------------------------------------------------------------
		//-------------------------------------------------------------------------------
		public class MyLayerBasedView : AppKit.NSView
		{

			/// <summary>
			/// The view draws nothing in DrawRect. Its content comes entirely from the shape layer
			/// set as its Layer.
			/// </summary>
			public MyLayerBasedView(CoreGraphics.CGRect rect) : base(rect)
			{
				// Set the Layer property of the view
				// We need to ensure that the view is going to use a layer
				WantsLayer = true;

				// Create the shape layer
				var circleLayer = new CoreAnimation.CAShapeLayer();

				// Create the path that the layer is going to use
				var path = new CoreGraphics.CGPath();
				// The arc is centred in the frame, and its radius is half the height minus 10. It
				// sweeps from -π/2 to 3π/2, one full turn, so it closes into a circle. For
				// example, a 200×100 frame gives centre (100,50) and radius 40.
				path.AddArc(
					rect.Width / 2,
					rect.Height / 2,
					rect.Height / 2 - 10,
					(nfloat)(-Math.PI / 2),
					(nfloat)(3 * Math.PI / 2),
					false
				);

				// Set the properties of the layer
				circleLayer.Path = path;
				// Bounds is read after base(rect) has run, so for a new view it has the same size
				// as rect. This puts the layer's position at the centre of the view.
				circleLayer.Position = new CoreGraphics.CGPoint(Bounds.Width / 2, Bounds.Height / 2);
				circleLayer.FillColor = AppKit.NSColor.LightGray.CGColor;
				circleLayer.StrokeColor = AppKit.NSColor.Blue.CGColor;
				circleLayer.LineWidth = 2;

				// Set the layer of the view
				Layer = circleLayer;
			}
		}

		//-------------------------------------------------------------------------------
		//-------------------------------------------------------------------------------
		public class CustomDrawRectView : AppKit.NSView
		{
			/// <summary>
			/// Used in integer arithmetic below. StrokeWidth / 2 is exactly 2 here, but an odd
			/// value would be truncated.
			/// </summary>
			private const int StrokeWidth = 4;
			private const int Offset = 5;


			private AppKit.NSColor lineColor = AppKit.NSColor.Blue;
			private AppKit.NSColor fillColor = AppKit.NSColor.LightGray;

			public CustomDrawRectView(CoreGraphics.CGRect rect) : base(rect) { }


			private AppKit.NSBezierPath CreatePathForOval(CoreGraphics.CGRect bounds)
			{
				// Insets the bounds by Offset on every side. For example, bounds of 100×60 at the
				// origin become a rectangle at (5,5) of size 90×50.
				var r = new CoreGraphics.CGRect(
					bounds.X + Offset,
					bounds.Y + Offset,
					bounds.Width - Offset * 2,
					bounds.Height - Offset * 2
				);

				// Adjust the rect to account for the stroke width so the stroke is visible when
				// drawing the oval.
				r.X += StrokeWidth / 2;
				// With StrokeWidth 4 this moves the origin by 2 on each axis. The 90×50 example
				// becomes a rectangle at (7,7).
				r.Y += StrokeWidth / 2;

				// Reduce the width and height by the size of the stroke width
				r.Size = new CoreGraphics.CGSize(r.Size.Width - StrokeWidth / 2, r.Size.Height - StrokeWidth / 2);

				// Create the path to hold the oval
				var path = new AppKit.NSBezierPath();
				// Continuing the example, the width and height drop by 2 to 88×48, and the oval is
				// inscribed in that rectangle.
				path.AppendPathWithOvalInRect(r);

				// Set the line width for the path.
				path.LineWidth = StrokeWidth;

				return path;
			}


			/// <summary>
			/// Ignores dirtyRect and rebuilds the whole oval from Bounds on every redraw. The path
			/// is stroked first and filled second, so the fill paints over the inner half of the
			/// 4-point line.
			/// </summary>
			public override void DrawRect(CoreGraphics.CGRect dirtyRect)
			{
				lineColor.Set();

				var path = CreatePathForOval(this.Bounds);
				path.Stroke();

				fillColor.Set();
				path.Fill();
			}


		}

		//-------------------------------------------------------------------------------
		//-------------------------------------------------------------------------------
		public static class Modes
		{
			/// <summary>
			/// Changed only through setConnected_Admin, which does nothing when the value is
			/// already the same.
			/// </summary>
			private static bool __Connected_Admin = false;
			public static bool Connected_Admin { get { return __Connected_Admin; } }
			public static void setConnected_Admin(string indent, bool value)
			{
				if (value != __Connected_Admin)
				{
					__Connected_Admin = value;
					sprintf("{0}setting __Connected_Admin to: {1}", indent, __Connected_Admin).DPrint_whereFrom();
					
			// Writes the same change message ten more times, without the call-site tag.
			for (int i=0; i<10; i++) { 	sprintf("{0}setting __Connected_Admin to: {1}", indent, __Connected_Admin).DPrint(); }

				}
			}

			/// <summary>
			/// Rewritten only when setConnected_User changes the user state. A call that uses the
			/// default argument stores an empty string.
			/// </summary>
			public static string __Connected_HashedPW = "";
			private static bool __Connected_User = false;
			public static bool Connected_User { get { return __Connected_User; } }
			/// <summary>
			/// Always clears any pending autosave on the picker form and logs the value, even when
			/// the connection state does not change.
			/// </summary>
			public static void setConnected_User(string indent, bool value, string hashed_pw="", string user = "")
			{

				MyForms.Form_Picker.PendingCloudFileSave.clearAutoSave_Pending(indent);
				sprintf("{0} Here: {1}", indent, value).DPrint();

				// The password hash, the title label and the queued button update are touched only
				// when the state actually flips.
				if (value != __Connected_User)
				{
					__Connected_User = value;
					__Connected_HashedPW = hashed_pw;
					sprintf("setting __Connected_User to: {0}  for {1}", __Connected_User, user).DPrint_whereFrom();
			for (int i=0; i<10; i++) { 	sprintf("setting __Connected_User to: {0}  for {1}", __Connected_User, user).DPrint(); }


					// The picker form's title shows the user argument, which defaults to an empty
					// string.
					MyForms.Form_Picker._myTitleLbl.myText = user;

					// Queues eSetButton_Connected with the new value, so the connect button is
					// updated by the to-do processor rather than here.
					addMyToDo("Connected: ", eToDo.eSetButton_Connected, null, value);
				}
			}

			/// <summary>
			/// A plain public flag with no setter logic or logging.
			/// </summary>
			public static bool EditingEquation = false;
		}

		//-------------------------------------------------------------------------------
		public static async void GoToWebLink(string indent, string link)
		{
			// The method contains no await, so it runs to completion synchronously. Exceptions are
			// dumped here because an async void caller cannot observe them.
			try
			{
				sprintf("{0} clicked", indent).DPrint();
				if (isWin || isMAC || isLnx)
				{
					// UseShellExecute = true lets the operating system open the link with its
					// default handler. Without it, Process.Start treats the string as an
					// executable path. On iOS, and on any other platform, nothing is launched.
					Process.Start(new ProcessStartInfo(link) { UseShellExecute = true });
				}
				else if (isIOS)
				{
				}
			}
			catch (Exception err) { Global.DumpException(err, ""); }
		}

		public enum eListInc { use_idx, first, last, next, prev }

		//-------------------------------------------------------------------------------
		public enum eToDo
		{
			/// <summary>
			/// none comes first, so default(eToDo) and any zeroed field read as none. Members get
			/// consecutive values in declaration order, so inserting one in the middle renumbers
			/// every later member.
			/// </summary>
			none, eDoNothing, eDoNothing_1sec, eTouchTT_Row, eDoSplashScreen,
			eEq_LikeTermsAdd,
			eEq_LikeTermsMult,
			eEq_Dist,
			eEq_Cleanup,
			eEq_RemParens,
			eEq_Invert,
			eSwapSides,
			eRemoveRedLine,
			eMatrixMenu, ePasteNote,
			eDupRow, eReplRedLine, eDupSide, eCombineAdd, eCombineMult,
			eDistributive, eCleanup,
			//--
			eCopyCell2Clipboard, eCopyRow2Clipboard, eCopySelection,
			ePasteRow_before, ePasteRow_after,
			eInsert_RowAbove, eInsert_Row,
			eInsert_RowCmtAbove, eInsert_RowCmt,
			eInsert_NewLine, eInsert_Tab, eInsert_Section, eInsert_Drawing, eGroup_Section,
			eInsert_Page,
			//--
			eColor_Row, eColor_Cell,
			eColorHighlight, eClearColors, eFontColor,
			//--
			eDD_Clear, eDelete_Row, eDelete_Rows, eDelete_Images, eDelete_Shapes,
			// keyboards
			eButton_Char, eOpenKeyboard,
			eButton_Up, eButton_Down, eButton_Left, eButton_Right, eButton_Up_Shifted, eButton_Down_Shifted, eButton_Left_Shifted, eButton_Right_Shifted,
			eButton_Ctrl_ArrowUp, eButton_Ctrl_ArrowDown,
			eButton_Tab_Shifted, eButton_PgUp, eButton_PgDn, eButton_ParAdd, eButton_ParDelete, eButton_Tab, eButton_End, eButton_Home,
			eButton_BackSpace, eButton_Enter_Shifted, eButton_Enter, eButton_Escape, eButton_Delete,
			eButton_Connect_Start, eButton_Connect, eButton_Connect_verify, eButton_Space, eButton_NextKybrd,
			eButton_F1, eButton_F2, eButton_F3, eButton_F4, eButton_F5, eButton_F6,
			eButton_F7, eButton_F8, eButton_F9, eButton_F10, eButton_F11, eButton_F12,
			eButton_Ctrl_Plus, eButton_Ctrl_Minus, eButton_Minus, eButton_Shift_Delete, eButton_Question, eButton_Underscore,
			eButton_Caret, eButton_Slash, eButton_LeftParen, eButton_LeftBrack, eButton_LeftBrace,
			// ctrl keys
			eButton_Ctrl_Tab, eButton_Ctrl_End, eButton_Shift_End, eButton_Ctrl_Home, eButton_Shift_Home,
			eButton_Ctrl_Shift_S, eButton_Ctrl_A, eButton_Ctrl_C, eButton_Ctrl_K, eButton_Ctrl_D, eButton_Ctrl_M, eButton_Ctrl_N, eButton_Ctrl_R,
			eButton_Ctrl_Shifted_S, eButton_Ctrl_S, eButton_Ctrl_V, eButton_Ctrl_X, eButton_Ctrl_Y, eButton_Ctrl_Z, eButton_Ctrl_P,
			// others
			eButton_ShiftUp, eButton_CtrlUp, eButton_ShiftDown, eButton_CtrlDown,
			// Grab Bar
			eButton_GB_Prev, eButton_GB_Next, eButton_GB_New, eButton_GB_Copy, eButton_GB_Del,
			//-------------------
			eHelpFlagBut, eDoMicOnBut, eDoTurnListenOnBut, eBM_mouse, eBM_mouseBack, eBM_hover_sync,
			eScrollWheel, eScrollWheelSelectRect_up, eScrollWheelSelectRect_down,
			eGrabBar_Max, eFileDrop, eMakePDF, eRefreshAllFiles, eShareFileBut, eDoReload,
			eSendBugReport, eCanEditBut, eEnableContactBut, eRefreshChat, eSendChatMsg, eCloseForm, eStartMsgDiag, eDumpAll,
			// File
			eOpenForm, eOpenBugReport, eOpenMsgFile, eSendErrMsg,
			eSaveAs, eSaveSettings, ePickImage, eOpenPickerFile, ePickFolder,
			eResetSettings, eGoTo_TMA_Web, eFormEventMethod, eRefreshMB, eRedrawRow, eMouseBackBut, eCurrentKeyHighlightOff, eSaveFile, ePickAppendFile,
			eAutoSaveFile_Local, eRestoreFiles, eBuildForms, eSetButton_Connected, eSetConnected_UpdateCldDir, eDisconnect,
			// files
			eUpdateCldDir, eReload_FileInfo_all, eReload_FileInfo_local, eSigninDiag_atOpen, eOpenHomePage, eOpenMonitor, eUI_Init, eUI_Init_start, eDoHyperLink,
			eDelete_Page, ePickerDone, ePickerDone_Drd, eOpenFile, eOpenHistory, eSwipeHistory, eSwipeNotice, eUpdateFilesAfterPing, eReloadLists, eReload_FileInfo,
			eSyncMethod, eGetVerifyCode, eDeleteAccount,
			eOnFormOpen,
			// files
			eFS_NewFile, eFS_SaveAs,
			eFS_MatrixRxC, eFS_Rename, eFS_CopyFileOrDir, eFS_OpenFile, eFS_OpenThisFile,
			eFS_Delete, eFS_PasteFile, eFS_Restore, eFS_EmptyTrash, eFS_Trash, eFS_Export, eFS_Import, eOpenThisLocalFile,
			//admin Boss
			eDBA_UndeleteFiles, eDBA_GetUsers, eDBA_GetUserFiles, eDBA_GetUsersOrgs, eDBA_DeleteDebugFile, eDBA_DeleteBugReports,
			// Windows
			eTabs, eCascade, eZoomIn, eZoomOut, eZoomDef, eOpenSections, eCloseSections, eToggleRowNotes, eTile, eSideBySide,
			// Drawings
			eDrawing_Line, eDrawing_Point,
			// conics
			eDrawing_Circle, eDrawing_UnitCircle, eDrawing_Ellipse,
			// arcs + Circle unit
			eDrawing_Arc, eDrawing_ArcCircle,
			// tools
			eDrawing_Protractor, eDrawing_Image,
			//polys
			eDrawing_Rectangle, eDrawing_Square,

			//equation input
			eDrawing_Cell_Eq, eDrawing_Cell_Eq_deg, eDrawing_Cell_Eq_rad, eDrawing_Cell_Eq_pts,

			//graphs
			eDrawing_Grid, eDrawing_NumLine,
			//TriDrawing
			eDrawing_Tri_R, eDrawing_Tri_R3060, eDrawing_Tri_Eq, eDrawing_Adj, eDrawing_Angle_Adj, eDrawing_Poly,
			eMakeEditable, eMakeReadOnly, eAddParens, eRemoveParens, eSquareSelection, eSqRootSelection,
			eButton_None, eButton_Clear
		}

		/// <summary>
		/// A separate action set for background work, also starting with none as its default value.
		/// </summary>
		public enum eBG__ToDo { none, eDoNothing,
			eInit_Keyboards, eInit_Keyboards0, eInit_Keyboards1,
			eInit_Keyboards2,
			eInit_Keyboards3,
			eInit_Keyboards4,
			eSync_Cloud, eBackground_Ping,
		}


		/// <summary>
		/// Idle is the first member and therefore the default state for a zero-initialised field of
		/// this type.
		/// </summary>
		public enum eDD__State
		{
			Idle,
			NeedTarget,
			Dragging,
			Dragging_TL,
			Dragging_BR,
			DownOn_EqLabel,
			DownOn_EqRowCmt,
			DownOn_EqCell,
			DownOn_RN_Resize,
			DownOn_Page,
			DownOn_Node,
			DownOn_SelectRect_TL,
			DownOn_SelectRect_BR,
			DownOn_Drawing,
			DownOn_Shape,
			ShapesSelected,
		}


		/// <summary>
		/// none is the default, meaning no drop target has been chosen.
		/// </summary>
		public enum eDD__Target_Type
		{
			none,
			Row,
			Selection,
			Drawing,
			MB,
			DrwTxtBox,
			DrwGraphGrid,
		}


		/// <summary>
		/// Input events that are fed to the drag-and-drop state handling. none is the zero value.
		/// </summary>
		public enum eDD__Event
		{
			none,
			TouchDown, TouchUp, TouchUpRightClk,
			Panning,
			Hover,
			Timer, DblClk
		}

		/// <summary>
		/// Names a corner of a rectangle, with none as the default.
		/// </summary>
		public enum eDD_VM_whichPoint { none, topLeft, topRight, bottomLeft, bottomRight }
		public enum eDD__VirtualMouse { none, MovingMouse, DraggingMouse, TouchDown, TouchUp, DblClk }

		/// <summary>
		/// Idle is the default. The other members name what is being dragged.
		/// </summary>
		public enum eDD__StateDraggable
		{
			Idle,

			//--
			grabBar, pan, scroll, scroll_2D, scrollHorz, resizeBut,
			shapeResize, shapeMove, freeDraw, freeDraw_erase, equityCell, rn_resize, selectRect,
			drawingNoteLine, drawingLeaderLine, selectRect_TL, selectRect_BR, drawingBorder, drawingCell, op_menu, drawingTextBoxShape
		}
		public enum eDD__KeyPred { none, TouchDown, TouchUp }

		/// <summary>
		/// The four members line up by name with eDrawing_Cell_Eq, eDrawing_Cell_Eq_deg,
		/// eDrawing_Cell_Eq_rad and eDrawing_Cell_Eq_pts in eToDo.
		/// </summary>
		public enum eCellType { eBox, eDeg, eRad, ePts }

		public enum eShowTouchType { eNormal, eShifted, eRight }



		//-------------------------------------------------------------------------------

	}

	//-------------------------------------------------------------------------------
	public class MyRowButton : MyDiagButton
	{
		/// <summary>
		/// Set from the constructor argument. getXml checks it for null before serialising.
		/// </summary>
		public MyRowNote myRowNote;
		
		//-------------------------------
		public MyRowButton(string indent,
		                   MyRowNote _myRowNote,
		                   MyXml xml, 
		                   string debug_name,
		                   MyRectangle rect,
		                   MyTouches act) : base(indent, xml, debug_name, rect, act)
		{

			myRowNote = _myRowNote;
			// The element name is set after the base constructor has run, so it replaces whatever
			// name the base assigned.
			_myXmlElement = "my_row_button";

			_myBackgroundColor = null;     // UI_Design must set this. 
			_myBackgroundColor_2 = null;

		}

		/// <summary>
		/// Returns an empty string when the button has no row note. Otherwise it wraps the note's
		/// own XML in ML.my_row_note, passing the indent with "--RB--" appended so nested debug
		/// output can be traced to the button.
		/// </summary>
		public static string getXml(string indent, MyRowButton _this_, ML.eGetXml getXml, bool debug_this)
		{
			string xml = "";
			if (_this_.myRowNote != null)
			{
				xml = ML.my_row_note(MyRowNote.getXml(indent+"--RB--", _this_.myRowNote, getXml, debug_this));
			}
			return xml;
		}

		//-------------------------------
	}

	public class MyNoteText : MyMultiLineStk
	{
		/// <summary>
		/// Starts with zero size and zero minimum size and a clear background. The stretch and
		/// alignment settings in setupNoteField decide the final layout.
		/// </summary>
		public MyNoteText(string indent) : base(indent, null,
							 new MySize((nfloat)0, (nfloat)0), // size
							 new MySize((nfloat)0, (nfloat)0), // minSize
							 null,
							 MyColors.Clear,
							 eHorzAlign.Left)
		{
			setupNoteField(indent);
		}

		/// <summary>
		/// Public so it can be run again on an existing instance. It sets only fields, so a second
		/// call gives the same result.
		/// </summary>
		public void setupNoteField(string indent)
		{
			_myXmlElement = "mrow";
			setIsStretched_w();
			doNotAlign = true;
			// Hides the text cursor, which together with isReadOnly keeps the note from being
			// edited in place.
			_myAttr.no_cursor = true;
			isReadOnly = true;
			setIsLeaveEmptyBox();
			setIsStretched_h();
			myVertAlign = eVertAlign.Center;
			myHorzAlign = eHorzAlign.Left;
			// The stack's font is set before the children's font size, so both use
			// kDef_RowNote_FontSize.
			_myStkFontDef = new FontDef(SysConst.kDef_RowNote_FontSize, eFontType.Default);
			SetChildren_FontSize(indent, SysConst.kDef_RowNote_FontSize);
			// Overwrites the MyColors.Clear passed to the base constructor with the default
			// single-equation background colour, and clears the second background colour.
			_myBackgroundColor = SysConst.kDef_SingleEq_BackColor;
			_myBackgroundColor_2 = null;
		}

	}  // end of class  MyNoteText 
}
