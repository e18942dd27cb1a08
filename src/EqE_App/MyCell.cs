/*
 * Defines the cell-level building blocks of an equation row: a row note that can be opened and
 * closed, a text box whose keystrokes rebuild its string around a caret, a floating comment, a
 * matrix cell, the cell itself, and a selectable message stack. A MyRowNote lives inside a MyCell,
 * which it records as myParCell. Closing the note removes it from the cell and puts a '+' or '-'
 * open button into the cell in its place. Opening it removes those buttons and re-attaches the
 * note. The choice between the two buttons comes from isEmptyNote, which collects leaf nodes
 * through MyCell.getAllMBs_recur. MyTextBox edits always follow the same pattern: read the caret
 * and text from myControl_TextBox, build a new string, then write both back with mySet_Text.
 */
using System;

using System.Xml;                      // for XmlDocument;

using DebugStuff;
using static EqE_App.MyForms;
using static EqE_App.Dynamics;
using static DebugStuff.MyDebug;
using static EqE_App.APP;
using static EqE_App.SysConst;
using static EqE_App.ML;



namespace EqE_App
{
  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================
  //
  // MyRowNote


  public class MyRowNote : MyStack
  {
    // --------------------------------------------------------------------
    //
    // The XML:  <my_row_note>
    //
    // --------------------------------------------------------------------

    public MyNoteText myNoteText;        // the actual note content
    public MyRowNoteResizeBut myResizeBut;
    /// <summary>
    /// Lives inside the open note; its touch handler is myClose.
    /// </summary>
    public MyRowButton myCloseBut;
    /// <summary>
    /// '+' button that do_myClose adds to the parent cell when the note has content; its handler is
    /// myOpen.
    /// </summary>
    public MyRowButton myOpenBut;
    /// <summary>
    /// '-' button that do_myClose adds instead of myOpenBut when isEmptyNote is true; it shares the
    /// "RN_Open" name and the myOpen handler.
    /// </summary>
    public MyRowButton myOpenBut_empty;
    /// <summary>
    /// The owning cell. doOpenClose_onCreate and do_myClose take it from _myParent. do_myOpen and
    /// setRowNoteColors read it without setting it, so one of those two must have run first.
    /// </summary>
    public MyCell myParCell;

    // ---------------------------------------------------------------------------------
    // NOTE: Public SS_NamedPtr to override the MS-supplied one in MyBase
    // ---------------------------------------------------------------------------------

    public string SS_NamedPtr { get { return Global.AddLeading_Hex("RowNote", myInstance); } }
    /// <summary>
    /// Field initializers run before the constructor body, so each note takes the next value of the
    /// shared static counter: the first note gets 1, the next 2, and so on.
    /// </summary>
    private int myInstance = instance++;
    public static int instance = 1;

