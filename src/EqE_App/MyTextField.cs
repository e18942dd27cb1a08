/*
 * Builds text-field widgets on a left-to-right horizontal stack, along with a shape button and a
 * cursor record for shapes. MyTextField stores its touch action in saved_act and passes it to each
 * ML.MakeFromXml call that builds its children. It keeps the XML it was given in originalXml,
 * which both SetMyString overloads return. Content is rebuilt from one of three sources: parsed
 * XML through ReplaceContent, one mi node per character for editable text, or an mstring wrapped
 * in mrow for read-only text. ShapeCursor pairs a shape with a rectangle and a cursor kind, and
 * can describe itself for debugging, including grid coordinates for drawn shapes.
 */
using System;
using System.Text;
using DebugStuff;
using static DebugStuff.Global;

namespace EqE_App {
   //
   //-------------------------------------------------------------
   //
   public class MyMultiLineTF : MyTextField {

      /// <summary>
      /// isForcedTF reports true whenever this row info has been assigned.
      /// </summary>
      public MyMultiLineStk.rowInfo theRowInfo;

      public MyMultiLineTF (string indent, string name, eHorzAlign horz)
         : base (indent, name, horz) {
         myType.SetBit (bClassType.myTextField);
         // The base constructor runs first and sets "my_textfield", so this assignment replaces it
         // for multi-line fields.
         _myXmlElement = "my_multiline";
         setIsLeaveEmptyBox ();
      }

      public bool isForcedTF {
         get { return theRowInfo != null; }
      }
   }

   //
   //-------------------------------------------------------------
   //
   public class MyTextField_Wrp : MyMultiLineStk {
      /// <summary>
      /// The name and read_only arguments are not forwarded. The base receives a 10-by-0 MySize, a
      /// 0-by-0 MySize, two nulls and left alignment.
      /// </summary>
      public MyTextField_Wrp (string indent, string name, MyRectangle rect, bool read_only)
          : base (indent, rect, new MySize (10, 0), new MySize (0, 0), null, null, eHorzAlign.Left) {
      }
   }

   //
   //-------------------------------------------------------------
   //
   public class MyTextField : MyStack {

      /// <summary>
      /// This action is handed to the children built from XML or text, so their touches use the
      /// same handlers.
      /// </summary>
      public MyTouches saved_act { get { return _saved_act; } set { _saved_act = value; } }
      MyTouches _saved_act;
      /// <summary>
      /// Set by the string constructor through myStr2xml and by ReplaceContent. SetMyString returns
      /// it but never changes it.
      /// </summary>
      public MyXml originalXml;
      public bool isStarred;

      //
      //----------------------------------
      //
      public string DumpExtraStuff () {
         return base.DumpExtraStuff ();
      }

      //
      //----------------------------------
      //
      public MyTextField (string indent, string name)
         : base (indent, name, null, false, eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Center) {
         myType.SetBit (bClassType.myTextField);
         _myXmlElement = "my_textfield";
         saved_act = null;
      }

      //
      //----------------------------------
      //
      public MyTextField (string indent, string name, eHorzAlign horz)
         : base (indent, name, null, false, eStkDir.Horz_LeftRight, horz, eVertAlign.Center) {
         myType.SetBit (bClassType.myTextField);
         _myXmlElement = "my_textfield";
         saved_act = null;
      }

      //
      //----------------------------------
      //
      public MyTextField (string indent, string name, string initial_value, MyRectangle rect, bool read_only,
                          MyTouches act, eStkDir dir = eStkDir.Horz_LeftRight, eHorzAlign justify =
                          eHorzAlign.Center, eVertAlign vert = eVertAlign.Center)
         : base (indent, name, rect, read_only, dir, justify, vert) {
         myType.SetBit (bClassType.myTextField);
         _myXmlElement = "my_textfield";

         // A null act is allowed. A non-null act must define onDown, or the debug assertion fails.
         if (act != null) {
            MyDebug.DoAssert (act.onDown != null, "Must have onDown action defined also");
         }
         saved_act = act;

         MyRectangle local_rect = new MyRectangle (0, 0, mySize_RO.Width, myHeight);
         string attr = "";
         // Centered text gets an empty attribute string, so only the other justifications add a
         // justify attribute to the mi node.
         if (justify != eHorzAlign.Center) {
            attr = MyAttrs.attr___my_justify (justify, "");
         }

         // Recorded before SetMyString builds the children, so the later return values of
         // SetMyString give back this wrapped form of initial_value.
         originalXml = myStr2xml (initial_value, "");
         SetMyString (indent, initial_value, attr);
      }

