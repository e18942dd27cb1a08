/*
 * Handles mouse hover and tooltips for the app's custom controls, and adds a few form helpers.
 * doControlMouseHover either closes an open tooltip once the pointer has moved far enough from the
 * stored Forms_Pt, or records the new point and passes the hover to the control found under it.
 * onToolTip_state builds per-button ToolTip_Contents, including a disabled flag and colour.
 * myToolTip_turnOn and checkButtonDisabled both call a button's onToolTip_state_func, whose
 * signature matches onToolTip_state: the first asks for tip text, the second only reads the
 * disabled state. myToolTip_turnOff resets the shared hover and tooltip state held on APP,
 * DumpForm prints the control tree for debugging, and clearViewControls sends removal notices to a
 * view's subviews.
 */
using DebugStuff;
using static DebugStuff.Global;
using static DebugStuff.MyDebug;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using AppKit;
using TMA_Cloud;
using static EqE_App.MyForms;
using static EqE_App.Dynamics;
using static EqE_App.Entity;
using static EqE_App.MyColor;
using static EqE_App.MyRectangle;
using static TMA_Cloud.xCloud;
namespace EqE_App
{
    public partial class MyForms
    {
        /// <summary>
        /// Entry point for a hover at pt under top. While a tooltip is showing, this method only
        /// decides whether to close it and never forwards the hover. That branch leaves Forms_Pt
        /// unchanged, so movement is measured from the last point recorded before the tooltip was
        /// on.
        /// </summary>
        public static void doControlMouseHover(string indent, object top, MyPoint pt)
        {
            MyRectangle deltaPt = null;

            if (myToolTipIsOn)
            {
                deltaPt = getRectFrom_Pts(Forms_Pt, pt);

                // Movement is the sum of the absolute Width and Height of the rectangle
                // getRectFrom_Pts returns for the stored and current points. A rectangle 25 wide
                // and 20 high gives 45, so it closes the tooltip whenever twice kHeaderButton_H is
                // below 45.
                if (Math.Abs(deltaPt.Width)+Math.Abs(deltaPt.Height) > SysConst.kHeaderButton_H * 2)
                {
                    MyDebug.DPrint(sprintf("{0} turn off as we've moved: {1}", indent, deltaPt.ToString()));
                    myToolTip_turnOff(indent);
                }
                if (APP.Debug_Hover)
                {
                    MyDebug.DPrint(sprintf("{0}  myToolTipIsOn    pt: {1}     ", indent, pt.ToString()));
                }
                // Returns whether or not the tooltip was closed, so a hover that closes a tooltip
                // does not also reach a control; the next hover call does.
                return;
            }

            // The old point must be read before it is overwritten; the new point then becomes the
            // reference for the next call and for the close-distance check.
            deltaPt = getRectFrom_Pts(Forms_Pt, pt);
            Forms_Pt = pt;

            if (myToolTipIsOn && (Math.Abs(deltaPt.Width)+Math.Abs(deltaPt.Height)) <= 4)
            {
                MyDebug.DPrint(sprintf("{0} Ignore minor hover delta: {1}", indent, deltaPt.ToString()));
                return;
            }

            // Only panels, bitmaps, labels and list views receive BM_doMouseHover. Any other
            // control type GetControlAtPt returns is ignored without a log line, and only a null
            // result is logged.
            object theControl = GetControlAtPt(indent, top, pt);

            if (theControl != null)
            {
                if (theControl is MyForms.MyControl_Panel)
                {
                    ((MyForms.MyControl_Panel)theControl).BM_doMouseHover(indent, pt);
                }
                else if (theControl is MyForms.MyControl_BitMap)
                {
                    ((MyForms.MyControl_BitMap)theControl).BM_doMouseHover(indent, pt);
                }
                else if (theControl is MyForms.MyControl_Label)
                {
                    ((MyForms.MyControl_Label)theControl).BM_doMouseHover(indent, pt);
                }
                else if (theControl is MyForms.MyControl_ListView)
                {
                    ((MyForms.MyControl_ListView)theControl).BM_doMouseHover(indent, pt);
                }
            }
            else
            {
                MyDebug.DPrint(sprintf("{0}not in control: {1}", indent, NamedPtr(theControl)));
            }
        }
        /// <summary>
        /// Fills the four numbered rows of tc for the shared-files folder tooltip. Rows that show
        /// an inline icon get a stack from setTxt_Icons_MyStk and a null strs slot, while plain
        /// text rows use createToolTips. tc.strs is not touched. MyCntx.Current_Login must be set,
        /// because its UserName is concatenated into the second row.
        /// </summary>
        public static void get_ShareFileDir_tc(string indent, MyButtonTip.ToolTip_Contents tc)
        {
            tc.strs_1 = null;
            tc.stack_1 = setTxt_Icons_MyStk(indent, "  [", DirWin_ShCldOpen, " LiveShare ]");

            tc.strs_2 = createToolTips("These files belong to users that have user");
            tc.stack_2 = setTxt_Icons_MyStk(indent, "  " + MyCntx.Current_Login.UserName + " in the Contacts Page [ ", Contacts_lg, " ]");

            tc.strs_3 = null;
            tc.stack_3 = setTxt_Icons_MyStk(indent, "  LiveShare list, and also have [", ShareFile_lg, " ] set ");
            tc.strs_4 = createToolTips("on the right side of a File's Header-bar.");
        }
        /// <summary>
        /// Compares button by reference against known buttons of each form, in order, and the first
        /// matching branch wins. getTips only controls whether text is built; tc.disabled and
        /// tc.color are set whatever getTips is, so a caller can pass false to read just the state.
        /// </summary>
        public static MyButtonTip.ToolTip_Contents onToolTip_state(string indent, MyForms.MyControl_Button button, MyColor color = null, string[] tips = null, bool getTips = false)
        {
            bool debugIt = false;
            // The constructor receives the button, and every text slot is then cleared so each
            // branch fills only the rows it needs and the rest stay null.
            MyButtonTip.ToolTip_Contents tc = new MyButtonTip.ToolTip_Contents(indent, button);
            tc.strs = null;
            tc.strs_1 = null;
            tc.stack_1 = null;
            tc.strs_2 = null;
            tc.stack_2 = null;
            tc.strs_3 = null;
            tc.stack_3 = null;
            tc.strs_4 = null;

            TMA_Cloud.MyFileInfo curDir;

            // The value from getCurrentDir is not stored here; isAtTopLevel and isTrashDir are
            // read right after it.
            if (button == Form_Picker._myFsOpenBut)
            {
                MyFilePicker.getMyPicker().getCurrentDir(indent);

                // && binds tighter than ||, so this is true when the user is neither connected nor
                // working offline, or whenever the picker is at the top level or in the trash
                // folder. Only the tip text is set in this branch.
                if (!xCloud.isConnected_User() && !Form_Signin.workingOffline ||
                     (MyFilePicker.isAtTopLevel(indent) || MyFilePicker.isTrashDir))
                {
                    if (debugIt) MyDebug.DPrint(sprintf("{0} disabled here B1.      {1}", indent, button.NamedPtr));

                    if (getTips) tc.strs = createToolTips(button.myToolTip,
                        "Disabled: ", "No modifications or editing ");
                }
            }
            else if (button == Form_Picker._myFsNewFileBut ||
                    button == Form_Picker._myFsNewDirBut ||
                    button == Form_Picker._myFsCopyBut ||
                    button == Form_Picker._myFsPasteBut ||
                    button == Form_Picker._myFsDeleteBut ||
                    button == Form_Picker._myFsRenameBut)
            {
            }
            else if (button == Form_Editor._myHomeBut ||
                    button == Form_Profile._myHomeBut ||
                    button == Form_Register._myHomeBut ||
                    button == Form_Settings._myHomeBut ||
                    button == Form_Signin._myHomeBut ||
                    button == Form_Picker._myHomeBut ||
                    button == Form_Editor._myContactsBut ||
                    button == Form_Picker._myContactsBut)
            {
                // curDir is only read by the debug print below.
                curDir = MyFilePicker.getMyPicker().getCurrentDir(indent);

                // Home and Contacts buttons on every listed form are disabled whenever the user is
                // not connected, and working offline does not exempt them. Disabling sets both the
                // flag and the disabled font colour.
                if (!xCloud.isConnected_User())
                {
                    if (getTips) tc.strs = createToolTips(button.myToolTip,
                        "Disabled: ", Form_Signin.user_workingOffLine  + " is offline.");

                    if (debugIt) MyDebug.DPrint(sprintf("{0} checking for dir:      {1}", indent, curDir.ToString()));

                    if (debugIt) MyDebug.DPrint(sprintf("{0} disabled here H.1      {1}", indent, button.NamedPtr));
                    tc.disabled = true;
                    tc.color = SysConst.kDef_Button_Disabled_FontColor;
                }
            }
            else if (button == Form_Register._myRldBut)
            {
                if (getTips) tc.strs = createToolTips("Reload the current ", "list from the cloud");
            }
            else if (button == Form_Register._mySyncUsersBut)
            {
                // Plain text rows go in strs_N and rows with an icon go in stack_N, with the
                // current login's NickName in the folder label. tc.strs stays null, so the check
                // at the end hands it the caller's tips.
                if (getTips) tc.strs_1 = createToolTips("This button will combine both lists together. ", "Typically used by teachers to provide distribution of");
                if (getTips) tc.stack_1 = setTxt_Icons_MyStk(indent, "  homework and test files via:  [ ", DirWin_Cld, " " + MyCntx.Current_Login.NickName + ":Files ]");

                if (getTips) tc.stack_2 = setTxt_Icons_MyStk(indent, "  At the same time, the [", ShareFile_lg, " LiveShare ] list");
                if (getTips) tc.strs_3 = createToolTips("provides access to the teachers shared files for teaching purposes.");
            }
            else if (button == Form_Register._myFilesBut)
            {
                if (getTips) tc.strs_1 = createToolTips("Setting this will manage the list of users ");
                if (getTips) tc.stack_1 = setTxt_Icons_MyStk(indent, "  with access to our [ ", kDir_Ent, " " + MyCntx.Current_Login.NickName + ":Files ] ");

                if (getTips) tc.strs_2 = createToolTips("These users can then access these files ");
                if (getTips) tc.stack_2 = setTxt_Icons_MyStk(indent, "  via the  [ ", DirWin_Cld_lg, " " + MyCntx.Current_Login.NickName + ":Files ] folder");
                if (getTips) tc.strs_3 = createToolTips("at the Top level the TMA File Manager.", "To give a user Edit privilege to");
                if (getTips) tc.stack_3 = setTxt_Icons_MyStk(indent, " [ ", DirWin_Cld_lg, " " + MyCntx.Current_Login.NickName + ":Files ] set the [ ", CheckboxFilled_lg, " En ] checkbox.");
            }
            else if (button == Form_Register._myShareFilesBut)
            {
                if (getTips) tc.strs_1 = createToolTips("Setting this will manage the list of users");
                if (getTips) tc.stack_1 = setTxt_Icons_MyStk(indent, "   with access to our local files with [", ShareFile_lg, " ] set.");

                if (getTips) tc.strs_2 = createToolTips("These users can then access these files ");
                if (getTips) tc.stack_2 = setTxt_Icons_MyStk(indent, "  via the [", ShareFile_lg, " LiveShare ]  folder.");
                if (getTips) tc.strs_3 = createToolTips("of their TMA File Manager.");
            }
            else if (button == Form_Register._myUser_DelAllBut)
            {
                // The flag picks which list the clear-all tooltip describes: the shared-files
                // list, or the NickName:Files user list.
                if (Form_Register.current_group_is_sharefile)
                {
                    if (getTips) tc.stack_1 = setTxt_Icons_MyStk(indent, "  Clear the full [", ShareFile_lg, " LiveShare ] list.");

                    if (getTips) tc.strs_2 = null;
                    if (getTips) tc.stack_2 = setTxt_Icons_MyStk(indent, "  These users can access our files with [", ShareFile_lg, " ] set.");

                    if (getTips) tc.strs_3 = createToolTips("This is typically done when starting new classes.", "New student's user names can be entered into the list.", "from an external copy/paste to our text box.");
                }
                else
                {
                    if (getTips) tc.strs = null;
                    if (getTips) tc.strs_1 = null;
                    if (getTips) tc.stack_1 = setTxt_Icons_MyStk(indent, "  Clear the full [ ", kDir_Ent, " " + MyCntx.Current_Login.NickName + ":Files ] user list.");

                    if (getTips) tc.strs_2 = createToolTips("As we are connected, files will", "be saved to the cloud. ");
                    if (getTips) tc.strs_3 = createToolTips("This is typically done when starting new classes.", "New student's user names can be entered into the list.", "from an external copy/paste to our text box.");
                }
            }
            else if (button == Form_Register._myUser_SaveBut)
            {
                // kCmdCtrl supplies the modifier-key label for the shortcut text.
                if (getTips) tc.strs = createToolTips("Save both lists  (" + kCmdCtrl + "-S)");
            }
            else if (button == Form_Register._myPasteClipboard)
            {
                if (getTips) tc.strs = createToolTips("Paste (" + kCmdCtrl + "-V) user names from an external copy.", "Example: Word or Excel spreadsheet. ", "Note that all these accounts will be created, but will", "require later verification on first login. ");
            }
            else if (button == Form_Register._myEnableUserBut)
            {
                if (getTips) tc.strs = createToolTips("Setting this flag will set the users to be added as Enabled.", "These users will be editors of ");
                if (getTips) tc.strs_1 = null;
                if (getTips) tc.stack_1 = setTxt_Icons_MyStk(indent, "  [ ", kDir_Ent, " " + MyCntx.Current_Login.NickName + ":Files ]");

                if (getTips) tc.strs_2 = createToolTips("Note that all these accounts will be created, but will", "require later verification on first login. ");
            }
            else if (button == Form_Editor._myUndoBut ||
                        button == Form_Editor._myRedoBut ||
                        button == Form_Editor._myDegBut ||
                        button == Form_Editor._myDelBut ||
                        button == Form_Editor._myPasteBut ||
                        button == Form_Editor._myGroupBut ||
                        button == Form_Editor._myDuplicateBut ||
                        button == Form_Editor._myReplRedLineBut ||
                        button == Form_Editor._mySelectShapeBut ||
                        button == Form_Editor._myShapesBut ||
                        button == Form_Editor._myClearColorsBut ||
                        button == Form_Editor._myRowColorsBut ||
                        button == Form_Editor._myCellColorsBut ||
                        button == Form_Editor._myFontColorsBut ||
                        button == Form_Editor._myOpMenuBut)
            {
                // Editor buttons replace tc with the editor form's own contents, so the fields
                // cleared above no longer apply. The tips fallback below still runs on the
                // returned object.
                tc = Form_Editor.getContentsEditButtons(indent, button, getTips);
            }

            // When no branch produced valid text, the caller's tips are used. checkButtonDisabled
            // passes null tips, so in that case tc.strs ends up null.
            if (!APP.isValid(tc.strs)) tc.strs = tips;

            if (tc.disabled && APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}{1} is disabled", indent, button.NamedPtr));

            return tc;
        }
        /// <summary>
        /// Closes the tooltip if APP.Form_WithOpenTTDiag records an open dialog, and returns true
        /// only in that case. The resets after the if block run every time, so a call with nothing
        /// open still clears the hover ticks, the hover control, the tooltip point and the
        /// touch-hold time.
        /// </summary>
        public static bool myToolTip_turnOff(string indent)
        {
            bool rVal = false;
            if (APP.Form_WithOpenTTDiag != null)
            {
                if (APP.Debug_Timers || APP.Debug_Hover) MyDebug.DPrint_whereFrom(sprintf("{0}  {1} ", indent, APP.Forms_LastTip));

                // The owner field is cleared before doToolTip_Off runs, and cleared again below
                // for the case where no dialog was recorded.
                APP.Form_WithOpenTTDiag = null;
                doToolTip_Off(indent);

                setmyToolTipIsOn(indent, false);
                APP.Forms_MouseHover_TT_Pt = null;

                // Clears the mouse-down-hold tooltip flag so the tooltip closed here is no longer
                // marked as held.
                APP.MouseDownHold_ToolTip = false;
                rVal = true;
            }

            APP.setForms_Hover_atTicks(indent, 0);
            APP.setForms_Hover_Control(indent, null);
            APP.setMouseTT_atPt(indent, null);
            APP.Form_WithOpenTTDiag = null;

            APP.DD__setTouchHoldDownAt(indent, 0);
            return rVal;
        }
        /// <summary>
        /// Shows a tooltip for theControl at topLeft, or does nothing if one is already on.
        /// Contents come from the button's onToolTip_state_func with tips requested and theTips as
        /// fallback. Otherwise they come from theTips when no contents were passed. A null or
        /// invalid result is rebuilt from theTips, and if that is still invalid it asserts and
        /// returns without showing anything.
        /// </summary>
        public static void myToolTip_turnOn(string indent, MyPoint topLeft, object theControl, string[] theTips, MyButtonTip.ToolTip_Contents tip_contents = null)
        {
            if (myToolTipIsOn)
            {
                MyDebug.DPrint_whereFrom(sprintf("{0}Already on: {1}", indent, NamedPtr(theControl)));
                return;
            }
            bool checkState = true;
            if (theControl is MyControl_Button && ((theControl as MyControl_Button).onToolTip_state_func != null))
            {
                tip_contents = (theControl as MyControl_Button).onToolTip_state_func(indent, (MyControl_Button)theControl, null, theTips, checkState);
            }
            else if (APP.isValid(theTips) && tip_contents == null)
            {
                tip_contents = new MyButtonTip.ToolTip_Contents(indent, theControl, theTips);
            }
            // This rebuild from plain tips also replaces any invalid contents the button function
            // returned, so the disabled state and colour from that function are lost in that case.
            if (tip_contents == null || !tip_contents.isValid) tip_contents = new MyButtonTip.ToolTip_Contents(indent, theControl, theTips);

            if (!tip_contents.isValid)
            {
                String msg = MyDebug.DPrint_whereFrom(sprintf("{0}No tips to turn on: {1}", indent, NamedPtr(theControl)));
                DoAssert(false, msg);
                return;
            }

            // The static fields on MyControl_BitMap mark the hover timer as fired and remember the
            // hovered control before the dialog is requested. If getTopInstance returns null, no
            // dialog is shown but these flags and the resets below still apply.
            MyForms.MyControl_BitMap.HoverTouchTimer_Triggered = true;
            MyForms.MyControl_BitMap.lastHoverControl = theControl;
            getTopInstance(indent)?.TurnTTDiag_On(indent, topLeft, tip_contents);
            APP.Forms_MouseHover_Stop(indent);
            APP.DD__setTouchHoldDownAt(indent, 0);
            MyDebug.DPrint_whereFrom(sprintf("{0}after turning on: {1}", indent, NamedPtr(theControl)));
        }
        /// <summary>
        /// Removes every line break, tab and space anywhere in the string, not only at the ends, so
        /// " ann  lee\r\n" becomes "annlee". A null input throws, because Trim is called on it.
        /// </summary>
        public static string cleanupUserInput(string input)
        {
            return input.Trim('\n').Replace("\r\n", "").Replace("\n\r", "").Replace("\n", "").Replace("\r", "").Replace("\t", "").Replace(" ", "");
        }
        /// <summary>
        /// Same check as the overload below, with the isMenu result discarded.
        /// </summary>
        public static bool checkButtonDisabled(string indent, MyControl_Button but)
        {
            bool rVal;
            return checkButtonDisabled(indent, but, out rVal);
        }
        /// <summary>
        /// Returns the tc.disabled value from the button's onToolTip_state_func, called with
        /// getTips false and no tips. A null button, or a button with no such function, counts as
        /// enabled. isMenu is set to false before the check.
        /// </summary>
        public static bool checkButtonDisabled(string indent, MyControl_Button but, out bool isMenu)
        {
            isMenu = false;
            bool rVal = false;
            if (but != null)
            {
                if (but.onToolTip_state_func != null)
                {
                    bool checkState = false;
                    var tc = but.onToolTip_state_func(indent, but, null, null, checkState);
                    if (tc.disabled)
                    {
                        rVal = true;
                    }
                    else
                    {
                        rVal = false;
                    }
                }
            }
            return rVal;
        }
        /// <summary>
        /// Public entry for the debug dump. The caller attributes capture the calling member, file
        /// and line for the header, and the whole dump is skipped in performance mode. It starts
        /// the private recursion with top set and no list.
        /// </summary>
        public static void DumpForm(string indent, object control,
            bool dumpVSs = false,
            [System.Runtime.CompilerServices.CallerMemberName] string m = "",
            [System.Runtime.CompilerServices.CallerFilePath] string s = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int n = 0
        )
        {
            if (APP.PerformanceMode) return;
            DumpForm(indent, control, true, null, dumpVSs, m,s,n);
        }
        /// <summary>
        /// Describes one control, then recurses into the NSView subviews of forms and panels. With
        /// APP.DumpForm_Sorted, each line becomes a sortedControl inserted into list by
        /// CompareControl, and the whole list is printed once by the top call. Otherwise each line
        /// is printed as it is reached. Children receive their parent item's list, so they are
        /// collected under that entry.
        /// </summary>
        static void DumpForm(string indent, object control, bool top, MyLinkedList<sortedControl> list, bool dumpVSs,
            [System.Runtime.CompilerServices.CallerMemberName] string m = "",
            [System.Runtime.CompilerServices.CallerFilePath] string s = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int n = 0
        )
        {
            if (APP.PerformanceMode) return;
            if (top) MyDebug.DPrint(sprintf("{0} ========= DumpForm from:   {1}({2}) ", indent,m,n));

            // Nested calls always pass item.list, so this only creates a list for the top call.
            if (list == null) list = new MyLinkedList<sortedControl>("");

            // The header is printed before this check, so a null control at the top produces just
            // the header line and returns before dumpSortedControl.
            if (control == null) return;

            MyRectangle pt = new MyRectangle();
            string id = "";
            string txt = "";
            MyFormType form = null;
            bool vis = true;

            MyView_Stk vs = null;
            MyLinkedList<MyView_Stk> LL_vs = null;
            AppKit.NSView subview = null;
            MyColor backColor = null;
            float font = 0;


            if (control is MyFormType)
            {
                var form2 = (MyFormType)control;
                form = form2;
                pt = form2.myRect;
                txt = "";
                id = form2.NamedPtr;
                subview = form2;

                // A form always starts a fresh list, which the top call then prints at the end.
                list = new MyLinkedList<sortedControl>("");

            }
            else if (control is MyControl_Panel)
            {
                MyControl_Panel co = (MyControl_Panel)control;
                subview = co;
                MyDebug.DPrint(sprintf("{0} panel: {1}", indent, co.NamedPtr_rect));
                if (co.isContentPnl)
                {
                    MyDebug.DPrint(sprintf("{0} contentPnl: {1}", indent, co.NamedPtr_rect));
                }

                pt = co.myRect;
                txt = "Pnl";
                vis = co.isVisible();
                id = co.NamedPtr;
                form = co.myForm;
                backColor = co.myBackColor;
            }
            else if (control is MyControl_ListView)
            {
                MyControl_ListView co = (MyControl_ListView)control;
                pt = co.myRect;
                txt = "List";
                vis = co.isVisible();
                id = co.NamedPtr;
                form = co.myForm;
                backColor = co.myBackColor;
                // dumpVSs is overridden per type and passed on to children: list views and labels
                // turn it off, buttons and bitmaps turn it on. Only bitmaps set vs, so only their
                // view stacks can be printed in the sorted branch.
                dumpVSs = false;
            }
            else if (control is MyControl_Label)
            {
                MyControl_Label co = (MyControl_Label)control;
                pt = co.myRect;
                txt = "Lbl";
                vis = co.isVisible();
                id = co.NamedPtr;
                form = co.myForm;
                backColor = co.myBackColor;
                font = co.fontSize;
                dumpVSs = false;
            }
            else if (control is MyControl_Button)
            {
                MyControl_Button co = (MyControl_Button)control;
                pt = co.myRect;
                txt = "But";
                vis = co.isVisible();
                id = co.NamedPtr;
                form = co.myForm;
                backColor = co.myBackColor;
                font = co.fontSize;
                dumpVSs = true;
            }
            else if (control is MyControl_TextBox)
            {
                MyControl_TextBox co = (MyControl_TextBox)control;
                pt = co.myRect;
                txt = "TB";
                vis = true;
                id = co.NamedPtr;
                backColor = co.myBackColor;
                form = co.myForm;
            }
            else if (control is MyControl_BitMap)
            {
                MyControl_BitMap co = (MyControl_BitMap)control;
                pt = co.myRect;
                txt = "BM";
                vis = true;
                id = co.NamedPtr;
                backColor = co.myBackColor;
                form = co.myForm;
                dumpVSs = true;

                if (((MyControl_BitMap)control).myVS != null)
                {
                    // {0,-91} left-aligns the indent, name and type in a 91-character column so
                    // the VS banner lines up with the control lines.
                    DebugStuff.MyDebug.DPrint_eyeCatcher(DebugStuff.Global.sprintf("{0,-91} {1}", indent + id + "   " + txt, "--------------Dump BM's VS--------------"));
                    ((MyControl_BitMap)control).myVS.DumpAll(indent);
                }
            }
            else return;

            // On iOS, controls are dumped in full even when not visible.
            if (vis || APP.isIOS)
            {
                if (control is MyFormType)
                {
                    subview = (MyFormType)control;
                }
                else if (control is MyControl_Panel)
                {
                    subview = (MyControl_Panel)control;
                }
                else if (control is MyControl_BitMap)
                {
                    vs = ((MyControl_BitMap)control).myVS;
                }

                string s2 = "";
                // The same 91-character column keeps rectangles and colours aligned across nesting
                // levels, whatever the indent length.
                s2 = sprintf("{0,-91}{1}      {2}       color: '{3}'", indent + id + "   " + (vis ? " " : "NOT-Visible"), pt.ToString(), "", backColor);
                // The rectangle's X and Y are truncated to int for the sortedControl item that
                // CompareControl orders.
                int x1 = (int)pt.X;
                int y1 = (int)pt.Y;

                sortedControl item = new sortedControl("=====================================================================================", s2, x1, y1, vs, LL_vs);
                if (APP.DumpForm_Sorted)
                {
                    list.AddSort(item, CompareControl);

                    // View stacks whose namedPtr contains "keyboard" are not dumped in sorted
                    // mode.
                    if (dumpVSs && !(vs == null) && !vs.namedPtr.Contains("keyboard"))
                     {
                         vs.DumpAll(indent);

                        if (LL_vs != null)
                        {
                            foreach (MyView_Stk vs2 in LL_vs)
                            {
                                vs2.DumpAll(indent + "       ");
                            }
                        }
                    }
                }
                else
                {
                    MyDebug.DPrint(s2);
                    if (vs != null)
                    {
                        vs.DumpAll(indent);
                    }

                    if (LL_vs != null)
                    {
                        foreach (MyView_Stk vs2 in LL_vs)
                        {
                            vs2.DumpAll(indent + "       ");
                        }
                    }

                }

                // Recursion uses top false, so only the outermost call prints the sorted list, and
                // each level adds four spaces of indent.
                if (subview != null)
                {
                    foreach (var view in subview.Subviews)
                    {
                        DumpForm(indent + "    ", view, false, item.list, dumpVSs);
                    }
                }
            }
            else
            {
                // Invisible controls print nothing in unsorted mode and only add a one-line entry
                // in sorted mode. Their subviews are not visited either way.
                string str = "";
                if (form != null && form.myRect != null)
                {
                    str = sprintf("{0} ---- NOT visible ---- {1}        {2}", indent, form.Name + "   " + id, form.myRect.ToString());
                }
                else
                {
                    str = sprintf("{0} ---- NOT visible ---- ", indent);
                }

                if (APP.DumpForm_Sorted)
                {
                    int x1 = (int)pt.X;
                    int y1 = (int)pt.Y;
                   
                    sortedControl item = new sortedControl("=====================================================================================", str, x1, y1, vs, LL_vs);
                    list.AddSort(item, CompareControl);
                }
            }
            // Passes the original caller's member, file and line so the sorted output names where
            // the dump was requested.
            if (top) dumpSortedControl(indent, list, true, m, s, n);
        }
        /// <summary>
        /// True when pt lies inside the Frame of any direct subview of a form or panel, and false
        /// for other control types. Frames are in the parent view's coordinates, so pt must be
        /// given in that system too. Deeper descendants are not checked.
        /// </summary>
        public static bool isOverChild(string indent, MyPoint pt, object control)
        {
            if (control == null) return false;

            AppKit.NSView subview = null;
            if (control is MyFormType)
            {
                subview = (MyFormType)control;
            }
            else if (control is MyControl_Panel)
            {
                subview = (MyControl_Panel)control;
            }

            if (subview != null)
            {
                foreach (var control2 in subview.Subviews)
                {
                    MyRectangle pt2 = new MyRectangle(control2.Frame.X, control2.Frame.Y, control2.Frame.Width, control2.Frame.Height);

                    if (pt2.Is_In(pt)) return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Calls WillRemoveSubview for each subview of an AppKit view. In AppKit this is the notice
        /// sent before a removal and does not itself detach anything. Tab and clip views are
        /// matched before the general NSView branch, and any non-view object reaches the failing
        /// assertion. theView must not be null, since GetHashCode is called on it in the first
        /// line.
        /// </summary>
        public static void clearViewControls(string indent, object theView)
        {
            DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0} WillRemoveSubview:  {1}   {2}", indent, NamedPtr(theView), theView.GetHashCode()));
            if (theView is AppKit.NSTabView)
            {
                AppKit.NSTabView win = (AppKit.NSTabView)theView;
                foreach (NSView theControl2 in win.Subviews)
                {
                    win.WillRemoveSubview(theControl2);
                }
            }
            else if (theView is AppKit.NSClipView)
            {
                NSClipView win = (NSClipView)theView;
                foreach (NSView theControl2 in win.Subviews)
                {
                    win.WillRemoveSubview(theControl2);
                }
            }
            else if (theView is AppKit.NSView)
            {
                AppKit.NSView win = (AppKit.NSView)theView;
                foreach (NSView theControl2 in win.Subviews)
                {
                    win.WillRemoveSubview(theControl2);
                }
            }
            else if (theView is AppKit.NSSplitView)
            {
                AppKit.NSSplitView win = (AppKit.NSSplitView)theView;
                foreach (NSView theControl2 in win.Subviews)
                {
                    win.WillRemoveSubview(theControl2);
                }
            }
            else
            {
                DebugStuff.MyDebug.DoAssert(false, "F. Handle all types of views, missing: " + theView.GetType().ToString());
            }
        }

    }
}
