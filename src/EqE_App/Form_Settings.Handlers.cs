/*
 * Builds, lays out and handles a settings screen where the user turns individual on-screen
 * keyboards and a few general options on or off. FixLayoutOrder creates and labels the controls
 * and fills Nav_controlList, and CalcFormSizes then stacks the keyboard checkboxes in a bordered
 * panel with a general-options panel below it. InitDiag sizes the form, restores checkbox states
 * from the stored context, then refreshes the connection state. A click on any checkbox queues
 * eSaveSettings. The static isCkd_ properties feed SaveSettings_Sync, which stores only departures
 * from the defaults, and restoreSettings_Sync turns that list back into checkbox states.
 */
using System;
using System.Linq;
using TMA_Cloud;
using static DebugStuff.MyDebug;
using static DebugStuff.Global;
using Color = System.Drawing.Color;

using static EqE_App.APP;
using static EqE_App.MyForms;
using static EqE_App.MyCntx;
using static EqE_App.SysConst;
using static EqE_App.Dynamics;

using MathNet.Numerics.Distributions;

namespace EqE_App {
public partial class MyForms {

public partial class Form_Settings : MyFormType {

  /// <summary>
  /// Creates and configures controls before any sizing. Header buttons are added, the shown
  /// keyboard checkboxes are registered both as checkboxes and in Nav_controlList, and the controls
  /// this screen does not offer are hidden. The order of adds to Nav_controlList is the order that
  /// Tab, Up and Down walk through in ProcessKey.
  /// </summary>
  public override void FixLayoutOrder(string indent)
  {
    DPrint($"{indent}{Name} ");

    // The hamburger, file-picker and touch-behaviour message go into the header, while the home
    // and keyboard header buttons are hidden on this screen.
    _myHamburgerBut = addButtonToHeader (indent, hamburgerBut (), MyForms.kTT_Hamburger);
                                                            homeBut().setVisible(indent, false);
    _myOpenPickerBut = addButtonToHeader (indent, openPickerBut (), MyForms.kTT_FilePicker,
                                               MyForms.onToolTip_state);
    _myTouchBehaviorMsg = addButtonToHeader (indent, touchBehaviorBut(), "");
                                                            keyboardBut().setVisible(indent, false);
    _mySettingsLbl       /**/ = settingsLbl ();
    _myButtonPnl         /**/ = buttonPnl ();
    _myResetBut          /**/ = resetBut ();
    _mySaveBut           /**/ = saveBut ();
    _myKeyboardsPnl      /**/ = keyboardsPnl ();
    _myKeyboardsLbl      /**/ = kybrdLbl ();
    // Each shown checkbox is skipped when its field is null. Navigation order is qwerty, trig,
    // calculus, chemistry, arrows, Greek, symbols and set/equality, then Disable Tool Tips and
    // Open Kbrd on Edit.
    MyControl_Button ck;
    ck = _myKybrdqwerty; if (ck != null) {
                                addCheckBox (indent, ck);
                                Nav_controlList.Add (ck);
    }
    // The conversion, units and physics checkboxes are hidden but still get text and font size
    // below. Their checkState still decides whether SaveSettings_Sync writes them as off.
    ck = _myKybrdConv_Vol; if (ck != null) ck.setVisible(indent, false);
    ck = _myKybrdConv_Dist; if (ck != null) ck.setVisible(indent, false);
    ck = _myKybrdUnits; if (ck != null) ck.setVisible(indent, false);
    ck = _myKybrdPhys_1; if (ck != null) ck.setVisible(indent, false);
    ck = _myKybrdPhys_2; if (ck != null) ck.setVisible(indent, false);
    ck = _myKybrdTrig; if (ck != null) {
                                addCheckBox (indent, ck);
                                Nav_controlList.Add (ck);
    }
    ck = _myKybrdCalc; if (ck != null) {
                                addCheckBox (indent, ck);
                                Nav_controlList.Add (ck);
    }
    ck = _myKybrdChem; if (ck != null) {
                                addCheckBox (indent, ck);
                                Nav_controlList.Add (ck);
    }
    ck = _myKybrdArrows; if (ck != null) {
                                addCheckBox (indent, ck);
                                Nav_controlList.Add (ck);
    }
    ck = _myKybrdGreek; if (ck != null) {
                                addCheckBox (indent, ck);
                                Nav_controlList.Add (ck);
    }
    ck = _myKybrdSymbols; if (ck != null) {
                                addCheckBox (indent, ck);
                                Nav_controlList.Add (ck);
    }
    ck = _myKybrdSetEquality; if (ck != null) {
                                addCheckBox (indent, ck);
                                Nav_controlList.Add (ck);
    }
  // Disable Tool Tips joins navigation, but addCheckBox is not called for it here.
  ck = _myDisableToolTips; /**/ {
                                Nav_controlList.Add (ck);
  }
  Nav_controlList.Add (_myAutoKeyb);
    kybrdMatrix().setVisible(indent, false);
    audioTipsCB().setVisible(indent, false);
    _myGeneralPnl        /**/ = generalPnl ();
    _myGeneralLbl        /**/ = generalLbl ();
    _mySelectionRect     /**/ = selectRectCB ();
                                                            _mySelectionRect.setVisible(indent, false);
    insertTipsCB().setVisible(indent, false);
    _myGeneralLbl.setVisible(indent, false);

    // The ?. chain skips any checkbox, or any myVS, that is null, so only existing ones get
    // kDef_Settings_FontSize.
    _myKybrdUnits     ?. myVS?. SetChildren_FontSize (indent, kDef_Settings_FontSize);
    _myKybrdConv_Dist ?. myVS?. SetChildren_FontSize (indent, kDef_Settings_FontSize);
    _myKybrdConv_Vol  ?. myVS?. SetChildren_FontSize (indent, kDef_Settings_FontSize);
    _myKybrdPhys_1        ?. myVS?. SetChildren_FontSize (indent, kDef_Settings_FontSize);
    _myKybrdPhys_2        ?. myVS?. SetChildren_FontSize (indent, kDef_Settings_FontSize);
    _myKybrdqwerty    ?. myVS?. SetChildren_FontSize (indent, kDef_Settings_FontSize);
    _myKybrdArrows    ?. myVS?. SetChildren_FontSize (indent, kDef_Settings_FontSize);
    _myKybrdGreek     ?. myVS?. SetChildren_FontSize (indent, kDef_Settings_FontSize);
    _myKybrdChem      ?. myVS?. SetChildren_FontSize (indent, kDef_Settings_FontSize);
    _myKybrdSymbols   ?. myVS?. SetChildren_FontSize (indent, kDef_Settings_FontSize);
    _myKybrdSetEquality ?. myVS?. SetChildren_FontSize (indent, kDef_Settings_FontSize);
    _myDisableToolTips    ?. myVS?. SetChildren_FontSize (indent, kDef_Settings_FontSize);
    _myKybrdTrig      ?. myVS?. SetChildren_FontSize (indent, kDef_Settings_FontSize);
    _myKybrdCalc      ?. myVS?. SetChildren_FontSize (indent, kDef_Settings_FontSize);

    _myKybrdUnits/**/    .myText = Ele__KybrdUnits;
    _myKybrdConv_Dist/**/.myText = "Distance Conversions";
    _myKybrdConv_Vol/**/ .myText = "Volume Conversions";
    _myKybrdPhys_1.myText/**/     = "Physics 1";
    _myKybrdPhys_2.myText/**/     = "Physics 2";
    _myKybrdqwerty/**/   .myText = Ele__Kybrdqwerty;
    _myKybrdArrows/**/   .myText = Ele__KybrdArrows;
    _myKybrdGreek/**/    .myText = Ele__KybrdGreek;
    _myKybrdChem/**/     .myText = "Chemistry";
    _myKybrdSymbols/**/  .myText = Ele__KybrdSymbols;
    _myKybrdSetEquality/**/.myText = Ele__KybrdSetEquality;
    _myDisableToolTips/**/  .myText = "Disable Tool Tips";
    _myKybrdTrig/**/     .myText = Ele__KybrdTrig;
    _myKybrdCalc/**/     .myText = "Calculus";
    _myResetBut/**/   .myToolTip = "Reset to default settings";
    _myKeyboardsLbl/**/  .myText = "Keyboards";
    _mySaveBut/**/    .myText = "Save";
    _myResetBut/**/   .myText = "Defaults";
    _myAutoKeyb/**/      .myText = "Open Kbrd on Edit";
    _mySelectionRect/**/ .myText = "Selection Rect Handles";
    // The Open Kbrd on Edit background is the content-panel colour offset by
    // kMac_Adjust_BackColor, so it differs from the panel behind it.
    _myAutoKeyb/**/      .myBackColor = kContentPnl_BackColor - kMac_Adjust_BackColor;

    // The title label, button panel, Save and Defaults buttons are hidden, so saving happens only
    // through the eSaveSettings requests each checkbox click queues.
    _mySettingsLbl.setVisible(indent, false);
    _myButtonPnl .setVisible(indent, false);
    _mySaveBut.setVisible(indent, false);
    _myResetBut.setVisible(indent, false);

    if (isDrd) {
// Android devices continue to have issues with Defaults being displayed
//    on first invocation.
    /**/ _myKeyboardPnl/**/.myRect = new MyRectangle (0, 0, 2500, 2500);
    /**/ _myKeyboardPB /**/.myRect = new MyRectangle (0, 0, 3500, 3500);
    }
    // Runs last, after this screen's own control fields are assigned.
    loadCommonControlPtrs (indent);
  }

