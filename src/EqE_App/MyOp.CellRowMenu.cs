/*
 * Builds the operation menu that opens over an equation cell or row, reading the shared APP.DD__
 * state captured when the menu was triggered. It first picks the source XML from the left cell,
 * the row or the selection, and returns without building anything if the needed XML is missing. It
 * then appends buttons in display order to one list: paste-source buttons, calc, operators,
 * fractions, wrapping, colors, insert options, justify/cursor/do-it and comment rows. Sections
 * depend on whether the reason is selection_key. It then registers that list with
 * APP.DD__setOpMenu_List and resets the IsCopied marks so that the part under the menu is flagged
 * as the source.
 */
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.Integration;

using static DebugStuff.Global;
using static DebugStuff.MyDebug;
using static EqE_App.Entity;


using eOMReason = EqE_App.MyOp.eOMReason;
using eOp = EqE_App.MyOp.eOp;
using eOp_range = EqE_App.MyOp.eOp_range;
using eOp_nav = EqE_App.MyOp.eOp_nav;

namespace EqE_App
{
	public partial class MyOp : MyToolTip
	{
		/// <summary>
		/// Takes no result. Its only effects are the buttons registered through
		/// APP.DD__setOpMenu_List, the static fields it assigns, and the IsCopied flags it changes,
		/// so every APP.DD__ value must already be set by the caller.
		/// </summary>
		public static void MakeOpMenu_cell_or_row(
			string indent,// Are we coming from a Cell menu, or a Row Menu !?
			bool full= false)
		{
			// Only cell_lt counts as a cell menu. Every other reason, including selection_key,
			// goes through the row/selection branch.
			bool isCell = DD__OpMenuReason == eOMReason.cell_lt;

			APP.InsertRowIntoComment = false; // not used, leave this false


			// The decimal digits for calc buttons are reset to the default each time the menu
			// opens, so a previous menu's setting does not carry over.
			calcMode_DecDigits = kDef_DecimalDigits;


			// The indent is used only as a prefix for the debug output below.
			indent += "Cell: ";
			string cellXml_lt = APP.DD__CellXml_lt;
			string cellXml_rt = APP.DD__CellXml_rt;
			MyBase cell_lt = APP.DD__Cell_lt;
			MyBase cell_rt = APP.DD__Cell_rt;
			string rowXml = APP.DD__RowXml;
			ML.mtext(" ");

			string useEqXml;
			string selXml = APP.DD__SelXml;
			if (isCell)
			{
				// A cell menu needs both sides, even though only the left XML becomes useEqXml,
				// because the Equation_rt button is built from cellXml_rt.
				if (!APP.isValid(cellXml_lt) || !APP.isValid(cellXml_rt))
				{
					DPrint(sprintf("{0} cell xml not set, don't open, likely clicked the label" , indent));
					return;
				}
			}
			else if (!APP.isValid(rowXml) && !APP.isValid(selXml))
			{
				DPrint(sprintf("{0} row xml not set, don't open, likely clicked the label" , indent));
				return;
			}
			// Priority is left cell, then row, then selection. For example, a row menu where both
			// rowXml and selXml are valid uses rowXml for every operator button.
			if (isCell)
			{
				useEqXml = cellXml_lt;
			}
			else if (APP.isValid(rowXml))
			{
				useEqXml = rowXml;
			}
			else if (APP.isValid(selXml))
			{
				useEqXml = selXml;
			}
			else
			{
				DPrint(sprintf("{0} row xml not set, don't open, likely clicked the label" , indent));
				return;
			}


			// Every button is appended to rstkList in the order made, which is the menu's display
			// order. RSL is a secondary list passed to each call, and assigning a new List starts
			// a separate one for the buttons that follow.
			MyArrayList<MyRowStk> rstkList = new MyArrayList<MyRowStk>();
			List<MyRowStk> RSL = new List<MyRowStk>();

			DPrint(sprintf("{0} load add/sub/mult.... menu     cell: {1}", indent, APP.DD__Source.Cell?.namedPtr));
			DPrint(sprintf("{0} load add/sub/mult.... menu    eqRow: {1}", indent, APP.DD__Source.EqRow?.namedPtr));
			// Puts the row XML on the clipboard. When no tooltip menu exists, the
			// insert-into-comment flag passed is false.
			APP.setClipBoard_eqRow_xml(indent, APP.DD__TT_OpMenu == null ? false : APP.DD__TT_OpMenu.isTT_InsertRowIntoCmt, ML.my_eqrow(rowXml));

			// cell_rt/_rt may be a constructed cell. RowXml and Selection should be real.
			bool bt = APP.isValid(selXml);
			// bt is reused further down to swap the identity-fraction button for a blank spacer
			// when a selection exists.
			if (bt) // Selection
			{
				MyBase SelFarCell = null;
				// If the selection list is null, SelFarCell stays null and the button's sourceMB
				// is null.
				if (APP.DD__Source_SelList != null)
				{
					if (APP.isValid(APP.DD__Source_SelList)
					&& APP.DD__Source_SelList.Count == 1)
					{
						// With exactly one inner list of more than one cell, the middle index is
						// taken. For 3 cells, iCell = 3 / 2 = 1. A single cell, or more than one
						// inner list, falls through to the last cell of the last list.
						int nCells = APP.DD__Source_SelList.First().Count;
						if (nCells > 1)
						{
							int iCell = nCells / 2;
							SelFarCell = APP.DD__Source_SelList.First().AtIndex(iCell);
						}
					}
					if (SelFarCell == null) // commonly three cells  left op right, get right
					{
						SelFarCell = APP.DD__Source_SelList.Last().Last();
					}
				}
				// This button is built from useEqXml, which is rowXml whenever the row XML is
				// valid, even though a selection exists.
				OpMenuBut_Stuff stuff = makeBut(indent, rstkList, RSL, useEqXml, eOp.Equation, null, // no Font
								eOp_range.first_row, eOp_nav.skip,
								"Selection modified to be pasted",
								mk_strs("Selected terms", "to be pasted", "", "", "", "", "", ""),
								onClk_eq,
								null
								).myObject as OpMenuBut_Stuff;
				// sourceMB records which element the paste is tied to. Here it is the selection
				// cell chosen above.
				stuff.sourceMB = SelFarCell;
			}
			else // no selection, provide full lt/rt selection
			{
				// Without a selection, three paste sources are offered: left side, right side and
				// whole row. Each gets the far-right cursor position as sourceMB, or null when the
				// cell is missing.
				OpMenuBut_Stuff stuff = makeBut_mid(indent, rstkList, RSL, cellXml_lt, eOp.Equation_lt, null, // no Font
								eOp_range.first_row, eOp_nav.skip,
								"From left cell, modified for paste",
								mk_strs("Left side of equation", "to be pasted if selected", "", "", "", "", "", ""),
								onClk_eq_cell_lt,
								null
								).myObject as OpMenuBut_Stuff;
				stuff.sourceMB = cell_lt?.GetCursorFar(indent, eCursorLoc.Right);

				stuff = makeBut_mid(indent, rstkList, RSL, cellXml_rt, eOp.Equation_rt, null, // no Font
								eOp_range.addCol, eOp_nav.skip,
								"From right cell, modified for paste",
								mk_strs("Right side of equation", "to be pasted if selected", "", "", "", "", "", ""),
								onClk_eq_cell_rt,
								null
								).myObject as OpMenuBut_Stuff;
				stuff.sourceMB = cell_rt?.GetCursorFar(indent, eCursorLoc.Right);

				stuff = makeBut(indent, rstkList, RSL, rowXml, eOp.Equation_row, null, // no Font
											eOp_range.next_row, eOp_nav.skip,
								"From row, modified for paste",
								mk_strs("Full row equation", "to be pasted if selected", "", "", "", "", "", ""),
								onClk_eq_row,
								null
								).myObject as OpMenuBut_Stuff;
				// The row button also takes its sourceMB from the right cell, not from the row.
				stuff.sourceMB = cell_rt?.GetCursorFar(indent, eCursorLoc.Right);
			}

			// Calc (calc operators)
			if (DD__OpMenuReason != eOMReason.selection_key)
			{ 
				RSL = new List<MyRowStk>();
				// Calc operator buttons are left out of a menu opened by selection_key.
				setupButtons_calc(indent, rstkList, useEqXml, cell_rt?.GetCursorFar(indent, eCursorLoc.Right));
			}
			// Basic operators, Add , Sub, ()
			if (MyForms.Form_Editor.isCompressedHeader)
			{
				RSL = new List<MyRowStk>();
			}
			else
			{
				RSL = new List<MyRowStk>();
			}
			// Minus and Plus share one RSL list. A later RSL assignment starts a new one.
			makeBut_sm(indent, rstkList, RSL, useEqXml, eOp.Sub, Minus, eOp_range.next_row, eOp_nav.none,
				mk_strs("Insert Minus sign", "on Left side.", "", "", "", "", "", ""),
				onClk_oper,
				onArrow_oper
				);
			makeBut_sm(indent, rstkList, RSL, useEqXml, eOp.Add, Plus, eOp_range.addCol, eOp_nav.none,
				mk_strs("Insert Plus sign", "on Left side.", "", "", "", "", "", ""),
				onClk_oper,
				onArrow_oper
				);
			RSL = new List<MyRowStk>();

			// byRS is shared by the parentheses, brackets and braces buttons, although brackets
			// and braces are added further down among other buttons.
			List<MyRowStk> byRS = new List<MyRowStk>();

			makeBut_sm(indent, rstkList, byRS, useEqXml, eOp.WithParens, AddParens, eOp_range.addCol, eOp_nav.first,
					mk_strs("Wrap selected terms or ", "sides with parentheses.", "", "", "", "", "", ""),
					onClk_oper,
					onArrow_oper
					);
			// rstkList.Last() is the parentheses button just added, so the help string attaches to
			// it.
			rstkList.Last().MyHelpString = "These modify the Equation(s) above    "; // So the back colored fill goes all the way to the right Marg.

			RSL = new List<MyRowStk>();
			makeBut_sm(indent, rstkList, RSL, useEqXml, eOp.Frac_1_over, Divide, eOp_range.addCol, eOp_nav.none,
				mk_strs("Create a fraction with ", "one over the selected", "terms or side cell.", "", "", "", "", ""),
				onClk_two_click,
				onArrow_oper
				);

			if (bt)
			{
				// With a selection, a bordered no-op spacer holds the place where the
				// identity-fraction button otherwise sits.
				makeBut_sm(indent, rstkList, RSL, useEqXml, eOp.Empty_doNothing, Space, eOp_range.addCol, eOp_nav.none,
					mk_strs("", "", "", "", "", "", "", ""),
					onClk_doNothing,
					null
					).setBorderType(
						eBorderType.LeftRight,
						eBorderType.none,
						eBorderType.none,
						eBorderType.none
						);
			}
			else
			{
				makeBut_sm(indent, rstkList, RSL, useEqXml, eOp.Frac_ones, Entity.FracOnes, eOp_range.addCol, eOp_nav.none,
					mk_strs("Create an Identity fraction", "with Left and Right sides", "as numerator and denominator.", "Repeat Click to flip or turn off.", "", "", "", ""),
					onClk_two_click,
					onArrow_oper
					);
			}

			// RSL3 is used only for Sqrt and Square.
			List<MyRowStk> RSL3 = new List<MyRowStk>();

			makeBut_sm(indent, rstkList, RSL3, useEqXml, eOp.Sqrt, Sqrt, eOp_range.addCol, eOp_nav.none,
				mk_strs("Square Root the ", "selected equations.", "", "", "", "", "", ""),
				onClk_oper,
				onArrow_oper
				);
			makeBut_sm(indent, rstkList, RSL3, useEqXml, eOp.Square, Squared, eOp_range.addCol, eOp_nav.last,
				mk_strs("Square the", "selected equations.", "", "", "", "", "", ""),
				onClk_oper,
				onArrow_oper
				);


			RSL = new List<MyRowStk>();
			makeBut_sm(indent, rstkList, RSL, useEqXml, eOp.AddRight, Entity.Plus, eOp_range.addCol, eOp_nav.none,
				mk_strs("Insert Plus sign", "on Right side.", "", "", "", "", "", ""),
				onClk_oper,
				onArrow_oper
				);


			makeBut_sm(indent, rstkList, byRS, useEqXml, eOp.WithBrackets, Entity.AddBrackets, eOp_range.next_row, eOp_nav.none,
				mk_strs("Wrap selected terms or ", "sides with brackets.", "", "", "", "", "", ""),
				onClk_oper,
				onArrow_oper
				);
			// Braces is the only wrapping button that also passes an Enter handler (onEnter_oper).
			makeBut_sm(indent, rstkList, byRS, useEqXml, eOp.WithBraces, Entity.AddBraces, eOp_range.addCol, eOp_nav.none,
				mk_strs("Wrap selected terms or ", "sides with braces.", "", "", "", "", "", ""),
				onClk_oper,
				onArrow_oper,
				onEnter_oper
				);

			makeBut_sm(indent, rstkList, RSL, useEqXml, eOp.PlusMinus, Entity.PlusMinus, eOp_range.addCol, eOp_nav.none,
					mk_strs("Insert Plus-Minus sign", "on the Left side.", "", "", "", "", "", ""),
					onClk_oper,
					onArrow_oper
					);
			RSL = new List<MyRowStk>();
			makeBut_sm(indent, rstkList, RSL, useEqXml, eOp.Frac_overBox, Entity.FracOver, eOp_range.addCol, eOp_nav.none,
				mk_strs("Create fraction with ", "selected terms or side", "as numerator and", "empty box as denomenator.", "", "", "", ""),
				onClk_two_click,
				onArrow_oper
				);

			// Paren_Minus has no tooltip text and no arrow handler, only a click handler.
			makeBut_sm(indent, rstkList, RSL, useEqXml, eOp.Paren_Minus, Entity.ParenMinus, eOp_range.addCol, eOp_nav.none,
					mk_strs("", "", "", "", "", "", "", ""),
					onClk_oper,
					null
					).setBorderType(
						eBorderType.LeftRight,
						eBorderType.none,
						eBorderType.none,
						eBorderType.none
						);
			// may as well put the copy it here, paste is greyed on insert

			if (DD__OpMenuReason != eOMReason.selection_key)
			{
				// Spacers pass a null list and empty XML, so they are placed in rstkList only. The
				// second one draws a right border before the copy button.
				makeBut_sm(indent, rstkList, null, "", eOp.Empty_doNothing, Entity.Space, eOp_range.addCol, eOp_nav.none,
					mk_strs("", "", "", "", "", "", "", ""),
					onClk_doNothing,
					null
					);
				makeBut_sm(indent, rstkList, null, "", eOp.Empty_doNothing, Entity.Space, eOp_range.addCol, eOp_nav.none,
					mk_strs("", "", "", "", "", "", "", ""),
					onClk_doNothing,
					null
					).setBorderType(
						eBorderType.Right,
						eBorderType.none,
						eBorderType.none,
						eBorderType.none
						);

				// The copy-row button is kept in rs_CopyRowButton so it can be reached after the
				// menu is built.
				rs_CopyRowButton = makeBut_sm(indent, rstkList, RSL, "", eOp.CopyRow, Entity.But_FileCopy, eOp_range.addCol, eOp_nav.none,
					mk_strs("Copy the whole equation",
						"including colors and row Note, ",
						"pasting as a full equation.",
						"", "", "", "", ""),
					onClk_copyRow,
					null
					);
			}
			else // use these to implement cursor Menu
			{
				// In selection_key mode this row instead holds cursor, do-it and escape buttons.
				// DoIt passes onClk_DoIt both as the click handler and in the extra handler
				// position.
				makeBut_sm(indent, rstkList, null, "", eOp.Cursor, Entity.Cursor, eOp_range.addCol, eOp_nav.skip,
					mk_strs("Locate cursor via arrow keys.",
					"If set, the cursor can be placed ",
					"and moved via arrow keys. ",
					"Then touch the 'Do-It' key ",
					"or <Enter> to execute.", "", "", ""),
					onClk_oper_cursor,
					null,
					null
					); // not locked
				makeBut_sm(indent, rstkList, null, "", eOp.DoIt, Entity.Enter, eOp_range.addCol, eOp_nav.skip,
					mk_strs("Execute the paste at cursor.", "", "", "", "", "", "", ""),
					onClk_DoIt,
					null,
					onClk_DoIt
					); // not locked
					   // may as well put the copy it here, paste is greyed on insert

				makeBut_sm(indent, rstkList, RSL, "", eOp.Escape, Entity.But_Escape, eOp_range.addCol, eOp_nav.none,
					mk_strs("",
						"", "", "", "", "", "", ""),
					onClk_Done,
					null,
					null
					);
			}
			// color selections * * * Answer | Highlight/Font < - >
			if (DD__OpMenuReason != eOMReason.selection_key)
			{
				// This button's eOp is Empty_doNothing, but it has a real click handler,
				// onClk_colorAnswer, so its action comes from the handler and not from the eOp
				// value.
				makeBut_sm(indent, rstkList, null, "", eOp.Empty_doNothing, Entity.CellColor_1, eOp_range.next_row, eOp_nav.none, mk_strs("Color side or row ", "green as typically used", "to mark the Answer.", "", "", "", "", ""),
					onClk_colorAnswer,
					null
					);
			}
			else
			{
				// In selection_key mode the answer-color slot becomes a no-op filler, so the row
				// keeps the same layout.
				makeBut_sm(indent, rstkList, null, "", eOp.Empty_doNothing, Entity.EmptySpace, eOp_range.next_row, eOp_nav.none,
					mk_strs("Does Nothing", "", "", "", "", "", "", ""),
					onClk_doNothing,
					onArrow_oper
					);
			}
			makeBut_sm(indent, rstkList, null, "", eOp.Empty_doNothing, Entity.EmptySpace, eOp_range.addCol, eOp_nav.none,
				mk_strs("Does Nothing", "", "", "", "", "", "", ""),
				onClk_doNothing,
				onArrow_oper
				);

			RSL = new List<MyRowStk>();
			// Highlight and the five font-color buttons share one RSL list and take no equation
			// XML, because they act on the selected symbols.
			makeBut_sm(indent, rstkList, RSL, "", eOp.Highlight, Entity.Color_Highlight, eOp_range.addCol, eOp_nav.none,
				mk_strs("Color selected symbols", "as Highlighted.", "", "", "", "", "", ""),
				onClk_Selected_Highlight,
				onArrow_oper
				);

			makeBut_sm(indent, rstkList, RSL, "", eOp.ColorFont_1, Entity.FontColor_1, eOp_range.addCol, eOp_nav.none,
				mk_strs("Color selected symbol's", "font.", "", "", "", "", "", ""),
				onClk_Selected_FontColor_1,
				onArrow_oper
				);
			makeBut_sm(indent, rstkList, RSL, "", eOp.ColorFont_2, Entity.FontColor_2, eOp_range.addCol, eOp_nav.none,
				mk_strs("Color selected symbol's", "font.", "", "", "", "", "", ""),
				onClk_Selected_FontColor_2,
				onArrow_oper
				);
			makeBut_sm(indent, rstkList, RSL, "", eOp.ColorFont_3, Entity.FontColor_3, eOp_range.addCol, eOp_nav.none,
				mk_strs("Color selected symbol's", "font.", "", "", "", "", "", ""),
				onClk_Selected_FontColor_3,
				onArrow_oper
				);
			makeBut_sm(indent, rstkList, RSL, "", eOp.ColorFont_4, Entity.FontColor_4, eOp_range.addCol, eOp_nav.none,
				mk_strs("Color selected symbol's", "font.", "", "", "", "", "", ""),
				onClk_Selected_FontColor_4,
				onArrow_oper
				);
			makeBut_sm(indent, rstkList, RSL, "", eOp.ColorFont_def, Entity.FontColor_def, eOp_range.addCol, eOp_nav.none,
				mk_strs("Color selected symbol's", "font.", "", "", "", "", "", ""),
				onClk_Selected_FontColor_def,
				onArrow_oper
				);

			if (DD__OpMenuReason != eOMReason.selection_key)
			{ // Insert/colors/Test/Answer - option row
				RSL = new List<MyRowStk>();
				// RSL is passed by ref, so setupButtons_Insert may replace the list the caller
				// holds.
				setupButtons_Insert(indent, rstkList, ref RSL, false);
			}


			if (DD__OpMenuReason != eOMReason.selection_key)
			{
				// Justify, cursor, replace, swap and do-it buttons are added only when the menu
				// was not opened by selection_key, which has its own cursor and do-it row above.
				makeBut_sm(indent, rstkList, null, "", eOp.JustifyLeft, Entity.JustifyLeft, eOp_range.next_row, eOp_nav.none,
					mk_strs("Left Justify", "", "", "", "", "", "", ""),
					onClk_Justify,
					null
					);
				makeBut_sm(indent, rstkList, null, "", eOp.JustifyRight, Entity.JustifyRight, eOp_range.addCol, eOp_nav.none,
					mk_strs("Right Justify", "", "", "", "", "", "", ""),
					onClk_Justify,
					null
					);
				makeBut_sm(indent, rstkList, null, "", eOp.JustifyCenter, Entity.JustifyCenter, eOp_range.addCol, eOp_nav.none,
					mk_strs("Center Justify", "", "", "", "", "", "", ""),
					onClk_Justify,
					null
					);

				makeBut_sm(indent, rstkList, null, "", eOp.Cursor, Entity.Cursor, eOp_range.addCol, eOp_nav.skip,
					mk_strs("Locate cursor via arrow keys.", "If set, the cursor can be placed ", "and moved via arrow keys. ", "Then touch the 'Do-It' key ", "or <Enter> to execute.", "", "", ""),
					onClk_oper_cursor,
					null,
					null
					); // not locked

				makeBut_sm(indent, rstkList, RSL, "", eOp.ReplaceSel, Entity.ReplaceSel, eOp_range.addCol, eOp_nav.none,
					mk_strs("After paste, replace/red-line selected ", "pasting as a full equation.", "", "", "", "", "", ""),
					onClk_replaceSel,
					null,
					null
					); // not locked


				// The tooltip embeds APP.kCtrl so the shortcut shown matches the platform's
				// modifier key.
				makeBut_sm(indent, rstkList, RSL, "", eOp.ReplaceSelRedline, Entity.ReplaceSel_RL, eOp_range.addCol, eOp_nav.none,
					mk_strs("On click, insert the terms",
					"or Result and red-line the",
					"original selection.",
					"[ " + APP.kCtrl + "-R ] also performs ",
					"the calculation and the redline replace.",
					"", "", ""),
					onClk_replaceSel,
					null,
					null
					); // not locked

				string txRed = "Swap Sides(cmd-sh-s) || Matrix Menu";
				// The swap-sides tooltip defaults to the cmd wording and switches to ctrl wording
				// on anything that is neither Mac nor iOS.
				if (!APP.isMAC && !APP.isIOS) txRed = "Swap Sides(ctrl-sf-s) || Matrix Menu";
				makeBut_sm(indent, rstkList, null, "", eOp.SwapSides, Entity.Swap, eOp_range.addCol, eOp_nav.none,
					mk_strs(txRed, "Swap sides of", "selected equation", "", "", "", "", "")
					, onClk_SwapSides
					);


				makeBut_sm(indent, rstkList, null, "", eOp.DoIt, Entity.Enter, eOp_range.addCol, eOp_nav.skip, mk_strs("Execute the paste at cursor.", "", "", "", "", "", "", ""),
					onClk_DoIt,
					null,
					onClk_DoIt
					);
			}

			if (DD__OpMenuReason != eOMReason.selection_key && !APP.isPhone)
			{
				// Non-phone menus outside selection_key get two comment rows (Comment_2 and
				// Comment_3). Every other case gets one row (Comment_4).
				makeBut(indent, rstkList, null, "", eOp.Comment_2, null, eOp_range.next_row, eOp_nav.skip, "", mk_strs("", "", "", "", "", "", "", ""),
					onClk_doNothing,
					null
					);
				makeBut(indent, rstkList, null, "", eOp.Comment_3, null, eOp_range.next_row, eOp_nav.skip, "", mk_strs("", "", "", "", "", "", "", ""),
					onClk_doNothing,
					null
					);
			}
			else
			{
				makeBut(indent, rstkList, null, "", eOp.Comment_4, null, eOp_range.next_row, eOp_nav.skip, "", mk_strs("", "", "", "", "", "", "", ""),
					onClk_doNothing,
					null
					);
			}


			// Registration happens only after the last button is appended, so any button added
			// after this call would not be in the registered list.
			APP.DD__setOpMenu_List(indent, rstkList);

			// start by clearing the eqrow bit
			APP.DD__Source.EqRow?.clrIsCopied_recur(indent);
			// Menu is displaying for cell or row, mark that part as source
			if (isCell)
			{
				// The cell's subtree is marked copied and then the cell's own flag is cleared,
				// leaving only its descendants marked. If OpMenu_MB is not a MyCell, nothing is
				// marked.
				MyCell cell = OpMenu_MB as MyCell;
				cell?.clrIsCopied_recur(indent); // row is primary Source, don't mix the forst search (cell) with cells.
				if (cell != null)
				{
					cell.setIsCopied_recur(indent);
					cell.clrIsCopied();
				}
			}
			else
			{
				// For a row menu, both sides' subtrees are marked and each side cell's own flag is
				// cleared. The null-conditional calls skip a missing side, or a non-row OpMenu_MB.
				MyEqRow eqRow = OpMenu_MB as MyEqRow;
				eqRow?.LeftCell?.setIsCopied_recur(indent);
				eqRow?.LeftCell?.clrIsCopied();
				eqRow?.RightCell?.setIsCopied_recur(indent);
				eqRow?.RightCell?.clrIsCopied();
			}
		}
	}
}
