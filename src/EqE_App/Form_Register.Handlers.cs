/*
 * Handles user actions on the registration form, which manages the list of users attached to
 * either the LiveShare contact list or the current Files group. The static field
 * current_group_is_sharefile selects the mode: the list buttons, reload, add, delete-marked and
 * delete-all paths each read it to choose between the share-contact calls and the group calls on
 * xCloud. Most network actions first check that the user is connected, then either act at once or
 * show a confirmation box whose OK callback does the work and queues eReloadLists through
 * APP.addMyToDo. Click_Handler maps the string name of a clicked control to the matching handler.
 */
using System;
using System.Linq;
using CoreGraphics;

using TMA_Cloud;
using DebugStuff;
using static TMA_Cloud.CloudML;



namespace EqE_App
{
    public partial class MyForms
    {
        public partial class Form_Register : MyFormType
        {
            /// <summary>
            /// Deletes every marked row from the current list. Each row's position in the view
            /// stack is used as an index into myUserList_Data, so the view and the data list must
            /// share the same order. When no row is marked, it opens the delete-all confirmation
            /// instead. When at least one delete was tried, it reloads the list.
            /// </summary>
            public static void BT_Clk__User_DelBut(string indent)
            {
                if ((!xCloud.isConnected_User()))
                {
                    APP.SendMsgBox_OK(indent, $"Not Connected", $"This feature only worked when online.");
                    return;
                }

                // Used as a one-shot flag: the first marked row shows the wait message and clears
                // it, so later rows do not show it again.
                bool reload_list = true;

                if (_myUser_List?.my_ViewStk != null)
                {
                    bool AtLeastOneDel = false;
                    // Walks a snapshot array of the view's children.
                    MyForEach<MyBase> rowIter = new MyForEach<MyBase>(_myUser_List.my_ViewStk.ChildListToArray());
                    while (rowIter.inRange)
                    {
                        if (rowIter.current is MyRowStk RowStk)
                        {
                            int idx = rowIter.currentIdx;

                            // The Count check stops a row that has no matching data entry from
                            // indexing past the end of myUserList_Data.
                            if (RowStk.isMarked && (idx < myUserList_Data.Count))
                            {
                                string user_name = myUserList_Data.AtIndex(idx)._user_name;
                                MyDebug.DPrint($"{indent} Usr_ToDelete: {user_name}");

                                // The wait message is shown only when a delete will actually be
                                // tried in one of the two branches below.
                                if (current_group_is_sharefile || (MyFile_Group != null))
                                {
                                    if (reload_list)
                                    {
                                        _this_?.TurnMsg_On(indent, $"Please Wait", $"Deleting Users");
                                        reload_list = false;
                                    }
                                }

                                // LiveShare mode takes priority: if the flag is set, the group
                                // branch is skipped even when MyFile_Group is non-null.
                                if (current_group_is_sharefile)
                                {
                                    AtLeastOneDel = true;
                                    bool success = xCloud.Del_ShareContact(indent, user_name, "", out string reason);
                                    MyDebug.DPrint($"{indent} failed");
                                    // A failed delete shows a box but does not stop the loop, so
                                    // the other marked users are still tried.
                                    if (!success)
                                    {
                                        APP.SendMsgBox_OK(indent, $"Failed to delete " + user_name, reason, myDoNothing_OK);
                                    }
                                }
                                else if (MyFile_Group != null)
                                {
                                    AtLeastOneDel = true;
                                    bool success = xCloud.Remove_UserFromGroup(indent, MyFile_Group, user_name, out string reason);
                                    MyDebug.DPrint($"{indent} failed");
                                    if (!success)
                                    {
                                        APP.SendMsgBox_OK(indent, $"Failed to delete " + user_name, reason, myDoNothing_OK);
                                    }
                                }
                            }
                        }
                        rowIter.next();
                    }

                    // Example: with three rows and none marked, AtLeastOneDel stays false and
                    // control passes to BT_Clk__User_DeleteAllBut, which asks before removing
                    // every user.
                    if (!AtLeastOneDel)
                    {
                        BT_Clk__User_DeleteAllBut(indent);
                    }
                    else
                    {
                        BT_Clk__RldBut(indent);
                    }
                }
            }

