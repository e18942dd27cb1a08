/*
 * Gives each form keyboard focus movement over its Nav_controlList, row stepping with scroll
 * correction in list views, the connected-user header button and colours, and the rows of its help
 * panel. Forward and backward movement share one index, Nav_currentIdx, which Nav_reset sets to
 * -1, and each move clears this form's focus before setting the new one. Focus is held in globals
 * on APP (selected button, selected text box), so the clear and get methods compare this form's
 * controls against those globals. Help content is built in two stages: getHelpInfoList collects
 * HelpInfo items in display order, and addHelpRow turns one item into a horizontal row of picture,
 * icon and wrapped text.
 */
using System;
using System.Runtime.CompilerServices;

using Foundation;

using AppKit;

using CoreText;
using static System.Net.Mime.MediaTypeNames;
using CoreGraphics;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Web;
using DebugStuff;
using static DebugStuff.Global;

using Color = AppKit.NSColor;


namespace EqE_App
{
    public partial class MyForms
    {
        public abstract partial class MyFormType : NSClipView
        {
            /// <summary>
            /// Object the form is presenting as its panel dialog; every assignment is logged with
            /// the form name before it is stored.
            /// </summary>
            public object myPanelDialog
            {
                get { return __myPanelDialog; }
                set
                {
                    MyDebug.DPrint_whereFrom(sprintf("this: {0}   setting: {1}", Name, value), false);
                    __myPanelDialog = value;
                }

            }

            /// <summary>
            /// Backing holder for isOpen, created on first read with false, so isOpen reads false
            /// before any setisOpen call.
            /// </summary>
            private get_set<bool> ___isOpen    
            {
                get
                {
                    if(this.this___isOpen == null)
                    {
                        this.this___isOpen = new get_set<bool>(false);
                    }
                    return this.this___isOpen;
                }
            }
            //  ************************************* ---
            public bool isOpen
            {
                // Read-only view of the lazily created holder; changes go through setisOpen so the
                // holder receives this form along with the value.
                get => ___isOpen.get;
            }                           //  this should really be isModal. Its true
                                        //  if we are a dialog that is open and should not
                                        //  allow clicking on anything else or
                                        //  navigating among sibling forms

            //====================================================================== ---
            public bool setisOpen(string indent, bool t)
            {
                // Returns whatever the holder's set_w_this reports for the new value.
                return this.___isOpen.set_w_this(indent, t, this);
            }

            //====================================================================== ---
            public string ToString()
            {
                // Debug text built from Name and theType.
                return sprintf("{0} theType: {1}       name: {2}", Name, theType, Name);
            }

            //====================================================================================================== ---


            public string Name
            {
                get
                {
                    // The getter always appends "__" and the form number to the stored name, so
                    // setting "Form_Editor" on form 2 reads back as "Form_Editor__2".
                    return this.___Name + "__" + this.myFormNum.ToString();
                }
                set
                {
                    // Stores the bare name; the numbered suffix is only added on read.
                    this.___Name = value;
                }
            }


            public string NamedPtr
            {
                get
                {
                    // A name stored by setNamedPtr wins; without one the pointer name is built
                    // from Name, the form number and the hash code.
                    if (APP.isValid(this.___NamedPtr))
                        return this.___NamedPtr;

                    return this.Name + "__" + this.myFormNum.ToString() + "___" + this.GetHashCode().ToString();
                }
            }

            //==================================================================================================
            public void setNamedPtr()
            {
                // Works on the suffixed Name, so "Form_Editor__2" becomes "fEditor__2".
                this.___NamedPtr = this.Name.Replace("Form_", "f");
            }

            //====================================================================================================== ---

            public void setupLayout()
            {
            }

            //=======================================================================================================

