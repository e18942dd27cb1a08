using System;
using System.Globalization;
using System.Linq;
using DebugStuff;

namespace EqE_App
{
	public partial class MyOp : MyToolTip
	{
		#region why the menu is open
		/// <summary>
		/// Records why the operation menu opens and, for a cell or row, what it acts on.
		/// </summary>
		public static void DD__setOpMenuReason(string indent, eOMReason reason, MyBase mb = null)
		{
			MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}   {2}", indent, reason, mb?.namedPtr));
			APP.DD__OpMenuReason = reason;
			OpMenu_MB = mb;
		}

		public static bool doingRow => DD__OpMenuReason == eOMReason.row || DD__OpMenuReason == eOMReason.row_full;
		public static bool doingRowCell_lt => DD__OpMenuReason == eOMReason.cell_lt || DD__OpMenuReason == eOMReason.cell_lt_full;
		public static bool doingRowCell_rt => DD__OpMenuReason == eOMReason.cell_rt || DD__OpMenuReason == eOMReason.cell_rt_full;
		// the selection's own row (onClk_eq) makes the reason equation
		public static bool doingSel => DD__OpMenuReason == eOMReason.selection || DD__OpMenuReason == eOMReason.selection_full
		                            || DD__OpMenuReason == eOMReason.equation || DD__OpMenuReason == eOMReason.equation_full;
		public static bool doingSel_key => DD__OpMenuReason == eOMReason.selection_key;
		public static bool doingMatrix => DD__OpMenuReason == eOMReason.matrix;
		public static bool doingDrawing => DD__OpMenuReason == eOMReason.drawing;
		public static bool doingRowCmt => DD__OpMenuReason == eOMReason.comment;
		#endregion

		public static MyBase lastCursor => this__lastCursor.get;
		public static MyBase setlastCursor(string indent, MyBase mb) { return this__lastCursor.set(indent, mb); }

		/// <summary>
		/// The operations whose buttons are switched on.
		/// </summary>
		public MyLinkedList<eOp> getActiveOp_list(string indent)
		{
			MyLinkedList<eOp> list = new MyLinkedList<eOp>("");
			if (APP.OpMenu_List == null) return list;
			foreach (MyRowStk rs in APP.OpMenu_List.ToArray())
				if (rs.isActive) list.Add(Get_eOp_for(rs));
			return list;
		}

		#region the markup of the target with the active operations applied
		public string OpMenuXml_forMenu(string indent, eOp what)
		{
			return OpMenuXml_DispOrPaste(indent, out _, out _, out _, out _, out _, out _, false, true, what);
		}

		/// <summary>
		/// The markup to paste; turnOffCursor takes the editing cursor away first (pasting into a
		/// drawing).
		/// </summary>
		public string OpMenuXml_forPaste(string indent, eOp what, bool turnOffCursor = false)
		{
			if (turnOffCursor) APP.TurnCurrentCursorOff(indent);
			return OpMenuXml_DispOrPaste(indent, out _, out _, out _, out _, out _, out _, false, false, what);
		}

		public string OpMenuXml_forPaste_Comment(string indent, eOp what)
		{
			return OpMenuXml_DispOrPaste(indent, out _, out _, out _, out _, out _, out _, true, false, what);
		}
		#endregion

		/// <summary>
		/// A number as markup; a negative number is a minus and its magnitude.
		/// </summary>
		public static string double_to_xml(string indent, double d, bool scientific)
		{
			string num = Math.Abs(d).ToString(scientific ? "0.###E+0" : "G10", CultureInfo.InvariantCulture);
			return (d < 0) ? ML.mrow(ML.mo("-") + ML.mn(num)) : ML.mn(num);
		}

		/// <summary>
		/// Puts the contents into a menu row (at idx, or last when idx is -1); a positive width
		/// fixes the row's width.
		/// </summary>
		public static void addToRS(string indent, MyRowStk rowStk, MyStack contents, int idx, int width)
		{
			if (rowStk == null || contents == null) return;
			if (idx < 0) rowStk.myAddChild(indent, contents);
			else rowStk.myAddChild(indent, contents, true, idx);
			if (width > 0) rowStk.Set_fixed_Width(indent, width);
		}

