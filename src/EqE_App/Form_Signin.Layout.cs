using System;
using DebugStuff;
using TMA_Cloud;

namespace EqE_App
{
	public partial class MyForms
	{
		public partial class Form_Signin : MyFormType
		{
			/// <summary>
			/// Caches the controls the click and key handlers use, fills the header (right to left)
			/// and sets the keyboard navigation order.
			/// </summary>
			public override void FixLayoutOrder(string indent)
			{
				MyDebug.DPrint_whereFrom($"{indent}here");
				_myHamburgerBut = addButtonToHeader(indent, hamburgerBut(), kTT_Hamburger);
				_myKeyboardBut = addButtonToHeader(indent, keyboardBut(), kTT_Keyboard);
				_myTouchBehaviorMsg = touchBehaviorBut();

				_myButtonPnlBdr = buttonPnlBdr();
				_myButtonPnl = buttonPnl();
				_myProgressPnlBdr = signingInPnlBdr();
				_myProgressPnl = signingInPnl();
				_myProgLbl_1 = progLbl_1();
				_myProgLbl_2 = progLbl_2();
				_myProgLbl_3 = progLbl_3();
				_myRememberCB = rememberCB();
				_myLoginBut = loginBut();
				_myOfflineBut = offlineBut();
				_myCreateAcctBut = createAcctBut();
				_myResetPassBut = resetPassBut();
				foreach (var b in new[] { _myLoginBut, _myOfflineBut, _myCreateAcctBut, _myResetPassBut })
					setupFormButtonColors(b);

				Nav_controlList.Clear(indent);
				Nav_controlList.Add(_myUserTB);
				Nav_controlList.Add(_myPassTB);
				Nav_controlList.Add(_myShowPWBut);
				Nav_controlList.Add(_myRememberCB);
				Nav_controlList.Add(_myLoginBut);
				Nav_controlList.Add(_myOfflineBut);
				Nav_controlList.Add(_myCreateAcctBut);
				Nav_controlList.Add(_myResetPassBut);

				loadCommonControlPtrs(indent);
			}

