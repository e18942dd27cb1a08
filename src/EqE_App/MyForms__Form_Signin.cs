using System;

using DebugStuff;
using Microsoft.Win32;


using DataTable = System.Data.DataTable;

#if __MACCATALYST__
using static EqE_App.PosixSignalRegistration;
#endif

namespace EqE_App
{
	public partial class MyForms
	{
		public partial class Form_Signin : MyFormType
		{
			// -----------------------------------------
			// --- xml stuff 

			static Form_Signin ___inst = null;
			private static string __xml_str__ = "<class name=\"Form_Signin\">" +
				"   <class  type=\"Panel\" name=\"mainPnl\"                                  >" +
				"       <class  type=\"Panel\" name=\"contentPnlBrdr\"                       >" +
				"           <class  type=\"Panel\" name=\"contentPnl\"                       >" +
				"               <class  type=\"Panel\" name=\"nonKeyboardPnlBrdr\"           >" +
				"                   <class  type=\"Panel\" name=\"nonKeyboardPnl\"           >" +
				"                       <class  type=\"Panel\" name=\"signingInPnlBdr\"      >" +
				"                           <class  type=\"Panel\" name=\"signingInPnl\"     >" +
				"                               <class  type=\"Label\" name=\"progLbl_3\"    text=\"progress 3\" ></class>" +
				"                               <class  type=\"Label\" name=\"progLbl_2\"    text=\"progress 2\" ></class>" +
				"                               <class  type=\"Label\" name=\"progLbl_1\"    text=\"Signing In\" ></class>" +
				"                           </class>" +
				"                       </class>" +
				"                       <class  type=\"Panel\" name=\"buttonPnlBdr\"         >" +
				"                           <class  type=\"Panel\" name=\"buttonPnl\"        >" +
				"                               <class  type=\"Label\" name=\"timeLeftLbl\"  text=\"rev\" ></class>" +
				"                               <class  type=\"Label\" name=\"revLbl\"       text=\"rev\" ></class>" +
				"                               <class  type=\"Button\" name=\"adminBut3\"   text=\"Admin3\" ></class>" +
				"                               <class  type=\"Button\" name=\"adminBut2\"   text=\"Admin2\" ></class>" +
				"                               <class  type=\"Button\" name=\"adminBut1\"   text=\"Admin1\" ></class>" +
				"                               <class  type=\"Label\" name=\"Lbl_3\"        text=\"Label 3\" ></class>" +
				"                               <class  type=\"Label\" name=\"Lbl_2\"        text=\"Label 2\" ></class>" +
				"                               <class  type=\"Label\" name=\"Lbl_1\"        text=\"Label 1\" ></class>" +
				"                               <class  type=\"Button\" name=\"resetPassBut\"  text=\"Reset Password\" ></class>" +
				"                               <class  type=\"Button\" name=\"createAcctBut\"  text=\"Create Account\" ></class>" +
				"                               <class  type=\"Button\" name=\"offlineBut\"  text=\"Offline Signin\" ></class>" +
				"                               <class  type=\"Button\" name=\"loginBut\"    text=\"Login\" ></class>" +
				"                           </class>" +
				"                       </class>" +
				"                       <class  type=\"Panel\" name=\"textBoxPnlBdr\"        >" +
				"                           <class  type=\"Panel\" name=\"textBoxPnl\"       >" +
				"                               <class  type=\"Panel\" name=\"passPnl\"      >" +
				"                                   <class  type=\"Label\" name=\"passLbl\"  text=\"Password:\" ></class>" +
				"                                   <class  type=\"TextBox\" name=\"PassTB\"  pw=\"true\" ></class>" +
				"                                   <class  type=\"Button\" name=\"showPWBut\"  icon=\"eye\" ></class>" +
				"                               </class>" +
				"                               <class  type=\"Panel\" name=\"userPnl\"      >" +
				"                                   <class  type=\"Label\" name=\"userLbl\"  text=\"userLbl\" ></class>" +
				"                                   <class  type=\"TextBox\" name=\"UserTB\"  ></class>" +
				"                               </class>" +
				"                               <class  type=\"Button\" name=\"rememberCB\"  text=\"Remember Me\" chk_box=\"True\" ></class>" +
				"                               <class  type=\"Label\" name=\"titleLbl\"     text=\"Sign In\" ></class>" +
				"                           </class>" +
				"                       </class>" +
				"                   </class>" +
				"               </class>" +
				"               <class  type=\"Panel\" name=\"keyboardPnl\"                  >" +
				"                   <class  type=\"BitMap\" name=\"keyboardPB\"              ></class>" +
				"               </class>" +
				"           </class>" +
				"       </class>" +
				"       <class  type=\"Panel\" name=\"headerPnl\"                            >" +
				"           <class  type=\"Button\" name=\"tipsBut\"                         icon=\"tool_tip\" ></class>" +
				"           <class  type=\"Button\" name=\"touchBehaviorBut\"                ></class>" +
				"           <class  type=\"Button\" name=\"iconBut\"                         text=\"Icon\" ></class>" +
				"           <class  type=\"Button\" name=\"keyboardBut\"                     icon=\"keyboard\" ></class>" +
				"           <class  type=\"Button\" name=\"helpBut\"                         icon=\"help\" ></class>" +
				"           <class  type=\"Button\" name=\"forwardBut\"                      icon=\"nav_right_256\" ></class>" +
				"           <class  type=\"Button\" name=\"hamburgerBut\"                    icon=\"hamburger\" ></class>" +
				"           <class  type=\"Button\" name=\"backBut\"                         icon=\"nav_left_256\" ></class>" +
				"           <class  type=\"Button\" name=\"connectedBut\"                    text=\"Signin\" ></class>" +
				"       </class>" +
				"   </class>" +
				" </class>";

