/*
 * Runs the sign-in form, which switches between a sign-in view (user name and account creation)
 * and a login view (user name, password, offline and reset buttons); the loginPage flag records
 * which view is showing. Keys go to ProcessKey, which first offers them to the shared
 * APP.HandleToDoTasks handler and then maps navigation, Enter and Space onto the same click
 * handlers the buttons use. A login closes editor files, clears history and the cached login
 * profile, shows the progress panel and hands off to StartBackgroundLogin. Offline work instead
 * restores the saved local context and queues opening the picker. Account creation checks every
 * parsed name first, then creates one account directly or queues a batch through the to-do queue.
 */
using System;
using System.IO;
using DebugStuff;
using static EqE_App.APP;
using TMA_Cloud;

namespace EqE_App
{
	public partial class MyForms
	{
		public partial class Form_Signin : MyFormType
		{

			/// <summary>
			/// Shows up to three status lines on the progress panel, bringing it to the front and
			/// hiding the button panel. If the panel has not been built yet it only logs. Any
			/// exception is caught and dumped, so a status update never throws into the login path.
			/// </summary>
			public static void addProgressMsg (string indent, string msg1, string msg2 = "", string msg3 = "")
			{
				try {
					if (_myProgressPnl != null) {
						MyDebug.DPrint (Global.sprintf ("{0} {1}, {2}, {3}"
							, indent, msg1, msg2, msg3));
						_myProgressPnlBdr?.setVisible(indent, true);
						_myProgressPnlBdr?.bringToFront(indent);
						_myProgressPnl?.setVisible(indent, true);
						_myProgressPnl?.bringToFront(indent);
						_myButtonPnlBdr?.setVisible(indent, false);
						_myButtonPnl?.setVisible(indent, false);
						_myProgLbl_1.myText = msg1;
						_myProgLbl_2.myText = msg2;
						_myProgLbl_3.myText = msg3;
						_myProgressPnl.refreshMe_BM(indent, "addProgressMsg", "/Users/devuser/TMA/__nTrunk__/Shared/Forms/Form_Signin.cs", 1074);
						_this_.refreshMe(indent);
					} else {
						MyDebug.DPrint (Global.sprintf ("{0} Signin form not initalized yet:      {1}, {2}, {3}"
							, indent, msg1, msg2, msg3));
					}
				} catch (Exception e) { Global.DumpException_no_Assert (e, whereFrom: "addProgressMsg", sourceFile_:"/Users/devuser/TMA/__nTrunk__/Shared/Forms/Form_Signin.cs", caller_linenumber_:1081); }
			}

			/// <summary>
			/// If the progress panel is visible, it switches back to the button panel and puts a
			/// fixed heading in slot 0, which moves the caller's messages down one slot; otherwise
			/// they start at slot 0. Only slots 0 and 1 reach TurnMsg_On, so with the panel visible
			/// the box shows the heading and msg1. Does nothing while _myProgressPnl is null.
			/// </summary>
			public void addMessage (string indent, string msg1, string msg2, string msg3)
			{
				string[] new_msgs = new string[4] { "", "", "", "" };
				if (_myProgressPnl != null) {
					if (_myProgressPnl.isVisible () == true) {
						_myProgressPnlBdr.setVisible (indent, false);
						_myProgressPnl.setVisible (indent, false);
						_myButtonPnlBdr.setVisible (indent, true);
						new_msgs [0] = "Signing In...";
						new_msgs[1] = msg1;
						new_msgs[2] = msg2;
						new_msgs[3] = msg3;
					} else {
						new_msgs[0] = msg1;
						new_msgs[1] = msg2;
						new_msgs[2] = msg3;
					}

					TurnMsg_On (indent, new MyErrorMsgs (new_msgs[0], new_msgs[1], "", ""),  defaultOnOK);
				}
			}