  public override void doConnected (string indent, bool connected)
  {  doConnectedBase (indent, connected);
  }

  /// <summary>
  /// This screen uses the default orientation rules and forces neither portrait nor landscape
  /// itself.
  /// </summary>
  public override bool HasForcedLayout (out bool forceToPortrait, out bool forceToLandscape)
  {
    return defaultForcedLayout (out forceToPortrait, out forceToLandscape);
  }

  /// <summary>
  /// Order matters: sizes are computed first, then restoreSettings_Sync sets the checkbox states,
  /// then doConnected applies the current user connection. An exception is dumped, not rethrown, so
  /// a failure part way through leaves the later steps undone.
  /// </summary>
  public override void InitDiag(string indent) {
    try {
      DPrint($"{indent}{Dynamics.NamedPtr_rect (this)}");
      CalcFormSizes(indent);
      restoreSettings_Sync(indent);
      doConnected(indent, xCloud.isConnected_User(null));

      DPrint(indent + Dynamics.NamedPtr_rect (this) + " Done");
        }
    catch (Exception e) { DumpException (e); }
  }

  /// <summary>
  /// Recomputes every rectangle on the screen. The keyboards panel is sized from the checkbox
  /// count, the general panel is placed right under it, and both are laid inside a bordered inner
  /// panel of the content area.
  /// </summary>
  public override void CalcFormSizes (string indent, int y_offset = 0)
  {
    SetupMsgAndHdrPnls (indent);

    // The touch-behaviour message fills the gap from the right edge of the file-picker button to
    // the connected button, or to the tips button on Mac and Windows.
    int x = connectedBut().myX;
    if (isMAC || isWin) x = tipsBut().myX;
    setTouchBehaviorMsg (indent, _myTouchBehaviorMsg, "Settings",
                              x - openPickerBut().myRight);

    _myKeyboardsPnl.myBackColor = kContentPnl_BackColor;
    _myKeyboardsLbl.myBackColor = transparentOr (kTitle_BackColor);
/**/_myKeyboardsLbl.fontSize = kDef_Label_FontSize;
    _myGeneralPnl.myBackColor = kContentPnl_BackColor;
    _myGeneralLbl.myBackColor = transparentOr (kTitle_BackColor);
/**/_myGeneralLbl.fontSize = kDef_Label_FontSize;

    //// Back Panel
    int forms_LeftSideLabel_W = kForms_LeftSideLabel_W;
    int panelMargin_X = kPanelMargin_X;
    int margin_Y = kMargin_Y;
    // Panel width is kSettingsCheckBox_Pnl_W, reduced to the main panel width when that is
    // narrower.
    int w = Math.Min (kSettingsCheckBox_Pnl_W, _myMainPnl.mySize.Width);
    int h = 0;
    // Height is the label plus two margins plus one row, a button height and a margin, per
    // keyboard checkbox. For example, a label of 40, a margin of 10, rows of 50 and 8 keyboards
    // give 40 + 20 + 60 * 8 = 540. On phones this estimate is replaced by the main panel height
    // minus the header.
    h += kSettingsLabel_H + 2 * kMargin_Y;
    h += (kCheckListBut_H + kMargin_Y) * kybrdList.Count;

    if (isPhone)
/**/  h = _myMainPnl.myH - _myHeaderPnl.myH;

    // The general panel height and 200 extra are added on every device before the bordered panel
    // is set up.
    h += _myGeneralPnl.myH + 200;
    setup_BorderedPnl_In_Panel (indent, w, h, _myNonKeyboardPnlBrdr
                                           , _myNonKeyboardPnl, _myContentPnl.mySize);

    _myNonKeyboardPnlBrdr.myBackColor = MyColors.Black;
    margin_Y = kMargin_Y;
    w        = _myNonKeyboardPnl.myW;
    h        = _myNonKeyboardPnl.myH;
    // The keyboards panel takes the inner panel's size, centred horizontally at margin_Y, and its
    // label spans the same width at the panel's top.
    _myKeyboardsPnl.myRect = centerControl_W (indent, new MySize(w, h),
                                              _myNonKeyboardPnl.mySize, margin_Y);
    _myKeyboardsLbl.myRect = centerControl_W (indent,
                                              new MySize(w, kSettingsLabel_H),
                                              _myKeyboardsPnl.mySize, 0);
    // Centres a checkbox of kCheckListBut_W in width w, then shifts it right by kPanelMargin_X.
    // With w = 400 and a checkbox width of 300 that is 50 plus the margin.
    panelMargin_X = (w - kCheckListBut_W) / 2 + kPanelMargin_X;
    int i = 0;
    // From here margin_Y is reused as a running Y. The checkboxes start just under the label and
    // are stacked with no gap between rows.
    margin_Y = _myKeyboardsLbl.myBot;
    foreach (MyControl_Button b in kybrdList) {
      b.myRect = new MyRectangle(panelMargin_X, margin_Y,
                                kCheckListBut_W, kCheckListBut_H);
      b.getMyVS().Set_fixed_Height(indent, kCheckListBut_H);
      margin_Y += kCheckListBut_H;
      i++;
    }

    // Trims the panel to the last row's bottom, plus one spare row height and kPanelMargin_Y.
    // kNoRecalc asks set_H not to trigger a recalculation.
    _myKeyboardsPnl.set_H(margin_Y + kCheckListBut_H + kPanelMargin_Y, kNoRecalc: true);

    // The general panel sits directly below the keyboards panel with the same X and width. Its
    // height is three rows with their margins, plus 300.
    panelMargin_X = _myKeyboardsPnl.myX;
    margin_Y = _myKeyboardsPnl.myBot;
    w = _myKeyboardsPnl.myW;
    h = 0;
    h += kCheckListBut_H;
    h += kMargin_Y;
    h += kCheckListBut_H;
    h += kPanelMargin_Y;
    h += kCheckListBut_H;
    h += kPanelMargin_Y;
    _myGeneralPnl.myRect=new MyRectangle(panelMargin_X, margin_Y, w, h+300);
    // Inside the general panel the three checkboxes are centred and stacked, each kMargin_Y below
    // the previous one. The selection-rect checkbox gets a place even though FixLayoutOrder hid
    // it.
    panelMargin_X = kMargin_X;
    margin_Y = kMargin_Y;
    MySize cb = new MySize(kCheckListBut_W, kCheckListBut_H);
    _myAutoKeyb.myRect = centerControl_W (indent, cb, _myGeneralPnl.mySize, margin_Y);
    margin_Y += cb.Height + kMargin_Y;

    _myDisableToolTips.myRect = centerControl_W (indent, cb, _myGeneralPnl.mySize, margin_Y);
    margin_Y += cb.Height + kMargin_Y;

    _mySelectionRect.myRect = centerControl_W (indent, cb, _myGeneralPnl.mySize, margin_Y);
    margin_Y += cb.Height + kMargin_Y;

    setupCheckBox(indent, _myAutoKeyb);
    setupCheckBox(indent, _mySelectionRect);

    // The content panel is recalculated to its border's size. The keyboard panel is then stretched
    // to that width but hidden, and on phones it is given a black background.
    reCalc_ContentPnl (indent, _myContentPnlBrdr.myW, _myContentPnlBrdr.myH);
    _myKeyboardPnl.myRect = new MyRectangle(0, 0, _myContentPnlBrdr.myW,
                                               _myKeyboardPnl.myH);
    _myKeyboardPnl.setVisible(indent, false);
    if (isPhone)
      _myKeyboardPnl.myBackColor = MyColors.Black;

    // Writes the resulting layout to the debug output.
    DumpForm(indent, this);
  }

