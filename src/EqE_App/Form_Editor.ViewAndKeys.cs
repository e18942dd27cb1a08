/*
 * Editor actions that act on the topmost page or on the open file windows. They cover wrapping
 * each multi-selection in a squared bracket group or a square root, zooming the active diagram or
 * on-screen keyboard in steps, expanding or collapsing sections and row notes, listing open and
 * shared files, cascade and side-by-side window layouts, closing every file, read-only checks, and
 * clearing shift and delete keys. The tree edits follow a fixed order: take an undo snapshot,
 * detach the selected atoms, serialise them to MathML, wrap and rebuild them as new nodes, insert
 * the result at the old position, then relayout, refresh and autosave. Zoom state is kept in the
 * shared currentZoomIncrements counter, which currentZoom turns into a scale factor. The window
 * layouts record which mode is active in the APP isTiled, isCascaded and isSideBySide flags.
 */
using DebugStuff;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Reflection.Emit;
using System.Xml.Linq;
using TMA_Cloud;
using static System.Net.Mime.MediaTypeNames;
using static DebugStuff.Global;
using static EqE_App.MyForms;
using static EqE_App.SysConst;

namespace EqE_App
{
    public partial class MyForms
    {
        public partial class Form_Editor : MyFormType
        {


            //================================================================
            // START (Button_Shape) User Editor Functions
            //================================================================
            public static void SquareSelection()
            {
                // The prefix is written in front of every debug line and is also passed as the
                // label for the undo snapshot.
                string indent = "square: ";
                MyDebug.DPrint(sprintf("{0} ", indent));
                MyCell cell = null;
                MyBase par = null;
                MyPage page = APP.getTopmostMyPage();
                if (page != null)
                {
                    // The undo snapshot is taken before the selection is checked, so it is
                    // appended even when the method then returns with the "No selection" message.
                    page?.Page_UndoXmlList_Append(indent);
                    // Each entry in this list is one selection, a linked list of atoms, and each
                    // one becomes its own squared group in the loop below.
                    var lst = page.getMultiSelectionList(indent);
                    if (!APP.isValid(lst))
                    {
                        APP.SendMsgBox_OK(indent, "No selection.", "Please select objects to be squared", myDoNothing_OK);
                        return;
                    }
                    // The cell of the first atom of the first selection is the one that is dumped
                    // and refreshed for every selection processed below.
                    cell = lst.First().First().Get_myCell();

                    if (cell != null)
                    {
                        cell.DumpAll(indent);
                        MyStack.dumpSelections(indent, lst);
                        MyLinkedList<MyBase>[] se_ary = lst.ToArray();
                        foreach (MyLinkedList<MyBase> sel in se_ary)
                        {
                            var aryOfAtts = sel.ToArray();
                            // The wrapped group is later inserted at this index, so it takes the
                            // place of the selected run. For example, children a, +, b, c with b
                            // and c selected give idx 2, and the row becomes a, +, (b c) with the
                            // exponent.
                            int idx = aryOfAtts[0].List_Im_On.IndexOf(aryOfAtts[0]);
                            // Only children of this parent that also appear in the selection are
                            // moved into the new group.
                            par = aryOfAtts[0]._myParent;
                            MyDebug.DPrint(sprintf("{0}   <<<< array[0]", aryOfAtts[0].getDumpItStr(indent)));

                            // A temporary mrow stack with its own attribute set gathers the moved
                            // atoms, so ML.getXml can serialise them as one row.
                            MyStack new_stk = new MyStack(indent, "new square", null, false);
                            new_stk._myXmlElement = "mrow";
                            new_stk._myAttr = new MyAttrs(new_stk);

                            MyDebug.DPrint(sprintf("{0} get selection as xml ", indent));

                            MyDebug.DPrint(sprintf("{0}   <<<<< parent", par.getDumpItStr(indent)));
                            // The loop runs over an array copy of the children because atoms are
                            // removed from the parent's list inside it.
                            var ary = par.ChildListToArray();
                            if (APP.isValid(ary))
                            {
                                foreach (MyBase atom in ary)
                                {
                                    // Membership is tested against this selection's array, not
                                    // against the isSelected flag. Selected atoms under a
                                    // different parent stay where they are.
                                    if (APP.isOnArray(indent, atom, aryOfAtts))
                                    {
                                        MyDebug.DPrint(sprintf("{0} get selection as xml {1}", indent, atom.NamedPtr));
                                        // The atom is unlinked from its current list before it is
                                        // added to the new stack, so it belongs to only one list.
                                        // Its selection flags are cleared recursively so the moved
                                        // terms no longer show as selected.
                                        atom.List_Im_On.Remove(atom);
                                        atom.ForceClrIsSelected_recur(indent);

                                        new_stk.myAddChild(indent, atom);
                                    }
                                }
                            }
                            new_stk.DumpAll(indent);
                            // The inserted node is rebuilt from this XML string, so the tree gets
                            // new node objects parsed from the markup, not the atoms gathered in
                            // new_stk.
                            string xml = ML.getXml(indent, new_stk);
                            MyDebug.DPrint(sprintf("{0} get selection as xml '{1}'", indent, xml));
                            // The base is "(" + selection + ")" and the exponent is the constant
                            // ML.kMRoot_Sqrt_xml. SqRootSelection passes the same constant as the
                            // index of its root.
                            string node = ML.msup(ML.mo(Entity.lpar, "") + xml + ML.mo(Entity.rpar, ""), ML.kMRoot_Sqrt_xml);
                            var newer_stk = ML.MakeFromXml(indent, node);

                            MyDebug.DPrint(sprintf("{0}   <<<<< new_stk", newer_stk.getDumpItStr(indent)));
                            MyBase par_par = par;
                            // When the parent is fenced, the parent is removed and the new node
                            // goes into the grandparent at the index RemoveMe returns. It then
                            // takes the fenced parent's position instead of a position inside it.
                            if (par.isFenced)
                            {
                                par_par = par._myParent;
                                idx = par.RemoveMe(indent);
                            }
                            // idx is passed as the position at which the rebuilt group is added to
                            // par_par.
                            par_par.myAddChild(indent, newer_stk, true, idx);
                            // the cursor was on a moved term: it goes to the right of the new node
                            newer_stk.WhichCursor = eCursorLoc.Right; APP.Set_NewActiveNode(indent, newer_stk);
                            // Clearing lst does not stop the loop, because the loop walks se_ary,
                            // an array copied before the loop began. Any remaining selections are
                            // still wrapped.
                            lst.Clear(indent);
                            cell.DumpAll(indent);
                            MySection secSel = cell.Get_mySection();

                            // page is already known to be non-null inside this block, so the whole
                            // page is relaid out after each wrapped selection.
                            if (page != null) { page.CalcSizeLayout(indent); }
                            else if (secSel != null) { secSel.CalcSizeLayout(indent); }
                            // An autosave runs once per wrapped selection, after layout and before
                            // the cell is refreshed.
                            APP.DoAutoSave_Local(indent);

                            APP.RefreshMe(indent, cell);
                        }
                    }
                    // the shift anchor was one of the moved terms: a new Shift-arrow selection starts afresh
                    APP.ClearSelections(indent);
                }
            }
            /// <summary>
            /// Wraps each selection in a square root. It differs from SquareSelection in four ways:
            /// the cell is taken per selection, the parent comes from cell.GetParentWithSelection,
            /// atoms are matched by their isSelected flag, and fenced parents get no special
            /// handling.
            /// </summary>
            public static void SqRootSelection()
            {
                string indent = "sqroot: ";
                MyCell cell = null;
                MyPage page = APP.getTopmostMyPage();
                if (page != null)
                {
                    page?.Page_UndoXmlList_Append(indent);
                    var lst = page.getMultiSelectionList(indent);
                    if (!APP.isValid(lst))
                    {
                        APP.SendMsgBox_OK(indent, "No selection.", "Please select objects to be squared", myDoNothing_OK);
                        return;
                    }
                    MyLinkedList<MyBase>[] se_ary = lst.ToArray();
                    foreach (MyLinkedList<MyBase> sel in se_ary)
                    {
                        var aryOfAtts = sel.ToArray();
                        // idx is an index in the first atom's own list, yet it is used as the
                        // insertion position in par. The two agree when the first atom is a direct
                        // child of par.
                        int idx = aryOfAtts[0].List_Im_On.IndexOf(aryOfAtts[0]);
                        cell = aryOfAtts[0].Get_myCell();

                        if (cell != null)
                        {
                            cell.DumpAll(indent);

                            MyStack new_stk = new MyStack(indent, "new square", null, false);
                            new_stk._myXmlElement = "mrow";
                            new_stk._myAttr = new MyAttrs(new_stk);

                            MyDebug.DPrint(sprintf("{0} get selection as xml ", indent));


                            // The parent is found through the cell, not through the selection, so
                            // every selection in the loop searches the same cell for a parent that
                            // holds selected atoms.
                            MyStack par = cell.GetParentWithSelection();
                            var ary = par.ChildListToArray();
                            if (APP.isValid(ary))
                            {
                                int i = 0;
                                foreach (MyBase atom in ary)
                                {
                                    MyDebug.DPrint(sprintf("{0} parAry[{1}] {2}", indent, i, atom.NamedPtr));
                                    i++;
                                    // Atoms are matched by their selection flag. Moved atoms have
                                    // their flags cleared at once, so each one is moved only once.
                                    if (atom.isSelected)
                                    {
                                        MyDebug.DPrint(sprintf("{0} get selection as xml {1}", indent, atom.NamedPtr));
                                        atom.List_Im_On.Remove(atom);
                                        atom.ForceClrIsSelected_recur(indent);

                                        new_stk.myAddChild(indent, atom);
                                    }
                                }
                            }
                            string xml = ML.getXml(indent, new_stk);
                            MyDebug.DPrint(sprintf("{0} get selection as xml '{1}'", indent, xml));
                            // The selection XML becomes the body of an mroot, with
                            // ML.kMRoot_Sqrt_xml as its index.
                            string node = ML.mroot(xml, ML.kMRoot_Sqrt_xml);
                            var newer_stk = ML.MakeFromXml(indent, node);
                            // Selection flags are cleared over the whole rebuilt subtree before it
                            // is inserted, so the new root does not appear selected.
                            newer_stk.ForceClrIsSelected_recur(indent);
                            // The rebuilt root is added to par at the index of the first selected
                            // atom.
                            par.myAddChild(indent, newer_stk, true, idx);
                            // the cursor was on a moved term: it goes to the right of the new node
                            newer_stk.WhichCursor = eCursorLoc.Right; APP.Set_NewActiveNode(indent, newer_stk);
                            lst.Clear(indent);

                            MySection secSel = cell.Get_mySection();
                            if (page != null) { page.CalcSizeLayout(indent); }
                            else if (secSel != null) { secSel.CalcSizeLayout(indent); }

                            // Unlike SquareSelection, this method refreshes the cell before the
                            // autosave.
                            APP.RefreshMe(indent, cell);
                            APP.DoAutoSave_Local(indent);
                        }
                    }
                    APP.ClearSelections(indent);
                }
            }

