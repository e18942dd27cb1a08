/*
 * Keeps a cached rendered bitmap for each equation row, comment row and drawing row, and gives
 * each row kind typed access to its children by fixed position. Each row builds its MyBitmapCache
 * on first access of myBmpCache. setMyGraphicsBM stores the bitmap together with the xml and the
 * row and parent indexes it was made for. Static helpers check the runtime type of a node to find
 * its cache, clear it, or tell whether drawing to bitmap is in progress. MyEqRow uses four slots
 * (label, left, balance, right); the comment and drawing rows expect exactly two children, a label
 * and then a body.
 */
using DebugStuff;
using System;
using System.Linq;
using System.Linq.Expressions;
using static EqE_App.MyBase;

namespace EqE_App
{
	/// <summary>
	/// Cache bound to one row, given at construction; every stored field is written together by
	/// setMyGraphicsBM.
	/// </summary>
	public class MyBitmapCache
	{
		public  MyStack myRow;

		/// <summary>
		/// Read by doingDrawingToBM for this row and for its direct children.
		/// </summary>
		public bool DrawingToBM = false;

		private object     ___myGraphicsBM;
		/// <summary>
		/// Snapshot of myRow.myIndex, taken by setMyGraphicsBM each time a bitmap is stored or
		/// cleared.
		/// </summary>
		private int        ___myGraphicsBM_forMyIdx;
		/// <summary>
		/// Snapshot of the parent's myIndex; left unchanged when the row has no parent.
		/// </summary>
		private int        ___myGraphicsBM_forParIdx;
		private string     ___myGraphicsBM_forXml;		//string of xml code used to create this graphicsBM

		/// <summary>
		/// Size passed to setMyGraphicsBM; both are reset to 0 when the cache is cleared, because w
		/// and h default to 0.
		/// </summary>
		public int _W, _H;


		public MyBitmapCache(MyStack row)
		{
			this.myRow = row;
		}



		public bool is_EqRow { get {  return (myRow != null) && (myRow is MyEqRow); } }
		public bool is_EqRowCmt { get { return (myRow != null) && (myRow is MyEqRowCmt); } }
		public bool is_EqRowDrw { get { return (myRow != null) && (myRow is MyEqRowDrw); } }




















		/// <summary>
		/// True when lb, or lb's direct parent, is one of the three row kinds and that row's cache
		/// has DrawingToBM set. Only one level up is checked, so a grandchild of a row that is
		/// drawing to bitmap returns false.
		/// </summary>
		public static bool doingDrawingToBM(MyBase lb)
		{
			if (lb == null)  { return false; }

			if ((lb is MyEqRow)    && ((lb as MyEqRow).   myBmpCache.DrawingToBM)) { return true; }
			if ((lb._myParent as MyEqRow)    != null)
			if (((lb._myParent as MyEqRow).myBmpCache.DrawingToBM)) { return true; }

			if ((lb is MyEqRowCmt) && ((lb as MyEqRowCmt).myBmpCache.DrawingToBM)) { return true; }
			if (lb._myParent is MyEqRowCmt)
			if (((lb._myParent as MyEqRowCmt).myBmpCache.DrawingToBM)) { return true; }

			if ((lb is MyEqRowDrw) && ((lb as MyEqRowDrw).myBmpCache.DrawingToBM)) { return true; }
			if (lb._myParent is MyEqRowDrw)
			if (((lb._myParent as MyEqRowDrw).myBmpCache.DrawingToBM)) { return true; }


			return false;
		}







