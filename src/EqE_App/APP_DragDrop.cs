/*
 * Holds the shared drag-and-drop and operation-menu state of APP as static fields. Each value sits
 * in a get_set wrapper that is created on first use. Each one is read through a property and
 * written through a DD__set… method that takes an indent string for logging. Source selection
 * lists have row notes and row buttons stripped out when they are set, and are then dumped. Target
 * setters also fill DD__Target_Info and copy its page into DD__lastTarget_Page. The menu flags are
 * all derived from Current_Menu, so they read false or null whenever the current menu is not a
 * MyOp.
 */
using System;
using System.Collections.Generic;
using MathNet.Numerics;
using System.Xml.Linq;
using System.Collections.Immutable;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using System.Xml.XPath;
using System.Numerics;
using System.Reflection.PortableExecutable;
using System.Text.Json.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using MathNet.Numerics.Statistics;
using static DebugStuff.MyDebug;
using static DebugStuff.Global;

namespace EqE_App
{
    public static partial class APP
    {
        // ========================= For ALL Types ==================

        public static MyCell Orig_RightClk_cell => Selected_Cell;
        /// <summary>
        /// Both aliases are expression-bodied, so each read returns the current Selected_Cell or
        /// Selected_EqRow, not a value saved when the right-click happened.
        /// </summary>
        public static MyEqRow Orig_RightClk_row => Selected_EqRow;



        /// <summary>
        /// The backing field stays null until ___DD__SavedRelativePt is first read; the ??= then
        /// creates the wrapper once. Every later get_set field in this class follows the same lazy
        /// pattern.
        /// </summary>
        static get_set<MyPoint> this___DD__SavedRelativePt;
        public static get_set<MyPoint> ___DD__SavedRelativePt => this___DD__SavedRelativePt ??= new get_set<MyPoint>();
        public static MyPoint DD__SavedRelativePt { get { return ___DD__SavedRelativePt.get; } }
        /// <summary>
        /// Returns whatever the wrapper's set call returns, so callers can chain on the stored
        /// point.
        /// </summary>
        public static MyPoint DD__setSavedRelativePt(string indent, MyPoint t) { return ___DD__SavedRelativePt.set(indent, t); }
        /// <summary>
        /// Edits the inner lists in place and returns nothing. It returns with no change when lists
        /// is null, has no inner lists, or its first inner list is empty.
        /// </summary>
        public static void RemoveRowNoteFrom_SelLists(string indent, MyLinkedList<MyLinkedList<MyBase>> lists)
        {
            if (lists is null)
                return;

            if (lists.Count <= 0)
                return;

            if (lists.First().Count <= 0)
                return;

            // need to remove RowNotes and Buttons from Sel_Lists before serializing, because it came from row.subitems

            foreach (var item in lists.ToArray())
            {
                foreach(var mb in item.ToArray())
                {
                    // Example: an inner list [cell A, MyRowNote, MyRowButton, cell B] ends as
                    // [cell A, cell B]. Every other MyBase stays in place and keeps its order.
                    if (mb is MyRowNote || mb is MyRowButton)
                    {
                        // keep running
                        item.Remove(mb);
                    }
                }
            }
        }
        static get_set<MyLinkedList<MyLinkedList<MyBase>>> this___DD__Source_ReplaceList_lt;
        static get_set<MyLinkedList<MyLinkedList<MyBase>>> ___DD__Source_ReplaceList_lt => this___DD__Source_ReplaceList_lt ??= new get_set<MyLinkedList<MyLinkedList<MyBase>>>(get_set<bool>.kDontDebugThis);
        public static MyLinkedList<MyLinkedList<MyBase>> DD__Source_ReplaceList_lt { get { return ___DD__Source_ReplaceList_lt.get; } }
        /// <summary>
        /// The list is stored before it is stripped, so the same list object that was stored is the
        /// one cleaned and dumped. A null t is still stored, but the strip and the dump are
        /// skipped.
        /// </summary>
        public static MyLinkedList<MyLinkedList<MyBase>> DD__setSource_ReplaceList_lt(string indent, MyLinkedList<MyLinkedList<MyBase>> t) 
        { 
            ___DD__Source_ReplaceList_lt.set(indent, t);
            if (t is null)
                return t;

            RemoveRowNoteFrom_SelLists(indent, t);


            DumpLists($"{indent}setSource_ReplaceList_lt: ", t);
            return t;

        }

