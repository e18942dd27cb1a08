using System;
using DebugStuff;

namespace EqE_App
{
    /// <summary>
    /// MyBase cursor functions, setting cursors, cursor movement, flatlist for cursor <br></br> <br></br>
    /// 
    /// </summary>
    public abstract partial class MyBase
    {
        /// <summary>
        /// Move back and up to find parent with children; return index of where I was
        /// </summary>
        /// <param name="my_index">index on list</param>
        /// <param name="list_branch_is_on">Which list are we on? It could be on a back branch</param>
        /// <returns>The MyBase that owns the list branch we are on</returns>
        private MyBase Get_Parent_With_Children_Vert(out int my_index, out MyLL_MyBase list_branch_is_on)
        {
            my_index = -1;
            list_branch_is_on = null;

            MyBase parent = _myParent;

            if (parent != null)
            {
                // Only a vertical parent with two or more children counts, because a single child
                // has no sibling above or below to move to.
                if (parent.myOrientation.Equals(eStkDir.Vert_BotUp) || parent.myOrientation.Equals(eStkDir.Vert_TopDown))
                {
                    if (parent.Count > 1)
                    {
                        list_branch_is_on = parent.MyChildList;
                        my_index = list_branch_is_on.IndexOf(this);
                        return parent;
                    }
                }

                // Recursion climbs one parent per call, so for a node nested n levels deep the
                // cost is at most n calls. Both out values stay at -1 and null when no ancestor
                // qualifies and null is returned.
                return parent.Get_Parent_With_Children_Vert(out my_index, out list_branch_is_on);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Cursor setting, shifted or not
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="cur"></param>
        /// <param name="shifted"></param>
        /// <returns>Only used to predict not allowed cursor settings</returns>
        public bool setCursor(string indent, eCursorLoc cur, bool shifted)
        {
            return __setCursor(indent, cur, out MyStack dummy, shifted);
        }

        /// <summary>
        /// Cursor setting in non shifted mode
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="cur"></param>
        /// <returns></returns>
        public bool setCursor(string indent, eCursorLoc cur)
        {
            return __setCursor(indent, cur, out MyStack dummy, false);
        }

        /// <summary>
        /// Cursor setting return how far up stack the cursor went
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="cur"></param>
        /// <param name="useStack"></param>
        /// <returns></returns>
        public bool setCursor(string indent, eCursorLoc cur, out MyStack useStack)
        {
            return __setCursor(indent, cur, out useStack, false);
        }

        /// <summary>
        /// Real work of setting the cursor with all the options
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="cur"></param>
        /// <param name="useStack"></param>
        /// <param name="shifted"></param>
        /// <returns></returns>
        private bool __setCursor(string indent, eCursorLoc cur, out MyStack useStack, bool shifted)
        {
            /// Assume failure
            useStack = null;

            // A selected node, a cell or a comment never takes a caret directly. Nothing is
            // changed here, and callers use the false result to tell that the request was refused.
            if (isSelected || this is MyCell || this is MyComment)
            {
                return false;
            }

            bool isValid = true;
            MyBase row_this = this;

            // The nearest row, comment and page decide which part of the page keeps its selection
            // when the selection is cleared below.
            Get_Parents(indent, out MyEqRowCmt myEqRowCmt, out MyComment myComment, out MyEqRow myEqRow, out MyPage myPage);

            object notType = null;

            // Order matters: an equation row comment is preferred over an equation row, and a
            // comment is used only when neither exists. notType stays null when the node has no
            // such parent.
            if (myEqRowCmt != null)
            {
                notType = myEqRowCmt;
            }
            else if (myEqRow != null)
            {
                notType = myEqRow;
            }
            else if (myComment != null)
            {
                notType = myComment;
            }

            // A plain, unshifted move drops the old selection. The copied marks are kept while the
            // operation menu is aiming the caret or a replace target, because that action still
            // needs them.
            if (!shifted)
            {
                myPage?.ForceClrIsSelected_recur(indent, notType);
                if (APP.DD__TT_OpMenu == null || (!APP.DD__TT_OpMenu.isTT_Cursor) && (!APP.DD__TT_OpMenu.isTT_SelReplaceTarget))
                {
                    myPage?.ForceClrIsCopied_recur(indent);
                }
            }

            // Runs before the caret location changes, so the first node of a shifted range records
            // the location it had before this call.
            row_this.ManageShiftTouchSel(indent, shifted);

            // Find out if we can set cursor where user wants
            if (cur == eCursorLoc.Box)
            {
                // There is ONLY ONE state for cursor inside an empty box, no need to check anything ...
                row_this.WhichCursor = eCursorLoc.Box;
            }
            else if (cur == eCursorLoc.Left && !row_this.noCursor_Left)
            {
                // We know we can set cursor_Left
                row_this.WhichCursor = eCursorLoc.Left;
            }
            else if (cur == eCursorLoc.Right && !row_this.noCursor_Right)
            {
                // We know we can set cursor_Right
                row_this.WhichCursor = eCursorLoc.Right;
            }
            else
            {
                // The requested side is blocked or the location is none. WhichCursor keeps its
                // previous value in that case.
                isValid = false;
                MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(row_this)} cursor {cur} not allowed");
            }

            return isValid;
        }

        /// <summary>
        /// First node touched with shift down; used for range selection.
        /// Setting it also records (or clears) its cursor location.
        /// </summary>
        public static MyBase firstShiftTouchNode
        {
            get
            {
                return ___firstShiftTouchNode;
            }

            // The anchor's cursor location is copied when the anchor is set, so later changes to
            // that node's WhichCursor do not move the start of the range.
            set
            {
                ___firstShiftTouchNode = value;
                if (value != null)
                {
                    firstShiftTouchNode_Cursor = value.WhichCursor;
                }
                else
                {
                    firstShiftTouchNode_Cursor = eCursorLoc.none;
                }
            }
        }

        public static void ManageShift_forKeyDown(string indent, bool shifted)
        {
            // Only the first key press with shift down starts a new live selection. Further
            // shifted keys add to it, and any key without shift clears it.
            if (shifted)
            {
                if (!doingShiftedKeys)
                {
                    doingShiftedKeys = true;
                    LiveSelection_List.Clear();
                }
            }
            else
            {
                doingShiftedKeys = false;
                LiveSelection_List.Clear();
            }
        }

        /// <summary>
        /// Basically a messer for shifted touches and keys
        /// Uses private global firstShiftTouchNode
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="shifted"></param>
        public void ManageShiftTouchSel(string indent, bool shifted)
        {
            if (shifted)
            {
                // The first shifted touch only records the anchor. Each later one clears the old
                // selection and reselects everything between the anchor and this node in the
                // drawing board window.
                if (firstShiftTouchNode == null)
                {
                    firstShiftTouchNode = this;
                }
                else
                {
                    MyLogicalDiagWinBase myLogDiagWin = Get_myLogDiagWin(false);
                    myLogDiagWin?.clrIsSelected_recur(indent);
                    myLogDiagWin?.SelectNodesInRect(indent, firstShiftTouchNode, firstShiftTouchNode_Cursor, this, false, false);
                }
            }
            else
            {
                // This is just for debugging
                MyBase deleteThis = firstShiftTouchNode;

                // Without shift the anchor is cleared, so the next shifted touch starts a fresh
                // range.
                firstShiftTouchNode = null;
            }
        }

        /// <summary>
        /// MyCell:
        /// I'm only putting MyCell in flatlists IF IT IS EMPTY ...
        /// ... a a way of letting people know you can still put something in it!
        /// 
        /// All other MyBase (usually nodes of some sort) that may take cursors are put in
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="mb"></param>
        /// <param name="flatList"></param>
        /// <param name="level"></param>
        public static void FlatListForCursor(string indent, MyBase mb, ref MyArrayList<MB_CursorEntry> flatList, int level = 0
            , MyLinkedList<MyBase> toBeDeleted_list = null, bool all_toBeDeleted = false)
        {
            // A null root gives an empty walk, so the list is left unchanged.
            if (mb == null)
            {
                return;
            }
            else if (mb is MyEqLabel)
            {
                // Don't type in between EqLabel and thing after it
                /// Prevents typing anything in there, but also works with 
                /// cursor left from then on down this flatlist
                return;
            }

            bool debug = false;

            if (mb.HasChildren())
            {
                if (debug)
                {
                    MyDebug.DPrint($"{indent} get flat list for {mb.namedPtr}");
                }
                MyForEach<MyBase> children = new MyForEach<MyBase>(mb.ChildListToArray());

                while (children.inRange)
                {
                    MyBase child = children.current;

                    bool looksGood = true;

                    // A row note is recorded with no stops around it, and its contents are never
                    // walked, so the caret reaches it only by a click or touch.
                    if (child is MyRowNote)
                    {
                        // Nothing like enter a TF cell, click in a Note not the TF
                        /// backup and move from Cell to Cell-TF cell
                        looksGood = false;
                    }

                    // break, not continue: a button and every sibling after it in this child list
                    // get no stops. Cursor keys move around them, and a click or touch reaches
                    // them.
                    if (child is MyRowButton)
                    {
                        /// We don't edit a button, so forget this.
                        /// ---
                        /// We can edit MyTemplate_Textboxes, which can be
                        /// behind a button.  We just have to use cursor keys
                        ///  to get around the button.   Just click or touch on
                        ///  any other node to get to others.
                        break;
                    }

                    if (child is MyEqLabel)
                    {
                        // we don't edit a MyEqLabel. There's no way you would ever just want to insert something between the LAbel and it's equation
                        // Maybe you could delete it and type something in then htough
                        looksGood = false;
                    }

                    if (debug)
                    {
                        MyDebug.DPrint($"{indent}{child.namedPtr}  check this mb");
                    }

                    if (looksGood)
                    {
                        eCursorLoc loc;

                        // Empty spaces and boxes always get exactly one Box entry and are not
                        // walked further, so an empty cell still shows up as a place to type.
                        if (child.isEmptySpace || child.isEmptyBox)
                        {
                            if (!child.noCursor_Left && !child.noCursor_Right)
                            {
                                loc = eCursorLoc.Box;
                            }
                            else
                            {
                                loc = eCursorLoc.none;
                            }

                            flatList.Add(new MB_CursorEntry(child, eCursorLoc.Box, level));
                        }
                        else
                        {
                            /// ... need Cursor list for deleted objects (if child.is..)
                            /// This tricks cursor to NOT put Cursors on deleted items
                            /// If the list is in play.
                            bool noCursor = false;
                            // Membership is checked only when the to-be-deleted list is valid. A
                            // node on it, and, through all_toBeDeleted, everything beneath it, is
                            // still listed but with location none, so indices stay in step while
                            // no caret can land there.
                            if (APP.isValid(toBeDeleted_list, 1))
                            {
                                if (toBeDeleted_list.Contains(child))
                                {
                                    if (debug)
                                    {
                                        MyDebug.DPrint($"{indent}{child.namedPtr}  is being deleted, don't put it on the cursor list");
                                    }
                                    noCursor = true;
                                }
                            }

                            // Each non-empty child gives a Left entry, then its descendants, then
                            // a Right entry. For a child A holding B this yields A-Left, B-Left,
                            // B-Right, A-Right, which keeps the list in left-to-right reading
                            // order.
                            if (!child.noCursor_Left && !noCursor && !all_toBeDeleted)
                            {
                                loc = eCursorLoc.Left;
                            }
                            else
                            {
                                loc = eCursorLoc.none;
                            }

                            if (debug)
                            {
                                MyDebug.DPrint($"{indent}{child.namedPtr}   loc: {loc}       lb.isEditable {child.isEditable}      lb.noCursor_Left {child.noCursor_Left}");
                            }

                            if (child is MyStack)
                            {
                                flatList.Add(new MB_CursorEntry(child, loc, level));
                            }
                            else
                            {
                                flatList.Add(new MB_CursorEntry(child, loc, level));
                            }

                            // go deeper for non row notes
                            if (!(child is MyRowNote))
                            {
                                // level grows by one per nesting depth. The full list is dumped
                                // only once, by the top call at level 0.
                                FlatListForCursor(indent + "    ", child, ref flatList, level + 1, toBeDeleted_list, noCursor || all_toBeDeleted);
                            }

                            if (!child.noCursor_Right && !noCursor && !all_toBeDeleted)
                            {
                                loc = eCursorLoc.Right;
                            }
                            else
                            {
                                loc = eCursorLoc.none;
                            }

                            if (child is MyStack)
                            {
                                flatList.Add(new MB_CursorEntry(child, loc, level));
                            }
                            else
                            {
                                flatList.Add(new MB_CursorEntry(child, loc, level));
                            }
                        }
                    }

                    children.next();
                }
            }

            if (APP.Debug_CursorNext && level == 0)
            {
                MyDebug.DPrint($"{indent} Dump list of cursor locations ===================================================");

                int i = 0;

                foreach (MB_CursorEntry fl in flatList)
                {
                    MyDebug.DPrint($"{indent}list[ {i++,3} ] {fl.ToString()}");
                }

                MyDebug.DPrint($"{indent} End Dump list of cursor locations ===================================================");
            }
        }

        /// <summary>
        /// Nexts and previouses are sort of backed in two parts  this mCell, this non mCell
        ///     For this mcell we are given and the flatlist
        ///     For any other object we are just given the flatList
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="mCell"></param>
        /// <param name="thisCell"></param>
        /// <param name="flatList"></param>
        /// <returns></returns>
        private static MyBase getNextCell(string indent, MatrixCell mCell, MyBase thisCell, MyArrayList<MB_CursorEntry> flatList)
        {
            // Inside a table, next wraps row by row. For a 2 by 3 table, cell (1,3) goes to (2,1),
            // and the last cell (2,3) goes back to (1,1). Rows and columns start at 1.
            if (mCell != null)
            {
                MyTable table = mCell.Get_myTable(false);

                // A matrix cell with no table falls back to the flat-list search below.
                if (table != null)
                {
                    int m_row = mCell.my_m_Row;
                    int m_col = mCell.my_m_Col;

                    if (m_row == table.Rows && m_col == table.Columns)
                    {
                        m_col = 1;
                        m_row = 1;
                        return table.getTableMtxCell(m_row, m_col);
                    }
                    else
                    {
                        if (m_col >= table.Columns)
                        {
                            m_col = 1;
                            m_row++;
                            return table.getTableMtxCell(m_row, m_col);
                        }
                        else
                        {
                            m_col++;
                            return table.getTableMtxCell(m_row, m_col);
                        }
                    }
                }
            }

            return getPrevOrNextCell(indent, thisCell, flatList, 1);
        }

        private static MyBase getPrevCell(string indent, MatrixCell mCell, MyBase thisCell, MyArrayList<MB_CursorEntry> flatList)
        {
            if (mCell != null)
            {
                MyTable table = mCell.Get_myTable(false);
                if (table != null)
                {
                    int m_row = mCell.my_m_Row;
                    int m_col = mCell.my_m_Col;

                    // The reverse of the next case: cell (1,1) wraps to the last cell, and column
                    // 1 goes to the last column of the row above.
                    if (m_row == 1 && m_col == 1)
                    {
                        m_row = table.Rows;
                        m_col = table.Columns;
                        return table.getTableMtxCell(m_row, m_col);
                    }
                    else
                    {
                        if (m_col == 1)
                        {
                            m_row--;
                            m_col = table.Columns;
                            return table.getTableMtxCell(m_row, m_col);
                        }
                        else
                        {
                            m_col--;
                            return table.getTableMtxCell(m_row, m_col);
                        }
                    }
                }
            }

            return getPrevOrNextCell(indent, thisCell, flatList, -1);
        }

        private static MyBase getNextCell(string indent, MyBase thisCell, MyArrayList<MB_CursorEntry> flatList)
        {
            return getPrevOrNextCell(indent, thisCell, flatList, 1);
        }

        private static MyBase getPrevCell(string indent, MyBase thisCell, MyArrayList<MB_CursorEntry> flatList)
        {
            return getPrevOrNextCell(indent, thisCell, flatList, -1);
        }

        private static MyBase getPrevOrNextCell(string indent, MyBase thisCell, MyArrayList<MB_CursorEntry> flatList, int idx_inc)
        {
            // The walk runs forward from index 0 when idx_inc is 1 and backward from the end when
            // it is -1. Any other step is treated as forward from index 0.
            int idx = 0;
            MyBase next_Cell = thisCell;

            bool foundIt = false;

            // ASSUME idx_inc = 1  NEXT
            if (idx_inc == -1)
            {
                idx = flatList.Count - 1;
            }

            while (idx >= 0 && idx < flatList.Count)
            {
                MB_CursorEntry cursorEntry = flatList[idx];
                if (!foundIt)
                {
                    // Entries before thisCell are skipped. After it, further entries for thisCell
                    // itself are passed over too, since every node appears more than once in the
                    // list.
                    if (thisCell == cursorEntry._this)
                    {
                        foundIt = true;
                    }
                }
                else
                {
                    if (thisCell != cursorEntry._this)
                    {
                        // Only left, right or drawing cells and comments count as stops. If none
                        // is found, thisCell itself is returned, so callers see no change.
                        if (cursorEntry._this is MyCell)
                        {
                            MyCell mc = cursorEntry._this as MyCell;
                            if (mc.isLeftCell || mc.isRightCell || mc.isDrawingCell)
                            {
                                next_Cell = cursorEntry._this;
                                break;
                            }
                        }
                        else if (cursorEntry._this is MyComment)
                        {
                            MyComment c = cursorEntry._this as MyComment;
                            next_Cell = cursorEntry._this;
                            break;
                        }
                    }
                }

                idx += idx_inc;
            }

            MyDebug.DPrint($"{indent} next cell is: {next_Cell?.namedPtr} ===================================================");
            return next_Cell;
        }
        /// <summary>
        /// Used to tell cursorMoves they did not fail
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="mb1"></param>
        /// <param name="mb2"></param>
        /// <returns></returns>
        public bool areInSameContainer(string indent, MyBase mb1, MyBase mb2)
        {
            bool failsGood = false;

            // A cell and a non-cell are never treated as sharing a container.
            if (!(mb1 is MyCell) && mb2 is MyCell)
            {
                return false;
            }

            if (mb1 is MyCell && !(mb2 is MyCell))
            {
                return false;
            }

            // The checks run from row note, to cell, to multi-line field, to text box. The first
            // shared, non-null ancestor is enough to return true.
            if (!failsGood)
            {
                MyRowNote rn1 = mb1.Get_myRowNote();
                MyRowNote rn2 = mb2.Get_myRowNote();

                if (rn1 != null && rn1 == rn2)
                {
                    failsGood = true;
                }
            }

            if (!failsGood)
            {
                MyCell mc1 = mb1.Get_myCell();
                MyCell mc2 = mb2.Get_myCell();

                if (mc1 != null && mc1 == mc2)
                {
                    failsGood = true;
                }
            }

            if (!failsGood)
            {
                MyMultiLineTF c1 = mb1.Get_myMultiLineTF();
                MyMultiLineTF c2 = mb2.Get_myMultiLineTF();

                if (c1 != null && c1 == c2)
                {
                    failsGood = true;
                }
            }

            if (!failsGood)
            {
                MyTextBox c1 = mb1.Get_myTextBox();
                MyTextBox c2 = mb2.Get_myTextBox();

                if (c1 != null && c1 == c2)
                {
                    failsGood = true;
                }
            }
            return failsGood;
        }

        /// <summary>
        /// Left click (etc) on using existing Logos
        /// We need to find furthest left or further right even in an empty node!!!
        /// This is used by for cursor only UP-key DOWN-key LEFT-Key ... 
        /// ... functions that need local back-story!
        /// </summary>
        /// <returns></returns>
        public MyBase GetCursorFar_stk(string indent, eCursorLoc direction, bool notRowNote = false)
        {
            MyArrayList<MB_CursorEntry> list = new MyArrayList<MB_CursorEntry>();
            return GetCursorFar_stk(indent, direction, list, notRowNote);
        }

        public MyBase GetCursorFar_stk(string indent, eCursorLoc direction, MyArrayList<MB_CursorEntry> list, bool notRowNote = false)
        {
            MyBase retVal = null;

            // map the selection to a list of those LOGOS
            FlatListForCursor(indent, this, ref list, 0, null);

            // Right takes the last entry that allows a right caret and left takes the first that
            // allows a left one. Empty boxes count because they are listed for both sides. An
            // empty list returns null and leaves every node unchanged.
            if (list.Count > 0)
            {
                if (direction == eCursorLoc.Right)
                {
                    for (int i = list.Count - 1; i >= 0; i--)
                    {
                        MB_CursorEntry lb = list.AtIndex(i);

                        if (!lb._this.noCursor_Right)
                        {
                            retVal = lb._this;
                            lb._this.WhichCursor = eCursorLoc.Right;
                            // TouchedRightSide is set only on the right end, marking that the
                            // caret was placed on the right side.
                            lb._this.TouchedRightSide = true;
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        MB_CursorEntry lb = list.AtIndex(i);

                        if (!lb._this.noCursor_Left)
                        {
                            retVal = lb._this;
                            lb._this.WhichCursor = eCursorLoc.Left;
                            break;
                        }
                    }
                }
            }

            if (APP.Debug_CursorNext)
            {
                MyDebug.DPrint($"{indent} {direction.ToString()}   returns {Dynamics.NamedPtr(retVal)}");
            }

            return retVal;
        }


        /// <summary>
        /// This is complicated, but its working so far
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public MyBase GetCursorFar(string indent, eCursorLoc direction, bool onlyNodes = false)
        {
            MyArrayList<MB_CursorEntry> list = new MyArrayList<MB_CursorEntry>();

            return GetCursorFar(indent, direction, list, onlyNodes);
        }

        /// <summary>
        /// Called by...
        ///     Cheat On Cursor
        ///         On Begin _edit
        ///         On up key, when curser is at one end of textbox
        ///         On down key, when curser is at one end of textbox
        ///         
        ///     Called when user taps on a header or footer TF or a TF in a MLTF
        /// </summary>
        /// <returns></returns>
        public MyBase GetCursorFar(string indent, eCursorLoc direction, MyArrayList<MB_CursorEntry> list, bool onlyNodes = false)
        {
            MyBase retVal = null;
            MyBase root_176_mb = null;

            /// Find which list from this, the greatest prospective great parent;
            /// ... we just clicked this; a row on this page

            if (APP.ActiveNode != null && areInSameContainer(indent, APP.ActiveNode, this) && !(this is MyMultiLineTF))
            {
                if (root_176_mb == null)
                {
                    MyMultiLineTF mtf = APP.ActiveNode.Get_myMultiLineTF();
                    if (mtf != null)
                    {
                        root_176_mb = mtf;
                    }
                }

                if (root_176_mb == null)
                {
                    MyRowNote rn = APP.ActiveNode.Get_myRowNote();
                    if (rn != null)
                    {
                        root_176_mb = rn;
                    }
                }

                if (root_176_mb == null)
                {
                    MyCell mc = APP.ActiveNode.Get_myCell();
                    if (mc != null)
                    {
                        root_176_mb = mc;
                    }
                }

                if (root_176_mb == null)
                {
                    MyTextBox tb = APP.ActiveNode.Get_myTextBox();
                    if (tb != null)
                    {
                        root_176_mb = tb;
                    }
                }
            }
            else if (APP.ActiveNode != null && this is MyMultiLineTF)
            {
                /// We don't want it to go toendless recursion up MyRowNotes and Cells ...
                /// ... ending in line we are currently editing???
                root_176_mb = APP.ActiveNode.Get_myMultiLineTF();
            }


            // With no active node, or no shared container, the search covers only this node's
            // subtree.
            if (root_176_mb == null)
            {
                root_176_mb = this;
            }

            if (APP.Debug_CursorNext)
            {
                MyDebug.DPrint($"{indent} {direction.ToString()}           {Dynamics.NamedPtr(this)}");
            }


            // A root of any type not named in this chain builds no list, and null is returned.
            if (root_176_mb is MyRowNote)
            {
                FlatListForCursor(indent, root_176_mb, ref list, 0, null);
            }
            else if (root_176_mb is MyMultiLineStk)
            {
                // A multi-line stack is searched through its child field rather than its own
                // children.
                FlatListForCursor(indent, (root_176_mb as MyMultiLineStk).GetChild_myMultiLineTF(), ref list, 0, null);
            }
            else if (root_176_mb is MyMultiLineTF)
            {
                FlatListForCursor(indent, root_176_mb as MyMultiLineTF, ref list, 0, null);
            }
            else if (root_176_mb is MyCell || root_176_mb is MyEqRow || root_176_mb is MyEqRowCmt || root_176_mb is MyComment || root_176_mb is MyDrawing)
            {
                FlatListForCursor(indent, root_176_mb, ref list, 0, null);
            }
            else if (root_176_mb is MyStack)
            {
                FlatListForCursor(indent, root_176_mb, ref list, 0, null);
            }


            if (list.Count > 0)
            {
                if (direction == eCursorLoc.Right)
                {
                    for (int i = list.Count - 1; i >= 0; i--)
                    {
                        MB_CursorEntry lb = list.AtIndex(i);

                        if (!lb._this.noCursor_Right)
                        {
                            // With onlyNodes set, boxes and non-node entries are passed over, so
                            // the end chosen is the outermost node that allows a caret on that
                            // side.
                            if (onlyNodes && (lb._this is MyNode) || !onlyNodes)
                            {
                                retVal = lb._this;
                                lb._this.WhichCursor = eCursorLoc.Right;
                                lb._this.TouchedRightSide = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        MB_CursorEntry lb = list.AtIndex(i);

                        if (!lb._this.noCursor_Left)
                        {
                            if ((onlyNodes && lb._this is MyNode) || !onlyNodes)
                            {
                                retVal = lb._this;
                                lb._this.WhichCursor = eCursorLoc.Left;
                                break;
                            }
                        }
                    }
                }
            }

            if (APP.Debug_CursorNext)
            {
                MyDebug.DPrint($"{indent} {direction.ToString()}   returns {Dynamics.NamedPtr(retVal)}");
            }

            return retVal;
        }

        /// <summary>
        /// This is complicated, but its working so far
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="direction"></param>
        /// <param name="toBeDeleted_list"></param>
        /// <returns></returns>
        public MyBase NextCursor(string indent, eCursorLoc direction, MyLinkedList<MyBase> toBeDeleted_list = null, bool skipEqRow = false)
        {
            return NextCursor(indent, direction, false, toBeDeleted_list, skipEqRow);
        }

        public MyBase NextCursor(string indent, eCursorLoc direction, bool shifted, MyLinkedList<MyBase> toBeDeleted_list, bool skipEqRow = false)
        {
            MyArrayList<MB_CursorEntry> cur_flatList = new MyArrayList<MB_CursorEntry>();
            MyBase prev = null;

            // A fresh, empty list and a null prev are handed in here, so each public call builds
            // its caret stops from scratch.
            return NextCursor(indent, direction, ref cur_flatList, ref prev, shifted, toBeDeleted_list, skipEqRow);
        }

        /// <summary>
        /// BackSpace is complicated.  My thought is to call NextCursor(Left) until the return values outside of this container.  Or quit loop when we get to a new Cell.
        ///             We always have a node (us) on the left, then our container and levelsof containers UNTIL we get a NEW CELL container
        ///             After that we can't see contents of ANY kind with a cursor back (left) scan.
        ///             
        /// It seems to work!
        /// 
        /// This is the VERY goodd BTW
        /// </summary>
        /// <param name="indent"></param>
        /// <returns></returns>
        public MyBase NextCursor_backSpace(string indent)
        {
            MyLinkedList<MyBase> toBeDeleted = new MyLinkedList<MyBase>("");
            // The node being erased is put on the to-be-deleted list so the flat list gives it no
            // Left or Right stop and the caret cannot settle back on it.
            toBeDeleted.Add(this);

            return NextCursor_backSpace(indent, toBeDeleted);
        }

        /// <summary>
        /// This is complicated, but its working so far
        /// It seems to work!
        /// This is the VERY goodd BTW
        /// </summary>
        /// <param name="indent"></param>
        /// <returns></returns>
        public MyBase NextCursor_backSpace(string indent, MyLinkedList<MyBase> toBeDeleted_list)
        {
            MyBase prev = null;
            MyBase cur = this;
            MyBase retVal = this;
            MyArrayList<MB_CursorEntry> cur_flatList = null;

            while (true)
            {
                // Equation rows are always skipped during a backspace scan so the caret is never
                // placed on a row container.
                bool skipEqRow_DEFAULT = true;

                if (APP.Debug_CursorNext)
                {
                    MyDebug.DPrint($"{indent} call prev.NextCursor     cur: {Dynamics.NamedPtr(retVal)}");
                }

                if (APP.Debug_CursorNext)
                {
                    MyDebug.DPrint($"{indent} call prev.NextCursor    prev: {Dynamics.NamedPtr(cur)}");
                }

                // The flat list and prev are passed by ref so later passes of this loop can reuse
                // what the first pass built. The list starts as null here, unlike the public
                // NextCursor overloads, which hand in an empty list.
                retVal = cur.NextCursor(indent, eCursorLoc.Left, ref cur_flatList, ref prev, false, toBeDeleted_list, skipEqRow_DEFAULT);

                /// Not found!
                if (cur == retVal)
                {
                    if (APP.Debug_CursorNext)
                    {
                        MyDebug.DPrint($"{indent} not found, return null");
                    }

                    return null;
                }

                if (retVal?.Get_myCell(false) != cur?.Get_myCell(false))
                {
                    // The caret may only step back within the same cell, so a result in another
                    // cell, or one with no cell when the start had one, ends the search with null
                    // rather than jumping into a neighbouring cell.
                    if (APP.Debug_CursorNext)
                    {
                        MyDebug.DPrint($"{indent} not found in this cell, return null");
                    }

                    return null;
                }
                else if (retVal is MyStack && (retVal as MyStack).Child_Contains_recur(cur))
                {
                    if (APP.Debug_CursorNext)
                    {
                        MyDebug.DPrint($"{indent} {Dynamics.NamedPtr(retVal)}   in a container, get the next one (if any) ");
                    }

                    cur = retVal;
                }
                else
                {
                    break;
                }
            }
            if (APP.Debug_CursorNext)
            {
                MyDebug.DPrint($"{indent} found:  {Dynamics.NamedPtr(retVal)} ");
            }

            return retVal;
        }
    }
}