		/// <summary>
		/// Returns the row's cache and gives back the row through the out parameter. Both are null
		/// when _this_ is not one of the three row kinds. Reading myBmpCache creates the cache if
		/// it does not exist yet.
		/// </summary>
		public static MyBitmapCache getBCRow(MyBase _this_, out  MyStack the_eq_row)
		{
			the_eq_row = null;
			MyBitmapCache retValue = null;


			if (_this_ != null)
			{
				if (_this_ is MyEqRow)     { the_eq_row   = (_this_ as MyEqRow);     retValue = ((_this_ as MyEqRow)).     myBmpCache; }
				if (_this_ is MyEqRowCmt)  { the_eq_row   = (_this_ as MyEqRowCmt);  retValue = ((_this_ as MyEqRowCmt)).  myBmpCache; }
				if (_this_ is MyEqRowDrw)  { the_eq_row   = (_this_ as MyEqRowDrw);  retValue = ((_this_ as MyEqRowDrw)).  myBmpCache; }
			}

			return retValue;
		}








		/// <summary>
		/// Clears the cached bitmap when _this_ is one of the three row kinds and does nothing
		/// otherwise. A cache that did not exist is created first and then cleared.
		/// </summary>
		public static void ClearGraphicsBM(string indent, MyBase _this_)
		{
			if (_this_ == null) { return; }

			if (_this_ is MyEqRow)    {  (_this_ as MyEqRow)?.   myBmpCache?.clrMyGraphicsBM(indent); }
			if (_this_ is MyEqRowCmt) {  (_this_ as MyEqRowCmt)?.myBmpCache?.clrMyGraphicsBM(indent); }
			if (_this_ is MyEqRowDrw) {  (_this_ as MyEqRowDrw)?.myBmpCache?.clrMyGraphicsBM(indent); }
		}


		/// <summary>
		/// Tells whether lb lies inside this cache's row by asking lb for its enclosing row of the
		/// same kind. For a drawing row, lb must reach the row through a drawn shape and then a
		/// drawing; if either link is missing the result is false.
		/// </summary>
		public bool isIn(string indent, MyBase lb)
		{
			bool retValue = false;

			if (lb == null)     { return retValue;  }
			if (myRow == null)  { return retValue;  }

			if (myRow is MyEqRow)		{ retValue = (lb.Get_myEqRow(false) == myRow); }
			else
			if (myRow is MyEqRowCmt)	{ retValue = (lb.Get_myEqRowCmt(false) == myRow); }
			else
			if (myRow is MyEqRowDrw)    { retValue = (lb.Get_myDrawnShape(false)?.Get_myDrawing(false)?.Get_myEqRowDrw(false) == myRow); }

			return retValue;
		}








		/// <summary>
		/// Read-only, so the bitmap can only change through setMyGraphicsBM, which keeps the xml,
		/// indexes and size in step with it.
		/// </summary>
		public object myGraphicsBM
		{
			get { return ___myGraphicsBM; }
		}


		/// <summary>
		/// When APP.Debug_BitmapCache is on, each of these setters logs the new value and where the
		/// call came from.
		/// </summary>
		public int myGraphicsBM_forMyIdx
		{
			get { return ___myGraphicsBM_forMyIdx; }
			set
			{
				___myGraphicsBM_forMyIdx = value;
				if (APP.Debug_BitmapCache)
				{
					MyDebug.DPrint_whereFrom(Global.sprintf("setting too: {0}", ___myGraphicsBM_forMyIdx));
				}
			}
		}

		public int myGraphicsBM_forParIdx
		{
			get { return ___myGraphicsBM_forParIdx; }
			set
			{
				___myGraphicsBM_forParIdx = value;
				if (APP.Debug_BitmapCache)
				{
					MyDebug.DPrint_whereFrom(Global.sprintf("setting too: {0}", ___myGraphicsBM_forParIdx));
				}
			}
		}

		public string myGraphicsBM_forXml
		{
			get { return ___myGraphicsBM_forXml; }
			set
			{
				___myGraphicsBM_forXml = value;
				if (APP.Debug_BitmapCache)
				{
					MyDebug.DPrint_whereFrom(Global.sprintf("setting too: {0}", ___myGraphicsBM_forXml));
				}
			}
		}


