/*
 * Runs the home form's list of recently opened files. CalcFormSizes sizes the bordered list panel
 * for the device, and keys and clicks go through ProcessKey and Click_Handler to list navigation,
 * file opening, entry removal or other forms. The history is a list of string entries kept in
 * MyCntx. Each add, remove or clear changes that store, and then reLoadHistoryList rebuilds the
 * list view from it: one row per entry, showing the file name and keeping the entry as row data.
 * OpenFile opens a file or brings an already open one forward. Only on success does it record the
 * file in history; on failure it shows the picker and a message box.
 */
using System;
using TMA_Cloud;

namespace EqE_App
{
    using static DebugStuff.Global;
    using static DebugStuff.MyDebug;

    public partial class MyForms
    {
        public partial class Form_Home : MyFormType
        {
            /// <summary>
            /// Sizes the home form for the current device. The touch-behaviour message gets the
            /// header gap to the right of the contacts button. The list panel is two thirds of the
            /// main panel wide, or full width less margins on small devices, capped at
            /// kForms_List_W. Its height is the space below the header, cut to 75% off phone. Off
            /// phone, the final height is copied from the sign-in form's bordered panel, so
            /// Form_Signin._this_ must already be laid out before this runs.
            /// </summary>
            public override void CalcFormSizes(string indent, int y_offset = 0)
            {

                DPrint(sprintf("{0}here", indent));
                SetupMsgAndHdrPnls(indent, false);

                // The right limit of the gap is the connected button, or the tips button on Mac
                // and Windows.
                int offRight = connectedBut().myX;
                if (APP.isMAC || APP.isWin)
                {
                    offRight = tipsBut().myX;
                }
                // The message width is the gap between the contacts button's right edge and that
                // limit; for example, right edge 300 and limit x 500 give 200.
                setTouchBehaviorMsg(indent, _myTouchBehaviorMsg, "User's History", offRight - contactsBut().myRight);

                int _Full_W = _myMainPnl!.myW;


                int _usable_W0 = _myContentPnl.myW;
                int _usable_H0 = _myContentPnl.myH / 2;

                if (!APP.isSmallDevice())
                {
                    _usable_W0 = SysConst.kSigninPnl_W;   // for large screens, narrower is better.
                }

                // Two thirds with integer arithmetic: a 900 wide main panel gives 600, then the
                // Min below caps it at kForms_List_W.
                int _usable_W = _Full_W * 2 / 3;
                if (APP.isSmallDevice())
                {
                    _usable_W = _myMainPnl!.myW - SysConst.kMargin_Y * 2;
                }

                _usable_W = Math.Min(SysConst.kForms_List_W, _usable_W);    // make it narrow

                // The height is whatever lies below the header; for example, main height 1000 with
                // header bottom 200 gives 800, and off phone the next step makes it 600.
                _usable_H0 = _myMainPnl!.myH - _myHeaderPnl!.myBot;
                if (!APP.isPhone)
                {
                    _usable_H0 = (int)(_usable_H0 * 0.75f);
                }

                // The bordered panel takes the same width as the list, replacing the earlier
                // sign-in based value.
                _usable_W0 = _usable_W;


                setup_BorderedPnl_In_Panel(indent,
                                            _usable_W0, _usable_H0,     // new_pnl_W, new_pnl_H,
                                            _myNonKeyboardPnlBrdr, _myNonKeyboardPnl,
                                            _myContentPnl!.mySize);

                // The history panel takes the inner non-keyboard panel's size.
                _myHistoryPanel.myRect = new MyRectangle(_myNonKeyboardPnl.mySize, 0);


                _myContentPnlBrdr.myBackColor = MyColors.Black;
                _myContentPnl.myBackColor = MyColors.Black;

                // Only the label row is set up here: kFormLabel_H is reserved for the list label
                // inside _myListLabelPnl.
                _myHistoryPanel.calcLabelAndKeypad(indent,
                                                    SysConst.kFormLabel_H,
                                                    _myListLabelPnl, _myHistoryLabel,
                                                    null, null,   // no keypad for the history list
                                                    null, null,   // no keypad for the history list
                                                    null);   // no keypad for the history list


                _myHistoryLabel.myText = "Your Recent files ";
                _myHistoryLabel.myBackColor = SysConst.kContentPnl_BackColor - SysConst.kMac_Adjust_BackColor;

                // On phones the bordered panel fills the content panel's height, and the inner
                // panel is one border width smaller at top and bottom; for example, 1000 with a 4
                // border gives 992.
                if (APP.isPhone)
                {
                    _myNonKeyboardPnlBrdr.set_H(_myContentPnl.myH, false);
                    _myNonKeyboardPnl.set_H(_myContentPnl.myH - SysConst.kForms_Border_W * 2, false);
                }
                else
                {
                    // Other devices match the sign-in form's panel height, so the two forms line
                    // up when switching between them.
                    int h = Form_Signin._this_._myNonKeyboardPnlBrdr.myH;
                    _myNonKeyboardPnlBrdr.set_H(h, false);
                    _myNonKeyboardPnl.set_H(h - SysConst.kForms_Border_W * 2, false);
                }

                // The content panel is recalculated from its border after the heights above have
                // changed.
                reCalc_ContentPnl(indent, _myContentPnlBrdr.myW, _myContentPnlBrdr.myH, -1, false);


                // The keyboard panel spans the full content width but stays hidden on this form.
                _myKeyboardPnl.myRect = new MyRectangle(0, 0,
                                                        _myContentPnlBrdr.myW,
                                                        _myKeyboardPnl.myH);
                _myKeyboardPnl.setVisible(indent, false);

            }
            /// <summary>
            /// Forwards the wheel delta to the history list as a pan; nothing happens while the
            /// list is null.
            /// </summary>
            public override void doScrollWheel(string indent, int delta)
            {
                DPrint(sprintf("{0}{1}     delta {2}", indent, NamedPtr, delta));

                _myHistoryList?.LV_doMousePanning(indent, null, delta);

            }

