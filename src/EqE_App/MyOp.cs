/*
 * Implements an operation menu as a MyToolTip whose rows are MyRowStk buttons, each tagged with an
 * eOp through its OpMenuBut_Stuff object. BuildRowStkFlds lays those rows out into a single
 * vertical list, grouping rows that belong to a horizontal stack. Most isTT_* queries look a row
 * up by its eOp with getRowStk_for, which scans the static APP.OpMenu_List, and then test that
 * row's flags; isTT and the queries built on it instead compare the row with CurrentRS.
 * setSequence and the setSeq_* methods record, in the instance's Seq, where content is pasted and
 * which operations are active. FinishSetup, chosen by the static DD__OpMenuReason, fills equation
 * or numbered button rows, adds the do-it and help parts, and then sizes and positions the dialog.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra.Double.Solvers;
using MathNet.Numerics.LinearAlgebra;
using DebugStuff;



using static DebugStuff.MyDebug;
using static DebugStuff.Global;

namespace EqE_App {
	public partial class MyOp : MyToolTip {
		/// <summary>
		/// The base constructor receives the shared APP.OpMenu_List. firstRow and lastRow are
		/// copied from the static FirstRow and LastRow at construction, so later changes to those
		/// statics do not reach this instance. Row counting starts at 1.
		/// </summary>
		public MyOp(string indent, string name, bool initialRow = false) : base(indent, name, APP.OpMenu_List) {
			Do_setCurrentRS(indent, null);
			skipCalc_XY = true;
			skipMultiLine = true;
			setInitialRowSelected = initialRow;

			firstRow = MyOp.FirstRow;
			lastRow = MyOp.LastRow;
			inRow = 1;
		}

		/// <summary>
		/// Each construction takes the next value of the static counter, so instances get
		/// increasing numbers; SS_NamedPtr formats this number through AddLeading_Hex with the
		/// "OpMenu" prefix.
		/// </summary>
		private int myInstance = MyOp.instance++;
		public string SS_NamedPtr {
			get { string ss = AddLeading_Hex("OpMenu", myInstance); return ss; }
		}

		public bool hasHelpFields = false;



		/// <summary>
		/// Collects flags for the operation being built; setSequence, setSeq_destMB, setSeq_xml and
		/// setSeq_Replaced write into it.
		/// </summary>
		public OpMenuSequence Seq = new OpMenuSequence();
		public bool setInitialRowSelected;
		public bool dotIt_Button_Enabled = false;
		public bool lockIt_Button_Enabled = false;

		public static MyRowStk rs_CopyRowButton = null;

		public static int __myRow = 0;
		public static int __myCol = 0;

		public static MyRowStk FirstRow = null;
		public static MyRowStk LastRow = null;

		/// <summary>
		/// The op row last used in selection mode; FinishSetup sets it to Mult when it is still
		/// none and then makes that row the current button.
		/// </summary>
		public static MyOp.eOp LastRS_doingSel = MyOp.eOp.none;

		private static get_set<MyBase> this__lastCursor = new get_set<MyBase>();

		public static MyBase OpMenu_MB = null;

		private static MyOp.eOMReason this___DD__OpMenuReason = MyOp.eOMReason.none;

		private static MySup into_my_sup = null;
		private static MySub into_my_sub = null;
		private static MySubSup into_my_subsup = null;

		/// <summary>
		/// The matrix size fields are static, so every menu instance shares one set of matrix
		/// dimensions.
		/// </summary>
		public static int Matrix_R_C__Rows = 0;
		public static int Matrix_R_C__Cols = 0;
		public static bool doing_Matrix_R_C = false;

		public static MyRowStk rsMatrix_RxC = null;

		public static MyRowStk rs_InsertRow = null;

		public static MyRowStk rs_CopyRow = null;

		public static MyRowStk rs_Space_impliedMult = null;

		/// <summary>
		/// Clears the shared SeqList; the indent argument is not used.
		/// </summary>
		public static void ClearSeq_List(string indent = "")
		{
			SeqList.ClearList();
		}


		/// <summary>
		/// The cell comes from the drag-drop target, or from Seq.seqSourceMB when the target has
		/// none. A cell can be both left and right, and both flags are set in that case. Row flags
		/// are considered only when neither lookup finds a cell.
		/// </summary>
		public void setSequence(string indent, bool target_isEmptyBox = false, bool target_isEmptyCell = false) {
			MyCell d = APP.DD__Target_MB?.Get_myCell(false);
			if (d == null) {
				d = Seq.seqSourceMB?.Get_myCell(false);
			}
			if (d != null) {
				if (d.isRightCell) {
					// The _x flag is set only when the side was already marked, so it records a
					// second paste into the same side: the first call sets Pasted_Right, the
					// second sets Pasted_Right_x as well.
					if (Seq.Pasted_Right) Seq.Pasted_Right_x = true;
					Seq.Pasted_Right = true;
				}
				if (d.isLeftCell) {
					if (Seq.Pasted_Left) Seq.Pasted_Left_x = true;
					Seq.Pasted_Left = true;
				}
			}
			else if (APP.DD__Target_EqRow != null || APP.DD__Target_EqRowCmt != null || APP.DD__Target_EqRowDrw != null) {
				Seq.Pasted_Row = true;
			}

			// Each op found in the active list switches on its matching Seq flag. Flags are only
			// ever set here, never cleared, so repeated calls add to one another.
			MyLinkedList<MyOp.eOp> eOp_list = this.getActiveOp_list(indent);
			if (eOp_list != null) {
				// Calculate depends on the Equation_calc row being active, not on the list
				// contents, but it is checked only when the list is non-null.
				if (isTT_Equation_Calc) {
					Seq.Calculate = true;
				}
				if (eOp_list.Contains(MyOp.eOp.WithParens)) {
					Seq.WithParens = true;
				}
				// Paren_Minus sets the same WithParens flag as WithParens itself.
				if (eOp_list.Contains(MyOp.eOp.Paren_Minus)) {
					Seq.WithParens = true;
				}
				if (eOp_list.Contains(MyOp.eOp.WithBrackets)) {
					Seq.WithBrackets = true;
				}
				if (eOp_list.Contains(MyOp.eOp.WithBraces)) {
					Seq.WithBraces = true;
				}
				if (eOp_list.Contains(MyOp.eOp.Sub)) {
					Seq.Subtract = true;
				}
				if (eOp_list.Contains(MyOp.eOp.PlusMinus)) {
					Seq.PlusMinus = true;
				}
				if (eOp_list.Contains(MyOp.eOp.Frac_ones)) {
					Seq.Identity = true;
				}
				if (eOp_list.Contains(MyOp.eOp.Frac_1_over)) {
					Seq.Divide = true;
				}
				if (eOp_list.Contains(MyOp.eOp.Reduce_Sqrt)) {
					Seq.Reduce_Sqrt = true;
				}
				if (eOp_list.Contains(MyOp.eOp.Reduce_Frac)) { 
					Seq.Reduce_Frac = true;
				}
				if (eOp_list.Contains(MyOp.eOp.Sqrt)) { 
					Seq.Sqrt = true;
				}
				if (eOp_list.Contains(MyOp.eOp.Square)) { 
					Seq.Square = true;
				}
				if (eOp_list.Contains(MyOp.eOp.Add) || eOp_list.Contains(MyOp.eOp.AddRight)) {
					Seq.Add = true;
				}
				// Any of the three replace ops sets Replaced; setSeq_Replaced can later overwrite
				// it in either direction.
				if (eOp_list.Contains(MyOp.eOp.ReplaceSel) || eOp_list.Contains(MyOp.eOp.ReplaceSelRedline) || eOp_list.Contains(MyOp.eOp.SelReplaceTarget)) {
					Seq.Replaced = true;
				}
			}
			// Insert needs both an empty box and an empty cell; the non-short-circuit & gives the
			// same result as && here because both operands are plain bools.
			if (target_isEmptyBox & target_isEmptyCell) {
				Seq.Insert = true;
			}
			// BothSides is read here but not set in this method, so it keeps whatever value Seq
			// already held.
			if (Seq.BothSides || Seq.Calculate) {
				APP.Auto_Close_Menu = true;
			}
		}
		/// <summary>
		/// When the parent stack has exactly one child, the destination becomes the middle child of
		/// that child, at index Count/2. For example, 5 children give ChildAt(2), and 4 children
		/// also give ChildAt(2). If that child has one child or none, the same rule is tried one
		/// level deeper, and a grandchild count of 1 or less leaves Fract null. The passed destMB
		/// is used when no middle element is found.
		/// </summary>
		public void setSeq_destMB(string indent, MyBase destMB, MyBase parentStk) {
			MyBase Fract = null;
			if (parentStk != null && parentStk.Count == 1) {
				if (parentStk.ChildFirst().Count > 1) {
					Fract = parentStk.ChildFirst().ChildAt(parentStk.ChildFirst().Count / 2);
				} else if (parentStk.ChildFirst().ChildFirst() != null) {
					int count2 = parentStk.ChildFirst().ChildFirst().Count;
					if (count2 > 1) {
						Fract = parentStk.ChildFirst().ChildFirst().ChildAt(count2 / 2);
					}
				}
			}
			if (Fract != null) {
				Seq.seqDestMB = Fract;
			} else {
				Seq.seqDestMB = destMB;
			}	
		}
		/// <summary>
		/// For the side, row and calc equation ops, the source is the sourceMB stored on that op's
		/// row. For Equation, it is the middle element (index Count/2) of a single selection list
		/// with more than one entry, and otherwise the node under the last item of the last list.
		/// For any other op, Fract stays null, so seqSourceMB is cleared.
		/// </summary>
		public void setSeq_xml(string indent, string paste_xml, MyOp.eOp what) {
			MyBase Fract = null;
			if (what == MyOp.eOp.Equation_rt || what == MyOp.eOp.Equation_lt || what == MyOp.eOp.Equation_calc || what == MyOp.eOp.Equation_row) {
				OpMenuBut_Stuff mm = APP.DD__TT_OpMenu.getRowStk_for(indent, what)?.myObject as OpMenuBut_Stuff;
				Fract = mm.sourceMB;
			} else if (what == MyOp.eOp.Equation) {
				if (APP.isValid(APP.DD__Source_SelList) && APP.DD__Source_SelList.Count == 1) {
					int count = APP.DD__Source_SelList.First().Count;
					if (count > 1) {
						Fract = APP.DD__Source_SelList.First().AtIndex(count / 2);
					}
				}
				if (Fract == null) Fract = APP.DD__Source_SelList?.Last()?.Last()?.GetChild_myNode();
			}

			Seq.xmlPasted = paste_xml;
			bool fitShrinkSqueeze;
			// Only the returned simplified XML and the shrink flag are captured; the other out
			// values are discarded, and the flag itself is not used further here.
			string OpMenuXml_Simple = OpMenuXml_DispOrPaste(indent, out fitShrinkSqueeze, out _, out _, out _, out _, out _, true, false, what);
			Seq.xmlPastedSimple = OpMenuXml_Simple;

			Seq.seqSourceMB = Fract;
		}
		public void setSeq_Replaced(string indent, bool _Replaced) {
			Seq.Replaced = _Replaced;
		}
		public MyRowStk Matrix_Outline_rs = null;

		public void SetMatrixSides(string indent, MyStack myIcon) {
		}

		/// <summary>
		/// Rebuilds the whole menu layout. The vertical stack is cleared first, every row is placed
		/// into a new list stack, and that list is wrapped in a container. Navigation is set up
		/// last, once all rows are in place. The method always returns true.
		/// </summary>
		public override bool BuildRowStkFlds(string indent)
        {
			createStacks(indent, 1);
			MyBase _myVertStk = _myHorzStk.ChildFirst();

			// Both touch handlers are APP.DoNothing, so the wrapping container ignores touches
			// itself.
			MyTouches menuTouches = new MyTouches(new MyTouches.onTouchPressed(APP.DoNothing), new MyTouches.onTouchHnd(APP.DoNothing), null);

			_myVertStk.ChildClearAll(indent);

			MyStack _myVertStk_for_List = new MyStack(indent, "_rowStks", null, true);
			_myVertStk_for_List.myDirection = eStkDir.Vert_TopDown;
            _myVertStk_for_List.myHorzAlign = eHorzAlign.Center;
			_myVertStk_for_List.myVertAlign = eVertAlign.Center;


			MyBase x;

			int thisRow = -1;
			MyStack buttonStk = null;

			// Iterates over a copy of rowStk_List, so rows being re-parented here cannot change
			// the sequence being walked.
			foreach (MyRowStk rs in rowStk_List.ToArray()) {
                MyStack theIcon = rs.myIcon;
				if (rs.ChildFirst() != null) { 
					// Gives the first child of each row a top and bottom border that is drawn
					// after the content.
					rs.ChildFirst()?.setBorderType(eBorderType.TopBottom, eBorderType.drawLast, eBorderType.none, eBorderType.none);
				}
				if (APP.Debug_Highlights) {
					MyDebug.DPrint(sprintf("{0}{1} set eBorderType.drawLast", indent, rs.namedPtr));
				}
				if (theIcon != null) {
					SetMatrixSides(indent, theIcon);
				}
				if (rs.isPartOfHorzStack) {
					// A new horizontal button stack starts whenever myRow differs from the
					// previous horizontal row, so only consecutive rows with equal myRow share a
					// stack. Rows with myRow 3,3,4 make two stacks, and 3,4,3 make three.
					// buttonStk is not reset by a vertical row in between: horizontal row 3, then
					// a vertical row, then horizontal row 3 puts the third row into the first
					// stack, which sits above the vertical row.
					if (thisRow != rs.myRow || buttonStk == null) {
						thisRow = rs.myRow;
						buttonStk = new MyStack(indent, "_buttons", null, true);
						buttonStk.myDirection = eStkDir.Horz_LeftRight;
						buttonStk.myHorzAlign = eHorzAlign.Center;
						buttonStk.myVertAlign = eVertAlign.Center;
						_myVertStk_for_List.myAddChild(indent, buttonStk);
					}

					buttonStk.myAddChild(indent, rs);
				}
				else {
					_myVertStk_for_List.myAddChild(indent, rs);
				}
			}
			// The container gets a black background, while the list, the vertical stack and the
			// menu itself get the op-menu background colour.
			x = GetContainerForTT(indent, _myVertStk_for_List, menuTouches);
			x._myBackgroundColor = MyColors.Black;
			_myVertStk.myAddChild(indent, x);

			_myVertStk_for_List._myBackgroundColor = SysConst.kDef_OpMenu_BackColor;
			_myVertStk._myBackgroundColor = SysConst.kDef_OpMenu_BackColor;
			this._myBackgroundColor = SysConst.kDef_OpMenu_BackColor;

			setupNavigation(indent);

			return true;
		}

        #region <======================= Methods: Product Functionality... =======================>

        #region Row Stack queries

		/// <summary>
		/// True only when a current row exists and it is the first row registered for tt_row; a
		/// missing row gives false.
		/// </summary>
		public bool isTT(MyOp.eOp tt_row) {
			if ((CurrentRS != null) && (CurrentRS == getRowStk_for("", tt_row))) {
				return true;
			}
			return false;
		}
		public bool isTT_Closed_Row => ((CurrentRS != null) && (CurrentRS == getRowStk_for("", MyOp.eOp.Done)));
		/// <summary>
		/// These properties test the row's isActive flag, not whether it is the current row, so
		/// several of them can be true at the same time.
		/// </summary>
		public bool isTT_Cursor => isTT_OpMenuActive(MyOp.eOp.Cursor);
		public bool isTT_SelReplaceTarget => isTT_OpMenuActive(MyOp.eOp.SelReplaceTarget);
		public bool isTT_Equation => isTT_OpMenuActive(MyOp.eOp.Equation);
		public bool isTT_Equation_row => isTT_OpMenuActive(MyOp.eOp.Equation_row);
		public bool isTT_Equation_lt => isTT_OpMenuActive(MyOp.eOp.Equation_lt);
		public bool isTT_Equation_rt => isTT_OpMenuActive(MyOp.eOp.Equation_rt);
		public bool isTT_ScientificMode => isTT_OpMenuActive(MyOp.eOp.Scientific);
		public bool isTT_NoteArrow_1 => isTT_OpMenuActive(MyOp.eOp.NoteArrow_1);
		public bool isTT_NoteArrow_2 => isTT_OpMenuActive(MyOp.eOp.NoteArrow_2);
		public bool isTT_NoteArrow_3 => isTT_OpMenuActive(MyOp.eOp.NoteArrow_3);
		public bool isTT_NoteArrow_4 => isTT_OpMenuActive(MyOp.eOp.NoteArrow_4);
		public bool isTT_NoteArrow_5 => isTT_OpMenuActive(MyOp.eOp.NoteArrow_5);
		public bool isTT_NoteArrow_6 => isTT_OpMenuActive(MyOp.eOp.NoteArrow_6);
		public bool isTT_NoteArrow_7 => isTT_OpMenuActive(MyOp.eOp.NoteArrow_7);
		public bool isTT_NoteArrow_8 => isTT_OpMenuActive(MyOp.eOp.NoteArrow_8);
		public bool isTT_Empty => isTT_OpMenuActive(MyOp.eOp.Empty_doNothing);
		public bool isTT_GetImage => isTT_OpMenuActive(MyOp.eOp.shape_Image);
		public bool isTT_Matrix => isTT_OpMenuActive(MyOp.eOp.Matrix);
		public bool isTT_Matrix_Add => isTT_OpMenuActive(MyOp.eOp.Matrix_Add);
		public bool isTT_Matrix_Mult => isTT_OpMenuActive(MyOp.eOp.Matrix_Mult);
		public bool isTT_Matrix_Scale => isTT_OpMenuActive(MyOp.eOp.Matrix_Scale);
		public bool isTT_CopyRow => isTT_OpMenuActive(MyOp.eOp.CopyRow);
		public bool isTT_JustifyLeft => isTT_OpMenuActive(MyOp.eOp.JustifyLeft);
		public bool isTT_JustifyRight => isTT_OpMenuActive(MyOp.eOp.JustifyRight);
		public bool isTT_JustifyCenter => isTT_OpMenuActive(MyOp.eOp.JustifyCenter);
		public bool isTT_ReplaceSel => isTT_OpMenuActive(MyOp.eOp.ReplaceSel);
		public bool isTT_InsertRowIntoCmt => isTT_OpMenuActive(MyOp.eOp.InsertRowIntoCmt);
		public bool isTT_Equation_Calc => isTT_OpMenuActive(MyOp.eOp.Equation_calc);
		public bool isTT_Equation_Calced => isTT_OpMenuActive(MyOp.eOp.Equation_calced);
		public bool isTT_ReplaceSelRL => isTT_OpMenuActive(MyOp.eOp.ReplaceSelRedline);
		public bool isTT_Reduce_Frac => isTT_OpMenuActive(MyOp.eOp.Reduce_Frac);
		public bool isTT_Frac_overBox => isTT_OpMenuActive(MyOp.eOp.Frac_overBox);
		public bool isTT_Frac_ones => isTT_OpMenuActive(MyOp.eOp.Frac_ones);
		public bool isTT_Paren_Minus => isTT_OpMenuActive(MyOp.eOp.Paren_Minus);
		/// <summary>
		/// Also returns the looked-up row, which is null when no row carries Frac_ones; true needs
		/// that row to be active and touched a second time.
		/// </summary>
		public bool isTT_Frac_ones_tch2(out MyRowStk rs) {
			rs = getRowStk_for("", MyOp.eOp.Frac_ones);
			return (rs != null && rs.isActive && rs.touched2);
		}
		public bool isTT_Parens_tch2 { get { MyRowStk rs = getRowStk_for("", MyOp.eOp.WithParens); return (rs != null && rs.isActive && rs.touched2); } }
		public bool isTT_Parens_tch3 { get { MyRowStk rs = getRowStk_for("", MyOp.eOp.WithParens); return (rs != null && rs.isActive && rs.touched3); } }
		public bool isTT_Frac_overBox_tch2(out MyRowStk rs) {
			rs = getRowStk_for("", MyOp.eOp.Frac_overBox);
			return (rs != null && rs.isActive && rs.touched2);
		}
		public bool isTT_ColorSelection => isTT_OpMenuActive(MyOp.eOp.ColorSelection);
		public bool isTT_Reduce_Sqrt => isTT_OpMenuActive(MyOp.eOp.Reduce_Sqrt);
		public bool isTT_CopyDrawing => isTT_OpMenuActive(MyOp.eOp.CopyDrawing);
		public bool isTT_InsertRow => isTT_OpMenuActive(MyOp.eOp.InsertRow);
		public bool isTT_Matrix_Left => isTT_OpMenuActive(MyOp.eOp.Matrix_Left);
		public bool isTT_Matrix_Right => isTT_OpMenuActive(MyOp.eOp.Matrix_Right);
		public bool isTT_Matrix_Top => isTT_OpMenuActive(MyOp.eOp.Matrix_Top);
		public bool isTT_Matrix_Bottom => isTT_OpMenuActive(MyOp.eOp.Matrix_Bottom);
		/// <summary>
		/// True only when the op menu is open, a replace row (plain or redline) is active, and the
		/// topmost page holds more than one selection list.
		/// </summary>
		public bool isTT_ReplaceInSelection {
			get {
				if (APP.DD__is_OPMenu_Open) {
					if (isTT_ReplaceSel || isTT_ReplaceSelRL) {
						if (APP.DD__haveSelections("", out MyLinkedList<MyLinkedList<MyBase>> List_List, APP.getTopmostMyPage())) {
							return List_List.Count > 1;
						}
					}
				}
				return false;
			}
		}
		public bool isTT_OpMenuActive(MyOp.eOp op) { MyRowStk rs = getRowStk_for("", op); return (rs != null && rs.isActive); }
		/// <summary>
		/// Unlike the isTT_OpMenuActive group, these compare the row with CurrentRS.
		/// </summary>
		public bool isTT_ExtPaste => isTT(MyOp.eOp.ExtPaste);
		public bool isTT_DeleteCmt => isTT(MyOp.eOp.DeleteCmt);
		public bool isTT_DeleteShapes => isTT(MyOp.eOp.Delete);
		public bool isTT_DeleteRow => isTT(MyOp.eOp.DeleteRow);
		public bool isTT_DeleteDrawing => isTT(MyOp.eOp.DeleteDrawing);
		public bool isTT_RowCmt => doingRowCmt;
		/// <summary>
		/// The leading false has no effect; the result is true when any one of the listed shape
		/// rows is active.
		/// </summary>
		public bool isTT_wantPasteShape => false || isTT_OpMenuActive(MyOp.eOp.shape_Line) || isTT_OpMenuActive(MyOp.eOp.shape_Circle)
												|| isTT_OpMenuActive(MyOp.eOp.shape_UnitCircle) || isTT_OpMenuActive(MyOp.eOp.shape_Ellipse)
												|| isTT_OpMenuActive(MyOp.eOp.shape_Arc) || isTT_OpMenuActive(MyOp.eOp.shape_Compass)
												|| isTT_OpMenuActive(MyOp.eOp.shape_Protractor) || isTT_OpMenuActive(MyOp.eOp.shape_Image)
												|| isTT_OpMenuActive(MyOp.eOp.shape_Point) || isTT_OpMenuActive(MyOp.eOp.shape_Triangle_r)
												|| isTT_OpMenuActive(MyOp.eOp.shape_Triangle_eq) || isTT_OpMenuActive(MyOp.eOp.shape_Rectangle)
												|| isTT_OpMenuActive(MyOp.eOp.shape_Square) || isTT_OpMenuActive(MyOp.eOp.shape_Tri_adj)
												|| isTT_OpMenuActive(MyOp.eOp.shape_Angle_adj) || isTT_OpMenuActive(MyOp.eOp.shape_Rect_adj)
												|| isTT_OpMenuActive(MyOp.eOp.shape_Poly_Hex) || isTT_OpMenuActive(MyOp.eOp.shape_Poly_Pent)
												|| isTT_OpMenuActive(MyOp.eOp.shape_Poly_Oct) || isTT_OpMenuActive(MyOp.eOp.shape_FreeDraw)
												|| isTT_OpMenuActive(MyOp.eOp.shape_Grid_noLbl) || isTT_OpMenuActive(MyOp.eOp.shape_NL_noLbl)
												|| isTT_OpMenuActive(MyOp.eOp.shape_Grid) || isTT_OpMenuActive(MyOp.eOp.shape_NL)
												|| isTT_OpMenuActive(MyOp.eOp.shape_Equation) || isTT_OpMenuActive(MyOp.eOp.shape_Eq_deg)
												|| isTT_OpMenuActive(MyOp.eOp.shape_Eq_rad) || isTT_OpMenuActive(MyOp.eOp.shape_Eq_pts);

		/// <summary>
		/// Scans a copy of the static APP.OpMenu_List, not this instance's rowStk_List, and the
		/// first match wins, so an op that appears on two rows resolves to the earlier one. The
		/// result is null when the list is null or nothing matches. Rows without an object map to
		/// none, so a lookup for none returns the first such row.
		/// </summary>
		public MyRowStk getRowStk_for(string indent, MyOp.eOp tt_row) {
			int OurIndex = 0;
			MyRowStk match = null;
			if (APP.OpMenu_List == null) { return match; }
			foreach (MyRowStk rs in APP.OpMenu_List.ToArray()) {
				if (Get_eOp_for(rs) == tt_row) {
					match = rs;
					break;
				}
				OurIndex++;
			}
			return match;
		}

		/// <summary>
		/// Returns the current row's position in the dialog list, or -1 when there is no current
		/// row.
		/// </summary>
		public int getCurrentRowIdx() {
			int idx = -1;
			if (this.CurrentRS != null) {
				idx = this.CurrentRS.myTTDiag_list_idx;
			}
			return idx;
		}

		/// <summary>
		/// Only active row stacks are highlighted, with both colour and outline. The Equation row
		/// is excluded while a selection or row comment is in progress. Any other element returns
		/// false with both outputs false.
		/// </summary>
		public bool isHighlighted(string indent, MyBase mb, out bool useColor, out bool outline) {
			bool answer = false;
			useColor = false;
			outline = false;

			if (mb is MyRowStk) {
				MyRowStk rs = mb as MyRowStk;
				if (rs.isActive) {
					if (doingSel || doingRowCmt) {
						if (rs.tt_row == MyOp.eOp.Equation) {
							return false;
						}
					}
					useColor = true;
					outline = true;
					answer = true;
				}
			} 

			return answer;
		}

		/// <summary>
		/// Gives none when no row sits at the given row and column.
		/// </summary>
		public MyOp.eOp GetTT_Row_at(int row, int col) {
			MyRowStk cell_rs = getRowStk_at(row, col);
			MyOp.eOp rc = Get_eOp_for(cell_rs);
			return rc;
		}
		/// <summary>
		/// myObject is cast directly, so an object of another type throws InvalidCastException; a
		/// null row or a null object gives none.
		/// </summary>
		public static MyOp.eOp Get_eOp_for(MyRowStk rowStk) {
			if (rowStk != null) {
				OpMenuBut_Stuff rsObj = (OpMenuBut_Stuff)rowStk.myObject;
				if (rsObj != null) { return rsObj.tt_row; }
			}
			return MyOp.eOp.none;
		}

		/// <summary>
		/// Flips the row's active state and always returns false.
		/// </summary>
		private bool toggleRowStk(string indent, MyRowStk rs) {
			bool goNext = false;
			rs.setisActive(indent, !rs.isActive);
			return goNext;
		}
		#endregion

		#endregion

		#region <------- <New Routines> ------->
		/// <summary>
		/// Each reason decides which rows get equation content. Cell and row reasons fill the same
		/// six equation rows in the same order. Reasons not listed skip the switch and receive only
		/// the shared steps after it.
		/// </summary>
		public void FinishSetup(string indent) {
			switch (MyOp.DD__OpMenuReason) {
				// Comment mode enables the do-it button but fills only the plain Equation row.
				case MyOp.eOMReason.comment:
					dotIt_Button_Enabled = true;
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation), MyOp.eOp.Equation, null, null, false);
					break;
				case MyOp.eOMReason.drawing:
					dotIt_Button_Enabled = true;
					break;
				case MyOp.eOMReason.notes:
					setupNotesFromSeq(indent, this);
					break;
				case MyOp.eOMReason.cell_lt_full:
				case MyOp.eOMReason.cell_rt_full:
				case MyOp.eOMReason.cell_lt:
				case MyOp.eOMReason.cell_rt:
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation), MyOp.eOp.Equation, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation_lt), MyOp.eOp.Equation_lt, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation_rt), MyOp.eOp.Equation_rt, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation_row), MyOp.eOp.Equation_row, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation_calc), MyOp.eOp.Equation_calc, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation_calced), MyOp.eOp.Equation_calced, null, null, false);
					break;
				case MyOp.eOMReason.row_full:
				case MyOp.eOMReason.row:
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation), MyOp.eOp.Equation, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation_lt), MyOp.eOp.Equation_lt, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation_rt), MyOp.eOp.Equation_rt, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation_row), MyOp.eOp.Equation_row, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation_calc), MyOp.eOp.Equation_calc, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation_calced), MyOp.eOp.Equation_calced, null, null, false);
					break;
				// Selection modes fill the same six rows, then make the row of LastRS_doingSel
				// current, defaulting to the Mult row on first use.
				case MyOp.eOMReason.selection:
				case MyOp.eOMReason.selection_key:
				case MyOp.eOMReason.selection_full:
					if (MyOp.LastRS_doingSel == MyOp.eOp.none) {
						MyOp.LastRS_doingSel = MyOp.eOp.Mult;
					}
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation), MyOp.eOp.Equation, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation_lt), MyOp.eOp.Equation_lt, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation_rt), MyOp.eOp.Equation_rt, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation_row), MyOp.eOp.Equation_row, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation_calc), MyOp.eOp.Equation_calc, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Equation_calced), MyOp.eOp.Equation_calced, null, null, false);
					setup_CurrentButton(indent, getRowStk_for(indent, MyOp.LastRS_doingSel), MyOp.eTouchType.setup);
					break;
				// Startup fills the eight numbered button rows, Button_0 through Button_7, instead
				// of equation rows.
				case MyOp.eOMReason.startup:
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Button_0), MyOp.eOp.Button_0, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Button_1), MyOp.eOp.Button_1, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Button_2), MyOp.eOp.Button_2, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Button_3), MyOp.eOp.Button_3, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Button_4), MyOp.eOp.Button_4, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Button_5), MyOp.eOp.Button_5, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Button_6), MyOp.eOp.Button_6, null, null, false);
					setupEquation(indent, OpMenuXml_forMenu(indent, MyOp.eOp.Button_7), MyOp.eOp.Button_7, null, null, false);
					break;
			}
			// These steps run for every reason: the do-it and help buttons, then the help
			// contents, then layout.
			setupDoIt_Help_Buttons(indent);
			setupHelpContents(indent);
			MyDebug.DPrint_whereFrom(sprintf("{0}{1} call CalcSizeLayout for 'this' {2}", indent, namedPtr, namedPtr));
			CalcSizeLayout(indent);
			// The X position is computed only after CalcSizeLayout, and the dialog keeps its
			// current Y.
			int tt_XloX = APP.DD__OpMenu_Diag.calc_X_location();
			APP.DD__OpMenu_Diag.setMyLoc(indent, new MyPoint(tt_XloX, APP.DD__OpMenu_Diag.myY));
		}
        #endregion
    }
}