			/// <summary>
			/// The button panel null check stands for "form built". The form refresh further down
			/// runs whenever an instance exists, even when the panels are null.
			/// </summary>
			public static void TurnOff_ProgressPanel (string indent)
			{
				if (_myButtonPnl != null) {
					MyDebug.DPrint_whereFrom (Global.sprintf ("{0} Turn ProgressPanel off", indent));
					_myButtonPnl?.setVisible (indent, true);
					_myProgressPnlBdr?.setVisible (indent, false);

					_myButtonPnlBdr?.bringToFront (indent);
					MyDebug.DPrint (Global.sprintf ("{0} after Turn ProgressPanel off", indent));
				}
				 // This refresh sits outside the panel check, unlike in TurnOn_ProgressPanel.
				 if(haveInstance()) { _this_.refreshMe (indent); }
			}

			/// <summary>
			/// Reverse of TurnOff_ProgressPanel, except that the refresh happens only when the
			/// panels exist.
			/// </summary>
			public static void TurnOn_ProgressPanel (string indent)
			{
				if (_myButtonPnl != null) {
					MyDebug.DPrint_whereFrom (Global.sprintf ("{0} Turn ProgressPanel on", indent));
					_myButtonPnlBdr?.setVisible (indent, false);
					_myProgressPnlBdr?.setVisible (indent, true);

					_myProgressPnlBdr?.bringToFront (indent);
					MyDebug.DPrint (Global.sprintf ("{0} after Turn ProgressPanel on", indent));
					if(haveInstance()) { _this_.refreshMe (indent); }
				}
			}

			/// <summary>
			/// Setting focus on one text box clears it on the other, so only one box shows focus.
			/// </summary>
			private void SetFocus_UserTB (string indent)
			{
				_myUserTB.setFocus (indent);
				_myPassTB.clrFocus (indent);
			}
			private void ClrFocus_UserTB (string indent) { _myUserTB.clrFocus (indent); }

			private void SetFocus_PassTB (string indent)
			{
				_myPassTB.setFocus (indent);
				_myUserTB.clrFocus (indent);
			}
			private void ClrFocus_PassTB (string indent) { _myPassTB.clrFocus (indent); }

			/// <summary>
			/// Scrolling and keyboard resizing are no-ops on this form.
			/// </summary>
			public override void doScrollWheel (string indent, int delta) { }
			public void ResizeForKeyboard (string indent, MyControl_TextBox tb, bool focused) { }
			public void ResizeForKeyboard (string indent) { }
			public void ResizeForKeyboard (string indent, MyControl_TextEditor tb, bool focused) { }

