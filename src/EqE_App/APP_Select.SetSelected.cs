/*
 * Keeps the editor's current selection in static state on APP: a stack, text field, cell, drawing,
 * equation row, comment row, drawing row, button, the multi-row list and several pass-through
 * list-row and button-hold slots. Most selections sit in lazily created get_set holders, whose set
 * stores the new value with the caller's member, file and line. Choosing a cell, drawing, equation
 * row, comment row or drawing row deselects the competing kinds through do_set on their holders.
 * Before that, each setter clears the cached bitmaps (clrMyGraphicsBM) of the rows whose selection
 * state changes. On a read-only phone with the editor form on top, most setters log and return
 * null.
 */
using DebugStuff;
using System.Runtime.CompilerServices;
using static System.Diagnostics.Debug;
using static DebugStuff.Global;
using static DebugStuff.MyDebug;
using static EqE_App.MyForms;
using static EqE_App.MyForms.Form_Editor;

namespace EqE_App
{
    public static partial class APP
    {
        /// <summary>
        /// Creates the holder on first use, so the public getter never dereferences null. Other
        /// setters reach this___Selected_Stack directly with ?. and skip it while it is still null.
        /// </summary>
        static get_set<MyStack> ___Selected_Stack {
            get {
                if (this___Selected_Stack == null)
                    this___Selected_Stack = new get_set<MyStack>();
                return this___Selected_Stack;
            }
        }

        public static MyStack Selected_Stack {
            get { return ___Selected_Stack.get; }
        }
        /// <summary>
        /// Forwards the caller info to the holder's set and returns whatever set returns. Unlike
        /// the other setters it has no read-only check and clears no caches.
        /// </summary>
        public static MyStack setSelected_Stack(string indent, MyStack t = null, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0) => ___Selected_Stack.set(indent, t, m : m, s : s, n : n);

        static get_set<MyTextField> ___Selected_TextField {
            get {
                if (this___Selected_TextField == null)
                    this___Selected_TextField = new get_set<MyTextField>();
                return this___Selected_TextField;
            }
        }

        public static MyTextField Selected_TextField {
            get { return ___Selected_TextField.get; }
        }
        public static MyTextField setSelected_TextField(string indent, MyTextField t = null, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            // Runs only when the field really changes. It drops the cached bitmaps of the equation
            // row and comment row that own the outgoing field, which must happen before the store
            // replaces the field these lookups read from.
            if (Selected_TextField != null && Selected_TextField != t)
            {
                MyEqRow eqrow = Selected_TextField.Get_myEqRow(false);
                eqrow?.myBmpCache.clrMyGraphicsBM(indent);

                MyEqRowCmt eqrowcmt = Selected_TextField.Get_myEqRowCmt(false);
                eqrowcmt?.myBmpCache.clrMyGraphicsBM(indent);
            }

            MyTextField ret = ___Selected_TextField.set(indent, t, m: m, s : s, n : n);
            // Runs after the store, so the button-state update sees the new text field.
            setIfButtonIsDisabled(indent);

            return ret;
        }

        static get_set<MyCell> ___Selected_Cell {
            get {
                if (this___Selected_Cell == null)
                    this___Selected_Cell = new get_set<MyCell>(false);
                return this___Selected_Cell;
            }
        }
        /// <summary>
        /// Holder built with a false argument, as with the equation row holder.
        /// </summary>
        public static MyCell Selected_Cell {
            get { return ___Selected_Cell.get; }
        }

