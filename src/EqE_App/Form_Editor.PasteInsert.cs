/*
 * Implements the editor's paste, delete and insert commands. PasteAtCursor finds a target cell and
 * page and saves an undo snapshot. It then takes one of the app clipboard XML strings, or text
 * read from the system clipboard, rebuilds objects from it with ML.MakeFromXml, and inserts them
 * as new rows, inline at the cursor, into a note or comment, or into a drawing. The delete helpers
 * either mark the selection through the topmost page or remove nodes directly. InsertMinus and
 * InsertFraction build one node from entity markup, push it through APP.HandleKeystroke, remove
 * the nodes it replaces, recompute layout and redraw.
 */
using System;
using System.Linq;
using System.Xml;
using MG = System.Collections.Generic;
using MathNet.Numerics.LinearAlgebra;

using DebugStuff;
using static DebugStuff.Global;



namespace EqE_App 
{
	public partial class MyForms
	{


		public partial class Form_Editor : MyForms.MyFormType 
		{
//-----------------------------------------------------------------------------------------

			public static void PasteAtCursor (string indent, MyBase activeCursor = null, MyPoint rel_pt = null, bool from_Ctrl_V = false, bool shifted = false, MyBase row = null)
			{
				// The prefix tags every log line written during this paste.
				indent += "Paste: ";
				// The target is searched in order: explicit cursor, then selected cell or comment,
				// then selected row or comment, then selected cell or drawing; the first non-null
				// one wins.
				MyBase  cell = activeCursor ?? APP.getSelectedCell_or_Cmt ();
				if (cell == null) {
					cell = APP.getSelectedRow_or_Cmt ();
				}
				if (cell == null) {
					cell = APP.getSelectedCell_Or_Drawing ();
				}
				MyPage  myPage = cell?.Get_myPage (false);
				// If the target has no page, the explicit cursor (when given) or else the last
				// cursor is tried; if that has no page either, the user is asked to pick a target
				// and nothing changes.
				if (myPage == null) {
					// can't find a page;  so no autoSave.. 
					MyBase  mb = MyOp.lastCursor;
					if (activeCursor != null) {
						mb = activeCursor;
					}
					myPage = mb?.Get_myPage (false);
					if (myPage == null) {
						APP.SendMsgBox_OK (indent, "Please select target cell", "or comment for paste", MyFormType.myDoNothing_OK);
						return ;
					}
				}


				// A drawing target is only logged; no undo entry, refresh or autosave happens.
				if (cell is MyDrawing) {
				        MyDebug.DPrint_eyeCatcher(sprintf("{0} ignore paste-at-cursor in a drawing ", indent), "PasteAtCursor", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 1493);;
				        return ;
				}
				// The cursor falls back to the active node, then the last cursor; the
				// drawing-clipboard check below needs only the cell, so it runs before the cursor
				// is required.
				if (activeCursor == null) {
					activeCursor = APP.ActiveNode;
				}
				if (activeCursor == null) {
					activeCursor = MyOp.lastCursor;
				}
				// A pending drawing clipboard beats every other clipboard; the undo snapshot comes
				// first, and the early return skips the layout, refresh and autosave at the end.
				if (cell != null && APP.isValid (APP.ClipBoard_Drawing_xml)) {
					myPage?.Page_UndoXmlList_Append (indent);
					InsertDrawing (indent, cell);
					return ;
				}
				if (activeCursor == null) {
					APP.SendMsgBox_OK (indent, "Please select for cursor", MyFormType.myDoNothing_OK);
					return ;
				}
				// The undo snapshot is taken before any change below, so it is appended even when
				// the method then returns because no row is found.
				myPage?.Page_UndoXmlList_Append (indent);
				bool insertAtCursor = false;
				bool addToBranch    = true;
				// row2 is the row holding the cursor; noteRow is non-null only when the cursor is
				// inside a row note.
				MyBase row2         = activeCursor.Get_my_Row (indent);
				MyBase noteRow      = activeCursor.Get_myRowNote ();
				if (row2 == null) {
					return ;
				}
				// The system clipboard is read only when every app clipboard is empty, or when the
				// cursor is in a note.
				bool pasteFirst = (!APP.isValid (APP.ClipBoard_xml) && !APP.isValid (APP.ClipBoard_Drawing_xml) && !APP.isValid (APP.ClipBoard_Shapes_xml) && !APP.isValid (APP.ClipBoard_Cmt_xml) && !APP.isValid (APP.ClipBoard_eqRow_xml) && !APP.isValid (APP.ClipBoard_multiRow_xml));
				if (!pasteFirst) {
					pasteFirst = (noteRow != null);
				}
				string system_clipboard_xml = null;
				if (pasteFirst) {
					string paste_words = Get_SysClipboard (indent);
					// This exact empty-wrapper string means nothing usable came back, so
					// system_clipboard_xml stays null.
					if (paste_words != "<mrow_wrapper></mrow_wrapper>") {
						MyDebug.DPrint_Output (sprintf ("{0} Get_SysClipboard:  {1}", indent, paste_words));
						system_clipboard_xml = ParseWords_toXml (indent, paste_words);
					}
				}


				// shapesDone skips label reordering after a shapes paste; insertDone holds the
				// result of the last insertShape call and gates the layout step at the end.
				bool            shapesDone = false;
				bool            insertDone = true;
				// Clipboard handling needs the row's section; without it, control goes straight to
				// the final label, refresh and autosave steps.
				MySection       into       = row2?.Get_mySection ();
				if (into != null) {
					string row_xml = null;
					// If both are set, an equation-row clipboard is preferred over a comment
					// clipboard.
					if (APP.isValid (APP.ClipBoard_eqRow_xml)) {
						row_xml = APP.ClipBoard_eqRow_xml;
					} else if (APP.isValid (APP.ClipBoard_Cmt_xml)) {
						row_xml = APP.ClipBoard_Cmt_xml;
					}
					// When rows should go into a comment (app flag set or cursor in a note), the
					// row XML is moved to ClipBoard_xml so it is inserted inline at the cursor
					// instead of as a new row.
					bool cmtCheck = (APP.InsertRowIntoComment || activeCursor?.Get_myRowNote () != null);
					if (APP.isValid (row_xml) && cmtCheck) {
						APP.ClipBoard_xml = row_xml;
						row_xml           = null;
					}
					// Ctrl+V with every app clipboard empty, the late-paste one included, falls
					// back to the parsed system clipboard; this cannot fire after the move above,
					// since ClipBoard_xml is then set.
					if (from_Ctrl_V && !APP.isValid (APP.ClipBoard_xml) && !APP.isValid (APP.ClipBoard_Drawing_xml) && !APP.isValid (APP.ClipBoard_Shapes_xml) && !APP.isValid (APP.ClipBoard_Cmt_xml) && !APP.isValid (APP.ClipBoard_eqRow_xml) && !APP.isValid (APP.ClipBoard_multiRow_xml) && !APP.isValid (APP.ClpBrd_forLatePaste_xml)) { 
						row_xml = system_clipboard_xml;
						MyDebug.DPrint (sprintf ("{0} use system_clipboard_xml", indent));
					}
					// With no row XML yet, the comment, equation-row and multi-row clipboards are
					// checked in that order; each valid one overwrites row_xml and its
					// triple-underscore field is nulled, so multi-row wins. The late-paste
					// clipboard is the last fallback and is emptied as it is read.
					if (row_xml == null) {
						if (APP.isValid (APP.ClipBoard_Cmt_xml)) {
							row_xml = APP.ClipBoard_Cmt_xml;
							APP.___ClipBoard_Cmt_xml = null;
						}
						if (APP.isValid (APP.ClipBoard_eqRow_xml)) {
							row_xml = APP.ClipBoard_eqRow_xml;
							APP.___ClipBoard_eqRow_xml = null;
						}
						if (APP.isValid (APP.ClipBoard_multiRow_xml)) {
							row_xml = APP.ClipBoard_multiRow_xml;
							APP.___ClipBoard_multiRow_xml = null;
						}
						if (row_xml == null) {
							row_xml = APP.ClpBrd_forLatePaste_xml;
							APP.ClpBrd_forLatePaste_xml = null;
						}
					}
					// No row XML, but there is inline content and the target is a comment row or a
					// note: that content goes in at the cursor and the method returns, skipping
					// layout, refresh and autosave.
					if (!APP.isValid (row_xml)) {
						// maybe clipboard has other stuff..
						if (APP.isValid (system_clipboard_xml) || APP.isValid (APP.ClipBoard_xml)) {
							if (row2 is MyEqRowCmt || noteRow != null) {
								string which_xml = "";
								if (APP.isValid (APP.ClipBoard_xml)) {
									which_xml = APP.ClipBoard_xml;
								} else {
									which_xml = system_clipboard_xml;
								}
								if (APP.isValid (which_xml)) {
									if (noteRow != null) {
										// in a note:  just paste the other stuff also.
										MyBase mb = ML.MakeFromXml_leave_mrow_wrapper (indent, which_xml, false);
										APP.InsertAtCursor_noRefresh (indent, mb);
									} else if (row2 is MyEqRowCmt) {
										(row2 as MyEqRowCmt).HandleKeystroke_Insert (indent, which_xml);
									}
								}
								// A shifted paste keeps every clipboard for repeat pastes;
								// otherwise they are all cleared.
								if (!shifted) {
									bool dbg = false;
									APP.Clr_AllClipBoards_xml (indent, dbg);
								}
								return ;
							}
						}
					}
					// Leading spaces are trimmed so the tag-prefix checks below match.
					row_xml = row_xml?.TrimStart (' ');
					if (APP.isValid (row_xml) && (row_xml.StartsWith ("<my_eqrow_cmt") || row_xml.StartsWith ("<my_eqrow>") || row_xml.StartsWith ("<my_eqrow "))) {
						insertAtCursor = false;
						MyDebug.DPrint        (sprintf ("{0} paste here: '{1}'", indent, row_xml));
						MyDebug.DPrint        (sprintf ("{0} paste here: APP.InsertRowIntoComment {1}", indent, APP.InsertRowIntoComment));
						// NOTE: a fragment of an eqRow row might have starting tag ...
						bool is_mrow_wrapper = false;
						// XML that does not parse to one document element, such as several sibling
						// elements, is retried inside an mrow wrapper, and the wrapped form is
						// kept if that parses.
						if (ML.Get_XmlDocElement (indent, new MyXml (row_xml)) != null) { is_mrow_wrapper = true; }
						if (!is_mrow_wrapper && ML.Get_XmlDocElement (indent, new MyXml (ML.mrow_wrapper (row_xml))) != null) { row_xml = ML.mrow_wrapper (row_xml); is_mrow_wrapper = true; }
						MyBase         mb         = ML.MakeFromXml (indent, row_xml, false, null, ref insertAtCursor);
						// A null build inserts nothing. An equation row pasted into a drawing row
						// is reduced to the XML of its left cell, balance and right cell, placed
						// as one text-field shape at rel_pt.
						if (mb == null) {
						} else if (row2 is MyEqRowDrw && mb is MyEqRow) { 
							// only the cells for now...!
							row_xml = (mb as MyEqRow).LeftCell.getXml (indent) + (mb as MyEqRow).Balance.getXml (indent) + (mb as MyEqRow).RightCell.getXml (indent);
							MyDebug.DPrint (sprintf ("{0} insert into drawing: '{1}'", indent, row_xml));
							row_xml = ML.my_textfield (row_xml);
							MyDrawnShape shapeID;
							insertShape (indent, ML.makeShape_textField (row_xml, false), row2.GetChild_myDrawing (), rel_pt, out shapeID, false, false, true);
						} else {
							// Any other row goes right after the cursor row, and its cell widths
							// are then matched within the section.
							into.myAddChild (indent, mb, true, row2.myIndex + 1);
							into.matchEqRowCellWidths (indent, mb); 
						}
					} else if (APP.isValid (APP.ClipBoard_multiRow_xml) || (APP.isValid (row_xml) && row_xml.StartsWith ("<list"))) {
						// The multi-row clipboard takes precedence over a "<list" row XML. Rows
						// are inserted one after another starting just after the cursor row: with
						// the cursor row at index 4 and three rows, they land at 5, 6 and 7. A row
						// that fails to build is skipped without advancing the index.
						MyLinkedList<String> list;
						if (APP.isValid (APP.ClipBoard_multiRow_xml)) {
							list = TMA_Cloud.CloudML.ParseListOfXmlStrings (indent, APP.ClipBoard_multiRow_xml);
						} else {
							list = TMA_Cloud.CloudML.ParseListOfXmlStrings (indent, row_xml);
						}
						if (APP.isValid (list)) {
							int start_idx = row2.myIndex;
							foreach (string row_xml2 in list) {
								MyBase mb = ML.MakeFromXml (indent, row_xml2, false);
								if (mb != null) {
									into.myAddChild (indent, mb, true, start_idx + 1, true);
									into.matchEqRowCellWidths (indent, mb); 
									start_idx++;
								}
							}
						} else {
							MyDebug.DPrint_eyeCatcher (sprintf ("{0} invalid list of row-xmls: '{1}'", indent, APP.ClipBoard_multiRow_xml));
						}
						// Runs after both a list paste and an invalid list.
						myPage.clearBitmapCache (indent);
						Editor_DoEsc (indent);
					} else if (APP.isValid (APP.ClipBoard_xml)) {
						// A plain Ctrl+C fragment is inserted at the cursor. Setting shifted to
						// true keeps the clipboard afterwards. A fragment without a single root is
						// wrapped, and the wrapped string is written back to ClipBoard_xml.
						bool setIDs_let_me_manage_pasting = true;
						MyDebug.DPrint (sprintf ("{0} paste here: '{1}'", indent, row_xml));
						MyDebug.DPrint (sprintf ("{0} paste here: Simple Ctrl_C clipboard, leave on Clipboard as per normal editors.", indent));
						shifted = true;
						if (ML.Get_XmlDocElement (indent, APP.ClipBoard_xml, setIDs_let_me_manage_pasting) == null) {
							APP.ClipBoard_xml = ML.mrow_wrapper (APP.ClipBoard_xml);
						}
						MyBase cutNpst = ML.MakeFromXml (indent, APP.ClipBoard_xml, false, null, ref insertAtCursor);
						if (activeCursor != null && cutNpst != null) {
							cutNpst.DumpAll (indent + "Clipboard: ", 0, true);
							// list_y is read from the built object before insertion. If a sequence
							// record is pending, it is pointed at that node, marked pasted,
							// appended to MyOp.SeqList and cleared so it is recorded once.
							MyNode list_y = cutNpst.GetChild_myNode ();
							APP.InsertAtCursor (indent, cutNpst, activeCursor, addToBranch, false, false, false, true);
							if (APP.ClipBoard_xml__Seq != null && list_y != null) {
								APP.ClipBoard_xml__Seq.seqDestMB = list_y;
								APP.ClipBoard_xml__Seq.Pasted    = true;
								MyDebug.DPrint (sprintf ("{0} [{1}]  MyOp.SeqList.Add:    {2} ", indent, MyOp.SeqList.Count, APP.ClipBoard_xml__Seq.ToString()));
								MyOp.SeqList.Add (APP.ClipBoard_xml__Seq);
								APP.ClipBoard_xml__Seq = null;
							}
						}
					} else if (APP.isValid (system_clipboard_xml)) {
						// The system-clipboard content is inserted like a Ctrl+C fragment, but
						// shifted is left alone, so an unshifted paste clears all clipboards
						// afterwards.
						MyDebug.DPrint (sprintf ("{0} paste here: '{1}'", indent, row_xml));
						MyBase cutNpst = ML.MakeFromXml (indent, system_clipboard_xml, false, null, ref insertAtCursor);
						if (activeCursor != null && cutNpst != null) {
							cutNpst.DumpAll (indent + "System Clipboard: ", 0, true);
							APP.InsertAtCursor (indent, cutNpst, activeCursor, addToBranch, false, false, false, true);
						}
					} else if (APP.isValid (APP.ClipBoard_Shapes_xml)) {
						MyArrayList<String> children = null;
						// The shapes clipboard must be a "list" element whose "obj" children each
						// hold one shape; anything else is only logged.
						XmlElement          docElem  = TMA_Cloud.CloudML.Get_XmlDocElement (indent, APP.ClipBoard_Shapes_xml);
						if (docElem == null || !(docElem.HasChildNodes)) {
							MyDebug.DPrint_eyeCatcher (sprintf ("{0}must have one child here            msg: '{1}'", indent, APP.ClipBoard_Shapes_xml));
						} else {
							if (docElem.HasChildNodes && docElem.LocalName == "list") {
								children = TMA_Cloud.xCloud.BuildStrsFromListOf (indent, "obj", docElem);
							}
						}
						// Shapes go into row when it is a drawing, else into the selected drawing,
						// and nothing is placed unless a drawing is selected. Each shape lands at
						// its stored point plus rel_pt and keeps its ID.
						if (APP.isValid (children, 1) && APP.Selected_Drawing != null) {
							int       ii     = 0;
							MyDrawing drw_ap = null;
							if (row != null && row is MyDrawing) {
								drw_ap = (MyDrawing) row;
							} else {
								drw_ap = APP.Selected_Drawing;
							}
							foreach (string row_xml2 in children) {
								MyPoint   use_pt = APP.ClipBoard_Shapes_pts.AtIndex (ii++) + rel_pt;
								string    obj    = ML.StripElementOuter (indent, row_xml2, "obj");
								bool      dbg    = false;
								MyDrawnShape test = (MyDrawnShape) ML.MakeFromXml (indent, obj, false, null, ref dbg);
								bool      reuseID  = true;
								MyDrawnShape nuShape;
								// Only the last shape's result survives in insertDone.
								insertDone = insertShape (indent, obj, drw_ap, use_pt, out nuShape, false, shifted, reuseID);
							}
							// The selected shapes on the drawing's page are cleared after
							// placement.
							drw_ap?.Get_myPage (false)?.Clr_Selected_Shapes (indent);
						}
						// Set even when nothing was placed, so label reordering is skipped for any
						// shapes-clipboard paste.
						shapesDone = true;
					}
					if (!shapesDone && into != null) {
						into.reorderLabels (indent);
					}
					if (! shifted) {
						bool dbg = false;
						APP.Clr_AllClipBoards_xml (indent, dbg);
					}
				}
				// The page section's labels are reordered, layout is recomputed only if
				// insertDone, then the page view is redrawn and the page autosaved locally.
				if (!shapesDone) {
					myPage?.GetChild_mySection ()?.reorderLabels (indent);
				}
				if (insertDone) {
					zoomDiagWin_Current (indent, false);
					myPage?.Get_myView_Stk (false)
						.CalcSizeLayout (indent, eDebug.Turn_Off, false, false, false, false, false, "PasteAtCursor", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 1862);
				}
				APP.RefreshMe (indent, myPage?.Get_myView_Stk (false));
				APP.DoAutoSave_Local (indent);
			}

//-----------------------------------------------------------------------------------------