    // ---------------------------------------------
    // MyRowNote
    // ---------------------------------------------
    public MyRowNote(string indent, string xml, bool enabled) : 
      base(indent, "RN", null, false, eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Center)
    {
      // Extends the diagnostic prefix passed to every nested call made while building the note.
      indent += "MyRowNote(): ";

      this.isMultiLine = true;
      // Element name used when the note is read from or written to XML.
      _myXmlElement = "my_row_note";

      setPercentage_Width(kRowNote_Percentage_W);
      myRect = new MyRectangle(0, 0, 100, 10);

      // Minimum width of 100 with no minimum height. Together with the horizontal stretch and
      // right docking, this lets the note fill the rest of the row.
      this._fixed_MinSize = new MySize(100, 0);
      setIsStretched_h();
      setDocked_Right();

      // Side length of the note's square buttons: half the header button height, truncated by the
      // int cast. For example, a height of 45 would give 22.
      int wh = (int)(kHeaderButton_H * 0.5f);

      myNoteText = new MyNoteText(indent);

      // The resize button's touch handler is APP.DoNothing. The constructor docks it left but does
      // not add it as a child.
      myResizeBut = new MyRowNoteResizeBut(indent, new MyXml(ML.mo(Entity.LeftRightArrow)), "RN_resize",
                                            new MyRectangle(wh, wh), new MyTouches(APP.DoNothing, MyButton.Button_Down, null));
      myResizeBut.setDocked_Left();

      // Both open buttons use the same name and the same myOpen handler; only their labels differ
      // ('+' here, '-' below).
      myOpenBut = new MyRowButton(indent, this, new MyXml(ML.mi('+')), "RN_Open", new MyRectangle(wh, wh),
                                  new MyTouches(myOpen, MyButton.Button_Down, null));
      myOpenBut.setDocked_Right();

      myOpenBut_empty = new MyRowButton(indent, this, new MyXml(ML.mi('-')), "RN_Open", new MyRectangle(wh, wh),
                                        new MyTouches(myOpen, MyButton.Button_Down, null));
      myOpenBut_empty.setDocked_Right();

      myCloseBut = new MyRowButton(indent, this, new MyXml(ML.mo(Entity.lt_)), "RN_Close", new MyRectangle(wh, wh),
                                           new MyTouches(myClose, MyButton.Button_Down, null));
      myCloseBut.setDocked_Right();
      // The close button and the '+' open button get a null background colour; myOpenBut_empty
      // keeps whatever its constructor gave it.
      myCloseBut._myBackgroundColor = null;

      myOpenBut._myBackgroundColor = null;

      myNoteText.setIsStretched_h();

      myNoteText.myMargins = new MySize(kDef_Mrg_NoteText_X, 5);

      // The note, its text, and (recursively below) the three buttons and their children are all
      // marked no_cursor.
      this._myAttr.no_cursor = true;
      this.myNoteText._myAttr.no_cursor = true;

      myCloseBut.SetNoCursor_recur(indent);
      myOpenBut.SetNoCursor_recur(indent);
      myOpenBut_empty.SetNoCursor_recur(indent);

      // Back-reference used by the static myOpen/myClose handlers. They get from the touched
      // object to its diag button and then to this note through misc_MyBase; without it they find
      // no note and do nothing.
      myCloseBut.misc_MyBase = this;
      myOpenBut.misc_MyBase = this;
      myOpenBut_empty.misc_MyBase = this;

      // The button labels take the equation label font size rather than the note's font.
      myOpenBut.SetChildren_FontSize(indent, kDef_EqLabel_FontSize);
      myOpenBut_empty.SetChildren_FontSize(indent, kDef_EqLabel_FontSize);
      myCloseBut.SetChildren_FontSize(indent, kDef_EqLabel_FontSize);

      // Only the text and the close button start as children. The open buttons are placed into the
      // parent cell later by do_myClose.
      myAddChild(indent, this.myNoteText, false);
      myAddChild(indent, this.myCloseBut, false);

      // The children of the parsed root become the note's content. A null result or a root with no
      // children gives a single EmptyBox instead.
      MyBase mb = ML.MakeFromXml(indent, xml);
      MyArrayList<MyBase> row_notes = new MyArrayList<MyBase>();
      if ( mb != null && mb.Count > 0 )
      {
        // ForEach loop bcs the children could be another MyRowNote

        MyForEach<MyBase> row_note = new MyForEach<MyBase>(mb.ChildListToArray(), false);
        while (row_note.inRange)
        {
          // Each child is detached from the parsed root before it is collected, so loadContent
          // receives nodes without that parent.
          row_note.current.RemoveMe(indent, false);
          row_notes.Add(row_note.current);
          row_note.next();
        }
      }
      else
      {
        row_notes.Add(ML.MakeFromXml(indent, ML.mo(Entity.EmptyBox)));
      }
      // The nodes are always loaded in XML order, including when the only node is the EmptyBox.
      this.myNoteText.loadContent(indent, row_notes);

      // Only records the state. The visible open or closed layout is applied when
      // doOpenClose_onCreate runs after the note has been attached to a cell.
      this.isNoteEnabled = enabled;
    }
    /// <summary>
    /// The open/closed state is stored in _myAttr.enabled: do_myOpen sets it true and do_myClose
    /// sets it false.
    /// </summary>
    public bool isNoteEnabled
    {
      get { return this._myAttr.enabled; }
      set {
        // Traces where each change came from, but only while APP.Debug_NoteShapes is on.
        if (APP.Debug_NoteShapes)
        {
          MyDebug.DPrint_whereFrom(Global.sprintf("{0}  set isNoteEnabled to:  {1}", namedPtr, value), false, "isNoteEnabled");
        }
        this._myAttr.enabled = value; 
      }
    }
    // _______________________________________________________________________________________________________________

    public void setRowNoteColors(string indent,  MyAttrs attrs)
    {
      // A null attrs object leaves every colour unchanged. So does one with none of the five flags
      // set.
      if ( attrs == null ) return;

      // Flags are checked in order 1 to 5 and only the first set flag is applied. For example,
      // attrs with both isColor_2 and isColor_4 colour everything with colour 2.
      if (attrs.isColor_1)
      {
        myOpenBut._myAttr.setColor_1();
        myOpenBut_empty._myAttr.setColor_1();
        myCloseBut._myAttr.setColor_1();
        myNoteText?._myAttr?.setColor_1();
        // myParCell must already be set. The row button may be absent, in which case ?. skips it.
        myParCell.GetChild_myRowButton()?._myAttr.setColor_1();
      }
      else if ( attrs.isColor_2 )
      {
        myOpenBut._myAttr.setColor_2();
        myOpenBut_empty._myAttr.setColor_2();
        myCloseBut._myAttr.setColor_2();
        myNoteText?._myAttr?.setColor_2();
        myParCell.GetChild_myRowButton()?._myAttr.setColor_2();
      }
      else if ( attrs.isColor_3 )
      {
        myOpenBut._myAttr.setColor_3();
        myOpenBut_empty._myAttr.setColor_3();
        myCloseBut._myAttr.setColor_3();
        myNoteText?._myAttr?.setColor_3();
        myParCell.GetChild_myRowButton()?._myAttr.setColor_3();
      }
      else if ( attrs.isColor_4 )
      {
        myOpenBut._myAttr.setColor_4();
        myOpenBut_empty._myAttr.setColor_4();
        myCloseBut._myAttr.setColor_4();
        myNoteText?._myAttr?.setColor_4();
        myParCell.GetChild_myRowButton()?._myAttr.setColor_4();
      }
      else if ( attrs.isColor_5 )
      {
        myOpenBut._myAttr.setColor_5();
        myOpenBut_empty._myAttr.setColor_5();
        myCloseBut._myAttr.setColor_5();
        myNoteText?._myAttr?.setColor_5();
        myParCell.GetChild_myRowButton()?._myAttr.setColor_5();
      }
    }

