/*
 * Shows a form's modal message box, its help panel and button tooltips, and provides centering and
 * width helpers plus side-panel and header button creation. A message travels from the list
 * overload of TurnMsg_On to the string overload. That overload closes messages on all forms, fills
 * the labels, shows OK and/or Cancel depending on which callbacks are non-null, lays out the
 * panels and refreshes them in a way that depends on the platform. Help is shown either as a
 * rotating series of stacks built from the header and side-panel icon lists, or as a page parsed
 * from XML. Both help paths share one panel that is laid out only once (helpPnl_isSetup), along
 * with helpIsOn and helpStk_idx; TurnHelp_Off resets the index to -1 so the next help call starts
 * again at the first stack.
 */
using System;
using System.Linq;

using DebugStuff;

namespace EqE_App
{
	public partial class MyForms
	{
        public abstract partial class MyFormType : AppKit.NSClipView
        {
            #region OnMessage

            /// <summary>
            /// Keeps only the first four entries of msgs.myMsgs, in order; missing entries stay as
            /// empty strings and any extras are counted but dropped. For example, three messages
            /// "a", "b", "c" give msg1="a", msg2="b", msg3="c", msg4="". The cancel caption is
            /// always "Cancel".
            /// </summary>
            public void TurnMsg_On(string indent, MyErrorMsgs msgs,
                                          Func<string, bool> onOK, Func<string, bool> onCancel = null, bool forever = false)
            {
                string msg1 = "";
                string msg2 = "";
                string msg3 = "";
                string msg4 = "";
                int count = 0;
                // Iterates over an array built by ToArray rather than over myMsgs directly, and
                // count keeps rising past four, but the default case ignores those entries.
                foreach (string s in msgs.myMsgs.ToArray())
                {
                    count++;
                    switch (count)
                    {
                        case 1: msg1 = s; break;
                        case 2: msg2 = s; break;
                        case 3: msg3 = s; break;
                        case 4: msg4 = s; break;
                        default: break;
                    }
                }
                TurnMsg_On(indent, msg1, msg2, msg3, msg4, onOK, onCancel, forever, "Cancel");
            }

