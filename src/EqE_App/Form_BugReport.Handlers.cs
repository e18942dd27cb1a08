/*
 * Runs the bug-report form. It lays out a summary text box with Send and Cancel buttons beside an
 * on-screen keyboard panel, routes keys and named click events to static handlers, and sends the
 * report through TMA_Cloud. InitDiag sizes the form with CalcFormSizes before it reads the
 * connection state and shows the content panels. A Send click or the Enter key does not send
 * inline: it shows a "Sending Report" message and queues eSendBugReport. doSendReport does the
 * actual send: it takes the summary text, clears the box, calls SendBugReport and closes the form.
 * Two static helpers write PNG images through ImageIO.
 */
using System;
using System.IO;
using System.Web;
using System.Net.Mail;
using System.Collections.Generic;
using Foundation;
using ObjCRuntime;
using CoreGraphics;  // needed for CG____
using MathNet.Numerics.LinearAlgebra.Double;
using System.Runtime.InteropServices;
using AppKit;
using ImageIO;
using MobileCoreServices;
using DebugStuff;

namespace EqE_App
{
	public partial class MyForms
	{
		//////////***************************************************************************************************
		//////////***************************************************************************************************
		public partial class Form_BugReport : MyFormType
		{
			//==================================================================================================
			public override void FixLayoutOrder( string indent )  // called after xml load...
			{
				// When APP.isDrd is set, the keyboard panel and its bitmap get fixed square
				// rectangles before any other setup. CalcFormSizes later resets only the panel's
				// width and keeps the height set here.
				if (APP.isDrd) {
					_myKeyboardPnl.myRect = new MyRectangle( 0, 0, 2500, 2500 );
					_myKeyboardPB.myRect = new MyRectangle( 0, 0, 3500, 3500 );
				}
			  loadCommonControlPtrs( indent );
				// Header buttons are added hamburger first, then keyboard, each paired with its
				// tooltip constant.
				addButtonToHeader( indent, hamburgerBut(), kTT_Hamburger);
				addButtonToHeader( indent, keyboardBut(), kTT_Keyboard);
				//----------------------
				_mySummaryPnl.myBackColor = SysConst.kContentPnl_BackColor;          
				// The summary panel, button panel and inner non-keyboard panel share the content
				// background colour; only the border panel takes the border colour.
				_myButtonPnl.myBackColor = SysConst.kContentPnl_BackColor;                   
				_myNonKeyboardPnlBrdr.myBackColor		= SysConst.kContentPnl_BorderColor;
				_myNonKeyboardPnl.myBackColor		= SysConst.kContentPnl_BackColor;
				//----------------------
				_mySummaryLbl.myText = "Summary: ";
				// The label uses the small label font and is left aligned within its rectangle,
				// which CalcFormSizes sets later.
				_mySummaryLbl.fontSize = SysConst.kDef_Label_FontSize_sm;
				_mySummaryLbl.setmyAlign( indent, eHorzAlign.Left );
				//----------------------
				setupFormButtonColors( _myErrInfoSendBut);
				setupFormButtonColors( _myCancelBut);
			}
		  
			//==================================================================================================
			public override void doConnected(string indent, bool connected)
			{
				// Defers to the shared base handling with no form-specific change.
				doConnectedBase( indent, connected );
			}

			//==================================================================================================
			public override bool HasForcedLayout( out bool   forceToPortrait, out bool forceToLandscape )
			{
				// No form-specific orientation lock; both out flags come from the shared default.
				return defaultForcedLayout( out forceToPortrait, out forceToLandscape );
			}

			//==================================================================================================
			public override void InitDiag(string indent)
			{
				MyDebug.DPrint(Global.sprintf("{0}finish resizing", indent));
				// Sizes are calculated before the connection state is applied and before the
				// content panels are made visible.
				CalcFormSizes( indent );
				// The connection state is read from TMA_Cloud at init time and passed through
				// doConnected.
				doConnected(indent, TMA_Cloud.xCloud.isConnected_User( null) );
				// The send button is activated whatever the connection state is.
				_myErrInfoSendBut.setActive(  );

				_myContentPnlBrdr.setVisible( indent, true );
				_myContentPnl.setVisible( indent, true );
				// Dumps the finished form to the debug output.
				DumpForm( indent, this );
			}

