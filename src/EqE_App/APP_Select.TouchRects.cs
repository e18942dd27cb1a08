/*
 * Handles touch and drag input inside the static APP class. It decides which side of a cell a
 * touch lands on, sends a Timer event into the drag state machine once per step while a drag is
 * paused, and builds and places the operation menu. It also keeps touch, selection and button
 * geometry in lazily created get_set wrappers, pastes clipboard content at the current drag
 * target, and finds open file pages among the children of UserSpace_VS. Paste_At reads DD__ target
 * state set elsewhere and branches on DD__Target_Type. setRect_MouseMove also writes the two
 * selection corners that SelectionRect_visible reads.
 */
using static DebugStuff.Global;
using static DebugStuff.MyDebug;
namespace EqE_App;
using System;
using System.Collections.Generic;
using System.Linq;
using DebugStuff;
using System.Runtime.InteropServices;
using System.Drawing.Text;
using MathNet.Numerics;
using System.Runtime.CompilerServices;


// -- Make public so the MAUI and WPG projects can see it.
public static partial class APP
{
  /// <summary>
  /// Returns Left or Right for a touch. For example, a cell at myX=100 touched at X=115 gives a
  /// local X of 15; if it is a right cell, 15 &lt; 20 chooses Left. Any other case keeps the Right
  /// default.
  /// </summary>
  public static eCursorLoc getCellSideTouched(string indent, MyStack cell, MyPoint rel_pt_out)
  {
    // Subtracting the cell origin gives the touch in the same frame as the fixed 20 threshold and
    // as the first child's myX used below.
    MyPoint inCellPt = new MyPoint(rel_pt_out.X - cell.myX, rel_pt_out.Y - cell.myY);
    if (DD__Debug)
    {
      MyDebug.DPrint(sprintf("{0}cell: {1}     pt: {2} ", indent, cell.NamedPtr(), inCellPt.ToString()));
    }
    // Right is the default, so non-cell stacks with no children, and cells that match neither
    // branch, always report Right.
    eCursorLoc side = eCursorLoc.Right;
    if (cell is MyCell theCell)
    {
      // In a right cell, only the leftmost 20 units count as Left. A cell that is both right and
      // left but touched at X >= 20 falls through to the first-child test.
      if (theCell.isRightCell && inCellPt.X < 20)
      {
        side = eCursorLoc.Left;
      }
      else if (theCell.isLeftCell && cell.ChildFirst() != null)
      {
        if (inCellPt.X < cell.ChildFirst().myX)
        {
          side = eCursorLoc.Left;
        }
      }
    }
    else if (cell.ChildFirst() != null)
    {
      if (inCellPt.X < cell.ChildFirst().myX)
      {
        side = eCursorLoc.Left;
      }
    }
    return side;
  }

  // ==============================================================================================
  //
  //   DD__  Drag Diagram
  //


  static public bool DD__Stopped(string indent, MyPoint atPt, int delta_ms)
  {
    // Integer division turns the elapsed pause into whole steps. If DD__delta_inc_ms were 500,
    // calls at 1200 ms and 1400 ms both give step 2, so only the first of them sends a Timer event
    // to DD__ProcessState.
    try
    {
      DD__TimeStopped_delta = (delta_ms / DD__delta_inc_ms);
      if (Debug_Timers)
      {
        MyDebug.DPrint(sprintf("{0}DD__State: '{1}'   dragging stopped for {2} ms  at: {3}   APP.DD__TimeStopped_delta: {4}    APP.DD__TimeStopped_delta__last: {5}", indent, DD__getState, delta_ms, atPt.ToString(), DD__TimeStopped_delta, DD__TimeStopped_delta__last));
      }
      // The Timer event fires once each time the step count crosses a boundary, not on every timer
      // tick.
      if (DD__TimeStopped_delta != DD__TimeStopped_delta__last) // still in the same state, do nothing until we change
      {
        if (DD__Debug) MyDebug.DPrint(sprintf("{0}DD__State: {1}       dragging  stopped for {2} sec  at: {3}", indent, DD__getState, DD__TimeStopped_delta, atPt?.ToString()));
        eKeyBehavior keyBehavior;
        MyBase ebx_View;
        // The keyBehavior and ebx_View outputs are discarded; only the state change inside
        // DD__ProcessState matters here.
        DD__ProcessState(indent, eDD__Event.Timer, atPt, out keyBehavior, null, out ebx_View, 0, false, false);
      }
      else
      {
        if (Debug_Timers) MyDebug.DPrint(sprintf("{0}DD__State: '{1}'   do nothing ", indent, DD__getState));
      }
      // The last step is updated on both branches, so the next call compares against this one.
      DD__TimeStopped_delta__last = DD__TimeStopped_delta;
    }
    catch (Exception ex)
    {
      Global.DumpException(ex, "");
    }
    // The return value is always false, even after an exception has been dumped.
    return false;
  }


