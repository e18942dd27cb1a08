/*
 * Runs the chat form's messages view: keyboard, scroll-wheel and click handlers for the contact,
 * group and message lists, plus the entry area used to compose and send. The entry area has a text
 * editor and a picture box, and only one is visible at a time. syncedAttach fills the picture box
 * with a file preview. BT_Clk__clearBut and syncedSend switch back to the editor, and syncedSend
 * reads whichever one is showing. addMsgToPanel turns a MyChatMsgEntry into a left- or
 * right-aligned bubble, and DoMessageCornerRounding then adjusts the corners of adjacent bubbles
 * that share an alignment.
 */
using System;
using System.Security;
using System.Xml;
using TMA_Cloud;
using MathNet.Numerics.LinearAlgebra;
using DebugStuff;

namespace EqE_App
{
    public partial class MyForms
    {
        public partial class Form_Chat : MyFormType
        {
            /// <summary>
            /// Sends the wheel delta to whichever of the three lists has its bitmap child under the
            /// mouse, found by comparing each list's child against
            /// MyControl_BitMap.mouseOverThisBM. Nothing happens unless all three lists exist. The
            /// wheel path passes eToDo.none as the action, so only the delta drives the navigation.
            /// </summary>
            public override void doScrollWheel(string indent, int delta)
            {
                MyDebug.DPrint(Global.sprintf("{0}{1}     delta {2}", indent, NamedPtr, delta));

                if ((_myTxtMsgList is not null) && (_myContactList is not null) && (_myGroupsList is not null))
                {
                    MyControl_BitMap mouseOverBM = MyControl_BitMap.mouseOverThisBM;

                    if (_myTxtMsgList.getMyBM_Child() == mouseOverBM)
                    {
                        doListNavigation(indent, theType, _myTxtMsgList, APP.eToDo.none, delta);
                    }

                    if (_myContactList.getMyBM_Child() == mouseOverBM)
                    {
                        doListNavigation(indent, theType, _myContactList, APP.eToDo.none, delta);
                    }

                    if (_myGroupsList.getMyBM_Child() == mouseOverBM)
                    {
                        doListNavigation(indent, theType, _myGroupsList, APP.eToDo.none, delta);
                    }
                }

            }

            /**
             * keys on the form.
             */
            public override bool ProcessKey(string indent, APP.MyToDo td)
            {
                // The shared APP.HandleToDoTasks gets the first chance at the action; if it
                // reports the action handled, this form's own switch is skipped.
                APP.eToDo toDo = td._myToDo;
                MyDebug.DPrint(Global.sprintf("{0}{1}      {2}", indent, NamedPtr, toDo));

                if (APP.HandleToDoTasks(indent, td, this, _myEntryEditor, null, null, null, null, null, null, null)) { return true; }

                switch (toDo)
                {
                    // Up, Down, PgUp and PgDn always return true, so they are consumed even when
                    // the last-touched list view belongs to none of this form's three lists and
                    // nothing moves.
                    case APP.eToDo.eButton_Up:
                    case APP.eToDo.eButton_Down:
                    case APP.eToDo.eButton_PgUp:
                    case APP.eToDo.eButton_PgDn:
                        {
                            MyControl_ListView lastLV = theLastListViewTouched;
                            if ((_myContactList == lastLV) || (_myGroupsList == lastLV) || (_myTxtMsgList == lastLV))
                            {
                                doListNavigation(indent, _this_.theType, lastLV, toDo, 0);
                            }
                            return true;
                        }
                    // Left and Right break out of the switch to the final return false, so they
                    // count as not handled here.
                    case APP.eToDo.eButton_Left:
                    case APP.eToDo.eButton_Right:

                        break;

                    // Ctrl+M opens the hamburger menu for the editor form type, not for this
                    // form's own type, unlike the hamburger button handler further down.
                    case APP.eToDo.eButton_Ctrl_M:   // hamburger Button
                        doHamburgerButton(indent, MyForms.eForms.eForm_Editor);
                        return true;
                    // Enter sends by queuing the same send and refresh actions as the send button.
                    case APP.eToDo.eButton_Enter:
                        BT_Clk__sendBut(indent);
                        return true;

                    // Escape clears the selection in all three lists, skipping any list that is
                    // null.
                    case APP.eToDo.eButton_Escape:
                        {
                            _myContactList?.clearSelection(indent);
                            _myGroupsList?.clearSelection(indent);
                            _myTxtMsgList?.clearSelection(indent);
                            return true;
                        }
                    default:
                        break;
                }
                return false;
            }

