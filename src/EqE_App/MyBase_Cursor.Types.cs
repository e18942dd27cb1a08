/*
 * Builds the cursor edge lines for a MyBase element and declares the nested helper types and enums
 * used across MyBase. InitCursorLines makes four MyDrawnShape segments and shares them among three
 * lists: the right cursor, the left cursor and the full box, so one shape object can sit in more
 * than one list. NoteShape gathers up to four NoteShape_corner anchors plus an end point and an
 * active point. A static counter numbers each NoteShape, and makeNoteShape keeps that counter
 * above any number passed in. The static fields here are shared by every MyBase instance.
 */
namespace EqE_App {
  using System;
  using System.Collections.Generic;

  using MathNet.Numerics.LinearAlgebra;
  using MathNet.Numerics.LinearAlgebra.Double;

  using static DebugStuff.MyDebug;
  using static SysConst;
  using static DebugStuff.Global;
  using static Dynamics;

  public abstract partial class MyBase : MyUniveralBase 
  {
    // ---------------------------- Cursor Lines -----------------------------
    // ---------------------------- Cursor Lines -----------------------------
    // ---------------------------- Cursor Lines -----------------------------

    void InitCursorLines(string indent)
    {
      // The three lists are replaced on each call, so shapes from any earlier call are dropped
      // rather than added to.
      _cursorLines_Left = new List<MyDrawnShape>();
      _cursorLines_Right = new List<MyDrawnShape>();
      _cursorLines_Box = new List<MyDrawnShape>();
      MyColor curs_color = MyColors.Black;
      int lineWidth = SysConst.kDef_EqCursor_LineWidth;
      // The cursor color is taken from kDef_Cursor_Color; only the line width below varies by
      // platform.
      curs_color = kDef_Cursor_Color;

      // When APP.isDrd is set the width becomes 3, on iOS or Mac it becomes 2, and otherwise the
      // SysConst default is kept.
      if (APP.isDrd) {
        lineWidth = 3;
      }
      else if (APP.isIOS) {
        lineWidth = 2;
      }
      else if (APP.isMAC) {
        lineWidth = 2;
      }

      // Points are MyPoint_Rel values, and the values used here span 0 to 100 on each axis, so
      // this segment is the right edge from (100,0) down to (100,100).
      MyDrawnShape s_r = new MyDrawnShape(
        indent, this, new MyPoint_Rel( 100, 0),  new MyPoint_Rel( 100, 100), lineWidth, curs_color);
      // The right edge is drawn by both the right cursor and the full box.
      _cursorLines_Right.Add(s_r);
      _cursorLines_Box.Add(s_r);

      // The left edge sits at x = 2 rather than 0 and is shared by the left cursor and the box.
      MyDrawnShape s_l = new MyDrawnShape(
        indent, this, new MyPoint_Rel(  2, 0),  new MyPoint_Rel(  2, 100), lineWidth, curs_color);
      _cursorLines_Left.Add(s_l);
      _cursorLines_Box.Add(s_l);

      // The bottom line is added to all three lists, so the left cursor, the right cursor and the
      // box each draw an underline.
      MyDrawnShape d =  new MyDrawnShape(
        indent, this, new MyPoint_Rel( 0,100),  new MyPoint_Rel(100, 100), lineWidth, curs_color);
      _cursorLines_Left.Add(d);
      _cursorLines_Right.Add(d);
      _cursorLines_Box.Add(d);

      // The top line goes only into the box list, so only the full box shows a top edge.
      MyDrawnShape u = new MyDrawnShape(
        indent, this, new MyPoint_Rel( 0,  0),  new MyPoint_Rel(100,  0), lineWidth, curs_color);
      _cursorLines_Box.Add(u);
    }

    /// <summary>
    /// Returns null for every input.
    /// </summary>
    public static MyBase GetBlankForFunction(string indent, MyBase replacingMB, string xml) {
      return null;
    }

