/*
 * A centered, borderless label with a clear background that is set up for equation rows;
 * LabelPressed, passed to MyTouches as its first handler, selects the MyEqRow that holds the
 * label.
 */
using DebugStuff;

namespace EqE_App
{
    using HorzAlign = eHorzAlign;
    using KeyBehavior = eKeyBehavior;
    using VertAlign = eVertAlign;

    //  MyEqLabel ––––––––––––––––––––––––––––––––––––––––––––––
    public class MyEqLabel : MyLabel
    {
        public string DumpExtraStuff() { return base.DumpExtraStuff(); }
        //  ––––––––––––––––
        public MyEqLabel(string indent, string value, MyRectangle rect)
        : base(
            indent: indent,
            str: value,
            rect: rect,
            font_size: SysConst.kDef_EqLabel_FontSize,
            justify: HorzAlign.Center,
            font_color: SysConst.kDef_EqLabel_FontColor,
            line_color: null,
            back_color: MyColors.Clear,
            act: new MyTouches(LabelPressed, APP.DoNothing, null)
        )
        {
            myType.SetBit(bClassType.myEqLabel);
            // Zero width keeps any border from being drawn.
            _myBorderLineWidth = 0;
        }
        //  ––––––––––––––––
        public static KeyBehavior LabelPressed(object o)
        {
            const string msg = "label: ";
            // The cast throws unless o is a MyBase; a null row means nothing is selected.
            MyEqRow myEqRow = ((MyBase)o).Get_myEqRow(false);
            if (myEqRow != null)
                APP.Set_Selected(msg, myEqRow, 0, false, false);
            // The keyboard stays on whether or not a row was found.
            return KeyBehavior.LeaveKeyboard_On;
        }
        //  ––––––––––––––––
        public void OnMyTouch(string indent, object obj)
        {
            // Prints the indent followed by this label's name for debug tracing.
            string msg = Global.sprintf("{0}{1}", indent, Dynamics.NamedPtr(this));
            MyDebug.DPrint(msg, false);
        }
    }
}