            /// <summary>
            /// Merges the LiveShare and Files contact lists. It loads both lists and aborts with an
            /// error box if either is null. Otherwise it shows their sizes and, on OK, runs
            /// onDoSync and queues a list reload.
            /// </summary>
            public static void BT_Clk__syncUsersBut(string indent)
            {
                if ((!xCloud.isConnected_User()))
                {
                    APP.SendMsgBox_OK(indent, $"Not Connected", $"This feature only worked when online.");
                    return;
                }

                // Fills MyContacts_ShareFiles and MyContacts_FilesGrp; a null value after this
                // call is treated as a load error.
                getContacts_Both(indent);
                if (MyContacts_ShareFiles == null)
                {
                    OpenMsgBox_OKBut(indent, new string[] { "LiveShare list had an error.", "Cannot sync users for", MyCntx.Current_Login.UserName }, null);
                    return;
                }
                if (MyContacts_FilesGrp == null)
                {
                    OpenMsgBox_OKBut(indent, new string[] { "Files list had an error.", "Cannot sync users for", MyCntx.Current_Login.UserName }, null);
                    return;
                }

                // Example: 4 LiveShare contacts and 7 Files contacts give "Combine 4  LiveShare
                // contacts " and "    and 7  Files contacts: ".
                string[] message = new string[] { "Combine " + MyContacts_ShareFiles.Count.ToString() + "  LiveShare contacts ",
                                                  "    and " + MyContacts_FilesGrp.Count.ToString() + "  Files contacts: " };

                // The callback returns true after the sync and the queued reload.
                OpenMsgBox_OKBut_CancelBut(indent, message, (str) => { onDoSync(indent); APP.addMyToDo(indent, APP.eToDo.eReloadLists); return true; });

            }

            /// <summary>
            /// Runs the contact sync on the cloud client and shows a message box if Sync_Contacts
            /// returns false; the issue text is not shown.
            /// </summary>
            public static void onDoSync(string indent)
            {
                MyDebug.DPrint($"{indent}Got OK");
                if (!xCloud.Sync_Contacts(indent, out string issue))
                {
                    OpenMsgBox_OKBut(indent, "Delete of all users failed", null);
                }
            }


            /// <summary>
            /// Styles the two list-mode buttons to match current_group_is_sharefile. The button for
            /// the active mode gets a thick bottom border and the pressed background colour. The
            /// other button gets no borders and the connected background colour less the platform
            /// adjustment.
            /// </summary>
            public static void setupWhichListButtons(string indent)
            {
                // The Files button is always given the Contacts icon and the "My Accounts" label,
                // whichever mode is active.
                setTxt_Icons(indent, _myFilesBut, null, Entity.Contacts, "My Accounts");
                
                // Base colours are set for both buttons before the branch, which then overrides
                // the colour of the active button.
                _myShareFilesBut.myBackColor = SysConst.kDef_Connected_BackColor - SysConst.kMac_Adjust_BackColor;
                _myFilesBut.myBackColor = SysConst.kDef_Connected_BackColor - SysConst.kMac_Adjust_BackColor;

                if (!current_group_is_sharefile)
                {
                    _myShareFilesBut.setVisible(indent, false);
                    _myShareFilesBut.myVS.setBorderType(eBorderType.none, eBorderType.none, eBorderType.none, eBorderType.none);
                    _myShareFilesBut.myVS._myBorderColor = transparentOr(SysConst.kDef_Connected_BackColor);
                    _myShareFilesBut.myBackColor = SysConst.kDef_Connected_BackColor - SysConst.kMac_Adjust_BackColor;
                    _myFilesBut.setVisible(indent, true);
                    _myFilesBut.setBorder_Bottom(eBorderType.Thick);
                    _myFilesBut.myVS._myBorderColor = transparentOr(SysConst.kDef_Connected_BackColor);
                    _myFilesBut.myBackColor = SysConst.kDef_Button_Pressed_BackColor;
                }
                else
                {
                    _myShareFilesBut.setVisible(indent, false);
                    _myShareFilesBut.setBorder_Bottom(eBorderType.Thick);
                    _myShareFilesBut.myBackColor = SysConst.kDef_Button_Pressed_BackColor;
                    _myShareFilesBut.myVS._myBorderColor = transparentOr(SysConst.kDef_Connected_BackColor);
                    _myFilesBut.setVisible(indent, false);
                    _myFilesBut.myVS.setBorderType(eBorderType.none, eBorderType.none, eBorderType.none, eBorderType.none);
                    _myFilesBut.myVS._myBorderColor = transparentOr(SysConst.kDef_Connected_BackColor);
                    _myFilesBut.myBackColor = SysConst.kDef_Connected_BackColor - SysConst.kMac_Adjust_BackColor;
                }

                // The font size is applied before CalcSizeLayout so that layout measures the
                // children at the new size; refresh comes last so that the new layout is drawn.
                _myShareFilesBut?.myVS?.SetChildren_FontSize(indent, SysConst.kRegister_CB_FontSize);
                _myFilesBut?.myVS?.SetChildren_FontSize(indent, SysConst.kRegister_CB_FontSize);

                _myShareFilesBut?.myVS?.CalcSizeLayout(indent);
                _myFilesBut?.myVS?.CalcSizeLayout(indent);

                _myShareFilesBut?.refreshMe_BM(indent);
                _myFilesBut?.refreshMe_BM(indent);
            }