  /// <summary>
  /// Scroll-wheel input is ignored on this screen.
  /// </summary>
  public override void doScrollWheel (string indent, int delta)
  {
  }

  /// <summary>
  /// Maps keys onto Nav_controlList. Right, Enter and Space toggle the selected checkbox and mark
  /// it selected, Shift-Tab and Up move back, and Tab and Down move forward, each followed by a
  /// redraw. Only Ctrl+M returns true, after opening the hamburger menu with eForm_Editor; every
  /// other key, handled or not, returns false.
  /// </summary>
  public override bool ProcessKey(string indent, MyToDo td) {
    eToDo lt = td._myToDo;
    DPrint($"{indent}{NamedPtr}      {lt}");
    switch (lt) {
      case (eToDo.eButton_Right):
      case (eToDo.eButton_Enter):
      case (eToDo.eButton_Space):
        object o = _this_.Nav_getSelected_Object(indent);
        // A null selection, or one that is not a MyControl_Button, is not toggled, but the form is
        // still redrawn.
        if (!(o is null)) {
          if (o is MyControl_Button) {
            (o as MyControl_Button).toggleCheckState(indent);
            setSelected_Button(indent,
                              (o as MyControl_Button).myVS);
          }
        }
        _this_.refreshMe(indent);
        break;
      case (eToDo.eButton_Tab_Shifted):
      case (eToDo.eButton_Up):
        _this_.Nav_selectPrev(indent);
        _this_.refreshMe(indent);
        break;
      case (eToDo.eButton_Tab):
      case (eToDo.eButton_Down):
        _this_.Nav_selectNext(indent);
        _this_.refreshMe(indent);
        break;
      case (eToDo.eButton_Ctrl_M):
        doHamburgerButton(indent, eForms.eForm_Editor);
        return true;
default: break;
    }
    return false;
  }

