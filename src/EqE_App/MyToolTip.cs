/*
 * Base for a dialog-style tip panel that owns a list of row stacks and tracks which one is
 * selected. Do_setCurrentRS puts the selection into one of two slots, CurrentRS or
 * CurrentRS_eq_or_row, depending on the row's operation type. Arrow keys walk the rows through
 * each row's rowNav links, run the row's onArrow hook, and then pass the row to
 * setup_CurrentButton, which calls the subclass's newButtonSelected. Scrolling moves the first
 * shown line and rebuilds through the subclass's BuildRowStkFlds. Choosing a tip rebuilds its text
 * field from XML, inserts it at the app cursor and closes the panel.
 */
using System;
using System.Collections.Generic;
using DebugStuff;
using static EqE_App.MyBase;
using static EqE_App.MyForms;
using System.Linq;
using MathNet.Numerics.Distributions;
using System.Reflection.PortableExecutable;
using System.Runtime.ExceptionServices;
using System.Net.Security;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra;
using System.Runtime.Versioning;
using System.Collections.Concurrent;
using static EqE_App.APP;
using System.Text.Json;

namespace EqE_App {
    /// <summary>
    /// Subclasses supply the row building and the input callbacks; this class wraps them with
    /// selection, navigation, scrolling and closing.
    /// </summary>
    public abstract class MyToolTip : MyLogicalDiagBase {
        public int MyFontSize;

        public MyStack _myHorzStk;
        /// <summary>
        /// Index of the first line shown; ScrollContentsDown never takes it below zero.
        /// </summary>
        private int Display_FirstLine;
        /// <summary>
        /// Number of lines visible at once, used by ScrollContentsUp as the window size.
        /// </summary>
        private int Display_Lines = 3;
        private int Display_TotalLines = 0;
        private bool noMargins = false;
        public MyStack CurrentTextField;

        /// <summary>
        /// Selection slot for rows that are not equation rows; arrow navigation starts from it.
        /// </summary>
        private MyRowStk __CurrentRS = null;
        public MyRowStk CurrentRS {
            get { return __CurrentRS; }
        }
        /// <summary>
        /// Stores t without checking its type, unlike Do_setCurrentRS, and logs the change.
        /// </summary>
        public void setCurrentRS(string indent, MyRowStk t = null) {
            __CurrentRS = t;
            MyDebug.DPrint_whereFrom(Global.sprintf("{0} set: {1} ", indent, MyOp.Get_eOp_for(t)));
        }

        /// <summary>
        /// Backing field for the second selection slot, which holds Equation and Equation_row rows;
        /// its private setter logs every write.
        /// </summary>
        private MyRowStk __CurrentRS_eq_or_row_store;
        private MyRowStk __CurrentRS_eq_or_row {
            get { return __CurrentRS_eq_or_row_store; }
            set { MyDebug.DPrint_whereFrom(Global.sprintf("set: {0} ", MyOp.Get_eOp_for(value)));
                __CurrentRS_eq_or_row_store = value;
            }
        }

        public MyRowStk CurrentRS_eq_or_row {
            get {
                return __CurrentRS_eq_or_row;
            }
        }
        public void setCurrentRS_eq_or_row(string indent, MyRowStk t = null) {
            __CurrentRS_eq_or_row = t;
            MyDebug.DPrint_whereFrom(Global.sprintf("{0} set: {1} ", indent, MyOp.Get_eOp_for(t)));
        }

        /// <summary>
        /// Routes by row type. Equation and Equation_row rows go to the second slot, and every
        /// other row, including null, goes to CurrentRS. So a null clears only CurrentRS and leaves
        /// the equation slot as it was.
        /// </summary>
        public void Do_setCurrentRS(string indent, MyRowStk t = null) {
            if (t != null) {
                if ((MyOp.Get_eOp_for(t) == MyOp.eOp.Equation) || (MyOp.Get_eOp_for(t) == MyOp.eOp.Equation_row)) {
                    setCurrentRS_eq_or_row(indent, t);
                    return;
                }
            }
            setCurrentRS(indent, t);
        }


        public void clearCurrentRows(string indent) {
            setCurrentRS(indent, null);
        }

