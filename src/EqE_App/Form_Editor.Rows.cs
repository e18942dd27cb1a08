/*
 * Implements the editor's row commands on a page tree of sections that hold equation rows
 * (MyEqRow), comment rows (MyEqRowCmt) and drawing rows (MyEqRowDrw): coloring, pasting, inserting
 * rows and text nodes, deleting rows and clearing cells. Each command starts from a selected node
 * and climbs to its page, section and enclosing row through Get_Parents overloads, so a cell or
 * any node inside a row can be passed in. New rows and nodes are parsed from XML strings, either
 * fixed templates or the app clipboards, and InsertRow, InsertRowCmtAbove, InsertRowCmt and
 * InsertDrawing all go through doInsertNewRow. After a change, commands usually lay out the view
 * stack, refresh, autosave and in several cases append an undo snapshot. Selection, clipboards and
 * the active node all live on the shared APP object.
 */
using Microsoft.Win32;
using DebugStuff;


namespace EqE_App
{
    public partial class MyForms
    {

        public partial class Form_Editor : MyFormType
        {
            /// <summary>
            /// Applies one of five color presets (color 1 to 5) to whatever holds selectedCell; an
            /// equation row, a comment row and a drawing row are each checked on their own, and
            /// each one found is reset by ClearRowColors before its preset is set. A color outside
            /// 1 to 5 matches no case, so the row is only cleared: color 0, for example, leaves it
            /// with its colors removed. from_recolor true suppresses the final undo snapshot and
            /// refresh; skipSave true keeps the snapshot, skips the refresh and is also passed to
            /// ClearRowColors.
            /// </summary>
            public static void ColorRow(string indent, MyBase selectedCell, int color, bool skipSave, bool from_recolor)
            {

                // A null cell does nothing: no clearing, no undo snapshot, no refresh.
                if (selectedCell == null)
                {
                    return;
                }

                //-------------------COMMENT
                MyEqRowCmt selectedComment;
                MyComment cell;
                EqE_App.MyEqRow selectedRow;
                EqE_App.MyPage jumpPage;
                // This Get_Parents overload fills the enclosing comment row, comment, equation row
                // and page; those that do not apply come back null, which is what the three
                // independent branches below test. The drawing row comes from the separate lookup
                // on the next line.
                selectedCell.Get_Parents(indent, out selectedComment, out cell, out selectedRow, out jumpPage);
                var selectedDrawing = selectedCell.Get_myEqRowDrw();

                if (selectedRow != null)
                {
                    // Clearing first means the preset is set on reset attributes, and it is the
                    // only effect when color has no matching case.
                    ClearRowColors(indent, selectedRow, skipSave);

                    switch (color)
                    {
                        // Every case colors the same parts, label, right cell, balance, left cell
                        // and the right cell's row button, and only the preset method differs.
                        case 1:
                            {
                                selectedRow.Label._myAttr.setColor_1();
                                selectedRow.RightCell._myAttr.setColor_1();
                                // The row note is colored after RightCell because setRowNoteColors
                                // is handed RightCell's attributes and so takes the color just
                                // set; a row without a note skips this through the
                                // null-conditional.
                                selectedRow.RightCell.GetChild_myRowNote()?.setRowNoteColors(indent, selectedRow.RightCell._myAttr);
                                {
                                    selectedRow.Balance._myAttr.setColor_1();
                                    selectedRow.LeftCell._myAttr.setColor_1();
                                    selectedRow.RightCell.GetChild_myRowButton()._myAttr.setColor_1();
                                }

                                break;
                            }
                        case 2:
                            {
                                selectedRow.Label._myAttr.setColor_2();
                                selectedRow.RightCell._myAttr.setColor_2();
                                selectedRow.RightCell.GetChild_myRowNote()?.setRowNoteColors(indent, selectedRow.RightCell._myAttr);
                                {
                                    selectedRow.Balance._myAttr.setColor_2();
                                    selectedRow.LeftCell._myAttr.setColor_2();
                                    selectedRow.RightCell.GetChild_myRowButton()._myAttr.setColor_2();
                                }

                                break;
                            }
                        case 3:
                            {
                                selectedRow.Label._myAttr.setColor_3();
                                selectedRow.RightCell._myAttr.setColor_3();
                                selectedRow.RightCell.GetChild_myRowNote()?.setRowNoteColors(indent, selectedRow.RightCell._myAttr);
                                {
                                    selectedRow.Balance._myAttr.setColor_3();
                                    selectedRow.LeftCell._myAttr.setColor_3();
                                    selectedRow.RightCell.GetChild_myRowButton()._myAttr.setColor_3();
                                }

                                break;
                            }

                        case 4:
                            {
                                selectedRow.Label._myAttr.setColor_4();
                                selectedRow.RightCell._myAttr.setColor_4();
                                selectedRow.RightCell.GetChild_myRowNote()?.setRowNoteColors(indent, selectedRow.RightCell._myAttr);
                                {
                                    selectedRow.Balance._myAttr.setColor_4();
                                    selectedRow.LeftCell._myAttr.setColor_4();
                                    selectedRow.RightCell.GetChild_myRowButton()._myAttr.setColor_4();
                                }

                                break;
                            }
                        case 5:
                            {
                                selectedRow.Label._myAttr.setColor_5();
                                selectedRow.RightCell._myAttr.setColor_5();
                                selectedRow.RightCell.GetChild_myRowNote()?.setRowNoteColors(indent, selectedRow.RightCell._myAttr);
                                {
                                    selectedRow.Balance._myAttr.setColor_5();
                                    selectedRow.LeftCell._myAttr.setColor_5();
                                    selectedRow.RightCell.GetChild_myRowButton()._myAttr.setColor_5();
                                }

                                break;
                            }
                    }
                }

                // Not an else: if Get_Parents reports both an equation row and a comment row, both
                // receive the same preset.
                if (selectedComment != null)
                {
                    ClearRowColors(indent, selectedComment, skipSave);

                    switch (color)
                    {
                        case 1:
                            {
                                // A comment row has two colored parts, its label and its comment.
                                selectedComment.Label._myAttr.setColor_1();
                                selectedComment.Comment._myAttr.setColor_1();
                                break;
                            }
                        case 2:
                            {
                                selectedComment.Label._myAttr.setColor_2();
                                selectedComment.Comment._myAttr.setColor_2();
                                break;
                            }
                        case 3:
                            {
                                selectedComment.Label._myAttr.setColor_3();
                                selectedComment.Comment._myAttr.setColor_3();
                                break;
                            }
                        case 4:
                            {
                                selectedComment.Label._myAttr.setColor_4();
                                selectedComment.Comment._myAttr.setColor_4();
                                break;
                            }

                        case 5:
                            {
                                selectedComment.Label._myAttr.setColor_5();
                                selectedComment.Comment._myAttr.setColor_5();
                                break;
                            }
                    }
                }

                // selectedDrawing
                if (selectedDrawing != null)
                {
                    // A drawing row takes three calls per preset: its label, the drawing itself,
                    // and the drawing row's own attributes.
                    ClearRowColors(indent, selectedDrawing, skipSave);

                    switch (color)
                    {
                        case 1:
                            {
                                selectedDrawing.Label._myAttr.setColor_1();
                                selectedDrawing.Drawing._myAttr.setColor_1();
                                selectedDrawing._myAttr.setColor_1();
                                break;
                            }
                        case 2:
                            {
                                selectedDrawing.Label._myAttr.setColor_2();
                                selectedDrawing.Drawing._myAttr.setColor_2();
                                selectedDrawing._myAttr.setColor_2();
                                break;
                            }
                        case 3:
                            {
                                selectedDrawing.Label._myAttr.setColor_3();
                                selectedDrawing.Drawing._myAttr.setColor_3();
                                selectedDrawing._myAttr.setColor_3();
                                break;
                            }

                        case 4:
                            {
                                selectedDrawing.Label._myAttr.setColor_4();
                                selectedDrawing.Drawing._myAttr.setColor_4();
                                selectedDrawing._myAttr.setColor_4();
                                break;
                            }
                        case 5:
                            {
                                selectedDrawing.Label._myAttr.setColor_5();
                                selectedDrawing.Drawing._myAttr.setColor_5();
                                selectedDrawing._myAttr.setColor_5();
                                break;
                            }
                    }
                }

                // The undo snapshot is appended once per call, after all branches have run, so one
                // color change is one undo step; with from_recolor true nothing is recorded and
                // nothing is refreshed.
                if (jumpPage is not null && from_recolor == false) {
                	jumpPage.Page_UndoXmlList_Append(indent);
                	//if not complete save - refresh it
                	if (!skipSave) 
                	{
                		// With skipSave true the snapshot above is still appended, but the page's
                		// view stack is not refreshed here.
                		APP.RefreshMe(indent, jumpPage?.Get_myView_Stk(), false);
                	}

                }

            }