  /// <summary>
  /// Puts a drawn item above and to the left of the last pan touch, with a 20-unit margin. For
  /// example, a touch at (300,400) and a size of 100x50 give (180,330).
  /// </summary>
  public static MyPoint getMoveToPtForDrawing(MySize size)
  {
    MyPoint actualRight = new MyPoint(LastPanTouch_Pt);
    actualRight.X -= size.Width + 20;
    actualRight.Y -= size.Height + 20;
    MyPoint usePt = new MyPoint(actualRight);
    if (Debug_EqEditTouches)
    {
      DPrint(sprintf("{0} LastPanTouch_Pt: {1}     usePt: {2}",
        "", LastPanTouch_Pt?.ToString(), usePt.ToString()));
    }
    return usePt;
  }

  /// <summary>
  /// Returns true only after a menu has been created and placed. It returns false with no
  /// OpMenu_List, or when the current selections include non-cell objects; that check runs before
  /// anything is created.
  /// </summary>
  public static bool buildOpMenu(string indent, bool fromRightClk, bool reopening, MyPage page, bool centered, bool debug_this)
  {
    bool built = false;
    MyDebug.DPrint(sprintf("{0}HERE: DD__TT_List  {1}", indent, OpMenu_List?.Count));
    if (OpMenu_List != null)
    {
      MyDebug.DPrint(sprintf("{0}new DD__DiagToDrag  {1}", indent, Dynamics.NamedPtr(OpMenu_List)));
      bool noSelections;
      bool nonCellSelections = false;
      // DD__haveSelections fills nonCellSelections by ref, and its return value decides whether
      // the new menu is built with noSelections set.
      if (DD__haveSelections(indent, null, ref nonCellSelections))
      {
        noSelections = false;
      }
      else
      {
        noSelections = true;
      }
      if (nonCellSelections)
      {
        MyDebug.DPrint(sprintf("{0}nonCell selections, don't open OpMenu", indent));
        return false;
      }
      // Page selections are marked as copied before the menu is built; with a null page this step
      // is skipped.
      page?.ChgSelectArray_2_Copied(indent);
      DD__OpMenu_Diag = new MyOp(indent, "OpMenu", noSelections);
      DD__OpMenu_Diag._myBackgroundColor = MyColors.Red;
      built = true;
      MyDebug.DPrint(sprintf("{0}{1} created ", indent, DD__OpMenu_Diag.namedPtr));
      DD__setIgnoreTouchUp(indent, true);
      // When reopening, the menus already shown stay on; otherwise every menu is turned off first,
      // without a refresh.
      if (!reopening)
      {
        AllMenus_Off_noRefresh(indent);
      }
      if (DD__OpMenu_Diag == null)
      {
        return false;
      }
      // The dialog is first shown at x 0, just below the grab bar, aligned center and bottom.
      // FinishSetup runs after that, so calc_X_location works on the set-up menu.
      MyPoint startPt = new MyPoint(0, SysConst.kDef_GrabBar_Height);
      Dialog_On(indent, UserSpace_VS, DD__OpMenu_Diag, startPt, eHorzAlign.Center, eVertAlign.Bottom, false);
      MyDebug.DPrint(sprintf("{0}{1} created      {2}", indent, DD__OpMenu_Diag.namedPtr, DD__OpMenu_Diag.Get_myView_Stk(false)?.namedPtr));
      DD__OpMenu_Diag.FinishSetup(indent);
      MyPoint movePt = new MyPoint(DD__OpMenu_Diag.calc_X_location(), startPt.Y);
      // Centered placement overrides both coordinates. For example, a 1000-wide UserSpace_VS and a
      // 400-wide menu give x 300, with y fixed at 100.
      if (centered)
      {
        movePt.X = (UserSpace_VS.myW - DD__OpMenu_Diag.myW) / 2;
        movePt.Y = 100;
      }
      if (DD__OpMenu_Diag != null)
      {
        Page_MyMove(indent, DD__OpMenu_Diag, movePt, null, false, false);
      }
      else if (DD__Debug)
      {
        MyDebug.DPrint(sprintf("{0}DD__    nothing to drag or no past touch", indent));
      }
    }
    return built;
  }

