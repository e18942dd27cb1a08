/*
 * Describes and lays out a chat screen. A static XML string gives the control tree: a contacts
 * column with a groups list and a contact list, a message column with a message list and an entry
 * row, a keyboard panel, and a header of buttons. Static accessors resolve named controls through
 * getInstance. FixLayoutOrder stores the form-specific controls in shared _my… fields and
 * registers the header buttons. InitDiag then runs CalcFormSizes to place every panel, creates the
 * message list, and sets its visibility and colours. CalcFormSizes reads fields that
 * FixLayoutOrder assigns, such as _myEntryEditor, _myTxtMsgPnl and _myContactsPnl, so those must
 * be filled first or its member accesses dereference null.
 */
using System.Linq;

using DebugStuff;
using MathNet.Numerics.LinearAlgebra;
using System.CodeDom;

namespace EqE_App {
    using   static Dynamics;
    using static MyForms;
    using static SysConst;

    public partial class MyForms {
        public partial class Form_Chat : MyFormType {  // top-level pnl
            public int                              original_Y____myTxtMsgOuterPnl  = -10000;
            public int                              original_Y_____myContactsOuterPnl  = -10000;
            // ---------------------------------------------------------------------------------------
            public Form_Chat () : base(eForms.eForm_Chat) { }
            /// <summary>
            /// Builds __xml_str__ once per type, before the first use of Form_Chat; getXmlStr hands
            /// it out unchanged. Element nesting mirrors panel containment, so moving a control
            /// means moving its element inside the right parent element.
            /// </summary>
            static Form_Chat () {
                // Each ListView element carries a list of obj entries giving a column name and two
                // integers; contactList declares four columns, groupsList and txtMsgList one
                // blank-named column each. Buttons take either an icon or a text attribute.
                __xml_str__ = "<class name=\"Form_Chat\">" +
                "   <class  type=\"Panel\" name=\"mainPnl\"                                  >" +
                "       <class  type=\"Panel\" name=\"contentPnlBrdr\"                       >" +
                "           <class  type=\"Panel\" name=\"contentPnl\"                       >" +
                "               <class  type=\"Panel\" name=\"contactsOuterPnl\"             >" +
                "                   <class  type=\"Panel\" name=\"contactsPnl\"              >" +
                "                       <class  type=\"Panel\" name=\"groupsListPnl\"        >" +
                "                           <class  type=\"ListView\" name=\"groupsList\"    ><list><obj><name> </name><int>0</int><int>300</int></obj></list></class>" +
                "                       </class>" +
                "                       <class  type=\"Panel\" name=\"contactListPnl\"       >" +
                "                           <class  type=\"ListView\" name=\"contactList\"   ><list><obj><name>Contact</name><int>0</int><int>150</int></obj><obj><name>Last Author</name><int>0</int><int>150</int></obj><obj><name>Last Msg Time</name><int>0</int><int>250</int></obj><obj><name>Last Message</name><int>0</int><int>350</int></obj></list></class>" +
                "                       </class>" +
                "                   </class>" +
                "               </class>" +
                "               <class  type=\"Panel\" name=\"txtMsgOuterPnl\"               >" +
                "                   <class  type=\"Panel\" name=\"txtMsgPnl\"                >" +
                "                       <class  type=\"Panel\" name=\"txtMsgListPnl\"        >" +
                "                           <class  type=\"ListView\" name=\"txtMsgList\"    ><list><obj><name> </name><int>0</int><int>600</int></obj></list></class>" +
                "                       </class>" +
                "                       <class  type=\"Panel\" name=\"entryPnl\"             >" +
                "                           <class  type=\"Button\" name=\"attachCurBut\"   icon=\"attach_256\" ></class>" +
                "                           <class  type=\"Button\" name=\"attachPickerBut\"  icon=\"file_256\" ></class>" +
                "                           <class  type=\"Editor\" name=\"entryEditor\"    ></class>" +
                "                           <class  type=\"BitMap\" name=\"entryPB\"        ></class>" +
                "                           <class  type=\"Button\" name=\"sendBut\"        icon=\"send_256\" ></class>" +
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
                "           <class  type=\"Button\" name=\"editorBut\"                       icon=\"editor_256\" ></class>" +
                "           <class  type=\"Button\" name=\"contactsBut\"                     icon=\"contacts_256\" ></class>" +
                "           <class  type=\"Button\" name=\"homeBut\"                         icon=\"home\" ></class>" +
                "           <class  type=\"Button\" name=\"openPickerBut\"                   icon=\"file_256\" ></class>" +
                "           <class  type=\"Button\" name=\"hamburgerBut\"                    icon=\"hamburger\" ></class>" +
                "           <class  type=\"Button\" name=\"backBut\"                         icon=\"nav_left_256\" ></class>" +
                "           <class  type=\"Button\" name=\"connectedBut\"                    ></class>" +
                "       </class>" +
                "   </class>" +
                "</class>";
            }

