using System;
using System.Collections.Generic;
using DebugStuff;

namespace EqE_App
{
	/// <summary>
	/// One row (or one button of a row grid) of a dialog, op menu or list view: a horizontal stack
	/// that knows its grid place (myRow:myCol), its list view, its handlers, and whether it is the
	/// active choice among the rows of its mutEx_List.
	/// </summary>
	public class MyRowStk : MyStack
	{
		/// <summary>
		/// The neighbours of a row in its menu's grid; null at an edge.
		/// </summary>
		public class RowNav
		{
			public MyRowStk prevRow, nextRow, prevCol, nextCol;
		}

		public int myRow;
		public int myCol;
		public int myTTDiag_list_idx;
		public string MyHelpString;
		public object myObject;                  // what the row stands for, e.g. an OpMenuBut_Stuff
		public MyStack myIcon;                   // the icon of a small op-menu button
		public MyForms.MyControl_ListView myListView;
		public MyDiagButton buttonClicked;       // the button of the row that was last clicked

		public Func<string, MyRowStk, MyToolTip, bool> onClick;
		public Func<string, MyRowStk, MyToolTip, bool> onArrow;
		public Func<string, MyRowStk, MyToolTip, bool> onEnter;
		public List<MyRowStk> mutEx_List;        // rows of which only one is active at a time

		public bool isPartOfHorzStack;
		public bool isOpenDir;
		public bool isMarked;
		public bool touched2;                    // second touch of a cycling button
		public bool touched3;                    // third touch

		bool __isActive = false;
		MyColor __inactiveBackColor = null;

		public MyRowStk(string indent, string name, int row, int col, string helpStr)
			: base(indent, name, null, true, eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Center)
		{
			myRow = row;
			myCol = col;
			MyHelpString = helpStr;
		}

		public MyRowStk(string indent, string name, int row, MyForms.MyControl_ListView lv, string helpStr)
			: this(indent, name, row, 0, helpStr)
		{
			myListView = lv;
		}

		public MyOp.eOp tt_row
		{
			get
			{
				MyOp.OpMenuBut_Stuff stuff = myObject as MyOp.OpMenuBut_Stuff;
				return stuff != null ? stuff.tt_row : default(MyOp.eOp);
			}
		}

		public bool isActive { get { return __isActive; } }

		/// <summary>
		/// An active row shows the pressed-button colours; going inactive restores the row's own
		/// background.
		/// </summary>
		public void setisActive(string indent, bool active)
		{
			if (active == __isActive) { return; }
			if (APP.Debug_EqEditTouches) { MyDebug.DPrint($"{indent}{namedPtr}  isActive: {active}"); }
			__isActive = active;
			if (active)
			{
				__inactiveBackColor = _myBackgroundColor;
				_myBackgroundColor = SysConst.kDef_Button_Active_BackColor;
				SetChildren_FontColor(indent, SysConst.kDef_Button_Active_FontColor);
			}
			else
			{
				_myBackgroundColor = __inactiveBackColor ?? MyColors.Clear;
				SetChildren_FontColor(indent, SysConst.kDef_Button_FontColor);
			}
			APP.RefreshMe(indent, this);
		}

		/// <summary>
		/// Turns off the other rows of the mutually exclusive set; this row is left as it is.
		/// </summary>
		public void clearMutEx_Active(string indent)
		{
			if (mutEx_List == null) { return; }
			foreach (MyRowStk rs in mutEx_List.ToArray())
			{
				if (rs != this) { rs.setisActive(indent, false); }
			}
		}

		/// <summary>
		/// Neighbours in the menu this row belongs to: the nearest row above/below (closest
		/// column) and the columns left/right in the same row.
		/// </summary>
		public RowNav rowNav
		{
			get
			{
				RowNav nav = new RowNav();
				MyToolTip tt = Get_Parent_ClassType<MyToolTip>(this) ?? APP.Current_Menu;
				List<MyRowStk> list = tt?.rowStk_List;
				if (list == null) { return nav; }
				foreach (MyRowStk rs in list)
				{
					if (rs == this) { continue; }
					if (rs.myRow == myRow)
					{
						if (rs.myCol == myCol - 1) { nav.prevCol = rs; }
						if (rs.myCol == myCol + 1) { nav.nextCol = rs; }
					}
					else if (rs.myRow < myRow)
					{
						if (nav.prevRow == null || rs.myRow > nav.prevRow.myRow
							|| (rs.myRow == nav.prevRow.myRow && Math.Abs(rs.myCol - myCol) < Math.Abs(nav.prevRow.myCol - myCol)))
						{ nav.prevRow = rs; }
					}
					else
					{
						if (nav.nextRow == null || rs.myRow < nav.nextRow.myRow
							|| (rs.myRow == nav.nextRow.myRow && Math.Abs(rs.myCol - myCol) < Math.Abs(nav.nextRow.myCol - myCol)))
						{ nav.nextRow = rs; }
					}
				}
				return nav;
			}
		}
	}
}