            /// <summary>
            /// A zoom step changes only the shared counter: the default resets it to 0, zoom in
            /// adds 1 and zoom out subtracts 1. currentZoom then derives the absolute scale, which
            /// the three-argument overload applies. With zoomInc 0.1, two zoom-ins give a scale of
            /// 1.2 and one zoom-out from there gives 1.1.
            /// </summary>
            public static void zoomDiagWin(string indent, bool zoomIn, bool zoomDef = false)
            {
                if (APP.CurrentActivePage != null)
                {
                    MyView_Stk vs = APP.CurrentActivePage.Get_myView_Stk();
                    if (vs != null)
                    {
                        // The undo snapshot is taken before the counter changes. A zoom with no
                        // active view stack changes nothing and records no undo.
                        APP.CurrentActivePage?.Page_UndoXmlList_Append(indent);
                        if (zoomDef) { currentZoomIncrements = 0; }
                        else if (zoomIn) { currentZoomIncrements += 1; }
                        else { currentZoomIncrements -= 1; }
                        MyDebug.DPrint_whereFrom(sprintf("{0}currentZoomIncrements: {1}", indent, currentZoomIncrements));
                        // The scale passed in is the absolute currentZoom value, not a step, so
                        // repeated calls at the same counter give the same scale.
                        zoomDiagWin(indent, vs, new MyPoint(), currentZoom);
                        MyPageDiag page = APP.CurrentActivePage.Get_myPageDiag();
                        // Graphs on every page of the diagram are recalculated after scaling so
                        // they match the new scale.
                        MyPage.reCalcGraphs(indent, page._myPageList);
                    }
                }
                else { MyDebug.DPrint(sprintf("{0}No active page", indent)); }
            }
            
