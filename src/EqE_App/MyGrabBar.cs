using System;
using System.Collections.Generic;
using System.Linq;
using DebugStuff;
using TMA_Cloud;

namespace EqE_App
{
	// =========================================================================
	public class MyGrabBar : MyStack
	{
		// This buttons array is used to store the buttons so copies can be created
		private MyArrayList<MyDiagButton>		myButtonList = new MyArrayList<MyDiagButton>();

		// Colors available for the header bar background colors
		public static MyColor kEditingColor = SysConst.kDef_EditorGB_BackColor;
		/// <summary>
		/// A null secondary colour is stored as-is on every button and the title.
		/// </summary>
		public static MyColor kEditingColor_2 = null;
		public static MyColor kReadOnlyColor = SysConst.kDef_ReadOnly_BackColor;
		public static MyColor kReadOnlyColor_2 = null;
		public static MyColor kSharedMonitorColor = SysConst.kDef_MonitoringGB_BackColor;
		public static MyColor kSharedMonitorColor_2 = null;
		public static MyColor kSharedEditingColor = SysConst.kDef_SharedEditorGB_BackColor;
		public static MyColor kSharedEditingColor_2 = null;
		/// <summary>
		/// The relaxing and sleeping colours are fixed RGBA values, not system defaults. Their
		/// timings are 15 and 60 seconds.
		/// </summary>
		public static MyColor kSharedRelaxingColor = new MyColor(220, 220, 149, 255);
		public static MyColor kSharedSleepingColor = new MyColor(134, 27, 45, 255);
		public static int kSharedSleepingTime_Secs = 60;
		public static int kSharedRelaxingTime_Secs = 15;

		// --------------------------------------
		public MyTextField _myTitle;
		public MyLogicalDiagWinBase _myDiagWinBase;
		public string PageXofY = "";
		private int headerFontSize;
		public bool isMinimized;
		public bool isMaximized;

		public MyFileInfo openFileInfo;
		/// ------------------------------------------------------------------------
		/// <summary>
		/// The Color to show when we are editing this file.
		/// </summary>
		/// <param name="indent"></param>
		/// ------------------------------------------------------------------------
		public void setupEditingColors(string indent)
		{
			// openFileInfo is cleared so that it is filled in again from the file's attributes.
			this.openFileInfo = null;
			setColor(indent, kEditingColor);
			setColor_2(indent, kEditingColor_2);
		}

		/// ------------------------------------------------------------------------
		/// <summary>
		/// The Color to show when we are not allowed to edit this file.
		/// </summary>
		/// <param name="indent"></param>
		/// ------------------------------------------------------------------------
		public void setupReadOnlyColors(string indent)
		{
			this.openFileInfo = null;			// use the file attributes to set the shared state back
			setColor(indent, kReadOnlyColor);		// Not allowed to edit
			setColor_2(indent, kReadOnlyColor_2);	// Not allowed to edit
		}

		/// ------------------------------------------------------------------------
		/// <summary>
		/// The Color to show when we are monitoring but not editing.
		/// so a user can see who has an edit privilege
		/// </summary>
		/// <param name="indent"></param>
		/// ------------------------------------------------------------------------
		public void setupSharedMonitorColors(string indent)
		{
			// Unlike the other colour setups, monitoring keeps openFileInfo as it is.
			this.setColor(indent, kSharedMonitorColor);
			this.setColor_2(indent, kSharedMonitorColor_2);

		}

		/// ------------------------------------------------------------------------
		/// <summary>
		/// The Color to show when we are editing a shared file.
		/// </summary>
		/// <param name="indent"></param>
		/// ------------------------------------------------------------------------
		public void setupSharedEditingColors(string indent)
		{
			MyDebug.DPrint_whereFrom(Global.sprintf("{0} EditedBy: ", indent));
			this.openFileInfo = null;			// force them to get filled in from the file
			setColor(indent, kSharedEditingColor);
			setColor_2(indent, kSharedEditingColor_2);
		}

		// ----------------------------------------------------------------
		// ================================
		// ======= primary color ==========
		// ================================
		// ----------------------------------------------------------------
		/// ------------------------------------------------------------------------
		/// <summary>
		/// Change the primary Color of the Background
		/// </summary>
		/// <param name="indent"></param>
		/// <param name="color"></param>
		/// ------------------------------------------------------------------------
		private void setColor(string indent, MyColor color)
		{
			_myNewButton?.Set_myBackgroundColor(indent, color);
			_myDelButton?.Set_myBackgroundColor(indent, color);
			_myCopyButton?.Set_myBackgroundColor(indent, color);
			_myPrevButton?.Set_myBackgroundColor(indent, color);
			_myNextButton?.Set_myBackgroundColor(indent, color);
			// _myTitle is used without a null check, so the title must exist before any colour
			// setup runs. The constructor creates it first.
			_myTitle._myBackgroundColor = color;
			_mySendToBackBut?.Set_myBackgroundColor(indent, color);
			_myMinButton?.Set_myBackgroundColor(indent, color);
			_myMaxButton?.Set_myBackgroundColor(indent, color);

			_myShareFileButton?.Set_myBackgroundColor(indent, color);
			_myHelpFlagButton?.Set_myBackgroundColor(indent, color);
			// fileInfo must be non-null here, unlike the guarded HandleHeaderColors. The help flag
			// icon is switched on every primary colour change.
			if (this.fileInfo.isHelpFlag)
				MyForms.setButton_icon(indent, this._myHelpFlagButton, Entity.Palm_Flagged);
			else
				MyForms.setButton_icon(indent, this._myHelpFlagButton, Entity.Palm);

			_myEditReqButton?.Set_myBackgroundColor(indent, color);
			_myNotLiveShareButton_RO?.Set_myBackgroundColor(indent, color);
			_myEditOffButton?.Set_myBackgroundColor(indent, color);
			_myHelpButton?.Set_myBackgroundColor(indent, color);
			_myIconButton?.Set_myBackgroundColor(indent, color);

			_myCloseButton?.Set_myBackgroundColor(indent, color);

			// this code made the move and size buttons the same color, but it is not desirable.
			if ( _myCloseButton._myParent != null )
				_myCloseButton._myParent._myBackgroundColor = color;
		}
		// ================================
		// ======= Secondary Color ========
		// ================================
		private void setColor_2(string indent, MyColor color_2)
		{
			// Every button is dereferenced directly here, so all of them must already exist. The
			// constructor creates each one before calling any colour setup.
			_myNewButton._myBackgroundColor_2 = color_2;
			_myDelButton._myBackgroundColor_2 = color_2;
			_myCopyButton._myBackgroundColor_2 = color_2;
			_myPrevButton._myBackgroundColor_2 = color_2;
			_myNextButton._myBackgroundColor_2 = color_2;
			_myTitle._myBackgroundColor_2 = color_2;
			_myMinButton._myBackgroundColor_2 = color_2;
			_mySendToBackBut._myBackgroundColor_2 = color_2;
			_myMaxButton._myBackgroundColor_2 = color_2;

			_myShareFileButton._myBackgroundColor_2 = color_2;
			_myHelpFlagButton._myBackgroundColor_2 = color_2;
			_myEditReqButton._myBackgroundColor_2 = color_2;
			_myNotLiveShareButton_RO._myBackgroundColor_2 = color_2;
			_myEditOffButton._myBackgroundColor_2 = color_2;
			_myHelpButton._myBackgroundColor_2 = color_2;
			_myIconButton._myBackgroundColor_2 = color_2;
			_myCloseButton._myBackgroundColor_2 = color_2;

			// this code made the move and size buttons the same color, but it is not desirable.
			if (_myCloseButton._myParent != null)
				_myCloseButton._myParent._myBackgroundColor_2 = color_2;
		}

		/// ------------------------------------------------------------------------
		/// <summary>
		/// Allow the caller to set an icon on the grab bar's icon button. 
		/// </summary>
		/// <param name="indent"></param>
		/// <param name="icon"></param>
		/// ------------------------------------------------------------------------
		public void setGrabBar_Icon(string indent, MyStack icon)
		{
			// The icon is sized to the icon button, and its click is wired to the edit request.
			// Any previous icon child is removed before the new one is added.
			icon.SetChildSingleNodeSize(indent, new MySize(_myIconButton.myW, _myIconButton.myH));
			icon.ButtonClick_Action = new MyTouches(MyFilePicker.myEditRequest, MyButton.Button_Down);
			icon.ChildFirst();
			_myIconButton.ChildClearAll(indent);					// remove any previous nodes
			_myIconButton.myAddChild(indent, icon, false, -1, false);	// add child at the end of the list
			_myIconButton.MySetIsVisible(indent, true);
		}

		/// ------------------------------------------------------------------------
		/// <summary>
		/// Set the grab bar to show the update paused
		/// </summary>
		/// ------------------------------------------------------------------------
		public void setGrabBar_UpdatePause(string indent, bool paused)
		{

		}

		/// ------------------------------------------------------------------------
		/// <summary>
		/// Toggle the help indicators on the GrabBar.
		/// </summary>
		/// <param name="o">
		/// null
		/// </param>
		/// <returns>eKeyBehavior.DoNothing</returns>
		/// ------------------------------------------------------------------------
		public eKeyBehavior _my_helpButton(object o)
		{
			string indent = Global.__METHOD__("_my_helpButton") + ": ";
			// o must be a MyBase, because a null or other type throws before the enable check.
			var diag = (o as MyBase).Get_myDiagButton();

			// don't do anything if we are disabled
			if (diag != null && !diag.handleEnableCheck(indent, true))
				return eKeyBehavior.DoNothing;
			try
			{
				MyDebug.DPrint(Global.sprintf("{0} here", indent));
				MyForms.TurnMsgs_Off_allForms(indent);
				MyForms.MyFormType theForm = MyForms.getForm(MyForms.eForms.eForm_Editor);
				// just use our list of what is on the header bar. Never reference the Editor, its header bar
				// changes depending on what is enabled by the user and what is edited (shared)	
				if (theForm.helpIsOn)
					theForm.TurnHelp_Off(indent);
				else
					theForm.TurnHelp_On(indent, this.myIconList);

				// make the header show up now
				theForm.refreshHeader(indent);
			}
			catch (Exception e)
			{
				// Failures while toggling help are logged without asserting, and the click still
				// returns DoNothing.
				Global.DumpException_no_Assert(e);
			}
			return eKeyBehavior.DoNothing;
		}