            /// <summary>
            /// Pastes the row held on the clipboard into the section of row, either after row or at
            /// row's index. Something must also be selected in the app, or a message box is shown
            /// and nothing changes. With row null the method ends after that selection check
            /// without pasting. A successful paste then renumbers labels, autosaves, zooms, lays
            /// out the section's view stack and appends an undo snapshot, in that order.
            /// </summary>
            public static void PasteRow(string indent, EqE_App.MyBase row = null, bool insertAfter = false)
            {
                var selected = APP.getSelected_Row_Cmt_Or_Drawing();
                if (selected == null)
                {
                    APP.SendMsgBox_OK(indent, "Please select row for paste", MyFormType.myDoNothing_OK);
                    return;
                }

                if (row != null)
                {
                    // The selected item must belong to a section; a selection outside any section
                    // stops the paste with a message.
                    if (selected.Get_mySection() == null)
                    {
                        APP.SendMsgBox_OK(indent, "Please select cell or row", MyFormType.myDoNothing_OK);
                        return;
                    }

                    bool fixedXml = false;
                    // The clipboard is held as XML and parsed again on every paste, so each paste
                    // inserts a new object. A copied row is kept on the row clipboard.
                    var clipboardObject = ML.MakeFromXml(indent, APP.isValid(APP.ClipBoard_eqRow_xml) ? APP.ClipBoard_eqRow_xml : APP.ClipBoard_xml, false, null, ref fixedXml);
                    // A null parse result and a result that is not an equation row, such as a
                    // parsed comment row, both give the same message and leave the page unchanged.
                    if (clipboardObject == null)
                    {
                        APP.SendMsgBox_OK(indent, "Clipboard doesn't contain a valid row", MyFormType.myDoNothing_OK);
                        return;
                    }

                    // check for valid xml in clipboard
                    if (!(clipboardObject is MyEqRow))
                    {
                        APP.SendMsgBox_OK(indent, "Clipboard doesn't contain a valid row", MyFormType.myDoNothing_OK);
                        return;
                    }

                    var clipboardRow = (MyEqRow)clipboardObject;

                    // row may be any node inside a row; Get_myEqRow resolves it to the enclosing
                    // equation row, whose section and index choose the insert point.
                    row = row.Get_myEqRow();
                    MyDebug.DPrint(Global.sprintf("{0}after insert", indent), false, "PasteRow", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3362, false);

                    var sect = row.Get_mySection();

                    // The index is read before insertion; with insertAfter false the pasted row is
                    // added with this index, so a target at index 2 passes 2 to myAddChild.
                    var indexNum = row.myIndex;

                    // add the row to the current position
                    if (insertAfter)
                    {
                        sect.myInsertChildAfter(indent, clipboardRow, row);
                    }
                    else
                    {
                        sect.myAddChild(indent, clipboardRow, true, indexNum);
                    }

                    // The multi-row selection is cleared only when CheckHavePermission returns
                    // true for the page the rows were copied from; otherwise it stays as it was.
                    if (CheckHavePermission(indent, APP.RowsCopiedFrom_page))
                    {
                        APP.Selected_Row_List__Clr(indent);
                    }


                    // Labels are renumbered before the autosave and the layout, so both see the
                    // new order.
                    sect.reorderLabels(indent);
                    APP.DoAutoSave_Local(indent, null, "PasteRow", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3381);
                    Form_Editor.zoomDiagWin_Current(indent, false);
                    sect.Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false, "PasteRow", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3384);
                    // The undo snapshot comes last, after layout, from the section's page; a
                    // section with no page skips it through the null-conditional.
                    sect.Get_myPage()?.Page_UndoXmlList_Append(indent);
                }
            }