  /// <summary>
  /// On reopening, the connection state is refreshed. The on-screen keyboard is shown only when
  /// hasKeyboard is false, and hidden otherwise.
  /// </summary>
  public override void doReopenStuff(string indent, bool alternate) {
    doConnected(indent, xCloud.isConnected_User(null));

    if (!hasKeyboard) MyKeyboard.KeyboardOn(indent);
                 else Keyboard_Off(indent);
  }

// ***

  public static bool isCkd_Kybrdqwerty =>
    _myKybrdqwerty == null ? false : _myKybrdqwerty.checkState;
  /// <summary>
  /// Like each isCkd_ property, this reports false when its checkbox was never created, so
  /// SaveSettings_Sync then records that keyboard as turned off.
  /// </summary>
  public static bool isCkd_KybrdConv_Dist =>
    _myKybrdConv_Dist == null ? false : _myKybrdConv_Dist.checkState;
  public static bool isCkd_KybrdConv_Vol =>
    _myKybrdConv_Vol == null ? false : _myKybrdConv_Vol.checkState;
  public static bool isCkd_KybrdPhys_1 =>
    _myKybrdPhys_1 == null ? false : _myKybrdPhys_1.checkState;
  public static bool isCkd_KybrdPhys_2 =>
    _myKybrdPhys_2 == null ? false : _myKybrdPhys_2.checkState;
  public static bool isCkd_KybrdUnits =>
    _myKybrdUnits == null ? false : _myKybrdUnits.checkState;
  public static bool isCkd_KybrdArrows =>
    _myKybrdArrows == null ? false : _myKybrdArrows.checkState;
  public static bool isCkd_KybrdMatrix =>
    _myKybrdMatrix == null ? false : _myKybrdMatrix.checkState;
  public static bool isCkd_KybrdCalc   =>
    _myKybrdCalc   == null ? false : _myKybrdCalc  .checkState;
  public static bool isCkd_KybrdChem   =>
    _myKybrdChem   == null ? false : _myKybrdChem  .checkState;
  public static bool isCkd_KybrdGreek  =>
    _myKybrdGreek  == null ? false : _myKybrdGreek .checkState;
  public static bool isCkd_KybrdSymbols=>
    _myKybrdSymbols== null ? false : _myKybrdSymbols.checkState;
  public static bool isCkd_KybrdSetEquality=>
    _myKybrdSetEquality== null ? false : _myKybrdSetEquality.checkState;
  public static bool isCkd_KybrdTrig   =>
    _myKybrdTrig   == null ? false : _myKybrdTrig  .checkState;
  public static bool isCkd_DisableToolTips=>
    _myDisableToolTips   == null ? false : _myDisableToolTips .checkState;
  public static bool isCkd_AutoKeyb    =>
    _myAutoKeyb    == null ? false : _myAutoKeyb   .checkState;
  public static bool isCkd_HasKeyboard =>
    _mySelectionRect == null ? false : _mySelectionRect.checkState;
  public static bool isCkd_isChromeBook=>
    _mySelectionRect == null ? false : _mySelectionRect.checkState;
  /// <summary>
  /// Always false, so SaveSettings_Sync never writes Ele__SelectionRect.
  /// </summary>
  public static bool isCkd_SelectionRect =>
    false;