			/// <summary>
			/// One bordered column: the text box panel (title, user, password, remember me) above
			/// the button panel; the progress panel takes the button panel's place while signing in.
			/// </summary>
			public override void CalcFormSizes(string indent, int y_offset = 0)
			{
				SetupMsgAndHdrPnls(indent);
				setTouchBehaviorMsg(indent, _myTouchBehaviorMsg);

				int m = SysConst.kPanelMargin_Y, B = SysConst.kForms_Border_W;
				int row_H = SysConst.kFormTextBox_H, lbl_H = SysConst.kFormLabel_H, but_H = SysConst.kFormButton_H;
				int tb_H = lbl_H + (row_H + m) * 3 + m;
				int bt_H = (but_H + m) * 4 + lbl_H * 5 + m;
				int pnl_W = APP.isSmallDevice() ? _myContentPnl.myW : SysConst.kSigninPnl_W;

				setup_BorderedPnl_In_Panel(indent, pnl_W, tb_H + bt_H + m * 3, _myNonKeyboardPnlBrdr, _myNonKeyboardPnl, _myContentPnl.mySize);
				_myNonKeyboardPnlBrdr.myBackColor = SysConst.kContentPnl_BorderColor;
				_myNonKeyboardPnl.myBackColor = SysConst.kContentPnl_BackColor;

				int x = SysConst.kPanelMargin_X, w = _myNonKeyboardPnl.myW - x * 2, iw = w - B * 2;
				void placeBdr(MyControl_Panel bdr, MyControl_Panel pnl, int y, int h)
				{
					bdr.myRect = new MyRectangle((double)x, (double)y, (double)w, (double)h);
					pnl.myRect = new MyRectangle((double)B, (double)B, (double)iw, (double)(h - B * 2));
					bdr.myBackColor = MyColors.Black;
					pnl.myBackColor = SysConst.kContentPnl_BackColor;
				}
				placeBdr(_myTextBoxPnlBdr, _myTextBoxPnl, m, tb_H);
				placeBdr(_myButtonPnlBdr, _myButtonPnl, m * 2 + tb_H, bt_H);
				placeBdr(_myProgressPnlBdr, _myProgressPnl, m * 2 + tb_H, bt_H);

				// text box panel: label on the left, text box filling the row
				int lbl_W = Math.Min(SysConst.kForms_LeftSideLabel_W, iw / 3), tb_W = iw - lbl_W - x * 2;
				int ty = 0;
				_myTitleLbl.myRect = new MyRectangle(0d, (double)ty, (double)iw, (double)lbl_H);
				ty += lbl_H + m;
				foreach (var (pnl, lbl, tb) in new[] { (_myUserPnl, _myUserLbl, _myUserTB), (_myPassPnl, _myPassLbl, _myPassTB) }) {
					pnl.myRect = new MyRectangle(0d, (double)ty, (double)iw, (double)row_H);
					pnl.myBackColor = SysConst.kContentPnl_BackColor;
					lbl.myRect = new MyRectangle((double)x, 0d, (double)lbl_W, (double)row_H);
					lbl.setmyAlign(indent, eHorzAlign.Left);
					lbl.fontSize = SysConst.kDef_Label_FontSize_sm;
					tb.myRect = new MyRectangle((double)(x + lbl_W), 0d, (double)(tb_W - row_H), (double)row_H);
					tb.myBackColor = SysConst.kDef_Form_Text_BackColor;
					ty += row_H + m;
				}
				_myUserTB.initTextBox(indent, _this_, " ");
				_myPassTB.initTextBox(indent, _this_, " ");
				_myShowPWBut.myRect = new MyRectangle((double)(x + lbl_W + tb_W - row_H), 0d, (double)row_H, (double)row_H);
				_myShowPWBut.myBackColor = SysConst.kContentPnl_BackColor - SysConst.kMac_Adjust_BackColor;
				_myRememberCB.myRect = centerControl_W(indent, new MySize(tb_W, row_H), _myTextBoxPnl.mySize, ty);

				// button panel: the page buttons stacked (create account and offline share a row,
				// as only one of them shows on a page), the notes, the admin row and the revision
				MySize butSz = new MySize((int)(SysConst.kFormButton_W * 1.25f), but_H), lblSz = new MySize(iw, lbl_H);
				int by = m;
				_myLoginBut.myRect = centerControl_W(indent, butSz, _myButtonPnl.mySize, by);
				by += but_H + m;
				_myCreateAcctBut.myRect = centerControl_W(indent, butSz, _myButtonPnl.mySize, by);
				_myOfflineBut.myRect = centerControl_W(indent, butSz, _myButtonPnl.mySize, by);
				by += but_H + m;
				_myResetPassBut.myRect = centerControl_W(indent, butSz, _myButtonPnl.mySize, by);
				by += but_H + m;
				foreach (var lbl in new[] { _myLbl_1, _myLbl_2, _myLbl_3 }) {
					lbl.myRect = centerControl_W(indent, lblSz, _myButtonPnl.mySize, by);
					lbl.fontSize = SysConst.kDef_Label_FontSize_sm;
					by += lbl_H;
				}
				int adm_W = iw / 3;
				foreach (var (but, i) in new[] { (_myAdminBut1, 0), (_myAdminBut2, 1), (_myAdminBut3, 2) })
					but.myRect = new MyRectangle((double)(adm_W * i), (double)by, (double)adm_W, (double)but_H);
				by += but_H + m;
				_myRevLbl.myRect = centerControl_W(indent, lblSz, _myButtonPnl.mySize, by);
				_myTimeLeftLbl.myRect = centerControl_W(indent, lblSz, _myButtonPnl.mySize, by + lbl_H);
				_myRevLbl.fontSize = SysConst.kDef_Label_FontSize_sm;
				_myTimeLeftLbl.fontSize = SysConst.kDef_Label_FontSize_sm;

				MyControl_Label[] progs = { _myProgLbl_1, _myProgLbl_2, _myProgLbl_3 };
				for (int i = 0; i < progs.Length; i++)
					progs[i].myRect = centerControl_W(indent, lblSz, _myProgressPnl.mySize, m + (lbl_H + m) * i);

				_myKeyboardPnl.myRect = new MyRectangle(0, 0, _myContentPnlBrdr.myW, _myKeyboardPnl.myH);
				_myKeyboardPnl.setVisible(indent, false);
				_myHeaderPnl.setVisible(indent, true);
			}