            // -----------------------------------------
            // Insert auto-gen'd FindChildPtr statements here:
            // v-----v-----v-----v-----v-----v
            private static MyControl_ListView contactList(){ return (MyControl_ListView)getInstance("Form_Chat", __METHOD__("contactList"),  ___inst); }
            /// <summary>
            /// Each accessor looks the control up by form name and method name against ___inst and
            /// casts it to the concrete control type; a null result passes through the cast as
            /// null, while a control of another type makes the cast throw InvalidCastException.
            /// </summary>
            private static MyControl_ListView txtMsgList(){ return (MyControl_ListView)getInstance("Form_Chat", __METHOD__("txtMsgList"),  ___inst); }
            private static MyControl_Panel txtMsgPnl(){ return (MyControl_Panel)getInstance("Form_Chat", __METHOD__("txtMsgPnl"),  ___inst); }
            private static MyControl_Panel contactsPnl(){ return (MyControl_Panel)getInstance("Form_Chat", __METHOD__("contactsPnl"),  ___inst); }
            private static MyControl_Panel groupsListPnl(){ return (MyControl_Panel)getInstance("Form_Chat", __METHOD__("groupsListPnl"),  ___inst); }
            private static MyControl_ListView groupsList(){ return (MyControl_ListView)getInstance("Form_Chat", __METHOD__("groupsList"),  ___inst); }
            private static MyControl_Panel txtMsgListPnl(){ return (MyControl_Panel)getInstance("Form_Chat", __METHOD__("txtMsgListPnl"),  ___inst); }
            private static MyControl_Panel contactListPnl(){ return (MyControl_Panel)getInstance("Form_Chat", __METHOD__("contactListPnl"),  ___inst); }
            private static MyControl_Panel iconPanel(){ return (MyControl_Panel)getInstance("Form_Chat", __METHOD__("iconPanel"),  ___inst); }
            private static MyControl_Button openPickerBut(){ return (MyControl_Button)getInstance("Form_Chat", __METHOD__("openPickerBut"),  ___inst); }
            private static MyControl_Button homeBut(){ return (MyControl_Button)getInstance("Form_Chat", __METHOD__("homeBut"),  ___inst); }
            private static MyControl_Panel entryPnl(){ return (MyControl_Panel)getInstance("Form_Chat", __METHOD__("entryPnl"),  ___inst); }
            private static MyControl_BitMap entryPB(){ return (MyControl_BitMap)getInstance("Form_Chat", __METHOD__("entryPB"),  ___inst); }
            private static MyControl_Button sendBut(){ return (MyControl_Button)getInstance("Form_Chat", __METHOD__("sendBut"),  ___inst); }
            private static MyControl_Button attachCurBut(){ return (MyControl_Button)getInstance("Form_Chat", __METHOD__("attachCurBut"),  ___inst); }
            private static MyControl_Button editorBut(){ return (MyControl_Button)getInstance("Form_Chat", __METHOD__("editorBut"),  ___inst); }
            private static MyControl_Button hamburgerBut(){ return (MyControl_Button)getInstance("Form_Chat", __METHOD__("hamburgerBut"),  ___inst); }
            private static MyControl_TextEditor entryEditor(){ return (MyControl_TextEditor)getInstance("Form_Chat", __METHOD__("entryEditor"),  ___inst); }
            private static MyControl_Panel txtMsgOuterPnl(){ return (MyControl_Panel)getInstance("Form_Chat", __METHOD__("txtMsgOuterPnl"),  ___inst); }
            private static MyControl_Panel contactsOuterPnl(){ return (MyControl_Panel)getInstance("Form_Chat", __METHOD__("contactsOuterPnl"),  ___inst); }
            private static MyControl_Button attachPickerBut(){ return (MyControl_Button)getInstance("Form_Chat", __METHOD__("attachPickerBut"),  ___inst); }
            private static MyControl_Button contactsBut(){ return (MyControl_Button)getInstance("Form_Chat", __METHOD__("contactsBut"),  ___inst); }
            private static MyControl_Button keyboardBut(){ return (MyControl_Button)getInstance("Form_Chat", __METHOD__("keyboardBut"),  ___inst); }
            private static MyControl_Button button1(){ return (MyControl_Button)getInstance("Form_Chat", __METHOD__("button1"),  ___inst); }
            //^-----^-----^-----^-----^-----^
            // -----------------------------------------
            public override MyControl_Panel mainPnl(){ return (MyControl_Panel)getInstance(__METHOD__("mainPnl"),  ___inst); }
            public override MyControl_Panel headerPnl(){ return (MyControl_Panel)getInstance(__METHOD__("headerPnl"),  ___inst); }
            public override MyControl_Button backBut(){ return (MyControl_Button)getInstance(__METHOD__("backBut"),  ___inst); }
            public override MyControl_Button forwardBut(){ return (MyControl_Button)getInstance(__METHOD__("forwardBut"),  ___inst); }
            public override MyControl_Button iconBut(){ return (MyControl_Button)getInstance(__METHOD__("iconBut"),  ___inst); }
            public override MyControl_Button connectedBut(){ return (MyControl_Button)getInstance(__METHOD__("connectedBut"),  ___inst); }
            public override MyControl_Button helpBut(){ return (MyControl_Button)getInstance(__METHOD__("helpBut"),  ___inst); }
            public override MyControl_Button tipsBut(){ return (MyControl_Button)getInstance(__METHOD__("tipsBut"),  ___inst); }
            public override MyControl_Panel contentPnlBrdr(){ return (MyControl_Panel)getInstance(__METHOD__("contentPnlBrdr"),  ___inst); }
            public override MyControl_Panel contentPnl(){ return (MyControl_Panel)getInstance(__METHOD__("contentPnl"),  ___inst); }
            public override MyControl_Panel keyboardPnl(){ return (MyControl_Panel)getInstance(__METHOD__("keyboardPnl"),  ___inst); }
            public override MyControl_BitMap keyboardPB(){ return (MyControl_BitMap)getInstance(__METHOD__("keyboardPB"),  ___inst); }
            public override MyControl_Panel draggablePnl(){ return (MyControl_Panel)getInstance(__METHOD__("draggablePnl"),  ___inst); }
            public override MyControl_Panel draggableInnerPnl(){ return (MyControl_Panel)getInstance(__METHOD__("draggableInnerPnl"),  ___inst); }
            public override MyControl_Label draggableMsgLbl_1(){ return (MyControl_Label)getInstance(__METHOD__("draggableMsgLbl_1"),  ___inst); }
            public override MyControl_Label draggableMsgLbl_2(){ return (MyControl_Label)getInstance(__METHOD__("draggableMsgLbl_2"),  ___inst); }
            public override MyControl_Panel diagPnl(){ return (MyControl_Panel)getInstance(__METHOD__("diagPnl"),  ___inst); }
            public override MyControl_Panel diagInnerPnl(){ return (MyControl_Panel)getInstance(__METHOD__("diagInnerPnl"),  ___inst); }
            public override MyControl_Label diagMsgLbl_1(){ return (MyControl_Label)getInstance(__METHOD__("diagMsgLbl_1"),  ___inst); }
            public override MyControl_Panel helpPnl(){ return (MyControl_Panel)getInstance(__METHOD__("helpPnl"),  ___inst); }
            public override MyControl_Panel helpBorderPnl(){ return (MyControl_Panel)getInstance(__METHOD__("helpBorderPnl"),  ___inst); }
            public override MyControl_Panel helpInnerPnl(){ return (MyControl_Panel)getInstance(__METHOD__("helpInnerPnl"),  ___inst); }
            public override MyControl_Button helpContentsBut(){ return (MyControl_Button)getInstance(__METHOD__("helpContentsBut"),  ___inst); }
            public override MyControl_Panel msgPnl(){ return (MyControl_Panel)getInstance(__METHOD__("msgPnl"),  ___inst); }
            public override MyControl_Panel msgBorderPnl(){ return (MyControl_Panel)getInstance(__METHOD__("msgBorderPnl"),  ___inst); }
            public override MyControl_Panel msgInnerPnl(){ return (MyControl_Panel)getInstance(__METHOD__("msgInnerPnl"),  ___inst); }
            public override MyControl_Panel msgIcon(){ return (MyControl_Panel)getInstance(__METHOD__("msgIcon"),  ___inst); }
            public override MyControl_Label msgLbl_5(){ return (MyControl_Label)getInstance(__METHOD__("msgLbl_5"),  ___inst); }
            public override MyControl_Label msgLbl_4(){ return (MyControl_Label)getInstance(__METHOD__("msgLbl_4"),  ___inst); }
            public override MyControl_Label msgLbl_3(){ return (MyControl_Label)getInstance(__METHOD__("msgLbl_3"),  ___inst); }
            public override MyControl_Label msgLbl_2(){ return (MyControl_Label)getInstance(__METHOD__("msgLbl_2"),  ___inst); }
            public override MyControl_Label msgLbl_1(){ return (MyControl_Label)getInstance(__METHOD__("msgLbl_1"),  ___inst); }
            public override MyControl_Button msgCancelBut(){ return (MyControl_Button)getInstance(__METHOD__("msgCancelBut"),  ___inst); }
            public override MyControl_Button msgOKBut(){ return (MyControl_Button)getInstance(__METHOD__("msgOKBut"),  ___inst); }
            public override MyControl_Button msgBut_1(){ return (MyControl_Button)getInstance(__METHOD__("msgBut_1"),  ___inst); }
            public override MyControl_Button msgBut_2(){ return (MyControl_Button)getInstance(__METHOD__("msgBut_2"),  ___inst); }
            public override MyControl_Button msgBut_3(){ return (MyControl_Button)getInstance(__METHOD__("msgBut_3"),  ___inst); }
            public override MyControl_Button msgBut_4(){ return (MyControl_Button)getInstance(__METHOD__("msgBut_4"),  ___inst); }
            public override MyControl_Button msgBut_5(){ return (MyControl_Button)getInstance(__METHOD__("msgBut_5"),  ___inst); }
            public override MyControl_Button msgBut_6(){ return (MyControl_Button)getInstance(__METHOD__("msgBut_6"),  ___inst); }
            public override MyControl_Button msgBut_7(){ return (MyControl_Button)getInstance(__METHOD__("msgBut_7"),  ___inst); }
            public override MyControl_Button msgBut_8(){ return (MyControl_Button)getInstance(__METHOD__("msgBut_8"),  ___inst); }
            public override MyControl_Button msgCustomBut_0(){ return (MyControl_Button)getInstance(__METHOD__("msgCustomBut_0"),  ___inst); }
            public override MyControl_Button msgCustomBut_1(){ return (MyControl_Button)getInstance(__METHOD__("msgCustomBut_1"),  ___inst); }
            public override MyControl_Button msgCustomBut_2(){ return (MyControl_Button)getInstance(__METHOD__("msgCustomBut_2"),  ___inst); }
            public override MyControl_Button msgCustomBut_3(){ return (MyControl_Button)getInstance(__METHOD__("msgCustomBut_3"),  ___inst); }
            public override MyControl_Button msgCustomBut_4(){ return (MyControl_Button)getInstance(__METHOD__("msgCustomBut_4"),  ___inst); }
            public override MyControl_Button msgCustomBut_5(){ return (MyControl_Button)getInstance(__METHOD__("msgCustomBut_5"),  ___inst); }