			//========================================================================
			/// <summary>
			/// Calcs the size of all form elements using ScreenSize and sets
			/// control rectangles as a "virtualScreen"
			/// </summary>
			public override void CalcFormSizes( string indent, int y_offset = 0)         
			{
				bool sd = APP.isSmallDevicePortrait( );

				// The header and message panels are set up first, before any content rectangle is
				// computed.
				SetupMsgAndHdrPnls(indent, false);

				// calculate size for _myContentPnl - this is used for the retangle controls
				int content_pnl_width = (SysConst.kFormTextBox_W * 2) + (SysConst.kPanelMargin_X * 3);  // 3 because each panel starts with kPanelMargin

				// Content width is two text-box widths plus three panel margins, capped at the
				// content panel's width. For example, a box width of 300 and a margin of 20 give
				// 660, or the panel width if that is smaller.
				content_pnl_width = Math.Min( content_pnl_width, _myContentPnl.myW );

				int left_side_labels_w = SysConst.kForms_LeftSideLabel_W;
				if (!APP.isSmallDevice( ))
					left_side_labels_w = (int) ((float) left_side_labels_w * 1.5f);

				int x_offset;
				x_offset = content_pnl_width;
				// Half the content panel height is used for the first placement of the bordered
				// panel.
				int content_pnl_height = _myContentPnl.myH/2;
			  
			  // The first placement uses the content width and half the height. The summary and
			  // button rectangles below are centred against _myNonKeyboardPnl's size as it stands
			  // after this call.
			  setup_BorderedPnl_In_Panel( indent, x_offset, content_pnl_height, _myNonKeyboardPnlBrdr, _myNonKeyboardPnl, _myContentPnl.mySize );
				// y_offset is a running vertical total: each block adds its height plus one
				// margin, so the next block starts below it. The value passed in as a parameter is
				// discarded here.
				y_offset = SysConst.kPanelMargin_Y;
				x_offset = 0;

				// summary Blt_Info
				int w = content_pnl_width;
				int h = 0;
				h += SysConst.kMargin_Y;
				h += SysConst.kFormLabel_H;
				h += SysConst.kMargin_Y;
				h += SysConst.kFormTextBox_H;
				h += SysConst.kMargin_Y;
				// Summary panel height stacks margin, label, margin, text box and margin. For
				// example, margins of 10, a label of 30 and a text box of 40 give 10+30+10+40+10 =
				// 100.
				_mySummaryPnl.myRect = centerControl_W( indent, new MySize(w, h), _myNonKeyboardPnl.mySize, x_offset, null );
				y_offset += h + SysConst.kMargin_Y;

				_ = SysConst.kPanelMargin_X;
				// Offsets restart inside the summary panel. The label gets this value, and the
				// text box gets this value plus one label height, which leaves room for the label
				// ahead of the box.
				x_offset = SysConst.kMargin_Y;

				h = SysConst.kFormTextBox_H;
				// The text box is 100 narrower than its summary panel and is centred within it.
				w = _mySummaryPnl.myW - 100;
				_mySummaryTB.myRect = centerControl_W( indent, new MySize(w, h), _mySummaryPnl.mySize, x_offset + SysConst.kFormLabel_H, null );
				w = SysConst.kFormTextBox_W;
				h = SysConst.kFormLabel_H;
				// The label reuses the text box's X, so both start at the same left edge. Its
				// width is one text-box width and its height one label height.
				_mySummaryLbl.myRect = new MyRectangle( _mySummaryTB.myX, x_offset, w, h );

				// The text box starts with a single space as its text and is then brought to the
				// front.
				_mySummaryTB.initTextBox(indent, _this_, " " ); 
				_mySummaryTB.bringToFront(indent, true );

				// buttons
				_  = SysConst.kPanelMargin_X;
				// The running y_offset becomes the button panel's offset, which places it after
				// the summary block.
				x_offset = y_offset;
				w = content_pnl_width;
				// The button panel holds two stacked buttons: panel margin, button, margin,
				// button, panel margin. For example, 20+50+10+50+20 = 150.
				h = SysConst.kPanelMargin_Y + SysConst.kFormButton_H + SysConst.kMargin_Y + SysConst.kFormButton_H + SysConst.kPanelMargin_Y;

				_myButtonPnl.myRect = centerControl_W(indent, new MySize(w, h),  _myNonKeyboardPnl.mySize, x_offset);
				y_offset += h + SysConst.kMargin_Y;

				// Offsets restart inside the button panel: Send sits at one panel margin, and
				// Cancel sits one button height plus one margin further on.
				x_offset = SysConst.kPanelMargin_Y;
				w = SysConst.kFormTextBox_W;

				h = SysConst.kFormButton_H;
				_myErrInfoSendBut.myRect = centerControl_W( indent, new MySize(w, h),
																					_myButtonPnl.mySize, x_offset );

				x_offset += SysConst.kMargin_Y + SysConst.kFormButton_H;
				_myCancelBut.myRect = centerControl_W( indent, new MySize(w, h),
																							  _myButtonPnl.mySize, x_offset );

				// The border panel's width after the first placement becomes the offset for its
				// second placement.
				int keyboard_x_offset = _myNonKeyboardPnlBrdr.myW;

				// The available height is the main panel's height minus the header's height.
				var scrn_content_pnl_height = _myMainPnl.myH - _myHeaderPnl.myH;
				// The same bordered panel is placed again, this time with the full available
				// height instead of half the content height.
				setup_BorderedPnl_In_Panel( indent, keyboard_x_offset, scrn_content_pnl_height, 
						_myNonKeyboardPnlBrdr, _myNonKeyboardPnl,  _myContentPnl.mySize );

				// The keyboard panel spans the whole content border width, keeps its current
				// height and starts hidden.
				_myKeyboardPnl.myRect = new MyRectangle( 0, 0, _myContentPnlBrdr.myW, _myKeyboardPnl.myH );
				_myKeyboardPnl.setVisible(indent, false);

				// The content panel is recalculated last, from the border panel's final width and
				// height.
				reCalc_ContentPnl( indent, _myContentPnlBrdr.myW, _myContentPnlBrdr.myH );
			}


