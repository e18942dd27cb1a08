/*
 * Builds and runs the home screen as one shared form instance. An XML string declares its control
 * tree, and makeInstance builds that tree once. Most accessors look up their control by name
 * through getInstance each time they are called, rather than keeping it in a field. The history
 * list and the touch-behavior button are the exceptions: they are cached in statics during
 * InitDiag and FixLayoutOrder. FixLayoutOrder arranges the header buttons and may show a loading
 * message, while InitDiag places and fills the history list. Double-clicking a history row shows a
 * wait message and queues an open request for that row.
 */
using System.Collections.Generic;

using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System.Numerics;

using DebugStuff;
using static EqE_App.APP;

using TMA_Cloud;

namespace EqE_App
{
	using static Dynamics;

	public partial class MyForms
	{
        public partial class Form_Home: MyFormType
        {
            /// <summary>
            /// The single shared instance, null until makeInstance runs. Every accessor below
            /// passes it to getInstance, so they all depend on the form having been created first.
            /// </summary>
            private static MyForms.Form_Home ___inst = null;
            public static bool haveInstance() { return ___inst != null; }

            /// <summary>
            /// Creates and starts building the form only on the first call. Later calls find the
            /// instance already set and return without doing anything, so their indent argument is
            /// unused.
            /// </summary>
            public static void makeInstance(string indent)
            {
                if (___inst == null)
                {
                    ___inst = new MyForms.Form_Home();

                    // Building is started only for the instance just created, so the control tree
                    // is not built again for an existing instance.
                    StartBuildForm_Instance(indent, ___inst);
                }

                return;
            }

            /// <summary>
            /// Static view of the shared instance; it is null before makeInstance, which is why
            /// refreshMe tests it before use.
            /// </summary>
            public static Form_Home _this_ { get { return ___inst; } }

            public int MyFontSize;

            /// <summary>
            /// The nested class elements give each control's type, name and optional text or icon,
            /// and nesting decides the parent. All header buttons sit under headerPnl. Inside
            /// contentPnl, keyboardPnl sits beside nonKeyboardPnlBrdr. The history ListView carries
            /// a list holding one entry named Previous Files with two integers.
            /// </summary>
            private static string __xml_str__ =
                                     "<class name=\"Form_Home\">"
                                    +"   <class  type=\"Panel\" name=\"mainPnl\"                                  >"
                                    +"       <class  type=\"Panel\" name=\"contentPnlBrdr\"                       >"
                                    +"           <class  type=\"Panel\" name=\"contentPnl\"                       >"
                                    +"               <class  type=\"Panel\" name=\"nonKeyboardPnlBrdr\"           >"
                                    +"                   <class  type=\"Panel\" name=\"nonKeyboardPnl\"           >"
                                    +"                       <class  type=\"Panel\" name=\"historyPanel\"         >"
                                    +"                           <class  type=\"Panel\" name=\"listLabelPnl\"     >"

                                    +"                               <class  type=\"Label\" name=\"historyLabel\"  text=\"Your Recent Files\" ></class>"
                                    +"                           </class>"
                                    +"                           <class  type=\"ListView\" name=\"historyList\"   ><list>"
                                    +"<obj><name>Previous Files</name><int>0</int><int>300</int></obj>"
                                    +"</list></class>"

                                    +"                       </class>"

                                    +"                   </class>"
                                    +"               </class>"


                                    +"               <class  type=\"Panel\" name=\"keyboardPnl\"                  >"

                                    +"                   <class  type=\"BitMap\" name=\"keyboardPB\"              ></class>"

                                    +"               </class>"

                                    +"           </class>"
                                    +"       </class>"

                                    +"       <class  type=\"Panel\" name=\"headerPnl\"                            >"

                                    +"           <class  type=\"Button\" name=\"tipsBut\"                         icon=\"tool_tip\" ></class>"
                                    +"           <class  type=\"Button\" name=\"touchBehaviorBut\"                ></class>"
                                    +"           <class  type=\"Button\" name=\"iconBut\"                         text=\"Icon\" ></class>"
                                    +"           <class  type=\"Button\" name=\"keyboardBut\"                     icon=\"keyboard\" ></class>"

                                    +"           <class  type=\"Button\" name=\"clearHistBut\"                    icon=\"list\" ></class>"
                                    +"           <class  type=\"Button\" name=\"helpBut\"                         icon=\"help\" ></class>"

                                    +"           <class  type=\"Button\" name=\"contactsBut\"                     icon=\"contacts_256\" ></class>"
                                    +"           <class  type=\"Button\" name=\"forwardBut\"                      icon=\"nav_right_256\" ></class>"