			/// <summary>
			/// Sizes the form, fills the texts, offers the last user name (and the password with
			/// Remember Me ticked, if it was remembered) and starts on the sign in page (the login
			/// page comes with the Login button).
			/// </summary>
			public override void InitDiag(string indent)
			{
				MyDebug.DPrint_whereFrom($"{indent}here");
				CalcFormSizes(indent);

				_myTitleLbl.myText = "Sign In";
				_myUserLbl.myText = "User:";
				_myPassLbl.myText = "Password:";
				_myRememberCB.myText = "Remember Me";
				_myLbl_1.myText = "New here?";
				_myLbl_2.myText = "Enter an email or phone number";
				_myLbl_3.myText = "and press Create Account";
				_myRevLbl.myText = AppRevMessage;
				_myTimeLeftLbl.myText = "";
				_myLoginBut.myText = "Login";
				_myOfflineBut.myText = "Offline Signin";
				_myCreateAcctBut.myText = "Create Account";
				_myResetPassBut.myText = "Reset Password";

				if (APP.isValid(MyCntx.theContext?.Last_UserName))
					_myUserTB.myText = MyCntx.theContext.Last_UserName;
				if (APP.isValid(MyCntx.theContext?.Last_Password)) {   // kept by StartBackgroundLogin when Remember Me was ticked
					_myPassTB.myText = MyCntx.theContext.Last_Password;
					_myRememberCB.setState(indent, true);
				}
				setShowPW_icon(indent, _myPassTB.__showPW, _myShowPWBut);

				setupSignIn(indent);
				_myAdminBut1.setVisible(indent, false);
				_myAdminBut2.setVisible(indent, false);
				_myAdminBut3.setVisible(indent, false);
				_myProgressPnlBdr.setVisible(indent, false);
				_myButtonPnlBdr.setVisible(indent, true);

				doConnected(indent, xCloud.isConnected_User());
				DumpForm(indent, this);
			}

			public override void doConnected(string indent, bool connected) { doConnectedBase(indent, connected); }

			public override bool HasForcedLayout(out bool forceToPortrait, out bool forceToLandscape)
			{
				return defaultForcedLayout(out forceToPortrait, out forceToLandscape);
			}

			public override void SetKeyboard(string indent, bool on_off) { MyForms.SetKeyboard(indent, this, on_off); }

			public static void BT_Clk__keyboardBut(string indent) { MyKeyboard.ToggleKeyboard(indent); }

			public override void getExtraHelpStk(string indent, MyLinkedList<HelpInfo> help_list)
			{
				setupExtraHelp_Standard(indent, help_list);
				makeHelpItem(indent, help_list, Entity.User, "--User-- the email or phone number of the account.");
				makeHelpItem(indent, help_list, Entity.Lock, "--Password-- [Login] asks for it.");
				makeHelpItem(indent, help_list, Entity.Eye, "Shows or hides the password.");
				makeHelpItem(indent, help_list, Entity.Signin, "[Login] signs in and syncs the files with the cloud.");
				makeHelpItem(indent, help_list, Entity.Space, "[Offline Signin] works with the files kept on this device.");
				makeHelpItem(indent, help_list, Entity.Space, "[Create Account] registers the user name; a code is sent to verify it.");
				makeHelpItem(indent, help_list, Entity.Space, "[Reset Password] sends a code, then resets the password.");
			}
		}
	}
}