        /// <summary>
        /// Clears only CurrentRS, because Do_setCurrentRS sends null there; the equation slot keeps
        /// its value.
        /// </summary>
        public void clrCurrentRowStack() {
            Do_setCurrentRS("", null);
            MyDebug.DPrint_whereFrom(Global.sprintf("Clear CurrentRowStack"));
        }

        /// <summary>
        /// A null row is ignored; otherwise the subclass's newButtonSelected decides what selecting
        /// the row means.
        /// </summary>
        public void setup_CurrentButton(string indent, MyRowStk rowStk, MyOp.eTouchType touchType) {
            if (rowStk != null) {
                MyDebug.DPrint_whereFrom(Global.sprintf("{0}call new row selected:  {1}:{2}  {3}   touchType: {4}", indent, rowStk.myRow, rowStk.myCol, MyOp.Get_eOp_for(rowStk).ToString(), touchType));
                MyDebug.DPrint_whereFrom(Global.sprintf("{0}this:  {1}", indent, namedPtr));
                newButtonSelected(indent, rowStk, touchType);
            }
        }
        public abstract void newButtonSelected(string indent, MyRowStk rowStk, MyOp.eTouchType touchType);
        public abstract void handleTouchUp(string indent, MyRowStk rowStk);
        public abstract void handleEnter(string indent, MyRowStk rowStk);
        public abstract bool BuildRowStkFlds(string indent);
        /// <summary>
        /// Row stacks in the order they were given. getRowStk_forRawCol indexes this order, and
        /// setCurrentRow checks membership in it.
        /// </summary>
        public List<MyRowStk> rowStk_List;
        /// <summary>
        /// Starting points for arrows when nothing is selected: Up and Left start at firstRow, and
        /// Down and Right start at lastRow.
        /// </summary>
        public MyRowStk firstRow;
        public MyRowStk lastRow;
       

       
        /// <summary>
        /// Any exception during setup is dumped rather than thrown, so the object can come back
        /// only partly set up.
        /// </summary>
        public MyToolTip(string indent, string name, List<MyRowStk> list, bool no_margins = false) : base("Dialog__", name, null, eStkDir.Vert_TopDown, eHorzAlign.Left, eVertAlign.Top) {
            try {
                indent = indent + "ToolTip: ";
                noMargins = no_margins;
                Set_fixed_MinSize(indent, null);
                doNotAlign = true;
                rowStk_List = list;
                MyDebug.DPrint(Global.sprintf("{0}MyToolTip:  {1}        '{2}'", indent, Dynamics.NamedPtr_rect(this), name));
                _myBackgroundColor = SysConst.kDef_Dialog_BackColor;
            }
            catch (Exception e) {
                Global.DumpException(e);
            }
        }
        public override bool isEqualTo(string indent, MyBase n) {
            // Only the same concrete type can be equal, so a subclass and its base never compare
            // equal.
            if (GetType() != n.GetType()) {
                return false;
            }
            return isEqualTo_recurse(indent + "    ", n);
        }

        public override bool Init_Dialog(string indent) {
            MyDebug.DPrint(Global.sprintf("{0}{1}", indent, Dynamics.NamedPtr_rect(this)));
            // The dialog's result is whatever the subclass's row build returns.
            bool ret = BuildRowStkFlds(indent);

            MyDebug.DPrint(Global.sprintf("{0}{1}   returns {2}", indent, Dynamics.NamedPtr_rect(this), ret));
            return ret;
        }

        /// <summary>
        /// Wraps mb in a new horizontal stack with the tip background colour, matched sibling width
        /// and side margins of the menu border width, and returns the wrapper instead of mb.
        /// </summary>
        public MyBase GetContainerForTT( string indent, MyBase mb, MyTouches act = null) {
            MyRectangle rect = null;
            MyStack _tf = new MyStack(indent, "_TF", rect, true, eStkDir.Horz_LeftRight);
            _tf.myAddChild(indent, mb, false);
            _tf._myBackgroundColor = SysConst.kDef_TTDiag_BackColor;
            _tf.isSelectable = true;
            _tf.setMatchedSib_Width();
            _tf.myMargins = new MySize(MyMenuDialog.kBorderWidth, 0);

            MyDebug.DPrint(Global.sprintf("{0} tf: {1}", indent, Dynamics.NamedPtr(_tf)));

            return _tf;
        }