            /// <summary>
            /// A non-null onOK shows the OK button and a non-null onCancel shows the Cancel button,
            /// so passing both as null gives a message with no buttons. forever is stored in
            /// LEAVE_MSG_ON and cancel_txt becomes the Cancel button's caption.
            /// </summary>
            public void TurnMsg_On(string indent, string msg1, string msg2, string msg3, string msg4,
                                         Func<string, bool> onOK, Func<string, bool> onCancel, bool forever = false, string cancel_txt = "Cancel")
            {

                // Waiting-type forms never show messages and return before any logging.
                if (this.theType == eForms.eForm_Waiting)
                    return;

                MyDebug.DPrint_whereFrom(Global.sprintf("{0} {1}     ,      {2}     {3}    {4}   {5}    {6}", indent, NamedPtr,
                    msg1, msg2, msg3, msg4, (forever ? "LEAVE_MSG_ON" : "")));
                if (onOK != null)
                    MyDebug.DPrint(Global.sprintf("{0} want Ok Button ", indent));
                else
                    MyDebug.DPrint(Global.sprintf("{0} no Ok Button ", indent));

                // Nothing is shown if this form has no message labels or if
                // MyForms.CheckForWaitingMsg reports that a message is already waiting, so a new
                // message never replaces a waiting one.
                if (_myMsgLbl_1 != null && !MyForms.CheckForWaitingMsg(indent))
                {
                      // Messages on every form are closed before this form's message state and
                      // callbacks are set, so the new values are assigned last.
                      MyForms.TurnMsgs_Off_allForms(indent);
                        LEAVE_MSG_ON = forever;

                        // Both callbacks are overwritten on every call, so a null here also clears
                        // any callback left over from an earlier message.
                        _myMsgOKBut_func = onOK;
                        _myMsgCancelBut_func = onCancel;

                       APP.AllMenus_Off_noRefresh(indent);

                        // Label 1 always gets a single space and the four messages go into labels
                        // 2 to 5, so the text starts one label down.
                        _myMsgLbl_1.myText = " ";
                        _myMsgLbl_2.myText = msg1;
                        _myMsgLbl_3.myText = msg2;
                        _myMsgLbl_4.myText = msg3;
                        _myMsgLbl_5.myText = msg4;

                        bool use_ok = false;
                        bool use_cancel = false;

                        _myMsgOKBut.setActive();
                        _myMsgOKBut.myText = "OK";
                        _myMsgCancelBut.myText = cancel_txt;

                        if (onOK != null)
                        {
                            _myMsgOKBut.setVisible(indent, true);
                            use_ok = true;
                        }
                        else
                            _myMsgOKBut.setVisible(indent, false);

                        if (onCancel != null)
                        {
                            _myMsgCancelBut.setVisible(indent, true);
                            use_cancel = true;
                        }
                        else
                            _myMsgCancelBut.setVisible(indent, false);

                        // When only one button is shown, it is centered horizontally in the inner
                        // panel, and its current Y is kept.
                        if (use_ok && !use_cancel)
                        {
                            _myMsgOKBut.myRect =
                                centerControl_W(indent, _myMsgOKBut.mySize, _myMsgInnerPnl.mySize, _myMsgOKBut.myY);
                            _myMsgOKBut.setActive();
                        }
                        else if (!use_ok && use_cancel)
                        {
                            _myMsgCancelBut.myRect =
                                centerControl_W(indent, _myMsgCancelBut.mySize, _myMsgInnerPnl.mySize, _myMsgCancelBut.myY);
                            _myMsgCancelBut.setActive();
                        }
                        else if ((!use_ok && !use_cancel) || (use_ok && use_cancel))
                        {
                            int center_x = (_myMsgInnerPnl.myW - (_myMsgOKBut.myW + _myMsgCancelBut.myW + SysConst.kMsgMargin_X)) / 2;

                            _myMsgOKBut.myRect =
                                new MyRectangle(center_x, _myMsgOKBut.myY, _myMsgOKBut.mySize);

                            _myMsgCancelBut.myRect =
                                new MyRectangle(center_x + _myMsgOKBut.myW + SysConst.kMsgMargin_X,
                                            _myMsgOKBut.myY, _myMsgCancelBut.mySize);
                            _myMsgOKBut.setActive();
                        }

                        // isWaitingMessage is true only when at least one button is visible; a
                        // message with no buttons leaves it false.
                        if (use_ok || use_cancel)
                            isWaitingMessage = true;
                        else
                            isWaitingMessage = false;

                        // The form's content panel and its border are hidden while the message is
                        // up; TurnHelp_Off is the method in this code that makes them visible
                        // again.
                        _myContentPnlBrdr.setVisible(indent, false, "");
                        _myContentPnl.setVisible(indent, false, "");

                        if (use_ok)
                            _myMsgOKBut.bringToFront(indent, true);
                        if (use_cancel)
                            _myMsgCancelBut.bringToFront(indent, true);

                        // Panel heights follow the OK button's bottom edge plus 30, even when OK
                        // is hidden, and the inner panel is reduced by the border on both sides.
                        // For example, myBot=150 and a border of 2 give 180 for the border panel
                        // and 176 for the inner panel.
                        _myMsgBorderPnl.set_H(_myMsgOKBut.myBot + 30, false);
                        _myMsgInnerPnl.set_H(_myMsgOKBut.myBot + 30 - SysConst.kForms_Border_W * 2, false);

                        // The OK caption is set to "OK" a second time here, after the layout
                        // steps.
                        _myMsgOKBut.myText = "OK";

                        // Brings the message parts forward in this order: panel, border, the five
                        // labels, inner panel and icon; the panel call also receives the text of
                        // the first two labels.
                        _myMsgPnl.bringToFront("", _myMsgLbl_1.myText + " " + _myMsgLbl_2.myText);
                        _myMsgBorderPnl.bringToFront("", "");
                        _myMsgLbl_1.bringToFront("", true);
                        _myMsgLbl_2.bringToFront("", true);
                        _myMsgLbl_3.bringToFront("", true);
                        _myMsgLbl_4.bringToFront("", true);
                        _myMsgLbl_5.bringToFront("", true);
                        _myMsgInnerPnl.bringToFront("", "");
                        _myMsgIcon.bringToFront("", "");

                        // All six custom buttons are hidden for a normal message; TurnMsg_Startup
                        // brings them forward instead.
                        _myMsgCustomBut_0.setVisible(indent, false);
                        _myMsgCustomBut_1.setVisible(indent, false);
                        _myMsgCustomBut_2.setVisible(indent, false);
                        _myMsgCustomBut_3.setVisible(indent, false);
                        _myMsgCustomBut_4.setVisible(indent, false);
                        _myMsgCustomBut_5.setVisible(indent, false);

                    // Refresh differs by platform: APP.isDrd refreshes only the message panel;
                    // APP.isIOS hides the content panels again and then refreshes the message
                    // panel; any other platform brings the panel forward and refreshes the whole
                    // form.
                    if (APP.isDrd)
                        _myMsgPnl.refreshMe_BM(indent);
                    else if (APP.isIOS)
                    {
                        _myContentPnlBrdr.setVisible(indent, false, "");
                        _myContentPnl.setVisible(indent, false, "");
                        _myMsgPnl.refreshMe_BM(indent);
                    }
                    else
                    {
                        _myMsgPnl.bringToFront("", _myMsgLbl_1.myText + " " + _myMsgLbl_2.myText);
                        refreshMe(indent);
                    }

                    // After the platform step the panes are brought forward and redrawn again.
                    // Label 1 is handled only when APP.isValid accepts msg1.
                    _myMsgPnl.bringToFront("", _myMsgLbl_1.myText + " " + _myMsgLbl_2.myText);
                    _myMsgBorderPnl.bringToFront("", "");
                    _myMsgInnerPnl.bringToFront("", "");

                    if (APP.isValid(msg1))
                        _myMsgLbl_1.bringToFront(indent, true);

                    _myMsgPnl.refreshMe_BM(indent);
                    _myMsgBorderPnl.refreshMe_BM(indent);

                    _myMsgInnerPnl.refreshMe_BM(indent);
                    if (APP.isValid(msg1))
                        _myMsgLbl_1.refreshMe_BM(indent);

                    // Every message and help display in this code ends with APP.addDoNothingDelay.
                    APP.addDoNothingDelay(indent);
                 }
            }

