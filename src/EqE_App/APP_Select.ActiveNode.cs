/*
 * Tracks what the user has selected and where the cursor sits, across comments, text boxes, rows,
 * cells, drawings and text fields, in the static APP class. Selecting one kind of item clears the
 * others. setSelected_MyComment and setSelected_MyTextBox reset the row, cell and drawing
 * selections, and Set_Selected walks a stack's parents to decide which kinds to select. The cursor
 * has two stores: ActiveNode, held in a lazily created get_set, and New_ActiveNode, a plain field
 * written by setNew_ActiveNode, which also queues a cursor action on MyToDoSemaphore. While the
 * editor is the top form on a read-only phone, selection and cursor requests are refused or
 * cleared.
 */
using System.Runtime.CompilerServices;
using DebugStuff;

namespace EqE_App
{
    public static partial class APP
    {
        /// <summary>
        /// Returns null and changes nothing while the editor is the top form on a read-only phone.
        /// A non-null t also clears the cached bitmaps of the selected row, drawing row and cell
        /// row. It then resets the text box, row, cell and drawing selections. Passing null clears
        /// only the comment selection.
        /// </summary>
        public static MyComment? setSelected_MyComment(string indent, MyComment? t, bool shifted = false, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            if (isPhone_ReadOnly && MyForms.getTop(indent) == MyForms.eForms.eForm_Editor)
            {
                MyDebug.DPrint_whereFrom($"{indent} Editing not alloued on phones in the editor");
                return null;
            }

            // The old comment's row bitmap is cleared only when the selection moves to a different
            // comment, so selecting the same comment again keeps its cached drawing.
            if (APP.Selected_MyComment is not null
                && APP.Selected_MyComment != t) // its not pointing to the same location
            {
                APP.Selected_MyComment.Get_myEqRowCmt(false)?.myBmpCache.clrMyGraphicsBM(indent); // needs to clr rect
            }

            MyComment? rtn = null;
            // In special edit mode the stored comment is left as it was and the method returns
            // null.
            if (!doSpecialEditMode)
            {
                rtn = ___Selected_MyComment.set(indent, t);
                MyForms.Form_Editor.setIfButtonIsDisabled(indent);
            }

            if (t is not null)
            {
                // These caches are cleared ahead of the do_set calls below that reset the row,
                // cell and drawing selections.
                Selected_EqRow?.myBmpCache?.clrMyGraphicsBM(indent);

                if (Selected_EqRowDrw is MyEqRowDrw)
                {
                    Selected_EqRowDrw.Drawing?.Sel_DrawnShapes__Clr(indent);  // does DrawnShape Refresh
                }

                Selected_EqRowDrw?.myBmpCache?.clrMyGraphicsBM(indent);

                Selected_Cell?.Get_myEqRow(false)?.myBmpCache?.clrMyGraphicsBM(indent);

                clrSelected_MyTextBox(indent);
                this___Selected_EqRow?.do_set(indent, null, "");
                this___Selected_Cell?.do_set(indent, null, "");

                // The drawing is captured before its selection is cleared, so its buttons can
                // still be hidden afterwards.
                var drw = Selected_Drawing;
                this___Selected_Drawing?.do_set(indent, null, "", null, m, s, n);

                if (drw != null) { drw.setButtonsVisible(indent, false); }
                // Selecting a comment forgets the page that rows were copied from.
                RowsCopiedFrom_page = null;
            }
            return rtn;
        }

        /// <summary>
        /// Created on first access, so callers never see a null holder.
        /// </summary>
        private static get_set<MyTextBox> ___Selected_MyTextBox
        {
            get
            {
                if (this___Selected_MyTextBox == null)
                { this___Selected_MyTextBox = new get_set<MyTextBox>(); }
                return this___Selected_MyTextBox;
            }
        }

        public static MyTextBox? Selected_MyTextBox
        {
            get
            {
                return ___Selected_MyTextBox.get;
            }
        }

        /// <summary>
        /// Clears only the text box selection. It skips the phone check, the focus events and the
        /// clearing of other selections that setSelected_MyTextBox does.
        /// </summary>
        public static void clrSelected_MyTextBox(string indent, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            ___Selected_MyTextBox.set(indent, null); // call to clr the row
        }

        /// <summary>
        /// Stores the text box without firing focus events or clearing any other selection.
        /// </summary>
        public static void setSelected_MyTextBox_only(string indent, MyTextBox? t)
        {
            ___Selected_MyTextBox.set(indent, t);
        }