    static bool kIncludeParens = true;
    /// <summary>
    /// Set during type initialization as the negation of kIncludeParens, so it is false.
    /// </summary>
    static bool kNot_IncludeParens = !kIncludeParens;
    public static bool Debug_DupRow = true;
    /// <summary>
    /// Static, so one selection stack is shared by every MyBase instance.
    /// </summary>
    public static MyStackList<MyBase> LiveSelection_List = new MyStackList<MyBase>();
    static int CalcSizeLayout_Counter = 0;
    static int timesCalled = 0;
    static int nestCnt = 0;
    public static int which = 0;
    public static int LB_GlobalInstanceCount = 1;
    static MyPoint Rel_FirstTouch_Pt = new MyPoint(0, 0);
    public static MyLinkedList<NoteShape_corner> NSC_NotFoundList = new MyLinkedList<NoteShape_corner>("");
    public static MyColor test_color = MyColors.Red;
    public static long gb_drawn = 0;
    public static MyStackList<MyBase> GraphicRelativeToo_Stack = new MyStackList<MyBase>();
    public static bool doOnce = true;
    static bool doOnce_waiting = false;
    public static bool StopDrawing = false;

    /// <summary>
    /// Iterates a FencedToks array, passing false and -1 to the MyForEach base.
    /// </summary>
    public class MyForEach_FToks : MyForEach<FencedToks> {
      public MyForEach_FToks(FencedToks[] ary) : base(ary, false, -1) {
      }
    }

    /// <summary>
    /// Pairs a left MyBase with an optional right one; right is null unless it is given.
    /// </summary>
    class MatchedEntities {
      public MyBase left;
      public MyBase right;
      public MatchedEntities(MyBase _left, MyBase _right = null) {
        left = _left;
        right = _right;
      }
    }

    /// <summary>
    /// Records a line number, a start and end MyBase, a text field and a color. The constructor
    /// sets the color to blue and leaves myTextField unset.
    /// </summary>
    public class visibleShapePairs {
      public int lineNumber;
      public MyBase myStart;
      public MyBase myEnd;
      public MyTextField myTextField;
      public MyColor color;
      /// <summary>
      /// Static, so one value is shared by all instances.
      /// </summary>
      public static int nextColor;

      public visibleShapePairs(int line_num, MyBase start, MyBase end) {
        lineNumber = line_num;
        myStart = start;
        myEnd = end;
        color = MyColors.Blue;
      }

      /// <summary>
      /// This is not marked override, so it runs only when called through a visibleShapePairs
      /// reference; calls through object use the default ToString.
      /// </summary>
      public string ToString() {
        return sprintf("[{0}]  {1} ==>> {2}          {3}         {4}",
          lineNumber, myStart.NamedPtr(), myEnd.NamedPtr(), color, myTextField.NamedPtr());
      }
    }

    /// <summary>
    /// Records which cursor location a MyBase holds, together with a nesting depth used for
    /// indented debug output.
    /// </summary>
    public class MB_CursorEntry {
      public int indent;
      public MyBase _this;
      public eCursorLoc _whichCursor;

      public MB_CursorEntry(MyBase mb, eCursorLoc curs, int debug_indent) {
        indent = debug_indent;
        _this = mb;
        _whichCursor = curs;
      }

      public string ToString() {
        int count = indent;
        string pad = "";
        // Adds four spaces per indent level, so indent 0 gives no padding and indent 2 gives eight
        // spaces.
        while (count-- != 0) {
          pad += "    ";
        }
        // The name is left-aligned in 70 columns and the cursor in 5. eCursorLoc.none is printed
        // as the word "none", followed by the element's short attribute string.
        return sprintf("{0, -70} {1,-5}   {2}",
          pad + _this.NamedPtr(),
          _whichCursor == eCursorLoc.none ? "none" : _whichCursor.ToString(),
          _this._myAttr.ToStringSmall());
      }
    }

    /// <summary>
    /// A note shape built from left, top, right and bottom corners, an optional end-point corner,
    /// and a free active point.
    /// </summary>
    public class NoteShape {
      MyPoint ___activePt;
      NoteShape_corner ___endPt;
      NoteShape_corner __left;
      NoteShape_corner __top;
      NoteShape_corner __right;
      NoteShape_corner __bottom;

      public string namedPtr {
        get { return AddLeading_("NS_", myInstance); }
      }
      /// <summary>
      /// The initializer takes the current class_instance and then increments it, so every
      /// NoteShape uses up a number even when a constructor later replaces myInstance.
      /// </summary>
      public int myInstance = class_instance++;

