/*
 * Defines the bug report form as one shared instance whose control tree is laid out by an XML
 * string: a summary text box with its label, Cancel and Send Report buttons, a keyboard panel and
 * a header row of navigation buttons. makeInstance creates that instance once and hands it to
 * MyForms.StartBuildForm_Instance. From then on, every control accessor finds its control by name
 * through MyForms.getInstance against that instance, and nothing is cached in this class. Opening
 * the form sends a touch-up to the summary box's view, and closing it clears the summary text.
 */
using System;
using DebugStuff;

namespace EqE_App {
	public partial class MyForms {

		public partial class Form_BugReport : MyFormType {
			/// <summary>
			/// The single form object shared by all static members. It stays null until
			/// makeInstance runs, and every accessor passes it as the owner for its lookup.
			/// </summary>
			private static Form_BugReport ___inst = null;
			/// <summary>
			/// The layout markup, built once by the static constructor and handed out by getXmlStr.
			/// It is only read after that.
			/// </summary>
			private static string __xml_str__;
			/// <summary>
			/// Holds the action registered through setOKCallback. It starts null, and each new
			/// registration replaces the one before.
			/// </summary>
			public static Action? myOkAction;

			/// <summary>
			/// Reports whether makeInstance has already created the shared form, so callers can
			/// check before they rely on _this_.
			/// </summary>
			public static bool haveInstance() {
				bool result = ___inst != null;
				return result;
			}

			/// <summary>
			/// Creates and builds the form only on the first call. Later calls leave the existing
			/// instance untouched, so StartBuildForm_Instance runs at most once for this form.
			/// </summary>
			public static void makeInstance(string indent) {
				if (___inst == null) {
					___inst = new Form_BugReport();
					MyForms.StartBuildForm_Instance(indent, ___inst, true);
				}
			}

			/// <summary>
			/// Read-only view of the shared instance. It is null until makeInstance has run, so the
			/// lookups below pass null before then.
			/// </summary>
			public static Form_BugReport? _this_ { get { return ___inst; } }

			/// <summary>
			/// The static constructor runs once, before the type is first used, so the layout
			/// string is ready before getXmlStr can be called. The nesting in the markup is the
			/// control tree: mainPnl holds contentPnlBrdr and headerPnl, summaryPnl and buttonPnl
			/// sit inside nonKeyboardPnl, and keyboardPnl holds the keyboardPB bitmap.
			/// </summary>
			static Form_BugReport() {
				__xml_str__ = "" +
					"" +
					"<class name=\"Form_BugReport\">" +
					"   <class  type=\"Panel\" name=\"mainPnl\"                                  >" +
					"       <class  type=\"Panel\" name=\"contentPnlBrdr\"                       >" +
					"           <class  type=\"Panel\" name=\"contentPnl\"                       >" +
					"               <class  type=\"Panel\" name=\"nonKeyboardPnlBrdr\"           >" +
					"                   <class  type=\"Panel\" name=\"nonKeyboardPnl\"           >" +
					"                       <class  type=\"Panel\" name=\"summaryPnl\"           >" +
					"                           <class  type=\"TextBox\" name=\"summaryTB\"      ></class>" +
					"                           <class  type=\"Label\" name=\"summaryLbl\"       text=\"Summary\" ></class>" +
					"                       </class>" +
					"                       <class  type=\"Panel\" name=\"buttonPnl\"            >" +
					"                           <class  type=\"Button\" name=\"cancelBut\"       text=\"Cancel\" ></class>" +
					"                           <class  type=\"Button\" name=\"errInfoSendBut\"  text=\"Send Report\" ></class>" +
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
					"           <class  type=\"Button\" name=\"iconBut\"                         text=\"Icon\" ></class>" +
					"           <class  type=\"Button\" name=\"keyboardBut\"                     icon=\"keyboard\" ></class>" +
					"           <class  type=\"Button\" name=\"helpBut\"                         icon=\"help\" ></class>" +
					"           <class  type=\"Button\" name=\"forwardBut\"                      icon=\"nav_right_256\" ></class>" +
					"           <class  type=\"Button\" name=\"hamburgerBut\"                    icon=\"hamburger\" ></class>" +
					"           <class  type=\"Button\" name=\"backBut\"                         icon=\"nav_left_256\" ></class>" +
					"           <class  type=\"Button\" name=\"connectedBut\"                    ></class>" +
					"       </class>" +
					"   </class>" +
					" </class>";
			}