            /// <summary>
            /// Opens the same message panel as TurnMsg_On but with no text and no buttons: the
            /// callbacks are cleared, LEAVE_MSG_ON is set to false, the labels are set to a space
            /// and hidden, OK and Cancel are hidden, and the six custom buttons are brought
            /// forward. isWaitingMessage is not changed here.
            /// </summary>
            public void TurnMsg_Startup(string indent)
            {
                if (this.theType == eForms.eForm_Waiting)
                    return;

                MyDebug.DPrint_whereFrom(Global.sprintf("{0} ", indent));
                if (!MyForms.CheckForWaitingMsg(indent))
                {
                    MyForms.TurnMsgs_Off_allForms(indent);

                    LEAVE_MSG_ON = false;

                    _myMsgOKBut_func = null;
                    _myMsgCancelBut_func = null;

                    APP.AllMenus_Off_noRefresh(indent);

                    _myMsgLbl_1.myText = " ";
                    _myMsgLbl_2.myText = " ";
                    _myMsgLbl_3.myText = " ";
                    _myMsgLbl_4.myText = " ";
                    _myMsgLbl_5.myText = " ";

                    _myMsgOKBut.setActive();
                    _myMsgOKBut.setVisible(indent, false);
                    _myMsgCancelBut.setVisible(indent, false);

                    // Uses the same height rule as TurnMsg_On: the OK button's bottom edge plus
                    // 30, with the inner panel smaller by two border widths.
                    _myMsgBorderPnl.set_H(_myMsgOKBut.myBot + 30, false);
                    _myMsgInnerPnl.set_H(_myMsgOKBut.myBot + 30 - SysConst.kForms_Border_W * 2, false);

                    _myMsgPnl.bringToFront("", "");
                    _myMsgBorderPnl.bringToFront("", "");
                    _myMsgInnerPnl.bringToFront("", "");
                    _myMsgIcon.bringToFront("", "");

                    _myMsgLbl_1.setVisible(indent, false);
                    _myMsgLbl_2.setVisible(indent, false);
                    _myMsgLbl_3.setVisible(indent, false);
                    _myMsgLbl_4.setVisible(indent, false);
                    _myMsgLbl_5.setVisible(indent, false);

                    // These custom buttons are the ones TurnMsg_On hides; here they are brought
                    // forward, and their visibility is not set.
                    _myMsgCustomBut_0.bringToFront(indent, true);
                    _myMsgCustomBut_1.bringToFront(indent, true);
                    _myMsgCustomBut_2.bringToFront(indent, true);
                    _myMsgCustomBut_3.bringToFront(indent, true);
                    _myMsgCustomBut_4.bringToFront(indent, true);
                    _myMsgCustomBut_5.bringToFront(indent, true);

                    if (APP.isDrd)
                        _myMsgPnl.refreshMe_BM(indent);
                    else if (APP.isIOS)
                    {
                        _myContentPnlBrdr.setVisible(indent, false, "");
                        _myContentPnl.setVisible(indent, false, "");
                        _myMsgPnl.refreshMe_BM(indent);
                    }
                    else
                    {
                        _myMsgPnl.bringToFront("", _myMsgLbl_1.myText + " " + _myMsgLbl_2.myText);
                        refreshMe(indent);
                    }

                    _myMsgPnl.bringToFront("", _myMsgLbl_1.myText + " " + _myMsgLbl_2.myText);
                    _myMsgBorderPnl.bringToFront("", "");
                    _myMsgInnerPnl.bringToFront("", "");

                    _myMsgPnl.refreshMe_BM(indent);
                    _myMsgBorderPnl.refreshMe_BM(indent);
                    _myMsgInnerPnl.refreshMe_BM(indent);

                    APP.addDoNothingDelay(indent);
                }
            }
            /// <summary>
            /// Reports only whether the message panel is visible; indent is not used.
            /// </summary>
            public bool isMsgOpen(string indent)
            {
                return this._myMsgPnl.isVisible();
            }
            #endregion