    // _______________________________________________________________________________________________________________

    public static string getXml(string indent, MyRowNote _this_, ML.eGetXml getXml, bool debug_this)
    {
      // Only the note text is serialized; the buttons never appear in the XML. The "--RN--" suffix
      // only marks the diagnostic indent.
      return (ML.getXml(indent + "--RN--", _this_.myNoteText, getXml, debug_this));
    }
    // _______________________________________________________________________________________________________________

    public void doOpenClose_onCreate(string indent)
    {
      // Must be called after the note has been added to a cell. A parent that is not a MyCell
      // makes the cast throw.
      myParCell = (MyCell)_myParent;
      if (!this.isNoteEnabled)
      {
        // Auto-save is off here so that restoring the saved state at creation does not write the
        // page again.
        do_myClose(indent, doAutoSave: false);
      }
      else
      {
        do_myOpen(indent, doAutoSave: false);
      }
    }
    // _______________________________________________________________________________________________________________

    public new string ToString()
    {
      // Declared with new rather than override, so this text appears only when called through a
      // MyRowNote-typed reference; object.ToString callers get the base result.
      return (namedPtr + "   " + myOpenBut.namedPtr + "   " + myNoteText.getXml(""));
    }

    // _____________________________________________________________________________________________________________
    //
    // static Open / Close handlers
    // _____________________________________________________________________________________________________________

    public static eKeyBehavior myOpen(object o)
    {
      string indent = GetIndent("myOpen");

      if (o != null)
      {
        // The touched object leads, through its diag button's misc_MyBase, back to the note set in
        // the constructor. The handler always returns DoNothing.
        MyRowNote rowNote = (MyRowNote)(o as MyBase).Get_myDiagButton(false).misc_MyBase;
        rowNote?.do_myOpen(indent, doAutoSave: true);
      } 

      return eKeyBehavior.DoNothing;
    }
    public static eKeyBehavior myClose(object o)
    {
      string indent = GetIndent("myClose");

      if (o != null)
      {
        MyRowNote rowNote = (MyRowNote)(o as MyBase).Get_myDiagButton(false).misc_MyBase;
        if ( rowNote != null )
        {
          // The note is closed only when it sits in an equation row and that row still has a
          // MyRowNote child; otherwise the touch has no effect.
          MyEqRow row = rowNote.Get_myEqRow(false);
          MyRowNote row_note = row?.GetChild_myRowNote();
          if (row != null && row_note != null)
          {
            MyPage page = rowNote.Get_myPage(false);
            rowNote.do_myClose(indent, doAutoSave: true);
            // Clears the selected cell after the note is closed.
            APP.setSelected_Cell(indent, null);
          }
        }
      } 

      return eKeyBehavior.DoNothing;
    }
    // _____________________________________________________________________________________________________

    public void do_myOpen(string indent, bool doAutoSave = true)
    {
      this.isNoteEnabled = true;
      // Removes whichever open button the closed note had placed in the cell. Removing both covers
      // the '+' and '-' cases.
      myOpenBut.RemoveMe(indent, false);
      myOpenBut_empty.RemoveMe(indent, false);

      MyRowButton myButton = myCloseBut;
      // Clears the note's row colour, then copies the parent cell's first set colour flag (1 to 5)
      // onto the text and then onto the close button. If the cell has no flag, neither is
      // recoloured.
      this._myAttr.clrRowColor();

      if (this.myParCell._myAttr.isColor_1 )
      {
        myNoteText?._myAttr.setColor_1();
      }
      else if (this.myParCell._myAttr.isColor_2 )
      {
        myNoteText?._myAttr.setColor_2();
      }
      else if (this.myParCell._myAttr.isColor_3 )
      {
        myNoteText?._myAttr.setColor_3();
      }
      else if (this.myParCell._myAttr.isColor_4 )
      {
        myNoteText?._myAttr.setColor_4();
      }
      else if (this.myParCell._myAttr.isColor_5 )
      {
        myNoteText?._myAttr.setColor_5();
      }

      if (this.myParCell._myAttr.isColor_1 )
      {
        myButton._myAttr.setColor_1();
      }
      else if (this.myParCell._myAttr.isColor_2 )
      {
        myButton._myAttr.setColor_2();
      }
      else if (this.myParCell._myAttr.isColor_3 )
      {
        myButton._myAttr.setColor_3();
      }
      else if (this.myParCell._myAttr.isColor_4 )
      {
        myButton._myAttr.setColor_4();
      }
      else if (this.myParCell._myAttr.isColor_5 )
      {
        myButton._myAttr.setColor_5();
      }

      // do_myClose detached the note from the cell, so opening it re-attaches it. A note that was
      // never detached keeps its place.
      if (!hasParent)
      {
        myParCell?.myAddChild(indent, this, false);
      }

      // The page layout is recalculated before the refresh, so the added or removed children are
      // sized before the note is redrawn.
      myParCell?.Get_myPage(false)?.CalcSizeLayout(indent, eDebug.Turn_Off);
      RefreshMe(indent, myParCell);
      if (doAutoSave)
      {
        // Auto-save for an open goes to the note's page diagram; the close path passes null
        // instead.
        DoAutoSave_Local(indent, Get_myPageDiag(false));
      }
    }
    // ____________________________________________________________________________________________

