/*
 * Builds the on-screen keyboards kept in the shared static List_Kybrds. Each builder fills a
 * keyboard one key column at a time through addKeyColumn_XML, which pairs markup from
 * getXmlForEntity (or hand-built MathML) with a touch handler and returns the keys it made.
 * Selected keys are then given smaller fonts. init_QWERTY appends a new keyboard and stores its
 * index in MyKey.KybrdIdx_QWERTY, while do_init_QWERTY_TB refills one already in the list. The
 * Init_Keyboards methods group builders behind the APP.DoingKeyboardCalc flag, and every method
 * sends exceptions to DumpException instead of rethrowing them.
 */
using System;
using System.Linq;
using MathNet.Numerics.Statistics;
using MathNet.Numerics.Random;
using MathNet.Numerics;

using DebugStuff;
using static DebugStuff.Global;


namespace EqE_App
{
	public partial class MyKeyboard : MyView_Stk
	{
		/// <summary>
		/// Fills the existing keyboard at keyboard_idx with a compact layout sized from sz. The
		/// layout has one column each for the symbols and shift toggles, the letters, the cursor
		/// keys, backspace, close and enter, and a 7-8-9 style digit pad.
		/// </summary>
		public static void do_init_QWERTY_TB(string indent, MyRectangle sz, int keyboard_idx, bool debug_this)
		{
			MyKeyboard kybrd = null;
			if (debug_this)
			{
				// Echoes the caller's indent once, before the parameter is overwritten with the
				// fixed labels below.
				MyDebug.DPrint(sprintf("{0}", indent));
			}

			try
			{
				//QWERTY
				indent = "QWERTY: ";
				// From here on, the log label is always "QWERTY: " or "qwerty: ", whatever indent
				// the caller passed.
				if (debug_this)
				{
					MyDebug.DPrint(sprintf("Build {0}", indent));
				}

				// keyboard_idx must already be a valid index into List_Kybrds. An out-of-range
				// index throws, and the catch below logs it before any key is added.
				kybrd = List_Kybrds[keyboard_idx];
				// Each row height is the key height plus a margin above and below. For example, a
				// key 40 high with a 4 margin gives 48.
				kybrd.Init_Keyboard(indent, sz.H + SysConst.kDefLayout_Key_Margin_Y * 2);

				kybrd.AddRow(indent, sz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
				kybrd.AddRow(indent, sz.H + SysConst.kDefLayout_Key_Margin_Y * 2);

				//First row of keys:
				indent = "qwerty: ";
				if (debug_this)
				{
					MyDebug.DPrint(sprintf("Build {0}", indent));
				}

				// Each call takes up to five label and handler pairs, and null pairs leave that
				// slot empty. The returned array is kept here because index 1, the symbols toggle,
				// gets a smaller font later.
				MyKey[] col_0_1 = addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity.Space, ""), act_blank,
						getXmlForEntity(Entity.Symbols, ""), new MyTouches( MyKey.MySymbols_Clicked__TB, null, null),
						getXmlForEntity(Entity.DownArrowBox, shift_scale), new MyTouches(MyKey.MyShiftDown_Clicked__TB, null, null),
						null, null,
						null, null);

				addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity.Q, ""), act_no_recents,
						getXmlForEntity(Entity.A, ""), act_no_recents,
						getXmlForEntity(Entity.Z, ""), act_no_recents,
						null, null,
						null, null);

				addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity.W, ""), act_no_recents,
						getXmlForEntity(Entity.S, ""), act_no_recents,
						getXmlForEntity(Entity.X, ""), act_no_recents,
						null, null,
						null, null);

				// This overload takes kybrd before the size and an int and a size after each pair.
				// Index 2 of its result, the Space key, is widened below.
				MyKey[] col_3_1 = addKeyColumn_XML(indent, kybrd, sz,
						getXmlForEntity(Entity.E, ""), act_no_recents,
						0, sz,
						getXmlForEntity(Entity.D, ""), act_no_recents,
						0, kSz3,
						getXmlForEntity(Entity.Space, ""), new MyTouches(MyKey.My_Space_Clicked, null, null),
						0, null,
						null, null,
						0, null,
						null, null, 0);
				// Marks the Space key as a triple-width key. This needs the call above to return
				// at least three keys.
				col_3_1[2].myKeySz_multiple = MyKey.eKeySz.e3;

				addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity.R, ""), act_no_recents,
						getXmlForEntity(Entity.F, ""), act_no_recents,
						null, null,
						null, null,
						null, null);

				addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity.T, ""), act_no_recents,
						getXmlForEntity(Entity.G, ""), act_no_recents,
						null, null,
						null, null,
						null, null);

				addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity.Y, ""), act_no_recents,
						getXmlForEntity(Entity.H, ""), act_no_recents,
						getXmlForEntity(Entity.C, ""), act_no_recents,
						null, null,
						null, null);

				addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity.U, ""), act_no_recents,
						getXmlForEntity(Entity.J, ""), act_no_recents,
						getXmlForEntity(Entity.V, ""), act_no_recents,
						null, null,
						null, null);

				addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity.I, ""), act_no_recents,
						getXmlForEntity(Entity.K, ""), act_no_recents,
						getXmlForEntity(Entity.B, ""), act_no_recents,
						null, null,
						null, null);

				addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity.O, ""), act_no_recents,
						getXmlForEntity(Entity.L, ""), act_no_recents,
						getXmlForEntity(Entity.N, ""), act_no_recents,
						null, null,
						null, null);

				addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity.P, ""), act_no_recents,
						getXmlForEntity(Entity.Space, ""), act_blank,
						getXmlForEntity(Entity.M, ""), act_no_recents,
						null, null,
						null, null);

				// The cursor-left and cursor-right keys use navStack_scale, the same scale as the
				// backspace and enter keys.
				addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity.UnderScr, ""), act_no_recents,
						getXmlForEntity(Entity.KeyLeft, navStack_scale), new MyTouches(MyKey.My_KeyLeft, null, null),
						getXmlForEntity(Entity.KeyRight, navStack_scale), new MyTouches(MyKey.My_KeyRight, null, null),
						null, null,
						null, null);

				//Special row
				MyKey[] col_0_5 = addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity.BackSpace, navStack_scale), new MyTouches(MyKey.MyBackspace, null, null),
						getXmlForEntity(Entity.KeyboardOff, ""), new MyTouches(MyKey.MyNavClose, MyButton.Button_Down, null),
						getXmlForEntity(Entity.Enter, navStack_scale), new MyTouches(MyKey.MyEnter, null, null),
						null, null,
						null, null);

				// The three digit columns read top to bottom as 7-4-1, 8-5-2 and 9-6-3. The @ . 0
				// column follows, so together they form a phone-style pad.
				MyKey[] col_0_8 = addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity._7, ""), act_no_recents,
						getXmlForEntity(Entity._4, ""), act_no_recents,
						getXmlForEntity(Entity._1, ""), act_no_recents,
						null, null,
						null, null);

				MyKey[] col_1_8 = addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity._8, ""), act_no_recents,
						getXmlForEntity(Entity._5, ""), act_no_recents,
						getXmlForEntity(Entity._2, ""), act_no_recents,
						null, null,
						null, null);

				MyKey[] col_2_8 = addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity._9, ""), act_no_recents,
						getXmlForEntity(Entity._6, ""), act_no_recents,
						getXmlForEntity(Entity._3, ""), act_no_recents,
						null, null,
						null, null);

				MyKey[] col_3_8 = addKeyColumn_XML(indent, sz, kybrd,
						getXmlForEntity(Entity.commat, ""), act_no_recents,
						getXmlForEntity(Entity.period, ""), act_no_recents,
						getXmlForEntity(Entity._0, ""), act_no_recents,
						null, null,
						null, null);

				// The cast truncates. A default font size of 24 gives 18, and 25 gives 18 as well.
				int fontSizeSymbol = (int)(SysConst.kDef_Key_FontSize * 0.75f);
				col_0_1[1].SetChildren_FontSize(indent, fontSizeSymbol);

				// Shrinks indices 0 to 2 of the backspace column and each digit column. All four
				// arrays are checked against col_0_8's length.
				for(int i = 0; i<3; i++)
				{
					if(i < col_0_8.Length) col_0_5[i].SetChildren_FontSize(indent, fontSizeSymbol);
					if(i < col_0_8.Length) col_0_8[i].SetChildren_FontSize(indent, fontSizeSymbol);
					if(i < col_0_8.Length) col_1_8[i].SetChildren_FontSize(indent, fontSizeSymbol);
					if(i < col_0_8.Length) col_2_8[i].SetChildren_FontSize(indent, fontSizeSymbol);
				}
				// Only the 0 key is shrunk in the last column, so @ and . keep the default size.
				col_3_8[2].SetChildren_FontSize(indent, fontSizeSymbol);
			}
			catch (Exception ex)
			{
				// The error is logged and swallowed. Keys added before the failure stay on the
				// keyboard.
				DumpException(ex);
			}
		}

		/// <summary>
		/// Creates the full QWERTY keyboard with kSz keys. Each column holds a symbol on top, then
		/// letters, with a few columns for brackets, braces and the two MathML keys. The keyboard
		/// ends with the navigation stack.
		/// </summary>
		public static void init_QWERTY(bool debug_this)
		{
			MyKeyboard kybrd = null;
			string indent = "qwerty: ";
			if (debug_this)
			{
				MyDebug.DPrint(sprintf("{0}", indent));
			}

			try
			{		//QWERTY
				indent = "QWERTY: ";
				if (debug_this)
				{
					MyDebug.DPrint(sprintf("Build {0}", indent));
				}

				// Count is read before Add, so the stored index equals the new keyboard's
				// position. With two keyboards already listed, both values become 2.
				MyKey.KybrdIdx_QWERTY = List_Kybrds.Count;
				kybrd = new MyKeyboard(indent, "QWERTY");
				kybrd.myWhich = List_Kybrds.Count;
				List_Kybrds.Add(kybrd);
				// Init_Keyboard plus three AddRow calls, all with the key height plus two margins,
				// set up the rows that the five-slot columns below fill.
				kybrd.Init_Keyboard(indent, kSz.H + SysConst.kDefLayout_Key_Margin_Y * 2);

				kybrd.AddRow(indent, kSz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
				kybrd.AddRow(indent, kSz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
				kybrd.AddRow(indent, kSz.H + SysConst.kDefLayout_Key_Margin_Y * 2);

				//First row of keys:
				indent = "qwerty: ";
				if (debug_this)
				{
					MyDebug.DPrint(sprintf("Build {0}    {1}", indent, kybrd.namedPtr));
				}

				// In this first column, Tab and shift-down use their own click handlers and the
				// symbol keys use act_no_recents. Letter keys in later columns use act_QWERTY.
				MyKey[] col_0_1 = addKeyColumn_XML(indent, kSz, kybrd,
						getXmlForEntity(Entity.excl, ""), act_no_recents,
						getXmlForEntity(Entity.TabKey, navStack_scale), new MyTouches(MyKey.MyTab_Clicked, null, null),
						getXmlForEntity(Entity.PlusMinus, ""), act_no_recents,
						getXmlForEntity(Entity.DownArrowBox, shift_scale), new MyTouches(MyKey.MyShiftDown_Clicked, null, null),
						null, null);

				// The letter keys get act_QWERTY, while the symbol on top and the bar at the
				// bottom keep act_no_recents.
				addKeyColumn_XML(indent, kSz, kybrd,
						getXmlForEntity(Entity.commat, ""), act_no_recents,
						getXmlForEntity(Entity.Q, ""), act_QWERTY,
						getXmlForEntity(Entity.A, ""), act_QWERTY,
						getXmlForEntity(Entity.vert, matched_h_r), act_no_recents,
						null, null);

				addKeyColumn_XML(indent, kSz, kybrd,
						getXmlForEntity(Entity.num, ""), act_no_recents,
						getXmlForEntity(Entity.W, ""), act_QWERTY,
						getXmlForEntity(Entity.S, ""), act_QWERTY,
						getXmlForEntity(Entity.Z, ""), act_QWERTY,
						null, null);

				addKeyColumn_XML(indent, kSz, kybrd,
						getXmlForEntity(Entity.dollar, ""), act_no_recents,
						getXmlForEntity(Entity.E, ""), act_QWERTY,
						getXmlForEntity(Entity.D, ""), act_QWERTY,
						getXmlForEntity(Entity.X, ""), act_QWERTY,
						null, null);

				addKeyColumn_XML(indent, kSz, kybrd,
						getXmlForEntity(Entity.percnt, ""), act_no_recents,
						getXmlForEntity(Entity.R, ""), act_QWERTY,
						getXmlForEntity(Entity.F, ""), act_QWERTY,
						getXmlForEntity(Entity.C, ""), act_QWERTY,
						null, null);

				addKeyColumn_XML(indent, kSz, kybrd,
						getXmlForEntity(Entity.Hat, ""), act_no_recents,
						getXmlForEntity(Entity.T, ""), act_QWERTY,
						getXmlForEntity(Entity.G, ""), act_QWERTY,
						getXmlForEntity(Entity.V, ""), act_QWERTY,
						null, null);

				addKeyColumn_XML(indent, kSz, kybrd,
						getXmlForEntity(Entity.amp, ""), act_no_recents,
						getXmlForEntity(Entity.Y, ""), act_QWERTY,
						getXmlForEntity(Entity.H, ""), act_QWERTY,
						getXmlForEntity(Entity.B, ""), act_QWERTY,
						null, null);

				addKeyColumn_XML(indent, kSz, kybrd,
						getXmlForEntity(Entity.star, ""), act_no_recents,
						getXmlForEntity(Entity.U, ""), act_QWERTY,
						getXmlForEntity(Entity.J, ""), act_QWERTY,
						getXmlForEntity(Entity.N, ""), act_QWERTY,
						null, null);

				addKeyColumn_XML(indent, kSz, kybrd,
						getXmlForEntity(Entity.UnderScr, ""), act_no_recents,
						getXmlForEntity(Entity.I, ""), act_QWERTY,
						getXmlForEntity(Entity.K, ""), act_QWERTY,
						getXmlForEntity(Entity.M, ""), act_QWERTY,
						null, null);

				// The left-bracket key is wired to a MyTip_KeyPred handler instead of a plain
				// action. Index 3 of the result is the Space key.
				MyKey[] col_3_3 = addKeyColumn_XML(indent, kybrd, kSz,
						getXmlForEntity(Entity.lbrack, ""), new MyTouches(MyTip_KeyPred.MyLBrack_Clicked, null, null),
						0, kSz,
						getXmlForEntity(Entity.O, ""), act_QWERTY,
						0, kSz,
						getXmlForEntity(Entity.L, ""), act_QWERTY,
						0, kSz3,
						getXmlForEntity(Entity.Space, ""), act_no_recents,
						0, null,
						null, null, 0);
				// Index 3 is the Space key, so the call above must return at least four keys.
				col_3_3[3].myKeySz_multiple = MyKey.eKeySz.e3;


				addKeyColumn_XML(indent, kSz, kybrd,
						getXmlForEntity(Entity.rbrack, ""), act_no_recents,
						getXmlForEntity(Entity.P, ""), act_QWERTY,
						getXmlForEntity(Entity.colon, ""), act_no_recents,
						null, null,
						null, null);

				// The first two keys are built directly as MathML. They are an mroot and an msup,
				// each with an EmptyBox placeholder and ML.kMRoot_Sqrt_xml as second argument.
				// They are kept for the smaller font set at the end.
				MyKey[] col_1_6 = addKeyColumn_XML(indent, kSz, kybrd,
						new MyXml(ML.mroot(ML.mo(Entity.EmptyBox), ML.kMRoot_Sqrt_xml)), act_no_recents,
						new MyXml(ML.msup (ML.mo(Entity.EmptyBox), ML.kMRoot_Sqrt_xml)), act_no_recents,
						getXmlForEntity(Entity.Space, ""), act_no_recents,
						null, null,
						null, null);

				// The act_blank Space at the top of this and the next column leaves an empty slot
				// above the brace, quote and angle-bracket keys.
				addKeyColumn_XML(indent, kSz, kybrd,
						getXmlForEntity(Entity.Space, ""), act_blank,
						getXmlForEntity(Entity.lbrace, ""), new MyTouches(MyTip_KeyPred.MyLBrace_Clicked, null, null),
						getXmlForEntity(Entity.quot, ""), act_no_recents,
						getXmlForEntity(Entity.lt_, ""), act_no_recents,
						null, null);

				addKeyColumn_XML(indent, kSz, kybrd,
						getXmlForEntity(Entity.Space, ""), act_blank,
						getXmlForEntity(Entity.rbrace, ""), act_no_recents,
						getXmlForEntity(Entity.quest, ""), act_no_recents,
						getXmlForEntity(Entity.gt_, ""), act_no_recents,
						null, null);

				// Applies 0.85 times the default font to every key added so far. The navigation
				// stack is added after this, so its font comes from addNavKeyStack's own argument
				// instead.
				kybrd.SetChildren_FontSize(indent, (int)(SysConst.kDef_Key_FontSize * 0.85f));

				addNavKeyStack(indent, kSz, kybrd, SysConst.kDef_Key_FontSize, false, false);

				int fontSizeSymbol = (int)(SysConst.kDef_Key_FontSize * 0.85f);
				int fontSizeNums = (int)(SysConst.kDef_Key_FontSize * 0.75f);
				// Resets the first column's keys, up to four, to the same 0.85 size. The length
				// check skips any slot the column did not fill.
				for (int i = 0; i < 4; i++)
				{
					if(i < col_0_1.Length) col_0_1[i].SetChildren_FontSize(indent, fontSizeSymbol);
				}
				// Only the two MathML keys drop to 0.75 times the default, below the 0.85 used for
				// the rest.
				col_1_6[0].SetChildren_FontSize(indent, fontSizeNums);
				col_1_6[1].SetChildren_FontSize(indent, fontSizeNums);
			}
			catch (Exception ex)
			{
				DumpException(ex);
			}
		}

		/// <summary>
		/// Builds only the QWERTY keyboards, through Init_Qwerty_all.
		/// </summary>
		public static void Init_Keyboards(string indent)
		{
			bool debug_this = false;
			if (debug_this) { MyDebug.DPrint(sprintf("{0} start", indent)); }

			try
			{
				// The flag is set for the whole build. The reset sits inside the try, so it runs
				// only when every builder returns normally.
				APP.DoingKeyboardCalc = true;
				{
					if (debug_this) { MyDebug.DPrint(sprintf("{0} Init_Qwerty      ", indent)); }
					Init_Qwerty_all(debug_this);

				}
				APP.DoingKeyboardCalc = false;
			}
			catch (Exception ex)
			{
				DumpException(ex);
			}

			if (debug_this) { MyDebug.DPrint(sprintf("{0} end", indent)); }
		}

		/// <summary>
		/// Builds the symbols keyboard and then the trig keyboard, behind the same flag.
		/// </summary>
		public static void Init_Keyboards0(string indent)
		{
			bool debug_this = false;
			if (debug_this) { MyDebug.DPrint(sprintf("{0} start", indent)); }

			try
			{
				APP.DoingKeyboardCalc = true;
				{
					if (debug_this) { MyDebug.DPrint(sprintf("{0} Init_Symbols     ", indent)); }
					Init_Symbols(debug_this);

					if (debug_this) { MyDebug.DPrint(sprintf("{0} Init_Trig        ", indent)); }
					Init_Trig(debug_this);

				}
				APP.DoingKeyboardCalc = false;
			}
			catch (Exception ex)
			{
				DumpException(ex);
			}
			if (debug_this) { MyDebug.DPrint(sprintf("{0} end", indent)); }
		}

		/// <summary>
		/// Builds the set and equality keyboard, behind the same flag.
		/// </summary>
		public static void Init_Keyboards1(string indent)
		{
			bool debug_this = false;
			if (debug_this) { MyDebug.DPrint(sprintf("{0} start", indent)); }

			try
			{
				APP.DoingKeyboardCalc = true;
				{
					if (debug_this) { MyDebug.DPrint(sprintf("{0} Init_SetEquality ", indent)); }
					Init_SetEquality(debug_this);

				}
				APP.DoingKeyboardCalc = false;
			}
			catch (Exception ex)
			{
				DumpException(ex);
			}
			if (debug_this) { MyDebug.DPrint(sprintf("{0} end", indent)); }
		}

		/// <summary>
		/// Builds the calculus keyboard, behind the same flag.
		/// </summary>
		public static void Init_Keyboards2(string indent)
		{
			bool debug_this = false;
			if (debug_this) { MyDebug.DPrint(sprintf("{0} start", indent)); }

			try
			{
				APP.DoingKeyboardCalc = true;
				{
					if (debug_this) { MyDebug.DPrint(sprintf("{0} Init_Calculus    ", indent)); }
					Init_Calculus(debug_this);

				}
				APP.DoingKeyboardCalc = false;
			}
			catch (Exception ex)
			{
				DumpException(ex);
			}
			if (debug_this) { MyDebug.DPrint(sprintf("{0} end", indent)); }
		}

		/// <summary>
		/// Builds two periodic-table keyboards and then the Greek keyboard. Each periodic-table
		/// keyboard gets a navigation stack, a number stack and the keys made by
		/// BuildPeriodicOnesEq.
		/// </summary>
		public static void Init_Keyboards3(string indent)
		{
			bool debug_this = false;
			if (debug_this) { MyDebug.DPrint(sprintf("{0} start", indent)); }

			try
			{
				APP.DoingKeyboardCalc = true;
				{
					// The element lists are filled only while doLoadOnce is set. The flag is
					// cleared after both loads, so later calls reuse PeriodicTableList and
					// PeriodicTableList2 as they are.
					if (doLoadOnce)
					{
						Chem_AddElements();
						Chem_AddElements2();
						doLoadOnce = false;
					}
					// Count is read before Init_Chemistry runs, so KybrdIdx_Chem holds the
					// position the next appended keyboard takes. KybrdIdx_Chem2 below is set the
					// same way for the second table.
					MyKey.KybrdIdx_Chem = List_Kybrds.Count;
					if (debug_this) { MyDebug.DPrint(sprintf("{0} Init_Chemistry   ", indent)); }
					MyKeyboard kybrd = Init_Chemistry(debug_this, PeriodicTableList.ToArray(), 1);
					// The two chemistry keyboards pass the booleans in opposite order: true, false
					// here and false, true for the second one.
					addNavKeyStack(indent, periodicKeySz, kybrd, (int)(SysConst.kPeriodicTableKey_FontSize * 1f), true, false);
					// The number stack uses 0.85 times the periodic-table font size, while the
					// navigation stack above uses the full size.
					addNumKeyStack(indent, periodicKeySz, kybrd, (int)(SysConst.kPeriodicTableKey_FontSize * 0.85f));
					// Passes kybrd.lastKey as read after the two stacks were added.
					BuildPeriodicOnesEq(indent, kybrd.lastKey, kybrd);

					MyKey.KybrdIdx_Chem2 = List_Kybrds.Count;

					if (debug_this) { MyDebug.DPrint(sprintf("{0} Init_Chemistry   ", indent)); }
					kybrd = Init_Chemistry(debug_this, PeriodicTableList2.ToArray(), 55);
					addNavKeyStack(indent, periodicKeySz, kybrd, (int)(SysConst.kPeriodicTableKey_FontSize * 1f), false, true);
					addNumKeyStack(indent, periodicKeySz, kybrd, (int)(SysConst.kPeriodicTableKey_FontSize * 0.85f));
					BuildPeriodicOnesEq(indent, kybrd.lastKey, kybrd);


					if (debug_this) { MyDebug.DPrint(sprintf("{0} Init_Greek       ", indent)); }
					Init_Greek(debug_this);
				}
				APP.DoingKeyboardCalc = false;
			}
			catch (Exception ex)
			{
				DumpException(ex);
			}
			if (debug_this) { MyDebug.DPrint(sprintf("{0} end", indent)); }
		}

		/// <summary>
		/// Styles a key with the insert-equation look. It uses SysConst.kDef_KeyInsert_BackColor as
		/// the background, clears _myBackgroundColor_2, and sets black text and black lines. A
		/// fontSize of 0, the default, leaves the key's font size unchanged.
		/// </summary>
		public static void SetupInsertEqColors(string indent, MyKey key, int fontSize = 0)
		{
			if (fontSize != 0)
			{
				key.SetChildren_FontSize(indent, fontSize);
			}
			key.Set_myBackgroundColor(indent, SysConst.kDef_KeyInsert_BackColor);
			key._myBackgroundColor_2 = null;
			key.SetChildren_FontColor(indent, MyColors.Black);
			key.SetChildren_LineColor_Black(indent);
		}
	}
}