			public static bool Remove_createAcctButton = false;
			public MyControl_Panel _myNonKeyboardPnlBrdr
			{
				get { return nonKeyboardPnlBrdr(); }
			}
			public MyControl_Panel _myNonKeyboardPnl
			{
				get { return nonKeyboardPnl(); }
			}
			public MyControl_Panel _myTextBoxPnlBdr
			{
				get { return textBoxPnlBdr(); }
			}
			public MyControl_Panel _myTextBoxPnl
			{
				get { return textBoxPnl(); }
			}
			public static MyControl_Label _myTitleLbl
			{
				get { return titleLbl(); }
			}
			public static MyControl_Label _myRevLbl
			{
				get { return revLbl(); }
			}
			public static MyControl_Label _myTimeLeftLbl
			{
				get { return timeLeftLbl(); }
			}
			public static MyControl_Panel _myUserPnl
			{
				get { return userPnl(); }
			}
			public static MyControl_TextBox _myUserTB
			{
				get { return UserTB(); }
			}
			public static MyControl_Label _myUserLbl
			{
				get { return userLbl(); }
			}
			public static MyControl_Panel _myPassPnl
			{
				get { return passPnl(); }
			}
			public static MyControl_TextBox _myPassTB
			{
				get { return PassTB(); }
			}
			public static MyControl_Button _myShowPWBut
			{
				get { return showPWBut(); }
			}
			public static MyControl_Label _myPassLbl
			{
				get { return passLbl(); }
			}
			public static MyControl_Button _myHamburgerBut;
			public static MyControl_Button _myKeyboardBut;
			public static MyControl_Button _myOpenPickerBut;
			public static MyControl_Button _myHomeBut;
			public static MyControl_Panel _myButtonPnlBdr;
			public static MyControl_Panel _myButtonPnl;
			public static MyControl_Button _myAdminBut1
			{
				get { return adminBut1(); }
			}
			public static MyControl_Button _myAdminBut2
			{
				get { return adminBut2(); }
			}
			public static MyControl_Button _myAdminBut3
			{
				get { return adminBut3(); }
			}
			public static MyControl_Label _myLbl_1
			{
				get { return Lbl_1(); }
			}
			public static MyControl_Label _myLbl_2
			{
				get { return Lbl_2(); }
			}
			public static MyControl_Label _myLbl_3
			{
				get { return Lbl_3(); }
			}
			public static MyControl_Button _myRememberCB;
			public static MyControl_Button _myLoginBut;
			public static MyControl_Button _myOfflineBut;
			public static MyControl_Button _myCreateAcctBut;
			public static MyControl_Button _myResetPassBut;
			public static MyControl_Button _myTouchBehaviorMsg;
			public static MyControl_Panel _myProgressPnlBdr;
			public static MyControl_Panel _myProgressPnl;
			public static MyControl_Label _myProgLbl_1;
			public static MyControl_Label _myProgLbl_2;
			public static MyControl_Label _myProgLbl_3;
			public static bool haveInstance()
			{
				return ___inst != null;
			}

