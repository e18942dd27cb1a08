/*
 * Lays out and styles the chrome every form shares: the main panel, the header with its
 * navigation, icon and extra buttons, the content panel inside its border, and the message box
 * with its labels and buttons. loadCommonControlPtrs fetches the control references once and sets
 * their starting colours and visibility. SetupMsgAndHdrPnls then sizes and places all of them,
 * starting from the rectangle getRect_MainPnl derives from the main window, so it must run after
 * loadCommonControlPtrs has filled the fields it uses without null checks. Forms of type
 * eForm_Waiting get only a main panel, and the later methods return early for them. The
 * reCalc_ContentPnl methods reposition the content panel below the header, and getTopMenuDiag
 * finds a visible menu dialog among a view's direct subviews.
 */
using System;
using System.Drawing;
using System.Linq;
using AppKit;
using DebugStuff;
using Foundation;
using ObjCRuntime;

namespace EqE_App {
  public partial class MyForms {
    public abstract partial class MyFormType : NSClipView {
      /// <summary>
      /// A null button is returned unchanged and nothing is registered. Otherwise the optional
      /// tooltip-state callback and tips are attached, the button is appended to myHeaderIconList
      /// and shown. SetupMsgAndHdrPnls later lays out the visible buttons of that list left to
      /// right in the order they were added. The same button is returned so the call can be used
      /// inline.
      /// </summary>
      public MyControl_Button addButtonToHeader(string indent, MyControl_Button button, string[] tips, Func<string, MyControl_Button, MyColor, string[], bool, MyButtonTip.ToolTip_Contents> ifState = null) {
        if (button != null) {
          button.onToolTip_state_func = ifState;
          button.isHeaderButton = true;
          button.setMyToolTips(tips);
          myHeaderIconList.Add(button);
          button.setVisible(indent, true);
        }
        return button;
      }

      public void loadCommonControlPtrs(string indent, MySize mainSz = null, bool fullScreen = false) {
        MyDebug.DPrint_whereFrom($"{indent} loadCommonControlPtrs for {NamedPtr}");

        // Everything below runs only while _myMainPnl is null, so after the first successful call
        // later calls do nothing.
        if (_myMainPnl == null) {
          var debugForm = this;

          MyDebug.DPrint($"{debugForm.NamedPtr}");

          _myMainPnl = mainPnl();
          _myMainPnl.myBackColor = SysConst.kMainPnl_BackColor;
          _myMainPnl.ignoreTouches = true;
          _myMainPnl?.setNamedPtr_extra("Main");

          MyDebug.DoAssert(debugForm != null, "must get form instance here: " + theType.ToString());

          // A waiting form keeps only its main panel, with no back colour. The other control
          // fields stay unset, which is why the layout and message methods check for eForm_Waiting
          // before touching them.
          if (debugForm.theType == eForms.eForm_Waiting) {
            _myMainPnl.myBackColor = null;
            return;
          }

          _myBackBut = debugForm.backBut();
          _myForwardBut = debugForm.forwardBut();
          // The sign-in form hides both navigation buttons.
          if (debugForm.theType == eForms.eForm_Signin) {
            _myBackBut.setVisible(indent, false);
            _myForwardBut.setVisible(indent, false);
          }

          _myBackBut.myToolTip = "Navigate to previous page";
          _myForwardBut.myToolTip = "Navigate to next page";

          // The forward button starts hidden for every form type.
          _myForwardBut.setVisible(indent, false);

          _myHeaderPnl = debugForm.headerPnl();
          _myHeaderPnl.drawPanelBorderBottom = true;

          // On a small device that is not iOS the icon control is still fetched but hidden, and
          // _myIconBut stays null. SetupMsgAndHdrPnls then starts the header buttons right after
          // the back button.
          if (!APP.isSmallDevice() || APP.isIOS) {
            _myIconBut = debugForm.iconBut();
          } else {
            {
              var _p = debugForm.iconBut();
              _p.setVisible(indent, false);
            }
          }

          _myConnectedBut = debugForm.connectedBut();
          _myHelpBut = debugForm.helpBut();
          _myToolTipBut = debugForm.tipsBut();

          // When tooltips come from touch-and-hold, the tips button is not needed in the header.
          if (APP.useTouchHold_ToolTips) {
            _myToolTipBut.setVisible(indent, false);
          }

          _myHelpBut.setVisible(indent, false);

          _myHeaderPnl?.setNamedPtr_extra("Header");
          // _myContentPnl and _myContentPnlBrdr are not fetched in this method but are used here
          // without null checks, so they must already be set when it runs.
          _myContentPnl.setNamedPtr_extra("Content");


          _myContentPnlBrdr.ignoreTouches = true;
          _myContentPnl.ignoreTouches = true;
          _myContentPnlBrdr.myBackColor = SysConst.kContentPnl_BorderColor;
          _myContentPnl.myBackColor = SysConst.kContentPnl_BackColor;

          _myDraggablePnl = debugForm.draggablePnl();
          _myDraggableInnerPnl = debugForm.draggableInnerPnl();
          _myDraggableMsgLbl_1 = debugForm.draggableMsgLbl_1();
          _myDraggableMsgLbl_2 = debugForm.draggableMsgLbl_2();

          // The draggable message labels are optional for a form, so each one is sized only if
          // present.
          if (_myDraggableMsgLbl_1 != null) {
            _myDraggableMsgLbl_1.fontSize = SysConst.kDef_Help_FontSize;
          }

          if (_myDraggableMsgLbl_2 != null) {
            _myDraggableMsgLbl_2.fontSize = SysConst.kDef_Help_FontSize;
          }

          if (_myDiagMsgLbl_1 != null) {
            _myDiagMsgLbl_1.fontSize = SysConst.kDef_Help_FontSize;
          }

          // The message, diagnostic and draggable panels all start hidden. The null-conditional
          // calls let forms without them pass through.
          _myMsgIcon?.setVisible(indent, false);
          _myMsgPnl?.setVisible(indent, false);
          _myDiagPnl?.setVisible(indent, false);

          _myDraggablePnl?.setVisible(indent, false);

          _myMsgPnl?.setNamedPtr_extra("Msg");
          _myDiagPnl?.setNamedPtr_extra("Diag");
        }
      }