            /**
             *     do stuff when we open form. 
             */
            public override void doReopenStuff(string indent, bool alternate)
            {
                // Each time the form opens, the connected indicator is refreshed from the cloud
                // user's connection state before the message list is reloaded.
                MyDebug.DPrint(Global.sprintf("{0}Here: {1}", indent, Dynamics.NamedPtr_rect(_this_)));

                doConnected(indent, xCloud.isConnected_User());
                LoadMsgsList(indent);
            }

            public void processKey_Enter(string indent)
            {
            }

            /// <summary>
            /// Builds a preview of the file in the entry picture box and hides the text editor. The
            /// preview is a stack that holds a MyMessage showing the file name and a 30x30 icon
            /// button, both docked right. A new MyChatMsgEntry on that MyMessage stores the file's
            /// local XML and its name, and syncedSend later reads them back from there.
            /// </summary>
            public static void syncedAttach(string indent, MyFileInfo fi)
            {
                string filename = fi.FileName;
                string file_xml = MyFileSystem.GetLocalFile(indent, fi);

                MyChatMsgEntry me = new MyChatMsgEntry();

                MyDebug.DPrint(Global.sprintf("{0}{1}      me.fileXml:  '{2}'", indent, filename, file_xml));

                MyStack msg_icon_stk;
                MyMessage this_object = null;

                MyDebug.DPrint(Global.sprintf("{0} filename: {1}", indent, filename));
                MyDebug.DPrint(Global.sprintf("{0} file_xml: {1}", indent, file_xml));

                msg_icon_stk = new MyStack(indent, "msg_icon", null, false);

                // An invalid file name is replaced with a fixed default name so the message markup
                // always has text to show.
                if (!filename.isValid()) { filename = "no-name-fixme"; }

                string msg_tmp = ML.my_message(ML.mrow(ML.mtext(filename)));
                bool fixBorders = false;
                // MakeFromXml builds the control tree from the my_message/mrow/mtext markup; the
                // cast assumes the root it returns is a MyMessage.
                this_object = (MyMessage)ML.MakeFromXml(indent, msg_tmp, true, new MyTouches(DoOpenMsgPage, APP.DoNothing, null), ref fixBorders);
                this_object.myChatEntry = me;
                this_object.myChatEntry.fileXML = file_xml;
                this_object.myChatEntry.msg_filename = filename;

                MyDiagButton mdb = new MyDiagButton(indent, new MyXml(ML.mo(Entity.EquationSum)), "Prev", new MyRectangle(30, 30), new MyTouches(DoOpenMsgPage, APP.DoNothing, null));

                msg_icon_stk.myAddChild(indent, this_object);
                msg_icon_stk.myAddChild(indent, mdb);

                this_object.myHorzAlign = eHorzAlign.Right;
                msg_icon_stk.myHorzAlign = eHorzAlign.Right;

                msg_icon_stk.clrIsStretched_w();
                msg_icon_stk.setDocked_Right();
                mdb.setDocked_Right();

                // The view stack is sized to the picture box and given the editor's background
                // colour, so the preview takes the editor's place without changing the layout.
                MyView_Stk vs = makeViewStack(indent);
                vs.myAddChild(indent, msg_icon_stk);
                MyDebug.DPrint(Global.sprintf("{0} msg_icon_stk: {1} ", indent, msg_icon_stk.namedPtr));

                vs.Set_fixed_Size(indent, new MySize(_myEntryPB.myW, _myEntryPB.myH));

                vs._myBackgroundColor = _myEntryEditor.myBackColor;

                _myEntryPB.setMyVS(indent, vs, _this_, eDebug.Turn_Off);

                _myEntryEditor.setVisible(indent, false);
                _myEntryPB.setVisible(indent, true);

                _myEntryPB.refreshMe_BM(indent);

                MyDebug.DPrint(Global.sprintf("{0}--------------------- after Attach ---------------------------------------------------------------------------: ", indent));
                DumpForm(indent, _this_);

            }

            public static void LV_Clk__contactList(string indent)
            {
                // Single clicks on the contact and group lists act as double clicks only when
                // APP.doDoubleClickOnSingle is set; otherwise these handlers do nothing.
                if (APP.doDoubleClickOnSingle) { _this_.ListDoubleClick(contactList()); }
            }

