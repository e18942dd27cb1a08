/*
 * Builds the option-menu dialog's buttons, their labels and the optional help-text columns. Each
 * button starts in __makeOpMenuButton, reached through the size-specific makeBut* wrappers. That
 * method creates a MyRowStk, records its grid position in the shared __myRow/__myCol counters, and
 * fills it with an icon-plus-label stack from setupMyRowStkContents or a plain label parsed from
 * XML. setupDoIt_Help_Buttons later rebuilds the contents of the DoIt and Help rows.
 * setupHelpContents toggles a right-aligned help text field in every row, using the dialog's
 * hasHelpFields flag so fields are never added or removed twice, and widens or narrows the dialog
 * to match.
 */
using DebugStuff;
using System;
using System.Collections.Generic;
using static DebugStuff.Global;

namespace EqE_App
{
	public partial class MyOp : MyToolTip
	{
		#region My Op Statics & funcs
		/// <summary>
		/// Parses eq_xml into a stack sized for an equation row and returns null only if the first
		/// parse yields nothing. A result that is already a MyStack is used directly. Any other
		/// node is reparsed inside an mrow wrapper so the caller always gets a stack.
		/// </summary>
		MyStack getEquationStk(string indent, string eq_xml, bool no_mrow = false)
		{
			MyStack eqStk = null;
			MyBase rtn = ML.MakeFromXml(indent, eq_xml);
			// A null parse skips all sizing, and eqStk stays null.
			if (rtn != null)
			{
				// Both branches apply the same sizing. The only difference is whether the XML had
				// to be wrapped first.
				if (rtn is MyStack)
				{
					eqStk = rtn as MyStack;
					// A width already fixed above zero in the XML is kept; only a missing or
					// non-positive width falls back to the default equation width.
					if (eqStk._fixed_Size == null || eqStk._fixed_Size.W <= 0)
						eqStk.Set_fixed_Width(indent, SysConst.kDef_RowStk_Eq_W);
					// The minimum height goes on both the stack and its first child, so the inner
					// row cannot collapse below the large-button height.
					eqStk.Set_fixed_MinSize(indent, new MySize(0, SysConst.kDef_RowStkBut_lg_H));
					eqStk.ChildFirst().Set_fixed_MinSize(indent, new MySize(0, SysConst.kDef_RowStkBut_lg_H));
					eqStk.SetChildren_FontSize(indent, SysConst.kDef_TTRowEq_FontSize);
				}
				else
				{
					// The original XML is parsed a second time inside an mrow, so the first,
					// non-stack result is discarded.
					rtn = ML.MakeFromXml(indent, ML.mrow_wrapper(eq_xml, ""));
					eqStk = rtn as MyStack;
					if (eqStk._fixed_Size == null || eqStk._fixed_Size.W <= 0)
						eqStk.Set_fixed_Width(indent, SysConst.kDef_RowStk_Eq_W);
					eqStk.Set_fixed_MinSize(indent, new MySize(0, SysConst.kDef_RowStkBut_lg_H));
					eqStk.ChildFirst().Set_fixed_MinSize(indent, new MySize(0, SysConst.kDef_RowStkBut_lg_H));
					eqStk.SetChildren_FontSize(indent, SysConst.kDef_TTRowEq_FontSize);
				}
			}
			return eqStk;
		}

		/// <summary>
		/// Refreshes the contents of the DoIt and Help rows in place. It runs whenever either row
		/// exists, and it reads the dotIt_Button_Enabled and showHelp state at the time of the
		/// call.
		/// </summary>
		public void setupDoIt_Help_Buttons(string indent)
		{
			MyDebug.DPrint(sprintf("{0} here: ", indent));
			// Do It button
			MyRowStk doIt_rStk = getRowStk_for(indent, eOp.DoIt);
			if (doIt_rStk != null)
			{
				string doIt_label = "Do It (Enter)";
				string doIt_label_2 = "to Insert or Replace";
				// DoIt gets the Enter icon with two stacked labels. The enabled flag then only
				// changes the text colour, black or gray, and never removes the button.
				MyStack doIt_mStk = setupMultiRowStkContents(indent, doIt_rStk, Entity.Enter, doIt_label, doIt_label_2);
				if (dotIt_Button_Enabled)
					doIt_mStk.SetChildren_FontColor(indent, MyColors.Black);
				else
					doIt_mStk.SetChildren_FontColor(indent, MyColors.Gray);
			}
			// Help button
			MyRowStk help_rStk = getRowStk_for(indent, eOp.Help);
			if (help_rStk != null)
			{
				// The names and labels are swapped: while help is shown, the button offers "Hide
				// Help" with the HelpOff icon, and while it is hidden it offers "Show Help".
				string show_labe = "Hide Help";
				string hide_label = "Show Help";
				MyStack help_mStk;
				if (showHelp)
					help_mStk = setupMyRowStkContents(indent, help_rStk, Entity.HelpOff, show_labe);
				else
					help_mStk = setupMyRowStkContents(indent, help_rStk, Entity.Help, hide_label);
				// With one child, the row is cleared and the new stack appended. With two
				// children, only the second is replaced at position 1 and the row width doubles.
				// With any other count, the new stack is built but never attached.
				if (help_rStk.Count == 1)
				{
					help_rStk.ClearList(indent, false);
					addToRS(indent, help_rStk, help_mStk, -1, -1);
				}
				else if (help_rStk.Count == 2)
				{
					help_rStk.ChildRemove(1);
					addToRS(indent, help_rStk, help_mStk, 1, -1);
					help_rStk.Set_fixed_Width(indent, SysConst.kDef_RowStk_Eq_W * 2);
				}
			}
		}