			/// <summary>
			/// Passes the form's enum id to MyFormType. makeInstance is the place that calls this
			/// constructor for the shared instance.
			/// </summary>
			public Form_BugReport() : base(eForms.eForm_BugReport) { }

			/// <summary>
			/// These private lookups pass the form name "Form_BugReport" and the control name to
			/// MyForms.getInstance and cast the result to the expected control type. Each call does
			/// a fresh lookup, and a control of a different type would make the cast throw.
			/// </summary>
			private static MyForms.MyControl_Button errInfoSendBut() { return (MyForms.MyControl_Button)MyForms.getInstance("Form_BugReport", __METHOD__("errInfoSendBut"), _this_); }
			private static MyForms.MyControl_Button cancelBut() { return (MyForms.MyControl_Button)MyForms.getInstance("Form_BugReport", __METHOD__("cancelBut"), _this_); }
			private static MyForms.MyControl_Panel buttonPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance("Form_BugReport", __METHOD__("buttonPnl"), _this_); }
			private static MyForms.MyControl_Button hamburgerBut() { return (MyForms.MyControl_Button)MyForms.getInstance("Form_BugReport", __METHOD__("hamburgerBut"), _this_); }
			private static MyForms.MyControl_TextBox summaryTB() { return (MyForms.MyControl_TextBox)MyForms.getInstance("Form_BugReport", __METHOD__("summaryTB"), _this_); }
			private static MyForms.MyControl_Label summaryLbl() { return (MyForms.MyControl_Label)MyForms.getInstance("Form_BugReport", __METHOD__("summaryLbl"), _this_); }
			private static MyForms.MyControl_Panel summaryPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance("Form_BugReport", __METHOD__("summaryPnl"), _this_); }
			private static MyForms.MyControl_Button keyboardBut() { return (MyForms.MyControl_Button)MyForms.getInstance("Form_BugReport", __METHOD__("keyboardBut"), _this_); }
			private static MyForms.MyControl_Panel nonKeyboardPnlBrdr() { return (MyForms.MyControl_Panel)MyForms.getInstance("Form_BugReport", __METHOD__("nonKeyboardPnlBrdr"), _this_); }
			private static MyForms.MyControl_Panel nonKeyboardPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance("Form_BugReport", __METHOD__("nonKeyboardPnl"), _this_); }


			// overrides base class methods and properties. (ie, not static) 
			public override MyForms.MyControl_Panel mainPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("mainPnl"), _this_); }
			/// <summary>
			/// The overrides use the two-argument getInstance without the form name, and each cast
			/// assumes the stored control has the type this override returns.
			/// </summary>
			public override MyForms.MyControl_Panel headerPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("headerPnl"), _this_); }
			public override MyForms.MyControl_Button backBut() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("backBut"), _this_); }
			public override MyForms.MyControl_Button forwardBut() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("forwardBut"), _this_); }
			public override MyForms.MyControl_Button iconBut() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("iconBut"), _this_); }
			public override MyForms.MyControl_Button connectedBut() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("connectedBut"), _this_); }
			public override MyForms.MyControl_Button helpBut() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("helpBut"), _this_); }
			public override MyForms.MyControl_Button tipsBut() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("tipsBut"), _this_); }
			public override MyForms.MyControl_Panel contentPnlBrdr() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("contentPnlBrdr"), _this_); }
			public override MyForms.MyControl_Panel contentPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("contentPnl"), _this_); }
			public override MyForms.MyControl_Panel keyboardPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("keyboardPnl"), _this_); }
			public override MyForms.MyControl_BitMap keyboardPB() { return (MyForms.MyControl_BitMap)MyForms.getInstance(__METHOD__("keyboardPB"), _this_); }
			/// <summary>
			/// The draggable, diagnostic, help and message controls from here down are looked up by
			/// name in the same way as the ones declared in the layout string.
			/// </summary>
			public override MyForms.MyControl_Panel draggablePnl() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("draggablePnl"), _this_); }
			public override MyForms.MyControl_Panel draggableInnerPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("draggableInnerPnl"), _this_); }
			public override MyForms.MyControl_Label draggableMsgLbl_1() { return (MyForms.MyControl_Label)MyForms.getInstance(__METHOD__("draggableMsgLbl_1"), _this_); }
			public override MyForms.MyControl_Label draggableMsgLbl_2() { return (MyForms.MyControl_Label)MyForms.getInstance(__METHOD__("draggableMsgLbl_2"), _this_); }
			public override MyForms.MyControl_Panel diagPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("diagPnl"), _this_); }
			public override MyForms.MyControl_Panel diagInnerPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("diagInnerPnl"), _this_); }
			public override MyForms.MyControl_Label diagMsgLbl_1() { return (MyForms.MyControl_Label)MyForms.getInstance(__METHOD__("diagMsgLbl_1"), _this_); }
			public override MyForms.MyControl_Panel helpPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("helpPnl"), _this_); }
			public override MyForms.MyControl_Panel helpBorderPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("helpBorderPnl"), _this_); }
			public override MyForms.MyControl_Panel helpInnerPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("helpInnerPnl"), _this_); }
			public override MyForms.MyControl_Button helpContentsBut() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("helpContentsBut"), _this_); }
			public override MyForms.MyControl_Panel msgPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("msgPnl"), _this_); }
			public override MyForms.MyControl_Panel msgBorderPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("msgBorderPnl"), _this_); }
			public override MyForms.MyControl_Panel msgInnerPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("msgInnerPnl"), _this_); }
			public override MyForms.MyControl_Panel msgIcon() { return (MyForms.MyControl_Panel)MyForms.getInstance(__METHOD__("msgIcon"), _this_); }
			public override MyForms.MyControl_Label msgLbl_5() { return (MyForms.MyControl_Label)MyForms.getInstance(__METHOD__("msgLbl_5"), _this_); }
			public override MyForms.MyControl_Label msgLbl_4() { return (MyForms.MyControl_Label)MyForms.getInstance(__METHOD__("msgLbl_4"), _this_); }
			public override MyForms.MyControl_Label msgLbl_3() { return (MyForms.MyControl_Label)MyForms.getInstance(__METHOD__("msgLbl_3"), _this_); }
			public override MyForms.MyControl_Label msgLbl_2() { return (MyForms.MyControl_Label)MyForms.getInstance(__METHOD__("msgLbl_2"), _this_); }
			public override MyForms.MyControl_Label msgLbl_1() { return (MyForms.MyControl_Label)MyForms.getInstance(__METHOD__("msgLbl_1"), _this_); }
			public override MyForms.MyControl_Button msgCancelBut() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgCancelBut"), _this_); }
			public override MyForms.MyControl_Button msgOKBut() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgOKBut"), _this_); }
			public override MyForms.MyControl_Button msgBut_1() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_1"), _this_); }
			public override MyForms.MyControl_Button msgBut_2() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_2"), _this_); }
			public override MyForms.MyControl_Button msgBut_3() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_3"), _this_); }
			public override MyForms.MyControl_Button msgBut_4() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_4"), _this_); }
			public override MyForms.MyControl_Button msgBut_5() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_5"), _this_); }
			public override MyForms.MyControl_Button msgBut_6() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_6"), _this_); }
			public override MyForms.MyControl_Button msgBut_7() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_7"), _this_); }
			public override MyForms.MyControl_Button msgBut_8() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgBut_8"), _this_); }
			public override MyForms.MyControl_Button msgCustomBut_0() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgCustomBut_0"), _this_); }
			public override MyForms.MyControl_Button msgCustomBut_1() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgCustomBut_1"), _this_); }
			public override MyForms.MyControl_Button msgCustomBut_2() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgCustomBut_2"), _this_); }
			public override MyForms.MyControl_Button msgCustomBut_3() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgCustomBut_3"), _this_); }
			public override MyForms.MyControl_Button msgCustomBut_4() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgCustomBut_4"), _this_); }
			public override MyForms.MyControl_Button msgCustomBut_5() { return (MyForms.MyControl_Button)MyForms.getInstance(__METHOD__("msgCustomBut_5"), _this_); }


			/// <summary>
			/// Supplies the layout markup from the static constructor to the shared form-building
			/// code.
			/// </summary>
			public override string getXmlStr() {
				return __xml_str__;
			}


			/// <summary>
			/// Delegates to the shared DumpForm routine with this instance.
			/// </summary>
			public override void DumpMe(string indent) {DumpForm(indent, this); }

			/// <summary>
			/// Logs the form name, then refreshes through the shared instance rather than this
			/// object. When no instance exists yet, the null-conditional call skips the refresh.
			/// </summary>
			public override void refreshMe(string indent = "") {
				MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} ", indent, Name));
				_this_?.baseMyRefresh(indent);
			}


			/// <summary>
			/// The device back button takes the same path as tapping backBut on the header.
			/// </summary>
			public override void drdBackButtonPress(string indent) {
				BT_Clk__backBut(indent);
			}

			/// <summary>
			/// The form has no list views, so there are no selections to clear.
			/// </summary>
			public override void clearListSelections(string indent) {
			}

			/// <summary>
			/// Empties the summary box so the next opening starts with no leftover text. If the
			/// text box lookup returns null, nothing happens.
			/// </summary>
			public override void OnFormClose(string indent) {
				_mySummaryTB?.set__myText("");
			}

			/// <summary>
			/// Logs the form, then sends the summary box's view a touch-up near its top-right
			/// corner. For a box 300 wide the point is (280, 10). The last argument passes false to
			/// TouchUp_Event.
			/// </summary>
			public override void OnFormOpen(string indent) {
				MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}", indent, NamedPtr));
				// Reading _mySummaryTB here and on the next line performs two separate lookups.
				if (_mySummaryTB != null) {
					_mySummaryTB.myVS?.TouchUp_Event(indent, new MyPoint(_mySummaryTB.myW - 20, 10), false);
				}
			}



			public override void futureMethod_0(string indent) {
			}



			/// <summary>
			/// Returns the header's hamburger button through the private static lookup, so shared
			/// code can reach it without knowing this form's type.
			/// </summary>
			public override MyForms.MyControl_Button get_myHamburgerBut() {
				return hamburgerBut(); // its a specific MyForms form instance
			}



			/// <summary>
			/// Empty because this form declares no list view that could raise a selection.
			/// </summary>
			public override void doOnSelected(string indent, MyForms.MyControl_ListView list, int row) {
			}


			/// <summary>
			/// Adds only the standard help entries; this form contributes nothing of its own to
			/// help_list.
			/// </summary>
			public override void getExtraHelpStk(string indent, MyLinkedList<MyForms.MyFormType.HelpInfo> help_list) {
				setupExtraHelp_Standard(indent, help_list);
			}


			/// <summary>
			/// Each property getter re-runs its lookup on every read, so a value always comes from
			/// the current instance. Nothing is stored between reads.
			/// </summary>
			private static MyForms.MyControl_Panel? _mySummaryPnl { get { return summaryPnl(); } }
			private static MyForms.MyControl_Label? _mySummaryLbl { get { return summaryLbl(); } }
			/// <summary>
			/// Public, unlike the other properties here, so code outside the class can read or set
			/// the summary text.
			/// </summary>
			public static MyForms.MyControl_TextBox? _mySummaryTB { get { return summaryTB(); } }
			private static MyForms.MyControl_Panel? _myButtonPnl { get { return buttonPnl(); } }
			private static MyForms.MyControl_Button? _myErrInfoSendBut { get { return errInfoSendBut(); } }
			private static MyForms.MyControl_Button? _myCancelBut { get { return cancelBut(); } }
			private static MyForms.MyControl_Panel? _myNonKeyboardPnlBrdr { get { return nonKeyboardPnlBrdr(); } }
			private static MyForms.MyControl_Panel? _myNonKeyboardPnl { get { return nonKeyboardPnl(); } }


			/// <summary>
			/// Replaces any action stored before; this method does not invoke it.
			/// </summary>
			public static void setOKCallback(Action onOk) { myOkAction = onOk; }

		}
	}

}