		/// ------------------------------------------------------------------------
		/// <summary>
		/// Get the tool tip button text for this option
		/// </summary>
		/// <param name="indent"></param>
		/// <param name="button"></param>
		/// <param name="color"></param>
		/// <param name="fi"></param>
		/// <param name="getTips"></param>
		/// <param name="my_file"></param>
		/// <param name="edited_by_me"></param>
		/// <param name="tc"></param>
		/// <param name="the_HelpFlagButton"></param>
		/// <param name="the_myCallButton"></param>
		/// <param name="the_myMuteButton"></param>
		/// <param name="the_ShareFileButton"></param>
		/// <param name="the_NotLiveShareButton_RO"></param>
		/// <param name="the_EditReqButton"></param>
		/// <param name="the_EditOffButton"></param>
		/// <param name="debug_this"></param>
		/// <returns></returns>
		/// ------------------------------------------------------------------------
		public static MyButtonTip.ToolTip_Contents getButtonTip_for(string indent, MyDiagButton button, MyColor color, MyFileInfo fi, bool getTips,
			bool my_file, bool edited_by_me, MyButtonTip.ToolTip_Contents tc,
			MyDiagButton the_HelpFlagButton,
			MyDiagButton the_myCallButton,
			MyDiagButton the_myMuteButton,
			MyDiagButton the_ShareFileButton,
			MyDiagButton the_NotLiveShareButton_RO,
			MyDiagButton the_EditReqButton,
			MyDiagButton the_EditOffButton,
			bool debug_this)
		{
			string[] top_10;
			// Buttons are matched by reference against the instances passed in. A button that
			// matches none of them returns tc unchanged. The call and mute arguments are never
			// compared here, so passing null for them is harmless.
			if (button == the_HelpFlagButton)
			{
				// The help flag is marked disconnected for unshared files, but its general
				// explanation in strs_1 is still filled in either way.
				if (!fi.isShared)
				{
					tc.disconnected = true;
					if (getTips)
					{
						tc.strs = MyForms.createToolTips("Disabled:",
						fi.FileName + " is not shared.",  // $$LOC
						"", "", "", "", "", "");

					}

				}
				if (getTips)
				{
					tc.strs_1 = MyForms.createToolTips("When shared, this Raised Hand flag can be set ",
					"to get the attention of your teacher/tutor.",
					"", "", "", "", "", "");

				}
			}

			else if (button == the_ShareFileButton)
			{
				// first determine if we are showing warnings due to the disabled state
				if (debug_this)
				{
					MyDebug.DPrint(Global.sprintf("{0} ShareFileButton: {1}", indent, button.namedPtr));
				}
				// =========  Get Disabled Tip  ==========
				// 
				top_10 = MyForms.Form_Register.getTopOfShareFile_List();	// $$LOC
				// A file that is already shared, or is a MyDocs file, gets no disabled tip. Only
				// files outside the shareable local directory are disabled here.
				if (fi.isShared || fi.isMyDocsFile)	// File has been shared already or is a special mydocs file
				{
					if (debug_this)
					{
						MyDebug.DPrint(Global.sprintf("{0} is shared ShareFileButton: {1}", indent, button.namedPtr));
					}
				}

				else if (!fi.isInShareableLocalDir)
				{
					// Not in the right dir
					tc.disabled = true;
					tc.color = SysConst.kDef_Button_Disabled_FontColor;
					if (getTips)
						tc.strs = MyForms.createToolTips("Disabled: ",
						"", "", "", "", "", "", "");

				}


				// ========  Get Active Tip
				if (getTips)
				{
					tc.strs_1 = MyForms.createToolTips("File Sharing (called ShareFile) is valid for files in the ",
					"", "", "", "", "", "", "");
					tc.stack_1 = MyForms.setTxt_Icons_MyStk(indent, "  [ ", Entity.kDir_Ent, " " + MyCntx.Current_Login.NickName
					+ " ] folder only.");
					tc.strs_2 = MyForms.createToolTips(
					"Setting this flag will share the file.",
					fi.FileName + " can then be accessed by the users that ",
					"", "", "", "", "", "");
					// can be done by the users that 
					tc.stack_2 = MyForms.setTxt_Icons_MyStk(indent, "  are in the [", Entity.ShareFile_lg, " ShareFile ] list. on the [ ", Entity.Contacts_lg,
						" ] page.");

					tc.strs_3 = MyForms.createToolTips("Users who have access to this file", "", "", "", "", "", "", "");
					tc.stack_3 = MyForms.setTxt_Icons_MyStk(indent, "  will find them in their [", Entity.ShareFile_lg, " ShareFile ] folder.");
				}

				// At most the first three names of the share list are shown. Missing entries
				// become empty strings, so a list of one name leaves two blank lines.
				if (APP.isValid(top_10))
				{
					if (getTips)
						// $$LOC
						tc.strs_4 = MyForms.createToolTips("Some users we have given access to these files:",
						top_10.Length >= 1 ? top_10[0] : "",
						top_10.Length >= 2 ? top_10[1] : "",
						top_10.Length >= 3 ? top_10[2] : "",
						"", "", "", "");
				}

			}//endif(button == the_ShareFileButton)

			else if (button == the_NotLiveShareButton_RO)
			{
				// Live sharing isn't available for this volume or folder
				tc.disabled = true;
				tc.color = SysConst.kDef_Button_Disabled_FontColor;
				if (getTips)
					tc.strs = MyForms.createToolTips("Live-Share feature not available for these files.", "Always Disabled for files not in the ",
					"", "", "", "", "", "");

				if(getTips)
				tc.stack_1 = MyForms.setTxt_Icons_MyStk(indent, "  [ "
					, Entity.kDir_Ent, " " + MyCntx.Current_Login.NickName + " ] folder ");
			}
			else if (button == the_EditOffButton)
			{
				// $$LOC everything to end
				if (!fi.isShared)	// this file is not shared already
				{
					tc.disconnected = true;

				}
				else if (my_file)
				{
					tc.disconnected = true;
				}
				else
				{
					if (!edited_by_me)
					{
						tc.disconnected = true;
					}
					else
					{
						if (getTips)
						{
							tc.strs = MyForms.createToolTips(fi.FileName + " is shared.", "", "", "", "", "", "", "");

						}
					}
					if (getTips)
					{
						tc.strs_1 = MyForms.createToolTips("When shared, this button will remove our edit ",
						"privilege and be granted back to the file owner.",
						"", "", "", "", "", "");
					}
				}
			}
			else if (button == the_EditReqButton)
			{
				// $$LOC everything to end
				if (debug_this)
				{
					MyDebug.DPrint(Global.sprintf("{0} _myEditReqButton state: {1}", indent, button.namedPtr));
				}
				// =========  Get Disabled Tip  ==========
				// 
				if (!fi.isShared)	// this file is not shared already
				{
					tc.disconnected = true;
					if (debug_this)
					{
						MyDebug.DPrint(Global.sprintf("{0} _myEditReqButton not connected: {1}", indent, button.namedPtr));
					}
				}
				else if (edited_by_me)
				{
					if (debug_this)
					{
						MyDebug.DPrint(Global.sprintf("{0} _myEditReqButton is disabled: ", indent));
					}
					tc.disabled = true;
					tc.color = SysConst.kDef_Button_Disabled_FontColor;
					if (getTips)
						// $$LOC
						tc.strs = MyForms.createToolTips("Disabled: ",
						fi.FileName + " is not shared.", "", "", "", "", "", "");

					// ========  Get Active Tip
					if (getTips)
					{
						// $$LOC
						tc.strs_1 = MyForms.createToolTips("When shared, this button will grant our edit ",
						"privilege. It is automatically granted on request.",
						"", "", "", "", "", "");
					}
				}
				// Finish updating the tips
				else if (getTips)
				{
					if (my_file)
					{
						if (!edited_by_me)
						{
							// $$LOC
							tc.strs = MyForms.createToolTips(fi.FileName + " is shared.",
							"This button will set the",
							"edit privilege back to ourselves.", "", "", "", "", "");
						}
						else
						{
							tc.strs = MyForms.createToolTips(fi.FileName + " is shared.",
							"When shares, this button will ",
							"turn off our edit privilege.", "", "", "", "", "");
						}
					}
					else
					{
						// $$LOC
						tc.strs = MyForms.createToolTips(fi.FileName + " is shared.",
						"This button will grant our edit privilege. ",
						"It is automatically granted on request.", "", "", "", "", "");
					}
				}
			}
			return tc;
		}