  /// <summary>
  /// Each wrapper in this file is created on first access, so its getter never returns null.
  /// Clearing the backing field makes the next access build a new wrapper.
  /// </summary>
  static public get_set<MyRectangle> ___Rect_MouseMove
  {
    get
    {
      if (this___Rect_MouseMove == null)
      {
        this___Rect_MouseMove = new get_set<MyRectangle>(false);
      }
      return this___Rect_MouseMove;
    }
  }
  static public MyRectangle Rect_MouseMove { get { return ___Rect_MouseMove.get; } }
  /// <summary>
  /// A non-null rectangle also copies its corners into the selection-rectangle corners, which makes
  /// SelectionRect_visible true. Passing null leaves the corners as they were.
  /// </summary>
  static public MyRectangle setRect_MouseMove(string indent, MyRectangle t = null)
  {
    ___Rect_MouseMove.set(indent, t, false);
    if (t != null)
    {
      setselectionRect_TopLt(indent, Rect_MouseMove?.TopLeft);
      setselectionRect_BotRt(indent, Rect_MouseMove?.BottomRight);
    }
    return Rect_MouseMove;
  }

  static public get_set<eShowTouchType> ___ShowTouchPt_mod
  {
    get
    {
      if (this___ShowTouchPt_mod == null)
      {
        this___ShowTouchPt_mod = new get_set<eShowTouchType>();
      }
      return this___ShowTouchPt_mod;
    }
  }
  static public eShowTouchType ShowTouchPt_mod { get { return ___ShowTouchPt_mod.get; } }
  /// <summary>
  /// With no argument, the mode is set back to eNormal.
  /// </summary>
  static public eShowTouchType setShowTouchPt_mod(string indent, eShowTouchType t = eShowTouchType.eNormal)
  {
    return ___ShowTouchPt_mod.set(indent, t, true);
  }


  static public get_set<MyPoint> ___ShowTouchPt
  {
    get
    {
      if (this___ShowTouchPt == null)
      {
        this___ShowTouchPt = new get_set<MyPoint>();
      }
      return this___ShowTouchPt;
    }
  }
  static public MyPoint ShowTouchPt { get { return ___ShowTouchPt.get; } }
  /// <summary>
  /// With no argument, null is stored as the shown touch point.
  /// </summary>
  static public MyPoint setShowTouchPt(string indent, MyPoint t = null)
  {
    return ___ShowTouchPt.set(indent, t, true);
  }


  /// <summary>
  /// The selection rectangle counts as visible only while both corners are non-null.
  /// </summary>
  public static bool SelectionRect_visible { get { return selectionRect_TopLt != null && selectionRect_BotRt != null; } }
  static public get_set<MyPoint> ___selectionRect_TopLt
  {
    get
    {
      if (this___selectionRect_TopLt == null)
      {
        this___selectionRect_TopLt = new get_set<MyPoint>(false);
      }
      return this___selectionRect_TopLt;
    }
  }
  static public MyPoint selectionRect_TopLt { get { return ___selectionRect_TopLt.get; } }
  static public MyPoint setselectionRect_TopLt(string indent, MyPoint t = null)
  {
    return ___selectionRect_TopLt.set(indent, t, true);
  }


