using System;
using DebugStuff;

namespace EqE_App
{
	/// <summary>
	/// A section of a page: a vertical stack of rows (equation, comment and drawing rows). The
	/// rows are labelled by section letter and row number (A1, A2 ...). A compressed section
	/// shows only its first showRowCnt rows (at least one, whose label stands for the section);
	/// the others wait in compressedRows until it is expanded.
	/// </summary>
	public class MySection : MyStack
	{
		public int showRowCnt = 0;
		public MyLinkedList<MyBase> compressedRows = new MyLinkedList<MyBase>("compressedRows");
		bool __isCompressed = false;

		public MySection(string indent, string name = "")
			: base(indent + "Section: ", name, null, false, eStkDir.Vert_TopDown, eHorzAlign.Left, eVertAlign.Top)
		{
			myType.SetBit(bClassType.mySection);
			_myXmlElement = "my_section";
			setPercentage_Width(100);
			setMatchedSib_Width();
		}

		public bool isCompressed { get { return __isCompressed; } }

		public int totalRowCount { get { return Count + (__isCompressed ? compressedRows.Count : 0); } }

		/// <summary>
		/// Every row, the shown ones followed by the hidden ones.
		/// </summary>
		MyBase[] allRows()
		{
			MyBase[] shown = ChildListToArray() ?? new MyBase[0];
			if (!__isCompressed || compressedRows.Count == 0) { return shown; }
			MyBase[] all = new MyBase[shown.Length + compressedRows.Count];
			shown.CopyTo(all, 0);
			compressedRows.ToArray().CopyTo(all, shown.Length);
			return all;
		}

		/// <summary>
		/// Hides the rows after the first showRowCnt (at least one row stays).
		/// </summary>
		public void CompressMe(string indent)
		{
			if (__isCompressed) { UnCompressMe(indent); }
			int keep = Math.Max(1, showRowCnt);
			MyBase[] rows = ChildListToArray();
			if (rows != null)
			{
				for (int i = keep; i < rows.Length; i++)
				{
					rows[i].RemoveMe(indent);
					compressedRows.Add(rows[i]);
				}
			}
			__isCompressed = true;
			_myXmlElement = "my_section_cmp";
			MyDebug.DPrint($"{indent}{namedPtr}  compressed: shows {Count}  hidden {compressedRows.Count}");
		}

		public void UnCompressMe(string indent)
		{
			foreach (MyBase mb in compressedRows.ToArray())
			{
				myAddChild(indent, mb);
			}
			compressedRows.Clear(indent);
			__isCompressed = false;
			_myXmlElement = "my_section";
		}

		/// <summary>
		/// A compressed section answers false: rows cannot be added or changed until it is
		/// expanded.
		/// </summary>
		public bool checkCompressed(string indent)
		{
			if (__isCompressed)
			{
				MyDebug.DPrint($"{indent}{namedPtr}  is compressed, expand the section first");
				APP.touchAnnotate_Add(indent, "Touch the section label to expand it first");
			}
			return !__isCompressed;
		}

		/// <summary>
		/// A touch on the section label toggles compressed/expanded. doRefresh (a new showRowCnt)
		/// or doTouch (carry a compressed state over) compress to showRowCnt instead of toggling.
		/// </summary>
		public void SectionLabelTouch(string indent, bool doRefresh = false, bool doTouch = false)
		{
			if (doRefresh || doTouch || !__isCompressed)
			{
				CompressMe(indent);
			}
			else
			{
				UnCompressMe(indent);
			}
			DoRowLabels(indent);
			MyPage page = Get_myPage(false);
			page?.DoCalc_Ys_Sec_inPage(indent, false);
			Get_myView_Stk(false)?.CalcSizeLayout(indent);
			if (doRefresh) { APP.RefreshMe(indent, this); }
		}

		/// <summary>
		/// Labels every row with the section letter and its row number, e.g. B3 for the third row
		/// of the second section; the first row of a compressed section shows the range, e.g. A1-A6.
		/// </summary>
		public void DoRowLabels(string indent)
		{
			int sec = Math.Max(0, myIndex);
			string letter = ((char)('A' + sec % 26)).ToString();
			MyBase[] rows = allRows();
			for (int i = 0; i < rows.Length; i++)
			{
				string label = letter + (i + 1).ToString();
				if (i == 0 && __isCompressed && rows.Length > 1)
				{
					label += "-" + letter + rows.Length.ToString();
				}
				// A label already showing its text keeps its laid-out content (a rebuilt one is
				// unsized until its row is laid out again)
				if ((rows[i].ChildFirst() as MyTextField)?.GetMyString() == label) continue;
				if (rows[i] is MyEqRow) { (rows[i] as MyEqRow).SetMyLabel(label, rows[i].ChildFirst()?._myBackgroundColor); }
				else if (rows[i] is MyEqRowCmt) { (rows[i] as MyEqRowCmt).SetMyLabel(label); }
				else if (rows[i] is MyEqRowDrw) { (rows[i] as MyEqRowDrw).SetMyLabel(label); }
			}
		}

		public void reorderLabels(string indent)
		{
			DoRowLabels(indent);
			Get_myPage(false)?.matchLabelWidths(indent);
		}