			public override bool ProcessKey (string indent, APP.MyToDo td)
			{
				APP.eToDo T_V = td._myToDo;
				MyDebug.DPrint (Global.sprintf ("{0}{1}      {2}", indent, this.NamedPtr, T_V));
				// Ctrl+V in the user box is passed to the shared handler only when the system
				// clipboard holds valid text. Either way it returns here and never reaches the
				// general handling below.
				if (T_V == APP.eToDo.eButton_Ctrl_V) {
					if (APP.Selected_MyTextBox == _myUserTB?.getMyVS().ChildFirst())
					{
						if (isValid (Global.Get_SysClipboard (indent)) && APP.HandleToDoTasks (indent, td, this, _myUserTB, _myPassTB)) { return true; }
						return false;
					}
				}

	   // Every other key goes to the shared handler first, with both text boxes; the switch runs
	   // only if that handler declines the key.
	   if (APP.HandleToDoTasks(indent, td, this, _myUserTB, _myPassTB)) {return true; }

				switch (T_V) {

					case APP.eToDo.none:
						break;

					// Up and Shift+Tab move the selection back, Down and Tab move it forward; both
					// refresh and report the key as unhandled.
					case APP.eToDo.eButton_Up:
					case APP.eToDo.eButton_Tab_Shifted:
						_this_.Nav_selectPrev (indent);
						_this_.refreshMe(indent);
						return false;

					case APP.eToDo.eButton_Down:
					case APP.eToDo.eButton_Tab:
						_this_.Nav_selectNext (indent);
						_this_.refreshMe(indent);
						return false;

					// Enter clears focus on both boxes. A selected checkbox toggles and stays
					// selected, and a selected button runs its click handler, with the offline
					// button using the login handler with offline set. With no button selected,
					// Enter triggers a login through TB_EnterKey.
					case APP.eToDo.eButton_Enter:
						ClrFocus_UserTB (indent);
						ClrFocus_PassTB (indent);

						MyControl_Button bt = _this_.Nav_getSelected_Button (indent);
						if (bt != null) {
							if (bt.isCheckBox) {
								bt.toggleCheckState(indent);
								setSelected_Button (indent, bt.myVS);
							} else {

								if (bt == _myLoginBut) { BT_Clk__loginBut(indent); }
								if (bt == _myCreateAcctBut) { BT_Clk__createAcctBut(indent); }
								if(bt == _myOfflineBut) { BT_Clk__loginBut(indent, true); }
								if(bt == _myResetPassBut) { BT_Clk__resetPassBut(indent); }
							}
						} else {
							TB_EnterKey (td._myTB);
						}

						_this_.refreshMe(indent);
						return false;

					// Space runs the same dispatch plus show-password. On the remember checkbox it
					// clicks it, then moves the selection to the item after the show-password
					// button.
					case APP.eToDo.eButton_Space:
						MyControl_Button bs = Nav_getSelected_Button (indent);
						if(bs == _myShowPWBut) { BT_Clk__showPWBut(indent); }
						if(bs == _myRememberCB) { BT_doButton_Clicked (indent, _myRememberCB, null); Nav_setCurrentIdx(_myShowPWBut);
							Nav_selectNext (indent);
						}
						if(bs == _myLoginBut) { BT_Clk__loginBut(indent); }
						if(bs == _myOfflineBut) { BT_Clk__loginBut(indent, true); }
						if(bs == _myCreateAcctBut) { BT_Clk__createAcctBut(indent); }
						if(bs == _myResetPassBut) { BT_Clk__resetPassBut(indent); }
						break; 

					// This is the only switch case that returns true.
					case APP.eToDo.eButton_Ctrl_M:
						doHamburgerButton (indent, eForms.eForm_Editor);
						return true;

					default:
						break;
				}
				return false;
			}

			/// <summary>
			/// On reopen, the form reflects the cloud connection state and resets to the sign-in
			/// view. It forces the button panel on and the progress panel off, so it always reopens
			/// on the buttons whatever a previous login left showing.
			/// </summary>
			public override void doReopenStuff (string indent, bool alternate)
			{
				doConnected(indent, xCloud.isConnected_User());
				haveNewRevMsg = false;

				if (LeaveVerifiedUserFlags_Once == true) {
					LeaveVerifiedUserFlags_Once = false;
				}

				MyDebug.DPrint (Global.sprintf ("{0}   here ", indent));
				setupSignIn (indent);
				_myProgressPnlBdr.setVisible (indent, false);
				_myProgressPnl.setVisible (indent, false);
				_myButtonPnlBdr.setVisible (indent, true);
				_myButtonPnl.setVisible (indent, true);
				refreshMe (indent);
			}

			/// <summary>
			/// Ignores which box was used and runs the login handler with an empty indent.
			/// </summary>
			public void TB_EnterKey (MyControl_TextBox whichTB)
			{

				BT_Clk__loginBut ("");
			}

			/// <summary>
			/// The header buttons pass this form's type to the shared MyForms handlers. This one
			/// builds its own indent instead of using the caller's.
			/// </summary>
			public static void BT_Clk__connectedBut(string indent) { 
			 MyForms.doConnectedButton (MyDebug.GetIndent ("BT_Clk__connectedBut"), _this_.theType);
		    }
			public static void BT_Clk__hamburgerBut(string indent) { 
			 MyForms.doHamburgerButton (indent, _this_.theType);
		    }
			public static void BT_Clk__helpBut(string indent) { 
			 MyForms.doHelpButton (indent, _this_.theType);
		    }
			public static void BT_Clk__openPickerBut(string indent) { 
			 MyForms.doOpenFilePicker (_this_.theType);
		    }
			public static void BT_Clk__homeBut(string indent) { 
			 APP.addMyToDo( indent, APP.eToDo.eOpenHomePage, _this_.theType);
		    }