        public static MyCell setSelected_Cell(string indent, MyCell t = null, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            // Guard comes first, so on a read-only phone nothing is stored or cleared and the
            // result is null.
            if (isPhone_ReadOnly && getTop(indent) == eForms.eForm_Editor)
            {
                MyDebug.DPrint_whereFrom($"{indent} Editing not alloued on phones in the editor");
                return null;
            }

            MyCell ret = null;
            if (Selected_Cell != null && Selected_Cell != t)
            {
                // The outgoing cell's equation row loses its cached bitmap only when a different
                // cell, or null, is being selected.
                MyEqRow eqrow = Selected_Cell?.Get_myEqRow(false);
                eqrow?.myBmpCache?.clrMyGraphicsBM(indent);
            }

            // Under doSpecialEditMode the cell is not stored and ret stays null, but a non-null t
            // still deselects the other kinds below.
            if (!doSpecialEditMode)
            {
                ret = ___Selected_Cell.set(indent, t, m: "setSelected_Cell");

                setIfButtonIsDisabled(indent);
            }

            if (t != null)
            {
                clrSelected_MyTextBox(indent);

                // These caches are read through the Selected_* getters, so they are cleared before
                // do_set runs on the same holders.
                MyEqRowCmt eqrowcmt = Selected_MyComment?.Get_myEqRowCmt(false);
                eqrowcmt?.myBmpCache?.clrMyGraphicsBM(indent); 

                MyEqRowCmt eqrowcmt_1 = Selected_EqRowCmt?.Get_myEqRowCmt(false);
                eqrowcmt_1?.myBmpCache?.clrMyGraphicsBM(indent);

                MyEqRowDrw eqrowdrw = Selected_Drawing?.Get_myEqRowDrw(false);
                eqrowdrw?.myBmpCache?.clrMyGraphicsBM(indent);

                this___Selected_MyComment?.do_set(indent, m: m, s: s, n: n);
                this___Selected_EqRowCmt?.do_set(indent, m: m, s: s, n: n);
                // Keeps the drawing that was selected before do_set, so its buttons can still be
                // hidden afterwards.
                MyDrawing temp_Selected_Drawing = Selected_Drawing;
                this___Selected_Drawing?.do_set(indent, m: m, s: s, n: n);
                if (temp_Selected_Drawing != null)
                    temp_Selected_Drawing.setButtonsVisible(indent, false);
            }
            else
            {
                // With a null cell nothing else is deselected; the active node is refreshed
                // instead.
                setActiveNode_wRefresh(indent) ;
            }

            return ret;
        }

        public static get_set<MyDrawing> ___Selected_Drawing {
            get {
                if (this___Selected_Drawing == null)
                    this___Selected_Drawing = new get_set<MyDrawing>();
                return this___Selected_Drawing;
            }
        }
        public static MyDrawing Selected_Drawing {
            get { return ___Selected_Drawing.get; }
        }
        public static MyDrawing setSelected_Drawing(string indent, MyDrawing t = null, bool shifted = false, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            // Selecting the drawing that is already selected returns straight away. This happens
            // even before the read-only check, so on a phone that call returns the drawing, not
            // null.
            MyDrawing old = Selected_Drawing;
            if (old == t)
                return old;


            if (isPhone_ReadOnly && getTop(indent) == eForms.eForm_Editor)
            {
                MyDebug.DPrint_whereFrom($"{indent} Editing not alloued on phones in the editor");
                return null;
            }
            MyDebug.DPrint_whereFrom($"{indent} setting too: {t?.namedPtr}");

            if (!doSpecialEditMode)
            {
                // Here the button state is updated before the store, unlike the cell and text
                // field setters. Under doSpecialEditMode both steps are skipped, but the rest of
                // the method still runs.
                setIfButtonIsDisabled(indent);
                ___Selected_Drawing.set(indent, t, m: m, s : s, n : n);
            }
            else
            {
                MyDebug.DPrint($"{indent} doing APP.doSpecialEditMode, skip this");
            }

            // Deselecting: the old drawing hides its buttons, drops its shape selection and cached
            // bitmap, and its view stack is queued for a redraw.
            if (t == null)
            {
                if (old != null)
                    old.setButtonsVisible(indent, false);
                if (old != null)
                {
                    old.Sel_DrawnShapes__Clr(indent);
                    old.Get_myEqRowDrw(false)?.myBmpCache?.clrMyGraphicsBM(indent); // For when the screen is Drawing. We are doing it OWP
                    addToDo_RedrawRow(indent, old?.Get_myView_Stk(false));                    
                }
            }
            else
            {
                // Caches are cleared while the getters still point at the old comment, equation
                // row and cell, and only then are those holders set through do_set.
                Selected_MyComment?.Get_myEqRowCmt(false)?.myBmpCache?.clrMyGraphicsBM(indent);
                Selected_EqRowCmt?.Get_myEqRowCmt(false)?.myBmpCache?.clrMyGraphicsBM(indent);
                Selected_EqRow?.Get_myEqRow(false)?.myBmpCache?.clrMyGraphicsBM(indent);
                Selected_Cell?.Get_myEqRow(false)?.myBmpCache?.clrMyGraphicsBM(indent);

                this___Selected_EqRowCmt?.do_set(indent, m: m, s: s, n: n);
                this___Selected_EqRow?.do_set(indent, m: m, s: s, n: n);
                this___Selected_Cell?.do_set(indent, m: m, s: s, n: n);
                this___Selected_MyComment?.do_set(indent, m: m, s: s, n: n);
                // A shifted selection keeps the multi-row list and RowsCopiedFrom_page. A plain
                // click clears both.
                if (!shifted)
                {
                    Selected_Row_List__Clr(indent);
                    RowsCopiedFrom_page = null;
                }

                // Reads Selected_Drawing back rather than using t. Under doSpecialEditMode this is
                // the drawing still stored, not t.
                if (Selected_Drawing != null)
                {
                    if (Selected_Drawing != null)
                        Selected_Drawing.setButtonsVisible(indent, true);
                    Selected_Drawing.Get_myEqRowDrw(false)?.myBmpCache?.clrMyGraphicsBM(indent);
                    addToDo_RedrawRow(indent, Selected_Drawing?.Get_myView_Stk(false));                   
                }
            }
            // Runs on both branches, so any drawing change clears the selected text box.
            clrSelected_MyTextBox(indent);
                
            // Returns t even when doSpecialEditMode skipped the store.
            return t;
        }