            /// <summary>
            /// Re-applies the current zoom without changing the counter. It does nothing while the
            /// counter is 0, which is a scale of 1.0.
            /// </summary>
            public static void zoomDiagWin_Current(string indent, bool doing_undo = false)
            {
                if (APP.CurrentActivePage != null && currentZoomIncrements != 0)
                {
                    var sc = APP.CurrentActivePage.Get_myScrollablePage();
                    int sc_last_myLoc_Y = sc.myLoc_Y;
                    MyView_Stk vs = APP.CurrentActivePage.Get_myView_Stk();
                    if (vs != null)
                    {
                        // Undo snapshots are appended only when this is not running as part of an
                        // undo, so replaying an undo does not push a new entry.
                        if (!doing_undo)
                        {
                            APP.CurrentActivePage?.Page_UndoXmlList_Append(indent);
                        }

                        // The flag is then forced true and passed as noRefresh, so the inner zoom
                        // never refreshes here. The caller's flag only decides whether an undo
                        // snapshot is taken.
                        doing_undo = true;
                        zoomDiagWin(indent, vs, new MyPoint(), currentZoom, doing_undo);

                        MyPageDiag page = APP.CurrentActivePage.Get_myPageDiag();
                        MyPage.reCalcGraphs(indent, page._myPageList);
                    }
                    sc.myLoc_Y = sc_last_myLoc_Y;   // don't jump to top after zoom
                }
            }
            //========================================================================
            public static void zoomDiagWin(string indent, MyView_Stk vs, MyPoint pt, float scaleBy, bool noRefresh = false)
            {
                // The target is chosen by which owner the view stack belongs to. The keyboard is
                // checked first, then the active page's diagram. If vs matches neither, nothing is
                // scaled.
                bool dbg = false;
                MyPoint wherePt = pt.ScaleBy(scaleBy);
                // wherePt is pt scaled by scaleBy, minus pt itself. That offset becomes the new
                // location of the scaled keyboard or diagram.
                wherePt -= pt; //pos to onscreen.


                if (APP.CurrentKeyboard != null && APP.CurrentKeyboard.Get_myView_Stk() == vs)
                {
                    MyKeyboard kb = APP.CurrentKeyboard;
                    if (dbg)
                    {
                        MyDebug.DPrint(sprintf("{0}{1}    scaling keyboard: {2}       pt: {3}", indent, kb.namedPtr, scaleBy, pt.ToString()));
                    }

                    // The return scale for pinch is recorded only while it is still zero. It keeps
                    // the keyboard's scale from before its first zoom rather than an intermediate
                    // one.
                    if (APP.isEqualZero(kb.PinchScaleReturn)) { kb.SetPinchScaleReturn(indent, kb.scaledBy); }
                    // Pre-scale values are saved before ScaleMe in both branches, then the
                    // location is set and the layout recalculated in that order.
                    kb.SavePreScaledValues(indent);
                    kb.ScaleMe(indent, scaleBy, true, dbg);
                    kb.setMyLoc(indent, wherePt);
                    kb.CalcSizeLayout(indent);
                    if (!noRefresh)
                    {
                        APP.RefreshMe(indent, kb);
                    }
                }
                else if (APP.CurrentActivePage != null && APP.CurrentActivePage.Get_myView_Stk() == vs)
                {
                    MyPage page = APP.CurrentActivePage;
                    MyPageDiag diag = APP.CurrentActivePage.Get_myPageDiag();
                    float scl_by = scaleBy;
                    if (dbg)
                    {
                        MyDebug.DPrint(sprintf("{0}{1}    scale too: {2}   from  {3}", indent, diag.namedPtr, scl_by, diag.currentScale));
                    }
                    // The diagram's currentScale is set to the new absolute scale before it is
                    // scaled. The page branch also takes its own undo snapshot here.
                    diag.currentScale = scl_by;
                    page.Page_UndoXmlList_Append(indent);
                    diag.SavePreScaledValues(indent);
                    diag.ScaleMe(indent, scl_by, true, dbg);
                    diag.setMyLoc(indent, wherePt);
                    diag.CalcSizeLayout(indent);
                    if (dbg)
                    {
                        MyDebug.DPrint(sprintf("{0}{1}    after scaling", indent, diag.namedPtr));
                    }
                    // noRefresh skips only the repaint. Scaling, location and layout are still
                    // applied.
                    if (!noRefresh)
                    {
                        APP.RefreshMe(indent, diag);
                    }
                }

                //========================================================================
            }
            //========================================================================
            public static void openSections(string indent)
            {
                // Expands every compressed section of the topmost page; it does nothing when no
                // page is open.
                MyPage pg = APP.getTopmostMyPage();
                if (pg != null)
                {
                    int cnt = pg.Count;

                    pg.UnCompressAll(indent);
                }
            }
            public static void closeSections(string indent)
            {
                // Collapses every section of the topmost page; it does nothing when no page is
                // open.
                MyPage pg = APP.getTopmostMyPage();
                if (pg != null)
                {
                    int cnt = pg.Count;
                    pg.CompressAll(indent);
                }
            }
            public static void toggleRowNotes(string indent)
            {
                // Acts as a toggle over all row notes. If any note is visible, for example 3 of
                // 10, all are closed. Only when none is visible are all shown.
                MyPage pg = APP.getTopmostMyPage();
                if (pg != null)
                {
                    int cnt = pg.GetVisibleRowNotes_Cnt();
                    if (cnt > 0)
                    {
                        pg.CloseAllRowNotes(indent);
                    }
                    else
                    {
                        pg.ShowAllRowNotes(indent);
                    }
                }
            }