            /// <summary>
            /// Returns true when the key was consumed here, and false so that the caller can handle
            /// it otherwise. The none case and the editing and cursor keys in the second group
            /// break out and report false. Backspace also falls through to the final false after
            /// removing an entry.
            /// </summary>
            public override bool ProcessKey(string indent, APP.MyToDo td)
            {
                APP.eToDo toDo = td._myToDo;

                DPrint(sprintf("{0}{1}      {2}", indent, NamedPtr, toDo));

                switch (toDo)
                {
                    default:
                        {
                            // not handled, 
                            return false;
                        }

                    case APP.eToDo.none:
                        break;

                    // The four navigation keys move the selection through doListNavigation, then
                    // redraw both the list and its bitmap so that the highlight shows at once.
                    case APP.eToDo.eButton_Up:
                    case APP.eToDo.eButton_Down:
                    case APP.eToDo.eButton_PgUp:
                    case APP.eToDo.eButton_PgDn:
                        {
                            _ = MyForms.theLastListViewTouched;

                            MyFormType.doListNavigation(indent, _this_.theType,
                                                          _myHistoryList!,
                                                          toDo, 0);
                            _myHistoryList?.refresh_list(indent);
                            _myHistoryList?.myBM?.refreshMe_BM(indent, "ProcessKey");
                            return true;
                        }

                    case APP.eToDo.eButton_ParAdd:
                    case APP.eToDo.eButton_ParDelete:
                    case APP.eToDo.eButton_Tab:
                    case APP.eToDo.eButton_End:
                    case APP.eToDo.eButton_Home:
                    case APP.eToDo.eButton_Left:
                    case APP.eToDo.eButton_Right:
                    case APP.eToDo.eButton_Enter_Shifted:
                        break;
                    // Enter opens the selected entry only when a row is selected (index 0 or
                    // more); the list is redrawn either way.
                    case APP.eToDo.eButton_Enter:
                        {
                            if (_myHistoryList!.List_SelectedRow >= 0)
                            {
                                ListDoubleClick(_myHistoryList);
                            }
                            _myHistoryList?.refresh_list(indent);
                            _myHistoryList?.myBM?.refreshMe_BM(indent, "ProcessKey");

                            return true;
                        }
                    // Escape drops the selection and redraws.
                    case APP.eToDo.eButton_Escape:
                        {
                            _myHistoryList?.clearSelection(indent);
                            _myHistoryList?.refresh_list(indent);
                            _myHistoryList?.myBM?.refreshMe_BM(indent, "ProcessKey");

                            return true;
                        }
                    // Backspace removes the selected entry from the stored history;
                    // getFileAtSelected gives the row index through its out parameter, and nothing
                    // changes when it returns null.
                    case APP.eToDo.eButton_BackSpace:
                        {

                            var info = getFileAtSelected(indent, _myHistoryList, out int row);

                            if (info != null)
                            {
                                removeEntryFromHistoryList(indent, row);
                                _myHistoryList?.refresh_list(indent);
                                _myHistoryList?.myBM?.refreshMe_BM(indent, "ProcessKey");
                            }
                        }

                        break;


                    // Ctrl+M opens the hamburger menu as if from the editor form.
                    case APP.eToDo.eButton_Ctrl_M:
                        {
                            MyForms.doHamburgerButton(indent, MyForms.eForms.eForm_Editor);
                            return true;
                        }

                }

                return false;
            }
            /// <summary>
            /// On reopening, the connected indicator is refreshed from the cloud login state and
            /// the list is rebuilt from stored history. The on-screen keyboard is shown only when
            /// the device has no hardware keyboard.
            /// </summary>
            public override void doReopenStuff(string indent, bool alternate)
            {
                doConnected(indent, xCloud.isConnected_User());

                UpdateHistoryList(indent);

                if (!APP.hasKeyboard)
                {
                    MyKeyboard.KeyboardOn(indent);
                }
                else
                {
                    APP.Keyboard_Off(indent);
                }
            }