		/// <summary>
		/// Shows or hides a help text column beside every button in the option menu. Which rows get
		/// borders depends on DD__OpMenuReason, and whether fields are added or removed depends on
		/// showHelp and the dialog's hasHelpFields flag.
		/// </summary>
		public void setupHelpContents(string indent)
		{
			// LT_end and RT bound an inclusive index range of rows whose help field is drawn
			// without a border. LT_beg counts the leading rows (1 or 2) that get another field
			// when help is already showing. With the defaults of 0, -1 and -1, no index from 0 up
			// falls in the range, so every row keeps its border.
			int LT_beg = 0; int LT_end = -1; int RT = -1;
			// Reasons not listed here, like comment, keep LT_end = RT = -1. Their rows are
			// therefore all bordered, and LT_beg decides the refresh case.
			switch (DD__OpMenuReason)
			{
				case eOMReason.comment:
					LT_beg = 2;
					break;

				// Drawing menus leave rows 0 to 3 without a border.
				case eOMReason.drawing:
					LT_beg = 0; LT_end = 0; RT = 3;
					break;

				// Selection and matrix menus use the same layout: rows 1 to 2 have no border, and
				// one leading row is refreshed.
				case eOMReason.selection:
				case eOMReason.selection_full:
					LT_beg = 1; LT_end = 1; 
					RT = 2;
					break;

				case eOMReason.cell_lt_full:
				case eOMReason.cell_rt_full:
				case eOMReason.row_full:
				case eOMReason.cell_lt:
				case eOMReason.cell_rt:
				case eOMReason.row:
					LT_beg = 2; LT_end = 2;
					RT = 3;
					break;

				case eOMReason.matrix:
					LT_beg = 1; LT_end = 1; 
					RT = 2;
					break;
			}
			// The dialog's first MyRowStk is used to find the stack that holds all the button
			// rows. Without one, nothing changes.
			if (APP.DD__OpMenu_Diag.GetChild_myRowStk() != null)
			{

				MyStack myStkToAddHelpTo;
				// Buttons of any size other than normal sit inside a horizontal stack, which
				// setupHelpContents detects through isPartOfHorzStack, set in __makeOpMenuButton.
				// The column of rows is then the grandparent and not the parent.
				MyRowStk aRowStk = APP.DD__OpMenu_Diag.GetChild_myRowStk();

				//  Critical to find the correct stack for addding the help text
				if (aRowStk.isPartOfHorzStack)
					myStkToAddHelpTo = aRowStk._myParent._myParent as MyStack;
				else
					myStkToAddHelpTo = aRowStk._myParent as MyStack;

				if (APP.isValid(myStkToAddHelpTo))
				{
					if (!showHelp)
					{// hide:  remove all the child stacks of help strings to make rows narrower
						MyDebug.DPrint(sprintf("{0} hide help: ", indent));
						// hasHelpFields guards the removal, so a second hide call does nothing and
						// removeHelpTxtField never drops a real button child.
						if (APP.DD__OpMenu_Diag.hasHelpFields)
						{
							APP.DD__OpMenu_Diag.hasHelpFields = false;
							// Each direct child is treated as one row stack. removeHelpTxtField
							// only removes a child when the row has at least two, which protects
							// rows that never received a help field.
							var forEach = new MyForEach<MyBase>(myStkToAddHelpTo.ChildListToArray());
							while (forEach.inRange)
							{
								removeHelpTxtField(indent, forEach.current as MyStack);
								forEach.next();
							}
							// After hiding, the column goes back to the default equation width.
							// The dialog and its first child are widened by (border + 1) on each
							// side; for example, a border width of 2 adds 6.
							myStkToAddHelpTo.Set_fixed_Width(indent, SysConst.kDef_RowStk_Eq_W);
							APP.DD__OpMenu_Diag.Set_fixed_Width(indent, SysConst.kDef_RowStk_Eq_W + (SysConst.kDef_TTDiag_Border_W + 1) * 2);
							APP.DD__OpMenu_Diag.ChildFirst().Set_fixed_Width(indent, SysConst.kDef_RowStk_Eq_W + (SysConst.kDef_TTDiag_Border_W + 1) * 2);
						}
					}
					else
					{
						// The flag is set before the loop, so the add happens only once until help
						// is hidden again.
						if (!APP.DD__OpMenu_Diag.hasHelpFields)
						{   // show: add child stacks with help child text to make rows bigger
							MyDebug.DPrint(sprintf("{0} show help: ", indent));
							int width_val = 0;
							APP.DD__OpMenu_Diag.hasHelpFields = true;
							// width_val ends as the value returned by the last makeHelpTxtField
							// call. With no children it stays 0, and the column width is set to 0.
							var forEach = new MyForEach<MyBase>(myStkToAddHelpTo.ChildListToArray());
							while (forEach.inRange)
							{
								bool noBorder = false;
								// Example for a selection menu (LT_end 1, RT 2): indices 1 and 2
								// get borderless fields, and indices 0, 3 and beyond are bordered.
								if (LT_end <= forEach.currentIdx && forEach.currentIdx <= RT)
									noBorder = true;
								width_val = makeHelpTxtField(indent, forEach.current as MyStack, noBorder);
								forEach.next();
							}
							// makeHelpTxtField returns twice the equation width, so the column and
							// dialog widen to hold both the button and its help text.
							myStkToAddHelpTo.Set_fixed_Width(indent, width_val);
							APP.DD__OpMenu_Diag.Set_fixed_Width(indent, width_val + (SysConst.kDef_TTDiag_Border_W + 1) * 2);
							APP.DD__OpMenu_Diag.ChildFirst().Set_fixed_Width(indent, width_val + (SysConst.kDef_TTDiag_Border_W + 1) * 2);
						}
						else
						{
							// With help already showing, only the leading row or rows named by
							// LT_beg get another help field, always with a border. An LT_beg of 0
							// does nothing here.
							if (LT_beg == 1)
							{
								makeHelpTxtField(indent, myStkToAddHelpTo.ChildFirst() as MyStack);
							}
							else if (LT_beg == 2)
							{
								makeHelpTxtField(indent, myStkToAddHelpTo.ChildAt(0) as MyStack);
								makeHelpTxtField(indent, myStkToAddHelpTo.ChildAt(1) as MyStack);
                            }
						}
					}
				}
			}
		}