      /// <summary>
      /// Origin is always (0,0); only the form's width and height are swapped so the shape matches
      /// the orientation. Forced portrait is checked first, so it wins if both flags are set.
      /// Otherwise the device's current orientation decides. Example: myRect 800x600 with forced
      /// portrait gives 600x800.
      /// </summary>
      public static MyRectangle getRect_TopLevel(string indent, MyFormType formDialog, out bool forcedPortrait, out bool forcedLandscape) {
        int newX = 0;
        int newY = 0;

        formDialog.HasForcedLayout(out forcedPortrait, out forcedLandscape);

        int newW, newH;

        int _W = formDialog.myRect.W;
        int _H = formDialog.myRect.H;

        if (forcedPortrait) {
          newW = Math.Min(_W, _H);
          newH = Math.Max(_W, _H);
        } else if (forcedLandscape) {
          newW = Math.Max(_W, _H);
          newH = Math.Min(_W, _H);
        } else if (APP.isPortrait()) {
          newW = Math.Min(_W, _H);
          newH = Math.Max(_W, _H);
        } else {
          newW = Math.Max(_W, _H);
          newH = Math.Min(_W, _H);
        }

        var rect = new MyRectangle(newX, newY, newW, newH);

        MyDebug.DPrint($"{indent} new Rectangle: {rect.ToString()}");

        return rect;
      }