			//========================================================================
			public override void doScrollWheel( string indent, int delta )
			{
				// Scroll input is only logged; the form does not scroll.
				MyDebug.DPrint( Global.sprintf("{0}{1}     delta {2}", indent, NamedPtr, delta ) );
			}

			//====================================================================================
			public override bool ProcessKey( string indent, APP.MyToDo td )
			{
				var todo = td._myToDo;

				// Shared to-do handling gets the first chance, with the summary text box as its
				// target. If it reports the key as handled, nothing below runs.
				if (APP.HandleToDoTasks(indent, td, this, _mySummaryTB ) == true)
					return true;

				// Only Ctrl+M and Enter return true from this switch; the other handled cases
				// still reach the final return false.
				switch (todo)
				{
				case APP.eToDo.eButton_Left:
					// Moves the active node's cursor left or right. With no active node, null is
					// passed to RefreshMe.
					APP.RefreshMe( indent, APP.ActiveNode?.NextCursor( indent, eCursorLoc.Left, null ));
					break;
				case APP.eToDo.eButton_Right:
					APP.RefreshMe( indent, APP.ActiveNode?.NextCursor( indent, eCursorLoc.Right, null ));
					break;
				case APP.eToDo.eOpenKeyboard:
				{
					// The keyboard is turned off and then on again with td._myInt, so the
					// requested one replaces whatever was open.
					APP.Keyboard_Off( indent );
					APP.Keyboard_On( td._myInt );
					break;
				}
				case APP.eToDo.eButton_Char:
					// Characters are inserted only when the selected text box is the first child
					// of the summary box's getMyVS() result; other typing is ignored here.
					if (APP.Selected_MyTextBox == _mySummaryTB.getMyVS().ChildFirst())
						APP.Selected_MyTextBox.HandleKeystroke_Insert(indent, td._myBase);
					break;
				case APP.eToDo.eButton_Ctrl_M:
					// Ctrl+M acts like the hamburger button but passes eForm_Editor instead of
					// this form's type.
					doHamburgerButton( indent, eForms.eForm_Editor );
					return true;
				case APP.eToDo.eButton_Enter:
					// Enter sends the report through the same path as the Send button.
					BT_Clk__errInfoSendBut( indent );
					return true;
				case APP.eToDo.eButton_Escape:
					// Escape is taken as a no-op and returns false.
					break;
				}
				return false;
			}

