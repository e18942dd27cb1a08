/*
 * Shows and saves the signed-in user's profile: nickname, password and picture. CalcFormSizes
 * places a bordered text-box panel (current password with a show-password toggle, new password,
 * nickname) and, just to its right, a picture panel with the icon and the Browse, Clear and Save
 * buttons, then loads the login's nickname, class and picture. ProcessKey turns keyboard to-do
 * tasks into navigation or into the same click handlers the buttons use. BT_Clk__saveBut validates
 * the input, checks the current password with the cloud, writes the changes there, reports them
 * and signs out if the nickname or password changed; onOK_Saved then closes the form and signs in
 * again. Static flags such as haveNewPicture, _clearPicture, showPW and doingVerifyCode link
 * layout, reopening and the handlers.
 */
using System;
using System.Security.Principal;
using DebugStuff;
using static DebugStuff.MyDebug;

namespace EqE_App
{
    public partial class MyForms
    {
        public partial class Form_Profile : MyFormType
        {
            /// <summary>
            /// Lays out the controls from top to bottom, reusing x, y, h and text_W as running
            /// cursors. Each block reads values the previous block left behind, so moving a block
            /// shifts every rectangle after it. At the end it fills the text boxes from the current
            /// login and resets the picture state.
            /// </summary>
            public override void CalcFormSizes(string indent, int y_offset = 0)
            {
                SetupMsgAndHdrPnls(indent);

                int x, y, h;
                // The title message runs from the home button's right edge to the connected
                // button, or to the tips button on Mac and Windows.
                var butX = connectedBut().myX;
                if (APP.isMAC || APP.isWin)
                {
                    butX = tipsBut().myX;
                }
                // The title is the user name followed by "  Profile".
                setTouchBehaviorMsg(indent, _myTouchBehaviorMsg, MyCntx.Current_Login.UserName + "  Profile", butX - homeBut().myRight);
                _myTouchBehaviorMsg.setVisible(indent, false);

                _myContentPnl.myBackColor = SysConst.kContentPnl_BackColor;
                _myPwRequiredLbl.setmyAlign(indent, eHorzAlign.Left);
                _myNewPassLbl.setmyAlign(indent, eHorzAlign.Left);
                _myCurrPassLbl.setmyAlign(indent, eHorzAlign.Left);
                _myNicknameLbl.setmyAlign(indent, eHorzAlign.Left);
                _myCurrentUserLbl.setmyAlign(indent, eHorzAlign.Left);
                _myClassLbl.setmyAlign(indent, eHorzAlign.Left);

                _myCurrPassLbl.myText = kCurrPassLbl;
                _myNewPassLbl.myText = kNewPassLbl;
                _myNicknameLbl.myText = kNicknameLbl;
                _myClassLbl.myText = kClassLbl;
                _myVerifyReasonLbl.myText = kLVerifyLbl;

                // The current-password label is hidden; the "Original Password (Required)" label
                // above the box takes its place.
                _myCurrPassLbl.setVisible(indent, false);

                _myPwRequiredLbl.myText = "Original Password (Required)";
                _myLoadPicBut.myText = "Browse";
                _myClrPicBut.myText = "Clear";
                _mySaveBut.myText = "Save Changes";

                _myHeaderPnl.setVisible(indent, true);

                _myCurPassTB.myBackColor = SysConst.kDef_Form_Text_BackColor;
                _myNewPassTB.myBackColor = SysConst.kDef_Form_Text_BackColor;
                _myNicknameTB.myBackColor = SysConst.kDef_Form_Text_BackColor;
                _myPicturePnlBdr.myBackColor = MyColors.Black;
                _myPicturePnl.myBackColor = SysConst.kContentPnl_BackColor;
                _myNonKeyboardPnlBrdr.myBackColor = SysConst.kContentPnl_BorderColor;
                _myNonKeyboardPnl.myBackColor = SysConst.kContentPnl_BackColor;
                _myUserLbl.fontSize = SysConst.kDef_Label_FontSize_sm;
                _myNicknameLbl.fontSize = SysConst.kDef_Label_FontSize_sm;
                _myClassLbl.fontSize = SysConst.kDef_Label_FontSize_sm;
                _myCurrPassLbl.fontSize = SysConst.kDef_Label_FontSize_sm;
                _myNewPassLbl.fontSize = SysConst.kDef_Label_FontSize_sm;
                _myPwRequiredLbl.fontSize = SysConst.kDef_Label_FontSize_sm;
                _myVerifyReasonLbl.fontSize = SysConst.kDef_Label_FontSize_sm;

                _myShowPWBut.fontSize = SysConst.kDef_Label_FontSize;
                _myCurrentUserLbl.fontSize = SysConst.kDef_Label_FontSize;

                // Each of the three buttons gets a visual state that combines an icon with its
                // caption.
                _myLoadPicBut.setMyVS(indent, MyForms.makeVS_Icon_NameStr(indent, Entity.Upload, "Browse"), _this_);
                _myClrPicBut.setMyVS(indent, MyForms.makeVS_Icon_NameStr(indent, Entity.Trash, "Clear "), _this_);
                _mySaveBut.setMyVS(indent, MyForms.makeVS_Icon_NameStr(indent, Entity.Save, "Save Changes "), _this_);

                int label_W = SysConst.kForms_LeftSideLabel_W;

                int text_H = SysConst.kFormTextBox_H;

                // The out value useTB_W is the text-box width that the rest of the layout uses,
                // both for box sizes and for centring them.
                int text_W = getInnerSettings_W(indent, text_H, out int useTB_W);
                DPrint($"{indent} useTB_W: {useTB_W}   SysConst.kFormTextBox_W: {SysConst.kFormTextBox_W}");

                text_W = _myContentPnl.myW;
                h = _myContentPnl.myH;
                setup_BorderedPnl_In_Panel(indent, text_W, h,
                    _myNonKeyboardPnlBrdr, _myNonKeyboardPnl,
                    _myContentPnl.mySize);

                // margin_Y is twice kMargin_Y. labelY is three quarters of the label height,
                // truncated by the int cast, so a label height of 41 gives 30.
                int margin_Y = SysConst.kMargin_Y * 2;
                int labelY = (int)((float)SysConst.kFormLabel_H * 0.75f);
                MySize labelSize = new MySize(label_W, labelY);
                MySize TB_size = new MySize(useTB_W, SysConst.kFormTextBox_H);

                // On a phone the text-box panel takes half the panel width and starts at the panel
                // margins. Elsewhere it takes 40% and starts 10% in and two header-button heights
                // down. For example, a width of 1000 gives a 400-wide panel at x 100.
                if (APP.isPhone)
                {
                    text_W = _myNonKeyboardPnl.myW / 2;
                    x = SysConst.kPanelMargin_X;
                    y = SysConst.kPanelMargin_Y;
                }
                else
                {
                    text_W = (int)((float)(_myNonKeyboardPnl.myW) * 0.4f);
                    x = (int)((float)(_myNonKeyboardPnl.myW) * 0.1f);
                    y = SysConst.kHeaderButton_H * 2;
                }
                // On a phone the panel fills the height below the header. Elsewhere it is sized
                // for one label row, five text-box rows and seven panel margins.
                if (APP.isPhone)
                {
                    h = _myMainPnl.myH - _myHeaderPnl.myH;
                }
                else
                {
                    h = SysConst.kPanelMargin_Y + SysConst.kFormLabel_H + SysConst.kPanelMargin_Y * 5 + SysConst.kFormTextBox_H * 5 + SysConst.kPanelMargin_Y;
                }
                _myTextBoxPnlBdr.myRect = new MyRectangle((double)x, (double)y, (double)text_W, (double)h);
                // Off the phone, the inner panel is inset by the border width on every side so the
                // black border panel shows around it. On a phone it fills the border panel
                // completely.
                if (!APP.isPhone)
                    _myTextBoxPnl.myRect = new MyRectangle((double)SysConst.kForms_Border_W, (double)SysConst.kForms_Border_W, (double)(text_W - SysConst.kForms_Border_W * 2), (double)(h - SysConst.kForms_Border_W * 2));
                else
                    _myTextBoxPnl.myRect = new MyRectangle(0, 0, (double)text_W, (double)h);
                _myTextBoxPnlBdr.myBackColor = MyColors.Black;
                _myTextBoxPnl.myBackColor = SysConst.kContentPnl_BackColor;

                text_W = SysConst.kFormLabel_W;
                y = 0;

                // Centres a useTB_W-wide box in the border panel. A 400-wide panel and a 300-wide
                // box give x = 50.
                var useX = (_myTextBoxPnlBdr.myW - TB_size.W) / 2;

                x = useX;
                y = SysConst.kPanelMargin_Y / 2;

                text_W = useTB_W;
                _myPwRequiredLbl.myRect = new MyRectangle((double)x, (double)y, (double)text_W, (double)labelY);
                y = y + labelY + margin_Y;

                h = SysConst.kFormTextBox_H;
                var H = h;
                // The current-password box is one box height shorter so that the square
                // show-password button, H by H, sits at its right end. Together they span exactly
                // useTB_W.
                text_W = useTB_W - H;


                _myCurPassTB.myRect = new MyRectangle((double)x, (double)y, (double)text_W, (double)h);
                x = x + text_W;

                text_W = H;
                h = H;
                _myShowPWBut.myRect = new MyRectangle((double)x, (double)y, (double)text_W, (double)h);
                y = y + h + margin_Y;

                x = useX;
                // The rows below start from the current-password box's bottom edge, so the margin
                // added after the show-password button does not carry over.
                y = _myCurPassTB.myBot;
                // The row gap is four kMargin_Y but at least 6, so a kMargin_Y of 1 gives 6 and a
                // kMargin_Y of 2 gives 8.
                var yy = Math.Max(SysConst.kMargin_Y * 4, 6);

                text_W = labelSize.W;
                _myNewPassLbl.myRect = new MyRectangle(x, y, text_W, labelY);
                y = y + labelY + yy;

                text_W = TB_size.W;
                h = SysConst.kFormTextBox_H;
                _myNewPassTB.myRect = new MyRectangle(x, y, text_W, h);
                y = y + h + yy;

                text_W = labelSize.W;
                _myNicknameLbl.myRect = new MyRectangle(x, y, text_W, labelY);
                y = y + labelY + yy;

                text_W = TB_size.W;
                h = SysConst.kFormTextBox_H;
                _myNicknameTB.myRect = new MyRectangle(x, y, text_W, h);
                y = y + h + yy;

                // The class row is hidden, but _myClassTB is still filled with ClassName and is
                // still read when saving.
                _myClassLbl.setVisible(indent, false);
                _myClassTB.setVisible(indent, false);


                _myVerifyReasonLbl.setVisible(indent, false);

                // The picture panel matches the text-box panel's size and sits directly to its
                // right. It is shifted back by one border width so the two borders overlap into a
                // single line.
                x = _myTextBoxPnlBdr.myRight;
                y = _myTextBoxPnlBdr.myY;
                text_W = _myTextBoxPnlBdr.myW;
                h = _myTextBoxPnlBdr.myH;

                _myPicturePnlBdr.myRect = new MyRectangle((double)x - SysConst.kForms_Border_W, (double)y, (double)text_W, (double)h);
                if (!APP.isPhone)
                    _myPicturePnl.myRect = new MyRectangle(SysConst.kForms_Border_W, SysConst.kForms_Border_W, text_W - SysConst.kForms_Border_W * 2, h - SysConst.kForms_Border_W * 2);
                else
                    _myPicturePnl.myRect = new MyRectangle(SysConst.kForms_Border_W * 2, 0, (double)text_W, (double)h);

                // The icon is a square whose side is two header-button heights plus one panel
                // margin, near the picture panel's top-left corner.
                x = SysConst.kPanelMargin_X * 2;
                y = SysConst.kPanelMargin_Y * 2;

                text_W = SysConst.kHeaderButton_H * 2 + SysConst.kPanelMargin_Y;
                h = text_W;
                _myIconPB.myRect = new MyRectangle(x, y, new MySize(text_W, h));

                // The button column starts 50 pixels (phone) or 100 pixels to the right of the
                // icon.
                if (APP.isPhone)
                {
                    x = x + text_W + 50;
                }
                else
                {
                    x = x + text_W + 100;
                }

                text_W = SysConst.kFormButton_W;
                h = SysConst.kHeaderButton_H;

                // The button width is the smallest of kFormButton_W, the space left beside the
                // icon, and the text-box width.
                text_W = Math.Min(text_W, _myNonKeyboardPnl.myW - _myIconPB.myW - SysConst.kPanelMargin_X * 2);
                text_W = Math.Min(text_W, useTB_W);

                _myLoadPicBut.myRect = new MyRectangle(x, y, new MySize(text_W, h));
                y = y + h + SysConst.kPanelMargin_Y;
                _myClrPicBut.myRect = new MyRectangle(x, y, new MySize(text_W, h));
                y = y + h + SysConst.kPanelMargin_Y;
                _mySaveBut.myRect = new MyRectangle(x, y, new MySize(text_W, h));
                y += h + SysConst.kPanelMargin_Y;
                // The current-user label sits 50 pixels below the save button and is 100 pixels
                // wider than the buttons.
                text_W = text_W + 100;
                y += 50;

                _myCurrentUserLbl.myRect = new MyRectangle(x, y, new MySize(text_W, h));
                y += h + SysConst.kPanelMargin_Y;

                _myLoadPicBut.setmyAlign(indent, eHorzAlign.Left);
                _myClrPicBut.setmyAlign(indent, eHorzAlign.Left);
                _mySaveBut.setmyAlign(indent, eHorzAlign.Left);

                // Here h becomes the main panel height minus the header, and it sets the
                // non-keyboard panel heights below.
                h = _myMainPnl.myH - _myHeaderPnl.myH;

                // Each box starts with a single space; doReopenStuff puts the same single space
                // back in the password boxes.
                _myCurPassTB.initTextBox(indent, _this_, " ");
                _myNewPassTB.initTextBox(indent, _this_, " ");
                _myClassTB.initTextBox(indent, _this_, " ");
                _myNicknameTB.initTextBox(indent, _this_, " ");

                _myClassTB.myText = MyCntx.Current_Login.ClassName;
                _myNicknameTB.myText = MyCntx.Current_Login.NickName;

                _myNonKeyboardPnlBrdr.set_H(h);
                _myNonKeyboardPnl.set_H(h - SysConst.kForms_Border_W * 2);
                _myKeyboardPnl.myRect = new MyRectangle(0, 0, (double)text_W, (double)_myKeyboardPnl.myH);
                _myKeyboardPnl.setVisible(indent, false);

                // reCalc contentPnl vertical sizes
                reCalc_ContentPnl(indent, _myContentPnlBrdr.myW, _myContentPnlBrdr.myH);

                setupFormButtonColors(_myLoadPicBut);
                setupFormButtonColors(_myClrPicBut);
                setupFormButtonColors(_mySaveBut);

                MyForms.DumpForm(indent, this);

                // The flag is cleared so that a save uploads a picture only if one is picked after
                // this layout. The icon shows the login's stored picture.
                haveNewPicture = false;
                _myIconPB.pic = MyCntx.Current_Login.picture;
            }