      /// <summary>
      /// Works from the main window size, not the form's. _W holds the shorter side and _H the
      /// longer. The rectangle's height comes from the shorter side and its width from the longer
      /// side, less notch and navigation space. Its origin is shifted right by the notch area and
      /// down by the status bar. Example: a 1024x768 window, both adjustments 0, no notch,
      /// navButtonSize 0, not Mac and no status bar gives (0,0,1024,768).
      /// </summary>
      public static MyRectangle getRect_MainPnl(string indent, MyFormType _this_, bool portraitOnly, bool landscapeOnly) {
        var bound_width = MyMainWindow.MyWidth;
        var bound_height = MyMainWindow.MyHeight;

        var _W = Math.Min(bound_width, bound_height);
        var _H = Math.Max(bound_width, bound_height);

        int _X = 0;
        int _Y = 0;

        int my_notchProtectionAreaH = 0;

        int _statusBarHeight = 0;

        if (APP.hasStatusBar) {
          MyDebug.DPrint($"{indent} _Y: {_statusBarHeight}   APP.hasStatusBar");
        }


        MyDebug.DPrint_Output($"{indent}             _min: {_W} SysConst.kMainPanel_HeightAdjustment        {SysConst.kMainPanel_HeightAdjustment} ");
        MyDebug.DPrint_Output($"{indent}             _max: {_H} SysConst.kMainPanel_WindowWidthAdjustment   {SysConst.kMainPanel_WindowWidthAdjustment} ");

        MyDebug.DPrint_Output($"{indent} APP.notchSize     {APP.notchSize} ");
        MyDebug.DPrint_Output($"{indent} APP.navButtonSize {APP.navButtonSize} ");
        MyDebug.DPrint_Output($"{indent} APP.statusBarSize {APP.statusBarSize} ");


        // leave space for header
        _Y = _W - SysConst.kMainPanel_HeightAdjustment;

        // The width is taken from the longer window side, whatever the current orientation;
        // portraitOnly and landscapeOnly only appear in the debug output below.
        _X = _H - SysConst.kMainPanel_WindowWidthAdjustment;


        // The status bar height becomes the rectangle's Y offset, not a reduction of its height.
        if (APP.hasStatusBar) {
          _statusBarHeight = APP.statusBarSize;
        }

        if (APP.hasNotch) {
          int use_size = APP.notchSize;

          // The editor lets its header overlap the notch, so only the part of the notch taller
          // than the header is reserved, clamped at 0. Example: a notch of 44 with a header of 50
          // gives -6, then 0.
          if (_this_ != null && _this_.theType == eForms.eForm_Editor) {
            MyDebug.DPrint($"{indent} editor:  SysConst.kHeaderPanel_H {SysConst.kHeaderPanel_H}   APP.notchSize {APP.notchSize} ");
            use_size = APP.notchSize - SysConst.kHeaderPanel_H;
            use_size = Math.Max(0, use_size);
          }

          // The reserved notch area is used twice: as the X offset of the rectangle and as a
          // reduction of its width.
          my_notchProtectionAreaH = use_size;

          _X -= use_size;

          MyDebug.DPrint($"{indent} use_size: {use_size}   APP.hasNotch   ");
        }

        // Space for the navigation buttons is always removed, even when navButtonSize is 0.
        _X -= APP.navButtonSize;

        var _toX = _X;
        var _toY = _Y;


        // On Mac the width gets 20 extra pixels.
        if (APP.isMAC) {
          _toX += 20;
        }


        MyRectangle main_rect = new MyRectangle(my_notchProtectionAreaH, _statusBarHeight, _toX, _toY);


        MyDebug.DPrint_Output($"{indent}    {main_rect.ToString()}     {(!portraitOnly ? "" : "P")}{(!landscapeOnly ? "" : "Landscape")}");


        return main_rect;
      }

      /// <summary>
      /// Splits one row of width useTB_W into a text box followed by a square button whose side
      /// equals the row height _H. The incoming _W is overwritten and ignored. _Y is advanced past
      /// the row plus myMargin_Y so the next call stacks below. Example: _X_tb=10, useTB_W=200,
      /// _Y=50, _H=30, margin 5 gives text box (10,50,170,30), button (180,50,30,30) and _Y=85.
      /// </summary>
      public static void setupTB_Button(string indent, MyControl_TextBox tb, MyControl_Button but, int _X_tb, int useTB_W, ref int _Y, int _W, int _H, int myMargin_Y) {
        int _X_but;
        int but_WH = _H;

        _W = useTB_W - but_WH;

        tb.myRect = new MyRectangle(_X_tb, _Y, _W, _H);

        _X_but = _X_tb + _W;

        _W = but_WH;
        _H = but_WH;

        but.myRect = new MyRectangle(_X_but, _Y, _W, _H);

        _Y = _Y + _H + myMargin_Y;
      }

      /// <summary>
      /// The background is the content back colour less the Mac adjustment colour, the second
      /// background colour is cleared, and a thin bottom border is drawn last.
      /// </summary>
      public static void setupFormButtonColors(MyControl_Button but) {
        but.myBackColor = SysConst.kContentPnl_BackColor - SysConst.kMac_Adjust_BackColor;
        but.myVS._myBackgroundColor_2 = null;
        but.myVS.setBorderType(eBorderType.Bottom | eBorderType.drawLast, eBorderType.Thin, eBorderType.none, eBorderType.none);
      }

      /// <summary>
      /// The border panel is centred in mySize first. The inner panel is then inset by
      /// kForms_Border_W on every side, in the border panel's own coordinates and using the border
      /// panel's resulting size. Example: a border width of 10 and a 200x100 border panel give an
      /// inner panel at (10,10,180,80).
      /// </summary>
      public void setup_BorderedPnl_In_Panel(string indent, int _W, int _H, MyControl_Panel pnlBrdr, MyControl_Panel pnl, MySize mySize) {
        int _X_brdr;
        int _Y_brdr;

        pnlBrdr.myRect = centerControl_W(indent, new MySize(_W, _H), mySize);

        _X_brdr = SysConst.kForms_Border_W;
        _Y_brdr = SysConst.kForms_Border_W;

        _W = pnlBrdr.myW - SysConst.kForms_Border_W * 2;
        _H = pnlBrdr.myH - SysConst.kForms_Border_W * 2;

        pnl.myRect = new MyRectangle(_X_brdr, _Y_brdr, _W, _H);
      }