            /// <summary>
            /// Inserts a new empty equation row below selectedRow, or above it when above is true,
            /// built as an XML string and handed to doInsertNewRow. The new row copies the balance
            /// of selectedRow when selectedRow is itself an equation row; any other node gets the
            /// default balance. On success the cursor moves to the far left of the new row's left
            /// cell, the view scrolls to it and an undo snapshot is appended.
            /// </summary>
            public static void InsertRow(string indent, EqE_App.MyBase selectedRow, bool above = false)
            {
                if (selectedRow == null)
                {
                    return;
                }

                //----get current selected row
                EqE_App.MyPage page;
                EqE_App.MySection section;
                EqE_App.MyEqRow oldSelectedRow;
                // This overload returns page, section and row; section and page are both required
                // below, while the returned row is not used afterwards.
                selectedRow.Get_Parents(indent, out page, out section, out oldSelectedRow);

                if (selectedRow != null & section != null && page != null)
                {
                    var balance = TMA_Cloud.CloudML.kDefaultBalance;
                    // selectedRow may be a cell or another node; only an actual MyEqRow supplies
                    // its balance XML.
                    if (selectedRow is EqE_App.MyEqRow)
                    {
                        balance = ((EqE_App.MyEqRow)selectedRow).Balance.getXml(indent, true, false, true);
                    }

                    // The row XML is built in child order: the new-row attribute on the element,
                    // an empty label, the left cell at column kLeft_myCol, the balance, and the
                    // right cell at column kRight_myCol; both cells sit in my_row 1 and hold an
                    // empty box stack.
                    string xmlToInsert = " <my_eqrow " + MyAttrs.attr___my_newrow(true) + ">"
                                         + TMA_Cloud.CloudML.kEmptyLabel
                                         + "<my_cell     " + EqE_App.MyAttrs.attr___my_row(1) + EqE_App.MyAttrs.attr___my_col(EqE_App.MyEqRow.kLeft_myCol) + ">" + TMA_Cloud.CloudML.kEmptyBoxStk + "</my_cell>"
                                         + balance
                                         + "<my_cell     " + EqE_App.MyAttrs.attr___my_row(1) + EqE_App.MyAttrs.attr___my_col(EqE_App.MyEqRow.kRight_myCol) + ">" + TMA_Cloud.CloudML.kEmptyBoxStk + "</my_cell>"
                                         + "  </my_eqrow>";

                    // doInsertNewRow also climbs from a non-row selectedRow to its enclosing row,
                    // lays out, autosaves and refreshes; it returns null when the parse or the
                    // anchor fails, and then no cursor move and no undo step follow.
                    var newRowOrCommentRow = doInsertNewRow(indent, section, selectedRow, xmlToInsert, above);
                    if (newRowOrCommentRow != null)
                    {
                        EqE_App.MyBase newActiveNode = null;

                        // doInsertNewRow returns object, so the result is type-tested: an equation
                        // row puts the cursor at the far left of its left cell, a comment row at
                        // its own far right.
                        if (newRowOrCommentRow is EqE_App.MyEqRow)
                        {
                            newActiveNode = ((EqE_App.MyEqRow)newRowOrCommentRow).LeftCell.GetCursorFar(indent, EqE_App.eCursorLoc.Left);
                        }
                        else if (newRowOrCommentRow is EqE_App.MyEqRowCmt)
                        {
                            newActiveNode = ((EqE_App.MyEqRowCmt)newRowOrCommentRow).GetCursorFar(indent, EqE_App.eCursorLoc.Right);
                        }

                        APP.setNew_ActiveNode(indent, newActiveNode);
                        APP.autoScroll_Y_Offset(indent, (MyBase)APP.New_ActiveNode);
                        // The snapshot follows doInsertNewRow's layout and autosave, so it
                        // captures the page with the inserted row.
                        page?.Page_UndoXmlList_Append(indent);
                    }
                }
            }