            // ==============================================================================================
            // auto-gen'd statements above

            public override string                  getXmlStr                 () { return __xml_str__; }

            /// <summary>
            /// The platform back-button press takes the same path as a tap on the header back
            /// button.
            /// </summary>
            public override void                    drdBackButtonPress        (string indent) { BT_Clk__backBut(indent); }
            /// <summary>
            /// Each list is reached through ?. so a list that has not been created yet is skipped
            /// instead of throwing.
            /// </summary>
            public override void                    clearListSelections       (string indent)
            {
                _myContactList?.clearSelection(indent);
                _myGroupsList?.clearSelection(indent);
                _myTxtMsgList?.clearSelection(indent);
            }
            /// <summary>
            /// Empties any unsent draft in the entry editor so the form does not keep it after
            /// closing; nothing happens if the editor was never cached.
            /// </summary>
            public override void                    OnFormClose               (string indent)
            {
                if (_myEntryEditor != null)
                    _myEntryEditor.myText = "";
            }
            /// <summary>
            /// Empty override; calling it has no effect on this form.
            /// </summary>
            public override void                    futureMethod_0            (string indent) { }
            public override MyControl_Button        get_myHamburgerBut        () { return hamburgerBut(); }
            /// <summary>
            /// Row selection in this form's lists triggers no action here.
            /// </summary>
            public override void                    doOnSelected              (string indent, MyControl_ListView list, int row) { }
             /// <summary>
             /// Static route to the contact list for callers outside the form.
             /// </summary>
             public static MyControl_ListView                  getContactList           () { return contactList(); }
             /// <summary>
             /// Completion callback for a cloud send. On success the editor is emptied so the sent
             /// text is not sent twice; on failure the text stays for another try and an "Error"
             /// message box with defaultOnOK is shown through the static _this_ instance.
             /// </summary>
             public static void                  onCloudCmdComplete(string indent, bool completed)
            {
                if (completed)
                    _myEntryEditor.myText = "";
                else
                    _this_.TurnMsg_On(indent, "Error", "Message not sent", defaultOnOK, false);
            }
            /// <summary>
            /// The third argument false is passed where InitDiag and CalcFormSizes call the
            /// two-argument DumpForm.
            /// </summary>
            public override void        DumpMe                (string indent)     { DumpForm (indent, this, false); }
            /// <summary>
            /// Prints the form name, runs the base refresh on the static instance, then redraws the
            /// contact list; both calls are skipped while their target is null.
            /// </summary>
            public override void refreshMe(string indent = "")
            {
                MyDebug.DPrint(indent + Name + " ");

                _this_?.baseMyRefresh(indent);
                _myContactList?.refreshMe_BM(indent+"", "refreshMe");
            }