      /// <summary>
      /// Same inset as above, but the border panel is not moved, so its rectangle must already be
      /// set.
      /// </summary>
      public void setup_Pnl_In_BorderedPnl(string indent, MyControl_Panel pnlBrdr, MyControl_Panel pnl) {
        int _X_brdr;
        int _Y_brdr;
        int _W;
        int _H;

        _X_brdr = SysConst.kForms_Border_W;
        _Y_brdr = SysConst.kForms_Border_W;

        _W = pnlBrdr.myW;
        _H = pnlBrdr.myH;

        _W -= SysConst.kForms_Border_W * 2;
        _H -= SysConst.kForms_Border_W * 2;

        pnl.myRect = new MyRectangle(_X_brdr, _Y_brdr, _W, _H);
      }

      /// <summary>
      /// Depends on loadCommonControlPtrs having run, because the message panels, labels and
      /// buttons are used without null checks. The order matters. The main panel rectangle comes
      /// first because the header width, content area and message panel all derive from it. The
      /// header comes next because buttons centre on its height, and content and message panels
      /// start at its bottom.
      /// </summary>
      public void SetupMsgAndHdrPnls(string indent, bool multiRow = false) {
        if (theType == eForms.eForm_Waiting)
          return;

        HasForcedLayout(out bool forcedPortrait, out bool forcedLandscape);

        MyClk.CurrentRunTime();

        _myHelpPnl.setVisible(indent, false);

        _myHeaderPnl.myBackColor = SysConst.kHeaderPnl_BackColor;

        _myMsgPnl.myBackColor = MyColors.Red;
        _myMsgBorderPnl.myBackColor = SysConst.kContentPnl_BorderColor;
        _myMsgInnerPnl.myBackColor = SysConst.kContentPnl_BackColor;

        _myMsgLbl_1.myBackColor = transparentOr(SysConst.kDef_MsgBox_BackColor);
        _myMsgLbl_2.myBackColor = transparentOr(SysConst.kDef_MsgBox_BackColor);
        _myMsgLbl_3.myBackColor = transparentOr(SysConst.kDef_MsgBox_BackColor);
        _myMsgLbl_4.myBackColor = transparentOr(SysConst.kDef_MsgBox_BackColor);
        _myMsgLbl_5.myBackColor = transparentOr(SysConst.kDef_MsgBox_BackColor);

        setupFormButtonColors(_myMsgOKBut);
        setupFormButtonColors(_myMsgCancelBut);
        setupFormButtonColors(_myMsgCustomBut_0);
        setupFormButtonColors(_myMsgCustomBut_1);
        setupFormButtonColors(_myMsgCustomBut_2);
        setupFormButtonColors(_myMsgCustomBut_3);
        setupFormButtonColors(_myMsgCustomBut_4);
        setupFormButtonColors(_myMsgCustomBut_5);

        _myMainPnl.myRect = getRect_MainPnl(indent, this, forcedPortrait, forcedLandscape);
        _myMainPnl.myBackColor = SysConst.kMainPnl_BackColor;

        bool hasNotch = APP.hasNotch;

        int _X;
        int _Y;
        int _W = _myMainPnl.myW;
        int _H;
        // The notch strip is only shown on small devices that have a notch. It spans the main
        // panel's width and is notchSize high.
        bool handleNotch = APP.isSmallDevice();

        _H = SysConst.kHeaderPanel_H;

        if (hasNotch && _myNotchPnl != null && handleNotch) {
          _myNotchPnl.myRect = new MyRectangle(0, 0, _W, APP.notchSize);
          _myNotchPnl.setVisible(indent, true);
        }


        // An editor on a larger device with navigation buttons gets a header narrowed by
        // navButtonSize. The right-hand button group below shifts left by the same amount.
        if (this is Form_Editor && APP.hasNavigationButtons && !APP.isSmallDevice()) {
          _W -= APP.navButtonSize;
        }

        MyRectangle hdr_rect = new MyRectangle(0, 0, _W, _H);
        _myHeaderPnl.myRect = hdr_rect;
        _myHeaderPnl.myRect.owner = _myHeaderPnl;

        // On an iPhone the back button starts one header-button width in, rather than at the
        // normal margin.
        if (APP.isPhone && APP.isIOS) {
          _X = SysConst.kHeaderButton_W; // leave space for notch
        } else {
          _X = SysConst.kMargin_X;
        }

        _W = SysConst.kHeaderButton_W;
        _H = SysConst.kHeaderButton_H;

        // Centres the back button vertically in the header. Example: a header 60 high and a button
        // 40 high gives Y=10.
        _Y = (_myHeaderPnl.myH - _H) / 2;

        _myBackBut.myRect_noCalc = new MyRectangle(_X, _Y, _W, _H);
        _myBackBut.myVS.SetChildSingleNodeSize(indent, new MySize(_W, _H));



        _X = _myBackBut.myRight + SysConst.kMargin_X;
        // The icon and extra header buttons are placed at the top of the header, not centred like
        // the back button.
        _Y = 0;

        if (_myIconBut != null) {
          _myIconBut.myRect = new MyRectangle(_X, _Y, _W, _H);
        }

        if (_myIconBut != null) {
          _X = _myIconBut.myRight + SysConst.kMargin_X;

          _myIconBut.myToolTip = "";

          // The icon image is round and sized to the button less kIcon_Margin_WH. On Mac and iOS
          // it is pinned 5 pixels higher.
          var _test_img = new MySystemImage(indent, "iconBut_img", getImageFrom(indent, "img___iconWait1.bmp"),
            new MyRectangle(SysConst.kHeaderButton_W, SysConst.kHeaderButton_H));
          _test_img.SetChildSingleNodeSize(indent, new MySize(SysConst.kHeaderButton_W - SysConst.kIcon_Margin_WH,
            SysConst.kHeaderButton_H - SysConst.kIcon_Margin_WH));

          _test_img.isRound = true;

          var stk = makeViewStack(indent);
          stk.Set_fixed_Size(indent, new MySize(SysConst.kHeaderButton_W, SysConst.kHeaderButton_H));
          stk.myLoc_Y = 0;
          stk.skipCalc_XY = true;

          if (APP.isMAC || APP.isIOS) {
            _test_img.skipCalc_XY = true;
            _test_img.myLoc_Y = -5; //adjust up and down
          }

          stk.myVertAlign = eVertAlign.Center;

          stk.myAddChild(indent, _test_img);

          _myIconBut.setMyVS(indent, stk, this);
          _myIconBut.refreshMe_BM(indent);
        } else {
          _X = _myBackBut.myRight + SysConst.kMargin_X;
        }

        int buttonsInRow = 0;

        // Only visible buttons take space. Each starts at the previous button's right edge with no
        // margin and is DrdKludge_Width_Multiplier button widths wide. The child visual is resized
        // only for single-width buttons.
        foreach (MyControl_Button b in myHeaderIconList)
          if (b.isVisible()) {
            b.myRect_noCalc = new MyRectangle(_X, _Y, _W * b.DrdKludge_Width_Multiplier, _H);
            var stk = b.myVS;
            if (b.DrdKludge_Width_Multiplier == 1) {
              stk.SetChildSingleNodeSize(indent, new MySize(_W, _H));
            }
            _X = b.myRight;

            // The post-increment compares before counting, so with multiRow a row wraps after its
            // sixth visible button; without multiRow the counter never moves. A wrapped row starts
            // three header-button widths plus a margin in and one button height lower.
            if (multiRow && buttonsInRow++ >= 5) {
              _X = SysConst.kHeaderButton_W * 3 + SysConst.kMargin_X;
              _Y += SysConst.kHeaderButton_H;
              buttonsInRow = 0;
            }
          }

        // The right-hand group uses square buttons whose side is the header button height.
        _W = SysConst.kHeaderButton_H;
        _H = SysConst.kHeaderButton_H;

        // The start point is the header width minus three button slots and their margins. On
        // phones it moves one more slot left.
        _X = _myHeaderPnl.myW - (_W + SysConst.kMargin_X + (_W + SysConst.kButtonMargin_X) + (_W + SysConst.kButtonMargin_X));
        _Y = (_myHeaderPnl.myH - _H) / 2;

        if (this is Form_Editor && APP.hasNavigationButtons && !APP.isSmallDevice()) {
          _X -= APP.navButtonSize;
        }

        if (APP.isPhone) {
          _X -= _W + SysConst.kButtonMargin_X;
        }

        // Help, tips and connected each take the next slot when not null. A hidden but non-null
        // button, such as the help button hidden in loadCommonControlPtrs, still uses its slot.
        if (_myHelpBut != null) {
          _myHelpBut.myRect = new MyRectangle(_X, _Y, _W, _H);
          _X += _W + SysConst.kButtonMargin_X;
        }

        if (_myToolTipBut != null) {

          _myToolTipBut.myRect = new MyRectangle(_X, _Y, _W, _H);
          _X += _W + SysConst.kButtonMargin_X;
        }

        if (_myConnectedBut != null) {
          _myConnectedBut.myRect = new MyRectangle(_X, _Y, _W, _H);
          _X += _W + SysConst.kButtonMargin_X;
        }

        // The forward button always takes the slot after the last one placed above.
        _myForwardBut.myRect = new MyRectangle(_X, _Y, _W, _H);

        var parent = _myMainPnl;

        int parent_W = parent.myRect.W;
        int parent_H = parent.myRect.H;

        parent_H -= _myHeaderPnl.myH; // _myContentPnl fits inside remaining _mainPnl

        // The border panel is sized to the main panel less the header and placed using the header
        // bottom plus kMargin_Y. The content panel is then placed within the border using
        // kForms_Border_W.
        _myContentPnlBrdr.myRect = centerControl_W(indent, new MySize(parent_W, parent_H), _myMainPnl.mySize, _myHeaderPnl.myBot + SysConst.kMargin_Y);
        _myContentPnl.myRect = centerControl_W(indent, new MySize(parent_W, parent_H), _myContentPnlBrdr.mySize, SysConst.kForms_Border_W);


        // The message panel covers the main panel below the header. It is centred first, then its
        // Y is forced to the header bottom.
        MyRectangle msg_rect = centerControl(indent, new MySize(_myMainPnl.myW, _myMainPnl.myH - _myHeaderPnl.myH), _myMainPnl.myRect.ToSize());
        msg_rect.Y = _myHeaderPnl.myBot;
        _myMsgPnl.myRect = msg_rect;

        // The border width is capped both by kMsgPnl_W and by the message panel width less two
        // panel margins. The inner width is that less two border widths. Example: a 400-wide
        // message panel, margins of 20 and a border of 2 give 360 and 356 when kMsgPnl_W is
        // larger.
        int _plgW = Math.Min(SysConst.kMsgPnl_W, _myMsgPnl.myW - (SysConst.kPanelMargin_X * 2));
        int _plgH = _plgW - (SysConst.kForms_Border_W * 2);

        // Height is the smaller of the message panel height and kMsgPnl_H.
        int hgh = Math.Min(_myMsgPnl.myH, SysConst.kMsgPnl_H);

        _myMsgBorderPnl.myRect = centerControl_W(indent, new MySize(_plgW, hgh), _myMsgPnl.myRect.ToSize());
        _myMsgInnerPnl.myRect = centerControl_W(indent, new MySize(_plgH, hgh), _myMsgBorderPnl.myRect.ToSize(), SysConst.kForms_Border_W);

        // The icon is a square two header-button widths across, with 10 passed as its top offset.
        _myMsgIcon.myRect = centerControl_W(indent, new MySize((SysConst.kHeaderButton_W * 2), (SysConst.kHeaderButton_W * 2)),
          _myMsgInnerPnl.myRect.ToSize(), 10);

        // Label 1 is only 2 high and sits below the icon. Labels 2 to 5 each start at the bottom
        // of the label before them.
        _myMsgLbl_1.myRect = centerControl_W(indent, new MySize(_plgW, 2), _myMsgInnerPnl.myRect.ToSize(), _myMsgIcon.myBot + SysConst.kPanelMargin_Y);


        _myMsgLbl_2.myRect = centerControl_W(indent, new MySize(_plgW, SysConst.kFormLabel_H), _myMsgInnerPnl.myRect.ToSize(), _myMsgLbl_1.myBot);
        _myMsgLbl_3.myRect = centerControl_W(indent, new MySize(_plgW, SysConst.kFormLabel_H), _myMsgInnerPnl.myRect.ToSize(), _myMsgLbl_2.myBot);
        _myMsgLbl_4.myRect = centerControl_W(indent, new MySize(_plgW, SysConst.kFormLabel_H), _myMsgInnerPnl.myRect.ToSize(), _myMsgLbl_3.myBot);
        _myMsgLbl_5.myRect = centerControl_W(indent, new MySize(_plgW, SysConst.kFormLabel_H), _myMsgInnerPnl.myRect.ToSize(), _myMsgLbl_4.myBot);

        // Custom buttons 0 to 4 start at label 1's top with a fixed width of 300, each moved down
        // by kPanelMargin_Y.
        _X = 0;
        _Y = _myMsgLbl_1.myY;
        _W = 300;

        _myMsgCustomBut_0.myRect = new MyRectangle(_X, _Y, _W, SysConst.kFormLabel_H);
        _Y += SysConst.kPanelMargin_Y;

        _myMsgCustomBut_1.myRect = new MyRectangle(_X, _Y, _W, SysConst.kFormLabel_H);
        _Y += SysConst.kPanelMargin_Y;

        _myMsgCustomBut_2.myRect = new MyRectangle(_X, _Y, _W, SysConst.kFormLabel_H);
        _Y += SysConst.kPanelMargin_Y;

        _myMsgCustomBut_3.myRect = new MyRectangle(_X, _Y, _W, SysConst.kFormLabel_H);
        _Y += SysConst.kPanelMargin_Y;

        _myMsgCustomBut_4.myRect = new MyRectangle(_X, _Y, _W, SysConst.kFormLabel_H);
        _Y += SysConst.kPanelMargin_Y;


        _myMsgCustomBut_0.setmyAlign(indent, eHorzAlign.Left);
        _myMsgCustomBut_1.setmyAlign(indent, eHorzAlign.Left);
        _myMsgCustomBut_2.setmyAlign(indent, eHorzAlign.Left);
        _myMsgCustomBut_3.setmyAlign(indent, eHorzAlign.Left);
        _myMsgCustomBut_4.setmyAlign(indent, eHorzAlign.Left);

        // Only custom buttons 0 to 2 get text, a green background and the message font size here.
        _myMsgCustomBut_0.myText = "custom button 0";
        _myMsgCustomBut_1.myText = "custom button 1";
        _myMsgCustomBut_2.myText = "custom button 2";
        _myMsgCustomBut_0.myBackColor = MyColors.Green;
        _myMsgCustomBut_1.myBackColor = MyColors.Green;
        _myMsgCustomBut_2.myBackColor = MyColors.Green;

        _myMsgCustomBut_0.fontSize = SysConst.kMsgLabel_FontSize;
        _myMsgCustomBut_1.fontSize = SysConst.kMsgLabel_FontSize;
        _myMsgCustomBut_2.fontSize = SysConst.kMsgLabel_FontSize;

        _myMsgLbl_1.fontSize = SysConst.kMsgLabel_FontSize;
        _myMsgLbl_2.fontSize = SysConst.kMsgLabel_FontSize;
        _myMsgLbl_3.fontSize = SysConst.kMsgLabel_FontSize;
        _myMsgLbl_4.fontSize = SysConst.kMsgLabel_FontSize;
        _myMsgLbl_5.fontSize = SysConst.kMsgLabel_FontSize;

        int xx_W = SysConst.kMsgMargin_X;

        // The OK and Cancel row goes below label 5. OK's X centres one half-width form button in
        // the inner panel, and Cancel follows kMsgMargin_X to its right. Example: an inner width
        // of 300 and a button width of 80 put OK at 110 and Cancel at 190 plus that margin.
        _Y = _myMsgLbl_5.myBot + SysConst.kMargin_Y;

        _W = SysConst.kFormButton_W / 2;
        _H = SysConst.kFormButton_H;

        _X = (_myMsgInnerPnl.myW - _W) / 2;
        _myMsgOKBut.myRect = new MyRectangle(_X, _Y, _W, _H);

        _X += _W + xx_W;
        // Cancel gets a visual built from the Cancel entity icon and its name text.
        _myMsgCancelBut.setMyVS(indent, makeVS_Icon_NameStr(indent, Entity.Cancel, "Cancel"), this);
        _myMsgCancelBut.myRect = new MyRectangle(_X, _Y, _W, _H);


        _myMainPnl.setVisible(indent, true);

        _myHeaderPnl.setVisible(indent, true);
        _myHeaderPnl.refreshMe_BM(indent);
      }