			public static void PN_Clk__headerPnl(string indent) { }
			public static void PN_Clk__contentPnl(string indent) { }

			/// <summary>
			/// forceShow always reveals the password; otherwise the current __showPW state is
			/// flipped. The text box is then re-set with mySet_Text and the button icon updated to
			/// match.
			/// </summary>
			public static void BT_Clk__showPWBut(string indent, bool forceShow = false)
			{
				if (forceShow == true) {
					_myPassTB.setShowPW (true);
				} else
					_myPassTB.setShowPW (!_myPassTB.__showPW);
				MyDebug.DPrint (Global.sprintf ("{0}   showPW '{1}'", indent, _myPassTB.__showPW));
				_myPassTB.mySet_Text (indent, null, -1, false);
				setShowPW_icon (indent, _myPassTB.__showPW, _myShowPWBut);
				_myShowPWBut.refreshMe_BM (indent, "BT_Clk__showPWBut", "/Users/devuser/TMA/__nTrunk__/Shared/Forms/Form_Signin.cs", 1346);
			}


			/// <summary>
			/// Puts the app in offline mode for the given user, not logged in. The user's local
			/// directory must exist; if it doesn't, a message is shown and cancelling returns to
			/// the sign-in page.
			/// </summary>
			public static void WorkOffline_OK(string indent, string user)
			{
				workingOffline = true;
				user_workingOffLine = user;
				_this_.TurnMsg_Off(indent);
				loggedIn = false;

				string status_file__path;
				if (MyFileSystem.fs_UsersDirExists(user, out status_file__path) == false) {
					SendMsgBox_OK (indent, "Unknown user on this Device: ", user,
						"Please login to validate account",
						"in order to work offline.", (Func<string, bool>)mySignInPage_onCancel);
					return;
				}

			   
				bool kStatus;
				// When the cloud says the user is not up to date and kStatus is true, the account
				// counts as expired and offline work is refused. Otherwise the last saved account
				// status is read from the compressed local file and logged.
				if (xCloud.IsUserUpToDate(indent, user, out kStatus) == false) {
					if(kStatus == true)
					{
						SendMsgBox_OK (indent, "Account expired: " + user, (Func<string, bool>)mySignInPage_onCancel);
						return;
					}
					// For offline login get last status
					string user_status_file__path = 
						Path.Combine(MyFileSystem.getAppData_UsersDir (user), xCloud.kLocalFile_Name__AcctStat);
					string status;
					xCloud.readCompressedFile (indent, user_status_file__path, out status);
					MyDebug.DPrint_Output (Global.sprintf ("{0} status: {1}", indent, status));
				}

				// For offline login get the last saved context ...
				bool okContext = MyCntx.RestoreContext_Local (indent, user);
				// Error?, login with default stuff ...
				if (!(okContext)) { MyCntx.SaveOrCreate_Context (indent, DateTime.MinValue); }

				// Runs after the local context has been restored, or created with
				// DateTime.MinValue if restoring failed. The file-info reload and the picker open
				// are then queued in that order.
				Form_Home._this_.UpdateHistoryList (indent);

				APP.addMyToDo( indent, APP.eToDo.eReload_FileInfo_local);

				APP.addMyToDo (indent, eToDo.eOpenForm, eForms.eForm_Picker);
			}

			/// <summary>
			/// Closes any open message and starts the subscription flow with no argument.
			/// </summary>
			public static void BT_Clk__betaBut(string indent)
			{
				_this_.TurnMsg_Off (indent);
				m_Subscription (null);
			}

			/// <summary>
			/// OK callback from BT_Clk__adminBut1. It re-reads the user box in lowercase, calls
			/// DeleteUser with xCloud.kDefaultPassword, shows a message box on either outcome and
			/// always returns true.
			/// </summary>
			public static bool onOK_doDeleteUser(string indent)
			{
				string user = _myUserTB.myText?.ToLower();
				string err_msg;
				if (xCloud.DeleteUser (indent, user, xCloud.kDefaultPassword, out err_msg)) {
					SendMsgBox_OK (indent, "Invalid user for delete: ", user);
				} else
					SendMsgBox_OK (indent, "Delete user: " + user + "  Failed", err_msg);
				return true;
			}
			

