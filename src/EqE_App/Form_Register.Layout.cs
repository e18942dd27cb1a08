/*
 * Lays out the register form and handles its reopening, scrolling and keys. CalcFormSizes fits a
 * bordered column into the content panel. Inside it, it stacks an add-user panel (title, a user
 * label with text box and save button, a row of five buttons, and a two-label header) and gives
 * the user list the height left below. Reopening applies the connection state, sets the list
 * buttons, reloads the user list from the cloud only when connected, and redraws. ProcessKey lets
 * the shared task handler see each key first, then handles list navigation, focus moves, saving,
 * reloading and the hamburger shortcut.
 */
using System;
using DebugStuff;
using TMA_Cloud;

namespace EqE_App
{
    public partial class MyForms
    {
        public partial class Form_Register : MyFormType
        {
            /// <summary>
            /// One bordered column: the add-user panel (title, labels, text box and its buttons)
            /// on top, the user list filling the rest.
            /// </summary>
            public override void CalcFormSizes(string indent, int y_offset = 0)
            {
                // The header panel is set up first because the phone height below reads
                // _myHeaderPnl.myH.
                SetupMsgAndHdrPnls(indent);
                _myTouchBehaviorMsg = touchBehaviorBut();
                setTouchBehaviorMsg(indent, _myTouchBehaviorMsg);

                int m = SysConst.kPanelMargin_Y, x = SysConst.kPanelMargin_X;
                int lbl_H = SysConst.kFormLabel_H, row_H = SysConst.kFormTextBox_H, but_W = SysConst.kHeaderButton_W;
                // Small devices take the whole content width; elsewhere the column is capped at
                // twice the sign-in panel width, e.g. content 1000 and kSigninPnl_W 300 give 600.
                int w = APP.isSmallDevice() ? _myContentPnl.myW : Math.Min(_myContentPnl.myW, SysConst.kSigninPnl_W * 2);
                // On a phone the height is the main panel less the header; otherwise it is the
                // content height less a margin above and below.
                int h = APP.isPhone ? _myMainPnl.myH - _myHeaderPnl.myH : _myContentPnl.myH - m * 2;
                setup_BorderedPnl_In_Panel(indent, w, h, _myNonKeyboardPnlBrdr, _myNonKeyboardPnl, _myContentPnl.mySize);
                _myNonKeyboardPnlBrdr.myBackColor = SysConst.kContentPnl_BorderColor;
                _myNonKeyboardPnl.myBackColor = SysConst.kContentPnl_BackColor;

                w = _myNonKeyboardPnl.myW - x * 2;
                // The height covers the title and list-label rows (two label heights), the user
                // and button rows (two row heights) and three margins: the two gaps after those
                // rows plus one spare below the labels.
                int add_H = lbl_H * 2 + row_H * 2 + m * 3;
                _myAddUserPnl.myRect = new MyRectangle((double)x, (double)m, (double)w, (double)add_H);
                _myAddUserPnl.myBackColor = SysConst.kContentPnl_BackColor;

                // title, then the user label, text box and its buttons on one row, then the button
                // row (paste, sync, delete all, enable, reload) and the two list labels
                int y = 0;
                User_TitleLbl().myRect = new MyRectangle(0d, (double)y, (double)w, (double)lbl_H);
                y += lbl_H;
                // The label takes at most a quarter of the width, e.g. w 400 allows at most 100.
                int lbl_W = Math.Min(SysConst.kForms_LeftSideLabel_W, w / 4);
                _myUserLbl.myRect = new MyRectangle(0d, (double)y, (double)lbl_W, (double)row_H);
                _myUserLbl.setmyAlign(indent, eHorzAlign.Left);
                _myUserLbl.fontSize = SysConst.kDef_Label_FontSize_sm;
                // The text box fills the space between label and save button, less one margin: w
                // 400, lbl_W 100, but_W 60, m 8 give width 232, ending at 332, with the button at
                // 340.
                _myUser_UserTB.myRect = new MyRectangle((double)lbl_W, (double)y, (double)(w - lbl_W - but_W - m), (double)row_H);
                _myUser_UserTB.myBackColor = SysConst.kDef_Form_Text_BackColor;
                _myUser_UserTB.initTextBox(indent, _this_, " ");
                _myUser_SaveBut.myRect = new MyRectangle((double)(w - but_W), (double)y, (double)but_W, (double)row_H);
                y += row_H + m;
                int bx = 0;
                // The five buttons go left to right, each but_W wide with x between them, so the
                // row needs 5 * but_W + 4 * x of width.
                foreach (MyControl_Button b in new[] { _myPasteClipboard, _mySyncUsersBut, _myUser_DelAllBut, _myEnableUserBut, _myRldBut }) {
                    b.myRect = new MyRectangle((double)bx, (double)y, (double)but_W, (double)row_H);
                    bx += but_W + x;
                }
                y += row_H + m;
                _myLabelPnl.myRect = new MyRectangle(0d, (double)y, (double)w, (double)lbl_H);
                _myLabelPnl.myBackColor = SysConst.kContentPnl_BackColor;
                _myLabel_1.myRect = new MyRectangle(0d, 0d, (double)(w / 2), (double)lbl_H);
                // The second label takes w - w / 2, so an odd width loses no pixel: w 401 gives
                // 200 and 201.
                _myLabel_2.myRect = new MyRectangle((double)(w / 2), 0d, (double)(w - w / 2), (double)lbl_H);
                // The first label names the list shown: LiveShare users, the files group's
                // directory name, or "Users" when there is no group; cldReload_UserList sets the
                // same text after each reload.
                _myLabel_1.myText = current_group_is_sharefile ? "LiveShare users" : (MyFile_Group?.dirName ?? "Users");
                _myLabel_2.myText = "Allow Edit";

                int list_Y = _myAddUserPnl.myBot + m;
                // The list gets the height below list_Y less a margin, but never less than one
                // row: a panel of 300, list_Y 250, m 8 gives 42; with a panel of 280 and row_H 40
                // it gives 40.
                _myUser_ListPnl.myRect = new MyRectangle((double)x, (double)list_Y, (double)w, (double)Math.Max(row_H, _myNonKeyboardPnl.myH - list_Y - m));

                reCalc_ContentPnl(indent, _myContentPnlBrdr.myW, _myContentPnlBrdr.myH);
                // The keyboard panel spans the content border's width and starts hidden.
                _myKeyboardPnl.myRect = new MyRectangle(0, 0, _myContentPnlBrdr.myW, _myKeyboardPnl.myH);
                _myKeyboardPnl.setVisible(indent, false);
            }