      /// <summary>
      /// Fits the border and content panels into the main panel below the header bottom, or from
      /// the top when there is no header. Unlike reCalc_ContentPnl, it leaves needCalc unchanged.
      /// </summary>
      public void reCalc_ContentPnl_Default(string indent) {
        if (theType == eForms.eForm_Waiting)
          return;

        int _Y = 0;

        if (_myHeaderPnl != null) {
          _Y = _myHeaderPnl.myBot;
        }

        var parent_W = _myMainPnl.mySize.W;
        var parent_H = _myMainPnl.mySize.H - _Y;

        _myContentPnlBrdr.myRect = centerControl_W(indent, new MySize(parent_W, parent_H), _myMainPnl.mySize, _Y);

        _myContentPnl.myRect = centerControl_W(indent, new MySize(parent_W, parent_H), _myContentPnlBrdr.mySize);
      }

      /// <summary>
      /// A null button does nothing. A null msg clears the button's colour and text and hides it. A
      /// width of 0 keeps the current width. The text and every child of its visual are drawn in
      /// black.
      /// </summary>
      public void setTouchBehaviorMsg(string indent, MyControl_Button but, string msg = null, int width = 0) {
        if (but == null)
          return;

        if (msg == null) {
          but.myBackColor = null;
          but.myText = "";
          but.setVisible(indent, false);
          return;
        }


        if (width != 0) {
          but.set_W(width);
        }

        but.setmyAlign(indent, eHorzAlign.Center);

        but.myBackColor = null;
        but.set_Text_Icon(indent, msg);

        but.myVS.fontColor = MyColors.Black;
        but.myVS.SetChildren_FontColor(indent, MyColors.Black);

        but.setVisible(indent, true);
      }