            /// <summary>
            /// Switches to Files-group mode. The flag must be set before setupWhichListButtons and
            /// cldReload_UserList, because both read it.
            /// </summary>
            public static void BT_Clk__FilesBut(string indent)
            {
                if ((!xCloud.isConnected_User()))
                {
                    APP.SendMsgBox_OK(indent, $"Not Connected", $"This feature only worked when online.");
                    return;
                }
                // Both the button styling and the reload depend on this value.
                current_group_is_sharefile = false;
                setupWhichListButtons(indent);
                cldReload_UserList(indent);
                // Hides any wait message still on screen after the reload.
                _this_?.TurnMsg_Off(indent);
            }

            /// <summary>
            /// Switches to LiveShare mode; it uses the same order as BT_Clk__FilesBut, with the
            /// flag set before styling and reload.
            /// </summary>
            public static void BT_Clk__ShareFilesBut(string indent)
            {
                if ((!xCloud.isConnected_User()))
                {
                    APP.SendMsgBox_OK(indent, $"Not Connected", $"This feature only worked when online.");
                    return;
                }
                current_group_is_sharefile = true;
                setupWhichListButtons(indent);
                cldReload_UserList(indent);
                _this_?.TurnMsg_Off(indent);
            }

            /// <summary>
            /// Asks for confirmation and then removes every user from the current list. In Files
            /// mode a group must be selected, and its dirName appears in the prompt. In LiveShare
            /// mode the prompt names "LiveShare". If neither case applies (Files mode with no
            /// group), nothing happens.
            /// </summary>
            public static void BT_Clk__User_DeleteAllBut(string indent)
            {
                if ((!xCloud.isConnected_User()))
                {
                    APP.SendMsgBox_OK(indent, $"Not Connected", $"This feature only worked when online.");
                    return;
                }

                if ((!current_group_is_sharefile) && (MyFile_Group != null))
                {
                    // The count shown is the size of myUserList_Data when the prompt opens; the
                    // actual delete is done on the server, not over this list.
                    string[] message = new string[] {   $"Delete all {myUserList_Data.Count} users in: ", 
                                                        MyFile_Group.dirName,
                                                        "Note: This operation cannot be undone.",
                                                        "No group data will be lost."};
                    // The OK callback reads MyFile_Group and current_group_is_sharefile when it
                    // runs, then queues a list reload whatever the delete returns.
                    OpenMsgBox_OKBut_CancelBut(indent, message, (str) => { onDoDeleteAll(indent, MyFile_Group, current_group_is_sharefile); APP.addMyToDo(indent, APP.eToDo.eReloadLists); return true; });

                }
                else if (current_group_is_sharefile)
                {
                    string[] message = new string[] {   $"Delete all {myUserList_Data.Count} users in: ", 
                                                        "LiveShare",
                                                        "Note: This operation cannot be undone.",
                                                        "No group data will be lost."};
                    OpenMsgBox_OKBut_CancelBut(indent, message, (str) => { onDoDeleteAll(indent, MyFile_Group, current_group_is_sharefile); APP.addMyToDo(indent, APP.eToDo.eReloadLists); return true; });

                }
            }