            /// <summary>
            /// Inserts an empty comment row above the row, comment row or drawing row that holds
            /// selectedCell. Unlike InsertRowCmt it moves no cursor itself, clears no clipboard and
            /// appends no undo snapshot; doInsertNewRow still makes the new comment's far right the
            /// active node and autosaves.
            /// </summary>
            public static void InsertRowCmtAbove(string indent, EqE_App.MyBase selectedCell)
            {
                if (selectedCell == null)
                {
                    return;
                }

                //----get current selected row
                EqE_App.MyPage page;
                EqE_App.MySection section;
                EqE_App.MyEqRow oldSelectedRow;
                EqE_App.MyEqRowCmt oldSelectedRowCmt;
                selectedCell.Get_Parents(indent, out page, out section, out oldSelectedRow, out oldSelectedRowCmt);
                var oldSelectedDrawing = selectedCell.Get_myEqRowDrw();

                if (oldSelectedRow != null || oldSelectedRowCmt != null || oldSelectedDrawing != null)
                {
                    if (section != null && page != null)
                    {
                        // getNonNull chooses the anchor from the three candidates; the check above
                        // ensures at least one of them is non-null.
                        var selRow = MyBase.getNonNull(oldSelectedRow, oldSelectedRowCmt, oldSelectedDrawing);

                        bool above = true;
                        doInsertNewRow(indent, section, selRow, TMA_Cloud.CloudML.kEmptyCmtRow, above);
                    }
                }
            }

            /// <summary>
            /// Inserts a tab text node beside activeNode in its parent, on the side the cursor
            /// sits, gives it a font built from activeNode's font, and makes it the active node
            /// with the cursor on its right so typing continues after the tab. A null node or one
            /// without a parent is ignored. Layout runs before the active node changes, then
            /// autosave and refresh follow.
            /// </summary>
            public static void InsertTextTab(string indent, MyBase activeNode)
            {
                if (activeNode is null || !activeNode.hasParent)
                {
                    return;
                }

                MyNode tabNewNode = (MyNode)ML.MakeFromXml(indent, TMA_Cloud.CloudML.kTextTab);
                var cursorIndex = activeNode.myIndex;
                // A right cursor inserts after the node: a node at index 3 with a right cursor
                // puts the tab at index 4, while a left cursor passes 3 and puts the tab before
                // the node.
                if (activeNode.WhichCursor == eCursorLoc.Right)
                {
                    cursorIndex += 1;
                }

                activeNode._myParent.myAddChild(indent, tabNewNode, true, cursorIndex);

                FontDef useFont = null;
                if (activeNode is MyNode)
                {
                    useFont = ((MyNode)activeNode)._myFontDef;
                }
                else
                {
                    // activeNode must be a MyNode or a MyStack; a node of any other type makes
                    // this cast throw InvalidCastException.
                    useFont = ((EqE_App.MyStack)activeNode)._myStkFontDef;
                }

                if (useFont != null)
                {
                    // A new FontDef instance is built from the source font so the tab does not
                    // hold the same font object as activeNode; a null font leaves the tab's
                    // _myFontDef untouched.
                    FontDef newFont = new FontDef((EqE_App.FontDef)useFont);
                    tabNewNode._myFontDef = newFont;
                }

                activeNode.Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false, "InsertTextTab", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3473);

                // The cursor on the tab's right places the caret after the inserted tab.
                tabNewNode.WhichCursor = eCursorLoc.Right;
                APP.setNew_ActiveNode(indent, tabNewNode);

                APP.DoAutoSave_Local(indent, null, "InsertTextTab", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3479);

                APP.RefreshMe(indent, activeNode);

            }

