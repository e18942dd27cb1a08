/*
 * Builds the button lists for three operation menus (drawing, notes and comment) and hands each
 * finished list to APP.DD__setOpMenu_List. Each builder first sets APP.InsertRowIntoComment to
 * false, then appends buttons in order through the makeBut helpers. Each button gets an eOp, an
 * optional Entity, a placement value (first_row, next_row or addCol), tool-tip strings and click
 * handlers. Buttons given the same MutEx_list are collected in one shared list, while filler and
 * standalone buttons pass null. The notes menu adds a fixed block of note buttons and then a
 * variable number of arrow/note pairs, whose count comes from getRowsNeeded.
 */
using System.Collections.Generic;
using System.Drawing;
using static EqE_App.ML;

using DebugStuff;
using static TMA_Cloud.CloudML;
using TMA_Cloud;

namespace EqE_App {
    public partial class MyOp : MyToolTip {
        /// <summary>
        /// Builds the drawing menu. Shape buttons come first, then two copy buttons, then the
        /// insert buttons from setupButtons_Insert, and the list goes to APP last. The same indent
        /// string, extended with "Drawing: ", is passed to every helper call.
        /// </summary>
        public static void MakeOpMenu_drawing(string indent) {
            // The menu name is appended to indent before any helper runs, so every call below
            // receives the extended prefix.
            indent += "Drawing: "; APP.InsertRowIntoComment = false;
            // Ordered list of every button in this menu. The order of the makeBut calls is the
            // order in which the list is filled and then handed to APP.
            MyArrayList<MyRowStk> list = new MyArrayList<MyRowStk>();
            // Every shape button gets this same list object, so they all share one group. Filler
            // buttons pass null and stay outside it.
            List<MyRowStk> MutEx_list = new List<MyRowStk>();

            // row 1
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Point, Entity.Point, eOp_range.next_row, eOp_nav.none, mk_strs("Insert Point", "into drawing on touch"), onClk_oper, onArrow_oper);
            // Only the placement argument separates a button that starts a row (next_row) from one
            // placed after the previous button (addCol). The "row" comments group the calls in the
            // source and play no part in that choice.
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Ellipse, Entity.Ellipse_1, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Ellipse", "into drawing on touch"), onClk_oper, onArrow_oper);
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Circle, Entity.Circle, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Circle", "into drawing on touch"), onClk_oper, onArrow_oper);
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_UnitCircle, Entity.UnitCircle, eOp_range.addCol, eOp_nav.none, mk_strs("Insert UnitCircle", "into drawing on touch"), onClk_oper, onArrow_oper);
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Arc, Entity.Arc, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Arc", "into drawing on touch"), onClk_oper, onArrow_oper);
            // row 2
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Rectangle, Entity.Rectangle, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Rectangle", "into drawing on touch"), onClk_oper, onArrow_oper);
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Square, Entity.Square, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Square", "into drawing on touch"), onClk_oper, onArrow_oper);
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Tri_adj, Entity.Tri_adj, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Tri_adj", "into drawing on touch"), onClk_oper, onArrow_oper);
            // This call passes next_row, so the Rect_adj button, not the Rectangle button under
            // the row 2 comment, is the one given the new-row placement.
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Rect_adj, Entity.Rect_Adj, eOp_range.next_row, eOp_nav.none, mk_strs("Insert Rect_adj", "into drawing on touch"), onClk_oper, onArrow_oper);
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Triangle_r, Entity.Triangle_r, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Right Triangle", "into drawing on touch"), onClk_oper, onArrow_oper);
            // Last() is the button added just before this line, the right-triangle button, so the
            // help text goes on that button alone.
            list.Last().MyHelpString = "Select a shape and touch the drawing";

            // row 3
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Triangle_eq, Entity.Triangle_eq, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Equalateral Triangle", "into drawing on touch"), onClk_oper, onArrow_oper);
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Line, Entity.Line, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Line", "into drawing on touch"), onClk_oper, onArrow_oper);
            // Placeholder with Entity.EmptySpace and onClk_doNothing. It passes null instead of
            // MutEx_list, so it holds a grid position without joining the shape group.
            makeBut_sm(indent, list, null, "", eOp.Empty_doNothing, Entity.EmptySpace, eOp_range.addCol, eOp_nav.none, mk_strs("", ""), onClk_doNothing, onArrow_oper);
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Poly_Hex, Entity.Poly_Hex, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Hexagon", "into drawing on touch"), onClk_oper, onArrow_oper);
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Poly_Pent, Entity.Poly_Pent, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Pentagon", "into drawing on touch"), onClk_oper, onArrow_oper);
            // row 4
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Poly_Oct, Entity.Poly_Oct, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Poly_Oct", "into drawing on touch"), onClk_oper, onArrow_oper);
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Grid, Entity.Grid, eOp_range.next_row, eOp_nav.none, mk_strs("Insert Grid", "into drawing on touch"), onClk_oper, onArrow_oper);
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_NL, Entity.NumLine, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Number Line", "into drawing on touch"), onClk_oper, onArrow_oper);
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_FreeDraw, Entity.FreeDraw, eOp_range.addCol, eOp_nav.none, mk_strs("Insert FreeDraw shape", "into drawing on touch"), onClk_oper, onArrow_oper);
            // Last() here is the FreeDraw button, the most recent addition at this point.
            list.Last().MyHelpString = "Holding shift on touch leaves menu open";

            // row 5
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Equation, Entity.Equation, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Equation", "into drawing on touch"), onClk_oper, onArrow_oper);
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Eq_deg, Entity.Eq_deg, eOp_range.addCol, eOp_nav.none, mk_strs("Insert text box with degrees", "into drawing on touch"), onClk_oper, onArrow_oper);
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Eq_rad, Entity.Eq_rad, eOp_range.addCol, eOp_nav.none, mk_strs("Insert text box with radians", "into drawing on touch"), onClk_oper, onArrow_oper);
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Eq_pts, Entity.Eq_pts, eOp_range.addCol, eOp_nav.none, mk_strs("Insert text box with point", "into drawing on touch"), onClk_oper, onArrow_oper);
            // The image button passes onClk_GetImage and no arrow handler, unlike the shape
            // buttons around it, which all pass onArrow_oper.
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Image, Entity.Image, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Image", "into drawing on touch"), onClk_GetImage);

            // row 6
            makeBut_sm(indent, list, null, "", eOp.Empty_doNothing, Entity.EmptySpace, eOp_range.next_row, eOp_nav.none, mk_strs("", ""), onClk_doNothing, onArrow_oper);
            // Rows of placeholders like this one keep a position filled with no action. Each uses
            // onClk_doNothing and a null group list.
            makeBut_sm(indent, list, null, "", eOp.Empty_doNothing, Entity.EmptySpace, eOp_range.addCol, eOp_nav.none, mk_strs("", ""), onClk_doNothing, onArrow_oper);
            makeBut_sm(indent, list, null, "", eOp.Empty_doNothing, Entity.EmptySpace, eOp_range.addCol, eOp_nav.none, mk_strs("", ""), onClk_doNothing, onArrow_oper);
            makeBut_sm(indent, list, null, "", eOp.Empty_doNothing, Entity.EmptySpace, eOp_range.addCol, eOp_nav.none, mk_strs("", ""), onClk_doNothing, onArrow_oper);
            makeBut_sm(indent, list, null, "", eOp.Empty_doNothing, Entity.EmptySpace, eOp_range.addCol, eOp_nav.none, mk_strs("", ""), onClk_doNothing, onArrow_oper);

            // row 7
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Compass, Entity.ArcCircle, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Circular Arc", "into drawing on touch"), onClk_oper, onArrow_oper);
            // The protractor button has its own click handler, onClk_Protractor, but still joins
            // MutEx_list with the other shapes.
            makeBut_sm(indent, list, MutEx_list, "", eOp.shape_Protractor, Entity.Protractor, eOp_range.addCol, eOp_nav.none, mk_strs("Insert Protractor", "into drawing on touch"), onClk_Protractor);

            // big buttons 
            makeBut_mid(indent, list, null, "", eOp.CopyDrawing, Entity.But_FileCopy, eOp_range.next_row, eOp_nav.skip, "", mk_strs("Copy the whole drawing", "for pasting"), onClk_CopyDrawing, onArrow_oper);
            // Placed next to the copy-drawing button (addCol). Its click goes to
            // onClk_CopySelection.
            makeBut_mid(indent, list, null, "", eOp.CopySelection, Entity.But_FileCopy, eOp_range.addCol, eOp_nav.skip, "", mk_strs("Copy selected terms for ", "insert into drawing on touch"), onClk_CopySelection, onArrow_oper);

            // A new list replaces MutEx_list here, so the insert buttons below get a group
            // separate from the shape buttons. The shape buttons keep the earlier list object.
            MutEx_list = new List<MyRowStk>();
            // MutEx_list is passed by ref, so setupButtons_Insert may replace it. The drawing menu
            // passes true here, where the comment menu passes false.
            setupButtons_Insert(indent, list, ref MutEx_list, true);

            // copy buttons
            makeBut(indent, list, null, "", eOp.Comment_2, null, eOp_range.next_row, eOp_nav.skip, "", mk_strs("", ""), onClk_doNothing);
            // This button passes eOp.Close but is wired to onClk_CopySelection with the same
            // tool-tip as the copy-selection button above.
            makeBut(indent, list, null, "", eOp.Close, Entity.But_FileCopy, eOp_range.addCol, eOp_nav.skip, "", mk_strs("Copy selected terms for ", "insert into drawing on touch"), onClk_CopySelection, onArrow_oper);
            // The list is complete only at this point. Adding buttons after this call would leave
            // them out of what APP receives.
            APP.DD__setOpMenu_List(indent, list);
        }

        /// <summary>
        /// Notes menu: the button building itself is in do_notes_buttons, so that method can also
        /// fill a list supplied by other code.
        /// </summary>
        public static void MakeOpMenu_notes(string indent) {
            indent += "Notes: "; APP.InsertRowIntoComment = false;
            MyArrayList<MyRowStk> list = new MyArrayList<MyRowStk>();
            // Fills list with the fixed note buttons and the variable note pairs before it is
            // handed to APP.
            do_notes_buttons(indent, list);
            APP.DD__setOpMenu_List(indent, list);
        }

        /// <summary>
        /// Passes null as the second argument to setupNotesFromSeq and returns its int result.
        /// do_notes_buttons uses that value as the number of arrow/note pairs to add.
        /// </summary>
        public static int getRowsNeeded(string indent) => setupNotesFromSeq(indent, null);
 
        /// <summary>
        /// Appends sixteen fixed note buttons (Note_9 to Note_24), then up to eight arrow/note
        /// pairs counted by getRowsNeeded. Every button here is placed into the same MutEx_list.
        /// </summary>
        public static void do_notes_buttons(string indent, MyArrayList<MyRowStk> list) {
            // row 1
            List<MyRowStk> MutEx_list = new List<MyRowStk>();
            // The fixed note buttons alternate next_row and addCol, so each next_row call begins a
            // new pair of two p75 buttons. All of them paste through onClk_pasteNote.
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_9, null, eOp_range.next_row, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_10, null, eOp_range.addCol, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_11, null, eOp_range.next_row, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_12, null, eOp_range.addCol, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);
            // row 2
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_13, null, eOp_range.next_row, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_14, null, eOp_range.addCol, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_15, null, eOp_range.next_row, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_16, null, eOp_range.addCol, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);
            // row 3
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_17, null, eOp_range.next_row, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_18, null, eOp_range.addCol, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_19, null, eOp_range.next_row, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_20, null, eOp_range.addCol, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);
            // row 4
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_21, null, eOp_range.next_row, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_22, null, eOp_range.addCol, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_23, null, eOp_range.next_row, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);
            makeBut_p75(indent, list, MutEx_list, "", eOp.Note_24, null, eOp_range.addCol, eOp_nav.first, mk_strs("Touch to paste at the point", "that right-clicked."), onClk_pasteNote);

            // Number of optional pairs to add. It is read after the fixed buttons, so the pairs
            // always follow them in the list.
            int cnt = getRowsNeeded(indent);
            // Each level adds one more pair and stops once cnt equals the number added so far. For
            // example, cnt = 3 adds NoteArrow_1/Note_1 through NoteArrow_3/Note_3. cnt = 0 adds
            // none. Any value above 7 adds all eight pairs. A negative cnt never matches an
            // equality test, so it also gets all eight.
            if (cnt == 0) {
            } else {
                setupButtons_NotePair(indent, list, ref MutEx_list, eOp.NoteArrow_1, eOp.Note_1);
                if (cnt == 1) {
                } else {
                    setupButtons_NotePair(indent, list, ref MutEx_list, eOp.NoteArrow_2, eOp.Note_2);
                    if (cnt == 2) {
                    } else {
                        setupButtons_NotePair(indent, list, ref MutEx_list, eOp.NoteArrow_3, eOp.Note_3);
                        if (cnt == 3) {
                        } else {
                            setupButtons_NotePair(indent, list, ref MutEx_list, eOp.NoteArrow_4, eOp.Note_4);
                            if (cnt == 4) {
                            } else {
                                setupButtons_NotePair(indent, list, ref MutEx_list, eOp.NoteArrow_5, eOp.Note_5);
                                if (cnt == 5) {
                                } else {
                                    setupButtons_NotePair(indent, list, ref MutEx_list, eOp.NoteArrow_6, eOp.Note_6);
                                    if (cnt == 6) {
                                    } else {
                                        setupButtons_NotePair(indent, list, ref MutEx_list, eOp.NoteArrow_7, eOp.Note_7);
                                        if (cnt == 7) {
                                        } else {
                                            setupButtons_NotePair(indent, list, ref MutEx_list, eOp.NoteArrow_8, eOp.Note_8);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds one pair to list: a small arrow button that starts a new row and a wider 1p5 note
        /// button beside it. Both join MutEx_list and show the same tool-tip.
        /// </summary>
        public static void setupButtons_NotePair(string indent, MyArrayList<MyRowStk> list, ref List<MyRowStk> MutEx_list, eOp arrow, eOp note) {
            // createToolTips takes eight strings. The trailing empty strings fill the unused
            // slots.
            string[] tip = MyForms.createToolTips("This note is created based on previous", "use of the Equation's Context Menu modifications.", "Clicking the arrow, if visible, will insert ", "an arrow to reference the source of the", "terms in the comment", "", "", "");
            // The arrow button uses Entity.LineNote_ArrowStart and onClk_noteArrow.
            makeBut_sm(indent, list, MutEx_list, "", arrow, Entity.LineNote_ArrowStart, eOp_range.next_row, eOp_nav.first, tip, onClk_noteArrow, onArrow_oper);
            // The note button has no Entity and pastes through onClk_pasteNote, the same handler
            // as the fixed note buttons.
            makeBut_1p5(indent, list, MutEx_list, "", note, null, eOp_range.addCol, eOp_nav.first, tip, onClk_pasteNote);
        }

        /// <summary>
        /// Builds the comment menu. It first places the comment XML on the app clipboard, then adds
        /// a preview button, the insert buttons, three justify buttons and five bordered spacers.
        /// </summary>
        public static void MakeOpMenu_comment(string indent) {
            indent += "Comment: "; APP.InsertRowIntoComment = false;
            MyArrayList<MyRowStk> list = new MyArrayList<MyRowStk>();
            List<MyRowStk> MutEx_list = new List<MyRowStk>();

            // row 1
            string xml = APP.DD__CmtXml;
            // System clipboard text is read and passed to ParseWords_toXml, and no value from that
            // call is stored here.
            string s = Global.Get_SysClipboard(indent);
            Global.ParseWords_toXml(indent, s);

            // If DD__TT_OpMenu is null, the ?. and ?? operators make the flag false. The comment
            // is sent in two forms: wrapped by build_EqRowCmt with a prefix built from two mo
            // calls, and wrapped by mrow_wrapper.
            APP.setClipBoard_Cmt_xml(indent, APP.DD__TT_OpMenu?.isTT_InsertRowIntoCmt ?? false, build_EqRowCmt(mo("A", "") + mo("1", ""), xml), mrow_wrapper(xml));
            // Preview button placed with first_row. It carries xml as its content and the label
            // "Selection to be pasted", and a click does nothing.
            makeBut(indent, list, MutEx_list, xml, eOp.Comment, null, eOp_range.first_row, eOp_nav.none, "Selection to be pasted", mk_strs("", ""), onClk_doNothing);
            // The comment menu passes false where the drawing menu passes true. MutEx_list is
            // passed by ref and may be replaced by the callee.
            setupButtons_Insert(indent, list, ref MutEx_list, false);
            // The three justify buttons share onClk_Justify and each passes null in place of a
            // group list. The first one starts a new row.
            makeBut_sm(indent, list, null, "", eOp.JustifyLeft, Entity.JustifyLeft, eOp_range.next_row, eOp_nav.none, mk_strs("Left Justify"), onClk_Justify);
            makeBut_sm(indent, list, null, "", eOp.JustifyRight, Entity.JustifyRight, eOp_range.addCol, eOp_nav.none, mk_strs("Right Justify"), onClk_Justify);
            makeBut_sm(indent, list, null, "", eOp.JustifyCenter, Entity.JustifyCenter, eOp_range.addCol, eOp_nav.none, mk_strs("Center Justify"), onClk_Justify);
            // makeBut_sm returns the button, so setBorderType can be chained to it. Each of the
            // five spacers gets only the first border argument set to Left, and the rest none.
            makeBut_sm(indent, list, null, "", eOp.Empty_doNothing, Entity.Space, eOp_range.addCol, eOp_nav.none, mk_strs("", ""), onClk_doNothing).setBorderType(eBorderType.Left, eBorderType.none, eBorderType.none, eBorderType.none);
            makeBut_sm(indent, list, null, "", eOp.Empty_doNothing, Entity.Space, eOp_range.addCol, eOp_nav.none, mk_strs("", ""), onClk_doNothing).setBorderType(eBorderType.Left, eBorderType.none, eBorderType.none, eBorderType.none);
            makeBut_sm(indent, list, null, "", eOp.Empty_doNothing, Entity.Space, eOp_range.addCol, eOp_nav.none, mk_strs("", ""), onClk_doNothing).setBorderType(eBorderType.Left, eBorderType.none, eBorderType.none, eBorderType.none);
            makeBut_sm(indent, list, null, "", eOp.Empty_doNothing, Entity.Space, eOp_range.addCol, eOp_nav.none, mk_strs("", ""), onClk_doNothing).setBorderType(eBorderType.Left, eBorderType.none, eBorderType.none, eBorderType.none);
            makeBut_sm(indent, list, null, "", eOp.Empty_doNothing, Entity.Space, eOp_range.addCol, eOp_nav.none, mk_strs("", ""), onClk_doNothing).setBorderType(eBorderType.Left, eBorderType.none, eBorderType.none, eBorderType.none);
            // Hands the finished comment menu list to APP. Buttons appended after this call would
            // not be part of it.
            APP.DD__setOpMenu_List(indent, list);
        }
    }
}