            #region scroll stuff -- for MAC PC Desktop version
            /// <summary>
            /// The scroll wheel does nothing on this form.
            /// </summary>
            public override void doScrollWheel(string indent, int delta)
            {
            }
            #endregion scroll stuff -- for MAC PC Desktop version

            #region ToDo Tasks

            /// <summary>
            /// The shared APP.HandleToDoTasks gets the first chance, together with the four text
            /// boxes; if it handles the task, this returns true. Otherwise Tab, Shift-Tab, Enter
            /// and Space are handled here but still return false. Only Ctrl-M returns true.
            /// </summary>
            public override bool ProcessKey(string indent, APP.MyToDo td)
            {
                APP.eToDo todo = td._myToDo;

                DPrint($"{indent}{NamedPtr}      {todo}");
                if (APP.HandleToDoTasks(indent, td, this, _myCurPassTB, _myNewPassTB, _myNicknameTB, _myClassTB))
                    return true;

                switch (todo)
                {
                    case APP.eToDo.eButton_Tab:
                        _this_.Nav_selectNext(indent);
                        _this_.refreshMe(indent);
                        break;
                    case APP.eToDo.eButton_Tab_Shifted:
                        _this_.Nav_selectPrev(indent);
                        _this_.refreshMe(indent);
                        break;

                    // Focus is cleared from all four boxes before Enter runs the save, whichever
                    // box was active.
                    case APP.eToDo.eButton_Enter:
                        _myCurPassTB.clrFocus(indent);
                        _myNewPassTB.clrFocus(indent);
                        _myClassTB.clrFocus(indent);
                        _myNicknameTB.clrFocus(indent);
                        TB_EnterKey(td._myTB);
                        break;
                    // Space activates the button selected by keyboard navigation by calling the
                    // same handler a click would. The checks are separate, but the selected button
                    // can match only one of them.
                    case APP.eToDo.eButton_Space:
                        {
                            var B = Nav_getSelected_Button(indent);
                            if (B == _myShowPWBut)
                            {
                                BT_Clk__showPWBut(indent);
                            }
                            if (B == _myLoadPicBut)
                            {
                                BT_Clk__loadPicBut(indent);
                            }

                            if (B == _myClrPicBut)
                            {
                                BT_Clk__clrPicBut(indent);
                            }

                            if (B == _mySaveBut)
                            {
                                BT_Clk__saveBut(indent);
                            }


                            break;
                        }
                    // Ctrl-M opens the hamburger menu, passing eForm_Editor rather than this
                    // form's type.
                    case APP.eToDo.eButton_Ctrl_M:
                        MyForms.doHamburgerButton(indent, eForms.eForm_Editor);
                        return true;

                    default:
                        break;
                }

                return false;
            }