    public MyArrayList<MyBase> getRowNoteMBs(string indent)
    {
      MyArrayList<MyBase> returnMBs = new MyArrayList<MyBase>();
      // Collects only the note's leaf nodes. Stack containers are walked but not added, and diag
      // buttons are skipped.
      MyCell.getAllMBs_recur(indent, this, returnMBs);

      return returnMBs;
    }
    // ____________________________________________________________________________________________

    public bool isEmptyNote
    {
      get
      {
        // The note counts as empty unless it has more than one leaf, or a single leaf that is
        // neither an empty box nor empty.
        MyArrayList<MyBase> row_note_content = getRowNoteMBs("");
        if ( isValid(row_note_content, 1 ) )
        {
          if (row_note_content.Count > 1 || (!row_note_content.First().isEmptyBox && !row_note_content.First().isEmpty))
          {
            return (false);
          }
        }

        // A row with a note shape counts as content, so the note is not empty even when its text
        // is.
        MyEqRow row = myParCell?.Get_myEqRow(false);
        if (row != null && row.hasNoteShape) return (false);

        return (true);
      }
    }
    // ____________________________________________________________________________________________

    public void do_myClose(string indent, bool doAutoSave = true)
    {
      this.isNoteEnabled = false;

      // The parent must be read before RemoveMe below detaches the note, because afterwards the
      // cell is reached only through this field.
      myParCell = (MyCell)_myParent;

      myOpenBut.RemoveMe(indent, false);
      myOpenBut_empty.RemoveMe(indent, false);
      RemoveMe(indent, false);

      MyRowButton myRowButton = null;

      // Chooses the '-' button for an empty note and '+' otherwise. The cell's first set colour
      // flag (1 to 5) is then copied onto the chosen button.
      if (isEmptyNote)
      {
        myParCell.myAddChild(indent, myOpenBut_empty, false);
        myRowButton = myOpenBut_empty;
      }
      else
      {
        myParCell.myAddChild(indent, myOpenBut, false);
        myRowButton = myOpenBut;
      }

      if (this.myParCell._myAttr.isColor_1 )
      {
        myRowButton._myAttr.setColor_1();
      }
      else if (this.myParCell._myAttr.isColor_2 )
      {
        myRowButton._myAttr.setColor_2();
      }
      else if (this.myParCell._myAttr.isColor_3 )
      {
        myRowButton._myAttr.setColor_3();
      }
      else if (this.myParCell._myAttr.isColor_4 )
      {
        myRowButton._myAttr.setColor_4();
      }
      else if (this.myParCell._myAttr.isColor_5 )
      {
        myRowButton._myAttr.setColor_5();
      }

      // Relayout and refresh go through the cell, because the note itself is no longer in the
      // tree.
      myParCell?.Get_myPage(false)?.CalcSizeLayout(indent, eDebug.Turn_Off);
      RefreshMe(indent, myParCell);
      if (doAutoSave)
      {
        DoAutoSave_Local(indent, null);
      }
    }
  }



  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================

  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================
  //
  // MyTextBox


  public class MyTextBox : MyTextField
  {
    public string SS_NamedPtr { get { return Global.AddLeading_Hex(DrawMode_Shape__TextBox, myInstance); } }
    private int myInstance;

    /// <summary>
    /// Every keystroke handler below dereferences this control without a check, so it must be set
    /// before any key is handled.
    /// </summary>
    public MyForms.MyControl_TextBox myControl_TextBox;

    /// <summary>
    /// The assignment inside the base call extends indent, so the constructor body sees the
    /// extended prefix too.
    /// </summary>
    public MyTextBox(string indent, MyRectangle rect, eHorzAlign horz = eHorzAlign.Left) :
      base(indent = indent + "TextBox: ", "textBox" )
    {
      // Text boxes carry the cell class bit, as MyCell does.
      myType.SetBit(bClassType.myCell);
      DoAssert(is_MyStack_Type(this), "The dynamic keyword doesn't work on Mac, so this function MUST include every class derived from MyStack");

      myRect = rect;
    }
    public static int instanceCtr = 1;

    // _____________________________________________________________________________________________________________

    public string GetMyString()
    {
      // The "----" indent turns off debug output inside myInnerText.
      string str = myInnerText("----", this);  // "----" indent, means no debug

      return str;
    }
    public string GetMyString(string indent)
    {
      string str = myInnerText(indent, this);

      return str;
    }
    /// <summary>
    /// Gets its text from the box's node stack through myInnerText, which also fills nodes. For a
    /// password box, the returned string is replaced by the control's hiddenText, while nodes still
    /// hold what myInnerText collected.
    /// </summary>
    public string GetMyString(string indent, ref MyLinkedList<MyNode> nodes)
    {
      // this function takes the textbox into account, ie the textbox contents are returned - as opposed to the original document.

      string str = myInnerText(indent, this, ref nodes);
      if ( str.Contains("*") )
      {
        int cc = nodes.Count;
        int len = str.Length;
      }
      if (this.myControl_TextBox != null )
      {
        if (this.myControl_TextBox.isPasswordTB)
        {
          str = this.myControl_TextBox.hiddenText;
        }
      }

      return (str);
    }
    // _____________________________________________________________________________________________________________
    //
    // helpers for constructing keystroke response - called while editor is running
    //
    // _________________________________________________________________
    //
    // Left, Right