		/// <summary>
		/// Prepends a help label to a row stack and returns the width the widened row needs. The
		/// text comes from the row's MyRowStk.MyHelpString plus three spaces, right-aligned and
		/// vertically centred.
		/// </summary>
		public static int makeHelpTxtField(string indent, MyStack stk, bool noBorder = false)
		{
			MyRowStk rStk = stk.GetChild_myRowStk();
			// The returned width is always twice the default equation width, whatever the length
			// of the help text.
			int width_val = SysConst.kDef_RowStk_Eq_W * 2;
			// The rectangle gives the field one equation width and the row's current height.
			MyTextField text_field = new MyTextField(indent, "help", rStk.MyHelpString + "   ",
				new MyRectangle(0, 0, SysConst.kDef_RowStk_Eq_W, stk.myH), true, null, eStkDir.Horz_LeftRight, eHorzAlign.Right, eVertAlign.Center);
			// A fixed width of 0 is the value getEquationStk treats as no fixed width.
			text_field.Set_fixed_Width(indent, 0);
			text_field.SetChildren_FontSize(indent, SysConst.kDef_TTHelp_FontSize);
			//  only turn on border for non-hilited fields
			if (!noBorder)
				text_field.setBorderType(eBorderType.All, eBorderType.none, eBorderType.none, eBorderType.none);

			// Position argument 0 places the field before the button content. removeHelpTxtField
			// depends on this, since it removes child 0.
			stk.myAddChild(indent, text_field, true, 0, false);
			return width_val;
		}

		/// <summary>
		/// Undoes makeHelpTxtField by dropping the first child. A row with fewer than two children
		/// is left alone, so a row without a help field keeps its only content.
		/// </summary>
		public static void removeHelpTxtField(string indent, MyStack stk)
		{
			if (stk.Count >= 2)
				stk.ChildRemove(0);
		}

		#endregion

		/// <summary>
		/// Returns only the label text and discards the hyperlink number.
		/// </summary>
		public static string DD__getLabel(eOp tt_row)
		{
			int dummy;
			return DD__getLabel(tt_row, out dummy);
		}