		/// <summary>
		/// Stores null with empty xml; because w and h keep their default of 0, the size is reset
		/// as well.
		/// </summary>
		public void clrMyGraphicsBM(string indent)
		{
			setMyGraphicsBM( indent, null, "");
		}
			

		/// <summary>
		/// Whatever xml the caller passes, a null value forces the stored xml to "". myRow is
		/// dereferenced without a check, so the cache must have been built with a row. When
		/// clearing, a log line is written only if a bitmap was actually present.
		/// </summary>
		public void setMyGraphicsBM(string indent, object value, string xml, int w = 0, int h = 0)
		{
			if (value == null)
			{
				xml = "";

				if ((___myGraphicsBM != null) && (APP.Debug_BitmapCache))
				{
					MyDebug.DPrint_whereFrom(Global.sprintf("{0} {1} ----------------- Clearing myGraphicsBM: Null",
					                                        indent, myRow.namedPtr));
				}
			}
			else
			if (APP.Debug_BitmapCache)
			{
				MyDebug.DPrint(Global.sprintf("{0} {1} ----------------- setting myGraphicsBM: {2}   w:h {3}:{4} ",
				                              indent, myRow.namedPtr, value.GetHashCode(), w, h));

				MyDebug.DPrint(Global.sprintf("{0} {1} ----------------- setting myGraphicsBM_forXml: {2} ",
				                              indent, myRow.namedPtr, xml));
			}


			___myGraphicsBM    = value;
			myGraphicsBM_forXml   = xml;
			myGraphicsBM_forMyIdx = myRow.myIndex;

			if (myRow._myParent != null)
			myGraphicsBM_forParIdx = myRow._myParent.myIndex;

			_W = w;
			_H = h;
		}

	}





	/// <summary>
	/// A horizontal row whose children sit at the slot indexes below; it spans full width and
	/// matches its siblings' width.
	/// </summary>
	public class MyEqRow : MyStack
	{
		public string SS_NamedPtr { get { return Global.AddLeading_Hex("EqRow", myInstance); } }



		/// <summary>
		/// Static, so it is shared by every MyEqRow; it starts at 1.
		/// </summary>
		public static int instance = 1;
		        int myInstance;




		/// <summary>
		/// Never exposed as null, because the getter creates the cache on first use.
		/// </summary>
		MyBitmapCache      __myBCRow = null;
		public MyBitmapCache myBmpCache
		{
			get
			{
				if (__myBCRow == null) { __myBCRow = new MyBitmapCache(this); }
				return __myBCRow;
			}
		}





		/// <summary>
		/// Child positions read by Label, LeftCell, Balance and RightCell.
		/// </summary>
		public const int  kLabel_idx    = 0,
		                  kLeftSide_idx = 1,
		                  kBalance_idx  = 2,
		                  kRightSide_idx= 3;




		/// <summary>
		/// Column numbers are one more than the slot indexes, e.g. the label at slot 0 is column 1.
		/// </summary>
		public static int kLabel_myCol  { get { return (1); } }
		public static int kLeft_myCol   { get { return (2); } }
		public static int kBal_myCol    { get { return (3); } }
		public static int kRight_myCol  { get { return (4); } }




		public bool	IsRowChanged;

		public void set_isRowChanged(string indent)
		{
			MyDebug.DPrint(Global.sprintf("{0}{1}      was {2}", indent, namedPtr, IsRowChanged));
			IsRowChanged = true;
		}

		/// <summary>
		/// Returns the previous value and resets the flag, so a caller can test and clear in one
		/// call. After set_isRowChanged, the first call returns true and the second returns false.
		/// </summary>
		public bool clr_isRowChanged(string indent)
		{
			bool retValue = IsRowChanged;

			IsRowChanged = false;

			MyDebug.DPrint(Global.sprintf("{0}{1}", indent, namedPtr));
			return retValue;
		}
	



		/// <summary>
		/// Returns null when the first child is not a MyTextField.
		/// </summary>
		public string GetMyLabel()
		{
			MyTextField tf = ChildFirst() as MyTextField;
			return tf?.GetMyString();
		}