      //
      //----------------------------------
      //
      public MyTextField (string indent, string name, MyXml xml, MyRectangle rect, bool read_only,
                          MyTouches act, eStkDir dir = eStkDir.Horz_LeftRight, eHorzAlign justify =
                          eHorzAlign.Center, eVertAlign vert = eVertAlign.Center)
         : base (indent, name, rect, read_only, dir, justify, vert) {
         myType.SetBit (bClassType.myTextField);
         _myXmlElement = "my_textfield";

         if (act != null) {
            MyDebug.DoAssert (act.onDown != null, "Must have onDown action defined also");
         }
         saved_act = act;
         // Unlike the string constructor, this one also assigns the action as ButtonClick_Action.
         ButtonClick_Action = act;

         MyRectangle local_rect = new MyRectangle (0, 0, mySize_RO.Width, myHeight);

         // An mtext element is rewrapped as mrow using the same xml_str before its content is
         // built.
         if (xml.xmlElement.Equals ("mtext")) {
            xml = new MyXml (xml.xml_str, "mrow");
         }
         ReplaceContent (indent, xml);
      }

      //
      //----------------------------------
      //
      public void ReplaceContent (string indent, MyXml xml) {
         // originalXml is replaced before the old children are cleared, so it changes even when
         // parsing yields nothing.
         originalXml = xml;
         bool unused = false;
         MyBase unused2 = null;

         ChildClearAll (indent);
         // For valid XML, one node is built with this field as its parent. A left-aligned result
         // is re-centered. If MakeFromXml returns this field itself, it is not added, so the field
         // never becomes its own child.
         if (ML.CheckIfValidXml (xml.ToString ())) {
            MyBase mb = ML.MakeFromXml (indent, ML.Get_XmlDocElement (indent, xml),
                                        this, true, saved_act, ref unused, APP.Debug_SkipVerify, ref unused2);
            if (mb != null) {
               if (mb.myHorzAlign == eHorzAlign.Left) {
                  mb.myHorzAlign = eHorzAlign.Center;
               }
               if (mb != this) {
                  myAddChild (indent, mb);
               }
            }
         } else {
            // For invalid XML, the text is wrapped in mrow and built into a temporary stack. Each
            // child is then moved across: RemoveMe detaches it from that stack before myAddChild
            // adopts it. The array snapshot keeps the loop stable while children are removed.
            MyStack ms = (MyStack)ML.MakeFromXml (indent, ML.Get_XmlDocElement (indent, ML.mrow (xml.ToString ())), this, false, saved_act,
                                                  ref unused, APP.Debug_SkipVerify, ref unused2);
            if (ms != null) {
               MyForEach<MyBase> itter = new MyForEach<MyBase> (ms.ChildListToArray ());
               while (itter.inRange) {
                  itter.current.RemoveMe (indent);
                  myAddChild (indent, itter.current);
                  itter.next ();
               }
            }
         }
      }

      //
      //----------------------------------
      //
      public string GetMyString () {
         // Uses the fixed indent "----" for callers that have no indent to pass.
         return ML.myInnerText ("----", this);
      }
      public string GetMyString (string indent) {
         return ML.myInnerText (indent, this);
      }

      public string GetMyString (string indent, ref MyLinkedList<MyNode> nodes) {
         return ML.myInnerText (indent, this, ref nodes);
      }

      //
      //----------------------------------
      //
      public MyXml myStr2xml (string str, string attr = "") {
         // The text becomes an mi element carrying attr, wrapped in an mrow with no attributes.
         // The string constructor uses this form for originalXml.
         str = ML.mrow (ML.mi (str, attr), "");
         return new MyXml (str);
      }

