/*
 * Builds and lays out the About screen as one shared instance. The XML string declares the control
 * tree, and the static accessors look controls up by name on that instance. FixLayoutOrder caches
 * five of them into static fields, and CalcFormSizes stacks them vertically inside a bordered
 * panel. InitDiag then writes up to four lines of getAboutText into labels, while the text editor
 * that receives the whole text stays hidden. BuildNumber and Rev_and_Build turn the "Revision"
 * line from getSVN_LineBeginsWith into a version string. FixLayoutOrder must run before
 * CalcFormSizes or InitDiag, because both dereference the cached fields without null checks.
 */
namespace EqE_App;

using System;

using DebugStuff;

using static MyForms;
using static SysConst;
public partial class MyForms {
	public partial class Form_About : MyFormType {
		//============================================================================================
		static Form_About ___inst = null;
		/// <summary>
		/// True once makeInstance has stored the form; every static accessor below resolves
		/// controls against this same stored instance.
		/// </summary>
		public static bool haveInstance() { return ___inst != null; }

		/// <summary>
		/// Creates and builds the form at most once; while ___inst is non-null, later calls do
		/// nothing.
		/// </summary>
		public static void makeInstance(string indent) {
			if (___inst == null) {
				___inst = new Form_About();
				// ___inst is assigned before StartBuildForm_Instance runs, so any code reached
				// during the build that reads ___inst or _this_ already sees the new form.
				StartBuildForm_Instance(indent, ___inst, true);
			}
		}
		/// <summary>
		/// Null until makeInstance has run, which is why refreshMe reaches it through ?.
		/// </summary>
		public static Form_About _this_ { get { return ___inst; } }
		//============================================================================================
		static string __xml_str__ = 
@"<class name=""Form_About"">
  <class  type=""Panel""			name=""mainPnl""									>
      <class  type=""Panel""		name=""contentPnlBrdr""							>
          <class  type=""Panel""		name=""contentPnl""							>
              <class  type=""Panel""		name=""nonKeyboardPnlBrdr""				>
                  <class  type=""Panel""		name=""nonKeyboardPnl""				>
                      <class  type=""Label""			name=""label6""						text=""Line 1"" ></class>
                      <class  type=""Label""			name=""label5""						text=""Line 1"" ></class>
                      <class  type=""Label""			name=""label4""						text=""Line 1"" ></class>
                      <class  type=""Label""			name=""label3""						text=""Line 3"" ></class>
                      <class  type=""Label""			name=""label2""						text=""Line 2"" ></class>
                      <class  type=""Label""			name=""label1""						text=""Line 1"" ></class>
                      <class  type=""Editor""			name=""aboutEditor""				></class>
                      <class  type=""Button""		name=""resetBut""					text=""Reset"" ></class>
                      <class  type=""Button""		name=""closeBut""					text=""Copy"" ></class>
                      <class  type=""Label""			name=""titleLbl""					text=""About TheMathApp"" ></class>
                      <class  type=""Label""			name=""resetLbl""					text=""To Factory Defaults"" ></class>
                  </class>
              </class>
              <class  type=""Panel""		name=""keyboardPnl""			>
                  <class  type=""BitMap""		name=""keyboardPB""			></class>
              </class>
          </class>
      </class>
      <class  type=""Panel""			name=""headerPnl""								>
          <class  type=""Button""		name=""tipsBut""			icon=""tool_tip"" ></class>
          <class  type=""Button""		name=""hamburgerBut""		icon=""hamburger"" ></class>
          <class  type=""Button""		name=""iconBut""			text=""Icon"" ></class>
          <class  type=""Button""		name=""helpBut""			icon=""help"" ></class>
          <class  type=""Button""		name=""forwardBut""			icon=""nav_right_256"" ></class>
          <class  type=""Button""		name=""backBut""			icon=""nav_left_256"" ></class>
          <class  type=""Button""		name=""connectedBut""		></class>
      </class>
  </class>
</class>";
		public MyPoint drawAt;
		/// <summary>
		/// Leading part of the string built by Rev_and_Build; with build 1234 it gives "2.1234:"
		/// followed by the platform tag.
		/// </summary>
		public static int REVISION = 2;
		//============================================================================================
		public static MyControl_Label _myResetLbl = null;
		/// <summary>
		/// Each accessor does a fresh lookup by form name and XML control name on ___inst on every
		/// call, while the matching _my* field stays null until FixLayoutOrder copies the result
		/// into it.
		/// </summary>
		static MyControl_Label resetLbl() { return (MyControl_Label) getInstance(nameof (Form_About), __METHOD__("resetLbl"), ___inst); }
		public static MyControl_Button _myResetBut = null;
		static MyControl_Button resetBut() { return (MyControl_Button) getInstance(nameof (Form_About), __METHOD__("resetBut"), ___inst); }
		public static MyControl_Label _myTitleLbl = null;
		static MyControl_Label titleLbl() { return (MyControl_Label) getInstance(nameof (Form_About), __METHOD__("titleLbl"), ___inst); }
		public static MyControl_Button _myCloseBut = null;
		static MyControl_Button closeBut() { return (MyControl_Button) getInstance(nameof (Form_About), __METHOD__("closeBut"), ___inst); }
		public static MyControl_TextEditor _myAboutEditor = null;
		static MyControl_TextEditor aboutEditor() { return (MyControl_TextEditor) getInstance(nameof (Form_About), __METHOD__("aboutEditor"), ___inst); }
		/// <summary>
		/// Unlike the cached fields above, these properties look the panel up on each access, so
		/// they do not depend on FixLayoutOrder having run.
		/// </summary>
		public static MyControl_Panel _myNonKeyboardPnlBrdr { get {return nonKeyboardPnlBrdr(); } }
		static MyControl_Panel nonKeyboardPnlBrdr() { return (MyControl_Panel) getInstance(nameof (Form_About), __METHOD__("nonKeyboardPnlBrdr"), ___inst); }
		public static MyControl_Panel _myNonKeyboardPnl { get { return nonKeyboardPnl(); } }
		static MyControl_Panel nonKeyboardPnl() { return (MyControl_Panel) getInstance(nameof (Form_About), __METHOD__("nonKeyboardPnl"), ___inst); }
		/// <summary>
		/// _myDataLbl_1 to _myDataLbl_4 map to label1 to label4 in order; CalcFormSizes stacks them
		/// top to bottom and InitDiag fills them in that order.
		/// </summary>
		public static MyControl_Label _myDataLbl_1 { get { return label1(); } }
		public static MyControl_Label _myDataLbl_2 { get { return label2(); } }
		public static MyControl_Label _myDataLbl_3 { get { return label3(); } }
		public static MyControl_Label _myDataLbl_4 { get { return label4(); } }
		/// <summary>
		/// label5 and label6 have no public property; InitDiag only hides them and CalcFormSizes
		/// gives them no rectangle.
		/// </summary>
		static MyControl_Label label6() { return (MyControl_Label) getInstance(nameof (Form_About), __METHOD__("label6"), ___inst); }
		static MyControl_Label label5() { return (MyControl_Label) getInstance(nameof (Form_About), __METHOD__("label5"), ___inst); }
		static MyControl_Label label4() { return (MyControl_Label) getInstance(nameof (Form_About), __METHOD__("label4"), ___inst); }
		static MyControl_Label label3() { return (MyControl_Label) getInstance(nameof (Form_About), __METHOD__("label3"), ___inst); }
		static MyControl_Label label2() { return (MyControl_Label) getInstance(nameof (Form_About), __METHOD__("label2"), ___inst); }
		static MyControl_Label label1() { return (MyControl_Label) getInstance(nameof (Form_About), __METHOD__("label1"), ___inst); }
		//============================================================================================
		static MyControl_Button hamburgerBut() { return (MyControl_Button) getInstance(nameof (Form_About), __METHOD__("hamburgerBut"), ___inst); }
		//============================================================================================
		public override MyControl_Panel mainPnl() { return (MyControl_Panel) getInstance(__METHOD__("mainPnl"), ___inst); }
		/// <summary>
		/// These overrides of the base form's control hooks use the lookup without the form-name
		/// argument, still resolving against ___inst.
		/// </summary>
		public override MyControl_Panel headerPnl() { return (MyControl_Panel) getInstance(__METHOD__("headerPnl"), ___inst); }
		public override MyControl_Button backBut() { return (MyControl_Button) getInstance(__METHOD__("backBut"), ___inst); }
		public override MyControl_Button forwardBut() { return (MyControl_Button) getInstance(__METHOD__("forwardBut"), ___inst); }
		public override MyControl_Button iconBut() { return (MyControl_Button) getInstance(__METHOD__("iconBut"), ___inst); }
		public override MyControl_Button connectedBut() { return (MyControl_Button) getInstance(__METHOD__("connectedBut"), ___inst); }
		public override MyControl_Button helpBut() { return (MyControl_Button) getInstance(__METHOD__("helpBut"), ___inst); }
		public override MyControl_Button tipsBut() { return (MyControl_Button) getInstance(__METHOD__("tipsBut"), ___inst); }
		public override MyControl_Panel contentPnlBrdr() { return (MyControl_Panel) getInstance(__METHOD__("contentPnlBrdr"), ___inst); }
		public override MyControl_Panel contentPnl() { return (MyControl_Panel) getInstance(__METHOD__("contentPnl"), ___inst); }
		public override MyControl_Panel keyboardPnl() { return (MyControl_Panel) getInstance(__METHOD__("keyboardPnl"), ___inst); }
		public override MyControl_BitMap keyboardPB() { return (MyControl_BitMap) getInstance(__METHOD__("keyboardPB"), ___inst); }
		public override MyControl_Panel draggablePnl() { return (MyControl_Panel) getInstance(__METHOD__("draggablePnl"), ___inst); }
		public override MyControl_Panel draggableInnerPnl() { return (MyControl_Panel) getInstance(__METHOD__("draggableInnerPnl"), ___inst); }
		public override MyControl_Label draggableMsgLbl_1() { return (MyControl_Label) getInstance(__METHOD__("draggableMsgLbl_1"), ___inst); }
		public override MyControl_Label draggableMsgLbl_2() { return (MyControl_Label) getInstance(__METHOD__("draggableMsgLbl_2"), ___inst); }
		public override MyControl_Panel diagPnl() { return (MyControl_Panel) getInstance(__METHOD__("diagPnl"), ___inst); }
		public override MyControl_Panel diagInnerPnl() { return (MyControl_Panel) getInstance(__METHOD__("diagInnerPnl"), ___inst); }
		public override MyControl_Label diagMsgLbl_1() { return (MyControl_Label) getInstance(__METHOD__("diagMsgLbl_1"), ___inst); }
		public override MyControl_Panel helpPnl() { return (MyControl_Panel) getInstance(__METHOD__("helpPnl"), ___inst); }
		public override MyControl_Panel helpBorderPnl() { return (MyControl_Panel) getInstance(__METHOD__("helpBorderPnl"), ___inst); }
		public override MyControl_Panel helpInnerPnl() { return (MyControl_Panel) getInstance(__METHOD__("helpInnerPnl"), ___inst); }
		public override MyControl_Button helpContentsBut() { return (MyControl_Button) getInstance(__METHOD__("helpContentsBut"), ___inst); }
		public override MyControl_Panel msgPnl() { return (MyControl_Panel) getInstance(__METHOD__("msgPnl"), ___inst); }
		public override MyControl_Panel msgBorderPnl() { return (MyControl_Panel) getInstance(__METHOD__("msgBorderPnl"), ___inst); }
		public override MyControl_Panel msgInnerPnl() { return (MyControl_Panel) getInstance(__METHOD__("msgInnerPnl"), ___inst); }
		public override MyControl_Panel msgIcon() { return (MyControl_Panel) getInstance(__METHOD__("msgIcon"), ___inst); }
		public override MyControl_Label msgLbl_5() { return (MyControl_Label) getInstance(__METHOD__("msgLbl_5"), ___inst); }
		public override MyControl_Label msgLbl_4() { return (MyControl_Label) getInstance(__METHOD__("msgLbl_4"), ___inst); }
		public override MyControl_Label msgLbl_3() { return (MyControl_Label) getInstance(__METHOD__("msgLbl_3"), ___inst); }
		public override MyControl_Label msgLbl_2() { return (MyControl_Label) getInstance(__METHOD__("msgLbl_2"), ___inst); }
		public override MyControl_Label msgLbl_1() { return (MyControl_Label) getInstance(__METHOD__("msgLbl_1"), ___inst); }
		public override MyControl_Button msgCancelBut() { return (MyControl_Button) getInstance(__METHOD__("msgCancelBut"), ___inst); }
		public override MyControl_Button msgOKBut() { return (MyControl_Button) getInstance(__METHOD__("msgOKBut"), ___inst); }
		public override MyControl_Button msgBut_1() { return (MyControl_Button) getInstance(__METHOD__("msgBut_1"), ___inst); }
		public override MyControl_Button msgBut_2() { return (MyControl_Button) getInstance(__METHOD__("msgBut_2"), ___inst); }
		public override MyControl_Button msgBut_3() { return (MyControl_Button) getInstance(__METHOD__("msgBut_3"), ___inst); }
		public override MyControl_Button msgBut_4() { return (MyControl_Button) getInstance(__METHOD__("msgBut_4"), ___inst); }
		public override MyControl_Button msgBut_5() { return (MyControl_Button) getInstance(__METHOD__("msgBut_5"), ___inst); }
		public override MyControl_Button msgBut_6() { return (MyControl_Button) getInstance(__METHOD__("msgBut_6"), ___inst); }
		public override MyControl_Button msgBut_7() { return (MyControl_Button) getInstance(__METHOD__("msgBut_7"), ___inst); }
		public override MyControl_Button msgBut_8() { return (MyControl_Button) getInstance(__METHOD__("msgBut_8"), ___inst); }
		public override MyControl_Button msgCustomBut_0() { return (MyControl_Button) getInstance(__METHOD__("msgCustomBut_0"), ___inst); }
		public override MyControl_Button msgCustomBut_1() { return (MyControl_Button) getInstance(__METHOD__("msgCustomBut_1"), ___inst); }
		public override MyControl_Button msgCustomBut_2() { return (MyControl_Button) getInstance(__METHOD__("msgCustomBut_2"), ___inst); }
		public override MyControl_Button msgCustomBut_3() { return (MyControl_Button) getInstance(__METHOD__("msgCustomBut_3"), ___inst); }
		public override MyControl_Button msgCustomBut_4() { return (MyControl_Button) getInstance(__METHOD__("msgCustomBut_4"), ___inst); }
		public override MyControl_Button msgCustomBut_5() { return (MyControl_Button) getInstance(__METHOD__("msgCustomBut_5"), ___inst); }

