/*
 * Handles caret movement and placement in the document tree, plus the location and drawing helpers
 * the caret and note shapes need. Up/down moves first try the neighbouring line of an enclosing
 * multi-line stack, then the nested-combo helpers, then NextCursor_Row, which walks table matrix
 * cells, rows and sections; if all of these fail the caret stays where it is.
 * AdjustCursorForAllowedSide turns a hit-tested node into one that may hold a caret and sets its
 * WhichCursor side. CalcLoc_Recurse builds an on-screen offset by adding up parent locations. The
 * rest measures and shortens connector lines and draws the cursor and page note shapes.
 */
using MathNet.Numerics;
using System;
using System.Linq;

namespace EqE_App
{
  using DebugStuff;

  public abstract partial class MyBase : MyUniveralBase
  {
    /// <summary>
    /// Moves the caret onto the row that holds ret, keeping the column of cell_org. When cell_org
    /// is non-null, ret is first selected through APP.Set_Selected, and the cast means ret must be
    /// a MyStack. When cell_org is null, ret is returned unchanged and nothing is selected.
    /// </summary>
    public  MyBase setupCursorNewRow(string indent, MyCell cell_org, MyBase ret)
    {
      MyPage page;
      MySection section;
      MyEqRow row;
      MyEqRowCmt comment;
      // Only row and comment are used below; page and section are filled but ignored.
      ret.Get_Parents(indent ,out page, out section, out row, out comment);

      if (cell_org != null)
      {
        APP.Set_Selected(indent, (MyStack)ret, 0, false);
        int cell_index = cell_org.myIndex;
        if (row != null)
        {
          // Column mapping: index 2 gives the Balance cell's node and 3 gives the RightCell's
          // node. Index 1 and any other value give the LeftCell's node, so a cell_org with myIndex
          // 7 still lands on the left cell. If the chosen cell is null, ret becomes null.
          switch (cell_index)
          {
            case 1:
            default:
              ret = row.LeftCell?.GetChild_myNode();
              break;
            case 2:
              ret = row.Balance?.GetChild_myNode();
              break;
            case 3:
              ret = row.RightCell?.GetChild_myNode();
              break;
          }
        }
        else
        {
          // A comment row has no cells, so its node child is used; if there is no comment either,
          // the result is null.
          ret = comment?.GetChild_myNode();

        }
      }

      return ret;
    }


    #region NextCursor_Up NextCursor_Down NextCursor_Row

    /// <summary>
    /// Fallback order: the same position on the previous line of a multi-line stack, then
    /// findNested_up, then the row or section above via NextCursor_Row, and finally this node. The
    /// result is therefore never null.
    /// </summary>
    public MyBase NextCursor_Up(string indent)
    {
      MyBase ans = null;
      MyMultiLineTF multiLine_parentTF = Get_myMultiLineTF();
      MyMultiLineStk multiLine_parentStk = Get_myMultiLineStk();
      // Applies only inside a multi-line stack and only when this line is not the first one
      // (myIndex > 0).
      if (multiLine_parentTF != null && multiLine_parentStk != null && multiLine_parentTF.myIndex > 0)
      {
        // Takes the element at this node's index on the line above. Math.Max turns an index of -1
        // into 0.
        ans = ((MyMultiLineTF)(multiLine_parentStk.AtIndex(multiLine_parentTF.myIndex - 1))).AtIndex(Math.Max(this.myIndex, 0));

      }

      if (ans == null)
      {
        ans = ComboBase_Helpers.findNested_up(indent, this);
        if (ans == null)
          ans = NextCursor_Row(indent, true);

        if (ans == null)  // Stay at the same point
          ans = this;
      }

      return ans;
    }