            //========================================================================
            //========================================================================



            public static MyLinkedList<MyPageDiag> getOpenFiles(string indent)
            {
                // Returns the page diagrams held by the user-space view stack. The other file
                // lists start from this set.
                MyLinkedList<MyPageDiag> mylst = APP.UserSpace_VS.getPageDiags(indent);

                return mylst;   
            }
            public static MyLinkedList<MyPageDiag> getOpenSharedFiles_OtherOwners(string indent)
            {
                // Keeps only open files that are shared and owned by someone other than the
                // logged-in user. Pages without file info are skipped. When nothing matches, an
                // empty list is returned, not null.
                MyLinkedList<MyPageDiag> rtnList = new MyLinkedList<MyPageDiag>();
                MyLinkedList<MyPageDiag> mylst = getOpenFiles(indent);
                if (APP.isValid(mylst))
                {
                    foreach (var page in mylst)
                    {
                        if (page.fileInfo != null && page.fileInfo.isShared)
                        {
                            if (page.fileInfo.Owner != MyCntx.Current_Login.UserName)
                            {
                                rtnList.Add(page);
                            }
                        }
                    }
                }
                return rtnList;
            }
            public static MyLinkedList<MyPageDiag> getOpenSharedFiles(string indent)
            {
                // Same filter as the method above without the owner test, so shared files owned by
                // the current user are included.
                MyLinkedList<MyPageDiag> rtnList = new MyLinkedList<MyPageDiag>();
                MyLinkedList<MyPageDiag> mylst = APP.UserSpace_VS.getPageDiags(indent);
                if (APP.isValid(mylst))
                {
                    foreach (var page in mylst)
                    {
                        if (page.fileInfo != null && page.fileInfo.isShared)
                        {
                            rtnList.Add(page);
                        }
                    }
                }
                return rtnList;
            }