            public static MyStack getUserIcon_Stk(string indent, string named_str, ML.EntityPair icon_ent, object picture, MyColor backColor, MyColor fontColor)
            {
                // Stays null when neither a picture nor an icon entity is given, and the caller
                // gets null back.
                MyStack user_img_stk = null;

                // A profile picture takes priority over the icon entity and is sized to a header
                // button.
                if (picture != null)                                //  If its the users ProfilePic then use it -- else
                {
                    user_img_stk = new MySystemImage(indent, named_str, picture, new MyRectangle(SysConst.kHeaderButton_W, SysConst.kHeaderButton_H));
                    user_img_stk.isRound = true;
                }
                else if (icon_ent != null)                          //  if its not the users ProfilePic and not empty so
                {                                                   //      using the first letter of their name, then
                    var ent = icon_ent;
                    // Builds the stack for the letter icon entity; a null result ends the method
                    // with null before any styling.
                    user_img_stk = MyForms.makeStackforIcon(indent, ent);

                    if (user_img_stk == null)
                        return null;

                    user_img_stk.isRound = true;

                    // Both the stack and its first child are made round, and the background colour
                    // goes on the child so the circle, not the outer stack, is filled.
                    user_img_stk.ChildFirst().isRound = true;

                    user_img_stk.ChildFirst()._myBackgroundColor = backColor;

                    user_img_stk.SetChildren_FontColor(indent, fontColor);
                    // Fonts and node size are applied to all children so the letter fills a
                    // header-button-sized node.
                    user_img_stk.SetChildSingleNodeSize(indent, new MySize(SysConst.kHeaderButton_W, SysConst.kHeaderButton_H));
                }
                return user_img_stk;
            }

            //======================================================================================================  ---

            public void setConnectedButtonIcon(string indent)
            {
                // Does nothing on forms that have no connected button.
                if (this._myConnectedBut != null)
                {
                    MyStack icon_stk;

                    // An empty or invalid user name counts as not logged in and shows the
                    // Disconnected entity icon.
                    if (!APP.isValid(MyCntx.Current_Login.UserName))
                    {
                        MyDebug.DPrint(sprintf("{0}Disconnected ", indent));

                        ML.EntityPair icon_ent = Entity.Disconnected;
                        icon_ent = Entity.Disconnected;
                        icon_stk = makeStackforIcon(indent, icon_ent);
                        icon_stk.SetChildSingleNodeSize(indent, new MySize(SysConst.kHeaderButton_W, SysConst.kHeaderButton_H));
                    }
                    else
                    { 
                        // For a logged-in user the icon comes from the login's picture or icon
                        // entity, with the login's colours.
                        icon_stk = getUserIcon_Stk(indent, "user_connected_pic", MyCntx.Current_Login.Icon, MyCntx.Current_Login.picture, MyCntx.Current_Login.userIcon_backColor, MyCntx.Current_Login.userIcon_fontColor);

                        MyDebug.DPrint(sprintf("{0} letter icon: {1} ", indent, icon_stk.namedPtr));
                        // The node is shrunk by the icon margin on each axis, and half the button
                        // height is passed as the last argument.
                        icon_stk.SetChildSingleNodeSize(indent, new MySize(SysConst.kHeaderButton_W - SysConst.kIcon_Margin_WH, SysConst.kHeaderButton_H - SysConst.kIcon_Margin_WH), null, false, SysConst.kHeaderButton_H/2);
                        icon_stk.Set_fixed_Size(indent, new MySize(SysConst.kHeaderButton_W - SysConst.kIcon_Margin_WH, SysConst.kHeaderButton_H - SysConst.kIcon_Margin_WH));
                    }

                    // The icon is wrapped in a view stack sized to the button minus the margin,
                    // pinned at Y 0 with automatic X/Y placement turned off.
                    MyView_Stk rounded = makeViewStack(indent);
                    rounded.Set_fixed_Size(indent, new MySize(_myConnectedBut.myW - SysConst.kIcon_Margin_WH, _myConnectedBut.myH- SysConst.kIcon_Margin_WH));
                    rounded.myAddChild(indent, icon_stk);
                    rounded.myLoc_Y = 0;
                    rounded.skipCalc_XY = true;
                    // On Mac and iOS the icon is also placed by hand, 2 units down, with
                    // skipCalc_XY set so layout does not move it.
                    if (APP.isMAC || APP.isIOS)
                    {
                        icon_stk.skipCalc_XY = true;
                        icon_stk.myLoc_Y = 2;

                    }

                    MyDebug.DPrint(sprintf("{0}rounded icon: {1}    {2}", indent, icon_stk.namedPtr, rounded.namedPtr));


                    // The wrapper becomes the button's view stack, and an eRefreshMB to-do is
                    // queued for it so the change is redrawn later instead of now.
                    _myConnectedBut.setMyVS(indent, rounded, this);
                    APP.addMyToDo(indent, APP.eToDo.eRefreshMB, _myConnectedBut.myVS);
                }
            }

