/*
 * Builds the calculus on-screen keyboard and provides the shared helpers that fill or replace the
 * leading columns of keyboard rows with integral, trigonometric or unit keys, plus the navigation
 * and number key stacks. Init_Calculus creates the keyboard, registers it in List_Kybrds, adds its
 * rows, calls BuildIntegralRow, and then appends columns from left to right before adjusting fonts
 * and fixing row widths. The row-insert builders first clear the leading children of each row with
 * removeFirstColsOfRows and then insert one new key per row, counting rows from 0. Most keys share
 * the static act handler and the kSz size family, while the two trig function keys are kept in the
 * static fields trigKey_1 and trigKey_2.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Security;
using MathNet.Numerics.LinearAlgebra;
using DebugStuff;
using static DebugStuff.Global;
using MDbug = DebugStuff.MyDebug;

namespace EqE_App
{
	public partial class MyKeyboard : MyView_Stk
	{
		/// <summary>
		/// Builds the whole calculus keyboard in one pass. Any exception is caught and dumped, so a
		/// keyboard that failed part way through stays in List_Kybrds with only the keys added
		/// before the failure.
		/// </summary>
		public static void Init_Calculus(bool debug_this)
		{
			string indent = "Calculus: ";
			if (debug_this)
			DPrint("{0}", indent);
			try
			{
				if (debug_this)
				DPrint("Build {0}", indent);
				// KybrdIdx_Calc and myWhich both read List_Kybrds.Count before the Add call, so
				// each holds the index the keyboard is about to occupy.
				MyKey.KybrdIdx_Calc = List_Kybrds.Count;
				MyKeyboard kbrd = new MyKeyboard(indent, indent, true);
				kbrd.myWhich = List_Kybrds.Count;
				List_Kybrds.Add(kbrd);
				kbrd.matchRowHeights = true;
				// ROW 0 ==========================
				kbrd.Init_Keyboard(indent, kSz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
				// The code below expects four rows: BuildIntegralRow inserts into rows 0 to 3, and
				// keys4b is indexed up to [3].
				kbrd.AddRow(indent, kSz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
				// ROW 1 ==========================
				kbrd.AddRow(indent, kSz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
				// ROW 2 ==========================
				kbrd.AddRow(indent, kSz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
				// ROW 3 ==========================
				ML.EntityPair entity;
				// Every variant built by BuildIntegralRow wraps this operator, apart from its last
				// two keys, which always use Entity.int_.
				entity = Entity.int_;
				BuildIntegralRow(indent, entity, kbrd);
				// COL 5 ==========================
                MyRectangle sz1 = new MyRectangle(0, 0, kSz.W * 3 / 4, kSz.H);
				// This single touch handler is passed to most of the keys built here, so a tap on
				// any of them reaches CalcEntityKey_Clicked.
				MyTouches act = new MyTouches(MyKey.CalcEntityKey_Clicked, null, null);
				int fontSize1 = SysConst.kDef_Key_FontSize;
					// col5_1 carries the matched-height-right attribute. It is applied both to the
					// integral key in this column and to the vertical bar in column 10.
					string col5_0 = MyAttrs.attr___my_stk_vert(true);
					string col5_1 = MyAttrs.attr___my_matched_h_r(true);
				// Each xml/action pair becomes one key in the next row down. The returned array is
				// indexed by row, and the font loops below depend on that indexing.
				MyKey[] keys0 = addKeyColumn_XML(indent, kSz1p5, kbrd, 
					getXmlForEntity(Entity.int_, col5_1),
					act,
					getXmlForEntity(Entity.sum, ""),
					act,
					new MyXml(ML.mstacked(
						ML.mo(Entity.Lim),
						ML.mrow(
							ML.mo(Entity.EmptyBox) + ML.mo(Entity.rightarrow) + ML.mo(Entity.EmptyBox), 
							MyAttrs.attr___my_scaler(0.75f))
					)),
					act, 
					new MyXml(ML.mrow_wrapper(
						ML.mo(Entity.EmptyBox) + ML.wrap_parens(ML.mo(Entity.EmptyBox)))), 
					act, 
					null, null);
				// These two calls give the modifier background colour to two keys, located by the
				// two numeric arguments.
				MyColor color1 = SysConst.kDef_KeyModifier_BackColor;
				kbrd.setKeyBackColor(indent, 0, 3, color1);
				kbrd.setKeyBackColor(indent, 1, 3, color1);
				// COL 6 ============================
				MyKey[] keys1 = addKeyColumn_XML(indent, kSz, kbrd,  
					new MyXml(ML.mrow_wrapper(ML.mo("f") + ML.wrap_parens(ML.mo(Entity.EmptyBox)))), 
					act, 
					new MyXml(ML.mrow_wrapper(ML.mo("g") + ML.wrap_parens(ML.mo(Entity.EmptyBox)))), 
					act, 
					new MyXml(ML.mrow_wrapper(ML.mo("u") + ML.wrap_parens(ML.mo(Entity.EmptyBox)))), 
					act, 
					new MyXml(ML.mrow_wrapper(ML.mo("v") + ML.wrap_parens(ML.mo(Entity.EmptyBox)))), 
					act, 
					null, null);
				// COL 7 ============================
				string prime = ML.mi("'");
				// The prime glyph sits between the function letter and its parenthesised
				// placeholder, giving for example f' followed by a box in parentheses.
				string fPrime = ML.mrow_wrapper(ML.mo("f") + prime + ML.wrap_parens(ML.mo(Entity.EmptyBox)));
				string gPrime = ML.mrow_wrapper(ML.mo("g") + prime + ML.wrap_parens(ML.mo(Entity.EmptyBox)));
				string uPrime = ML.mrow_wrapper(ML.mo("u") + prime + ML.wrap_parens(ML.mo(Entity.EmptyBox)));
				string vPrime = ML.mrow_wrapper(ML.mo("v") + prime + ML.wrap_parens(ML.mo(Entity.EmptyBox)));
				MyKey[] keys2 = addKeyColumn_XML(indent, kSz, kbrd,    
					new MyXml(fPrime), 
					act, 
					new MyXml(gPrime), 
					act, 
					new MyXml(uPrime), 
					act, 
					new MyXml(vPrime), 
					act, 
					null, null);
				// COL 8 ==========================
                MyKey[] keys3 = addKeyColumn_XML(indent, kSz, kbrd,
                    new MyXml(ML.mrow_wrapper(ML.mo("d") + ML.mo("x"))),
                    act, 
                    getXmlForEntity(Entity.infin), 
                    act, 
                    getXmlForEntity(Entity.alpha), 
                    act,
                    getXmlForEntity(Entity.beta), 
                    act, 
                    null, null);
				// COL 9 ==========================
                MyKey[] keys4a = addKeyColumn_XML(indent, kSz, kbrd,
                    new MyXml(ML.mfrac(ML.mo("d"), ML.mo("d") + ML.mo("x"))),
                    act, 
                    new MyXml(ML.mfrac(ML.mo("d"), ML.mo("d") + ML.mo("y"))), 
                    act, 
                    new MyXml(ML.mfrac(ML.mo("d"), ML.mo("d") + ML.mo("t"))), 
                    act, 
                    new MyXml(ML.mfrac(ML.mo("d"), ML.mo("d") + ML.mo(Entity.EmptyBox))), 
                    act, 
                    null, null);
				// COL 10 =========================
				MyKey[] keys4b = addKeyColumn_XML(indent, kSz, kbrd, 
					SysConst.kTrigonometry_FontSize, 
					new MyXml(ML.mrow_wrapper(ML.mo(Entity.EmptyBox) +  prime)), 
					act, 
					getXmlForEntity(Entity.pi), 
					act, 
					new MyXml(ML.msubsup(
						ML.mo(Entity.vert, noCursor + col5_1), 
						ML.mo(Entity.EmptyBox), 
						ML.mo(Entity.EmptyBox))), 
					act,
					new MyXml(ML.mrow(ML.mfrac(ML.mo(Entity.EmptyBox), ML.mo(Entity.EmptyBox)))), 
					act, 
					null, null);

				// The separator column uses the quarter-width size. Its keys are tagged e0p25 only
				// if the array and each entry are non-null.
				MyKey[] keys5 = addSeparator_Col(indent, kbrd, kSzp25);
				if (keys5 != null)
				foreach (MyKey key in keys5)
				if (key != null)
				key.myKeySz_multiple = MyKey.eKeySz.e0p25;
				// This overload takes one shared action followed by four xml items. Seven arrow
				// columns are added, each using sz1, which is three quarters of a key wide.
				addKeyColumn_XML(indent, sz1, kbrd, act, 
					getXmlForEntity(Entity.leftarrow),
					getXmlForEntity(Entity.rightarrow), 
					getXmlForEntity(Entity.UpArrow), 
					getXmlForEntity(Entity.DownArrow), null);
				addKeyColumn_XML(indent, sz1, kbrd, act, 
					getXmlForEntity(Entity.DoubleLeftArrow),
					getXmlForEntity(Entity.DoubleRightarrow), 
					getXmlForEntity(Entity.DoubleUparrow), 
					getXmlForEntity(Entity.DoubleDownarrow), null);
				addKeyColumn_XML(indent, sz1, kbrd, act, 
					getXmlForEntity(Entity.DoubleLeftRightArrow),
					getXmlForEntity(Entity.DoubleUpDownArrow), 
					getXmlForEntity(Entity.UpDownArrow), 
					getXmlForEntity(Entity.leftrightarrow), null);
				addKeyColumn_XML(indent, sz1, kbrd, act, 
					getXmlForEntity(Entity.LeftArrowBar),
					getXmlForEntity(Entity.RightArrowBar), 
					getXmlForEntity(Entity.UpArrowBar), 
					getXmlForEntity(Entity.DownArrowBar), null);
				addKeyColumn_XML(indent, sz1, kbrd, act, 
					getXmlForEntity(Entity.LeftArrowBox),
					getXmlForEntity(Entity.RightArrowBox), 
					getXmlForEntity(Entity.UpArrowBox), 
					getXmlForEntity(Entity.DownArrowBox), null);
				addKeyColumn_XML(indent, sz1, kbrd, act, 
					getXmlForEntity(Entity.nwarrow),
					getXmlForEntity(Entity.nearrow), 
					getXmlForEntity(Entity.swarrow), 
					getXmlForEntity(Entity.searrow), null);
				addKeyColumn_XML(indent, sz1, kbrd, act, 
					getXmlForEntity(Entity.ArrowTriLeft),
					getXmlForEntity(Entity.ArrowTriRight), 
					getXmlForEntity(Entity.ArrowTriUp), 
					getXmlForEntity(Entity.ArrowTriDown), null);
				// ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
				kbrd.SetChildren_FontSize(indent, SysConst.kCalculus_FontSize);
				// ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
				int fontSize = (int)(((float) SysConst.kDef_Key_FontSize) * 0.70f);
				// The loop runs to numRows, so keys0, keys1 and keys2 must each hold at least
				// numRows keys. These per-key calls come after the keyboard-wide font call, so
				// they are the last to set these keys' sizes.
				for (int i=0; i<kbrd.numRows; i++)
				{
					keys0[i].SetChildren_FontSize(indent, fontSize);
					keys2[i].SetChildren_FontSize(indent, fontSize);
					keys1[i].SetChildren_FontSize(indent, fontSize);
				}
				// All four keys of column 10 get the 70% size. For example, a default size of 20
				// gives (int)14.0, which is 14.
				keys4b[0].SetChildren_FontSize(indent, fontSize);
				keys4b[1].SetChildren_FontSize(indent, fontSize);
				keys4b[2].SetChildren_FontSize(indent, fontSize);
				keys4b[3].SetChildren_FontSize(indent, fontSize);
				// Fixes each row's width to the sum of its children's myW plus the stack's margin
				// width for every child. For example, three keys 40 wide with a margin width of 4
				// give 3 × (40 + 4) = 132. The nav stack is added after this loop, so its keys are
				// not counted in W.
				for (int i=0; i<kbrd.numRows; i++)
				{
					int W = 0;
					MyBase stk = kbrd.ChildAt(i);
					MyForEach<MyBase> feKey = new MyForEach<MyBase>(stk.ChildListToArray(), false, -1);
					while (feKey.inRange)
					{
						MyBase key = feKey.current;
						W += key.myW + stk.myMargins.Width;
						feKey.next();
					}
					stk.Set_fixed_Width(indent, W);
					DPrint("{0} Set row fixed width[{1}]:  {2}   {3}",indent, i, W, stk.namedPtr);
				}
				for (int i=0; i<kbrd.numRows; i++)
				keys4a[i].SetChildren_FontSize(indent, fontSize);
				// The 65% size is applied to rows 0, 2 and 3 of column 8. Row 1, the infinity key,
				// keeps the keyboard-wide calculus size. For example, a default of 20 gives
				// (int)13.0, which is 13.
				fontSize = (int)(((float) SysConst.kDef_Key_FontSize) * 0.65f);
				keys3[0].SetChildren_FontSize(indent, fontSize);
				keys3[2].SetChildren_FontSize(indent, fontSize);
				keys3[3].SetChildren_FontSize(indent, fontSize);
				addNavKeyStack(indent, kSz, kbrd, SysConst.kTrigonometry_FontSize, false, false);
				// Picks the key at row 1, child 2, as lastKey and passes it to the same handler
				// that a tap on it would call.
				kbrd.lastKey = (MyKey) kbrd.ChildAt(1).ChildAt(2);
				MyKey.CalcEntityKey_Clicked(kbrd.lastKey);
			}
			catch (Exception e)
			{
				DumpException(e);
			}
		}
		/// <summary>
		/// Returns at once on a null keyboard. Otherwise it removes the first two children of every
		/// row that has at least two, then inserts two columns of four keys each, with rows counted
		/// from 0 to 3 for each column.
		/// </summary>
		public static void BuildIntegralRow(string indent, ML.EntityPair entity, MyKeyboard kbrd) 
		{
			if (kbrd == null)
			return;
			string my_margin_y      = MyAttrs.attr___my_margin_y(2);
			string nonedit  = noCursor;
			string nope     = "";
			removeFirstColsOfRows(indent, kbrd, kbrd.Count, 2);
			if (kbrd == null)
			return;
			// The first column holds four variants of the operator: plain, with 0 and infinity as
			// sub- and superscript, with empty boxes as sub- and superscript, and with 0 and
			// infinity set under and over. The second column follows the same pattern with
			// under/over boxes and three dx forms.
			string col2_0  =  ML.mrow_wrapper(ML.mo(entity, MyAttrs.attr___my_matched_h_r(true)));
			string col2_1  =  ML.mrow_wrapper(ML.msubsup(ML.mo(entity, nonedit + MyAttrs.attr___my_matched_h_r(true)), ML.mn(0), ML.mo(Entity.infin), my_margin_y));
			string col2_2  =  ML.mrow_wrapper(ML.msubsup(ML.mo(entity, nonedit + MyAttrs.attr___my_matched_h_r(true)), ML.mo(Entity.EmptyBox, nonedit), ML.mo(Entity.EmptyBox, nonedit), my_margin_y));
			string col2_3  =  ML.mrow_wrapper(ML.munderover(ML.mo(entity, nonedit + MyAttrs.attr___my_matched_h_r(true)),  ML.mn(0, nope), ML.mo(Entity.infin, nope), my_margin_y));
			string col3_0  =  ML.mrow_wrapper(ML.munderover(ML.mo(entity, nonedit + MyAttrs.attr___my_matched_h_r(true)),  ML.mo(Entity.EmptyBox, nope), ML.mo(Entity.EmptyBox, nope), my_margin_y));
			string col3_1  =  ML.mrow_wrapper(ML.mo(Entity.lpar) +  ML.mo(Entity.EmptyBox, nonedit) + ML.mo(Entity.rpar) + ML.mo("d") + ML.mo("x"));
			string col3_2  =  ML.mrow_wrapper(ML.mo(Entity.int_, MyAttrs.attr___my_matched_h_r(true)) + ML.wrap_parens(ML.mo(Entity.EmptyBox)) + ML.mo("d") + ML.mo("x"));
			string col3_3  =  ML.mrow_wrapper(ML.mo(Entity.int_, MyAttrs.attr___my_matched_h_r(true)) +  ML.mo(Entity.EmptyBox) + ML.mo("d") + ML.mo("x"));

			int row = 0;
			// The font size is derived from the trigonometry font size, not the calculus one. For
			// example, 30 × 0.7 gives 21.
			int fontSize = (int)(((float) SysConst.kTrigonometry_FontSize) * 0.7f);
			MyKey key;

			// The row counter advances after each insert, so the four keys of the first column
			// land in rows 0, 1, 2 and 3.
			key = new MyKey(indent, new MyXml(col2_0), kSz, act, MyKey.eKeySz.e1);
			kbrd.InsertToRow(indent, row++, key);
			SetupInsertEqColors(indent, key, fontSize);
			key = new MyKey(indent, new MyXml(col2_1), kSz, act, MyKey.eKeySz.e1);
			kbrd.InsertToRow(indent, row++, key);
			SetupInsertEqColors(indent, key, fontSize);
			key = new MyKey(indent, new MyXml(col2_2), kSz, act, MyKey.eKeySz.e1);
			kbrd.InsertToRow(indent, row++, key);
			SetupInsertEqColors(indent, key, fontSize);
			key = new MyKey(indent, new MyXml(col2_3), kSz, act, MyKey.eKeySz.e1);
			kbrd.InsertToRow(indent, row++, key);
			SetupInsertEqColors(indent, key, fontSize);



			// The counter is reset so the second column also fills rows 0 to 3. Its keys use the
			// 1.5 size, and myKeySz_multiple is set again after colour setup.
			row = 0;
			key = new MyKey(indent, new MyXml(col3_0), kSz1p5, act, MyKey.eKeySz.e1p5);
			kbrd.InsertToRow(indent, row++, key);
			SetupInsertEqColors(indent, key, fontSize);
			key.myKeySz_multiple = MyKey.eKeySz.e1p5;
			key = new MyKey(indent, new MyXml(col3_1), kSz1p5, act, MyKey.eKeySz.e1p5);
			kbrd.InsertToRow(indent, row++, key);
			SetupInsertEqColors(indent, key, fontSize);
			key.myKeySz_multiple = MyKey.eKeySz.e1p5;
			key = new MyKey(indent, new MyXml(col3_2), kSz1p5, act, MyKey.eKeySz.e1p5);
			kbrd.InsertToRow(indent, row++, key);
			SetupInsertEqColors(indent, key, fontSize);
			key.myKeySz_multiple = MyKey.eKeySz.e1p5;
			key = new MyKey(indent, new MyXml(col3_3), kSz1p5, act, MyKey.eKeySz.e1p5);
			kbrd.InsertToRow(indent, row++, key);
			SetupInsertEqColors(indent, key, fontSize);
			key.myKeySz_multiple = MyKey.eKeySz.e1p5;


			MyColor    backClr = SysConst.kDef_KeyModifier_BackColor;
			// Gives two keys of the keyboard the modifier background colour, located by the two
			// numeric arguments.
			kbrd.setKeyBackColor(indent, 0, 2, backClr);
			kbrd.setKeyBackColor(indent, 1, 2, backClr);
		}
		/// <summary>
		/// Removes the first child of each of the first four rows, then inserts one units key per
		/// row. UnitsXml indices 1, 2 and 3 go to rows 0 to 2, and index 0 goes to row 3.
		/// </summary>
		public static void BuildUnitsInsertRow(string indent, string which, MyKeyboard kbrd) {
			removeFirstColsOfRows(indent, kbrd, 4, 1);
			MyXml xml_0  =  UnitsXml(which, 1);
			MyXml xml_1  =  UnitsXml(which, 2);
			MyXml xml_2  =  UnitsXml(which, 3);
			MyXml xml_3  =  UnitsXml(which, 0);

			int row = 0;
			MyKey key;

			key = new MyKey(indent, xml_0, kSz, act, MyKey.eKeySz.e1);
			kbrd.InsertToRow(indent, row++, key);
			SetupInsertEqColors(indent, key, SysConst.kDef_Key_FontSize);
			key = new MyKey(indent, xml_1, kSz, act, MyKey.eKeySz.e1);
			kbrd.InsertToRow(indent, row++, key);
			SetupInsertEqColors(indent, key, SysConst.kDef_Key_FontSize);
			key = new MyKey(indent, xml_2, kSz, act, MyKey.eKeySz.e1);
			kbrd.InsertToRow(indent, row++, key);
			SetupInsertEqColors(indent, key, SysConst.kDef_Key_FontSize);
			key = new MyKey(indent, xml_3, kSz, act, MyKey.eKeySz.e1);
			kbrd.InsertToRow(indent, row++, key);
			SetupInsertEqColors(indent, key, SysConst.kDef_Key_FontSize);
		}
		/// <summary>
		/// Each of these properties builds a fresh attribute string on every read. Scale factors
		/// come either from a SysConst value or from a literal such as 0.4 or 1.5.
		/// </summary>
		private static string navStack_scale { 
			get { return MyAttrs.attr___my_scaler(SysConst.kNavStk_FontScaler); }
		}
		private static string arrow_scale { 
			get { return MyAttrs.attr___my_scaler(.4f); }
		}
		private static string shift_scale { 
			get { return MyAttrs.attr___my_scaler(1.5f); }
		}
		private static string matched_h_l { 
			get { return MyAttrs.attr___my_matched_h_l(true); } 
		}
		private static string matched_h_r { 
			get { return MyAttrs.attr___my_matched_h_r(true); } 
		}
		/// <summary>
		/// Does nothing when the keyboard is null or has fewer than `rows` children. A row with
		/// fewer than `cols` children is left untouched.
		/// </summary>
		public static void removeFirstColsOfRows(string indent, MyKeyboard kbrd, int rows, int cols)
		{
			if (kbrd == null)
			return;
			if (kbrd.Count < rows)
			return;
			for (int row=0; row<rows; row++)
			{
				// The cast throws if a row child is not a MyStack.
				MyStack stk = (MyStack) kbrd.ChildAt(row);
				if (stk.Count >= cols)
				for (int col=0; col<cols; col++)
				stk.ChildAt(0).RemoveMe(indent);
			}
		}
		/// <summary>
		/// Resolves the tapped key into a result via MyTip_KeyPred and always returns DoNothing.
		/// When no result comes back, nothing else happens.
		/// </summary>
		public static eKeyBehavior InsertTrigFunction(object o) {
			string indent = MDbug.GetIndent();
			MyKey key = ((MyBase) o).Get_myKey();
			key.getXml(indent);
			MyBase result = MyTip_KeyPred.MyKey_Clicked_base(indent, key);
			if (result != null) {
				// With an active node, the result is queued as a button-char to-do item. Without
				// one, its XML becomes the reason for the operation menu, and the drag state
				// changes only if that menu actually opens.
				if (APP.ActiveNode != null) {
					APP.addMyToDo(indent, APP.eToDo.eButton_Char, result);
				} else {
					string xml = result.getXml("");
					APP.DD__OpMenu_setReason(indent, null, APP.getTopmostMyPage(), new MyPoint(), xml);
					if (APP.DD__OpMenu_Open(indent, null, false, false)) {
						APP.DD__setState(indent, APP.eDD__State.NeedTarget);
						APP.DD__setStateDraggable(indent, APP.eDD__StateDraggable.op_menu);
					}
				}
				DPrint("{0}Done", indent);
			}
			return eKeyBehavior.DoNothing;
		}
		/// <summary>
		/// Replaces the first column of every row with four trigonometric keys and returns the 75%
		/// font size used for them. For example, an input size of 24 returns 18.
		/// </summary>
		public static int BuildTrigInsertRow(string indent, ML.EntityPair ent, MyKeyboard kbrd, int fontSize) {
			int fontSize_func = (int) (((float) fontSize) * 0.75f);
			string nonedit   = MyAttrs.attr___my_fenced(true);
			string my_margin_x     = MyAttrs.attr___my_margin_x(1);
			string my_margin_y     = MyAttrs.attr___my_margin_y(2);
			string nope      = "";
			// The "-1" superscript is assembled from a minus mi and an mn 1, then attached with
			// msup_nc to form the inverse-function key.
			string attrExp   = ML.mi("-") + ML.mn("1");
			removeFirstColsOfRows(indent, kbrd, kbrd.numRows, 1);
			string col0_0  = ML.mrow_wrapper(ML.mo(ent) + ML.mo(Entity.lpar) + ML.mo(Entity.EmptyBox) + ML.mo(Entity.rpar));
			string col0_1  =  ML.mrow_wrapper(ML.msup_nc(ML.mo(ent), attrExp) + ML.mo(Entity.lpar) +  ML.mo(Entity.EmptyBox) + ML.mo(Entity.rpar));
			string col0_2  =  ML.mo(Entity.Cos);
			string col0_3  =  ML.mo(Entity.Cosh);

			int row = 0;

			MyKey key;
			MyTouches actEq = act;
			// These keys are constructed with e1 on a kSz2 rectangle. Their size multiple is
			// switched to e2 only after colour setup.
			key = new MyKey(indent, new MyXml(col0_0), kSz2, actEq, MyKey.eKeySz.e1);
			kbrd.InsertToRow(indent, row++, key);
			SetupInsertEqColors(indent, key, fontSize_func);
			key.myKeySz_multiple = MyKey.eKeySz.e2;
			key = new MyKey(indent, new MyXml(col0_1), kSz2, actEq, MyKey.eKeySz.e1);
			kbrd.InsertToRow(indent, row++, key);
			SetupInsertEqColors(indent, key, fontSize_func);
			key.myKeySz_multiple = MyKey.eKeySz.e2;
			// The two function-name keys use TrigFuncKey_Clicked instead of act. They are kept in
			// static fields and coloured directly here, rather than through SetupInsertEqColors.
			MyTouches trigAct = new MyTouches(MyKey.TrigFuncKey_Clicked, null, null);
			trigKey_1 = new MyKey(indent, new MyXml(col0_2), kSz2, trigAct, MyKey.eKeySz.e1);
			trigKey_1.myKeySz_multiple = MyKey.eKeySz.e2;
			trigKey_2 = new MyKey(indent, new MyXml(col0_3), kSz2, trigAct, MyKey.eKeySz.e1);
			trigKey_2.myKeySz_multiple = MyKey.eKeySz.e2;
			trigKey_1.SetChildren_FontSize(indent, fontSize_func);
			trigKey_2.SetChildren_FontSize(indent, fontSize_func);
			MyColor backClr = SysConst.kDef_KeyModifier_BackColor;
			trigKey_1._myBackgroundColor = backClr;
			trigKey_2._myBackgroundColor = backClr;
			kbrd.InsertToRow(indent, row++, trigKey_1);
			kbrd.InsertToRow(indent, row++, trigKey_2);
			return fontSize_func;
		}
		/// <summary>
		/// Appends up to six keys to row row_at in the order a to f. A null xml skips its key even
		/// when an action is given, while a non-null xml with a null action is still added with
		/// that null action.
		/// </summary>
		public static void TrigTopRestOfTopRow(string indent, MyRectangle sz, MyKeyboard kbrd, int row_at, 
		MyXml xml_a = null, MyTouches act_a = null, MyXml xml_b = null, MyTouches act_b = null, MyXml xml_c = null, MyTouches act_c = null,
		MyXml xml_d = null, MyTouches act_d = null, MyXml xml_e = null, MyTouches act_e = null, MyXml xml_f = null, MyTouches act_f = null) {
			MyXml xml = xml_a;
			if (xml != null)
			AddKeyToKeyboard_XML(indent, row_at, xml, sz, kbrd, act_a);
			xml = xml_b;
			if (xml != null)
			AddKeyToKeyboard_XML(indent, row_at, xml, sz, kbrd, act_b);
			xml = xml_c;
			if (xml != null)
			AddKeyToKeyboard_XML(indent, row_at, xml, sz, kbrd, act_c);
			xml = xml_d;
			if (xml != null)
			AddKeyToKeyboard_XML(indent, row_at, xml, sz, kbrd, act_d);
			xml = xml_e;
			if (xml != null)
			AddKeyToKeyboard_XML(indent, row_at, xml, sz, kbrd, act_e);
			xml = xml_f;
			if (xml != null)
			AddKeyToKeyboard_XML(indent, row_at, xml, sz, kbrd, act_f);
		}
		public static void addNumKeyStack(string indent, MyRectangle sz, MyKeyboard kbrd, int fontSize) {
			int numRows = kbrd.numRows;
			DPrint("{0}{1}       KB FontSize: {2}      sz: {3}", indent, kbrd.namedPtr, fontSize, sz);
			MyRectangle sz1 = new MyRectangle(0, 0, sz.W, sz.H);
			// Number keys are added only for a five-row keyboard, in two columns: even digits 0 to
			// 8 in the first and odd digits 1 to 9 in the second. Any other row count adds
			// nothing.
			if (numRows == 5) {
				addKeyColumn_XML(indent, sz, kbrd, act, 
					getXmlForEntity(Entity._0), fontSize,
					getXmlForEntity(Entity._2), fontSize, 
					getXmlForEntity(Entity._4), fontSize, 
					getXmlForEntity(Entity._6), fontSize,
					getXmlForEntity(Entity._8), fontSize);
				addKeyColumn_XML(indent, sz, kbrd, act, 
					getXmlForEntity(Entity._1), fontSize,
					getXmlForEntity(Entity._3), fontSize, 
					getXmlForEntity(Entity._5), fontSize, 
					getXmlForEntity(Entity._7), fontSize,
					getXmlForEntity(Entity._9), fontSize);
			}
		}
		/// <summary>
		/// Adds a navigation column (backspace, delete, close keyboard and enter, each with its own
		/// handler) followed by a column of four fraction templates.
		/// </summary>
		public static void addNavKeyStack_qwerty(string indent, MyRectangle sz, MyKeyboard kbrd, int fontSize, bool need_more_button = false, bool need_less_button = false) {
			int numRows = kbrd.numRows;
			MyTouches close_actn = new MyTouches(MyKey.MyNavClose, null, null);
			DPrint("{0}{1}       KB FontSize: {2}      sz: {3}", indent, kbrd.namedPtr, fontSize, sz);
			MyRectangle sz1 = new MyRectangle(0, 0, sz.W, sz.H);
			MyKey[] keys = addKeyColumn_XML(indent, sz, kbrd, 
				getXmlForEntity(Entity.BackSpace, navStack_scale),
				new MyTouches(MyKey.MyBackspace, MyButton.Button_Down, null),
				getXmlForEntity(Entity.Playback_Delete, navStack_scale),
				new MyTouches(MyKey.MyDel, MyButton.Button_Down, null),
				getXmlForEntity(Entity.KeyboardOff, navStack_scale),
				close_actn,
				getXmlForEntity(Entity.Enter, navStack_scale),
				new MyTouches(MyKey.MyEnter, MyButton.Button_Down, null),
				null, null);
			// Indices 0 to 3 assume the column returned four keys, so the keyboard must have at
			// least four rows.
			keys[0]._myBackgroundColor = SysConst.kDef_Key_Nav_BackColor;
			keys[1]._myBackgroundColor = SysConst.kDef_Key_Nav_BackColor;
			keys[2]._myBackgroundColor = SysConst.kDef_Key_Nav_BackColor;
			keys[3]._myBackgroundColor = SysConst.kDef_Key_Nav_BackColor;
			MyKey[] keydiv = addKeyColumn_XML(indent, sz, kbrd,
				new MyXml(ML.mrow(ML.wrap_parens(ML.mfrac(ML.mo(Entity.EmptyBox), ML.mo(Entity.EmptyBox))))),
				act, 
				new MyXml(ML.mrow(ML.wrap_parens(ML.mfrac(ML.mo(Entity._1), ML.mo(Entity.EmptyBox))))),
				act, 
				new MyXml(ML.mrow(ML.mfrac(ML.wrap_parens(ML.mo(Entity.EmptyBox)), ML.wrap_parens(ML.mo(Entity.EmptyBox))))),
				act, 
				new MyXml(ML.mrow(ML.mfrac(ML.mo(Entity._1), ML.wrap_parens(ML.mo(Entity.EmptyBox))))),
				act,
				null, null);

			// Navigation keys get 75% of fontSize and fraction keys get 65%. For example, a
			// fontSize of 20 gives 15 and 13.
			int fslocal = (int)( (float) fontSize * 0.75f);
			for (int i = 0; i < 4; i++)
			{
				keys[i].SetChildren_FontSize(indent, fslocal);
			}
			fslocal = (int)( (float) fontSize * 0.65f);
			for (int i = 0; i < 4; i++)
			{
				keydiv[i].SetChildren_FontSize(indent, fslocal);
			}
		}
	}
}