        /// <summary>
        /// Has the same phone guard as setSelected_MyComment. When a different box was selected, it
        /// fires that box's Unfocussed event, stores t and refreshes the editor's button state. It
        /// then fires the Focussed event for the new box and clears the other selections. If the
        /// same box is selected again, diff is false and no events fire, but the other selections
        /// are still cleared.
        /// </summary>
        public static MyTextBox? setSelected_MyTextBox(string indent, MyTextBox? t)
        {
            if (isPhone_ReadOnly && MyForms.getTop(indent) == MyForms.eForms.eForm_Editor)
            {
                MyDebug.DPrint_whereFrom($"{indent} Editing not alloued on phones in the editor");
                return null;
            }

            // diff must be computed before the set below, because afterwards Selected_MyTextBox
            // already returns t.
            bool diff = APP.Selected_MyTextBox != t;
            if (APP.Selected_MyTextBox != null && diff)
            {
                MyForms.MyControl_TextBox tb = APP.Selected_MyTextBox.myControl_TextBox;

                // No focus events are raised while the Waiting form is on top. The event name is
                // built from the top form, the text box kind, the Unfocussed tag and the control's
                // name.
                if (MyForms.getTop(indent) != MyForms.eForms.eForm_Waiting)
                {
                    MyForms.MyEvent.callEventMethod(
                        indent,
                        MyForms.MyEvent.makeEventName(MyForms.getTop(indent),
                                            MyForms.kTextBox_Name,
                                            MyForms.kUnfocussed_Name,
                                            APP.Selected_MyTextBox.myControl_TextBox.Name),
                        tb,
                        new MyForms.MyEventArgs(MyForms.MyEventArgs.eEventType.eListView_Row, 0),
                        MyForms.getTopInstance(indent)
                        );
                }
            }
            // The new box is stored before the Focussed event, because that event reads the box
            // back through Selected_MyTextBox.
            var rtn = ___Selected_MyTextBox.set(indent, t);

            MyForms.Form_Editor.setIfButtonIsDisabled(indent); // fixes the paste cannot be done with an element being edited
            if (t is not null)
            {
                if (diff && MyForms.getTop(indent) != MyForms.eForms.eForm_Waiting)
                {
                    // This now reads t back, so the Focussed event goes to the newly selected box.
                    MyForms.MyControl_TextBox? tb = APP.Selected_MyTextBox?.myControl_TextBox;

                    if (tb != null)
                    {
                        MyForms.MyEvent.callEventMethod(
                            indent,
                            MyForms.MyEvent.makeEventName(MyForms.getTop(indent),
                                                   MyForms.kTextBox_Name,
                                                   MyForms.kFocussed_Name,
                                                   APP.Selected_MyTextBox.myControl_TextBox.Name),
                            tb,
                            new MyForms.MyEventArgs(MyForms.MyEventArgs.eEventType.eListView_Row,0),
                            MyForms.getTopInstance(indent)
                            );
                    }
                }


                // These clears run whenever t is non-null, even when the same box was selected
                // again.
                this___Selected_EqRowCmt?.do_set(indent, null, ""); // also in setSelected_TextField
                this___Selected_EqRow?.do_set(indent, null, "");
                this___Selected_Cell?.do_set(indent, null, "");

                var drw = Selected_Drawing;
                this___Selected_Drawing?.do_set(indent, null, "");

                if (drw != null) { drw.setButtonsVisible(indent, false); }
                drw?.Sel_DrawnShapes__Clr(indent);  // does DrawnShape Refresh

                RowsCopiedFrom_page = null;
            }
            return rtn;
        }

        /// <summary>
        /// The movable active node
        /// </summary>
        private static get_set<MyBase> ___ActiveNode
        {
            get {
                // Built on first use with the Debug_Cursor setting passed to the holder.
                if (this___ActiveNode == null) { this___ActiveNode = new get_set<MyBase>(Debug_Cursor); }
                return this___ActiveNode;
            }
        }

        public static MyBase? ActiveNode
        {
            // The property getter creates the holder, so this read never fails on a missing
            // holder.
            get { return ___ActiveNode? .get; }
        }