            #endregion ToDo Tasks

            #region doReopenStuff

            /// <summary>
            /// When the form comes back and no verify-code step is in progress, it refreshes the
            /// connected indicator, resets both password boxes to a single space and reloads
            /// nickname, class and user name from the login. In every case it then reloads the icon
            /// from the login and clears doingVerifyCode and _clearPicture, so a pending clear is
            /// dropped on reopen.
            /// </summary>
            public override void doReopenStuff(string indent, bool alternate)
            {
                if (!doingVerifyCode)
                {
                    doConnected(indent, TMA_Cloud.xCloud.isConnected_User());
                    _myCurPassTB.myText = " ";
                    _myNewPassTB.myText = " ";
                    _myNicknameTB.myText = MyCntx.Current_Login.NickName;
                    _myClassTB.myText = MyCntx.Current_Login.ClassName;
                    _myCurrentUserLbl.myText = MyCntx.Current_Login.UserName;
                    // User info is fetched from the cloud and parsed into local outs.
                    if (TMA_Cloud.xCloud.GetUserInfo(indent, out var returnUserInfo_str, out var returnStatus_str))
                    {
                        TMA_Cloud.xCloud.ParseUserInfo(indent,
                            returnUserInfo_str,
                            out var retUser,
                            out bool retAdmin,
                            out var retClass,
                            out var retNickname);
                    }
                }
                if (LeaveVerifiedUserFlags_Once)
                {
                    LeaveVerifiedUserFlags_Once = false;
                }

                _myIconPB.pic = MyCntx.Current_Login.picture;
                doingVerifyCode = false;
                _clearPicture = false;
            }