			/// <summary>
			/// setupLogin shows this button only when APP.Debug_Admin is set. A valid name is
			/// confirmed with OK/Cancel before deletion.
			/// </summary>
			public static void BT_Clk__adminBut1(string indent)
			{
	     
				string user = _myUserTB.myText?.ToLower();
				if (isValid (user)) {
					SendMsgBox_OK_Cancel (indent, "Delete user: ", user, onOK_doDeleteUser, myDoNothing_OK);
				} else
					SendMsgBox_OK (indent, "Invalid user for delete: ", user);
			}
		
			public static void BT_Clk__touchBehaviorBut(string indent)
			{
				APP.AllMenus_Off (indent);
			}

			public static void BT_Clk__vid_1_But(string indent)
			{
				APP.GoToWebLink (indent, "https://product-help.example/faq/");
			}

			/// <summary>
			/// Mirrors workingOffline.
			/// </summary>
			public static bool isLocalOnly
			{
				get {
					return workingOffline;
				}
			}

			/// <summary>
			/// The trimmed name is stored in the static UserToReset, and the callbacks below read
			/// that field rather than the local. The reserved account name is refused in its exact
			/// or lowercase form. Any other name goes through HandleVerifyCode. On success the
			/// boxes are filled with the user and the default password; otherwise the user is told
			/// to check the connection.
			/// </summary>
			public static void BT_Clk__resetPassBut(string indent)
			{
				string user = _myUserTB.myText;
				if (!isValid(user)) return;
				user = user.Trim(' ');
				UserToReset = user;
				if (user == TMA_Cloud.xCloud.kTMA_Name || user == TMA_Cloud.xCloud.kTMA_Name.ToLower ()) {
					string msg2 = Global.sprintf("Reset of '{0}' ", user);
					OpenMsgBox_OKBut (indent, new string[2] { msg2, "Not allowed" }, null);
				} else {

					HandleVerifyCode(indent, user, (str, _this_caller_) => {

						if(!xCloud.ResetPassword(indent, UserToReset)) {
							string msg2 = Global.sprintf("Reset {0} failed", UserToReset);
							OpenMsgBox_OKBut (indent, new string[2] { msg2, "Check internet" }, _this_caller_);
						} else {
							_myUserTB.myText = UserToReset;
							_myPassTB.myText = "pass";
							string msg = Global.sprintf("Password reset to {0}", "'pass'");
							OpenMsgBox_OKBut (indent, msg, _this_caller_);
						}

						return true;
					}, (str, _this_caller_) => {
						MyDebug.DPrint (Global.sprintf ("{0} cancel", indent));
						return true;
					}, _this_);
				}
			}

			/// <summary>
			/// Switches to the login view: the password, show-password, offline and reset controls
			/// appear, and account creation, its labels and the admin buttons are hidden. Admin
			/// button 1 comes back only under Debug_Admin.
			/// </summary>
			public static void setupLogin(string indent)
			{
				MyDebug.DPrint (Global.sprintf ("{0}   here ", indent));
				loginPage = true;
				_myPassPnl.setVisible (indent, true);
				_myShowPWBut.setVisible (indent, true);
				_myPassTB.setVisible (indent, true);
				_myOfflineBut.setVisible (indent, true);
				_myResetPassBut.setVisible (indent, true);

				_myCreateAcctBut.setVisible (indent, false);

				 _myLbl_1.setVisible (indent, false);
				 _myLbl_2.setVisible (indent, false);
				 _myLbl_3.setVisible (indent, false);
				 _myAdminBut1.setVisible (indent, false);
				 _myAdminBut2.setVisible (indent, false);
				 _myAdminBut3.setVisible (indent, false);

	   if(APP.Debug_Admin)
	   {
	     _myAdminBut1.setVisible (indent, true);
	   }

				return;
			}