			//========================================================================
			//========================================================================
			public override void doReopenStuff(string indent, bool alternate)
			{
				if(APP.UserSpace_VS != null)
				{
					if(APP.UserSpace_VS.Count >= 1)
					{
						var file_info = APP.UserSpace_VS.ChildLast()?.fileInfo;

						if (file_info != null)
							_ = file_info.FileName;
					}
				}
				// Reopening refreshes the connection state. It then toggles the on-screen keyboard
				// when APP.hasKeyboard is false.
				doConnected( indent, TMA_Cloud.xCloud.isConnected_User( null ) );
				if(APP.hasKeyboard == false)
					BT_Clk__keyboardBut(indent);
			}

			//////////***************************************************************************************************/
			public static bool doSendReport( string indent, string filename = "" )
			{
				// ret is never reassigned, so the method returns true even when the catch block
				// has logged an exception.
				bool ret = true;
				// Asserts are suppressed while the report is built and sent.
				MyDebug.ignoreAsserts = true;  
				var og_output_real_time = APP.__OutputRealTime;
				try 
				{
					var final_name = "";

					if (APP.isValid( final_name )) 
						final_name = "File: " + final_name + "   "; 

					var text = final_name; 
					// The summary is read and cleared before the cloud call, so the box is empty
					// even if SendBugReport throws.
					var comment = _mySummaryTB.myText;
					_mySummaryTB.myText = ""; 

					MyDebug.DPrint(Global.sprintf( "{0}text entered: {1} ", indent, text ));
					MyDebug.DPrint(Global.sprintf( "{0}UserName: {1} ", indent, MyCntx.Current_Login.UserName ));

					var record_uid = ""; 
					// Sends the login's user name, the summary as the comment, an empty record id
					// and the text built above.
					TMA_Cloud.xCloud.SendBugReport( indent, MyCntx.Current_Login.UserName, comment, record_uid, text );

					APP.__OutputRealTime = false;
					_mySummaryTB?.set__myText( "" );        
					// Only after a send that did not throw is the bug-report form closed through
					// CloseForm_DoPop.
					CloseForm_DoPop( eForms.eForm_BugReport );
				}  // try
				catch (Exception ex) 
				{
					MyDebug.ignoreAsserts = false;
					Global.DumpException_no_Assert( ex, indent );
				}
				// __OutputRealTime ends false on both the success path and the exception path.
				APP.__OutputRealTime = false;
				return ret;
			}


			//////////***************************************************************************************************/
			//////////***************************************************************************************************/
			public static string cleanupNameDir( string dir_name )
			{
				// Trims outer whitespace, then replaces each remaining space with an underscore,
				// so " my dir " becomes "my_dir". A null argument throws.
				dir_name = dir_name.Trim();
				dir_name = dir_name.Replace( ' ', '_' );

				return dir_name;
			}
			//////////***************************************************************************************************/
			//////////***************************************************************************************************/
			public static string cleanupName( string file_name)
			{
				// Only names ending in .tma (case-sensitive) are cleaned; any other name returns
				// null.
				if(file_name.EndsWith( ".tma" ))
				{
					// The name is cut at the first .tma, the stem is trimmed, the extension is
					// added back and spaces are replaced. So " my file .tma" becomes
					// "my_file.tma", and "a.tma.tma" is cut back to "a.tma".
					file_name = file_name.Remove( file_name.IndexOf( ".tma" ) );
					file_name = file_name.Trim();
					file_name += ".tma";
					file_name = file_name.Replace( ' ', '_' );
				}
				else
				{
					file_name = null;
				}
				return file_name;
			}


			//////////***************************************************************************************************/
			public static void BT_Clk__errInfoSendBut( string indent )
			{
				// Nothing is sent here. The message is shown, then eDoNothing and eSendBugReport
				// are queued in that order, so the send runs on a later pass of the to-do queue.
				_this_.TurnMsg_On(indent, "Sending Report");
				APP.addMyToDo( indent, APP.eToDo.eDoNothing );
				APP.addMyToDo( indent, APP.eToDo.eSendBugReport );
			}
			//////////***************************************************************************************************/
			public static void BT_Clk__cancelBut( string indent )
			{
				// Cancel behaves exactly like the back button.
				BT_Clk__backBut( indent );
			}