        /// <summary>
        /// Sets the passed Row to the true Selected_Row 
        /// </summary>
        public static void setSelected_row_cmt_drw(string indent, MyBase row)
        {
            // Dispatches on the runtime type with shifted false. A null row or any other MyBase
            // matches no test and changes nothing.
            if (row is MyEqRow)
                APP.setSelected_EqRow(indent, (MyEqRow)row, false);
            if (row is MyEqRowCmt)
                APP.setSelected_EqRowCmt(indent, (MyEqRowCmt)row, false);
            if (row is MyEqRowDrw)
                APP.setSelected_EqRowDrw(indent, (MyEqRowDrw)row, false);
        }

        static get_set<MyEqRow> ___Selected_EqRow {
            get {
                if (this___Selected_EqRow == null)
                    this___Selected_EqRow = new get_set<MyEqRow>(false);
                return this___Selected_EqRow;
            }
        }
        public static MyEqRow Selected_EqRow {
            get { return ___Selected_EqRow.get; }
        }
        public static MyEqRow setSelected_EqRow(string indent, MyEqRow t, bool shifted = false, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            // Clears the current row's bitmap before the store, while the getter still returns the
            // outgoing row.
            Selected_EqRow?.myBmpCache?.clrMyGraphicsBM(indent);

            // The store happens before the read-only check, so on a read-only phone in the editor
            // t is still stored while the method returns null.
            MyEqRow ret = ___Selected_EqRow.set(indent, t, m: "setSelected_EqRow");

            if (isPhone_ReadOnly && getTop(indent) == eForms.eForm_Editor)
            {
                MyDebug.DPrint_whereFrom($"{indent} Editing not alloued on phones in the editor");
                return null;
            }
            if (!doSpecialEditMode)
            {
                setIfButtonIsDisabled(indent);
            }

            if (Selected_EqRow != null && Selected_EqRow != t)
            {
                Selected_EqRow?.myBmpCache?.clrMyGraphicsBM(indent);
            }

            if (t != null)
            {
                // _this_ may be null; the ?. skips the call rather than throwing.
                _this_?.TurnMsg_Off_min(indent);

                Selected_EqRowCmt?.myBmpCache?.clrMyGraphicsBM(indent);

                // The selected drawing row drops its shape selection and bitmap here, before its
                // field is nulled below.
                Selected_EqRowDrw?.Drawing?.Sel_DrawnShapes__Clr(indent);
                Selected_EqRowDrw?.myBmpCache?.clrMyGraphicsBM(indent);

                Selected_Cell?.Get_myEqRow(false)?.myBmpCache?.clrMyGraphicsBM(indent);
                Selected_MyComment?.Get_myEqRowCmt(false)?.myBmpCache?.clrMyGraphicsBM(indent);

                clrSelected_MyTextBox(indent);

                this___Selected_EqRowCmt?.do_set(indent, m: m, s: s, n: n);
                // The drawing row is a plain field, not a get_set holder, so it is cleared by
                // assignment with no caller info.
                this___Selected_EqRowDrw = null;
                this___Selected_Cell?.do_set(indent, m: m, s: s, n: n);
                MyDrawing temp_Selected_Drawing = Selected_Drawing;
                this___Selected_Drawing?.do_set(indent, m: m, s: s, n: n);
                if (temp_Selected_Drawing != null)
                    temp_Selected_Drawing.setButtonsVisible(indent, false);

                this___Selected_MyComment?.do_set(indent, m: m, s: s, n: n);
                if (!shifted)
                {
                    Selected_Row_List__Clr(indent);
                }
                // Cleared on every non-null selection, shifted or not. In setSelected_Drawing it
                // is cleared only when the call is not shifted.
                RowsCopiedFrom_page = null;
            }

            return ret;
        }

