using DebugStuff;

using static DebugStuff.MyDebug;
using static DebugStuff.Global;

namespace EqE_App
{
    /// <summary>
    /// The actions of MyKey's special keys. o is what was touched (the key or a node in it), or
    /// null / the caller's indent when a form's own button or menu stands in for the key.
    /// Editing and navigation keys are queued as the same to-do a hardware key makes.
    /// </summary>
    public partial class MyKey
    {
        private static MyKey keyOf(object o) { return (o as MyBase)?.Get_myKey(false); }

        private static eKeyBehavior queueKey(object o, APP.eToDo td)
        {
            string indent = sprintf("{0} {1}: ", Dynamics.NamedPtr(keyOf(o)), td);
            APP.addMyToDo(indent, td);
            return eKeyBehavior.LeaveKeyboard_On;
        }

        private static eKeyBehavior openKeyboard(object o, int idx)
        {
            string indent = sprintf("{0} open keyboard {1}: ", Dynamics.NamedPtr(keyOf(o)), idx);
            if (idx < 0 || idx >= numKeyboards || APP.isKeyboard_Unticked(idx))
            {
                DPrint(sprintf("{0}not built or turned off in Settings", indent));
                return eKeyBehavior.DoNothing;
            }
            APP.addMyToDo(indent, APP.eToDo.eOpenKeyboard, idx);
            return eKeyBehavior.LeaveKeyboard_On;
        }

        public static eKeyBehavior MyEnter(object o) { return queueKey(o, APP.eToDo.eButton_Enter); }
        public static eKeyBehavior MyBackspace(object o) { return queueKey(o, APP.eToDo.eButton_BackSpace); }
        public static eKeyBehavior MyDel(object o) { return queueKey(o, APP.eToDo.eButton_Delete); }
        public static eKeyBehavior MyTab_Clicked(object o) { return queueKey(o, APP.eToDo.eButton_Tab); }
        public static eKeyBehavior My_Space_Clicked(object o) { return queueKey(o, APP.eToDo.eButton_Space); }
        public static eKeyBehavior My_Slash_Clicked(object o) { return queueKey(o, APP.eToDo.eButton_Slash); }
        public static eKeyBehavior My_KeyUp(object o) { return queueKey(o, APP.eToDo.eButton_Up); }
        public static eKeyBehavior My_KeyDown(object o) { return queueKey(o, APP.eToDo.eButton_Down); }
        public static eKeyBehavior My_KeyLeft(object o) { return queueKey(o, APP.eToDo.eButton_Left); }
        public static eKeyBehavior My_KeyRight(object o) { return queueKey(o, APP.eToDo.eButton_Right); }
        public static eKeyBehavior My_KeyHome(object o) { return queueKey(o, APP.eToDo.eButton_Home); }
        public static eKeyBehavior My_KeyEnd(object o) { return queueKey(o, APP.eToDo.eButton_End); }

        public static eKeyBehavior MyShiftUp_Clicked(object o) { return openKeyboard(o, KybrdIdx_QWERTY); }
        public static eKeyBehavior MyShiftDown_Clicked(object o) { return openKeyboard(o, KybrdIdx_qwerty); }
        public static eKeyBehavior Qwerty_Keyboard(object o) { return openKeyboard(o, KybrdIdx_qwerty); }
        public static eKeyBehavior MyShiftUp_Clicked__TB(object o) { return openKeyboard(o, KybrdIdx_QWERTY_TB); }
        public static eKeyBehavior MyShiftDown_Clicked__TB(object o) { return openKeyboard(o, KybrdIdx_qwerty_TB); }
        public static eKeyBehavior MySymbols_Clicked__TB(object o) { return openKeyboard(o, KybrdIdx_symbols_TB); }
        public static eKeyBehavior OpenTrig(object o) { return openKeyboard(o, KybrdIdx_Trig); }
        public static eKeyBehavior OpenCalc(object o) { return openKeyboard(o, KybrdIdx_Calc); }
        public static eKeyBehavior OpenChem(object o) { return openKeyboard(o, KybrdIdx_Chem); }
        public static eKeyBehavior OpenSym(object o) { return openKeyboard(o, KybrdIdx_Sym); }
        public static eKeyBehavior OpenSet(object o) { return openKeyboard(o, KybrdIdx_SetEquality); }
        public static eKeyBehavior OpenGreek(object o) { return openKeyboard(o, KybrdIdx_Greek); }
        public static eKeyBehavior Chem1_Clicked(object o) { return openKeyboard(o, KybrdIdx_Chem); }
        public static eKeyBehavior Chem2_Clicked(object o) { return openKeyboard(o, KybrdIdx_Chem2); }

