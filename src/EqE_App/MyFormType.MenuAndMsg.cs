/*
 * Holds each form's geometry helpers, the openers for its header and toolbar menus, and its
 * message box with OK, Cancel and custom-button handling. Most menu openers follow one pattern:
 * place the menu's top dialog, add it to the form only the first time through its onControl flag,
 * show it and bring it to the front. The message box is opened through the TurnMsg_On overloads or
 * doOpenMsgBox with up to four text lines and optional OK and Cancel callbacks. Each button
 * handler runs its stored callback first and then TurnMsg_Off, which clears the OK and Cancel
 * callbacks and shows the content panels again. Most message entry points return at once on a form
 * of type eForm_Waiting.
 */
namespace EqE_App {
  using CoreGraphics;
  using Foundation;
  using System;
  using System.Linq;
  using AppKit;

  using DebugStuff;
  using MathNet.Numerics.LinearAlgebra.Solvers;

  using _myUI = EqE_App.SysConst;

  public partial class MyForms {
    public abstract partial class MyFormType : NSClipView {
      /// <summary>
      /// Only reads isBuiltFromXml and does no initialization of its own.
      /// </summary>
      public bool this_IsInitialized { get { return this.isBuiltFromXml; } }

      //-------------------- MyRectangle ---------------

      public MyRectangle myRect {
        get { return ___myRect; }
        // Setting this also moves the native view by copying X, Y, W and H into Frame. The backing
        // field holds a MyRectangle constructed from value rather than value itself.
        set { this.Frame = new CGRect(value.X, value.Y, value.W, value.H); ___myRect = new MyRectangle(value); }
      }

      /// <summary>
      /// Read from myRect, not from Frame, so these reflect the last rectangle assigned through
      /// myRect.
      /// </summary>
      public int myW { get { return (this.myRect.W); } }
      public int myH { get { return (this.myRect.H); } }
      /// <summary>
      /// Keeps the location and the other dimension and assigns through myRect, so Frame follows.
      /// Example: a rectangle at (10,20) sized 100x50 becomes (10,20) sized 80x50 after set_W(80).
      /// Nothing happens while myRect is null.
      /// </summary>
      public void set_W(int w) { if (this.myRect != null) { this.myRect = new MyRectangle(this.myRect.ToLoc(), w, this.myRect.Height); } }
      public void set_H(int h) { if (this.myRect != null) { this.myRect = new MyRectangle(this.myRect.ToLoc(), this.myRect.Width, h); } }

      /// <summary>
      /// Y grows downward here, so the bottom edge is Y plus height. Example: X=10, Y=20, W=100,
      /// H=50 gives a top-right of (110,20) and a bottom-right of (110,70).
      /// </summary>
      public MyPoint myTopRight { get { return new MyPoint(this.myRect.X + this.myRect.W, this.myRect.Y); } }
      public MyPoint myBotRight { get { return new MyPoint(this.myRect.X + this.myRect.W, this.myRect.Y + this.myRect.H); } }

      //--------------------------------------------------

      public override bool IsFlipped {
        // Flipped coordinates put the origin at the top-left. The corner helpers above and the
        // menu placement below rely on this, since they put menus below the header's bottom by
        // adding to Y.
        get { return (true); }
      }

      // Help-Stuff

      public MyLinkedList<MyHelpRow> vert_HelpStks = new MyLinkedList<MyHelpRow>("");  // EVERY page gets this list, but only the help-page makes use of it !!
      public int helpStk_idx = -1;  // This is because allocating a new page for EVERY help location is too much writing.  With this, they can all just share a dark 6x2 set of textboxes.

      /// <summary>
      /// The field initializer runs once per construction and advances the shared counter, so forms
      /// are numbered in the order they are built.
      /// </summary>
      int myFormNum = theFormCounter++;

      public bool needCalc = true;

