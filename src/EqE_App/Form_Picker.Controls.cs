/*
 * Supplies the picker form's control accessors, plus the layout, refresh, visibility and list-open
 * logic for its header buttons. Each accessor fetches its control from MyForms.getInstance by
 * name. FixLayoutOrder stores many of these controls in _my… fields. Most later methods read those
 * fields through null-conditional calls, so they do nothing for a control that has not yet been
 * stored. A double-click in the list reads the picker's filename and hands the open to APP as a
 * to-do item. Static state is shared by every caller of the static members: the
 * file-version-history flag, the current doing mode and OpenDirPath.
 */
using System;
using System.Runtime.CompilerServices;
using DebugStuff;
using static EqE_App.ML;
using static DebugStuff.Global;

namespace EqE_App
{
    public partial class MyForms
    {

        public partial class Form_Picker : MyFormType
        {

            /// <summary>
            /// Each of these picker-specific accessors passes the form name, the accessor's own
            /// name and ___inst to MyForms.getInstance, then casts the result. A registered object
            /// of another type makes the explicit cast throw InvalidCastException, while a null
            /// result passes through the cast unchanged.
            /// </summary>
            static MyControl_Button fsNewDirBut() { return (MyControl_Button)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("fsNewDirBut"), ___inst); }
            static MyControl_Button fsPasteBut() { return (MyControl_Button)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("fsPasteBut"), ___inst); }
            static MyControl_Button fsRenameBut() { return (MyControl_Button)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("fsRenameBut"), ___inst); }
            static MyControl_Button homeBut() { return (MyControl_Button)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("homeBut"), ___inst); }
            static MyControl_Button hamburgerBut() { return (MyControl_Button)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("hamburgerBut"), ___inst); }
            static MyControl_Button fsNewFileBut() { return (MyControl_Button)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("fsNewFileBut"), ___inst); }
            static MyControl_Panel listHeaderPnl() { return (MyControl_Panel)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("listHeaderPnl"), ___inst); }
            static MyControl_Button fsOpenBut() { return (MyControl_Button)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("fsOpenBut"), ___inst); }
            static MyControl_Panel nonKeyboardPnlBrdr() { return (MyControl_Panel)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("nonKeyboardPnlBrdr"), ___inst); }
            static MyControl_Panel nonKeyboardPnl() { return (MyControl_Panel)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("nonKeyboardPnl"), ___inst); }
            static MyControl_Button touchBehaviorBut() { return (MyControl_Button)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("touchBehaviorBut"), ___inst); }
            static MyControl_Button keyboardBut() { return (MyControl_Button)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("keyboardBut"), ___inst); }
            static MyControl_Button contactsBut() { return (MyControl_Button)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("contactsBut"), ___inst); }
            static MyControl_Button pickerDone() { return (MyControl_Button)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("pickerDone"), ___inst); }
            static MyControl_Button cancelBut() { return (MyControl_Button)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("cancelBut"), ___inst); }
            static MyControl_Panel buttonPnl() { return (MyControl_Panel)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("buttonPnl"), ___inst); }
            static MyControl_Button newBrowseBut() { return (MyControl_Button)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("newBrowseBut"), ___inst); }
            static MyControl_Label titleLbl() { return (MyControl_Label)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("titleLbl"), ___inst); }
            static MyControl_Button newRecentsBut() { return (MyControl_Button)MyForms.getInstance(nameof(Form_Picker), MyForms.__METHOD__("newRecentsBut"), ___inst); }

            /// <summary>
            /// These overrides use the two-argument getInstance, with no form name, for the
            /// controls shared with the base form type. They return them with the same cast rules
            /// as the accessors above.
            /// </summary>
            public override MyControl_Panel mainPnl() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("mainPnl"), ___inst); }
            public override MyControl_Panel headerPnl() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("headerPnl"), ___inst); }
            public override MyControl_Button backBut() { return (MyControl_Button)MyForms.getInstance(__METHOD__("backBut"), ___inst); }
            public override MyControl_Button forwardBut() { return (MyControl_Button)MyForms.getInstance(__METHOD__("forwardBut"), ___inst); }
            public override MyControl_Button iconBut() { return (MyControl_Button)MyForms.getInstance(__METHOD__("iconBut"), ___inst); }
            public override MyControl_Button connectedBut() { return (MyControl_Button)MyForms.getInstance(__METHOD__("connectedBut"), ___inst); }
            public override MyControl_Button helpBut() { return (MyControl_Button)MyForms.getInstance(__METHOD__("helpBut"), ___inst); }
            public override MyControl_Button tipsBut() { return (MyControl_Button)MyForms.getInstance(__METHOD__("tipsBut"), ___inst); }
            public override MyControl_Panel contentPnlBrdr() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("contentPnlBrdr"), ___inst); }
            public override MyControl_Panel contentPnl() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("contentPnl"), ___inst); }
            public override MyControl_Panel keyboardPnl() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("keyboardPnl"), ___inst); }
            public override MyControl_BitMap keyboardPB() { return (MyControl_BitMap)MyForms.getInstance(__METHOD__("keyboardPB"), ___inst); }
            public override MyControl_Panel draggablePnl() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("draggablePnl"), ___inst); }
            public override MyControl_Panel draggableInnerPnl() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("draggableInnerPnl"), ___inst); }
            public override MyControl_Label draggableMsgLbl_1() { return (MyControl_Label)MyForms.getInstance(__METHOD__("draggableMsgLbl_1"), ___inst); }
            public override MyControl_Label draggableMsgLbl_2() { return (MyControl_Label)MyForms.getInstance(__METHOD__("draggableMsgLbl_2"), ___inst); }
            public override MyControl_Panel diagPnl() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("diagPnl"), ___inst); }
            public override MyControl_Panel diagInnerPnl() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("diagInnerPnl"), ___inst); }
            public override MyControl_Label diagMsgLbl_1() { return (MyControl_Label)MyForms.getInstance(__METHOD__("diagMsgLbl_1"), ___inst); }
            public override MyControl_Panel helpPnl() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("helpPnl"), ___inst); }
            public override MyControl_Panel helpBorderPnl() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("helpBorderPnl"), ___inst); }
            public override MyControl_Panel helpInnerPnl() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("helpInnerPnl"), ___inst); }
            public override MyControl_Button helpContentsBut() { return (MyControl_Button)MyForms.getInstance(__METHOD__("helpContentsBut"), ___inst); }
            public override MyControl_Panel msgPnl() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("msgPnl"), ___inst); }
            public override MyControl_Panel msgBorderPnl() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("msgBorderPnl"), ___inst); }
            public override MyControl_Panel msgInnerPnl() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("msgInnerPnl"), ___inst); }
            public override MyControl_Panel msgIcon() { return (MyControl_Panel)MyForms.getInstance(__METHOD__("msgIcon"), ___inst); }
            public override MyControl_Label msgLbl_5() { return (MyControl_Label)MyForms.getInstance(__METHOD__("msgLbl_5"), ___inst); }
            public override MyControl_Label msgLbl_4() { return (MyControl_Label)MyForms.getInstance(__METHOD__("msgLbl_4"), ___inst); }
            public override MyControl_Label msgLbl_3() { return (MyControl_Label)MyForms.getInstance(__METHOD__("msgLbl_3"), ___inst); }
            public override MyControl_Label msgLbl_2() { return (MyControl_Label)MyForms.getInstance(__METHOD__("msgLbl_2"), ___inst); }
            public override MyControl_Label msgLbl_1() { return (MyControl_Label)MyForms.getInstance(__METHOD__("msgLbl_1"), ___inst); }
            public override MyControl_Button msgCancelBut() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgCancelBut"), ___inst); }
            public override MyControl_Button msgOKBut() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgOKBut"), ___inst); }
            public override MyControl_Button msgBut_1() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_1"), ___inst); }
            public override MyControl_Button msgBut_2() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_2"), ___inst); }
            public override MyControl_Button msgBut_3() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_3"), ___inst); }
            public override MyControl_Button msgBut_4() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_4"), ___inst); }
            public override MyControl_Button msgBut_5() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_5"), ___inst); }
            public override MyControl_Button msgBut_6() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_6"), ___inst); }
            public override MyControl_Button msgBut_7() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_7"), ___inst); }
            public override MyControl_Button msgBut_8() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_8"), ___inst); }
            public override MyControl_Button msgCustomBut_0() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgCustomBut_0"), ___inst); }
            public override MyControl_Button msgCustomBut_1() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgCustomBut_1"), ___inst); }
            public override MyControl_Button msgCustomBut_2() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgCustomBut_2"), ___inst); }
            public override MyControl_Button msgCustomBut_3() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgCustomBut_3"), ___inst); }
            public override MyControl_Button msgCustomBut_4() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgCustomBut_4"), ___inst); }
            public override MyControl_Button msgCustomBut_5() { return (MyControl_Button)MyForms.getInstance(__METHOD__("msgCustomBut_5"), ___inst); }
            /// <summary>
            /// Hands the base form the stored XML layout string for this form.
            /// </summary>
            public override string getXmlStr() { return __xml_str__; }

            /// <summary>
            /// Click handler for the keyboard button, which FixLayoutOrder hides. It toggles the
            /// on-screen keyboard, passing false as the second flag.
            /// </summary>
            public static void BT_Clk__keyboardBut(string indent)
            {
                MyKeyboard.ToggleKeyboard(indent, false);
            }
            /// <summary>
            /// Delegates to the shared MyForms.SetKeyboard, passing this form so the keyboard state
            /// is applied to it.
            /// </summary>
            public override void SetKeyboard(string indent, bool on_off)
            {
                MyForms.SetKeyboard(indent, this, on_off);
            }

            /// <summary>
            /// Read-only view of the static flag that ToggleFileVerHistory flips and
            /// clrDo_FileVerHistory resets.
            /// </summary>
            public static bool isDo_FileVerHistory { get { return do_FilelVerHistory; } }
            public static void clrDo_FileVerHistory()
            {
                do_FilelVerHistory = false;
            }

            /// <summary>
            /// Flips version-history mode, then rebuilds the picker list from its root so the list
            /// reflects the new mode.
            /// </summary>
            public static void ToggleFileVerHistory()
            {
                do_FilelVerHistory = !do_FilelVerHistory;
                MyDebug.DPrint(sprintf("set this.do_FielVerHistory to {0} ", do_FilelVerHistory));
                // When the mode turns off, the currently selected view is captured before the
                // selection is cleared. Passing that captured view to RefreshMe lets the
                // previously selected item redraw without its selection. Clearing first would lose
                // the reference.
                if (!do_FilelVerHistory)
                {
                    MyView_Stk CM = APP.Selected_Button;
                    APP.setSelected_Button("", null);
                    APP.RefreshMe("", CM);
                }
                // The reload runs on both transitions, before the form refresh, so the refresh
                // colours the buttons from the reloaded list.
                _myFilePicker.LoadPickerList_Root("");
                _this_.refreshMe(""); //  get the copy button colors correct for the picker-data
            }

            /// <summary>
            /// The device back key is routed to the same handler as a click on the on-screen back
            /// button.
            /// </summary>
            public override void drdBackButtonPress(string indent) { BT_Clk__backBut(indent); }


            /// <summary>
            /// Does nothing while the file list has not been created.
            /// </summary>
            public override void clearListSelections(string indent) { _myFsList?.clearSelection(indent); }

            /// <summary>
            /// Closing the picker always turns the keyboard off, so it does not stay up over the
            /// next form.
            /// </summary>
            public override void OnFormClose(string indent)
            {
                APP.Keyboard_Off(indent);
            }

            /// <summary>
            /// Only logs the form's name on open; no controls are changed here.
            /// </summary>
            public override void OnFormOpen(string indent)
            {
                MyDebug.DPrint(sprintf("{0}{1}", indent, NamedPtr));
            }
            public override void futureMethod_0(string indent) { }

            /// <summary>
            /// Exposes the hamburger button to the base form through a fresh lookup rather than
            /// through _myHamburgerBut.
            /// </summary>
            public override MyControl_Button get_myHamburgerBut() { return hamburgerBut(); }
            public override void doOnSelected(string indent, MyControl_ListView list, int row)
            {

            }

            /*********************************/
            public static MyControl_Panel _myButtonPnl { get { return buttonPnl(); } }
            /// <summary>
            /// These static properties re-run the lookup on every read instead of caching the
            /// control.
            /// </summary>
            public static MyControl_Label _myTitleLbl { get { return titleLbl(); } }
            public static MyControl_Button _myBrowseDevBut { get { return newBrowseBut(); } }
            public static MyControl_Button _myRecentsBut { get { return newRecentsBut(); } }
            public static MyControl_Panel _myNonKeyboardPnlBrdr { get { return nonKeyboardPnlBrdr(); } }
            public static MyControl_Panel _myNonKeyboardPnl { get { return nonKeyboardPnl(); } }

            /*********************************/

            public static MyControl_ListView getFilePickerList() { return _myFsList; }

            public static bool SortByDate_Asc() { return false; }
            public static bool SortByDate_Dec() { return false; }

            /// <summary>
            /// Text used as the initial prompt for the save-as filename box.
            /// </summary>
            public static string kSaveAsTB_InitMsg { get { return "Enter Save-As Filename"; } }

            /// <summary>
            /// Current picker mode, set only through setDoing.
            /// </summary>
            public static eDoing doing { get { return ___doing; } }
            public static void setDoing(string indent, eDoing d)
            { // Leave NameFile alone
                // The caller's location is logged first, then the assertion rejects eDoing.none,
                // so doing is never changed to none through this method.
                MyDebug.DPrint_whereFrom(sprintf("{0} {1}", indent, d.ToString()));
                MyDebug.DoAssert(d != eDoing.none, "Can't ever have doing == none");
                ___doing = d;
            }

            void setLabels(string enter, string postfix)
            {

            }

            /// <summary>
            /// Hides the file-operation, done and cancel buttons. New-file and open keep whatever
            /// visibility they had. The header is then refreshed so it lays out again with the
            /// remaining buttons.
            /// </summary>
            public void turnOff_PickerButtons(string indent)
            {

                _myFsCopyBut?.setVisible(indent, false);
                _myFsDeleteBut?.setVisible(indent, false);
                _myFsNewDirBut?.setVisible(indent, false);
                _myFsPasteBut?.setVisible(indent, false);
                _myFsRenameBut?.setVisible(indent, false);
                _myPickerDoneBut?.setVisible(indent, false);
                _myCancelBut?.setVisible(indent, false);

                // Runs after all visibility changes so the header is rebuilt once, not after each
                // button.
                _this_.refreshHeader(indent);
            }
            void turnOn_PickerButtons(string indent)
            {
                _myFsDeleteBut?.setVisible(indent, true);
                _myFsNewFileBut?.setVisible(indent, true);
                _myFsNewDirBut?.setVisible(indent, true);
                _myFsOpenBut?.setVisible(indent, true);
                _myFsRenameBut?.setVisible(indent, true);
                _myTouchBehaviorMsg?.setVisible(indent, true);

                _myPickerDoneBut?.setVisible(indent, false);
                _myCancelBut?.setVisible(indent, false);

                _myFsRenameBut?.setVisible(indent, false);
                _myFsDeleteBut?.setVisible(indent, false);
                _myFsNewDirBut?.setVisible(indent, false);
                _myPickerDoneBut?.setVisible(indent, false);
                _myCancelBut?.setVisible(indent, false);

                // As in turnOff_PickerButtons, the header refresh comes last so it sees the final
                // visibility of every button.
                _this_.refreshHeader(indent);
            }
            /// <summary>
            /// Only records the path in OpenDirPath and logs it; no control is updated by this
            /// method.
            /// </summary>
            public static void setDirPath_ListHeader(string indent, string dirPath)
            {
                OpenDirPath = dirPath;
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0} {1}", indent, dirPath));
            }
            /// <summary>
            /// Throws NullReferenceException if the file list has not been created, since _myFsList
            /// is not null-checked here.
            /// </summary>
            public void setSelectedRow(string indent, int row)
            {
                _myFsList.setList_SelectedRow(indent, row);
            }
            /// <summary>
            /// Takes the list's current selected row and passes it to do__ListDoubleClick, so a
            /// keyboard or code path can trigger the same open by supplying a row.
            /// </summary>
            public void ListDoubleClick(MyControl_ListView theList)
            {
                int row = _myFsList.List_SelectedRow;
                do__ListDoubleClick(theList, row);
            }
            public void do__ListDoubleClick(MyControl_ListView theList, int row)
            {
                // The filename comes from the app's file picker, not from the row argument. If
                // getFilePicker returns null, fName is null and the message and log show it empty.
                string indent = "DblClk: ";
                string fName = APP.getFilePicker(indent)?.getPickerFilename(indent);
                // On the isDrd platform a wait message naming the file is turned on before
                // refreshMe runs, so that refresh includes the message.
                if (APP.isDrd)
                    _this_.TurnMsg_On(indent, "Please Wait", "Opening ",fName, false);
                _this_.refreshMe(indent);
                MyDebug.DPrint(sprintf("{0}{1}    {2}     {3}      {4}",
                    indent, 
                    fName,   Dynamics.NamedPtr(theList.myForm), Dynamics.NamedPtr(_this_), Dynamics.NamedPtr(this)
                    ));
                // The file is not opened here; an eOpenFile item is added through APP.addMyToDo,
                // and the open happens where that to-do list is processed.
                APP.addMyToDo(indent, APP.eToDo.eOpenFile);
            }

            public override void DumpMe(string indent)
            {
                DumpForm(indent, this);
            }

            /// <summary>
            /// Refreshes the base form first, then each header button's view state, then redraws
            /// the file list. A button whose field is still null passes null to APP.RefreshMe, and
            /// a null list is skipped.
            /// </summary>
            public override void refreshMe(string indent = "")
            {
                _this_?.baseMyRefresh(indent);
                APP.RefreshMe(indent, _myFsOpenBut?.getMyVS());
                APP.RefreshMe(indent, _myFsNewFileBut?.getMyVS());
                APP.RefreshMe(indent, _myFsNewDirBut?.getMyVS());
                APP.RefreshMe(indent, _myFsCopyBut?.getMyVS());
                APP.RefreshMe(indent, _myFsPasteBut?.getMyVS());
                APP.RefreshMe(indent, _myFsDeleteBut?.getMyVS());
                APP.RefreshMe(indent, _myFsRenameBut?.getMyVS());
                APP.RefreshMe(indent, _myPickerDoneBut?.getMyVS());
                APP.RefreshMe(indent, _myCancelBut?.getMyVS());
                _myFsList?.refreshMe_BM(indent, "refreshMe");
            }
            /// <summary>
            /// Adds the standard help entries first, then the picker-specific ones. Each
            /// makeHelpItem call pairs an icon entity with its explanation, so the same folder icon
            /// can appear with several different texts.
            /// </summary>
            public override void getExtraHelpStk(string indent, MyLinkedList<HelpInfo> help_list)
            {
                setupExtraHelp_Standard(indent, help_list);
                EntityPair ep = Entity.But_File;
                makeHelpItem(indent, help_list, ep, "TMA's Picker operates much like MS-Explorer and Mac-Finder. For copy/delete, check the Marked box on the left. Multiple files/dirs can be chosen but only from the same folder. The Top level folders cannot be modified, (hense no Marked box) ");
                ep = SysConst.kFolderIcon; makeHelpItem(indent, help_list, ep, kTT_ShareFiles);
                ep = SysConst.kFolderIcon_ShCld; makeHelpItem(indent, help_list, ep, "Green folders are read/write folders. ");
                ep = SysConst.kFolderIcon_Cld; makeHelpItem(indent, help_list, ep, "Blue folders are read-only Shared Folders ");
                ep = Entity.EditReq; makeHelpItem(indent, help_list, ep, kTT_EditReq);
                ep = SysConst.kFolderIcon_Cld; makeHelpItem(indent, help_list, ep, "Read-only Groups (Blue) are only modified by the Group's owner(s)");
                ep = SysConst.kFolderIcon_Cld; makeHelpItem(indent, help_list, ep, "The TMA Blue folder is managed by The Math App and will be continually upgraded to add and improve theorums, examples, etc... Suggestions are welcome. Please send suggestions to feedback@numbers.example");

            }

            /// <summary>
            /// Builds the header and sets initial visibility once the form's controls exist,
            /// storing each control in its _my… field for use by the other methods. _myFsNewDirBut
            /// must be added before the touch-message width is computed, because that width reads
            /// its right edge.
            /// </summary>
            public override void FixLayoutOrder(string indent)
            {
                _myHamburgerBut = addButtonToHeader(indent, hamburgerBut(), kTT_Hamburger);
                homeBut().setVisible(indent, false);
                // On a phone the contacts, open and touch-message controls are never added to the
                // header and are hidden instead (see the else branch). _myContactsBut,
                // _myFsOpenBut and _myTouchBehaviorMsg are not assigned by this method there.
                if (!APP.isPhone)
                    _myContactsBut = addButtonToHeader(indent, contactsBut(), kTT_Contacts, onToolTip_state);
                _myFsNewFileBut = addButtonToHeader(indent, fsNewFileBut(), kTT_Fs_NewFile, onToolTip_state);
                _myFsNewDirBut = addButtonToHeader(indent, fsNewDirBut(), kTT_Fs_NewDir, onToolTip_state);
                _myFsCopyBut = addButtonToHeader(indent, fsCopyBut(), kTT_Fs_Copy, onToolTip_state);
                _myFsPasteBut = addButtonToHeader(indent, fsPasteBut(), kTT_Fs_Paste, onToolTip_state);
                _myFsDeleteBut = addButtonToHeader(indent, fsDeleteBut(), kTT_Fs_Delete, onToolTip_state);
                _myFsRenameBut = addButtonToHeader(indent, fsRenameBut(), kTT_Fs_Rename, onToolTip_state);

                // Copy and paste start hidden even though they are added to the header.
                _myFsCopyBut.setVisible(indent, false);
                _myFsPasteBut.setVisible(indent, false);
                if (!APP.isPhone)
                {
                    _myFsOpenBut = addButtonToHeader(indent, fsOpenBut(), kTT_Fs_Open, onToolTip_state);
                    _myTouchBehaviorMsg = addButtonToHeader(indent, touchBehaviorBut(),"");
                    _myTouchBehaviorMsg.fontSize = touchBehaviorFontSize;


                    // The touch message fills the gap from the new-dir button's right edge to the
                    // connected button, or to the tips button on Mac and Windows. For example, a
                    // new-dir right edge of 400 and a tips X of 900 give a width of 500.
                    int msgEnd_X = _this_.connectedBut().myX;
                    if (APP.isMAC || APP.isWin)
                        msgEnd_X = _this_.tipsBut().myX;


                    _this_.setTouchBehaviorMsg(indent, _myTouchBehaviorMsg, "Open or create a file", msgEnd_X - _myFsNewDirBut.myRight);
                    _myTouchBehaviorMsg.myBackColor = null; // Debug Force transparency

                    // The width multipliers set here and for cancel and done below are applied
                    // only on the non-phone path.
                    _myTouchBehaviorMsg.DrdKludge_Width_Multiplier = 9;
                }
                else
                {
                    contactsBut().setVisible(indent, false);
                    fsOpenBut().setVisible(indent, false);
                    touchBehaviorBut().setVisible(indent, false);
                }

                // Cancel and done are taken directly rather than through addButtonToHeader, so
                // they get no tooltip-state callback here.
                _myCancelBut = cancelBut();
                _myPickerDoneBut = pickerDone();
                if (!APP.isPhone)
                {
                    _myCancelBut.DrdKludge_Width_Multiplier = 4;
                    _myCancelBut.setBorder_All(eBorderType.Mid);
                    _myPickerDoneBut.DrdKludge_Width_Multiplier = 7;
                    _myPickerDoneBut.setBorder_All(eBorderType.Mid);
                }

                // Hides the keyboard toggle button, so BT_Clk__keyboardBut is not reachable from
                // this form's visible controls.
                keyboardBut().setVisible(indent, false);        // Never used

                // Only the browse button gets the tooltip-state callback; the recents button gets
                // tooltip text alone.
                _myBrowseDevBut.setMyToolTips("Open the Device Browser.");
                _myBrowseDevBut.onToolTip_state_func = onToolTip_state;
                _myRecentsBut.setMyToolTips("Open the Recent files list.");

                _myListHeaderPnl = listHeaderPnl();
                _myFsListPnl = fsListPnl();
                _myFsListPnl.myBackColor = MyColors.Red;
                // Both list panels ignore touches, which leaves touches to the controls inside
                // them.
                _myListHeaderPnl.ignoreTouches = true;
                _myFsListPnl.ignoreTouches = true;


                // All three list-area controls get the same derived back colour so they match the
                // list background.
                _myBrowseDevBut.myBackColor = SysConst.kList_BackColor - SysConst.kMac_Adjust_BackColor;
                _myRecentsBut.myBackColor = SysConst.kList_BackColor - SysConst.kMac_Adjust_BackColor;
                _myListHeaderPnl.myBackColor = SysConst.kList_BackColor - SysConst.kMac_Adjust_BackColor; ;
                _myCancelBut.myToolTip = "Cancel ";

                // Rename, delete, new-dir and cancel are hidden at the end regardless of platform,
                // after all adds and styling are done.
                _myFsRenameBut?.setVisible(indent, false);
                _myFsDeleteBut?.setVisible(indent, false);
                _myFsNewDirBut?.setVisible(indent, false);
                _myCancelBut?.setVisible(indent, false);

                _myNonKeyboardPnlBrdr.myBackColor = SysConst.kContentPnl_BorderColor;
                _myNonKeyboardPnl.myBackColor = SysConst.kContentPnl_BackColor;


                // It's critical that kb be full width on landscape; so fix in FIXLAYOUT index 5 rather than in this.refresh()
                if (APP.isDrd)
                {
                    _myKeyboardPnl.myRect = new MyRectangle(0, 0, 2500, 2500);
                    _myKeyboardPB.myRect = new MyRectangle(0, 0, 3500, 3500);
                }

                // Runs last so the common control pointers are loaded after every field above has
                // been assigned.
                loadCommonControlPtrs(indent);
            }
            /// <summary>
            /// Has no picker-specific behaviour; the connection state is handled entirely by the
            /// base implementation.
            /// </summary>
            public override void doConnected(string indent, bool connected)
            {
                doConnectedBase(indent,connected);
            }
            /// <summary>
            /// Reports a forced layout that is landscape only; returning true tells the caller to
            /// use the two out flags.
            /// </summary>
            public override bool HasForcedLayout(out bool forceToPortrait, out bool forceToLandscape)
            {
                forceToPortrait = false;
                forceToLandscape = true;
                return true;
            }
        }
    }
}