        /// <summary>
        /// Same as setActiveNode, but it always queues a refresh of the affected view stack.
        /// </summary>
        public static MyBase? setActiveNode_wRefresh(string indent, MyBase? t =null, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        { return setActiveNode(indent, t, wRefresh : true, m, s, n); }

        /// <summary>
        /// A node whose cursor side is Right while noCursor_Right is set, or Left while
        /// noCursor_Left is set, is rejected. The method then returns null and ActiveNode stays
        /// unchanged. A null t clears the node; because the ___ActiveNode getter never returns
        /// null, clearing always counts as a change.
        /// </summary>
        public static MyBase? setActiveNode(string indent, MyBase? t = null, bool wRefresh =false, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            bool changed = false;
            MyBase? rtn = ActiveNode;
            if (t is not null)
            {
                rtn = t;
                changed = true;
               
                // check the node before it is set, may not be set because of bad locations...
                if (t.WhichCursor == eCursorLoc.Right && t.noCursor_Right)
                {
                    MyDebug.DPrint_eyeCatcher($"Cannot have Right cursor on this myBase: {t.namedPtr}");
                    return null;
                }
                if (t.WhichCursor == eCursorLoc.Left && t.noCursor_Left)
                {
                    MyDebug.DPrint_eyeCatcher($"Cannot have Left cursor on this myBase: {t.namedPtr}");
                    return null;
                }
            }
            else if (___ActiveNode is not null)
            {
                changed = true;
            }
            MyBase? rtn2 = ___ActiveNode.set(indent, t); // this will always do a ShowActiveNode to setup for a redraw, but may not short use it
            // rtn is the new node or, when clearing, the previous ActiveNode. For example,
            // clearing node X with wRefresh queues eRefreshMB on X's view stack, so the view
            // losing the cursor is redrawn.
            if(rtn is not null && changed && wRefresh) { addMyToDo(indent, eToDo.eRefreshMB, rtn.Get_myView_Stk(false)); }

            return rtn2;
        }


        /// <summary>
        /// True only for the three cell-like stack types. null and any other type give false.
        /// </summary>
        public static bool isCellType(MyBase? mb)
        {
            if (mb is MyMultiLineStk
             || mb is MyCell
             || mb is MyMultiLineTF)
            { return true; }
            return false;
        }

        /// <summary>
        /// Debug, need to force redraw to show cursor movement, call ShowActiveNode
        /// 
        /// Only set this value with when just moving the cursor.
        /// Only used when just moving a cursor, not hideing it
        /// the data field will hold the old value so it can be restored later.
        /// </summary>
        private static object? ____New_ActiveNode  //  always  needs refreshing
        {
            get { return _______New_ActiveNode; }
            set { _______New_ActiveNode = value; }
        }

        /// <summary>
        /// Read-only view; in this code only setNew_ActiveNode writes the backing value.
        /// </summary>
        public static object? New_ActiveNode
        { 
            get { return ____New_ActiveNode; }
        }


        /// <summary>
        /// Does nothing during the startup cursor-blink pause. It also does nothing in the special
        /// edit mode (except CBs and shifted), unless the phone is read-only. A non-null value
        /// resets the blink pause and blink state first.
        /// </summary>
        public static void setNew_ActiveNode(string indent, MyBase? value)
        {
            if (StartupPauseCursorBlink)
            { return; }

            if (doSpecialEditMode_exceptCBs_and_Shifted && !isPhone_ReadOnly)
            {
                MyDebug.DPrint($"{indent} doing APP.doSpecialEditMode_exceptCBs, skip this");
                return;
            }

            MyBase? rtn = value;

            if (value is not null)
            {
                setPauseCursorBlink(indent, false);
                APP.setBlinkCursor_On(indent, false);

                // A node flagged isNoCursor is stored as null instead. New_ActiveNode is then
                // cleared rather than pointing at it, and no cursor action is queued.
                if (rtn.isNoCursor)
                {
                    MyDebug.DPrint_whereFrom($"no cursor allowed: {Dynamics.NamedPtr(rtn)}");
                    bool diag = rtn.isNoCursor;
                    rtn = null;
                }
            }
            else if(____New_ActiveNode is not null && Debug_Cursor)
            {
                MyDebug.DPrint_whereFrom($"Set New_ActiveNode: null  prev: {(____New_ActiveNode as MyBase).namedPtr}");
            }

            if (rtn is not null && Debug_Cursor)
            {
                MyDebug.DPrint_whereFrom($"Set New_ActiveNode: {Dynamics.NamedPtr(rtn)}", deepStack : MyDebug.kDeepStack);
            }

            ____New_ActiveNode = rtn;  // used in INotify red

            // Only a real cursor target queues a cursor action; storing null queues nothing.
            if (rtn is not null) { MyToDoSemaphore.addItem("ActiveNode: ", MyToDoSemaphore.eWhatAction.cursor); }
        }

        /// <summary>
        /// Returns the current ActiveEq and records eq in New_ActiveEq. ActiveEq itself is not
        /// changed here.
        /// </summary>
        public static MyView_Stk? SetActiveEq(MyView_Stk? eq)
        {
            var rtn = ActiveEq;
            New_ActiveEq = eq; // save it later
            return rtn;
        }
        /// <summary>
        /// Picks where the cursor should land for node, then hands the result to setNew_ActiveNode.
        /// On a read-only phone in the editor, or for a null node, the cursor is cleared.
        /// </summary>
        public static void Set_NewActiveNode(string indent, MyBase? node)
        {
            MyDebug.Enable_DebugDPrints(indent);

            if (isPhone_ReadOnly && MyForms.getTop(indent) == MyForms.eForms.eForm_Editor)
            {
                MyDebug.DPrint_whereFrom($"{indent} Cursor not allowed on phones in the editor, only text boxes");
                setNew_ActiveNode(indent, null);
                return;
            }
            if (node == null)
            { setNew_ActiveNode(indent, null);  return; }

            eCursorLoc where = eCursorLoc.none;
            if (node is not null)
            { where = node.WhichCursor; }

            // A text field never holds the cursor itself; the cursor goes to its first child.
            if (node is MyTextField) // we jump to the first element of the field
            {
                MyNode? child = node.GetChild_myNode();  // can't use getFirst it requires the parent
                if (child == null)
                {
                    MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(node)} field is empty, insert a ' ' to have a cursor ");
                    // The field is emptied so it ends up holding only the placeholder row built
                    // next: an mrow with one mo of Entity.EmptyBox.
                    node.ChildClearAll(indent);

                    var x = new MyXml(ML.mrow(ML.mo(Entity.EmptyBox, "")));
                    bool not_added = false;
                    MyBase? myBase = null;
                    var newChild = ML.MakeFromXml(indent, ML.Get_XmlDocElement(indent, x, false), false, null, ref not_added, Debug_SkipVerify, false, ref myBase);
                    node.myAddChild(indent, newChild);
                    // The layout is computed so the new placeholder has a size before the cursor
                    // is placed on it.
                    node.CalcSizeLayout(indent, eDebug.Turn_Off);

                    if (newChild is not null)
                    {
                        if(newChild.noCursor_Left && newChild.noCursor_Right  && where != eCursorLoc.Box) // need to find which bmp to draw
                        {
                            newChild = newChild.NextCursor(indent, eCursorLoc.Left); // this will mark the parent bmp as in use
                        }
                        APP.setNew_ActiveNode(indent, newChild);  //will also mark the parent bmp  as in use
                    }
                }
                else
                {
                    MyBase? myBase2 = child;
                    // When the first child allows a cursor on neither side and the cursor is not a
                    // Box cursor, the next Left cursor position is used instead.
                    if(child.noCursor_Left && child.noCursor_Right  && where != eCursorLoc.Box) // need to find which bmp to draw
                    {
                        myBase2 = myBase2.NextCursor(indent, eCursorLoc.Left); // this will mark the parent bmp as in use
                    }
                    APP.setNew_ActiveNode(indent, myBase2); //will also mark the parent bmp as in use, this allows us to draw this frame
                }
            }
            else // handle most common cast
            {
                MyBase? myBase = node;
                // A node that allows a cursor on neither side, with a non-Box cursor, is cleared
                // only when NextCursor Left returns the node itself. In every other case the node
                // is passed on unchanged.
                if(node.noCursor_Left && node.noCursor_Right && where !=eCursorLoc.Box && myBase.NextCursor(indent, eCursorLoc.Left) == myBase) 
                { myBase = null; }

                APP.setNew_ActiveNode(indent, myBase);

                }
        }
        /// <summary>
        /// This is for mouse selection or programmatic selection, sets a single var
        /// 
        /// USE WITH Set_SelectedTextField(....
        /// </summary>
        public static void Set_Selected(string indent, MyStack? stk, int whichCell =0, bool shifted = false, bool skipUnselect = false)
        {
            // Does nothing when stk is null. It also does nothing when stk's cell equals
            // Selected_Cell, which includes the case where stk is in no cell and no cell is
            // selected. Otherwise it clears the form's selection (unless skipUnselect) and picks
            // the first matching kind among row, label, text box, comment, row comment and drawing
            // row. It then also applies cell, drawing and text field selections.
            MyDebug.Enable_DebugDPrints(indent);

            bool debug = true;
            // Set debug to true here to print the selection trace.
            debug = false;


            if(debug) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(stk)}       current ActiveNode {Dynamics.NamedPtr(APP.ActiveNode)}"); }