                                    +"           <class  type=\"Button\" name=\"hamburgerBut\"                    icon=\"hamburger\" ></class>"
                                    +"           <class  type=\"Button\" name=\"backBut\"                         icon=\"nav_left_256\" ></class>"
                                    +"           <class  type=\"Button\" name=\"connectedBut\"                    text=\"Signin\" ></class>"
                                    +"           <class  type=\"Button\" name=\"openPickerBut\"                   icon=\"file_256\" ></class>"

                                    +"       </class>"

                                    +"   </class>"
                                    +" </class>"
                                    ;

            /// <summary>
            /// Each override resolves its control by name through getInstance on the shared
            /// instance at the moment of the call, so callers always get whatever the control tree
            /// currently holds under that name.
            /// </summary>
            public override MyControl_Panel mainPnl() { return (MyControl_Panel)getInstance(__METHOD__("mainPnl"), ___inst); }
            public override MyControl_Panel headerPnl() { return (MyControl_Panel)getInstance(__METHOD__("headerPnl"), ___inst); }
            public override MyControl_Button backBut() { return (MyControl_Button)getInstance(__METHOD__("backBut"), ___inst); }
            public override MyControl_Button forwardBut() { return (MyControl_Button)getInstance(__METHOD__("forwardBut"), ___inst); }
            public override MyControl_Button iconBut() { return (MyControl_Button)getInstance(__METHOD__("iconBut"), ___inst); }
            public override MyControl_Button connectedBut() { return (MyControl_Button)getInstance(__METHOD__("connectedBut"), ___inst); }
            public override MyControl_Button helpBut() { return (MyControl_Button)getInstance(__METHOD__("helpBut"), ___inst); }
            public override MyControl_Button tipsBut() { return (MyControl_Button)getInstance(__METHOD__("tipsBut"), ___inst); }

            public override MyControl_Panel contentPnlBrdr() { return (MyControl_Panel)getInstance(__METHOD__("contentPnlBrdr"), ___inst); }
            public override MyControl_Panel contentPnl() { return (MyControl_Panel)getInstance(__METHOD__("contentPnl"), ___inst); }

            public override MyControl_Panel keyboardPnl() { return (MyControl_Panel)getInstance(__METHOD__("keyboardPnl"), ___inst); }
            public override MyControl_BitMap keyboardPB() { return (MyControl_BitMap)getInstance(__METHOD__("keyboardPB"), ___inst); }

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

            /// <summary>
            /// Assigned in InitDiag from the value putList_etc_InPanel returns and null until then,
            /// which is why clearListSelections checks it before use.
            /// </summary>
            public static MyForms.MyControl_ListView _myHistoryList = null;
            /// <summary>
            /// These static wrappers look the control up again on every read instead of storing a
            /// reference, so they work from static members.
            /// </summary>
            public static MyForms.MyControl_Panel _myHistoryPanel { get { return historyPanel();  } }
            public static MyForms.MyControl_Panel _myListLabelPnl { get { return listLabelPnl(); } }
            public static MyForms.MyControl_Label _myHistoryLabel { get { return historyLabel(); } }

            /// <summary>
            /// Holds the button that addButtonToHeader returned for touchBehaviorBut in
            /// FixLayoutOrder; null before that method runs.
            /// </summary>
            public static MyForms.MyControl_Button _myTouchBehaviorMsg = null;
            
            public static MyForms.MyControl_Panel _myNonKeyboardPnlBrdr { get { return nonKeyboardPnlBrdr(); } }
            public static MyForms.MyControl_Panel _myNonKeyboardPnl { get { return nonKeyboardPnl(); } }

            /// <summary>
            /// Fixed message texts passed to TurnMsg_On while slow work is pending.
            /// </summary>
            private static string kMsg_LoadingHistoryList { get { return "Loading History List....";  } }
            private static string kMsg_OpeningFile { get { return "Opening File..... "; } }
            private static string kMsg_OpeningChat { get { return "Opening Chat....."; } }

            /// <summary>
            /// Hands the layout string above to the base class through its override.
            /// </summary>
            public override string getXmlStr() { return __xml_str__; }

            /// <summary>
            /// Ties this form to its eForms.eForm_Home identifier through the base constructor.
            /// </summary>
            public Form_Home() : base(eForms.eForm_Home) { }
            /// <summary>
            /// These private static lookups pass the form name explicitly along with the shared
            /// instance, which lets static members such as the _my properties call them.
            /// </summary>
            private static MyControl_ListView historyList() { return (MyControl_ListView)getInstance("Form_Home", __METHOD__("historyList"), ___inst); }