  /// <summary>
  /// Writes the opposite of what is checked for keyboards and Disable Tool Tips: each unchecked one
  /// is added by name. A user who leaves everything checked saves no keyboard entries at all. This
  /// must stay in step with restoreSettings_Sync, which treats an absent name as checked.
  /// </summary>
  public static void SaveSettings_Sync (string indent)
  {
    // The stored list is cleared first so names from earlier saves do not linger. For example,
    // unchecking only Greek and checking Open Kbrd on Edit leaves exactly two entries, Greek and
    // AutoKeyb.
    MyCntx.clrKeyboardsList (indent);
    if (!isCkd_Kybrdqwerty     )
      MyCntx.addEntryToSettings (indent, Ele__Kybrdqwerty      );
    if (!isCkd_KybrdConv_Dist     )
      MyCntx.addEntryToSettings (indent, Ele__KybrdConv_Dist   );
    if (!isCkd_KybrdConv_Vol      )
      MyCntx.addEntryToSettings (indent, Ele__KybrdConv_Vol    );
    if (!isCkd_KybrdPhys_1        )
      MyCntx.addEntryToSettings (indent, Ele__KybrdPhys_1      );
    if (!isCkd_KybrdPhys_2        )
      MyCntx.addEntryToSettings (indent, Ele__KybrdPhys_2      );
    if (!isCkd_KybrdUnits      )
      MyCntx.addEntryToSettings (indent, Ele__KybrdUnits       );
    if (!isCkd_KybrdArrows     )
      MyCntx.addEntryToSettings (indent, Ele__KybrdArrows      );
    if (!isCkd_KybrdCalc       )
      MyCntx.addEntryToSettings (indent, Ele__KybrdCalc        );
    if (!isCkd_KybrdChem       )
      MyCntx.addEntryToSettings (indent, Ele__KybrdChem        );
    if (!isCkd_KybrdGreek      )
      MyCntx.addEntryToSettings (indent, Ele__KybrdGreek       );
    if (!isCkd_KybrdSymbols   )
      MyCntx.addEntryToSettings (indent, Ele__KybrdSymbols    );
    if (!isCkd_KybrdSetEquality  )
      MyCntx.addEntryToSettings (indent, Ele__KybrdSetEquality);
    if (!isCkd_KybrdTrig       )
      MyCntx.addEntryToSettings (indent, Ele__KybrdTrig        );
    if (!isCkd_DisableToolTips )
      MyCntx.addEntryToSettings (indent, Ele__DisableToolTips  );
    // Open Kbrd on Edit is the reverse case: its default is off, so its name is stored when it is
    // checked.
    if (isCkd_AutoKeyb         )
      MyCntx.addEntryToSettings (indent, Ele__AutoKeyb         );
    if (isCkd_SelectionRect       )
      MyCntx.addEntryToSettings (indent, Ele__SelectionRect    );

    // Persists the rebuilt list; without this call the changes above stay only in memory.
    MyCntx.SaveOrCreate_Context (indent);

  }