            #endregion doReopenStuff end

            /// <summary>
            /// Enter in any text box runs the full save with an empty indent; whichTB plays no
            /// part.
            /// </summary>
            public void TB_EnterKey(MyControl_TextBox whichTB)
            {
                BT_Clk__saveBut("");
            }

            #region ButtonsForms
            /// <summary>
            /// The indent is built from the handler's name rather than taken from the parameter.
            /// </summary>
            public static void BT_Clk__connectedBut(string indent)
            {
                MyForms.doConnectedButton(GetIndent("BT_Clk__connectedBut"), _this_.theType);
            }

            public static void BT_Clk__hamburgerBut(string indent)
            {
                MyForms.doHamburgerButton(indent, _this_.theType);
            }

            public static void BT_Clk__openPickerBut(string indent)
            {
                MyForms.doOpenFilePicker(_this_.theType);
            }

            public static void BT_Clk__contactsBut(string indent)
            {
                MyForms.doContactsButton(GetIndent("BT_Clk__contactsBut"), _this_);
            }

            public static void BT_Clk__homeBut(string indent)
            {
                // The home page opens through the to-do queue, tagged with this form's type,
                // rather than being opened directly.
                APP.addMyToDo(indent, APP.eToDo.eOpenHomePage, _this_.theType);
            }