            /// <summary>
            /// Same steps as InsertTextTab but with a newline node parsed from kTextNewLine, plus a
            /// debug dump of the enclosing cell after layout; when Get_myCell returns null the dump
            /// is skipped.
            /// </summary>
            public static void InsertTextNewLine(string indent, MyBase activeNode)
            {
                if (activeNode is null || !activeNode.hasParent)
                {
                    return;
                }

                MyNode tabNewnode = (MyNode)ML.MakeFromXml(indent, TMA_Cloud.CloudML.kTextNewLine);
                var cursorIndex = activeNode.myIndex;
                if (activeNode.WhichCursor == eCursorLoc.Right)
                {
                    cursorIndex += 1;
                }

                activeNode._myParent.myAddChild(indent, tabNewnode, true, cursorIndex);

                FontDef useFont;
                if (activeNode is MyNode)
                {
                    useFont = ((MyNode)activeNode)._myFontDef;
                }
                else
                {
                    useFont = ((EqE_App.MyStack)activeNode)._myStkFontDef;
                }

                if (useFont != null)
                {
                    FontDef newFont = new FontDef(useFont);
                    tabNewnode._myFontDef = newFont;
                }

                activeNode.Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false, "InsertTextNewLine", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3506);
                activeNode.Get_myCell()?.DumpAll(indent, 0, true, "InsertTextNewLine", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3507);