            private static MyControl_Label historyLabel() { return (MyControl_Label)getInstance("Form_Home", __METHOD__("historyLabel"), ___inst); }
            private static MyControl_Panel historyPanel() { return (MyControl_Panel)getInstance("Form_Home", __METHOD__("historyPanel"), ___inst); }

            private static MyControl_Button openPickerBut() { return (MyControl_Button)getInstance("Form_Home", __METHOD__("openPickerBut"), ___inst); }
            private static MyControl_Button hamburgerBut() { return (MyControl_Button)getInstance("Form_Home", __METHOD__("hamburgerBut"), ___inst); }

            private static MyControl_Button contactsBut() { return (MyControl_Button)getInstance("Form_Home", __METHOD__("contactsBut"), ___inst); }
            private static MyControl_Button clearHistBut() { return (MyControl_Button)getInstance("Form_Home", __METHOD__("clearHistBut"), ___inst); }
            private static MyControl_Button keyboardBut() { return (MyControl_Button)getInstance("Form_Home", __METHOD__("keyboardBut"), ___inst); }

            private static MyControl_Panel nonKeyboardPnlBrdr() { return (MyControl_Panel)getInstance("Form_Home", __METHOD__("nonKeyboardPnlBrdr"), ___inst); }
            private static MyControl_Panel nonKeyboardPnl() { return (MyControl_Panel)getInstance("Form_Home", __METHOD__("nonKeyboardPnl"), ___inst); }

            private static MyControl_Panel listLabelPnl() { return (MyControl_Panel)getInstance("Form_Home", __METHOD__("listLabelPnl"), ___inst); }

            private static MyControl_Button touchBehaviorBut() { return (MyControl_Button)getInstance("Form_Home", __METHOD__("touchBehaviorBut"), ___inst); }
            /// <summary>
            /// Keyboard toggling is left entirely to MyKeyboard.ToggleKeyboard.
            /// </summary>
            public static void BT_Clk__keyboardBut(string indent) { MyKeyboard.ToggleKeyboard(indent); }

            /// <summary>
            /// Forwards to the shared MyForms.SetKeyboard with this form as the target.
            /// </summary>
            public override void SetKeyboard(string indent, bool on_off) { MyForms.SetKeyboard(indent, this, on_off);  }

            /// <summary>
            /// Copies the list's selected row into the out parameter and resolves it to a history
            /// entry, so the caller gets both the file and the row to queue.
            /// </summary>
            private MyFileInfo getFileAtSelected(string indent, MyControl_ListView theList, out int row)
            {
                row = theList.List_SelectedRow;
                return getFileFromHistoryList(indent, row );
            }

            /// <summary>
            /// Double-click callback wired in InitDiag. When the selected row maps to a file, it
            /// shows a wait message naming that file and queues the open request. When
            /// getFileFromHistoryList returns null, nothing is shown or queued.
            /// </summary>
            public void ListDoubleClick(MyControl_ListView theList)
            {
                string indent = "DblClk: ";
                int row;

                MyFileInfo fInfo = getFileAtSelected(indent, theList, out row );

                // The placeholder is replaced only when a file is found, and the message is shown
                // only in that branch, so the placeholder itself is never displayed.
                string fName = ".....";

                if (fInfo != null)
                {
                    fName = fInfo.FileName;

                    _this_.TurnMsg_On(indent, "Please Wait", kMsg_OpeningFile, fName, false );

                    // The do-nothing delay is queued ahead of the eOpenHistory request, so the
                    // open request with its row sits behind the delay in the to-do list.
                    addDoNothingDelay(indent);
                    addMyToDo(indent, eToDo.eOpenHistory, row);
                }

                return;
            }

            /// <summary>
            /// Swipes on the history list have no effect on this form.
            /// </summary>
            public void ListSwipe(MyControl_ListView theList, int row)
            {
            }

            public override void DumpMe(string indent) { MyForms.DumpForm(indent, this); }
            
            /// <summary>
            /// Logs the form name, then refreshes through the shared instance, and skips the
            /// refresh when no instance exists.
            /// </summary>
            public override void refreshMe(string indent = "") { MyDebug.DPrint($"{indent}{Name} "); if (_this_ != null) { _this_.baseMyRefresh(indent); } }

            /// <summary>
            /// Does nothing when the history list has not been created yet by InitDiag.
            /// </summary>
            public override void clearListSelections(string indent) { if (_myHistoryList != null) { _myHistoryList.clearSelection(indent); } }

            public override void OnFormClose(string indent) { return; }

            public override void OnFormOpen(string indent) { MyDebug.DPrint($"{indent}{NamedPtr}"); }

            /// <summary>
            /// Uses the standard extra help entries with nothing specific to this form.
            /// </summary>
            public override void getExtraHelpStk(string indent, MyLinkedList<MyFormType.HelpInfo> help_list) { setupExtraHelp_Standard(indent, help_list ); }

