
/*
 * Supplies the editor form's message-box buttons and custom buttons as overridden accessors, each
 * fetching its control through getInstance and casting it to MyControl_Button. The form also
 * exposes its XML string and a static guard, pageCk, that rejects a feature call when no page is
 * topmost.
 */
namespace EqE_App {
  public partial class MyForms {
    public partial class Form_Editor : MyFormType {
      /// <summary>
      /// Each accessor passes __METHOD__() and ___inst to getInstance; a non-null result that is
      /// not a MyControl_Button throws InvalidCastException at the cast.
      /// </summary>
      public override MyControl_Button msgBut_3() { return (MyControl_Button) getInstance(__METHOD__(), ___inst); }
      public override MyControl_Button msgBut_4() { return (MyControl_Button) getInstance(__METHOD__(), ___inst); }
      public override MyControl_Button msgBut_5() { return (MyControl_Button) getInstance(__METHOD__(), ___inst); }
      public override MyControl_Button msgBut_6() { return (MyControl_Button) getInstance(__METHOD__(), ___inst); }
      public override MyControl_Button msgBut_7() { return (MyControl_Button) getInstance(__METHOD__(), ___inst); }
      public override MyControl_Button msgBut_8() { return (MyControl_Button) getInstance(__METHOD__(), ___inst); }
      /// <summary>
      /// Custom buttons use the same pattern, numbered from 0, while the message buttons here start
      /// at 3.
      /// </summary>
      public override MyControl_Button msgCustomBut_0() { return (MyControl_Button) getInstance(__METHOD__(), ___inst); }
      public override MyControl_Button msgCustomBut_1() { return (MyControl_Button) getInstance(__METHOD__(), ___inst); }
      public override MyControl_Button msgCustomBut_2() { return (MyControl_Button) getInstance(__METHOD__(), ___inst); }
      public override MyControl_Button msgCustomBut_3() { return (MyControl_Button) getInstance(__METHOD__(), ___inst); }
      public override MyControl_Button msgCustomBut_4() { return (MyControl_Button) getInstance(__METHOD__(), ___inst); }
      public override MyControl_Button msgCustomBut_5() { return (MyControl_Button) getInstance(__METHOD__(), ___inst); }

      public override string getXmlStr() { return __xml_str__; }

      //=== start button calls

      public static bool pageCk(string indent) {
        // With no topmost page, an OK message box is shown, passing indent through, and false
        // tells the caller to stop; otherwise true lets the feature proceed.
        if (APP.getTopmostMyPage() == null) { APP.SendMsgBox_OK(indent, "No page open", "Must have an active page", "for this feature"); return false; }
        return true;
      }
    }
  }
}