		/// <summary>
		/// Has no null guard, unlike GetMyLabel. It always overwrites the background, so leaving
		/// out back_color sets the label's background to null.
		/// </summary>
		public void SetMyLabel(string label, MyColor back_color = null)
		{
			MyTextField tf = ChildFirst() as MyTextField;
			tf.SetMyString("", label, "", false);
			tf._myBackgroundColor = back_color;
		}



		public bool isNewRow { get { return _myAttr.isNewRow; } }

		/// <summary>
		/// Returns null unless the row has at least two children and slot 0 is a MyEqLabel.
		/// </summary>
		public MyEqLabel Label
		{
			get
			{
				if ((Count > 1) && (ChildAt(kLabel_idx) is MyEqLabel))
				{
					return ChildAt(kLabel_idx) as MyEqLabel;
				}
				return null;
			}
		}


		/// <summary>
		/// Each slot getter requires Count to exceed its index and the child to be a MyCell;
		/// otherwise it returns null.
		/// </summary>
		public MyCell LeftCell
		{
			get
			{
				if ((Count > 1) && (ChildAt(kLeftSide_idx) is MyCell))
				{
					return ChildAt(kLeftSide_idx) as MyCell;
				}
				return null;
			}
		}


		public MyCell Balance
		{
			get
			{
				if ((Count > 2) && (ChildAt(kBalance_idx) is MyCell))
				{
					return ChildAt(kBalance_idx) as MyCell;
				}
				return null;
			}
		}


		public MyCell RightCell
		{
			get
			{
				if ((Count > 3) && (ChildAt(kRightSide_idx) is MyCell))
				{
					return ChildAt(kRightSide_idx) as MyCell;
				}
				return null;
			}
		}






		/// <summary>
		/// The label counts its own myW, while each cell counts the width of its children; an
		/// absent slot counts as 0. For example, label 30, left 100, balance 20 and right 80 give
		/// 230.
		/// </summary>
		public int getContentWidth(string indent)
		{
			int label_w   = Label    != null ? Label.myW                : 0;
			int left_w    = LeftCell != null ? LeftCell.ChildrenSize_W  : 0;
			int balance_w = Balance  != null ? Balance.ChildrenSize_W   : 0;
			int right_w   = RightCell!= null ? RightCell.ChildrenSize_W : 0;

			return (label_w + left_w + balance_w + right_w);
		}
					

		/// <summary>
		/// Appends "EqRow: " to indent before the base call. An empty string is passed to the base
		/// in place of name.
		/// </summary>
		public MyEqRow(string indent, string name) : base
		(	indent = indent + "EqRow: ", "", null, false, 
			eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Center
		 )
		{
			myType.SetBit(bClassType.myEqRow);

			_myXmlElement = "my_eqrow";
			setPercentage_Width(100);
			setMatchedSib_Width();
		}


		/// <summary>
		/// Requires the exact same runtime type, so an instance of a subclass never compares equal;
		/// it then compares the children recursively.
		/// </summary>
		public override bool isEqualTo(string indent, MyBase n)
		{
			if (this.GetType() != n.GetType())  { return false; }
			return isEqualTo_recurse(indent + "    ", n);
		}





		/// <summary>
		/// True when any note shape on the page has one of its five anchors (top, bottom, left,
		/// right, endPt) inside this row. The loop runs over an array copy of the list. The result
		/// is false when there is no page or the list is not valid.
		/// </summary>
		public bool hasNoteShape
		{
			get
			{
				MyPage page = Get_myPage();
				if (page != null)
				{
					if (APP.isValid(page.NoteShape_List))
					{
						MyForEach<NoteShape> fef = new(page.NoteShape_List.ToArray());
						while (fef.inRange)
						{
							NoteShape ns = fef.current;

							if (ns.top?.theMB?.  Get_myEqRow() == this) { return true; }
							if (ns.bottom?.theMB?.Get_myEqRow() == this) { return true; }
							if (ns.left?.theMB?. Get_myEqRow() == this) { return true; }
							if (ns.right?.theMB?.Get_myEqRow() == this) { return true; }

							if (ns.endPt?.theMB?.Get_myEqRow() == this) { return true; }

							fef.next();
						}
					}
				}
				return false;
			}
		}




	}




