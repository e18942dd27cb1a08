/*
 * Gives the settings form typed access to its controls and the overrides its form base type
 * requires. Each control accessor calls getInstance with the name from __METHOD__ and ___inst,
 * then casts the result to the expected control type. The accessors keep no field of their own, so
 * every call goes back through getInstance. Buttons passed through addCheckBox get a shared
 * background colour and the standard form button height, and are collected in kybrdList.
 * Refreshing runs the base refresh and then refreshes every button in the navigation list. Help
 * for the form adds two checkbox entries to the standard help.
 */
using DebugStuff;
using static EqE_App.ML;
using static EqE_App.MyForms;

namespace EqE_App
{
    public partial class MyForms
    {
        public partial class Form_Settings : MyFormType
        {
            #region Form_Settings

            /// <summary>
            /// Holds the buttons styled by addCheckBox, in the order they were added; addCheckBox
            /// is the only code here that adds to it.
            /// </summary>
            private MyLinkedList<MyControl_Button> kybrdList = new("");

            /// <summary>
            /// Every private accessor below follows this pattern: it passes the form name, its own
            /// name through __METHOD__ and ___inst to getInstance. The direct cast throws if the
            /// instance found has a different control type, while a null result passes through as
            /// null.
            /// </summary>
            private static MyControl_Button kybrdCalc() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("kybrdCalc"), ___inst);

            private static MyControl_Label settingsLbl() =>
                (MyControl_Label)getInstance("Form_Settings", __METHOD__("settingsLbl"), ___inst);

            private static MyControl_Button hamburgerBut() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("hamburgerBut"), ___inst);

            private static MyControl_Panel keyboardsPnl() =>
                (MyControl_Panel)getInstance("Form_Settings", __METHOD__("keyboardsPnl"), ___inst);