            public static void LV_Clk__groupsList(string indent)
            {
                if (APP.doDoubleClickOnSingle) { _this_.ListDoubleClick(groupsList()); }
            }

            public static void BT_Clk__connectedBut(string indent)
            {
                // The indent parameter is not used; a fresh indent comes from MyDebug instead.
                doConnectedButton(MyDebug.GetIndent(), _this_.theType);
            }

            public static void BT_Clk__homeBut(string indent)
            {
                APP.addMyToDo(indent, APP.eToDo.eOpenHomePage, _this_.theType);
            }


            public static void BT_Clk__openPickerBut(string indent)
            {
                doOpenFilePicker(_this_.theType);
            }

            /// <summary>
            /// Attaches whichever page dialog is topmost. With none open, the user gets an OK
            /// message box and the entry area stays as it was.
            /// </summary>
            public static void BT_Clk__attachCurBut(string indent)
            {
                MyDebug.DPrint(Global.sprintf("{0}", indent));
                MyPageDiag topMost = APP.getTopmostPageDiag();
                if (topMost != null)
                {
                    syncedAttach(indent, topMost.myFileInfo);
                }
                else OpenMsgBox_OKBut(indent, "No open file found");
            }

            /// <summary>
            /// Swaps the entry area back to the text editor. The attached preview is hidden but not
            /// removed, and the editor text is left as it was.
            /// </summary>
            public static void BT_Clk__clearBut(string indent)
            {
                _myEntryPB.setVisible(indent, false);
                _myEntryEditor.setVisible(indent, true);
            }

            public static void BT_Clk__sendBut(string indent)
            {
                MyDebug.DPrint(Global.sprintf("{0}", indent));
                // The send action is queued before the refresh action, so the chat refresh is
                // processed after the send.
                APP.addMyToDo(indent, APP.eToDo.eSendChatMsg);
                APP.addMyToDo(indent, APP.eToDo.eRefreshChat);
            }


            /// <summary>
            /// Reads the pending message from whichever entry control is visible and then resets
            /// the entry area. For an attachment, the file XML and file name come from the
            /// MyChatMsgEntry stored on the first child of the picture box's view stack, and the
            /// file name becomes the content. For text, the editor text is wrapped as mtext XML. A
            /// MyChatMsgEntry with id 0 and the current login's user name is built only when the
            /// content or the file XML is valid.
            /// </summary>
            public static void syncedSend(string indent)
            {
                string content_xml = "";
                string file_xml = "";

                if (_myEntryPB.isVisible())
                {
                    MyView_Stk vs = _myEntryPB.myVS;
                    if (vs != null)
                    {
                        MyDebug.DPrint(Global.sprintf("{0} vs: {1} ", indent, vs.namedPtr));
                        MyDebug.DPrint(Global.sprintf("{0} vs first: {1} ", indent, vs.ChildFirst().namedPtr));
                        // Assumes the view stack's first child holds a MyMessage with a chat
                        // entry, as built by syncedAttach.
                        MyMessage me = vs.ChildFirst().GetChild_myMessage();
                        MyDebug.DPrint(Global.sprintf("{0} tf.myPage: '{1}' ", indent, me.myChatEntry));
                        file_xml = me.myChatEntry.fileXML;
                        content_xml = me.myChatEntry.msg_filename;
                        string real_file_nm = me.myChatEntry.msg_filename;
                    }
                    MyDebug.DPrint(Global.sprintf("{0}Send the file '{1}'", indent, file_xml));
                }
                else
                {
                    string msg_txt = entryEditor().myText;

                    MyDebug.DPrint(Global.sprintf("{0}Send the text message  '{1}'", indent, msg_txt));
                    content_xml = ML.CreateXml(ML.mtext(msg_txt));
                }

                // The entry area is reset whether or not anything was valid to send: the editor is
                // emptied and shown again, and the preview is hidden.
                _myEntryEditor.myText = "";
                _myEntryPB.setVisible(indent, false);
                _myEntryEditor.setVisible(indent, true);

                if (content_xml.isValid() || file_xml.isValid())
                {
                    MyChatMsgEntry me = new MyChatMsgEntry(0, MyCntx.Current_Login.UserName, content_xml, file_xml);

                    MyDebug.DPrint(Global.sprintf("{0}got the MyChatMsgEntry. Now add the message entry to the ToDo fifo", indent));
                    me.DumpMe(indent);

                    // Setting DoChatPingNow asks the app to ping the chat service right away
                    // instead of waiting for its normal schedule.
                    APP.DoChatPingNow = true;
                }

                return;
            }
                public void ListDoubleClick(MyControl_ListView theList)
                {
                string indent = "Chat DblClk: ";

                // Only the message list reacts to a double click. The selected row's object is
                // cast to a MyChatMsgEntry and made the current message.
                if (theList == txtMsgList())
                {
                    int rowNum = theList.List_SelectedRow;
                    MyChatMsgEntry me = getMsgForRow(indent, rowNum);
                    setCurrentMsg(indent, rowNum);

                    MyDebug.DPrint(Global.sprintf("{0} msgs clicked {1}    ", indent, me.ToString()));
                }
            }