      public NoteShape(eNoteType _type, NoteShape_corner _left, NoteShape_corner _top, NoteShape_corner _right, NoteShape_corner _bottom, int NS_instance) {
        // This overload and the next differ only in the end point; this one passes null.
        makeNoteShape(_type, _left, _top, _right, _bottom, null, NS_instance);
      }
      public NoteShape(eNoteType _type, NoteShape_corner _left, NoteShape_corner _top, NoteShape_corner _right, NoteShape_corner _bottom, NoteShape_corner _endPt, int NS_instance) {
        makeNoteShape(_type, _left, _top, _right, _bottom, _endPt, NS_instance);
      }
      /// <summary>
      /// Builds new corners around the given MyBase elements. An instance of 0 means the shape's
      /// own myInstance is used, and all four corners share that number.
      /// </summary>
      public NoteShape(eNoteType _type, MyBase _left, MyBase _top, MyBase _right, MyBase _bottom, int instance = 0) {
        if (instance == 0) {
          instance = myInstance;
        }
        left   = new NoteShape_corner(_type, eNoteWhich.eLeft,   instance, _left);
        top    = new NoteShape_corner(_type, eNoteWhich.eTop,    instance, _top);
        right  = new NoteShape_corner(_type, eNoteWhich.eRight,  instance, _right);
        bottom = new NoteShape_corner(_type, eNoteWhich.eBottom, instance, _bottom);
      }
      public NoteShape(eNoteType _type, MyBase _downOn, MyPoint _pt) {
        // In a new object endPt is still null, so an eEndPt corner is always created here for
        // _downOn.
        if (endPt == null) {
          endPt = new NoteShape_corner(_type, eNoteWhich.eEndPt, myInstance, _downOn);
        }
        activePt = _pt;
      }

      /// <summary>
      /// Overwrites the automatic instance number with NS_instance and raises class_instance to at
      /// least NS_instance + 1, so later automatic numbers skip it. For example, with
      /// class_instance at 3 and NS_instance 7, the counter becomes 8.
      /// </summary>
      public void makeNoteShape(eNoteType _type, NoteShape_corner _left, NoteShape_corner _top, NoteShape_corner _right, NoteShape_corner _bottom, NoteShape_corner _endPt, int NS_instance) {
        myInstance = NS_instance;
        left = _left;
        top = _top;
        right = _right;
        bottom = _bottom;
        endPt = _endPt;
        class_instance = Math.Max(class_instance, NS_instance + 1);
      }

      /// <summary>
      /// Takes the left corner's type first, then the end point's, and falls back to eRectangle
      /// when both are null.
      /// </summary>
      public eNoteType type {
        get {
          if (left != null) {
            return left.type;
          }
          if (endPt != null) {
            return endPt.type;
          }
          return eNoteType.eRectangle;
        }
      }

      public MyPoint activePt {
        get { return ___activePt; }
        set {
          // Each corner setter logs only when APP.Debug_NoteShapes is on and the value is
          // non-null, so clearing a slot to null is never logged.
          if (APP.Debug_NoteShapes && value != null) {
            DPrint_whereFrom($"{namedPtr}   set corner  activePt << {value?.ToString()}");
          }
          ___activePt = value;
        }
      }
      public NoteShape_corner endPt {
        get { return ___endPt; }
        set {
          if (APP.Debug_NoteShapes && value != null) {
            DPrint_whereFrom($"{namedPtr}   set corner endPt    << {value?.namedPtr}");
          }
          ___endPt = value;
        }
      }
      public NoteShape_corner left {
        get { return __left; }
        set {
          if (APP.Debug_NoteShapes && value != null) {
            DPrint_whereFrom($"{namedPtr}   set corner left     << {value?.namedPtr}");
          }
          __left = value;
        }
      }
      public NoteShape_corner top {
        get { return __top; }
        set {
          if (APP.Debug_NoteShapes && value != null) {
            DPrint_whereFrom($"{namedPtr}   set corner top      << {value?.namedPtr}");
          }
          __top = value;
        }
      }
      public NoteShape_corner right {
        get { return __right; }
        set {
          if (APP.Debug_NoteShapes && value != null) {
            DPrint_whereFrom($"{namedPtr}   set corner right    << {value?.namedPtr}");
          }
          __right = value;
        }
      }
      public NoteShape_corner bottom {
        get { return __bottom; }
        set {
          if (APP.Debug_NoteShapes && value != null) {
            DPrint_whereFrom($"{namedPtr}   set corner bottom   << {value?.namedPtr}");
          }
          __bottom = value;
        }
      }

