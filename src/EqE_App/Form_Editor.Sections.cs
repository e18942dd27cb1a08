/*
 * Editor commands that restructure or restyle the page tree for the current selection: regrouping
 * rows into new sections, swapping the two sides of an equation row, deleting a section, clearing
 * row and font colours and the deleted flag, pasting into a row note, deleting drawing shapes, and
 * adding or removing parentheses. Each command finds its target from the passed node or from the
 * selection state held on APP. It then changes the MyPage / MySection / row tree in place. Most
 * commands then recalculate layout, refresh the view and call DoAutoSave_Local. Several take an
 * undo snapshot with Page_UndoXmlList_Append before they change anything.
 */
using System;
using DebugStuff;
using MathNet.Numerics;
using Microsoft.VisualBasic;
using TMA_Cloud;
using Assert = DebugStuff.MyDebug;
using static DebugStuff.MyDebug;
using static DebugStuff.Global;
using static TMA_Cloud.CloudML;
using static EqE_App.APP;
using EqE_App;

namespace EqE_App
{
    public partial class MyForms
    {
         public partial class Form_Editor
        {
            /// <summary>
            /// This takes what ever is selected and build a section from the row down to and including the selected cell. 
            /// The selected row can not be a row note, but the selected cell can be any cell, including the row note. 
            /// 
            /// The selected rows are placed in a section of their own; the rows before and after them get sections of their own.
            /// </summary>
            public static void GroupIntoSection(string indent)
            {
                // Debug switch for this method; while false, every DPrint and DumpAll below is
                // skipped.
                var verbose = false;

                MyPage myPage = null;

                // A selected comment row or drawing row decides the page first. Otherwise the
                // first entry of Selected_Row_List decides it. If neither yields a page, the
                // method does nothing.
                MyBase selCmtOrDrw = APP.getSelected_Row_Cmt_Or_Drawing();

                if (selCmtOrDrw != null)
                    myPage = selCmtOrDrw.Get_myPage();
                else if (APP.isValid(APP.Selected_Row_List, 1))
                    myPage = APP.Selected_Row_List.First().Get_myPage();


                if (myPage != null)
                {
                    if (verbose)
                        myPage.DumpAll($"{indent}Before Creating new Section: ");

                    // Serialized empty section that serves as the template for every section built
                    // when the page is rebuilt below.
                    var xml = TMA_Cloud.CloudML.kEmptySec;
                    if (verbose)
                        MyDebug.DPrint($"{indent}xml: {xml}");

                    var hasErr = false;

                    #region Build a new Page list with the items from selected row to the mysection

                    if (verbose)
                        MyDebug.DPrint($"{indent}Load Intermidiate lists: ====================================================================");

                    if (verbose)
                        MyDebug.DPrint($"{indent}Load Intermidiate lists: ====================================================================");

                    if (verbose)
                        MyDebug.DPrint($"{indent}Load Intermidiate lists: ====================================================================");

                    if(APP.isValid(APP.Selected_Row_List, 1) || selCmtOrDrw != null)
                    {
                        // Ordered plan of the sections the page will have. Each entry collects
                        // rows plus the compressed flag of the original section it began in. Some
                        // entries stay empty and are dropped when the page is rebuilt.
                        MyLinkedList<NewSection> newMySections = new MyLinkedList<NewSection>();

                        // True while the scan is inside a run of selected rows.
                        var foundSelected_1st = false;
                        // Set once the first selected run ends and never cleared, so every later
                        // original section starts its own entry.
                        var needsNew_1st = false;
                        // Set at the end of a section that had unselected rows, so that the next
                        // section's first row opens a new entry.
                        var newNeeded = false;


                        // Every child of the page is read as a MySection; the scan walks sections
                        // in order, then the rows inside each.
                        MyForEach<MyBase> ex_1st = new MyForEach<MyBase>(myPage.ChildListToArray(),verbose);
                        while(ex_1st.inRange) 
                        {
                            MySection orgMySection = ex_1st.current as MySection;
                            var child_count = 0;

                            // After the selected run, original section boundaries are kept by
                            // opening one entry per following section.
                            if (needsNew_1st)
                                newMySections.Add(new NewSection(new MyLinkedList<MyBase>(), orgMySection.isCompressed));

                            MyForEach<MyBase> ex_2nd = new MyForEach<MyBase>(orgMySection.ChildListToArray(),verbose);
                            while (ex_2nd.inRange)
                            {
                                MyBase child = ex_2nd.current; 

                                if (verbose)
                                    MyDebug.DPrint($"{indent}Check:  {child.namedPtr}");
                                
                                // A row counts as selected if it is in Selected_Row_List or is the
                                // selected comment or drawing row.
                                if (APP.Selected_Row_List.Contains(child) || child == selCmtOrDrw)
                                {
                                    // Opening a fresh entry here keeps the unselected rows before
                                    // the selection out of the selected group.
                                    if (!foundSelected_1st)
                                    {
                                        // first time we found a selected row
                                        newMySections.Add(new NewSection(new MyLinkedList<MyBase>(), orgMySection.isCompressed));
                                        if (verbose)
                                            MyDebug.DPrint($"{indent}        Add Section from:  {orgMySection.namedPtr}");
                                    }

                                    if (verbose)
                                        MyDebug.DPrint($"{indent}    On List:  {child.namedPtr}");

                                    foundSelected_1st = true;

                                    // Counts only selected rows of this section; it is compared
                                    // with the section's Count after the inner loop.
                                    child_count++;
                                }
                                else if (foundSelected_1st)
                                {
                                    // found a non-selected row
                                    foundSelected_1st = false;
                                    // The selected run has ended, so the following unselected rows
                                    // go into a new entry.
                                    needsNew_1st = true;
                                    newMySections.Add(new NewSection(new MyLinkedList<MyBase>(), orgMySection.isCompressed)); 

                                    if (verbose)
                                        MyDebug.DPrint($"{indent}     Done Section from:  {orgMySection.namedPtr}");
                                }

                                // Example: sections S1[a,b], S2[c,d], S3[e] with c selected give
                                // entries [a,b], [], [c], [d], [], [e]. Once the empty ones are
                                // dropped, the page becomes [a,b], [c], [d], [e].
                                if (newMySections.Count == 0 || newNeeded)
                                {
                                    // if we staretd with a un-selected or we have already done a new one since the last section, create a new one
                                    newMySections.Add(new NewSection(new MyLinkedList<MyBase>(), orgMySection.isCompressed));
                                }

                                newNeeded = false;
                                // Every row, selected or not, lands in whichever entry is last at
                                // this moment.
                                newMySections.Last().rows.Add(child);
                                ex_2nd.next();
                            }
                            if (orgMySection.isCompressed)
                            {
                                // Hidden rows of a compressed section follow its visible rows into
                                // the last entry, so they move with the rows around them.
                                MyForEach<MyBase> ex_3rd = new MyForEach<MyBase>(orgMySection.compressedRows.ToArray(), verbose);
                                while (ex_3rd.inRange)
                                {
                                    MyBase child = ex_3rd.current;
                                    newMySections.Last().rows.Add(child);
                                    ex_3rd.next();
                                }
                            }

                            // A section that was not wholly selected, with the scan not inside a
                            // selected run, forces the next section to open a new entry.
                            if (child_count != orgMySection.Count && !foundSelected_1st)
                            {
                                // we skipped some rows.  We need to create a new Insection after that
                                newNeeded = true;
                            }
                            ex_1st.next();
                        }

                        #endregion

                        #region clear the form and set it up with the new sections

                        // clear the form and set it up with the new sections
                        if (verbose)
                            MyDebug.DPrint($"{indent}Dump row lists: ====================================================================");

                        // The page is emptied before it is rebuilt; the rows are still held by
                        // newMySections and are moved back below.
                        myPage.ClearList(indent);

                        // set it up with the new sections
                        foreach (var rowList in newMySections)
                        {
                            // Empty plan entries are skipped, so no empty sections are created.
                            if (rowList.rows.Count > 0)
                            {
                                MySection newMySection = ML.MakeFromXml(indent, xml, 
                                    ignore_FindError: false, myTouches: null, 
                                    hasErr: ref hasErr) as MySection;

                                // The new section's children are cleared so that it holds only the
                                // rows moved in below.
                                newMySection.ClearList(indent);
                                myPage.myAddChild(indent, newMySection);

                                if (verbose)
                                    MyDebug.DPrint($"{indent}Add Section: {newMySection.namedPtr}");

                                foreach (var row in rowList.rows)
                                {
                                    // Each row is detached from its old parent before it is added
                                    // to the new section.
                                    row.RemoveMe(indent);
                                    newMySection.myAddChild(indent, row);

                                    if (verbose)
                                        MyDebug.DPrint($"{indent} {newMySection.namedPtr} <== {row.namedPtr}");
                                }
                                
                                if (rowList.compressed)
                                {
                                    // Sections built from a compressed original get
                                    // SectionLabelTouch with linkBack and doTouch both true.
                                    var linkBack = true;
                                    newMySection.SectionLabelTouch(indent, linkBack, doTouch: linkBack);
                                }

                            }

                        }
                        #endregion

                        #region reorder sections
                        if (verbose)
                            MyDebug.DPrint($"{indent}Load Page Done: ====================================================================");

                        // Labels are renumbered because the set and order of sections changed;
                        // layout is then recalculated for the new tree.
                        myPage.reorderLabels(indent);

                        myPage?.Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off);
                        #endregion

                        // The selection is cleared because the selected rows now sit in rebuilt
                        // sections. The page is then redrawn and saved.
                        APP.UnSelectForm(indent);
                        APP.RefreshMe(indent, myPage);
                        APP.DoAutoSave_Local(indent);
                    }
                }
            }