		/// ------------------------------------------------------------------------
		/// <summary>
		/// make the tool tips for the grab bar buttons
		/// </summary>
		/// <param name="indent"></param>
		/// <param name="button"></param>
		/// <param name="color"></param>
		/// <param name="getTips"></param>
		/// <returns></returns>
		/// ------------------------------------------------------------------------
		public MyButtonTip.ToolTip_Contents onToolTip_state_GB(string indent, MyDiagButton button, MyColor color, bool getTips)
		{
			bool debug_this = false;
			// When there is no file info, a default tooltip is returned with no disabled flag and
			// no strings.
			MyButtonTip.ToolTip_Contents tc = new MyButtonTip.ToolTip_Contents(indent, button);
			MyFileInfo fi = this.fileInfo;
			if (fi == null)
				return tc;
			bool readOnly = fi.isReadOnly() || APP.isPhone_ReadOnly;
			bool shareable = fi.isInShareableLocalDir || fi.isShared;
			if (debug_this)
			{
				MyDebug.DPrint_Output(Global.sprintf("{0} fi's                      dir: {1}       button: {2}",
					indent, fi.parent.Nickname, button.namedPtr));
				MyDebug.DPrint_Output(Global.sprintf("{0} fi's fi.isInShareableLocalDir: {1}   ",
					indent, fi.isInShareableLocalDir));
				MyDebug.DPrint_Output(Global.sprintf("{0} fi's              fi.isShared: {1}   ",
					indent, fi.isShared));
				MyDebug.DPrint_Output(Global.sprintf("{0} fi's            fi.isReadOnly: {1}   ",
					indent, fi.isReadOnly()));
			}
			// Page navigation controls
			var file = Get_myPageDiag();
			// When no page diagram is found, no button-specific state is filled in and tc is
			// returned as constructed.
			if (file != null)
			{
				file.PagesWithAnswerMarked(indent, out int answer_markings_on_page);
				if (debug_this)
				{
					MyDebug.DPrint(Global.sprintf("{0} here A.1:  {1}   for {2}",
					indent, color, button.namedPtr));
				}
				// The page count used throughout this method comes from PagesWithAnswerMarked, and
				// anything above one counts as multi-page. For example, with 3 pages, Prev is
				// disabled at index 0 and Next at index 2.
				bool multiPage = answer_markings_on_page > 1;
				bool my_file = fi.Owner == MyCntx.Current_Login.UserName;
				bool edited_by_me = true;
				// An empty EditedBy counts as edited by the current user. Edit privilege is
				// treated as lost only when another user name is recorded.
				if (APP.isValid(this.fileInfo.EditedBy) && this.fileInfo.EditedBy != MyCntx.Current_Login.UserName)
				{
					edited_by_me = false;
				}
				String title = this.fileInfo.FileName;

				if (button == _myPrevButton || button == _myNextButton)
				{
					string direction = "previous";
					if (button == _myNextButton)
						direction = "next";

					if (!multiPage)
					{
						tc.disabled = true;
						tc.color = SysConst.kDef_Button_Disabled_FontColor;
						tc.strs = MyForms.createToolTips("Disabled:", "", "", "", "", "", "", "");
						// we are multi page, but maybe the first page and trying for previous
					}
					else if ((button == _myPrevButton && file.curPageIdx == 0)
						|| (button == _myNextButton && file.curPageIdx == answer_markings_on_page - 1))
					{
						tc.disabled = true;
						tc.color = SysConst.kDef_Button_Disabled_FontColor;
						if (getTips)
						{
							tc.strs = MyForms.createToolTips("Disabled:", "", "", "", "", "", "", "");
						}
					}

					if (getTips)
					{
						tc.strs_1 = MyForms.createToolTips("Navigates to the " + direction + " page",
							"next pages for multi-page files.",
							fi.FileName + " has " + answer_markings_on_page + " pages.",
							"", "", "", "", "");
					}
				}
				else if (button == _myHelpFlagButton || button == _myShareFileButton
				|| button == _myNotLiveShareButton_RO
				|| button == _myEditReqButton 
				|| button == _myEditOffButton)
				{
					// ======================================
					// colorHeaderBar_for_ShareFile_Buttons
					// ======================================
					return getButtonTip_for(indent, button, color, fi, getTips, my_file, edited_by_me, tc,
						_myHelpFlagButton,
						null,
						null,
						_myShareFileButton,
						_myNotLiveShareButton_RO,
						_myEditReqButton,
						_myEditOffButton,
						debug_this);
				}
				// ---------------------------
				else if (button == _myNewButton
				|| button == _myDelButton
				|| button == _mySendToBackBut
				|| button == _myCopyButton)
				{
					// For shared files, edit privilege decides the state and the read-only check
					// in the next branch is not consulted. A shared file that is also read-only
					// still follows the EditedBy rule.
					if (fi.isShared)   // file is shared, look for write privilege
					{
						if (!edited_by_me)
						{
							// read only, disable some buttons
							tc.disabled = true;
							tc.color = SysConst.kDef_Button_Disabled_FontColor;
							if (getTips)
							{

								tc.strs = MyForms.createToolTips("Disabled:", fi.FileName + " is a shared file.",
									"We can request edit privilege using", "", "", "", "", "");
								tc.stack_1 = MyForms.setTxt_Icons_MyStk(indent, "the Request Edit button [ ", Entity.EditReq, " ] on the right");

								tc.strs_2 = MyForms.createToolTips("side of the file's header bar.", "", "", "", "", "", "", "");
							}


						}
						else
						{
							if (getTips)
							{
								// read only (ownership)
								tc.strs = MyForms.createToolTips(fi.FileName + " is a shared file that we", "currently have edit privilege.",
									"The Edit privilege can be turned off using", "", "", "", "", "");
								tc.stack_1 = MyForms.setTxt_Icons_MyStk(indent, "the Edit-Off button [ ", Entity.EditOff_lg, " ] on the ");
								tc.strs_2 = MyForms.createToolTips("right side of the file's header bar.", "", "", "", "", "", "", "");
							}


						}

						// On a shared file, Delete is additionally disabled when there is only one
						// page, so the last page cannot be removed even with edit privilege.
						if (button == _myDelButton)
						{
							if (!multiPage)
							{
								tc.disabled = true;
								tc.color = SysConst.kDef_Button_Disabled_FontColor;
								if (getTips)
								{
									tc.strs_3 = MyForms.createToolTips("Delete button Disabled:",
									"Not allowed to delete the last page of a file. ",
									"", "", "", "", "", "");
								}
							}
							if (getTips)
							{
								tc.strs_4 = MyForms.createToolTips("Delete the current page of a multi-page file.",
								"", "", "", "", "", "", "");
							}
						}
						// Within the shared branch, these tips replace tc.strs unconditionally,
						// even when getTips is false. That overwrites the privilege text set above
						// for these three buttons.
						if (button == _myNewButton)
						{
							tc.strs = MyForms.createToolTips("Insert button:", "Inserts a new page at", "the end of this file.", "", "", "", "", "");
						}
						if (button == _myCopyButton)
						{
							tc.strs = MyForms.createToolTips("Copy button:", "Copy the current page", "and insert after it.", "", "", "", "", "");
						}
						if (button == _mySendToBackBut)
						{
							tc.strs = MyForms.createToolTips("Send this file back one level.", "", "", "", "", "", "", "");
						}

					} // end ownership check

					// if the file is readonly, maybe for writing, everything is the same
					// read Only so disable all but new and delete buttons
					else if (readOnly)
					{
						
						tc.disabled = true;
						tc.color = SysConst.kDef_Button_Disabled_FontColor;
						if (getTips)
						{
							tc.strs = MyForms.createToolTips(fi.FileName + " is read only."
								, "", "", "", "", "", "", "");
						}
					}
					else
					{
						if (getTips)
						{
							if (button == _myDelButton)
							{
								get_del_key_ToolTip_Contents(indent, tc, multiPage);
							}
							if (button == _myNewButton)
							{
								tc.strs = MyForms.createToolTips("Insert button:", "Inserts a new page at", "the end of this file.", "", "", "", "", "");
							}
							if (button == _myCopyButton)
							{
								tc.strs = MyForms.createToolTips("Copy button:", "Copy the current page", "and insert after it.", "", "", "", "", "");
							}
							if (button == _mySendToBackBut)
							{
								tc.strs = MyForms.createToolTips("Send this file back one level.", "", "", "", "", "", "", "");
							}
						}

					}
				}
			}
			if (debug_this)
			{
				MyDebug.DPrint(Global.sprintf("{0} return {1}   for {2}",
					indent, color, button.namedPtr));
			}

			return tc;
		}//endmethod onToolTip_state_GB

		/// ------------------------------------------------------------------------
		/// <summary>
		/// Fill in the tool tip contents for the delete page button
		/// </summary>
		/// <param name="indent"></param>
		/// <param name="tc"></param>
		/// <param name="multiPage"></param>
		/// ------------------------------------------------------------------------
		public void get_del_key_ToolTip_Contents(string indent, MyButtonTip.ToolTip_Contents tc, bool multiPage)
		{
			// A single-page file disables Delete. The general description in strs_2 is set whether
			// or not the button is disabled.
			if (!multiPage)
			{
				tc.disabled = true;
				tc.color = SysConst.kDef_Button_Disabled_FontColor;
				tc.strs = MyForms.createToolTips("Disabled:", "", "", "", "", "", "", "");
				tc.strs_1 = MyForms.createToolTips("Not allowed to delete the last page of a file. ", "", "", "", "", "", "", "");
			}
			tc.strs_2 = MyForms.createToolTips("Delete the current page of a multi-page file.",
			"", "", "", "", "", "", "");
		}
		// ==============================

		public MyLinkedList<MyForms.MyFormType.Help_EntText> myIconList = new MyLinkedList<MyForms.MyFormType.Help_EntText>("");

		// ==============================
		public MyDiagButton _myShareFileButton;
		public MyDiagButton _myHelpFlagButton;
		public MyDiagButton _myEditReqButton;
		public MyDiagButton _myNotLiveShareButton_RO;
		public MyDiagButton _myEditOffButton;
		public MyDiagButton ___myIconButton;
		/// <summary>
		/// _myIconButton is a plain accessor over ___myIconButton, and both names refer to the same
		/// button.
		/// </summary>
		public MyDiagButton _myIconButton { get { return ___myIconButton; } set { ___myIconButton = value; } }
		public MyDiagButton _myMinButton;
		public MyDiagButton _mySendToBackBut;
		public MyDiagButton _myMaxButton;
		public MyDiagButton _myCloseButton;
		public MyDiagButton _myHelpButton;

		public MyDiagButton _myPrevButton;
		public MyDiagButton _myNextButton;
		public MyDiagButton _myRestoreButton;//restoring from maximize{default}
		// hidden, for edit mode
		public MyDiagButton _myNewButton;
		public MyDiagButton _myDelButton;
		public MyDiagButton _myCopyButton;