            /// <summary>
            /// Each row object in the groups list is assumed to be a string; the cast throws if it
            /// is another type.
            /// </summary>
            public static string getOrgForRow(string indent, int row)
            {
                return (string)groupsList().getObjForRow(row);
            }

            /// <summary>
            /// Each row object in the message list is assumed to be a MyChatMsgEntry.
            /// </summary>
            public static MyChatMsgEntry getMsgForRow(string indent, int row)
            {
                return (MyChatMsgEntry)txtMsgList().getObjForRow(row);
            }


            public void ListSwipe(MyControl_ListView theList, int row)
            {
            }

            public static void unLoadMsgsList(string indent)
            {
                MyDebug.DPrint(Global.sprintf("{0}{1} clear", indent, _myTxtMsgList.NamedPtr));


                // Clear the current rows of data
                _myTxtMsgList.clrRowData(indent);
            }

            /// <summary>
            /// Shows a "Please Wait" notice, makes the message list and its panel visible, and
            /// clears any existing rows before removing the notice. The list is left empty when
            /// this method returns.
            /// </summary>
            public static void LoadMsgsList(string indent)
            {
                bool do_debug = true;

                _this_.TurnMsg_On(indent, "Please Wait", "Opening Msgs");

                _myTxtMsgList.setVisible(indent, true);
                _myTxtMsgListPnl.setVisible(indent, true);

                if (do_debug)
                {
                    MyDebug.DPrint(Global.sprintf("{0} set visible _myTxtMsgList     {1}   {2}", indent, _myTxtMsgList.NamedPtr, _myTxtMsgList.myRect.ToString()));
                }


                if (do_debug)
                {
                    MyDebug.DPrint(Global.sprintf("{0} set visible _myTxtMsgListPnl  {1}   {2}", indent, _myTxtMsgListPnl.NamedPtr, _myTxtMsgListPnl.myRect.ToString()));
                }


                // Old rows are removed so the list can be filled again without duplicating
                // messages.
                _myTxtMsgList.clrRowData(indent);

                _this_.TurnMsgs_Off(indent);

                DumpForm(indent, _this_, false);
            }

            /// <summary>
            /// Walks the message rows in order and adjusts the corners of each pair of adjacent
            /// bubbles that share a horizontal alignment. For example, two right-aligned messages
            /// in a row put a bottom-right mask on the first bubble and a top-right mask on the
            /// second. A left-aligned message between them breaks the pair, because prev then
            /// differs in alignment.
            /// </summary>
            static public void DoMessageCornerRounding(string indent, MyLinkedList<MyRowStk> rowStkList)
            {
                // The linked list is copied into an array so it can be passed to APP.isValid as a
                // MyBase array and then iterated.
                MyRowStk[] mkAry = rowStkList.ToArray();

                // b. Cast and store in a vector
                MyBase[] mkF = mkAry;

                // Lastly, lets test the conversion back out.. If valid, do the rounding.
                if (APP.isValid(mkF))
                {
                    MyChatMessage prev = null;
                    MyChatMessage curr = null;

                    foreach (MyRowStk rS in mkAry)
                    {
                        prev = curr;
                        // A row with one child holds only the bubble; otherwise the bubble is
                        // taken as the second child. Both casts assume a MyChatMessage is at that
                        // position.
                        if (rS.Count == 1)
                        {
                            curr = (MyChatMessage)rS.ChildFirst();
                        }
                        else
                        {
                            curr = (MyChatMessage)rS.ChildAt(1);
                        }

                        if ((prev != null) && (curr != null) && (prev.myHorzAlign == curr.myHorzAlign))
                        {
                            // A CornerMask is created only when the first masked neighbour
                            // appears, so a message with no same-side neighbour keeps none.
                            if (prev.maskingLayers is null) { prev.maskingLayers = new CornerMask(prev); }
                            if (curr.maskingLayers is null) { curr.maskingLayers = new CornerMask(curr); }

                            if (prev.myHorzAlign == eHorzAlign.Right)
                            {
                                prev.maskingLayers.setMask(curr, CornerMask.kBotRight);
                                curr.maskingLayers.setMask(curr, CornerMask.kTopRight);
                            }
                            else
                            {
                                prev.maskingLayers.setMask(curr, CornerMask.kBotLeft);
                                curr.maskingLayers.setMask(curr, CornerMask.kTopLeft);
                            }
                        }
                    }
                }
            }


