using System;
using System.Runtime.CompilerServices;
using DebugStuff;
using TMA_Cloud;

namespace EqE_App
{
    /// <summary>
    /// Dialogs in the user space, the current tool tip menu, the on-screen keyboard and what a
    /// key or button's return value asks for.
    /// </summary>
    public static partial class APP
    {
        /// <summary>
        /// Adds the dialog to parent as its logical dialog (built, laid out and placed at topLeft,
        /// or aligned in parent when topLeft is null); a tool tip dialog becomes the current menu.
        /// </summary>
        public static void Dialog_On(string indent, MyView_Stk parent, MyLogicalDiagBase diag, MyPoint topLeft,
                                     eHorzAlign horz, eVertAlign vert, bool beModal)
        {
            if (parent == null || diag == null) return;
            MyDebug.DPrint(Global.sprintf("{0}{1} on {2}   modal: {3}", indent, diag.namedPtr, parent.namedPtr, beModal));
            parent.addLogicalDiag(indent, diag, topLeft, horz, vert);
            diag.viewStk_ImOn = parent;
            if (diag is MyToolTip tip) setCurrent_Menu(indent, tip);
            RefreshMe(indent, parent);
        }

        /// <summary>
        /// Takes the dialog out of its parent and redraws the parent; a dialog without a parent
        /// is already off.
        /// </summary>
        public static void Dialog_Off(string indent, MyBase diag)
        {
            if (diag == null) return;
            if (diag == Current_Menu) setCurrent_Menu(indent, null);
            MyBase parent = diag._myParent;
            if (parent == null) return;
            MyDebug.DPrint(Global.sprintf("{0}{1} off", indent, diag.namedPtr));
            diag.RemoveMe(indent, false);
            RefreshMe(indent, parent);
        }

        public static void setCurrent_Menu(string indent, MyToolTip menu)
        {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}", indent, menu?.namedPtr));
            Current_Menu = menu;
        }

        /// <summary>
        /// Moves a dialog to topLeft, first resizing it when a size is given. Moving a page to
        /// its cascade slot (wh_icon_loc) keeps the rectangle it had, to go back to; noRefresh
        /// leaves the redraw to the caller.
        /// </summary>
        public static void Page_MyMove(string indent, MyLogicalDiagBase diag, MyPoint topLeft, MySize newSize = null, bool wh_icon_loc = false, bool noRefresh = false)
        {
            if (diag == null || topLeft == null) return;
            if (wh_icon_loc && !isValid(diag.myOriginalRect)) diag.setmyOriginalRect(indent, diag.myRect_RO);
            if (newSize != null) diag.myResize(indent, newSize);
            diag.setMyLoc(indent, new MyPoint(topLeft));
            if (!noRefresh) RefreshMe(indent, UserSpace_VS);
        }

        /// <summary>
        /// True for the row the open tool tip menu has selected, which is drawn with a border
        /// rather than underlined.
        /// </summary>
        public static bool isHighlighted_ToolTip(string indent, MyBase mb, out bool drawBorderAround, out bool dontUnderlineOrEffectIt)
        {
            bool hit = mb != null && Current_Menu != null && (mb == Current_Menu.CurrentRS || mb == Current_Menu.CurrentRS_eq_or_row);
            drawBorderAround = hit;
            dontUnderlineOrEffectIt = hit;
            return hit;
        }

        /// <summary>
        /// Acts on what a key or button action returned: menus off, keyboard off, or everything.
        /// </summary>
        public static void ProcessKeyBehaviorRet(string indent, eKeyBehavior ret)
        {
            if (ret.HasFlag(eKeyBehavior.EverythingOff))
            {
                AllMenus_Off(indent);
                Keyboard_Off(indent);
                MyForms.myToolTip_turnOff(indent);
                return;
            }
            if (ret.HasFlag(eKeyBehavior.Menus_Off)) AllMenus_Off(indent);
            if (ret.HasFlag(eKeyBehavior.TurnKeyboard_Off)) Keyboard_Off(indent);
        }

        /// <summary>
        /// Shows keyboard which (an index into MyKeyboard.List_Kybrds) on the top form; menusOff
        /// first closes the menus (callers that keep a menu open pass false).
        /// </summary>
        public static void Keyboard_On(int which, bool menusOff = true)
        {
            string indent = MyDebug.GetIndent("Keyboard_On");
            if (which < 0 || which >= MyKeyboard.List_Kybrds.Count || isKeyboard_Unticked(which)) return;
            if (menusOff) AllMenus_Off_leaveDiags_NR(indent);
            CurrentKeyboard = MyKeyboard.List_Kybrds[which];
            MyKeyboard.CurKybrd_Index = which;
            MyDebug.DPrint(Global.sprintf("{0}[{1}] {2}", indent, which, Dynamics.NamedPtr(CurrentKeyboard)));
            MyForms.getTopInstance(indent)?.SetKeyboard(indent, true);
        }