  static public get_set<MyPoint> ___selectionRect_BotRt
  {
    get
    {
      if (this___selectionRect_BotRt == null)
      {
        this___selectionRect_BotRt = new get_set<MyPoint>(false);
      }
      return this___selectionRect_BotRt;
    }
  }
  static public MyPoint selectionRect_BotRt { get { return ___selectionRect_BotRt.get; } }
  static public MyPoint setselectionRect_BotRt(string indent, MyPoint t = null)
  {
    return ___selectionRect_BotRt.set(indent, t, true);
  }
  /// <summary>
  /// Discards both corner wrappers instead of setting their values. The next read recreates them
  /// through the lazy getters above.
  /// </summary>
  public static void clrSelRect_TopBottom(string indent)
  {
    this___selectionRect_TopLt = null;
    this___selectionRect_BotRt = null;
  }

  /// <summary>
  /// Holds the rectangles of the top-left and bottom-right buttons; both setters accept null.
  /// </summary>
  static public get_set<MyRectangle> ___Rect_TL_Button
  {
    get
    {
      if (this___Rect_TL_Button == null)
      {
        this___Rect_TL_Button = new get_set<MyRectangle>();
      }
      return this___Rect_TL_Button;
    }
  }
  static public MyRectangle Rect_TL_Button { get { return ___Rect_TL_Button.get; } }
  static public MyRectangle setRect_TL_Button(string indent, MyRectangle t = null)
  {
    return ___Rect_TL_Button.set(indent, t, false);
  }



  static public get_set<MyRectangle> ___Rect_BR_Button
  {
    get
    {
      if (this___Rect_BR_Button == null)
      {
        this___Rect_BR_Button = new get_set<MyRectangle>();
      }
      return this___Rect_BR_Button;
    }
  }
  static public MyRectangle Rect_BR_Button { get { return ___Rect_BR_Button.get; } }
  static public MyRectangle setRect_BR_Button(string indent, MyRectangle t = null)
  {
    return ___Rect_BR_Button.set(indent, t, false);
  }


  /// <summary>
  /// Stores the previous mouse-move rectangle apart from Rect_MouseMove; nothing in this file
  /// compares the two.
  /// </summary>
  static public get_set<MyRectangle> ___lastRect_MouseMove
  {
    get
    {
      if (this___lastRect_MouseMove == null)
      {
        this___lastRect_MouseMove = new get_set<MyRectangle>();
      }
      return this___lastRect_MouseMove;
    }
  }
  static public MyRectangle lastRect_MouseMove { get { return ___lastRect_MouseMove.get; } }
  static public MyRectangle setlastRect_MouseMove(string indent, MyRectangle t = null)
  {
    return ___lastRect_MouseMove.set(indent, t, false);
  }