    /// <summary>
    /// Mirror of NextCursor_Up with the same fallback order, moving to the following line, row or
    /// section.
    /// </summary>
    public MyBase NextCursor_Down(string indent)
    {
      MyBase ans = null;
      MyMultiLineTF multiLine_parentTF = Get_myMultiLineTF();
      MyMultiLineStk multiLine_parentStk = Get_myMultiLineStk();
      // Applies only when the current line is not the last one in the stack.
      if (multiLine_parentTF != null && multiLine_parentStk != null && multiLine_parentTF.myIndex < multiLine_parentStk.Count - 1)
      {
        MyMultiLineTF nextTF = (MyMultiLineTF)(multiLine_parentStk.AtIndex(multiLine_parentTF.myIndex + 1));
        // The index is clamped to the length of the line below. For example, if this node has
        // myIndex 5 and the next line has 3 children, the caret goes to index 2.
        ans = nextTF.AtIndex(Math.Min(this.myIndex, nextTF.Count - 1));
      }


      if (ans == null)
      {
        ans = ComboBase_Helpers.findNested_down(indent, this);
        if (ans == null)
          ans = NextCursor_Row(indent, false);
        if (ans == null)  // Stay at the same point
          ans = this;
      }

      return ans;
    }

    /// <summary>
    ///   Move from inside the row matrix of cells
    /// </summary>
    /// <param name="doingUp"> other choice is doingDown</param>
    public MyBase NextCursor_Row(string indent, bool doingUp)
    {
      MyBase ans = null;
      MyPage page;
      MySection section;
      MyEqRow row;
      MyEqRowDrw row_draw;
      MyEqRowCmt comment;
      MyCell cell;
      MatrixCell matrixCell;
      // This overload of Get_Parents also reports any drawing row, cell and table matrix cell that
      // encloses this node; each of these may be null.
      this.Get_Parents(indent, out page, out section, out row, out row_draw, out comment, out cell, out matrixCell);
      MyRowNote rowNote = Get_myRowNote();

      // Diagnostic page dump that runs only on the isMAC path; it has no effect on the result.
      if (APP.isMAC)
        page?.DumpAll(indent, 0, true, "NextCursor_Row");

      ///------------------------
      ///   this is null              hit the delete key to leave an empty table matrix
      /// testing with   Tools.createTableTest_HV
      if (matrixCell != null)
      {
        MyTable MyTable = matrixCell.Get_myTable();
        if (MyTable != null)
        {
          // Matrix rows are treated as 1-based here: moving up is allowed only while the row is
          // above 1, and moving down stops at MyTable.Rows.
          int theRow = matrixCell.my_m_Row;
          int theCol = matrixCell.my_m_Col;

          // Example: with Rows = 3, a caret in row 2 moves down to row 3, same column. A caret
          // already in row 3 falls through to the row and section logic below and leaves the
          // table.
          if (doingUp == false && matrixCell.my_m_Row != MyTable.Rows)
          {
            theRow += 1;
            return MyTable.getTableMtxCell(theRow, theCol).GetChild_myNode();
          }

          if (doingUp == true && matrixCell.my_m_Row > 1)
          {
            theRow -= 1;
            return MyTable.getTableMtxCell(theRow, theCol).GetChild_myNode();

          }
        }
      }

      /// we are on a contained thingy
        ///     look at its parent
      ///     look at the next row of the parent

      MyBase this_row = null;
      // Picks the row-level container to step from. A row note wins over an equation row, which
      // wins over a drawing row, which wins over a comment row.
      if (rowNote != null )
      {
        this_row = rowNote;
      }
      else if (row != null)
      {
        this_row = row;
      }
      else if (row_draw != null)
      {
        this_row = row_draw;
      }
      else if (comment != null)
      {
        this_row = comment;
      }
      
      if (this_row != null)
      {
        // newIndex stays -1 only if no branch assigns it. Stepping within the section changes the
        // index by one; at a section edge the caret crosses into the neighbouring section.
        int cur_index = this_row.myIndex;
        int newIndex = -1;
        if (doingUp && cur_index > 0)
        {
          newIndex = cur_index - 1;
        }
        else if (doingUp == false && cur_index < section.Count - 1)
        {
          newIndex = cur_index + 1;
        }
        else
        {
          int curSect = section.myIndex;
          if (doingUp && curSect > 0)
          {
            // Moving up into the previous section lands on its last row (Count - 1). Moving down
            // into the next section lands on row 0.
            section = (MySection)section._myParent.ChildAt(curSect - 1);
            newIndex = section.Count - 1;
          }
          else if (doingUp == false && curSect < section._myParent.Count - 1)
          {
            section = (MySection)section._myParent.ChildAt(curSect + 1);
            newIndex = 0;
          }
          else
          {
            // At the first row of the first section going up, or the last row of the last section
            // going down, the same row is chosen again. The caret is then repositioned within that
            // row.
            newIndex = cur_index;
          }
        }

        if (section != null && newIndex != -1)
        {          
          MyBase theNewRow = section.ChildAt(newIndex);
          if (theNewRow != null)
          {
            // Debug output only: the target row, then every child of the section.
            MyDebug.DPrint(Global.sprintf("{0} theNewRow at {1}  is   {2}", indent, newIndex, theNewRow?.namedPtr));
            for (int i = 0; i < section.Count; i++) {
              MyDebug.DPrint(Global.sprintf("{0} section[ {1} ]  {2}", indent, i, section.ChildAt(i)?.namedPtr));
            }
            if (theNewRow is MyEqRowCmt)
            {
              // Comment rows get the caret at their far right.
              ans = (theNewRow as MyEqRowCmt).GetCursorFar(indent, eCursorLoc.Right);
            }
            else if (theNewRow is MyEqRowDrw)
            {
              /// draw one does not have and interior cursor
              ans = theNewRow;
            }

            else if (theNewRow is MyEqRow)
            {/// This row has LeftCell and RightCell
              if (cell != null)
              /// we are on somehwere to the right of RightCell
              {
                // When moving from inside a cell, the same column (left, right or balance) is kept
                // in the new row, and the caret goes to that cell's far left.
                bool isLeftCell = cell.isLeftCell;
                bool isRightCell = cell.isRightCell;
                bool isBalanceCell = cell.isBalanceCell;

                if (theNewRow is MyEqRow) {
                  if (isLeftCell)
                    ans = (theNewRow as MyEqRow).LeftCell;
                  if (isRightCell)
                    ans = (theNewRow as MyEqRow).RightCell;                    
                  if (isBalanceCell)
                    ans = (theNewRow as MyEqRow).Balance;                    

                  ans = ans?.GetCursorFar(indent, eCursorLoc.Left);
                }
              }
              // Used when there was no source cell or the matching cell gave nothing. The caret
              // goes to the RightCell: its far right when moving up, its far left when moving
              // down.
              if (ans == null)
              {
                if (doingUp)
                {
                  ans = (theNewRow as MyEqRow).RightCell.GetCursorFar(indent, eCursorLoc.Right);
                }
                else
                {
                  ans = (theNewRow as MyEqRow).RightCell.GetCursorFar(indent, eCursorLoc.Left);
                }
              }

            }
          }
        }
      }


      // Null when no row container was found or the target row is none of the handled types.
      // NextCursor_Up and NextCursor_Down then keep the caret in place.
      return ans;
    }
    #endregion