      // Members -- But not included in the c'tor yet!
      public MyLinkedList<MyControl_Button> myHeaderIconList = new MyLinkedList<MyControl_Button>("");
      public MyLinkedList<MyControl_Button> mySidePanelIconList = new MyLinkedList<MyControl_Button>("");
      public MyLinkedList<MyMenuItem> myHelpMenuButtons = new MyLinkedList<MyMenuItem>("");  // For this form only
      public MyLinkedList<object> Nav_controlList = new MyLinkedList<object>("");  // List of controls
      /// <summary>
      /// Starts at -1, which is before the first index of Nav_controlList.
      /// </summary>
      public int Nav_currentIdx = -1;

      /// <summary>
      /// Field initializers have already run when this body starts, so myFormNum is set before the
      /// name. Name is assigned before setNamedPtr is called, and theType is stored only after
      /// both.
      /// </summary>
      public MyFormType(eForms which) {
        BackgroundColor = SysConst.kDef_Main_BackColor.ToPlatformColor();
        this.Name = getName(which);
        setNamedPtr();
        theType = which;
        MyDebug.DPrint(Global.sprintf("name: {0}   which: {1}", Name, which), false);
      }

      /// <summary>
      /// Acts only when LEAVE_MSG_ON is false and the diagnostic panel exists and is visible. The
      /// shared leave_myToolTipIsOn flag is cleared only in that case; a missing or hidden panel
      /// leaves the flag unchanged.
      /// </summary>
      public void TurnDiag_Off(string indent) {
        string s = "";
        if (!LEAVE_MSG_ON) {
          if ((this._myDiagPnl != null) && this._myDiagPnl.isVisible()) {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0} TurnDiag_Off   this._myDiagMsgLbl_1: {1}   '{2}'", indent, this._myDiagMsgLbl_1?.NamedPtr, this._myDiagMsgLbl_1?.myText));
            this._myDiagPnl.setVisible(indent, false, s = this._myDiagMsgLbl_1?.myText);
            MyForms.leave_myToolTipIsOn = false;
          }
        }
      }

      /// <summary>
      /// When this is not called from a button click, the box stays open while either an OK or a
      /// Cancel callback is set, so a pending question is not dismissed. The three caller
      /// attributes are filled in at the call site.
      /// </summary>
      public void TurnMsgs_Off(string indent, bool fromButtonClk = false, [System.Runtime.CompilerServices.CallerMemberName] string m = "", [System.Runtime.CompilerServices.CallerFilePath] string s = "", [System.Runtime.CompilerServices.CallerLineNumber] int n = 0) {
        string ss = "";
        if (!LEAVE_MSG_ON) {
          if (this._myMsgPnl != null) {
            if (fromButtonClk || ((this._myMsgOKBut_func == null) && (this._myMsgCancelBut_func == null))) {
              // The message panel and its icon are hidden and the content panel with its border is
              // shown, so the message box and the form's content trade places.
              this._myMsgPnl?.setVisible(indent, false, ss = this._myMsgLbl_1?.myText + " " + this._myMsgLbl_2?.myText);
              this._myMsgIcon?.setVisible(indent, false, ss = this._myMsgLbl_1?.myText + " " + this._myMsgLbl_2?.myText);
              this._myContentPnlBrdr?.setVisible(indent, true, "");
              this._myContentPnl?.setVisible(indent, true, "");
            }
          }
          // This is cleared whenever LEAVE_MSG_ON is false, even when the panel stayed open
          // because a callback was pending.
          this.isWaitingMessage = false;
        }

      }

      // Simple replacements for the original declared MyControls.  ?It's? a bit simpler with the single-panel approach by using and instantiating privates.

      public eForms theType { get; set; }