  public void dummy() {}

  /// <summary>
  /// Restores checkbox states from the stored context. The stored list holds keyboards (and
  /// Disable Tool Tips) the user turned off, so each starts checked and is unchecked only when its
  /// name appears in the list. An empty or invalid list therefore shows every keyboard on, Disable
  /// Tool Tips on, Open Kbrd on Edit off, and Selection Rect Handles off.
  /// </summary>
  public static void restoreSettings_Sync (string indent)
  {
    // The list read back holds the names written by SaveSettings_Sync.
    MyLinkedList<string> lines = MyCntx.getKeyboardsList_fromXml (indent);
    bool b_qwerty = true;
    bool b_Conv_Dist = true;
    bool b_Conv_Vol = true;
    bool b_Phys_1 = true;
    bool b_Phys_2 = true;
    bool b_Units = true;
    bool b_Arrows = true;
    bool b_Calc = true;
    bool b_Chem = true;
    bool b_Greek = true;
    bool b_Symbols = true;
    bool b_SetEquality = true;
    bool b_Trig = true;
    // Open Kbrd on Edit and Selection Rect Handles start off and are turned on by their names. The
    // other options start on and are turned off by theirs.
    bool b_AutoKeyb = false;
    bool b_DisableToolTips = true;
    bool b_SelectionRect       = false;

    // Names that match no case are ignored, and a name repeated in the list sets the same value
    // again, so duplicates are harmless.
    if (isValid (lines)) {
      foreach (string line in lines) {
        DPrint($"{indent}{line}");
        switch (line) {
          case Ele__Kybrdqwerty       : b_qwerty            = false; break;
          case Ele__KybrdConv_Dist    : b_Conv_Dist         = false; break;
          case Ele__KybrdConv_Vol     : b_Conv_Vol          = false; break;
          case Ele__KybrdPhys_1       : b_Phys_1            = false; break;
          case Ele__KybrdPhys_2       : b_Phys_2            = false; break;
          case Ele__KybrdUnits        : b_Units             = false; break;
          case Ele__KybrdArrows       : b_Arrows            = false; break;
          case Ele__KybrdCalc         : b_Calc              = false; break;
          case Ele__KybrdChem         : b_Chem              = false; break;
          case Ele__KybrdGreek        : b_Greek             = false; break;
          case Ele__KybrdSymbols      : b_Symbols           = false; break;
          case Ele__KybrdSetEquality  : b_SetEquality       = false; break;
          case Ele__KybrdTrig         : b_Trig              = false; break;
          case Ele__DisableToolTips   : b_DisableToolTips   = false; break;
          case Ele__SelectionRect     : b_SelectionRect        = true ; break;
          case Ele__AutoKeyb          : b_AutoKeyb          = true ; break;
        }
      }
    }
                                            // The states are applied even when the list is
                                            // invalid, which puts every checkbox at its default.
                                            kybrdqwerty          ().setState(indent, b_qwerty);
                                            kybrdConv_Dist       ().setState(indent, b_Conv_Dist);
                                            kybrdConv_Vol        ().setState(indent, b_Conv_Vol);
                                            kybrdPhys_1          ().setState(indent, b_Phys_1);
                                            kybrdPhys_2          ().setState(indent, b_Phys_2);
                                            kybrdUnits        ().setState(indent, b_Units);
                                            kybrdArrows       ().setState(indent, b_Arrows);
                                            kybrdCalc         ().setState(indent, b_Calc);
                                            kybrdChem         ().setState(indent, b_Chem);
                                            kybrdGreek        ().setState(indent, b_Greek);
                                            kybrdSymbols      ().setState(indent, b_Symbols);
                                            kybrdSetEquality   ().setState(indent, b_SetEquality);
                                            kybrdTrig         ().setState(indent, b_Trig);
                                            autoKeybCB        ().setState(indent, b_AutoKeyb);
                                            disableToolTips    ().setState(indent, b_DisableToolTips);
                                            selectRectCB      ().setState(indent, b_SelectionRect);
  }

