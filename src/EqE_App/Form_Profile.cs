/*
 * Builds the profile page as a partial form inside MyForms, where the user edits password,
 * nickname, class name and avatar picture. Every control is looked up on demand through
 * MyForms.getInstance rather than held in a field, and public static properties hand the
 * page-specific controls to other code. FixLayoutOrder sets up the header buttons, background
 * colours and keyboard navigation list. InitDiag fills the fields from MyCntx.Current_Login and
 * syncs the connection state each time the page is set up, and OnFormClose empties the user label.
 * getExtraHelpStk adds this page's help entries after the standard ones.
 */
using DebugStuff;

using TMA_Cloud;

//-----------------------------------------------
namespace EqE_App
{
public partial class MyForms
  {
  public partial class Form_Profile : MyFormType
    {
    //------I/U/C---------------------------------
    private static MyControl_Label userLbl()
      { return (MyControl_Label)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("userLbl"), ___inst); }

    /// <summary>
    /// Each private accessor calls MyForms.getInstance with this form's name, the string passed
    /// through MyForms.__METHOD__, and ___inst, then casts the result to the expected control type.
    /// This class caches nothing, so every call repeats the lookup. A null result passes through
    /// the cast as null, but an object of another control type makes the cast throw
    /// InvalidCastException. The key comes from the string literal, not from the method's own name,
    /// so renaming a method means updating both.
    /// </summary>
    private static MyControl_Label newPassLbl()
      { return (MyControl_Label)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("newPassLbl"), ___inst); }