  /// <summary>
  /// getMoveToPtForDrawing places new drawings relative to this point.
  /// </summary>
  static public get_set<MyPoint> ___LastPanTouch_Pt
  {
    get
    {
      if (this___LastPanTouch_Pt == null)
      {
        this___LastPanTouch_Pt = new get_set<MyPoint>();
      }
      return this___LastPanTouch_Pt;
    }
  } 
  static public MyPoint LastPanTouch_Pt { get { return ___LastPanTouch_Pt.get; } }
  static public MyPoint setLastPanTouch_Pt(string indent, MyPoint t = null)
  {
    return ___LastPanTouch_Pt.set(indent, t, true);
  }
  // clean up for table of MyLists in MyBases
  public static void cleanUpSelectionList(string indent, MyLinkedList<MyLinkedList<MyBase>> list)
  {
    // Iterates over a snapshot of the outer list and passes each inner list to the overload below;
    // the outer list itself is not changed.
    if (isValid(list))
    {
      DPrint(sprintf("{0}=================================================================================== ", indent));
      foreach (MyLinkedList<MyBase> inner in list.ToArray())
      {
        DPrint(sprintf("{0}=================================================================================== ", indent));
        cleanUpSelectionList(indent, inner);
        DPrint(sprintf("{0}=================================================================================== ", indent));
      }
      DPrint(sprintf("{0}=================================================================================== ", indent));
    }
  }
  public static void cleanUpSelectionList(string indent, MyLinkedList<MyBase> inner)
  {
    // Removes rows, cells, labels and row comments from one selection list. All other objects stay
    // in the list.
    if (isValid(inner, 1))
    {
      // A ToArray snapshot is iterated so that Remove does not change the collection being
      // enumerated.
      foreach (MyBase selObj in inner.ToArray())
      {
        if (selObj is MyEqRow) inner.Remove(selObj);
        if (selObj is MyCell) inner.Remove(selObj);
        if (selObj is MyEqLabel) inner.Remove(selObj);
        if (selObj is MyEqRowCmt) inner.Remove(selObj);
        // The count is logged after any removal, so it shows the size left after this object.
        DPrint(sprintf("{0}target_nestedList.Count  {1}    DD__SelectionList:  {2} ", indent, inner.Count, selObj.namedPtr));
      }
    }
  }