            /// <summary>
            /// Shows a three-line message on this form, closed through the shared default OK
            /// handler.
            /// </summary>
            public void addMessage(string indent, string msg1, string msg2, string msg3)
            {
                string[] info = new string[] { "", "", "" };
                info[0] = msg1;
                info[1] = msg2;
                info[2] = msg3;

                TurnMsg_On(indent, new MyErrorMsgs(info[0], info[1], info[2]),
                        MyForms.defaultOnOK, null);

            }

            /// <summary>
            /// Cancel callback for a home message: it closes the message and returns true.
            /// </summary>
            public static bool homeOnCancel(string indent)
            {
                DPrint(sprintf("{0} signinOnCancel", indent));

                _this_.TurnMsg_Off(indent);
                return true;
            }

            /// <summary>
            /// The list itself handles the highlight on a single tap; a tap opens the entry only
            /// when the app treats single taps as double clicks.
            /// </summary>
            public static void LV_Clk__historyList(string indent)
            {
                DPrint(sprintf("{0} Here", indent));

                // the list box automatically does the highlight and FNH moves.
                if (APP.doDoubleClickOnSingle)
                {
                    _this_.ListDoubleClick(historyList());
                }
            }
            public static void Button_Swipe____historyBut(int row)
            {
            }

            /// <summary>
            /// Same result as getHistoryForRow for the same row.
            /// </summary>
            public static TMA_Cloud.MyFileInfo? getFileFromHistoryList(string indent, int row)
            {
                return getHistoryForRow(indent, row);
            }
            /// <summary>
            /// Rereads the stored history on each call and builds file info for one entry. It
            /// returns null for an empty history or a row out of range; for example, with 3
            /// entries, row 3 or row -1 gives null.
            /// </summary>
            public static TMA_Cloud.MyFileInfo? getHistoryForRow(string indent, int row)
            {
                MyFileInfo? fi = null;

                MyLinkedList<string> list = MyCntx.getHistoryList_fromXml(indent);

                if (list.Count > 0)
                {
                    if (row >= 0 && list.Count > row)
                    {
                        fi = MyFileInfo.make_myDocs_FileInfo(indent, null,
                            list.AtIndex(row), false);
                    }
                }
                return fi;
            }
            /// <summary>
            /// doingFileSync is set for the whole reload. A thrown exception is logged and
            /// swallowed, so the flag is always cleared afterwards.
            /// </summary>
            public void UpdateHistoryList(string indent)
            {
                doingFileSync = true;

                try
                {
                    DPrint_whereFrom(sprintf("{0} call LoadHistoryList", indent));

                    var list = getHistoryList(indent);

                    reLoadHistoryList(indent, list);


                }
                catch (Exception ex)
                {
                    DumpException(ex);
                }

                doingFileSync = false;
            }
            public static void Label_Click___historyLabel()
            {
            }