            #region OnHelp

            /// <summary>
            /// Setting helpStk_idx to -1 makes the next stack-based TurnHelp_On begin again at the
            /// first stack. Help is marked off, isWaitingMessage is cleared, and the content panels
            /// hidden by the message and help paths are shown again. Waiting-type forms are left
            /// unchanged.
            /// </summary>
            public void TurnHelp_Off(string indent)
            {
                if (this.theType == eForms.eForm_Waiting)
                    return;

                MyDebug.DPrint_whereFrom(Global.sprintf("{0} {1}", indent, NamedPtr));
                helpStk_idx = -1;

                isWaitingMessage = false;
                helpIsOn = false;
                _myHelpPnl.setVisible(indent, false);
                _myContentPnlBrdr.setVisible(indent, true);
                _myContentPnl.setVisible(indent, true);

                _myHelpPnl.refreshMe_BM(indent);
                _myContentPnlBrdr.refreshMe_BM(indent);
                _myContentPnl.refreshMe_BM(indent);
            }

            /// <summary>
            /// Rebuilds vert_HelpStks on each call from the header icons, and also from the
            /// side-panel icons when APP.isValid accepts that list, then shows one stack per call.
            /// For example, with three stacks the calls show stack 0, then 1, then 2; the fourth
            /// call finds helpStk_idx=3 &gt;= 3 with help on, so it calls TurnHelp_Off and the
            /// fifth call starts again at 0.
            /// </summary>
            public void TurnHelp_On(string indent, MyLinkedList <Help_EntText> help_ent_list = null)
            {
                MyDebug.DPrint_whereFrom(Global.sprintf("{0}", indent));
                vert_HelpStks?.Clear(indent);
                MakeHelpStack(indent, this, myHeaderIconList, help_ent_list);
                if (APP.isValid(mySidePanelIconList))
                    MakeHelpStack(indent, this, mySidePanelIconList, help_ent_list);

                // Does nothing unless the form has a help panel and at least one stack was built.
                if (_myHelpPnl != null && vert_HelpStks.Count > 0)
                {
                    MyForms.TurnMsgs_Off_allForms(indent);
                    APP.AllMenus_Off_noRefresh(indent);
                    if (helpIsOn && helpStk_idx >= vert_HelpStks.Count) {
                        TurnHelp_Off(indent);
                        return;
                    }
                    helpIsOn = true;
                    int border = SysConst.kForms_Border_W;
                    // Layout happens only once per form, and helpPnl_isSetup is shared with the
                    // XML overload, so whichever overload runs first fixes the panel's position
                    // and width. Here the size comes from the first stack, placed 30 to the left
                    // of the main panel's right edge and below the header. For example, a main
                    // width of 800, a stack of 200x300 and a border of 2 give X=570, W=204, H=304.
                    if (!helpPnl_isSetup)
                    {
                        helpPnl_isSetup = true;
                        MyView_Stk my_vs = new MyView_Stk(indent, "help_vs", null, false);
                       _myHelpContentsBut.setMyVS(indent, my_vs, this, eDebug.Turn_Off, true);

                        MyRectangle stk_sz = vert_HelpStks.First().myRect_RO;

                        int X = _myMainPnl.myW - stk_sz.W;
                        X -= 30;
                        int Y = _myHeaderPnl.myBot;
                        int W = stk_sz.W + border * 2;
                        int H = stk_sz.H + border * 2;

                        _myHelpPnl.myRect = new MyRectangle(X, Y, W, H);

                        // The border and inner panels take the outer panel's size at 0,0, and the
                        // contents button is inset by one border on each side with the stack's own
                        // size.
                        Y = 0;
                        X = 0;
                        _myHelpBorderPnl.myRect = new MyRectangle(X, Y, W, H);

                        _myHelpInnerPnl.myRect = new MyRectangle(X, Y, W, H);

                        X = border;
                        Y = border;
                        W = stk_sz.W;
                        H = stk_sz.H;

                        _myHelpContentsBut.myRect = new MyRectangle(X, Y, W, H);

                        _myHelpPnl.myBackColor = MyColors.Black;
                        _myHelpBorderPnl.myBackColor = MyColors.Black;
                        _myHelpInnerPnl.myBackColor = MyColors.Black;

                        _myHelpPnl.bringToFront(indent);
                        _myHelpBorderPnl.bringToFront(indent);
                        _myHelpInnerPnl.bringToFront(indent);
                        _myHelpContentsBut.bringToFront(indent, true);

                        my_vs.myRect = new MyRectangle(0, 0, W, H);
                    }

                    // An index of -1, or one past the end (for example after the stack list shrank
                    // while help was off), is reset to 0. The post-increment then leaves the index
                    // pointing at the stack for the next call.
                    if (helpStk_idx == -1 || helpStk_idx >= vert_HelpStks.Count)
                        helpStk_idx = 0;
                    MyStack stk = vert_HelpStks.AtIndex(helpStk_idx++);
                   // The contents view is emptied and holds only the current stack.
                   _myHelpContentsBut.myVS.ClearList(indent);
                   {
                       _myHelpContentsBut.myVS.myAddChild(indent, stk);
                    }
                    // Only the heights follow the current stack, which is the stack's height plus
                    // two borders (for example 300 becomes 304); the widths stay as set during the
                    // one-time layout.
                    bool repos_children = true;
                    _myHelpPnl.set_H(stk.myH + border * 2, repos_children);
                    _myHelpBorderPnl.set_H(stk.myH + border * 2, repos_children);
                    _myHelpInnerPnl.set_H(stk.myH + border * 2, repos_children);

                    _myHelpContentsBut.set_H(stk.myH, repos_children);
                   // Layout is computed twice, the second time with the extra true argument, and
                   // then the first child is moved back to Y=0 so the stack starts at the top of
                   // the view.
                   _myHelpContentsBut.myVS.CalcSizeLayout(indent, eDebug.Turn_Off);
                   _myHelpContentsBut.myVS.CalcSizeLayout(indent, eDebug.Turn_Off, true);
                    if (_myHelpContentsBut.myVS.ChildFirst() != null)
                        _myHelpContentsBut.myVS.ChildFirst().myLoc_Y = 0;

                    if (APP.isDrd)
                        _myHelpPnl.refreshMe_BM(indent);
                    else if (APP.isIOS)
                    {
                        _myContentPnlBrdr.setVisible(indent, false, "");
                        _myContentPnl.setVisible(indent, false, "");
                        _myHelpPnl.refreshMe_BM(indent);
                    }
                    else
                    {
                        _myHelpPnl.bringToFront(indent);
                        refreshMe(indent);
                    }
                 APP.addDoNothingDelay(indent);
                }
            }
            /// <summary>
            /// Shows a page parsed from my_page_xml instead of the icon stacks, and acts as a
            /// toggle: if help is already on, the call only turns it off. An invalid string or a
            /// missing help panel does nothing, although vert_HelpStks has already been cleared by
            /// then.
            /// </summary>
            public void TurnHelp_On(string indent, string my_page_xml)
            {
                MyDebug.DPrint_whereFrom(Global.sprintf("{0}", indent));
                vert_HelpStks?.Clear(indent);

                if (_myHelpPnl != null && APP.isValid(my_page_xml))
                {
                    MyForms.TurnMsgs_Off_allForms(indent);
                    APP.AllMenus_Off_noRefresh(indent);
                    if (helpIsOn)
                    {
                        TurnHelp_Off(indent);
                        return;
                    }
                    helpIsOn = true;
                    int border = SysConst.kForms_Border_W;
                    if (!helpPnl_isSetup)
                    {
                        helpPnl_isSetup = true;
                        MyView_Stk my_vs = new MyView_Stk(indent, "help_vs", null, false);
                       _myHelpContentsBut.setMyVS(indent, my_vs, this, eDebug.Turn_Off, true);

                        // The default layout is a panel at 100,100 that is half the main panel's
                        // width and height. For example, a main panel of 800x600 gives
                        // 100,100,400,300.
                        MyRectangle stk_sz = new MyRectangle(100, 100, _myMainPnl.myW / 2, _myMainPnl.myH / 2);

                        int X = stk_sz.X;
                        int Y = stk_sz.Y;
                        int W = stk_sz.W;
                        int H = stk_sz.H;

                        _myHelpPnl.myRect = new MyRectangle(X, Y, W, H);

                        Y = 0;
                        X = 0;
                        _myHelpBorderPnl.myRect = new MyRectangle(X, Y, W, H);

                        _myHelpInnerPnl.myRect = new MyRectangle(X, Y, W, H);

                        X = border;
                        Y = border;
                        W = stk_sz.W;
                        H = stk_sz.H;

                        _myHelpContentsBut.myRect = new MyRectangle(X, Y, W, H);

                        _myHelpPnl.myBackColor = MyColors.Black;
                        _myHelpBorderPnl.myBackColor = MyColors.Black;
                        _myHelpInnerPnl.myBackColor = MyColors.Black;

                        _myHelpPnl.bringToFront(indent);
                        _myHelpBorderPnl.bringToFront(indent);
                        _myHelpInnerPnl.bringToFront(indent);
                        _myHelpContentsBut.bringToFront(indent, true);

                        my_vs.myRect = new MyRectangle(0, 0, W, H);
                    }

                    // The stack index is normalized to 0 here in the same way as the stack
                    // overload, but this method does not use it afterwards.
                    if (helpStk_idx == -1 || helpStk_idx >= vert_HelpStks.Count)
                        helpStk_idx = 0;

                    
                        // ML.MakeFromXml builds the object; a MyPageDiag contributes the first
                        // page of its _myPageList, and a MyPage is used directly.
                        MyBase test = EqE_App.ML.MakeFromXml(indent, my_page_xml);

                    _myHelpContentsBut.myVS.ClearList(indent);
                    {
                        MyPage my_page = null;
                        if (test is MyPageDiag)
                            my_page = ((MyPageDiag)test)._myPageList.First();
                        else if (test is MyPage)
                            my_page = (MyPage)test;
                       _myHelpContentsBut.myVS.myAddChild(indent, my_page);
                    }

                    // Unlike the stack overload, heights come from the contents button's own
                    // current height, and children are not repositioned. For example, a button
                    // height of 300 with a border of 2 makes each panel 304.
                    bool repos_children = false;
                    _myHelpPnl.set_H(_myHelpContentsBut.myH + border * 2, repos_children);
                    _myHelpBorderPnl.set_H(_myHelpContentsBut.myH + border * 2, repos_children);
                    _myHelpInnerPnl.set_H(_myHelpContentsBut.myH + border * 2, repos_children);

                    _myHelpContentsBut.set_H(_myHelpContentsBut.myH, repos_children);
                   _myHelpContentsBut.myVS.CalcSizeLayout(indent, eDebug.Turn_Off);
                    // The page is pinned to the view's top-left corner after layout.
                    if (_myHelpContentsBut.myVS.ChildFirst() != null)
                    {
                        _myHelpContentsBut.myVS.ChildFirst().myLoc_X = 0;
                        _myHelpContentsBut.myVS.ChildFirst().myLoc_Y = 0;
                    }

                    if (APP.isDrd)
                        _myHelpPnl.refreshMe_BM(indent);
                    else if (APP.isIOS)
                    {
                        _myContentPnlBrdr.setVisible(indent, false, "");
                        _myContentPnl.setVisible(indent, false, "");
                        _myHelpPnl.refreshMe_BM(indent);
                    }
                    else
                    {
                        _myHelpPnl.bringToFront(indent);
                        refreshMe(indent);
                    }
                    DumpMe(indent);
                    APP.addDoNothingDelay(indent);
                }
            }