            /// <summary>
            /// Performs the confirmed delete-all. In LiveShare mode it removes every share contact.
            /// In Files mode it removes all users of del_group_users only when that group is
            /// non-null and is the same object as MyFile_Group. Either failure shows a box without
            /// the failure reason.
            /// </summary>
            public static void onDoDeleteAll(string indent, MyGroup? del_group_users, bool group_is_sharefile)
            {
                MyDebug.DPrint($"{indent}Got OK");

                if (group_is_sharefile)
                {
                    if (!xCloud.Del_ShareContactAll(indent, out string fail_reason))
                    {
                        OpenMsgBox_OKBut(indent, $"Delete of all users failed", null);
                        return;
                    }
                }
                else
                {
                    // Short-circuit order matters: Delete_AllGroupUsers is called only after the
                    // null and same-group checks pass.
                    if (del_group_users != null && (del_group_users == MyFile_Group) && !xCloud.Delete_AllGroupUsers(indent, del_group_users, out string? fail_reason))
                    {
                        OpenMsgBox_OKBut(indent, $"Delete of all users failed", null);
                    }
                }
            }

            /// <summary>
            /// Redraws each control in the middle panel; the null-conditional calls skip controls
            /// that have not been created.
            /// </summary>
            public static void refreshMiddle_Panel(string indent)
            {
                _myUser_ListPnl?.refreshMe_BM(indent);
                _myUser_List?.refreshMe_BM(indent);

                _myUser_DelAllBut?.refreshMe_BM(indent);                
                _myUser_SaveBut?.refreshMe_BM(indent);

                _myPasteClipboard?.refreshMe_BM(indent);
                _myEnableUserBut?.refreshMe_BM(indent);

                _myRldBut?.refreshMe_BM(indent);
            }

            public static void BT_Clk__helpBut(string indent)
            {
                // Reads _this_ without a null check, so the form instance must be set when help is
                // clicked.
                doHelpButton(indent, _this_.theType);
            }

            /// <summary>
            /// These handlers have no body; clicks on the matching panels and list do nothing.
            /// </summary>
            public static void LV_Clk__newOU_list(string indent)
            {

            }

            public static void PN_Clk__newOU_innerPnl(string indent)
            {

            }

            public static void PN_Clk__newOU_Pnl(string indent)
            {

            }

            public static void PN_Clk__newOU_resultPnl(string indent)
            {

            }

            public static void PN_Clk__newOU_listPnl(string indent)
            {

            }

            public static void TB_Chngd__Usr_UserTB(string indent)
            {

            }

            /// <summary>
            /// Sets placeholder state for the form's one text box: when tb is the user-name box,
            /// its placeholder is processed for focus; for any other box, the user-name box's
            /// placeholder is processed for unfocus.
            /// </summary>
            public static void processAllPlaceholders(string indent, MyControl_TextBox tb)
            {
                if (tb == _myUser_UserTB)
                {
                    tb.ProcPlcHolder_Focus(indent);
                    return;
                }
                _myUser_UserTB?.ProcPlcHolder_Unfocus(indent);
            }

            /// <summary>
            /// When the user-name box gains focus, it updates the placeholder, makes its inner text
            /// box the only selected text box, clears list selections, and asks the on-screen
            /// keyboard to show.
            /// </summary>
            public static void TB_Foc__Usr_UserTB(string indent)
            {
                processAllPlaceholders(indent, _myUser_UserTB);

                MyControl_TextBox? userTB = _myUser_UserTB;
                // Only the first part is null-conditional; userTB itself is dereferenced directly,
                // so _myUser_UserTB must be non-null here.
                APP.setSelected_MyTextBox_only(indent, userTB.getMyVS()?.GetChild_myTextBox());
                _this_.clearListSelections(indent);
                MyKeyboard.Keyboard_AutoOn(indent);
            }

            public static void BT_Clk__connectedBut(string indent)
            {
                // Builds a fresh indent string from the method name rather than passing on the
                // given indent.
                doConnectedButton(MyDebug.GetIndent("BT_Clk__connectedBut"), _this_.theType);
                return;
            }



            public static void PN_Clk__headerPnl(string indent)
            {
                _this_.clearListSelections(indent);
            }

            public static void PN_Clk__contentPnl(string indent)
            {

            }


            public static void PN_Clk__buttonPnl(string indent)
            {
                _this_.clearListSelections(indent);
            }

            public static void PN_Clk__backPnl(string indent)
            {

            }

            public static void PN_Clk__iconWait(string indent)
            {

            }

            /// <summary>
            /// The indent argument is not passed on; doIconButton takes no parameters.
            /// </summary>
            public static void PN_Clk__iconPanel(string indent)
            {
                doIconButton();
            }