		/// <summary>
		/// Maps an operation to its display label. Any operation not listed returns a single space.
		/// hyperlink_num is 0 except for Note_9 (1) and Note_10 (2).
		/// </summary>
		public static string DD__getLabel(eOp tt_row, out int hyperlink_num)
		{
			hyperlink_num = 0;
			string label = " ";
			switch (tt_row)
			{
				case eOp.separator:
					label = " ";
					break;
				case eOp.ExtPaste:
					label = "Paste Sys-Clipboard";
					break;
				case eOp.Comment_1:
					label = "Welcome to The Math App";
					break;
				case eOp.Comment_2:
					label = "Shift-touch to repeat.";
					break;
				case eOp.Comment_3:
					label = "To Copy to page, Close this, use Ctrl-C.";
					break;
				case eOp.Comment_4:
					// Comment_4 is empty unless MyOp.doingSel_key is set when the label is read,
					// so its text depends on call time.
					label = MyOp.doingSel_key ? "With no Cursor, paste Key on Touch" : "";
					break;
				case eOp.Button_0:
					label = "Open a new file";
					break;
				case eOp.Button_1:
					label = "Open the Picker page";
					break;
				case eOp.Button_2:
					label = "Recents ";
					break;
				case eOp.Button_3:
					label = "Recents ";
					break;
				case eOp.Button_4:
					label = "Recents ";
					break;
				case eOp.Button_5:
					label = "Recents ";
					break;
				case eOp.Button_6:
					label = "Recents ";
					break;
				case eOp.Button_7:
					label = "Recents ";
					break;
				case eOp.Button_8:
					label = "Recents ";
					break;
				case eOp.DeleteCmt:
					label = "Delete comment(s)";
					break;
				case eOp.Delete:
					label = "Delete Shape";
					break;
				case eOp.DeleteDrawing:
					label = "Delete Drawing";
					break;
				case eOp.DeleteRow:
					label = "Del Row(s)";
					break;
				case eOp.Equation_rt:
					label = "Right Side";
					break;
				case eOp.Equation_lt:
					label = "Left Side";
					break;
				case eOp.Equation:
					label = "Equation";
					break;
				case eOp.Equation_calc:
					label = "Calc'd";
					break;
				case eOp.Equation_calced:
					label = "Raw";
					break;
				case eOp.Equation_row:
					label = "Equation Row";
					break;
				case eOp.SquaredTitle:
					label = "Editing base";
					break;
				case eOp.WithParens:
					label = "Wrap with Parens";
					break;
				case eOp.Paren_Minus:
					label = "Wrap with minus Parens";
					break;
				case eOp.Highlight:
					label = "Hightlight the font";
					break;
				case eOp.ColorFont_1:
				case eOp.ColorFont_2:
				case eOp.ColorFont_3:
				case eOp.ColorFont_4:
					label = "Color the symbols";
					break;
				case eOp.RemoveParens:
					label = "Remove Parens";
					break;
				case eOp.WithBrackets:
					label = "Wrap with Brackets";
					break;
				case eOp.Reduce_Sqrt:
					label = "Reduce Sqrt";
					break;
				case eOp.Reduce_Frac:
					label = "Reduce Fractions";
					break;
				case eOp.Frac_overBox:
					label = "Selection over Box";
					break;
				case eOp.Frac_ones:
					label = "Side over side";
					break;
				case eOp.Cursor:
					label = "Locate Cursor";
					break;
				case eOp.NewSection:
					label = "Sec Above";
					break;
				case eOp.NewDrawing:
					label = "Drawing";
					break;

				case eOp.NewRowAbove:
					label = "Eq Above";
					break;
				case eOp.NewRowBelow:
					label = "Eq Below";
					break;
				case eOp.NewRowCmtAbove:
					label = "Cmt Above";
					break;
				case eOp.NewRowCmt:
					label = "Cmt Below";
					break;

				case eOp.MatrixMenu:
					label = "Matrix Menu";
					break;
				case eOp.RemoveRedLine:
					label = "Remove Red Lines";
					break;
				case eOp.SwapSides:
					label = "Swap Sides";
					break;
				case eOp.shape_Grid:
					label = "Graphing Tool";
					break;
				case eOp.shape_Point:
					label = "Drawing Point";
					break;
				case eOp.shape_ScaleIn:
				case eOp.shape_ScaleOut:
					label = "Scale shape or drawing";
					break;
				case eOp.Close:
					label = "Copy Drawing and Close";
					break;
				case eOp.CopyDrawing:
					label = "Copy Drawing";
					break;
				case eOp.CopySelection:
					label = "Copy Selection";
					break;
				case eOp.InsertRowIntoCmt:
					// The label depends on the app-wide flag APP.DD__OPMenu_Doing_comment at call
					// time.
					if (APP.DD__OPMenu_Doing_comment)
						label = "Insert Into Comment or Note";
					else
						label = "Insert Into Cmt";
					break;
				case eOp.CopyRow:
					label = "Cp note/color";
					break;
				case eOp.ReplaceSel:
					label = "Replace Sel";
					break;
				case eOp.SelReplaceTarget:
					label = "Replace Sel";
					break;
				case eOp.ReplaceSelRedline:
					label = "RedLine Sel";
					break;
				case eOp.Matrix:
					label = "Matrix";
					break;
				case eOp.Matrix_Add:
					label = "Matrix Add";
					break;
				case eOp.Matrix_Mult:
					label = "Matrix Mult";
					break;
				case eOp.Matrix_Left:
					label = "Matrix_Left";
					break;
				case eOp.Matrix_Right:
					label = "Matrix_Right";
					break;
				case eOp.Matrix_Top:
					label = "Matrix_Top";
					break;
				case eOp.Matrix_Bottom:
					label = "Matrix_Bottom";
					break;
				case eOp.Matrix_Scale:
					label = "Matrix Scale";
					break;
				case eOp.Empty_doNothing:
					label = "Empty_doNothing";
					break;
				case eOp.Move:
					label = "Move in Cell";
					break;
				case eOp.Add:
					label = "Add";
					break;
				case eOp.Sub:
					label = "Sub";
					break;
				case eOp.PlusMinus:
					label = "PlusMinus";
					break;
				case eOp.Frac_1_over:
					label = "Div";
					break;
				case eOp.Mult:
					label = "Mult";
					break;
				case eOp.Sqrt:
					label = "Sqrt";
					break;
				case eOp.Square:
					// Square takes its label from the DrawMode_Shape__Square member and not from a
					// literal.
					label = DrawMode_Shape__Square;
					break;
				case eOp.SquarePar:
					label = "Square with Parrens";
					break;
				case eOp.InsertRow:
					label = "Insert Row";
					break;
				case eOp.DoIt:
					label = "Do It (Enter)";
					break;
				case eOp.Yes:
					label = "Yes";
					break;
				case eOp.Done:
					label = "Close";
					break;
				case eOp.PasteNote:
					label = "Touch row to insert";
					break;
				case eOp.Note_9:
					label = "Distributive ";
					hyperlink_num = 1;
					break;
				case eOp.Note_10:
					label = "Associative ";
					hyperlink_num = 2;
					break;
				case eOp.Note_11:
					label = "Commutative ";
					break;
				case eOp.Note_12:
					label = "Multiplicative ";
					break;
				case eOp.Note_13:
					label = "Combine terms ";
					break;
				case eOp.Note_14:
					label = "Factor terms ";
					break;
				case eOp.Note_15:
					label = "Modify order ";
					break;
				case eOp.Note_16:
					label = "Line-out terms ";
					break;
				case eOp.Note_17:
					label = "Calculation ";
					break;
				case eOp.Note_18:
					label = "Solve for ";
					break;
				case eOp.Note_19:
					label = "Remove deleted terms ";
					break;
				case eOp.Note_20:
					label = "Replace terms ";
					break;
				case eOp.Note_21:
					label = "Differentiate ";
					break;
				case eOp.Note_22:
					label = "Integrate ";
					break;
				case eOp.Note_23:
					label = "From here: ";
					break;
				case eOp.Note_24:
					label = "Use this:  ";
					break;
				case eOp.Note_25:
					label = "Matrix Transformation ";
					break;
				case eOp.Note_26:
					label = "Row Echelon Form ";
					break;
				case eOp.Help:
					label = "Help";
					break;
			}
			return label;
		}