            /// <summary>
            /// Reopening refreshes the connection state, the list buttons and the user list.
            /// </summary>
            public override void doReopenStuff(string indent, bool alternate)
            {
                // The connection state is applied before the list buttons are set up; without a
                // user connection no reload is attempted.
                doConnected(indent, xCloud.isConnected_User());
                setupWhichListButtons(indent);
                if (xCloud.isConnected_User())
                    cldReload_UserList(indent);
                refreshMe(indent);
            }

            public override void doScrollWheel(string indent, int delta)
            {
                // With no list the wheel does nothing.
                _myUser_List?.LV_doMousePanning(indent, null, delta);
            }

            /// <summary>
            /// The shared handler takes the text box keys first; arrows move in the list, Tab moves
            /// the focus, Enter saves the typed users, Space presses the selected button.
            /// </summary>
            public override bool ProcessKey(string indent, APP.MyToDo td)
            {
                APP.eToDo todo = td._myToDo;
                MyDebug.DPrint(Global.sprintf("{0}{1}      {2}", indent, NamedPtr, todo));
                // The shared handler sees each key first, together with the user text box; when it
                // reports the key handled, nothing below runs.
                if (APP.HandleToDoTasks(indent, td, this, _myUser_UserTB))
                    return true;

                switch (todo) {
                    case APP.eToDo.eButton_Up:
                    case APP.eToDo.eButton_Down:
                    case APP.eToDo.eButton_PgUp:
                    case APP.eToDo.eButton_PgDn:
                        // Without a list, the arrow and page keys are reported unhandled.
                        if (_myUser_List == null) return false;
                        doListNavigation(indent, theType, _myUser_List, todo, 0);
                        _myUser_List.refresh_list(indent);
                        return true;
                    case APP.eToDo.eButton_Tab:
                        // Tab, Shift+Tab and Space break to the final return false, so the key is
                        // reported unhandled even after the focus has moved.
                        Nav_selectNext(indent);
                        refreshMe(indent);
                        break;
                    case APP.eToDo.eButton_Tab_Shifted:
                        Nav_selectPrev(indent);
                        refreshMe(indent);
                        break;
                    case APP.eToDo.eButton_Enter:
                        // The text box loses focus before the typed users are saved.
                        _myUser_UserTB.clrFocus(indent);
                        BT_Clk__User_SaveBut(indent);
                        return true;
                    case APP.eToDo.eButton_Space:
                        // Space saves only when the selected navigation button is the save button;
                        // any other selection is ignored here.
                        if (Nav_getSelected_Button(indent) == _myUser_SaveBut)
                            BT_Clk__User_SaveBut(indent);
                        break;
                    case APP.eToDo.eReloadLists:
                        cldReload_UserList(indent);
                        return true;
                    case APP.eToDo.eButton_Ctrl_M:
                        doHamburgerButton(indent, eForms.eForm_Editor);
                        return true;
                }
                return false;
            }
        }
    }
}
