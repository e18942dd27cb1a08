/*
 * Copies the current editor selection into the application's clipboard fields as XML, and sets,
 * reapplies or clears colors, font colors and highlights on cells, rows, comments and drawings.
 * CopySelOrCellOrCmt picks its source in a fixed priority order: a contiguous in-cell selection, a
 * list of selected rows, a left or right cell, a drawing row, an equation row, and finally
 * whichever row, comment or drawing is current. The coloring methods store one of five color flags
 * in each object's _myAttr. The ReColor* methods read those flags back and reapply them with
 * from_recolor set to true, so ColorCell skips its undo snapshot on that path. The highlight and
 * clear methods walk the page's selections and record undo state through Page_UndoXmlList_Append.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;

using DebugStuff;
using static DebugStuff.Global;
using MathNet.Numerics.LinearAlgebra.Factorization;
namespace EqE_App
{
	public partial class MyForms
	{
		public partial class Form_Editor : MyForms.MyFormType
		{
			/// <summary>
			/// Returns the copied XML. It returns null when there is no page, when the selection is
			/// not contiguous, or when nothing copyable is found. It returns "" when a drawing row
			/// copy is only queued. ascii is filled only on the in-cell path, and only when the XML
			/// parses. fromCtrl_C records the copy source in a new OpMenuSequence.
			/// </summary>
			public static string CopySelOrCellOrCmt(string indent, out string ascii, bool ClrSelection = true, bool fromCtrl_C = false)
			{
				ascii = "";
				// ClipBoard_xml is cleared up front, so an early return (for example a
				// non-contiguous selection) leaves it empty rather than stale.
				APP.ClipBoard_xml = "";
				MyPage topmostMyPage = APP.getTopmostMyPage();

				if (topmostMyPage != null)
				{
					// The selection is snapshotted with ToArray, so later selection changes made
					// while building the XML do not affect this loop's input.
					MyBase[] selectedArray_Cell_first = topmostMyPage.SelectedArray_Cell_first?.ToArray();

					if (APP.isValid(selectedArray_Cell_first))
					{
						// Copying needs one contiguous run. Otherwise the selection state is
						// dumped to debug output, the user is told, and null is returned with the
						// clipboard already cleared.
						if (!topmostMyPage.verifyContiguousSelects(indent))
						{
							topmostMyPage.DumpAll(indent + "bad sel: ");

							MyForms.OpenMsgBox_OKBut(indent, new string[] {
								"Multiple Selections Found.",
								"Please use one",
								"contiguous selection."
								}, null);
							return null;
						}

						// The container of the first selected element supplies the context for the
						// XML. A multi-line text field is skipped over so that its own parent is
						// used instead.
						MyBase myBase = selectedArray_Cell_first[0]._myParent;
						if (myBase is MyMultiLineTF)
						{
							myBase = myBase._myParent;
						}

						string text = "";
						if (myBase != null)
						{
							text = GetXmlForSelectedMBs(indent, ClrSelection, myBase, selectedArray_Cell_first);

							if (fromCtrl_C)
							{
								APP.ClipBoard_xml__Seq = new OpMenuSequence();
								APP.ClipBoard_xml__Seq.seqSourceMB = selectedArray_Cell_first[0];
							}

							// Building the ASCII form is best effort. The XML is wrapped in an
							// mrow and parsed first. A parse failure is turned into a removed
							// warning, leaving ascii as "", and the XML copy still proceeds.
							try
							{
								var rootNode = ML.MakeFromXml(indent, ML.mrow(text, ""));
								if (rootNode != null)
								{
									ascii = MyBase.ASCII_Math_str(indent, ML.mrow(text, ""));
								}
							}
							catch(Exception xcp)
							{
								APP.removeWarning(xcp);
							}
						}

						// don't need.... that is for the important line notes that the autograder leaves, which we will not be doing
						text = ML.RemoveElement(indent, text, "my_row_note");

						// Row notes are stripped before this wrap. When no container was found,
						// text is "" here, so an empty mrow wrapper is stored.
						APP.ClipBoard_xml = ML.mrow_wrapper(text, "");


						bool newEQ = false;
						MyStack rootNode2 = (MyStack)ML.MakeFromXml(indent, APP.ClipBoard_xml, false, null, ref newEQ);


						MyDebug.DPrint(sprintf("{0}ClipBoard_xml: {1}", indent, APP.ClipBoard_xml));

						return text;
					}
					else if (APP.isValid(APP.Selected_Row_List, 1))
					{
						// Each selected row is serialized according to its type with colors off
						// and wrapped by ML.obj, then the results are concatenated. Rows of any
						// other type, or rows that give empty XML, are skipped.
						string cxml = "";
						foreach (MyBase row in APP.Selected_Row_List.ToArray())
						{
							string s = null;
							if (row is MyEqRow)
							{
								MyDebug.DPrint(sprintf("{0}{1}  copy the MyEqRow    {2}", indent, row.namedPtr, row.ASCII_Math));
								s = ML.getXml(indent, row as MyEqRow, false, false, false, false);
							}
							else if (row is MyCell)
							{
								MyDebug.DPrint(sprintf("{0}{1}  copy the MyCell     ", indent, row.namedPtr));
								s = ML.getXml(indent, row as MyCell, ML.kNoColors, false, false, false, false);
							}
							else if (row is MyEqRowCmt)
							{
								MyDebug.DPrint(sprintf("{0}{1}  copy the MyEqRowCmt ", indent, row.namedPtr));
								s = ML.getXml(indent, row as MyEqRowCmt, ML.kNoColors, false, false, false, false);
							}
							else if (row is MyEqRowDrw)
							{
								MyDebug.DPrint(sprintf("{0}{1}  copy the MyEqRowDrw ", indent, row.namedPtr));
								s = ML.getXml(indent, row as MyEqRowDrw, ML.kNoColors, false, false, false, false);
							}
							else if (row is MyDrawing)
							{
								MyDebug.DPrint(sprintf("{0}{1}  copy the MyDrawing  ", indent, row.namedPtr));
								s = ML.getXml(indent, row as MyDrawing, ML.kNoColors, false, false, false, false);
							}

							if (APP.isValid(s))
							{
								cxml += ML.obj(s);
							}
						}

						if (APP.isValid(cxml))
						{
							// The multi-row clipboard is set only when some row produced XML. cxml
							// is returned even when it is "".
							APP.set_ClipBoard_multiRow_xml(indent, ML.list(cxml));
						}
						return cxml;
					}
					else if (APP.isValid(APP.Selected_Cell))
					{
						// Only left and right cells are copied here. Any other selected cell, such
						// as a balance cell, falls through to the drawing and row checks below.
						if (APP.Selected_Cell.isLeftCell || APP.Selected_Cell.isRightCell)
						{
							MyCell selected_Cell = APP.Selected_Cell;

							MyDebug.DPrint(sprintf("{0}{1}  copy the cell ", indent, selected_Cell.namedPtr));

							// for backward compatability, only send the cell xml
							string xml = MyAttrs.stripColors(ML.getXml_InnerXml_w_colors(indent, selected_Cell), true);

							// don't need.... that is for the important line notes that the autograder leaves, which we will not be doing
							xml = ML.RemoveElement(indent, xml, "my_row_note");

							// The cell XML is stored without an mrow wrapper, with colors and row
							// notes removed.
							APP.ClipBoard_xml = xml;

							if (fromCtrl_C)
							{
								APP.ClipBoard_xml__Seq = new OpMenuSequence();
								// The sequence source here is the cell's child node, whereas the
								// in-cell path uses the first selected element.
								APP.ClipBoard_xml__Seq.seqSourceMB = selected_Cell.GetChild_myNode();
							}

							return xml;
						}
					}

					// For a drawing row, selected shapes are copied at once, together with their
					// points. With no shapes selected, the whole-row copy and a refresh are queued
					// as to-dos, and "" is returned because nothing has been copied yet.
					if (APP.isValid(APP.Selected_EqRowDrw))
					{
						MyEqRowDrw selected = APP.Selected_EqRowDrw;
						MyDrawing selected_Drawing = APP.Selected_Drawing;

						// The shape check uses APP.Selected_Drawing, which is read separately from
						// the selected drawing row.
						if (selected_Drawing.Selected_Shapes.Count > 0)
						{
							APP.ClipBoard_Shapes_xml = getXmlForShapes(indent, out MyLinkedList<MyPoint> pts);
							APP.ClipBoard_Shapes_pts = pts;

							MyDebug.DPrint(sprintf("{0}{1}  copy {2} shapes ", indent, selected_Drawing.namedPtr, pts.Count));
						}
						else
						{
							MyDebug.DPrint(sprintf("{0}{1}  copy the cell ", indent, selected_Drawing.namedPtr));

							APP.addMyToDo(indent, APP.eToDo.eCopyRow2Clipboard, APP.Selected_EqRowDrw);
							APP.addMyToDo(indent, APP.eToDo.eRefreshMB, APP.Selected_EqRowDrw);
						}
						return "";
					}
					else if (APP.isValid(APP.Selected_EqRow))
					{
						// The selected cell is cleared so the whole equation row is copied rather
						// than one of its cells.
						APP.setSelected_Cell(indent, null);
						MyEqRow selected = APP.Selected_EqRow;
						MyDebug.DPrint(sprintf("{0}{1}  copy the eqrow ", indent, selected.namedPtr));

						string xml = ML.getXml(indent, selected, false);

						// The flag passed is the op menu's insert-into-comment state. It is false
						// when no op menu exists.
						APP.setClipBoard_eqRow_xml(indent, APP.DD__TT_OpMenu != null ? APP.DD__TT_OpMenu.isTT_InsertRowIntoCmt : false, xml);

						return xml;
					}
					else
					{
						string xml = null;
						MyDebug.DPrint(sprintf("{0}nothing selected copy the row or cell", indent));
						// This is the fallback when no row, cell or drawing row is selected. If
						// nothing is current either, control reaches the final return null.
						MyBase selected = APP.getSelected_Row_Cmt_Or_Drawing();
						if (selected != null)
						{
							APP.setSelected_Cell(indent, null);
							if (selected is MyEqRow)
							{
								MyEqRow ctl_ = selected as MyEqRow;
								MyDebug.DPrint(sprintf("{0}{1}  copy the eqrow ", indent, ctl_.namedPtr));

								xml = ML.getXml(indent, ctl_, false);
								APP.setClipBoard_eqRow_xml(indent, APP.DD__TT_OpMenu != null ? APP.DD__TT_OpMenu.isTT_InsertRowIntoCmt : false, xml);

							}
							else if (selected is MyEqRowCmt)
							{
								MyEqRowCmt ctl_ = selected as MyEqRowCmt;
								MyDebug.DPrint(sprintf("{0}{1}  copy the row", indent, ctl_.namedPtr));
								xml = ML.getXml(indent, ctl_, ML.kNoColors);
								APP.setClipBoard_Cmt_xml(
									indent, APP.DD__TT_OpMenu != null ? APP.DD__TT_OpMenu.isTT_InsertRowIntoCmt : false,
									xml,
									""
									);
							}
							else if (selected is MyDrawing || selected is MyEqRowDrw)
							{
								// A drawing row is unwrapped to its drawing, so both cases share
								// the selected-shapes check below.
								MyDrawing ctl_;
								if (selected is MyEqRowDrw)
								{
									ctl_ = (selected as MyEqRowDrw).GetChild_myDrawing();
								}
								else
								{
									ctl_ = selected as MyDrawing;
								}

								if (ctl_.Selected_Shapes.Count > 0)
								{
									APP.ClipBoard_Shapes_xml = getXmlForShapes(indent, out var pts);
									APP.ClipBoard_Shapes_pts = pts;
									xml = APP.ClipBoard_Shapes_xml;
								}
								else
								{
									MyDebug.DPrint(sprintf("{0}{1}  copy the drawing", indent, ctl_.namedPtr));

									APP.ClipBoard_Drawing_xml = ML.getXml(indent, ctl_, ML.kNoColors);
									xml = APP.ClipBoard_Drawing_xml;
								}

								// Both the drawing and the page are refreshed so the copied state
								// is redrawn.
								APP.RefreshMe(indent, APP.Selected_Drawing);
								APP.RefreshMe(indent, topmostMyPage);
							}

							return xml;
						}
					}
				}
				else
				{
					MyDebug.DPrint(sprintf("{0}no page", indent));
				}

				// This is reached when there is no page, or when a page exists but no branch found
				// anything to copy.
				return null;
			}

			/// <summary>
			/// Copies a whole row according to its type, without reading or changing the selection.
			/// A bare drawing is first promoted to its drawing row. Comment rows store both the row
			/// XML and the comment's inner XML. Equation rows drop colors and row notes. Any other
			/// type goes to ClipBoard_xml.
			/// </summary>
			public static void CopyRow(string indent, MyBase selected)
			{
				if (selected == null)
				{
					return;
				}

				if (selected != null)
				{
					MyDebug.DPrint(sprintf("{0}get the xml: ", indent));

					if (selected is MyDrawing)
					{
						selected = selected.Get_myEqRowDrw(false);
					}
					if (selected is MyEqRowDrw)
					{
						APP.ClipBoard_Drawing_xml = ML.getXml(indent, selected, true);
					}
					else if (selected is MyEqRowCmt)
					{
						string cmt_c_xml = ML.getXml_InnerXml(indent, (selected as MyEqRowCmt).Comment);

						APP.setClipBoard_Cmt_xml(
							indent, APP.DD__TT_OpMenu != null ? APP.DD__TT_OpMenu.isTT_InsertRowIntoCmt : false,
							ML.getXml(indent, selected, true),
							cmt_c_xml);
					}
					else if (selected is MyEqRow)
					{
						string xml = ML.getXml(indent, selected, ML.kNoColors);
						xml = ML.RemoveElement(indent, xml, "my_row_note");
						APP.setClipBoard_eqRow_xml(indent, APP.DD__TT_OpMenu != null ? APP.DD__TT_OpMenu.isTT_InsertRowIntoCmt : false, xml);
					}
					else
					{
						APP.ClipBoard_xml = ML.getXml(indent, selected, true);
					}
					// This prints ClipBoard_xml whichever clipboard field the branch above
					// actually set.
					MyDebug.DPrint(sprintf("{0}ClipBoard_xml: {1}", indent, APP.ClipBoard_xml));
				}
			}

			/// <summary>
			/// Sets the font color on the current selection. Page selections are used first. If
			/// there are none, text-box shapes are used; otherwise a cell, comment or equation row
			/// is marked selected, and a second getSelections collects it. For a right cell,
			/// highlights in its row note take precedence over the cell itself.
			/// </summary>
			public static void ColorFont(string indent, int color_num)
			{
				MyPage page = APP.getTopmostMyPage();

				if (page != null)
				{
					MyLinkedList<MyBase> selected_labels = null;
					MyLinkedList<MyLinkedList<MyBase>> listOfCells = new MyLinkedList<MyLinkedList<MyBase>>("");

					page.getSelections(indent, listOfCells, ref selected_labels, true, true);

					if (!APP.isValid(listOfCells))
					{
						// When a shape selection list exists, this returns after the loop, whether
						// or not any of the shapes were text boxes.
						if (APP.Selected_Shapes != null)
						{
							foreach (MyDrawnShape drwShape in APP.Selected_Shapes)
							{
								if (drwShape.myShape == MyBase.eDrawMode_Shape.eTextBox)
								{
									drwShape.setFontColor_recur(indent, color_num);
								}
							}

							APP.RefreshMe(indent, page?.Get_myView_Stk(false));
							return;
						}
						else
						{
							MyBase sel_ = APP.Selected_Cell;
							if (sel_ != null)
							{
								// A balance cell is not colored. Setting sel_ to null lets the
								// comment and equation-row fallbacks below run instead.
								if (APP.Selected_Cell.isBalanceCell)
								{
									sel_ = null;
								}
								else
								{
									bool didOne = false;

									if (APP.Selected_Cell.isRightCell)
									{
										//
										// for highlight color selection
										//
										var rowNotedList = new MyLinkedList<MyLinkedList<MyBase>>("");

										// A right cell's row note is searched for highlighted
										// parts. When some are found, they become the target list
										// and the cell itself is not selected.
										APP.Selected_Cell.GetChild_myRowNote()?.getSelections(indent, rowNotedList, ref selected_labels, false, false);

										if (APP.isValid(rowNotedList))
										{
											// there were highlights in the Row_Note
											didOne = true;
											listOfCells = rowNotedList;
										}
									}

									//
									// vs Font color selection
									//

									if (!didOne)
									{
										(sel_ as MyCell).DoSetSelected_Recur(indent, MyBase.eSelectType.selected);
										(sel_ as MyCell).Get_myRowNote(false)?.ForceClrIsSelected_recur(indent);
									}

								}
							}

							// Falls back to the selected comment row, and then to the selected
							// equation row.
							if (sel_ == null)
							{
								sel_ = APP.Selected_EqRowCmt;
								if (sel_ != null)
								{
									(sel_ as MyEqRowCmt).DoSetSelected_Recur(indent, MyBase.eSelectType.selected);
								}
							}

							// For an equation row, both cells are selected, while the balance and
							// the row note are force-cleared so they keep their font color.
							if (sel_ == null)
							{
								sel_ = APP.Selected_EqRow;
								if (sel_ != null)
								{
									(sel_ as MyEqRow).LeftCell.DoSetSelected_Recur(indent, MyBase.eSelectType.selected);
									(sel_ as MyEqRow).RightCell.DoSetSelected_Recur(indent, MyBase.eSelectType.selected);

									(sel_ as MyEqRow).Balance.ForceClrIsSelected_recur(indent);
									(sel_ as MyEqRow).RightCell.Get_myRowNote(false)?.ForceClrIsSelected_recur(indent);

								}
							}

							//
							// establish the Color_Selection that we will set the font in ...
							//
							page.getSelections(indent, listOfCells, ref selected_labels, true, true);
						}
					}
					//
					// Color the font
					//		Setting The Font Color
					//
					if (APP.isValid(listOfCells))
					{
						//
						// set the Color_Selection colors in the Font
						//
						foreach (MyLinkedList<MyBase> row in listOfCells.ToArray())
						{
							MyDebug.DPrint(sprintf("{0}: {1}", indent, row.namedPtr));

							foreach (MyBase b in row.ToArray())
							{
								MyDebug.DPrint(sprintf("{0}: {1}", indent, b.namedPtr));
								b.setFontColor_recur(indent, color_num);
							}
						}

						// The view stack is refreshed only after every selected item has been
						// recolored.
						APP.RefreshMe(indent, page?.Get_myView_Stk(false));
					}
					else
					{
						// This message appears when both the page selections and every fallback
						// produced nothing.
						APP.SendMsgBox_OK(indent, "Nothing selected for font to color");
					}
				}
			}

			/// <summary>
			/// Walks a stack depth first and sets highlights to true at the first highlighted node
			/// it finds. The flag is never reset to false, so the caller must initialize it. The
			/// return exits only the current level. Children that are neither nodes nor stacks add
			/// nothing.
			/// </summary>
			private static void hasHighlights_recur(string indent, MyBase mb, ref bool highlights)
			{
				if (mb is MyStack)
				{
					foreach (MyBase child in mb.ChildListToArray())
					{
						if (child is MyNode)
						{
							if ((child as MyNode).isHighlight)
							{
								highlights = true;
								return;
							}
						}
						else
						{
							hasHighlights_recur(indent + "   ", child, ref highlights);
						}
					}
				}
			}

			/// <summary>
			/// Force-clears colors recursively on each item of a snapshot of the list. An empty or
			/// invalid list does nothing.
			/// </summary>
			public static void ClearColorSelection(string indent, MyLinkedList<MyBase> list)
			{
				if (APP.isValid(list, 1))
				{
					MyForEach<MyBase> it = new MyForEach<MyBase>(list.ToArray());
					while (it.inRange)
					{
						it.current.ForceClrColors_recur(indent);
						it.next();
					}
				}
			}

			/// <summary>
			/// Only color 6 has an effect. Inside a non-empty drawing, the first child of each text
			/// box toggles its selection array. Elsewhere, each selected object is unselected,
			/// uncopied and marked highlighted. An undo entry is appended whenever a page is found,
			/// even if nothing changed.
			/// </summary>
			public static void ColorSelection(string indent, MyBase selectedCell, int color)
			{
				if (selectedCell == null)
				{
					return;
				}

				selectedCell.Get_Parents(indent, out MyPage page, out MySection section, out MyEqRow row);

				if (selectedCell is MyDrawing && (selectedCell as MyDrawing).Count > 0)
				{
					foreach (MyBase child in (selectedCell as MyDrawing).ChildListToArray())
					{
						if (child is MyDrawnShape && (child as MyDrawnShape).myShape == MyBase.eDrawMode_Shape.eTextBox)
						{
							if (color == 6)
							{
								child.ChildFirst()?.ChgSelectArray_recur(indent);
							}
						}	
					}
				}
				else
				{
					// Highlighting needs the cell to sit inside a row, a section and a page.
					// Otherwise only the undo append below runs.
					if (row != null && section != null && page != null)
					{
						if (APP.DD__haveSelections(indent, out var _selLst, page))
						{
							foreach (var line in _selLst.ToArray())
							{
								foreach (MyBase obj in line.ToArray())
								{
									if (color == 6)
									{
										obj.clrIsSelected();
										obj.clrIsCopied();
										obj.setIsHighlight();
									}
								}
							}
						}
					}
				}
				page?.Page_UndoXmlList_Append(indent);
			}

			/// <summary>
			/// Clears highlight and selection flags on each selected object. With no selections on
			/// the page, the whole row is force-cleared instead. The undo entry is appended only
			/// when the row, section and page were all found.
			/// </summary>
			public static void ClearHighlights(string indent, MyBase selectedCell)
			{
				if (selectedCell == null)
				{
					return;
				}

				selectedCell.Get_Parents(indent, out MyPage page, out MySection section, out MyEqRow row);

				if (row != null && section != null && page != null)
				{
					if (APP.DD__haveSelections(indent, out var _selLst, page))
					{
						foreach (var line in _selLst.ToArray())
						{
							foreach (MyBase obj in line.ToArray())
							{
								obj.clrIsHighlight();
								obj.clrIsSelected();
							}
						}
					}
					else
					{
						row.ForceClrIsSelected_recur(indent);
						row.ForceClrIsHighlighted_recur(indent);
					}

					page?.Page_UndoXmlList_Append(indent);
				}
			}

			/// <summary>
			/// Unlike the other methods here, this one appends the undo entry before clearing. The
			/// clearing covers the entire row recursively.
			/// </summary>
			public static void ClearColorsMB(string indent, MyBase mb, int color)
			{
				if (mb == null)
				{
					return;
				}

				mb.Get_Parents(indent, out MyPage page, out MySection section, out MyEqRow row);

				// this will clear the colors and highlights of an entire row, includign ROW_NOTE
				if (row != null && section != null && page != null)
				{
					page?.Page_UndoXmlList_Append(indent);

					row.ForceClrIsSelected_recur(indent);
					row.ForceClrIsHighlighted_recur(indent);
				}
			}

			/// <summary>
			/// Sets one of the five color flags on the label. Other values, such as 0 or 6, leave
			/// it unchanged. Unlike ColorCell, no refresh and no undo entry happen here.
			/// </summary>
			public static void ColorLabel(string indent, MyBase selectedCell, int color, bool skipSave, bool from_recolor)
			{
				if (selectedCell == null)
				{
					return;
				}

				switch (color)
				{
					case 1:
						selectedCell._myAttr.setColor_1();
						break;
					case 2:
						selectedCell._myAttr.setColor_2();
						break;
					case 3:
						selectedCell._myAttr.setColor_3();
						break;
					case 4:
						selectedCell._myAttr.setColor_4();
						break;
					case 5:
						selectedCell._myAttr.setColor_5();
						break;
				}
			}

			/// <summary>
			/// Sets the color on the cell and on its row button, when the cell has one, then syncs
			/// a MyCell's row note from the cell's attributes. The undo entry is appended only for
			/// direct user coloring (from_recolor false). The view stack is refreshed in every
			/// non-null case.
			/// </summary>
			public static void ColorCell(string indent, MyBase selectedCell, int color, bool skipSave, bool from_recolor)
			{
				if (selectedCell == null)
				{
					return;
				}

				switch (color)
				{
					case 1:
						selectedCell._myAttr.setColor_1();
						selectedCell.GetChild_myRowButton()?._myAttr.setColor_1();
						break;
					case 2:
						selectedCell._myAttr.setColor_2();
						selectedCell.GetChild_myRowButton()?._myAttr.setColor_2();
						break;
					case 3:
						selectedCell._myAttr.setColor_3();
						selectedCell.GetChild_myRowButton()?._myAttr.setColor_3();
						break;
					case 4:
						selectedCell._myAttr.setColor_4();
						selectedCell.GetChild_myRowButton()?._myAttr.setColor_4();
						break;
					case 5:
						selectedCell._myAttr.setColor_5();
						selectedCell.GetChild_myRowButton()?._myAttr.setColor_5();
						break;
				}

				// when done in a a MyEqRow class, we let that class ReColorRow() do this work directly
				//		perhaps we should only do at at the eqrow level
				if (selectedCell is MyCell)
				{
					(selectedCell as MyCell).GetChild_myRowNote()?.setRowNoteColors(indent, selectedCell._myAttr);
				}

				if (!from_recolor)
				{
					// Only the page is used from this lookup, as the place that receives the undo
					// entry.
					selectedCell.Get_Parents(indent, out MyEqRowCmt irow_cmt, out MyComment irow_cmt_cmnt, out MyEqRow irow, out MyPage ipage);

					ipage?.Page_UndoXmlList_Append(indent);
				}
				APP.RefreshMe(indent, selectedCell.Get_myView_Stk(false));
			}

			/// <summary>
			/// Reapplies the first color flag that is set, checking in order 1 to 5, through
			/// ColorCell with from_recolor true, so no undo entry is added. With no flag set, only
			/// the row-note sync below runs.
			/// </summary>
			public static void ReColorCell(string indent, MyBase selectedCell)
			{
				if (selectedCell == null)
				{
					return;
				}

				bool skipSave = true;

				if (selectedCell._myAttr.isColor_1)
				{
					Form_Editor.ColorCell(indent, selectedCell, 1, skipSave, true);
				}
				else if (selectedCell._myAttr.isColor_2)
				{
					Form_Editor.ColorCell(indent, selectedCell, 2, skipSave, true);
				}
				else if (selectedCell._myAttr.isColor_3)
				{
					Form_Editor.ColorCell(indent, selectedCell, 3, skipSave, true);
				}
				else if (selectedCell._myAttr.isColor_4)
				{
					Form_Editor.ColorCell(indent, selectedCell, 4, skipSave, true);
				}
				else if (selectedCell._myAttr.isColor_5)
				{
					Form_Editor.ColorCell(indent, selectedCell, 5, skipSave, true);
				}

				// when done in a a MyEqRow class, we let that class ReColorRow() do this work directly
				//		perhaps we should only do at at the eqrow level
				if (selectedCell is MyCell)
				{
					(selectedCell as MyCell).GetChild_myRowNote()?.setRowNoteColors(indent, selectedCell._myAttr);
				}
			}

			/// <summary>
			/// The label takes the left cell's color, the right cell is recolored, and the row note
			/// is synced. ColorRow is called only when both cells share a color. For example, left
			/// 2 and right 2 call ColorRow with 2, while left 2 and right 3 call nothing.
			/// </summary>
			public static void ReColorRow(string indent, MyEqRow row)
			{
				if (row == null)
				{
					return;
				}

				bool skipSave = true;

				if (row.LeftCell._myAttr.isColor_1)
				{
					Form_Editor.ColorLabel(indent, row.Label, 1, skipSave, true);
				}
				else if (row.LeftCell._myAttr.isColor_2)
				{
					Form_Editor.ColorLabel(indent, row.Label, 2, skipSave, true);
				}
				else if (row.LeftCell._myAttr.isColor_3)
				{
					Form_Editor.ColorLabel(indent, row.Label, 3, skipSave, true);
				}
				else if (row.LeftCell._myAttr.isColor_4)
				{
					Form_Editor.ColorLabel(indent, row.Label, 4, skipSave, true);
				}
				else if (row.LeftCell._myAttr.isColor_5)
				{
					Form_Editor.ColorLabel(indent, row.Label, 5, skipSave, true);
				}

				if (row.RightCell._myAttr.isColor_1)
				{
					Form_Editor.ColorCell(indent, row.RightCell, 1, skipSave, true);
				}
				else if (row.RightCell._myAttr.isColor_2)
				{
					Form_Editor.ColorCell(indent, row.RightCell, 2, skipSave, true);
				}
				else if (row.RightCell._myAttr.isColor_3)
				{
					Form_Editor.ColorCell(indent, row.RightCell, 3, skipSave, true);
				}
				else if (row.RightCell._myAttr.isColor_4)
				{
					Form_Editor.ColorCell(indent, row.RightCell, 4, skipSave, true);
				}
				else if (row.RightCell._myAttr.isColor_5)
				{
					Form_Editor.ColorCell(indent, row.RightCell, 5, skipSave, true);
				}

				// the only object that will color a row is the EqRow, so
				//	the row_button color is set above by the calls ColorCell
				//		but we don't call colorRow
				//		row_button so don't have to call ColorRow .. but is ok

				// need to color the MyRowNote if we have one, Row_Note cant get the color another way
				row.RightCell.GetChild_myRowNote()?.setRowNoteColors(indent, row.RightCell._myAttr);

				if (row.LeftCell._myAttr.isColor_1 && row.RightCell._myAttr.isColor_1)
				{
					Form_Editor.ColorRow(indent, row, 1, skipSave, true);
				}
				else if (row.LeftCell._myAttr.isColor_2 && row.RightCell._myAttr.isColor_2)
				{
					Form_Editor.ColorRow(indent, row, 2, skipSave, true);
				}
				else if (row.LeftCell._myAttr.isColor_3 && row.RightCell._myAttr.isColor_3)
				{
					Form_Editor.ColorRow(indent, row, 3, skipSave, true);
				}
				else if (row.LeftCell._myAttr.isColor_4 && row.RightCell._myAttr.isColor_4)
				{
					Form_Editor.ColorRow(indent, row, 4, skipSave, true);
				}
				else if (row.LeftCell._myAttr.isColor_5 && row.RightCell._myAttr.isColor_5)
				{
					Form_Editor.ColorRow(indent, row, 5, skipSave, true);
				}
			}

			/// <summary>
			/// The label takes the comment's first set color, checking in order 1 to 5. With no
			/// flag set on the comment, the label keeps its current color.
			/// </summary>
			public static void ReColorComment(string indent, MyEqRowCmt row)
			{
				if (row == null)
				{
					return;
				}

				// both comment and label are using the same color, so need to select one
				if (row.Comment._myAttr.isColor_1)
				{
					row.Label._myAttr.setColor_1();
                }
				else if (row.Comment._myAttr.isColor_2)
				{
					row.Label._myAttr.setColor_2();
				}
				else if (row.Comment._myAttr.isColor_3)
				{
					row.Label._myAttr.setColor_3();
                }
				else if (row.Comment._myAttr.isColor_4)
				{
					row.Label._myAttr.setColor_4();
                }
				else if (row.Comment._myAttr.isColor_5)
				{
					row.Label._myAttr.setColor_5();
				}
			}
		}
	}
}