		public static MyRowStk makeBut_sm(string indent, MyArrayList<MyRowStk> list, List<MyRowStk> mutEx_list, string xml, eOp tt_row, ML.EntityPair entity, eOp_range eRange, eOp_nav eNav,
			string[] toolTips, Func<string, MyRowStk, MyToolTip, bool> _onClk = null, Func<string, MyRowStk, MyToolTip, bool> _onArrow = null, Func<string, MyRowStk, MyToolTip, bool> _onEnter = null)
		{
			return __makeOpMenuButton(indent, list, mutEx_list, xml, tt_row, entity, eRange, eNav, eButtonSize.eSmall, "", toolTips, _onClk, _onArrow, _onEnter);
		}

		public static MyRowStk makeBut_3qtr(string indent, MyArrayList<MyRowStk> list, List<MyRowStk> mutEx_list, string xml, eOp tt_row, ML.EntityPair entity, eOp_range eRange, eOp_nav eNav,
			string[] toolTips, Func<string, MyRowStk, MyToolTip, bool> _onClk = null, Func<string, MyRowStk, MyToolTip, bool> _onArrow = null, Func<string, MyRowStk, MyToolTip, bool> _onEnter = null)
		{
			return __makeOpMenuButton(indent, list, mutEx_list, xml, tt_row, entity, eRange, eNav, eButtonSize.e3Qtr, "", toolTips, _onClk, _onArrow, _onEnter);
		}

		public static MyRowStk makeBut_1p5(string indent, MyArrayList<MyRowStk> list, List<MyRowStk> mutEx_list, string xml, eOp tt_row, ML.EntityPair entity, eOp_range eRange, eOp_nav eNav,
			string[] toolTips, Func<string, MyRowStk, MyToolTip, bool> _onClk = null, Func<string, MyRowStk, MyToolTip, bool> _onArrow = null, Func<string, MyRowStk, MyToolTip, bool> _onEnter = null)
		{
			return __makeOpMenuButton(indent, list, mutEx_list, xml, tt_row, entity, eRange, eNav, eButtonSize.e1p5, "", toolTips, _onClk, _onArrow, _onEnter);
		}

		public static MyRowStk makeBut_p75(string indent, MyArrayList<MyRowStk> list, List<MyRowStk> mutEx_list, string xml, eOp tt_row, ML.EntityPair entity, eOp_range eRange, eOp_nav eNav,
			string[] toolTips, Func<string, MyRowStk, MyToolTip, bool> _onClk = null, Func<string, MyRowStk, MyToolTip, bool> _onArrow = null, Func<string, MyRowStk, MyToolTip, bool> _onEnter = null)
		{
			return __makeOpMenuButton(indent, list, mutEx_list, xml, tt_row, entity, eRange, eNav, eButtonSize.ep75, "", toolTips, _onClk, _onArrow, _onEnter);
		}

