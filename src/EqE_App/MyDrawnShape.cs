/*
 * Handles the formatting buttons and the graph-equation list of a drawn shape. Each format handler
 * casts its button's parent to the shape, stores a thickness, color, dash or arrow choice in it,
 * may refresh the shape's format icon, closes that shape's format panel and asks the app to
 * autosave. The static OpenFormatButtons collection is shared by all shapes and holds whichever
 * button lists are currently shown, so opening one panel first clears any other. For grid shapes,
 * ParseGraphEqs reads an XML equation list and passes each entry to graphEq_List__Add, which
 * builds a boxed equation with delete and add buttons and attaches it as a child.
 */
using System;
using System.Collections.Generic;
using System.Web;
using DebugStuff;
using static EqE_App.ML;
using TMA_Cloud;

namespace EqE_App
{
  public partial class MyDrawnShape : MyStack
  {
    #region ---------------------- MyDrawnShape ---------------------
    #region ---- Colors ----
    /// <summary>
    /// Opens (true) or closes (false) this shape's line-format panel. The thickness, dash and color
    /// lists are registered in the shared OpenFormatButtons so ClearOpenFormatLists can hide them
    /// later, and the drawing's auto-resize is pushed when opening and popped when closing, so
    /// these calls should come in matched pairs.
    /// </summary>
    public void Line_turnFormatButtons(string indent, bool on_off)
    {
      if (on_off) {
        OpenFormatButtons.Add(Line_ThickList);
        OpenFormatButtons.Add(Line_DashList);
        OpenFormatButtons.Add(Line_ColorList);

        MyView_Stk.doDrawingAutoResize_push(indent, this.Get_myDrawing(false));
      }
      else {
        OpenFormatButtons.Remove(Line_ThickList);
        OpenFormatButtons.Remove(Line_DashList);
        OpenFormatButtons.Remove(Line_ColorList);

        MyView_Stk.doDrawingAutoResize_pop(indent, Get_myDrawing(false));
      }

      // Visibility is set on every button of all three lists in both directions, so the same loops
      // show the panel when on_off is true and hide it when false.
      foreach (var button in Line_ThickList) {
        button.MySetIsVisible(indent, on_off);
      }

      foreach (var button in Line_DashList) {
        button.MySetIsVisible(indent, on_off);
      }

      foreach (var button in Line_ColorList) {
        button.MySetIsVisible(indent, on_off);
      }
    }
    /// <summary>
    /// Hides and unregisters every open format panel of any shape, so that only one panel can be
    /// open at a time.
    /// </summary>
    public static void ClearOpenFormatLists(string indent)
    {
      // Iterating over a snapshot lets each list be removed inside the loop without changing the
      // collection that is being enumerated.
      foreach (var linked_list in OpenFormatButtons.ToArray()) {
        foreach (var button in linked_list) {
          button.MySetIsVisible(indent, false);
        }

        OpenFormatButtons.Remove(linked_list);
      }
    }
    #endregion
    #region ---- Colors ----
    /// <summary>
    /// Touch handler for a shape's free-draw format button, whose parent is the MyDrawnShape.
    /// </summary>
    public static eKeyBehavior myBut_FD_Format_(object o)
    {
      string indent = MyDebug.GetIndent("myBut_FD_Format_");
      MyDebug.DPrint(Global.sprintf("{0}", indent), false);

      MyShapeButton button = (MyShapeButton)o;
      MyDrawnShape myShape = (MyDrawnShape)button._myParent;

      // Other panels are cleared before this one opens, so a panel left open by another shape or
      // by the line format does not stay on screen.
      ClearOpenFormatLists(indent);

      myShape.FD_turnFormatButtons(indent, true);

      // The row holding the button is queued for redraw so that the newly shown buttons appear.
      APP.addToDo_RedrawRow(indent, (MyBase)o, "myBut_FD_Format_");

      return eKeyBehavior.DoNothing;
    }