  /// <summary>
  /// Saving is deferred by queuing eSaveSettings, not done inline.
  /// </summary>
  public static void BT_Clk__saveBut(string indent) {
    addMyToDo(indent, eToDo.eSaveSettings);
  }

  /// <summary>
  /// Clears the stored list, then SaveSettings_Sync clears it again, writes entries from the
  /// current checkbox states and saves the context.
  /// </summary>
  public static void ResetSettings_Sync(string indent)
  {
    clrKeyboardsList(indent);
    SaveSettings_Sync(indent);
  }

  public static void BT_Clk__helpBut (string indent)  {
    doHelpButton(indent, _this_.theType);
  }

  /// <summary>
  /// Reset is queued as eResetSettings, not run directly.
  /// </summary>
  public static void BT_Clk__resetBut (string indent) {
    addMyToDo(indent, eToDo.eResetSettings);
  }

  public static void PN_Clk__buttonPnl(string indent) {
  }

  public static void PN_Clk__mainPnl(string indent) {
  }

  public static void BT_Clk__backBut (string indent) {// user is returning
    // Returns from the current form type, which is read from _this_.
    doBackButton (indent, _this_.theType);
  }

  /// <summary>
  /// These checkbox handlers do nothing when clicked.
  /// </summary>
  public static void BT_Clk__audioTipsCB  (string indent) {}
  public static void BT_Clk__insertTipsCB (string indent) {}
  public static void BT_Clk__panStayOnCB  (string indent) {}

