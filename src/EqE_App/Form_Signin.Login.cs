/*
 * Runs the sign-in flow of Form_Signin and the start of Form_Profile. StartBackgroundLogin saves
 * the entered credentials into MyCntx.theContext and queues eButton_Connect_Start. Connect_sync_1
 * signs in through LoginToCloud and stores the result in Login_ReturnStatus and Login_ErrMsg, or
 * branches into code verification when the account is not validated. Connect_sync is a step
 * machine keyed on the shared ConnectingState: each pass handles one step (report login failure,
 * or set up local directories and context, mark connected, sync with the cloud, open the next
 * form) and re-queues eButton_Connect until a step clears doMore. The remaining members are
 * message-box callbacks, focus and change handlers, and Click_Handler, which routes control event
 * names to those handlers.
 */
#pragma warning disable 168

namespace EqE_App {
    using System;
    using System.Linq;
    using DebugStuff;
    using static DebugStuff.Global;
    using static EqE_App.APP;
    using System.IO; // TextReader
    using System.Net; // HttpWebRequest
    using System.Net.Security; // SslStream
    using static TMA_Cloud.CloudCnct;
    using System.Collections; // ArrayList

    public partial class MyForms {
        public partial class Form_Signin : MyFormType {
            //=========================================================
            #region sync
            static public void Connect_sync_1(string indent) {
                string user;
                string err_msg = null;
                // force is false here, so LoginToCloud skips the network call when the same user
                // is already connected on the user client.
                bool ret = LoginToCloud(indent, false, out err_msg);
                // These two fields carry the outcome to CompleteLogin, which Connect_sync calls
                // later in its case 1/2 block, so they must be set before eButton_Connect is
                // queued.
                Login_ReturnStatus = ret;
                Login_ErrMsg = err_msg;
                //======================
                if ((Login_ReturnStatus == false) && (err_msg != null) && err_msg.Contains("UserNotValidated")) {
                    // The user name is read from the text box once and captured by both callbacks
                    // below.
                    user = _myUserTB.myText;
                    needFirstValidation = true;
                    // HandleVerifyCode is given the OK callback, the cancel callback and this
                    // form. Each callback gets the form as its second argument (aThis or z) and
                    // uses it as the owner of its message box.
                    HandleVerifyCode(indent, user, (aStr, aThis) => { //okay
                        MyDebug.DPrint(sprintf("{0} got the code", indent));
                        // 15 is above CS_Done and every numbered step of Connect_sync's switch.
                        ConnectingState = 15;
                        TurnOff_ProgressPanel(indent);
                        string out_msg;
                        // A failed send shows the server's out_msg together with the user name,
                        // and returns false without setting initializeDirAndFiles.
                        if (TMA_Cloud.xCloud.Send_ValidatedUser(indent, user, out out_msg) == false) {
                            OpenMsgBox_OKBut(indent,
                                            new string[] {
                                                "Validated User failed:",
                                                out_msg,
                                                user
                                            },
                                                aThis);
                            return false;
                        }

                        // Set only after the server accepted the validation. The message tells the
                        // user to sign in again normally.
                        initializeDirAndFiles = true;
                        OpenMsgBox_OKBut(indent,
                                        new string[] {
                                                "Validated User complete:",
                                                "Can now login normally",
                                                user
                                        },
                                            aThis);
                        return true;
                    }, (y, z) => { //cancel
                        MyDebug.DPrint(sprintf("{0} cancel", indent));
                        ConnectingState = 15;
                        TurnOff_ProgressPanel(indent);
                        OpenMsgBox_OKBut(indent,
                                        new string[] {
                                            "Validate User Cancelled:",
                                            user
                                        },
                                            z);
                        // Cancelling clears both the flag and the user that the directory setup
                        // would otherwise use.
                        initializeDirAndFiles = false;
                        initializeDirAndFiles_user = "";
                        return true;
                    }, _this_
                    );
                    return;
                }
                //======================
                if (Login_ReturnStatus == true) {
                    // On success ConnectingState is left as it is, so the next Connect_sync pass
                    // runs whatever step it currently holds.
                    addMyToDo(indent, eToDo.eButton_Connect);
                } else {
                    // CS_Fail is 2, so the next Connect_sync pass enters the shared case 1/2
                    // block. There CompleteLogin sees the false status, reports it and ends the
                    // sequence at CS_Done.
                    ConnectingState = CS_Fail;
                    addMyToDo(indent, eToDo.eButton_Connect);
                }
            }
            //===============================
            const int CS_Done = 10;
            /// <summary>
            /// CS_Done (10) lies past every numbered step and ends the sequence. CS_Fail (2) is
            /// chosen to land on the case 1/2 block that handles a failed login.
            /// </summary>
            const int CS_Fail = 2;
            /// <summary>
            /// Performs one step per call. Message and Progress_Msg are filled by the step and
            /// shown by addProgressMsg only when doMore stays true.
            /// </summary>
            static public void Connect_sync(string indent) {
                string Message = "";
                string Progress_Msg = "";
                //====================
                //==========
                long start_time = APP.getFreeRunClkCurrent();
                MyDebug.DPrint(sprintf("{0} ConnectingState: {1}", indent, ConnectingState));

                bool doMore = true;
                // The switch tests the old value and the post-increment has already advanced
                // ConnectingState, so a step that does nothing else leads into the next one.
                // Example: entering with 3 runs case 3 and leaves 4.
                switch (ConnectingState++) {
                    //======================
                    case 0:
                    Message = "Doing login...";
                    //-----
                    MyDebug.DPrint(sprintf("{0} nextProg1: {1}", indent, Message));
                    break;

                    //======================
                    case 1:
                    // These cases add a second increment. Entering with 1 ends at 3, so case 3
                    // runs next. Entering with 2 (CS_Fail) ends at 4, so SetButton_Connected in
                    // case 3 is skipped.
                    case 2:
                    ConnectingState++;
                    //======================
                    if (CompleteLogin(indent, Login_ReturnStatus) == false) {
                        // No re-queue happens after this; ConnectingState is parked at CS_Done.
                        doMore = false;
                        ConnectingState = CS_Done;
                        //======================
                        loggedIn = false;
                        // Both cloud clients are closed on failure, each only if it exists.
                        if (TMA_Cloud.xCloud.myClient_User != null) {
                            TMA_Cloud.xCloud.myClient_User.CloseClient(indent);
                        }
                        if (TMA_Cloud.xCloud.myClient_Admin != null) {
                            TMA_Cloud.xCloud.myClient_Admin.CloseClient(indent);
                        }
                        //----------------
                        Message = "Login failed...";
                        //-----
                        MyDebug.DPrint(sprintf("{0} nextProg1: {1}", indent, Message));
                        break;
                    }

                    //======================
                    loggedIn = true;
                    //======================
                    string user_dir_path;
                    // The app directory and the users path are both keyed by
                    // initializeDirAndFiles_user. That value stays empty after a cancelled
                    // verification.
                    MyFileSystem.Verify_InternalApp_Dir(indent, initializeDirAndFiles_user);
                    user_dir_path = MyFileSystem.getAppData_UsersDir(initializeDirAndFiles_user);
                    //----------------
                    string path = System.IO.Path.Combine(user_dir_path, TMA_Cloud.xCloud.kCloudFile_Name__Cntx);
                    // The per-user context file is created with the current time only when it is
                    // missing; an existing file is left untouched.
                    if (MyFileSystem.MyFileExists(indent, path) == false) {
                        MyCntx.SaveOrCreate_Context(indent, DateTime.Now, initializeDirAndFiles_user); // create the initial for current user
                    }
                    //======================
                    MyFileSystem.VerifyCreate_Local_Dir(indent);
                    //======================
                    TMA_Cloud.xCloud.CreateInitialDirAndFiles(indent);
                    //===============================
                    if (MyCntx.RestoreContext_Local(indent, initializeDirAndFiles_user) == false) { // restore last ConnectedUser Context
                        MyCntx.SaveOrCreate_Context(indent, default(DateTime), ""); // Create because not there
                    }
                    //===============================
                    Message = "Setting connected...";
                    //-----
                    MyDebug.DPrint(sprintf("{0} nextProg1: {1}", indent, Message));
                    break;

                    //======================
                    case 3:
                    SetButton_Connected(indent);
                    Message = "Restore user context..";
                    //-----
                    MyDebug.DPrint(sprintf("{0} nextProg1: {1}", indent, Message));
                    break;

                    //======================
                    case 4:
                    // Cleared before step 5 queues the sync, so step 7 waits for this sync to
                    // complete and not for an earlier one.
                    APP.Sync_Cloud_Complete = false;
                    // Uses the empty-name form of the context restore, and falls back to creating
                    // a blank context as above.
                    if (MyCntx.RestoreCntx_LastLogin(indent, "") == false) { // restore last ConnectedUser Context
                        MyCntx.SaveOrCreate_Context(indent, default(DateTime), ""); // Create because not there
                    }
                    //===============================
                    Message = "Syncing with cloud....";
                    //-----
                    MyDebug.DPrint(sprintf("{0} nextProg1: {1}", indent, Message));
                    break;

                    //======================
                    case 5:
                    // The cloud sync runs as a background to-do. This step only queues it; step 7
                    // polls for its end.
                    addMyToDo(indent, eBG__ToDo.eSync_Cloud);
                    MyDebug.DPrint(sprintf("{0} eSync_Cloud", indent));
                    break;
                    //----------------------
                    case 6:
                    // The counter is reset here and read by step 7 for its progress text while the
                    // sync runs.
                    APP.Sync_Cloud_Cntr = 0;
                    getFilePicker(indent).LoadPickerList_Root(indent);
                    MyDebug.DPrint(sprintf("{0} load picker", indent));
                    break;

                    //======================
                    case 7:
                    // While the sync is unfinished, the decrement cancels the switch's increment,
                    // so the step machine repeats step 7 on every pass.
                    if (APP.Sync_Cloud_Complete == false) {
                        Message = "Syncing with Cloud...";
                        // Integer division halves the counter. For example, a count of 9 shows
                        // "Checking 4 items".
                        Progress_Msg = "Checking " + (APP.Sync_Cloud_Cntr / 2).ToString() + " items";
                        ConnectingState--;
                    } else {
                        Message = "Finish syncing...";
                    }
                    MyDebug.DPrint(sprintf("{0} nextProg1: {1}", indent, Message));
                    break;
                    //----------------------
                    case 8:
                    MyCntx.SyncContext(indent);
                    Message = "Open Home Page...";
                    //-----
                    doMore = false;

                    // The home page logic is skipped when not logged in or when a new-revision
                    // message is pending; the progress panel is closed in every case.
                    if (loggedIn == true && haveNewRevMsg == false) {
                        MyDebug.DPrint(sprintf("{0}{1} Done, open home page: {2}",
                            indent, TMA_Cloud.xCloud.myClient_User.NamedPtr, MyClk.SinceLast(ref start_time)));
                        if (PendingOpen_FileList != null) { // check for files dropped onto the app icon
                            MyFileSystem.myFS_DoFileDrop(indent, PendingOpen_FileList);
                            PendingOpen_FileList = null; // handed on once
                        } else {
                            // Restores the context of the user who just signed in, using
                            // MyCntx.Current_Login.UserName rather than the saved last-login name.
                            if (MyCntx.RestoreContext_Local(indent, MyCntx.Current_Login.UserName) == false) { // have to restore the last connected user 
                                MyCntx.SaveOrCreate_Context(indent, default(DateTime), ""); // Create because not there
                            }
                            //-------
                            Form_Home._this_.UpdateHistoryList(indent);
                            // The history list is refreshed before the picker form is queued to
                            // open.
                            addMyToDo(indent, eToDo.eOpenForm, eForms.eForm_Picker);
                        }
                    }
                    TurnOff_ProgressPanel(indent);
                    break;
                    //----------------------
                    case CS_Done:
                    // Reached when ConnectingState is CS_Done at entry. It ends the sequence
                    // without a message.
                    doMore = false;
                    TurnOff_ProgressPanel(indent);
                    break;
                }
                //==========
                if (doMore) {
                    // Shows this step's text under kMsg_LoginAndSync, then re-queues
                    // eButton_Connect after a no-op delay; this re-queue drives the next step.
                    addProgressMsg(indent, kMsg_LoginAndSync, Message, Progress_Msg);
                    // Prime the pump
                    addDoNothingDelay(indent);
                    addMyToDo(indent, eToDo.eButton_Connect);
                }
            }
            //===============================
            #endregion
            #region login/logout misc
            //===============================
            //===============================
            //===============================
            /// <summary>
            /// Signs the user that StartBackgroundLogin saved into the cloud on the user client and,
            /// on success, sets the connected state. Without force, a user already connected under
            /// that name stays connected as is.
            /// </summary>
            static bool LoginToCloud(string indent, bool force, out string err_msg) {
                // err_msg is cleared first, so the early return below reports success with an
                // empty message.
                err_msg = "";
                // The user name and password come from MyCntx.theContext, so StartBackgroundLogin
                // must have stored them before this runs.
                string user = MyCntx.theContext.Last_UserName;
                TMA_Cloud.MyClient client = TMA_Cloud.xCloud.myClient_User;
                // A second login is skipped only when force is false, the user client is
                // connected, and the client's UserName equals the saved name.
                if (!force && TMA_Cloud.xCloud.isConnected_User() && user == client.UserName) {
                    return true;
                }
                // The client's name, login time and connected mode are updated only when
                // ConnectToCloud reports success.
                bool ok = TMA_Cloud.xCloud.ConnectToCloud(indent, TMA_Cloud.eCloudCmd.Connect_DataTooCloud, client,
                                user, MyCntx.theContext.Password, out string hashed_PW, out err_msg);
                if (ok) {
                    client.UserName = user;
                    client.LoggedInAt = DateTime.UtcNow;
                    // The hashed password returned by ConnectToCloud is passed on with the user
                    // name when the connected mode is set.
                    APP.Modes.setConnected_User(indent, true, hashed_PW, user);
                    // Profile details are fetched as a best effort. If fetching or parsing fails,
                    // ok stays true and the nickname and picture keep their earlier values.
                    if (TMA_Cloud.xCloud.GetUserInfo(indent, out string info, out _) && TMA_Cloud.xCloud.ParseUserInfo(indent, info, out string image, out _, out string nick, out _)) {
                        MyCntx.Current_Login.NickName = nick;   // names the user's cloud root folder (getUserRootDir)
                        if (APP.isValid(image)) {   // the profile picture kept on the cloud (Form_Profile's Save)
                            MyCntx.Current_Login.picture_str = image;
                            MyCntx.Current_Login.picture = FileIO.getImageFrom(image);
                        }
                    }
                }
                // The raw password never appears in this log line, only the user, the result and
                // the error text.
                MyDebug.DPrint(sprintf("{0} user: '{1}'   ok: {2}   err: '{3}'", indent, user, ok, err_msg));
                return ok;
            }
            //===============================
            static bool CompleteLogin(string indent, bool returnStatus) {
                // Maps the stored error text to a user-facing message, shows it, and returns
                // false. True is returned only for a successful login.
                if (returnStatus == false) {
                    MyDebug.DPrint(sprintf("{0}{1} Login failed", indent, TMA_Cloud.xCloud.myClient_User.NamedPtr));
                    SetButton_Disconnected(indent);
                    MyDebug.DPrint(sprintf("{0}{1}", indent, Login_ErrMsg));

                    // getUserMsg is given the stored error and a fallback text about the internet
                    // connection.
                    string msg = getUserMsg(Login_ErrMsg, "Please check internet connection." + 5.ToString());
                    MyDebug.DPrint(sprintf("{0}{1}", indent, msg));

                    // No message box for an unvalidated account; Connect_sync_1 has already
                    // started the verification dialogs for it.
                    if ((Login_ErrMsg != null) && Login_ErrMsg.Contains("UserNotValidated")) {
                        return false;
                    }
                    if (msg == "InvalidPass") {
                        msg = "Invalid Password";
                    }
                    if (msg == "InvalidPass") {
                        msg = "Invalid Password";
                    }
                    // Account error names are compared through their enum ToString text, so msg
                    // must hold exactly an enumErr member name for these to match.
                    if (msg == TMA_Cloud.ErrReason.enumErr.Account__TrialExpired.ToString()) {
                        msg = "Trial period expired";
                    }
                    if (msg == TMA_Cloud.ErrReason.enumErr.Account__TrialExpiresSoon.ToString()) {
                        msg = "Trial period expires soon";
                    }
                    if (msg == TMA_Cloud.ErrReason.enumErr.Account__AccountCancelled.ToString()) {
                        msg = "Account has been cancelled";
                    }
                    if (msg == TMA_Cloud.ErrReason.enumErr.Account__AccountCancelsSoon.ToString()) {
                        msg = "Account will cancels soon";
                    }
                    // The message box uses the last saved user name from the context, not the text
                    // currently in the user box; its OK brings the sign-in buttons back.
                    SendMsgBox_OK(indent, "Unable to connect user:", MyCntx.theContext.Last_UserName, msg, errorMsg_OK);
                    // errorMsg_OK is passed as the callback for the message box's OK.
                    return false;
                }

                //===============================
                MyDebug.DPrint(sprintf("{0}{1} Logged In", indent, TMA_Cloud.xCloud.myClient_User.NamedPtr));
                return true;
            }
            //===============================
            static public bool errorMsg_OK(string indent) {
                // Closes the progress panel left open by the failed sign-in and returns true.
                TurnOff_ProgressPanel(indent);
                return true;
            }
            #endregion
            #region background login
            /// <summary>
            /// The context is saved before any connection is tried, so these values persist even if
            /// the login later fails.
            /// </summary>
            static public void StartBackgroundLogin(string indent, string user, string pass, string class_name, string fileXml) {
                MyCntx.theContext.Last_UserName = user;
                MyCntx.theContext.Password = pass;
                MyCntx.theContext.ClassName = class_name;
                MyCntx.theContext.Last_ClassName = class_name;// override, let the server decide from now on
                //*************
                MyCntx.theContext.Last_FileXml = fileXml;
                //*************
                if (_myRememberCB.checkState == true) {
                    // The password is kept for later sign-ins only when the remember box is
                    // ticked; otherwise the saved password is blanked.
                    MyCntx.theContext.Last_Password = pass;// Cannot override until verified that server agreed
                } else {
                    MyCntx.theContext.Last_Password = "";// can always clear the last password, just won't auto login
                }//*************
                MyCntx.SaveOrCreate_LastCntx(indent);
                //===============================
                if (isLocalOnly) {
                    WorkOffline_OK(indent, user);
                    return;
                }
                //===============================
                MyDebug.DPrint(sprintf("{0} Restored ============================================ {1}",
                    indent, user));
                // This to-do starts the cloud sign-in; the steps that follow are driven by
                // eButton_Connect in Connect_sync.
                addMyToDo(indent, eToDo.eButton_Connect_Start);
            }
            #endregion
            #region button callbacks
            /// <summary>
            /// Closes the form's message and the progress panel. It has no other effect on the
            /// login state.
            /// </summary>
            static public bool myDoCancel_callback(string indent) {
                MyDebug.DPrint(sprintf("{0}", indent));
                _this_.TurnMsg_Off(indent);
                TurnOff_ProgressPanel(indent);
                return true;
            }
            /// <summary>
            /// Switches to offline work: the current user becomes whatever is in the user text box,
            /// with no server check.
            /// </summary>
            static public bool myDoOK_callback(string indent) {
                MyDebug.DPrint(sprintf("{0} working offline", indent));
                workingOffline = true;
                MyCntx.Current_Login.UserName = _myUserTB.myText;
                _this_.TurnMsg_Off(indent);
                TurnOff_ProgressPanel(indent);
                // Local file info is reloaded before the dropped files are handled or the home
                // page is opened.
                addMyToDo(indent, eToDo.eReload_FileInfo_local);
                //===============================
                if (PendingOpen_FileList != null) { // check for files dropped onto the app icon
                    addMyToDo(indent, eToDo.eFileDrop, PendingOpen_FileList);   // after the reload above sets up My Docs
                    PendingOpen_FileList = null; // handed on once
                } else {
                    // The home page is opened with the sign-in form passed as the form it came
                    // from.
                    addMyToDo(indent, eToDo.eOpenHomePage, eForms.eForm_Signin);
                }
                return true;
            }
            /// <summary>
            /// Puts the cloud client's default password into the password box after the reset
            /// message is closed.
            /// </summary>
            static public bool myDoOK_callback_resetPass(string indent) {
                MyDebug.DPrint(sprintf("{0} reset password", indent));
                _this_.TurnMsg_Off(indent);
                TurnOff_ProgressPanel(indent);
                _myPassTB.myText = TMA_Cloud.xCloud.kDefaultPassword;
                return true;
            }
            #endregion
            #region Events__Clicks __Changes __Focus __Unfocus
            //===============================
            static public void PN_Clk__iconWait(string indent) {

            }
            /// <summary>
            /// Forwards to doIconButton without passing the indent.
            /// </summary>
            static public void PN_Clk__iconPanel(string indent) {
                doIconButton();
            }
            static public void BT_Clk__backBut(string indent) {
                // Outside the login page the back button navigates back from this form; on the
                // login page it rebuilds the sign-in view.
                if (loginPage == false) {
                    doBackButton(indent, _this_.theType);
                    return;
                }
                setupSignIn(indent);
            }
            static public void PN_Clk__waitPnl(string indent) {

            }
            static public void PN_Clk__msgIcon(string indent) {

            }
            static public void PN_Clk__msgPnl(string indent) {

            }
            static public void PN_Clk__signingInPnl(string indent) {

            }
            //===============================
            static public void PN_Clk__mainPnl(string indent) {
                // The log text speaks of unfocusing, but the call gives focus to the user text
                // box.
                MyDebug.DPrint(sprintf("{0} unfocus the TB's", indent, _this_.NamedPtr));
                _myUserTB.setFocus(indent);
            }
            /// <summary>
            /// Applies only the focus handling of the given box's placeholder.
            /// </summary>
            static public void processAllPlaceholders(string indent, MyControl_TextBox tb) {
                tb.ProcPlcHolder_Focus(indent);
            }
            //===============================
            static public void TB_Foc__PassTB(string indent) {
                MyDebug.DPrint(sprintf("{0} here:  ", indent));
                processAllPlaceholders(indent, _myPassTB);
                // The null-conditional means a missing visual state passes null to
                // setSelected_MyTextBox_only.
                setSelected_MyTextBox_only(indent, _myPassTB.getMyVS()?.GetChild_myTextBox());
                //=====
                MyKeyboard.Keyboard_AutoOn(indent);
                //=====
                _myShowPWBut.setState(indent, false);
                // Both boxes are redrawn, so the box that lost focus is redrawn as well.
                _myPassTB.refreshMe_BM(indent);
                _myUserTB.refreshMe_BM(indent);
                //=====
                if (CurrentKeyboard != null) {
                    addMyToDo(indent, eToDo.eRefreshMB, CurrentKeyboard);
                } else {
                    MyDebug.DPrint(sprintf("{0} no current Keyboard:  ", indent));
                }
            }
            /// <summary>
            /// Same sequence as the password box, without resetting the show-password button.
            /// </summary>
            static public void TB_Foc__UserTB(string indent) {
                MyDebug.DPrint(sprintf("{0} here:  ", indent));
                processAllPlaceholders(indent, _myUserTB);
                setSelected_MyTextBox_only(indent, _myUserTB.getMyVS()?.GetChild_myTextBox());

                //=====
                MyKeyboard.Keyboard_AutoOn(indent);
                //=====

                _myPassTB.refreshMe_BM(indent);
                _myUserTB.refreshMe_BM(indent);
                //=====
                if (CurrentKeyboard != null) {
                    addMyToDo(indent, eToDo.eRefreshMB, CurrentKeyboard);
                } else {
                    MyDebug.DPrint(sprintf("{0} no current Keyboard:  ", indent));
                }
            }
            /// <summary>
            /// The class box only triggers a redraw of the user and password boxes.
            /// </summary>
            static public void TB_Foc__ClassTB(string indent) {
                _myPassTB.refreshMe_BM(indent);
                _myUserTB.refreshMe_BM(indent);
            }
            //===============================
            static public void TB_Unfoc__PassTB(string indent) {
                // Unfocusing clears the selected text box completely.
                setSelected_MyTextBox(indent, null);
                _myPassTB.refreshMe_BM(indent);
            }
            static public void TB_Unfoc__UserTB(string indent) {
                setSelected_MyTextBox(indent, null);
                // Assigns the text to itself, which runs the myText setter again with the current
                // value before the redraw.
                _myUserTB.myText = _myUserTB.myText;
                _myUserTB.refreshMe_BM(indent);
            }
            //===============================
            static public void TB_Chngd__PassTB(string indent) {
                _myPassTB.refreshMe_BM(indent);
            }
            static public void TB_Chngd__UserTB(string indent) {
                _myUserTB.refreshMe_BM(indent);
            }
            //===============================
            #endregion
            #region Click_Handler
            public override bool Click_Handler(string indent, string method_str) {
                bool ret = true;
                #region switch
                MyDebug.DPrint(sprintf("{0} method_str:  {1}  ", indent, method_str));
                switch (method_str) {
                    //===============================
                    //===============================
                    //===============================

                    case "Form_Signin_BT_Clk__backBut":
                    BT_Clk__backBut(indent);
                    break;
                    case "Form_Signin_BT_Clk__forwardBut":
                    doForwardButton(indent);
                    break;
                    case "Form_Signin_BT_Clk__connectedBut":
                    BT_Clk__connectedBut(indent);
                    break;
                    case "Form_Signin_BT_Clk__hamburgerBut":
                    BT_Clk__hamburgerBut(indent);
                    break;
                    case "Form_Signin_BT_Clk__helpBut":
                    BT_Clk__helpBut(indent);
                    break;
                    case "Form_Signin_BT_Clk__homeBut":
                    BT_Clk__homeBut(indent);
                    break;
                    case "Form_Signin_BT_Clk__keyboardBut":
                    BT_Clk__keyboardBut(indent);
                    break;
                    case "Form_Signin_BT_Clk__loginBut":
                    // The login and offline buttons share BT_Clk__loginBut; its second argument is
                    // true only for offline.
                    BT_Clk__loginBut(indent, false);
                    break;
                    case "Form_Signin_BT_Clk__rememberCB":
                    BT_Clk__myRememberCB(indent);
		            break;
                    case "Form_Signin_BT_Clk__createAcctBut":
                    BT_Clk__createAcctBut(indent, false);
                    break;
                    case "Form_Signin_BT_Clk__openPickerBut":
                    BT_Clk__openPickerBut(indent);
                    break;
                    case "Form_Signin_BT_Clk__showPWBut":
                    // The show-password button is redrawn right after its handler so its new state
                    // shows at once.
                    BT_Clk__showPWBut(indent, false);
                    _myShowPWBut.refreshMe_BM(indent);
                    break;
                    case "Form_Signin_BT_Clk__offlineBut":
                    BT_Clk__loginBut(indent, true);
                    break;
                    case "Form_Signin_BT_Clk__resetPassBut":
                    BT_Clk__resetPassBut(indent);
                    break;
                    case "Form_Signin_BT_Clk__betaBut":
                    case "Form_Signin_BT_Clk__betaLblBut":
                    BT_Clk__betaBut(indent);
                    break;
                    case "Form_Signin_PN_Clk__contentPnl":
                    PN_Clk__contentPnl(indent);
                    break;
                    case "Form_Signin_PN_Clk__buttonPnl":
                    // A click on the button panel is handled exactly like a click on the content
                    // panel.
                    PN_Clk__contentPnl(indent);
                    break;
                    case "Form_Signin_PN_Clk__headerPnl":
                    PN_Clk__headerPnl(indent);
                    break;
                    //===============================
                    case "Form_Signin_PN_Clk__iconPanel":
                    PN_Clk__iconPanel(indent);
                    break;
                    case "Form_Signin_PN_Clk__mainPnl":
                    PN_Clk__mainPnl(indent);
                    break;
                    case "Form_Signin_PN_Clk__signingInPnl":
                    PN_Clk__signingInPnl(indent);
                    break;
                    //===============================
                    //===============================
                    case "Form_Signin_TB_Chngd__PassTB":
                    TB_Chngd__PassTB(indent);
                    break;
                    case "Form_Signin_TB_Chngd__UserTB":
                    TB_Chngd__UserTB(indent);
                    break;
                    //===============================
                    case "Form_Signin_TB_Foc__PassTB":
                    TB_Foc__PassTB(indent);
                    // Focus events also move the form's navigation index to the focused box, after
                    // the focus handler has run.
                    _this_.Nav_setCurrentIdx(PassTB());
                    break;
                    case "Form_Signin_TB_Foc__UserTB":
                    TB_Foc__UserTB(indent);
                    _this_.Nav_setCurrentIdx(UserTB());
                    break;
                    //===================
                    case "Form_Signin_TB_Unfoc__PassTB":
                    TB_Unfoc__PassTB(indent);
                    break;
                    case "Form_Signin_TB_Unfoc__UserTB":
                    TB_Unfoc__UserTB(indent);
                    break;
                    case "Form_Signin_TB_Foc__ClassTB":
                    TB_Foc__ClassTB(indent);
                    break;
                    //===============================
                    //===============================
                    case "Form_Signin_BT_Clk__adminBut1":
                    BT_Clk__adminBut1(indent);
                    break;
                    case "Form_Signin_BT_Clk__vid1BT":
                    BT_Clk__vid_1_But(indent);
                    break;
                    case "Form_Signin_BT_Clk__touchBehaviorBut":
                    BT_Clk__touchBehaviorBut(indent);
                    break;
                    //===============================
                    case "Form_Signin_LB_Clk__Lbl_1":
                    case "Form_Signin_LB_Clk__Lbl_2":
                    case "Form_Signin_LB_Clk__Lbl_3":
                    // Three labels dump this form's layout for debugging.
                    DumpForm(indent, _this_, false);
                    break;

                    case "Form_Signin_LB_Clk__passLbl":
                    case "Form_Signin_LB_Clk__userLbl":
                    case "Form_Signin_LB_Clk__progLbl":
                    case "Form_Signin_LB_Clk__signingInLbl":
                    case "Form_Signin_LB_Clk__titleLbl":
                    case "Form_Signin_LB_Clk__progLbl_1":
                    case "Form_Signin_LB_Clk__progLbl_2":
                    case "Form_Signin_LB_Clk__progLbl_3":
                    case "Form_Signin_LB_Clk__orgLbl":
                    // These labels are accepted as handled, so ret stays true, but nothing is
                    // done.
                    break;
                    //===============================
                    default:
                    // An unlisted event name returns false.
                    ret = false;
                    break;
                }
                #endregion
                return ret;
            }
            //===============================
            #endregion
        }
        //===============================
        //===============================
        //===============================
        //===============================
        //===============================
        //===============================
        //===============================