        static get_set<MyLinkedList<MyLinkedList<MyBase>>> this___DD__Source_ReplaceList_rt;
        static get_set<MyLinkedList<MyLinkedList<MyBase>>> ___DD__Source_ReplaceList_rt => this___DD__Source_ReplaceList_rt ??= new get_set<MyLinkedList<MyLinkedList<MyBase>>>(get_set<bool>.kDontDebugThis);
        public static MyLinkedList<MyLinkedList<MyBase>> DD__Source_ReplaceList_rt { get { return ___DD__Source_ReplaceList_rt.get; } }
        /// <summary>
        /// Same sequence as the left-side setter: store, return early on null, strip row notes and
        /// buttons, then dump.
        /// </summary>
        public static MyLinkedList<MyLinkedList<MyBase>> DD__setSource_ReplaceList_rt(string indent, MyLinkedList<MyLinkedList<MyBase>> t) 
        { 
            ___DD__Source_ReplaceList_rt.set(indent, t);

            if (t is null)
                return t;
            RemoveRowNoteFrom_SelLists(indent, t);
            DumpLists($"{indent}setSource_ReplaceList_rt: ", t);
            return t;

        }




        //  Selected Stuff  ==================================================

        static get_set<MyLinkedList<MyLinkedList<MyBase>>> this___DD__Source_SelList;
        static get_set<MyLinkedList<MyLinkedList<MyBase>>> ___DD__Source_SelList => this___DD__Source_SelList ??= new get_set<MyLinkedList<MyLinkedList<MyBase>>>(get_set<bool>.kDontDebugThis);
        public static MyLinkedList<MyLinkedList<MyBase>> DD__Source_SelList { get { return ___DD__Source_SelList.get; } }
        /// <summary>
        /// Unlike the left and right setters, this one strips and dumps the value read back through
        /// DD__Source_SelList instead of t, and it has no null guard of its own.
        /// RemoveRowNoteFrom_SelLists returns at once on null.
        /// </summary>
        public static MyLinkedList<MyLinkedList<MyBase>> DD__setSource_SelList(string indent, MyLinkedList<MyLinkedList<MyBase>> t) 
        { 
            ___DD__Source_SelList.set(indent, t);
            RemoveRowNoteFrom_SelLists(indent, DD__Source_SelList);

            DumpLists($"{indent}setSource_SelList: ", DD__Source_SelList);
            return t;

        }



        static get_set<string> this___DD__SelXml;
        static get_set<string> ___DD__SelXml => this___DD__SelXml ??= new get_set<string>(false);
        public static string DD__SelXml { get { return ___DD__SelXml.get; } }
        public static string DD__setSelXml(string indent, string t) { return ___DD__SelXml.set(indent, t); }

        static get_set<string> this___DD__PrevSelXml;
        static get_set<string> ___DD__PrevSelXml => this___DD__PrevSelXml ??= new get_set<string>(false);
        public static string DD__PrevSelXml { get { return ___DD__PrevSelXml.get; } }
        public static string DD__setPrevSelXml(string indent, string t) { return ___DD__PrevSelXml.set(indent, t); }

        //  Only one cell for the following Drag/Drop
        static get_set<string> this___DD__CellXml_lt;
        static get_set<string> ___DD__CellXml_lt => this___DD__CellXml_lt ??= new get_set<string>(false);
        public static string DD__CellXml_lt { get { return ___DD__CellXml_lt.get; } }
        /// <summary>
        /// isValid(t) runs before the store, and its result is discarded. The right-side setter
        /// below makes no such call.
        /// </summary>
        public static string DD__setCellXml_lt(string indent, string t) { isValid(t); return ___DD__CellXml_lt.set(indent, t); }


        static get_set<string> this___DD__CellXml_rt;
        static get_set<string> ___DD__CellXml_rt => this___DD__CellXml_rt ??= new get_set<string>(false);
        public static string DD__CellXml_rt { get { return ___DD__CellXml_rt.get; } }
        public static string DD__setCellXml_rt(string indent, string t) { return ___DD__CellXml_rt.set(indent, t); }

        static get_set<MyCell> this___DD__Cell_lt;
        static get_set<MyCell> ___DD__Cell_lt => this___DD__Cell_lt ??= new get_set<MyCell>(false);
        public static MyCell DD__Cell_lt { get { return ___DD__Cell_lt.get; } }
        public static MyCell DD__setCell_lt(string indent, MyCell t) { return ___DD__Cell_lt.set(indent, t); }


