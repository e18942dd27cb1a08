/*
 * Keeps a vertical stack of MyMultiLineTF rows and reflows their content to fit the stack's width.
 * Content enters through wrapString, loadContent or addMBList, and handleWordWrap drives the
 * reflow. First HandleNewLines detaches every item from every row and rebuilds one row per line
 * break, and getRowInfo measures each row. Each row wider than the stack is then emptied and split
 * by findLineBreaks into inclusive index ranges: the first range goes back into the row and the
 * rest go into new rows inserted after it. Afterwards the owning equation row or its page is laid
 * out again, and rows made here come from getNewRowTF so they share the stack's margins, font and
 * alignment.
 */
using System;
using System.Linq;
using DebugStuff;
using vec = EqE_App.SysConst;

namespace EqE_App
{
	public class MyMultiLineStk : MyStack
	{
		/// <summary>
		/// Static depth counter shared by all instances; handleWordWrap raises it on entry and
		/// lowers it on exit only to tag its debug indent, e.g. "WW__1__:" for an outer call and
		/// "WW__2__:" for a call nested inside it.
		/// </summary>
		private static int nestCnt = 0;
		public bool searchForPred;
		/// <summary>
		/// Backing field for the myWW_Margins property, whose value getNewRowTF assigns to each new
		/// row.
		/// </summary>
		private MySize ___myWW_Margins = null;
		private MySize myWW_InnerMargins = null;
		/// <summary>
		/// Only read by dumpWordList.
		/// </summary>
		private MyArrayList<string> lineList;

		public string DumpExtraStuff()
		{
			return base.DumpExtraStuff();
		}

		/// <summary>
		/// Builds a one-row stack holding str, with both the stack and the row capped at maxW. The
		/// row is created, filled with nodes made from the string, given the font size and then
		/// attached to the stack.
		/// </summary>
		public static MyMultiLineStk wrapString(string indent, string str, int maxW, int fontSize, MyColor color,
			eHorzAlign horz)
		{
			MyMultiLineStk mmls = makeInstance(indent,
				new MyRectangle(0, 0, maxW, 300), new MySize(6, 1), new MySize(0, 1),
				new FontDef(fontSize, eFontType.Default, null), color, horz);

			mmls.Set_fixed_MaxSize(indent, new MySize(maxW, 0));

			MyStack row = null;

			row = mmls.getNewRowTF(indent);

			MyStack node = MyStack.CreateNodesFromStr_wrap(indent, null, false, str, str, null, null);

			row.myAddChild(indent, node);
			// The font size is applied after the nodes are added so that it reaches them.
			row.SetChildren_FontSize(indent, fontSize);

			row.Set_fixed_MaxSize(indent, new MySize(maxW, 0));
			mmls.myAddChild(indent, row);

			return mmls;
		}