    public void HandleKeystroke_Left(string indent, bool shifted = false)
    {
      // The caret sits between characters, so the node to its left has index caret-1. For example,
      // caret 3 with shift toggles the selection of node 2 and moves the caret to 2. Nothing moves
      // when the text is not valid.
      MyControl_TextBox TB = myControl_TextBox;
      int caret = TB.getCurrentCaret(indent);

      string str = TB.myText;
      DPrint(Global.sprintf("{0}current caret: {1}   text '{2}'", indent, caret, str));
      if (isValid(str))
      {
        MyStack stk = TB.getTextStack();
        if (shifted && stk != null && caret > 0)
        {
          MyNode nd_prev = (MyNode)stk.ChildAt(caret - 1);
          if (nd_prev.isSelected) { nd_prev.clrIsSelected(); }
          else { nd_prev.setIsSelected(); }
        }
        TB.mySetCursor(indent, --caret);   // this is setting the cursor for the textbox - as opposed to the textbox stack (cf code above)
      }
    }
    // ---------------------------------------------------------------------------------------

    public void HandleKeystroke_Right(string indent, bool shifted = false)
    {
      MyControl_TextBox TB = myControl_TextBox;
      int caret = TB.getCurrentCaret(indent);
      string str = TB.myText;

      DPrint(Global.sprintf("{0}current caret: {1}   text '{2}'", indent, caret, str));

      // if the caret is at the end of the string, then we are staying put - but
      // any shift-highlighting needs to be done.

      caret += 1;
      if (isValid(str))
      {
        MyStack stk = TB.getTextStack();
        if (shifted && stk != null && caret <= stk.Count)
        {
          MyNode nd = (MyNode)stk.ChildAt(caret - 1);
          if (nd.isSelected) { nd.clrIsSelected(); }
          else { nd.setIsSelected(); }
        }
      }

      myControl_TextBox.mySetCursor(indent, caret);   // this is setting the cursor for the textbox - as opposed to the textbox stack (cf code above)
    }

    // _____________________________________________________________________________________________________________

    public void HandleKeystroke_Home(string indent, bool shifted = false)
    {
      MyControl_TextBox TB = myControl_TextBox;
      int caret = TB.getCurrentCaret(indent);
      string str = TB.myText;

      DPrint(Global.sprintf("{0}current caret: {1}   text '{2}'", indent, caret, str));

      // the "Caret" location is like in ms-word - it is located between characters.   home:  --> 0,  end:  --> str.Length - 1

      if (isValid(str))
      {
        MyStack stk = TB.getTextStack();
        caret--;
        if (stk != null && caret > 0)
        {
          while (caret >= 0)  // don't forget to move down to the end too, cf caret -=1 above...
          {
            MyNode nd = (MyNode)stk.ChildAt(caret--);
            if (shifted) { nd.setIsSelected(); }
          }
        }
      }

      myControl_TextBox.mySetCursor(indent, caret);   // this is setting the cursor for the textbox - as opposed to the textbox stack (cf code above)
    }

    // _____________________________________________________________________________________________________________

    public void HandleKeystroke_End(string indent, bool shifted = false)
    {
      // Walks right from the node after the caret to the last node, selecting each one when
      // shifted, and leaves the caret at the stack count. For example, caret 1 in a 4-node stack
      // visits nodes 1, 2 and 3 and sets the cursor to 4.
      MyControl_TextBox TB = myControl_TextBox;
      int caret = TB.getCurrentCaret(indent);
      string str = TB.myText;

      DPrint(Global.sprintf("{0}current caret: {1}   text '{2}'", indent, caret, str));

      if (isValid(str))
      {
        MyStack stk = TB.getTextStack();
        if (stk != null && caret < stk.Count)
        {
          while (caret < stk.Count)
          {
            MyNode nd = (MyNode)stk.ChildAt(caret++);
            if (shifted) { nd.setIsSelected(); }
          }
        }
      }

      myControl_TextBox.mySetCursor(indent, caret);   // this is setting the cursor for the textbox - as opposed to the textbox stack (cf code above)
    }

    // _____________________________________________________________________________________________________________

    public void doDelete(string indent, bool backspace)
    {
      try
      {
        MyLinkedList<MyNode> mbs = null;
        string str = GetMyString(indent, ref mbs);
        int caret = myControl_TextBox.getCurrentCaret(indent);

        DPrint_whereFrom(Global.sprintf("{0}caret: {1}   {2}   '{3}'", indent, caret, (backspace ? "backspace" : "delete"), str));

        // move caret back 1 for backspace.....
        if (backspace) caret--;

        char[] chars = str.ToCharArray();

        string str_out = "";

        // A backspace at caret 0 makes the caret -1, and the text is then left untouched. A delete
        // at the end removes no character but still rewrites the same text.
        if (caret >= 0)  // caret won't be < 0 unless backspace was used
        {
          // delete in place and move caret back 1
          int cnt = 0;
          foreach (char c in chars)
          {
            if (cnt++ != caret) str_out += c;
          }

          // Deleting the last character leaves a single space with caret 1, which is the empty-box
          // form that HandleKeystroke_Insert tests for.
          if (str_out == "")  // emptyBox
          {
            str_out = " ";
            caret = 1;
          }

          myControl_TextBox.mySet_Text(indent, str_out, caret, backspace);
        }
      }
      catch (System.Exception e)
      {
        Global.DumpException(e, indent);
      }
    }
    // _____________________________________________________
    public void HandleKeystroke_BackSpace(string indent)
    {
      doDelete(indent, backspace: true);
    }
    // _____________________________________________________
    public void HandleKeystroke_Delete(string indent)
    {
      doDelete(indent, backspace: false);
    }

