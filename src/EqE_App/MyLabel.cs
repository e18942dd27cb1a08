/*
 * MyLabel turns a MyButton into a label. It clears the button type bit, sets the label bit,
 * applies the given colors and font size, and disables the left and right cursors. Its myHorzAlign
 * hides the base property and asserts on any set. Its one-argument Set_fixed_MinSize routes
 * through the button helper that logs the rectangle.
 */
namespace EqE_App {
  using MathNet.Numerics.LinearAlgebra;
  using MathNet.Numerics.LinearAlgebra.Double;

  using static SysConst;

  using static Dynamics;
  using static DebugStuff.Global;
  using static DebugStuff.MyDebug;

  public class MyLabel : MyButton {

    // -------------------------------------------------------------------
    // ------------------------------- Setting Up  -----------------------
    // -------------------------------------------------------------------

    public MyLabel(string indent, string str,
                   MyRectangle rect,
                   int font_size, eHorzAlign justify,
                   MyColor font_color,
                   MyColor back_color,
                   MyColor line_color,
                   MyTouches act = null
                   ) : base(indent, str, str, rect, act, justify) {
      // A null rect becomes a default MyRectangle before sizing; the base constructor still
      // received the original null.
      if (rect == null)
        rect = new MyRectangle();

      // Swapping the bits makes the element register as a label instead of a button.
      myType.ClrBit(bClassType.myButton);
      myType.SetBit(bClassType.myLabel);

      Set_fixed_MinSize(indent, rect.ToSize());
      _myBackgroundColor = back_color;
      // A null line color falls back to kDef_Button_LineColor, while back_color is used as given.
      _myBorderColor = line_color ?? kDef_Button_LineColor;
      SetChildren_FontSize(indent, font_size);

      // These flags turn off the left and right cursor for labels.
      _myAttr.no_cursor_lt = true;
      _myAttr.no_cursor_rt = true;
    }
    // -------------------------------------------------------------------
    // ------------------------------- target_myHorzAlign ----------------
    // -------------------------------------------------------------------

    new public eHorzAlign myHorzAlign {
      get { return base.myHorzAlign; }
      set
      {
        // Any set trips this assertion and then still passes the value to the base.
        DoAssert(false, "fixme");
        base.myHorzAlign = value;
      }

    }

    // -------------------------------------------------------------------
    // ------------------------------- set fixed_minsize -----------------
    // -------------------------------------------------------------------
    public void Set_fixed_MinSize(string indent) {
      // Forwards to the button helper, which logs the rectangle before and after.
      Set_Button_fixed_MinSize(indent);
    }
    // -------------------------------------------------------------------
    // ------------------------------- isEqualTo -------------------------
    // -------------------------------------------------------------------
    public override bool isEqualTo(string indent, MyBase n) {
      // Objects of different runtime types never compare equal; otherwise the comparison is
      // recursive.
      if (this.GetType() != n.GetType()) return false;
      return this.isEqualTo_recurse(indent + "    ", n);
    }

  } // MyLabel
}
