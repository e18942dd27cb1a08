/*
 * Prepares and opens the operation menu for a drag, right-click or keyboard copy, and applies a
 * paste chosen from that menu. DD__OpMenu_setReason runs first: it clears the previous target,
 * menu list, dialog and saved XML, then works out what was touched, stores cleaned XML for it and
 * records a reason through MyOp.DD__setOpMenuReason. DD__OpMenu_Open later reads that reason to
 * pick a menu builder, builds the menu and pre-opens submenus for some reasons. DD__DoPaste calls
 * Paste_At and, when asked, deletes or red-lines the recorded source selection, then relays out
 * and autosaves. The steps share state only through the DD__ fields and the reason held by MyOp.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DebugStuff;
using TMA_Cloud;
using Microsoft.Win32;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Solvers;
using MathNet.Numerics.Providers.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace EqE_App
{
    public static partial class APP
    {
		/// <summary>
		/// Returns true when a copy source and reason were recorded. Returns false when the page is
		/// null, the selection lies outside a valid cell, or nothing usable was touched. Each call
		/// first resets the previous operation-menu state, so the reason stays none unless a later
		/// path sets it.
		/// </summary>
		public static bool DD__OpMenu_setReason(string indent, MyBase origMB_Touched, MyPage page, MyPoint rel_pt, string xml_str = "")
		{
			bool b_ret = false;
			if (page == null)
			{
				return b_ret;
			}

			if (DD__Debug)
			{
				MyDebug.DPrint_whereFrom($"{indent}get new copy to paste");
			}

			DD__clrTarget(indent);
			DD__setOpMenu_List(indent, null);

			if (DD__OpMenu_Diag != null)
			{
				Dialog_Off("OpMenu_Clear", DD__OpMenu_Diag);
			}
			DD__OpMenu_Diag = null;

			if (isValid(DD__SelXml))
			{
				DD__setSelXml(indent, null);
			}

			if (isValid(DD__RowXml))
			{
				DD__setRowXml(indent, null);
				DD__setRow(indent, null);
			}

			if (isValid(DD__CmtXml))
			{
				DD__setCmtXml(indent, null);
			}

			MyOp.DD__setOpMenuReason(indent, MyOp.eOMReason.none);

			// A non-empty xml_str takes priority over any touched object or selection and skips
			// every check below.
			if (isValid(xml_str))
			{
				// programmatic selection that has no source objects.
				// this path requires passed in xml_str.
				//
				TurnCurrentCursorOff(indent);
				MyView_Stk.ClrActivePanning(indent);

				// Colors are removed, my_row_note elements are dropped and outer my_cell tags are
				// stripped, so only the expression content is carried to the paste.
				xml_str = MyAttrs.stripColors(xml_str, keep_red: false);
				xml_str = ML.RemoveElement(indent, xml_str, "my_row_note");
				xml_str = TMA_Cloud.CloudML.StripElementOuter(indent, xml_str, "my_cell");

				if (DD__Debug)
				{
					MyDebug.DPrint($"{indent}APP.DD__setSelXml: {xml_str}");
				}

				// Appends to DD__PrevSelXml so repeated keyboard selections accumulate. With a
				// previous value "A" and xml_str "B", the selection XML becomes mrow_wrapper
				// applied to "AB", and the previous value becomes "AB".
				DD__setSelXml(indent, ML.mrow_wrapper(DD__PrevSelXml + xml_str));
				MyOp.DD__setOpMenuReason(indent, MyOp.eOMReason.selection_key);
				DD__setPrevSelXml(indent, DD__PrevSelXml + xml_str);
				DD__Source.setAll(indent);

				setSelected_Cell(indent, null);
				return true;
			}

			// With a multi-cell selection, the touched object is replaced by the first item of the
			// first selected list, and the XML comes from the whole selection rather than from
			// that item.
			if (DD__haveSelections(indent, out var lists_Selected, page))   // already validated that it's not null
			{
				// have Selected_RxC lists - multi selection to copy
				if (!DD__isSelectionInValidCell(indent, lists_Selected))
				{
					// A selection outside equation cells is cleared and the user is told to use
					// the keyboard copy and paste instead; nothing is recorded.
					ClearSelections(indent);
					SendMsgBox_OK(indent, "Selection Context Menu is only valid in Equations.", $"Use {kCtrl}-C / {kCtrl}-V to copy and paste text.");

					return false;
				}

				DD__setSource_SelList(indent, lists_Selected);
				DumpLists(indent, lists_Selected);
				xml_str = getXmlForSelection(indent, lists_Selected);

				origMB_Touched = lists_Selected.First().First();
			}
			else
			{
				// Clears the source list that DD__DoPaste uses for delete or red-line.
				DD__setSource_SelList(indent, null);
			}

			if (origMB_Touched == null) return false;

			if (DD__Debug)
			{
				MyDebug.DPrint($"{indent}Here  Orig_MyBase '{origMB_Touched?.namedPtr}'");
			}

            // The left, right and balance flags are set only for a cell outside a matrix cell. For
            // a matrix cell, bCellForm is set instead and all three stay false.
            bool cltest = false;	// cell left or right only
            bool crtest = false;
            bool cbtest = false;
            bool bCellForm = false;	// when dragging entire cell, not just expression - was fCellForm
            bool bRowNote = false;

            MyCell myCell = origMB_Touched.Get_myCell(false);
            if (myCell != null)
            {
                bCellForm = (origMB_Touched.Get_MatrixCell(false) != null);
                if (!bCellForm)
                {
                    cltest = origMB_Touched.Get_myCell(false).isLeftCell;
                    crtest = origMB_Touched.Get_myCell(false).isRightCell;
                    cbtest = origMB_Touched.Get_myCell(false).isBalanceCell;
                }
            }

            MyRowNote myRowNote = origMB_Touched.Get_myRowNote(false);
            MyDrawing myDrawing = origMB_Touched.Get_myDrawing(false);

            MyEqRow myEqRow = origMB_Touched.Get_myEqRow(false);
            MyEqLabel myEqLabel = origMB_Touched.Get_myEqLabel(false);
            MyEqRowCmt myRowCmt = origMB_Touched.Get_myEqRowCmt(false);

            MatrixCell myMatrixCell = origMB_Touched.Get_MatrixCell(false);

            // bRowNote is true whenever the touched object lies under an equation label.
            bRowNote = (myEqLabel != null);

            // For a whole matrix cell, the XML is taken from the cell itself and its outer
            // matrix_cell element is renamed to mrow_wrapper. The cell and its children are then
            // marked selected.
            if (bCellForm)
            {
                xml_str = myMatrixCell.getXml(indent);

                // replace element name with mrow_wrapper
                xml_str = ML.ReplaceElementOuter(indent, xml_str, "matrix_cell", "mrow_wrapper");

                myMatrixCell.DoSetSelected_Recur(indent, MyBase.eSelectType.selected);
            }

            MyCell theCell_ToRemove = null;
            // theCell_ToRemove is chosen only inside an equation row: the left or right cell by
            // the flags above, otherwise the touched cell when it is a matrix cell. It is removed
            // only in the drawing case below.
            if (myEqRow != null)
            {
                if (cltest)
                {
                    theCell_ToRemove = myEqRow.LeftCell;
                }
                else if (crtest)
                {
                    theCell_ToRemove = myEqRow.RightCell;
                }
                else
                {
                    if (bCellForm)
                    {
                        theCell_ToRemove = origMB_Touched.Get_myCell(false);
                    }
                }
            }

            // The branches below are exclusive and checked in order. XML from a selection or
            // matrix cell wins over a multi-row selection, which wins over notes, then the
            // equation row, the comment row and the drawing.
            if (isValid(xml_str))
            {
                // clicked on MyBase, and we have selection
                // stripColors - we'd rather restore colors when we paste

                TurnCurrentCursorOff(indent);
                MyView_Stk.ClrActivePanning(indent);

                xml_str = MyAttrs.stripColors(xml_str, keep_red: false);
                xml_str = ML.RemoveElement(indent, xml_str, "my_row_note");
                xml_str = TMA_Cloud.CloudML.StripElementOuter(indent, xml_str, "my_cell");

                if (DD__Debug)
                {
                    MyDebug.DPrint($"{indent}APP.DD__setSelXml: {xml_str}");
                }

                DD__setSelXml(indent, xml_str);
                
				MyOp.DD__setOpMenuReason(indent, MyOp.eOMReason.selection);
                DD__Source.setAll(indent, origMB_Touched);

                setSelected_Cell(indent, null);

				// remove a cell that we're dragging, such as a complete matrix, so it doesn't end 
                // up in the List of items we need to do calculations for.
				//
                string dummy_xml = "";
                // Called with a throwaway string, so whatever getRowAndCells writes to its ref
                // argument does not replace the selection XML just stored.
                getRowAndCells(indent, myEqRow, ref dummy_xml, cltest, crtest, cbtest, bRowNote);

                if (myDrawing != null)
                {
                    UnSelectForm(indent);
                    setSelected_Drawing(indent, myDrawing, false);

                    if (DD__Debug)
                    {
                        MyDebug.DPrint($"{indent}remove the thing copied as we're moving it: {theCell_ToRemove?.namedPtr}");
                    }

                    // Inside a drawing, the cell being moved is removed from its row; the
                    // null-conditional call does nothing when no cell was chosen.
                    theCell_ToRemove?.RemoveMe(indent);
                }

                b_ret = true;
            }
            else if (isValid(Selected_Row_List, 1))
            {
                // -- copy multi-rows
                if (DD__Debug)
                {
                    MyDebug.DPrint($"{indent}Set source for OpMenu from multi-rows ");
                }

                // Each selected row adds its inner XML, with colors and row notes removed and
                // wrapped by ML.obj; b_ret becomes true only if at least one row is iterated.
                foreach (MyBase row1 in Selected_Row_List)
                {
                    string str1 = ML.getXml_InnerXml(indent, row1);
                    str1 = MyAttrs.stripColors(str1, keep_red: false);
                    str1 = ML.RemoveElement(indent, str1, "my_row_note");
                    xml_str += ML.obj(str1);

                    b_ret = true;
                }

                // use same as Ctrl-C
                //
                MyForms.Form_Editor.CopySelOrCellOrCmt(indent, true, fromCtrl_C: true);
            }
            else if (myRowNote != null)
            {
                if (DD__Debug)
                {
                    MyDebug.DPrint($"{indent}Set for OpMenu notes: ");
                }

                // Reselects the currently selected equation row, unshifted, before setting the
                // notes reason.
                setSelected_EqRow(indent, Selected_EqRow, kNotShifted);

				MyOp.DD__setOpMenuReason(indent, MyOp.eOMReason.notes);

                b_ret = true;
            }
            else if (myEqRow != null)
            {
                // Here getRowAndCells receives xml_str by reference and can fill it from the row
                // and its cells.
                getRowAndCells(indent, myEqRow, ref xml_str, cltest, crtest, cbtest, bRowNote);

                b_ret = true;
            }
            else if (myRowCmt != null)
            {   // we don't do selected comment rows yet, not sure we need it.
                if (DD__Debug)
                {
                    MyDebug.DPrint($"{indent}Set source for OpMenu from rowCmt: {myRowCmt.namedPtr}");
                }

                // Only the comment's inner XML, without colors, is stored as the comment source;
                // the selected comment row is then cleared.
                DD__setCmtXml(indent, MyAttrs.stripColors(ML.getXml_InnerXml(indent, myRowCmt.Comment), false));
                DD__Source.setAll(indent, myRowCmt);

                setSelected_EqRowCmt(indent, null, kNotShifted);

                MyOp.DD__setOpMenuReason(indent, MyOp.eOMReason.comment);

                b_ret = true;
            }
            else if (myDrawing != null)
            {
                if (DD__Debug)
                {
                    MyDebug.DPrint($"{indent}selected drawing object: {myDrawing.namedPtr}");
                }

                setSelected_Drawing(indent, myDrawing, false);

                if (origMB_Touched is MyDrawnShape)
                {
                    // A touched drawn shape is added to the drawing's selected shapes, and rel_pt
                    // is saved through DD__setSavedRelativePt.
                    myDrawing.Selected_DrawnShapes__Add(indent, origMB_Touched as MyDrawnShape);
                }

                MyOp.DD__setOpMenuReason(indent, MyOp.eOMReason.drawing);
                DD__setSavedRelativePt(indent, rel_pt);

                b_ret = true;
            }

            return b_ret;
        }

		/// <summary>
		/// Returns true only when a menu was built for the current reason. It first empties the
		/// equation-row, comment, multi-row and drawing clipboard XML and the selection rectangle.
		/// It bails out in special edit mode or when the source has no page.
		/// </summary>
		public static bool DD__OpMenu_Open(string indent, MyBase source_row, bool fromRightClk = false, bool reopening = false)
		{
			bool ret = false;
			if (DD__Debug)
			{
				MyDebug.DPrint_whereFrom($"{indent}here   fromRightClk: {fromRightClk}       source_row: '{source_row?.namedPtr}'");
			}

			setClipBoard_eqRow_xml(indent, false, "");
			setClipBoard_Cmt_xml(indent, false, "");
			set_ClipBoard_multiRow_xml(indent, "");

			ClipBoard_Drawing_xml = "";

			clrSelRect_TopBottom(indent);

			// In special edit mode, the editor gets an Escape and no menu opens.
			if (doSpecialEditMode_exceptCBs_and_Shifted)
			{
				DebugStuff.MyDebug.DPrint($"{indent} doing APP.doSpecialEditMode_exceptCBs, skip this");

				MyForms.Form_Editor.Editor_DoEsc(indent);

				return false;
			}

			// The matrix, startup and keyboard-selection reasons can open without a page. Every
			// other reason needs source_row inside a page, and a null source_row counts as having
			// no page.
			if (source_row?.Get_myPage(false) == null && MyOp.DD__OpMenuReason != MyOp.eOMReason.matrix && MyOp.DD__OpMenuReason != MyOp.eOMReason.startup && MyOp.DD__OpMenuReason != MyOp.eOMReason.selection_key)
			{
				DebugStuff.MyDebug.DPrint($"{indent} page is null");
				return false;
			}

			try
			{
				string op_menu_reason_str = "";
				string prefix = "";

				if (fromRightClk)
				{
					prefix = "from Right-Clk ";

				}

				// A right-click with no multi-row selection selects the clicked drawing, equation
				// row or comment row according to its type; other types are left unselected.
				if (fromRightClk && !isValid(Selected_Row_List, 1))
				{
					// no multi-row selection: select the clicked row
					//
					if (source_row is MyDrawing)
					{
						setSelected_Drawing(indent, source_row as MyDrawing, false);
					}
					if (source_row is MyEqRow)
					{
						setSelected_EqRow(indent, source_row as MyEqRow, kNotShifted);
					}
					if (source_row is MyEqRowCmt)
					{
						setSelected_EqRowCmt(indent, source_row as MyEqRowCmt, kNotShifted);
					}
				}

				bool is_startUp = false;
				// Each reason picks its builder, and the full variants share the cell-or-row
				// builder with the plain ones. Notes also turn the keyboard off first. The none
				// reason, or any unlisted reason, returns false before anything is built.
				switch (MyOp.DD__OpMenuReason)
				{
					case MyOp.eOMReason.selection:
					case MyOp.eOMReason.selection_key:
					case MyOp.eOMReason.cell_lt:
					case MyOp.eOMReason.cell_rt:
					case MyOp.eOMReason.row:
						{
							op_menu_reason_str = "Cell/Row ";
							MyOp.MakeOpMenu_cell_or_row(indent);
							break;
						}
					case MyOp.eOMReason.cell_lt_full:
					case MyOp.eOMReason.cell_rt_full:
					case MyOp.eOMReason.row_full:
						{
							op_menu_reason_str = "Cell/Row ";
							MyOp.MakeOpMenu_cell_or_row(indent);
							break;
						}
					case MyOp.eOMReason.comment:
						{
							op_menu_reason_str = "Comment ";
							MyOp.MakeOpMenu_comment(indent);
							break;
						}
					case MyOp.eOMReason.notes:
						{
							op_menu_reason_str = "Note ";
							Keyboard_Off(indent);
							MyOp.MakeOpMenu_notes(indent);
							break;
						}
					case MyOp.eOMReason.drawing:
						{
							op_menu_reason_str = "Drawing ";
							MyOp.MakeOpMenu_drawing(indent);
							break;
						}
					case MyOp.eOMReason.matrix:
						{
							op_menu_reason_str = "Matrix ";
							MyOp.MakeOpMenu_matrix(indent);
							break;
						}
					case MyOp.eOMReason.startup:
						{
							is_startUp = true;
							op_menu_reason_str = "Startup ";
							MyOp.MakeOpMenu_StartUp(indent);
							break;

						}
					case MyOp.eOMReason.none:
					default:
						{
							if (DD__Debug)
							{
								MyDebug.DPrint_eyeCatcher($"{indent}should never get here: {MyOp.DD__OpMenuReason}");
							}
							return false;
						}
				}

				if (isValid(op_menu_reason_str))
				{
					touchAnnotate_Add(indent, "Open OpMenu for " + op_menu_reason_str + prefix);
				}

				// If the builder left OpMenu_List null, no menu is shown and the method returns
				// false.
				if (OpMenu_List != null)
				{
					if (DD__Debug)
					{
						MyDebug.DPrint($"{indent}APP.Drag_BaseToDrag {OpMenu_List.Count}");
					}

					if (!buildOpMenu(indent, fromRightClk, reopening, source_row?.Get_myPage(false), is_startUp, DD__Debug))
					{
						return false;
					}

					// ret is set before the simulated clicks below, so an exception inside them is
					// logged by the catch and the method still returns true.
					ret = true;

					MyRowStk rs;
					// Simulates clicks on entries of the fresh menu so the matching submenus start
					// open; the full variants, notes, drawing and startup get none. Only comment
					// also makes its entry current, and matrix marks the rows-by-columns entry as
					// the current button with a touch-up.
					switch (MyOp.DD__OpMenuReason)
					{
						case MyOp.eOMReason.row:
							{
								rs = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Equation_row);
								MyOp.onClk_eq_row(indent, rs, DD__TT_OpMenu);
								break;
							}
						case MyOp.eOMReason.cell_lt:
							{
								rs = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Equation_lt);
								MyOp.onClk_eq_cell_lt(indent, rs, DD__TT_OpMenu);
								break;
							}
						case MyOp.eOMReason.cell_rt:
							{
								rs = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Equation_rt);
								MyOp.onClk_eq_cell_rt(indent, rs, DD__TT_OpMenu);
								break;
							}
						case MyOp.eOMReason.comment:
							{
								rs = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Comment);
								MyOp.onClk_comment(indent, rs, DD__TT_OpMenu);
								DD__TT_OpMenu.setCurrentRS(indent, rs);
								break;
							}
						case MyOp.eOMReason.selection:
						{
							rs = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Insert);
							MyOp.onClk_oper(indent, rs, DD__TT_OpMenu);

							rs = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Equation);
							MyOp.onClk_eq(indent, rs, DD__TT_OpMenu);

							// note: no setCurrentRS when we just opened BecauseClk
							break;
						}
						case MyOp.eOMReason.selection_key:
						{
							rs = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Equation);
							MyOp.onClk_eq(indent, rs, DD__TT_OpMenu);

							// note: no setCurrentRS when we just opened BecauseClk
							break;
						}
						case MyOp.eOMReason.matrix:
							{
								rs = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Matrix_Brackets);
								MyOp.onClk_oper(indent, rs, DD__TT_OpMenu);

								rs = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Matrix_RxC);
								MyOp.onClk_oper(indent, rs, DD__TT_OpMenu);
								DD__TT_OpMenu.setup_CurrentButton(indent, rs, MyOp.eTouchType.touchUp);

								rs = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Matrix_Left);
								MyOp.onClk_oper(indent, rs, DD__TT_OpMenu);

								rs = DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Matrix_Right);
								MyOp.onClk_oper(indent, rs, DD__TT_OpMenu);
								break;
							}
					}
				}
				else
				{
					if (DD__Debug)
					{
						MyDebug.DPrint($"{indent}APP.Drag_BaseToDrag is null");
					}
				}
			}
			catch (Exception e)
			{
				// Exceptions are only dumped, not rethrown, so the caller sees false unless ret
				// was already set.
				DebugStuff.Global.DumpException_no_Assert(e);
			}

			// After a successful open with a dialog, an active keyboard index (anything but -1) is
			// saved on the dialog as KeyboardToPop, and the keyboard is hidden.
			if (ret)
			{
				// this code causes problems when not openning an OpMenu for a no-selection problem.
				//
				if (DD__OpMenu_Diag != null)
				{
					if (MyKeyboard.CurKybrd_Index != -1)
					{
						DD__OpMenu_Diag.KeyboardToPop = MyKeyboard.CurKybrd_Index;
						Keyboard_Off(indent);
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// we expect only the menu item Tap/Menu interaction to come here. 
		/// </summary>
		private static bool DD__DoPaste(string indent, bool fromPasteMenu, bool deleteSource, bool redLineSource, out bool pasted_textBox, bool shifted, bool ctrlDown)
		{
			// Must run on the main thread. The paste itself is done by Paste_At, which also sets
			// pasted_textBox.
			MyDebug.DoAssert(InMainThread, $"Only do this from sync'd thread. Not from an Event");

			if (DD__Debug)
			{
				MyDebug.DPrint($"{indent}pasting into '{DD__Target_Type.ToString()}'      deleteSource {deleteSource}   redLineSource {redLineSource}");
			}

			Paste_At(indent, fromPasteMenu, deleteSource, redLineSource, out pasted_textBox, shifted, ctrlDown);

			// Source handling applies only to a multi-cell selection recorded in
			// DD__Source_SelList; a source recorded any other way is left as is here.
			if (deleteSource || redLineSource)
			{
				if (isValid(DD__Source_SelList))
				{
					if (DD__Debug)
					{
						MyDebug.DPrint($"{indent}Delete or Redline the Selection source ");
					}

					DD__TT_OpMenu?.setSeq_Replaced(indent, true);

					DumpLists(indent, DD__Source_SelList);
					// Loops over array copies of the outer and inner lists, so the loop does not
					// rely on the lists staying unchanged while items are removed.
					foreach (MyLinkedList<MyBase> sel_rxc in DD__Source_SelList.ToArray())
					{
						foreach (MyBase mb in sel_rxc.ToArray())
						{
							// Delete removes each item with RemoveMe(indent, false); red-line
							// keeps the item and only marks it deleted.
							if (deleteSource)
							{
								MyDebug.DPrint($"{indent}       Remove[{DD__Source_SelList.IndexOf(sel_rxc)}]: {mb.namedPtr}");
								mb.RemoveMe(indent, false);
							}
							else
							{
								if (DD__Debug)
								{
									MyDebug.DPrint($"{indent}       RedLine[{DD__Source_SelList.IndexOf(sel_rxc)}]: {mb.namedPtr}");
								}
								mb.setIsDeleted();
							}
						}
					}

					MyForms.Form_Editor.zoomDiagWin_Current(indent);
					// The source row's view stack is relaid out and queued for redraw before
					// DD__Clear resets the drag state.
					DD__Source.theRow?.Get_myView_Stk(false).CalcSizeLayout(indent, eDebug.Turn_Off, false);

					addToDo_RedrawRow(indent, DD__Source.theRow);

					DD__Clear(indent);
				}
			}

			// Runs after every paste, whatever the source handling: the top-level view stack is
			// relaid out and refreshed, then a local autosave runs, and the method always returns
			// true.
			TopLevel_VS?.Get_myView_Stk(false)?.CalcSizeLayout(indent, eDebug.Turn_Off, false);
			addMyToDo(indent, APP.eToDo.eRefreshMB, TopLevel_VS?.Get_myView_Stk(false));

			MyDebug.DPrint($"{indent} APP.getTopmostPageDiag() {getTopmostPageDiag()?.namedPtr}");

			DoAutoSave_Local(indent: indent);

			return true;
		}

        /// <summary>
        /// Takes any value and does nothing.
        /// </summary>
        public static void removeWarning(object NA)
		{
        }

		public  static long getFreeRunClkCurrent()
		{
			return MyClk.CurrentRunTime();
		}

		/// <summary>
		/// True for any non-null, non-empty string, so a string of only spaces counts as valid.
		/// </summary>
		public static bool isValid__(string str)
        {
			if (str != null && str.Equals("")==false)
			{
				return true;
            }
			return false;
        }

		/// <summary>
		/// Marks every item of every inner list deleted by calling the single-list overload once
		/// per list; the indent only labels the list index.
		/// </summary>
		public static void setMBs_Deleted(string indent, MyLinkedList<MyLinkedList<MyBase>> lists)
		{
			if (isValid(lists))
			{
				foreach (MyLinkedList<MyBase> list in lists)
				{
					indent = indent + "[" + lists.IndexOf(list).ToString() + "]: ";
					setMBs_Deleted(indent, list);
				}
			}
		}

		public static void setMBs_Deleted(string indent, MyLinkedList<MyBase> list)
		{
			// A list that fails isValid(list, 1) is skipped. Each item of any other list is marked
			// deleted in place, not removed.
			if (isValid(list, 1))
			{
				foreach (MyBase mb in list)
				{
					mb.setIsDeleted();
				}
			}
		}
		public static void DumpLists(string indent, MyLinkedList<MyLinkedList<MyBase>> lists)
		{
		}
        public static void DumpList(string indent, MyLinkedList<MyBase> list)
		{
		}
	} //endclass
} //end namespace EqE_App