            /// <summary>
            /// Stores the form-specific panels and the entry editor and bitmap in the shared _my…
            /// fields, then adds six header buttons in this sequence; only the editor and contacts
            /// buttons get tooltip constants.
            /// </summary>
            public override void FixLayoutOrder(string indent)
            {
                MyDebug.DPrint(indent+"here");
                _myEntryEditor  = entryEditor();
                _myEntryPB      = entryPB();

                _myContactsOuterPnl     = contactsOuterPnl();
                _myContactsPnl          = contactsPnl();
                _myTxtMsgListPnl        = txtMsgListPnl();
                _myGroupsListPnl        = groupsListPnl();
                _myContactListPnl       = contactListPnl();
                _myTxtMsgOuterPnl       = txtMsgOuterPnl();
                _myTxtMsgPnl            = txtMsgPnl();

                addButtonToHeader(indent, hamburgerBut());
                addButtonToHeader(indent, keyboardBut());
                addButtonToHeader(indent, openPickerBut());
                addButtonToHeader(indent, homeBut());
                addButtonToHeader(indent, editorBut(), kTT_Editor);
                addButtonToHeader(indent, contactsBut(), kTT_Contacts);

                // Runs after the header buttons are added, then the keyboard panel starts hidden
                // until something shows it.
                loadCommonControlPtrs(indent);

                keyboardPnl().setVisible(indent, false);

            }