            if (stk is not null)
            {
                stk.Get_Parents(indent,  // deco calls when testing debugger finds some parents??
                                        out MyEqRow? myEqRow, out MyCell? myCell,
                                        out MatrixCell? matrixCell, out MyDrawing? myDrawing,
                                        out MyComment? myComment, out MyEqLabel? myEqLabel, out MyEqRowCmt? myEqRowCmt,
                                        out MyEqRowDrw? myEqRowDrw,
                                        out MyTextField? myTextField, out MyStack? myStack);
                MyTextBox? tb = stk.Get_myTextBox(false);

                if(debug) { MyDebug.DPrint($"{indent}  eqRowCmt {Dynamics.NamedPtr(myEqRowCmt)}      APP.Selected_EqRowCmt {Dynamics.NamedPtr(APP.Selected_EqRowCmt)}"); }
                if (stk.Get_myCell(false) != APP.Selected_Cell)
                {
                    if(!skipUnselect) 
                    {
                        UnSelectForm(indent, myEqRow, myDrawing, shifted);
                    }

                    MyTextField? stkNotCell = null;
                    MyBase? setNotCell = null; // for refresh

                    if (myCell == null)
                    {
                        stkNotCell = stk.Get_myTextField(false);
                    }

                    if (myEqRow != null) // in comments would not have row
                    {
                        // whichCell 1 selects the row, 2 the left cell and 4 the right cell; any
                        // other value adds nothing. The row is selected afterwards in every case.
                        // For example, 2 selects LeftCell and then myEqRow.
                        switch (whichCell)
                        {
                            case 1: APP.setSelected_EqRow(indent, myEqRow, shifted); break;
                            case 2: APP.setSelected_Cell(indent, myEqRow.LeftCell); break;
                            case 4: APP.setSelected_Cell(indent, myEqRow.RightCell); break;
                        }
                        APP.setSelected_EqRow(indent, myEqRow, shifted);

                        if (debug) { MyDebug.DPrint($"{indent}  current APP.Selected_EqRow {Dynamics.NamedPtr(APP.Selected_EqRow)}"); }
                        setNotCell = APP.Selected_EqRow;
                    }
                    else if (myEqLabel != null)
                    {
                        if (debug) { MyDebug.DPrint($"{indent}  here A.1"); }
                        // myEqRow is null in this branch, so the row selection is set to null.
                        setSelected_EqRow(indent,myEqRow,shifted);
                        setNotCell = APP.Selected_EqRow;
                    } 
                    else if (tb != null)
                    {
                        if (debug) { MyDebug.DPrint($"{indent}  here A.2"); }
                        setSelected_MyTextBox(indent, tb);
                        setNotCell = APP.Selected_MyTextBox;
                    }
                    else if (myComment != null)
                    {
                        if (debug) { MyDebug.DPrint($"{indent}  here A.3"); }

                        setSelected_MyComment(indent, myComment, shifted);
                        setNotCell = APP.Selected_MyComment;
                    }
                    else if (myEqRowCmt != null)
                    {
                        if (debug) { MyDebug.DPrint($"{indent}  here A.4"); }

                        setSelected_EqRowCmt(indent, myEqRowCmt, shifted);
                        setNotCell = APP.Selected_EqRowCmt;
                    }
                    else if (myEqRowDrw != null)
                    {
                        if (debug) { MyDebug.DPrint($"{indent}  here A.5"); }
                        setSelected_EqRowDrw(indent,myEqRowDrw, shifted);
                        setNotCell = APP.Selected_EqRowDrw;
                    }
                    // These three checks are independent of the chain above, and each clears the
                    // mutually exclusive selections first. For a stack inside a row's cell, the
                    // row is selected first, then the cell, and setNotCell ends as the cell.
                    if (myCell != null)
                    {
                        clearMutuallyExclusive(indent);

                        setSelected_Cell(indent,myCell);

                        setNotCell = myCell;
                    }
                    if (myDrawing != null)
                    {
                        clearMutuallyExclusive(indent);

                        setSelected_Drawing(indent,myDrawing, shifted);

                        setNotCell = myDrawing;
                    }
                    if (myTextField != null)
                    {
                        clearMutuallyExclusive(indent);

                        APP.setSelected_TextField(indent, myTextField);

                        setNotCell = myTextField;
                    }

                    // stkNotCell is only looked up when no cell was found. It reads the selection
                    // back through Selected_TextField for the refresh.
                    if (stkNotCell != null)
                    {
                        APP.setSelected_TextField(indent, stkNotCell);

                        setNotCell = APP.Selected_TextField;
                    }

                    if (debug) { MyDebug.DPrint($"{indent}  here A.6"); }

                    // Refreshes the view stack of the last item selected. If nothing matched,
                    // setNotCell is null and null is passed.
                    addMyToDo(indent, eToDo.eRefreshMB, setNotCell?.Get_myView_Stk(false));
                }
            }
            if (debug) 
            { MyDebug.DPrint($"{indent} ActiveNode {Dynamics.NamedPtr(ActiveNode)}                      Selected:  TextField {Dynamics.NamedPtr(Selected_TextField)}    Cell {Dynamics.NamedPtr(Selected_Cell)}   EqRow {Dynamics.NamedPtr(Selected_EqRow)}   EqRowCmt {Dynamics.NamedPtr(Selected_EqRowCmt)}      stk/Message: {Dynamics.NamedPtr(Selected_EqRowCmt)}"); 
            }
        }