            #endregion

            #region singletons

            /// <summary>
            /// Returns the bottom-right point of a MyControl_BitMap; for any other object,
            /// including null, it returns a new default MyPoint. indent is not used.
            /// </summary>
            public static MyPoint getTT_PointForDevice(string indent, Object control)
            {
                MyPoint topLeft = new MyPoint();
                if (control is MyControl_BitMap)
                    topLeft = ((MyControl_BitMap)control).myBotRight;
                return topLeft;
            }
            /// <summary>
            /// Refuses to open when a waiting message is on screen. Otherwise it closes messages on
            /// all forms first, so even an invalid tip closes them. The tip's children use
            /// kMsgLabel_FontSize, and its last child uses 75% of it, truncated (for example 16
            /// becomes 12). Any exception, including a last child that is not a MyStack, is logged
            /// and swallowed, and steps already done stay done.
            /// </summary>
            public void TurnTTDiag_On(string indent, MyPoint topLeft, MyButtonTip.ToolTip_Contents tip_contents)
            {
                try
                {
                    if (MyForms.CheckForWaitingMsg(indent))
                    {
                        MyDebug.DPrint($"{indent}{NamedPtr}    msg on screen, don't open tool tip");
                        return;
                    }

                    MyForms.TurnMsgs_Off_allForms(indent);

                    if (tip_contents == null || !tip_contents.isValid) return;

                    MyDebug.DPrint_whereFrom($"{indent}{NamedPtr}      '{tip_contents.namedPtr}'");

                    MyButtonTip my_stk = new MyButtonTip(indent, tip_contents);
                    my_stk.SetChildren_FontSize(indent, SysConst.kMsgLabel_FontSize);
                    ((MyStack)my_stk.ChildLast()).SetChildren_FontSize(indent, (int)((float)SysConst.kMsgLabel_FontSize * .75f));
                    MyForms.doToolTip_Top(indent, topLeft, my_stk);
                    // Records this form as the one holding the open tooltip and sets the global
                    // tooltip flag, only after the tooltip has been placed.
                    APP.Form_WithOpenTTDiag = this;
                    MyForms.setmyToolTipIsOn(indent, true);
                }
                catch (Exception e) {
                    MyDebug.DPrint_whereFrom($"{indent}{NamedPtr}    exception: {e.Message}");
                    Global.DumpException_no_Assert(e);
                }
            }
            #endregion
            #region controls from designer