            //=======================================================================================================

            public static bool isOnIconList(string user)
            {
                // True when IconListIdx finds the user.
                return IconListIdx(user) != -1;
            }

            //=======================================================================================================

            public static int IconListIdx(string user)
            {
                // Linear scan of the static iconList comparing each container's user with Equals;
                // returns the first match's position or -1.
                int idx = 0;
                foreach (var icon_container in iconList)
                {
                    if (icon_container.user.Equals(user))
                        return idx;

                    idx++;

                }
                return -1;
            }

            //=======================================================================================================

            public void Nav_reset(string indent)
            {
                // -1 marks that no control is current, so the next forward or backward move
                // decides the start point.
                Nav_currentIdx = -1;
                Nav_clearAllFocus(indent);

            }

            //=======================================================================================================

            public void Nav_selectNext(string indent)
            {

                // Moves forward through Nav_controlList; a negative index is raised to 0 before
                // the step.
                if (Nav_currentIdx < 0)                                 //  bump 
                    Nav_currentIdx = 0;

                Nav_currentIdx++;                                       //  bump again to go to the next TextBox


                // Wraps past the last control: with 4 controls and index 3, the step gives 4,
                // which goes back to 0.
                if (Nav_currentIdx >= Nav_controlList.Count)            //  if we are off the end of the list
                    Nav_currentIdx = 0;                                 //      go back to the beginning.

                var obj = Nav_controlList.AtIndex(Nav_currentIdx);      //  get the next thing we are navigating into and
                if (obj != null)
                {
                    // Focus on this form is cleared before the new control is marked, so only one
                    // control shows focus.
                    Nav_clearAllFocus(indent);

                    if (obj is MyControl_Button)                        //  for a button, mark it as the focus
                        APP.setSelected_Button(indent, (obj as MyControl_Button).myVS);
                    else if (obj is MyControl_TextBox)                  //  for a text box, mark it as the focus
                        (obj as MyControl_TextBox).setFocus(indent);
                    else if (obj is MyControl_ListView)                //  for a list view, select its first row
                    {
                        (obj as MyControl_ListView).setList_SelectedRow(indent, 0);
                        // Stepping into a list view selects its row 0 and records it as the list
                        // view last used.
                        theLastListViewTouched = obj as MyControl_ListView;
                    }

                    // One refresh of the form after the focus change.
                    refreshMe(indent);
                }
            }

            //=======================================================================================================

            public void Nav_selectPrev(string indent)
            {


                // Moves backward; from index 0 or -1 it wraps to Count - 1, the last control.
                if (Nav_currentIdx >= 1)                    //  get previous idx into the list.
                    Nav_currentIdx--;                       //  if it gets to beginning, go
                else                                        //  to the end.
                    Nav_currentIdx = Nav_controlList.Count - 1;


                var obj = Nav_controlList.AtIndex(Nav_currentIdx);      //  get the thing we are navigating to.
                if (obj != null)
                {
                    // Same marking as Nav_selectNext: clear, then mark the control by its type.
                    Nav_clearAllFocus(indent);

                    if (obj is MyControl_Button)                        //  for a button, mark it as the focus
                        APP.setSelected_Button(indent, (obj as MyControl_Button).myVS);
                    else if (obj is MyControl_TextBox)                  //  for a text box, mark it as the focus
                        (obj as MyControl_TextBox).setFocus(indent);
                    else if (obj is MyControl_ListView)                //  for a list view, select its first row
                    {
                        (obj as MyControl_ListView).setList_SelectedRow(indent, 0);
                        theLastListViewTouched = obj as MyControl_ListView;
                    }

                    refreshMe(indent);
                }

            }

            //=======================================================================================================

            public void Nav_setFocus(string indent, MyForms.MyControl_TextBox tb)
            {

                // The indent argument is not used; the text box child of tb's view stack becomes
                // the globally selected text box, or null when tb has no view stack.
                APP.setSelected_MyTextBox_only("", tb.getMyVS()?.GetChild_myTextBox());
                refreshMe("");
            }

            //=======================================================================================================



            public int Nav_getObject_idx()
            {
                // Only a selected button can be found by Nav_getSelected_Object, so this gives the
                // position of the selected button or -1.
                object obj = this.Nav_getSelected_Object("");
                if (obj != null)
                    return this.Nav_controlList.IndexOf(obj);

                return -1;
            }