            /// <summary>
            /// Clicking the header turns help off.
            /// </summary>
            public static void PN_Clk__headerPnl(string indent)
            {
                _this_.TurnHelp_Off(indent);
            }

            public static void PN_Clk__contentPnl(string indent)
            {
            }

            public static void BT_Clk__helpBut(string indent)
            {
                MyForms.doHelpButton(indent, _this_.theType);
            }

            /// <summary>
            /// Flips the shared showPW flag and shows the EyeLine icon while passwords are visible
            /// and Eye while they are hidden. It applies the flag to both password boxes and
            /// re-sets their text so the boxes redraw in the new mode.
            /// </summary>
            public static void BT_Clk__showPWBut(string indent)
            {
                showPW = !showPW;
                if (showPW)
                {
                    MyForms.setButton_icon(indent, _myShowPWBut, Entity.EyeLine);
                }
                else
                {
                    MyForms.setButton_icon(indent, _myShowPWBut, Entity.Eye);
                }

                _myCurPassTB.setShowPW(showPW);
                _myNewPassTB.setShowPW(showPW);
                _myCurPassTB.mySet_Text(indent);
                _myNewPassTB.mySet_Text(indent);
                _myCurPassTB.refreshMe_BM(indent, "BT_Clk__showPWBut");
                _myNewPassTB.refreshMe_BM(indent, "BT_Clk__showPWBut");
                MyForms.DumpForm(indent, _this_);
            }

            /// <summary>
            /// Removes the picture from the login at once and sets _clearPicture. The cloud copy
            /// changes only when Save sends an empty picture.
            /// </summary>
            public static void BT_Clk__clrPicBut(string indent)
            {
                MyCntx.Current_Login.picture = null;
                MyCntx.Current_Login.picture_str = "";
                _myIconPB.pic = null;
                _myIconPB.refreshMe_BM(indent, "BT_Clk__clrPicBut");
                _clearPicture = true;
            }