            //========================================================================
            //========================================================================
            public static float currentZoom // subShared
            {
                // Scale factor derived from the step counter. A counter of 0 gives 1.0, positive
                // counts enlarge and negative counts shrink; with zoomInc 0.25, a counter of -2
                // gives 0.5.
                get
                {
                    return (1.0f + currentZoomIncrements * zoomInc);
                }
            }
            //========================================================================
            //========================================================================
            public static void Do_Tabs(string indent)
            {
                indent += "--Tabs-- ";

                return;

            }
            //========================================================================
            //========================================================================
            public static void Do_Cascade(string indent, MyBase page_to_minimize)
            {
                indent += "--Cascade-- ";
                // Exactly one of the three layout flags is left set, so later code can tell which
                // arrangement is active.
                APP.isTiled = false;
                APP.isCascaded = true;
                APP.isSideBySide = false;
                int x_loc = 0;
                int y_loc = 0;

                APP.Keyboard_Off(indent);
                MyLinkedList<MyPageDiag> mylst = APP.UserSpace_VS.getPageDiags(indent);
                if (APP.isValid(mylst))
                {
                    // Pages are sorted with the file picker's comparison, so their order in the
                    // cascade follows that sort.
                    mylst.SortMe(MyPageDiag.CompareSortFilePicker);
                    int cnt_hor = 2;
                    // The cascade has two columns that share the main panel width left over after
                    // the side button panel.
                    int x_page_wid = (_this_._myMainPnl.myW - _mySideButPnl.myW) / cnt_hor;
                    // Rows per column are the number of grab-bar heights that fit in the user
                    // space, less 2 when more than 4 fit. For example, height 600 with a 40-pixel
                    // grab bar gives 15, then 13 rows.
                    int cnt_ver = APP.UserSpace_VS.myH / kDef_GrabBar_Height;
                    if (cnt_ver > 4)
                    {
                        cnt_ver -= 2;
                    }

                    MyForEach<MyPageDiag> foreach1 = new MyForEach<MyPageDiag>(mylst.ToArray());
                    while (foreach1.inRange)
                    {
                        MyPageDiag page = foreach1.current;
                        MyLogicalDiagBase logDiag = page.Get_myLogWin();
                        MyLogicalDiagWinBase logDiagWin = page.Get_myLogDiagWin();
                        logDiagWin.BringToFront_Logical(indent);

                        // Each new column starts one grab-bar height down, so the first row sits
                        // at y equal to the grab-bar height, not at 0.
                        if ((foreach1.currentIdx % cnt_ver) == 0)
                        {
                            y_loc = kDef_GrabBar_Height;
                        }

                        // Integer division picks the column. With 13 rows, index 14 lands in
                        // column 1 and, through the modulo test above, in its second row.
                        x_loc = x_page_wid * (foreach1.currentIdx / cnt_ver);
                        MyPoint wh_icon_loc = new MyPoint(x_loc, y_loc);
                        MyGrabBar my_gb = page.GetChild_myGrabBar();
                        TMA_Cloud.MyFileInfo fi = my_gb.fileInfo;
                        if (fi != null) { MyDebug.DPrint_Output(sprintf("{0} open at:  {1}      {2}", indent, wh_icon_loc.ToString(), fi.Owner + "::" + fi.FileName)); }
                        // With no page named, every page is collapsed into its slot. With one page
                        // named, only that page moves, but y_loc still advances for every page so
                        // each slot keeps its position.
                        if (page_to_minimize == null || page == page_to_minimize)
                        {
                            bool wh_icon = true;
                            

                            // The page is moved into its slot and sized to a column width by one
                            // grab-bar height, showing it as an icon-style grab bar.
                            APP.Page_MyMove(indent, logDiag, new MyPoint(x_loc, y_loc), new MySize(x_page_wid, kDef_GrabBar_Height), wh_icon_loc: wh_icon);
                            page.setisCascaded(indent, true);

                            bool iwant = true;
                            // The grab bar is laid out for icon mode, then given its file colour
                            // and icon, and its layout is recalculated.
                            logDiagWin.GetChild_myGrabBar()?.setupGrabBarLayout(indent, wh_icon, iwant);
                            MyFilePicker.Do_GrabbarColorAndIcon(indent, page.fileInfo, page, true);
                            my_gb.CalcSizeLayout(indent);
                            page.isCalculatedLayout = true;
                        }
                        y_loc += kDef_GrabBar_Height;

                        foreach1.next();
    
                    }
                }

                // A refresh is queued for every open page, moved or not, rather than refreshing
                // each one immediately.
                MyForEach<MyPageDiag> foreach2 = new MyForEach<MyPageDiag>(mylst.ToArray());
                while (foreach2.inRange)
                {
                    APP.addMyToDo(indent, APP.eToDo.eRefreshMB, foreach2.current);
                    foreach2.next();

                }

                _this_?.TurnMsg_Off(indent);
                MyDebug.DPrint_Output(sprintf("{0} end of Do_Cascade", indent));
            }
            //========================================================================
            //========================================================================
            public static void sideBySideDiagWin(string indent)
            {
                // Only the flags change and the keyboard is turned off when fewer than two files
                // are open.
                APP.isTiled = false;
                APP.isCascaded = false;
                APP.isSideBySide = true;

                APP.Keyboard_Off(indent);
                var mylst = APP.UserSpace_VS.getPageDiags(indent);
                if (APP.isValid(mylst))
                {
                    if (mylst.Count >= 2)
                    {
                        // The page at index 1 goes on the left and the page at index 0 on the
                        // right. Pages beyond the first two keep their place.
                        var item1 = mylst.AtIndex(1);
                        var item2 = mylst.AtIndex(0);
                        MyLogicalDiagWinBase page1 = item1.Get_myLogDiagWin();
                        MyLogicalDiagWinBase page2 = item2.Get_myLogDiagWin();
                        // Each half is the adjusted user-space width divided by two. Width 1000
                        // with an adjustment of 20 gives 980, so each page is 490 wide and the
                        // right one starts at x 490.
                        int myPage_W = (APP.UserSpace_VS.myWidth - kMainPanel_WindowWidthAdjustment);
                        int myPage_H = (APP.UserSpace_VS.myHeight -            kMainPanel_HeightAdjustment);
                        int left_wid = myPage_W / 2;
                        page1.myResize(indent,new MySize
                        (left_wid, myPage_H));
                        page2.myResize(indent,new MySize
                        (left_wid, myPage_H));
                        APP.Page_MyMove(indent, page1, new MyPoint(0, 0));
                        APP.Page_MyMove(indent, page2, new MyPoint(left_wid, 0));
                        // The right-hand page is brought to front last, so it ends on top.
                        page1.BringToFront_Logical(indent);
                        page2.BringToFront_Logical(indent);
                    }
                }
            }
            //========================================================================
            //========================================================================
            public static void closeAllFiles(string indent)
            {
                // The keyboard is turned off first. Pages are closed from an array snapshot of the
                // list taken before any page is closed.
                APP.Keyboard_Off(indent);
                MyLinkedList<MyPageDiag> mylst = APP.UserSpace_VS?.getPageDiags(indent);
                if (APP.isValid(mylst))
                {
                    MyForEach<MyPageDiag> foreach1 = new MyForEach<MyPageDiag>(mylst.ToArray());
                    while (foreach1.inRange)
                    {
                        APP.Dialog_Off(indent, foreach1.current);
                        foreach1.next();
                    }
                }
            }
            //========================================================================
            //========================================================================
            public static bool isEmptyCell(string indent, MyBase mb)
            {
                // Returns true only when the atom's cell holds exactly one child and that child is
                // a MyNode with the EmptyBox entity. A null atom, a missing cell or any other
                // content returns false.
                var rtn = false;

                if (mb != null)
                {
                    MyCell cell = mb.Get_myCell();
                    if (cell != null)
                    {
                        if (cell.Count == 1)
                        {
                            var atom = cell.ChildFirst();
                            if (atom is MyNode)
                            {
                                if ((atom as MyNode).myEntity == Entity.EmptyBox)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                return rtn;
            }
            //========================================================================
            //========================================================================
            public static bool CheckHavePermission(string indent, bool noMsg = false)
            {
                // Checks the topmost page diagram's file. With no open page or no file info, it
                // returns false without a message. Otherwise it uses the file-info overload.
                TMA_Cloud.MyFileInfo fi = null;
                MyPageDiag page = APP.getTopmostPageDiag();
                if (page != null)
                {
                    fi = page.fileInfo;
                }
                return
                    (fi != null &&
                    CheckHavePermission(indent, fi, noMsg)
                    );
            }
            //========================================================================
            public static bool CheckHavePermission(string indent, MyPage page, bool noMsg = false)
            {
                // Returns true when the page is editable. Otherwise it returns false and may
                // explain why in a message box.
                var rtn = true;
                if (!isPageEditable(indent, page))
                {
                    MyDebug.DPrint(sprintf("{0} Open SaveAs message request:  {1}", indent, page?.namedPtr));
                    var flag = isPageEditable(indent, page);
                    // A null page is never editable, so it ends here as false with no message
                    // shown.
                    if (page == null)
                    {
                        return false;
                    }
                    else
                    {

                        MyFormType frm = MyForms.getTopInstance(indent);

                        // A message is shown only when messages are allowed and the topmost form
                        // is the editor. Phones in read-only mode get a screen-size message;
                        // otherwise the page's path is reported as read only.
                        if (!noMsg && frm is Form_Editor)
                        {
                            page.getFilename(indent, out var dpth, out var nm);
                            if (APP.isPhone_ReadOnly)
                            {
                                MyForms.OpenMsgBox_OKBut(indent, new String[2] { "Editor is read-only on", "phones due to screen size." });
                            }
                            else
                            {
                                MyForms.OpenMsgBox_OKBut(indent, new String[2] { dpth, "is Read only" });
                            }
                        }
                        return false;
                    }
                }
                return rtn;
            }
            //========================================================================
            public static bool CheckHavePermission(string indent, TMA_Cloud.MyFileInfo fi, bool noDialog = false)
            {
                // A null file info returns false silently. A read-only file returns false and,
                // unless dialogs are turned off, shows the same messages as the page overload,
                // naming the file.
                var rtn = true;
                if (fi == null)
                {

                    MyDebug.DPrint(sprintf("{0} fi is null", indent));
                    return false;
                }
                else if (!isPageEditable(indent, fi))
                {
                    MyDebug.DPrint(sprintf("{0} file not editable:  {1}", indent, fi.ToString()));

                    MyFormType frm = MyForms.getTopInstance(indent);

                    if (!noDialog && frm is Form_Editor)
                    {
                        if (APP.isPhone_ReadOnly)
                        {
                            MyForms.OpenMsgBox_OKBut(indent, new String[2] { "Editor is read-only on", "phones due to screen size." });
                        }
                        else
                        {
                            MyForms.OpenMsgBox_OKBut(indent, new String[2] { fi.FileName, "is Read only" });
                        }
                    }
                    return false;
                }

                return rtn;
            }
            //========================================================================
            //========================================================================
            public static bool isPageEditable(string indent, MyPage page)
            {
                // The rules are checked in this order: a null page, a phone in read-only mode, a
                // page marked read-only, then the file info of the page's diagram.
                bool dbg = false;
                var rtn = true;
                if (page != null)
                {
                    MyPageDiag mdiag = page.Get_myPageDiag();
                    if (dbg) { MyDebug.DPrint(sprintf("{0} page:fileInfo:   {1}", indent, mdiag.fileInfo?.ToString())); }

                    // The phone read-only setting is checked first, so on such phones every page
                    // is reported read-only whatever its file permissions.
                    if (APP.isPhone_ReadOnly) { rtn = false; }
                    else if (page.isReadOnly) { rtn = false; }
                    else
                    {
                        TMA_Cloud.MyFileInfo fi = null;
                        if (mdiag != null)
                        {
                            fi = mdiag.fileInfo;
                        }
                        if (dbg)
                        {
                            MyDebug.DPrint(sprintf("{0} panel:page:fileInfo:   {1}:{2}:{3}     fi.Permision: {4}", indent, mdiag?.namedPtr, page?.namedPtr, fi?.namedPtr, fi?.Permission));
                        }


                        // A page that has no file info is treated as read-only, as is a file made read-only itself.
                        if ((fi != null && (fi.isReadOnly() || fi.isReadOnly_thisFI)) || fi == null)
                        {
                            if (dbg) { MyDebug.DPrint_whereFrom(sprintf("{0} read-only Permision for this: {1}", indent, fi?.namedPtr)); }
                            rtn = false;
                        }
                        if (dbg)
                        {
                            MyDebug.DPrint(sprintf("{0} read-only check here: {1} ", indent, page.NamedPtr));
                        }
                    }

                    if (dbg)
                        MyDebug.DPrint(sprintf("{0} isPageEditable is:  {1}          {2}", indent, rtn, page.NamedPtr));

                }
                else
                {
                    if (dbg)
                        MyDebug.DPrint(sprintf("{0} page is null:  ", indent));
                    rtn = false;
                }

                return rtn;
            }//========================================================================

            public static bool isPageEditable(string indent, TMA_Cloud.MyFileInfo fi)
            {
                bool dbg = false;
                var rtn = true;
                // Same rules as the page overload, starting from the file info: null, then phone
                // read-only mode, then the file's read-only tests.
                if (fi != null)
                {
                    if (APP.isPhone_ReadOnly) { rtn = false; }
                    else if (fi.isReadOnly(indent, dbg) || fi.isReadOnly_thisFI)
                    {
                        if (dbg)
                        {
                            MyDebug.DPrint_whereFrom(sprintf("{0} read-only Permision for this: {1}", indent, fi?.namedPtr));
                        }
                        rtn = false;
                    }

                }
                else
                {
                    MyDebug.DPrint(sprintf("{0} page is null:  ", indent));
                    rtn = false;
                }


                return rtn;
            }//========================================================================
            //========================================================================
            public static void ClearDoShift(string indent)
            {
                // Does nothing unless shift is active. It then clears the held and selected
                // buttons and both highlighted keys, and redraws the header and keyboard so the
                // shift state disappears from view.
                if (APP.doShift)
                {
                    APP.doShift = false;
                    APP.setSelected_Button(indent, null);
                    APP.Selected_ButtonHold = null;
                    APP.CurrentKeyHighlighted = null;
                    APP.CurrentKeyHighlighted_1 = null;
                    _this_?.refreshHeader(indent);
                    APP.RefreshMe(indent, APP.CurrentKeyboard);
                }
            }
            //========================================================================
            //========================================================================
            public static void BackSpace(string indent, int cnt, bool shifted = false)
            {
                // Backspace and Delete share doDelete. The boolean is false for backspace and true
                // for delete, while the count and shift state pass through unchanged.
                doDelete($"{indent}BackSpace: ", cnt, false, shifted);
            }
            public static void DeleteKey(string indent, int cnt, bool shifted = false)
            {
                doDelete($"{indent}DeleteKey: ", cnt, true, shifted);
            }
            //========================================================================
            //========================================================================
        }

    }
}