    #region AdjustCursorForAllowedSide
    /// <summary>
    /// Turns a node into one that can hold a caret and sets which side of it the caret sits on. The
    /// result may be a parent, a neighbour, or null when no caret is possible.
    /// </summary>
    public static  MyBase AdjustCursorForAllowedSide(string indent, MyBase chosen_node)
    {
      // A MyNode flagged noCursors hands the caret to its parent, and all later checks apply to
      // that parent.
      if (chosen_node is MyNode && (chosen_node as MyNode).noCursors)
      {
        chosen_node = chosen_node._myParent;
        MyDebug.DPrint(Global.sprintf("{0}is no cursors, use the parent: {1}  ", indent, chosen_node.NamedPtr()));
      }

      // Neither side allows a caret. If the right side was touched, the next caret to the right is
      // tried first; if that returns the same node, the one to the left is tried. If neither move
      // leaves this node, the result is null.
      if (chosen_node.noCursor_Left && chosen_node.noCursor_Right)
      {
        MyDebug.DPrint(Global.sprintf(
                       "{0}{1} Cursor not allowed on this node    right-side: {2}", indent, chosen_node.NamedPtr(),
                       chosen_node.TouchedRightSide));
        MyBase newcursor = chosen_node;
        if (chosen_node.TouchedRightSide)
        {
          newcursor = chosen_node.NextCursor(indent, eCursorLoc.Right, null);
        }
        if (newcursor == chosen_node)
        {
          newcursor = chosen_node.NextCursor(indent, eCursorLoc.Left, null);
        }

        if (newcursor == chosen_node)
          chosen_node = null;
        else
          chosen_node = newcursor;

        MyDebug.DPrint(Global.sprintf(
                       "{0}{1} Cursor not allowed on this node", indent, chosen_node?.NamedPtr()));
      }

      else
      {
        // Prefers the side that was touched when that side is allowed.
        if (!chosen_node.noCursor_Right && chosen_node.TouchedRightSide)
        {
          chosen_node.WhichCursor = eCursorLoc.Right;
        }
        else if (!chosen_node.noCursor_Left && !chosen_node.TouchedRightSide)
        {
          chosen_node.WhichCursor = eCursorLoc.Left;
        }
        else if (chosen_node.noCursor_Right && !chosen_node.TouchedRightSide)
        {
          if (!chosen_node.noCursor_Left)
            chosen_node.WhichCursor = eCursorLoc.Left;
        }
        else if (chosen_node.noCursor_Left && chosen_node.TouchedRightSide)
        {
          if (!chosen_node.noCursor_Right)
            chosen_node.WhichCursor = eCursorLoc.Right;
        }


        // Last resort when no side was set: left if allowed, otherwise right. Example:
        // TouchedRightSide true, right disallowed, left allowed. None of the four branches above
        // assign, so this block sets Left, but only if WhichCursor was still None.
        if (chosen_node.WhichCursor == eCursorLoc.None)
        {
          if (!chosen_node.noCursor_Left)
          {
            chosen_node.WhichCursor = eCursorLoc.Left;
          }
          else if (!chosen_node.noCursor_Right)
          {
            chosen_node.WhichCursor = eCursorLoc.Right;
          }
        }
      }

      return chosen_node;
    }
    #endregion