		/// <summary>
		/// A comment row made of a label followed by a MyComment. It is multi-line, uses the
		/// comment font size and has a fixed minimum size.
		/// </summary>
		public class MyEqRowCmt : MyStack
	{
		public string SS_NamedPtr { get { return Global.AddLeading_Hex("EqRowCmt", myInstance); } }




		public static int instance = 1;
		        int myInstance;




		public MyBitmapCache __myBCRow = null;
		public MyBitmapCache myBmpCache
		{
			get
			{
				if (__myBCRow == null) { __myBCRow = new MyBitmapCache(this); }
				return __myBCRow;
			}
		}



		public bool IsRowChanged;

		public void set_isRowChanged(string indent)
		{
			MyDebug.DPrint(Global.sprintf("{0}{1}      was {2}", indent, namedPtr, IsRowChanged));
			IsRowChanged = true;
		}

		public bool clr_isRowChanged(string indent)
		{
			bool retValue = IsRowChanged;

			IsRowChanged = false;

			MyDebug.DPrint(Global.sprintf("{0}{1}", indent, namedPtr));
			return retValue;
		}

		public string GetMyLabel()
		{
			MyTextField tf = ChildFirst() as MyTextField;
			return tf.GetMyString();
		}

		/// <summary>
		/// Unlike MyEqRow.SetMyLabel, a null back_color leaves the existing background as it is.
		/// </summary>
		public void SetMyLabel(string label, MyColor back_color = null)
		{
			MyTextField tf = ChildFirst() as MyTextField;
			tf.SetMyString("", label, "", false);
			if (back_color != null)
			tf._myBackgroundColor = back_color;
		}


		/// <summary>
		/// Gives 0 unless the row has exactly two children; otherwise the result is the label's myW
		/// plus the width of the body's children. Each call also logs the result and dumps the
		/// whole subtree.
		/// </summary>
		public int getContentWidth(string indent)
		{
			int _w = 0;

			if (this.Count == 2)
			{
				_w = ChildAt(0).myW + 
				     ChildAt(1).ChildrenSize_W;
			}

			MyDebug.DPrint(Global.sprintf("{0}{1}   width: {2}", indent, Dynamics.NamedPtr(this), _w));
			DumpAll(indent);
			return _w;
		}



		/// <summary>
		/// Reports non-empty only when the second of exactly two children holds a single "mrow"
		/// whose child count is not 1. An mrow with 0 or 3 children is not empty; an mrow with 1
		/// child, or any other layout, counts as empty.
		/// </summary>
		public bool isEmpty()
		{
			bool retValue = true;

			if (HasChildren() && (Count == 2) && 
			    (ChildAt(1).Count == 1) && (ChildAt(1).ChildFirst()._myXmlElement == "mrow"))
			{
				if ((!ChildAt(1).ChildFirst().HasChildren()) || (ChildAt(1).ChildFirst().Count != 1))
				{
					retValue = false;
				}
			}

			return retValue;
		}



		public MyEqLabel Label
		{
			get
			{
				if ((Count == 2) && (ChildAt(0) is MyEqLabel))
				{
					return ChildAt(0) as MyEqLabel;
				}
				return null;
			}
		}


		public MyComment Comment
		{
			get
			{
				if ((Count == 2) && (ChildAt(1) is MyComment))
				{
					return ChildAt(1) as MyComment;
				}
				return null;
			}
		}