			public static bool MarkSelectionDeleted (string indent, MyLinkedList<MyLinkedList<MyBase>> lists, out MyBase row)
			{
				// An undo snapshot is appended to the topmost page before marking. The page's
				// ChgSelectArray_2_Delete reports the change and the row; with no page, false and
				// a null row are returned, yet a refresh still runs.
				bool changed = false;
				row = null;
				APP.getTopmostMyPage ()?.Page_UndoXmlList_Append (indent);
				MyPage  page = APP.getTopmostMyPage ();
				if (page != null) {
					MyDebug.DPrint (sprintf ("{0}Here: {1}", indent, page.namedPtr));
					changed = page.ChgSelectArray_2_Delete (indent, lists, out row);
				}
				APP.RefreshMe (indent, page);
				return changed;
			}
//-----------------------------------------------------------------------------------------
			public static bool doDeletions (string indent, MyBase mb)
			{
				// A node flagged deleted is removed whole, and its subtree is not visited. A stack
				// that is not deleted recurses over an array copy of its children, so removals do
				// not disturb the loop. The method always returns true.
				if (mb.isDeleted) {
					mb.RemoveMe_LEB_Chk (indent);
				} else {
					if (mb is MyStack) {
						MyForEach<MyBase> kids = new MyForEach<MyBase> ((mb as MyStack).ChildListToArray ());
						while (kids.inRange) {
							doDeletions (indent, kids.current);
							kids.next ();
						}
					}
				}
				return true;
			}
//-----------------------------------------------------------------------------------------
			public static bool doDeleteSelection (string indent, MyLinkedList<MyLinkedList<MyBase>> lists)
			{

				// Every node in every inner list is removed directly, whatever its isDeleted flag;
				// both loops run over array copies. Returns true once any node is removed, false
				// for invalid lists or only empty inner lists.
				APP.DumpLists (indent + "before-delete: ", lists);
				bool changed = false;
				if (APP.isValid (lists)) {
					MyForEach<MyLinkedList<MyBase>> selection = new MyForEach<MyLinkedList<MyBase>> (lists.ToArray ());
					while (selection.inRange) {
						MyForEach<MyBase> nodes = new MyForEach<MyBase> (selection.current.ToArray ());
						while (nodes.inRange) {
							nodes.current.RemoveMe_LEB_Chk (indent);
							changed = true;
							nodes.next ();
						}
						selection.next ();
					}
				}
				return changed;
			}


//-----------------------------------------------------------------------------------------
			public static void InsertMinus (string indent)
			{
				// The active node's list and index are saved before the keystroke, which changes
				// the active node; the node at that saved index is the one removed in the ± case.
				int m              = -1, primary_idx = -1;
				MyLL_MyBase prim_list = null;
				int primary_offset    = -1;
				if (APP.ActiveNode != null) {
					prim_list        = APP.ActiveNode.List_Im_On;
					primary_offset   = APP.ActiveNode.myIndex;
				}

				bool                searchFromPrimaryOffset = true;
				string              before, after;
				bool                insert_mrow_wrapper;
				string              words;
				bool                selectionOrIsDivision;
				get_PrevElements (indent, 
					          searchFromPrimaryOffset, 
					          out before, 
					          out after, 
					          out m, 
					          out primary_idx, 
					          out insert_mrow_wrapper, 
					          out words, 
					          out selectionOrIsDivision);
				MyNode mo;
				// With a selection or a division before the cursor, ± is inserted and the node at
				// the saved index is then removed; otherwise a plain minus is inserted.
				if (selectionOrIsDivision) {
					mo = (MyNode) ML.MakeFromXml (indent, ML.mo (Entity.PlusMinus), false);
				} else {
					mo = (MyNode) ML.MakeFromXml (indent, ML.mo (Entity.minus), false);
				}
				MyDebug.DPrint (sprintf ("{0}handle as normal keystroke", indent));
				bool doSetFraction_Active = true;
				bool suppressCalc         = false;
				bool changeID             = false;
				APP.HandleKeystroke (indent, mo, changeID, doSetFraction_Active, suppressCalc);
				if (selectionOrIsDivision) {
					prim_list.AtIndex (primary_offset).RemoveMe (indent);
				}
				// The cursor is placed to the right of the new operator, so typing continues after
				// it.
				mo.WhichCursor = eCursorLoc.Right;
				APP.Set_NewActiveNode (indent, mo);
				MyDebug.DPrint (sprintf ("{0}CalcSizeLayout", indent));
				APP.UserSpace_VS?.CalcSizeLayout (indent, eDebug.Turn_Off, false, false, false, false, false, "InsertMinus", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 1994);
				APP.RefreshMe (indent, APP.UserSpace_VS);
				MyDebug.DPrint (sprintf ("{0}Done", indent));
			}
//-----------------------------------------------------------------------------------------
			public static void InsertFraction (string indent)
			{
				// A selection becomes the numerator over an empty-box denominator. Its items are
				// removed first, and the index returned by the last removal is where the fraction
				// goes. The cursor then moves into the denominator.
				MyCell sel_cell = APP.Selected_Cell;
				string               sel_as_xml = APP.getXmlForSelection ( indent, sel_cell, out MyLinkedList<MyBase> ie_selList, false);
				if (APP.isValid (sel_as_xml)) {
					MyDebug.DoAssert (APP.isValid (ie_selList, 1), "Must have a valid list of mybase items to go with the selection");
					MyDebug.DPrint (sprintf ("{0}have selection xml: {1}", indent, sel_as_xml));
					MyFrac nuFrac  = (MyFrac) ML.MakeFromXml (indent, ML.mfrac (sel_as_xml, ML.mo (Entity.EmptyBox)), false);

					int remove_idx = 0;
					MyDebug.DPrint (sprintf ("{0}Have list, get parent", indent));
					MyBase          zappy  = ie_selList.First ();
					MyLL_MyBase prim_list =  zappy.Get_List_Im_On ();
					MyDebug.DPrint (sprintf ("{0}remove items on selection list first, keeping the last idx", indent));
					foreach (MyBase nd in ie_selList.ToArray ()) {
						remove_idx = nd.RemoveMe (indent);
					}
					prim_list.InsertAt (nuFrac, remove_idx);
					MyDebug.DPrint (sprintf ("{0}clear selections", indent));
					APP.Selected_Cell.ForceClrIsSelected_recur (indent);
					MyBase target = nuFrac._denom.GetChild_myNode ();
					MyDebug.DPrint (sprintf ("{0}CalcSizeLayout", indent));
					APP.UserSpace_VS?.CalcSizeLayout (indent, eDebug.Turn_Off, false, false, false, false, false, "InsertFraction", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 2034);
					APP.Set_NewActiveNode (indent, target);
					APP.RefreshMe (indent, APP.UserSpace_VS);
					MyDebug.DPrint (sprintf ("{0}Done", indent));
					return;
				} else { 
					MyDebug.DPrint ( sprintf ( "{0}nothing selected, insert an empty fraction", indent));
				} 
				// With no selection, get_PrevElements gathers the preceding elements as numerator
				// markup; if it fails, the numerator is an empty box marked with the left-cursor
				// attribute.
				int remove_idx2 = -1, primary_idx2 = -1;
				MyLL_MyBase   prim_list2      = null ;
				bool          isEmptyBoxEvent = false;

				if (APP.ActiveNode != null) {
					prim_list2 = APP.ActiveNode.List_Im_On;
					if (APP.ActiveNode.isEmptyBox) {
						isEmptyBoxEvent = true;
					}
				}
				string          empty_box = ML.mo (Entity.EmptyBox);
				bool isSelectionY = false;
				string          before2, after2;
				bool insert_mrow_wrapper2;
				string          words2;
				bool            selectionOrIsDivision2;
				if (! get_PrevElements (indent, isSelectionY, out before2, out after2, out remove_idx2, out primary_idx2, out insert_mrow_wrapper2, out words2, out selectionOrIsDivision2)) {
					before2 = ML.mo (Entity.EmptyBox, MyAttrs.str___my_cursor_lt + "=\"true\"");
				}
				// A start index of -1 is treated as 0.
				if (remove_idx2 == -1) {
					remove_idx2 = 0;
				}

				MyFrac nuFrac2   = (MyFrac) ML.MakeFromXml (indent, ML.mfrac (before2, empty_box), false);
				MyDebug.DPrint (sprintf ("{0}handle as normal keystroke", indent));
				bool doSetFraction_Active = true;
				bool suppressCalc         = false;
				bool changeID             = false;
				bool forceVSmark          = true;
				APP.HandleKeystroke (indent, nuFrac2, changeID, doSetFraction_Active, suppressCalc, forceVSmark);
				MyBase target2 = nuFrac2._denom.GetChild_myNode ();
				// The preceding nodes, now in the numerator, are removed from primary_idx2 down to
				// remove_idx2: with 5 and 3, indices 5, 4 and 3 go. This is skipped when the
				// active node was an empty box or the list is empty.
				if (! isEmptyBoxEvent && APP.isValid (prim_list2, 1)) {
					for (int i = primary_idx2; i >= remove_idx2; i--) {  // reverse, since the fraction HandleKeystroke push to the right
						prim_list2.AtIndex (i).RemoveMe (indent);
					}
				}
				// The cursor goes into the denominator for the next keystroke.
				APP.Set_NewActiveNode (indent, target2);
				APP.UserSpace_VS?.CalcSizeLayout (indent, eDebug.Turn_Off, false, false, false, false, false, "InsertFraction", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Editor1.cs", 2084);
				APP.RefreshMe (indent, APP.UserSpace_VS);
				MyDebug.DPrint (sprintf ("{0}Done", indent));
			}
//-----------------------------------------------------------------------------------------
			public static void InsertParens (string indent)
			{
				// Parentheses, brackets and braces all go through InsertPairOrWrap and differ only
				// in the entity pair passed.
				InsertPairOrWrap (indent, Entity.lpar, Entity.rpar);
			}
//-----------------------------------------------------------------------------------------
			public static void InsertBrack (string indent)
			{
				InsertPairOrWrap (indent, Entity.lbrack, Entity.rbrack);
			}
			public static void InsertBrace (string indent)
			{
				InsertPairOrWrap (indent, Entity.lbrace, Entity.rbrace);
			}

//-----------------------------------------------------------------------------------------

		}

	}


}