      /// <summary>
      /// Only the header panel has a backing field. Each accessor that follows calls its method on
      /// every read and returns whatever that method gives at that moment.
      /// </summary>
      public MyControl_Panel _myHeaderPnl { get { return ___myHeaderPnl; } set { ___myHeaderPnl = value; MyDebug.DPrint_whereFrom("created HeaderPnl"); } }
      public MyControl_Panel _myContentPnlBrdr { get { return contentPnlBrdr(); } }
      public MyControl_Panel _myContentPnl { get { return contentPnl(); } }
      public MyControl_Panel _myKeyboardPnl { get { return keyboardPnl(); } }
      public MyControl_BitMap _myKeyboardPB { get { return keyboardPB(); } }
      public MyControl_Panel _myDiagPnl { get { return diagPnl(); } }
      public MyControl_Panel _myDiagInnerPnl { get { return diagInnerPnl(); } }
      public MyControl_Label _myDiagMsgLbl_1 { get { return diagMsgLbl_1(); } }
      public MyControl_Panel _myHelpPnl { get { return helpPnl(); } }
      public MyControl_Panel _myHelpBorderPnl { get { return helpBorderPnl(); } }
      public MyControl_Panel _myHelpInnerPnl { get { return helpInnerPnl(); } }
      public MyControl_Button _myHelpContentsBut { get { return helpContentsBut(); } }
      public MyControl_Panel _myMsgPnl { get { return msgPnl(); } }
      public MyControl_Panel _myMsgBorderPnl { get { return msgBorderPnl(); } }
      public MyControl_Panel _myMsgInnerPnl { get { return msgInnerPnl(); } }
      public MyControl_Button _myMsgOKBut { get { return msgOKBut(); } }
      public MyControl_Button _myMsgBut_1 { get { return msgBut_1(); } }
      public MyControl_Button _myMsgBut_2 { get { return msgBut_2(); } }
      public MyControl_Button _myMsgBut_3 { get { return msgBut_3(); } }
      public MyControl_Button _myMsgBut_4 { get { return msgBut_4(); } }
      public MyControl_Button _myMsgBut_5 { get { return msgBut_5(); } }
      public MyControl_Button _myMsgBut_6 { get { return msgBut_6(); } }
      public MyControl_Button _myMsgBut_7 { get { return msgBut_7(); } }
      public MyControl_Button _myMsgBut_8 { get { return msgBut_8(); } }
      public MyControl_Button _myMsgCancelBut { get { return msgCancelBut(); } }
      /// <summary>
      /// The label numbers run in reverse: _myMsgLbl_1 reads msgLbl_5 and _myMsgLbl_5 reads
      /// msgLbl_1.
      /// </summary>
      public MyControl_Label _myMsgLbl_1 { get { return msgLbl_5(); } }
      public MyControl_Label _myMsgLbl_2 { get { return msgLbl_4(); } }
      public MyControl_Label _myMsgLbl_3 { get { return msgLbl_3(); } }
      public MyControl_Label _myMsgLbl_4 { get { return msgLbl_2(); } }
      public MyControl_Label _myMsgLbl_5 { get { return msgLbl_1(); } }
      public MyControl_Panel _myMsgIcon { get { return msgIcon(); } }
      public MyControl_Button _myMsgCustomBut_0 { get { return msgCustomBut_0(); } }
      public MyControl_Button _myMsgCustomBut_1 { get { return msgCustomBut_1(); } }
      public MyControl_Button _myMsgCustomBut_2 { get { return msgCustomBut_2(); } }
      public MyControl_Button _myMsgCustomBut_3 { get { return msgCustomBut_3(); } }
      public MyControl_Button _myMsgCustomBut_4 { get { return msgCustomBut_4(); } }
      public MyControl_Button _myMsgCustomBut_5 { get { return msgCustomBut_5(); } }

      /// <summary>
      /// Does nothing while the header panel is null.
      /// </summary>
      public void refreshHeader(string indent) { _myHeaderPnl?.refreshMe_BM(indent); }