            //=======================================================================================================

            public void Nav_setCurrentIdx(object obj)
            {
                // Sets the current index to obj's position in Nav_controlList, or -1 for null.
                this.Nav_currentIdx = this.Nav_getObject_idx(obj);
            }

            //=======================================================================================================

            public int Nav_getObject_idx(object? obj)
            {
                // Looks obj up in Nav_controlList; null gives -1 without a lookup.
                if (obj != null)
                    return this.Nav_controlList.IndexOf(obj);

                return -1;
            }

            //=======================================================================================================


            public void Nav_clearAllFocus(string indent)
            {
                //  This gets called before making changes to the NavList.
                //  Init stuff calls it to make sure nothing is every out of sync.

                MyDebug.DPrint_whereFrom(sprintf("{0} In Nav_clearAllFocus:", indent));

                // Clears only focus held by this form's controls, since the selected button and
                // text box are shared globals.
                foreach (var control in this.Nav_controlList)
                {
                    if (control is MyControl_Button)
                    {
                        // The global button selection is cleared only when it is one of this
                        // form's buttons, so a selection on another form is left as it is.
                        if (APP.Selected_Button == (control as MyControl_Button).myVS)
                            APP.setSelected_Button(indent, null);
                    }
                    else if (control is MyControl_TextBox)
                    {
                        (control as MyControl_TextBox).clrFocus(indent);
                        // Each text box on the form also clears the global selected text box,
                        // whether or not it held it.
                        APP.clrSelected_MyTextBox(indent);
                    }
                }
            }

            //=======================================================================================================

            public object Nav_getSelected_Object(string indent)
            {
                // Only buttons are checked, so a focused text box or list view gives null here.
                if (APP.isValid(Nav_controlList))
                {
                    foreach (var control in this.Nav_controlList)
                    {
                        if (control is MyControl_Button)
                        {
                            if (APP.Selected_Button == (control as MyControl_Button).myVS)
                                return control;
                        }
                    }
                }
                return null;
            }

            //=======================================================================================================

            public MyForms.MyControl_Button Nav_getSelected_Button(string indent)
            {
                // Narrows the selected object to a button; anything else gives null.
                object obj = this.Nav_getSelected_Object(indent);

                if (obj != null && obj is MyForms.MyControl_Button)
                    return obj as MyForms.MyControl_Button;

                return null;
            }

            //=======================================================================================================