        /// <summary>
        /// Plain static field behind a private property, so it gets no lazy holder, no set logging
        /// and no do_set. Selected_EqRowDrw exposes it read-only.
        /// </summary>
        static MyEqRowDrw this___Selected_EqRowDrw {
            get { return __this___Selected_EqRowDrw; }
            set { __this___Selected_EqRowDrw = value; }
        }
        public static MyEqRowDrw Selected_EqRowDrw {
            get { return this___Selected_EqRowDrw; }
        }
        public static MyEqRowDrw setSelected_EqRowDrw(string indent, MyEqRowDrw t, bool shifted = false, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            // The result is always t, except on the read-only path, which returns null after t has
            // already been stored.
            MyEqRowDrw ret = t;
            MyEqRowDrw old_EqRowDrw = this___Selected_EqRowDrw;
            this___Selected_EqRowDrw = t;

            if (isPhone_ReadOnly && getTop(indent) == eForms.eForm_Editor)
            {
                MyDebug.DPrint_whereFrom($"{indent} Editing not alloued on phones in the editor");
                return null;
            }

            // Selected_EqRowDrw already equals t here, so the previous row is taken from
            // old_EqRowDrw.
            if (old_EqRowDrw != null && old_EqRowDrw != t)
            {
                // Uses ?. nowhere, so old_EqRowDrw.myBmpCache must be non-null whenever the row
                // changes.
                old_EqRowDrw.myBmpCache.clrMyGraphicsBM(indent);
            }

            if (t != null)
            {
                _this_?.TurnMsg_Off_min(indent);

                Selected_EqRowCmt?.myBmpCache?.clrMyGraphicsBM(indent);
                Selected_EqRow?.myBmpCache?.clrMyGraphicsBM(indent);

                if (Selected_EqRowDrw != null)
                {
                    // Hands the row's Drawing to the drawing holder. This only happens if that
                    // holder already exists, because the ?. skips it while it is still null.
                    this___Selected_Drawing?.do_set(indent, Selected_EqRowDrw.Drawing, m: m, s: s, n: n);
                    if (old_EqRowDrw != null && Selected_EqRowDrw != old_EqRowDrw)
                    {
                        // Only a real switch between two drawing rows clears the old drawing's
                        // shape selection. Reselecting the same row keeps its shapes selected.
                        old_EqRowDrw.Drawing?.Sel_DrawnShapes__Clr(indent);
                    }                        

                    // Reads Selected_Drawing after the do_set above, so the buttons shown belong
                    // to the newly handed-over drawing.
                    Selected_Drawing?.setButtonsVisible(indent, true);                    
                }

                Selected_Cell?.Get_myEqRow(false)?.myBmpCache?.clrMyGraphicsBM(indent);
                Selected_MyComment?.Get_myEqRowCmt(false)?.myBmpCache?.clrMyGraphicsBM(indent);

                clrSelected_MyTextBox(indent);

                this___Selected_EqRowCmt?.do_set(indent, m: m, s: s, n: n);
                this___Selected_EqRow?.do_set(indent, m: m, s: s, n: n);
                this___Selected_Cell?.do_set(indent, m: m, s: s, n: n);
                this___Selected_MyComment?.do_set(indent, m: m, s: s, n: n);
                if (!shifted)
                {
                    Selected_Row_List__Clr(indent);
                }
                RowsCopiedFrom_page = null;
            }

            return ret;
        }