    #region Child_Far_Right
    /// <summary>
    /// Returns the last child, or this node itself when it has no child list or the list is empty.
    /// </summary>
    public MyBase Child_Far_Right(string indent)
    {
      if (this.MyChildList == null)
        return this;
      if (Count == 0)
        return this;

      return ChildLast();
    }
    #endregion

    #region Child_Far_Left
    /// <summary>
    /// Returns the first child, or this node itself when there are no children.
    /// </summary>
    public MyBase Child_Far_Left(string indent)
    {
      if (this.MyChildList == null)
        return this;
      if (Count == 0)
        return this;

      return ChildFirst();
    }
    #endregion

    #region Next Sibling above/below
    /// <summary>
    /// Returns the previous sibling, but only when the parent is not a horizontal left-to-right
    /// stack. first is set when this node is at index 0 of a non-horizontal parent. When no sibling
    /// is found, this node is returned and isNextStack is true. isNextStack is also true when
    /// stepping between sections.
    /// </summary>
    public MyBase NextSibling_Above(string indent, out bool isNextStack, out bool first)
    {
      isNextStack = false;
      first = false;
      if (APP.Debug_CursorNext)
        MyDebug.DPrint(Global.sprintf("{0}{1}", indent, NamedPtr()));
      MyBase ans = null;
      if (this._myParent != null)
      {
        // IndexOf runs before the assertion on List_Im_On, so the list must already be non-null
        // when this line runs.
        int curIndex = List_Im_On.IndexOf(this);
        MyDebug.DoAssert(List_Im_On != null, "Must have valid List_Im_On here");
        MyDebug.DoAssert(curIndex != -1, "Must have valid index here");
        if (_myParent.myOrientation != eStkDir.Horz_LeftRight)
        {
          if (curIndex > 0)
          {
            if (APP.Debug_CursorNext)
              MyDebug.DPrint(Global.sprintf("{0}{1}  Same stack, inc the index", indent, ans.NamedPtr()));

            ans = List_Im_On.AtIndex(curIndex - 1);
            MyDebug.DoAssert(ans != null, "This can't fail");
            if (this is MySection)
              isNextStack = true;
          }
          else
            first = true;
        }
      }
      // Returning this with isNextStack true tells the caller to leave the current stack.
      if (ans == null)
      {
        isNextStack = true;
        ans = this;
      }

      if (APP.Debug_CursorNext)
        MyDebug.DPrint(Global.sprintf("{0}  returns {1}", indent, ans.NamedPtr()));
      return ans;
    }