        /// <summary>
        /// The keyboard to the left of the current one in the settings' order.
        /// </summary>
        public static eKeyBehavior PreviousKeyboard(object o)
        {
            APP.addMyToDo("PreviousKeyboard: ", APP.eToDo.eButton_NextKybrd, false);
            return eKeyBehavior.LeaveKeyboard_On;
        }

        public static eKeyBehavior My_OFF_Clicked(object o)
        {
            APP.Keyboard_Off("My_OFF_Clicked: ");
            return eKeyBehavior.TurnKeyboard_Off;
        }

        public static eKeyBehavior MyNavClose(object o)
        {
            APP.Keyboard_Off("MyNavClose: ");
            return eKeyBehavior.TurnKeyboard_Off;
        }

        public static eKeyBehavior CursorOffMethod(object o)
        {
            APP.TurnCurrentCursorOff("CursorOffMethod: ");
            return eKeyBehavior.LeaveKeyboard_On;
        }

        /// <summary>
        /// A trig function key puts that function's insert keys into the first column.
        /// </summary>
        public static eKeyBehavior TrigFuncKey_Clicked(object o)
        {
            return rebuildFor(o, "TrigFuncKey_Clicked: ", true, (indent, key, kbrd) =>
                MyKeyboard.BuildTrigInsertRow(indent, key.getEntity(), kbrd, SysConst.kTrigonometry_FontSize));
        }

        /// <summary>
        /// A calculus key (integral, sum, ...) puts its insert forms into the first columns.
        /// </summary>
        public static eKeyBehavior CalcEntityKey_Clicked(object o)
        {
            return rebuildFor(o, "CalcEntityKey_Clicked: ", true, (indent, key, kbrd) =>
                MyKeyboard.BuildIntegralRow(indent, key.getEntity(), kbrd));
        }

        /// <summary>
        /// An element key shows that element's conversion (ones) equations.
        /// </summary>
        public static eKeyBehavior periodicKey_Clicked(object o)
        {
            return rebuildFor(o, "periodicKey_Clicked: ", false, (indent, key, kbrd) =>
                MyKeyboard.BuildPeriodicOnesEq(indent, key, kbrd));
        }

        /// <summary>
        /// The key becomes its keyboard's lastKey (replayed when the keyboard is shown again) and
        /// the keyboard part it selects is rebuilt; a keyboard on screen is laid out again. Element
        /// keys show a symbol, not an entity, so only the trig and calculus builds need one.
        /// </summary>
        private static eKeyBehavior rebuildFor(object o, string indent, bool needEntity, System.Action<string, MyKey, MyKeyboard> build)
        {
            MyKey key = o as MyKey ?? keyOf(o);
            MyKeyboard kbrd = key?.Get_myKeyboard(false);
            if (key == null || kbrd == null || (needEntity && key.getEntity() == null))
            {
                DPrint(sprintf("{0}no key or entity: {1}", indent, Dynamics.NamedPtr(o)));
                return eKeyBehavior.DoNothing;
            }
            kbrd.lastKey = key;
            build(indent, key, kbrd);
            if (kbrd == APP.CurrentKeyboard)
            {
                MySize fixed_sz = kbrd.getfixed_Size();
                int w = (fixed_sz != null && fixed_sz.W > 0) ? fixed_sz.W : kbrd.myW;
                kbrd.KB_SetFixedSizesAll(indent, w, 0);
                APP.DoingKeyboardCalc = true;
                kbrd.Re_CalcSizeLayout(indent, eDebug.Turn_Off);
                APP.DoingKeyboardCalc = false;
                kbrd.centerRows(indent);
                APP.RefreshMe(indent, kbrd);
            }
            return eKeyBehavior.LeaveKeyboard_On;
        }
    }
}