            private static MyControl_Button kybrdArrows() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("kybrdArrows"), ___inst);

            private static MyControl_Button kybrdGreek() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("kybrdGreek"), ___inst);

            private static MyControl_Label kybrdLbl() =>
                (MyControl_Label)getInstance("Form_Settings", __METHOD__("kybrdLbl"), ___inst);

            private static MyControl_Button kybrdMatrix() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("kybrdMatrix"), ___inst);

            private static MyControl_Button kybrdChem() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("kybrdChem"), ___inst);

            private static MyControl_Button kybrdSymbols() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("kybrdSymbols"), ___inst);

            private static MyControl_Button kybrdTrig() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("kybrdTrig"), ___inst);

            private static MyControl_Button kybrdConv_Vol() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("kybrdConv_Vol"), ___inst);

            private static MyControl_Button kybrdqwerty() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("kybrdqwerty"), ___inst);

            private static MyControl_Panel buttonPnl() =>
                (MyControl_Panel)getInstance("Form_Settings", __METHOD__("buttonPnl"), ___inst);

            private static MyControl_Button saveBut() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("saveBut"), ___inst);

            private static MyControl_Button resetBut() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("resetBut"), ___inst);

            private static MyControl_Panel generalPnl() =>
                (MyControl_Panel)getInstance("Form_Settings", __METHOD__("generalPnl"), ___inst);

            private static MyControl_Label generalLbl() =>
                (MyControl_Label)getInstance("Form_Settings", __METHOD__("generalLbl"), ___inst);

            private static MyControl_Button audioTipsCB() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("audioTipsCB"), ___inst);

            private static MyControl_Button openPickerBut() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("openPickerBut"), ___inst);

            private static MyControl_Button homeBut() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("homeBut"), ___inst);

            private static MyControl_Button autoKeybCB() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("autoKeybCB"), ___inst);

            private static MyControl_Button kybrdUnits() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("kybrdUnits"), ___inst);

            private static MyControl_Button kybrdConv_Dist() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("kybrdConv_Dist"), ___inst);

            private static MyControl_Button kybrdPhys_2() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("kybrdPhys_2"), ___inst);

            private static MyControl_Button kybrdPhys_1() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("kybrdPhys_1"), ___inst);

            private static MyControl_Button disableToolTips() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("disableToolTips"), ___inst);

            private static MyControl_Button insertTipsCB() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("insertTipsCB"), ___inst);

            private static MyControl_Button kybrdSetEquality() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("kybrdSetEquality"), ___inst);

            private static MyControl_Button selectRectCB() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("selectRectCB"), ___inst);

            private static MyControl_Panel nonKeyboardPnlBrdr() =>
                (MyControl_Panel)getInstance("Form_Settings", __METHOD__("nonKeyboardPnlBrdr"), ___inst);

            private static MyControl_Panel nonKeyboardPnl() =>
                (MyControl_Panel)getInstance("Form_Settings", __METHOD__("nonKeyboardPnl"), ___inst);

            private static MyControl_Button keyboardBut() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("keyboardBut"), ___inst);

            private static MyControl_Button touchBehaviorBut() =>
                (MyControl_Button)getInstance("Form_Settings", __METHOD__("touchBehaviorBut"), ___inst);

            /// <summary>
            /// The overridden accessors use the getInstance overload without the form name string,
            /// unlike the private static ones above. Renaming any accessor changes the name that
            /// __METHOD__ produces, so its lookup changes too.
            /// </summary>
            public override MyControl_Panel mainPnl() =>
                (MyControl_Panel)getInstance(__METHOD__("mainPnl"), ___inst);

            public override MyControl_Panel headerPnl() =>
                (MyControl_Panel)getInstance(__METHOD__("headerPnl"), ___inst);

            public override MyControl_Button backBut() =>
                (MyControl_Button)getInstance(__METHOD__("backBut"), ___inst);

            public override MyControl_Button forwardBut() =>
                (MyControl_Button)getInstance(__METHOD__("forwardBut"), ___inst);

            public override MyControl_Button iconBut() =>
                (MyControl_Button)getInstance(__METHOD__("iconBut"), ___inst);

            public override MyControl_Button connectedBut() =>
                (MyControl_Button)getInstance(__METHOD__("connectedBut"), ___inst);

            public override MyControl_Button helpBut() =>
                (MyControl_Button)getInstance(__METHOD__("helpBut"), ___inst);

            public override MyControl_Button tipsBut() =>
                (MyControl_Button)getInstance(__METHOD__("tipsBut"), ___inst);

            public override MyControl_Panel contentPnlBrdr() =>
                (MyControl_Panel)getInstance(__METHOD__("contentPnlBrdr"), ___inst);

            public override MyControl_Panel contentPnl() =>
                (MyControl_Panel)getInstance(__METHOD__("contentPnl"), ___inst);

            public override MyControl_Panel keyboardPnl() =>
                (MyControl_Panel)getInstance(__METHOD__("keyboardPnl"), ___inst);

            public override MyControl_BitMap keyboardPB() =>
                (MyControl_BitMap)getInstance(__METHOD__("keyboardPB"), ___inst);

            public override MyControl_Panel draggablePnl() =>
                (MyControl_Panel)getInstance(__METHOD__("draggablePnl"), ___inst);

            public override MyControl_Panel draggableInnerPnl() =>
                (MyControl_Panel)getInstance(__METHOD__("draggableInnerPnl"), ___inst);

            public override MyControl_Label draggableMsgLbl_1() =>
                (MyControl_Label)getInstance(__METHOD__("draggableMsgLbl_1"), ___inst);

            public override MyControl_Label draggableMsgLbl_2() =>
                (MyControl_Label)getInstance(__METHOD__("draggableMsgLbl_2"), ___inst);

            public override MyControl_Panel diagPnl() =>
                (MyControl_Panel)getInstance(__METHOD__("diagPnl"), ___inst);

            public override MyControl_Panel diagInnerPnl() =>
                (MyControl_Panel)getInstance(__METHOD__("diagInnerPnl"), ___inst);

            public override MyControl_Label diagMsgLbl_1() =>
                (MyControl_Label)getInstance(__METHOD__("diagMsgLbl_1"), ___inst);

            public override MyControl_Panel helpPnl() =>
                (MyControl_Panel)getInstance(__METHOD__("helpPnl"), ___inst);

            public override MyControl_Panel helpBorderPnl() =>
                (MyControl_Panel)getInstance(__METHOD__("helpBorderPnl"), ___inst);

            public override MyControl_Panel helpInnerPnl() =>
                (MyControl_Panel)getInstance(__METHOD__("helpInnerPnl"), ___inst);

            public override MyControl_Button helpContentsBut() =>
                (MyControl_Button)getInstance(__METHOD__("helpContentsBut"), ___inst);

            public override MyControl_Panel msgPnl() =>
                (MyControl_Panel)getInstance(__METHOD__("msgPnl"), ___inst);

            public override MyControl_Panel msgBorderPnl() =>
                (MyControl_Panel)getInstance(__METHOD__("msgBorderPnl"), ___inst);

            public override MyControl_Panel msgInnerPnl() =>
                (MyControl_Panel)getInstance(__METHOD__("msgInnerPnl"), ___inst);

            public override MyControl_Panel msgIcon() =>
                (MyControl_Panel)getInstance(__METHOD__("msgIcon"), ___inst);

            public override MyControl_Label msgLbl_5() =>
                (MyControl_Label)getInstance(__METHOD__("msgLbl_5"), ___inst);

            public override MyControl_Label msgLbl_4() =>
                (MyControl_Label)getInstance(__METHOD__("msgLbl_4"), ___inst);

            public override MyControl_Label msgLbl_3() =>
                (MyControl_Label)getInstance(__METHOD__("msgLbl_3"), ___inst);

            public override MyControl_Label msgLbl_2() =>
                (MyControl_Label)getInstance(__METHOD__("msgLbl_2"), ___inst);

            public override MyControl_Label msgLbl_1() =>
                (MyControl_Label)getInstance(__METHOD__("msgLbl_1"), ___inst);

            public override MyControl_Button msgCancelBut() =>
                (MyControl_Button)getInstance(__METHOD__("msgCancelBut"), ___inst);

            public override MyControl_Button msgOKBut() =>
                (MyControl_Button)getInstance(__METHOD__("msgOKBut"), ___inst);

            public override MyControl_Button msgBut_1() =>
                (MyControl_Button)getInstance(__METHOD__("msgBut_1"), ___inst);

            public override MyControl_Button msgBut_2() =>
                (MyControl_Button)getInstance(__METHOD__("msgBut_2"), ___inst);

            public override MyControl_Button msgBut_3() =>
                (MyControl_Button)getInstance(__METHOD__("msgBut_3"), ___inst);

            public override MyControl_Button msgBut_4() =>
                (MyControl_Button)getInstance(__METHOD__("msgBut_4"), ___inst);

            public override MyControl_Button msgBut_5() =>
                (MyControl_Button)getInstance(__METHOD__("msgBut_5"), ___inst);

            public override MyControl_Button msgBut_6() =>
                (MyControl_Button)getInstance(__METHOD__("msgBut_6"), ___inst);

            public override MyControl_Button msgBut_7() =>
                (MyControl_Button)getInstance(__METHOD__("msgBut_7"), ___inst);

            public override MyControl_Button msgBut_8() =>
                (MyControl_Button)getInstance(__METHOD__("msgBut_8"), ___inst);

            public override MyControl_Button msgCustomBut_0() =>
                (MyControl_Button)getInstance(__METHOD__("msgCustomBut_0"), ___inst);

            public override MyControl_Button msgCustomBut_1() =>
                (MyControl_Button)getInstance(__METHOD__("msgCustomBut_1"), ___inst);

            public override MyControl_Button msgCustomBut_2() =>
                (MyControl_Button)getInstance(__METHOD__("msgCustomBut_2"), ___inst);

            public override MyControl_Button msgCustomBut_3() =>
                (MyControl_Button)getInstance(__METHOD__("msgCustomBut_3"), ___inst);

            public override MyControl_Button msgCustomBut_4() =>
                (MyControl_Button)getInstance(__METHOD__("msgCustomBut_4"), ___inst);

            public override MyControl_Button msgCustomBut_5() =>
                (MyControl_Button)getInstance(__METHOD__("msgCustomBut_5"), ___inst);

            #endregion
            #region Constructor

            /// <summary>
            /// Passes the form's enum value to the base constructor; the body is empty, so any
            /// setup of this form happens in the base type.
            /// </summary>
            public Form_Settings() : base(eForms.eForm_Settings) { }

            #endregion
            #region UpdateStuff

            #region MyControls

            /// <summary>
            /// Lets code written against the base form type reach this form's hamburger button,
            /// which is otherwise only visible through a private accessor.
            /// </summary>
            public override MyControl_Button get_myHamburgerBut() =>
                hamburgerBut();

            /// <summary>
            /// These public static properties expose some of the private keyboard and option
            /// accessors to code outside the class. Each read performs a fresh getInstance lookup,
            /// with no cached control.
            /// </summary>
            public static MyControl_Button _myKybrdqwerty =>
                kybrdqwerty();

            public static MyControl_Button _myKybrdConv_Vol =>
                kybrdConv_Vol();

            public static MyControl_Button _myKybrdConv_Dist =>
                kybrdConv_Dist();

            public static MyControl_Button _myKybrdPhys_1 =>
                kybrdPhys_1();

            public static MyControl_Button _myKybrdPhys_2 =>
                kybrdPhys_2();

            public static MyControl_Button _myKybrdUnits =>
                kybrdUnits();

            public static MyControl_Button _myKybrdArrows =>
                kybrdArrows();

            public static MyControl_Button _myKybrdCalc =>
                kybrdCalc();

            public static MyControl_Button _myKybrdChem =>
                kybrdChem();

            public static MyControl_Button _myKybrdGreek =>
                kybrdGreek();

            public static MyControl_Button _myKybrdSymbols =>
                kybrdSymbols();

            public static MyControl_Button _myKybrdSetEquality =>
                kybrdSetEquality();

            public static MyControl_Button _myKybrdTrig =>
                kybrdTrig();

            public static MyControl_Button _myDisableToolTips =>
                disableToolTips();

            public static MyControl_Button _myAutoKeyb =>
                autoKeybCB();

            /// <summary>
            /// These panel wrappers are private, so unlike the properties above they are only
            /// reachable from inside Form_Settings.
            /// </summary>
            private static MyControl_Panel _myNonKeyboardPnlBrdr =>
                nonKeyboardPnlBrdr();

            private static MyControl_Panel _myNonKeyboardPnl =>
              nonKeyboardPnl();

            #endregion MyControls

            //=============================================

            #region Required_MyMethods

            public override string getXmlStr()
            {
                // Returns __xml_str__ as it stands, with no formatting or change made here.
                return __xml_str__;
            }

            /// <summary>
            /// Passes this form to the shared DumpForm routine with the caller's indent.
            /// </summary>
            public override void DumpMe(string indent)
            {
                DumpForm(indent, this);
            }

            /// <summary>
            /// Refreshes the form itself first and then its navigation buttons, so the buttons are
            /// redrawn after the base refresh has run.
            /// </summary>
            public override void refreshMe(string indent = "")
            {
                MyDebug.DPrint($"{indent}{Name} ");

                // The null-conditional call skips the base refresh when _this_ is null, but the
                // navigation buttons below are still refreshed in that case.
                _this_?.baseMyRefresh(indent);

                // Enumeration happens only when APP.isValid accepts Nav_controlList; if it does
                // not, the method ends after the base refresh.
                if (APP.isValid(Nav_controlList))
                {
                    foreach (var mp in Nav_controlList)
                    {
                        // Entries that are not MyControl_Button are skipped, so other control
                        // types in the list are not refreshed by this loop. The is check makes the
                        // following as cast non-null.
                        if (mp is MyControl_Button)
                        {
                            (mp as MyControl_Button).refreshMe_BM(indent);
                        }
                    }
                }
            }

            /// <summary>
            /// Gives a checkbox button its background colour; addCheckBox calls it before setting
            /// the height and adding the button to kybrdList.
            /// </summary>
            private void setupCheckBox(string indent, MyControl_Button ckBox)
            {
                // The colour is kContentPnl_BackColor minus kMac_Adjust_BackColor, so changing
                // either constant changes every checkbox set up here.
                ckBox.myBackColor = SysConst.kContentPnl_BackColor -
                                    SysConst.kMac_Adjust_BackColor;
            }

            /// <summary>
            /// Styles a checkbox button, sets its height and records it in kybrdList. It returns
            /// the same button object it was given, so a caller can style and keep it in one
            /// expression.
            /// </summary>
            private MyControl_Button addCheckBox(string indent, MyControl_Button chkbox)
            {
                MyControl_Button ret_val = chkbox;
                setupCheckBox(indent, chkbox);
                // Height comes from the shared kFormButton_H constant, so checkboxes match the
                // other form buttons; the false argument is passed unchanged to set_H.
                chkbox.set_H(SysConst.kFormButton_H, false);
                // Appended after styling, so every entry in kybrdList has already had its colour
                // and height set.
                kybrdList.Add(ret_val);
                return ret_val;
            }

            /// <summary>
            /// Static and independent of any form instance: it only toggles the shared keyboard
            /// through MyKeyboard, whichever form is showing.
            /// </summary>
            public static void BT_Clk__keyboardBut(string indent)
            {
                MyKeyboard.ToggleKeyboard(indent);
            }

            /// <summary>
            /// Hands the on or off request to the shared MyForms.SetKeyboard, passing this form so
            /// the shared code knows which form to act on.
            /// </summary>
            public override void SetKeyboard(string indent, bool on_off)
            {
                MyForms.SetKeyboard(indent, this, on_off);
            }

            /// <summary>
            /// Builds the help entries for this form in help_list. The standard entries are added
            /// first, and the two checkbox entries follow.
            /// </summary>
            public override void getExtraHelpStk(string indent,
                                                MyLinkedList<HelpInfo> help_list)
            {
                // Runs before the form-specific items, so the shared help entries are added to
                // help_list ahead of the checkbox entries.
                setupExtraHelp_Standard(indent, help_list);

                EntityPair ep;
                // Both help items use the unchecked checkbox entity, one for the keyboard
                // visibility checkboxes and one for the open keyboard on edit option.
                ep = Entity.ChkBoxUnChecked;
                makeHelpItem(indent, help_list, ep,
                "Keyboards can be enabled or hidden from the navigation via " +
                "these checkboxes. ");

                // Describes the automatic keyboard option: once a cursor is placed in an open
                // file, the keyboard opens without a separate request.
                ep = Entity.ChkBoxUnChecked;
                makeHelpItem(indent, help_list, ep,
                    "Open Kbrd on Edit. When an open file is touched and a cursor placed, " +
                    "the keyboard will automatically open");
            }

            #endregion Required_MyMethods
            #region Child_MyMethods

            #region TimerMethods

            /// <summary>
            /// Routes this back-button override to the same handler as a click on the back button,
            /// so both paths behave the same.
            /// </summary>
            public override void drdBackButtonPress(string indent)
            {
                BT_Clk__backBut(indent);
            }


            #endregion TimerMethods
            #region handleListItemClick

            /// <summary>
            /// Selections are not cleared here, and row clicks are ignored. Both overrides exist
            /// only to satisfy the base type and do nothing on this form.
            /// </summary>
            public override void clearListSelections(string indent) { }

            public override void doOnSelected(string indent, MyControl_ListView list, int row) { }

            #endregion handleListItemClick
            #region FormEvents

            /// <summary>
            /// Closing the form runs no extra code; opening it only writes the NamedPtr value to
            /// the debug output with the given indent.
            /// </summary>
            public override void OnFormClose(string indent) { }

            public override void OnFormOpen(string indent)
            {
                MyDebug.DPrint($"{indent}{NamedPtr}");
            }

            #endregion

            #region Futures

            /// <summary>
            /// Empty override; calling it on this form has no effect.
            /// </summary>
            public override void futureMethod_0(string indent)
            {
            }

            #endregion

            #endregion Imp

            #endregion UpdateStuff
        }
    }
}