            /// <summary>
            /// The panel width is three margins plus the text box plus the button, capped by
            /// kFormPnl_W. Only when it exceeds the main panel width is the text box shrunk to fit.
            /// For example, with margins of 10, a text box of 300 and a button of 100, the total is
            /// 430; with a main panel of 400 and kFormPnl_W of 500, the result is 400 and useTB_W
            /// becomes 400-130 = 270. The final kFormPnl_W cap on its own leaves useTB_W unchanged.
            /// </summary>
            public int getInnerSettings_W(string indent, int button_W, out int useTB_W)
            {
                useTB_W = SysConst.kFormTextBox_W;

                int maxPanelW = SysConst.kPanelMargin_X + useTB_W + SysConst.kPanelMargin_X + button_W + SysConst.kPanelMargin_X;
                if (maxPanelW > _myMainPnl.myW)
                {
                    maxPanelW = _myMainPnl.myW;
                    maxPanelW = Math.Min(maxPanelW, SysConst.kFormPnl_W);
                    useTB_W = maxPanelW - (SysConst.kPanelMargin_X + button_W + SysConst.kPanelMargin_X + SysConst.kPanelMargin_X);
                }

                maxPanelW = Math.Min(maxPanelW, SysConst.kFormPnl_W);

                return maxPanelW;
            }
            public int getMaxTextBox_W(string indent, int defTB_W = 0)
            {
                // A defTB_W of 0 means the default text box width. If that width plus two margins
                // exceeds the main panel width, a third of the main panel width is used, with
                // integer division. For example, 300 + 2*10 > 280 gives 93.
                if (defTB_W == 0)
                    defTB_W = SysConst.kFormTextBox_W;
                int useTB_W = defTB_W;
                if (useTB_W + SysConst.kPanelMargin_X * 2 > _myMainPnl.myW)
                {
                    useTB_W = _myMainPnl.myW / 3;
                }

                return useTB_W;
            }
            // return new Center
            public static MyRectangle centerControl_W(string indent, MySize newSz, MySize maximumSz, int newY = 0, MyBase _this_ = null)
            {
                // Centers horizontally only: X is half the leftover width, and a width larger than
                // the maximum is clamped with X set to 0. Y is newY and the height is passed
                // through unchanged. For example, a width of 100 in 400 gives X=150. _this_ is
                // handed to the MyRectangle constructor.
                int X = 0;
                int Y = newY;
                int W = newSz.Width;
                int H = newSz.Height;

                if (W > maximumSz.W)
                {
                    W = maximumSz.W;
                    X = 0;
                }
                else
                {
                    X = (maximumSz.W - W) / 2;
                }
                return new MyRectangle(_this_)
                {
                    X = X,
                    Y = Y,
                    Width = W,
                    Height = H
                };
            }
            // return new Center
            public static MyRectangle centerControl_H(string indent, MySize newSz, MySize maximumSz, int newX = 0)
            {
                // Centers vertically only: Y is half the leftover height, and a height larger than
                // the maximum is clamped with Y set to 0. The width is clamped but X stays at
                // newX. For example, a height of 50 in 200 gives Y=75.
                int X = newX;
                int Y = 0;
                int W = newSz.Width;
                int H = newSz.Height;
                if (W > maximumSz.W)
                {
                    W = maximumSz.W;
                }
                if (H > maximumSz.Height)
                {
                    H = maximumSz.Height;
                    Y = 0;
                }
                else
                {
                    Y = (maximumSz.Height - H) / 2;
                }
                return new MyRectangle(X, Y, W, H);
            }
            // return new Center
            public static MyRectangle centerControl(string indent, MySize newSz, MySize maximumSz)
            {
                // Takes X and width from the horizontal helper and Y and height from the vertical
                // one. For example, 100x50 inside 400x200 gives 150,75,100,50.
                MyRectangle newRect_X = centerControl_W(indent, newSz, maximumSz);
                MyRectangle newRect_Y = centerControl_H(indent, newSz, maximumSz);

                return new MyRectangle(newRect_X.X, newRect_Y.Y, newRect_X.W, newRect_Y.H);;
            }