			//////////***************************************************************************************************/
			// Handlers
			//////////***************************************************************************************************/
			public static void PN_Clk__iconPanel( string indent )
			{
				// An icon panel click uses the shared icon handler.
				doIconButton();
			}
			//////////***************************************************************************************************/
			public static void BT_Clk__connectedBut( string indent )
			{
				// Uses a fresh indent from MyDebug.GetIndent rather than the one passed in.
				doConnectedButton( MyDebug.GetIndent(), _this_.theType );
			}
			//////////***************************************************************************************************/
			public static void PN_Clk__contentPnl( string indent )
			{
			}
			//////////***************************************************************************************************/
			public static void PN_Clk__curFile_Pnl( string indent )
			{
			}
			//////////***************************************************************************************************/
			public static void PN_Clk__buttonPnl( string indent )
			{
			}
			//////////***************************************************************************************************/
			public static void PN_Clk__headerPnl( string indent )
			{
			}
			//////////***************************************************************************************************/
			public static void PN_Clk__mainPnl( string indent )
			{
			}
			//////////***************************************************************************************************/
			public static void PN_Clk__iconWait( string indent )
			{
			}
			//////////***************************************************************************************************/
			public static void BT_Clk__backBut( string indent )
			{
				// Reads _this_.theType, so _this_ must be set when this handler runs; the
				// hamburger handler below has the same need.
				doBackButton( indent, _this_.theType );
			}
			//////////***************************************************************************************************/
			public static void BT_Clk__hamburgerBut( string indent )
			{
				doHamburgerButton( indent, _this_.theType );
			}
			//////////***************************************************************************************************/
			public static void BT_Clk__homeBut( string indent )
			{
				// Home is queued as eOpenHomePage with this form's type instead of navigating
				// immediately.
				APP.addMyToDo( indent, APP.eToDo.eOpenHomePage, _this_.theType );
			}
			//////////***************************************************************************************************/
			public static void BT_Clk__helpBut( string indent )
			{
				doHelpButton( indent, _this_.theType );
			}
			//////////***************************************************************************************************/
			public static void PN_Clk__waitPnl( string indent )
			{
			}
			//////////***************************************************************************************************/
			public static void PN_Clk__msgIcon( string indent )
			{
			}
			//////////***************************************************************************************************/
			public static void PN_Clk__msgPnl( string indent )
			{
			}
			//////////***************************************************************************************************/
			public static void TB_Foc__curFile_TB( string indent )
			{
				MyDebug.DPrint( indent + "focus in textbox: " );
			}
			//////////***************************************************************************************************/
			public static void TB_Unfoc__curFile_TB( string indent )
			{
				MyDebug.DPrint( indent + "unfocus textbox: " );
			}
			//////////***************************************************************************************************/
			public static void ED_Foc__errInfoEditor( string indent )
			{
				MyDebug.DPrint( indent + "focus in editor: " );
				// Focusing the editor turns the keyboard on automatically through Keyboard_AutoOn.
				MyKeyboard.Keyboard_AutoOn(indent);
			}
			//////////***************************************************************************************************/
			public static void ED_Unfoc__errInfoEditor( string indent )
			{
				MyDebug.DPrint( indent + "unfocus editor: " );
			}
			//////////***************************************************************************************************/
			public static void PN_Clk__errInfoPnl( string indent )
			{
			}
			//////////***************************************************************************************************/
			public static void ED_Chngd__errInfoEditor( string indent )
			{
			}
			//////////***************************************************************************************************/
			public static void TB_Chngd__curFile_TB( string indent )
			{
			}
			//////////***************************************************************************************************/
			public static void BT_Clk__keyboardBut( string indent )
			{
				// Also called from doReopenStuff when APP.hasKeyboard is false.
				MyKeyboard.ToggleKeyboard(indent, false );
			}




			//==================================================================================================
			public override void SetKeyboard(string indent, bool on_off)
			{
				// Delegates to the shared MyForms.SetKeyboard with this form.
				MyForms.SetKeyboard(indent, this, on_off);
			}