    /// <summary>
    /// Same sequence as myBut_FD_Format_, but it opens the line-format panel through
    /// Line_turnFormatButtons.
    /// </summary>
    public static eKeyBehavior myBut_Line_Format_(object o)
    {
      string indent = MyDebug.GetIndent("myBut_Line_Format_");
      MyDebug.DPrint(Global.sprintf("{0}", indent), false);

      MyShapeButton button = (MyShapeButton)o;
      MyDrawnShape myShape = (MyDrawnShape)button._myParent;

      ClearOpenFormatLists(indent);

      myShape.Line_turnFormatButtons(indent, true);

      APP.addToDo_RedrawRow(indent, (MyBase)o, "myBut_Line_Format_");

      return eKeyBehavior.DoNothing;
    }

    #region ---- FD_ ----
    /// <summary>
    /// Each handler passes a fixed index to a shared worker and returns DoNothing. The thickness
    /// handlers use 1 to 4, the color handlers 0 to 6 and the dash handlers 0 to 2.
    /// </summary>
    public static eKeyBehavior myBut_FD_Thick_1(object o) { do_FD_Thick(MyDebug.GetIndent("myBut_FD_Thick_1"), (MyShapeButton)o, 1); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_FD_Thick_2(object o) { do_FD_Thick(MyDebug.GetIndent("myBut_FD_Thick_2"), (MyShapeButton)o, 2); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_FD_Thick_3(object o) { do_FD_Thick(MyDebug.GetIndent("myBut_FD_Thick_3"), (MyShapeButton)o, 3); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_FD_Thick_4(object o) { do_FD_Thick(MyDebug.GetIndent("myBut_FD_Thick_4"), (MyShapeButton)o, 4); return eKeyBehavior.DoNothing; }

    public static eKeyBehavior myBut_FD_Color_0(object o) { do_FD_Color(MyDebug.GetIndent("myBut_FD_Color_0"), (MyShapeButton)o, 0); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_FD_Color_1(object o) { do_FD_Color(MyDebug.GetIndent("myBut_FD_Color_1"), (MyShapeButton)o, 1); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_FD_Color_2(object o) { do_FD_Color(MyDebug.GetIndent("myBut_FD_Color_2"), (MyShapeButton)o, 2); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_FD_Color_3(object o) { do_FD_Color(MyDebug.GetIndent("myBut_FD_Color_3"), (MyShapeButton)o, 3); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_FD_Color_4(object o) { do_FD_Color(MyDebug.GetIndent("myBut_FD_Color_4"), (MyShapeButton)o, 4); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_FD_Color_5(object o) { do_FD_Color(MyDebug.GetIndent("myBut_FD_Color_5"), (MyShapeButton)o, 5); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_FD_Color_6(object o) { do_FD_Color(MyDebug.GetIndent("myBut_FD_Color_6"), (MyShapeButton)o, 6); return eKeyBehavior.DoNothing; }

    public static eKeyBehavior myBut_FD_Dash_0(object o) { do_FD_Dash(MyDebug.GetIndent("myBut_FD_Dash_0"), (MyShapeButton)o, 0); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_FD_Dash_1(object o) { do_FD_Dash(MyDebug.GetIndent("myBut_FD_Dash_1"), (MyShapeButton)o, 1); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_FD_Dash_2(object o) { do_FD_Dash(MyDebug.GetIndent("myBut_FD_Dash_2"), (MyShapeButton)o, 2); return eKeyBehavior.DoNothing; }

    /// <summary>
    /// Stores the chosen free-draw thickness, redraws the format icon so its pencil matches, closes
    /// the panel and autosaves. The empty indent is passed to the close call only.
    /// </summary>
    static void do_FD_Thick(string indent, MyShapeButton button, int which)                                         
    { 
      MyDrawnShape shape = (MyDrawnShape)button._myParent;
      shape.curFD_ThickNum = which;
      shape.do_FD_Icon(indent);
      shape.FD_turnFormatButtons("", false);
      
      APP.DoAutoSave_Local(indent, null, "do_FD_Thick");
    }

    static void do_FD_Color(string indent, MyShapeButton button, int which)                                         
    { 
      MyDrawnShape shape = (MyDrawnShape)button._myParent;
      // Any index at or above ShapeColorList.Length is replaced by ShapeColorList.Length before it
      // is stored.
      if (which >= ShapeColorList.Length) {which = ShapeColorList.Length; }
      shape.curFD_ColorNum = which;
      shape.do_FD_Icon(indent);
      shape.FD_turnFormatButtons("", false);
      
      APP.DoAutoSave_Local(indent, null, "do_FD_Color");
    }

    /// <summary>
    /// Unlike thickness and color, a dash choice does not refresh the icon, because do_FD_Icon
    /// draws only thickness and color.
    /// </summary>
    static void do_FD_Dash(string indent, MyShapeButton button, int which)                                          
    { 
      MyDrawnShape shape = (MyDrawnShape)button._myParent;
      shape.curFD_DashNum = which;
      shape.FD_turnFormatButtons("", false);
      
      APP.DoAutoSave_Local(indent, null, "do_FD_Dash");
    }

    /// <summary>
    /// Rebuilds the free-draw format button's picture from the current thickness and color. It does
    /// nothing when the shape has no such button.
    /// </summary>
    void do_FD_Icon(string indent)
    {
      if (myBut_FD_Format == null) { return; }
      EntityPair pencil;

      MyColor g_color = curFD_Color;

      EntityPair ent_pair;
      // Thickness values 1 to 4 pick the pencil of that width. Any other value, such as 0 or 7,
      // falls back to Pencil_1 instead of failing.
      switch (curFD_ThickNum) 
      {
        case 1: pencil = Entity.Pencil_1; break;
        case 2: pencil = Entity.Pencil_2; break;
        case 3: pencil = Entity.Pencil_3; break;
        case 4: pencil = Entity.Pencil_4; break;
        default: 
        { 
          pencil = Entity.Pencil_1;
          break;
        }
      };
      // The pencil entity is copied with the current color applied, so the icon shows both the
      // chosen width and the chosen color.
      ent_pair = EntityPair.makeEntityCopy(pencil, g_color); 

      myBut_FD_Format.setEntity(indent, ent_pair);
    }
    #endregion
    #region ---- Line ----
    public static eKeyBehavior myBut_Line_Thick_1(object o) { do_Line_Thick(MyDebug.GetIndent("myBut_Line_Thick_1"), (MyShapeButton)o, 1); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_Line_Thick_2(object o) { do_Line_Thick(MyDebug.GetIndent("myBut_Line_Thick_2"), (MyShapeButton)o, 2); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_Line_Thick_3(object o) { do_Line_Thick(MyDebug.GetIndent("myBut_Line_Thick_3"), (MyShapeButton)o, 3); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_Line_Thick_4(object o) { do_Line_Thick(MyDebug.GetIndent("myBut_Line_Thick_4"), (MyShapeButton)o, 4); return eKeyBehavior.DoNothing; }

    public static eKeyBehavior myBut_Line_Color_0(object o) { do_Line_Color(MyDebug.GetIndent("myBut_Line_Color_0"), (MyShapeButton)o, 0); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_Line_Color_1(object o) { do_Line_Color(MyDebug.GetIndent("myBut_Line_Color_1"), (MyShapeButton)o, 1); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_Line_Color_2(object o) { do_Line_Color(MyDebug.GetIndent("myBut_Line_Color_2"), (MyShapeButton)o, 2); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_Line_Color_3(object o) { do_Line_Color(MyDebug.GetIndent("myBut_Line_Color_3"), (MyShapeButton)o, 3); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_Line_Color_4(object o) { do_Line_Color(MyDebug.GetIndent("myBut_Line_Color_4"), (MyShapeButton)o, 4); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_Line_Color_5(object o) { do_Line_Color(MyDebug.GetIndent("myBut_Line_Color_5"), (MyShapeButton)o, 5); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_Line_Color_6(object o) { do_Line_Color(MyDebug.GetIndent("myBut_Line_Color_6"), (MyShapeButton)o, 6); return eKeyBehavior.DoNothing; }

    public static eKeyBehavior myBut_Line_Dash_0(object o) { do_Line_Dash(MyDebug.GetIndent("myBut_Line_Dash_0"), (MyShapeButton)o, 0); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_Line_Dash_1(object o) { do_Line_Dash(MyDebug.GetIndent("myBut_Line_Dash_1"), (MyShapeButton)o, 1); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_Line_Dash_2(object o) { do_Line_Dash(MyDebug.GetIndent("myBut_Line_Dash_2"), (MyShapeButton)o, 2); return eKeyBehavior.DoNothing; }

    /// <summary>
    /// Reports 4, which matches the four thickness handlers myBut_Line_Thick_1 to
    /// myBut_Line_Thick_4.
    /// </summary>
    public static int numberOfThickness { get { return 4; } }
    
    /// <summary>
    /// Line-format counterpart of do_FD_Thick: it stores the thickness, refreshes the line icon,
    /// closes the line panel and autosaves.
    /// </summary>
    static void do_Line_Thick(string indent, MyShapeButton button, int which)
    {
      MyDrawnShape shape = (MyDrawnShape)button._myParent;
      shape.curLine_ThickNum = which;
      shape.do_Line_Icon(indent);
      shape.Line_turnFormatButtons("", false);
      
      APP.DoAutoSave_Local(indent, null, "do_Line_Thick");
    }
    #endregion
    #region ---- Line Arrow ----
    public static eKeyBehavior myBut_Line_Arrow_0(object o) { do_Line_Arrow(MyDebug.GetIndent("myBut_Line_Arrow_0"), (MyShapeButton)o, 0); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_Line_Arrow_1(object o) { do_Line_Arrow(MyDebug.GetIndent("myBut_Line_Arrow_1"), (MyShapeButton)o, 1); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_Line_Arrow_2(object o) { do_Line_Arrow(MyDebug.GetIndent("myBut_Line_Arrow_2"), (MyShapeButton)o, 2); return eKeyBehavior.DoNothing; }
    public static eKeyBehavior myBut_Line_Arrow_3(object o) { do_Line_Arrow(MyDebug.GetIndent("myBut_Line_Arrow_3"), (MyShapeButton)o, 3); return eKeyBehavior.DoNothing; }

    /// <summary>
    /// Index 0 sets no arrow, 1 sets an arrow at the end, 2 one at the start and 3 arrows at both
    /// ends. Any other index leaves the end type as it was, but the icon is still refreshed, the
    /// panel still closed and autosave still requested.
    /// </summary>
    static void do_Line_Arrow(string indent, MyShapeButton button, int which)
    {
      MyDrawnShape shape = (MyDrawnShape)button._myParent;
      switch (which) 
      {
        case 0: { shape.setEndType(eEndType.none); } break;
        case 1: { shape.setEndType(eEndType.end_arrow_0); } break;
        case 2: { shape.setEndType(eEndType.start_arrow_0); } break;
        case 3: { shape.setEndType(eEndType.both_arrow_0); } break;
      }
      shape.do_Line_Icon(indent);
      shape.Line_turnFormatButtons("", false);
      
      APP.DoAutoSave_Local(indent, null, "do_Line_Arrow");
    }
    #endregion
    #region ---- Line Color ----
    /// <summary>
    /// Line counterpart of do_FD_Color, with the same handling of an index at or above
    /// ShapeColorList.Length.
    /// </summary>
    static void do_Line_Color(string indent, MyShapeButton button, int which)                                         
    { 
      MyDrawnShape shape = (MyDrawnShape)button._myParent;
      if (which >= ShapeColorList.Length) {which = ShapeColorList.Length;}
      shape.curLine_ColorNum = which;
      shape.do_Line_Icon(indent);
      shape.Line_turnFormatButtons("", false);
      APP.DoAutoSave_Local(indent, null, "do_Line_Color");
    }
    #endregion
    #region ---- Line Dash ----
    /// <summary>
    /// Stores the dash choice and closes the panel. The line icon is not refreshed, since
    /// do_Line_Icon reflects only color.
    /// </summary>
    static void do_Line_Dash(string indent, MyShapeButton button, int which)                                         
    { 
      MyDrawnShape shape = (MyDrawnShape)button._myParent;
      shape.curLine_DashNum = which;
      shape.Line_turnFormatButtons("", false);
      
      APP.DoAutoSave_Local(indent, null, "do_Line_Dash");
    }
    #endregion

    /// <summary>
    /// The line-format button always shows the Settings entity tinted with the current line color.
    /// Thickness and arrow choices do not change the picture, and nothing happens when the button
    /// does not exist.
    /// </summary>
    void do_Line_Icon(string indent)
    {
      if (myBut_Line_Format == null) { return; }

      MyColor g_color = curLine_Color;

      EntityPair ent_pair = EntityPair.makeEntityCopy(Entity.Settings, g_color);

      myBut_Line_Format.setEntity(indent,ent_pair);
    }

    #endregion ------------------ MyDrawnShape ------------------

    /// <summary>
    /// Builds one graph-equation box from equation markup and appends it to this grid's children
    /// and to graphEq_List. It returns the new MyGraphEq, or null when the markup could not be
    /// turned into a shape, in which case nothing is added.
    /// </summary>
    public MyGraphEq graphEq_List__Add(string indent, string eq_xml, int color, int thickness)
    {
      // whichColor wraps to 0 once it reaches the end of graphColorList.
      if (whichColor >= graphColorList.Length)
      {
        whichColor = 0;
      }
      // The list is created on first use, so a grid with no equations can keep graphEq_List null.
      if (graphEq_List == null)
      {
        graphEq_List = new MyLinkedList<MyGraphEq>("");
      }
      MyGraphEq ge = new MyGraphEq(this, eq_xml, 1, 1);
      // if this already is a text_field then just use it and make eq stack

      string eq_str = eq_xml;
      // Markup not already wrapped as a text field is wrapped first, so makeShape_textField always
      // receives text-field markup.
      if (!eq_xml.StartsWith("<my_textfield"))
      {
        eq_str = my_textfield(eq_str, "");
      }

      string xml = makeShape_textField(eq_str, true);

      bool did_clear = false;
      // The delete and add buttons are square, using the equation box height for both sides, with
      // a one-pixel dark blue border. They are created before the box exists and attached to it
      // only if it parses.
      MyShapeButton myBut_delGraphEq =
        new MyShapeButton(indent, new MyXml(mrow(mo(Entity.CloseSm, ""), "")), new MyRectangle((float)SysConst.kDef_Graph_EqBox_Size_H, (float)SysConst.kDef_Graph_EqBox_Size_H), new MyTouches(do_eqBoxBut_del, null, null));
      myBut_delGraphEq.Set_myBorder(indent, MyColors.DarkBlue, 1);
      myBut_delGraphEq.SetChildSingleNodeSize(indent, null, null, false, 0);

      MyShapeButton myBut_AddNewPoint
        = new MyShapeButton(indent, new MyXml(mrow(mo(Entity.AddSm, ""), "")), new MyRectangle((float)SysConst.kDef_Graph_EqBox_Size_H, (float)SysConst.kDef_Graph_EqBox_Size_H), new MyTouches(gridBut_Add, null, null));
      myBut_AddNewPoint.Set_myBorder(indent, MyColors.DarkBlue, 1);
      myBut_AddNewPoint.SetChildSingleNodeSize(indent, null, null, false, 0);

      // A null result from MakeFromXml means the markup was unusable. The buttons built above are
      // then discarded and null is returned.
      ge.eq_box=(MyDrawnShape)ML.MakeFromXml(indent, xml, false, null, ref did_clear);
      if(ge.eq_box== null)
      {
        ge = null;
      }
      else
      {
      graphEq_List.Add(ge);
      ge.eq_box.myHorzAlign = eHorzAlign.Center;
      ge.eq_box.isGraphEquationBox = true;
      ge.eq_box.ChildFirst().Set_fixed_Size(indent, new MySize(SysConst.kDef_Graph_EqBox_Size_W, SysConst.kDef_Graph_EqBox_Size_H));

      ge.eq_box.myBut_DeleteEq = myBut_delGraphEq;
      ge.eq_box.myBut_AddEq = myBut_AddNewPoint;

      // The color and thickness passed in become the box's line color and thickness, which the
      // line-format handlers in this class later change.
      ge.eq_box.curLine_ColorNum = color;
      ge.eq_box.curLine_ThickNum = thickness;
      ge.eq_box.myAddChild(indent, ge.eq_box.myBut_DeleteEq, false, -1);
      ge.eq_box.myAddChild(indent, ge.eq_box.myBut_AddEq, false, -1);
      ge.eq_box.setBorderType(eBorderType.Top | eBorderType.Bottom | eBorderType.Left | eBorderType.Right | eBorderType.Thick, eBorderType.none, eBorderType.none, eBorderType.none);
      ge.eq_box.addShapeFormatButtons(indent);
      ge.eq_box.Set_fixed_Size(indent, new MySize(SysConst.kDef_Graph_EqBox_Size_W, SysConst.kDef_Graph_EqBox_Size_H));
      // The box keeps links back to this grid and to its MyGraphEq, so its buttons can reach the
      // owning grid and equation.
      ge.eq_box.myGrid = this;
      ge.eq_box.myGraphEq = ge;
      ge.eq_box.setIsLeaveEmptyBox();
      ge.eq_box._myBackgroundColor = SysConst.kDef_Drawing_BackColor;
      ge.eq_box.setBorderType(eBorderType.All, eBorderType.none, eBorderType.none, eBorderType.none);
      myAddChild(indent, ge.eq_box, false, -1);
      // Size and location are calculated right away so the box lays out correctly before the next
      // full layout.
      MyView_Stk.calcSizeLoc_withTempVS(indent, ge.eq_box);
      // Autosave is requested only while a topmost page dialog exists.
      if (APP.getTopmostPageDiag() != null)
      {
        APP.DoAutoSave_Local(indent, null, "graphEq_List__Add");
      }
      }
      return ge;
    }

    /// <summary>
    /// Returns a new list of new MyPoint objects built from the stored relative corner points and
    /// the current width and height of myRect. It returns an empty list when none are stored, so
    /// callers never get null.
    /// </summary>
    public MyArrayList<MyPoint> getGridPoint_AdjCorners_List(string indent)
    {
      MyArrayList<MyPoint> list = new MyArrayList<MyPoint>();
      if (gridPoint_AdjCorners_List != null)
      {
        foreach (var pt in gridPoint_AdjCorners_List)
        {
          MyPoint newPt = pt.myPt((float)myRect.W, (float)myRect.H);
          list.Add(new MyPoint(newPt));
        }
      }
      return list;
    }

    /// <summary>
    /// Same conversion as getGridPoint_AdjCorners_List, applied to the free-draw points.
    /// </summary>
    public MyArrayList<MyPoint> getGridPoint_FreeDraw_List(string indent)
    {
      MyArrayList<MyPoint> list = new MyArrayList<MyPoint>();
      if (gridPoint_FreeDraw_List != null)
      {
        foreach (var pt in gridPoint_FreeDraw_List)
        {
          MyPoint newPt = pt.myPt((float)myRect.W, (float)myRect.H);
          list.Add(new MyPoint(newPt));
        }
      }
      return list;
    }

    /// <summary>
    /// Parses a color or line value. Only the exact strings "1" to "7" map to their numbers.
    /// Anything else, such as "8", " 2" or a string that fails APP.isValid, yields 1, and so does
    /// any exception, which is logged.
    /// </summary>
    private int getInteger(string indent, string int_str)
    {
      try
      {
        if (APP.isValid(int_str))
        {
          switch (int_str)
          {
            case "1":
              {
                return 1;
              }
            case "2":
              {
                return 2;
              }
            case "3":
              {
                return 3;
              }
            case "4":
              {
                return 4;
              }
            case "5":
              {
                return 5;
              }
            case "6":
              {
                return 6;
              }
            case "7":
              {
                return 7;
              }
            default:
              {
                return 1;
              }
          }
        }
      }
      catch (Exception e)
      {
        Global.DumpException_no_Assert(e);
      }
      return 1;
    }

    /// <summary>
    /// Reads the saved equation list of a grid shape and adds each equation. The expected form is
    /// an eq_list root holding obj elements, each with eq_xml, color and line children.
    /// </summary>
    public void ParseGraphEqs(string indent, string list_xml)
    {
      bool local_debug = false;

      // Both point lists are replaced with empty ones before the input is checked, so they end up
      // empty even when list_xml is null, empty or malformed.
      gridPoint_FreeDraw_List = new MyArrayList<MyPoint_Rel>();
      gridPoint_AdjCorners_List = new MyArrayList<MyPoint_Rel>();

      try
      {
        if ((list_xml != null) && (list_xml != ""))
        {
          if (local_debug)
          {
            MyDebug.DPrint(Global.sprintf("{0} list_xml: '{1}'", indent, list_xml), false);
          }
          System.Xml.XmlElement doc_ml = CloudML.Get_XmlDocElement(indent, list_xml);

          if ((doc_ml == null) || (!doc_ml.HasChildNodes))
          {
            MyDebug.DPrint(Global.sprintf("{0}must have one child here            list: '{1}'", indent, list_xml), false);
            return;
          }
          #region add child from xml
          // Only grid shapes load equations. For other draw modes a valid document is read but
          // nothing is added.
          if (myShape == MyBase.eDrawMode_Shape.eGrid)
          {
            if ((doc_ml.HasChildNodes) && (doc_ml.LocalName == "eq_list"))
            {
              foreach (System.Xml.XmlNode obj_rec in doc_ml)
              {
                if (obj_rec.LocalName == "obj")
                {
                  string eq_xml = "";
                  int color = 1;
                  int line = 2;
                  foreach (System.Xml.XmlNode eq_rec in obj_rec)
                  {
                    switch (eq_rec.LocalName)
                    {
                      case "eq_xml":
                        {
                          // InnerXml keeps the equation's markup intact, while color and line use
                          // InnerText because only their text value matters.
                          eq_xml = eq_rec.InnerXml;
                          break;
                        }
                      case "color":
                        {
                          color = getInteger(indent, eq_rec.InnerText);
                          break;
                        }
                      case "line":
                        {
                          line = getInteger(indent, eq_rec.InnerText);
                          break;
                        }
                    }
                  }

                  // Each obj is added even when it had no eq_xml child, in which case the empty
                  // string is wrapped as a text field.
                  graphEq_List__Add(indent, eq_xml, color, line);
                }
              }
            }
          }
          #endregion
        }
        else
        {
          MyDebug.DPrint(Global.sprintf("{0}invalid grid point list xml: {1}", indent, list_xml), false);
        }
      }
      catch (Exception e)
      {
        // Exceptions are logged and not rethrown, so equations added before the failure stay in
        // the list.
        Global.DumpException_no_Assert(e);
      }
    }
    #endregion ------------------ MyDrawnShape ------------------
  }
}