            public static void Label_Click___connecteToUserLabel()
            {

            }
            public static void Label_Click___Label1()
            {

            }

            /// <summary>
            /// Parses each stored entry as FS_Attribute XML and compares FileIDs. Each matching
            /// entry is removed by index through the int overload, which reloads the view itself.
            /// The list read at the start is then loaded again.
            /// </summary>
            public static void removeEntryFromHistoryList(string indent, TMA_Cloud.MyFileInfo fi)
            {
                DPrint_whereFrom(sprintf("{0} here ", indent));

                MyLinkedList<string> list = getHistoryList(indent);

                int idx = 0;
                foreach (string xml_str in list)
                {
                    FS_Attribute info = new FS_Attribute(xml_str);

                    var af = MyFileInfo.createInfoForFile(info, null);


                    if (af.FileID == fi.FileID)
                    {
                        removeEntryFromHistoryList(indent, idx);
                    }
                    idx++;
                }

                reLoadHistoryList(indent, list);
            }

            /// <summary>
            /// Removes the entry at position idx from the store in MyCntx, then rereads the history
            /// and rebuilds the list view.
            /// </summary>
            public static void removeEntryFromHistoryList(string indent, int idx)
            {
                DPrint_whereFrom(sprintf("{0} idx: {1} ", indent, idx));

                MyCntx.removeFromHistoryList(indent, idx);

                DPrint_whereFrom(sprintf("{0} here ", indent));

                MyLinkedList<string> list = getHistoryList(indent);

                reLoadHistoryList(indent, list);

            }

            /// <summary>
            /// Only ordinary files are recorded. Versions, system files, deleted files, directories
            /// and files in the share directory are ignored.
            /// </summary>
            public static void addEntryToHistoryList(string indent, MyFileInfo entry)
            {
                if (entry.isVersion || entry.isSystem || entry.isDeleted
                        || entry.isDirectory || entry.isInShareFileDir)
                {
                    return;
                }

                FS_Attribute info = new FS_Attribute(entry);

                // The entry is stored by PathName. After the view is rebuilt, the context is saved
                // so that the history persists.
                MyCntx.addEntryToHistory(indent, entry.PathName);

                MyLinkedList<string> list = getHistoryList(indent);

                reLoadHistoryList(indent, list);

                MyCntx.SaveOrCreate_Context(indent);
            }


            /// <summary>
            /// Reads the history from MyCntx's XML on every call rather than keeping a copy on the
            /// form.
            /// </summary>
            public static MyLinkedList<string> getHistoryList(string indent)
            {
                DPrint(sprintf("{0} {1}    {2} -------------------------------------------------------------------------------------------", indent, _this_.Name, _myHistoryList.NamedPtr));

                MyLinkedList<string> list = MyCntx.getHistoryList_fromXml(indent);
                DPrint(sprintf("{0}  list.Count {1}", indent, list.Count));

                return list;
            }