		public static MyRowStk makeBut_mid(string indent, MyArrayList<MyRowStk> list, List<MyRowStk> mutEx_list, string xml, eOp tt_row, ML.EntityPair entity, eOp_range eRange, eOp_nav eNav, string help_str,
			string[] toolTips, Func<string, MyRowStk, MyToolTip, bool> _onClk = null, Func<string, MyRowStk, MyToolTip, bool> _onArrow = null, Func<string, MyRowStk, MyToolTip, bool> _onEnter = null)
		{
			return __makeOpMenuButton(indent, list, mutEx_list, xml, tt_row, entity, eRange, eNav, eButtonSize.eMid, help_str, toolTips, _onClk, _onArrow, _onEnter);
		}

		public static MyRowStk makeBut(string indent, MyArrayList<MyRowStk> list, List<MyRowStk> mutEx_list, string xml, eOp tt_row, ML.EntityPair entity, eOp_range eRange, eOp_nav eNav, string myHelpStr,
			string[] toolTips, Func<string, MyRowStk, MyToolTip, bool> _onClk = null, Func<string, MyRowStk, MyToolTip, bool> _onArrow = null, Func<string, MyRowStk, MyToolTip, bool> _onEnter = null)
		{
			return __makeOpMenuButton(indent, list, mutEx_list, xml, tt_row, entity, eRange, eNav, eButtonSize.eNormal, myHelpStr, toolTips, _onClk, _onArrow, _onEnter);
		}