			//==================================================================================================
			public override bool Click_Handler(string indent, string method_str)
			{
				// found starts true and only the default case clears it. So every listed name
				// reports as handled, even those with empty handlers or no action.
				var found = true;
				MyDebug.DPrint_Output(Global.sprintf("{0} method_str:  '{1}'  ", indent, method_str));

				// Event names are Form_BugReport_ followed by the handler name; a name not listed
				// here returns false to the caller.
				switch (method_str)
				{
					case "Form_BugReport_BT_Clk__forwardBut":
						// Forward goes straight to the shared doForwardButton.
						doForwardButton( indent );
						break;
					case "Form_BugReport_BT_Clk__backBut":
						BT_Clk__backBut( indent );
						break;
					case "Form_BugReport_BT_Clk__cancelBut":
						BT_Clk__cancelBut( indent );
						break;
					case "Form_BugReport_BT_Clk__connectedBut":
						BT_Clk__connectedBut( indent );
						break;
					case "Form_BugReport_BT_Clk__errInfoSendBut":
						BT_Clk__errInfoSendBut( indent );
						break;
					case "Form_BugReport_BT_Clk__hamburgerBut":
						BT_Clk__hamburgerBut( indent );
						break;
					case "Form_BugReport_BT_Clk__helpBut":
						BT_Clk__helpBut( indent );
						break;
					case "Form_BugReport_BT_Clk__keyboardBut":
						BT_Clk__keyboardBut( indent );
						break;
					case "Form_BugReport_BT_Clk__homeBut":
						BT_Clk__homeBut( indent );
						break;
					case "Form_BugReport_ED_Chngd__errInfoEditor":
						ED_Chngd__errInfoEditor( indent );
						break;
					case "Form_BugReport_ED_Foc__errInfoEditor":
						ED_Foc__errInfoEditor( indent );
						break;
					case "Form_BugReport_ED_Unfoc__errInfoEditor":
						ED_Unfoc__errInfoEditor( indent );
						break;
					case "Form_BugReport_PN_Clk__buttonPnl":
						PN_Clk__buttonPnl( indent );
						break;
					case "Form_BugReport_PN_Clk__contentPnl":
						PN_Clk__contentPnl( indent );
						break;
					case "Form_BugReport_PN_Clk__curFile_Pnl":
						PN_Clk__curFile_Pnl( indent );
						break;
					case "Form_BugReport_PN_Clk__errInfoPnl":
						PN_Clk__errInfoPnl( indent );
						break;
					case "Form_BugReport_PN_Clk__headerPnl":
						PN_Clk__headerPnl( indent );
						break;
					case "Form_BugReport_PN_Clk__iconPanel":
						PN_Clk__iconPanel( indent );
						break;
					case "Form_BugReport_PN_Clk__mainPnl":
						PN_Clk__mainPnl( indent );
						break;
					case "Form_BugReport_TB_Chngd__curFile_TB":
						TB_Chngd__curFile_TB( indent );
						break;
					case "Form_BugReport_TB_Foc__curFile_TB":
						TB_Foc__curFile_TB( indent );
						break;
					case "Form_BugReport_TB_Unfoc__curFile_TB":
						TB_Unfoc__curFile_TB( indent );
						break;
					case "Form_BugReport_TB_Foc__summaryTB":
						// Focus on the summary text box turns the keyboard on automatically, as
						// the editor focus handler does.
						MyKeyboard.Keyboard_AutoOn(indent);
						break;
					case "Form_BugReport_LB_Clk__summaryLbl":
						// unused because is label
						break;
					case "Form_BugReport_PN_Clk__summaryPnl":
						break;
					case "Form_BugReport_LB_Clk__errInfoLbl":
						// unused because is label
						break;
					case "Form_BugReport_PN_Clk__checkBoxPnl":
						break;
					case "Form_BugReport_LB_Clk__curFile_Lbl":
						// unused because is label
						break;
					case "Form_BugReport_LB_Clk__curFileName":
						// unused because is label
						break;
					case "Form_BugReport_TB_Unfoc__summaryTB":      
						break;
					case "Form_BugReport_TB_Chngd__summaryTB":      
						break;
					case "Form_BugReport_TB_Unfoc__UserTB":         
						break;
					default: found = false;
						break;
				}
				return found;
			}