    // _________________________________________________________________________________________

    // -  you cannot call this function on t.isEmptyBox - it will throw an exception - you MUST call t.clipInnerText() first & pass the result

    // -  we only get here if the textbox is NOT an EmptyBox - an emptybox is removed.

    public void HandleKeystroke_Insert(string indent, MyBase mb)
    {
      bool debug = false;

      try
      {
        MyLinkedList<MyNode> mbs = null;
        string str = GetMyString(indent, ref mbs);
        int caret = myControl_TextBox.getCurrentCaret(indent);

        if (debug) DPrint(Global.sprintf("{0} {1} <<<<<<<<<<<<<<< Enter <<<<<<<<<<   caret: {2} ", indent, str, caret));

        int new_caret;
        // The control may rewrite the string to deal with a placeholder. A returned caret of -1
        // means the caret is kept.
        str = myControl_TextBox.HandlePlaceholder(indent, str, out new_caret);
        if (new_caret != -1)
        {
          caret = new_caret;
          if (debug) DPrint(Global.sprintf("{0} {1}    caret: {2}", indent, str, caret));
        }

        char[] chars = str.ToCharArray();

        string new_string = myInnerText(indent, mb);

        if (debug) DPrint(Global.sprintf("{0} {1}    caret: {2}        <<=== {3}", indent, str, caret, new_string));

        // if there is no characters yet, then output and return.

        string str_out = "";

        // A single space is the empty-box form, so it is replaced outright and the caret is set to
        // 1 whatever the length. For example, inserting "ab" gives "ab" with caret 1.
        if (str == " ")  // empty box
        {
          str_out = new_string;
          caret = 1;
          if (debug) DPrint(Global.sprintf("{0} {1}    caret: {2}             '{3}'", indent, str, caret, new_string));
        }
        else
        {
          // The caret moves past the inserted text, and the splice point is recovered below as
          // caret minus the inserted length, which is the original caret. For example, "abc" at
          // caret 1 with "xy" gives caret 3 and the string "axybc".
          caret = caret + new_string.Length;
          if (debug) DPrint(Global.sprintf("{0} {1}    caret: {2}             '{3}'", indent, str, caret, new_string));

          // otherwise, insert character:

          int count = 0;
          bool handled = false;
          // After the advance this holds only when the original caret plus the inserted length is
          // zero.
          if (caret == 0)  // only false before the first character.
          {
            str_out += new_string;
            handled = true;
            if (debug) DPrint(Global.sprintf("{0} {1}    str_out:  '{2}'", indent, str, str_out));
          }
          foreach (char c in chars)
          {
            if (!handled)
            {
              // Inserts just before the character whose index equals the original caret; handled
              // stops a second insertion.
              if (count++ == caret - new_string.Length)  // only append one time - before the actual character position
              {
                str_out += new_string;
                handled = true;
                if (debug) DPrint(Global.sprintf("{0} {1}    str_out:  '{2}'", indent, str, str_out));
              }
            }
            str_out += c;
            if (debug) DPrint(Global.sprintf("{0} {1}    str_out:  '{2}'", indent, str, str_out));
          }
          // An original caret at or past the end appends the text. For example, "ab" at caret 2
          // with "c" gives "abc" with caret 3.
          if (!handled)
          {
            str_out += new_string;  // append to the end of the string
            if (debug) DPrint(Global.sprintf("{0} {1}    str_out:  '{2}'", indent, str, str_out));
          }

          if (debug) DPrint(Global.sprintf("{0} {1}    caret: {2}             '{3}'", indent, str, caret, new_string));
        }

        myControl_TextBox.mySet_Text(indent, str_out, caret);
        // The text is read back from the control after mySet_Text and passed on as the changed
        // value.
        string str_result = myControl_TextBox.myText;

        (Get_myView_Stk(false).myControl_BitMap as MyControl_TextBox).TB_doTextChanged(indent, str_result);
        return;
      }
      catch (System.Exception e)
      {
        Global.DumpException(e, indent);
      }
    }


    /// <summary>
    /// Parses the XML, treats the root as a stack, and inserts its children one at a time in order.
    /// Each call re-reads the caret, so each child lands after the previous one. Invalid text_xml
    /// does nothing.
    /// </summary>
    public void HandleKeystroke_Insert(string indent, string text_xml)
    {
      if ( isValid(text_xml) )
      {
        MyBase newbase = ML.MakeFromXml(indent, text_xml);

        MyStack newbase_stk = (MyStack)newbase;
        MyForEach<MyBase> content = new MyForEach<MyBase>(newbase_stk.ChildListToArray(), reverse: false);
        while (content.inRange)
        {
          HandleKeystroke_Insert(indent, content.current);
          content.next();
        }
      }
    }
    // _____________________________________________________________________________
  }



  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================

  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================
  //
  // MyFloatCmt