		// =================================================
		#region ----- refreshMethods -----
		/// ------------------------------------------------------------------------
		/// <summary>	
		/// This panel is already big enough to show the page name and the
		/// button bar when the file is not main page or it is shared.
		/// </summary>
		/// <param name="indent"></param>
		/// <param name="_this_"></param>
		/// <param name="_name"></param>
		/// <param name="rect"></param>
		/// <param name="title"></param>
		/// <param name="isMultiPage"></param>
		/// <param name="drag_allowed"></param>
		/// <param name="fi"></param>
		/// ------------------------------------------------------------------------
		public MyGrabBar(string indent, MyLogicalDiagWinBase _this_, string _name, MyRectangle rect,
			String title = " ", bool isMultiPage = false,
			bool drag_allowed = true, MyFileInfo fi = null)
			: base(indent, "grab_bar", new MyRectangle(rect ?? new MyRectangle(1, 1), null),
			true, eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Center)
		{
			// ------------------
			this.fileInfo = fi;
			_myDiagWinBase = _this_;
			// Any window carrying a grab bar takes its drag setting from this argument, which
			// defaults to true.
			_this_.dragAllowed = drag_allowed;		//any grabbar is draggable
			Set_fixed_Height(indent, SysConst.kDef_GrabBar_Height);  // we cant set the height do to font settings
			// The GrabBar type bit lets copy operations recognise this stack.
			myType.SetBit(bClassType.myGrabBar);	//flag it as GrabBar, ref Copy to pick things up.
			setMatchedSib_Width();
			myMargins = new MySize(4, 0);
			myInnerMargins = new MySize(3, 0);

			// Buttons are square and 4 smaller than the bar height. For example, a bar height of
			// 30 gives 26 by 26 buttons.
			int buttonWidth = SysConst.kDef_GrabBar_Height - 4;

			headerFontSize = SysConst.kDef_GrabBar_FontSize;
			_myBackgroundColor = SysConst.kDef_GrabBar_BackColor;
			LB_NamedPtr = _name;
			// if no title is provided we use a space to force a line on the
			// grabbar.  A circular object has problems with the way TextField Resizes
			// and sets verticalAlign correctly
			MyXml panelXml = new MyXml(ML.mrow(ML.mstring(title, MyAttrs.attr___my_matched_h()),
					MyAttrs.attr___my_justify()));
			_myTitle = new MyTextField(indent, _name, panelXml, null, true,
					new MyTouches(APP.DoNothing, APP.DoNothing));
			_myTitle.setIsStretched_w();
			_myTitle.SetChildren_Font(indent, eFontType.None);
			_myTitle.SetChildren_FontSize(indent, headerFontSize);


			// --- MyDiag TouchButtons ----
			// draw top of window for moving and FilePicker Buttons.  Later we add more buttons
			// for the specific windows.

			//New{Page}, Delete{Page}, Previous{Page}, Next{Page}
			//PrevPageBut, NextPageBut, NewPageBut, DelPageBut, CopyPageBut,
			_myShareFileButton = MyFilePicker.MakeShareFileButton(indent, fi, buttonWidth, MyFilePicker.mySetShareFileBut_GB);
			_myHelpFlagButton = MyFilePicker.MakeHelpFlagButton(indent, fi, buttonWidth, MyFilePicker.mySetHelpFlagBut_GB);
			_myEditReqButton = MyFilePicker.MakeEditReq_Button(indent, fi, buttonWidth);
			_myEditReqButton.onToolTip_state_func = onToolTip_state_GB;
			_myNotLiveShareButton_RO = MyFilePicker.MakeLiveShare_Not_But(indent, fi, buttonWidth);
			_myNotLiveShareButton_RO.setFontColor_recurse(indent, SysConst.kDef_Button_Disabled_FontColor);
			_myEditOffButton = new MyDiagButton(indent, new MyXml(ML.mo(Entity.EditOff)),
				"EditOff", new MyRectangle(10, buttonWidth)	//let Width Expand
				, new MyTouches(MyFilePicker.myEditOff, MyButton.Button_Down));
			_myEditOffButton.setDocked_Right();
			_myEditOffButton._myBackgroundColor = SysConst.kDef_GrabBar_BackColor;
			_myEditOffButton.myToolTips = MyForms.createToolTips("Turn off my Edit ", "privilege for this file.", "", "", "", "", "", "");
			_myEditOffButton.onToolTip_state_func = onToolTip_state_GB;
			//====================================
			_myHelpButton = new MyDiagButton(indent, new MyXml(ML.mo(Entity.Help)),
				"HelpBut", new MyRectangle(10, buttonWidth)	//let Width Expand
				, new MyTouches(_my_helpButton, MyButton.Button_Down));
			_myHelpButton.setDocked_Right();
			_myHelpButton._myBackgroundColor = SysConst.kDef_GrabBar_BackColor;
			_myHelpButton.myToolTips = MyForms.createToolTips("", "", "", "", "", "", "", "");

			// Make the file icon button right-docked
			_myIconButton = MyFilePicker.MakeGB_IconButton(indent, fi, buttonWidth);
			_myIconButton.helpTip = "This is the icon of the current Editor of the file.";
			_myIconButton.myToolTips = MyForms.createToolTips("This is the icon of the ", "current Editor of the file.", "", "", "", "", "", "");
			_myIconButton.onToolTip_state_func = onToolTip_state_GB;

			// send to back button
			_mySendToBackBut = new MyDiagButton(indent, new MyXml(ML.mo(Entity.SendBack)),
				"SendBack", new MyRectangle(10, buttonWidth)
				, new MyTouches(_my_SendBack, MyButton.Button_Down));
			_mySendToBackBut.setDocked_Right();
			_mySendToBackBut._myBackgroundColor = SysConst.kDef_GrabBar_BackColor;
			_mySendToBackBut.setBorderType(eBorderType.none);
			_mySendToBackBut.helpTip = "Send file back one level.";

			_myMinButton = new MyDiagButton(indent, new MyXml(ML.mo(Entity.Minimize)),
			"Min", new MyRectangle(10, buttonWidth)
				, new MyTouches(_my_Minimize, MyButton.Button_Down));
			_myMinButton.setDocked_Right();
			_myMinButton._myBackgroundColor = SysConst.kDef_GrabBar_BackColor;
			_myMinButton.setBorderType(eBorderType.none);

			MyXml maximize = new MyXml(ML.mo(Entity.Maximize));
			/////
			_myMaxButton = new MyDiagButton(indent, maximize,
			"Max", new MyRectangle(10, buttonWidth)
				, new MyTouches(_my_Max, MyButton.Button_Down));
			_myMaxButton.setDocked_Right();

			_myRestoreButton = new MyDiagButton(indent, new MyXml(ML.mo(Entity.Restore)),
			"Restore", new MyRectangle(20, buttonWidth)
				, new MyTouches(_my_Max, MyButton.Button_Down));
			_myRestoreButton.setDocked_Right();

			_myMaxButton._myBackgroundColor = SysConst.kDef_GrabBar_BackColor;
			_myMaxButton.setBorderType(eBorderType.none);

			// close button
			_myCloseButton = new MyDiagButton(indent, new MyXml(ML.mo(Entity.Close)),
			"Cls", new MyRectangle(10, buttonWidth)
				, new MyTouches(_my_Close, MyButton.Button_Down));
			_myCloseButton.setDocked_Right();
			_myCloseButton._myBackgroundColor = SysConst.kDef_GrabBar_BackColor;
			_myCloseButton.setBorderType(eBorderType.none);

			// used by MyPagePicker also.
			// "New","Delete","Previous","Next", "<[++]>", "[--]", "[**]", "[?]"
			// used by MyFilePicker and sometimes it just displays a blank place
			_myPrevButton = null;
			_myNewButton = null;
			_myDelButton = null;
			_myCopyButton = null;
			_myNextButton = null;

			_myPrevButton = new MyDiagButton(indent, new MyXml(ML.mo(Entity.But_Back)),
				"Prev", SysConst.kDef_PageNavButtons_Rect, new MyTouches(_my_Prev, MyButton.Button_Down));
			_myPrevButton.SetHelpTip("Goto previous page");

			_myNextButton = new MyDiagButton(indent, new MyXml(ML.mo(Entity.But_Next)),
			"Next", SysConst.kDef_PageNavButtons_Rect, new MyTouches(_my_Next, MyButton.Button_Down));
			_myNextButton.SetHelpTip("Goto next page");

			_myNewButton = new MyDiagButton(indent, new MyXml(ML.mo(Entity.NewPage)),
				"New", new MyRectangle(20, SysConst.kDef_PageNavButtons_H),
				new MyTouches(_my_NewPage, MyButton.Button_Down));
			_myNewButton.SetHelpTip("Create new page");

			_myDelButton = new MyDiagButton(indent, new MyXml(ML.mo(Entity.DelPage)),
				"Del", new MyRectangle(20, SysConst.kDef_PageNavButtons_H),
				new MyTouches(_my_Del, MyButton.Button_Down));
			_myDelButton.SetHelpTip("Delete current page");

			_myCopyButton = new MyDiagButton(indent, new MyXml(ML.mo(Entity.CopyPage)),
				"Cpy", new MyRectangle(20, SysConst.kDef_PageNavButtons_H),
				new MyTouches(_my_Copy, MyButton.Button_Down));
			_myCopyButton.SetHelpTip("Copy current page");

			_myNextButton.onToolTip_state_func = onToolTip_state_GB;
			_myPrevButton.onToolTip_state_func = onToolTip_state_GB;
			_myNewButton.onToolTip_state_func = onToolTip_state_GB;
			_myDelButton.onToolTip_state_func = onToolTip_state_GB;
			_myCopyButton.onToolTip_state_func = onToolTip_state_GB;

			_mySendToBackBut.onToolTip_state_func = onToolTip_state_GB;
			_myHelpFlagButton.onToolTip_state_func = onToolTip_state_GB;
			_myShareFileButton.onToolTip_state_func = onToolTip_state_GB;
			// =============
			HandleHeaderColors(indent, true);
			// =============

			_myEditReqButton.SetHelpTip(MyForms.kTT_EditReq);
			_myEditOffButton.SetHelpTip("Give up edit privilege");
			_myIconButton.SetHelpTip("This is the icon of the current Editor of the file.");
			_mySendToBackBut.SetHelpTip("Send this file back one level");

			_myMinButton.SetHelpTip("Minimize the current file");
			_myMaxButton.SetHelpTip("Maximize the current file");
			_myCloseButton.SetHelpTip("Close the current file");

			// call the specific method to setup the GrabBar
			MyGrabBar.setupGrabBarButtons(indent, _myShareFileButton, new MySize(buttonWidth, buttonWidth));
			setupGrabBarButtons(indent, _myHelpFlagButton, new MySize(buttonWidth, buttonWidth));
			setupGrabBarButtons(indent, _myEditReqButton, new MySize(buttonWidth, buttonWidth));
			setupGrabBarButtons(indent, _myNotLiveShareButton_RO, new MySize(buttonWidth, buttonWidth));
			setupGrabBarButtons(indent, _myEditOffButton, new MySize(buttonWidth, buttonWidth));
			setupGrabBarButtons(indent, _myHelpButton, new MySize(buttonWidth, buttonWidth));
			setupGrabBarButtons(indent, _myIconButton, new MySize(buttonWidth, buttonWidth));
			setupGrabBarButtons(indent, _myMinButton, new MySize(buttonWidth, buttonWidth));
			setupGrabBarButtons(indent, _mySendToBackBut, new MySize(buttonWidth, buttonWidth));
			setupGrabBarButtons(indent, _myMaxButton, new MySize(buttonWidth, buttonWidth));
			setupGrabBarButtons(indent, _myCloseButton, new MySize(buttonWidth, buttonWidth));
			setupGrabBarButtons(indent, _myPrevButton, new MySize(buttonWidth, buttonWidth));
			setupGrabBarButtons(indent, _myNewButton, new MySize(buttonWidth, buttonWidth));
			setupGrabBarButtons(indent, _myDelButton, new MySize(buttonWidth, buttonWidth));
			setupGrabBarButtons(indent, _myCopyButton, new MySize(buttonWidth, buttonWidth));
			setupGrabBarButtons(indent, _myNextButton, new MySize(buttonWidth, buttonWidth));

			bool noRecalc = true;
			bool noRefresh = true;
			// The constructor skips recalc and refresh, leaving the first full layout to the
			// owner.
			setupGrabBarLayout(indent, noRecalc, noRefresh);

			// titleLayer moved in from MyPageControl
			setBorderType(eBorderType.Bottom);
		}