      public string ToString() {
        // The null-conditional accesses let a missing corner or point print as an empty field.
        return sprintf("{0}  {1}    {2}   {3}   {4}   {5}   {6}   {7}",
          namedPtr, type, left?.namedPtr, top?.namedPtr, right?.namedPtr, bottom?.namedPtr, endPt?.namedPtr, activePt?.ToString());
      }

      /// <summary>
      /// Starts at 1 and only grows, so 0 is never handed out automatically and can act as the "use
      /// my own number" value in the MyBase-based constructor.
      /// </summary>
      public static int class_instance = 1;
    }

    /// <summary>
    /// One anchor of a note shape: which slot it fills, the shape's type and instance number, and
    /// the MyBase it is attached to.
    /// </summary>
    public class NoteShape_corner {
      public int myInstance_forNamedPtr;
      public eNoteType ___type;
      public eNoteWhich which;
      public int NS_instance;
      MyBase __theMB;

      public string namedPtr {
        // Combines the instance, getAttr and the element name. When theMB is null, the final part
        // is empty.
        get { return AddLeading_("NSC_", myInstance_forNamedPtr) + "___" + getAttr() + "___" + theMB?.namedPtr; }
      }

      public NoteShape_corner(eNoteType _type, eNoteWhich _which, int _instance, MyBase mb) {
        myInstance_forNamedPtr = _instance;
        // Type is assigned before theMB, so a log from the type setter shows the name without its
        // MyBase part.
        type = _type;
        which = _which;
        // Both instance fields receive the same value.
        NS_instance = _instance;
        theMB = mb;
        if (APP.Debug_NoteShapes) {
          DPrint_whereFrom($"{namedPtr}   NoteShape_corner( {mb?.namedPtr} )");
        }
      }

      public eNoteType type {
        get { return ___type; }
        set {
          // Setting eLine always logs, whether or not APP.Debug_NoteShapes is on.
          if (value == eNoteType.eLine) {
            DPrint_whereFrom($"{namedPtr}   Setting: {value}");
          }
          ___type = value;
        }
      }

      public MyBase theMB {
        get { return __theMB; }
        set { __theMB = value; }
      }

      public string getAttr() {
        // Produces "NS@type-instance-which" from the enum integer values. For example, eLine (8),
        // instance 5 and eTop (1) give "NS@8-5-1".
        return "NS@" + ((int)type).ToString() + "-" + NS_instance.ToString() + "-" + ((int)which).ToString();
      }

      public string ToString() {
        return sprintf("{0} {1}[ {2} ]   {3}     {4}     {5}",
          namedPtr, type, NS_instance, getAttr(), theMB?.namedPtr, which);
      }
    }

    /// <summary>
    /// Records a drawing step for a MyBase, with an optional rectangle and color. A null color
    /// becomes black.
    /// </summary>
    public class DoLast {
      public MyBase _myBase;
      public MyRectangle _rect;
      public eDoLast _doLast;
      public MyColor _color;

      public DoLast(MyBase mb, eDoLast eDo, MyColor color = null, MyRectangle r = null) {
        _myBase = mb;
        _rect = r;
        _doLast = eDo;
        if (color == null) {
          color = MyColors.Black;
        }
        _color = color;
      }

      public enum eDoLast {
        eBorder,
        eBorderRect,
        eBorderAll,
        eBorderAllNoBottom,
        eBorderAllNoTop,
        eBorderThick,
        eBorderTopBottom,
        eBorderTop,
        eBorderBottom,
        eBorderLeft,
        eBorderRight,
        eCursor,
        eIcon_Scroll,
      }
    }

    public class PointPair {
      public MyPoint pt0;
      public MyPoint pt1;
      public int lineWidth;
      public MyColor color;
      public bool continous;