            public static void doListNavigation(string indent, eForms which, MyForms.MyControl_ListView lv, APP.eToDo key, int inc_dec = 0)
            {
                // When on, each step of the scroll calculation is printed.
                bool dbg = true;

                try
                {
                    // Ends quietly when the form is not open or no list view is given.
                    if (getForm(which) == null || lv == null)
                    {
                        MyDebug.DPrint(sprintf("{0} {1}   form not found or list null", indent, which), false);
                        return;
                    }

                    // No selection (a negative row) is treated as row 0.
                    int curr_row = 0;
                    if (lv.List_SelectedRow >= 0)
                        curr_row = lv.List_SelectedRow;

                    // The rows live in the view stack of the list's bitmap child; its Count is the
                    // row count used for bounds.
                    MyForms.MyControl_BitMap bm = lv.getMyBM_Child();
                    MyView_Stk vs = bm?.getMyVS();

                    // Each key sets a step only when movement is possible: Up and PgUp need a row
                    // above, Down and PgDn a row below. Otherwise the caller's inc_dec is kept,
                    // which is also how other keys pass their own step.
                    switch (key)
                    {
                        case APP.eToDo.eButton_Up:
                            if (curr_row > 0)
                                inc_dec = -1;
                            break;

                        case APP.eToDo.eButton_PgUp:
                            if (curr_row > 0)
                                inc_dec = -10;
                            break;

                        case APP.eToDo.eButton_Down:
                            if (curr_row < (vs.Count - 1))
                                inc_dec = 1;
                            break;

                        case APP.eToDo.eButton_PgDn:
                            if (curr_row < (vs.Count - 1))
                                inc_dec = 10;
                            break;

                    }

                    // A zero step, such as Up on row 0 with no caller step, leaves selection and
                    // scrolling unchanged.
                    if (inc_dec != 0)
                    {
                        // Clamped to the list: with 100 rows, PgDn from row 95 gives 105, cut to
                        // 99; PgUp from row 4 gives -6, raised to 0.
                        int new_idx = curr_row + inc_dec;
                        if (inc_dec > 0)
                        {
                            new_idx = Math.Min(new_idx, vs.Count - 1);
                        }
                        else
                        {
                            new_idx = Math.Max(new_idx, 0);
                        }

                        MyRowStk row = getRowStkAt(new_idx, lv);
                        if (row != null)
                        {
                            // Old selection is cleared first so only the new row is selected.
                            lv.clearSelection(indent);
                            lv.setList_SelectedRow(indent, new_idx);
                        }

                        // Row positions assume equal row heights: with row height 20, row 7 spans
                        // 140 to 160.
                        int row_top = new_idx * row.myH;
                        int row_bot = row_top + row.myH;

                        if (dbg) MyDebug.DPrint_Output(sprintf("{0}bm.myH: {1}  ", indent, bm.myH), false);
                        if (dbg) MyDebug.DPrint_Output(sprintf("{0}vs.myH: {1}  ", indent, vs.myH), false);
                        if (dbg) MyDebug.DPrint_Output(sprintf("{0}vs scrollby {1}  ", indent, vs.myScrollBy), false);

                        // Height difference between the view stack and the bitmap, printed only.
                        int deltaY = vs.myH - bm.myH;
                        if (dbg) MyDebug.DPrint_Output(sprintf("{0}deltaY: {1}  ", indent, deltaY), false);


                        // The scroll offset is negative when scrolled down, so myScrollBy -120
                        // puts the top of the visible band at 120.
                        int visible_top = -vs.myScrollBy;
                        // The band is as high as the bitmap. With bm.myH 200 and visible_top 120
                        // the result is 320.
                        int visible_bottom = visible_top + bm.myH;

                        if (dbg) MyDebug.DPrint_Output(sprintf("{0}visible_top   : {1}  ", indent, visible_top), false);
                        if (dbg) MyDebug.DPrint_Output(sprintf("{0}visible_bottom: {1}  ", indent, visible_bottom), false);

                        if (dbg) MyDebug.DPrint_Output(sprintf("{0}newSelectedRow {1}   newIdx: {2}    row_top: {3}", indent, row.namedPtr, new_idx, row_top), false); 
                        if (dbg) MyDebug.DPrint_Output(sprintf("{0}newSelectedRow {1}   newIdx: {2}    row_bot: {3}", indent, row.namedPtr, new_idx, row_bot), false);

                        // With the band 120 to 320, row 7 (140 to 160) is already in view and
                        // nothing scrolls.
                        if (row_top >= visible_top && row_bot <= visible_bottom)
                        {
                            if (dbg) MyDebug.DPrint_Output(sprintf("{0}already visible, no scrolling needed", indent), false);
                        }
                        else if (row_top < visible_top)
                        {
                            // A row above the band scrolls so its top is the band's top, but only
                            // when the view is already scrolled down.
                            if (vs.myScrollBy < 0)                 //  were off the bottom
                            {
                                if (dbg) MyDebug.DPrint_Output(sprintf("{0}vs scrollby {1}  ", indent, vs.myScrollBy), false);
                                vs.setScrollBy(indent, -row_top);
                            }
                        }
                        else
                        {
                            if (dbg) MyDebug.DPrint_Output(sprintf("{0}vs scrollby {1}  ", indent, vs.myScrollBy), false);
                            // A row below the band scrolls so its bottom meets the band's bottom:
                            // row 16 (320 to 340) gives -120 + (200 + 120 - 340) = -140, so the
                            // band becomes 140 to 340.
                            int scrollby = vs.myScrollBy;
                            scrollby += (bm.myH - vs.myScrollBy - row_bot);
                            vs.setScrollBy(indent, scrollby);
                        }

                        // Bitmap and list are redrawn after selection and scroll change.
                        lv.refreshMe_BM(indent, sprintf("doListNavigation"));
                        lv?.refresh_list(indent);
                    }
                }
                catch (Exception error)
                {
                    // Any exception is dumped and not rethrown, so a navigation key cannot end the
                    // caller.
                    Global.DumpException(error);
                }
            }

            //=======================================================================================================

            public static MyRowStk getRowStkAt(int idx, MyForms.MyControl_ListView lv)
            {
                 // Returns the row at idx from the bitmap's view stack, or null when the list,
                 // bitmap or view stack is missing.
                 return (MyRowStk)lv?.getMyBM_Child()?.getMyVS()?.ChildAt(idx);
            }