		/// ------------------------------------------------------------------------
		/// <summary>
		/// clear the grab bar of all buttons.  Doesn't clear the title which must
		/// be cleared separately
		/// </summary>
		/// <param name="indent"></param>
		/// ------------------------------------------------------------------------
		public void ClearGrabBar(string indent)							//all buttons
		{
			_myCloseButton?.MySetIsVisible(indent, false);
			_myPrevButton?.MySetIsVisible(indent, false);
			_myNextButton?.MySetIsVisible(indent, false);
			_myMaxButton?.MySetIsVisible(indent, false);
			_myMinButton?.MySetIsVisible(indent, false);
			_mySendToBackBut?.MySetIsVisible(indent, false);
			_myNewButton?.MySetIsVisible(indent, false);
			_myDelButton?.MySetIsVisible(indent, false);
			_myCopyButton?.MySetIsVisible(indent, false);

			_myShareFileButton?.MySetIsVisible(indent, false);
			_myHelpFlagButton?.MySetIsVisible(indent, false);
			_myEditReqButton?.MySetIsVisible(indent, false);
			_myNotLiveShareButton_RO?.MySetIsVisible(indent, false);
			_myEditOffButton?.MySetIsVisible(indent, false);
			_myIconButton?.MySetIsVisible(indent, false);

			// remove everything from the MyNode linked list
			// and the Display linked list
			this.ClearList(indent, false);	// keep default
		}

		/// ------------------------------------------------------------------------
		/// <summary>
		/// Add any button to the help icon list when they aren't added to the UI
		/// </summary>
		/// <param name="but"></param>
		/// ------------------------------------------------------------------------
		public void AddToIconList(MyDiagButton but)
		{
			var ent_pr = but.GetChild_myNode()?.getMyEntity();
			// A button enters the help list only if it has an entity icon or a help tip. A button
			// with neither is skipped silently.
			if ((ent_pr != null) || APP.isValid(but.helpTip))
				myIconList.Add(new MyForms.MyFormType.Help_EntText(ent_pr, but.helpTip));
		}

		/// ------------------------------------------------------------------------
		/// <summary>
		/// Provides cascaded buttons for the mytype of the file.
		/// </summary>
		/// ------------------------------------------------------------------------
		public void LoadButtonsCascaded(string indent)
		{
			MyFileInfo fi = this.fileInfo;
			bool multiPage = false;
			const bool noRecalc = false;     // they are adding more anyway
			MyDebug.DPrint_Output(Global.sprintf("{0} file: {1}", indent, fi.ToString()));

			MyPageDiag file = LoadButtons_common(indent, out bool isMultiPage);
			if (file != null)
			{
				bool hide_buttons = fi.isReadOnly() || APP.isPhone_ReadOnly;
				bool shareable = fi.isInShareableLocalDir || fi.isShared;
				// This is a shared file already set up
				if (fi.isShared)
				{
					MyDiagButton but = _myHelpFlagButton;
					// The help flag button is shown only for files that are already shared.
					myAddChild(indent, but, false);
					but?.MySetIsVisible(indent, true);
				}

				// ==================
				LoadButtons_title(indent, shareable);
				// ==================

				if (fi.Owner == MyCntx.Current_Login.UserName)
				{
					ML.EntityPair shareFileButton_ent = MyFilePicker.getShareFileBut_ent(indent, fi);
					MyForms.setButton_icon(indent, this._myShareFileButton, shareFileButton_ent);
					MyDiagButton but = _myShareFileButton;
					myAddChild(indent, but, false);
					but.MySetIsVisible(indent, true);
				}

				// now allow the this user icon to show
				if (fi.isShared)
				{
					// The editor icon is rebuilt on each load, so it follows the current editor
					// recorded for the file.
					setGrabBar_Icon(indent, APP.getIcon(indent, fi));	// add a child icon to the grabbar

					MyDiagButton but = _myIconButton;
					// The parent check prevents adding a button twice when it is still attached
					// from an earlier layout.
					if (but._myParent == null)
						myAddChild(indent, but);
					but.MySetIsVisible(indent, true);
				}

				// ==================
				if (multiPage == false)//SingleLayerPage
				{
					// this is shown in cascaded mode only
					MyDiagButton but = _myMaxButton;
					if (but._myParent == null)
						myAddChild(indent, but);
					but.MySetIsVisible(indent, true);

					// this too should appear in cascaded mode only
					MyDiagButton but2 = _myCloseButton;
					if (but2._myParent == null)
						myAddChild(indent, but2);
					but2.MySetIsVisible(indent, true);
				}
				else
				{
					// Close and Max are reachable only through the help list here, because they
					// are not placed on the bar.
					AddToIconList(this._myCloseButton);
					AddToIconList(this._myMaxButton);
				}

				AddToIconList(this._myEditReqButton);
				AddToIconList(this._myEditOffButton);
				AddToIconList(this._myShareFileButton);
				AddToIconList(this._myIconButton);

				if (multiPage == false)//SingleLayerPage
				{
					AddToIconList(this._myMaxButton);
					AddToIconList(this._myCloseButton);
				}
			} // end if file != null
		}  // end method	LoadButtonsCascaded

		/// ------------------------------------------------------------------------
		/// <summary>
		/// set up the button logic that is common to Full Mode and Cascaded mode
		/// </summary>
		/// <param name="indent"></param>
		/// <param name="multiPage"></param>
		/// <returns></returns>
		/// ------------------------------------------------------------------------
		public MyPageDiag LoadButtons_common(string indent, out bool multiPage)
		{
			MyFileInfo fi = this.fileInfo;
			MyDebug.DPrint(Global.sprintf("{0} file: {1}", indent, fi.ToString()));
			bool hide_buttons = fi.isReadOnly() || APP.isPhone_ReadOnly;
			bool shareable = fi.isInShareableLocalDir || fi.isShared;

			// clear help list
			myIconList.Clear();

			// All button positions are relative to the current file
			multiPage = false;  // default
			// The out value multiPage stays false when there is no page diagram. A null return
			// tells callers to skip the whole rebuild.
			MyPageDiag file = Get_myPageDiag();
			if (file != null)
			{
				file.PagesWithAnswerMarked(indent, out int answer_markings_on_page);
				bool isCascaded = file.isCascaded;
				if (answer_markings_on_page > 1)
				{
					multiPage = true;
				}
				// Every button is hidden and the child list emptied before rebuilding. Callers
				// then add only the buttons that fit the current mode, in display order.
				ClearGrabBar(indent);                  // remove all buttons, children, from the header bar
				// we are going to rebuild it now
				bool noRecalc = false;
				// Prev and Next are added only in full (non-cascaded) mode. Cascaded windows show
				// no page navigation buttons.
				if (!isCascaded)
				{
					MyDiagButton but = _myPrevButton;
					myAddChild(indent, but);
					but?.MySetIsVisible(indent, true);

					MyDiagButton b2 = _myNextButton;
					myAddChild(indent, b2, noRecalc);
					b2.MySetIsVisible(indent, true);
				}

			}
			return file;
		}//endmethod LoadButtons_common

		/// ------------------------------------------------------------------------
		/// <summary>
		/// Cascaded FilePicker or Cascaded PagePicker Title
		/// </summary>
		/// <param name="indent"></param>
		/// <param name="shareable"></param>
		/// <param name="debug_this"></param>
		/// ------------------------------------------------------------------------
		public void LoadButtons_title(string indent, bool shareable, bool debug_this = false)
		{
			// add the title string to the end of the Header bar display children
			MyTextField tf = this._myTitle;
			// The title is appended after any buttons already added, so buttons added before this
			// call sit to its left.
			myAddChild(indent, tf, false, -1, debug_this);
			tf?.MySetIsVisible(indent, true);

			// display the file title
			String tmp_title = "";
			MyPageDiag file = this.Get_myPageDiag();
			// Shareable or cascaded windows use the share-file title, which can be blank depending
			// on the mode. Other windows use the file name, and both forms append the page
			// counter.
			if (shareable || file.isCascaded)
			{
				string shareFile_title = MyFilePicker.GetShareFileTitle(indent, this.fileInfo, true);//possibly blank, based on the mode.
				tmp_title = Global.sprintf("{0}   {1}", shareFile_title, PageXofY);
			}
			else if (!shareable)
			{
				tmp_title = Global.sprintf("{0}   {1}", this.fileInfo.FileName, PageXofY);
			}
			// use the file name if the title is empty
			if (!APP.isValid(tmp_title) && this.fileInfo.isMyDocsFile)
			{
				tmp_title = Global.sprintf("{0}   {1}", this.fileInfo.FileName, PageXofY);
			}
			setMyTitle(indent, tmp_title, eHorzAlign.Left);
			// The title's location is saved before CalcSizeLayout and put back afterwards. Only
			// the title's size is meant to change here; without the restore, the recalculation
			// could shift the title inside the bar.
			var gb_loc = _myTitle.myLoc_Copy;
			_myTitle.CalcSizeLayout(indent);		// recalc the size of the MyList created in setMyTitle above
			_myTitle.myLoc_X = gb_loc.X;	// these should not change.
			_myTitle.myLoc_Y = gb_loc.Y;
		}