      /// <summary>
      /// Zero for _W or _H keeps the border panel's current size, and -1 for _B selects the default
      /// border width. The panels are placed below the header bottom, then needCalc is cleared.
      /// </summary>
      public void reCalc_ContentPnl(string indent, int _W = 0, int _H = 0, int _B = -1, bool isPhone = false)
      {
        if (theType == eForms.eForm_Waiting)
          return;

        int _Y = 0;

        if (_W == 0) {
          _W = _myContentPnlBrdr.myW;
        }
        if (_H == 0) {
          _H = _myContentPnlBrdr.myH;
        }
        if (_B == -1) {
          _B = SysConst.kForms_Border_W;
        }

        if (_myHeaderPnl != null) {
          _Y = _myHeaderPnl.myBot;
        }

        _myContentPnlBrdr.myRect = centerControl_W(indent, new MySize(_W, _H), _myMainPnl.mySize, _Y);
        _myContentPnl.myRect = centerControl_W(indent, new MySize(_W, _H), _myContentPnlBrdr.mySize);

        needCalc = false;
      }

      /// <summary>
      /// Unless LEAVE_MSG_ON is set, this hides the message panel, clears all five labels and shows
      /// the content panels again. The text of labels 1 and 2 is passed to setVisible before the
      /// labels are cleared.
      /// </summary>
      public void CloseMsgBox(string indent) {
        MyDebug.DPrint_whereFrom($"{indent} {NamedPtr}");

        if (theType == eForms.eForm_Waiting)
          return;

        if (!LEAVE_MSG_ON) {
          _myMsgPnl.setVisible(indent, false, _myMsgLbl_1.myText + " " + _myMsgLbl_2.myText);
          _myMsgLbl_5.myText = "";
          _myMsgLbl_4.myText = "";
          _myMsgLbl_3.myText = "";
          _myMsgLbl_2.myText = "";
          _myMsgLbl_1.myText = "";
          _myContentPnlBrdr.setVisible(indent, true);
          _myContentPnl.setVisible(indent, true);
        } else {
          MyDebug.DPrint_whereFrom($"{indent} {NamedPtr}  LEAVE_MSG_ON  LEAVE_MSG_ON  LEAVE_MSG_ON  LEAVE_MSG_ON  LEAVE_MSG_ON");
        }
      }

      /// <summary>
      /// Returns null for a null control or for anything other than a form or a panel. Only direct
      /// subviews are scanned, and the first visible MyMenuDialog in Subviews order is returned.
      /// </summary>
      public static MyMenuDialog getTopMenuDiag(string indent, object control) {
        bool _debug_ = false;

        MyMenuDialog _menu = null;

        if (_debug_) {
          MyDebug.DPrint($"{indent} Here ");
        }

        if (control == null)
          return _menu;

        NSView p = null;
        
        if (control is MyFormType) {
          p = (MyFormType)control;
        } else if (control is MyControl_Panel) {
          p = (MyControl_Panel)control;
        }

        if (p != null) {
          foreach (var kid in p.Subviews) {
            if (_debug_) {
              MyDebug.DPrint($"{indent} Check: {Dynamics.NamedPtr(kid)}");
            }
            if (kid is MyMenuDialog && (kid as MyMenuDialog).isVisible()) {
              _menu = (kid as MyMenuDialog);
              break;
            }
          }
        }

        if (_debug_) {
          MyDebug.DPrint($"{indent} returns {Dynamics.NamedPtr(_menu)}");
        }

        return _menu;
      }
    } // MyFormType
  } // MyForms
}