            //=======================================================================================================

            public static void doScrollWheel(string indent, eForms which, int delta)
            {
                // Static entry point: looks up the open form of the given kind and passes the
                // wheel delta to its own handler.
                MyFormType form = getForm(which);
                if (form == null)
                {
                    MyDebug.DPrint(sprintf("{0} {1}   form not found", indent, which), false);
                    return;
                }

                form.doScrollWheel(indent, delta);
            }

            //=======================================================================================================

            public MyColor doConnectedBase(string indent, bool connected)
            {
                // Stays null, and is returned as null, when the form has no header panel.
                MyColor the_color = null;

                if (this._myHeaderPnl != null)
                {
                    // The header colours itself for the connection state and returns the colour
                    // used for the other parts.
                    if (connected)
                        the_color = setHeaderConnected(indent);
                    else
                        the_color = setHeaderNotConnected(indent);

                    if (_myConnectedBut != null)
                    {
                        // Tooltip text depends on whether a valid user name is logged in.
                        if (APP.isValid(MyCntx.Current_Login.UserName))
                        {
                            _myConnectedBut.setMyToolTips(MyCntx.Current_Login.UserName, " is logged in.", "Click to open Profile page.", "");
                        }
                        else
                        {
                            _myConnectedBut.setMyToolTips("When connected", "the users profile picture", "will be here and clicking ", "will open the Profile page ");
                        }
                    }

                    // The button icon is rebuilt each time so it follows the current login.
                    setConnectedButtonIcon(indent);


                    foreach (var b in this.myHeaderIconList)
                    {
                        if (b.isVisible())
                        {
                            // Visible header icons get the header colour less
                            // kMac_Adjust_BackColor and are redrawn.
                            b.myBackColor = the_color - SysConst.kMac_Adjust_BackColor;
                            b.refreshMe_BM(indent, "doConnectedBase");
                        }
                    }


                    // The shared editor side panel is recoloured from any form, and its visible
                    // icons get the colour through but_transparentOr.
                    if (MyForms.Form_Editor._mySideButPnl != null)
                    {
                        MyForms.Form_Editor._mySideButPnl.myBackColor = the_color;
                        if (this.mySidePanelIconList.Count  > 0)
                        {
                            foreach (var b in this.mySidePanelIconList)
                            {
                                if (b.isVisible())
                                {
                                    b.myBackColor = MyForms.but_transparentOr(the_color);
                                    b.refreshMe_BM(indent, "doConnectedBase");
                                }
                            }
                        }
                    }
                }

                return the_color;
            }

            //=======================================================================================================

            public void setupExtraHelp_Standard(string indent, MyLinkedList<MyForms.MyFormType.HelpInfo> help_list)
            {
                // The connected-user help item always shows the Disconnected icon, whatever the
                // login state.
                var connected_ent = Entity.Disconnected;

                // Order matters: the user item goes in before the blank separator, and both are
                // kept so the form can reach them later.
                HelpInfo_ConnectedIcon = makeHelpItem(indent, help_list, connected_ent, "Current User. Click for Profile page.");
                HelpInfo_Separator_1 = makeHelpItem(indent, help_list, null, " ");
            }

            //===================================================================================================================

            public static HelpInfo makeHelpItem(string indent, MyLinkedList<HelpInfo>helpList, ML.EntityPair icon, string display, bool centered = false, object picture = null)
            {
                // Appends to the list and also returns the item, so callers can keep a reference.
                HelpInfo item = new HelpInfo(icon, display, centered, picture);
                helpList.Add(item);
                return item;
            }

            //==================================================================================================

            public static MyLinkedList<MyForms.MyFormType.HelpInfo> getHelpInfoList(string indent, MyForms.MyFormType form, MyLinkedList<MyForms.MyControl_Button> myHeaderIconList)
            {
                MyLinkedList<MyForms.MyFormType.HelpInfo> helpList = new MyLinkedList<MyForms.MyFormType.HelpInfo>("");

                // The list starts with the picture item, then one item per header icon with
                // tooltip text, then the form's own extras, in that display order.
                makeHelpItem(indent, helpList, null, "Open browser to mathsite.example", false, MyForms.getImageFrom(indent, "img___iconWait1.bmp"));

                foreach (var icon in myHeaderIconList)
                {
                    if (APP.isValid(icon.myToolTip))
                    {
                        // An icon without tooltip text gets no help line.
                        var ent = MyForms.getEntityForIcon(indent, icon.myIcon);
                        makeHelpItem(indent, helpList, ent, icon.myToolTip);
                    }
                }

                form.getExtraHelpStk(indent, helpList);
                return helpList;
            }