			public static void makeInstance(string indent)
			{
				if (___inst == null)
				{
					___inst = new Form_Signin();
					StartBuildForm_Instance(indent, ___inst, true);
				}
			}

			public static Form_Signin _this_
			{
				get { return ___inst; }
			}

			public static MyArrayList<string> PendingOpen_FileList;

			public static void setPendingOpen(string indent, MyArrayList<string> fileList)
			{
				MyDebug.DPrint_whereFrom(Global.sprintf("{0}fileList: {1}", indent, fileList?.Count), false, "setPendingOpen", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Signin.cs", 111);
				PendingOpen_FileList = fileList;
			}

			public static string __lastPassEntered = "";

			public static string lastUserEntered = "";
			public static string lastPassEntered
			{
				get
				{
					return __lastPassEntered;
				}

				set
				{
					__lastPassEntered = value;
				}
			}

			public static string lastClassEntered = "";
			public static string lastFilenameEntered = "";
			public static bool workingOffline = false;
			public static string user_workingOffLine = "";
			public static bool loginPage = false;
			public static bool newAcctPage = false;
			private static bool firstTime = true;
			public static string AppRevMessage = "$10/mth   Free for Beta";
			// --- end xml stuff 
			// -----------------------------------------

			public Form_Signin() : base(eForms.eForm_Signin) { }

			private static MyControl_Button loginBut() { return (MyControl_Button)getInstance("Form_Signin", __METHOD__("loginBut"), ___inst); }
			private static MyControl_Button hamburgerBut() { return (MyControl_Button)getInstance("Form_Signin", __METHOD__("hamburgerBut"), ___inst); }
			private static MyControl_Panel signingInPnl() { return (MyControl_Panel)getInstance("Form_Signin", __METHOD__("signingInPnl"), ___inst); }
			private static MyControl_Label progLbl_1() { return (MyControl_Label)getInstance("Form_Signin", __METHOD__("progLbl_1"), ___inst); }
			private static MyControl_Panel buttonPnl() { return (MyControl_Panel)getInstance("Form_Signin", __METHOD__("buttonPnl"), ___inst); }
			private static MyControl_Button offlineBut() { return (MyControl_Button)getInstance("Form_Signin", __METHOD__("offlineBut"), ___inst); }
			public override MyControl_Panel mainPnl() { return (MyControl_Panel)getInstance(__METHOD__("mainPnl"), ___inst); }
			private static MyControl_Label progLbl_3() { return (MyControl_Label)getInstance("Form_Signin", __METHOD__("progLbl_3"), ___inst); }
			private static MyControl_Label progLbl_2() { return (MyControl_Label)getInstance("Form_Signin", __METHOD__("progLbl_2"), ___inst); }
			public override MyControl_Panel contentPnlBrdr() { return (MyControl_Panel)getInstance(__METHOD__("contentPnlBrdr"), ___inst); }
			public override MyControl_Panel contentPnl() { return (MyControl_Panel)getInstance(__METHOD__("contentPnl"), ___inst); }
			public override MyControl_Panel headerPnl() { return (MyControl_Panel)getInstance(__METHOD__("headerPnl"), ___inst); }
			private static MyControl_Button createAcctBut() { return (MyControl_Button)getInstance("Form_Signin", __METHOD__("createAcctBut"), ___inst); }
			private static MyControl_Button resetPassBut() { return (MyControl_Button)getInstance("Form_Signin", __METHOD__("resetPassBut"), ___inst); }
			private static MyControl_Button keyboardBut() { return (MyControl_Button)getInstance("Form_Signin", __METHOD__("keyboardBut"), ___inst); }
			private static MyControl_Panel nonKeyboardPnl() { return (MyControl_Panel)getInstance("Form_Signin", __METHOD__("nonKeyboardPnl"), ___inst); }
			private static MyControl_Panel nonKeyboardPnlBrdr() { return (MyControl_Panel)getInstance("Form_Signin", __METHOD__("nonKeyboardPnlBrdr"), ___inst); }
			private static MyControl_Label Lbl_2() { return (MyControl_Label)getInstance("Form_Signin", __METHOD__("Lbl_2"), ___inst); }
			private static MyControl_Label Lbl_1() { return (MyControl_Label)getInstance("Form_Signin", __METHOD__("Lbl_1"), ___inst); }
			private static MyControl_Label Lbl_3() { return (MyControl_Label)getInstance("Form_Signin", __METHOD__("Lbl_3"), ___inst); }
			private static MyControl_Button touchBehaviorBut() { return (MyControl_Button)getInstance("Form_Signin", __METHOD__("touchBehaviorBut"), ___inst); }
			public override MyControl_Panel keyboardPnl() { return (MyControl_Panel)getInstance(__METHOD__("keyboardPnl"), ___inst); }
			public override MyControl_BitMap keyboardPB() { return (MyControl_BitMap)getInstance(__METHOD__("keyboardPB"), ___inst); }
			private static MyControl_Button adminBut3() { return (MyControl_Button)getInstance("Form_Signin", __METHOD__("adminBut3"), ___inst); }
			private static MyControl_Button adminBut2() { return (MyControl_Button)getInstance("Form_Signin", __METHOD__("adminBut2"), ___inst); }
			private static MyControl_Button adminBut1() { return (MyControl_Button)getInstance("Form_Signin", __METHOD__("adminBut1"), ___inst); }
			private static MyControl_Label revLbl() { return (MyControl_Label)getInstance("Form_Signin", __METHOD__("revLbl"), ___inst); }
			private static MyControl_Label timeLeftLbl() { return (MyControl_Label)getInstance("Form_Signin", __METHOD__("timeLeftLbl"), ___inst); }
			private static MyControl_Panel buttonPnlBdr() { return (MyControl_Panel)getInstance("Form_Signin", __METHOD__("buttonPnlBdr"), ___inst); }
			private static MyControl_Panel textBoxPnlBdr() { return (MyControl_Panel)getInstance("Form_Signin", __METHOD__("textBoxPnlBdr"), ___inst); }
			private static MyControl_Panel textBoxPnl() { return (MyControl_Panel)getInstance("Form_Signin", __METHOD__("textBoxPnl"), ___inst); }
			private static MyControl_Panel passPnl() { return (MyControl_Panel)getInstance("Form_Signin", __METHOD__("passPnl"), ___inst); }
			private static MyControl_Label passLbl() { return (MyControl_Label)getInstance("Form_Signin", __METHOD__("passLbl"), ___inst); }
			private static MyControl_TextBox PassTB() { return (MyControl_TextBox)getInstance("Form_Signin", __METHOD__("PassTB"), ___inst); }
			private static MyControl_Button showPWBut() { return (MyControl_Button)getInstance("Form_Signin", __METHOD__("showPWBut"), ___inst); }
			private static MyControl_Panel userPnl() { return (MyControl_Panel)getInstance("Form_Signin", __METHOD__("userPnl"), ___inst); }
			private static MyControl_Label userLbl() { return (MyControl_Label)getInstance("Form_Signin", __METHOD__("userLbl"), ___inst); }
			private static MyControl_TextBox UserTB() { return (MyControl_TextBox)getInstance("Form_Signin", __METHOD__("UserTB"), ___inst); }
			private static MyControl_Button rememberCB() { return (MyControl_Button)getInstance("Form_Signin", __METHOD__("rememberCB"), ___inst); }
			private static MyControl_Label titleLbl() { return (MyControl_Label)getInstance("Form_Signin", __METHOD__("titleLbl"), ___inst); }
			public override MyControl_Button backBut() { return (MyControl_Button)getInstance(__METHOD__("backBut"), ___inst); }
			public override MyControl_Button forwardBut() { return (MyControl_Button)getInstance(__METHOD__("forwardBut"), ___inst); }
			public override MyControl_Button iconBut() { return (MyControl_Button)getInstance(__METHOD__("iconBut"), ___inst); }
			public override MyControl_Button connectedBut() { return (MyControl_Button)getInstance(__METHOD__("connectedBut"), ___inst); }
			public override MyControl_Button helpBut() { return (MyControl_Button)getInstance(__METHOD__("helpBut"), ___inst); }
			public override MyControl_Button tipsBut() { return (MyControl_Button)getInstance(__METHOD__("tipsBut"), ___inst); }
			private static MyControl_Panel signingInPnlBdr() { return (MyControl_Panel)getInstance("Form_Signin", __METHOD__("signingInPnlBdr"), ___inst); }

			public override MyControl_Panel draggablePnl() { return (MyControl_Panel)getInstance(__METHOD__("draggablePnl"), ___inst); }
			public override MyControl_Panel draggableInnerPnl() { return (MyControl_Panel)getInstance(__METHOD__("draggableInnerPnl"), ___inst); }
			public override MyControl_Label draggableMsgLbl_1() { return (MyControl_Label)getInstance(__METHOD__("draggableMsgLbl_1"), ___inst); }
			public override MyControl_Label draggableMsgLbl_2() { return (MyControl_Label)getInstance(__METHOD__("draggableMsgLbl_2"), ___inst); }
			public override MyControl_Panel diagPnl() { return (MyControl_Panel)getInstance(__METHOD__("diagPnl"), ___inst); }
			public override MyControl_Panel diagInnerPnl() { return (MyControl_Panel)getInstance(__METHOD__("diagInnerPnl"), ___inst); }
			public override MyControl_Label diagMsgLbl_1() { return (MyControl_Label)getInstance(__METHOD__("diagMsgLbl_1"), ___inst); }
			public override MyControl_Panel helpPnl() { return (MyControl_Panel)getInstance(__METHOD__("helpPnl"), ___inst); }
			public override MyControl_Panel helpBorderPnl() { return (MyControl_Panel)getInstance(__METHOD__("helpBorderPnl"), ___inst); }
			public override MyControl_Panel helpInnerPnl() { return (MyControl_Panel)getInstance(__METHOD__("helpInnerPnl"), ___inst); }
			public override MyControl_Button helpContentsBut() { return (MyControl_Button)getInstance(__METHOD__("helpContentsBut"), ___inst); }
			public override MyControl_Panel msgPnl() { return (MyControl_Panel)getInstance(__METHOD__("msgPnl"), ___inst); }
			public override MyControl_Panel msgBorderPnl() { return (MyControl_Panel)getInstance(__METHOD__("msgBorderPnl"), ___inst); }
			public override MyControl_Panel msgInnerPnl() { return (MyControl_Panel)getInstance(__METHOD__("msgInnerPnl"), ___inst); }
			public override MyControl_Panel msgIcon() { return (MyControl_Panel)getInstance(__METHOD__("msgIcon"), ___inst); }
			public override MyControl_Label msgLbl_5() { return (MyControl_Label)getInstance(__METHOD__("msgLbl_5"), ___inst); }
			public override MyControl_Label msgLbl_4() { return (MyControl_Label)getInstance(__METHOD__("msgLbl_4"), ___inst); }
			public override MyControl_Label msgLbl_3() { return (MyControl_Label)getInstance(__METHOD__("msgLbl_3"), ___inst); }
			public override MyControl_Label msgLbl_2() { return (MyControl_Label)getInstance(__METHOD__("msgLbl_2"), ___inst); }
			public override MyControl_Label msgLbl_1() { return (MyControl_Label)getInstance(__METHOD__("msgLbl_1"), ___inst); }
			public override MyControl_Button msgCancelBut() { return (MyControl_Button)getInstance(__METHOD__("msgCancelBut"), ___inst); }
			public override MyControl_Button msgOKBut() { return (MyControl_Button)getInstance(__METHOD__("msgOKBut"), ___inst); }
			public override MyControl_Button msgBut_1() { return (MyControl_Button)getInstance(__METHOD__("msgBut_1"), ___inst); }
			public override MyControl_Button msgBut_2() { return (MyControl_Button)getInstance(__METHOD__("msgBut_2"), ___inst); }
			public override MyControl_Button msgBut_3() { return (MyControl_Button)getInstance(__METHOD__("msgBut_3"), ___inst); }
			public override MyControl_Button msgBut_4() { return (MyControl_Button)getInstance(__METHOD__("msgBut_4"), ___inst); }
			public override MyControl_Button msgBut_5() { return (MyControl_Button)getInstance(__METHOD__("msgBut_5"), ___inst); }
			public override MyControl_Button msgBut_6() { return (MyControl_Button)getInstance(__METHOD__("msgBut_6"), ___inst); }
			public override MyControl_Button msgBut_7() { return (MyControl_Button)getInstance(__METHOD__("msgBut_7"), ___inst); }
			public override MyControl_Button msgBut_8() { return (MyControl_Button)getInstance(__METHOD__("msgBut_8"), ___inst); }
			public override MyControl_Button msgCustomBut_0() { return (MyControl_Button)getInstance(__METHOD__("msgCustomBut_0"), ___inst); }
			public override MyControl_Button msgCustomBut_1() { return (MyControl_Button)getInstance(__METHOD__("msgCustomBut_1"), ___inst); }
			public override MyControl_Button msgCustomBut_2() { return (MyControl_Button)getInstance(__METHOD__("msgCustomBut_2"), ___inst); }
			public override MyControl_Button msgCustomBut_3() { return (MyControl_Button)getInstance(__METHOD__("msgCustomBut_3"), ___inst); }
			public override MyControl_Button msgCustomBut_4() { return (MyControl_Button)getInstance(__METHOD__("msgCustomBut_4"), ___inst); }
			public override MyControl_Button msgCustomBut_5() { return (MyControl_Button)getInstance(__METHOD__("msgCustomBut_5"), ___inst); }

			// --- end xml stuff 
			// -----------------------------------------
			// --- begin makeForm() stuff

			public static bool haveNewRevMsg = false;

			// --- end makeForm() stuff
			// -----------------------------------------

			public static bool LeaveVerifiedUserFlags_Once = true;
			private static string UserToReset;

			// -----------------------------------------
			// --- Click handling stuff

			public static bool needFirstValidation = false;

			public static int ConnectingState = 0;

			public override void futureMethod_0(string indent)
			{
				// override me!
			}

			private static bool Login_ReturnStatus = false;
			private static string Login_ErrMsg = "";
			private static bool loggedIn = false;

			public override void DumpMe(string indent)
			{
				DumpForm(indent, this);
			}
			public static bool initializeDirAndFiles = false;
			public static string initializeDirAndFiles_user = "";
			public override void refreshMe(string indent = "")
			{
				_this_?.baseMyRefresh(indent);

			}

			public override string getXmlStr()
			{
				return __xml_str__;
			}

			// -----------------------------------------
			public override void drdBackButtonPress(string indent)
			{
				BT_Clk__backBut(indent);
			}

			public override void clearListSelections(string indent)      { /* derived class override this if necessary */ }
			public override void OnFormClose(string indent)              { /* derived class override this if necessary */ }
			public override void OnFormOpen(string indent)               { /* derived class override this if necessary */ }
			public override MyControl_Button get_myHamburgerBut()        { return hamburgerBut(); }
			public override void doOnSelected(string indent, MyControl_ListView list, int row) { }
		}
	}
}