      /// <summary>
      /// menu must not be null, because its MenuList_TopDialog is read directly. A menu whose top
      /// dialog is still null is logged and skipped.
      /// </summary>
      public void doMenuTop(string indent, APP.MenuStruct menu, bool centered = false) {
        MyDebug.DPrint(Global.sprintf("{0}doMenuTop for {1}", indent, NamedPtr));
        MyDebug.DPrint_Output(Global.sprintf("{0}menu parent: {1}", indent, menu.MenuList_TopDialog?.NamedPtr));

        if (menu.MenuList_TopDialog == null) {
          MyDebug.DPrint(Global.sprintf("{0}menu.MenuList_TopDialog == null", indent));
          return;
        }

        // Otherwise keep rolling
        var notch_offset = APP.notchSize;
        var slider_height_offset = 0;
        int good_x, good_y;
        if (centered) {
          // Centering halves the width left over. Example: a form 800 wide and a menu 300 wide
          // give x = 250, and y is fixed at 250.
          good_x = (this.myW - menu.MenuList_TopDialog.myW)/2;
          good_y = 250;
        }
        else {
          // The default placement is the main panel's X plus APP.notchSize, and kMargin_Y below
          // the header's bottom edge.
          good_x = _myMainPnl.myX + notch_offset;
          good_y = _myHeaderPnl.myBot + _myUI.kMargin_Y + slider_height_offset;
        }
        menu.MenuList_TopDialog.setMyRect(new MyRectangle(good_x, good_y, menu.MenuList_TopDialog.myW, menu.MenuList_TopDialog.myH));
        // The onControl flag lives on the dialog, not on the form. Once the dialog has been added
        // to one form, it is not added to any other form that opens it later; it is only moved and
        // shown.
        if (!menu.MenuList_TopDialog.onControl) {
          menu.MenuList_TopDialog.onControl = true;
          MyForms.addControl(indent, this, menu.MenuList_TopDialog);
        }
        menu.MenuList_TopDialog.setVisible(indent, true, "");
        menu.MenuList_TopDialog.bringToFront(indent);

        MyDebug.DPrint($"{indent}Menu should be open here   {menu?.NamedPtr}");

        // The whole form is refreshed here, while the help, PDF and submenu openers only show the
        // dialog and bring it to the front.
        this.refreshMe(indent);

      }

      public void doMenuConnectedBut(string indent) {
        MyDebug.DPrint(Global.sprintf("{0}doMenuConnectedBut for {1}", indent, NamedPtr));
        // No menu is placed; the work is handed to APP.m_Profile.
        APP.m_Profile();
      }

      public void doMenuSaveBut(string indent) {
        MyDebug.DPrint(Global.sprintf("{0}doMenuSaveBut for {1}", indent, NamedPtr));

        var tmp = APP.getTopmostMyPage();
        var file = APP.TopSave;
        // Saving is handed to APP.m_Save.
        APP.m_Save();
      }

      /// <summary>
      /// Right-aligns the help menu under the header with a gap of 50, clamped at 0. Example: a
      /// header 1000 wide and a menu 300 wide give x = 650, while a 980-wide menu would give -30
      /// and is clamped to 0. Unlike doMenuTop, a null menu is tolerated.
      /// </summary>
      public void doMenuHelpBut(string indent, APP.MenuStruct menu) {
        MyDebug.DPrint($"{indent}doMenuSaveBut for {this.NamedPtr}");

        if (menu == null) {
          MyDebug.DPrint_eyeCatcher($"{indent} menu isn't built yet");
          return;
        }
        if (menu.MenuList_TopDialog == null) { return; }

        // Otherwise keep rolling

        menu.MenuList_TopDialog.setMyRect(new MyRectangle(Math.Max(0, _myHeaderPnl.myW - (menu.MenuList_TopDialog.myW + 50)), _myHeaderPnl.myBot + _myUI.kMargin_Y, menu.MenuList_TopDialog.myW, menu.MenuList_TopDialog.myH));
        if (!menu.MenuList_TopDialog.onControl) {
          menu.MenuList_TopDialog.onControl = true;
          MyForms.addControl(indent, this, menu.MenuList_TopDialog);
        }

        menu.MenuList_TopDialog.setVisible(indent, true, "");
        menu.MenuList_TopDialog.bringToFront(indent);
      }