  /// <summary>
  /// Does nothing but log when the target page is null. pasted_textBox becomes true only in the
  /// text-box/graph-grid and Drawing cases. Exceptions are dumped without asserting.
  /// </summary>
  public static void Paste_At(string indent, bool fromPasteMenu, bool deleteSource, bool redLineSource, out bool pasted_textBox, bool shifted, bool ctrlDown)
  {
    pasted_textBox = false;
    try
    {
      bool debug_this = true;
      //  Add to the X-stack
      if (DD__Target_Info.Page != null)
      {
        switch (DD__Target_Type)
        {
          case APP.eDD__Target_Type.DrwTxtBox:
          case APP.eDD__Target_Type.DrwGraphGrid:
            {
              if (debug_this) MyDebug.DPrint_eyeCatcher(sprintf("{0}Pasting into selection List    ", indent));
              string insertAt = "";
              // The XML is chosen by flag priority: row, then left cell, then right cell, then a
              // whole equation. An invalid result falls back to the Comment form.
              if (DD__OPMenu_Doing_row)
              {
                insertAt = DD__TT_OpMenu.OpMenuXml_forPaste_Comment(indent, MyOp.eOp.Equation_row);
              }
              else if (DD__OPMenu_Doing_cell_lt)
              {
                insertAt = DD__TT_OpMenu.OpMenuXml_forPaste_Comment(indent, MyOp.eOp.Equation_lt);
              }
              else if (DD__OPMenu_Doing_cell_rt)
              {
                insertAt = DD__TT_OpMenu.OpMenuXml_forPaste_Comment(indent, MyOp.eOp.Equation_rt);
              }
              else
              {
                insertAt = DD__TT_OpMenu.OpMenuXml_forPaste_Comment(indent, MyOp.eOp.Equation);
              }
              if (!isValid(insertAt))
              {
                insertAt = DD__TT_OpMenu.OpMenuXml_forPaste_Comment(indent, MyOp.eOp.Comment);
              }
              // extend If Selection. May have different root element name
              insertAt = ML.StripElementOuter(indent, insertAt, "mrow");
              insertAt = ML.StripElementOuter(indent, insertAt, "mrow_wrapper");
              insertAt = ML.my_textfield(insertAt, "");

              MyPage page = DD__Target_Info.Page;
              MyBase theInsert = null;
              // A graph grid gets the new equation with its next colour number. A null result
              // shows a message box, and no graph is computed.
              if (DD__Target_Type == APP.eDD__Target_Type.DrwGraphGrid)
              {
                MyDrawnShape gridShape = DD__Target_GraphGrid;
                int colorNum = MyDrawnShape.getNexGridEqColorNum(indent, gridShape);
                MyDrawnShape.MyGraphEq new_grapheq = gridShape.graphEq_List__Add(indent, insertAt, colorNum, 2);
                if (new_grapheq == null)
                {
                  SendMsgBox_OK(indent, "Invalid equation", "Possible SW bug");
                }
                else
                {
                  new_grapheq.CalcGraph(indent);
                  gridShape.syncShapeAttrs(indent);   // the grid's xml carries the new equation
                }
                // The grid target, all clipboards and the source's copied marks are cleared after a
                // graph paste, so a second paste does not reach the same grid or take the same row.
                DD__setTarget_GraphGrid(indent, null);
                Clr_AllClipBoards_xml(indent, true);
                DD__Source.Page?.ForceClrIsCopied_recur(indent);
                AllMenus_Off(indent);
              }
              else
              {
                // The insert point is chosen in this order: ActiveNode, then New_ActiveNode, then
                // the child node of the target text box.
                if (ActiveNode != null)
                {
                  theInsert = ActiveNode;
                }
                else
                {
                  if (New_ActiveNode != null)
                  {
                    theInsert = (MyBase)New_ActiveNode;
                  }
                }
                if (theInsert == null)
                {
                  if (DD__Target_DrwTextBox != null) theInsert = DD__Target_DrwTextBox.GetChild_myNode();
                }
                if (theInsert != null)
                {
                  setActiveNode(indent, theInsert);
                  // A cursor is set only when none exists: Box on an empty box, otherwise Right,
                  // so InsertAtCursor has a position to insert at.
                  if (theInsert.WhichCursor == eCursorLoc.None)
                  {
                    if (theInsert.isEmptyBox)
                    {
                      theInsert.WhichCursor = eCursorLoc.Box;
                    }
                    else
                    {
                      theInsert.WhichCursor = eCursorLoc.Right;
                    }
                  }
                  ML.MakeFromXml(indent, insertAt);
                  // The nodes built from insertAt are inserted at the cursor of theInsert.
                  InsertAtCursor(indent, ML.MakeFromXml(indent, insertAt), theInsert, true);
                }
              }
              // After either sub-path, the page is autosaved and its view laid out again, and the
              // paste is reported through pasted_textBox.
              DoAutoSave_Local(indent);
              if (page != null)
              {
                page.Get_myView_Stk(false).CalcSizeLayout(indent, eDebug.Turn_Off);
              }
              pasted_textBox = true;
              AllMenus_Off(indent);
              break;
            }
          // Unlike the text-box case, this uses OpMenuXml_forPaste with true. The text field
          // becomes a shape inserted into the target drawing at DD__SavedRelativePt.
          case APP.eDD__Target_Type.Drawing:
            {
              if (debug_this)
                MyDebug.DPrint_eyeCatcher(sprintf("{0}Pasting into selection List    ", indent));
              string insertAt = "";
              if (DD__OPMenu_Doing_row)
              {
                insertAt = DD__TT_OpMenu.OpMenuXml_forPaste(indent, MyOp.eOp.Equation_row, true);
              }
              else if (DD__OPMenu_Doing_cell_lt)
              {
                insertAt = DD__TT_OpMenu.OpMenuXml_forPaste(indent, MyOp.eOp.Equation_lt, true);
              }
              else if (DD__OPMenu_Doing_cell_rt)
              {
                insertAt = DD__TT_OpMenu.OpMenuXml_forPaste(indent, MyOp.eOp.Equation_rt, true);
              }
              else
              {
                insertAt = DD__TT_OpMenu.OpMenuXml_forPaste(indent, MyOp.eOp.Equation, true); // turnOffCursor
              }
              if (!isValid(insertAt))
              {
                insertAt = DD__TT_OpMenu.OpMenuXml_forPaste(indent, MyOp.eOp.Comment, true);
              }
              // extend If Selection. May have different root element name
              insertAt = ML.StripElementOuter(indent, insertAt, "mrow");
              insertAt = ML.StripElementOuter(indent, insertAt, "mrow_wrapper");
              insertAt = ML.my_textfield(insertAt, "");
              //   insert in the Drawing.MyDrawElements, and then make a TextBox rather than the MyEqRowDrw
              //   get the Target_TextBox in DrawingForm and its parent so we can redraw
              MyPage page = DD__Target_Info.Page;
              bool showTail = true;


              MyDrawnShape EqRowDrw;
              MyForms.Form_Editor.insertShape(indent,
                ML.makeShape_textField(insertAt, false),
                DD__Target_EqRowDrw.Drawing,
                DD__SavedRelativePt, out EqRowDrw, ctrlDown, shifted, showTail);

              // The menu auto-closes unless both shifted and doShift are true.
              if (!shifted || !doShift) Auto_Close_Menu = true;
              // Redraw the Page so the step shows up now
              if (page != null)
              {
                page.Get_myView_Stk(false).CalcSizeLayout(indent, eDebug.Turn_Off);
              }
              // The page is refreshed so the inserted shape shows at once.
              RefreshMe(indent, page);
              pasted_textBox = true;
              break;
            }
          // This case needs DD__Target_SelList to be non-empty when an op menu exists, because
          // First().First() throws on an empty list; the catch below dumps that.
          case APP.eDD__Target_Type.Selection:
            {
              if (debug_this)
                MyDebug.DPrint_eyeCatcher(sprintf("{0}Pasting into selection List    ", indent));

              if (DD__TT_OpMenu != null)
              {
                DD__TT_OpMenu?.setSeq_Replaced(indent, true);
                DD__TT_OpMenu.Seq.seqSourceMB = DD__Target_SelList.First().First().GetChild_myNode();
                DD__TT_OpMenu?.setSequence(indent, false, false);
              }
              // Rows, cells, labels and row comments are removed from the target lists before
              // DD__ReplaceSelectionAt runs.
              cleanUpSelectionList(indent, DD__Target_SelList);
              Auto_Close_Menu = true;
              MyBase.DD__ReplaceSelectionAt(indent, out _, out _);
              MyPage page = DD__Target_Info.Page;
              if (page != null)
              {
                page.Get_myView_Stk(false).CalcSizeLayout(indent, eDebug.Turn_Off);
              }
              break;
            }
          // onEmptyBox_second can be true only when the target is an empty box whose own cell is
          // also empty.
          case APP.eDD__Target_Type.MB:
            {
              if (debug_this)
                MyDebug.DPrint_eyeCatcher(sprintf("{0}Pasting MB    ", indent));
              bool onEmptyBox_first = false;
              bool onEmptyBox_second = false;
              if (DD__Target_MB != null)
              {
                if (DD__Target_MB.isEmptyBox)
                {
                  onEmptyBox_first = true;
                  MyCell theCell = DD__Target_MB.Get_myCell(false);
                  // Defect in MMLEQ/EqEdit where we added wrong first equation, see doc
                  //    FirstEq_2__OnEmtpyFile
                  onEmptyBox_second = (theCell != null && theCell.isEmpty);
                }
              }
              DD__TT_OpMenu?.setSequence(indent, onEmptyBox_first, onEmptyBox_second);
              // DD__ state is cleared only when the insert reports success.
              MyBase.DD__InsertAt_MB(indent, DD__Target_MB, out bool inserted, fromPasteMenu, shifted, ctrlDown);// Does the replace or the copy
              if (inserted)
              {
                DD__Clear(indent);
              }
              break;
            }
          // With deleteSource or redLineSource, both cells are replaced. Otherwise the row is
          // pasted at the target row and MB. Nothing happens without a target row.
          case APP.eDD__Target_Type.Row:
            {
              if (debug_this)
                MyDebug.DPrint_eyeCatcher(sprintf("{0}Pasting Row    ", indent));
              MyBase theInsert = DD__Target_Row;
              MyEqRow rr = DD__Target_EqRow;
              MySection target_section = rr?.Get_mySection(false);

              if (theInsert != null)
              {
                DD__TT_OpMenu?.setSequence(indent, false, false);
                DD__TT_OpMenu?.setSeq_xml(indent, "", MyOp.eOp.Equation_row);
                if (deleteSource || redLineSource)
                {
                  MyBase.Replace_LeftCell(indent);
                  MyBase.Replace_RightCell(indent);
                }
                else
                {
                  MyBase.DD__PasteRowAt(indent, DD__Target_Row, DD__Target_MB);
                }
              }
              break;
            }
          // Any target type not handled above triggers an assertion.
          default:
            MyDebug.DoAssert(false, "Must handle all Target_Type's here, got: " + DD__Target_Type.ToString());
            break;
        }
      }
      else
      {
        if (debug_this) MyDebug.DPrint(sprintf("{0}APP.DD__Target.Page is null. B. ", indent));
      }

    }
    catch (Exception ex)
    {
      Global.DumpException_no_Assert(ex, indent);
    }
  }