            /// <summary>
            /// Clears the list's rows and rebuilds one row per entry, then loads them into the list
            /// view with this form as owner.
            /// </summary>
            public static void reLoadHistoryList(string indent, MyLinkedList<string> list)
            {
                DPrint(sprintf("{0} {1}    {2} -------------------------------------------------------------------------------------------", indent, _this_.Name, _myHistoryList.NamedPtr));

                _myHistoryList.clrRowData(indent);

                MyLinkedList<MyRowStk> rows = new MyLinkedList<MyRowStk>("");
                // a row per entry, its path kept as the row's object (the double-click opens the row's entry)
                for (int row = 0; row < list.Count; row++)
                {
                    MyRowStk rs = makeStackForRow(indent, "history_", row, _myHistoryList.myW, _myHistoryList);
                    // Only the last path segment is shown; for example, an entry ending in
                    // "docs/a/b.tma" shows as "b.tma".
                    rs.myAddChild(indent, makeStackfromString(indent, System.IO.Path.GetFileName(list.AtIndex(row)), eHorzAlign.Left));
                    setupListRowStkData(indent, rs, row);
                    _myHistoryList.setRowData_logical(indent, rs, row, list.AtIndex(row));
                    rows.Add(rs);
                }
                _myHistoryList.LoadListData(indent, "historyList", rows, _this_);

                // Local directory lists are refreshed after each reload.
                MyFileSystem.GetLocalDirLists(indent, false);

                // The first six entries are passed on as recent files; missing slots are filled
                // with a single space. For example, with 2 entries, slots 3 to 6 are " ".
                APP.loadRecentFiles(indent,
                    list.Count > 0 ? list.AtIndex(0) : " ",
                    list.Count > 1 ? list.AtIndex(1) : " ",
                    list.Count > 2 ? list.AtIndex(2) : " ",
                    list.Count > 3 ? list.AtIndex(3) : " ",
                    list.Count > 4 ? list.AtIndex(4) : " ",
                    list.Count > 5 ? list.AtIndex(5) : " ");

            }

            /// <summary>
            /// Returns true when the file was opened or was already open, and false for null or a
            /// failed open. The op sequence list is cleared and lastOpenFile is set before the null
            /// check, so a null call also clears lastOpenFile.
            /// </summary>
            public static bool OpenFile(string indent, TMA_Cloud.MyFileInfo? fi, bool SkipRefresh = false, bool isCascaded = false)
            {
                EqE_App.MyOp.ClearSeq_List(indent);

                APP.lastOpenFile = fi;

                string filePath = "";
                string Err = "";
                string detailMsg = "";
                string detailMsg2 = "";

                if (fi != null)
                {
                    DPrint(sprintf("{0}DoFileLoad {1}", indent, fi.namedPtr));

                    // The file is stamped with the current login's user name before opening.
                    fi.EditedBy = MyCntx.Current_Login.UserName;

                    if (fi.Permission == eFSPermission.read_only)
                    {
                        DPrint(sprintf("{0} file: {1}   read_only", indent, fi.FileName));
                    }


                    EqE_App.MyForms.setOrientation_editor(indent);

                    // When APP.isDrd is false, the home and picker forms are closed before the
                    // editor takes over.
                    if (!APP.isDrd)
                    {
                        MyForms.CloseForm(indent, MyForms.eForms.eForm_Home);
                        MyForms.CloseForm(indent, MyForms.eForms.eForm_Picker);
                    }

                    bool addToHist = true;

                    // An already open file is brought to the front and the editor is shown without
                    // loading again; it is still added to history below.
                    if (APP.isFileOpen(indent, fi))
                    {
                        DPrint(sprintf("{0}File is already open: {1}  ", indent, fi.namedPtr));

                        APP.bringFileToFront(indent, fi);

                        MyForms.OpenForm(indent, MyForms.getForm(MyForms.eForms.eForm_Editor));
                    }
                    else if (false == MyFilePicker.Do_FileOpen(indent, fi, out Err,
                                                                SkipRefresh, isCascaded, out MyPageDiag diag))
                    {
                        DPrint(sprintf("{0}open failed. eErr: '{1}'   likely doesn't exist locally ", indent, Err));
                        // On failure the MyDocs base is removed from the file name so that the
                        // message shows a shorter path.
                        filePath = MyFileSystem.kTMA_MyDocs_remove_Base(fi.FileName);

                        // On iOS two extra lines suggest copying the file into the app's own
                        // directory.
                        if (APP.isIOS)
                        {
                            detailMsg = "This App may not have permission";
                            detailMsg2 = "Please copy the file to App's directory " + MyFileSystem.kTMA_OnMy_Device;
                        }

                        addToHist = false;
                    }

                    if (addToHist)
                    {
                        // SkipRefresh skips both the user-space refresh and the history entry.
                        if (!SkipRefresh)
                        {
                            APP.RefreshMe(indent, APP.UserSpace_VS, false);
                            addEntryToHistoryList(indent, fi);  // where a file is doesn't matter, the history list is only for this user
                        }

                    }
                    else
                    {
                        // After a failure the picker is reopened and a message box shows the path,
                        // the error and the two detail lines, which stay empty except on iOS.
                        MyForms.OpenForm(indent, MyForms.getForm(MyForms.eForms.eForm_Picker));

                        string[] info = new string[4] { filePath, Err,
                                           detailMsg,
                                           detailMsg2 };

                        MyForms.OpenMsgBox_OKBut(indent, info, null);
                        return false;
                    }

                    return true;
                }
                else
                {
                    // A null file info only closes any open message box and returns false.
                    DPrint(sprintf("{0}file info is null?????? ", indent));
                    _this_.CloseMsgBox(indent);
                }

                return false;
            }