            /// <summary>
            /// Touch callback for file messages and their icons. It only logs, and returns
            /// DoNothing so no further key behaviour follows.
            /// </summary>
            static public eKeyBehavior DoOpenMsgPage(Object o)
            {
                string indent = MyDebug.GetIndent();
                MyDebug.DPrint(Global.sprintf("{0}   ", indent));
                return eKeyBehavior.DoNothing;
            }


            /// <summary>
            /// Builds one chat bubble from a message entry. It holds the content followed by a
            /// header with the author and the local date and time. If the author equals the current
            /// login's user name, the bubble is right-aligned, docked right and given the "me"
            /// background; otherwise it keeps left alignment and the "them" background. The icon
            /// output is set only for a file message whose XML root is my_page or file, and is null
            /// in every other case.
            /// </summary>
            static public MyChatMessage addMsgToPanel(string indent, MyChatMsgEntry me, out MyStack icon)
            {
                bool do_debug = true;
                icon = null;

                string msg_xml = me.msg_xml;
                string file_xml = me.fileXML;
                string filename = me.msg_filename;
                string authorName = me.author;

                bool this_guy_said_it = false;
                if ((authorName is not null) && (authorName.Equals(MyCntx.Current_Login.UserName)))
                {
                    this_guy_said_it = true;
                }

                bool do_border = true;
                // Any my_cell element names in the stored XML are renamed to my_message before
                // parsing, so the message branch below can recognise the root as a MyMessage.
                msg_xml = msg_xml.Replace("my_cell", "my_message");

                // create an MyChatMessage.
                MyChatMessage chatMsg = new MyChatMessage(indent, "chatMsg");
                chatMsg.myMargins = new MySize(15, 0);
                chatMsg.isChatMsg = true;
                chatMsg.isSelectable = true;

                chatMsg.setBorderType(eBorderType.All, eBorderType.none, eBorderType.none, eBorderType.none);

                chatMsg.msgEntry = me;

                // LEFT     - always align left.
                chatMsg.myHorzAlign = eHorzAlign.Left;

                bool FixBorders = false;

                // (2a) Always add the Author, Date & Time Text
                MyStack msgAuthor_stkW = new MyStack(indent, "authorMsg", null, true, eStkDir.Horz_LeftRight, eHorzAlign.Left);
                msgAuthor_stkW.ButtonClick_Action = new MyTouches(APP.DoSelectTF, APP.DoNothing, null);
                msgAuthor_stkW.SetRadius(SysConst.kDefLayout_Button_Radius);
                msgAuthor_stkW.myMargins = new MySize(20, 3);

                // Author
                MyTextField author = new MyTextField(indent, "auth", authorName, null, true, new MyTouches(APP.DoSelectTF, APP.DoNothing, null));
                msgAuthor_stkW.isSelectable = true;
                msgAuthor_stkW.myHorzAlign = eHorzAlign.Left;
                if (this_guy_said_it)
                {
                    msgAuthor_stkW.myHorzAlign = eHorzAlign.Right;
                    msgAuthor_stkW.setDocked_Right();
                }

                // Date
                MyTextField date = new MyTextField(indent, "date", me.dateTime.ToLocalTime().ToString(), null, true, new MyTouches(APP.DoSelectTF, APP.DoNothing, null));

                /////////////////////////////////////  2c..   Add The Content 
                if (do_debug) { MyDebug.DPrint(Global.sprintf("{0} Parse the msg_xml: {1}", indent, ML.makeReadable(msg_xml))); }

                // When file XML is present it takes priority, and msg_xml is never parsed. If that
                // XML's root is neither my_page nor file, the bubble gets no content, only its
                // colours.
                if (file_xml.isValid())
                {
                    if (do_debug) { MyDebug.DPrint(Global.sprintf("{0} file_xml: {1}", indent, file_xml)); }

                    XmlElement docElem = ML.Get_XmlDocElement(indent, file_xml);
                    if ((docElem != null) && ((docElem.LocalName == "my_page") || (docElem.LocalName == "file")))
                    {
                        MyStack msg_icon_stk;
                        MyMessage this_object = null;

                        if (do_debug) { MyDebug.DPrint(Global.sprintf("{0} filename: {1}", indent, filename)); }
                        if (do_debug) { MyDebug.DPrint(Global.sprintf("{0} file_xml: {1}", indent, file_xml)); }

                        msg_icon_stk = new MyStack(indent, "msg_icon", null, false);

                        if (!filename.isValid()) { filename = "no-name-fixme"; }
                        // The file name is escaped with SecurityElement.Escape before it goes into
                        // the markup, so characters such as < or & in a name cannot break the XML
                        // parse.
                        string msg_tmp = "<my_message><mrow><mtext>" + SecurityElement.Escape(filename) + "</mtext></mrow></my_message>";
                        this_object = (MyMessage)ML.MakeFromXml(indent, msg_tmp, do_border, new MyTouches(DoOpenMsgPage, APP.DoNothing, null), ref FixBorders);
                        this_object.myChatEntry = me;

                        // The file icon is a 60x60 button that shares the open-message callback
                        // with the name text.
                        icon = new MyDiagButton(indent, new MyXml(ML.mo(Entity.EquationSum)), "Prev", new MyRectangle(60f, 60f), new MyTouches(DoOpenMsgPage, APP.DoNothing, null));

                        msg_icon_stk.myAddChild(indent, this_object);
                        msg_icon_stk.myAddChild(indent, icon);

                        /************************             RIGHT JUSTIFIED  *************************/

                        if (this_guy_said_it)
                        {
                            // Errors while right-aligning are passed to APP.DoNothing and not
                            // rethrown, so the bubble is still returned, perhaps with partial
                            // alignment.
                            try
                            {
                                chatMsg.myHorzAlign = eHorzAlign.Right;
                                chatMsg.setDocked_Right();

                                this_object.myHorzAlign = eHorzAlign.Right;
                                this_object.setDocked_Right();
                                // Docking is applied one and two levels below the MyMessage so the
                                // nested row and text line up on the right, matching the comment's
                                // note about how the markup is built.
                                this_object.ChildFirst()?.setDocked_Right();                //  Work around for very bad spoonfeeding to a MyMessage
                                this_object.ChildFirst()?.ChildFirst()?.setDocked_Right();    //  This should actually be ML.my_message( my_row ( my_cell(...) ) ) !!!

                                msg_icon_stk.myHorzAlign = eHorzAlign.Right;
                                msg_icon_stk.clrIsStretched_w();
                                msg_icon_stk.setDocked_Right();

                                icon.setDocked_Right();
                            }
                            catch (Exception ex) { APP.DoNothing(ex); }
                        }

                        author.SetChildren_FontSize(indent, SysConst.kDef_ChatAuthor_FontSize);
                        date.SetChildren_FontSize(indent, SysConst.kDef_ChatDate_FontSize);

                        this_object.SetChildren_FontSize(indent, SysConst.kDef_ChatMessage_FontSize);
                        msg_icon_stk.SetChildren_FontSize(indent, SysConst.kDef_ChatMessage_FontSize);

                        msgAuthor_stkW.myAddChild(indent, author);
                        msgAuthor_stkW.myAddChild(indent, date);


                        // ADD ALL THE CHILDREN
                        chatMsg.myAddChild(indent, msg_icon_stk);
                        chatMsg.myAddChild(indent, msgAuthor_stkW);
                    }
                }
                else if (msg_xml.isValid())
                {
                    // Text messages are parsed from msg_xml with the select-text touch callback.
                    // Only a MyMessage root is added to the bubble; any other parsed type is just
                    // logged.
                    MyBase msg = ML.MakeFromXml(indent, msg_xml, do_border, new MyTouches(APP.DoSelectTF, APP.DoNothing, null), ref FixBorders);
                    if (msg is MyMessage)
                    {
                        if (do_debug) { MyDebug.DPrint(Global.sprintf("{0} MyMessage: {1}", indent, Dynamics.NamedPtr(msg))); }

                        MyMessage tf = msg as MyMessage;
                        tf.myChatEntry = me;

                        // The text message is set to 100% width of its bubble before any right
                        // alignment is applied.
                        tf.setPercentage_Width(100);

                        /************************             RIGHT JUSTIFIED  *************************/

                        if (this_guy_said_it)
                        {
                            try
                            {
                                chatMsg.myHorzAlign = eHorzAlign.Right;
                                chatMsg.setDocked_Right();

                                tf.myHorzAlign = eHorzAlign.Right;
                                // Right docking is applied through the whole subtree so nested
                                // rows of the message also line up on the right.
                                tf.setDocked_Right_recur();


                                MyDebug.DPrint(Global.sprintf("{0} MyMessage  chatMsg: {1}", indent, chatMsg.getDumpItStr()));
                                MyDebug.DPrint(Global.sprintf("{0} MyMessage       tf: {1}", indent, tf.getDumpItStr()));

                                tf.DumpAll(indent, 0, true);
                            }
                            catch (Exception ex) { APP.DoNothing(ex); }
                        }


                        author.SetChildren_FontSize(indent, SysConst.kDef_ChatAuthor_FontSize);
                        date.SetChildren_FontSize(indent, SysConst.kDef_ChatDate_FontSize);

                        tf.SetChildren_FontSize(indent, SysConst.kDef_ChatMessage_FontSize);

                        msgAuthor_stkW.myAddChild(indent, author);
                        msgAuthor_stkW.myAddChild(indent, date);

                        // ADD ALL THE CHILDREN
                        chatMsg.myAddChild(indent, tf);
                        chatMsg.myAddChild(indent, msgAuthor_stkW);

                    }
                    else
                    {
                        MyDebug.DPrint(Global.sprintf("{0} Not a MyMessage or MyPage: '{1}'", indent, Dynamics.NamedPtr(msg)));
                    }
                }
                else
                {
                    MyDebug.DPrint(Global.sprintf("{0} Not a valid msg_xml: '{1}'", indent, msg_xml));
                }

                // Both branches clear child background colours and set black text. Only the
                // bubble's own background colour shows which side said it.
                if (this_guy_said_it)
                {
                    chatMsg.SetChildren_BackColor(indent, null);
                    chatMsg.SetChildren_FontColor(indent, MyColors.Black);

                    chatMsg._myBackgroundColor = SysConst.kDef_ChatMsg_Me_BackColor;
                    chatMsg.setDocked_Right();
                }
                else
                {
                    chatMsg.SetChildren_BackColor(indent, null);
                    chatMsg.SetChildren_FontColor(indent, MyColors.Black);
                    chatMsg._myBackgroundColor = SysConst.kDef_ChatMsg_Them_BackColor;
                }

                return chatMsg;
            }