  /// <summary>
  /// Brings forward the first page dialog whose fileInfo equals fi; if none matches, nothing
  /// happens.
  /// </summary>
  public static void bringFileToFront(string indent, TMA_Cloud.MyFileInfo fi)
  {
    MyPageDiag target = null;
    foreach (MyBase mb in UserSpace_VS.ChildListToArray().ForEach())
    {
      if (mb is MyPageDiag &&
        fi.Equals(mb.fileInfo))
      {
        target = (MyPageDiag)(mb);
        break;
      }
    }
    if (target != null)
    {
      target.BringToFront_Logical(indent, false);
    }
  }
  /// <summary>
  /// We have files already open
  /// </summary>
  /// <param name="indent"></param>
  /// <param name="fi"></param>
  /// <returns></returns>
  public static bool isFileOpen(string indent, TMA_Cloud.MyFileInfo fi)
  {
    // Each child is logged before it is compared, so children after the first match are never
    // logged.
    foreach (MyBase mb in UserSpace_VS.ChildListToArray().ForEach())
    {
      string txt = "";
      if (mb is MyPageDiag)
      {
        txt = ((MyPageDiag)(mb)).getTitle();
      }
      DPrint(sprintf("{0} UserSpace[{1}]  '{2}'   {3}", indent, mb.myIndex, txt, mb.NamedPtr_rect()));
      if (mb is MyPageDiag)
      {
        DPrint(sprintf("{0} {1}  vs.   {2}", indent, fi.ToString(), ((mb.fileInfo != null) ? mb.fileInfo?.ToString() : "--null--")));
        if (fi.Equals(mb.fileInfo))
        {
          return true;
        }
      }
    }
    return false;
  }
  /// <summary>
  /// The caller-info attributes pass the calling member, file and line to DPrint, so the log shows
  /// the caller instead of this method.
  /// </summary>
  public static void Dump_UserSpace(string indent,
          [CallerMemberName] string memberName = "",
          [CallerFilePath] string sourceFilePath = "",
          [CallerLineNumber] int sourceLineNumber = 0)
  {
    foreach (MyBase mb in UserSpace_VS.ChildListToArray().ForEach())
    {
      string txt = "";
      if (mb is MyPageDiag)
      {
        txt = ((MyPageDiag)(mb)).getTitle();
      }
      MyDebug.DPrint(sprintf("{0} UserSpace[{1}]  '{2}'   {3}", indent, mb.myIndex, txt, mb.NamedPtr_rect()), false, memberName, sourceFilePath, sourceLineNumber);
    }
  }
  /// <summary>
  /// Fixed millisecond values, 1000 and 500.
  /// </summary>
  public static int ms_1_sec
  {
    get
    {
      return 1000;
    }
  }
  public static int ms_0p5_sec
  {
    get
    {
      return 500;
    }
  }
  /// <summary>
  /// A button click highlight lasts 500 ms.
  /// </summary>
  static int ButtonClickHighlightTime_ms { get { return APP.ms_0p5_sec; } }
}