		/// <summary>
		/// The arrow keys start from the rows marked first and last, else the menu's ends; the
		/// neighbours of each row come from its place in the menu (MyRowStk.rowNav).
		/// </summary>
		public void setupNavigation(string indent)
		{
			firstRow = MyOp.FirstRow ?? rowStk_List?.FirstOrDefault();
			lastRow = MyOp.LastRow ?? rowStk_List?.LastOrDefault();
			MyDebug.DPrint(Global.sprintf("{0}first: {1}   last: {2}", indent, firstRow?.namedPtr, lastRow?.namedPtr));
		}

		/// <summary>
		/// Drops the selected buttons and the menu's drawn rows (the row list stays APP's).
		/// </summary>
		public void Clear(string indent)
		{
			clearCurrentRows(indent);
			setCurrentRS_eq_or_row(indent, null);
			ClearList(indent, false);
		}

		#region do it
		public bool isDoIt_Button(string indent, MyRowStk rowStk)
		{
			return rowStk != null && Get_eOp_for(rowStk) == eOp.DoIt;
		}

		/// <summary>
		/// Applies the switched-on operations: the result is pasted over what the menu was opened
		/// on (replacing, or red-lining, the selection when that operation is on) and the menu
		/// closes.
		/// </summary>
		public void DoItButton(string indent, APP.eDD__Event theEvent, eTouchType touchType, bool ctrlDown = false, bool shiftDown = false)
		{
			MyDebug.DPrint(Global.sprintf("{0}{1}   {2} {3}   enabled: {4}", indent, DD__OpMenuReason, theEvent, touchType, dotIt_Button_Enabled));
			if (!dotIt_Button_Enabled) return;
			if (doingDrawing)
			{
				// the shape picked in the palette goes where the drawing was touched; shift keeps the palette open
				APP.m_NewDrawing_forOp(getActiveOp_list(indent).First(), APP.DD__SavedRelativePt, ctrlDown, shiftDown);
				if (!shiftDown) APP.DD__Clear(indent);
				return;
			}
			MyBase cell = OpMenu_MB ?? APP.DD__Source?.Cell ?? (MyBase)APP.Selected_Cell;
			MyBase row = cell?.Get_myEqRow(false) ?? cell?.Get_myEqRowCmt(false) ?? APP.DD__Source?.theRow ?? APP.DD__Row;
			// A replace goes into the selection the menu was opened on; otherwise the paste is at the cursor, at
			// a touched target, else at the far end of what the menu was opened on (opening it dropped the cursor).
			if ((isTT_ReplaceSel || isTT_ReplaceSelRL) && APP.isValid(APP.DD__Source_SelList)) APP.DD__setTarget_SelList(indent, APP.DD__Source_SelList, cell);
			else if ((APP.ActiveNode ?? APP.DD__Target_MB ?? cell?.GetCursorFar(indent, eCursorLoc.Right)) is MyBase at) APP.DD__setTarget_MB(indent, at);
			APP.DD__haveTargetDoPaste(indent, row, cell, true, isTT_ReplaceSel, isTT_ReplaceSelRL, shiftDown, ctrlDown);
			APP.DD__setTarget_SelList(indent, null, null);
			APP.Dialog_Off(indent, this);
			// the copied marks of what the menu was opened on go with it, as after the other pastes
			APP.getTopmostMyPage()?.ForceClrIsCopied_recur(indent);
		}

		/// <summary>
		/// Enter does it; Space presses the selected button (Do It when that is the one).
		/// </summary>
		public void DoIt_Key(string indent, APP.eToDo key)
		{
			if (key == APP.eToDo.eButton_Enter || isDoIt_Button(indent, CurrentRS))
			{
				DoItButton(indent, APP.eDD__Event.none, eTouchType.enterKey);
				return;
			}
			if (CurrentRS != null && !onClick(indent, CurrentRS))
				setup_CurrentButton(indent, CurrentRS, eTouchType.spaceKey);
		}

		/// <summary>
		/// Escape first drops the menu's selected button; true when there was one.
		/// </summary>
		public bool doEscape(string indent)
		{
			if (CurrentRS == null) return false;
			clearCurrentRows(indent);
			APP.RefreshMe(indent, this);
			return true;
		}

		/// <summary>
		/// The help text of the selected button, shown while drawing.
		/// </summary>
		public string getLiveHelp_Msg_atDraw(string indent)
		{
			return (CurrentRS ?? CurrentRS_eq_or_row)?.MyHelpString;
		}
		#endregion
	}
}