            static void setCurrentMsg(string indent, int row)
            {
            }

            /// <summary>
            /// Shows "You" for messages by the current login's user; any other author name is
            /// returned unchanged.
            /// </summary>
            public static string display_Author(string author)
            {
                if (author == MyCntx.Current_Login.UserName)
                {
                    return "You";
                }
                return author;
            }

            /// <summary>
            /// Converts to local time and formats as a 12-hour clock, for example "03:15 PM".
            /// </summary>
            public static string time_format(DateTime time)
            {

                return time.ToLocalTime().ToString("hh:mm tt");
            }

            public static string date_format_with_year(DateTime date)
            {
                DateTime localDate = date.ToLocalTime();
                return localDate.Date.ToString("MM/dd/yyyy");
            }

            public static string date_format(DateTime date)
            {
                DateTime localDate = date.ToLocalTime();
                return localDate.Date.ToString("MM/dd");
            }

            /// <summary>
            /// Picks a relative label for a message timestamp given in ticks, compared against the
            /// current UTC time. A message from today less than an hour old gives "25 ago" for 25
            /// minutes. Later today gives just the time. Under seven days gives the weekday and
            /// time, such as "Tuesday   03:15 PM". The same year gives "MM/dd" plus the time, and
            /// anything older adds the year.
            /// </summary>
            public static string display_Time(long ticks)
            {
                DateTime message_time = new DateTime(ticks);
                DateTime current_time = DateTime.UtcNow;
                TimeSpan timeSpan = current_time - message_time;
                if (message_time.Date == DateTime.Today)
                {
                    if (timeSpan.TotalMinutes < 60)
                    {
                        // The Minutes component matches the whole minutes elapsed here, because
                        // TotalMinutes is under 60.
                        return $"{timeSpan.Minutes} ago";
                    }
                    return $"{time_format(message_time)}";
                }

                // The day count is whole days from the TimeSpan, so 6 days 23 hours still counts
                // as within the week.
                if (timeSpan.Days < 7)
                {
                    string day_of_week = message_time.Date.DayOfWeek.ToString();
                    string hrs_mins = time_format(message_time);
                    return day_of_week + "   " + hrs_mins;
                }

                if (message_time.Date.Year == current_time.Year)
                {
                    return $"{date_format(message_time)}   {time_format(message_time)}";
                }

                return $"{date_format_with_year(message_time)}   {time_format(message_time)}";
            }