            /// <summary>
            /// Header buttons are added in call order: hamburger, file picker, contacts,
            /// clear-history, then touch-behavior with an empty tool tip. The clear-history tool
            /// tip is built from four lines explaining that files are kept and the page changes
            /// when history empties.
            /// </summary>
            public override void FixLayoutOrder(string indent)
            {
                MyDebug.DPrint($"{indent}here");

                addButtonToHeader(indent, hamburgerBut(), kTT_Hamburger);
                addButtonToHeader(indent, openPickerBut(), kTT_FilePicker);

                addButtonToHeader(indent, contactsBut(), kTT_Contacts);
                addButtonToHeader(indent, clearHistBut(), createToolTips("Clear this list. ", "Files are not deleted.", "Page will change to File Manager,", "since History will be empty" ));

                _myTouchBehaviorMsg = addButtonToHeader(indent, touchBehaviorBut(), "");

                // The keyboard button declared in the XML is hidden on this form.
                keyboardBut().setVisible(indent, false);

                // Gives the non-keyboard border and inner panel the shared content-panel border
                // and background colors from SysConst.
                _myNonKeyboardPnlBrdr.myBackColor = SysConst.kContentPnl_BorderColor;
                _myNonKeyboardPnl.myBackColor = SysConst.kContentPnl_BackColor;

                // On the isDrd path, the keyboard panel and its bitmap get fixed rectangles at the
                // origin, 2500 for the panel and 3500 for the bitmap.
                if (isDrd)
                {
                    _myKeyboardPnl.myRect = new MyRectangle(0, 0, 2500, 2500);
                    _myKeyboardPB.myRect = new MyRectangle(0, 0, 3500, 3500);
                }

                loadCommonControlPtrs(indent);

                MyDebug.DPrint($"{indent}FixLayoutOrder is here");

                // The loading message is shown only when Form_Signin.isLocalOnly is false; in
                // local-only mode no wait message appears here.
                if (Form_Signin.isLocalOnly == false)
                {
                    TurnMsg_On(indent, "Please Wait", kMsg_LoadingHistoryList, false );
                }

                MyDebug.DPrint($"{indent}FixLayoutOrder is done here");
            }

            public override void doConnected(string indent, bool connected) { doConnectedBase(indent, connected); }
            
            /// <summary>
            /// Uses the default forced-layout answer, with both out flags set by
            /// defaultForcedLayout.
            /// </summary>
            public override bool HasForcedLayout(out bool forceToPortrait, out bool forceToLandscape) { return defaultForcedLayout(out forceToPortrait, out forceToLandscape); }

            public override void futureMethod_0(string indent) { }

            public override MyControl_Button get_myHamburgerBut() { return hamburgerBut(); }

            public override void doOnSelected(string indent, MyControl_ListView list, int row) { }

            /// <summary>
            /// The device back-button press takes the same path as a click on backBut.
            /// </summary>
            public override void drdBackButtonPress(string indent) { BT_Clk__backBut(indent); }

            /// <summary>
            /// Sizes are computed first, then the history list is created inside its panel and
            /// cached. After that, double-click is wired, the connection state is applied, the list
            /// is filled and the keyboard is turned off.
            /// </summary>
            public override void InitDiag(string indent)
            {
                MyDebug.DPrint($"{Dynamics.NamedPtr_rect(_this_)}");

                CalcFormSizes(indent);

                // putList_etc_InPanel puts a list into the history panel together with the label
                // panel and returns it; the returned list becomes _myHistoryList, and the panel is
                // then renamed histListPnl.
                _myHistoryList = _myHistoryPanel.putList_etc_InPanel(indent, _myListLabelPnl);
                _myHistoryPanel.Name = "histListPnl";

                MyDebug.DPrint($"{indent}           list: {_myHistoryList.NamedPtr}");
                MyDebug.DPrint($"{indent}          panel: {_myHistoryPanel.NamedPtr}");
                MyDebug.DPrint($"{indent} panel->myPanel: {_myHistoryPanel.myPanel.NamedPtr}");

                // Wires the shared instance's ListDoubleClick as the list's double-click callback.
                _myHistoryList.setDoubleClick( _this_.ListDoubleClick );

                // The connected state comes from xCloud.isConnected_User(null) at the moment
                // InitDiag runs.
                doConnected(indent, xCloud.isConnected_User(null));

                _this_.UpdateHistoryList(indent);

                // Leaves the form with the keyboard turned off after the list has been filled.
                APP.Keyboard_Off(indent);
            }

            private static int testButClicks = 0;
        }
    }
}