      public PointPair(MyPoint p0, MyPoint p1, int width = 0, MyColor _color = null) {
        // Each point is built as a new MyPoint from the given one.
        pt0 = new MyPoint(p0);
        pt1 = new MyPoint(p1);
        // A width of zero or less leaves lineWidth at 0, and the color may stay null; the other
        // constructor sets kDef_Shape_LineWidth and black instead.
        if (width > 0) {
          lineWidth = width;
        }
        color = _color;
      }
      public PointPair(MyPoint p0, MyPoint p1, bool _continous) {
        continous = _continous;
        pt0 = new MyPoint(p0);
        pt1 = new MyPoint(p1);
        lineWidth = kDef_Shape_LineWidth;
        color = MyColors.Black;
      }

      public string ToString() {
        return sprintf("{0}  -->> {1}", pt0.ToString(), pt1.ToString());
      }
    }

    public enum eDrawMode_Shape {
      none,
      eArc,
      eArcCircle,
      eLine,
      eRect,
      eCircle,
      eUnitCircle,
      eEllipse,
      ePoint,
      eSquare,
      eTri_R,
      eTri_R3060,
      eTri_Eq,
      eTri_Adj,
      eAngle_Adj,
      eRect_Adj,
      ePoly_Hex,
      ePoly_Pent,
      ePoly_Oct,
      eImage,
      eProtractor,
      eTextBox,
      eFreeDraw,
      eGrid,
      eParentRectangle,
    }

    /// <summary>
    /// The members are powers of two starting at 2, so each can be combined. The group values are
    /// start = 14, end = 112 and both = 896.
    /// </summary>
    [Flags]
    public enum eEndType {
      none = 0,
      start_arrow_0 = 2,
      start_arrow_1 = 4,
      start_arrow_2 = 8,
      end_arrow_0 = 16,
      end_arrow_1 = 32,
      end_arrow_2 = 64,
      both_arrow_0 = 128,
      both_arrow_1 = 256,
      both_arrow_2 = 512,
      start = start_arrow_0 | start_arrow_1 | start_arrow_2,
      end = end_arrow_0 | end_arrow_1 | end_arrow_2,
      both = both_arrow_0 | both_arrow_1 | both_arrow_2,
    }

    public enum eMathType {
      none,
      eEmpty,
      eLeftBrace,
      eRightBrace,
      eDelimiter,
      eNumber,
      eVariable,
      eFunction,
      eOperator,
      eSign,
      eInternal_Mrow,
      eInternal,
      eFraction,
      eNumerator,
      eDenominator,
      eRadican,
      eRadical,
      eSuperscript,
      eSubscript,
    }

    public enum eNodeOperator {
      none,
      ePlus,
      eMinus,
      eSubtract,
      eExp,
      eFrac,
      eStacked,
      eSqrt,
      eSup,
      eSub,
      eSubSup,
      eMRoot,
      eTable,
      eMult,
      eFunc,
      eDivide,
      eIntegral,
      eSum,
      eLog,
      eTrig,
      eTrigInverse,
      eSeparator,
    }

    /// <summary>
    /// Read through NoteShape_corner.type; eRectangle is the fallback that NoteShape.type reports
    /// when it has no corners.
    /// </summary>
    public enum eNoteType {
      eBrackTop,
      eBrackBot,
      eBrackTop_leader,
      eBrackBot_leader,
      eEllipse,
      eEllipse_leader,
      eRectangle_leader,
      eRectangle,
      eLine,
      eLine_arrow,
      eLine_arrows,
      eLine_arc,
      eLine_arc1,
      eLine_dash,
      eLine_dash_arrow,
      eLine_dash_arrows,
      eLineBot,
    }

    /// <summary>
    /// Names the slot a NoteShape_corner fills in its NoteShape. These values also appear as the
    /// last number in getAttr.
    /// </summary>
    public enum eNoteWhich {
      eLeft,
      eTop,
      eRight,
      eBottom,
      eEndPt,
    }

    public enum eSelectType {
      deleted,
      selected,
      replaced,
      copied,
      highlight,
    }

    public enum eShapeCursor {
      topLeft,
      topRight,
      bottomLeft,
      bottomRight,
      lineStart,
      lineEnd,
      vertLineTop,
      vertLineBot,
      corner,
      moveMe,
      moveMe_fixed,
      moveMe_topLeft,
      moveMe_topRight,
      rotate,
      flipHorz,
    }
  }
}