		/// <summary>
		/// Builds one menu button row and appends it to list. It uses the shared __myRow/__myCol
		/// counters for grid placement, registers the row in the mutual-exclusion list and the
		/// FirstRow/LastRow slots, and fills the row according to buttonSize and whether an icon
		/// entity is given.
		/// </summary>
		public static MyRowStk __makeOpMenuButton(string indent, MyArrayList<MyRowStk> list, List<MyRowStk> mutEx_list, string xml, eOp tt_row, ML.EntityPair entity, eOp_range eRange, 
			eOp_nav eNav, eButtonSize buttonSize, string myHelpStr, string[] toolTips, 
			Func<string, MyRowStk, MyToolTip, bool> _onClk, Func<string, MyRowStk, MyToolTip, bool> _onArrow, Func<string, MyRowStk, MyToolTip, bool> _onEnter)
		{
			MyRowStk rowStk;
			// _myRow stays -1 and __myCol is left unchanged when eRange is not one of the three
			// handled values.
			int _myRow = -1;
			// The row's name and its index in the dialog list come from the list count before the
			// append. For example, with three rows already in the list the new one is "row_3" with
			// index 3.
			int _myCol = list.Count;
			string myLabel = DD__getLabel(tt_row);
			// Example sequence first_row, addCol, addCol, next_row places buttons at (row, col)
			// (0,0), (0,1), (0,2), (1,0).
			switch (eRange)
			{
				case eOp_range.addCol:
					__myCol++;
					_myRow = __myRow;
					break;
				case eOp_range.next_row:
					__myCol = 0;
					__myRow++;
					_myRow = __myRow;
					break;
				case eOp_range.first_row:
					__myCol = 0;
					__myRow = 0;
					_myRow = __myRow;
					break;
			}
            //  make the RowStk object and fill it in
			rowStk = new MyRowStk(indent, "row_" + _myCol.ToString(), _myRow, __myCol, myHelpStr);
			rowStk.myTTDiag_list_idx = _myCol;
			rowStk.myObject = new OpMenuBut_Stuff(myLabel, xml, tt_row, rowStk);
			rowStk.myMargins = new MySize(0, 0);
            rowStk.myRow = _myRow;         
			//  no 'Horz_LeftRight' stk added
			rowStk.onClick = _onClk;
			rowStk.onArrow = _onArrow;
			rowStk.onEnter = _onEnter;
			rowStk.mutEx_List = mutEx_list;
			rowStk.myToolTips = toolTips;
			// Each row in the same mutual-exclusion group shares one list, and the new row adds
			// itself to it.
			if (rowStk.mutEx_List != null)
				rowStk.mutEx_List.Add(rowStk);
			//  'first_row' has no 'horz stk'
			if (eNav == eOp_nav.first)
                FirstRow = rowStk;
			if (eNav == eOp_nav.last)
                LastRow = rowStk;
			// Any size other than normal marks the row as sitting in a horizontal stack.
			// setupHelpContents relies on this to find the column stack two levels up.
			rowStk.isPartOfHorzStack = (buttonSize != eButtonSize.eNormal);
			// Rows with no entity, and normal or three-quarter rows, all take the first branch,
			// whatever their size. The later eMid, e1p5 and ep75 branches therefore only see rows
			// that have an entity, and a small row with no entity is added with no fixed width.
			MyStack stk = null;
			//  make the RowStk child, the internal stk of the rowStk
			if (entity == null || buttonSize == eButtonSize.eNormal || buttonSize == eButtonSize.e3Qtr)
			{
				if (tt_row == eOp.separator)
				{
					stk = ML.MakeFromXml(indent, ML.mrow(ML.mstring(myLabel, "")) ) as MyStack;
				}
				else if (entity != null)
				{
					stk = setupMyRowStkContents(indent, rowStk, entity, myLabel);
				}
				else
				{
					stk = ML.MakeFromXml(indent, ML.mrow(ML.mstring(myLabel, ""))) as MyStack;
				}
				//  add the mystck with header border added
				if (buttonSize == eButtonSize.eMid)
				{
					addToRS(indent, rowStk, stk, -1, SysConst.kDef_RowStkBut_mid_W);
				}
				else if (buttonSize == eButtonSize.e3Qtr)
				{
					addToRS(indent, rowStk, stk, -1, SysConst.kDef_RowStkBut_3qtr_W);
				}
				else if (buttonSize == eButtonSize.e1p5)
				{
					addToRS(indent, rowStk, stk, -1, SysConst.kDef_RowStkBut_1p5_W);
				}
				else if (buttonSize == eButtonSize.ep75)
				{
					// The ep75 width is the integer average of the 1p5 and small widths; for
					// example, 60 and 30 give 45.
					addToRS(indent, rowStk, stk, -1, ((SysConst.kDef_RowStkBut_1p5_W + SysConst.kDef_RowStkBut_sm_W)/2));
				}
				else
				{
					addToRS(indent, rowStk, stk, -1, -1);
				}
				// Header-style rows get the header height on the row, its child and its
				// grandchild. The null-conditional calls skip levels that do not exist.
				if (tt_row == eOp.Comment_1 || tt_row == eOp.Comment_2
                    || tt_row == eOp.Comment_3
                    || tt_row == eOp.Comment_4
                    || tt_row == eOp.Button_0 || tt_row == eOp.Button_1
					|| tt_row == eOp.Button_2 || tt_row == eOp.Button_3
					|| tt_row == eOp.Button_4 || tt_row == eOp.Button_5
					|| tt_row == eOp.Button_6 || tt_row == eOp.Button_7 || tt_row == eOp.Button_8
					|| tt_row == eOp.Equation_calced)
				{
					rowStk.Set_fixed_Height(indent, SysConst.kHeaderButton_H);
					rowStk.ChildFirst()?.Set_fixed_Height(indent, SysConst.kHeaderButton_H);
					rowStk.ChildFirst()?.ChildFirst()?.Set_fixed_Height(indent, SysConst.kHeaderButton_H);
				}
				if (tt_row == eOp.Comment_1 || tt_row == eOp.Comment_2)
				{
					rowStk._myBackgroundColor = MyColors.DarkSlateGray;
					rowStk.SetChildren_FontColor(indent, MyColors.GhostWhite);
				}
				if (tt_row == eOp.Comment_1 || tt_row == eOp.Comment_2 || tt_row == eOp.Comment_3 || tt_row == eOp.Comment_4)
				{
					// Comment rows use 90% of the equation font size, truncated by the int cast;
					// for example, 20 gives 18.
					rowStk.SetChildren_FontSize(indent, (int)(SysConst.kDef_TTRowEq_FontSize * 0.9f));
					if (tt_row == eOp.Comment_4)
						rowStk._myBackgroundColor = SysConst.kDef_BackColor_Highlight;
				}
                if (tt_row == eOp.separator)
				{
					// The minimum size is cleared before the height is set to 5, so the separator
					// can be thinner than a normal button.
					rowStk.Set_fixed_MinSize(indent, new MySize());
					rowStk.Set_fixed_Height(indent, 5);
				}
				else if (tt_row == eOp.PasteNote)
				{
					rowStk.Set_fixed_Height(indent, SysConst.kHeaderButton_H);
				}
				else if (tt_row == eOp.Comment)
				{
					// Comment and DoIt rows are 1.5 header heights, truncated to an int; DoIt
					// needs the room for its two stacked labels.
					rowStk.Set_fixed_Height(indent, (int) (SysConst.kHeaderButton_H * 1.5f));
				}
				else if (tt_row == eOp.DoIt)
				{
					rowStk.Set_fixed_Height(indent, (int)(SysConst.kHeaderButton_H * 1.5f));
				}
			}
			else if (buttonSize == eButtonSize.eMid)
			{
				// Reached only with a non-null entity.
				if (entity != null)
				{
					stk = setupMyRowStkContents(indent, rowStk, entity, myLabel);
				}
				else
				{
					stk = ML.MakeFromXml(indent, ML.mrow(ML.mstring(myLabel, ""))) as MyStack;
				}
				//  add the mystck with header border added
				addToRS(indent, rowStk, stk, -1, SysConst.kDef_RowStkBut_mid_W);
				//  for Midsize button only of the special copy-drawing/copy-slectionbutton left side
				if (tt_row == eOp.CopyDrawing || tt_row == eOp.CopySelection)
                    rowStk.SetChildren_AttrScaler(indent, 0.75f);
			}
			else if (buttonSize == eButtonSize.e1p5)
			{
				if (entity != null)
				{
					stk = setupMyRowStkContents(indent, rowStk, entity, myLabel);
				}
				else
				{
					stk = ML.MakeFromXml(indent, ML.mrow(ML.mstring(myLabel, ""))) as MyStack;
				}
				//  add the mystck with header border added
				addToRS(indent, rowStk, stk, -1, SysConst.kDef_RowStkBut_1p5_W);
			}
			else if (buttonSize == eButtonSize.ep75)
			{
				if (entity != null)
				{
					stk = setupMyRowStkContents(indent, rowStk, entity, myLabel);
				}
				else
				{
					stk = ML.MakeFromXml(indent, ML.mrow(ML.mstring(myLabel, ""))) as MyStack;
				}
				//  add the mystck with header border added
				addToRS(indent, rowStk, stk, -1, ((SysConst.kDef_RowStkBut_1p5_W + SysConst.kDef_RowStkBut_sm_W) / 2));
			}
			else
			{
				//  make the small button w/o the header border
				MyStack icon = MyForms.makeStackforIcon(indent, entity);
				// Small buttons with an entity hold only the icon, sized to the small button size,
				// and stretching is turned off on the icon and its first child. That keeps the
				// fixed size from being stretched.
				if (icon._myAttr != null)
					icon._myAttr.stretch_h = false;
				if (icon.ChildFirst()._myAttr != null)
					icon.ChildFirst()._myAttr.stretch_h = false;
				int width_val = SysConst.kDef_RowStkBut_sm_W;
				int height_val = SysConst.kDef_RowStkBut_sm_H;
				// The icon and the row get the same fixed size, so the row fits the icon exactly.
				icon.Set_fixed_Size(indent, new MySize(width_val, height_val));
				rowStk.Set_fixed_Size(indent, new MySize(width_val, height_val));
                // add the original stk stand alone (no header)
                rowStk.myAddChild(indent, icon, false, -1, false);
				//  save the orginal +ML entity
				rowStk.myIcon = icon;
			}
            // return the MyRowStk
			list.Add(rowStk);
			// The row is appended last, after the grid position was worked out from the earlier
			// list count.
			return rowStk;
		}