            //==================================================================================================

            public static MyLinkedList<HelpInfo> getHelpInfoList(string indent, MyFormType form, MyLinkedList<Help_EntText> myIconList)
            {
                MyLinkedList<MyForms.MyFormType.HelpInfo> helpList = new MyLinkedList<MyForms.MyFormType.HelpInfo>("");

                // With no icon list the result matches the header-button overload's start and end:
                // picture item first, form extras last.
                if (myIconList == null)
                {
                    makeHelpItem(indent, helpList, null, "Open browser to mathsite.example", false, MyForms.getImageFrom(indent, "img___iconWait1.bmp"));
                }

                if (myIconList != null)
                {
                    // With an icon list, only its entries with text are used; the picture item and
                    // form extras are left out.
                    foreach (var ent_txt in myIconList)
                    {
                        if (APP.isValid(ent_txt.text))
                        {
                            makeHelpItem(indent, helpList, ent_txt.ent, ent_txt.text);
                        }
                    }
                }

                if (myIconList == null)
                {
                    form.getExtraHelpStk(indent, helpList);

                }
                return helpList;
            }

            //===================================================================================================================

            public static void addHelpRow(string indent, int cnt, MyStack helpStk_vert, ML.EntityPair ent, object pic, string text, MyRectangle kSz_help, bool fixWidth, bool fixHeight, bool centered)
            {
                // Rows stack left to right and are vertically centred, with a border set on the
                // first of the four sides given.
                MyStack help_row = new MyStack(indent, "help_row-" + cnt.ToString(), kSz_help, true, eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Center);
                help_row.setBorderType(eBorderType.All, eBorderType.none, eBorderType.none, eBorderType.none);

                if (fixHeight) help_row.Set_fixed_Height(indent, kSz_help.H);
                if (fixWidth) help_row.Set_fixed_Width(indent, kSz_help.W);

                // Parts are added in a fixed order, so picture, icon and text read left to right.
                if (pic != null)
                    addPictureToHelpRow(indent, pic, help_row, kSz_help, fixWidth, fixHeight);

                if (ent != null)
                    addIconToHelpRow(indent, ent, help_row, kSz_help, fixWidth, fixHeight);

                if (APP.isValid(text))
                {
                    MyRectangle text_sz = new MyRectangle(kSz_help, null);
                    // With a picture or icon beside it, the text loses a quarter of the row height
                    // from its width: 300 wide by 40 high gives 290.
                    if (pic != null || ent != null)
                        text_sz.Width = text_sz.W - (kSz_help.H / 4);

                    addWrappedTextToHelpRow(indent, text, help_row, text_sz, true, fixHeight, centered);
                }

                helpStk_vert.myAddChild(indent, help_row);
            }

            //===================================================================================================================

            public static void addPictureToHelpRow(string indent, object picture, MyStack help_row, MyRectangle kSz_help, bool fixWidth, bool fixHeight)
            {
                MyStack help_pic;

                // The picture is created at the full help size, then reduced below.
                help_pic = new MySystemImage(indent, "help-pic", picture, new MyRectangle(kSz_help, null));

                help_pic._myBackgroundColor = null;
                help_pic._myBackgroundColor_2 = null;
                help_pic.setBorderType(eBorderType.TopBottom, eBorderType.none, eBorderType.none, eBorderType.none);

                // Sets the picture to 0.75 of the row height on both axes: a 40-high row gives 30
                // by 30.
                float BTN_SCALE = 0.75f;                        //  make icons smaller in the help buttons. Looks better than making them filled.
                int new_left_nudge = (int)(help_row.myH * BTN_SCALE);
                help_pic.Set_fixed_Size(indent, new_left_nudge, new_left_nudge);
                help_row.myAddChild(indent, help_pic);
            }

            //===================================================================================================================