		/// ------------------------------------------------------------------------
		/// <summary>
		/// LoadButton_Full mode The Header Bar in a normal (not cascaded ) page.
		/// </summary>
		/// <param name="indent"></param>
		/// ------------------------------------------------------------------------
		public void LoadButtons_full(string indent)
		{
			// all of the common routines has to be done first
			MyFileInfo fi = this.fileInfo;
			bool debug_this = false;
			bool multiPage = false;
			bool noRecalc = false;     // they are adding more anyway

			bool readOnly = fi.isReadOnly() || APP.isPhone_ReadOnly;
			bool shareable = fi.isInShareableLocalDir || fi.isShared;
			bool inNicknamesFiles = fi.isInFilesDir;
			// we do not know if we are currently the Editor of the file,
			// it has not been set by the local user
			bool notMyFile = false;
			// This flag is only printed in debug output. Button choices use my_file instead.
			if (fi.Owner != MyCntx.Current_Login.UserName)
				notMyFile = true;

			bool my_file = fi.Owner == MyCntx.Current_Login.UserName;

			if (LoadButtons_common(indent, out bool isMultiPage) != null)
			{
				// ----------------------------------
				// New Del Copy
				// ----------------------------------
				MyDiagButton butNew = _myNewButton;
				myAddChild(indent, butNew);
				butNew?.MySetIsVisible(indent, true);

				MyDiagButton butDel = _myDelButton;
				myAddChild(indent, butDel);
				butDel?.MySetIsVisible(indent, true);

				MyDiagButton butCopy = _myCopyButton;
				myAddChild(indent, butCopy);
				butCopy?.MySetIsVisible(indent, true);

				bool edited_by_me = true;
				{
					// This is the same rule as in the tooltip method: no recorded editor means the
					// current user holds edit privilege.
					if (APP.isValid(this.fileInfo.EditedBy) && this.fileInfo.EditedBy != MyCntx.Current_Login.UserName)
						edited_by_me = false;
				}
				if (debug_this)
				{
					MyDebug.DPrint_Output(Global.sprintf("{0} file: {1}", indent, fi.ToString()));
					MyDebug.DPrint_Output(Global.sprintf("{0} file: {1}           readOnly  {2}",
						indent, fi.FileName, readOnly));
					MyDebug.DPrint_Output(Global.sprintf("{0} file: {1}          shareable  {2}",
						indent, fi.FileName, shareable));
					MyDebug.DPrint_Output(Global.sprintf("{0} file: {1}  in_nick_files_dir  {2}",
						indent, fi.FileName, inNicknamesFiles));
					MyDebug.DPrint_Output(Global.sprintf("{0} file: {1}          notMyFile  {2}",
						indent, fi.FileName, notMyFile));
					MyDebug.DPrint_Output(Global.sprintf("{0} file: {1}            my_file  {2}",
						indent, fi.FileName, my_file));
					MyDebug.DPrint_Output(Global.sprintf("{0} file: {1}       edited_by_me  {2}",
						indent, fi.FileName, edited_by_me));
				}

				LoadButtons_title(indent, shareable);
				// Shared file since this is not a read only file that is on local storage we show privilege settings
				if (fi.isShared)
				{
					MyDiagButton but = _myHelpFlagButton;
					myAddChild(indent, but);
					but?.MySetIsVisible(indent, true);

					// On a shared file owned by someone else, exactly one privilege button is
					// shown: Edit-Off while we hold edit privilege, Edit-Request otherwise.
					if (!my_file)   // other owns file
					{
						if (edited_by_me)	// AND I have edit privilege
						{
							MyDiagButton but2 = _myEditOffButton;
							myAddChild(indent, but2);
							but2.MySetIsVisible(indent, true);
						}
						else // some other user has edit privilege
						{
							MyDiagButton but2 = _myEditReqButton;
							myAddChild(indent, but2);
							but2.MySetIsVisible(indent, true);
						}
					}
					else if (!edited_by_me) //I am Owner so there should always be someone with edit privilege
					{
						// solo shared file, not documented anywhere, but we need to show we
						// have lost edit privilege for some reason
						MyDiagButton but5 = _myEditReqButton;
						myAddChild(indent, but5);
						but5.MySetIsVisible(indent, true);
					}
				}
				else if (inNicknamesFiles)
				{
					// tell why live-share is set to OFF
					MyDiagButton but = _myNotLiveShareButton_RO;
					if (but._myParent == null)
						myAddChild(indent, but);
					but.MySetIsVisible(indent, true);
				}

				// The share button is added in full mode for every file, owned or not, with its
				// icon refreshed first.
				ML.EntityPair shareFileButton_ent = MyFilePicker.getShareFileBut_ent(indent, fi);
				MyForms.setButton_icon(indent, this._myShareFileButton, shareFileButton_ent);
				MyDiagButton but9 = _myShareFileButton;
				myAddChild(indent, but9);
				but9.MySetIsVisible(indent, true);

				// now allow the this user icon to show
				if (fi.isShared)
				{
					setGrabBar_Icon(indent, APP.getIcon(indent, fi, false));	// add a child icon to the grabbar
					MyDiagButton but10 = _myIconButton;
					if (but10._myParent == null)
						myAddChild(indent, but10);
					but10.MySetIsVisible(indent, true);
				}

				// ==================
				if (multiPage == false)	//SingleLayerPage
				{
					// send back one level
					if (!APP.isPhone_ReadOnly)
					{
						MyDiagButton but = _mySendToBackBut;
						if (but._myParent == null)
							myAddChild(indent, but);
						but.MySetIsVisible(indent, true);
					}

					//=+= Window Controls should go to far right edge +=+=
					if (!APP.isPhone_ReadOnly)
					{
						MyDiagButton but3 = _myMinButton;
						if (but3._myParent == null)
							myAddChild(indent, but3);
						but3.MySetIsVisible(indent, true);

						MyDiagButton but4 = _myMaxButton;
						if (but4._myParent == null)
							myAddChild(indent, but4);
						but4.MySetIsVisible(indent, true);
					}

					MyDiagButton but2 = _myCloseButton;
					if (but2._myParent == null)
						myAddChild(indent, but2);
					but2.MySetIsVisible(indent, true);
				}
				else
				{
					// we may not use these to save space unless there are user gestures
					// for empty gesture area at top of header bar
					AddToIconList(this._myCloseButton);
					AddToIconList(this._mySendToBackBut);
					AddToIconList(this._myMinButton);
					AddToIconList(this._myMaxButton);
				}

				// The icons we show here are the same for the read or writable buttons
				AddToIconList(this._myPrevButton);
				AddToIconList(this._myNewButton);
				AddToIconList(this._myDelButton);
				AddToIconList(this._myCopyButton);

				AddToIconList(this._myHelpFlagButton);
				AddToIconList(this._myEditReqButton);
				AddToIconList(this._myEditOffButton);
				AddToIconList(this._myShareFileButton);
				AddToIconList(this._myHelpButton);
				AddToIconList(this._myIconButton);

				if (multiPage == false)	//SingleLayerPage
				{
					AddToIconList(this._mySendToBackBut);
					AddToIconList(this._myMaxButton);
					AddToIconList(this._myCloseButton);
				}
			}

		}//endmethod LoadButton_full



		// ------------------------------------------------------------------------
		/// <summary>
		/// This method will change the header colors based on the privileges of the user
		/// for a given file.
		/// </summary>
		/// <param name="indent"></param>
		/// <param name="file"></param>
		/// <param name="noRefresh"></param>
		// ------------------------------------------------------------------------
		static public void HandleHeaderColors(string indent, MyPageDiag file, bool noRefresh = false)
		{
			// Headerbar title colors, called from the FilePicker after opening an existing file
			if (file != null && file.fileInfo != null && file.myGrabBar != null)
			{
				// The instance overload is called first and the picker's colour setup second. Both
				// run only when the page diagram, its file info and its grab bar all exist.
				file.myGrabBar.HandleHeaderColors(indent, noRefresh);
				MyFilePicker.Do_setupGrabBarColors(indent, file.fileInfo, file);
			}
		}//endmethod HandleHeaderColors

		// ------------------------------------------------------------------------
		/// <summary>
		/// This method will change the header colors based on the privileges of the user
		/// for a given file.  This is the one that does all the work for the header bar
		/// colors. 
		/// </summary>
		/// <param name="indent"></param>
		/// <param name="noRefresh"></param>
		// ------------------------------------------------------------------------
		public void HandleHeaderColors(string indent, bool noRefresh = false)
		{
			var fi = fileInfo;
			var but = _myHelpFlagButton;
			// The help flag icon follows isHelpFlag. Nothing happens when there is no file info or
			// no flag button. noRefresh is accepted but not used here.
			if (fi != null && but != null)
			{
				if (fi.isHelpFlag)
				{
					MyForms.setButton_icon(indent, but, Entity.Palm_Flagged);
				}
				else
				{
					MyForms.setButton_icon(indent, but, Entity.Palm);
				}
			}//endif
		}//endmethod HandleHeaderColors

		/// ------------------------------------------------------------------------
		/// <summary>
		/// This all GrabBar Buttons are passed through here to setup the default color, size
		/// and other untracked properties.
		/// 
		/// </summary>
		/// <param name="indent"></param>
		/// <param name="but"></param>
		/// <param name="sz"></param>
		/// ------------------------------------------------------------------------
		static public void setupGrabBarButtons(string indent, MyDiagButton but, MySize sz)
		{
			but._myBackgroundColor = SysConst.kDef_GrabBar_BackColor;
			// A null size leaves the button's size untouched, and only the background colour is
			// reset.
			if (sz != null)
			{
				but.Set_fixed_MinSize(indent, sz);
				but.Set_fixed_Size(indent, sz);
				// The child node size is cleared after fixing the button's size, so the icon
				// inside fits the button rather than keeping its own size.
				but.SetChildSingleNodeSize(indent);//remove size for icons
			}
		}//endmethod setupGrabBarButtons

		/// ------------------------------------------------------------------------
		/// <summary>
		/// Set the title text of the grab bar and its alignment.
		/// </summary>
		/// <param name="indent"></param>
		/// <param name="title"></param>
		/// <param name="horz"></param>
		/// ------------------------------------------------------------------------

		public void setMyTitle(string indent, String title, eHorzAlign horz = eHorzAlign.Center)
		{
			MyDebug.DPrint_whereFrom(Global.sprintf("{0} title:  '{1}'", indent, title));
			// The ".tma" extension is removed from the displayed title wherever it appears in the
			// string.
			this._myTitle.SetMyString(indent, title.Replace(".tma", ""));
			this._myTitle.SetChildren_FontSize(indent, this.headerFontSize);
			this._myTitle.setMyHorzAlign(horz);
			// The alignment is set on both the text field and its first child. The child's own
			// alignment decides where the string is actually drawn.
			this._myTitle?.ChildFirst()?.setMyHorzAlign(horz);
		}//endmethod setMyTitle
		 //==================

		/// ----------------------------------------------------------------------
		/// <summary>
		/// Get the file name without the page index information 
		/// e.g. "04.file1.tma  ( 1 / 1 )"  -> return "04.file1.tma"
		/// or "04.file1"
		/// </summary>
		/// <returns></returns>
		/// ----------------------------------------------------------------------
		public string getFileNameFromTitle()
		{
			// This returns the text before the first space. For example, "04.file1  ( 1 / 1 )"
			// gives "04.file1". If there is no space, or the title starts with a space, the whole
			// title is returned.
			var title = _myTitle.GetMyString();
			var tend = title.IndexOf(" ");
			if (tend > 0)
			{
				title = title.Remove(tend);         // remove starting at tend...endofline.
				if (title == "")
				{
					title = this._myTitle.GetMyString();
				}
			}
			return title;
		}//endmethod getFileNameFromTitle