  public class MyFloatCmt : MyMultiLineStk
  {
    public string SS_NamedPtr { get { return Global.AddLeading_Hex("Flt_Cell", myInstance); } }
    private int myInstance;

    /// <summary>
    /// The font is three quarters of the node font size in integer arithmetic; for example, a size
    /// of 60 would give 45.
    /// </summary>
    public MyFloatCmt(string indent, MyRectangle rect, eHorzAlign horz = eHorzAlign.Left) :
      base(indent = indent + "MyFloatCmt: ", rect, new MySize(6, 1), new MySize(0, 1), 
              new FontDef(SysConst.kDef_Node_FontSize * 3 / 4), SysConst.kDef_SingleEq_Cmt_BackColor, horz: eHorzAlign.Left)
    {
      myType.SetBit(bClassType.myCell);
      DoAssert(is_MyStack_Type(this), "The dynamic keyword doesn't work on Mac, so this function MUST include every class derived from MyStack");
    }
    public static int instance = 1;



    // _________________________________________________________________________________________
    public new string DumpExtraStuff()
    {
      return (base.DumpExtraStuff());
    }
    // _________________________________________________________________________________________

    public override bool isEqualTo(string indent, MyBase n)
    {
      // Only objects of exactly the same runtime type can be equal; the content is then compared
      // recursively.
      if (this.GetType() != n.GetType()) return false;

      return (isEqualTo_recurse(indent + "    ", n));
    }
    // _________________________________________________________________________________________
  }



  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================

  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================
  //
  // MatrixCell


  public class MatrixCell : MyTextField  // MyStack..
  {
    /// <summary>
    /// The name includes the 1-based table row and column, so a cell outside a table shows as
    /// "MtxCell_0:0".
    /// </summary>
    public string SS_NamedPtr { get { return Global.AddLeading_Hex(Global.sprintf("MtxCell_{0}:{1}", my_m_Row, my_m_Col), myInstance); } }
    private int myInstance;
    /// <summary>The cell's row and column in its table, from 1, as MyTable.getTableMtxCell takes them:
    /// a matrix cell sits in a table cell (mtd) on a table row (mtr). Outside a table both are 0.</summary>
    public int my_m_Row => (Get_myTableRow()?.myIndex ?? -1) + 1;
    public int my_m_Col => (Get_myTableCell()?.myIndex ?? -1) + 1;

    public MatrixCell(string indent, MyRectangle rect, eHorzAlign horz = eHorzAlign.Center) :
      base(indent = indent + "MatrixCell: ", "matrixcell")
    {
      myType.SetBit(bClassType.myCell);
      DoAssert(is_MyStack_Type(this), "The dynamic keyword doesn't work on Mac, so this function MUST include every class derived from MyStack");
    }
    public static int instance = 1;

  }



  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================

  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================
  // ===================================================================================================================
  //
  // MyCell


  public class MyCell : MyTextField  // MyStack..
  {
    public static int kDefaultNodeFontSize = 60;
    /// <summary>The cell's column in its row, from 1 (MyEqRow.kLabel_myCol ... kRight_myCol).</summary>
    public int myCol => myIndex + 1;

    /// <summary>Adds every node inside the cell, depth first, to list (made when null).</summary>
    public void BuildMyBaseList_recur(string indent, ref MyLinkedList<MyBase> list)
    {
      list ??= new MyLinkedList<MyBase>("");
      addChildren_recur(this, list);
      // Depth-first and pre-order: each child is added before its own subtree. For example,
      // children A (with child A1) and B give the list A, A1, B.
      static void addChildren_recur(MyBase mb, MyLinkedList<MyBase> l)
      {
        for (int i = 0; i < mb.Count; i++) { l.Add(mb.ChildAt(i)); addChildren_recur(mb.ChildAt(i), l); }
      }
    }

    public string SS_NamedPtr
    {
      get
      {
        // Balance cells get a "Bal" prefix; every other cell gets "Cell".
        if ( !isBalanceCell )
          return Global.AddLeading_Hex("Cell", myInstance);
        else
          return Global.AddLeading_Hex("Bal", myInstance);
      }
    }

    private int myInstance;

    public MyCell(string indent, MyRectangle rect, eHorzAlign horz = eHorzAlign.Left) :
      base(indent = indent + "MyCell: ", "mycell")
    {
      myType.SetBit(bClassType.myCell);
      // the cell's nodes take their font from it, as a comment's and a row note's do from theirs
      _myStkFontDef = new FontDef(SysConst.kDef_Node_FontSize, eFontType.Default);
      DoAssert(is_MyStack_Type(this), "The dynamic keyword doesn't work on Mac, so this function MUST include every class derived from MyStack");
    }
    public static int instance = 1;

    // _________________________________________________________________________________________
    public new string DumpExtraStuff()
    {
      return (base.DumpExtraStuff());
    }

    // _________________________________________________________________________________________