            /// <summary>
            /// Swipe does nothing but log, and always reports false.
            /// </summary>
            public static bool SwipeFile(string indent, TMA_Cloud.MyFileInfo fi)
            {
                DPrint(sprintf("{0}SwipeFile ", indent));
                return false;
            }

            public static void BT_Clk__contactsBut(string indent)
            {
                MyForms.doContactsButton(GetIndent(), _this_);
            }

            /// <summary>
            /// Asks for confirmation first; OK runs clearHist_OK and cancel does nothing.
            /// </summary>
            public static void BT_Clk__clearHistBut(string indent)
            {
                APP.SendMsgBox_OK_Cancel(indent, "Clear this list", "and open File Manager",
                                            clearHist_OK, MyFormType.myDoNothing_OK);
            }

            /// <summary>
            /// Closes messages on all forms and on the top form, clears the stored history, opens
            /// the file picker, and then saves the context so that the empty history persists.
            /// </summary>
            public static bool clearHist_OK(string indent)
            {
                bool turnOff = true;
                MyForms.TurnMsgs_Off_allForms(indent, turnOff);
                MyForms.getTopInstance(indent)?.TurnMsg_Off(indent);

                MyCntx.clearHistory(indent);
                BT_Clk__openPickerBut(indent);

                MyCntx.SaveOrCreate_Context(indent);
                return true;
            }

            /// <summary>
            /// Each click adds more synthetic entries: the n-th click appends n entries numbered 0
            /// to n-1 to the list just read, then shows them. The list goes only to
            /// reLoadHistoryList and is not passed back through MyCntx.
            /// </summary>
            public static void BT_Clk__testBut(string indent)
            {
                testButClicks++;
                DPrint(sprintf("{0}BT_Clk__testBut", indent));

                MyLinkedList<string> list = getHistoryList(indent);
                for (int i = 0; i < testButClicks; i++)
                {
                    list.Add(sprintf("<file my_file_name=\"NewFile-{0}.tma\" my_modified=\"637060790039877260\" my_owner=\"test_user\" my_file_id=\"1ba58291-74fa-4645-8765-f596c148b4b0\" my_dir_id=\"db9f1ba2-84cf-421d-8af0-6be3f958aef5\">Added-File-{0}.tma</file>", i));
                }

                reLoadHistoryList(indent, list);
                _this_.CloseMsgBox(indent);
            }

            public static void BT_Clk__searchBut(string indent)
            {
            }

            /// <summary>
            /// Opens the product web page in the default browser; UseShellExecute is needed for a
            /// URL to be opened through the shell.
            /// </summary>
            public static void BT_Clk__licenseBut(string indent)
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.product.example/")
                {
                    UseShellExecute = true
                });
            }

            public static void BT_Clk__connectedBut(string indent)
            {
                MyForms.doConnectedButton(GetIndent(), _this_.theType);
            }

            /// <summary>
            /// Taps on the header, main panel, wait icon or history panel clear the list selection.
            /// </summary>
            public static void PN_Clk__headerPnl(string indent)
            {
                _myHistoryList?.clearSelection(indent);
            }

            public static void PN_Clk__contentPnl(string indent)
            {
            }

            public static void PN_Clk__iconPanel(string indent)
            {
                MyForms.doIconButton();
            }

            public static void PN_Clk__historyPanel(string indent)
            {
                _myHistoryList?.clearSelection(indent);
            }