        static get_set<MyCell> this___DD__Cell_rt;
        static get_set<MyCell> ___DD__Cell_rt => this___DD__Cell_rt ??= new get_set<MyCell>(false);
        public static MyCell DD__Cell_rt { get { return ___DD__Cell_rt.get; } }
        public static MyCell DD__setCell_rt(string indent, MyCell t) { return ___DD__Cell_rt.set(indent, t); }


        static get_set<string> this___DD__RowXml;
        static get_set<string> ___DD__RowXml => this___DD__RowXml ??= new get_set<string>(false);
        public static string DD__RowXml { get { return ___DD__RowXml.get; } }
        public static string DD__setRowXml(string indent, string t) { return ___DD__RowXml.set(indent, t); }

        static get_set<string> this___DD__WholeRowXml;
        static get_set<string> ___DD__WholeRowXml => this___DD__WholeRowXml ??= new get_set<string>(false);
        public static string DD__WholeRowXml { get { return ___DD__WholeRowXml.get; } }
        public static string DD__setWholeRowXml(string indent, string t) { return ___DD__WholeRowXml.set(indent, t); }

        static get_set<string> this___DD__RowCalcXml;
        static get_set<string> ___DD__RowCalcXml => this___DD__RowCalcXml ??= new get_set<string>(false);
        public static string DD__RowCalcXml { get { return ___DD__RowCalcXml.get; } }
        public static string DD__setRowCalcXml(string indent, string t) { return ___DD__RowCalcXml.set(indent, t); }


        static get_set<MyEqRow> this___DD__Row;
        static get_set<MyEqRow> ___DD__Row => this___DD__Row ??= new get_set<MyEqRow>(false);
        public static MyEqRow DD__Row { get { return ___DD__Row.get; } }
        public static MyEqRow DD__setRow(string indent, MyEqRow t) { return ___DD__Row.set(indent, t); }

        static get_set<string> this___DD__CmtXml;
        static get_set<string> ___DD__CmtXml => this___DD__CmtXml ??= new get_set<string>(false);
        public static string DD__CmtXml { get { return ___DD__CmtXml.get; } }
        public static string DD__setCmtXml(string indent, string t) { return ___DD__CmtXml.set(indent, t); }


        static get_set<System.Collections.Generic.List<MyRowStk>> this___OpMenu_List;
        static get_set<System.Collections.Generic.List<MyRowStk>> ___OpMenu_List => this___OpMenu_List ??= new get_set<System.Collections.Generic.List<MyRowStk>>(false);
        public static List<MyRowStk> OpMenu_List { get { return ___OpMenu_List.get; } }
        public static List<MyRowStk> DD__setOpMenu_List(string indent, List<MyRowStk> t) { return ___OpMenu_List.set(indent, t); }

        /// <summary>
        /// The == true turns the null from ?. into false, so this is true only when a MyOp menu is
        /// open and its isTT_Closed_Row is set.
        /// </summary>
        public static bool DD__TTDiag_isClose => DD__TT_OpMenu?.isTT_Closed_Row == true;


        /// <summary>
        /// Returns Current_Menu cast to MyOp, or null when there is no menu or it is some other
        /// type. The is MyOp test alone already excludes null.
        /// </summary>
        public static MyOp DD__TT_OpMenu
        {
            get
            {
                if (Current_Menu is not null && Current_Menu is MyOp)
                    return Current_Menu as MyOp;
                return null;
            }
        }


        /// <summary>
        /// Resets the shift-click anchor on MyBase before the topmost page clears its selections.
        /// If getTopmostMyPage returns null, only the anchor is reset.
        /// </summary>
        public static void ClearSelections(string indent)
        {
            MyBase.firstShiftTouchNode = null;

            getTopmostMyPage()?.clearSelections(indent);

        }