            public static void addIconToHelpRow(string indent, ML.EntityPair ent, MyStack help_row, MyRectangle kSz_help, bool fixWidth, bool fixHeight)
            {
                MyStack help_icon = MyForms.makeStackforIcon(indent, ent);

                help_icon._myBackgroundColor = SysConst.kDef_MenuButton_BackColor;
                help_icon._myBackgroundColor_2 = null;
                help_icon.setBorderType(eBorderType.TopBottom, eBorderType.none, eBorderType.none, eBorderType.none);
                // The stack's own fixed size is cleared so the inner node's size decides it.
                help_icon.Set_fixed_Size(indent, (MySize)null);

                float BTN_SCALE = 0.75f;                        //  make icons smaller in the help buttons. Looks better than making them filled.
                MyNode nn = help_icon.GetChild_myNode();
                // Only an entity node is resized, to 0.75 of the row height on both axes.
                if (nn.isEntity())
                {
                    int new_left_nudge = (int)(help_row.myH * BTN_SCALE);

                    nn.Set_fixed_Size("", new_left_nudge, new_left_nudge);
                }

                help_row.myAddChild(indent, help_icon);
            }

            //===================================================================================================================

            public static void addWrappedTextToHelpRow(string indent, string more_help, MyStack help_row, MyRectangle kSz_help, bool fixWidth, bool fixHeight, bool centered)
            {
                MyTextField_Wrp help_tf;
                // A wrapping text field holding one multi-line row, with no text cursor, so the
                // help text is for reading only.
                help_tf = new MyTextField_Wrp(indent, "help_tf", kSz_help, false);

                help_tf._myBackgroundColor = SysConst.kDef_MenuButton_BackColor;
                help_tf._myBackgroundColor_2 = null;
                help_tf.setBorderType(eBorderType.TopBottom, eBorderType.none, eBorderType.none, eBorderType.none);


                help_row.myAddChild(indent, help_tf);

                if (fixHeight) help_tf.Set_fixed_Height(indent, kSz_help.H);
                if (fixWidth) help_tf.Set_fixed_Width(indent, kSz_help.W);
                if (centered) help_tf.setMyHorzAlign(eHorzAlign.Center);

                MyMultiLineTF mtf;
                mtf = help_tf.getNewRowTF(indent);
                mtf.setIsStretched_h();

                help_tf.myAddChild(indent, mtf);
                help_tf.SetNoCursor(indent);

                //  make a DOM of XML and a MyStack of its contents.

                MyStack help_stk = (MyStack)ML.MakeFromXml(indent, ML.mtext(more_help));
                help_stk.getXml(indent);



                //  now move those elements down into the MultiLineTF

                MyForEach<MyBase> fe = new MyForEach<MyBase>(help_stk.ChildListToArray(), false);    //  copy the child_list so we don't fight with while walking it.
                // Each piece is detached from the parsed stack and added to the multi-line row;
                // the loop walks an array snapshot because RemoveMe changes the live child list.
                while (fe.inRange)
                {
                    MyBase old_item = fe.current;

                    old_item.RemoveMe(indent, false);

                    mtf.myAddChild(indent, old_item);
                    fe.next();
                }

                if (APP.isMAC)
                    help_tf.myMargins = new MySize(10, SysConst.SystemScaler(2));
                else
                    help_tf.myMargins = new MySize(10, SysConst.SystemScaler(2));


                // Alignment is set last, after the contents are in place.
                help_tf.setMyVertAlign(eVertAlign.Center);
                help_tf.setMyHorzAlign(eHorzAlign.Left);
            }

            //===================================================================================================================

            public static string getHelpStkName(MyFormType form)
            {
                // Form types not listed keep the default name.
                string name = "help-stk-default";

                if (form.theType == MyForms.eForms.eForm_Signin)
                    name = "help-Signin";
                else if (form.theType == MyForms.eForms.eForm_Editor)
                    name = "help-Editor";
                else if (form.theType == MyForms.eForms.eForm_Register)
                    name = "help-Register";
                else if (form.theType == MyForms.eForms.eForm_Picker)
                    name = "help-Picker";
                else if (form.theType == MyForms.eForms.eForm_Profile)
                    name = "help-Profile";
                else if (form.theType == MyForms.eForms.eForm_Settings)
                    name = "help-Settings";
                else if (form.theType == MyForms.eForms.eForm_Home)
                    name = "help-Home";
                else if (form.theType == MyForms.eForms.eForm_BugReport)
                    name = "help-BugReport";

                return name;

            }

            //===================================================================================================================


        }
    }
}