            /// <summary>
            /// Picking the image goes through the to-do queue. This refresh only redraws the icon
            /// as it is now.
            /// </summary>
            public static void BT_Clk__loadPicBut(string indent)
            {
                APP.addMyToDo(indent, APP.eToDo.ePickImage);

                _myIconPB.refreshMe_BM(indent, "BT_Clk__loadPicBut");
            }

            /// <summary>
            /// Reads and cleans the four boxes, then validates in this order: nickname, new
            /// password, then the current password checked against the cloud. Any failure shows a
            /// message and returns before any cloud write. The writes follow in order: nickname,
            /// password, picture. A failed write stops the later ones, but earlier writes stay
            /// done.
            /// </summary>
            public static void BT_Clk__saveBut(string indent, bool offline = false)
            {
                // always get user info from cloud
                var curPass = MyForms.cleanupUserInput(_myCurPassTB.myText);
                var newPass = MyForms.cleanupUserInput(_myNewPassTB.myText);
                var nickname = MyForms.cleanupUserInput(_myNicknameTB.myText);
                var classUser = MyForms.cleanupUserInput(_myClassTB.myText);

                var user = MyCntx.Current_Login.UserName;

                DPrint($"{indent} orig_pass length: {curPass?.Length ?? 0}");
                DPrint($"{indent} new_pass length:  {newPass?.Length ?? 0}");

                bool passwordChanged = false;
                bool isAdmin = false;
                bool nicknameChanged = false;
                int cnt = -1;
                // msg holds up to five lines and cnt is the index of the last line filled, with -1
                // meaning nothing to report. If the password and nickname change and a picture is
                // saved, msg becomes "Password/Nickname Changed", "Picture Saved", "Re-login to
                // affect changes", and cnt ends at 2.
                string[] msg = new string[5] { "", "", "", "", "" };

                // The nickname counts as changed only if the cleaned text passes APP.isValid and
                // either differs from the stored nickname or the stored one fails APP.isValid.
                // Otherwise nothing is sent for it.
                if (APP.isValid(nickname))
                {
                    if (APP.isValid(MyCntx.Current_Login.NickName))
                    {
                        if (!MyCntx.Current_Login.NickName.Equals(nickname))
                        {
                            nicknameChanged = true;
                        }
                    }
                    else
                        nicknameChanged = true;
                }


                if (nicknameChanged)
                {
                    // The nickname is stored on the login only after the cloud accepts it, below.
                    if (!APP.isValidNickName(nickname))
                    {
                        MyForms.OpenMsgBox_OKBut(indent, $"Invalid nickname {nickname}");
                        return;
                    }
                }

                // A new password that passes APP.isValid must also pass APP.isValidPassword, or
                // the save stops. A new-password box that fails APP.isValid leaves the password
                // unchanged.
                if (APP.isValid(newPass))
                {
                    if (APP.isValidPassword(newPass))
                    {
                        passwordChanged = true;
                    }
                    else
                    {
                        MyForms.OpenMsgBox_OKBut(indent, $"Invalid new Password");
                        return;
                    }
                }
                // The original password is checked with the cloud on every save, even when only
                // the picture changes.
                if (!TMA_Cloud.xCloud.ValidatePassword(indent, user, curPass))
                {
                    MyForms.OpenMsgBox_OKBut(indent, $"Invalid original Password ");
                    return;
                }

                //done with all validations.
                // can still fail if cantact cloud does not work
                string newNickname_str = null;
                string newPassword_str = null;
                string newPicture_str = null;

                if (nicknameChanged)
                {
                    // The login keeps its old nickname unless the cloud call succeeds.
                    if (!TMA_Cloud.xCloud.SetNickname(indent, user, nickname, out var returnStr))
                    {
                        MyForms.OpenMsgBox_OKBut(indent, $"Setting new nickname failed");
                        return;
                    }
                    MyCntx.Current_Login.NickName = nickname;
                    newNickname_str = "Nickname";
                }

                if (passwordChanged)
                {
                    // Starts the verify-code flow. Success shows "Validated" and sets
                    // LeaveVerifiedUserFlags_Once; cancel shows a failure box. This method calls
                    // SetPassword next without looking at either callback's result.
                    MyForms.HandleVerifyCode(indent, user,
                        (str, _this_caller_) =>
                        {
                            DPrint($"{indent} got the code");
                            _this_.TurnMsg_On(indent, "  Validated.... ");
                            LeaveVerifiedUserFlags_Once = true;
                            return true;
                        },
                        (str, _this_caller_) =>
                        {
                            DPrint($"{indent} cancel");
                            MyForms.OpenMsgBox_OKBut(indent, "  Validate failed. ");
                            return true;
                        },
                        _this_);

                    if (!TMA_Cloud.xCloud.SetPassword(indent, user, curPass, newPass))
                    {
                        MyForms.OpenMsgBox_OKBut(indent, $"Setting new Password failed");
                        return;
                    }
                    newPassword_str = "Password";
                }

                // The changes found so far are joined with "/" on one line and followed by "
                // Changed", for example "Password/Nickname Changed". The picture result is
                // reported on its own line below.
                if (newPassword_str != null || newNickname_str != null || newPicture_str != null)
                {
                    // The pre-increment moves cnt from -1 to 0 for this first line.
                    msg[++cnt] = "";
                    if (newPassword_str != null)
                    {
                        msg[cnt] = newPassword_str;
                    }
                    if (newNickname_str != null)
                    {
                        if (msg[cnt] != "")
                            msg[cnt] += "/";
                        msg[cnt] += newNickname_str;
                    }
                    if (newPicture_str != null)
                    {
                        if (msg[cnt] != "")
                            msg[cnt] += "/";
                        msg[cnt] += newPicture_str;
                    }
                    msg[cnt] += " Changed";
                }


                DPrint($"{indent}  already logged in: '{MyCntx.Current_Login.UserName}'");

                if (APP.isValid(MyCntx.Current_Login.picture_str))
                {
                    DPrint($"{indent}  MyCntx.Current_Login.picture_str: {MyCntx.Current_Login.picture_str.Length}");
                }
                // Uploads user info when a new picture was picked or a clear was requested. A
                // clear sends an empty picture string with the clear flag set. Either way the
                // nickname passed is the cleaned box text, changed or not.
                if (haveNewPicture || _clearPicture)
                {
                    string newUserInfo_str;
                    if (_clearPicture)
                    {
                        newUserInfo_str = TMA_Cloud.xCloud.BuildUserInfo_fromUser(indent, nickname, "", _clearPicture);
                    }
                    else
                    {
                        newUserInfo_str = TMA_Cloud.xCloud.BuildUserInfo_fromUser(indent, nickname, MyCntx.Current_Login.picture_str, false);
                    }
                    DPrint($"{indent} call xCloud.PutUserInfo");
                    if (!TMA_Cloud.xCloud.PutUserInfo(indent, newUserInfo_str, out var returnStatus_str))
                    {
                        // A failed upload replaces every earlier line with "Saving Failed" and the
                        // cloud's status text.
                        msg = new string[] { "Saving Failed", returnStatus_str };
                        cnt = 0;
                    }
                    else
                    {
                        msg[++cnt] = "Picture Saved";
                    }
                }
                // If anything was reported, a re-login line is added and an OK/Cancel box is shown
                // whose OK runs onOK_Saved. If nothing was reported, the box says nothing changed.
                if (cnt >= 0)
                {
                    msg[++cnt] = "Re-login to affect changes";
                    MyForms.OpenMsgBox_OKCancelBut(indent, msg, onOK_Saved, null);
                }
                else
                {
                    MyForms.OpenMsgBox_OKBut(indent, new string[] { "Saving Failed.", "Nothing changed to save" });
                }
                // Signs out right after opening the message box when the nickname or password
                // changed; a picture-only save stays signed in.
                if (nicknameChanged || isAdmin || passwordChanged)
                {
                    APP.m_Signout();
                }
            }

