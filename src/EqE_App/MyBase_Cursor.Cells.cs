using DebugStuff;
using MathNet.Numerics;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace EqE_App // Equation Editor in CLR
{
    public abstract partial class MyBase : MyUniveralBase
    {

#if true
        public MyArrayList<NoteShape_corner> NoteShapeCornerList
        {
            get { return __NoteShapeCornerList; }
        }

        public void NoteShapeCornerListAdd(string indent, NoteShape_corner NSC)
        {
            if (!NoteShapeCornerList.Contains(NSC))
            {
                if (APP.Debug_NoteShapes) MyDebug.DPrint(Global.sprintf("{0}Adding        : {1}    to {2}", indent, NSC.namedPtr, this.namedPtr));
                NoteShapeCornerList.Add(NSC);
            }
            else
            {
                if (APP.Debug_NoteShapes)
                {
                    MyDebug.DPrint(Global.sprintf("{0}Adding attempt: {1}    to {2}", indent, NSC.namedPtr, this.namedPtr));
                    MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}Must not put the same NSC one the node's list: {1}", indent, NSC.namedPtr));
                    MyForEach<NoteShape_corner> fe = new MyForEach<NoteShape_corner>(NoteShapeCornerList.ToArray(), false);
                    while (fe.inRange)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}NoteShapeCornerList[ {1} ]: {2}     {3}", indent, fe.currentIdx, fe.current.namedPtr, fe.current.ToString()));
                        fe.next();
                    }
                    if (!NSC_NotFoundList.Contains(NSC)) NSC_NotFoundList.Add(NSC);
                }
            }
        }

        public string getAttr_noteShape(string indent)
        {
            string nsa = "";

            if (APP.isValid(NoteShapeCornerList))
            {
                MyForEach<NoteShape_corner> fe = new MyForEach<NoteShape_corner>(NoteShapeCornerList.ToArray(), false);
                while (fe.inRange)
                {
                    string att_d = fe.current.getAttr();
                    if (!nsa.Contains(att_d)) nsa += " " + att_d;
                    else MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}attr {1} already on {2}      {3}", indent, att_d, nsa, fe.current.namedPtr));

                    fe.next();
                }
            }
            else if (APP.Debug_NoteShapes && APP.isValid(nsa)) MyDebug.DPrint_whereFrom(Global.sprintf("{0}ns attrs: for {1}        '{2}'", indent, this.namedPtr, nsa));
            return nsa;
        }

        public void clrNoteShape_Corners(string indent)
        {
            MyArrayList<NoteShape_corner> my_list = this.NoteShapeCornerList;
            if (my_list != null && my_list.Count > 0)
            {
                if (APP.Debug_NoteShapes) MyDebug.DPrint_whereFrom(Global.sprintf("{0}clrNotes for NoteShapeCornerList : {1}", indent, namedPtr), MyDebug.kDeepStack);
                my_list.ClearList();
            }

            if (APP.isValid(_myAttr.note_shape))
            {
                if (APP.Debug_NoteShapes)
                    MyDebug.DPrint_whereFrom(Global.sprintf("{0}clrNotes for: {1}      '{2}'", indent, namedPtr, _myAttr.note_shape), MyDebug.kDeepStack);
                _myAttr.note_shape = null;
            }

            if (this is MyCell && (this as MyCell).isRightCell)
            {   // these don't come down on the normal child chain

                (this as MyCell).GetChild_myRowNote()?.myNoteText?.
                    clrNoteShape_Corners(indent + "   ");
                (this as MyCell).GetChild_myRowButton()?.myRowNote?.myNoteText?.
                    clrNoteShape_Corners(indent + "   ");
            }
            else if (this is MySection && (this as MySection).isCompressed)
            {   // these don't come down on the normal child chain
                MyForEach<MyBase> compressed_fe = new MyForEach<MyBase>((this as MySection).compressedRows.ToArray(), false);
                while (compressed_fe.inRange)
                {
                    compressed_fe.current.clrNoteShape_Corners(indent + "--Compressed-- ");
                    compressed_fe.next();
                }
            }

            MyForEach<MyBase> fe = new MyForEach<MyBase>(this.ChildListToArray(), false);
            while (fe.inRange)
            {
                fe.current.clrNoteShape_Corners(indent + "   ");
                fe.next();
            }
        }

        public MyArrayList<NoteShape_corner> NoteShapefromAttr(string indent, string attr)
        {
            MyArrayList<NoteShape_corner> nsc_list = new MyArrayList<NoteShape_corner>();
            try
            {
                while (APP.isValid(attr) && attr.Length > 6)
                {

                    if (APP.Debug_NoteShapes)
                        MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}   {2}", indent, namedPtr, attr));

                    // ..x y NS@type-which-corner
                    string corner = attr.Remove(0, attr.LastIndexOf("-") + 1);
                    attr = attr.Remove(attr.LastIndexOf("-"));

                    string yoff_str = attr.Remove(0, attr.LastIndexOf("-") + 1);
                    attr = attr.Remove(attr.LastIndexOf("-"));

                    string type = attr.Remove(0, attr.LastIndexOf("NS@") + "NS@".Length);
                    attr = attr.Remove(attr.LastIndexOf("NS@"));

                    eNoteWhich ns_which = (eNoteWhich)(Convert.ToInt32(corner));
                    eNoteType ns_type = (eNoteType)(Convert.ToInt32(type));
                    int yoff = Convert.ToInt32(yoff_str);

                    nsc_list.Add(new NoteShape_corner(ns_type, ns_which, yoff, this));
                }
            }
            catch (Exception e)
            {
                Global.DumpException_no_Assert(e, indent);
                MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}   {2}", indent, namedPtr, attr));

            }
            return nsc_list;
        }