        static get_set<MyEqRowCmt> ___Selected_EqRowCmt {
            get {
                if (this___Selected_EqRowCmt == null)
                    this___Selected_EqRowCmt = new get_set<MyEqRowCmt>();
                return this___Selected_EqRowCmt;
            }
        }
        public static MyEqRowCmt Selected_EqRowCmt {
            get { return ___Selected_EqRowCmt.get; }
        }
        public static MyEqRowCmt setSelected_EqRowCmt(string indent, MyEqRowCmt t, bool shifted = false, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            // The old comment row's bitmap is cleared before the store. This uses plain member
            // access, so myBmpCache must be non-null here.
            if (Selected_EqRowCmt != null && Selected_EqRowCmt != t)
            {
                Selected_EqRowCmt.myBmpCache.clrMyGraphicsBM(indent);
            }
            
            // As in setSelected_EqRow, t is stored before the read-only check, and that path
            // returns null.
            MyEqRowCmt ret = ___Selected_EqRowCmt.set(indent, t, m: "setSelected_EqRowCmt");

            if (isPhone_ReadOnly && getTop(indent) == eForms.eForm_Editor)
            {
                MyDebug.DPrint_whereFrom($"{indent} Editing not alloued on phones in the editor");
                return null;
            }
            if (!doSpecialEditMode)
            {
                setIfButtonIsDisabled(indent);
            }

            if (t != null)
            {
                _this_?.TurnMsg_Off_min(indent);

                Selected_EqRow?.myBmpCache?.clrMyGraphicsBM(indent);

                // Deselects a drawing row the same way setSelected_EqRow does: its shapes and
                // bitmap are cleared first, then the field is nulled.
                Selected_EqRowDrw?.Drawing?.Sel_DrawnShapes__Clr(indent);
                Selected_EqRowDrw?.myBmpCache?.clrMyGraphicsBM(indent);

                Selected_Cell?.Get_myEqRow(false)?.myBmpCache?.clrMyGraphicsBM(indent);

                Selected_MyComment?.Get_myEqRowCmt(false)?.myBmpCache?.clrMyGraphicsBM(indent);

                clrSelected_MyTextBox(indent);

                this___Selected_EqRow?.do_set(indent, m: m, s: s, n: n);
                this___Selected_EqRowDrw = null;
                this___Selected_Cell?.do_set(indent, m: m, s: s, n: n);
                MyDrawing temp_Selected_Drawing = Selected_Drawing;
                this___Selected_Drawing?.do_set(indent, m: m, s: s, n: n);
                if (temp_Selected_Drawing != null)
                    temp_Selected_Drawing.setButtonsVisible(indent, false);
                this___Selected_MyComment?.do_set(indent, m: m, s: s, n: n);
                if (!shifted)
                {
                    Selected_Row_List__Clr(indent);
                }
                RowsCopiedFrom_page = null;
            }

            return ret;
        }

        /// <summary>
        /// Plain pass-through over the backing field, with no side effects on set.
        /// </summary>
        public static MyView_Stk Selected_ListRow_Contacts {
            get {
                return ___Selected_ListRow_Contacts;
            }
            set {
                ___Selected_ListRow_Contacts = value;
            }
        }

        /// <summary>
        /// Created on first use, like Selected_Row_List. It can hold fewer rows than
        /// Selected_Row_List because it skips compressed rows.
        /// </summary>
        public static MyLinkedList<MyBase> Selected_Row_List_forHighlight {
            get {
                if (___Selected_Row_List_forHighlight == null)
                    ___Selected_Row_List_forHighlight = new MyLinkedList<MyBase>("Selected_Row_List_forHighlight");
                return ___Selected_Row_List_forHighlight;
            }
        }
        public static MyLinkedList<MyBase> Selected_Row_List {
            get {
                if (___Selected_Row_List == null)
                    ___Selected_Row_List = new MyLinkedList<MyBase>("Selected_Row_List");
                return ___Selected_Row_List;
            }
        }