			////////**************************************************************************/
			public static void CaptureScreenShot( string indent, string filename = "" )
			{
				// Returns at once when APP.isMAC is set or when no Form_Editor instance exists.
				if(APP.isMAC)
					return;

				try 
				{
					if(Form_Editor._this_ == null)
						return;

					// A filename argument sets the path. Otherwise the default file in the
					// screenshot folder is chosen, and the capture stops if that folder does not
					// exist.
					if(APP.isValid( filename ))
						FileIO.screenShot_png__path = filename;
					else
					{
						FileIO.screenShot_png__path = Path.Combine( MyFileSystem.kTMA_CloudFiles_ScreenShot_Path,
																	 "TMA_ScreenShot.png" );
						if (!Directory.Exists( MyFileSystem.kTMA_CloudFiles_ScreenShot_Path ))
						{
							MyDebug.DPrint_eyeCatcher( Global.sprintf("{0} Folder doesn't exist:  {1}", indent, MyFileSystem.kTMA_CloudFiles_ScreenShot_Path ) );
							return;
						}
					}

					// The top form is drawn and then cached into a bitmap rep that covers its
					// bounds.
					var top_form = getTopInstance( indent );
					var rect = new CGRect(0, 0, top_form.Frame.Width, top_form.Frame.Height);
					top_form.DrawRect(rect);
					var bms = top_form.BitmapImageRepForCachingDisplayInRect(top_form.Bounds);
					top_form.CacheDisplay(top_form.Bounds, bms);

					// The PNG is written to TMA_ScreenShot.png in the Downloads folder under the
					// Personal special folder, which is set here.
					FileIO.screenShot_png__path = Path.Combine( 
						Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.Personal), "Downloads" ),
						"TMA_ScreenShot.png" );

					var FS_png = new FileStream( FileIO.screenShot_png__path, FileMode.Create );

					var BW_png = new BinaryWriter( FS_png);

					NSData dataRepresentation = bms.RepresentationUsingTypeProperties(NSBitmapImageFileType.Png);
					var bytes = new byte[dataRepresentation.Length];
					Marshal.Copy( dataRepresentation.Bytes, bytes, 0, Convert.ToInt32( dataRepresentation.Length ) );

	            MyDebug.DPrint_Output( 
	                      Global.sprintf( "{0}Write screenShot to {1}", indent, FileIO.screenShot_png__path ) );

		        // ImageIO writes one PNG image from the bitmap's CGImage to this URL and finalises
		        // the file on Close.
		        var destination = CGImageDestination.Create(
		                                new NSUrl(FileIO.screenShot_png__path, false), UTType.PNG, 1 );
		        destination.AddImage(bms.CGImage, (CGImageDestinationOptions) null);
		        destination.Close();
				}
				catch ( Exception ex )
				{
					// Any failure is logged without an assert, and the method returns normally.
					Global.DumpException_no_Assert(ex, "");
				}
			}

			//////////**************************************************************************/
			public static void SaveImageToFile( string indent, object _bitmap_image_, string path_filename )
			{
				// Runs only when APP.Debug_BitmapCache is set and one of the Win, Drd or MAC
				// platform flags is set.
				if ( ! APP.Debug_BitmapCache || (!APP.isWin && !APP.isDrd && !APP.isMAC))
					return ;

				try 
				{

					MyDebug.DPrint_Output(Global.sprintf("{0}Save pic to: {1}", indent, path_filename));
					// Relative names go under the Pngs documents folder; Path.Combine returns an
					// absolute path_filename unchanged.
					path_filename = Path.Combine(MyFileSystem.kTMA_MyDocs_Path__Pngs, path_filename);
	            	new FileStream(path_filename, FileMode.Create);
	            	MyDebug.DPrint_Output(Global.sprintf("{0}Write screenShot to {1}",  indent, path_filename) );
			        var destination = CGImageDestination.Create(
			                                new NSUrl(path_filename, false), UTType.PNG, 1 );
			        // CGImageDestination.Create returns null when the destination cannot be made;
			        // that case is logged and ends the call.
			        if (destination == null)  {
						MyDebug.DPrint_Output(Global.sprintf("{0}Destination not created, check pathname {1}", indent, path_filename));
						return;
					} 

					// The object must be an NSImage: any other type throws InvalidCastException,
					// which the catch below logs. Null passes the cast and is reported by the next
					// check.
					var image = (NSImage ) _bitmap_image_;
					if ( _bitmap_image_ == null)
					{
						MyDebug.DPrint_Output(Global.sprintf("{0}_bitmap_image_ not created {1}", indent, path_filename));
						return;
					}
					var cgimage = image.CGImage;

					// An image with no CGImage is logged and nothing is written.
					if (cgimage == null)
					{
						MyDebug.DPrint_Output(Global.sprintf("{0}CGImage not created {1}", indent, path_filename));
						return;
					}

	            	destination.AddImage(cgimage, (CGImageDestinationOptions) null);
	            	destination.Close();
				}

				catch ( Exception ex )
				{
					Global.DumpException_no_Assert(ex,  "");
				}
			}







		}
	}
}