        /// <summary>
        /// A keyboard turned off in Settings, paired with its box as the editor's keyboard cycle
        /// (getNextKeyboard) pairs them; a keyboard without a box is never off.
        /// </summary>
        public static bool isKeyboard_Unticked(int which)
        {
            return which == MyKey.KybrdIdx_Arrow && !MyForms.Form_Settings.isCkd_KybrdArrows
                || which == MyKey.KybrdIdx_qwerty && !MyForms.Form_Settings.isCkd_Kybrdqwerty
                || which == MyKey.KybrdIdx_Trig && !MyForms.Form_Settings.isCkd_KybrdTrig
                || which == MyKey.KybrdIdx_Calc && !MyForms.Form_Settings.isCkd_KybrdCalc
                || which == MyKey.KybrdIdx_Chem && !MyForms.Form_Settings.isCkd_KybrdChem
                || which == MyKey.KybrdIdx_Greek && !MyForms.Form_Settings.isCkd_KybrdGreek
                || which == MyKey.KybrdIdx_Conv_0 && !MyForms.Form_Settings.isCkd_KybrdConv_Dist
                || which == MyKey.KybrdIdx_Conv_1 && !MyForms.Form_Settings.isCkd_KybrdConv_Vol
                || which == MyKey.KybrdIdx_Units_1 && !MyForms.Form_Settings.isCkd_KybrdUnits
                || which == MyKey.KybrdIdx_Sym && !MyForms.Form_Settings.isCkd_KybrdSymbols
                || which == MyKey.KybrdIdx_SetEquality && !MyForms.Form_Settings.isCkd_KybrdSetEquality
                || which == MyKey.KybrdIdx_Phys_0 && !MyForms.Form_Settings.isCkd_KybrdPhys_1
                || which == MyKey.KybrdIdx_Phys_1 && !MyForms.Form_Settings.isCkd_KybrdPhys_2;
        }

        public static void Keyboard_Off(string indent)
        {
            if (MyKeyboard.CurKybrd_Index == -1 && CurrentKeyboard == null) return;
            MyKeyboard.CurKybrd_Index = -1;
            CurrentKeyboard = null;
            MyForms.getTopInstance(indent)?.SetKeyboard(indent, false);
        }

        /// <summary>
        /// The settings' key sizes: square keys of the default key width, rows one key plus the
        /// margins above and below high.
        /// </summary>
        public static void SetupKeyboardSizes()
        {
            MySettings.Layout_Key_Width = SysConst.kDefLayout_Key_Width;
            MySettings.Layout_Key_Height = SysConst.kDefLayout_Key_Width;
            MySettings.Layout_Key_Size = new MyRectangle(0, 0, MySettings.Layout_Key_Width, MySettings.Layout_Key_Height);
            MySettings.ButtonRowHeight = MySettings.Layout_Key_Height + SysConst.kDefLayout_Key_Margin_Y * 2;
        }

        /// <summary>
        /// A typed character becomes the node it stands for and is inserted like a key press.
        /// </summary>
        public static void myKeyPress(string indent, char chr, bool shift)
        {
            MyDebug.DPrint(Global.sprintf("{0}'{1}'  shift: {2}", indent, chr, shift));
            ML.EntityPair ent = ML.getEntityPair_UCode(chr.ToString());
            MyBase node = (ent != null) ? MyNode.FromEntity_Node(ent)
                                        : MyNode.FromXml_Node(indent, new MyXml(chr.ToString(), ML.GetMLElementFor(chr)));
            addMyToDo(indent, eToDo.eButton_Char, node);
        }

        /// <summary>
        /// Nothing is spoken on this platform, so there is no pending speech to clear.
        /// </summary>
        public static void Speak_clear(string indent) { }

        /// <summary>Queues a task carrying a list of paths (dropped files).</summary>
        public static void addMyToDo(string indent, eToDo td, MyArrayList<string> strList,
                                     [CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
        { new MyToDo(indent, td, doPrint: false) { _myStrList = strList }.ToDo_DebugPrint(m, p, l); }

        public static bool isConnected() { return xCloud.isConnected_User(); }

        /// <summary>
        /// True (after telling the user) when the cloud is not connected.
        /// </summary>
        public static bool notConnected(string indent, string msg, string msg1 = "")
        {
            if (isConnected()) return false;
            SendMsgBox_OK(indent, msg, msg1, "Not connected to the cloud");
            return true;
        }
    }
}