      //
      //----------------------------------
      //
      public MyXml SetMyString (string indent, string str, string attr = "", bool calc_sizes = false) {
         // The font is chosen in order: a fixed SysConst size for buttons, equation labels and
         // keys; otherwise the parent's font def; then the current children's style; finally
         // kDef_Node_FontSize. The call on the next line is used only for its color.
         FontDef fd = null;
         GetChildrenFontStyle (indent, out MyColor color);
         if (myType.isMyButton) {
            fd = new FontDef (SysConst.kDef_Button_FontSize, eFontType.Default);
         } else if (myType.isMyEqLabel) {
            fd = new FontDef (SysConst.kDef_EqLabel_FontSize, eFontType.Default);
         } else if (myType.isMyKey) {
            fd = new FontDef (SysConst.kDef_Key_FontSize, eFontType.Default);
         }

         if (fd == null) {
            fd = Get_myParentFontDef (false);
            if (APP.Debug_FontDefs || APP.Debug_ShowFontSize) {
               MyDebug.DPrint (sprintf ("{0}{1} org_font: {2}", indent, Dynamics.NamedPtr (this), fd?.ToString ()));
            }
         }

         if (fd == null) {
            fd = GetChildrenFontStyle (indent, out color);
            if (APP.Debug_FontDefs || APP.Debug_ShowFontSize) {
               MyDebug.DPrint (sprintf ("{0}{1} org_font: {2}", indent, Dynamics.NamedPtr (this), fd?.ToString ()));
            }
         }

         if (fd == null) {
            fd = new FontDef (SysConst.kDef_Node_FontSize, eFontType.Default);
         }

         // Old layout children are removed before new ones are built. Font and color were read
         // first, so they carry over to the new content.
         Soft_RemoveLayoutChild (indent);

         // With a null str, the old children are removed, nothing is built and no font is applied.
         // With an empty string, the font is applied to no new children.
         if (str != null) {
            if (!str.Equals ("")) {
               // Editable fields get one mi child per character, so "x+1" becomes three children.
               // Read-only text is wrapped as mrow(mstring) and passed to the XML overload.
               if (isEditable) {
                  string s = str;

                  foreach (char ch in s) {
                     bool unused = false;
                     MyBase unused2 = null;
                     MyBase n = ML.MakeFromXml (indent, ML.mi (ch.ToString ()), isReadOnly, saved_act, ref unused,
                                                false, false, false, ref unused2);
                     myAddChild (indent, n);
                  }
               } else {
                  MyXml xml = new MyXml (ML.mrow (ML.mstring (str)));
                  SetMyString (indent, xml, calc_sizes);
               }
            }
            // The XML overload applies its own font first. This call then reapplies the font
            // resolved above to the rebuilt children.
            SetChildren_FontDef (indent, fd, color);
         }
         return originalXml;
      }

      //
      //----------------------------------
      //
      public MyXml SetMyString (string indent, MyXml xml, bool calc_sizes = false) {
         // Alignment is captured from the field and copied onto the single new child, so the
         // content lines up the way the field does.
         eHorzAlign p_horz = myHorzAlign;
         eVertAlign p_vert = myVertAlign;

         // Font and color are read from the current children before they are removed, so the
         // replacement content keeps them.
         FontDef fd = GetChildrenFontStyle (indent, out MyColor color);
         Soft_RemoveLayoutChild (indent);

         bool unused = false;
         MyBase mb0 = ML.MakeFromXml (indent, xml.ToString (), isReadOnly, saved_act, ref unused);
         myAddChild (indent, mb0);
         mb0.myHorzAlign = p_horz;
         mb0.myVertAlign = p_vert;

         SetChildren_FontDef (indent, fd, color);
         // Only when calc_sizes is true are layout and refresh done here; otherwise the caller
         // must trigger them.
         if (calc_sizes) {
            CalcSizeLayout (indent);
            APP.RefreshMe (indent + "_71_::", this);
         }

         return originalXml;
      }


      //
      //-------------------------------------------------------------
      //
      public override bool isEqualTo (string indent, MyBase n) {
         // Exact runtime types must match, so a subclass instance never equals a plain
         // MyTextField. Equality then depends only on savedOriginalName.
         if (GetType () != n.GetType ()) {
            return false;
         }
         if (savedOriginalName.Equals (((MyTextField)n).savedOriginalName)) {
            return true;
         }
         return false;
      }
   }


   //
   //-------------------------------------------------------------
   //
   public class MyShapeButton : MyButton {

      public MyShapeButton (string indent, MyXml xml, MyRectangle rect, MyTouches act)
         : base (indent, xml, xml.xmlInnerText, rect, act, eHorzAlign.Center) {
         // Sets skipCalc_XY after the base constructor, which received the XML's inner text as the
         // button string.
         skipCalc_XY = true;
      }
   }