#endif
        public static void Page_Far(string indent, eKeyDirection dir)
        {
            MyPage parent = null;

            parent = APP.getSelected_Row_Cmt_Or_Drawing()?.Get_myPage();

            if (parent == null) parent = APP.getSelectedCell_or_Cmt()?.Get_myPage();

            if (parent != null)
            {
                MyBase cursor = null;
                MyBase bottom_right = null;

                // first put active node on lower right
                if (parent != null)
                {
                    eCursorLoc where;
                    if (dir == eKeyDirection.PageDown)
                    {
                        bottom_right = (parent.ChildLast()).ChildLast();
                        where = eCursorLoc.Right;
                    }
                    else
                    {
                        bottom_right = (parent.ChildFirst()).ChildFirst();
                        where = eCursorLoc.Left;
                    }

                    cursor = bottom_right.GetCursorFar(indent, where, false);
                }

                if (cursor != null)
                {
                    APP.setActiveNode(indent, null);

                    SelectCellForCursor(indent, cursor);

                    if (cursor is MyDrawnShape)
                    {
                        MyDrawing drw = cursor.Get_myDrawing();
                        drw?.Sel_DrawnShapes__Clr(indent);

                        drw?.Selected_DrawnShapes__Add(indent, cursor);

                        APP.RefreshMe(indent, parent);
                    }
                    else
                    {
                        APP.Set_NewActiveNode(indent, cursor);
                    }
                }
            }
        }

        public static void Cell_Far(string indent, eKeyDirection dir, bool shifted)
        {
            MyBase old_cursor = APP.ActiveNode;
            eCursorLoc org_WhichCursor = eCursorLoc.Left;

            if (old_cursor != null)
            {
                org_WhichCursor = old_cursor.WhichCursor;
                MyBase selected_field = old_cursor.Get_myRowNote();
                if (selected_field == null) selected_field = APP.Selected_TextField;
                if (selected_field == null) selected_field = old_cursor.Get_myCell();
                if (selected_field == null) selected_field = old_cursor.Get_myComment();

                if (selected_field != null)
                {
                    if (APP.Debug_CursorNext)
                        MyDebug.DPrint(Global.sprintf("{0}got selected field: {1} ", indent, Dynamics.NamedPtr(selected_field)));

                    MyBase new_cursor = null;
                    MyArrayList<MB_CursorEntry> flat_entry_list = new MyArrayList<MB_CursorEntry>();

                    if (selected_field != null)
                    {
                        eCursorLoc dir_loc;
                        if (dir == eKeyDirection.Right) dir_loc = eCursorLoc.Right;
                        else dir_loc = eCursorLoc.Left;

                        new_cursor = selected_field.GetCursorFar(indent, dir_loc, flat_entry_list);
                    }

                    if (new_cursor != null)
                    {
                        APP.setActiveNode(indent, null);
                        APP.Set_NewActiveNode(indent, new_cursor);

                        if (shifted)
                        {
                            if (old_cursor == null)
                            {
                                selected_field.setIsSelected_recur(indent, false);
                            }
                            else
                            {
                                if (dir == eKeyDirection.Right)
                                    getSelectBetween(indent, old_cursor, new_cursor, flat_entry_list, dir);
                                else
                                {
                                    getSelectBetween(indent, new_cursor, old_cursor, flat_entry_list, dir);

                                    if (org_WhichCursor == eCursorLoc.Left)
                                    {
                                        if (APP.Debug_Selection)
                                            MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}Cursor on left: {1}", indent, old_cursor.namedPtr));
                                    }
                                }
                            }
                        }


                    }
                }
                else
                {
                    if (APP.Debug_CursorNext)
                        MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}nothing selected: {1} ", indent));

                }
            }

        }

        public static void getSelectBetween(string indent, MyBase cursor_lt, MyBase cursor_rt,
            MyArrayList<MB_CursorEntry> flat_list, eKeyDirection dir)
        {
            bool start = false;
            bool end_hit = false;
            MyBase partial_stack_sel = null;

            // cursor_lt is the node that we are leaving and cursor_rt the one we are going to.
            if (dir == eKeyDirection.Right)
            {
                if (cursor_lt.WhichCursor == eCursorLoc.Right)
                    partial_stack_sel = cursor_lt; // used to exclude stuff that comes before the start or after the end
            }
            else
            {
                if (cursor_rt.WhichCursor == eCursorLoc.Left)
                    partial_stack_sel = cursor_rt; // used to exclude stuff that comes before the start or after the end
            }


            MyForEach<MB_CursorEntry> entry_fe = new MyForEach<MB_CursorEntry>(flat_list.ToArray(), false);
            while (entry_fe.inRange)
            {
                MyBase entry = entry_fe.current._this;

                // when you reach the beginning cursor, you allow the selection to start
                //  starting on the next one, because you are at an edge: ||||start|||
                //  end one occurs when you reach the end of the selection, or when the entry is
                //  the same as the one you starting from. That auto-deselects
                if (start && !(entry as MyStack != null) && (entry != partial_stack_sel)) 
                    entry.DoSetSelected(indent, eSelectType.selected, false);

                if (cursor_lt != null)
                {
                    if (entry == cursor_lt)
                    {
                        cursor_lt = null;
                        start = !start;
                    }
                }
                else
                {
                    if (entry == cursor_rt)
                    {
                        if (end_hit)
                        {
                            if (entry as MyStack != null || entry == partial_stack_sel) return;
                            else entry.DoSetSelected(indent, eSelectType.selected, false);
                            return;
                        }
                        else
                        {
                            end_hit = true;
                        }
                    }
                }

                // but not the first or last
                if (start && !(entry as MyStack != null) && (entry != partial_stack_sel))
                    entry.DoSetSelected(indent, eSelectType.selected, false);

                entry_fe.next();
            }

        }

        public static void SelectCellForCursor(string indent, MyBase cursor)
        {
            if (cursor != null)
            {
                cursor.Get_Parents(indent, out MyEqRow row,
                    out MyCell cell, out MyEqRowCmt floatCmt, out MyEqRowDrw eqRowDrw, out MyDrawing drawing);
                if (cell != null)
                    APP.Set_Selected(indent, cell);
                if (floatCmt != null)
                    APP.Set_Selected(indent, floatCmt);
                if (drawing != null)
                    APP.Set_Selected(indent, drawing);
            }
        }

        public static void NextCell(string indent, eKeyDirection dir)
        {
            if (APP.Debug_CursorNext)
                MyDebug.DPrint(Global.sprintf("{0}{1} {2} ====================================================================================", indent, dir, Dynamics.NamedPtr(APP.ActiveNode)));

            if (APP.ActiveNode != null)
            {
                APP.ActiveNode.Get_Parents(indent, out MyPage page,
                    out MySection section, out MyEqRow row,
                    out MyComment cmt, out MyRowNote noteRow, out MyCell cell,
                    out MatrixCell mx, out MyFloatCmt floatCmt, out MyDrawing drawing);

                MyBase parent = page;
                MyArrayList<MB_CursorEntry> flat_list = new MyArrayList<MB_CursorEntry>();
                FlatListForCursor(indent, parent, ref flat_list);

                MyBase next_cell = null;

                if (mx != null)
                {
                    if (dir == eKeyDirection.Right)
                        next_cell = getNextCell(indent, mx, cell, flat_list);
                    else
                        next_cell = getPrevCell(indent, mx, cell, flat_list);
                }
                else if (cell != null)
                {
                    if (dir == eKeyDirection.Right)
                        next_cell = getNextCell(indent, cell, flat_list);
                    else
                        next_cell = getPrevCell(indent, cell, flat_list);
                }
                else if (cmt != null)
                {
                    if (dir == eKeyDirection.Right)
                        next_cell = getNextCell(indent, cmt, flat_list);
                    else
                        next_cell = getPrevCell(indent, cmt, flat_list);
                }

                APP.setActiveNode(indent, null);

                if (next_cell != null)
                {
                    APP.Set_Selected(indent, next_cell as MyCell);
                    MyBase cur = next_cell.GetCursorFar(indent, eCursorLoc.Left);

                    APP.Set_NewActiveNode(indent, cur);

                }
            }
        }

        public MyBase NextImmedSibling_Left(string indent)
        {
            MyBase ret = null;
            bool dbg_save = APP.___Debug_CursorNext;

            if (APP.Debug_CursorNext)
                MyDebug.DPrint(Global.sprintf("{0}{1}", indent,
                    Dynamics.NamedPtr(this)));


            MyBase item = null;

            //  save off the parent and find index
            this.Get_Parents(indent, out MyEqRowCmt floatCmt,
                out MyComment cmt, out MyEqRow eqRow,
                out MyCell cell, out MyDrawing eqRowDrw,
                out MyTextField textField, out MyPage page);

            MyRowNote noteRow = this.Get_myRowNote();

            if (floatCmt != null)
                item = floatCmt;
            else if (noteRow != null)
                item = noteRow;
            else if (cmt != null)
                item = cmt;
            else if (cell != null)
                item = cell;
            else if (textField != null)
                item = textField;
            else if (eqRow!= null)
                item = eqRow;

            // find last sibling that can accept the cursor
            if (item != null)
            {
                MyArrayList<MB_CursorEntry> c_el = new MyArrayList<MB_CursorEntry>();
                FlatListForCursor(indent, item, ref c_el);
                int cur_idx = 0;

                foreach (MB_CursorEntry ce in c_el)
                {
                    if (ce._this == this)
                    {
                        if (APP.Debug_CursorNext)
                            MyDebug.DPrint(Global.sprintf("{0}{1}  found current cursor   cur_idx: {2}", indent,
                        Dynamics.NamedPtr(this), cur_idx));
                        break;
                    }
                    cur_idx++;
                }

                if (cur_idx > 0)
                {
                    for (int i = cur_idx - 1; i > 0; i--)
                    {
                        MB_CursorEntry sibling_ce = c_el.AtIndex(i);
                        if (APP.Debug_CursorNext)
                            MyDebug.DPrint(Global.sprintf("{0}list[{1}]  entry: {2}", indent,
                    i, sibling_ce.ToString()));
                        if (sibling_ce._whichCursor != eCursorLoc.Hidden)
                        {
                            ret = sibling_ce._this;
                            APP.___Debug_CursorNext = dbg_save;
                            return ret;
                        }
                    }
                }
            }
            if (APP.Debug_CursorNext)
                MyDebug.DPrint(Global.sprintf("{0}  returns {1}", indent, Dynamics.NamedPtr(ret)));
            APP.___Debug_CursorNext = dbg_save;

            return ret;
        }

        public MyBase NextImmedSibling_Right(string indent)
        {
            MyBase ret = null;

            if (_myParent != null)
            {
                int idx = List_Im_On.IndexOf(this);
                MyDebug.DoAssert(List_Im_On != null, "Must have valid List_Im_On here");
                if (idx == -1)
                {
                    MyDebug.DoAssert(idx != -1, "Must have valid index here");
                }

                if (idx < (List_Im_On.Count - 1))
                {
                    idx++;
                    ret = List_Im_On.AtIndex(idx);
                    MyDebug.DoAssert(ret != null, "This can't fail");
                }
            }
            return ret;
        }

        public MyBase getLast_CursorInSelections(string indent)
        {
            return get_CursorInSelections(indent);
        }

        public MyBase getFirst_CursorInSelections(string indent)
        {
            return get_CursorInSelections(indent, false);
        }

        public MyBase get_CursorInSelections(string indent, bool last = true)
        {
            MyArrayList<MB_CursorEntry> list = new MyArrayList<MB_CursorEntry>();
            FlatListForCursor(indent, this, ref list);

            MyBase ret = null;
            // The walk keeps the last selected entry it meets, so for the first one it runs backwards.
            MB_CursorEntry[] entries = list.ToArray();
            if (!last) Array.Reverse(entries);
            MyForEach<MB_CursorEntry> c_el = new MyForEach<MB_CursorEntry>(entries);

            while (c_el.inRange)
            {
                MB_CursorEntry ce = c_el.current;
                if (ce._this.isSelected && ce._whichCursor != eCursorLoc.Hidden)
                {
                    ret = ce._this;
                    ret.WhichCursor = ce._whichCursor;
                }

                c_el.next();
            }

            return ret;
        }       

        public MyBase NextCursor(string indent, eCursorLoc direction,
            ref MyArrayList<MB_CursorEntry> list, ref MyBase thisField, // with the hope of preserving the page if called from a hidden 'thisField_side's
            bool shifted, MyLinkedList<MyBase> toBeDeleted_list = null, bool skipEqRow = false)
        {
            indent += (direction.ToString() + ": ");

            if (APP.Debug_CursorNext)
            {
                MyDebug.DPrint_whereFrom(Global.sprintf("{0} {1} ==================== this.WhichCursor {2}", indent,
                    Dynamics.NamedPtr(this), this.WhichCursor.ToString()));
            }

            // this allows shift(), during mouse selection, to know which is the 'active node'
            if (shifted && firstShiftTouchNode == null)
            {
                if (this.WhichCursor == eCursorLoc.Left && direction == eCursorLoc.Right)
                {
                    firstShiftTouchNode = this;
                    this.WhichCursor = eCursorLoc.Right;
                    this.setIsSelected_recur(indent, false);
                    org_direction = direction; // save the original direction so the mouse shift select doesn't reverse it later
                    return this;
                }
                if (this.WhichCursor == eCursorLoc.Right && direction == eCursorLoc.Left)
                {
                    firstShiftTouchNode = this;
                    this.WhichCursor = eCursorLoc.Left;
                    this.setIsSelected_recur(indent, false);
                    org_direction = direction; // save the original direction so the mouse shift select doesn't reverse it later
                    return this;
                }
            }


            MyBase ret = this;
            eCursorLoc cur_side = this.WhichCursor;

            // map the box to one of its sides
            if (cur_side == eCursorLoc.Box)
            {
                if (direction == eCursorLoc.Left)
                {
                    cur_side = eCursorLoc.Right;
                }
                else
                {
                    cur_side = eCursorLoc.Left;
                }
            }


            // find current 'field'
            this.Get_Parents(indent, out MyEqRowCmt floatCmt,
                out MyComment cmt, out MyEqRow eqRow,
                out MyCell cell, out MyDrawing eqRowDrw,
                out MyTextField textField, out MyPage page);

            MyRowNote noteRow = this.Get_myRowNote();

            if (thisField == null)
            {
                if (floatCmt != null)
                    thisField = floatCmt;

                else if (noteRow != null)
                    thisField = noteRow;

                else if (cmt != null)
                    thisField = cmt;

                else if (eqRow != null && !skipEqRow)
                    thisField = eqRow;

                else if (cell != null)
                    thisField = cell;

                else if (textField != null)
                    thisField = textField;
            }

            if (org_direction != direction)
                page?.ForceClrIsSelected_recur(indent);

            if (thisField != null)
            {
                if (list == null)
                    list = new MyArrayList<MB_CursorEntry>();

                if (list.Count == 0)
                    FlatListForCursor(indent, thisField, ref list, 0, toBeDeleted_list);

                int cur_idx = 0;

                cur_idx = 0;

                if (APP.Debug_CursorNext)
                {
                    MyDebug.DPrint(Global.sprintf("{0} list.Count: {1} ", indent, list.Count));
                }

                foreach (MB_CursorEntry ce in list)
                {
                    if (ce._this == this)
                    {
                        if (APP.Debug_CursorNext)
                        {
                            MyDebug.DPrint(Global.sprintf("{0} entry[ {1, 2} ]: {2}     <<===== current {3}      want cur_side: {4}", indent, cur_idx, ce.ToString(), namedPtr, cur_side));
                        }
                        if (ce._whichCursor == cur_side || ce._whichCursor == eCursorLoc.Box)
                        {
                            if (APP.Debug_CursorNext)
                                MyDebug.DPrint(Global.sprintf("{0} found entry for {1} at: {2}", indent,
                                    ce.ToString(), cur_idx));
                            break;
                        }

                        // better be touch, then!
                        else if (ce._whichCursor == eCursorLoc.Touch)
                        {
                            if (APP.Debug_CursorNext)
                                MyDebug.DPrint(Global.sprintf("{0} found entry for touched point {1} at: {2}", indent,
                                    ce.ToString(), cur_idx));
                            break;
                        }
                    }
                    else
                    {
                        if (APP.Debug_CursorNext)
                        {
                            MyDebug.DPrint(Global.sprintf("{0} entry[ {1, 2} ]: {2}                     want cur_side: {3}", indent, cur_idx, ce.ToString(), cur_side));
                        }
                    }

                    cur_idx++;
                }

                if (APP.Debug_CursorNext)
                {
                    MyDebug.DPrint(Global.sprintf("{0} list.Count: {1}    cur_idx: {2}", indent, list.Count, cur_idx));
                }


                if (cur_idx >= list.Count)
                {
                    if (APP.Debug_CursorNext)
                    {
                        MyDebug.DPrint(Global.sprintf("{0} entry not found {1} ", indent,
                            Dynamics.NamedPtr(this)));
                    }
                    return ret;
                }

                int idx_ofs = 0;
                if (direction == eCursorLoc.Left)
                    idx_ofs = -1;
                else
                    idx_ofs = 1;

                // save off how many times we did a top of page
                //  and a bottom
                bool hit_top = false;
                bool hit_bottom = false;

                while (cur_idx >= 0 && cur_idx <= (list.Count - 1))
                {
#if true
                    // advance to next entry
                    cur_idx += idx_ofs;

                    // handle start / end 
                    if (cur_idx < 0)
                    {
                        idx_ofs = 1;
                        cur_idx = 0;

                        if (hit_top)
                            return null;
                        else
                            hit_top = true;
                    }
                    else if (cur_idx >= list.Count)
                    {
                        idx_ofs = -1;
                        cur_idx = list.Count - 1;

                        if (hit_bottom || shifted)
                            return null;
                        else
                            hit_bottom = true;
                    }
#endif
                    MB_CursorEntry ce_new = list.AtIndex(cur_idx);
                    if (APP.Debug_CursorNext)
                    {
                        MyDebug.DPrint(Global.sprintf("{0} cur_idx {1}  {2}", indent, cur_idx, ce_new.ToString()));
                    }

                    if (ce_new == null)
                        return ret;

                    if (APP.Debug_CursorNext)
                    {
                        MyDebug.DPrint(Global.sprintf("{0} cur_idx {1}  {2}", indent, cur_idx, ce_new.ToString()));
                    }

                    if (firstShiftTouchNode == null)
                        org_direction = direction;

                    // if valid then bail out
                    if (ce_new._whichCursor != eCursorLoc.Hidden && ce_new._this.
                        setCursor(indent, ce_new._whichCursor, shifted))
                    {
                        if (APP.Debug_CursorNext)
                        {
                            MyDebug.DPrint(Global.sprintf("{0} cur_idx {1} ", indent, cur_idx));
                        }

                        int sibling_ofs = 0;
                        // give 'cut' MyDrawnShape a chance to fall off the end
                        if (cur_side != ce_new._whichCursor)
                        {
                            // find a sibling that takes a left cursor also
                            if (cur_idx > 0 && cur_idx < (list.Count - 1))
                            {
                                sibling_ofs = cur_idx + idx_ofs;

                                MB_CursorEntry ce_sibling = list.AtIndex(sibling_ofs);

                                // see if it's 'the same parent' as ce_new
                                if (ce_sibling != null && ce_new._this == ce_sibling._this && ce_sibling._this.
                                    setCursor(indent, ce_sibling._whichCursor, shifted))
                                {
                                    ret = ce_sibling._this;
                                    break;
                                }
                            }

                            // didn't find a sibling with a left cursor - use the old one
                            ce_new._this.setCursor(indent, ce_new._whichCursor, shifted);
                            ret = ce_new._this;
                            break;
                        }
                        else
                        {
                            ret = ce_new._this;
                            break;
                        }
                    }
                    else
                    {
                        if (APP.Debug_CursorNext)
                        {
                            MyDebug.DPrint(Global.sprintf("{0} setCursor failed, check for next", indent));
                        }

                        // if we fail and shift is on
                        //  stop before any cells or comments
                        //  but we go across rows
                        if (shifted)
                        {
                            if (ce_new._this is MyCell || ce_new._this is MyComment)
                                return null;
                        }
                    }

                }
            }

            MyDebug.DPrint(Global.sprintf("{0} return {1} ", indent, Dynamics.NamedPtr(ret)));


            return ret;
        }

        private bool NestedContains(string indent, MyBase mb)
        {
            if (this == mb) return true;
            if (this.Count != 0)
            {
                if (this.Child_Contains(mb)) return true;

                foreach (MyBase child in this.ChildListToArray())
                {
                    if (child.NestedContains(indent + "    ", mb)) return true;

                }
            }
            return false;
        }

        public static bool isChatMsg(MyBase mb)
        {
            if (mb is MyStack && ((MyStack)mb).isChatMsg)
                return true;
            return false;
        }
        public static bool isFactorCell(MyBase mb)
        {
            if (mb is MyStack && ((MyStack)mb).isFactorCell)
                return true;
            return false;
        }
        public void setFactorCell()
        {
            if (this is MyStack)
                ((MyStack)this).isFactorCell = true;
        }
    }
}