		#endregion ----------------------------------------------------------------
		// ------------------------------------------------------------------------
		#region ----- touchMethods -----
		/// ------------------------------------------------------------------------
		/// <summary>
		/// This method clears out the grabbar then adds the selected/used buttons
		/// based on the type of window this object represents.  
		/// </summary>
		/// <param name="indent"></param>
		/// <param name="noRecalc"></param>
		/// <param name="noRefresh"></param>
		/// ---------------------------------------- ***********************
		public void setupGrabBarLayout(string indent, bool noRecalc = false, bool noRefresh = false)
		{
			MyPageDiag file = Get_myPageDiag();

			// we now support touch per page of multi page book
			if (file != null)
			{
				if (file.isCascaded)
				{
					LoadButtonsCascaded(indent);
				}
				else
				{
					LoadButtons_full(indent);
				}

				// Colours are applied after the buttons are reloaded, so the help flag icon
				// matches the buttons just added.
				this.HandleHeaderColors(indent, noRefresh);  // load the change to the color, so user knows when they don't have write permission

			}	//endif(file!=null)

			// The recalculation applies to the whole page diagram, not only this bar.
			if (!noRecalc)
			{
				//recalculate the panel with current size
				Get_myPageDiag()?.CalcSizeLayout(indent);
			}
		}//endmethod setupGrabBarLayout

		/// ------------------------------------------------------------------------
		/// <summary>
		/// Set the maximized property
		/// </summary>
		/// <param name="tf"></param>
		/// ------------------------------------------------------------------------
		public void setMaximized(bool tf)
		{
			// Maximized and minimized are kept mutually exclusive. Setting one to true clears the
			// other, while setting one to false leaves the other as it was.
			isMaximized = tf;
			// make sure Only One is true at a time
			if (tf) isMinimized = false;
		}//endmethod setMaximized

		/// ------------------------------------------------------------------------
		/// <summary>
		/// Set the property
		/// </summary>
		/// <param name="tf"></param>
		/// ------------------------------------------------------------------------
		public void setMinimized(bool tf)
		{
			// This is the mirror of setMaximized: true clears isMaximized, and false changes only
			// isMinimized.
			isMinimized = tf;
			if (tf) isMaximized = false;
		}// endmethod setMinimized



		// ---------------------------------   
		#endregion ----------------------------------------------------------------
		// ---------------------------------
		#region ------ gesture response ------
		/// ------------------------------------------------------------------------
		/// <summary>
		/// This moves the current window back one level
		/// </summary>
		/// ------------------------------------------------------------------------
		eKeyBehavior _my_SendBack(object o)
		{
			// get file
			String indent = MyDebug.GetIndent("_my_SendBack");
			var mt = _myDiagWinBase;
			mt.SendBackOneLeve_Logical(indent);
			return eKeyBehavior.DoNothing;
		}//endmethod _my_SendBack


		/// ------------------------------------------------------------------------
		/// <summary>
		/// Leave the maximized state and cascade the windows again.
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		/// ------------------------------------------------------------------------
		eKeyBehavior _my_Minimize(object o)
		{
			string indent = MyDebug.GetIndent("_my_Minimize");
			MyDebug.DPrint(Global.sprintf("{0}Clicked  {1}",
				indent, _myDiagWinBase?.namedPtr));

			// The minimized flag is cleared, not set. This handler leaves the maximized state by
			// queueing a cascade rather than shrinking the window.
			setMinimized(false);//changes colors of headerbar

			APP.TurnCurrentCursorOff(indent);
			APP.ClearSelections(indent);

			// A do-nothing delay is queued ahead of the cascade request, so the cascade runs after
			// the work already waiting in the to-do queue.
			APP.addDoNothingDelay(indent);

			var topPage_pd = APP.getTopmostPageDiag();
			// The cascade is queued against whichever page diagram is topmost at click time, which
			// is not necessarily this bar's own window.
			APP.addMyToDo(indent, APP.eToDo.eCascade, topPage_pd);
			// attempt to cascade again we are coming from Maximized state

			return eKeyBehavior.DoNothing;
		}//endmethod _my_Minimize


		public eKeyBehavior _my_Max(object o)
		{   // We are fairly certain we are the topmost formEditor, however we should really make sure
			string indent = MyDebug.GetIndent("_my_Max");
			setMaximized(true);			//changes colors of headerbar

			var file = Get_myPageDiag();	// colors can't change / refresh issues
			// Cascading is turned off before the layout is rebuilt, so setupGrabBarLayout takes
			// the full-mode branch (LoadButtons_full) instead of the cascaded one.
			file?.setisCascaded(indent, false);							// make it display like the original mode

			// Recalc and refresh are both skipped here because the window is moved and resized
			// just below. A relayout at the old size would be wasted work.
			const bool noRecalc = true;		// we will recalc the header bar after the resizing
			const bool noRefresh = true;	// we will be responsible for refreshing as well
			setupGrabBarLayout(indent, noRecalc, noRefresh);	//refresh Icons+Buttons

			// The maximized width fills the header panel up to the side-button panel. For example,
			// a 1200 wide header and a 100 wide side panel give a width of 1100.
			int sideButtonsX =
						MyForms.Form_Editor._this_._myHeaderPnl.myW
					  - MyForms.Form_Editor._mySideButPnl.myW;				// we can fill above the buttons
			int y;
			// The height is the user space minus the header height and a platform margin of 20 on
			// Windows or 30 on macOS. For example, 900 minus a 40 header on macOS gives 830.
			y = APP.UserSpace_VS.myHeight;
			if (APP.isWin)
				y -= MyForms.Form_Editor._this_._myHeaderPnl.myH + 20;
			if (APP.isMAC)
				y -= MyForms.Form_Editor._this_._myHeaderPnl.myH + 30;
			MySize newSz = new MySize(sideButtonsX, y);
			// The window is moved to the origin at the computed size. This happens after
			// setupGrabBarLayout was told to skip the recalc and refresh.
			_myDiagWinBase.myMove(indent, new MyPoint(0, 0), newSz);

			var gp = this.Get_myPageDiag().GetChild_myPage();
			
			gp?.SetMaxSize_Drawings(indent);								//page
			return eKeyBehavior.DoNothing;
		}//endmethod _my_Max

		/// ------------------------------------------------------------------------
		/// <summary>
		/// This is called from the mousemove as well
		/// </summary>
		/// <param name="indent"></param>
		/// <param name="newSize"></param>
		/// <param name="noRecalc"> Normally true, uses the border size and fills missing fields</param>
		/// ------------------------------------------------------------------------
		public void ProcessBeforeResize(string indent, MySize newSize, bool noRecalc = false)
		{
			// When noRecalc is true nothing happens at all. The min/max flags are only reset, and
			// the layout only rebuilt, on the recalculating path.
			if (!noRecalc)
			{
				setMinimized(false);
				setMaximized(false);

				if (newSize != null)
				{
					// The layout is rebuilt only when a new size is given. A null size clears the
					// min/max flags but keeps the current buttons.
					setupGrabBarLayout(indent, noRecalc);	//noRecalc=F,
				}
			}
		}//endmethod ProcessBeforeResize