            public static void BT_Clk__backBut(string indent)
            {
                doBackButton(indent, _this_.theType);
            }

            public static void BT_Clk__nextBut(string indent)
            {
                doForwardButton(indent);
            }

            public static void BT_Clk__hamburgerBut(string indent)
            {
                doHamburgerButton(indent, _this_.theType);
            }

            public static void BT_Clk__openPickerBut(string indent)
            {
                doOpenFilePicker(_this_.theType);
            }

            public static void BT_Clk__homeBut(string indent)
            {
                // Home navigation is queued as a to-do with this form's type rather than run
                // directly.
                APP.addMyToDo(indent, APP.eToDo.eOpenHomePage, _this_.theType);
            }


            public static void PN_Clk__mainPnl(string indent)
            {
                _this_.clearListSelections(indent);
            }

            public static void PN_Clk__waitPnl(string indent)
            {

            }

            public static void PN_Clk__msgIcon(string indent)
            {

            }

            public static void PN_Clk__msgPnl(string indent)
            {

            }

            /// <summary>
            /// When APP.hasKeyboard is false, a single tap on the user list is handled as a double
            /// click on it.
            /// </summary>
            public static void LV_Clk__Usr_List(string indent)
            {
                if (!APP.hasKeyboard)
                {
                    _this_.Usr_List_DoubleClick(User_List());
                }
            }

            /// <summary>
            /// Paste is not done here; an eButton_Ctrl_V to-do is queued so the shared Ctrl+V
            /// handling runs later.
            /// </summary>
            public static void BT_Clk__PasteBut(string indent)
            {
                if ((!xCloud.isConnected_User()))
                {
                    APP.SendMsgBox_OK(indent, $"Not Connected", $"This feature only worked when online.");
                    return;
                }

                APP.addMyToDo(indent, APP.eToDo.eButton_Ctrl_V);
            }