            #region RedLine

            /// <summary>
            /// Remove red line from selected node
            /// </summary>
            /// <param name="indent"></param>
            /// <param name="selected">a node or a eqrow</param>
            public static void RemoveRedLine(string indent, MyBase selected)
            {
                if (selected != null)
                {
                    // The row is found from the selection, so a node anywhere inside an equation
                    // row works.
                    var selMyEqRow = selected.Get_myEqRow();
                    if (selMyEqRow != null)
                    {
                        // Runs recursively over the row and its descendants, then redraws only
                        // that row; nothing happens when selected is not inside an equation row.
                        selMyEqRow.ForceClrIsDeleted_recur(indent);
                        APP.RefreshMe(indent, selMyEqRow);
                    }
                }
            }
            #endregion
            #region Note

            public static void PasteNote(string indent, MyBase new_mb)
            {
                // paste note
                if (APP.Selected_EqRow != null)
                {
                    // Acts only when an equation row is selected, that row has a row note and
                    // new_mb is non-null.
                    var selMyRowNote = APP.Selected_EqRow.GetChild_myRowNote();
                    if (new_mb != null && selMyRowNote != null)
                    {

                        var notebkgnd = selMyRowNote.GetChild_myNode();  // the note background myNode

                        // new_mb is inserted at the cursor inside the note's background node, not
                        // directly into the note.
                        APP.InsertAtCursor(indent, new_mb, notebkgnd);
                    }


                }
            }
            #endregion
            #region Swap Sides