        public string GetString() {
            string ret = string.Empty;
            if (CurrentTextField != null) {
                // The cast goes through object, so CurrentTextField must really be a MyTextField
                // or an InvalidCastException is thrown.
                MyTextField _tf = (MyTextField)(object)CurrentTextField;
                ret = _tf.GetMyString("GetString");
            }
            return ret;
        }

        public void ScrollContentsDown(string indent, int lines = 1) {

            // Stops at line zero. Each step rebuilds the rows before refreshing, so the new window
            // is what gets drawn.
            if (Display_FirstLine > 0) {
                Display_FirstLine--;
                BuildRowStkFlds(indent);
                APP.RefreshMe(indent, this);
            }
        }

        public void ScrollContentsUp(string indent, int lines = 1) {

            // Scrolls only while more than Display_Lines lines remain from the first shown one.
            // Example: with 5 lines in total, 3 shown and the first at 1, 4 > 3 holds, so the
            // first becomes 2; at first 2, 3 > 3 fails and nothing moves.
            if (Display_TotalLines - (Display_FirstLine) > Display_Lines) {
                Display_FirstLine++;
                BuildRowStkFlds(indent);
                APP.RefreshMe(indent, this);
            }
        }
        private int __inRow;
        public int inRow {
            get { return __inRow; }
            set { __inRow = value;
                MyDebug.DPrint_whereFrom(Global.sprintf("set: {0}", value));
            }

        }

        /// <summary>
        /// idx is a position in rowStk_List, not a row or column number. The list is copied to an
        /// array on each call, and an out-of-range idx throws.
        /// </summary>
        public MyRowStk getRowStk_forRawCol(int idx) {
            return rowStk_List.ToArray()[idx];
        }


        /// <summary>
        /// Resizes this panel, then walks down the first-child chain and resizes each child that
        /// still had the panel's old width, stopping at the first that differs. Example: panel 200,
        /// child 200, grandchild 150 and w 300 make the panel and child 300, while the grandchild
        /// stays at 150.
        /// </summary>
        public void setWidth_TT(string indent, int w) {
            int orig_w = myW;
            Set_Width(indent, w);

            MyBase n = ChildFirst();
            while (n != null) {
                if (n.myW != orig_w) break;
                n.Set_Width(indent, w);
                n = n.ChildFirst();
            }
        }

        /// <summary>
        /// Removes any earlier horizontal stack so repeated calls don't pile up, then builds one
        /// horizontal stack that holds numCols vertical column stacks; numCols 0 leaves it empty.
        /// </summary>
        public void createStacks(string indent, int numCols = 1) {
            if (_myHorzStk != null) {
                Soft_RemoveLayoutChild(indent, _myHorzStk);
            }
            MyRectangle rect = new MyRectangle(0, 0, mySize_RO);

            // Every stack built here is given the same rect, at the origin with the panel's
            // current size.
            MyStack _myStk = new MyStack(indent, "myHorzStk", rect, false, eStkDir.Horz_LeftRight);

            _myStk._myBackgroundColor = MyColors.Black;
            _myStk.setMatchedSib_Width();
            _myStk.SetChildren_Font(indent, eFontType.Default);
            _myStk.SetChildren_FontSize(indent,SysConst.kDef_Generic_FontSize);
            myAddChild(indent, _myStk, false);
            for (int i = 0; i < numCols; i++) {
                MyStack _myVertStk = new MyStack(indent, "col_stk", rect, false, eStkDir.Vert_TopDown);
                _myVertStk.setMatchedSib_Height();
                _myVertStk.SetChildren_Font(indent, eFontType.Default);
                _myVertStk.SetChildren_FontSize(indent,SysConst.kDef_Generic_FontSize);
                _myStk.myAddChild(indent, _myVertStk, false);
            }
            _myHorzStk = _myStk;
        }

        public void processKey_Enter(string indent) {

            // CurrentTextField must be set; a null reaches the member access below and throws.
            MyBase tf = (MyTextField)(object)CurrentTextField;

            // Enter acts only when the field has no click action of its own. It then runs the onUp
            // action of the node from GetChild_myNode and passes the result to the app's key
            // handling. A field with its own action is left alone here.
            if (tf.ButtonClick_Action == null) {    // probably a note in a nine segment tip  pick the parent node
                MyBase parent = tf.GetChild_myNode();
                if (parent != null) {
                    if (parent.ButtonClick_Action != null) {
                        APP.ProcessKeyBehaviorRet(indent, parent.ButtonClick_Action.onUp(null));
                    }
                }
            }
        }