		/// <summary>
		/// Hands the base form the XML control tree declared in __xml_str__.
		/// </summary>
		public override string getXmlStr() { return __xml_str__; }

		/// <summary>
		/// A Form_About created directly here is not stored in ___inst, so the static accessors
		/// would not see it; makeInstance is the path that stores it.
		/// </summary>
		public Form_About() : base (eForms.eForm_About) { }

		/// <summary>
		/// Takes the last whitespace-separated token of the "Revision" line and parses it as an
		/// int. Every exception inside the try, including one from the lookup itself, is caught, so
		/// the getter never throws.
		/// </summary>
		public static int BuildNumber {
			get {
				string lineStr = "";

				try {
					lineStr = getSVN_LineBeginsWith("Revision");

					if (APP.isValid(lineStr)) {
						// The trim matters because Split() on text with trailing whitespace leaves
						// an empty last token, and Convert.ToInt32 throws on an empty string.
						lineStr = lineStr.Trim();

						if (APP.isValid(lineStr)) {
							// Split() with no arguments splits on whitespace; for example,
							// "Revision: 1234" gives ["Revision:", "1234"], and "1234" is kept.
							string[] tokens = lineStr.Split();

							lineStr = tokens[tokens.Length - 1];
						}
					}

					// A non-numeric last token throws here and falls through to the catch below.
					int rev = System.Convert.ToInt32(lineStr);

					return rev;
				} catch (Exception ex) {
					APP.removeWarning(ex);

					MyDebug.myConsoleWrite(" bad str: " + lineStr);
					// On any failure the getter logs the text it tried to parse and returns the
					// fixed value 1111111111 instead of throwing.
					return 1111111111;
				}
			}
		}

