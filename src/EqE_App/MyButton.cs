/*
 * MyButton is an abstract text field drawn as a button, with three constructors for a plain string
 * or XML content. Each constructor sets the button type bit, a minimum size taken from the
 * rectangle and a small margin. The static handlers receive an element, look up its button and
 * either toggle ButtonSet, turn on key highlighting or only log. ButtonSet swaps the child font
 * colors and the background color only when the value actually changes, but it requests a redraw
 * on every set. getEntity and setEntity read or replace the entity held by the button's child
 * node.
 */
namespace EqE_App {
  using static SysConst;
  using static Dynamics;
  using static DebugStuff.Global;
  using static DebugStuff.MyDebug;

  public abstract class MyButton : MyTextField 
  {
    public bool Enabled = true;
    /// <summary>
    /// A new MySize of (5, 0) is built on each read, so changing the returned value does not affect
    /// other buttons.
    /// </summary>
    public MySize kDefaultButtonMargin { get { return new MySize( 5, 0); } }
    // -------------------------------------------------------------------
    // ------------------------------- Setting Up  -----------------------
    // -------------------------------------------------------------------
    // used by MenusLib
    public MyButton(string indent, string str, string debug_name, MyRectangle rect, MyTouches act,
                    eHorzAlign justify = eHorzAlign.Center)
      : base(indent, debug_name, str, rect, true, act, eStkDir.Horz_LeftRight, justify, eVertAlign.Center) {

      myType.SetBit(bClassType.myButton);

      indent += "MyButton: ";

      // With no rectangle, the minimum size falls back to 1 by 1.
      MySize s = new MySize(1, 1);
      if (rect != null)
        s = rect.ToSize();
      Set_fixed_MinSize(indent, s);

      setBorderType(eBorderType.All, eBorderType.Mid, eBorderType.none, eBorderType.none);

      myMargins = kDefaultButtonMargin;
    }

    // used by edit_Lib, for attached fields (numeric, button)
    public MyButton(string indent, MyXml xml, string debug_name, MyRectangle rect, MyTouches act, eHorzAlign justify)
        : base(indent, debug_name, xml, rect, true, act, eStkDir.Horz_LeftRight, justify, eVertAlign.Center) {
      myType.SetBit(bClassType.myButton);

      indent += "MyButton: ";

      // ToSize is called directly, so this constructor expects a non-null rect.
      Set_fixed_MinSize(indent, rect.ToSize());

      myMargins = kDefaultButtonMargin;
    }

    public MyButton(string indent, MyXml xml, string debug_name, MyRectangle rect, MyTouches act)
        : base(indent, debug_name, xml, rect, true, act, eStkDir.Horz_LeftRight)
    {
      myType.SetBit(bClassType.myButton);

      indent += "MyButton: ";
      if (rect != null) {
        Set_fixed_MinSize(indent, rect.ToSize());
      }

      // Unlike the string constructor, this one uses the default button background and turns every
      // border type off.
      _myBackgroundColor = SysConst.kDef_Button_BackColor;
      setBorderType(eBorderType.none, eBorderType.none, eBorderType.none, eBorderType.none);

      myMargins = kDefaultButtonMargin;
    }
    // -------------------------------------------------------------------
    // ------------------------------- get/set child entity   ------------
    // -------------------------------------------------------------------

    public ML.EntityPair getEntity() {
      // Returns the child node's entity only when that child exists and reports isEntity;
      // otherwise it returns null.
      MyNode entityChild = (MyNode)GetChild_myNode();
      if (entityChild != null)
        if (entityChild.isEntity())
          return entityChild.myEntity;
      return null;
    }
    public void setEntity(string indent, ML.EntityPair newEnt) {
      MyNode entityChild = (MyNode)GetChild_myNode();
      if (entityChild != null)
        if (entityChild.isEntity()) {
          // The list is read before RemoveMe so the new node can be added to the list the old one
          // was on.
          MyLL_MyBase LL = entityChild.List_Im_On;
          entityChild.RemoveMe(indent);
          // The replacement node is built from the entity's XML form via ML.mo, given the entity,
          // appended to that list and then resized.
          MyBase nBase = ML.MakeFromXml(indent, ML.mo(newEnt));
          MyNode nNode = nBase as MyNode;
          nNode.setMyEntity(indent, newEnt);
          LL.Add(nBase);

          if (this != null)
            SetChildSingleNodeSize(indent);

        }
      // The name and visibility are updated even when no entity child was found.
      LB_NamedPtr = newEnt.getEntity();
      MySetIsVisible(indent, true);
    }