            #endregion

            #region button create

            public MyForms.MyControl_Button addButtonToSidePanel(string indent, Func<string, bool> _onClk, ML.EntityPair entity, string tip,
                Func<string, MyForms.MyControl_Button, MyColor, string[], bool, MyButtonTip.ToolTip_Contents> ifState = null)
            {
                // The single tip string becomes the first of the eight tooltip strings and the
                // other seven are empty.
                return addButtonToSidePanel(indent, _onClk, entity,
                    MyForms.createToolTips(tip, "", "", "", "", "", "", ""),
                    ifState);
            }
            public MyForms.MyControl_Button addButtonToSidePanel(string indent, Func<string, bool> _onClk, ML.EntityPair entity, string[] tip = null, 
                Func<string, MyForms.MyControl_Button, MyColor, string[], bool, MyButtonTip.ToolTip_Contents> 
                    ifState = null)
            {
                // A null tip becomes eight empty tooltip strings. The icon name is the entity text
                // with every "@" and ";" removed, so "@save;" becomes "save", and it serves as
                // both the icon and the control name.
                if (tip == null)
                    tip = MyForms.createToolTips("", "", "", "", "", "", "", "");
                MyForms.Forms_Attribute forms_attribute = new Forms_Attribute();
                string icon_name = entity.getEntity();
                icon_name = icon_name.Replace("@", "");
                icon_name = icon_name.Replace(";", "");
                forms_attribute.icon = icon_name;
                forms_attribute.name = icon_name;

                // The button is always created as an editor-type control and added to
                // Form_Editor's side button panel, whatever type this form is. It is recorded in
                // mySidePanelIconList, which the stack-based TurnHelp_On reads to build its help
                // stacks.
                MyForms.MyControl_Button my_control_button =
                        new MyForms.MyControl_Button(indent, eForms.eForm_Editor, forms_attribute, this);
                my_control_button.onClk = _onClk;

                my_control_button.onToolTip_state_func = ifState;

                MyForms.addControl(indent, MyForms.Form_Editor._mySideButPnl, my_control_button);

                my_control_button.myBackColor = SysConst.kDef_HeaderPnl_BackColor;
                my_control_button.setMyToolTips(tip);
                mySidePanelIconList.Add(my_control_button);

                my_control_button.setVisible(indent, true);
                return my_control_button;
            }