            public static void SwapSides(string indent, MyBase selected)
            {
                #region make the new EqRow switched leftCell from rightCell

                // Only an equation row directly selected is swapped; any other node is ignored.
                if (selected != null && selected is MyEqRow)
                {
                    MyEqRow selEqRow = selected as MyEqRow;

                    MySection rowSection = selEqRow.Get_mySection();
                    if (rowSection != null)
                    {


                        var leftEqTag = selEqRow.Label;
                        var leftCell = selEqRow.LeftCell;
                        var balanceEqTag = selEqRow.Balance;
                        var rightCell = selEqRow.RightCell;

                        // Widths are read before the row is removed; they are reapplied by
                        // position later, so the left cell and balance keep their old widths.
                        int leftCell_percent = leftCell.percentage_Width;
                        int balCell_percent = balanceEqTag.percentage_Width;

                        // Each part is serialized to XML so the swapped row can be rebuilt from
                        // scratch rather than by moving live nodes.
                        string leftEqTagXml =ML.getXml(indent, leftEqTag, isReplace_html: false, br_Before_isHandled: false, doAssert: true, doPurge: false, isHTML_Format: false);
                        string leftCellXml = ML.getXml(indent, leftCell, isReplace_html: false, br_Before_isHandled: false, doAssert: true, doPurge: false, isHTML_Format: false); 
                        string balanceXml = ML.getXml(indent, balanceEqTag, isReplace_html: false, br_Before_isHandled: false, doAssert: true, doPurge: false, isHTML_Format: false); ;
                        string rightCellXml = ML.getXml(indent, rightCell, isReplace_html: false, br_Before_isHandled: false, doAssert: true, doPurge: false, isHTML_Format: false); ;
                        
                        // The row note is serialized on its own, with isReplace_html true and
                        // doAssert false.
                        string noteXml = ML.getXml(indent, selEqRow.GetChild_myRowNote(), isReplace_html: true, br_Before_isHandled: false, doAssert: false, doPurge: false, isHTML_Format: false);

                        // The note is stripped from the right cell's XML; without this it would
                        // follow that cell to the left side.
                        rightCellXml = ML.RemoveElement(indent, rightCellXml, "my_row_note");

                        // The index of the removed row is kept so the new row goes back in the
                        // same place.
                        int newSelected_Idx = selEqRow.RemoveMe(indent);


                        // Label and balance stay in place while the right and left cell XML trade
                        // places.
                        string new_xml = build_EqRow(leftEqTagXml, rightCellXml, balanceXml, leftCellXml);

                        MyEqRow nuEqRow = ML.MakeFromXml(indent, new_xml, ignore_FindError: false) as MyEqRow;
                        nuEqRow.DumpAll($"{indent}new-swapped-row");

                        var selNoteRow = nuEqRow.GetChild_myRowNote();
                        var selRowButton = nuEqRow.GetChild_myRowButton();

                        // The rebuilt row may carry its own note or row button. When the saved
                        // note XML is valid, that placeholder is removed and the saved note is put
                        // at its index in the new right cell.
                        if (selNoteRow != null || selRowButton != null)
                        {
                            if(APP.isValid(noteXml))
                            {
                                int ridx = -1;
                                if (selNoteRow != null)
                                    ridx = selNoteRow.RemoveMe(indent);
                                else if (selRowButton != null)
                                    ridx = selRowButton.RemoveMe(indent);
                                // The placeholder's index is reused only when one was actually
                                // removed; -1 means none was found.
                                if (ridx != -1)
                                {
                                    var nuNote = ML.MakeFromXml(indent, noteXml) as MyRowNote;
                                    nuEqRow.RightCell.myAddChild(indent, nuNote, true, ridx);
                                }
                            }
                        }

                        nuEqRow.LeftCell.setPercentage_Width(leftCell_percent);
                        nuEqRow.Balance.setPercentage_Width(balCell_percent);

                        // The new row is inserted at the old row's index in the same section, then
                        // selected and laid out.
                        rowSection.myAddChild(indent, nuEqRow, true, newSelected_Idx);

                        MyDebug.DPrint($"{indent}after swap");

                        APP.setSelected_EqRow(indent, nuEqRow, false);
                        rowSection.Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off);

                        rowSection.DumpAll(indent);

                        APP.RefreshMe(indent, rowSection);

                        
                        // Any balance other than a plain equals entity may mean something
                        // different once the sides are exchanged, so the user is asked to check
                        // it.
                        if (balanceXml != ML.mo(Entity.equals, ""))
                        {
                            APP.SendMsgBox_OK(indent, "Warning", "Balance is not an equals", "Verify that it still correct");
                        }


                        APP.DoAutoSave_Local(indent);
                    }
                }
                #endregion
            }
            #endregion
            #region Delete
            public static void DeleteSection(string indent, MyBase selected)
            {
                if (selected == null)
                    return;

                var selMyPage = selected.Get_myPage();
                var selMySection = selected.Get_mySection();

                if (selMySection != null && selMyPage != null)
                {

                    // An undo snapshot is taken before the section is emptied and removed.
                    selMyPage?.Page_UndoXmlList_Append(indent);

                    selMySection.Get_myView_Stk().DumpAll(indent);

                    // The page must keep at least one section. When the one being deleted is the
                    // last, an empty section from the template is inserted after it first.
                    if (selMyPage.Count == 1)
                    {
                        // only one so we need to create one 
                        var hasErr = false;
                        var myMySection = ML.MakeFromXml(indent, TMA_Cloud.CloudML.kEmptySec, ignore_FindError: false, myTouches: null, hasErr: ref hasErr) as MySection;
                        selMyPage.myInsertChildAfter(indent, myMySection, selMySection);

                        selMyPage?.Get_myView_Stk().DumpAll(indent);
                        
                        MyDebug.DPrint($"{indent}after insert");
                        selMyPage?.Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off);
                    }

                    // Children are cleared before the section is detached.
                    selMySection.ChildClearAll(indent);
                    selMySection.RemoveMe(indent);

                    // Remaining section labels are renumbered after the removal.
                    selMyPage.reorderLabels(indent);

                    selMyPage?.Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off);