   //
   //-------------------------------------------------------------
   //
   public class ShapeCursor {
      //
      //----------------------------------
      //
      public MyBase myShape;
      /// <summary>
      /// The rectangle that isIn tests against. rect_rotated is only printed by ToString.
      /// </summary>
      public MyRectangle rect;
      public MyRectangle rect_rotated;
      public int myCorner;

      //
      //----------------------------------
      //
      public ShapeCursor (MyBase owner, MyRectangle r, MyBase.eShapeCursor whatCur, int whichCorner = 0) {
         // The cursor kind is set through setcursor with an empty indent. myCorner defaults to 0.
         myShape = owner;
         rect = r;
         setcursor ("", whatCur);
         myCorner = whichCorner;
      }

      //
      //----------------------------------
      //
      public void setRectLoc (string indent, MyPoint new_loc, [System.Runtime.CompilerServices.CallerMemberName] string m = "",
                              [System.Runtime.CompilerServices.CallerFilePath] string s = "", [System.Runtime.CompilerServices.CallerLineNumber] int n = 0) {
         // The trailing parameters are filled in automatically with the calling member, file and
         // line, so the debug print shows where the move came from.
         if (APP.Debug_ShowLoc_nodes) {
            MyDebug.DPrint_whereFrom (sprintf ("{0} new_loc: {1}     for     {2}::{3}",
                                        indent, new_loc.ToString (), cursor, myShape?.namedPtr), false, m, s, n);
         }
         rect.loc = new MyPoint (new_loc);
      }

      //
      //---------------------------------
      //
      get_set<MyBase.eShapeCursor> _cursor;
      /// <summary>
      /// The get_set wrapper is created on first access with kDontDebugThis, so both the getter and
      /// setcursor go through one lazily built instance.
      /// </summary>
      get_set<MyBase.eShapeCursor> ___cursor {
         get {
            if (_cursor == null) {
               _cursor = new get_set<MyBase.eShapeCursor> (get_set<bool>.kDontDebugThis);
            }
            return _cursor;
         }
      }
      public MyBase.eShapeCursor cursor { get { return ___cursor.get; } }
      public MyBase.eShapeCursor setcursor (string indent, MyBase.eShapeCursor t) {
         return ___cursor.set (indent, t);
      }

      //
      //----------------------------------
      //
      public bool isIn (MyPoint pt) {
         // The hit test uses only rect; rect_rotated is not consulted.
         return (rect.Is_In (pt));
      }

      //
      //-------------------------------------------------------------
      //
      public string ToString () {
         StringBuilder sb = new StringBuilder ();

         // Row one is left-padded to 61 characters so the rectangle column lines up across dumped
         // cursors. rect_rotated may be null.
         string row_1 = sprintf ("{0}  cursor: {1}", myShape.namedPtr, cursor.ToString ());
         string row_2 = sprintf ("{0}   rot: {1}", rect.ToString (), rect_rotated?.ToString ());

         sb.AppendFormat ("{0,-61} ", row_1);
         sb.AppendFormat ("{0} ", row_2);

         // Drawn shapes also get the grid coordinates that match the current cursor kind. Other
         // cursor kinds append nothing.
         if ((myShape is MyDrawnShape)) {
            MyDrawnShape ds = (myShape as MyDrawnShape);
            switch (cursor) {
               case MyBase.eShapeCursor.moveMe_fixed: sb.AppendFormat ("    moveMe_fixed grid_x:y  {0}:{1}", ds.getGrid_fixed_X, ds.getGrid_fixed_Y); break;
               case MyBase.eShapeCursor.lineStart: sb.AppendFormat ("    lineStart    grid_x:y  {0}:{1}", ds.getGrid_X, ds.getGrid_Y); break;
               case MyBase.eShapeCursor.lineEnd: sb.AppendFormat ("    lineEnd      grid_x:y  {0}:{1}", ds.getGrid_end_X, ds.getGrid_end_Y); break;
               case MyBase.eShapeCursor.vertLineTop: sb.AppendFormat ("    vertLineTop  grid_x:y  {0}:{1}", ds.getGrid_vertLineTop_X, ds.getGrid_vertLineTop_Y); break;
               case MyBase.eShapeCursor.vertLineBot: sb.AppendFormat ("    vertLineBot  grid_x:y  {0}:{1}", ds.getGrid_vertLineBot_X, ds.getGrid_vertLineBot_Y); break;
            }
         }

         return (sb.ToString ());
      }
   }
}