            /// <summary>
            /// Connection state handling is entirely the base behaviour.
            /// </summary>
            public override void doConnected(string indent, bool connected)
            {
                doConnectedBase(indent, connected);
            }
            /// <summary>
            /// No forced orientation of its own; defers to the default rule.
            /// </summary>
            public override bool HasForcedLayout (out bool forceToPortrait, out bool forceToLandscape) => defaultForcedLayout(out forceToPortrait, out forceToLandscape);
            /// <summary>
            /// Has an empty body, so calling it changes nothing on screen.
            /// </summary>
            public static void setContactsLbl(string org)
            {
            }
            // ---------------------------------------------------------------------------------------
            public override void        InitDiag              (string indent)
            {
                // Logs the form's rectangle for debugging before any sizing is applied.
                MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(_this_)}");

                // Sizing comes first so the message list panel has its final rect before the list
                // is put into it. It also assigns _myEntryPnl, _mySendBut and the attach buttons
                // used further down.
                CalcFormSizes  (indent);                // from MyFormType

                DumpForm(indent, this);

                // When _myTxtMsgList was still null, CalcFormSizes skipped giving it a rect, which
                // is why the list is created here only after the panel is sized. The list ignores
                // touches, opens on double click, and draws no highlight for the selected row.
                _myTxtMsgList = _myTxtMsgListPnl?.putList_etc_InPanel(indent, null);
                _myTxtMsgList.ignoreTouches = true;
                _myTxtMsgList.setDoubleClick(_this_.ListDoubleClick);
                _myTxtMsgList.highlightSelectedRow = false;