		/// <summary>
		/// Builds a horizontal stack with the icon on the left and a vertical pair of centred
		/// labels on the right. Every piece, including the passed row, gets zero margins. The
		/// caller attaches the result.
		/// </summary>
		public static MyStack setupMultiRowStkContents(string indent, MyRowStk rowStk, ML.EntityPair entity,string my_label_1, string my_label_2)
		{
			MyStack icon = MyForms.makeStackforIcon(indent, entity);
            //  the " " is the same size as the FrameT size, but it is iRead's glitch
            string pad_str = "   ";
            // Labels are padded with three spaces, except on iOS, where no padding is added.
            if (APP.isIOS)
                pad_str = "" ;
			MyStack stk1 = ML.MakeFromXml(indent, ML.mrow(ML.mstring(pad_str + my_label_1 ))) as MyStack;
			MyStack stk2 = ML.MakeFromXml(indent, ML.mrow(ML.mstring(pad_str + my_label_2))) as MyStack;
			stk1.myMargins = new MySize();
			stk2.myMargins = new MySize();
			icon.myMargins = new MySize();
			rowStk.myMargins = new MySize();
			icon.Set_fixed_Size(indent, new MySize(SysConst.kDef_RowStkBut_sm_W, SysConst.kDef_RowStkBut_sm_H));
			// This horizontal stack is what the caller receives, with the icon first and the label
			// column second.
			MyStack rowStk_stk = new MyStack(indent, "rs_but", null, true, eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Center);
				rowStk_stk.myMargins = new MySize();
			// add stuff to rowStk_stk
			rowStk_stk.myAddChild(indent, icon, false, -1, false);
			//  make the new stack, and stick the 2 label stk into it
			MyStack stk = new MyStack(indent, "vert_stk", null, true, eStkDir.Vert_TopDown, eHorzAlign.Center, eVertAlign.Center);
			stk.myAddChild(indent, stk1, false, -1, false);
			stk.myAddChild(indent, stk2, false, -1, false);
			rowStk_stk.myAddChild(indent, stk, false, -1, false);

			//  return 
			return rowStk_stk;
		}

		/// <summary>
		/// Single-label version of setupMultiRowStkContents: icon, then one label, side by side
		/// with zero margins, at the small icon size. The result is returned unattached.
		/// </summary>
		public static MyStack setupMyRowStkContents(string indent, MyRowStk rowStk, ML.EntityPair entity , string my_label)
		{
			MyStack icon = MyForms.makeStackforIcon(indent, entity);
			//  the " " is the same size as the FrameT size, but it is iRead's glitch
			string pad_str = " ";
			if (APP.isIOS)
				pad_str = "";
			MyStack stk1 = ML.MakeFromXml(indent, ML.mrow(ML.mstring(pad_str + my_label))) as MyStack;
			stk1.myMargins = new MySize();
			icon.myMargins = new MySize();
			rowStk.myMargins = new MySize();
			icon.Set_fixed_Size(indent, new MySize(SysConst.kDef_RowStkBut_sm_W, SysConst.kDef_RowStkBut_sm_H));
			MyStack rowStk_stk = new MyStack(indent, "rs_but", null, true, eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Center);
			rowStk_stk.myMargins = new MySize();
			// add stuff to rowStk_stk
			rowStk_stk.myAddChild(indent, icon, false, -1, false);
			//  make the new label stk 
			rowStk_stk.myAddChild(indent, stk1, false, -1, false);
			//  return 
			return rowStk_stk;
		}
	}
}