        /// <summary>
        /// A MyMultiLineTF always counts as not selected. Any other stack counts as selected when
        /// it is the ActiveNode or any of the six current selections.
        /// </summary>
        public static bool is_SelectedTextField(MyStack? tf)
        {
            if (tf is MyMultiLineTF) { return false; } // will always unselect the previous item

            if (tf is not null)
            {
                if (tf == APP.ActiveNode
                    || tf == APP.Selected_TextField || tf == APP.Selected_Cell || tf == APP.Selected_EqRow || tf == APP.Selected_EqRowCmt
                    || tf == APP.Selected_EqRowDrw || tf == APP.Selected_Stack)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This value is editted (usually types of cell and eqrow) and the second part is selected on a ctrl arrow hit
        /// 
        /// USE WITH  Set_Selected(...
        ///   
        /// </summary>

        public static bool Set_SelectedTextField(string indent, MyStack? tf, bool shifted = false)
        {
            // Returns false without changes for a label or a stack already selected. Otherwise it
            // clears the form's selection and selects the first match among row comment, row, text
            // field, and a stack with no text box. It then returns true.
            if (tf == null) { return false; }  // None of the following said that null was selected

            if (!(tf is MyEqLabel) && !is_SelectedTextField(tf))
            {
                MyDebug.Enable_DebugDPrints(indent);
                MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr(tf)}       current Selected_Cell {Dynamics.NamedPtr(APP.ActiveNode)}");
                UnSelectForm(indent, null, null, shifted);

                MyEqRowCmt? myEqRowCmt = tf.Get_myEqRowCmt(false);
                if (myEqRowCmt != null)
                {
                    setSelected_EqRowCmt(indent, myEqRowCmt, shifted);
                    RefreshMe(indent + "_55_::", tf, false);
                    return true;
                }
                MyEqRow? myEqRow = tf.Get_myEqRow(false);
                if (myEqRow != null)
                {
                    APP.setSelected_EqRow(indent, myEqRow, shifted);
                    RefreshMe(indent + "_55_::", tf, false);
                    return true;
                }
                if (tf is MyTextField)
                {
                    APP.setSelected_TextField(indent, (MyTextField)tf);
                    // A text field whose parent is a drawn shape is selected but not refreshed
                    // here.
                    if (!(tf._myParent is MyDrawnShape))
                    { RefreshMe(indent + "_55_::", tf, false); }
                    return true;
                }
                if (tf.Get_myTextBox(false) == null) // stk is the last item
                {
                    APP.setSelected_Stack(indent, tf);
                    RefreshMe(indent + "_55_::", tf, false);
                    return true;
                }

                // A stack inside a text box reaches this point with its old selections already
                // cleared and nothing new selected, so false is returned.
                MyDebug.DPrint($"{indent}  Selected:  TextField {Dynamics.NamedPtr(APP.Selected_TextField)}    Cell {Dynamics.NamedPtr(APP.Selected_Cell)}   EqRow {Dynamics.NamedPtr(APP.Selected_EqRow)}   EqRowCmt {Dynamics.NamedPtr(APP.Selected_EqRowCmt)}       stk/Message: {Dynamics.NamedPtr(APP.Selected_Stack)}");
            }
            return false;
        }
    }
}