            public static void BT_Clk__openPickerBut(string indent)
            {
                MyForms.doOpenFilePicker(_this_.theType);
            }

            public static void BT_Clk__helpBut(string indent)
            {
                MyForms.doHelpButton(indent, _this_.theType);
            }

            public static void PN_Clk__mainPnl(string indent)
            {
                _myHistoryList?.clearSelection(indent);
            }

            public static void PN_Clk__iconWait(string indent)
            {
                _myHistoryList?.clearSelection(indent);
            }

            public static void BT_Clk__backBut(string indent)
            {
                MyForms.doBackButton(indent, _this_.theType);
            }

            public static void BT_Clk__hamburgerBut(string indent)
            {
                MyForms.doHamburgerButton(indent, _this_.theType);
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

            public static void PN_Clk__historyList___listPanel(string indent)
            {
                DPrint(sprintf("PN_Clk__historyList___listPanel   "));
            }

            /// <summary>
            /// Maps a handler name, made of "Form_Home_" plus the handler's name, to its method.
            /// Unknown names return false so that the caller can try elsewhere. The up, down,
            /// backspace and enter buttons send synthetic key events through MyKey. The diag panel
            /// and history label are accepted as handled but do nothing.
            /// </summary>
            public override bool Click_Handler(string indent, string method_str)
            {
                bool handled = true;

                DPrint(sprintf("{0} method_str:  {1}  ", indent, method_str));

                switch (method_str)
                {
                    case "Form_Home_BT_Clk__backBut":
                        BT_Clk__backBut(indent);
                        break;
                    case "Form_Home_BT_Clk__forwardBut":
                        MyForms.doForwardButton(indent);
                        break;
                    case "Form_Home_BT_Clk__contactsBut":
                        BT_Clk__contactsBut(indent);
                        break;
                    case "Form_Home_BT_Clk__clearHistBut":
                        BT_Clk__clearHistBut(indent);
                        break;
                    case "Form_Home_BT_Clk__connectedBut":
                        BT_Clk__connectedBut(indent);
                        break;
                    case "Form_Home_BT_Clk__hamburgerBut":
                        BT_Clk__hamburgerBut(indent);
                        break;
                    case "Form_Home_BT_Clk__keyboardBut":
                        BT_Clk__keyboardBut(indent);
                        break;
                    case "Form_Home_BT_Clk__openPickerBut":
                        BT_Clk__openPickerBut(indent);
                        break;
                    case "Form_Home_BT_Clk__searchBut":
                        BT_Clk__searchBut(indent);
                        break;
                    case "Form_Home_BT_Clk__licenseBut":
                        BT_Clk__licenseBut(indent);
                        break;
                    case "Form_Home_BT_Clk__helpBut":
                        BT_Clk__helpBut(indent);
                        break;
                    case "Form_Home_LV_Clk__historyList":
                        LV_Clk__historyList(indent);
                        break;
                    case "Form_Home_PN_Clk__contentPnl":
                        PN_Clk__contentPnl(indent);
                        break;
                    case "Form_Home_PN_Clk__headerPnl":
                        PN_Clk__headerPnl(indent);
                        break;
                    case "Form_Home_PN_Clk__historyPanel":
                        PN_Clk__historyPanel(indent);
                        break;
                    case "Form_Home_PN_Clk__iconPanel":
                        PN_Clk__iconPanel(indent);
                        break;
                    case "Form_Home_PN_Clk__mainPnl":
                        PN_Clk__mainPnl(indent);
                        break;
                    case "Form_Home_BT_Clk__upBut":
                        MyKey.My_KeyUp(null);
                        break;
                    case "Form_Home_BT_Clk__downBut":
                        MyKey.My_KeyDown(null);
                        break;
                    case "Form_Home_BT_Clk__backspaceBut":
                        MyKey.MyBackspace(null);
                        break;
                    case "Form_Home_BT_Clk__enterBut":
                        MyKey.MyEnter(null);
                        break;
                    case "Form_Home_PN_Clk__diagPnl":
                        break;
                    case "Form_Home_LB_Clk__historyLabel":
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