    /// <summary>
    /// Mirror of NextSibling_Above: returns the following sibling in a non-horizontal parent. last
    /// is set when this node is at the end of its list.
    /// </summary>
    public MyBase NextSibling_Below(string indent, out bool isNextStack, out bool last)
    {
      if (APP.Debug_CursorNext)
        MyDebug.DPrint(Global.sprintf("{0}{1}", indent, NamedPtr()));
      MyBase ans = null;
      isNextStack = false;
      last = false;
      if (this._myParent != null)
      {
        int curIndex = List_Im_On.IndexOf(this);
        MyDebug.DoAssert(List_Im_On != null, "Must have valid List_Im_On here");

        if (curIndex == -1)
          MyDebug.DoAssert(curIndex != -1, "Must have valid index here");

        if (_myParent.myOrientation != eStkDir.Horz_LeftRight)
        {
          if (curIndex + 1 < List_Im_On.Count)
          {
            if (APP.Debug_CursorNext)
              MyDebug.DPrint(Global.sprintf("{0}{1}  Same stack, inc the index", indent, ans.NamedPtr()));
            ans = List_Im_On.AtIndex(curIndex + 1);
            MyDebug.DoAssert(ans != null, "This can't fail");
            if (this is MySection)
              isNextStack = true;
          }
          else
            last = true;
        }
      }
      if (ans == null)
      {
        isNextStack = true;
        ans = this;
      }

      if (APP.Debug_CursorNext)
        MyDebug.DPrint(Global.sprintf("{0}  returns {1}", indent, ans.NamedPtr()));
      return ans;
    }
    #endregion

    /// <summary>
    /// Convenience overload that discards the scrolling flag.
    /// </summary>
    public static MyPoint CalcLogical_LocOffset(string indent, MyBase lb, bool debug_this = false)
    {
      bool isScrolling = false;

      return CalcLogical_LocOffset(indent, lb, ref isScrolling, debug_this);        
    }


    /// <summary>
    /// Walks up with offsetFromViewStk set to true. Any exception is logged and an empty MyPoint is
    /// returned instead of being thrown.
    /// </summary>
    public static MyPoint CalcLogical_LocOffset(string indent, MyBase lb, ref bool scrolling, bool debug_this = false)
    {
      MyPoint ans = new MyPoint();
      try
      {
        scrolling = false;
        ans = CalcLoc_Recurse(indent, lb,  new MyPoint(), ref scrolling, true, debug_this);
      }
      catch (Exception ex)
      {
        Global.DumpException(ex);
      }
      if (debug_this)
        MyDebug.DPrint(Global.sprintf("{0}{1}       return pt:  {2}", indent, Dynamics.NamedPtr_rect(lb), ans.ToString()));
      return ans;
    }

    /// <summary>
    /// Same as CalcLogical_LocOffset, except offsetFromViewStk is passed as false.
    /// </summary>
    public static MyPoint Calc_LocOffset(string indent, MyBase lb, ref bool scrolling, bool debug_this = false)
    {
      MyPoint ans = new MyPoint();
      try
      {
        scrolling = false;
        ans = CalcLoc_Recurse(indent, lb, new MyPoint(), ref scrolling, false, debug_this);
      }
      catch (Exception ex)
      {
        Global.DumpException(ex);
      }
      if (debug_this)
        MyDebug.DPrint(Global.sprintf("{0}{1}       return pt:  {2}", indent, Dynamics.NamedPtr_rect(lb), ans.ToString()));
      return ans;
    }