                // Matches CalcFormSizes, which hides the contacts panels and leaves them unsized
                // on small devices; only larger screens show the contacts column.
                if (!APP.isSmallDevice())
                    _myContactsPnl.setVisible(indent, true);

                _myTxtMsgPnl?.setVisible(indent, true);
                _myTxtMsgList?.setVisible(indent, true);
                _myTxtMsgListPnl?.setVisible(indent, true);
                _myEntryPnl.setVisible(indent, true);
                _myMainPnl.setVisible(indent, true);

                // The editor gets the form text background while the contacts panel takes the
                // border colour, so the panel reads as a frame around its lists.
                _myEntryEditor.myBackColor = kDef_Form_Text_BackColor;
                _myContactsPnl      .myBackColor = kContentPnl_BorderColor;
                // Puts the attach and send buttons on top of the entry panel's other children so
                // the editor and the hidden bitmap never cover them.
                _myAttachCurBut .bringToFront(indent, true);
                _myAttachPickerBut.bringToFront(indent, true);
                _mySendBut         .bringToFront(indent, true);

                // Sets the header's connected state from the cloud user connection at startup
                // instead of waiting for a change event.
                doConnected(indent, TMA_Cloud.xCloud.isConnected_User());
            }
            /// <summary>
            /// Recomputes every rectangle in the content area. Sizes come from the main panel minus
            /// the header; on larger devices a contacts column takes 40% of the width, and the
            /// message column sits to its right. Inside the message column the entry row is
            /// anchored to the bottom and the message list fills the space above it.
            /// </summary>
            public override void CalcFormSizes           (string indent, int y_offset = 0)
            {
                // Runs before the size math below, which reads _myMainPnl and _myHeaderPnl
                // heights.
                SetupMsgAndHdrPnls  (indent, false);

                // fm: left  -> right
                // lst:top -> bottom
                // ------------------------------------

                _myEntryPnl     = entryPnl  ();
                // These entry controls are fetched here instead of in FixLayoutOrder, so a
                // re-layout always refreshes them.
                _mySendBut      = sendBut   ();
                _myAttachCurBut = attachCurBut();
                _myAttachPickerBut= attachPickerBut();

                // The entry row stays hidden while its children are moved and is shown again once
                // sizing is finished.
                _myEntryPnl.setVisible(indent, false);

                // butSz is the entry row height: two header-button widths plus margins, enough for
                // the two attach buttons stacked vertically. E.g. with a button width of 40 and a
                // margin of 8, butSz = 96. myPnl_H is the main height minus header, bottom margin
                // and a border on each side: 800 - 60 - 10 - 2*2 = 726.
                int dr, dw, dx, dy, dh,
                    W_Left,
                    butSz           = (kHeaderButton_W     + kButtonMargin_X)*2,
                    myPnl_H        = _myMainPnl.myH - _myHeaderPnl.myH - kMargin_Y_Bot - kForms_Border_W*2;

            // The small-device branch leaves dr unset; both branches end with dx, dy and dw set,
            // and dr is assigned at the join before any use.
            if (APP.isSmallDevice())                                        // if small device, only show top-level nav tools
            {
                _myContactsOuterPnl             .setVisible(indent, false);
                _myContactsPnl                  .setVisible(indent, false);
                _myGroupsListPnl                .setVisible(indent, false);
                _myContactListPnl               .setVisible(indent, false);
                dx = 0;
                dy = 0;
                // The message column spans the whole main width less a margin on each side, e.g.
                // 1000 - 2*10 = 980.
                dw = _myMainPnl.myW - kMargin_X*2;
            }
            else                                                        // else, show full-on browser
            {
                // The float product is truncated by the int cast: a main width of 1000 gives 400,
                // and 1001 gives 400 as well.
                W_Left = (int)(_myMainPnl.myW * 0.4f);
                dx                      =            0;
                dy                      =           kMargin_Y;
                dw                      =           W_Left;
                dr                      =           myPnl_H;

                // The outer contacts panel fills the full column height and serves as a coloured
                // border; the inner panel is inset by one border width on every side, e.g. 400 x
                // 726 outer gives 396 x 722 inner.
                _myContactsOuterPnl     .myRect     = new MyRectangle(dx, dy, dw, dr);                              _myContactsOuterPnl     .myBackColor = kContentPnl_BorderColor;
                dx                      =           kForms_Border_W;    dy = kForms_Border_W;
                _myContactsPnl          .myRect     = new MyRectangle(dx, dy, dw - kForms_Border_W*2, dr - kForms_Border_W*2);

                // The groups list sits at the top of the contacts panel with a fixed height of
                // kGroupsPanel_H.
                dx = 0;         dy = 0;         dw = _myContactsPnl.myW;        dr = kGroupsPanel_H;
                _myGroupsListPnl        .myRect     = new MyRectangle(dx, dy, dw, dr);

                // The contact list starts one list border below the groups list and takes the
                // remaining height less a bottom margin. E.g. 722 - (200 + 10 + 2) = 510.
                dx = 0;         dy = _myGroupsListPnl.myBot + kListBorder_W;
                dw = _myGroupsListPnl.myW;                           dr = _myContactsPnl.myH - (_myGroupsListPnl.myH + kMargin_Y + kListBorder_W);
                _myContactListPnl        .myRect     = new MyRectangle(dx, dy, dw, dr);

                dx                      =           _myContactsPnl.myRight - kListBorder_W;       // since there really is no vis left half
                dy                      =           _myContactsPnl.myY;
                // The message column width is what the contacts panel and three horizontal margins
                // leave: 1000 - 396 - 3*10 = 574.
                dw                      =           _myMainPnl.myW - _myContactsPnl.myW - kMargin_X*3;
            }

                // Both branches join here: the message column always starts at the top of the
                // content area and uses the full height myPnl_H, whichever dx and dw were chosen.
                dy                      =           0;
                dr                      =           myPnl_H;
                // As with the contacts column, the outer panel is a coloured frame, and the inner
                // panel is inset one border width per side.
                _myTxtMsgOuterPnl       .myRect     = new MyRectangle(dx, dy, dw, dr);                              _myTxtMsgOuterPnl       .myBackColor = kContentPnl_BorderColor;
                dx                      =           kForms_Border_W;    dy = kForms_Border_W;
                _myTxtMsgPnl            .myRect     = new MyRectangle(dx, dy, dw - kForms_Border_W*2, dr - kForms_Border_W*2);
                                                                                                                    _myTxtMsgPnl            .myBackColor = kContentPnl_BorderColor;

                // The entry row is pinned to the bottom of the message panel with height butSz, so
                // a taller panel only makes the message list taller.
                dx                      =           0;
                dy                      =           _myTxtMsgPnl.myH - butSz;
                dw                      =           _myTxtMsgPnl.myW;
                dh                      =           butSz;
                _myEntryPnl             .myRect     = new MyRectangle(dx, dy, dw, dh);

                // The two attach buttons are squares of the header button width, stacked at the
                // left of the entry row with a vertical margin between them.
                dx = 0;         dy = 0;         dw = kHeaderButton_W;        dh = dw;
                _myAttachCurBut     .myRect     = new MyRectangle(dx, dy, dw, dh);
                dy += dh                        + kMargin_Y;
                _myAttachPickerBut  .myRect     = new MyRectangle(dx, dy, dw, dh);
                dx += dw                        + kMargin_X;
                dy = 0;
                // The editor starts after the attach column and leaves room for two button widths
                // plus margins, one of them used by the send button. E.g. 570 - (40 + 10)*2 = 470
                // wide, and 96 - 3 = 93 tall.
                dw = _myEntryPnl.myW - (kHeaderButton_W + kMargin_X)*2;        dh = butSz - 3;
                // because edit pnl size will be bigger than editor's, set the edit panel size as what editor's own wants for drawing a single line
                _myEntryEditor      .myRect     = new MyRectangle(dx, dy, dw, dh, kDef_ChatMsg_Radius);
                // The bitmap shares the editor's rect and starts hidden; the editor is initialised
                // with a single space as its text.
                _myEntryPB          .myRect     = new MyRectangle(dx, dy, dw, dh, kDef_ChatMsg_Radius);
                _myEntryPB                      .setVisible(indent, false);
                _myEntryEditor                  .initTextBox(indent, _this_, " ");

                // The send button sits one margin right of the editor and is lowered by half its
                // own height, e.g. dy = 0 + 40/2 = 20.
                dx = _myEntryEditor.myRect.Left + _myEntryEditor.myRect.Width + kMargin_X;
                dw = kHeaderButton_W;        dh = dw;
                dy = _myEntryEditor.myRect.Y + dh/2;
                _mySendBut          .myRect     = new MyRectangle(dx, dy, dw, dh);

                // Only the attach-current and send buttons get their single-node child size set to
                // the button size; the attach-picker button is not given one here.
                _myAttachCurBut     .myVS.SetChildSingleNodeSize (indent, new MySize(dw, dh));
                _mySendBut          .myVS.SetChildSingleNodeSize (indent, new MySize(dw, dh));

                // The message list panel fills the message panel above the entry row, leaving two
                // vertical margins as a gap: 722 - (96 + 2*10) = 606.
                dx = 0;
                dy = 0;
                dw = _myTxtMsgPnl.myW;
                dh = _myTxtMsgPnl.myH - (butSz + kMargin_Y*2);
                _myTxtMsgListPnl        .myRect     = new MyRectangle(dx, dy, dw, dh);

                // The list itself is placed inside its panel only once it exists; on the first
                // pass InitDiag creates it afterwards.
                if (_myTxtMsgList != null)
                    _myTxtMsgList           .myRect     = _myTxtMsgListPnl.getListRectInsidePnl(indent);

                setupFormButtonColors(_myAttachCurBut);
                setupFormButtonColors(_myAttachPickerBut);
                setupFormButtonColors(_mySendBut);

                // dw still holds the message panel width from above, so the keyboard panel takes
                // that width and keeps its own height.
                _myKeyboardPnl.myRect = new MyRectangle (0, 0, dw, _myKeyboardPnl.myH);

                _myKeyboardPnl.setVisible(indent, false);
                _myEntryPnl   .setVisible(indent, true);

                // Recalculates the content panel from the border panel size only after all child
                // rects are set; the debug dump then shows the final layout.
                reCalc_ContentPnl   (indent, _myContentPnlBrdr.myW, _myContentPnlBrdr.myH);
                DumpForm(indent, this);
            }
            /// <summary>
            /// Clears the selection, removes all row data, then redraws the message list; each step
            /// is skipped while the list has not been created.
            /// </summary>
            public static void clearTextMsgList(string indent)
            {
                _myTxtMsgList?.clearSelection(indent);
                _myTxtMsgList?.clrRowData(indent);
                _myTxtMsgList?.refreshMe_BM(indent+"", "clearTextMsgList");
            }
        }
    }
}