		/// <summary>
		/// Recomputes BuildNumber, and so repeats the revision lookup, on every access; with build
		/// 1234 the result is "2.1234:" followed by APP.kPlatform_small.
		/// </summary>
		public static string Rev_and_Build {
			get {
				return REVISION.ToString() +"." + BuildNumber.ToString() + ":" + APP.kPlatform_small; 
			}
		}

		public override void SetKeyboard(string indent, bool on_off) { MyForms.SetKeyboard(indent, this, on_off); }

		/// <summary>
		/// The device back button takes the same path as a tap on the header's back button.
		/// </summary>
		public override void drdBackButtonPress(string indent) {
			BT_Clk__backBut(indent);
		}

		public override void clearListSelections(string indent) {
		}

		//==================================================================
		public override void OnFormClose(string indent) { }

		public override void OnFormOpen(string indent) { }
		//==================================================================
		public override void futureMethod_0(string indent) { }

		public static string lastUserEntered = "";

		public static string lastPassEntered = "";

		/// <summary>
		/// Gives the base form this form's hamburger button, looked up fresh on each call.
		/// </summary>
		public override MyControl_Button get_myHamburgerBut() {
			return hamburgerBut();
		}

		public override void doOnSelected(string indent, MyControl_ListView list, int row) {
		}