        /// <summary>
        /// Rebuilds the chosen tip by writing its only child to XML and parsing it back, so the
        /// inserted node is a new node and not the tip's own child. With an active node, it is
        /// inserted at the cursor and the cursor moves to its right. The panel closes in every
        /// case, even when no text field is found.
        /// </summary>
        public eKeyBehavior tip_selected(object node) {

            bool verbose = false;

            string  indent = "got_tip: ";
            MyTextField tf = null; ;

            // A null node means the keyboard path, which uses the field that holds the current
            // selection.
            if (node == null) {
                tf = (MyTextField)(object)CurrentTextField;
            }
            else {
                tf = (node as MyBase).Get_myTextField();
            }

            if (tf != null) {
                if (verbose) {
                    MyDebug.DPrint(Global.sprintf("{0} clicked  '{1}' ", Dynamics.NamedPtr(tf), tf.GetMyString(indent)));
                }
                // Only the first child is serialised below, so any extra children would be
                // dropped.
                MyDebug.DoAssert(tf.Count == 1, "expect only one child here");
                bool UsePropertyDefault = true;

                string str = ML.getXml(indent, tf.ChildFirst(), UsePropertyDefault, false); // has to be entire string
                bool success = false;

                MyBase _myEqnPtr =  ML.MakeFromXml(indent, str, false, null, ref success);

                if (verbose) {
                    MyDebug.DPrint(Global.sprintf("{0}{1}     xml: '{2}'", indent, Dynamics.NamedPtr(tf), str.ToString()));
                }
                if (verbose) {
                    MyDebug.DPrint(Global.sprintf("{0}{1}    new", indent, Dynamics.NamedPtr( _myEqnPtr)));
                }

                MyBase _parent = null;
                if (APP.ActiveNode != null) {
                    _parent = APP.ActiveNode._myParent;

                    APP.InsertAtCursor(indent, _myEqnPtr);

                    if (verbose) {
                        MyDebug.DPrint(Global.sprintf("{0}inserted  {1}", indent, Dynamics.NamedPtr(_myEqnPtr)));
                    }

                    if (verbose) {
                        MyDebug.DPrint(Global.sprintf("{0} get the cursor after {1}", indent, Dynamics.NamedPtr(_myEqnPtr)));
                    }
                    // Taking the cursor to the right of the new node makes further input follow
                    // it.
                    MyBase cursor = _myEqnPtr.NextCursor(indent, eCursorLoc.Right, null);

                    if (verbose) {
                        MyDebug.DPrint(Global.sprintf("{0} set the new cursor {1}", indent, Dynamics.NamedPtr(cursor)));
                    }
                    APP.Set_NewActiveNode(indent, cursor);
                }
            }
            Close(this);
            return eKeyBehavior.LeaveMenus_On;
        }


        public eKeyBehavior UpArrow() {
            bool up = true;
            return doUpDown(up);
        }

        public eKeyBehavior DownArrow() {
            bool up = false;
            return doUpDown(up);
        }
        public eKeyBehavior LeftArrow() {
            bool left = true;
            return doLeftRight(left);
        }
        public eKeyBehavior RightArrow() {
            bool left = false;
            return doLeftRight(left);
        }

        /// <summary>
        /// Vertical moves follow rowNav.prevRow or rowNav.nextRow from the current row. onArrow
        /// runs before setup_CurrentButton, so the hook sees the row before it is selected. A
        /// missing neighbour leaves everything as it is, and the menus stay on either way.
        /// </summary>
        private eKeyBehavior doUpDown(bool up) {

            string indent = up ? "Up: " : "Down: ";
            MyRowStk rowStk = null;

            MyDebug.DPrint(Global.sprintf("{0}  CurrentRS: {1}", indent, CurrentRS?.namedPtr));

            if (CurrentRS != null) {
                if (up) rowStk = CurrentRS.rowNav.prevRow;
                else rowStk = CurrentRS.rowNav.nextRow;
            } else {
                if (up) rowStk = firstRow;
                else rowStk = lastRow;
            }
            if (rowStk != null) {
                MyDebug.DPrint(Global.sprintf("{0} newRS: {1}", indent, MyOp.Get_eOp_for(rowStk)));
                if (rowStk.onArrow != null) {
                    rowStk.onArrow(indent, rowStk, this);
                }
                setup_CurrentButton(indent, rowStk, MyOp.eTouchType.arrow);
            }

            return eKeyBehavior.LeaveMenus_On;
        }