            /// <summary>
            /// OK handler for the saved box: finds the top form instance, hides its message, closes
            /// the profile form and starts sign-in again. The local _this_ hides the form's static
            /// _this_ inside this method.
            /// </summary>
            public static bool onOK_Saved(string indent)
            {
                indent = GetIndent("onOK_Saved");
                var _this_ = MyForms.getTopInstance("");
                DPrint($"{_this_?.NamedPtr} ");
                _this_?.TurnMsg_Off(indent);
                CloseForm(indent, eForms.eForm_Profile, true);
                APP.m_Signin();
                return true;
            }

            static string kMsg_Saving { get { return "Saving Profile"; } }

            public static bool errorMsg_OK(string indent)
            {
                return true;
            }

            public static bool myDoCancel_callback(string indent)
            {
                DPrint($"{indent}");
                return true;
            }

            /// <summary>
            /// Queues a local file-info reload and then the home page, in that order, so the reload
            /// runs first.
            /// </summary>
            public static bool myDoOK_callback(string indent)
            {
                DPrint($"{indent} working offline");
                APP.addMyToDo(indent, APP.eToDo.eReload_FileInfo_local);
                APP.addMyToDo(indent, APP.eToDo.eOpenHomePage, eForms.eForm_Profile);
                return true;
            }