			/// <summary>
			/// Switches back to the sign-in view. The create-account button and its three labels
			/// are shown unless Remove_createAcctButton is set.
			/// </summary>
			public static void setupSignIn(string indent)
			{
				MyDebug.DPrint (Global.sprintf ("{0}   here ", indent));
				loginPage = false;
				_myPassPnl.setVisible (indent, false);
				_myShowPWBut.setVisible (indent, false);
				_myPassTB.setVisible (indent, false);
				_myOfflineBut.setVisible (indent, false);
				_myResetPassBut.setVisible (indent, false);
				if (Remove_createAcctButton) {
					_myCreateAcctBut.setVisible(indent, false);
					_myLbl_1.setVisible (indent, false);
					_myLbl_2.setVisible (indent, false);
					_myLbl_3.setVisible (indent, false);
					return;
				}
				_myCreateAcctBut.setVisible (indent, true);
				_myLbl_1.setVisible (indent, true);
				_myLbl_2.setVisible (indent, true);
				_myLbl_3.setVisible (indent, true);
			}

			public static void BT_Clk__myRememberCB(string indent)
			{
				MyDebug.DPrint_Output (Global.sprintf ("{0} _myRememberCB.checkState: {1}", indent,_myRememberCB.checkState));

			}
			/// <summary>
			/// Login takes two steps: a first press from the sign-in view only switches to the
			/// login view, and the next press performs the login.
			/// </summary>
			public static void BT_Clk__loginBut(string indent, bool offline = false)
			{
				APP.TurnCurrentCursorOff (indent);
				TB_Unfoc__UserTB (indent);
				TB_Unfoc__PassTB (indent);
				

				if (loginPage == false) {
					setupLogin (indent);
					return;
				}

				APP.GetDeviceAndBuildData ();

              MyDebug.DPrint_whereFrom(Global.sprintf("{0} test whereFrom ", indent));
				
				// The offline flag is set before editor files are closed and history is cleared,
				// so both happen for offline and online logins.
				workingOffline = offline;
				MyForms.Form_Editor.closeAllFiles (indent);
				MyCntx.clearHistory (indent);

				string user = _myUserTB.myText;
				// The reserved account name skips cleanup and lowercasing. Any other valid name is
				// cleaned, then lowercased, so "MyName" becomes "myname".
				if (isValid (user) && user != TMA_Cloud.xCloud.kTMA_Name) {
					user = cleanupUserInput (user);
				}

				if (isValid (user) && user != TMA_Cloud.xCloud.kTMA_Name) {
					user = user.ToLower ();
				}

				MyDebug.New_UserName = user;
				initializeDirAndFiles_user = user;

				// The password box is emptied as soon as it is read, so it stays empty even if
				// validation below fails.
				string pass = cleanupUserInput (_myPassTB.myText);
				_myPassTB.myText = "";
				string currentDevice_ID = "";

				MyDebug.DPrint (Global.sprintf ("{0} user: '{1}'", indent, user));

				// If the app is already connected as this same user, the login is skipped and the
				// picker opens.
				if ( (xCloud.isConnected_User() == true) && (user == MyCntx.Current_Login.UserName)) {
					MyDebug.DPrint (Global.sprintf ("{0}  already logged in: '{1}'", indent, MyCntx.Current_Login.UserName));
					APP.addMyToDo (indent, eToDo.eOpenForm, eForms.eForm_Picker);
					return;
				}


				// Rejects null, empty, the literal placeholder "user" and any name that fails
				// APP.isValidUserName.
				if ((user == null) || (user == "") || (user=="user") || (APP.isValidUserName(user) == false) ) {
					SendMsgBox_WaitForOK (indent, "Invalid or missing User name");
					return;
				}

				if (!(isValid(pass))) 
				{
					SendMsgBox_WaitForOK (indent, "Missing password");
					return;  
				}

				// Profile fields are reset before the cloud user session is closed.
				MyCntx.Current_Login.UserName = user;

				MyCntx.Current_Login.picture_str = "";
				MyCntx.Current_Login.picture = null;
				MyCntx.Current_Login.NickName = "";
				MyCntx.Current_Login.ClassName = "";
				MyCntx.Current_Login.Icon = null;
				MyCntx.Current_Login.Project = null;

				MyFileSystem.myRootFileInfo.getList.Clear (indent);
				MyDebug.DPrint (Global.sprintf ("{0}  user '{1}'   ", indent, user));

				xCloud.DoClose_User (indent);
				APP.DontDisplayPredictive = true;
				APP.DontDisplayNonQwerty = true;

				lastUserEntered = user;
				lastPassEntered = pass;
				// Clear wipes the whole login record, so UserName has to be set again after it.
				MyCntx.Current_Login.Clear (indent);
				MyCntx.Current_Login.UserName = user;
				addProgressMsg (indent, kMsg_LoginAndSync);
				if(workingOffline)
					_myProgLbl_1.myText = "Setting up...";

				string __login__user_attempting, __last_SignIn__userName, __lastSignIn__password, _currentDevice__ID;

				MyCntx.Get_LastSignin (indent,
					out __login__user_attempting,
					out __last_SignIn__userName, out __lastSignIn__password, out _currentDevice__ID
				);

				// The device ID from the last sign-in is reused only if that attempt was for this
				// same user; otherwise an empty ID is sent.
				if ((isValid (__login__user_attempting)) && (__login__user_attempting.Equals (user))) {
					currentDevice_ID = _currentDevice__ID;
				}

				// Hands the actual authentication off to the background login; this handler
				// returns right away.
				StartBackgroundLogin (indent, user, pass, "", currentDevice_ID);

				return;
			}