        /// <summary>
        /// Linear search that returns the first row stack at that row and column, or null.
        /// </summary>
        public MyRowStk getRowStk_at(int row, int col) {
            foreach (var rowstk in rowStk_List) {
                if (rowstk.myRow == row && rowstk.myCol == col) {
                    return rowstk;
                }
            }
            return null;
        }


        /// <summary>
        /// Counts the list entries with that row number; duplicates count as separate columns.
        /// </summary>
        public int getCols_InRow(int row) {
            int numCols = 0;
            foreach (var rowstk in rowStk_List) {
                if (rowstk.myRow == row) {
                    numCols++;
                }
            }
            return numCols;
        }


        /// <summary>
        /// Works like doUpDown but follows rowNav.prevCol and rowNav.nextCol.
        /// </summary>
        private eKeyBehavior doLeftRight(bool left) {
            string indent = left? "Left: " : "Right: ";
            MyRowStk rowStk= null;

            MyDebug.DPrint(Global.sprintf("{0}  CurrentRS: {1}", indent, CurrentRS?.namedPtr));

            if (CurrentRS != null) {
                if (left) rowStk = CurrentRS.rowNav.prevCol;
                else rowStk = CurrentRS.rowNav.nextCol;
            } else {
                if (left) rowStk = firstRow;
                else rowStk = lastRow;

            }
            if (rowStk != null) {
                MyDebug.DPrint(Global.sprintf("{0} newRS: {1}", indent, MyOp.Get_eOp_for(rowStk)));
                if (rowStk.onArrow != null) {
                    rowStk.onArrow(indent, rowStk, this);
                }
                setup_CurrentButton(indent, rowStk, MyOp.eTouchType.arrow);
            }

            return eKeyBehavior.LeaveMenus_On;
        }

        /// <summary>
        /// Acts only when a menu is open and rs belongs to that menu's list, so a row from another
        /// panel is ignored.
        /// </summary>
        public static void setCurrentRow(string indent, MyRowStk rs, MyOp.eTouchType touchType) {
            if (APP.Current_Menu != null) {

                MyDebug.DPrint_whereFrom(Global.sprintf("{0}APP.Current_Menu:  {1}", indent, APP.Current_Menu.namedPtr));

                List<MyRowStk> child_list = APP.Current_Menu.rowStk_List;
                if (child_list != null) {
                    if (child_list.Contains(rs)) {
                        APP.Current_Menu.setup_CurrentButton(indent, rs, touchType);
                    }
                }
            }
        }

        /// <summary>
        /// Shows an OK message box and always returns true.
        /// </summary>
        private static bool doMsg(string msg) {
            bool ret = true;
            OpenMsgBox_OKBut("", msg);
            return ret;
        }

        /// <summary>
        /// Raised by TT_Button_OK with null event args.
        /// </summary>
        public event EventHandler TT_EventClicked_Ok;

        public eKeyBehavior TT_Button_OK(object NA) {

            string indent = MyDebug.GetIndent("TT_Button_OK");

            MyDebug.DPrint(Global.sprintf("{0}", indent));

            if (TT_EventClicked_Ok != null) {
                TT_EventClicked_Ok(this, null);
            }

            // Both flags are returned together, so menus and keyboard are turned off in one step.
            return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
        }

        /// <summary>
        /// Only a panel that still has a parent is closed. The app's current menu is cleared
        /// whether or not it was this panel, and the old parent is refreshed after removal so it
        /// redraws without the panel.
        /// </summary>
        public static void Close(MyLogicalDiagBase _this_) {
            string indent = MyDebug.GetIndent("Close");
            MyBase parent = _this_._myParent;
            if (parent != null) {
                _this_.RemoveMe(indent, false);
                APP.setCurrent_Menu(indent, null);
                APP.RefreshMe(indent, parent);
            }
        }

    }
}