  /// <summary>
  /// Queues eOpenHomePage and passes this form's type with it.
  /// </summary>
  public static void BT_Clk__homeBut (string indent) {
    addMyToDo(indent,
            eToDo.eOpenHomePage,
            _this_.theType);
  }

  public static void BT_Clk__openPickerBut (string indent) {
    doOpenFilePicker (_this_.theType);
  }

  /// <summary>
  /// Passes a fresh GetIndent() instead of the indent it was given.
  /// </summary>
  public static void BT_Clk__connectedBut (string indent) {
    doConnectedButton (GetIndent (), _this_.theType);
  }

  public static void BT_Clk__hamburgerBut (string indent) {
    doHamburgerButton (indent, _this_.theType);
  }

  /// <summary>
  /// Each keyboard or option checkbox click queues eSaveSettings, so the whole settings list is
  /// rewritten after every single change.
  /// </summary>
  public static void BT_Clk__kybrdArrows        (string indent)  { addMyToDo (indent, eToDo.eSaveSettings); }
  public static void BT_Clk__kybrdConv_Dist     (string indent)  { addMyToDo (indent, eToDo.eSaveSettings); }
  public static void BT_Clk__kybrdConv_Vol      (string indent)  { addMyToDo (indent, eToDo.eSaveSettings); }
  public static void BT_Clk__kybrdPhys_1        (string indent)  { addMyToDo (indent, eToDo.eSaveSettings); }
  public static void BT_Clk__kybrdPhys_2        (string indent)  { addMyToDo (indent, eToDo.eSaveSettings); }
  public static void BT_Clk__kybrdUnits         (string indent) { addMyToDo (indent, eToDo.eSaveSettings); }
  public static void BT_Clk__kybrdqwerty        (string indent) { addMyToDo (indent, eToDo.eSaveSettings); }
  public static void BT_Clk__kybrdCalc          (string indent) { addMyToDo (indent, eToDo.eSaveSettings); }
  public static void BT_Clk__kybrdChem          (string indent) { addMyToDo (indent, eToDo.eSaveSettings); }
  public static void BT_Clk__kybrdGreek         (string indent) {
    // The Greek handler also writes its current checkState to the output before queuing the save.
    DPrint_Output($"{indent} _myKybrdGreek.checkState:  {_myKybrdGreek.checkState}  ");
    addMyToDo (indent, eToDo.eSaveSettings);
  }
  public static void BT_Clk__kybrdSymbols       (string indent) { addMyToDo (indent, eToDo.eSaveSettings); }
  public static void BT_Clk__kybrdTrig          (string indent) { addMyToDo (indent, eToDo.eSaveSettings); }
  public static void BT_Clk__autoKeybCB         (string indent) { addMyToDo (indent, eToDo.eSaveSettings); }
  public static void BT_Clk__disableToolTips    (string indent) { addMyToDo (indent, eToDo.eSaveSettings); }

  /// <summary>
  /// Clicks on these panels do nothing.
  /// </summary>
  public static void PN_Clk__headerPnl (string indent) {}

  public static void PN_Clk__generalPnl (string indent) {
  }

  public static void PN_Clk__contentPnl (string indent) {}
  public static void PN_Clk__iconPanel (string indent) { }

  public static void PN_Clk__keyboardsPnl (string indent) {
  }
}
}
}