    public bool isEmpty
    {
      get { 
        // True only for exactly two children where the second is a MyRowNote and the first is an
        // empty box or empty space. A cell holding just an empty box with no note is not empty.
        if ( Count == 2 )
        {
          if ( ChildAt(1) is MyRowNote )
          {
            if (ChildAt(0).isEmptyBox || ChildAt(0).isEmptySpace)
            {
              return (true);
            }
          }
        }
        return (false);
      }
    }

    // _________________________________________________________________________________________

    public bool isDrawingCell
    {
      get { return Get_myDrawing(false) != null; }
    }

    // _________________________________________________________________________________________

    public bool isBalanceCell
    {
      // Reference comparison with the row's Balance cell; false when the cell is not in an
      // equation row.
      get { return this.Get_myEqRow(false)?.Balance == this; }
    }

    // _________________________________________________________________________________________

    public bool isLeftCell
    {
      get { return this.Get_myEqRow(false)?.LeftCell == this; }
    }

    // _________________________________________________________________________________________

    public bool isRightCell
    {
      get { return this.Get_myEqRow(false)?.RightCell == this; }
    }

    // _________________________________________________________________________________________

    public bool isMatrixCell
    {
      get { return this.Get_MatrixCell(false) != null; }
    }

    // _________________________________________________________________________________________

    public static void getAllMBs_recur(string indent, MyBase mb, MyArrayList<MyBase> list)
    {
      // Adds only the leaves. Stacks are descended into but not added, and null is ignored. For
      // example, a stack holding node X and a stack holding Y gives X, Y.
      if (mb == null) return;

      // The whole diag button subtree is skipped, so nothing attached under it appears in the
      // list.
      if (mb is MyDiagButton) return;           // these can get any child attached to cell data as diagnostics

      if (!(mb is MyStack))
      {
        list.Add(mb);
        return;
      }

      if (mb.HasChildren())
      {
        MyForEach<MyBase> mb_child = new MyForEach<MyBase>(mb.ChildListToArray(), false);
        while (mb_child.inRange)
        {
          getAllMBs_recur(indent + "    ", mb_child.current, list);
          mb_child.next();
        }
      }
    }

    // ___________________________________________________________________________________________

    public MyArrayList<MyBase> getRowNoteMBs(string indent)
    {
      MyArrayList<MyBase> mbs = new MyArrayList<MyBase>();
      // Only the right cell can own a row note; every other cell returns an empty list.
      if (isRightCell)
      {
        MyRowButton rb = GetChild_myRowButton();
        MyRowNote rn = GetChild_myRowNote();

        // A closed note is no longer a child of the cell, so it is reached through the row
        // button's myRowNote.
        if (rn == null && rb != null)
        {
          rn = rb.myRowNote;
        }

        if (rn != null)
        {
          getAllMBs_recur(indent, rn, mbs);
        }
      }

      return (mbs);
    }
    // _________________________________________________________________________________________

    public override bool isEqualTo(string indent, MyBase n)
    {
      if (this.GetType() != n.GetType()) return false;

      return (isEqualTo_recurse(indent + "    ", n));
    }
    // _________________________________________________________________________________________

    public MySize maxSize { get { return new MySize(); } }
    // _________________________________________________________________________________________

    public static string GetWholeCellForDrag(string indent, MyBase mb, out MyLinkedList<MyBase> list)
    {
      // With no enclosing cell, the result is "" and list stays null.
      string str = "";
      list = null;
      MyCell cell = mb.Get_myCell(false);
      if (cell != null)
      {
        // list receives every node in the cell, so the caller can tell which nodes a drag covers.
        cell.BuildMyBaseList_recur(indent, ref list);

        str = cell.getXml(indent, no_color, false);

        // Keeps only the inner XML, dropping the cell's own element. If the string does not parse
        // to an element, the full cell XML is returned instead.
        XmlElement elem = Get_XmlDocElement(indent, str);
        if (elem != null)
        {
          str = elem.InnerXml;
        }
      }

      return (str);
    }

  }

  public class MyMessage : MyMultiLineStk
  {
    /// <summary>
    /// Factory that forwards every argument unchanged to the constructor.
    /// </summary>
    public static MyMessage makeInstance(string indent, MyRectangle rect,
                                               MySize margins, MySize innerMargins, FontDef fontDef, MyColor backColor, eHorzAlign horz) =>
                          new MyMessage(indent, rect, margins, innerMargins, fontDef, backColor, horz);

    public TMA_Cloud.MyChatMsgEntry myChatEntry;

    public MyMessage(string indent, MyRectangle rect, MySize margins, MySize innerMargins, FontDef fontDef, MyColor backColor, eHorzAlign horz) :
                    base(indent, rect, margins, innerMargins, fontDef, backColor, horz)
    {
      // Replaces the myCell class bit with myMessage, so a message is not treated as a cell. It is
      // also made selectable.
      myType.ClrBit(bClassType.myCell);
      myType.SetBit(bClassType.myMessage);

      isSelectable = true;
    }

    // _________________________________________________________________________________________

    public override bool isEqualTo(string indent, MyBase n)
    {
      // Only objects of exactly the same runtime type can be equal; the content is then compared
      // recursively.
      if (this.GetType() != n.GetType()) return false;

      return (isEqualTo_recurse(indent + "    ", n));
    }
    // _________________________________________________________________________________________
  }

}