                    selMyPage?.Get_myView_Stk().DumpAll(indent);

                    
                    APP.DoAutoSave_Local(indent);

                    APP.RefreshMe(indent, selMyPage);
                }
            }
            #endregion
            #region ClrColors

            public static bool hasRowColors(string indent, MyBase selected)
            {
                // Returns false when nothing is selected, when the selection lies outside a
                // section and page, or when it is neither a comment row nor an equation row.
                var answer = false;

                if (selected == null)
                    return answer;
                
                // Looks up the selection's containing page, section, equation row and comment row
                // in one call; any of them may come back null.
                selected.Get_Parents(indent, out MyPage page, out MySection section, out MyEqRow row, out MyEqRowCmt rowCmt);

                MyDebug.DPrint($"{indent}selectedCell:   {Dynamics.NamedPtr(selected)}  ");
                MyDebug.DPrint($"{indent}        page:   {Dynamics.NamedPtr(page)}  ");
                MyDebug.DPrint($"{indent}         row:   {Dynamics.NamedPtr(row)}  ");
                MyDebug.DPrint($"{indent}      rowCmt:   {Dynamics.NamedPtr(rowCmt)}  ");

                if (section != null && page != null)
                {
                    section.DumpAll(indent + "A: ");

                    // A comment row is tested first; an equation row is tested only when there is
                    // no comment row.
                    if (rowCmt != null)
                    {
                        Assert.DoAssert( rowCmt.Label != null, "can't be null here");
                        Assert.DoAssert( rowCmt.Comment != null, "can't be null here");
                        Assert.DoAssert( rowCmt.Label._myAttr != null, "can't be null here");
                        Assert.DoAssert( rowCmt.Comment._myAttr != null, "can't be null here");


                        // True when either the label or the comment carries the row colour flag.
                        if (rowCmt.Label._myAttr.hasRowColor || rowCmt.Comment._myAttr.hasRowColor)
                            answer = true;
                    }
                    else if (row != null)
                    {
                        Assert.DoAssert( row.LeftCell != null, "can't be null here");
                        Assert.DoAssert( row.Balance != null, "can't be null here");
                        Assert.DoAssert( row.RightCell != null, "can't be null here");
                        Assert.DoAssert( row.LeftCell._myAttr != null, "can't be null here");
                        Assert.DoAssert( row.Balance._myAttr != null, "can't be null here");
                        Assert.DoAssert( row.RightCell._myAttr != null, "can't be null here");


                        // True when any of the label, left cell, balance or right cell carries the
                        // row colour flag.
                        if (row.Label._myAttr.hasRowColor || row.LeftCell._myAttr.hasRowColor || row.Balance._myAttr.hasRowColor || row.RightCell._myAttr.hasRowColor)
                            answer = true;
                    }
                }
                return answer;
            }
            public static void ClearRowColors(string indent, MyBase selected, bool skipSave=false)
            {
                if (selected == null)
                    return;
                selected.Get_Parents(indent, out MyPage page, out MySection section, out MyEqRow row, out MyEqRowCmt rowCmt);
                // Drawing rows are looked up separately because Get_Parents does not return them.
                MyEqRowDrw rowDrw = selected.Get_myEqRowDrw();

                // The undo snapshot is taken whenever a page exists, even if no branch below
                // clears anything.
                page?.Page_UndoXmlList_Append(indent);

                if (section != null && page != null)
                {
                    // Priority is comment row, then equation row, then drawing row; only the first
                    // match is cleared.
                    if (rowCmt != null)
                    {
                        Assert.DoAssert( rowCmt.Label != null, "can't be null here");
                        Assert.DoAssert( rowCmt.Comment != null, "can't be null here");
                        Assert.DoAssert( rowCmt.Label._myAttr != null, "can't be null here");
                        Assert.DoAssert( rowCmt.Comment._myAttr != null, "can't be null here");

                        // The row colour flag is cleared on the attribute, and the colours are
                        // then cleared recursively on each part.
                        rowCmt.Label._myAttr.clrRowColor();
                        rowCmt.Comment._myAttr.clrRowColor();
                        rowCmt.Label.ForceClrColors_recur(indent);
                        rowCmt.Comment.ForceClrColors_recur(indent);

                        // Both active-node settings are reset after a comment row is cleared.
                        APP.setActiveNode(indent, null);
                        APP.setNew_ActiveNode(indent, null);
                        APP.RefreshMe(indent, section);
                    }
                    else if (row != null)
                    {
                        Assert.DoAssert( row.LeftCell != null, "can't be null here");
                        Assert.DoAssert( row.Balance != null, "can't be null here");
                        Assert.DoAssert( row.RightCell != null, "can't be null here");
                        Assert.DoAssert( row.LeftCell._myAttr != null, "can't be null here");
                        Assert.DoAssert( row.Balance._myAttr != null, "can't be null here");
                        Assert.DoAssert( row.RightCell._myAttr != null, "can't be null here");

                        row.Label._myAttr.clrRowColor();
                        row.LeftCell._myAttr.clrRowColor();
                        row.Balance._myAttr.clrRowColor();
                        row.RightCell._myAttr.clrRowColor();
                        // The note text inside the right cell is cleared too, if a note and its
                        // text exist.
                        row.RightCell.GetChild_myRowNote()?.myNoteText?._myAttr.clrRowColor();

                        row.Label.ForceClrColors_recur(indent);
                        row.LeftCell.ForceClrColors_recur(indent);
                        row.Balance.ForceClrColors_recur(indent);
                        row.RightCell.ForceClrColors_recur(indent);
                        row.RightCell.GetChild_myRowNote()?.myNoteText?.ForceClrColors_recur(indent);

                        APP.RefreshMe(indent, section);
                    }
                    else if (rowDrw != null)
                    {
                        Assert.DoAssert( rowDrw.Drawing != null, "can't be null here");
                        
                        // For a drawing row, the label loses colours recursively, while the
                        // drawing and the row itself lose only their row colour flags.
                        rowDrw.Label.ForceClrColors_recur(indent);
                        rowDrw.Drawing._myAttr.clrRowColor();
                        rowDrw._myAttr.clrRowColor();

                        APP.RefreshMe(indent, section);
                    }
                }

                // skipSave lets a caller that saves by itself avoid a second autosave here.
                if(!skipSave)
                    APP.DoAutoSave_Local(indent);
            }


            #endregion
            #region "Font Color Clear"


            /// <summary>
            /// if selections, clear all selected font colors
            /// else clear the colors of the selected row
            /// else if top, clear the colors of each row on the selected row list
            /// </summary>
            /// <param name="indent"></param>
            /// <param name="row">will default to APP.getSelected_Row_Cmt_Or_Drawing</param>
            /// <param name="top">if no row, clear each row on the selected row list</param>
            public static void do_ColorClear(string indent, MyBase row = null, bool top=true)
            {
                // done records whether any path below cleared something; when it is still false at
                // the end, the user is told that nothing was selected.
                var done = false;
                MyPage topPage = APP.getTopmostMyPage();

                // An open page is required; without one the method shows a message and returns
                // before any refresh or save.
                if (topPage == null)
                {
                    APP.SendMsgBox_OK(indent, "No page open", "Must have an active page", "for this feature");
                    return;
                }
                else
                {
                
                    topPage?.Page_UndoXmlList_Append(indent);

                    // if any tagtext selected, set all those cells to nothing-drawn
                    MyLinkedList<MyBase> selectedCells = null;
                    MyLinkedList<MyLinkedList<MyBase>> selectGroupings = new MyLinkedList<MyLinkedList<MyBase>>();

                    // Collects the page's current node selections, grouped, into selectGroupings.
                    topPage.getSelections("", selectGroupings, ref selectedCells);

                    // Selected nodes take priority; each one loses its copied, selected, font
                    // colour and highlight state, and the row paths are not tried.
                    if (APP.isValid(selectGroupings))
                    {
                        done = true;
                        MyForEach<MyLinkedList<MyBase>> ex_3rd = new MyForEach<MyLinkedList<MyBase>>(selectGroupings.ToArray());
                        while (ex_3rd.inRange)
                        {
                            MyForEach<MyBase> ex_4th = new MyForEach<MyBase>(ex_3rd.current.ToArray());
                            while (ex_4th.inRange)
                            {
                                var child = ex_4th.current;
                                child.clrIsCopied();
                                child.clrIsSelected();
                                child.clrFontColors();
                                child.clrIsHighlighted_recur(indent);
                                ex_4th.next();
                            }


                            ex_3rd.next();
                        }
                    }

                    if (done == false)
                    {
                        // With no node selection, the row comes from the argument or from the
                        // current selected row.
                        if (row == null)
                            row = APP.getSelected_Row_Cmt_Or_Drawing();

                        if (row != null)
                        {
                            var rows = row.Get_myEqRow() as MyBase;
                            var rowDrws = row.Get_myEqRowDrw() as MyBase;
                            var rowCmts = row.Get_myEqRowCmt() as MyBase;
                            // The containing equation row, drawing row or comment row is used,
                            // whichever getNonNull returns.
                            var notBothNuLL = MyBase.getNonNull(rows, rowDrws, rowCmts);

                            if (notBothNuLL != null)
                            {
                                done = true;

                                // ClearRowColors saves on its own here because skipSave is false;
                                // highlight and font colour are then cleared recursively over the
                                // whole row.
                                ClearRowColors(indent, notBothNuLL, skipSave: false);

                                notBothNuLL.clrIsHighlighted_recur(indent);
                                notBothNuLL.clrFontColor_recur(indent);

                                APP.DoAutoSave_Local(indent);
                            }
                        }
                        else if(top)
                        {
                            // Fallback when no single row applies: each row in Selected_Row_List
                            // is cleared through a recursive call.
                            if(APP.isValid(APP.Selected_Row_List, 1))
                            {
                                MyForEach<MyBase> ex_3rd = new MyForEach<MyBase>(APP.Selected_Row_List.ToArray());
                                while (ex_3rd.inRange)
                                {
                                    done = true;
                                    // Each call passes its row with top false, so it takes the
                                    // single-row path. It repeats the undo snapshot, refresh and
                                    // save for that row.
                                    do_ColorClear(indent, ex_3rd.current, top: false);
                                    ex_3rd.next();
                                }
                            }
                        }

                    }

                    if (done == false)
                        APP.SendMsgBox_OK(indent, "No row or characters selected");
                }
                // Reached only when a page exists; the page is refreshed and saved whether or not
                // anything changed.
                APP.RefreshMe(indent, topPage);
                APP.DoAutoSave_Local(indent);
            }
            #endregion
            #region Drawing

            public static void DeleteShapes(string indent, MyBase selectedDrawing)
            {
                if (selectedDrawing == null)
                    return;

                // selectedDrawing is cast to MyDrawing, so it must be a drawing.
                var list = (selectedDrawing as MyDrawing).Selected_Shapes;
                // Shapes are removed only when the drawing has selected shapes; the undo snapshot
                // is taken first.
                if (APP.isValid(list))
                {
                    selectedDrawing.Get_myPage()?.Page_UndoXmlList_Append(indent);
                    MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(selectedDrawing)}  delete shapes from list");

                    // Each selected shape detaches itself, then the drawing's shape selection is
                    // cleared.
                    foreach (var item in list)
                    {
                        item.RemoveMe(indent, APP.DD__Debug);
                    }

                    (selectedDrawing as MyDrawing).Sel_DrawnShapes__Clr(indent);
                }


                // Save and refresh run even when no shapes were removed.
                APP.DoAutoSave_Local(indent);
                APP.RefreshMe(indent, selectedDrawing);

            }

            #endregion
            #region Para

            /// <summary>
            /// Wraps parentheses around the selected cell or, if no cell is selected, around the
            /// selected equation row; with neither, the user is told to select something.
            /// </summary>
            public static void AddParens(string indent)
            {
                MyDebug.DPrint($"{indent} "); 
                try
                {
                    var topPage = getTopmostMyPage();

                    if (topPage != null)
                    {
                        MyEqRow nuRow = null;
                        var rowCreated = false;

                        MyLinkedList<MyLinkedList<MyBase>> selections = topPage.SelectedNodeArray_all;

                        // A selected cell takes priority over a selected row.
                        if (APP.Selected_Cell != null )
                            nuRow = MyStack.addParensAround(indent, APP.Selected_Cell);

                        else if (APP.Selected_EqRow != null)
                            nuRow = MyStack.addParensAround(indent, APP.Selected_EqRow);

                        else
                        {
                            APP.SendMsgBox_OK(indent, "No selection.", "Please select objects, cell or row ", myDoNothing_OK);
                            return;
                        }
                        if (rowCreated && nuRow != null)
                        {
                            DupRow(indent, nuRow);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Any exception is passed to DumpException and not rethrown.
                    DumpException(ex );
                }
            }
            /// <summary>
            /// Removes parentheses from the node selection, the selected cell or the selected
            /// equation row, in that order of priority, then passes the changed row to DupRow.
            /// </summary>
            public static void DeleteParens(string indent)
            {
                MyDebug.DPrint($"{indent} "); 
                try
                {

                    var topPage = getTopmostMyPage();

                    if (topPage != null)
                    {
                        MyEqRow changedRow = null;
                        var changed_one = false;
                        MyLinkedList<MyLinkedList<MyBase>> selections = topPage.SelectedNodeArray_all;


                        // The node selection wins over the cell and row selections.
                        if (APP.isValid(selections))
                        {
                            // The row reported as changed is the equation row of the first node of
                            // the first selection group; any link in that chain may be null.
                            changedRow = selections?.First()?.First()?.Get_myEqRow();

                            // setParensDeleted returns whether it changed anything, which decides
                            // whether DupRow is called.
                            changed_one = MyStack.setParensDeleted(indent, selections);
                        }
                        else if (APP.Selected_Cell != null)
                        {
                            changedRow = APP.Selected_Cell.Get_myEqRow();
                            changed_one = MyStack.setParensDeleted(indent, APP.Selected_Cell);
                        }
                        else if (APP.Selected_EqRow != null)
                        {
                            changedRow = APP.Selected_EqRow;
                            changed_one = MyStack.setParensDeleted(indent, APP.Selected_EqRow);
                        }
                        else
                        {
                            APP.SendMsgBox_OK(indent, "No selection.", "Please select objects, cell or row ", myDoNothing_OK);
                            return;
                        }
                        // DupRow runs only when a change was made and its row is known.
                        if (changed_one && changedRow != null)
                        {
                            DupRow(indent, changedRow);

                        }
                    }
                }
                catch (Exception ex)
                {
                            // Exceptions are passed to DumpException and not rethrown, as in
                            // AddParens.
                            DumpException(ex );
                }
            }
            
            
            #endregion //Paras

        }


    }
}