        /// <summary>
        /// Takes a non-null row: it is added to both lists before Get_mySection is called on it, so
        /// a null row throws after those adds. Duplicates are not filtered here.
        /// </summary>
        public static void Selected_Row_List_Add(string indent, MyBase row)
        {
            Selected_Row_List.Add(row);
            Selected_Row_List_forHighlight.Add(row);
            
            // Need to add all compressed rows
            MySection sect = row.Get_mySection(false);
            // Example: selecting index 0 of a compressed section that hides 3 rows makes
            // Selected_Row_List grow by 4 and the highlight list by 1.
            if (row.myIndex == 0 && sect != null && sect.isCompressed)
            {                
                foreach (MyBase compressedRow in sect.compressedRows )
                {
                    Selected_Row_List.Add(compressedRow);
                }
            }
        }
        /// <summary>
        /// A comparer over MyBase rows; any other object fails the cast. It orders by section index
        /// when both sections are known and differ. Otherwise, when either section is null or both
        /// rows share a section, it orders by row index.
        /// </summary>
        public static int CompareForSelectedRows(object n1, object n2)
        {
            MyBase myb1 = (MyBase)n1;
            MyBase myb2 = (MyBase)n2;
            MySection sect1 = myb1.Get_mySection(false);
            MySection sect2 = myb2.Get_mySection(false);
            if ((sect1 != null) && (sect2 != null) && (sect1 != sect2))
            {
                // Example: a row in section 2 against a row in section 1 returns 1, whatever their
                // row indices are.
                if (sect1.myIndex < sect2.myIndex)
                    return -1;
                else if (sect1.myIndex > sect2.myIndex)
                    return 1;
                else
                    return 0;
            }
            else
            {
                if (myb1.myIndex < myb2.myIndex)
                    return -1;
                else if (myb1.myIndex > myb2.myIndex)
                    return 1;
                else
                    return 0;
            }
        }
        /// <summary>
        /// The public add path, with the read-only check. Each add also empties
        /// OpMenus_MultiRow_List after the row is added.
        /// </summary>
        public static void Selected_Row_List__Add(string indent, MyBase mb)
        {
            if (isPhone_ReadOnly && getTop(indent) == eForms.eForm_Editor)
            {
                MyDebug.DPrint_whereFrom($"{indent} Editing not alloued on phones in the editor");
                return;
            }

            Selected_Row_List_Add(indent, mb);
            MyOp.OpMenus_MultiRow_List.Clear("");

            MyDebug.DPrint_whereFrom($"{indent}Selected_Row_List.Add: {mb?.namedPtr}    Count: {Selected_Row_List.Count}");


            
        }
        /// <summary>
        /// Logs only when there is something to clear, but always clears both lists so they stay in
        /// step.
        /// </summary>
        public static void Selected_Row_List__Clr(string indent)
        {
            if (Selected_Row_List.Count > 0)
            {

                MyDebug.DPrint_whereFrom($"{indent}Selected_Row_List.Clear:        Count: {Selected_Row_List.Count}");
            }
            Selected_Row_List.Clear("");
            Selected_Row_List_forHighlight.Clear("");
        }

        public static MyView_Stk Selected_ListRow_Other_1 {
            get {
                return ___Selected_ListRow_Other_1;
            }
            set {
                ___Selected_ListRow_Other_1 = value;
            }
        }
        public static MyView_Stk Selected_ListRow_Other_2 {
            get {
                return ___Selected_ListRow_Other_2;
            }
            set {
                ___Selected_ListRow_Other_2 = value;
            }
        }
        public static MyView_Stk Selected_ListRow_Other_3 {
            get {
                return ___Selected_ListRow_Other_3;
            }
            set {
                ___Selected_ListRow_Other_3 = value;
            }
        }

        static get_set<MyComment> ___Selected_MyComment {
            get {
                if (this___Selected_MyComment == null)
                    this___Selected_MyComment = new get_set<MyComment>();
                return this___Selected_MyComment;
            }
        }

        public static MyComment Selected_MyComment {
            get { return ___Selected_MyComment.get; }
        }

