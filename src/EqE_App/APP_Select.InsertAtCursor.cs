/*
 * Inserts a node or stack (new_n) at the editor cursor, inside whichever stack holds the active
 * node: a row note, comment, cell, drawing or floating comment. When new_n is a row wrapper, or
 * the caller asks for the wrapper to be stripped, each child is detached and inserted by a
 * recursive call that leaves saving, layout and refresh to the outer call. Otherwise new_n takes
 * its font type and size from its surroundings and goes before, after or in place of the active
 * node, depending on the cursor side. The new active node is then set, affected views are laid out
 * and refreshed, and undo snapshots and autosave are taken unless the caller's flags suppress
 * them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MathNet.Numerics.Distributions;
using static DebugStuff.Global;
using static DebugStuff.MyDebug;
using static DebugStuff.Global;
using MathNet.Numerics.Statistics;

namespace EqE_App
{
    public static partial class APP
    {
        /// <summary>
        /// emptyBox_Cursor is passed by ref so recursive calls for wrapper children share one
        /// target cursor. leaveActiveNode inserts after the active node and keeps it instead of
        /// replacing it. The return value is the container stack, or null on rejected input, when
        /// there is no section or container, or when the target is in a multi-line stack.
        /// </summary>
        private static MyStack __do_InsertAtCursor(string indent, MyBase new_n, MyBase thisActiveNode, ref MyBase emptyBox_Cursor, bool strip_row_wrapper,
                                        bool leaveActiveNode, bool skipSave = false, bool noCalc = false, bool skipRefresh = false,
                                        bool top = true)
        {
            // The later trace prints in the list-insert section read this value taken at entry,
            // not the live flag.
            var save_debugInsertAt = Debug_InsertAt;
            var ind = indent;
            var debugFonfDef = __Debug_FontDefs;
            var debugFontSize = __Debug_ShowFontSize;
            if (Debug_FontsAtInsert)
            {
                __Debug_FontDefs = true;
                __Debug_ShowFontSize = true;
            }

            testing = true;
            if (Debug_InsertAt) { new_n.DumpAll(indent + "new_n: "); }
            // Whole-row elements cannot be placed at a cursor inside a row, so they are rejected
            // before any editor state is touched.
            if (new_n is MyEqRow || new_n is MyEqRowCmt || new_n is MyEqRowDrw || new_n is MyEqLabel || new_n is MyRowNote)
            {
                DPrint_whereFrom($"{indent}invalid paste elements");
                new_n.DumpAll(indent + "Invalid: ");
                return null;
            }

            CurrentTypedStr = "";
            // An explicit thisActiveNode wins, then a pending New_ActiveNode. The pending value is
            // cleared in either case.
            if (thisActiveNode != null) { setActiveNode(indent, thisActiveNode); }
            else if (New_ActiveNode != null) { setActiveNode(indent, (MyBase)New_ActiveNode); }

            setNew_ActiveNode(indent, null);

            if (ActiveNode == null) { if (Debug_InsertAt) { DPrint_eyeCatcher($"{indent}ActiveNode is null"); } return null; }
            // Snapshot of the active node at entry, used near the end to decide whether the
            // original empty box or dash is removed.
            var _ActiveNode = ActiveNode;

            var dbg = Enable_DebugDPrints(indent);

            MyStack MyStack_Cursor = null;
            ActiveNode.Get_Parents(indent, out MyPage myPage2, out MySection mySection, out MyEqRow myEqRowParent, out MyComment myComment,
                                out MyRowNote myRowNote, out MyCell myCell, out MatrixCell myMatrixCell, out MyFloatCmt myFltCmt, out MyDrawing myDrawPageElement);

            // The container is the first non-null parent in this order: row note, comment, cell,
            // drawing, floating comment. Matrix cells and equation rows are not used as containers
            // here.
            if (myRowNote != null) { MyStack_Cursor = myRowNote; }
            else if (myComment != null) { MyStack_Cursor = myComment; }
            else if (myCell != null) { MyStack_Cursor = myCell; }

            else if (myDrawPageElement != null) { MyStack_Cursor = myDrawPageElement; }
            else if (myFltCmt != null) { MyStack_Cursor = myFltCmt; }

            if (mySection == null)
            {
                if (Debug_InsertAt) { DPrint_eyeCatcher(sprintf("{0}No section, bail with ActiveNode: {1}", indent, Dynamics.NamedPtr(ActiveNode))); }
                return null;
            }

            if (MyStack_Cursor == null) { DPrint_eyeCatcher(sprintf("{0}No selected cell:     new_n: {1}   active node:  {2} ", indent, Dynamics.NamedPtr(new_n), Dynamics.NamedPtr(ActiveNode))); return null; }

            // The views and pages are captured now because MyStack_Cursor may be set to null
            // further down, and the final layout pass still needs these views.
            var logicalView = MyStack_Cursor.Get_myLogDiagWin(false);
            var visibleView = MyStack_Cursor.Get_myView_Stk(false);
            var multiLineStk = ActiveNode.Get_myMultiLineStk(false);
            var mySelected_Page = MyStack_Cursor.Get_myPage(false);
            var mySelected_PageDiag = MyStack_Cursor.Get_myPageDiag(false);
            var activeNodes_Page = ActiveNode.Get_myPage(false);

            if (Debug_Undo){ DPrint($"{indent}                    page:  {mySelected_Page?.namedPtr}"); }
            if (Debug_Undo){ DPrint($"{indent} ActiveNode.Get_myPage():  {ActiveNode.Get_myPage(false)?.namedPtr}"); }

            if (new_n is MyStack)
            {
                // Nested mrow wrappers inside the incoming stack are removed before it is
                // inserted.
                int numFixed = 0; (new_n as MyStack).Remove_mrow_wrappers(indent);
                if (numFixed != 0) { new_n.DumpAll(indent + "Remove_mrow_wrappers: "); }
            }
            // get the empty box before we add the nodes to the page
            if (emptyBox_Cursor == null) { emptyBox_Cursor = MyBase.Get_ChildWithEntity(new_n, Entity.EmptyBox); }

            // An empty wrapper has nothing to unpack. Stripping is turned off and new_n itself
            // goes through normal insertion.
            if (strip_row_wrapper && new_n.Count == 0)
            {
                strip_row_wrapper = false;
                if (Debug_InsertAt) { DPrint_eyeCatcher($"{indent}strip_row_wrapper = false;"); }
            }
            else if (strip_row_wrapper || new_n._myXmlElement == "mrow_wrapper")
            {
                // An undo snapshot is taken before the children are moved, and another after they
                // are all inserted.
                if (!skipSave) { mySelected_Page?.Page_UndoXmlList_Append(indent); }
                if (Debug_InsertAt) { DPrint($"{indent}have mrow_wrapper, strip it off:  {new_n.namedPtr}     ascii: '{new_n.ASCII_Math}'"); }
                MyStack myStkReturned = null;
                // The first child uses the caller's leaveActiveNode. Every later child is inserted
                // after the previous one. Example: children a, b, c with the cursor on an empty
                // box. a replaces the box, then b goes after a and c goes after b, which keeps
                // their order.
                bool isTop = leaveActiveNode;
                foreach (var n in new_n.ChildListToArray())
                {
                    // Each child is detached from the wrapper before it is inserted, so it is not
                    // left under two parents.
                    n.RemoveMe(indent);
                    if (Debug_InsertAt) { DPrint($"{indent}inside mrow_wrapper:  {n.namedPtr} "); }
                    var _noCalc = true;
                    var _skipRefresh = true;
                    var _skipSave = true;
                    var _mynextCursor = n;
                    if (Debug_InsertAt) { DPrint($"{indent}nextCursor to set after insert:  {_mynextCursor.namedPtr}"); }
                    // The recursive call skips save, calc and refresh, so they run once below.
                    // emptyBox_Cursor was looked up over the whole wrapper before the loop, so the
                    // first empty box found there becomes the final cursor.
                    myStkReturned = __do_InsertAtCursor(indent + "----", n, thisActiveNode, ref emptyBox_Cursor,
                                                        strip_row_wrapper: false, leaveActiveNode: isTop, _skipSave, _noCalc, _skipRefresh, top: false);
                    // The next child is anchored on the child just inserted.
                    thisActiveNode = _mynextCursor;
                    if (Debug_InsertAt) { DPrint($"{indent}thisActiveNode:  {thisActiveNode?.namedPtr}"); }
                    isTop = true;
                }

                if (!skipSave) { mySelected_Page?.Page_UndoXmlList_Append(indent); DoAutoSave_Local(indent); PageChanged = getTopmostPageDiag(); }
                else { DPrint_whereFrom($"{indent} Skip the save"); }

                if (Debug_InsertAt) { DPrint($"{indent} here DD:  "); }
                var visStk = MyStack_Cursor.Get_myView_Stk(false);
                // The container's height is recorded before layout. If layout changes it, the
                // enclosing view stack is laid out again as well.
                var h2 = MyStack_Cursor.myH;
                if (Debug_InsertAt) { DPrint($"{indent} here EE:  "); }
                MyStack_Cursor.CalcSizeLayout(indent);
                if (h2 != MyStack_Cursor.myH)
                {
                    if (Debug_InsertAt) { DPrint($"{indent} here FF:  "); }
                    visStk?.CalcSizeLayout(indent);
                }
                if (Debug_InsertAt) { DPrint($"{indent} here GG:  "); }
                if (!skipRefresh) { RefreshMe(indent, MyStack_Cursor, false); }
                // This is the stack returned by the last recursive call, or null when the wrapper
                // had no children.
                return myStkReturned;
            }
            // The active node's parent is cast to MyStack. All the font inheritance below reads
            // from it.
            var p = (MyStack)ActiveNode._myParent;
            {
                bool done = false;
                // A Default-typed stack pasted next to a stack, under a parent with a non-Default
                // font type, takes the parent's font type. The cell and comment lookup is then
                // skipped.
                if (ActiveNode is MyStack && (ActiveNode as MyStack)._myStkFontDef != null &&
                    new_n is MyStack && (new_n as MyStack)._myStkFontDef != null &&
                    (new_n as MyStack)._myStkFontDef.fontType == eFontType.Default &&
                    p._myStkFontDef != null &&
                    p._myStkFontDef.fontType != eFontType.Default)
                {
                    (new_n as MyStack)._myStkFontDef.fontType = p._myStkFontDef.fontType;
                    done = true;
                }
                if (!done)
                {
                    // Otherwise the font type comes from the nearest enclosing cell or, if there
                    // is none, the enclosing comment.
                    MyStack x = p.Get_myCell(false); if (x == null) { x = p.Get_myComment(false); }
                    if (x != null)
                    {
                        if (new_n is MyStack)
                        {
                            // A stack with no font definition gets one at the default node size,
                            // so that its font type can be set.
                            if ((new_n as MyStack)._myStkFontDef == null)
                            {
                                (new_n as MyStack)._myStkFontDef = new FontDef(SysConst.kDef_Node_FontSize, eFontType.Default);
                            }
                            if (x._myStkFontDef != null) { (new_n as MyStack)._myStkFontDef.fontType = x._myStkFontDef.fontType; }
                        }
                        else if (new_n is MyNode)
                        {
                            // For a node, the font definition comes from x or, if x has none, from
                            // x's parent. The loop breaks after one step, so it climbs at most one
                            // level.
                            var fd = x._myStkFontDef;
                            while (fd == null)
                            {
                                if (x._myParent == null) { break; }
                                x = (MyStack)x._myParent;
                                fd = x._myStkFontDef;
                                break;
                            }
                            if (fd != null)
                            {
                                // A node with no font definition gets a new one built from fd,
                                // size included. A node that already has one only has its font
                                // type replaced.
                                if ((new_n as MyNode)._myFontDef == null)
                                {
                                    (new_n as MyNode)._myFontDef = new FontDef(fd);
                                }
                                else
                                {
                                    (new_n as MyNode)._myFontDef.fontType = fd.fontType;
                                }
                            }
                        }
                    }
                }
            }

            // A value of 0 means no size override. It starts as the parent stack's size and may be
            // overridden by the container's rules below.
            var fontSizePending = 0;
            if (p._myStkFontDef != null) { fontSizePending = p._myStkFontDef.fontSize; }

            bool doReCalcSize = false;

            // Without permission on the page, the container is returned before any undo snapshot
            // or change is made.
            if (!MyForms.Form_Editor.CheckHavePermission(indent, mySelected_Page)) { return MyStack_Cursor; }

            // if our parent is a RowNote blend content font
            var myRowNote_Sel = MyStack_Cursor.Get_myRowNote(false);
            // Row note and row comment ancestors of the container decide the font size chosen
            // below.
            var myEqRowCmt3 = MyStack_Cursor.Get_myEqRowCmt(false);
            if (MyStack_Cursor.Get_myEqRow(false) == null) { myEqRowCmt3 = MyStack_Cursor.Get_myEqRowCmt(false); }

            // The pre-edit undo snapshot is taken only when the container belongs to a page
            // diagram.
            if (!skipSave && mySelected_PageDiag != null)
            {
                mySelected_Page?.Page_UndoXmlList_Append(indent);
                PageChanged = getTopmostPageDiag();
            }

            // Size precedence: the row-note default, then the row comment's size, then the
            // container's own size. If none applies, the parent size from above is kept.
            if (myRowNote_Sel != null)
            {
                fontSizePending = SysConst.kDef_RowNote_FontSize;
            }
            else if (myEqRowCmt3 != null && myEqRowCmt3._myStkFontDef != null)
            {
                fontSizePending = myEqRowCmt3._myStkFontDef.fontSize;
            }
            else if (MyStack_Cursor._myStkFontDef != null)
            {
                fontSizePending = MyStack_Cursor._myStkFontDef.fontSize;
            }

            // are we going into a node that has a multiLine stack ?
            if (multiLineStk != null)
            {
                // Setting this to null also sends the final layout to the logical or visible view
                // branch instead of the container branch.
                MyStack_Cursor = null;    // we need to return null to our caller
            }

            if (Debug_Undo) { DPrint($"{indent}page:  {mySelected_Page.namedPtr}"); }
            if (Debug_Undo) 
            { 
                DPrint($"{indent} ========== new_n: {new_n?.namedPtr}    ActiveNode: {ActiveNode?.namedPtr}  {ActiveNode?.WhichCursor} ================================"); 
            }

            // insert it in the correct place
            var _createdNode = ActiveNode;
            // Insertion positions are all relative to this list, which holds the active node.
            var list = _createdNode.Get_List_Im_On();
            DoAssert(list != null, "Must have listImOn here");
            // if it's a node we need to clone the font definition
            if (new_n is MyNode)
            {
                // For a node, a new FontDef is built from the active node's font definition: a
                // MyNode's node font definition, otherwise the stack font definition. The pending
                // size is used only when neither exists.
                FontDef fd = null;
                if (ActiveNode is MyNode)
                {
                    fd = (ActiveNode as MyNode)._myFontDef;
                    if (Debug_FontDefs) { DPrint($"{indent} (ActiveNode is MyNode): {ActiveNode.namedPtr}"); }
                    if (Debug_FontDefs) { DPrint($"{indent} {new_n.namedPtr} use node's font-def: {fd?.ToString()}"); }
                }
                else
                {
                    fd = (ActiveNode as MyStack)._myStkFontDef;
                    if (Debug_FontDefs) { DPrint($"{indent} {new_n.namedPtr} Active Node is a stack, use it's font-def: {fd?.ToString()}"); }
                }
                if (fd != null)
                {
                    var fd2 = new FontDef(fd);
                    (new_n as MyNode)._myFontDef = fd2; // by itself
                }
                else if (fontSizePending != 0) { (new_n as MyNode).setMyNodeFontSize(indent, fontSizePending); }
            }
            else
            {
                // For a stack, the pending size is applied to its children.
                if (fontSizePending != 0) { (new_n as MyStack).SetChildren_FontSize(indent, fontSizePending); }
            }

            indent = @$"{ind}Insert_4: ";
            // Attributes of the node at the cursor are merged into the new element.
            new_n._myAttr.MergeAttrForInsert(_createdNode._myAttr);

            if (new_n is MyNode)
            {
                // Selection, deleted and copied flags are cleared so that clipboard state is not
                // carried into the document. Sizing and the function flag are taken from the
                // active node.
                new_n.clrIsSelected(); new_n.clrIsDeleted(); new_n.clrIsCopied();
                MyBase.CopyNodeSizing(indent, new_n, _createdNode);
                new_n.isNode_Function = _createdNode.isNode_Function;
            }
            else if (new_n is MyStack)
            {
                new_n.ForceClrIsSelected_recur(indent);
                new_n.ForceClrIsDeleted_recur(indent);
                new_n.clrIsCopied_recur(indent);
                // For a stack, sizing is copied onto each direct child, not onto the stack itself.
                foreach (var c in (new_n as MyStack).ChildListToArray())
                {
                    MyBase.CopyNodeSizing(indent, c, _createdNode);
                }
            }
            // new_n is the default next cursor. An empty box found in the inserted content
            // replaces it further down.
            MyBase nextCursor = new_n; // this is the default - it adjust it below for Box() ot 'empty' things

            if (Debug_Undo) { DPrint($"{indent}page:  {mySelected_Page.namedPtr}"); }

            if (!doReCalcSize)
            {
                bool removedEmptyBox = false;
                // With the cursor in Box mode on an empty placeholder box, the new element
                // replaces that box.
                if (_createdNode is MyNode && (_createdNode as MyNode).myUChar.Equals(Entity.EmptyBox.getUCode()) &&
                    (_createdNode as MyNode).WhichCursor == eCursorLoc.Box)
                {
                    removedEmptyBox = true;
                }

                if (removedEmptyBox && !leaveActiveNode)
                {
                    // The value returned by Remove is used as the insert position. When it is 0,
                    // the element is added with InsertBefore and a null anchor instead.
                    int num = list.Remove(_createdNode);
                    if (num != 0)
                    {
                        if (save_debugInsertAt) { DPrint($"{indent} {new_n.namedPtr} __insert_to_list.InsertAt  {num}  '{new_n.ASCII_Math}'"); }
                        list.InsertAt(new_n, num);
                    }
                    else
                    {
                        if (save_debugInsertAt) { DPrint($"{indent} {new_n.namedPtr} __insert_to_list.InsertBefore  '{new_n.ASCII_Math}'"); }
                        list.InsertBefore(new_n, null);
                    }
                }
                else if (leaveActiveNode)
                {
                    if (save_debugInsertAt) { DPrint($"{indent} {new_n.namedPtr}__insert_to_list.InsertAfter '{new_n.ASCII_Math}'"); }
                    // The index is only checked by assertion. The insertion itself is anchored on
                    // the active node.
                    int num = list.IndexOf(_createdNode);
                    if (num < 0) { DoAssert((num >= 0), "active cursor MUST be on the list here"); }
                    list.InsertAfter(new_n, _createdNode);
                }
                else
                {
                    // An empty box always counts as a Box cursor, so new content goes before it.
                    // Left and Box insert before the node, none and Right insert after it, and any
                    // other value inserts nothing.
                    if (_createdNode.isEmptyBox) { _createdNode.WhichCursor = eCursorLoc.Box; }
                    switch (_createdNode.WhichCursor)
                    {
                        case eCursorLoc.Left:
                        case eCursorLoc.Box:
                            if (save_debugInsertAt) { DPrint($"{indent} {new_n.namedPtr} __insert_to_list.InsertBefore {_createdNode.ASCII_Math}"); }
                                    list.InsertBefore(new_n, _createdNode);
                            break;

                        case eCursorLoc.none:
                        case eCursorLoc.Right:
                            if (save_debugInsertAt) { DPrint($"{indent} {new_n.namedPtr}__insert_to_list.InsertAfter {_createdNode.ASCII_Math}"); }
                                    list.InsertAfter(new_n, _createdNode);
                            break;

                        default:
                            break;
                    }
                }
            }

            // the original node 's' might have had the cursor set to the right
            // The set scaling cursor deals with this on Sup0/Sub0 and friends
            new_n.Get_mySup(false)?.setScalingCursors(indent);
            new_n.Get_mySub(false)?.setScalingCursors(indent);
            new_n.Get_mySubSup(false)?.setScalingCursors(indent);
            new_n.Get_myOver(false)?.setScalingCursors(indent);
            new_n.Get_myUnder(false)?.setScalingCursors(indent);
            new_n.Get_myUnderOver(false)?.setScalingCursors(indent);
            new_n.Get_myMroot(false)?.setScalingCursors(indent);
            new_n.Get_myFrac(false)?.setScalingCursors(indent);

            // The cursor is put on the right of the new element so that typing continues after it.
            new_n.WhichCursor = eCursorLoc.Right;
            new_n.doAll_OnEdits(indent, new_n);
            if (_ActiveNode != null)
            {
                // The original node is removed when it was an empty box, or a dash in a comment
                // whose parent has exactly two children. Nothing is removed when leaveActiveNode
                // is set.
                if (_ActiveNode.isEmptyBox || (_ActiveNode.Get_myComment(false) != null && _ActiveNode.isDash && _ActiveNode._myParent.Count == 2))
                {
                    if (!leaveActiveNode) { _ActiveNode.RemoveMe(indent); }
                }
            }
            // An empty box inside the inserted content takes the cursor in Box mode, so the user
            // fills that box next instead of landing after the whole element.
            if (emptyBox_Cursor != null) { nextCursor = emptyBox_Cursor; nextCursor.WhichCursor = eCursorLoc.Box; }

            if (Debug_Undo) { DPrint($"{indent}page:  {mySelected_Page.namedPtr}"); }

            // The new element, or the empty box, becomes the next active node.
            Set_NewActiveNode(indent, nextCursor);
            MyForms.Form_Editor.zoomDiagWin_Current(indent);

            if (MyStack_Cursor != null)
            {
                if (save_debugInsertAt) { MyStack_Cursor.DumpAll(indent + "after-insert-A: "); }
                ML.getXml(indent, MyStack_Cursor, false, false, false, false, false);
                // For text-field containers, cursor blinking is paused around layout and refresh.
                if (MyStack_Cursor.myType.isMyTextField)
                {
                    setPauseCursorBlink(indent, true);
                    if (!noCalc)
                    {
                        // A balance cell lays out its whole view. Other cells use the
                        // cell-specific layout. Anything else lays out the container, and then the
                        // whole view only if the container is now taller than its parent.
                        if (MyStack_Cursor is MyCell && (MyStack_Cursor as MyCell).isBalanceCell)
                        {
                            MyStack_Cursor.Get_myView_Stk(false)?.CalcSizeLayout(indent);
                        }
                        else if (MyStack_Cursor.Get_myCell(false) != null)
                        {
                            MyStack_Cursor.CalcSizeLayout_cell(indent, eDebug.Turn_Off);
                        }
                        else
                        {
                            MyStack_Cursor.CalcSizeLayout(indent);
                            if (MyStack_Cursor.myH > MyStack_Cursor._myParent.myH)
                            {
                                MyStack_Cursor.Get_myView_Stk(false)?.CalcSizeLayout(indent);
                            }
                        }
                        if (save_debugInsertAt) { MyStack_Cursor.Get_myView_Stk(false).DumpAll(indent); }
                        if (!skipRefresh) { RefreshMe(indent, MyStack_Cursor, false); }
                    }
                    setPauseCursorBlink(indent, false);
                }
                else
                {
                    if (!noCalc)
                    {
                        // For drawings, the view is laid out and the drawn shape is resized to fit
                        // the new content.
                        if (MyStack_Cursor is MyDrawing || MyStack_Cursor._myParent is MyDrawnShape)
                        {
                            MyStack_Cursor.Get_myView_Stk(false)?.CalcSizeLayout(indent);
                            MyStack_Cursor.Get_myDrawnShape(false)?.adjustShape_SizeLoc(indent, null);
                        }
                        else if (MyStack_Cursor.myH > MyStack_Cursor._myParent.myH)
                        {
                            MyStack_Cursor.Get_myView_Stk(false)?.CalcSizeLayout(indent);
                        }
                        else
                        {
                            MyStack_Cursor.CalcSizeLayout(indent);
                        }
                        if (save_debugInsertAt) { MyStack_Cursor.DumpAll(indent + "after-insert-B: "); }
                        if (!skipRefresh) { RefreshMe(indent + "_333_::", MyStack_Cursor, false); }
                    }
                    // The debug print state saved at entry is restored only on this non-text-field
                    // path.
                    Restore_DebugDPrints(indent, dbg);
                }
            }
            else if (!noCalc)
            {
                // Multi-line case: the row holding the new element is laid out, and its view is
                // laid out too if the row's height changed. Without a row, the logical view's view
                // stack is laid out instead.
                if (logicalView != null)
                {
                    var myEqRow = new_n.Get_myEqRow(false);
                    var myEqRowCmt = new_n.Get_myEqRowCmt(false);
                    var rowNode = MyBase.getNonNull(myEqRow, myEqRowCmt);
                    if (rowNode != null)
                    {
                        var rowH = rowNode.myH;
                        rowNode.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, true);
                        if (rowH != rowNode.myH)
                        {
                            rowNode.Get_myView_Stk(false)?.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, true);
                        }
                    }
                    else
                    {
                        logicalView.Get_myView_Stk(false)?.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, true);
                    }
                    if (!skipRefresh) { RefreshMe(indent + "_334_::", logicalView, false); }
                }
                else if (visibleView != null)
                {
                    // With no logical view, the visible view is laid out and refreshed directly.
                    visibleView.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, true);
                    if (!skipRefresh) { RefreshMe(indent + "_335_::", visibleView, false); }
                }
            }

            // A post-edit undo snapshot and autosave are taken unless the caller, for example the
            // wrapper loop, defers them.
            if (!skipSave)
            {
                if (Debug_Undo) { DPrint($"{indent}page:  {mySelected_Page.namedPtr}"); }
                mySelected_Page?.Page_UndoXmlList_Append(indent);
                DoAutoSave_Local(indent);
            }
            else if (Debug_InsertAt)
            {
                DPrint($"{indent} skiping the save:  ");
            }

            // The container stack, or null when the insert went into a multi-line stack.
            return MyStack_Cursor;
        }

    }
}