		/// <summary>
		/// Unlike MyEqRow, this constructor passes name on to the base.
		/// </summary>
		public MyEqRowCmt(string indent, string name) : base
		(	indent = indent + "EqRow_Cmt: ", name, null, false, 
			eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Center
		 )
		{
			_myXmlElement = "my_eqrow_cmt";

			isMultiLine = true;
			_myStkFontDef = new FontDef(SysConst.kDef_EqCmt_FontSize, eFontType.Default);

			setPercentage_Width(100);
			setMatchedSib_Width();

			Set_fixed_MinSize(indent, SysConst.kFixedMinSz_EqRowCmt);
		}

		public override bool isEqualTo(string indent, MyBase n)
		{
			if (this.GetType() != n.GetType())  { return false; }

			return isEqualTo_recurse(indent + "    ", n);
		}





		/// <summary>
		/// Parses text_xml into a stack, then detaches each top-level child and feeds it to
		/// APP.HandleKeystroke as if it were typed. It loops over an array copy, so RemoveMe does
		/// not disturb the iteration.
		/// </summary>
		public void HandleKeystroke_Insert(string indent, string text_xml)
		{
			try
			{
				if (APP.isValid(text_xml))
				{
					MyStack stk = ML.MakeFromXml(indent, text_xml) as MyStack;

					MyForEach<MyBase> list = new(stk.ChildListToArray());
					// Every child except the last asks for a new line, cursor movement and a path
					// update; the last turns all three off. With three children, indexes 0 and 1
					// get true and index 2 gets false. A single child counts as the last one.
					int last = list.Length - 1;
					while (list.inRange)
					{
						list.current.RemoveMe(indent);

						bool afterDeleteMyself   = false;
						bool afterCreateNewLine  = true;
						bool afterCursorMovement = true;
						bool shouldUpdatePath    = true;

						if (list.currentIdx == last)
						{
							shouldUpdatePath    = false;
							afterCreateNewLine  = false;
							afterCursorMovement = false;
						}

						APP.HandleKeystroke(indent, list.current,
							afterCreateNewLine,   // afterCreateNewLine,
							afterCursorMovement,  // afterCursorMovement,
							afterDeleteMyself, 	// afterDeleteMyself,
							shouldUpdatePath, 	// shouldUpdatePath,
							null
						);
						list.next();
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception, including one from a parse result that is not a MyStack, is
				// logged and swallowed; children already inserted stay in place.
				Global.DumpException(ex);
			}
		}


	}




	/// <summary>
	/// The body of a comment row: a multi-line stack stretched to full width, with no cursor, no
	/// justification and a font three quarters of the node font size.
	/// </summary>
	public class MyComment : MyMultiLineStk
	{
		public string SS_NamedPtr { get { return Global.AddLeading_Hex("Comment", myInstance); } }

		int myInstance;



		public string GetMyLabel()
		{
			MyTextField tf = ChildFirst() as MyTextField;
			return tf.GetMyString();
		}

		public void SetMyLabel(string label)
		{
			MyTextField tf = ChildFirst() as MyTextField;
			tf.SetMyString("", label, "", false);
		}


		/// <summary>
		/// Sums myWidth over the list and returns 0 when APP.isValid(list, 1) fails.
		/// </summary>
		int getWordWidth(MyArrayList<MyBase> list)
		{
			int retValue = 0;

			if (APP.isValid(list, 1)) 
			{ 
				foreach (var mb in list)
				{
					retValue += mb.myWidth;
				}
			}
			return retValue;
		}


		/// <summary>
		/// Reports non-empty only when the first child's count is not 1; a comment with no children
		/// counts as empty.
		/// </summary>
		public bool isEmpty()
		{
			bool retValue = true;

			if (HasChildren() && Count >= 1)
			{
				if (ChildAt(0).Count != 1) { retValue = false; }
			}

			return retValue;
		}


		public static int instance = 1;


		/// <summary>
		/// The font size is an integer product followed by division, so any fraction is dropped.
		/// </summary>
		public MyComment(string indent, string name) : base
		(	indent = indent + "MyComment: ", new MyRectangle(200, 20), 
			new MySize(6,1), new MySize(0,1), new FontDef(SysConst.kDef_Node_FontSize*3/4, eFontType.Default),
			SysConst.kDef_SingleEq_Cmt_BackColor, horz: eHorzAlign.Left
		 )
		{
			myType.SetBit(bClassType.myEqCmt);

			_myAttr.matched_w = false;
			_myAttr.stretch_w = true;
			_myAttr.justify = eHorzAlign.invalid;
			_myAttr.no_cursor = true;

			_myXmlElement = "my_eq_cmt";
			setPercentage_Width(100);
			setIsStretched_w();

			Set_fixed_MinSize(indent, null);

			myMargins = new MySize(1, 1);
		}


		public override bool isEqualTo(string indent, MyBase n)
		{
			if (this.GetType() != n.GetType())  { return false; }
			return isEqualTo_recurse(indent + "    ", n);
		}


	}



	/// <summary>
	/// A drawing row made of a label followed by a MyDrawing. Unlike the other rows it is centred
	/// horizontally; it shares the comment row's font size and minimum size constant.
	/// </summary>
	public class MyEqRowDrw : MyStack
	{
		public string SS_NamedPtr { get { return Global.AddLeading_Hex("EqRowDrw", myInstance); } }




		public static int instance = 1;
		        int myInstance;


		MyBitmapCache  __myBmpCache = null;
		public MyBitmapCache myBmpCache
		{
			get
			{
				if (__myBmpCache == null) { __myBmpCache = new MyBitmapCache(this); }
				return __myBmpCache;
			}
		}


		public string GetMyLabel()
		{
			MyTextField tf = this.ChildFirst() as MyTextField;
			return tf.GetMyString();
		}

		public void SetMyLabel(string label, MyColor back_color = null)
		{
			MyTextField tf = this.ChildFirst() as MyTextField;
			tf.SetMyString("", label, "", false);
			if (back_color != null)
			tf._myBackgroundColor = back_color;
		}


		/// <summary>
		/// Applies the same emptiness rule as MyEqRowCmt.isEmpty: only a single "mrow" whose child
		/// count is not 1 makes the row non-empty.
		/// </summary>
		public bool isEmpty()
		{
			bool retValue = true;

			if (HasChildren() && (Count == 2) && 
			    (ChildAt(1).Count == 1) && (ChildAt(1).ChildFirst()._myXmlElement == "mrow"))
			{
				if ((!ChildAt(1).ChildFirst().HasChildren()) || (ChildAt(1).ChildFirst().Count != 1))
				{
					retValue = false;
				}
			}

			return retValue;
		}



		public MyEqLabel Label
		{
			get
			{
				if ((Count == 2) && (ChildAt(0) is MyEqLabel))
				{
					return ChildAt(0) as MyEqLabel;
				}
				return null;
			}
		}


		/// <summary>
		/// Returns null unless there are exactly two children and slot 1 is a MyDrawing.
		/// </summary>
		public MyDrawing Drawing
		{
			get
			{
				if ((Count == 2) && (ChildAt(1) is MyDrawing))
				{
					return ChildAt(1) as MyDrawing;
				}
				return null;
			}
		}

		public MyEqRowDrw(string indent, string name) : base
		(	indent = indent + "EqRow_Drw: ", name, null, false, 
			eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center
		 )
		{
			_myXmlElement = "my_eqrow_drw";

			_myStkFontDef = new FontDef(SysConst.kDef_EqCmt_FontSize, eFontType.Default);

			setPercentage_Width(100);
			setMatchedSib_Width();

			Set_fixed_MinSize(indent, SysConst.kFixedMinSz_EqRowCmt);
		}


		public override bool isEqualTo(string indent, MyBase n)
		{
			if (this.GetType() != n.GetType())  { return false; }
			return isEqualTo_recurse(indent + "    ", n);
		}



	}


}