		//==================================================================
		//==================================================================
		//==================================================================

		static MyControl_Button _myHamburgerBut { get { return hamburgerBut(); } }
		//==================================================================
		//==================================================================
		public override void DumpMe(string indent) { // this is where we can dump debug info
			DumpForm(indent, this);
		}

		public override void refreshMe(string indent = "") {
			MyDebug.DPrint($"{indent}{Name} ");

			// The static _this_ is used with ?., so a refresh before makeInstance has run only
			// prints the debug line.
			_this_?.baseMyRefresh(indent);
		}

		public override void getExtraHelpStk(string indent, MyLinkedList<HelpInfo> help_list) {
		}

		/// <summary>
		/// Must run before CalcFormSizes and InitDiag, because it fills the static title, close,
		/// reset and editor fields that they dereference directly.
		/// </summary>
		public override void FixLayoutOrder(string indent) {
			loadCommonControlPtrs(indent, null);

			// Places the hamburger button in the header with the kTT_Hamburger tooltip constant.
			addButtonToHeader(indent, _myHamburgerBut, kTT_Hamburger, null);
			_myResetLbl = resetLbl();
			_myResetBut = resetBut();
			_myTitleLbl = titleLbl();
			_myCloseBut = closeBut();
			_myAboutEditor = aboutEditor();
		}