      /// <summary>
      /// The whole-file path APP.m_wholeFile runs at once when the top page's diagram has single
      /// pages and no steps, when there is no diagram, or when its page list holds one page or
      /// fewer. Only a diagram with more than one page opens the TopPDF_multiPage menu.
      /// </summary>
      public void doMenuPDFBut(string indent) {
        MyDebug.DPrint(Global.sprintf("{0}doMenuPDFBut for {1}", indent, NamedPtr));

        var myPageDiag = APP.getTopmostMyPage()?.Get_myPageDiag();
        if ((myPageDiag != null) && MyPage.haveSinglePagesAndNoSteps_for_pdf(indent, myPageDiag)) {
          APP.m_wholeFile();
          return;
        }

        APP.MenuStruct menu = null;
        var menu_wr = APP.TopPDF_multiPage;
        var topWrDialog = false;

        if ((myPageDiag != null) && APP.isValid(myPageDiag._myPageList) && (myPageDiag._myPageList.Count > 1)) { topWrDialog = true; }
        if (topWrDialog) { menu = menu_wr; }
        else {
          APP.m_wholeFile();
          return;
        }

        if (menu.MenuList_TopDialog == null) { return; }
        // The menu is aligned horizontally with the editor's PDF button, not with a control of
        // this form, and placed below this form's header.
        menu.MenuList_TopDialog.setMyRect(new MyRectangle(MyForms.Form_Editor._myPdfBut.myX, _myHeaderPnl.myBot + _myUI.kMargin_Y, menu.MenuList_TopDialog.myW, menu.MenuList_TopDialog.myH));
        if (!menu.MenuList_TopDialog.onControl) {
          menu.MenuList_TopDialog.onControl = true;
          MyForms.addControl(indent, this, menu.MenuList_TopDialog);
        }
        menu.MenuList_TopDialog.setVisible(indent, true, "");
        menu.MenuList_TopDialog.bringToFront(indent);
      }

      /// <summary>
      /// This method is static, so it logs with the editor form's name. All menus are closed first,
      /// and then the keyboard toggles: a CurKybrd_Index of -1 turns on the qwerty keyboard, and
      /// any other value turns the keyboard off.
      /// </summary>
      public static void doMenuKeyboardBut(string indent) {
        MyDebug.DPrint(Global.sprintf("{0}doMenuKeyboardBut for {1}", indent, MyForms.Form_Editor._this_.NamedPtr));

        APP.AllMenus_Off_leaveDiags(indent);

        if (MyKeyboard.CurKybrd_Index == -1) { APP.Keyboard_On(MyKey.KybrdIdx_qwerty, false); }
        else { APP.Keyboard_Off(indent); }
      }

      /// <summary>
      /// Shared placement for the color, keyboard and shape submenus. The caller supplies the
      /// top-left corner, the size comes from the dialog itself, and the dialog is added once
      /// through onControl.
      /// </summary>
      void doSubMenu(string indent, APP.MenuStruct use_menu, MyPoint top_left) {
        MyDebug.DPrint(Global.sprintf("{0} for {1}", indent, this.NamedPtr));

        if (use_menu == null) { return; }  // Colors are first thing used on first tab

        if (use_menu.MenuList_TopDialog == null) { return; }
        use_menu.MenuList_TopDialog.setMyRect(new MyRectangle(top_left.X, top_left.Y, use_menu.MenuList_TopDialog.myW, use_menu.MenuList_TopDialog.myH));
        if (!use_menu.MenuList_TopDialog.onControl) {
          use_menu.MenuList_TopDialog.onControl = true;
          addControl(indent, this, use_menu.MenuList_TopDialog);
        }
        use_menu.MenuList_TopDialog.setVisible(indent, true, "");
        use_menu.MenuList_TopDialog.bringToFront(indent);
      }

      /// <summary>
      /// The row, cell and font color submenus open to the right of their editor button, level with
      /// its top edge. The keyboard submenu opens below its button's bottom edge.
      /// </summary>
      public void doRowColorsBut(string indent) {
        doSubMenu( indent, APP.RowColors, new MyPoint(MyForms.Form_Editor._myRowColorsBut.myRight, MyForms.Form_Editor._myRowColorsBut.myY));
      }

      public void doCellColorsBut(string indent) {
        doSubMenu(indent, APP.CellColors, new MyPoint(MyForms.Form_Editor._myCellColorsBut.myRight, MyForms.Form_Editor._myCellColorsBut.myY));
      }

      public void doKeyboardBut(string indent) {
        doSubMenu(indent, APP.Keyboard, new MyPoint(MyForms.Form_Editor._myKeyboardBut.myX, MyForms.Form_Editor._myKeyboardBut.myBot));
      }