            public static void Panel_Swipe___entryPnl(int direction)
            {
            }

            public static void BT_Clk__entryBut(string indent)
            {
                MyDebug.DPrint(Global.sprintf("{0}{1}", indent, _this_.NamedPtr));
            }

            public static void BT_Clk__cancelBut(string indent)
            {
                // The cancel button closes the chat form and pops back to whatever was under it.
                CloseForm_DoPop(eForms.eForm_Chat);
            }

            public static void PN_Clk__iconPanel(string indent)
            {
                doIconButton();
            }

            public static void PN_Clk__iconWait(string indent)
            {
                doIconButton();
            }

            /// <summary>
            /// Tapping the main, contacts or entry panel clears the list selections, the same way
            /// Escape does.
            /// </summary>
            public static void PN_Clk__mainPnl(string indent)
            {
                _this_.clearListSelections(indent);
            }


            public static void BT_Clk__hamburgerBut(string indent)
            {
                doHamburgerButton(indent, _this_.theType);
            }

            public static void BT_Clk__backBut(string indent)
            {
                doBackButton(indent, _this_.theType);
            }

            public static void PN_Clk__msgIcon(string indent)
            {
            }


            public static void PN_Clk__contactsPnl(string indent)
            {
                _this_.clearListSelections(indent);
            }