		public override void doConnected(string indent, bool connected) {
			doConnectedBase(indent, connected);
		}

		public override bool HasForcedLayout(out bool forceToPortrait, out bool forceToLandscape) {
			return defaultForcedLayout(out forceToPortrait, out forceToLandscape);
		}
		//============================================================================================
		public override void InitDiag(string indent) {
			//*DEBUGGING
			var me = _this_;

			MyDebug.DPrint($"{Dynamics.NamedPtr_rect(me)}");
			//*DEBUGGING-end

			CalcFormSizes(indent);
			// The full text goes into the editor even though CalcFormSizes has hidden it, so only
			// the per-line labels below show the text on screen.
			string txt = getAboutText();
			aboutEditor().myText = txt;
			// Splitting on Environment.NewLine, "\n" and "\r" with empty entries kept handles any
			// line ending. Where Environment.NewLine is "\n", "A\r\nB" gives "A", "", "B", and the
			// empty piece is left for the APP.isValid test below.
			string[] tokens = txt.Split(
				new string[] { Environment.NewLine, "\n", "\r" },
				StringSplitOptions.None
			);

			// Clearing first means that when fewer than four lines are accepted, the remaining
			// labels show nothing instead of their XML placeholder or earlier text.
			_myDataLbl_1.myText = "";
			_myDataLbl_2.myText = "";
			_myDataLbl_3.myText = "";
			_myDataLbl_4.myText = "";

			// label5 and label6 never receive text, so they are hidden.
			label5().setVisible(indent, false);
			label6().setVisible(indent, false);
			// ii counts only tokens that pass APP.isValid, so labels are filled in order of
			// accepted lines, not raw line index. For example, "A", "", "B" puts "B" in the second
			// label if the empty piece is rejected. From the fifth accepted line on, no case
			// matches, and that text is only in the hidden editor.
			int ii = 0;

			foreach (var tok in tokens) {
				if (APP.isValid(tok)) {
					int iii = ii++;

					switch (iii) {
					case 0:	_myDataLbl_1.myText = tok;	break;
					case 1:	_myDataLbl_2.myText = tok;	break;
					case 2:	_myDataLbl_3.myText = tok;	break;
					case 3:	_myDataLbl_4.myText = tok;	break;
					}
				}
			}
			// Sets each data label's children to 90% of the default label font size, truncated to
			// int; ?. skips any label whose myVS is null.
			_myDataLbl_1.myVS?.SetChildren_FontSize(indent, (int) (kDef_Label_FontSize * 0.9f));
			_myDataLbl_2.myVS?.SetChildren_FontSize(indent, (int) (kDef_Label_FontSize * 0.9f));
			_myDataLbl_3.myVS?.SetChildren_FontSize(indent, (int) (kDef_Label_FontSize * 0.9f));
			_myDataLbl_4.myVS?.SetChildren_FontSize(indent, (int) (kDef_Label_FontSize * 0.9f));

			// Passes the cloud user's current connected state to doConnected, which forwards it to
			// doConnectedBase.
			doConnected(indent, TMA_Cloud.xCloud.isConnected_User());
		}