		/// ------------------------------------------------------------------------
		/// <summary>
		/// Determines if the point o a mouse down event is on of our child buttons
		/// and then activates the child button logic.  Returns true when the button
		/// logic has been activated
		/// </summary>
		/// <param name="indent"></param>
		/// <param name="use_pt"></param>
		/// <param name="debug_this"></param>
		/// <returns></returns>
		/// ------------------------------------------------------------------------
		// =========
		// #HandleTouch 
		// =========
		public bool HandleTouchUp(string indent, MyPoint use_pt, bool debug_this = false)
		{
			MyPoint found_rel = new MyPoint();

			// pick the order of the checks to be top to bottom on the GrabBar
			// since it may be hard to tell what is underneath of the buttons
			// take button touched first, allowing overlapping buttons

			var use_rel_pt = use_pt - myLoc_Copy;

			MyBase found_button = null;
			// Buttons are tested in a fixed order, and the first one that contains the point wins.
			// Overlapping buttons therefore resolve to whichever is listed earlier, with Close
			// tested first. Only visible buttons are tested, so hidden buttons that still have a
			// location cannot take the touch.
			if (found_button == null && (_myCloseButton != null) && _myCloseButton.Get_MyIsVisible())
			{
				found_button = (MyBase)_myCloseButton?.Is_InChild(indent + "chk-cls: ", use_rel_pt, ref found_rel, false, false, false, debug_this);
			}

			if (found_button == null && (_myPrevButton != null) && _myPrevButton.Get_MyIsVisible())
			{
				found_button = (MyBase)_myPrevButton?.Is_InChild(indent + "chk-prv: ", use_rel_pt, ref found_rel, false, false, false, debug_this);
			}

			if (found_button == null && (_mySendToBackBut != null) && _mySendToBackBut.Get_MyIsVisible())
			{
				found_button = (MyBase)_mySendToBackBut?.Is_InChild(indent + "chk-bk1: ", use_rel_pt, ref found_rel, false, false, false, debug_this);
			}

			if (found_button == null && (_myNextButton != null) && _myNextButton.Get_MyIsVisible())
			{
				found_button = (MyBase)_myNextButton?.Is_InChild(indent + "chk-nxt: ", use_rel_pt, ref found_rel, false, false, false, debug_this);
			}

			if (found_button == null && (_myMaxButton != null) && _myMaxButton.Get_MyIsVisible())
			{
				found_button = (MyBase)_myMaxButton?.Is_InChild(indent + "chk-max: ", use_rel_pt, ref found_rel, false, false, false, debug_this);
			}

			if (found_button == null && (_myMinButton != null) && _myMinButton.Get_MyIsVisible())
			{
				found_button = (MyBase)_myMinButton?.Is_InChild(indent + "chk-min: ", use_rel_pt, ref found_rel, false, false, false, debug_this);
			}

			if (found_button == null && (_myNewButton != null) && _myNewButton.Get_MyIsVisible())
			{
				found_button = (MyBase)_myNewButton?.Is_InChild(indent + "chk-new: ", use_rel_pt, ref found_rel, false, false, false, debug_this);
			}

			if (found_button == null && (_myDelButton != null) && _myDelButton.Get_MyIsVisible())
			{
				found_button = (MyBase)_myDelButton?.Is_InChild(indent + "chk-del: ", use_rel_pt, ref found_rel, false, false, false, debug_this);
			}

			if (found_button == null && (_myCopyButton != null) && _myCopyButton.Get_MyIsVisible())
			{
				found_button = (MyBase)_myCopyButton?.Is_InChild(indent + "chk-cpy: ", use_rel_pt, ref found_rel, false, false, false, debug_this);
			}

			if (found_button == null && (_myShareFileButton != null) && _myShareFileButton.Get_MyIsVisible())
			{
				found_button = (MyBase)_myShareFileButton?.Is_InChild(indent + "chk-shr: ", use_rel_pt, ref found_rel, false, false, false, debug_this);
			}

			if (found_button == null && (_myHelpFlagButton != null) && _myHelpFlagButton.Get_MyIsVisible())
			{
				found_button = (MyBase)_myHelpFlagButton?.Is_InChild(indent + "chk-hfg: ", use_rel_pt, ref found_rel, false, false, false, debug_this);
			}

			if (found_button == null && (_myEditReqButton != null) && _myEditReqButton.Get_MyIsVisible())
			{
				found_button = (MyBase)_myEditReqButton?.Is_InChild(indent + "chk-edr: ", use_rel_pt, ref found_rel, false, false, false, debug_this);
			}

			if (found_button == null && (_myEditOffButton != null) && _myEditOffButton.Get_MyIsVisible())
			{
				found_button = (MyBase)_myEditOffButton?.Is_InChild(indent + "chk-off: ", use_rel_pt, ref found_rel, false, false, false, debug_this);
			}

			if (found_button == null && (_myIconButton != null) && _myIconButton.Get_MyIsVisible())
			{
				found_button = (MyBase)_myIconButton?.Is_InChild(indent + "chk-icn: ", use_rel_pt, ref found_rel, false, false, false, debug_this);
			}

			if (found_button == null && (_myTitle != null) && _myTitle.Get_MyIsVisible())
			{
				found_button = (MyBase)_myTitle?.Is_InChild(indent + "title: ", use_rel_pt, ref found_rel, false, false, false, debug_this);
				if (found_button != null)
				{ 
					APP.SendMsgBox_OK(indent, fileInfo.PathName);
				}
				// Touching the title only shows the file's path in a message box. Clearing
				// found_button afterwards makes the method return false, so the title never runs a
				// button action and is never reported as handled.
				found_button = null;   // this prevents further processing...
			}

			if (found_button != null)
			{
				if (debug_this)
				{
					MyDebug.DPrint(Global.sprintf("{0} found_button.GetChild_myNode():           {1}  ",
						indent, found_button.GetChild_myNode()?.namedPtr));
				}
				// An action on the button's child node takes precedence over the button's own
				// action. The button's own ButtonClick_Action is used only when the child node has
				// none, and at most one action runs per touch.
				if (found_button.GetChild_myNode()?.ButtonClick_Action != null)
					found_button.GetChild_myNode()?.ButtonClick_Action.onUp(found_button);				// e.g. _my_SendBack
				else if (found_button?.ButtonClick_Action != null)
					found_button?.ButtonClick_Action.onUp(found_button);				// e.g. _my_SendBack
				return true;
			}
			return false;
		}//endmethod HandleTouchUp


		/// ------------------------------------------------------------------------
		/// <summary>
		/// Toggle the Maximize / Restore 
		/// </summary>
		/// <param name="indent"></param>
		/// ------------------------------------------------------------------------
		public void DblClk_handler(string indent)
		{
			// A double click toggles between the two states. When maximized it goes through
			// _my_Minimize, which queues a cascade; otherwise it goes through _my_Max.
			if (isMaximized)
				_my_Minimize(null);
			else
				_my_Max(null);
		}//endmethod DblClk_handler

		/// ------------------------------------------------------------------------
		/// <summary>
		/// Close the file window.
		/// </summary>
		/// <returns></returns>
		/// ------------------------------------------------------------------------
		public eKeyBehavior _my_Close(object o)
		{
			string indent = MyDebug.GetIndent("_my_Close");
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked", indent), false, "_my_Close");

			// Recording is cleared on close, so a newly picked file does not start out recording.
			MyFilePicker._Recording = false;	// not really needed.  If the user picks a new file we assume it is not recording

			var diagram = Get_myLogDiagWin();

			APP.clearSelected_Fields(indent);			// field/cursor selection assistance

			// debug stuff
			string tmp = diagram?.GetChild_myPage()?.getPanelXml(indent);
			// Font debug flags are forced on only for the dump and restored right after, so the
			// close does not change global debug settings.
			bool old_debug_flag = APP.__Debug_FontDefs;
			bool old_debug_size = APP.__Debug_ShowFontSize;
			if (APP.Debug_FontsAtInsert)
			{
				APP.__Debug_FontDefs = true;
				APP.__Debug_ShowFontSize = true;
			}
			diagram?.GetChild_myPage()?.DumpAll("close file: ", 0);
			APP.__Debug_FontDefs = old_debug_flag;
			APP.__Debug_ShowFontSize = old_debug_size;

			MyDebug.DPrint(DebugStuff.Global.sprintf("{0}xml: {1}", indent, tmp ),MyDebug.kNoTrim);

			// if the file is shared and we are the owner
			// auto revokes the file at close
			if (fileInfo.isShared && fileInfo.Owner == MyCntx.Current_Login.UserName)
			{
				// The owner clicked the button, so its a do_revoke
				MyFilePicker.mySetShareFileBut_GB(_myShareFileButton);
			}

			// Autosave
			if (APP.AutoSaveEnabled)
			{
				// Autosave is started before the window is removed, while its page diagram is
				// still reachable.
				MyForms.Form_Picker.AutoSaveFileAsync_Loc(indent, Get_myPageDiag());
			}
			// Remove Us close the window
			if (diagram != null)
			{
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Remove {1}", indent, diagram.namedPtr));
				diagram.RemoveMe(indent);
				// Refresh the background windows
				APP.RefreshMe(indent, APP.TopLevel_VS, false);
			}
			else
			{
				// remove us as a dialog
				var diag = Get_myDiag();
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Remove {1}", indent, diag?.namedPtr));
				APP.Dialog_Off(indent, diag);
			}
			// When no editor page remains, opening the picker form is queued. Otherwise the
			// background and the side buttons are refreshed.
			if (APP.getTopmostMyPage() == null)
			{
				// if no editor displayed, show the picker
				APP.addMyToDo(indent, APP.eToDo.eOpenForm, MyForms.eForms.eForm_Picker);
			}
			else
			{
				// Repair background form problems
				APP.RefreshMe(indent, APP.UserSpace_VS, false);
				MyForms.Form_Editor._mySideButPnl.refreshMe_BM(indent);

			}
			return eKeyBehavior.DoNothing;
		}//endmethod _my_Close



		/// ------------------------------------------------------------------------
		/// <summary>
		/// Move to the previous page for a multi-page file
		/// </summary>
		/// ------------------------------------------------------------------------
		public eKeyBehavior _my_Prev(object o)
		{
			String indent = MyDebug.GetIndent("_my_Prev");
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked", indent), false, "_my_Prev");
			var diag = (o as MyBase).Get_myDiagButton();
			// Prev and Next only queue a to-do entry with the button. The page change happens
			// later in the to-do processing, and only when handleEnableCheck returns true.
			if (diag != null && diag.handleEnableCheck(indent))
			{
				APP.addMyToDo(indent, APP.eToDo.eButton_GB_Prev, (MyBase)o);
			}
			return eKeyBehavior.DoNothing;
		}//endmethod _my_Prev


		/// ------------------------------------------------------------------------
		/// <summary>
		/// Go to the next page of this file
		/// </summary>
		/// ------------------------------------------------------------------------
		public eKeyBehavior _my_Next(object o)
		{
			String indent = MyDebug.GetIndent("_my_Next");
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked", indent), false, "_my_Next");
			var diag = (o as MyBase).Get_myDiagButton();
			if (diag != null && diag.handleEnableCheck(indent))
			{
				APP.addMyToDo(indent, APP.eToDo.eButton_GB_Next, (MyBase)o);
			}
			return eKeyBehavior.DoNothing;
		}//endmethod _my_Next


		/// ------------------------------------------------------------------------
		/// <summary>
		/// Button to Add new page to current file currently opened to the last page.
		/// </summary>
		/// <param name="o"></param>
		/// ------------------------------------------------------------------------
		public eKeyBehavior _my_NewPage(object o)
		{
			string indent = MyDebug.GetIndent("_my_NewPage");
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked", indent), false, "_my_NewPage");
			var diag = (o as MyBase).Get_myDiagButton();
			// New, Copy and Delete follow the same queued pattern, passing true as the second
			// argument to handleEnableCheck.
			if (diag != null && diag.handleEnableCheck(indent, true))
			{
				APP.addMyToDo(indent, APP.eToDo.eButton_GB_New, (MyBase)o);
			}
			return eKeyBehavior.DoNothing;
		}//endmethod _my_NewPage

		/// ------------------------------------------------------------------------
		/// <summary>
		/// This button should make a DUPLICATE of the current page
		/// then insert it 
		/// </summary>
		/// <param name="o"></param>
		/// ------------------------------------------------------------------------
		public eKeyBehavior _my_Copy(object o)
		{
			string indent = MyDebug.GetIndent("_my_Copy");
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked", indent), false, "_my_Copy");
			var diag = (o as MyBase).Get_myDiagButton();
			if (diag != null && diag.handleEnableCheck(indent, true))
			{
				APP.addMyToDo(indent, APP.eToDo.eButton_GB_Copy, (MyBase)o);
			}
			return eKeyBehavior.DoNothing;
		}//endmethod _my_Copy

		/// ------------------------------------------------------------------------
		/// <summary>
		/// This method deletes the current page
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		/// ------------------------------------------------------------------------
		eKeyBehavior _my_Del(object o)
		{
			string indent = MyDebug.GetIndent("_my_Del");
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked", indent), false, "_my_Del");
			var diag = (o as MyBase).Get_myDiagButton();
			if (diag != null && diag.handleEnableCheck(indent, true))
			{
				APP.addMyToDo(indent, APP.eToDo.eButton_GB_Del, (MyBase)o);
			}
			return eKeyBehavior.DoNothing;
		}//endmethod _my_Del
		#endregion
		// ------------------------------------------------------------------------
	}
}