            public MyForms.MyControl_Button addButtonToHeaderPanel(string indent, Func<string, bool> _onClk, ML.EntityPair entity, string[] tip = null,
                Func<string, MyForms.MyControl_Button, MyColor, string[], bool, MyButtonTip.ToolTip_Contents>
                    ifState = null)
            {
                // Uses the same tip default and icon-name cleanup as the side-panel version. The
                // button takes this form's type and is recorded in myHeaderIconList for help
                // stacks; unlike the side-panel version, it is not passed to MyForms.addControl
                // here.
                if (tip == null)
                    tip = MyForms.createToolTips("", "", "", "", "", "", "", "");

                MyForms.Forms_Attribute forms_attribute = new Forms_Attribute();
                string icon_name = entity.getEntity();
                icon_name = icon_name.Replace("@", "");
                icon_name = icon_name.Replace(";", "");
                forms_attribute.icon = icon_name;
                forms_attribute.name = icon_name;

                MyForms.MyControl_Button my_control_button =
                        new MyForms.MyControl_Button(indent, this.theType, forms_attribute, this);
                my_control_button.onClk = _onClk;

                myHeaderIconList.Add(my_control_button);
                my_control_button.onToolTip_state_func = ifState;

                my_control_button.myBackColor = SysConst.kDef_HeaderPnl_BackColor;
                my_control_button.setMyToolTips(tip);

                my_control_button.setVisible(indent, true);
                return my_control_button;
            }

            public MyForms.MyControl_Button addButtonToHeader(string indent, MyForms.MyControl_Button button, string tip = "")
            {
                // Wraps the tip as the first of eight tooltip strings and forwards it with null as
                // the final argument.
                return addButtonToHeader(indent, button, MyForms.createToolTips(tip, "", "", "", "", "", "", ""), null);

            }


            #endregion

        }
    }
}