                tabNewnode.WhichCursor = eCursorLoc.Right;
                APP.setNew_ActiveNode(indent, tabNewnode);
                APP.DoAutoSave_Local(indent, null, "InsertTextNewLine", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3511);
                APP.RefreshMe(indent, activeNode);

            }

            /// <summary>
            /// Adds an empty comment row and an empty equation row at the position of the row
            /// holding selectedCell, puts both on the selected-row list, clears the single
            /// selections, then calls GroupIntoSection with these two new rows on that list. The
            /// section from Get_Parents only gates the call; the target section is taken again from
            /// the anchor row.
            /// </summary>
            public static void InsertSection(string indent, MyBase selectedCell)
            {
                if (selectedCell == null)
                {
                    return;
                }

                //----get current selected row
                EqE_App.MyPage page;
                EqE_App.MySection oldSection;
                EqE_App.MyEqRow oldSelectedRow;
                EqE_App.MyEqRowCmt oldSelectedRowCmt;
                selectedCell.Get_Parents(indent, out page, out oldSection, out oldSelectedRow, out oldSelectedRowCmt);
                var oldSelectedDrawing = selectedCell.Get_myEqRowDrw();

                if (oldSelectedRow != null || oldSelectedRowCmt != null || oldSelectedDrawing != null)
                {
                    if (oldSection != null && page != null)
                    {
                        var selRow = MyBase.getNonNull(oldSelectedRow, oldSelectedRowCmt, oldSelectedDrawing);

                        var newComment = (EqE_App.MyEqRowCmt)ML.MakeFromXml(indent, TMA_Cloud.CloudML.kEmptyCmtRow);
                        var newCmtRow = (EqE_App.MyEqRow)ML.MakeFromXml(indent, TMA_Cloud.CloudML.kEmptyRow);
                        var newSection = selRow.Get_mySection();
                        // Both adds read selRow.myIndex at call time; if the first add pushes
                        // selRow down one place, the second puts the empty row between the new
                        // comment and selRow, giving comment, row, selRow.
                        newSection.myAddChild(indent, (MyBase)newComment, true, selRow.myIndex);
                        newSection.myAddChild(indent, (MyBase)newCmtRow, true, selRow.myIndex);

                        //---by default add the comment and the eqrow to the selected list
                        APP.Selected_Row_List_Add(indent, newComment);
                        APP.Selected_Row_List_Add(indent, newCmtRow);

                        // The single selections are cleared after the list is filled, so the two
                        // new rows on the list are the selection left behind.
                        APP.setSelected_EqRowCmt(indent, null, false);
                        APP.setSelected_EqRow(indent, null, false);
                        APP.setSelected_EqRowDrw(indent, null, false);
                        APP.setSelected_Drawing(indent, null);
                       

                        Form_Editor.GroupIntoSection(indent);
                    }
                }
            }

            /// <summary>
            /// Inserts a row parsed from initial_xml after the row, comment row or drawing row that
            /// holds selectedCell, clearing all clipboards first. A new comment row becomes the
            /// selected comment row and its MyComment the selected comment. For either row type the
            /// cursor moves into the new row, the view scrolls to it and the editor form refreshes.
            /// </summary>
            public static void InsertRowCmt(string indent, MyBase selectedCell, string initial_xml)
            {
                if (selectedCell == null)
                {
                    return;
                }

                //----get current selected row
                EqE_App.MyPage page;
                EqE_App.MySection section;
                EqE_App.MyEqRow selectedRow;
                EqE_App.MyEqRowCmt selectedRowCmt;
                selectedCell.Get_Parents(indent, out page, out section, out selectedRow, out selectedRowCmt);
                var selectedDrawing = selectedCell.Get_myEqRowDrw();

                if (selectedRow != null || selectedRowCmt != null || selectedDrawing != null)
                { 
                    if (section != null && page != null)
                    {
                        var selRow = MyBase.getNonNull(selectedRow, selectedRowCmt, selectedDrawing);

                        // The clipboards are cleared even when doInsertNewRow then rejects
                        // initial_xml and returns null.
                        APP.Clr_AllClipBoards_xml(indent);
                        var newRowOrCommentRow = doInsertNewRow(indent, section, selRow, initial_xml);
                        if (newRowOrCommentRow != null)
                        {
                            APP.UnSelectForm(indent);
                            EqE_App.MyBase newActiveNode = null;

                            if (newRowOrCommentRow is EqE_App.MyEqRow)
                            {
                                newActiveNode = ((EqE_App.MyEqRow)newRowOrCommentRow).LeftCell.GetCursorFar(indent, EqE_App.eCursorLoc.Left);
                            }
                            else if (newRowOrCommentRow is EqE_App.MyEqRowCmt)
                            {
                                newActiveNode = ((EqE_App.MyEqRowCmt)newRowOrCommentRow).GetCursorFar(indent, EqE_App.eCursorLoc.Right);

                                // select the new comment
                                ((MyEqRowCmt)newRowOrCommentRow).DumpAll(indent);
                                APP.setSelected_EqRowCmt(indent, (MyEqRowCmt)newRowOrCommentRow, false);
                                APP.setSelected_MyComment(indent, ((MyEqRowCmt)newRowOrCommentRow).GetChild_myComment(), false);
                            }

                            // For a result of neither type newActiveNode stays null and is passed
                            // on as the active node.
                            APP.setNew_ActiveNode(indent, newActiveNode);
                            APP.autoScroll_Y_Offset(indent, (MyBase)APP.New_ActiveNode);
                            _this_.refreshMe(indent);
                        }
                    }
                }
            }

            /// <summary>
            /// Inserts a drawing row after the row, drawing row or comment row that holds selected,
            /// using the drawing clipboard's XML when it is valid and an empty drawing otherwise.
            /// Clipboards are cleared after the insert in both cases, so a copied drawing is
            /// inserted this way only once. A selection outside a page and section, or with no
            /// enclosing row, does nothing.
            /// </summary>
            public static void InsertDrawing(string indent, MyBase selected)
            {
                if (selected == null)
                {
                    return;
                }

                MyPage sourcePage;
                MySection section;
                MyEqRow row;
                MyEqRowDrw drawingRow;
                MyEqRowCmt commentRow;
                MyCell selectedCell;
                MatrixCell matrixcell;
                // This overload returns the whole parent chain; only the page, the section and the
                // three row kinds are used.
                selected.Get_Parents(indent, out sourcePage, out section, out row, out drawingRow, out commentRow, out selectedCell, out matrixcell);
                if (section != null && sourcePage != null)
                {
                    // The candidates here are passed in the order row, drawing row, comment row.
                    var parentRow = MyBase.getNonNull(row, drawingRow, commentRow);
                    if (parentRow is not null)
                    {
                        if (APP.isValid(APP.ClipBoard_Drawing_xml))
                        {
                            doInsertNewRow(indent, section, parentRow, APP.ClipBoard_Drawing_xml);
                        }
                        else
                        {
                            doInsertNewRow(indent, section, parentRow, TMA_Cloud.CloudML.kEmptyDrawing);
                        }

                        APP.Clr_AllClipBoards_xml(indent);
                    }
                }

            }

            /// <summary>
            /// Shared insertion path: parses xml into a new object, accepts only an equation row,
            /// comment row or drawing row, and places it in section after afterRow, or at
            /// afterRow's index when above is true. afterRow may be any node; a node that is not a
            /// row is replaced by its enclosing row. Afterwards it redoes labels, matches a new
            /// equation row's width to the anchor, lays out, autosaves and refreshes section.
            /// Returns the new row, or null when the XML yields another type or no anchor row is
            /// found, with section unchanged in those cases.
            /// </summary>
            public static object doInsertNewRow(string indent, EqE_App.MySection section, MyBase afterRow, string xml, bool above = false)
            {
                //---- this function inserts a sent row - in the xml of the row AFTER the "AfterRow"
                MyDebug.DPrint(Global.sprintf("{0}xml: {1}", indent, xml), false, "doInsertNewRow", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3652, false);
                MyBase postResolve = null;
                bool fixedXml = false;
                // The parser may name a node to activate in postResolve; it is applied after
                // layout below.
                var obj = ML.MakeFromXml(indent, xml, false, null, ref fixedXml, false, false, false, ref postResolve, false);
                // The type is checked before the anchor is resolved, so a bad xml returns null
                // without touching afterRow or section; a null obj also fails all three tests.
                if (!(obj is EqE_App.MyEqRow) && !(obj is EqE_App.MyEqRowCmt) && !(obj is EqE_App.MyEqRowDrw))
                {
                    MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}  only insert these types of rows, got: {1}", indent, obj?.namedPtr), "doInsertNewRow", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3668);
                    return null;
                }

                var newRow = (MyBase)obj;
                if (!(afterRow is EqE_App.MyEqRow) && !(afterRow is EqE_App.MyEqRowCmt) && !(afterRow is EqE_App.MyEqRowDrw))
                {
                    MyEqRow jumpEqRow;
                    MyCell jumpCell;
                    MyEqRowCmt jumpEqRowCmt;
                    EqE_App.MyEqRowDrw jumpRowDrw;
                    EqE_App.MyDrawing jumpDrawing;
                    afterRow.Get_Parents(indent, out jumpEqRow, out jumpCell, out jumpEqRowCmt, out jumpRowDrw, out jumpDrawing);
                    // The anchor becomes the enclosing equation row, comment row or drawing row; a
                    // node inside none of them ends the insert with null.
                    afterRow = MyBase.getNonNull(jumpEqRow, jumpEqRowCmt, jumpRowDrw);
                    //do we still have a valid object
                    if (afterRow == null)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}no valid row chosen", indent), false, "doInsertNewRow", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3686, false);
                        return null;
                    }
                }

                // position the row, and force label sizes
                if (!above)
                {
                    section.myInsertChildAfter(indent, newRow, afterRow);
                }
                else
                {
                    // Inserting at the anchor's own index places the new row ahead of it: an
                    // anchor at index 4 passes 4, and the anchor moves to 5 if myInsertChildAt
                    // shifts later children.
                    section.myInsertChildAt(indent, newRow, afterRow.myIndex);
                }

                MyDebug.DPrint(Global.sprintf("{0}after insert", indent), false, "doInsertNewRow", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3697, false);
                // Row labels are redone right after insertion, before width matching and layout.
                section.DoRowLabels(indent);
                // Only when both the anchor and the new row are equation rows: the new row's child
                // at position 1 drops its fixed minimum size and takes the anchor's LeftCell width
                // and percent width, so a LeftCell 180 wide gives that child width 180.
                if (afterRow is EqE_App.MyEqRow && newRow is EqE_App.MyEqRow)
                {
                    var lblCell = newRow.ChildAt(1);
                    lblCell.ClearFixedMinSize(indent);
                    var width = ((EqE_App.MyEqRow)afterRow).LeftCell.myW;
                    var parent_widthp = ((EqE_App.MyEqRow)afterRow).LeftCell._myAttr.my_widthp;
                    lblCell.Set_Width(indent, width);
                    lblCell._myAttr.my_widthp = parent_widthp;
                }

                // A new comment row becomes the active node at its far right; other row types
                // leave the active node unchanged here.
                if (newRow is EqE_App.MyEqRowCmt)
                {
                    EqE_App.MyBase newActiveNode = ((EqE_App.MyEqRowCmt)newRow).GetCursorFar(indent, EqE_App.eCursorLoc.Right);
                    APP.setNew_ActiveNode(indent, newActiveNode);
                }

                Form_Editor.zoomDiagWin_Current(indent, false);
                section.Get_myView_Stk()?.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false, "doInsertNewRow", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3719);
                

                // A node named by the parser is set through Set_NewActiveNode after layout,
                // following the comment cursor set above.
                if (postResolve != null)
                {
                    APP.Set_NewActiveNode(indent, postResolve);
                }
                
                APP.DoAutoSave_Local(indent, null, "doInsertNewRow", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3724);
                
                APP.RefreshMe(indent, section);
                
                // Returned as object; callers type-test it to decide where the cursor goes.
                return newRow;
            }

            /// <summary>
            /// Deletes each item of list through DeleteRow, letting only the last call run layout,
            /// refresh and autosave, then lays out and refreshes the page of the first item once
            /// more. A list that fails the isValid check does nothing.
            /// </summary>
            public static void DeleteRows(string indent, MyLinkedList<MyBase> list)
            {
                if (APP.isValid(list, 1)) 
                {
                    MyPage page = null;
                    bool last = false;
                    // Iteration runs over list.ToArray(), taken once before any deletion starts.
                    var rows = new MyForEach<MyBase>(list.ToArray(), false, -1);
                    while (rows.inRange)
                    {
                        // With three items, idx 0 and 1 pass skipCalcRefresh true and idx 2 passes
                        // false, so the batch autosaves once.
                        if (rows.idx == list.Count - 1) last = true;

                        if (page == null)
                        {
                             // The page is read from the first item, before its DeleteRow call,
                             // and kept for the final layout and refresh.
                             page = rows.current.Get_myPage();
                        }
                        EqE_App.MyForms.Form_Editor.DeleteRow(indent, rows.current,!last);
                        rows.next();
                    }
                    page?.Get_myView_Stk()?.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false, "DeleteRows", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3748);
                    APP.RefreshMe(indent, page);
                }
            }

            /// <summary>
            /// Removes the row, comment row or drawing row that holds selected, but only when its
            /// page is the topmost page. When that row is its section's only child, the section is
            /// removed if its parent has other children; otherwise the section stays and a comment
            /// row gets a fresh empty comment. skipCalcRefresh true skips layout, refresh and
            /// autosave, which DeleteRows uses for all but its last item.
            /// </summary>
            public static void DeleteRow(string indent, MyBase selected, bool skipCalcRefresh = false)
            {
                // ---We wish to delete the top most parent of the selected node
                //-- do we still have a valid object
                bool refreshed = false;

                if (selected == null)
                {
                    MyDebug.DPrint(Global.sprintf("{0}Nothing selected:", indent), false, "DeleteRow", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3758, false);
                    return;
                }
                else
                {
                    MyDebug.DPrint(Global.sprintf("{0}selected: {1}", indent, selected.namedPtr), false, "DeleteRow", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3762, false);

                    EqE_App.MyPage tbs = null;
                    EqE_App.MySection section = null;
                    EqE_App.MyEqRow row = null;
                    EqE_App.MyEqRowCmt commentRow = null;

                    // This overload fills page, section, row and comment row; the drawing row
                    // comes from the separate lookup on the next line.
                    selected.Get_Parents(indent, out tbs, out section, out row, out commentRow);
                    var drawingRow = selected.Get_myEqRowDrw();

                    if (row != null || commentRow != null || drawingRow != null)
                    {
                        if (section != null && tbs != null)
                        {
                            // Only the topmost page is edited; for any other page nothing is
                            // removed, yet the XML rebuild, note reload and clearing of selected
                            // fields below still run.
                            if (APP.getTopmostMyPage() == tbs)
                            {
                                // A count of one means the row being deleted is the section's only
                                // child, so the whole section or page is handled instead of a
                                // single row.
                                if (section.Count == 1)
                                {
                                    // oops, deleting last line of region
                                    if (section._myParent != null && section._myParent.Count > 1)
                                    {
                                        // sec is permanetly done - remove it
                                        section.RemoveMe(indent);
                                    }
                                    else
                                    {
                                        // page is permanetly done - show the empty comment
                                        commentRow?.Comment?.RemoveMe(indent);
                                        bool fixedXml = false;
                                        // The old comment content is removed and a new empty
                                        // comment parsed from kEmptyCmt is appended at the end
                                        // (index -1); when the selection is an equation or drawing
                                        // row, commentRow is null and nothing in this branch
                                        // changes.
                                        MyBase comment = ML.MakeFromXml(indent, TMA_Cloud.CloudML.kEmptyCmt, false, null, ref fixedXml);
                                        commentRow?.myAddChild(indent, comment, false, -1);
                                    }
                                }
                                else
                                {
                                    if (commentRow != null)
                                    {
                                        // Soft_RemoveLayoutChild takes the row out of the
                                        // section's layout; a comment row is chosen first when
                                        // Get_Parents reports one.
                                        section.Soft_RemoveLayoutChild(indent, commentRow);
                                        //search and remove the correct row
                                    }
                                    else
                                    {
                                        if (row != null || drawingRow != null)
                                        {
                                            // getNonNull chooses between the equation row and the
                                            // drawing row, at least one of which is non-null here.
                                            section.Soft_RemoveLayoutChild(indent, MyBase.getNonNull(row, drawingRow));
                                        }
                                    }
                                }

                                // Labels are renumbered across the whole page after whichever
                                // removal branch ran.
                                tbs.reorderLabels(indent);
                                if (!skipCalcRefresh) {
                                    tbs?.Get_myView_Stk()?.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false, "DeleteRow", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3825);
                                    APP.RefreshMe(indent, tbs);
                                    refreshed = true;
                                }
                            }

                            // The page XML is regenerated and note shapes reloaded after every
                            // call that reached a page and section, topmost or not.
                            tbs.getXml_MyPage(indent);
                            tbs.reLoadNoteShapes(indent);
                            APP.clearSelected_Fields(indent);

                            // if not complete save - refresh it
                            if (!skipCalcRefresh)
                            {
                                // refreshed prevents a second refresh when the topmost branch
                                // already refreshed; autosave runs only on this non-skipped path.
                                if (!refreshed) APP.RefreshMe(indent, tbs);

                                APP.DoAutoSave_Local(indent, null, "DeleteRow", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3843);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Deletes the row holding selectedDrawing through DeleteRow with skipCalcRefresh left
            /// false, so layout, refresh and autosave all run; a null argument is only logged.
            /// </summary>
            public static void DeleteDrawing(string indent, MyBase selectedDrawing)
            {
                if (selectedDrawing == null)
                {
                    MyDebug.DPrint(Global.sprintf("{0}Nothing selected:", indent), false, "DeleteDrawing", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3852, false);
                    return;
                }

                DeleteRow(indent, selectedDrawing);

            }

            /// <summary>
            /// Calls ClearMe_LEB_Chk on the cell that holds selected without removing the cell or
            /// its row from the section, then lays out the section's view stack, dumps it for
            /// debugging, refreshes and autosaves. A node outside a cell or outside a section does
            /// nothing.
            /// </summary>
            public static void DeleteCell(string indent, EqE_App.MyBase selected)
            {
                if (selected == null)
                {
                    return;
                }

                EqE_App.MyCell myCell = selected.Get_myCell();
                EqE_App.MySection mySection = selected.Get_mySection();
                if (myCell != null && mySection != null)
                {
                    myCell.ClearMe_LEB_Chk(indent);
                    MyDebug.DPrint(Global.sprintf("{0}after delete", indent), false, "DeleteCell", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3872, false);
                    mySection.Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false, "DeleteCell", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3875);
                    mySection.Get_myView_Stk().DumpAll(indent, 0, true, "DeleteCell", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3876);
                    APP.RefreshMe(indent, mySection);
                    APP.DoAutoSave_Local(indent, null, "DeleteCell", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 3878);
                }
            }
        }
    }

}