    /// <summary>
    /// Debug output is always forced off. This variant has no try/catch, so exceptions reach the
    /// caller.
    /// </summary>
    public static MyPoint CalcLoc_nested(string indent, MyBase lb, bool debug_this = false)
    {
      debug_this = false;
      bool isScrolling = false;
      return CalcLoc_Recurse(indent, lb, new MyPoint(), ref isScrolling, false, debug_this);      
    }

    /// <summary>
    /// Adds the myLoc_Copy of each ancestor to pt; lb's own location is not added. The walk stops
    /// at a parent that is a MyView_Stk or when doingDrawingToBM(lb) is true. Example: parent at
    /// (10,5), grandparent at (100,20), whose parent is the view stack, gives (110,25). scrolling
    /// and offsetFromViewStk are only passed along and not used at this level.
    /// </summary>
    public static MyPoint CalcLoc_Recurse(string indent, MyBase lb, MyPoint pt, ref bool scrolling, bool offsetFromViewStk, bool debug_this)
    {
      MyPoint ans = pt;  
      if (lb == null)
        return ans;

      if (lb._myParent != null)
      {
        if (debug_this)
          MyDebug.DPrint(Global.sprintf("{0}have parent {1}   pt: {2}", indent, Dynamics.NamedPtr_rect(lb), pt.ToString()));

        if (!(lb._myParent is MyView_Stk) && !MyBitmapCache.doingDrawingToBM(lb))
        {
          pt += lb._myParent.myLoc_Copy;
          if (debug_this)
            MyDebug.DPrint(Global.sprintf("{0}Adjusted {1}   pt:  {2}                  lb._myParent.myLoc_Copy: {3}", indent, Dynamics.NamedPtr_rect(lb._myParent), pt.ToString(), lb._myParent.myLoc_Copy.ToString()));

          ans = CalcLoc_Recurse(indent + "    ", lb._myParent, pt, ref scrolling, offsetFromViewStk, debug_this);
        }
        if (debug_this)
          MyDebug.DPrint(Global.sprintf("{0}{1}       return pt:  {2}", indent, Dynamics.NamedPtr_rect(lb), ans.ToString()));
      }
      return ans;
    }
    /// <summary>
    /// Returns lb's own location only when its direct parent is a MyDrawing; otherwise it returns
    /// an empty point.
    /// </summary>
    public static MyPoint CalcLoc_Drawing(string indent, MyBase lb)
    {
      MyPoint ans = new MyPoint();
      if (lb != null && lb._myParent != null && lb._myParent is MyDrawing)
      {
        ans = lb.myLoc_Copy;
      }
      return ans;
    }


    #region Draw Cursor

    /// <summary>
    /// Only editable nodes draw a caret; other nodes only produce a debug message.
    /// </summary>
    public static void DrawCursor(string indent, object g, MyBase _activeNode, bool isHighlightLine=false)
    {
      if (APP.Debug_CursorBlink)
        MyDebug.DPrint(Global.sprintf("{0}{1} here", indent, _activeNode.NamedPtr()));
      if (_activeNode != null)
      {
        if (_activeNode.isEditable)
        {
          if (APP.Debug_CursorBlink)
            MyDebug.DPrint(Global.sprintf("{0}{1}    {2}", indent, _activeNode.NamedPtr(), _activeNode.myType.ToString()));
          _activeNode.myDrawMe_Cursor(indent, g, isHighlightLine);
        }
        else
        {
          if (APP.Debug_CursorBlink)
            MyDebug.DPrint(Global.sprintf("Fixme: {0}          for type {1}", _activeNode.NamedPtr(), _activeNode.myType.ToString()));
        }
      }
    }
    #endregion