        /// <summary>
        /// Calls clearButHoldsForOther first. Both the outgoing and incoming buttons are queued for
        /// eRefreshMB before the holder changes, so the old one is queued while Selected_Button
        /// still returns it.
        /// </summary>
        public static MyView_Stk setSelected_Button(string indent, MyView_Stk t = null, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            clearButHoldsForOther(indent);

            if (Selected_Button != null)
            {
                addMyToDo("button: ", eToDo.eRefreshMB, Selected_Button, m, s, n);
            }
            if (t != null) {
                addMyToDo("button: ", eToDo.eRefreshMB, t, m, s, n);
             
            }

            return ___Selected_Button.set(indent, t, m: m, s : s, n : n);
        }




        public static MyView_Stk Selected_ButtonHold {
            get {
                return ___Selected_ButtonHold;
            }
            set {
                ___Selected_ButtonHold = value;
                // Every assignment, null included, queues a refresh of the editor view stack.
                // getMyVS is skipped when _myEditorPB is null, and null is then passed on.
                addMyToDo("button: ", eToDo.eRefreshMB, _myEditorPB?.getMyVS());
            }
        }

        public static MyView_Stk Selected_ButtonHold_1 {
            get {
                return ___Selected_ButtonHold_1;
            }
            set {
                ___Selected_ButtonHold_1 = value;
            }
        }
        public static MyView_Stk Selected_ButtonHold_2 {
            get {
                return ___Selected_ButtonHold_2;
            }
            set {
                ___Selected_ButtonHold_2 = value;
            }
        }
        public static MyView_Stk Selected_ButtonHold_3 {
            get {
                return ___Selected_ButtonHold_3;
            }
            set {
                ___Selected_ButtonHold_3 = value;
            }
        }

        public static MyView_Stk Selected_ListRow_Orgs {
            get {
                return ___Selected_ListRow_Orgs;
            }
            set {
                ___Selected_ListRow_Orgs = value;
            }
        }

        /// <summary>
        /// The loop never stops early, so despite the name it returns the last eTextBox in
        /// Selected_Shapes order. It returns null when there is no drawing or no text box.
        /// </summary>
        public static MyDrawnShape getFirstSelectedTextBox()
        {
            MyDrawnShape dsFirst = null;
            if (Selected_Shapes != null)
                foreach (MyDrawnShape ds in Selected_Shapes)
                {
                    if (ds.myShape == MyBase.eDrawMode_Shape.eTextBox)
                    {
                        dsFirst = ds;
                    }
                }
            return dsFirst;
        }
        /// <summary>
        /// Null when no drawing is selected; otherwise the selected drawing's own list, not a copy
        /// made here.
        /// </summary>
        public static MyArrayList<MyBase> Selected_Shapes {
            get {
                MyDrawing drawing = Selected_Drawing;
                if (drawing != null)
                {
                    return drawing.Selected_Shapes;
                }
                return null;
            }
        }
        /// <summary>
        /// Clears every selection kind by passing null to each setter. On a read-only phone in the
        /// editor, setSelected_Cell returns before storing, and so does setSelected_Drawing while a
        /// drawing is selected, so those selections survive.
        /// </summary>
        public static void clearSelected_Fields(string indent)
        {
            setSelected_Cell(indent, null);
            setSelected_EqRow(indent, null, false);
            setSelected_EqRowCmt(indent, null, false);
            setSelected_MyComment(indent, null, false);

            // Shapes are cleared while Selected_Drawing still returns the drawing, before
            // setSelected_Drawing nulls it.
            Selected_Drawing?.Sel_DrawnShapes__Clr(indent);
            setSelected_Drawing(indent, null, false);
            setSelected_TextField(indent, null);

            clrSelRect_TopBottom(indent);

            Selected_Row_List__Clr(indent);
        }
        /// <summary>
        /// Same as clearSelected_Fields but without setSelected_EqRow, so the selected equation row
        /// is kept.
        /// </summary>
        public static void clearMutuallyExclusive(string indent)
        {
            setSelected_Cell(indent, null);
            setSelected_EqRowCmt(indent, null, false);
            setSelected_MyComment(indent, null, false);

            Selected_Drawing?.Sel_DrawnShapes__Clr(indent);
            setSelected_Drawing(indent, null, false);
            setSelected_TextField(indent, null);
            clrSelRect_TopBottom(indent);

            // Desn't clear the Selected_Row_List
        }

    }
}