    private static MyControl_TextBox newPassTB()
      { return (MyControl_TextBox)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("newPassTB"), ___inst); }

    private static MyControl_Button saveBut()
      { return (MyControl_Button)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("saveBut"), ___inst); }

    private static MyControl_Button loadPicBut()
      { return (MyControl_Button)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("loadPicBut"), ___inst); }

    /// <summary>
    /// The only bitmap control on the page: FixLayoutOrder darkens its back colour and InitDiag
    /// loads the login picture into it.
    /// </summary>
    private static MyControl_BitMap iconPB()
      { return (MyControl_BitMap)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("iconPB"), ___inst); }

    private static MyControl_Button clrPicBut()
      { return (MyControl_Button)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("clrPicBut"), ___inst); }

    private static MyControl_Panel picturePnl()
      { return (MyControl_Panel)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("picturePnl"), ___inst); }

    private static MyControl_Label nicknameLbl()
      { return (MyControl_Label)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("nicknameLbl"), ___inst); }

    private static MyControl_TextBox nicknameTB()
      { return (MyControl_TextBox)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("nicknameTB"), ___inst); }

    private static MyControl_Button showPWBut()
      { return (MyControl_Button)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("showPWBut"), ___inst); }

    private static MyControl_Label verifyReasonLbl()
      { return (MyControl_Label)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("verifyReasonLbl"), ___inst); }

    private static MyControl_Label pwRequiredLbl()
      { return (MyControl_Label)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("pwRequiredLbl"), ___inst); }

    private static MyControl_Panel nonKeyboardPnl()
      { return (MyControl_Panel)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("nonKeyboardPnl"), ___inst); }

    private static MyControl_Button keyboardBut()
      { return (MyControl_Button)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("keyboardBut"), ___inst); }

    private static MyControl_Panel nonKeyboardPnlBrdr()
      { return (MyControl_Panel)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("nonKeyboardPnlBrdr"), ___inst); }

    private static MyControl_Button touchBehaviorBut()
      { return (MyControl_Button)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("touchBehaviorBut"), ___inst); }

    private static MyControl_Button homeBut()
      { return (MyControl_Button)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("homeBut"), ___inst); }

    private static MyControl_TextBox classTB()
      { return (MyControl_TextBox)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("classTB"), ___inst); }

    private static MyControl_Label classLbl()
      { return (MyControl_Label)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("classLbl"), ___inst); }

    private static MyControl_Button contactsBut()
      { return (MyControl_Button)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("contactsBut"), ___inst); }

    private static MyControl_Button openPickerBut()
      { return (MyControl_Button)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("openPickerBut"), ___inst); }

    private static MyControl_Panel textBoxPnl()
      { return (MyControl_Panel)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("textBoxPnl"), ___inst); }

    private static MyControl_Label CurrentUserLbl()
      { return (MyControl_Label)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("CurrentUserLbl"), ___inst); }

    private static MyControl_Panel picturePnlBdr()
      { return (MyControl_Panel)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("picturePnlBdr"), ___inst); }

    private static MyControl_Panel textBoxPnlBdr()
      { return (MyControl_Panel)MyForms.getInstance(nameof(Form_Profile), MyForms.__METHOD__("textBoxPnlBdr"), ___inst); }


    //-----------------------------------------------------
    //Common that ALL forms will need to provide
    public override MyControl_Panel mainPnl()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("mainPnl"), ___inst); }

    /// <summary>
    /// The shared controls use the getInstance overload without a form name, so they are resolved
    /// by method-name string and ___inst alone. The same null and cast behaviour as the private
    /// accessors applies.
    /// </summary>
    public override MyControl_Panel headerPnl()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("headerPnl"), ___inst); }


    public override MyControl_Button backBut()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("backBut"), ___inst); }
    
    public override MyControl_Button forwardBut()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("forwardBut"), ___inst); }

    public override MyControl_Button iconBut()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("iconBut"), ___inst); }

    public override MyControl_Button connectedBut()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("connectedBut"), ___inst); }

    public override MyControl_Button helpBut()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("helpBut"), ___inst); }

    public override MyControl_Button tipsBut()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("tipsBut"), ___inst); }


    public override MyControl_Panel contentPnlBrdr()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("contentPnlBrdr"), ___inst); }

    public override MyControl_Panel contentPnl()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("contentPnl"), ___inst); }


    //Below are common Non-key controls
    public override MyControl_Panel keyboardPnl()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("keyboardPnl"), ___inst); }

    public override MyControl_BitMap keyboardPB()
      { return (MyControl_BitMap)MyForms.getInstance(MyForms.__METHOD__("keyboardPB"), ___inst); }

    public override MyControl_Panel draggablePnl()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("draggablePnl"), ___inst); }

    public override MyControl_Panel draggableInnerPnl()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("draggableInnerPnl"), ___inst); }

    public override MyControl_Label draggableMsgLbl_1()
      { return (MyControl_Label)MyForms.getInstance(MyForms.__METHOD__("draggableMsgLbl_1"), ___inst); }

    public override MyControl_Label draggableMsgLbl_2()
      { return (MyControl_Label)MyForms.getInstance(MyForms.__METHOD__("draggableMsgLbl_2"), ___inst); }


    public override MyControl_Panel diagPnl()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("diagPnl"), ___inst); }

    public override MyControl_Panel diagInnerPnl()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("diagInnerPnl"), ___inst); }

    public override MyControl_Label diagMsgLbl_1()
      { return (MyControl_Label)MyForms.getInstance(MyForms.__METHOD__("diagMsgLbl_1"), ___inst); }


    public override MyControl_Panel helpPnl()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("helpPnl"), ___inst); }

    public override MyControl_Panel helpBorderPnl()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("helpBorderPnl"), ___inst); }

    public override MyControl_Panel helpInnerPnl()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("helpInnerPnl"), ___inst); }

    public override MyControl_Button helpContentsBut()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("helpContentsBut"), ___inst); }


    public override MyControl_Panel msgPnl()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("msgPnl"), ___inst); }

    public override MyControl_Panel msgBorderPnl()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("msgBorderPnl"), ___inst); }

    public override MyControl_Panel msgInnerPnl()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("msgInnerPnl"), ___inst); }

    public override MyControl_Panel msgIcon()
      { return (MyControl_Panel)MyForms.getInstance(MyForms.__METHOD__("msgIcon"), ___inst); }

    public override MyControl_Label msgLbl_5()
      { return (MyControl_Label)MyForms.getInstance(MyForms.__METHOD__("msgLbl_5"), ___inst); }

    public override MyControl_Label msgLbl_4()
      { return (MyControl_Label)MyForms.getInstance(MyForms.__METHOD__("msgLbl_4"), ___inst); }

    public override MyControl_Label msgLbl_3()
      { return (MyControl_Label)MyForms.getInstance(MyForms.__METHOD__("msgLbl_3"), ___inst); }

    public override MyControl_Label msgLbl_2()
      { return (MyControl_Label)MyForms.getInstance(MyForms.__METHOD__("msgLbl_2"), ___inst); }

    public override MyControl_Label msgLbl_1()
      { return (MyControl_Label)MyForms.getInstance(MyForms.__METHOD__("msgLbl_1"), ___inst); }

    public override MyControl_Button msgCancelBut()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgCancelBut"), ___inst); }

    public override MyControl_Button msgOKBut()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgOKBut"), ___inst); }

    public override MyControl_Button msgBut_1()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgBut_1"), ___inst); }

    public override MyControl_Button msgBut_2()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgBut_2"), ___inst); }

    public override MyControl_Button msgBut_3()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgBut_3"), ___inst); }

    public override MyControl_Button msgBut_4()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgBut_4"), ___inst); }

    public override MyControl_Button msgBut_5()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgBut_5"), ___inst); }

    public override MyControl_Button msgBut_6()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgBut_6"), ___inst); }

    public override MyControl_Button msgBut_7()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgBut_7"), ___inst); }

    public override MyControl_Button msgBut_8()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgBut_8"), ___inst); }


    public override MyControl_Button msgCustomBut_0()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgCustomBut_0"), ___inst); }

    public override MyControl_Button msgCustomBut_1()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgCustomBut_1"), ___inst); }

    public override MyControl_Button msgCustomBut_2()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgCustomBut_2"), ___inst); }

    public override MyControl_Button msgCustomBut_3()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgCustomBut_3"), ___inst); }

    public override MyControl_Button msgCustomBut_4()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgCustomBut_4"), ___inst); }

    public override MyControl_Button msgCustomBut_5()
      { return (MyControl_Button)MyForms.getInstance(MyForms.__METHOD__("msgCustomBut_5"), ___inst); }

    /// <summary>
    /// Overrides the base accessor to return this form's __xml_str__ field as it stands.
    /// </summary>
    public override string getXmlStr() { return __xml_str__; }

    /// <summary>
    /// Gives the base type the hamburger button, which is the first button FixLayoutOrder adds to
    /// the header.
    /// </summary>
    public override MyControl_Button get_myHamburgerBut() { return hamburgerBut(); }

    //==================================================
    public static MyControl_Panel _myTextBoxPnlBdr => textBoxPnlBdr();
    /// <summary>
    /// These static properties are expression-bodied, so each read calls the private accessor again
    /// and repeats the getInstance lookup. A reference taken from one read is not refreshed if the
    /// lookup later returns a different object.
    /// </summary>
    public static MyControl_Panel _myTextBoxPnl => textBoxPnl();
    public static MyControl_Label _myPwRequiredLbl => pwRequiredLbl();
    public static MyControl_Panel _myPicturePnlBdr => picturePnlBdr();
    public static MyControl_Panel _myPicturePnl => picturePnl();
    public static MyControl_BitMap _myIconPB => iconPB();
    public static MyControl_Button _myLoadPicBut => loadPicBut();
    public static MyControl_Button _myClrPicBut => clrPicBut();

    public static MyControl_Label _myCurrentUserLbl => CurrentUserLbl();
    
    public static MyControl_Label _myUserLbl => userLbl();
   
    public static MyControl_Label _myClassLbl => classLbl();
    public static MyControl_TextBox _myClassTB => classTB();

    public static MyControl_Label _myCurrPassLbl => currPassLbl();
    /// <summary>
    /// The current-password box is the first entry in the navigation list, and InitDiag forces it
    /// into clear-text display.
    /// </summary>
    public static MyControl_TextBox _myCurPassTB => currPassTB();
    public static MyControl_Button _myShowPWBut => showPWBut();
    public static MyControl_Button _myHomeBut => homeBut();

    public static MyControl_Label _myNewPassLbl => newPassLbl();
    public static MyControl_TextBox _myNewPassTB => newPassTB();
    
    public static MyControl_Label _myNicknameLbl => nicknameLbl();
    public static MyControl_TextBox _myNicknameTB => nicknameTB();

    public static MyControl_Label _myVerifyReasonLbl => verifyReasonLbl();

    public static MyControl_Button _mySaveBut => saveBut();

    public static MyControl_Panel _myNonKeyboardPnlBrdr => nonKeyboardPnlBrdr();
    public static MyControl_Panel _myNonKeyboardPnl => nonKeyboardPnl();

    public static MyControl_Button _myTouchBehaviorMsg => touchBehaviorBut();

    /// <summary>
    /// Fixed label strings. Each property returns the same literal on every read, trailing spaces
    /// included, so any spacing change must be made here.
    /// </summary>
    public static string kCurrPassLbl => "Password  ";
    public static string kNewPassLbl => "New Password  ";
    public static string kNicknameLbl => "Nickname  ";

    public static string kClassLbl => "Class Name (optional) ";

    public static string kNewUsernameLbl => "New User Name ";
    public static string kFNameLbl => "First Name  ";
    public static string kLNameLbl => "Last Name  ";
    public static string kLVerifyLbl => "Click checkbox to verify New Username";

    //========================================================
    public override void DumpMe(string indent)
      {
      // Delegates to the shared DumpForm with this instance and the caller's indent. The remaining
      // arguments are fixed for this form.
      DumpForm(indent, this, false, "DumpMe", "/Users/devuser/TMA/__nTrunk__/Shared/Forms/Form_Profile.cs", 82);
      }
    //--------------------------------------------------------
    public override void refreshMe(string indent = "")
      { _this_?.baseMyRefresh(indent); }
    //--------------------------------------------------------
    public override void getExtraHelpStk(string indent, MyLinkedList<HelpInfo> help_list)
      {
      // The standard help entries are added first, so the page-specific items below follow them in
      // help_list.
      setupExtraHelp_Standard(indent, help_list);
      // last_pair is the entity passed with each help item. It stays in effect for every following
      // makeHelpItem call until it is reassigned, so the first three items all go out with
      // Entity.Space.
      ML.EntityPair last_pair = Entity.Space;

      MyFormType.makeHelpItem(indent, help_list, last_pair,
                              "This page allows personal profile items to be added/changed " +
                              " the Original password is required for any changes"
                                , false);
      MyFormType.makeHelpItem(indent, help_list, last_pair,
                              "--New PW-- Passwords have few restrictions. Simple numbers/letters/symbols"
                                , false);
      MyFormType.makeHelpItem(indent, help_list, last_pair,
                              "--Nickname-- Nickname to make identification easier/simpler as part of Groups and folder names."
                              , false);

      // The user-name verification item is paired with the unchecked-checkbox entity, matching its
      // text about setting the checkbox.
      last_pair = Entity.ChkBoxUnChecked;
      MyFormType.makeHelpItem(indent, help_list, last_pair,
                              "--New User Name--The Verified checkbox for User Name must be set. This will senda 6 digit code to the user-name (email or txt-number)."
                                , false);

      last_pair = Entity.EmptySpace;
      // This call omits the final false argument and passes the shared kTT_UserName1 text, so it
      // takes whatever default that makeHelpItem overload applies.
      MyFormType.makeHelpItem(indent, help_list, last_pair, kTT_UserName1);

      // From here Upload, Trash and Save each pair with one item describing the picture upload,
      // picture clear and save buttons, in that order.
      last_pair = Entity.Upload;
      MyFormType.makeHelpItem(indent, help_list, last_pair,
                              "[Upload] a picture to use as avatar/personal-icon"
                              , false);
      last_pair = Entity.Trash;
      MyFormType.makeHelpItem(indent, help_list, last_pair,
                              "[Clear] the current picture used as avatar/personal-icon"
                              , false);
      last_pair = Entity.Save;
      MyFormType.makeHelpItem(indent, help_list, last_pair,
                              "[Save Changes] Saving is not done automatically"
                              , false);
      }
    //--------------------------------------------------------
    public override void FixLayoutOrder(string indent)
      {
      MyDebug.DPrint_whereFrom($"{indent}here", false, "FixLayoutOrder", "/Users/devuser/TMA/__nTrunk__/Shared/Forms/Form_Profile.cs", 117);

      //The buttons on the header-bar have to be Added in proper order. (Rt->Lf)
      addButtonToHeader(indent, hamburgerBut(), kTT_Hamburger);
      // Following the right-to-left rule above, the hamburger added first sits furthest right and
      // contacts furthest left. Inserting a call in the middle shifts every button added after it.
      addButtonToHeader(indent, keyboardBut(), kTT_Keyboard);
      addButtonToHeader(indent, openPickerBut(), kTT_FilePicker);
      addButtonToHeader(indent, contactsBut(), kTT_Contacts);

      // The home button is hidden on this page, though its accessor still resolves it and
      // _myHomeBut exposes it.
      homeBut().setVisible(indent, false);

      _myIconPB.myBackColor = SysConst.kContentPnl_BackColor;
      /// Looks better slightly darker when used in BackgroundImage ///
      _myIconPB.myBackColor = SysConst.kContentPnl_BackColor - SysConst.kMac_Adjust_BackColor;
      // The show-password button gets the same darkened shade as the picture box, so the two match
      // against the content panel.
      _myShowPWBut.myBackColor = SysConst.kContentPnl_BackColor - SysConst.kMac_Adjust_BackColor;

      ///
      /// Nav. to text controls
      Nav_controlList.Add(_myCurPassTB);
      // Nav_controlList keeps the order of these Add calls. Navigation therefore runs current
      // password, show-password button, new password and nickname, then the load, clear and save
      // buttons.
      Nav_controlList.Add(_myShowPWBut);
      Nav_controlList.Add(_myNewPassTB);
      Nav_controlList.Add(_myNicknameTB);

      ///
      /// Button controls
      Nav_controlList.Add(_myLoadPicBut);
      Nav_controlList.Add(_myClrPicBut);
      // The class-name box is not added, so it is outside this list even though InitDiag fills it.
      Nav_controlList.Add(_mySaveBut);

      // loadCommonControlPtrs runs only after the header buttons, colours and navigation list are
      // set up.
      loadCommonControlPtrs(indent);
      }
    //------------------------------------------------
    public override void doOnSelected(string indent, MyControl_ListView list, int row) { }
    //-----------------------------------------------------
    public override void doConnected(string indent, bool connected)
      {
      // Connection changes are handled entirely by doConnectedBase; this page adds no behaviour of
      // its own.
      doConnectedBase(indent, connected);
      }
    //--------------------------------------------------------
    public override bool HasForcedLayout(out bool forceToPortrait, out bool forceToLandscape)
      { return defaultForcedLayout(out forceToPortrait, out forceToLandscape); }
    //-------------------------------------------------
    public override void drdBackButtonPress(string indent)
      { BT_Clk__backBut(indent); }
    //--------------------------------------------------------
    public override void clearListSelections(string indent)
      {
      }
    //-------------------------------------------------
    public override void OnFormClose(string indent)
      {
      // The accessor can return null, hence the check. Clearing the text here leaves the label
      // empty until InitDiag sets it again on the next setup.
      if (_myUserLbl != null) _myUserLbl.myText = "";
      }
    //--------------------------------------------------
    public override void OnFormOpen(string indent)
      {
      // Only writes a debug line with the form's NamedPtr; opening the page changes no state here.
      MyDebug.DPrint ($"{indent}{NamedPtr}"
                                , false
                                , "OnFormOpen"
                                , "/Users/devuser/TMA/__nTrunk__/Shared/Forms/Form_Profile.cs"
                                , 21);
      }
    //-------------------------------------------------
    public override void futureMethod_0(string indent)
      {
      //Not used at present
      }
    //--------------------------------------------------
    public override void InitDiag(string indent)
      {
      MyDebug.DPrint_whereFrom($"{indent}here", MyDebug.kDeepStack, "InitDiag", "/Users/devuser/TMA/__nTrunk__/Shared/Forms/Form_Profile.cs", 163);
      // Form sizes are calculated before any field is filled or shown.
      CalcFormSizes(indent, 0);

      // The prompt text is assigned but the label is hidden immediately, so it stays invisible
      // unless other code shows it.
      _myUserLbl.myText = "Original password (required)";
      _myUserLbl.setVisible(indent, false);

      // Nickname and class name are reloaded from the current login on every call. Any unsaved
      // edits from an earlier visit are overwritten.
      _myNicknameTB.myText = MyCntx.Current_Login.NickName;
      _myClassTB.myText = MyCntx.Current_Login.ClassName;

      // Passes the live user-connection state into doConnected, which forwards it to
      // doConnectedBase.
      doConnected(indent, xCloud.isConnected_User());

      // On phones the save button is not activated here; on other devices it becomes active as
      // soon as the page is set up.
      if (!APP.isPhone) _mySaveBut.setActive();

      /// Should only refresh once per run of app
      if (firstTime)
        {
        // firstTime is cleared before the connection check. If the user is offline on the first
        // call, refreshMe is skipped for good: for example, offline at the first open and online
        // at the second still gives no refresh from this method.
        firstTime = false;
        if (TMA_Cloud.xCloud.isConnected_User()) refreshMe(indent);
        }

      // The picture box is replaced with the login's picture on every call, dropping any picture
      // loaded but not saved.
      _myIconPB.pic = MyCntx.Current_Login.picture;

      /// Make the password TB always be shown in clear text (so they can see changes) ///
      _myCurPassTB.__showPW = true;
      // The flag is set to true before the show-password button's handler is invoked, so the
      // handler runs with that state already in place.
      BT_Clk__showPWBut(indent);
      }
    }//EndCLASS Form_Profile
  }//EndPARTIAL CLASS MyForms
}//EndNameSpace