            /// <summary>
            /// Registers one or more users typed in the user-name box. It normalises the text,
            /// validates the whole entry and then each word as an email-style user name, then
            /// queues onDoAddUsersToGrp_sync as an eSyncMethod to-do behind a wait message. Any
            /// invalid name aborts the whole batch before anything is added.
            /// </summary>
            public static void BT_Clk__User_SaveBut(string indent)
            {
                if ((!xCloud.isConnected_User()))
                {
                    APP.SendMsgBox_OK(indent, $"Not Connected", $"This feature only worked when online.");
                    return;
                }

                string user_name = _myUser_UserTB.myText;
                // The exact text "TMA" is kept in its case; every other entry is lower-cased.
                if (!user_name.Equals("TMA"))
                {
                    user_name = user_name.ToLower();
                }

                // The login context is saved before the name is validated, so it is saved even
                // when validation then fails.
                MyCntx.SaveOrCreate_Context(indent);

                if (!APP.isValid(user_name))
                {
                    MyDebug.DPrint($"{indent}{user_name} failed");
                    APP.SendMsgBox_OK(indent, $"Failed to create ", $"Missing or Invalid ", $"User name entered", myDoNothing_OK);
                    return;
                }
                user_name = user_name.Replace(",", " ");

                string line2 = "";
                Global.ParseWords_toXml(indent, user_name, out MyLinkedList<string> word_list);

                // A second connection check against xCloud.myClient_User; when it fails, the
                // not-connected branch below reports the error.
                if (xCloud.isConnected_User(xCloud.myClient_User))
                {
                    // The text box is cleared before the word checks, so a rejected entry is not
                    // left in the box.
                    _myUser_UserTB.myText = "";

                    if (!APP.isValid(word_list))
                    {
                        APP.SendMsgBox_OK(indent, $"Failed to create ", $"Missing or Invalid ", $"User name(s) entered", myDoNothing_OK);
                        return;
                    }
                    foreach (string name in word_list)
                    {
                        if (!APP.isValidUserName(name))
                        {
                            OpenMsgBox_OKBut(indent, new string[] { "Invalid user name: ", name, "User name must be an email address" }, null);
                            return;
                        }
                    }

                    // Example: three valid names show "Registering 3 Users" until the queued work
                    // finishes and the lists reload.
                    _this_?.TurnMsg_On(indent, $"Please Wait", $"Registering {word_list.Count} Users");

                    // The lambda captures word_list, which the queued method then reads.
                    APP.addMyToDo(indent, APP.eToDo.eSyncMethod, (str) => { onDoAddUsersToGrp_sync(indent, word_list); return true; });
                }
                else
                {
                    MyDebug.DPrint($"{indent}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                    MyDebug.DPrint($"{indent}{user_name} Not connected");
                    APP.SendMsgBox_OK(indent, $"Failed to create " + user_name, $"Not connected", line2, myDoNothing_OK);
                }
            }

            /// <summary>
            /// Adds each name to the current list and reports partial failure. In LiveShare mode
            /// each name becomes a share contact. In Files mode each becomes a MyGroupContact with
            /// user_id 0 and can_edit false. numPassed counts every successful call, including
            /// names already present, which are also counted in numAlreadyThere.
            /// </summary>
            public static bool onDoAddUsersToGrp_sync(string indent, MyLinkedList<string> word_list)
            {
                int numPassed = 0, numAlreadyThere = 0;

                foreach (var user_name in word_list)
                {
                    if (current_group_is_sharefile)
                    {
                        if (xCloud.Add_ShareContact(indent, user_name, "", out string error, out bool already_there))
                        {
                            if (already_there) numAlreadyThere += 1;
                            numPassed++;
                        }
                    }
                    else if (MyFile_Group != null)
                    {
                        // Nothing is added in Files mode when MyFile_Group is null; those names
                        // then count as failures in the final check.
                        MyGroupContact newOU = new MyGroupContact(MyFile_Group.id, user_name, user_id: 0, nickname: "", can_edit: false, image_data_str: "");

                        if (xCloud.Add_FilesUserToGroup(indent, MyFile_Group, newOU, out string error, out bool already_there))
                        {
                            // When the editor checkbox is set, each new group member gets a queued
                            // eCanEditBut to-do with can_edit true, which runs after this call
                            // returns.
                            if (enableButtonSet)
                            {
                                MyDebug.DPrint($"{indent}user:  {user_name}");

                                APP.addMyToDo(indent, APP.eToDo.eCanEditBut, user_name, null, true, MyFile_Group);
                            }

                            if (already_there) numAlreadyThere += 1;
                            numPassed++;
                        }
                    }
                }

                // Example: five names where four calls succeed give "4 users added" and "from 5
                // users attempted".
                if (numPassed != word_list.Count)
                {
                    APP.SendMsgBox_OK(indent, $"Unable to Register all", numPassed.ToString() + " users added", "from " + word_list.Count.ToString() + " users attempted", myDoNothing_OK);
                }
                else if (numAlreadyThere != 0)
                {
                    _ = $"{numAlreadyThere.ToString()} existing accounts";
                    _ = $"{(word_list.Count - numAlreadyThere).ToString()} new accounts created";
                }

                // The reload is queued in every case, so the list matches the server even after a
                // partial failure.
                APP.addMyToDo(indent, APP.eToDo.eReloadLists);

                return true;
            }

            /// <summary>
            /// Starts sign-in again with a null argument and always returns true.
            /// </summary>
            public static bool my_ReLogin(string indent)
            {
                APP.m_Signin(null);
                return true;
            }

            /// <summary>
            /// Toggles enableButtonSet, the flag that decides whether newly added Files-group users
            /// get edit rights. It then switches the checkbox icon, resets the border and redraws
            /// the button.
            /// </summary>
            public static void BT_Clk__enableBut(string indent)
            {
                enableButtonSet = !enableButtonSet;

                if (enableButtonSet)
                {
                    setTxt_Icons(indent, _myEnableUserBut, null, Entity.CheckboxFilled, Type__Editor);
                }
                else
                {
                    setTxt_Icons(indent, _myEnableUserBut, null, Entity.CheckboxEmpty, Type__Editor);
                }
                _myEnableUserBut.myVS.setBorderType(eBorderType.All, eBorderType.Mid, eBorderType.none, eBorderType.none);

                APP.RefreshMe(indent, _myEnableUserBut.myVS);
            }

            public static void BT_Clk__RldBut(string indent)
            {
                if ((!xCloud.isConnected_User()))
                {
                    APP.SendMsgBox_OK(indent, $"Not Connected", $"This feature only worked when online.");
                    return;
                }
                cldReload_UserList(indent);
            }

            public static void PN_Clk__Usr_ButPnl(string indent)
            {

            }

            public static void PN_Clk__Usr_Pnl(string indent)
            {

            }

            public static void PN_Clk__Usr_InnerPnl(string indent)
            {

            }

            public static void PN_Clk__Usr_sListPnl(string indent)
            {

            }

            public static void TB_Unfoc__Usr_UserTB(string indent)
            {

            }

            public static void BT_Clk__keyboardBut(string indent)
            {
                MyKeyboard.ToggleKeyboard(indent, false);
            }

            public override void SetKeyboard(string indent, bool on_off)
            {
                MyForms.SetKeyboard(indent, this, on_off);
            }

            /// <summary>
            /// Row callback for a contact's edit-rights toggle. It flips _can_edit on the
            /// MyGroupContact bound to that row and queues an eCanEditBut to-do with the new value.
            /// It returns DoNothing so the key event gets no further handling.
            /// </summary>
            public static eKeyBehavior canEditCB(object o)
            {
                bool can_edit = false;
                string user_name = "";

                if (o is MyRowStk rowStk)
                {
                    int row = rowStk.myIndex;
                    // The hard cast means the object at this row must be a MyGroupContact; myIndex
                    // is used as the row number for the list's object array.
                    MyGroupContact contact = (MyGroupContact)_myUser_List.getObjAryAtRow(row);
                    user_name = contact._user_name;
                    contact._can_edit = !contact._can_edit;
                    can_edit = contact._can_edit;

                    string indent = MyDebug.GetIndent("canEditCB");
                    MyDebug.DPrint($"{indent}Clicked  {rowStk.namedPtr}");
                    APP.addMyToDo(indent, APP.eToDo.eCanEditBut, user_name, rowStk, can_edit, MyFile_Group);
                }
                return eKeyBehavior.DoNothing;
            }

            /// <summary>
            /// Builds a row's mark button: the DeleteAll icon when the row is marked, the empty
            /// round checkbox otherwise. Clicking it calls mySetMarkedFileBut.
            /// </summary>
            public static MyDiagButton MakeMarkedButton(string indent, bool marked, int height)
            {
                ML.EntityPair entity = marked ? Entity.DeleteAll : Entity.CheckboxEmpty_rnd;

                return MakeIconButton(indent, entity, "MarkedBut", height, mySetMarkedFileBut, eDiagCheckBoxType.Marked);
            }

            /// <summary>
            /// Flips the row's mark and rebuilds its button so the icon matches the new state.
            /// </summary>
            public static eKeyBehavior mySetMarkedFileBut(object o)
            {
                string indent = "";
                if (o is MyRowStk rowStk)
                {
                    rowStk.isMarked = !rowStk.isMarked;
                    setEntity_MarkedButton(indent, rowStk, rowStk.isMarked);
                }
                return eKeyBehavior.DoNothing;
            }

            /// <summary>
            /// Replaces a row's mark button with one for the given state. The old button's position
            /// is taken when it is removed and the new button goes into the same slot, keeping the
            /// row layout. If the row has no mark button, nothing changes, not even isMarked.
            /// </summary>
            public static void setEntity_MarkedButton(string indent, MyRowStk rowStk, bool marked = false)
            {
                MyDiagButton oldBut = rowStk.GetChild_myDiagButton(eDiagCheckBoxType.Marked);
                if (oldBut != null)
                {
                    rowStk.isMarked = marked;
                    int position = oldBut.RemoveMe(indent, false);
                    MyDiagButton newBut = MakeMarkedButton(indent, rowStk.isMarked, icon_WH);
                    rowStk.myAddChild(indent, newBut, true, position, false);
                    // Size and location are recalculated before the refresh so the new button is
                    // drawn in place.
                    MyView_Stk.calcSizeLoc_withTempVS(indent, rowStk);
                    APP.RefreshMe(indent, rowStk);
                }
            }

            /// <summary>
            /// Routes a click by control name to its handler. Both nextBut and forwardBut go to
            /// BT_Clk__nextBut, and "delAllBut" runs the delete-marked handler. The listed label
            /// and panel names are accepted with no action. Only names not listed return false, so
            /// the caller can try other handling.
            /// </summary>
            public override bool Click_Handler(string indent, string method_str)
            {
                bool handled = true;
                MyDebug.DPrint($"{indent} method_str:  {method_str}  ");

                switch (method_str)
                {
                    case "Form_Register_BT_Clk__backBut":
                        BT_Clk__backBut(indent);
                        break;
                    case "Form_Register_BT_Clk__nextBut":
                        BT_Clk__nextBut(indent);
                        break;
                    case "Form_Register_BT_Clk__forwardBut":
                        BT_Clk__nextBut(indent);
                        break;
                    case "Form_Register_BT_Clk__connectedBut":
                        BT_Clk__connectedBut(indent);
                        break;
                    case "Form_Register_BT_Clk__hamburgerBut":
                        BT_Clk__hamburgerBut(indent);
                        break;
                    case "Form_Register_BT_Clk__keyboardBut":
                        BT_Clk__keyboardBut(indent);
                        break;
                    case "Form_Register_BT_Clk__openPickerBut":
                        BT_Clk__openPickerBut(indent);
                        break;
                    case "Form_Register_BT_Clk__homeBut":
                        BT_Clk__homeBut(indent);
                        break;
                    case "Form_Register_BT_Clk__helpBut":
                        BT_Clk__helpBut(indent);
                        break;
                    case "Form_Register_LV_Clk__Usr_List":
                        LV_Clk__Usr_List(indent);
                        break;
                    case "Form_Register_PN_Clk__contentPnl":
                        PN_Clk__contentPnl(indent);
                        break;
                    case "Form_Register_PN_Clk__headerPnl":
                        PN_Clk__headerPnl(indent);
                        break;
                    case "Form_Register_PN_Clk__iconPanel":
                        PN_Clk__iconPanel(indent);
                        break;
                    case "Form_Register_PN_Clk__mainPnl":
                        PN_Clk__mainPnl(indent);
                        break;
                    case "Form_Register_PN_Clk__User_ButPnl":
                        PN_Clk__Usr_ButPnl(indent);
                        break;
                    case "Form_Register_PN_Clk__User_InnerPnl":
                        PN_Clk__Usr_InnerPnl(indent);
                        break;
                    case "Form_Register_PN_Clk__User_Pnl":
                        PN_Clk__Usr_Pnl(indent);
                        break;
                    case "Form_Register_TB_Chngd__User_UserTB":
                        TB_Chngd__Usr_UserTB(indent);
                        break;
                    case "Form_Register_TB_Foc__User_UserTB":
                        TB_Foc__Usr_UserTB(indent);
                        break;
                    // This name maps to deleting marked rows; the delete-all path is reached from
                    // there when no row is marked.
                    case "Form_Register_BT_Clk__delAllBut":
                        BT_Clk__User_DelBut(indent);
                        break;
                    case "Form_Register_BT_Clk__pasteClipboard":
                        BT_Clk__PasteBut(indent);
                        break;
                    case "Form_Register_BT_Clk__User_SaveBut":
                        BT_Clk__User_SaveBut(indent);
                        break;
                    case "Form_Register_BT_Clk__RldBut":
                        BT_Clk__RldBut(indent);
                        break;
                    case "Form_Register_BT_Clk__enableBut":
                        BT_Clk__enableBut(indent);
                        break;
                    case "Form_Register_BT_Clk__filesBut":
                        BT_Clk__FilesBut(indent);
                        break;
                    case "Form_Register_BT_Clk__shareFilesBut":
                        BT_Clk__ShareFilesBut(indent);
                        break;
                    case "Form_Register_BT_Clk__syncUsersBut":
                        BT_Clk__syncUsersBut(indent);
                        break;
                    // These names are reported as handled (true) but do nothing.
                    case "Form_Register_LB_Clk__Usr_NewLbl":
                    case "Form_Register_LB_Clk__Usr_OrgLbl":
                    case "Form_Register_BT_Clk__addUserPnl":
                    case "Form_Register_LB_Clk__adminNameLbl":
                    case "Form_Register_LB_Clk__Usr_List_Lbl":
                    case "Form_Register_LB_Clk__Usr_TitleLbl":
                    case "Form_Register_BT_Clk__User_ListPnl":
                    case "Form_Register_BT_Clk__User_NamePnl":
                    case "Form_Register_BT_Clk__userListLbl":
                    case "Form_Register_BT_Clk__User_TitleLbl":
                    case "Form_Register_TB_Unfoc__UserTB":
                    case "Form_Register_BT_Clk__User_List":
                    case "Form_Register_BT_Clk__userListLblPnl":
                        break;
                    default:
                        handled = false;
                        break;
                }
                return handled;
            }
        }
    }
}