		/// <summary>
		/// Stacks the controls top-down inside the bordered non-keyboard panel, starting at y = 10
		/// and adding each control's height; hidden controls still take up space. After the four
		/// data labels y is 10 + 5 * kFormLabel_H, then 10 more before the close button, and three
		/// button heights follow.
		/// </summary>
		public override void CalcFormSizes (string indent, int y_offset = 0) {
			SetupMsgAndHdrPnls(indent);
			int pnl_w = _myContentPnl.myW;
			// Small devices keep the content panel's own width, and others use kSigninPnl_W. The
			// height is half the content panel's height as it stands before the next set_H changes
			// it.
			int pnl_h = _myContentPnl.myH / 2;

			if (!APP.isSmallDevice()) {
				pnl_w = kSigninPnl_W;
			}

			// The content panel is stretched to the main panel's height only after pnl_h has been
			// taken from its old height.
			_myContentPnl.set_H(_myMainPnl.myH);
			setup_BorderedPnl_In_Panel(indent, pnl_w, pnl_h, _myNonKeyboardPnlBrdr, _myNonKeyboardPnl, _myContentPnl.mySize);
			_myNonKeyboardPnlBrdr.myBackColor = kContentPnl_BorderColor;
			_myNonKeyboardPnl.myBackColor = kContentPnl_BackColor;
			int y = 10;
			// LABELS
			_myTitleLbl.myText = "About The Math App";
			// _myTitleLbl was already dereferenced on the line above, so it must have been cached
			// by FixLayoutOrder; this only refreshes the field with a new lookup.
			_myTitleLbl = titleLbl();
			// The title, editor and data labels are all 1.25 times the standard form label width,
			// centred horizontally in the panel.
			pnl_w = (int) (kFormLabel_W * 1.25f);
			pnl_h = kFormLabel_H;
			_myTitleLbl.myRect = centerControl_W(indent, new MySize( pnl_w, pnl_h), _myNonKeyboardPnl.mySize, y);
			y += pnl_h;
			pnl_h = 400;
			// The editor is 400 tall and placed at the same y as the first data label without
			// advancing y, so it occupies the labels' area; it is hidden a few lines below.
			_myAboutEditor.myRect = centerControl_W(indent, new MySize(pnl_w, pnl_h), _myNonKeyboardPnl.mySize, y);
			// On every platform except iOS, the editor font is set to 75% of the default editor
			// size, truncated to int; iOS keeps its current size.
			if (!APP.isIOS) {
				_myAboutEditor.setFontSize(indent, (int) (kDef_Editor_FontSize * 0.75));
			}
			_myAboutEditor.setVisible(indent, false);
			pnl_h = kFormLabel_H;
			_myDataLbl_1.myRect = centerControl_W(indent, new MySize (pnl_w, pnl_h), _myNonKeyboardPnl.mySize, y);
			y += pnl_h;
			_myDataLbl_2.myRect = centerControl_W(indent, new MySize(pnl_w, pnl_h), _myNonKeyboardPnl.mySize, y);
			y += pnl_h;
			_myDataLbl_3.myRect = centerControl_W(indent, new MySize(pnl_w, pnl_h), _myNonKeyboardPnl.mySize, y);
			y += pnl_h;
			_myDataLbl_4.myRect = centerControl_W(indent, new MySize(pnl_w, pnl_h), _myNonKeyboardPnl.mySize, y);
			y += pnl_h;
			_myDataLbl_1.myBackColor = kContentPnl_BackColor;
			_myDataLbl_2.myBackColor = kContentPnl_BackColor;
			_myDataLbl_3.myBackColor = kContentPnl_BackColor;
			_myDataLbl_4.myBackColor = kContentPnl_BackColor;
			// Adds a 10-unit gap between the last data label and the close button.
			y += 10;

			pnl_w = (int)(kFormButton_W * 1.25f);
			pnl_h = kFormButton_H;

			_myCloseBut.myRect = centerControl_W(indent, new MySize(pnl_w, pnl_h), _myNonKeyboardPnl.mySize, y);
			y += pnl_h;
			// Replaces the XML text "Copy" with "Close".
			_myCloseBut.myText = "Close";
			_myResetLbl.myText = "Reset to factory settings";
			_myResetLbl.myRect = centerControl_W(indent, new MySize(pnl_w, pnl_h), _myNonKeyboardPnl.mySize, y);
			y += pnl_h;
			// The reset label and reset button are still given rectangles and advance y, so their
			// space stays reserved at the bottom even though both are hidden.
			_myResetLbl.setVisible(indent, false);
			pnl_h = kFormButton_H;
			_myResetBut.myRect = centerControl_W(indent, new MySize(pnl_w, pnl_h), _myNonKeyboardPnl.mySize, y);
			y += pnl_h;
			_myResetBut.myText = "Reset to factory settings";
			_myResetBut.setBorder_Bottom(eBorderType.Mid);
			_myResetBut.setVisible(indent, false);

			_myCloseBut.setActive();
			// The content height passed on is the final y plus the main panel's height.
			reCalc_ContentPnl(indent, 0, y + _myMainPnl.myH);

			//NO KEYBOARD PANEL FOR THIS FORM
			_myKeyboardPnl.setVisible(indent, false);
		}
		//==================================================================

		public override void doScrollWheel(string indent, int delta) {
		}
	}
}