        public partial class Form_Profile : MyFormType {
            //===============================
            //===========================
            //------------
            static public Form_Profile _this_ { get { return ___inst; } }
            //===========================
            static public bool haveInstance() { return ___inst != null; }
            /// <summary>
            /// Creates the form and starts its build only on the first call. Later calls keep the
            /// existing instance, and _this_ stays null until this has run.
            /// </summary>
            static public void makeInstance(string indent) {
                if (___inst == null) {
                    ___inst = new Form_Profile(); 
                    StartBuildForm_Instance(indent, ___inst, true);
                }
            }
            /// <summary>
            /// Backs _this_ and haveInstance; every control accessor below looks up its control
            /// through this instance.
            /// </summary>
            static Form_Profile ___inst = null;
            /// <summary>
            /// Declares the profile form's panel, label, text box, button and bitmap tree by name.
            /// The accessors below fetch controls by those names.
            /// </summary>
            static string __xml_str__ = "<class name=\"Form_Profile\">   <class  type=\"Panel\" name=\"mainPnl\"                                  >       <class  type=\"Panel\" name=\"contentPnlBrdr\"                       >           <class  type=\"Panel\" name=\"contentPnl\"                       >               <class  type=\"Panel\" name=\"nonKeyboardPnlBrdr\"           >                   <class  type=\"Panel\" name=\"nonKeyboardPnl\"           >                       <class  type=\"Panel\" name=\"picturePnlBdr\"        >                           <class  type=\"Panel\" name=\"picturePnl\"       >                               <class  type=\"Label\" name=\"CurrentUserLbl\"  text=\"Username\" ></class>                               <class  type=\"BitMap\" name=\"iconPB\"      ></class>                               <class  type=\"Button\" name=\"loadPicBut\"  text=\"Load\" ></class>                               <class  type=\"Button\" name=\"clrPicBut\"   text=\"Clr\" ></class>                               <class  type=\"Button\" name=\"saveBut\"     text=\"Save Changes\" ></class>                           </class>                       </class>                       <class  type=\"Panel\" name=\"textBoxPnlBdr\"        >                           <class  type=\"Panel\" name=\"textBoxPnl\"       >                               <class  type=\"Label\" name=\"classLbl\"     text=\"Nick Name\" ></class>                               <class  type=\"Label\" name=\"nicknameLbl\"  text=\"Nick Name\" ></class>                               <class  type=\"TextBox\" name=\"newPassTB\"  pw=\"true\" ></class>                               <class  type=\"TextBox\" name=\"classTB\"    ></class>                               <class  type=\"Button\" name=\"showPWBut\"   icon=\"eye\" ></class>                               <class  type=\"TextBox\" name=\"nicknameTB\"  ></class>                               <class  type=\"TextBox\" name=\"currPassTB\"  pw=\"true\" ></class>                               <class  type=\"Label\" name=\"userLbl\"      text=\"Username\" ></class>                               <class  type=\"Label\" name=\"pwRequiredLbl\"  text=\"Password required for changes\" ></class>                               <class  type=\"Label\" name=\"currPassLbl\"  text=\"Current Password\" ></class>                               <class  type=\"Label\" name=\"newPassLbl\"   text=\"New Password\" ></class>                           </class>                       </class>                       <class  type=\"Label\" name=\"verifyReasonLbl\"      text=\"Username/Changed Name have not been verified\" ></class>                   </class>               </class>               <class  type=\"Panel\" name=\"keyboardPnl\"                  >                   <class  type=\"BitMap\" name=\"keyboardPB\"              ></class>               </class>           </class>       </class>       <class  type=\"Panel\" name=\"headerPnl\"                            >           <class  type=\"Button\" name=\"contactsBut\"                     icon=\"contacts_256\" ></class>           <class  type=\"Button\" name=\"openPickerBut\"                   icon=\"file_256\" ></class>           <class  type=\"Button\" name=\"tipsBut\"                         icon=\"tool_tip\" ></class>           <class  type=\"Button\" name=\"homeBut\"                         icon=\"home\" ></class>           <class  type=\"Button\" name=\"touchBehaviorBut\"                ></class>           <class  type=\"Button\" name=\"iconBut\"                         text=\"Icon\" ></class>           <class  type=\"Button\" name=\"keyboardBut\"                     icon=\"keyboard\" ></class>           <class  type=\"Button\" name=\"helpBut\"                         icon=\"help\" ></class>           <class  type=\"Button\" name=\"forwardBut\"                      icon=\"nav_right_256\" ></class>           <class  type=\"Button\" name=\"hamburgerBut\"                    icon=\"hamburger\" ></class>           <class  type=\"Button\" name=\"backBut\"                         icon=\"nav_left_256\" ></class>           <class  type=\"Button\" name=\"connectedBut\"                    text=\"Signin\" ></class>       </class>   </class> </class>";
            //===============================
            //===============================
            //===============================
            public Form_Profile() : base(eForms.eForm_Profile) {

            }
            /// <summary>
            /// These are static flags, so their values are shared by the whole class and kept
            /// across uses of the form instance. All start false except firstTime.
            /// </summary>
            static public bool haveNewPicture = false;
            static public bool _verifiedNewUser = false;
            static public bool _clearPicture = false;
            static bool firstTime = true;
            static public bool showPW = false;
            static bool doingVerifyCode = false;
            static public bool LeaveVerifiedUserFlags_Once = false;
            /// <summary>
            /// Fetches the named control of the current instance and casts it; the cast throws if
            /// the object found has a different type. The next two accessors work the same way.
            /// </summary>
            static MyControl_TextBox currPassTB() {
                return (MyControl_TextBox)MyForms.getInstance("Form_Profile", __METHOD__("currPassTB"), ___inst);
            }
            static MyControl_Button hamburgerBut() {
                return (MyControl_Button)MyForms.getInstance("Form_Profile", __METHOD__("hamburgerBut"), ___inst);
            }
            static MyControl_Label currPassLbl() {
                return (MyControl_Label)MyForms.getInstance("Form_Profile", __METHOD__("currPassLbl"), ___inst);
            }
        }
    }
}