		/// <summary>
		/// Calls the constructor and, when word-wrap debugging is on, logs where the call came
		/// from.
		/// </summary>
		public static MyMultiLineStk makeInstance(string indent, MyRectangle rect, MySize margins, MySize innerMargins,
			FontDef fontDef, MyColor backColor, eHorzAlign horz)
		{
			MyMultiLineStk new_mmls = new MyMultiLineStk(indent, rect, margins, innerMargins, fontDef, backColor,
				horz);

			if (APP.Debug_WordWrap)
			{
				MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}", indent,
						Dynamics.NamedPtr(new_mmls)),
					false, "makeInstance");
			}

			return new_mmls;
		}

		/// <summary>
		/// Resets both margins to zero and turns the cursor off; the constructor calls this before
		/// storing the supplied margins, so the supplied values win.
		/// </summary>
		public void setupDefaults()
		{
			_myXmlElement = "my_wordwrap";

			SetNoCursor("");
			myWW_Margins = new MySize(0, 0);
			myWW_InnerMargins = new MySize(0, 0);
		}

		/// <summary>
		/// Passes Vert_TopDown so rows stack from top to bottom; the Top vertical alignment given
		/// to the base is then replaced by Center.
		/// </summary>
		public MyMultiLineStk(string indent, MyRectangle rect, MySize margins, MySize innerMargins, FontDef fontDef,
			MyColor backColor, eHorzAlign horz)
			: base(indent + "WWStk: ", "--wwStk--", rect,  false, eStkDir.Vert_TopDown, horz,
				eVertAlign.Top)
		{
			isMultiLine = true;
			setupDefaults();

			_myXmlElement = "my_wordwrap";
			myVertAlign = eVertAlign.Center;

			myWW_Margins = margins;
			myWW_InnerMargins = innerMargins;
			_myBackgroundColor = backColor;
			_myBackgroundColor_2 = null;
		}

		/// <summary>
		/// The setter stores the value as given, null included.
		/// </summary>
		private MySize myWW_Margins
		{
			get => ___myWW_Margins;
			set
			{
				var m = value?.H;
				___myWW_Margins = value;
			}
		}


		/// <summary>
		/// Replaces all content with one row holding mb_list in order. The row is attached before
		/// loading because loadLineToTF reads the row's parent alignment. No splitting happens
		/// here; handleWordWrap does that.
		/// </summary>
		public void loadContent(string indent, MyArrayList<MyBase> mb_list)
		{
			if (APP.Debug_WordWrap)
			{
				MyDebug.DPrint_whereFrom(
					Global.sprintf("{0}{1} loadContent mb_list.Count: {2}", indent, namedPtr, mb_list.Count),
					MyDebug.kDeepStack, "loadContent");
			}

			ClearList(indent);

			var TF = getNewRowTF(indent);
			myAddChild(indent, TF);

			loadLineToTF(indent, mb_list, TF);
		}

		/// <summary>
		/// Stores each row's total width and first-word width in its theRowInfo. Each child is cast
		/// to MyMultiLineTF, so the stack must hold only rows when this runs.
		/// </summary>
		private void getRowInfo(string indent)
		{
			var listOfrows = new MyForEach<MyBase>(ChildListToArray());
			while (listOfrows.inRange)
			{
				var TF = (MyMultiLineTF)listOfrows.current;
				int width, first_word, width_extra;
				width = getRowWidth_Pixels(indent, TF, out width_extra, out first_word);
				TF.theRowInfo = new rowInfo(width, width_extra, first_word);
				listOfrows.next();
			}
		}

		private bool isValid(MyLinkedList<rowInfo> list)
		{
			if (list == null || list.Count <= 0) return false;

			return true;
		}

		/// <summary>
		/// Re-splits the content so that each row starts at a line break. Every item is detached
		/// from every row into one ordered list, all rows are dropped, and rows are rebuilt, with a
		/// new row started whenever an item reports isLineBreak. The break item itself becomes the
		/// first item of its new row: for items a, b, NL, c the result is rows [a b] and [NL c]. An
		/// empty stack is left unchanged, and exceptions are dumped without an assert.
		/// </summary>
		public void HandleNewLines(string indent)
		{
			try
			{
				if (!HasChildren())
					return;

				var list = new MyLinkedList<MyBase>();

				if (APP.Debug_WordWrap)
				{
					DumpAll(indent + "Before getting ALL the mbs: ", 0, true);
				}

				var listOfrows = new MyForEach<MyBase>(ChildListToArray());
				while (listOfrows.inRange)
				{
					getAllMBs(indent, list, (MyMultiLineTF)listOfrows.current);
					listOfrows.next();
				}

				if (APP.Debug_WordWrap)
				{
					MyDebug.DPrint(Global.sprintf("{0}  mb_list: {1}", indent, list.Count));
				}

				// getAllMBs has already emptied the rows, so this clears only the empty row
				// containers.
				ChildClearAll(indent);

				var TF = getNewRowTF(indent);
				myAddChild(indent, TF);

				var mb_Array = new MyForEach<MyBase>(list.ToArray());
				while (mb_Array.inRange)
				{
					var mb = mb_Array.current;

					if (mb.isLineBreak())
					{
						TF = getNewRowTF(indent);
						myAddChild(indent, TF);
					}

					TF.myAddChild(indent, mb);
					mb_Array.next();
				}

				if (APP.Debug_WordWrap)
				{
					MyDebug.DPrint(
						Global.sprintf(
							"{0}after splitting for new lines    should have only TF's for each newLine, including first  ",
							indent));
					DumpAll(indent + "after splitting for new lines", 0, true);
				}
			}
			catch (Exception e)
			{
				Global.DumpException_no_Assert(e);
			}
		}


		/// <summary>
		/// Line breaks are resolved first so that each row measured by getRowInfo is one logical
		/// line; then every row wider than this stack's myWidth is split by doTheWordWrap_TF.
		/// </summary>
		public bool handleWordWrap(string indent)
		{
			string prevIndent = indent;

			nestCnt++;
			indent = indent + "WW__" + nestCnt + "__:";

			bool ret = false;

			try
			{
				if (APP.Debug_WordWrap)
				{
					MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1,-40}   Count: {2}", indent,
							Dynamics.NamedPtr(this), Count),
						false);
				}

				var needWordWrap = false;

				HandleNewLines(indent);
				getRowInfo(indent);

				// The row array is a snapshot taken before wrapping, so rows inserted by
				// doTheWordWrap_TF are not revisited in this pass.
				var listOfrows = new MyForEach<MyBase>(ChildListToArray());
				var ix = 0;
				while (listOfrows.inRange)
				{
					var TF = (MyMultiLineTF)listOfrows.current;

					if (APP.Debug_WordWrap)
					{
						MyDebug.DPrint(Global.sprintf(
							"{0}{1,-40}   TF.theRowInfo.widthPixels {2}   this.myWidth {3}", indent,
							Dynamics.NamedPtr_rect(this), TF.theRowInfo.widthPixels, myWidth));
					}

					if (TF.theRowInfo.widthPixels > myWidth)
					{
						if (APP.Debug_WordWrap)
						{
							MyDebug.DPrint(Global.sprintf("{0}{1,-40}  needWordWrap = true;", indent,
								Dynamics.NamedPtr_rect(this)));
						}

						needWordWrap = true;
						doTheWordWrap_TF(indent, TF);
					}

					ix++;
					listOfrows.next();
				}

				var eqRow = Get_myEqRow(false);
				var eqRowCmt = Get_myEqRowCmt(false);

				// if this is happening because we just did wordWrap
				//   then need to recalculate all of the EQ stuff
				if (needWordWrap)
				{
					// Rows were added, so the whole page holding the row returned by getNonNull is
					// laid out again.
					MyBase.getNonNull(eqRow, eqRowCmt)?.Get_myPage(false)
						?.CalcSizeLayout(indent, eDebug.Turn_Off, true, false, false, false, false);
				}
				else
				{
					// No row was added, so only that row is laid out again and the Y positions of
					// its section and page are recomputed.
					MyBase.getNonNull(eqRow, eqRowCmt)
						?.CalcSizeLayout(indent, eDebug.Turn_Off, true, false, false, false, false);
					MyBase.getNonNull(eqRow, eqRowCmt)?.Get_mySection(false)?.Calc_Ys(indent, true);
					MyBase.getNonNull(eqRow, eqRowCmt)?.Get_myPage(false)?.Calc_Ys(indent, true);
				}
			}
			catch (Exception e)
			{
				Global.DumpException(e);
				ret = false;
			}

			// This runs after the try/catch, so a caught exception still lowers the nesting count.
			nestCnt--;
			indent = prevIndent;

			return ret;
		}


		/// <summary>
		/// Splits one over-wide row in place. getAllMBs leaves TF empty, the first line goes back
		/// into TF, and each further line goes into a new row requested at lastIdx + 1, right below
		/// the row filled before it. Example: lines L0, L1 and L2 from a row at index 4 end up with
		/// L0 in row 4, L1 in a new row at 5 and L2 in a new row at 6.
		/// </summary>
		private static void doTheWordWrap_TF(string indent, MyMultiLineTF TF)
		{
		
			var list = new MyLinkedList<MyBase>();

			// get the entire contents of this row into 'list'
			getAllMBs(indent, list, TF);
			var wordContent = list;
			var stkWidth = TF.myWidth;

			if (APP.isValid(wordContent, 1))
			{
				var lineList = WordWrap_getWords_TF(indent, TF, wordContent);

				if (APP.Debug_WordWrap)
				{
					var fe = new MyForEach<MyArrayList<MyBase>>(lineList.ToArray());
					var ix = 0;
					while (fe.inRange)
					{
						MyDebug.DPrint(Global.sprintf("{0} LineList[{1}]: {2}", indent, ix++,
							debug_Str_FromArrayList(fe.current)));
						fe.next();
					}

					TF.DumpAll(indent);
				}


				// after breaking the row content into the various lines that each new row should be, add those lines below
				var currentTF = TF;
				var lastIdx = currentTF.myIndex;
				foreach (var sub_list in lineList)
				{
					if (currentTF == null)
					{
						if (APP.Debug_WordWrap)
						{
							MyDebug.DPrint(Global.sprintf("{0} Add a row ", indent));
						}

						// The method is static, so it reaches the stack through TF._myParent,
						// which must be a MyMultiLineStk for the cast to hold.
						currentTF = ((MyMultiLineStk)TF._myParent).getNewRowTF(indent);
						((MyMultiLineStk)TF._myParent).myAddChild(indent, currentTF, true,
							lastIdx + 1);
						lastIdx = currentTF.myIndex;
					}
					else
					{
						if (APP.Debug_WordWrap)
						{
							MyDebug.DPrint(Global.sprintf("{0} use existing row", indent));
						}
					}

					loadLineToTF(indent, sub_list, currentTF);

					if (APP.Debug_WordWrap)
					{
						MyDebug.DPrint(Global.sprintf("{0} currentTF: {1}", indent, currentTF.namedPtr));
					}

					// after the first content goes in, clear-out the reference
					// next we need something to insert below, so start a new row using the 'TF'
					currentTF = null;
				}
			}
		}

		/// <summary>
		/// Creates a detached row styled from this stack: margins, inner margins, font def and
		/// horizontal alignment come from the stack, the width stretches and the cursor is off. The
		/// stack's background is assigned first and then overwritten with Clear for both background
		/// colors.
		/// </summary>
		public MyMultiLineTF getNewRowTF(string indent)
		{
			MyMultiLineTF TF = new MyMultiLineTF(indent, "multiTF", myHorzAlign);

			TF.myMargins = myWW_Margins;
			TF.myInnerMargins = myWW_InnerMargins;
			TF._myBackgroundColor = _myBackgroundColor;
			TF._myStkFontDef = _myStkFontDef;
			TF._myAttr.matched_w = false;
			TF._myAttr.stretch_w = true;
			TF._myAttr.no_cursor = true;

			TF._myBackgroundColor = MyColors.Clear;
			TF._myBackgroundColor_2 = MyColors.Clear;

			return TF;
		}


		/// <summary>
		/// Joins the XML of each row, indented four spaces deeper. Any child that is not a
		/// MyMultiLineTF triggers a parent dump and an assert before the cast.
		/// </summary>
		public string getXml_Cell(string indent, ML.eGetXml getXml, bool debug_this = false)
		{
			string ret = "";

			ret += "";
			var listOfrows = new MyForEach<MyBase>(ChildListToArray());
			while (listOfrows.inRange)
			{
				var mb = listOfrows.current;

				if (!(mb is MyMultiLineTF))
				{
					_myParent?.DumpAll(indent);
					MyDebug.DoAssert(mb is MyMultiLineTF, "all rows must be MyMultiLineTF, got: " + mb.GetType());
				}

				var TF = (MyMultiLineTF)mb;
				ret += TF.getXml(indent + "    ", getXml, debug_this);
				listOfrows.next();
			}

			ret += "";

			return ret;
		}

		/// <summary>
		/// Equal only when n has the same runtime type and the same savedOriginalName; content and
		/// layout are not compared.
		/// </summary>
		public override bool isEqualTo(string indent, MyBase n)
		{
			if (GetType() != n.GetType())
				return false;

			if (savedOriginalName.Equals(((MyMultiLineStk)n).savedOriginalName))
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// Parses xml into one item and appends it as a direct child of the stack, not inside a
		/// row. A non-null act is replaced with a new MyTouches built on DoSelectTF and DoNothing,
		/// while a null act stays null. The flag that MakeFromXml fills is discarded.
		/// </summary>
		public void addMBList(string indent, string xml, bool editable, MyTouches act)
		{
			if (APP.Debug_WordWrap)
			{
				MyDebug.DPrint(Global.sprintf("{0} here", indent));
			}

			var dummy = false;

			if (act != null)
			{
				act = new MyTouches(APP.DoSelectTF, APP.DoNothing, null);
			}

			var mb = ML.MakeFromXml(indent, xml, editable, act, ref dummy);


			myAddChild(indent, mb);
		}

		private void dumpWordList(string indent)
		{
			foreach (var x in lineList)
			{
				MyDebug.DPrint(Global.sprintf("{0}{1}", indent, x));
			}
		}

		public class rowInfo
		{
			public int widthPixels;
			public int widthPixels_Extra;
			public int widthPixels_FirstWord;
			/// <summary>
			/// Each instance is numbered from a shared counter. Static fields are set before the
			/// first instance exists, so the first rowInfo gets 1, the next 2, and so on.
			/// </summary>
			private int myInstance = instance++;

			public rowInfo(int _width, int _width_extra, int _width_first)
			{
				widthPixels = _width;
				widthPixels_Extra = _width_extra;
				widthPixels_FirstWord = _width_first;
			}

			public string ToString()
			{
				return Global.sprintf("rowInfo__{0}   widthPixels: {1}    firstWord: {2}", myInstance,
					widthPixels, widthPixels_FirstWord);
			}

			private static int instance = 1;
		} // rowInfo

		/// <summary>
		/// Returns the sum of all the children's widths. first_word_width adds up the children
		/// before the first one whose isSplitHere is true, leaving that split item out. Example:
		/// widths 10, 12, split 5 and 8 give 35, with a first word of 22. With no split item, the
		/// first word spans the whole row. width_extra is returned as 0, and an empty row gives all
		/// zeros.
		/// </summary>
		private int getRowWidth_Pixels(string indent, MyStack row, out int width_extra, out int first_word_width)
		{
			bool foundFirstWord = false;
			int width = 0;
			first_word_width = 0;
			width_extra = 0;

			if (row.Count == 0)
				return 0;


			foreach (var mb in row.ChildList())
			{
				width += mb.myWidth;

				if (APP.Debug_WordWrap)
				{
					MyDebug.DPrint(Global.sprintf("{0}    width: {1}   vs. {2}        {3}", indent, width, myW,
						Dynamics.NamedPtr(mb)));
				}

				if (foundFirstWord == false)
				{
					if (APP.Debug_WordWrap)
					{
						MyDebug.DPrint(Global.sprintf(
							"{0}                                       need first word: ", indent));
					}

					if (mb.isSplitHere())
					{
						foundFirstWord = true;
					}
					else
					{
						first_word_width = first_word_width + mb.myWidth;
					}
				}
			}

			if (APP.Debug_WordWrap)
			{
				MyDebug.DPrint(Global.sprintf(
					"{0} ret: {1}   width_extra: {2}          first_word_width: {3}        {4}", indent, width,
					width_extra, first_word_width, Dynamics.NamedPtr(this)));
			}

			return width;
		}

		// gets 'start' through and including 'end'
		private static MyArrayList<MyBase> getSplit(int start, int end, MyBase[] myText)
		{
			// Requires start <= end < myText.Length, so every returned slice holds at least one
			// item.
			MyDebug.DoAssert((start <= end && end < myText.Length),
				Global.sprintf("start/end not in range: {0}/{1}    length: {2}", start, end, myText.Length));

			var tempPool = new MyArrayList<MyBase>();
			for (var i = start; i <= end; i++)
			{
				tempPool.Add(myText[i]);
			}

			return tempPool;
		}

		/// <summary>
		/// Turns the row's items into consecutive slices, one per output line, using break indices
		/// from findLineBreaks. Those indices are measured against the parent stack's width, not
		/// the row's own width. Each index is the inclusive end of a slice, and the next slice
		/// starts one past it. Because findLineBreaks ends its list with the last index, the tail
		/// step adds a slice only when that index is missing. The else branch covers an empty break
		/// list.
		/// </summary>
		private static MyLinkedList<MyArrayList<MyBase>> WordWrap_getWords_TF(string indent, MyMultiLineTF TF,
			MyLinkedList<MyBase> allList)
		{
			MyLinkedList<MyArrayList<MyBase>> ret = new MyLinkedList<MyArrayList<MyBase>>();

			MyBase[] myText = allList.ToArray();
			allList.Clear(); // we broke the nodes out, to they are all references,-- clear it out, cause we're done with it
			var field_Width = TF._myParent.myWidth;

			var line_break = findLineBreaks(indent, myText, field_Width);

			int start = 0;
			int end = 0;

			if (line_break.Count > 0)
			{
				// first handle the 1'st -> n-1,   line breaks
				for (var i = 0; i < line_break.Count; i++)
				{
					// Example: breaks 2 and 4 over five items give the slices 0..2 and 3..4.
					end = line_break.AtIndex(i);
					var x = getSplit(start, end, myText);
					ret.Add(x);
					start = end + 1;
				}

				// handle the n'th to the end
				if (start < myText.Length)
				{
					var x = getSplit(start, myText.Length - 1, myText);
					ret.Add(x);
				}
			}
		
		
		else
			{
				var x = getSplit(0, myText.Length - 1, myText);
				ret.Add(x);
			}

			if (APP.Debug_WordWrap)
			{
				var fe = new MyForEach<MyArrayList<MyBase>>(ret.ToArray());
				while (fe.inRange)
				{
					MyDebug.DPrint(Global.sprintf("{0} WordWrap words[{1}]: {2} ", indent, fe.currentIdx,
						debug_Str_FromArrayList(fe.current)));
					fe.next();
				}
			}


			return ret;
		}

		/// <summary>
		/// Makes one greedy pass that adds up widths. When the total passes useWidth, it picks a
		/// break index, the inclusive last item of the current line, and resets the total for the
		/// next line.
		/// </summary>
		private static MyArrayList<int> findLineBreaks(string indent, MyBase[] myText, int field_Width)
		{
			// Leaves room for three note-text margins; if the field width minus those margins is
			// below kMinSizeForWrap, that minimum is used instead.
			var useWidth = Math.Max(field_Width - 3 * SysConst.kDef_Mrg_NoteText_X, kMinSizeForWrap);

			var line_break = new MyArrayList<int>();

			var runningWidth = 0;
			// Index of the latest break. Because it starts at 0, a backward search on the first
			// line runs only once ix is above 1.
			var lastLineBreak = 0;
			for (var ix = 0; ix < myText.Length; ix++)
			{
				runningWidth += myText[ix].myWidth;

				if (APP.Debug_WordWrap)
				{
					MyDebug.DPrint(Global.sprintf("{0} runningWidth {1} vs useWidth {2}      myText[{3}] {4}",
						indent, runningWidth, useWidth, ix, myText[ix].namedPtr));
				}

				if (runningWidth > useWidth)
				{
					// The overflowing item is itself a split point, so the line ends just before
					// it; the loop's ix++ then revisits it, so it opens the next line.
					if (myText[ix].isSplitHere())
					{
						ix--;
						line_break.Add(ix);
						lastLineBreak = ix;
						if (APP.Debug_WordWrap)
						{
							MyDebug.DPrint(Global.sprintf("{0} add lineBreak       myText[{1}] {2}", indent, ix,
								Dynamics.NamedPtr(myText[ix])));
						}
					}
					else
					{
						// Otherwise the code searches back from the item before the overflow for
						// the nearest split point, and that split item closes the line. Example
						// with useWidth 20 and widths 8, 8, split 4, 8, 8: the total first passes
						// 20 at index 3, the search stops at the split at index 2, and the lines
						// are 0..2 and 3..4.
						var tempIx = ix;

						// add the LineBreak looking backwards
						if(ix > lastLineBreak + 1)
						{
							runningWidth -= myText[ix].myWidth;
							ix--;
							tempIx = ix;

							while (ix > 0 && !myText[ix].isSplitHere())
							{
								if (APP.Debug_WordWrap)
								{
									MyDebug.DPrint(Global.sprintf(
										"{0}myText[{1}] {2}   working back to find break", indent, ix,
										Dynamics.NamedPtr(myText[ix])));
								}

								runningWidth -= myText[ix].myWidth;
								ix--;
							}
						}
			

						// A search that ends at or before lastLineBreak + 1 found no usable split
						// on this line, so the line is cut hard instead.
						if (ix > lastLineBreak + 1)
						{
							line_break.Add(ix);
							lastLineBreak = ix;
							if (APP.Debug_WordWrap)
							{
								MyDebug.DPrint(Global.sprintf("{0} add lineBreak       myText[{1}] {2}", indent,
									ix, Dynamics.NamedPtr(myText[ix])));
							}
						}
						else
						{
							// The hard cut is at tempIx: the item before the overflow when a
							// search ran, or the overflowing item itself when the line was too
							// short to search.
							ix = tempIx; // reset it here, cause it may have been reset above
							line_break.Add(ix);
							lastLineBreak = ix;
							if (APP.Debug_WordWrap)
							{
								MyDebug.DPrint(Global.sprintf("{0} add lineBreak ----- myText[{1}] {2}",
									indent, ix, Dynamics.NamedPtr(myText[ix])));
							}
						}
					}

					// Reset after any break; the loop's ix++ resumes at the item after the break.
					runningWidth = 0;
				}
			}

			// An empty array gives 0 from Last(); the caller only gets here with at least one
			// node.
			if (line_break.Last() != myText.Length - 1)
			{
				// Closes the last line at the final item so that every item falls into some slice.
				line_break.Add(myText.Length - 1);
				if (APP.Debug_WordWrap)
				{
					MyDebug.DPrint(Global.sprintf("{0} add lineBreak       myText[{1}] {2}", indent,
						line_break.Last(), Dynamics.NamedPtr(myText[line_break.Last()])));
				}
			}

			return line_break;
		}

		/// <summary>
		/// Detaches every child of TF in order and appends it to mb_list, leaving TF empty. Looping
		/// over an array snapshot keeps the removals from disturbing the iteration.
		/// </summary>
		private static void getAllMBs(string indent, MyLinkedList<MyBase> mb_list, MyMultiLineTF TF)
		{
			MyBase _this_ = TF;

			if (APP.Debug_WordWrap)
			{
				MyDebug.DPrint(Global.sprintf("{0} _this_: {1}     _this_.Count {2}", indent,
					Dynamics.NamedPtr(_this_), _this_.Count));
			}

			var lf = new MyForEach<MyBase>(_this_.ChildListToArray());
			while (lf.inRange)
			{
				var mb = lf.current;
				mb.RemoveMe(indent,false);
				mb_list.Add(mb);

				if (APP.Debug_WordWrap)
				{
					MyDebug.DPrint(Global.sprintf("{0} mbList: {1}", indent, Dynamics.NamedPtr(mb)));
				}

				lf.next();
			}
		}

		/// <summary>
		/// Gives tf its parent's horizontal alignment and then appends the items in order. Because
		/// it reads tf._myParent, tf must already be attached, which is why loadContent and
		/// doTheWordWrap_TF attach the row before calling. When APP.isValid rejects the array, only
		/// the alignment changes.
		/// </summary>
		private static void loadLineToTF(string indent, MyArrayList<MyBase> list, MyTextField tf)
		{
			MyStack _this_ = tf;

			if (APP.Debug_WordWrap)
			{
				MyDebug.DPrint_whereFrom(Global.sprintf("{0}  {1}", indent, tf.namedPtr),
					MyDebug.kDeepStack, "loadLineToTF");
			}

			if (APP.Debug_WordWrap)
			{
				MyDebug.DPrint(Global.sprintf("{0} MyBase list.Count: {1}", indent, list.Count));
			}

			_this_.myHorzAlign = tf._myParent.myHorzAlign;

			var mb = list.ToArray();

			if (APP.isValid(mb))
			{
				foreach (var m in mb)
				{
					if (APP.Debug_WordWrap)
					{
						MyDebug.DPrint(Global.sprintf("{0}         mb: {1}", indent, m.namedPtr));
					}

					_this_.myAddChild(indent, m);
				}
			}
		}

		/// <summary>
		/// Renders nodes as text for debug prints: tabs and newlines appear as two-character
		/// escapes, and other nodes as their entity code or character. Items that are not MyNode
		/// are left out.
		/// </summary>
		private static string debug_Str_FromArrayList(MyArrayList<MyBase> list)
		{
			string ret = "";
			foreach (var mb in list)
			{
				if (mb is MyNode)
				{
					if (mb.isEntity(Entity.Tab))
					{
						ret += "\\t";
					}
					else if (mb.isEntity(Entity.NewLine))
					{
						ret += "\\n";
					}
					else
					{
						ret += ((MyNode)mb).myEntity != null
							? ((MyNode)mb).myEntity.getUCode()
							: ((MyNode)mb).myUChar;
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Floor for the wrap width in findLineBreaks.
		/// </summary>
		private static int kMinSizeForWrap = 20;
	}
}