            public static void PN_Clk__iconWait(string indent)
            {
            }

            public static void PN_Clk__iconPanel(string indent)
            {
                // Clicking the icon panel goes to the shared icon-button handler.
                MyForms.doIconButton();
            }

            public static void BT_Clk__backBut(string indent)
            {
                MyForms.doBackButton(indent, _this_.theType);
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
            public static void PN_Clk__signingInPnl(string indent)
            {
            }
            public static void PN_Clk__mainPnl(string indent)
            {
                DPrint($"{indent} unfocus the TB's");
            }

            /// <summary>
            /// Of the two password boxes, the one passed in gets its focus placeholder handling and
            /// the other gets unfocus handling. The nickname and class boxes are left alone.
            /// </summary>
            public static void processAllPlaceholders(string indent, MyControl_TextBox tb)
            {
                if (tb == _myNewPassTB)
                {
                    tb.ProcPlcHolder_Focus(indent);
                }
                else
                {
                    _myNewPassTB.ProcPlcHolder_Unfocus(indent);
                }

                if (tb == _myCurPassTB)
                {
                    tb.ProcPlcHolder_Focus(indent);
                }
                else
                {
                    _myCurPassTB.ProcPlcHolder_Unfocus(indent);
                }
            }
            #endregion buttons

            #region TB stuff
            /// <summary>
            /// Turns the keyboard on, updates the password placeholders and makes this box the only
            /// selected text box.
            /// </summary>
            public static void TB_Foc__NewPassTB(string indent)
            {
                DPrint($"{indent} here:  ");
                MyKeyboard.Keyboard_AutoOn(indent);
                processAllPlaceholders(indent, _myNewPassTB);
                APP.setSelected_MyTextBox_only(indent, _myNewPassTB.getMyVS()?.GetChild_myTextBox());
            }

            /// <summary>
            /// Same steps as for the new-password box, with the keyboard turned on last.
            /// </summary>
            public static void TB_Foc__CurrPassTB(string indent)
            {
                processAllPlaceholders(indent, _myCurPassTB);
                MyControl_TextBox I_TB = _myCurPassTB;
                APP.setSelected_MyTextBox_only(indent, I_TB.getMyVS()?.GetChild_myTextBox());
                MyKeyboard.Keyboard_AutoOn(indent);
            }

            /// <summary>
            /// Writes the box's own text back through myText and then redraws it; the
            /// current-password and nickname handlers do the same.
            /// </summary>
            public static void TB_Unfoc__NewPassTB(string indent)
            {
                _myNewPassTB.myText = _myNewPassTB.myText;
                _myNewPassTB.refreshMe_BM(indent, "TB_Unfoc__NewPassTB");
            }

            public static void TB_Unfoc__CurrPassTB(string indent)
            {
                _myCurPassTB.myText = _myCurPassTB.myText;
                _myCurPassTB.refreshMe_BM(indent, "TB_Unfoc__CurrPassTB");

            }

            public static void TB_Unfoc__nicknameTB(string indent)
            {
                _myNicknameTB.myText = _myNicknameTB.myText;
                _myNicknameTB.refreshMe_BM(indent, "TB_Unfoc__nicknameTB");
            }

            public static void TB_Unfoc__UserTB(string indent)
            {
            }

            /// <summary>
            /// Focus and unfocus on the class box only redraw it.
            /// </summary>
            public static void TB_Foc__ClassTB(string indent)
            {
                _myClassTB.refreshMe_BM(indent, "TB_Foc__ClassTB");
            }

            public static void TB_Unfoc__ClassTB(string indent)
            {
                _myClassTB.refreshMe_BM(indent, "TB_Unfoc__ClassTB");
            }

            public static void TB_Chngd__nicknameTB(string indent)
            {

            }

            public static void TB_Chngd__PassTB(string indent)
            {
            }

            public static void TB_Chngd__UserTB(string indent)
            {
            }
            #endregion

            /// <summary>
            /// The keyboard button toggles the on-screen keyboard.
            /// </summary>
            public static void BT_Clk__keyboardBut(string indent)
            {
                MyKeyboard.ToggleKeyboard(indent);
            }

            public override void SetKeyboard(string indent, bool on_off)
            {
                // Keyboard on/off is handled by the shared MyForms.SetKeyboard for this form.
                MyForms.SetKeyboard(indent, this, on_off);
            }
        }
    }
}