            public static void PN_Clk__contactListPnl(string indent)
            {
            }

            public static void PN_Clk__entryPnl(string indent)
            {
                _this_.clearListSelections(indent);
            }


            /// <summary>
            /// Moves the message and contacts outer panels up while the on-screen keyboard is shown
            /// and back down when it hides, then redraws the form.
            /// </summary>
            public void ResizeForKeyboard(string indent, bool on_off)
            {
                MyDebug.DPrint_Output($"{indent} ================= keyboard on or off: {on_off} ===========================================================================================");


                // The value -10000 means the original Y positions have not been recorded yet. The
                // first call stores them, so later calls restore the real layout and not a shifted
                // one.
                if (original_Y____myTxtMsgOuterPnl == -10000)
                {
                    original_Y____myTxtMsgOuterPnl = _myTxtMsgOuterPnl.myY;
                    original_Y_____myContactsOuterPnl = _myContactsOuterPnl.myY;
                }

                // With the keyboard off, each panel returns to its own original Y. With it on,
                // they move up by the keyboard height less the bottom
                // margin. For example, a keyboard 300 high with a margin of 20 shifts both panels
                // to Y = -280.
                int offset = original_Y_____myContactsOuterPnl;
                if (on_off) { offset = _myKeyboardPnl.myH - SysConst.kMargin_Y_Bot; }

                // With the keyboard on, both outer panels get the same offset, so the message
                // panel and the contacts panel stay aligned with each other.
                _myTxtMsgOuterPnl.set_Y(on_off ? -offset : original_Y____myTxtMsgOuterPnl);
                _myContactsOuterPnl.set_Y(on_off ? -offset : original_Y_____myContactsOuterPnl);

                // The form is refreshed once, after both panels have moved, so they are redrawn
                // together.
                _this_.refreshMe(indent);

            }

        }
    }
}