      public void doFontColorsBut(string indent) {
        doSubMenu(indent, APP.FontColors, new MyPoint(MyForms.Form_Editor._myFontColorsBut.myRight, MyForms.Form_Editor._myFontColorsBut.myY));
      }

      public void doNoteShapesBut(string indent) {
        // Vertically, the shapes submenu is placed at the kHeaderPanel_H constant rather than at
        // its button's Y.
        doSubMenu(indent, APP.NoteShapes, new MyPoint(MyForms.Form_Editor._myShapesBut.myRight, _myUI.kHeaderPanel_H ));
      }

      public void doHilightBut(string indent) {
        MyDebug.DPrint(Global.sprintf("{0}doHilightBut for {1}", indent, NamedPtr));
        // Calls APP.m_ColorHighlight with null and does nothing else.
        APP.m_ColorHighlight(null);
      }

      public void doOpenMsgBox(string indent, string[] txts) {
        // txts[0] is read for the log before anything checks the array, so callers must pass at
        // least one line.
        MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}   '{2}'", indent, NamedPtr, txts[0]));
        this.doOpenMsgBox(indent, txts, null, null);
      }

      public void doOpenMsgBox(string indent, string[] txts, Func<string, bool> onOK) {
        MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}   '{2}'", indent, NamedPtr, txts[0]));
        this.doOpenMsgBox(indent, txts, onOK, null);
      }

      /// <summary>
      /// Takes up to four text lines: missing lines become empty strings and any past the fourth
      /// are ignored. Example: {"Saved", "3 rows"} passes "Saved", "3 rows", "" and "". On a
      /// Waiting form nothing is shown and no callbacks are passed on.
      /// </summary>
      public void doOpenMsgBox(string indent, string[] txts, Func<string, bool> onOK, Func<string, bool> onCancel) {
        if (this.theType == eForms.eForm_Waiting) { return; } // Can't have any interfering form-animations !!
        MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}   '{2}'", indent, NamedPtr, txts[0]));

        if (APP.isValid(txts)) {
          var s = txts[0];
          string s2 = "", s3 = "", s4 = "";
          if (txts.Length > 1) { s2 = txts[1]; }
          if (txts.Length > 2) { s3 = txts[2]; }
          if (txts.Length > 3) { s4 = txts[3]; }

          this.TurnMsg_On(indent, s, s2, s3, s4, onOK, onCancel);
        }
      }

      /// <summary>
      /// The Cancel callback runs before the box is closed, and its bool result is ignored.
      /// TurnMsg_Off then clears both the OK and Cancel callbacks.
      /// </summary>
      public void doMsgCancelBut() {
        if (this.theType == eForms.eForm_Waiting) { return; } // Can't have any interfering form-animations !!
        var indent = MyDebug.GetIndent();

        if (this._myMsgCancelBut_func != null) {
          MyDebug.DPrint(Global.sprintf("{0}{1} do Cancel func ", indent, NamedPtr));
          this._myMsgCancelBut_func(indent);
        }
        this.TurnMsg_Off(indent);
      }

      /// <summary>
      /// Works like the Cancel handler: the OK callback runs first, its result is ignored, and then
      /// the box closes and both callbacks are cleared.
      /// </summary>
      public void doMsgOKBut() {
        if (this.theType == eForms.eForm_Waiting) { return; } // Can't have any interfering form-animations !!

        var indent = MyDebug.GetIndent();
        MyDebug.DPrint(Global.sprintf("{0}{1} ", indent, NamedPtr));
        if (this._myMsgOKBut_func != null) {
          MyDebug.DPrint(Global.sprintf("{0}{1} do OK func ", indent, NamedPtr));
          this._myMsgOKBut_func(indent);
        }
        this.TurnMsg_Off(indent);
      }

      /// <summary>
      /// Each custom button runs its own stored callback and then closes through TurnMsg_Off, which
      /// clears only the OK and Cancel callbacks and leaves the custom ones in place. There is no
      /// Waiting check here, so on a Waiting form the callback still runs and only the close is
      /// skipped.
      /// </summary>
      public void doMsgCustomBut_0() {
        var indent = MyDebug.GetIndent();
        if (this._myMsgCustomBut_0_func != null) {
          this._myMsgCustomBut_0_func(indent);
        }
        this.TurnMsg_Off(indent);
      }

      public void doMsgCustomBut_1() {
        var indent = MyDebug.GetIndent();
        if (this._myMsgCustomBut_1_func != null) {
          this._myMsgCustomBut_1_func(indent);
        }
        this.TurnMsg_Off(indent);
      }

      public void doMsgCustomBut_2() {
        var indent = MyDebug.GetIndent();
        if (this._myMsgCustomBut_2_func != null) {
          this._myMsgCustomBut_2_func(indent);
        }
        this.TurnMsg_Off(indent);
      }

      public void doMsgCustomBut_3() {
        var indent = MyDebug.GetIndent();
        if (this._myMsgCustomBut_3_func != null) {
          this._myMsgCustomBut_3_func(indent);
        }
        this.TurnMsg_Off(indent);
      }

      public void doMsgCustomBut_4() {
        var indent = MyDebug.GetIndent();
        if (this._myMsgCustomBut_4_func != null) {
          this._myMsgCustomBut_4_func(indent);
        }
        this.TurnMsg_Off(indent);
      }

      public void doMsgCustomBut_5() {
        var indent = MyDebug.GetIndent();
        if (this._myMsgCustomBut_5_func != null) {
          this._myMsgCustomBut_5_func(indent);
        }
        this.TurnMsg_Off(indent);
      }

      /// <summary>
      /// Closes menus through APP.AllMenus_Off_leaveDiags_NR and hands any exception to
      /// APP.removeWarning instead of letting it escape. The message panel itself is not touched.
      /// </summary>
      public void TurnMsg_Off_min(string indent) {
        if (this.theType == eForms.eForm_Waiting) { return; } // Can't have any interfering form-animations !!
        try {
          APP.AllMenus_Off_leaveDiags_NR(indent);
        }
        catch (Exception ex) {
          APP.removeWarning(ex);
        }
      }

      /// <summary>
      /// Unlike TurnMsgs_Off, this ignores LEAVE_MSG_ON and any pending callbacks. On any form but
      /// a Waiting one it clears isWaitingMessage and both callbacks, hides the message panel,
      /// shows the content again and then redraws all three panels.
      /// </summary>
      public void TurnMsg_Off(string indent) {
        if (this.theType == eForms.eForm_Waiting) { return; } // Can't have any interfering form-animations !!
        MyDebug.DPrint_whereFrom(Global.sprintf("{0} {1}         '{2}'       '{3}'", indent, NamedPtr, this._myMsgLbl_1.myText, this._myMsgLbl_2.myText));
        this.isWaitingMessage = false;
        this._myMsgCancelBut_func = null;
        this._myMsgOKBut_func = null;
        this._myMsgPnl.setVisible(indent, false, this._myMsgLbl_1.myText + " " + this._myMsgLbl_2.myText);
        this._myContentPnlBrdr.setVisible(indent, true, "");
        this._myContentPnl.setVisible(indent, true, "");

        this._myMsgPnl.refreshMe_BM(indent);
        this._myContentPnlBrdr.refreshMe_BM(indent);
        this._myContentPnl.refreshMe_BM(indent);

      }

      /// <summary>
      /// These static handlers match the Func&lt;string, bool&gt; callbacks the message box takes,
      /// and each returns true. This one closes messages on every form with deep set and then
      /// closes the top instance's box.
      /// </summary>
      public static bool myDoNothing_OK(string indent) {
        var deep = true;
        MyForms.TurnMsgs_Off_allForms(indent, deep);
        MyForms.getTopInstance(indent)?.TurnMsg_Off(indent);
        return true;
      }

      /// <summary>
      /// Cancel from the sign-in prompt closes every message, then queues opening the sign-in form
      /// through the to-do list instead of opening it directly.
      /// </summary>
      public static bool mySignInPage_onCancel(string indent) {
        var deep = true;
        MyForms.TurnMsgs_Off_allForms(indent, deep);
        MyForms.getTopInstance(indent)?.TurnMsg_Off(indent);

        APP.addMyToDo(indent, APP.eToDo.eOpenForm, eForms.eForm_Signin);

        return true;
      }

      /// <summary>
      /// OK from the same prompt fills in the bug report's summary text before queuing that form,
      /// so the text is already there when the form opens.
      /// </summary>
      public static bool mySignInPage_onOK(string indent) {
        var deep = true;
        MyForms.TurnMsgs_Off_allForms(indent, deep);
        MyForms.getTopInstance(indent)?.TurnMsg_Off(indent);
        MyForms.Form_BugReport._mySummaryTB.myText = "Unknown Cloud Err: ";
        APP.addMyToDo(indent, APP.eToDo.eOpenForm, eForms.eForm_BugReport);
        return true;
      }

      /// <summary>
      /// Passes false for the deep argument, unlike the other handlers, and does not call
      /// TurnMsg_Off on the top instance.
      /// </summary>
      public static bool myDoNothing_Cancel(string indent) {
        MyForms.TurnMsgs_Off_allForms(indent, false);
        return true;
      }


      // Simple version of the depricated version, defining defaults for the button methods as well as possible
      public void TurnMsg_On(string indent, string msg1, bool forever = false) {
        // Each convenience overload fills missing text lines with empty strings and missing
        // callbacks with null, then forwards everything, including forever, to the full overload.
        this.TurnMsg_On(indent, msg1, "", "", "", null, null, forever);
      }

      public void TurnMsg_On(string indent, string msg1, string msg2, bool forever = false) {
        this.TurnMsg_On(indent, msg1, msg2, "", "", null, null, forever);
      }

      public void TurnMsg_On(string indent, string msg1, string msg2, string msg3, bool forever = false) {
        this.TurnMsg_On(indent, msg1, msg2, msg3, "", null, null, forever);
      }

      public void TurnMsg_On(string indent, string msg1, string msg2, string msg3, string msg4, bool forever = false) {
        this.TurnMsg_On(indent, msg1, msg2, msg3, msg4, null, null, forever);
      }

      /// <summary>
      /// Overloads that take onOK without onCancel leave Cancel null. TurnMsgs_Off, when not called
      /// from a button click, still keeps such a box open while the OK callback is set.
      /// </summary>
      public void TurnMsg_On(string indent, string msg1, Func<string, bool> onOK, bool forever = false) {
        this.TurnMsg_On(indent, msg1, "", "", "", onOK, null, forever);
      }

      public void TurnMsg_On(string indent, string msg1, string msg2, Func<string, bool> onOK, bool forever = false) {
        this.TurnMsg_On(indent, msg1, msg2, "", "", onOK, null, forever);
      }

      public void TurnMsg_On(string indent, string msg1, string msg2, string msg3, Func<string, bool> onOK, bool forever = false) {
        this.TurnMsg_On(indent, msg1, msg2, msg3, "", onOK, null, forever);
      }

      public void TurnMsg_On(string indent, string msg1, string msg2, string msg3, string msg4, Func<string, bool> onOK, bool forever = false) {
        this.TurnMsg_On(indent, msg1, msg2, msg3, msg4, onOK, null, forever);
      }

      public void TurnMsg_On(string indent, string msg1, Func<string, bool> onOK, Func<string, bool> onCancel, bool forever = false) {
        this.TurnMsg_On(indent, msg1, "", "", "", onOK, onCancel, forever);
      }

      public void TurnMsg_On(string indent, string msg1, string msg2, Func<string, bool> onOK, Func<string, bool> onCancel, bool forever = false) {
        this.TurnMsg_On(indent, msg1, msg2, "", "", onOK, onCancel, forever);
      }

      public void TurnMsg_On(string indent, string msg1, string msg2, string msg3, Func<string, bool> onOK, Func<string, bool> onCancel, bool forever = false) {
        this.TurnMsg_On(indent, msg1, msg2, msg3, "", onOK, onCancel, forever);
      }
    }
  }
}