        /// <summary>
        /// True only when a MyOp menu is open and it is in any one of six modes: cursor, reduce
        /// fraction, reduce square root, replace selection, replace selection right-to-left, or
        /// replace in selection.
        /// </summary>
        public static bool DD__OPMenu_DoingReplace(MyRowStk rs = null)
        {
            if (DD__TT_OpMenu is not null)
            {
                if (DD__TT_OpMenu.isTT_Cursor ||
                   DD__TT_OpMenu.isTT_Reduce_Frac ||
                   DD__TT_OpMenu.isTT_Reduce_Sqrt ||
                   DD__TT_OpMenu.isTT_ReplaceSel ||
                   DD__TT_OpMenu.isTT_ReplaceSelRL ||
                   DD__TT_OpMenu.isTT_ReplaceInSelection)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// These flags are static on MyOp, not per menu. Pairing each one with the open-menu check
        /// means a flag left set still reads false while no MyOp menu is open.
        /// </summary>
        public static bool DD__OPMenu_Doing_row => (DD__TT_OpMenu is not null && MyOp.doingRow);
        public static bool DD__OPMenu_Doing_cell_lt => (DD__TT_OpMenu is not null && MyOp.doingRowCell_lt);
        public static bool DD__OPMenu_Doing_cell_rt => (DD__TT_OpMenu is not null && MyOp.doingRowCell_rt);
        public static bool DD__OPMenu_Doing_matrix => (DD__TT_OpMenu is not null && MyOp.doingMatrix);
        public static bool DD__OPMenu_Doing_selection => (DD__TT_OpMenu is not null && MyOp.doingSel);
        public static bool DD__OPMenu_Doing_selection_key => (DD__TT_OpMenu is not null && MyOp.doingSel_key);
        public static bool DD__OPMenu_Doing_drawing => (DD__TT_OpMenu is not null && MyOp.doingDrawing);
        public static bool DD__OPMenu_Doing_comment => (DD__TT_OpMenu is not null && MyOp.doingRowCmt);


        /// <summary>
        /// Does nothing when no MyOp menu is open. Otherwise it forwards the event, the touch type
        /// and the modifier keys to that menu's DoItButton.
        /// </summary>
        public static void DD__OPMenu_DoIt(string indent, APP.eDD__Event theEvent, MyOp.eTouchType touchType, bool ctrlDown, bool shiftDown)
        {
            DD__TT_OpMenu?.DoItButton(indent, theEvent, touchType, ctrlDown, shiftDown);
        }


        /// <summary>
        /// Each of these reads one isTT flag of the open menu and yields false when none is open.
        /// </summary>
        public static bool DD__OpMenu_Equation_row => (DD__TT_OpMenu?.isTT_Equation_row == true);
        public static bool DD__OPMenu_wantPasteShape => (DD__TT_OpMenu?.isTT_wantPasteShape == true);
        public static bool DD__OPMenu_DoingSqrt => (DD__TT_OpMenu?.isTT_Reduce_Sqrt == true);
        public static bool DD__OPMenu_DoingFrac => (DD__TT_OpMenu?.isTT_Reduce_Frac == true);
        public static bool DD__OPMenu_FracOverBox => (DD__TT_OpMenu?.isTT_Frac_overBox == true);
        public static bool DD__OPMenu_FracOnes => (DD__TT_OpMenu?.isTT_Frac_ones == true);
        public static bool DD__OPMenu_Cursor => (DD__TT_OpMenu?.isTT_Cursor == true);
        public static bool DD__OPMenu_ReplaceInSel => (DD__TT_OpMenu?.isTT_ReplaceInSelection == true);

        public static bool DD__is_OPMenu_Open => (DD__TT_OpMenu is not null);


        static get_set<MyBase> this___DD__Target_MB;
        static get_set<MyBase> ___DD__Target_MB => this___DD__Target_MB ??= new get_set<MyBase>();
        public static MyBase DD__Target_MB { get { return ___DD__Target_MB.get; } }
        /// <summary>
        /// DD__lastTarget_Page must be read after setAll has refreshed DD__Target_Info. Setting
        /// null clears the target but leaves DD__Target_Info and DD__lastTarget_Page as they were.
        /// </summary>
        public static MyBase DD__setTarget_MB(string indent, MyBase t) 
        { 
            MyBase ret = ___DD__Target_MB.set(indent, t);
            if (t != null)
            {
                DD__Target_Info.setAll(indent, t);
                DD__lastTarget_Page = DD__Target_Info.Page;
            }
            return ret;
        }

        static get_set<MyLinkedList<MyLinkedList<MyBase>>> this___DD__Target_SelList;
        static get_set<MyLinkedList<MyLinkedList<MyBase>>> ___DD__Target_SelList => this___DD__Target_SelList ??= new get_set<MyLinkedList<MyLinkedList<MyBase>>>();
        public static MyLinkedList<MyLinkedList<MyBase>> DD__Target_SelList { get { return ___DD__Target_SelList.get; } }
        /// <summary>
        /// DD__Target_Info is filled from the separate cell argument, not from the list. A null
        /// list is stored, but Info, the page and the dump are all left untouched.
        /// </summary>
        public static MyLinkedList<MyLinkedList<MyBase>> DD__setTarget_SelList(string indent, MyLinkedList<MyLinkedList<MyBase>> t, MyBase cell) 
        {

            MyLinkedList<MyLinkedList<MyBase>> ret = ___DD__Target_SelList.set(indent, t);
            if (t != null)
            {
                DD__Target_Info.setAll(indent, cell);
                DD__lastTarget_Page = DD__Target_Info.Page;

                t.DumpList(indent);
            }
            return ret;
        }




        //  Following setTarget_.......  functions are specific to Rows  ============================

        public static MyBase DD__Target_Row
        {
            // Priority order is EqRow, then EqRowCmt, then EqRowDrw. Because the setter fills only
            // one slot, an EqRow set earlier still wins after a comment row is assigned.
            get
            {
                if (DD__Target_EqRow is not null)
                    return DD__Target_EqRow;
                else if (DD__Target_EqRowCmt is not null)
                    return DD__Target_EqRowCmt;
                else
                        return DD__Target_EqRowDrw;
            }
            // Dispatches on the runtime type and passes an empty indent. Any other value,
            // including null, reaches the drawing-row setter, where the as-cast turns a
            // non-drawing value into null.
            set
            {
                if (value is MyEqRow)
                    DD__setTarget_EqRow("", value as MyEqRow);
                else if (value is MyEqRowCmt)
                    DD__setTarget_EqRowCmt("", value as MyEqRowCmt);
                else
                    DD__setTarget_EqRowDrw("", value as MyEqRowDrw);
            }
        }

        static get_set<MyEqRow> this___DD__Target_EqRow;
        static get_set<MyEqRow> ___DD__Target_EqRow => this___DD__Target_EqRow ??= new get_set<MyEqRow>();
        public static MyEqRow DD__Target_EqRow { get { return ___DD__Target_EqRow.get; } }
        /// <summary>
        /// Same pattern as DD__setTarget_MB: store, then on non-null refresh DD__Target_Info and
        /// take its page.
        /// </summary>
        public static MyEqRow DD__setTarget_EqRow(string indent, MyEqRow t) 
        { 
            MyEqRow ret = ___DD__Target_EqRow.set(indent, t);
            if (t != null)
            {
                DD__Target_Info.setAll(indent, t);
                DD__lastTarget_Page = DD__Target_Info.Page;
            }
            return ret;
        }


        static get_set<MyDrawnShape> this___DD__Target_DrwTextBox;
        static get_set<MyDrawnShape> ___DD__Target_DrwTextBox => this___DD__Target_DrwTextBox ??= new get_set<MyDrawnShape>();
        public static MyDrawnShape DD__Target_DrwTextBox { get { return ___DD__Target_DrwTextBox.get; } }
        /// <summary>
        /// Text-box and graph-grid targets are separate slots of the same MyDrawnShape type, and
        /// both follow the store-then-refresh-Info pattern.
        /// </summary>
        public static MyDrawnShape DD__setTarget_DrwTextBox(string indent, MyDrawnShape t) 
        { 
            MyDrawnShape ret = ___DD__Target_DrwTextBox.set(indent, t);
            if (t != null)
            {
                DD__Target_Info.setAll(indent, t);
                DD__lastTarget_Page = DD__Target_Info.Page;
            }
            return ret;
        }

        static get_set<MyDrawnShape> this___DD__Target_GraphGrid;
        static get_set<MyDrawnShape> ___DD__Target_GraphGrid => this___DD__Target_GraphGrid ??= new get_set<MyDrawnShape>();
        public static MyDrawnShape DD__Target_GraphGrid { get { return ___DD__Target_GraphGrid.get; } }
        public static MyDrawnShape DD__setTarget_GraphGrid(string indent, MyDrawnShape t) 
        { 
            MyDrawnShape ret = ___DD__Target_GraphGrid.set(indent, t);
            if (t != null)
            {
                DD__Target_Info.setAll(indent, t);
                DD__lastTarget_Page = DD__Target_Info.Page;
            }
            return ret;
        }

        static get_set<MyEqRowDrw> this___DD__Target_EqRowDrw;
        static get_set<MyEqRowDrw> ___DD__Target_EqRowDrw => this___DD__Target_EqRowDrw ??= new get_set<MyEqRowDrw>();
        public static MyEqRowDrw DD__Target_EqRowDrw { get { return ___DD__Target_EqRowDrw.get; } }



    }

}