    /// <summary>
    ///  Gets the distance from the center of rect to its edge in the direction of end_pt
    /// </summary>
    public static int getCenterToEdge(string indent, MyRectangle rect, MyPoint end_pt)
    {
      int shorten = 0;
      if (rect == null)
        return shorten;
      if (end_pt == null)
        return shorten;

      // Distance from the centre to the rectangle's edge along the direction of end_pt. The angle
      // is folded into 0 to 90 degrees, so the quadrant does not matter.
      double x2 = end_pt.X;
      double y2 = end_pt.Y;

      double x1 = rect.Center.X;
      double y1 = rect.Center.Y;
      double semi_minor = rect.W / 2;
      double semi_major = rect.H / 2;

      // When the two x values are equal, the division is avoided by starting from 90 degrees.
      double theta = MyDrawnShape.deg2Radians(90);
      if (x2 - x1 != 0)
        theta = Math.Atan(Math.Abs(y2 - y1) / Math.Abs(x2 - x1));

      double theta1 = Math.Abs(MyDrawnShape.rad2Degrees(theta)) % 90;
      theta = MyDrawnShape.deg2Radians(90 - theta1);
      double angle = MyDrawnShape.deg2Radians(theta1);

      double cos_angle = Math.Cos(angle);
      double cos_30 = Math.Cos(theta);
      if (cos_angle == 0)
        shorten = (int)(semi_major / cos_30);
      else if (cos_30 == 0)
        shorten = (int)(semi_minor / cos_angle);
      else
      {
        // t1 is the distance to a side edge (half width over cos) and t2 the distance to the top
        // or bottom edge (half height over the cosine of the complement). The smaller one is where
        // the ray leaves the rectangle. Example: W=40, H=20 at 45 degrees gives t1=28 and t2=14,
        // so 14 is returned.
        int t1 = (int)(semi_minor / cos_angle);
        int t2 = (int)(semi_major / cos_30);
        if (t1 < 0)
          shorten = t2;
        else if (t2 < 0)
          shorten = t1;
        else
          shorten = Math.Min(t1, t2);
      }

      // A negative result is clamped to 0, and values are truncated to int.
      return Math.Max(shorten, 0);
    }

    public static void shortenLines(string indent, ref MyPoint first_pt, ref MyPoint last_pt, int cut_first, int cut_last)
    {
      if (first_pt == null)
        return;
      if (last_pt == null)
        return;

      double latitude2 = last_pt.X;
      double longitude2 = last_pt.Y;
      double latitude1 = first_pt.X;
      double longitude1 = first_pt.Y;
      // Both endpoints are pulled inward along the line from first_pt to last_pt. The last point
      // first moves back one extra unit before cut_last is applied.
      double angle = Math.Atan2(longitude2 - longitude1, latitude2 - latitude1);
      latitude2 -= Math.Cos(angle);
      longitude2 -= Math.Sin(angle);

      // Example: first (0,0), last (10,0), cut_first 2, cut_last 3. The angle is 0, last goes to 9
      // and then 6, and first goes to 2, giving (2,0) to (6,0).
      MyPoint temp_last = new MyPoint(latitude2 - cut_last * Math.Cos(angle), longitude2 - cut_last * Math.Sin(angle));
      MyPoint temp_first = new MyPoint(latitude1 + cut_first * Math.Cos(angle), longitude1 + cut_first * Math.Sin(angle));

      // New point objects are assigned through ref; the caller's original point objects are not
      // modified.
      last_pt = temp_last;
      first_pt = temp_first;
    }

    public static void DrawNoteShapes(string indent, object g, MyPage page)
    {
      if (APP.doHideShapes)
        return;

      if (APP.isValid(page.NoteShape_List))
      {
        if (APP.Debug_NoteShapes)
          MyDebug.DPrint(Global.sprintf("{0} page: {1}     page.NoteShape_List.Count: {2}", indent, page.namedPtr, page.NoteShape_List.Count));
        // Iterates over a ToArray copy, so the saved NoteShape_List itself is not enumerated while
        // shapes are drawn.
        MyForEach<MyBase.NoteShape> node_for = new MyForEach<MyBase.NoteShape>(page.NoteShape_List.ToArray(), false, -1);
        while (node_for.inRange)
        {
          MyBase.NoteShape ns = node_for.current;
          MyBase.DrawNoteShape(indent, g, ns, page);
          node_for.next();
        }

      }
      // At most one in-progress shape is drawn on top, in this priority: temp_NoteShape, then
      // active_temp_NoteShape, then active_temp_leader.
      if (page.temp_NoteShape != null)
      {
        MyBase.DrawNoteShape(indent + "temp_ns: ", g, page.temp_NoteShape, page, false, APP.Debug_NoteShapes);
      }


      else if (page.active_temp_NoteShape != null)
      {
        MyBase.DrawNoteShape(indent + "active_ns: ", g, page.active_temp_NoteShape, page, false, APP.Debug_NoteShapes );
      }
      else if (page.active_temp_leader != null)
      {
        MyBase.DrawNoteShape(indent + "leader_ns: ", g, page.active_temp_leader, page, false, APP.Debug_NoteShapes);
      }
    }