		/// <summary>
		/// Widest row content (label plus cell contents).
		/// </summary>
		public int getContentWidth(string indent)
		{
			int w = 0;
			foreach (MyBase mb in allRows())
			{
				if (mb is MyEqRow) { w = Math.Max(w, (mb as MyEqRow).getContentWidth(indent)); }
				else if (mb is MyEqRowCmt) { w = Math.Max(w, (mb as MyEqRowCmt).getContentWidth(indent)); }
				else { w = Math.Max(w, mb.myW); }
			}
			return w;
		}

		/// <summary>
		/// Gives mb (a new row) the scale and the left-cell width of the section's other equation
		/// rows, so its label and balance column stay lined up. A row made from pasted xml is
		/// unscaled (no margins) until it is scaled as an Enter row is.
		/// </summary>
		public void matchEqRowCellWidths(string indent, MyBase mb)
		{
			MyEqRow nuRow = mb as MyEqRow;
			if (nuRow?.LeftCell == null) { return; }
			foreach (MyBase other in allRows())
			{
				MyEqRow row = other as MyEqRow;
				if (row == null || row == nuRow || row.LeftCell == null) { continue; }
				if (nuRow.scaledBy == 0 && row.scaledBy != 0)
				{
					nuRow.SavePreScaledValues(indent);
					nuRow.ScaleMe(indent, row.scaledBy, true);
				}
				nuRow.LeftCell.ClearFixedMinSize(indent);
				nuRow.LeftCell._myAttr.my_widthp = row.LeftCell._myAttr.my_widthp;
				nuRow.LeftCell.Set_Width(indent, row.LeftCell.myW);
				return;
			}
		}

		/// <summary>
		/// Moves the balance column of every row by delta_x (a drag), then lines theRow (a pasted
		/// row) up with the others.
		/// </summary>
		public void resizeForBalance(string indent, int delta_x = 0, MyEqRow theRow = null)
		{
			if (delta_x != 0)
			{
				foreach (MyBase mb in allRows())
				{
					APP.Adjust_BalanceCell(indent, mb, delta_x, false);
				}
			}
			if (theRow != null) { matchEqRowCellWidths(indent, theRow); }
		}

		/// <summary>
		/// Places the rows one under the other and sizes the section to hold them.
		/// </summary>
		public void DoCalc_Ys_1_Level(string indent, bool debug_this = false)
		{
			int y = myMargins.H;
			MyBase[] rows = ChildListToArray();
			if (rows != null)
			{
				foreach (MyBase mb in rows)
				{
					mb.Set_Y_MinChk(indent, y);
					if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(mb)}  y: {y}"); }
					y += mb.myH + myInnerMargins.H;
				}
			}
			Set_Height(indent, y + myMargins.H);
		}

		/// <summary>
		/// Lines up the label column and the balance column: the shown rows' labels all take the
		/// widest label's width (as the page's matchLabelWidths gives them, which a new layout
		/// undoes), and the left cells of the equation rows that have no width percentage all take
		/// the widest one's width.
		/// </summary>
		public void AlignColumns(string indent, bool debug_this = false)
		{
			int max_w = 0;
			MyBase[] rows = ChildListToArray();
			if (rows == null) { return; }
			foreach (MyBase mb in rows) { if (mb.ChildFirst() is MyEqLabel lbl) { max_w = Math.Max(max_w, lbl.myW); } }
			foreach (MyBase mb in rows)
			{
				if (mb.ChildFirst() is MyEqLabel lbl && lbl.myW != max_w)
				{
					mb.setMySize_MinChk(indent, new MySize(mb.myW + max_w - lbl.myW, mb.myH));
					lbl.Set_Width(indent, max_w);
				}
			}
			max_w = 0;
			foreach (MyBase mb in rows)
			{
				MyEqRow row = mb as MyEqRow;
				if (row?.LeftCell != null && row.LeftCell.percentage_Width == 0) { max_w = Math.Max(max_w, row.LeftCell.myW); }
			}
			if (max_w == 0) { return; }
			foreach (MyBase mb in rows)
			{
				MyEqRow row = mb as MyEqRow;
				if (row?.LeftCell != null && row.LeftCell.percentage_Width == 0 && row.LeftCell.myW != max_w)
				{
					// the row grows with its left cell, or its last cells are cut off
					row.setMySize_MinChk(indent, new MySize(row.myW + max_w - row.LeftCell.myW, row.myH));
					if (row.myW > myW) { setMySize_MinChk(indent, new MySize(row.myW, myH)); }
					row.LeftCell.Set_Width(indent, max_w);
					if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(row.LeftCell)}  column width: {max_w}"); }
				}
			}
		}

		public int GetVisibleRowNotes_Cnt()
		{
			int cnt = 0;
			foreach (MyBase mb in allRows())
			{
				MyRowNote rn = mb.GetChild_myRowNote();
				if (rn != null && rn.isNoteEnabled) { cnt++; }
			}
			return cnt;
		}

		public void ShowAllRowNotes(string indent)
		{
			foreach (MyBase mb in allRows())
			{
				MyRowNote rn = mb.GetChild_myRowNote();
				if (rn != null && !rn.isNoteEnabled) { rn.do_myOpen(indent, false); }
			}
		}

		public void CloseAllRowNotes(string indent)
		{
			foreach (MyBase mb in allRows())
			{
				MyRowNote rn = mb.GetChild_myRowNote();
				if (rn != null && rn.isNoteEnabled) { rn.do_myClose(indent, false); }
			}
		}
	}
}