    // -------------------------------------------------------------------
    // ------------------------------- ButtonSet   -----------------------
    // -------------------------------------------------------------------
    public static eKeyBehavior Button_Pressed(object o) {
      // o must be a MyBase; Get_myButton finds the button that owns it.
      MyButton b = ((MyBase)o).Get_myButton();
      
      string str = sprintf("{0} clicked:  ", b.NamedPtr());

      // Flipping ButtonSet runs its setter, which swaps the colors and refreshes. The returned
      // value keeps the menus open.
      b.ButtonSet = !b.ButtonSet;
      return eKeyBehavior.LeaveMenus_On;
    }
    public static eKeyBehavior Button_Down(object o) {
      MyButton b = ((MyBase)o).Get_myButton();
      MyBase rb = o as MyBase;
      DPrint($"{rb.NamedPtr_rect()}     button: {b.NamedPtr_rect()}");
      if (b != null)
        APP.Key_HighLight_TurnOn(b.savedOriginalName + ": ", b);
      return eKeyBehavior.DoNothing;
    }

    /// <summary>
    /// Logs the element and its button and does nothing else.
    /// </summary>
    public static eKeyBehavior Button_Ignore(object o) {
      MyButton b = ((MyBase)o).Get_myButton();
      MyBase rb = o as MyBase;
      DPrint($"{rb.NamedPtr_rect()}     button: {b.NamedPtr_rect()}");
      return eKeyBehavior.DoNothing;
    }

    // -------------------------------------------------------------------
    // ------------------------------- set_back_ | set_gradient  ---------
    // -------------------------------------------------------------------
    public void Set_myBackgroundColor(string indent, MyColor color) {
      _myBackgroundColor = color;
    }
    public void Set_myBackgroundColor_2(string indent, MyColor color) {
      _myBackgroundColor_2 = color;
    }
    ////// -------------------------------------------------------------------
    ////// ------------------------------- set_Border ------------------------
    ////// -------------------------------------------------------------------
    public void Set_myBorder(string indent, MyColor color, int width) {
      _myBorderColor = color;
      _myBorderLineWidth = width;
    }
    // -------------------------------------------------------------------
    // ------------------------------- isPressed_On ----------------------
    // ------------------------------- isPressed_Off ---------------------
    // -------------------------------------------------------------------
    public void set_isPressed_On(string indent, string display_str) {
      DPrint(sprintf(indent));
      // Switches to the pressed background and shows display_str, then redraws.
      _myBackgroundColor = SysConst.kDef_Button_Pressed_BackColor;
      SetMyString(indent, display_str, "", false);
      APP.RefreshMe("setting color: ", this);
    }

    public void set_isPressed_Off(string indent, string display_str) {
      DPrint(sprintf(indent));
      _myBackgroundColor = SysConst.kDef_Button_BackColor;
      // Restores the background and the text from originalXml.
      SetMyString(indent, originalXml);
      APP.RefreshMe("setting color: ", this);
    }
    // -------------------------------------------------------------------
    // ------------------------------- set button_pressed -------------
    // -------------------------------------------------------------------
    bool __ButtonSet = false;
    public bool ButtonSet {
      get { return __ButtonSet; }
      set {
        // Colors change only on a real transition, so setting the same value again leaves them
        // alone but still refreshes.
        if (__ButtonSet != value) {
          if (value) {
            SetChildren_FontColor("ButtonSet: ", kDef_Button_Active_FontColor);
            _myBackgroundColor = kDef_Button_Active_BackColor;
          }
          else {
            SetChildren_FontColor("ButtonSet: ", kDef_Button_FontColor);
            _myBackgroundColor = kDef_Button_BackColor;
          }
        }
        __ButtonSet = value;
        APP.RefreshMe("CheckBox: ", this);
      }
    }
    public void Set_Button_fixed_MinSize(string indent) {

      // Logs the rectangle before and after the resize, so the effect of Set_fixed_MinSize shows
      // in the debug output.
      DPrint($"{indent}{LB_NamedPtr} ------- {myRect_RO.ToString()} ------------------------- ");
      Set_fixed_MinSize(indent);

      DPrint($"{indent}{LB_NamedPtr} ------- {myRect_RO.ToString()} ------------------------- ");
    }

    // -------------------------------------------------------------------
    // ------------------------------- set_HelpTip -----------------------
    // -------------------------------------------------------------------

    public string helpTip, helpTipLong, helpTipImage;
    /// <summary>
    /// tipLong defaults to null, and helpTipImage is not changed here.
    /// </summary>
    public void SetHelpTip(string tip, string tipLong = null) {
      helpTip = tip;
      helpTipLong = tipLong;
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

  } // MyButton
}