			/// <summary>
			/// Lowercases the input and parses it into a word list. Every name must pass
			/// APP.isValidUserName before any account is created, so one bad name stops the whole
			/// batch.
			/// </summary>
			public static void BT_Clk__createAcctBut(string indent, bool offline=false)
			{
				workingOffline = offline;

				string kDefaultPassword = "pass";
				bool verified = true;

				MyDebug.DPrint (Global.sprintf ("{0} Create new Accounts", indent));

				needFirstValidation = true;

				TB_Unfoc__UserTB (indent);
				TB_Unfoc__PassTB (indent);

				string user = _myUserTB.myText;
				if (isValid (user)) { user = user.ToLower (); }
				MyLinkedList<string> word_list;
				DebugStuff.Global.ParseWords_toXml (indent, user, out word_list);

		 // validate all users first
				if (isValid(word_list)) {
					foreach (var _user in word_list) {
						if (!APP.isValidUserName (_user)) {
							OpenMsgBox_OKBut (indent, new string[] { "Invalid user name: ", _user, "User name must be an email address" });
							return;
						}
					}

					// A single name is created directly. The context's user, password and class
					// fields are then set whether or not creation succeeded.
					if (word_list.Count == 1) {
						_this_.TurnMsg_On (indent, "Please Wait", Global.sprintf ("Creating account for {0}", user),false);

						string err_msg = "";
						string pass = kDefaultPassword;
						bool exist;
						if (!(addUser (indent, user, pass, verified, ref err_msg, out exist))) {
							string msg1 = Global.sprintf ("Create user {0} failed", user);
							OpenMsgBox_OKBut (indent, new string[] { msg1, err_msg });
						}
						else if (exist == true) {
							string msg1 = Global.sprintf ("{0}    already exists", user);
							OpenMsgBox_OKBut (indent, new string[] { msg1 });
						}
						else {
							OpenMsgBox_OKBut (indent, new string[] {
								user, "Created with default Password:  'pass'" , " ",
									"User email will be validated on the first login."} );

							setupLogin (indent);
						}

						MyCntx.theContext.Last_UserName = user;
						MyCntx.theContext.Password = pass;
						MyCntx.theContext.Last_Password = pass;
						MyCntx.theContext.ClassName = "";
						MyCntx.theContext.Last_ClassName = "";
						_myPassTB.myText = pass;

						return;
					}

					// more than one -- just do it

					_this_.TurnMsg_On (indent, "Please Wait", Global.sprintf ("Creating {0} Users", word_list.Count),
						     "Note: these users are not validated which will be required before first login"
						     ,false
				    ); 

					// Several names are created later as a queued sync method. If fewer were added
					// than attempted, the counts are reported. Otherwise, for example, 5 added
					// with 2 already existing gives "3 user(s) new" and "2 user(s) existed"; with
					// 0 new only the existed line is shown.
					APP.addMyToDo (indent, eToDo.eSyncMethod, (str) => {

						int exists_cnt;
						int cnt_add = onDoAddNewUsers_sync (indent, word_list, out exists_cnt);
						if (cnt_add != word_list.Count) {
							APP.SendMsgBox_OK (indent, "Failed to add all users",
								cnt_add.ToString () + " added out of ", word_list.Count.ToString () + " attempted. ",
								myDoNothing_OK
					    );
						} else {
							int cnt_new = cnt_add - exists_cnt;
							string line3, line4;
							string new_msg = cnt_new.ToString () + " user(s) new";
							string exist_msg = exists_cnt.ToString () + " user(s) existed";

							if (cnt_new > 0) {
								line3 = new_msg;
								if (exists_cnt > 0) {
									line4 = exist_msg;
								} else
									line4 = "";
							} else {
								line3 = exist_msg;
								line4 = "";
							}

							OpenMsgBox_OKBut (indent, new string[] {
								"Accounts Created:",
								line3,
								line4,
								"New acounts have PW: 'pass'", " and default nickname"
					    });
						}

						return true;
					}
					, "BT_Clk__createAcctBut"
					);

					return;
				}

				// Reached when parsing produced no valid word list, for example when nothing was
				// entered.
				MyDebug.DPrint (Global.sprintf ("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent));
				SendMsgBox_OK (indent, "Failed to create ", "Nothing entered", myDoNothing_OK);
				return;
			}

			/// <summary>
			/// Counts every successful addUser call. Accounts that already existed count as
			/// successes and are also tallied in exists_cnt, so exists_cnt never exceeds the
			/// returned count.
			/// </summary>
			public static int onDoAddNewUsers_sync (string indent,
				                MyLinkedList<string> word_list, out int exists_cnt)
			{
				int add_cnt = 0;
				exists_cnt = 0;
				bool verified = true;
				foreach (var _user in word_list) {
					string err_msg = "";
					MyDebug.DPrint (Global.sprintf ("{0} user      '{1}'", indent, _user));
					string pass = "pass";
					bool exist;
					if (addUser (indent, _user, pass, verified, ref err_msg, out exist)) {
						if (exist == true)
							exists_cnt++;
						add_cnt++;
					}

				}
				return add_cnt;
			}
		    
			/// <summary>
			/// Success and exists both come from xCloud.ForceUserExists.
			/// </summary>
			static bool addUser(string indent, string _user, string pass_TB, bool verified, ref string err_msg, out bool exists) 
			{
				exists = false;
				bool ok = false;
				MyDebug.DPrint (Global.sprintf ("{0} user      '{1}'", indent, _user));
				if (xCloud.ForceUserExists(indent, _user, ref err_msg, out exists)) {
					return true;
				}

				return ok;
				}

			/// <summary>
			/// Fixed text shown on the progress panel when a login starts.
			/// </summary>
			static string kMsg_LoginAndSync {
				get {
					return "Logging in ..... ";
				}
			}

			/// <summary>
			/// Behaves exactly like pressing the login button, including the first-press switch to
			/// the login view.
			/// </summary>
			public static void AutoLogin_sync(string indent)
			{
				BT_Clk__loginBut (indent);
			}

			/// <summary>
			/// ConnectingState is reset to 0 before the verify task is queued, so verification
			/// starts from its initial state.
			/// </summary>
			public static void Connect (string indent)
			{
				ConnectingState = 0;
				APP.addMyToDo (indent, eToDo.eButton_Connect_verify);
			}
		}
	}
}