    /// <summary>
    /// Shorthand that passes false and the global note-shape debug flag to the full overload.
    /// </summary>
    public static void DrawNoteShape(string indent, object g, NoteShape ns, MyPage page)
    {
      DrawNoteShape(indent, g, ns, page, false, APP.Debug_NoteShapes);
    }

    /// <summary>
    /// Decides whether a note shape attached to mb should be drawn. A null mb counts as visible;
    /// otherwise the checks below can each hide it.
    /// </summary>
    public static bool isVisibleForNoteShape(string indent, MyBase mb, bool debug_this)
    {
      if (mb != null)
      {
        MyRowNote RowNote = mb.Get_myRowNote();
        MyEqRow row = mb.Get_myEqRow();
        MySection section = mb.Get_mySection();
        MyBase my_Row = mb.Get_my_Row(indent);
        MyRowNote rowNote = row?.GetChild_myRowNote();
        MyRowButton rowButton = row?.GetChild_myRowButton();
        // A row button's note takes precedence over the note found as the row's child.
        if (rowButton != null)
          rowNote = rowButton.myRowNote;
        if (debug_this)
        {
          MyDebug.DPrint_whereFrom(Global.sprintf("{0} Here for: {1}", indent, mb.namedPtr));
        }
        // An equation row with no note at all hides the shape.
        if (row != null && rowNote == null)
        {
          if (debug_this)
            MyDebug.DPrint(Global.sprintf("{0} don't draw since rowNote turned off {1}", indent, mb.namedPtr));
          return false;
        }


        // A disabled note hides the shape unless a note shape is being added.
        if (rowNote != null && rowNote.isNoteEnabled == false && APP.addingNoteShape == false)
        {
          if (debug_this)
            MyDebug.DPrint(Global.sprintf("{0} don't draw since rowNote hidden {1}", indent, mb.namedPtr));
          return false;
        }

        // In a compressed section, rows past showRowCnt are hidden. With showRowCnt 2, a row at
        // index 2 is drawn and one at index 3 is not.
        if (section != null && my_Row != null && section.isCompressed && my_Row.myIndex > section.showRowCnt)
        {
          if (debug_this)
            MyDebug.DPrint(Global.sprintf("{0} don't draw since section isCompressed and not in the first row {1}", indent, mb.namedPtr));
          return false;
        }

        // A node outside any section is never drawn.
        if (section == null)
        {
          if (debug_this)
            MyDebug.DPrint(Global.sprintf("{0} don't draw since no section {1}", indent, mb.namedPtr));
          return false;
        }

        if (row != null && rowNote != null && APP.addingNoteShape == false && rowNote.isNoteEnabled == false)
        {
          if (debug_this)
            MyDebug.DPrint(Global.sprintf("{0} rowNote {1}   rowNote.isNoteEnabled: {2}", indent, rowNote.namedPtr, rowNote.isNoteEnabled));

          return false;
        }

        if (debug_this)
          MyDebug.DPrint(Global.sprintf("{0} ok to draw shape to/from: {1}", indent, mb.namedPtr));
      }
      return true;
    }


    /// <summary>
    /// Fixed padding of 5 in each direction; the ellipse variant uses twice the width padding,
    /// which is 10.
    /// </summary>
    public static int expand_W { get { return 5; } }
    public static int expand_H { get { return 5; } }
    public static int expand_WH_ellipse { get { return 2 * expand_W; } }


  }
}
