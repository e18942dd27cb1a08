
/*
 * Builds the operation menu's numbered Note rows from the entries of SeqList and loads equation
 * XML into menu row stacks. setupNotesFromSeq first hides Note_1 to Note_8, then composes up to
 * three MathML-style tip strings per sequence entry and passes each to setupEquation in the next
 * free Note slot; with no MyOp instance it only counts the slots. setupEquation looks up the row
 * stack for an eOp, shows or hides Note rows and their arrow rows, stores the source and
 * destination bases on the button's OpMenuBut_Stuff, and builds and sizes an equation stack. It
 * then lays the stack out in a temporary view stack before placing it in the row. Setup_CurrentRS
 * routes a touched row by the current menu reason, and onEnter, onClick and onArrow forward to the
 * row stack's delegates.
 */
using Color = System.Drawing.Color;

using DebugStuff;

using static EqE_App.ML;
using static EqE_App.Entity;
using static EqE_App.APP;
using static DebugStuff.Global;
using static DebugStuff.MyDebug;

namespace EqE_App {
	
	public partial class MyOp : MyToolTip {

		/// <summary>
		/// Returns how many Note slots the sequence fills. When _this_ is null, every setupEquation
		/// call is skipped by the null-conditional, so only the counter advances. Example:
		/// Identity_Periodic true plus one BothSides Add entry gives slot 1 for the periodic note,
		/// slot 2 for the Add tip and slot 3 for its from-here tip. The counter ends at 4, so the
		/// method returns 3.
		/// </summary>
		public static int setupNotesFromSeq(string indent, MyOp _this_ = null) {

			// The prefix marks debug output from the counting pass so it can be told apart from
			// the real pass.
			if (_this_ == null) {
				indent = "   Count-Only  " + indent;
			}

			// Null XML makes setupEquation hide each Note row and its arrow, so slots this pass
			// does not refill stay hidden.
			_this_?.setupEquation(indent, null, eOp.Note_1, null, null);
			_this_?.setupEquation(indent, null, eOp.Note_2, null, null);
			_this_?.setupEquation(indent, null, eOp.Note_3, null, null);
			_this_?.setupEquation(indent, null, eOp.Note_4, null, null);
			_this_?.setupEquation(indent, null, eOp.Note_5, null, null);
			_this_?.setupEquation(indent, null, eOp.Note_6, null, null);
			_this_?.setupEquation(indent, null, eOp.Note_7, null, null);
			_this_?.setupEquation(indent, null, eOp.Note_8, null, null);

			// One-based number of the next Note slot to fill; it is one past the last slot used.
			int num_OpMenu_buttons = 1;
			// The periodic-table identity note takes slot 1, which pushes every sequence note down
			// by one.
			if (OpMenuSequence.Identity_Periodic) {
				var x = mtext_wrapper(" Identity from Periodic Table. ");
				_this_?.setupEquation(indent, x, eOp.Note_1, null, null);
				++num_OpMenu_buttons;
			}

			// Each entry can add a main tip, a "from here" tip, and a result note (the last only
			// for Sqrt), in that order.
			foreach (OpMenuSequence ss in SeqList) {

				DPrint($"{indent}      seq: {ss.ToString()}");

				// The first matching flag chooses the wording, and the _x flags also switch the
				// verb to Distribute. An entry with none of these flags is skipped by continue and
				// uses no slot.
				string side = "";
				string name = "Multiply";
				if (ss.Pasted_Left_x) {
					name = "Distribute left side";
					side = "Left side";
				}
				else if (ss.Pasted_Right_x) {
					name = "Distribute right side";
					side = "Right side";
				}
				else if (ss.BothSides)
					side = " both sides";
				else if (ss.Pasted_Row)
					side = " Insert Row ";
				else if (ss.Pasted_Left)
					side = " left side";
				else if (ss.Pasted_Right)
					side = " right side";
				else if (ss.Pasted)
					side = " ";
				else
					continue;

				DPrint($"{indent} here seq: {ss.ToString()}");

				string xml_pasted = ss.xmlPasted ?? "";
				string xml_simple = ss.xmlPastedSimple ?? "";
				MyBase source_MB = ss.seqSourceMB;
				MyBase dest_MB = ss.seqDestMB;
				MyBase replaced_MBs = ss.seqReplacedMBs;

				string xml_tip = "";
				string xml_tip_from_here = "";
				string xml_result_for_simple_char = "";
				string xml_tip_or = "";

				// With a square root the bases are dropped, so this entry's notes carry no source
				// and setupEquation hides their arrows. The result note below adds a third slot.
				if (ss.Sqrt) {
					source_MB = null;
					dest_MB = null;

					xml_tip_or = mtext_wrapper("The ") + mo(PlusMinus) + mtext_wrapper(" includes the positive and negative roots. ");
					xml_result_for_simple_char = mtext_wrapper("Only the positive number is valid here. ");
				}

				// A pasted row uses the same sentence for both notes. Example: Pasted_Row with
				// Square gives "Insert copied row, Square both sides." and the same text followed
				// by " from here ".
				if (ss.Pasted_Row) {
					side = "Insert copied row";
					if (ss.Sqrt) 
						side += ", Square Root both sides";
					else if (ss.Square) 
						side += ", Square both sides";


					side += ".";

					xml_tip = mtext_wrapper(side);
					xml_tip_from_here = mtext_wrapper(side + " from here ");
				}
				else {
					string xml_sqrt_or_sqr = "";
					string xml_sqrt_or_sqr2 = "";
					string calced = "";

					// The word "calculated " goes in front of the operand text in every sentence
					// built below.
					if (ss.Calculate) {
						calced = "calculated ";
					}
					if (ss.Sqrt) {
						xml_sqrt_or_sqr = "Take Square Root. ";
					}
					else if (ss.Square) {
						xml_sqrt_or_sqr = "Do Square. ";
					}

					// Replaced takes precedence over every operation flag. With replaced bases the
					// tip shows their XML and the full pasted XML, not the simple one; without
					// them only the root or square prefix remains.
					if (ss.Replaced) {
						if (replaced_MBs != null)
							xml_tip = mtext_wrapper(xml_sqrt_or_sqr + xml_sqrt_or_sqr2 + " Replace ")
								+ replaced_MBs.getXml(indent)
								+ mtext_wrapper(" with " + calced)
								+ xml_pasted + mtext_wrapper(" on" + side + ". ");
						else
							xml_tip = mtext_wrapper(xml_sqrt_or_sqr + xml_sqrt_or_sqr2 + ". ");
					}
					else if (ss.Identity && !ss.Add && !ss.Subtract) {
						// Identity is worded only when neither Add nor Subtract is set, and it
						// uses name, so _x entries read Distribute and others read Multiply.
						xml_tip = mtext_wrapper(xml_sqrt_or_sqr + xml_sqrt_or_sqr2
							+ name + side + " by " + calced + " Identity ")
							+ xml_simple + mtext_wrapper(". ");
					}
					else {
						// Operation flags are tried in the order Add, Subtract, Divide, Insert,
						// Pasted; anything left is worded as multiply or distribute.
						if (ss.Add) {
							xml_tip = mtext_wrapper(xml_sqrt_or_sqr + xml_sqrt_or_sqr2
								+ "Add " + calced)
							+ xml_simple + mtext_wrapper(" to" + side + ". ");
						}
						else if (ss.Subtract) {
							xml_tip = mtext_wrapper(xml_sqrt_or_sqr + xml_sqrt_or_sqr2
								+ "Subtract " + calced)
							+ xml_simple + mtext_wrapper(" from" + side + ". ");
						}
						else if (ss.Divide) {
							string denominatorOf1 = "";

							xml_tip = mtext_wrapper(xml_sqrt_or_sqr + xml_sqrt_or_sqr2
								+ "Divide" + side
								+ " by " + calced) + xml_simple + mtext_wrapper(". ")
								+ denominatorOf1;

							xml_tip = mrow_wrapper(xml_tip);
						}
						else if (ss.Insert) {
							xml_tip = mtext_wrapper(xml_sqrt_or_sqr + xml_sqrt_or_sqr2
								+ "Insert " + calced)
							+ xml_simple + mtext_wrapper(" to" + side + ". ");
						}
						else if (ss.Pasted) {
							xml_tip = mtext_wrapper("Pasted ")
								+ mtext_wrapper(" from");
						}
						else {
							// Set when only one _x side is flagged and BothSides is not, so no
							// other-side or commutative from-here note is made for it.
							bool isItExtra = false;
							// The _x flags are independent, so an entry with both flags
							// distributes on the left and the from-here tip names the right side.
							if (ss.Pasted_Left_x) {
								xml_tip = mtext_wrapper(xml_sqrt_or_sqr
									+ "Distribute " + calced) + xml_simple + mtext_wrapper(" on Left side.");

								if (ss.Pasted_Right_x)
									xml_tip_from_here = mtext_wrapper(xml_sqrt_or_sqr
										+ "Distribute " + calced) + xml_simple + mtext_wrapper(" on Right side.");
								else if (ss.BothSides)
									xml_tip_from_here = mtext_wrapper(xml_sqrt_or_sqr
										+ "Multiply " + calced) + xml_simple + mtext_wrapper(" to Right side.");
								else
									isItExtra = true;
							}
							else if (ss.Pasted_Right_x) {
								xml_tip = mtext_wrapper(xml_sqrt_or_sqr
									+ "Distribute " + calced) + xml_simple + mtext_wrapper(" on Right side.");
								if (ss.Pasted_Left_x)
									xml_tip_from_here = mtext_wrapper(xml_sqrt_or_sqr
										+ "Distribute " + calced) + xml_simple + mtext_wrapper(" on Left side.");
								else if (ss.BothSides)
									xml_tip_from_here = mtext_wrapper(xml_sqrt_or_sqr
										+ "Multiply " + calced) + xml_simple + mtext_wrapper(" to Left side.");
								else
									isItExtra = true;
							}
							else {

								xml_tip = mtext_wrapper(xml_sqrt_or_sqr
									+ "Multiply " + calced) 
									+ xml_simple + mtext_wrapper(" to" + side + ". ");
							}

							// If nothing above produced a from-here tip, a commutative "Move" note
							// is built instead; this covers the plain multiply case.
							if (!isValid(xml_tip_from_here) && !isItExtra)
								xml_tip_from_here = mtext_wrapper(xml_sqrt_or_sqr
									+ "Commutative: Move " + calced)
								+ xml_simple + mtext_wrapper(" on " + side + ". ");

						}

						// Add, Subtract and Divide always get their own from-here sentence. Their
						// branches above leave xml_tip_from_here empty, so nothing earlier is
						// replaced.
						if (ss.Add) {
							xml_tip_from_here = mtext_wrapper(xml_sqrt_or_sqr
								+ "Add " + calced)
							+ xml_simple + mtext_wrapper(" from here.");
						}
						else if (ss.Subtract) {
							xml_tip_from_here = mtext_wrapper(xml_sqrt_or_sqr
								+ "Subtract " + calced)
							+ xml_simple + mtext_wrapper(" from here.");
						}
						else if (ss.Divide) {
							xml_tip_from_here = mtext_wrapper(xml_sqrt_or_sqr
								+ "Divide" + side
								+ " by " + calced)
							+ xml_simple + mtext_wrapper(" from here.");
						}
					}
				}

				// Each non-empty note is wrapped in an mrow, written into the current slot, and
				// then advances the counter.
				if (isValid(xml_tip)) {
					xml_tip = mrow_wrapper(xml_tip);
					DPrint($"{indent} button_num: {num_OpMenu_buttons}  '{MyBase.ASCII_Math_str(indent, xml_tip)}' ");

					// A counter above 8 matches no case here, so the note is dropped but the
					// counter still advances.
					switch (num_OpMenu_buttons) {
						case 1: _this_?.setupEquation(indent, xml_tip, eOp.Note_1, source_MB, null); break;
						case 2: _this_?.setupEquation(indent, xml_tip, eOp.Note_2, source_MB, null); break;
						case 3: _this_?.setupEquation(indent, xml_tip, eOp.Note_3, source_MB, null); break;
						case 4: _this_?.setupEquation(indent, xml_tip, eOp.Note_4, source_MB, null); break;
						case 5: _this_?.setupEquation(indent, xml_tip, eOp.Note_5, source_MB, null); break;
						case 6: _this_?.setupEquation(indent, xml_tip, eOp.Note_6, source_MB, null); break;
						case 7: _this_?.setupEquation(indent, xml_tip, eOp.Note_7, source_MB, null); break;
						case 8: _this_?.setupEquation(indent, xml_tip, eOp.Note_8, source_MB, null); break;
					}
					++num_OpMenu_buttons;
				}

				// Only the from-here note also passes the destination base.
				if (isValid(xml_tip_from_here)) {
					xml_tip_from_here = mrow_wrapper(xml_tip_from_here);
					DPrint($"{indent} button_num: {num_OpMenu_buttons}  '{MyBase.ASCII_Math_str(indent, xml_tip_from_here)}' ");

					switch (num_OpMenu_buttons) {
						case 1: _this_?.setupEquation(indent, xml_tip_from_here, eOp.Note_1, source_MB, dest_MB); break;
						case 2: _this_?.setupEquation(indent, xml_tip_from_here, eOp.Note_2, source_MB, dest_MB); break;
						case 3: _this_?.setupEquation(indent, xml_tip_from_here, eOp.Note_3, source_MB, dest_MB); break;
						case 4: _this_?.setupEquation(indent, xml_tip_from_here, eOp.Note_4, source_MB, dest_MB); break;
						case 5: _this_?.setupEquation(indent, xml_tip_from_here, eOp.Note_5, source_MB, dest_MB); break;
						case 6: _this_?.setupEquation(indent, xml_tip_from_here, eOp.Note_6, source_MB, dest_MB); break;
						case 7: _this_?.setupEquation(indent, xml_tip_from_here, eOp.Note_7, source_MB, dest_MB); break;
						case 8: _this_?.setupEquation(indent, xml_tip_from_here, eOp.Note_8, source_MB, dest_MB); break;
						// The assert fires only in the real pass, so the counting pass can count
						// past 8 without stopping.
						default:
							if (_this_ != null)
							MyDebug.DoAssert(false, $"Size of seq should never get this big, got: {num_OpMenu_buttons.ToString()}");
							break;
					}

					++num_OpMenu_buttons;
				}

				// Only the Sqrt branch fills this text, so only root entries reach this third
				// slot.
				if (isValid(xml_result_for_simple_char)) {
					xml_result_for_simple_char = mrow_wrapper(xml_result_for_simple_char);
					DPrint($"{indent} button_num: {num_OpMenu_buttons}  '{MyBase.ASCII_Math_str(indent, xml_result_for_simple_char)}' ");

					switch (num_OpMenu_buttons) {
						case 1: _this_?.setupEquation(indent, xml_result_for_simple_char, eOp.Note_1, source_MB, null); break;
						case 2: _this_?.setupEquation(indent, xml_result_for_simple_char, eOp.Note_2, source_MB, null); break;
						case 3: _this_?.setupEquation(indent, xml_result_for_simple_char, eOp.Note_3, source_MB, null); break;
						case 4: _this_?.setupEquation(indent, xml_result_for_simple_char, eOp.Note_4, source_MB, null); break;
						case 5: _this_?.setupEquation(indent, xml_result_for_simple_char, eOp.Note_5, source_MB, null); break;
						case 6: _this_?.setupEquation(indent, xml_result_for_simple_char, eOp.Note_6, source_MB, null); break;
						case 7: _this_?.setupEquation(indent, xml_result_for_simple_char, eOp.Note_7, source_MB, null); break;
						case 8: _this_?.setupEquation(indent, xml_result_for_simple_char, eOp.Note_8, source_MB, null); break;
						default:
							if (_this_ != null)
								MyDebug.DoAssert(false, "Size of seq should never get this big");
							break;
					}

					++num_OpMenu_buttons;
				}
			}

			// The counter points one past the last filled slot, so subtracting 1 gives the number
			// of notes, including the periodic one.
			return num_OpMenu_buttons - 1;
		}

		/// <summary>
		/// Every routing path below calls this hook; its body is empty, so the calls currently have
		/// no effect.
		/// </summary>
		void buttonClicked_debug(string indent, eOp tt_row) {
		}

		/// <summary>
		/// Sets inRow before routing, so the row index is updated even for reasons that do nothing.
		/// Most routed paths finish with Do_setCurrentRS, while startup, matrix and any reason not
		/// listed return without changing the current row.
		/// </summary>
		void Setup_CurrentRS(string indent, MyRowStk rowStk, eTouchType touchType) {

			var tt_row = MyOp.Get_eOp_for(rowStk);

			DPrint($"{indent} curIdx {rowStk.myRow}:{rowStk.myCol}    tt_row {tt_row.ToString()}"
				+ $"      {rowStk?.namedPtr}  touchType: {touchType.ToString()}");

			bool doSetCurrent = false;

			// Only a finished touch or the space key counts as a commit. Only the Cursor row
			// checks this.
			if (touchType == eTouchType.touchUp || touchType == eTouchType.spaceKey)
				doSetCurrent = true;

			inRow = rowStk.myRow;

			switch (DD__OpMenuReason) {
				case eOMReason.comment:
					buttonClicked_debug(indent, tt_row);
					Do_setCurrentRS(indent, rowStk);
					break;

				case eOMReason.drawing:
					buttonClicked_debug(indent, tt_row);
					Do_setCurrentRS(indent, rowStk);
				break;

				case eOMReason.cell_lt_full:
				case eOMReason.cell_rt_full:
				case eOMReason.row_full:
				case eOMReason.cell_lt:
				case eOMReason.cell_rt:
				case eOMReason.row:
					switch (tt_row) {
						// A fraction-ones row first runs the Equation_row click handler, then
						// becomes current.
						case eOp.Frac_ones:
							onClk_eq_row(indent, getRowStk_for(indent, eOp.Equation_row), this);
							buttonClicked_debug(indent, eOp.Equation_row);
							buttonClicked_debug(indent, tt_row);
							Do_setCurrentRS(indent, rowStk);
							break;

						// These rows act through the calculator handler on the Equation_calc row
						// before becoming current.
						case eOp.Scientific:
						case eOp.SigFigs_plus:
						case eOp.SigFigs_minus:
							onClk_calculator(indent, getRowStk_for(indent, eOp.Equation_calc), this);
							Do_setCurrentRS(indent, rowStk);
							break;

						// The cursor row is toggled only on commit, but it is made current on any
						// touch type.
						case eOp.Cursor:
							if (doSetCurrent)
								toggleRowStk(indent, getRowStk_for(indent, tt_row));
							Do_setCurrentRS(indent, rowStk);
							break;

						default:
							buttonClicked_debug(indent, tt_row);
							Do_setCurrentRS(indent, rowStk);
							break;
					}
					break;

				case eOMReason.selection:
				case eOMReason.selection_key:
				case eOMReason.selection_full:
					switch (tt_row) {
						case eOp.Scientific:
						case eOp.SigFigs_plus:
						case eOp.SigFigs_minus:

							onClk_calculator(indent, getRowStk_for(indent, eOp.Equation_calc), this);
							buttonClicked_debug(indent, eOp.Equation_calc);
							buttonClicked_debug(indent, tt_row);
							Do_setCurrentRS(indent, rowStk);
							break;

						default:
							buttonClicked_debug(indent, tt_row);
							Do_setCurrentRS(indent, rowStk);
							break;
					}
					break;

				case eOMReason.notes:
					buttonClicked_debug(indent, tt_row);
					Do_setCurrentRS(indent, rowStk);
					break;

				case eOMReason.startup:
				case eOMReason.matrix:
					break;
			}
		}

		/// <summary>
		/// Returns the row's own onEnter result, or false when the row or its delegate is missing.
		/// </summary>
		public bool onEnter(string indent, MyRowStk rowStk) {
			if (rowStk == null)
				return false;
			if (rowStk.onEnter != null)
				return rowStk.onEnter(indent, rowStk, this);
			return false;
		}

		/// <summary>
		/// Same forwarding rule as onEnter, applied to the row's click delegate.
		/// </summary>
		public bool onClick(string indent, MyRowStk rowStk) {
			if (rowStk == null)
				return false;
			if (rowStk.onClick != null)
				return rowStk.onClick(indent, rowStk, this);
			return false;
		}

		/// <summary>
		/// Same forwarding rule, applied to the row's arrow delegate.
		/// </summary>
		public bool onArrow(string indent, MyRowStk rowStk) {
			if (rowStk == null)
				return false;
			if (rowStk.onArrow != null)
				return rowStk.onArrow(indent, rowStk, this);
			return false;
		}

		/// <summary>
		/// True only for the four "_full" menu reasons.
		/// </summary>
		public bool isFullMenu {
			get { return DD__OpMenuReason == eOMReason.cell_lt_full
			          || DD__OpMenuReason == eOMReason.cell_rt_full
			          || DD__OpMenuReason == eOMReason.row_full
			          || DD__OpMenuReason == eOMReason.selection_full;
			}
		}

		/// <summary>
		/// Returns the loaded row stack, or null for Equation_calced, for an eOp with no row, and
		/// for a Note row given invalid XML. forButton turns on centering and the matrix-entity
		/// handling.
		/// </summary>
		public MyRowStk setupEquation(string indent, string eq_xml, eOp tt_row
			, MyBase sourceMB = null, MyBase destMB = null, bool forButton = false) {


			if (tt_row == eOp.Equation_calced)
				return null;

			// A comment that starts with an operator, identifier or number token gets a leading
			// space operator, unless one is already there.
			if (tt_row == eOp.Comment && isValid(eq_xml)) {
				if ((eq_xml.StartsWith("<mo>") || eq_xml.StartsWith("<mi>") || eq_xml.StartsWith("<mn>"))
				&& eq_xml.StartsWith("<mo>@@Space") == false)
					eq_xml = ML.mo("@@Space;") + eq_xml;
			}

			var rowStk = getRowStk_for(indent, tt_row);
			if (rowStk == null) {
				DPrint($"{indent} eq_rs == null   for tt_row: {tt_row}");
				return rowStk;
			}
			
			DPrint_whereFrom($"{indent} Load equation into rowStk: {tt_row}    {rowStk.namedPtr}"
				+ $"   sourceMB: {sourceMB?.namedPtr}   destMB: {destMB?.namedPtr}     '{eq_xml}'");

			// Note rows need text to be shown. With invalid XML the row and its arrow are hidden
			// and the method returns before the row's contents are touched.
			if (tt_row == eOp.Note_1
			|| tt_row == eOp.Note_2
			|| tt_row == eOp.Note_3
			|| tt_row == eOp.Note_4
			|| tt_row == eOp.Note_5
			|| tt_row == eOp.Note_6
			|| tt_row == eOp.Note_7
			|| tt_row == eOp.Note_8
			) {
				if (!isValid(eq_xml)) {
					if (APP.Debug_Undo)
						DPrint($"{indent} don't Load equation this rowStk: {rowStk.namedPtr}");

					if (tt_row == eOp.Note_1) {
						rowStk.MySetIsVisible(indent, false);
						getRowStk_for(indent, eOp.NoteArrow_1).MySetIsVisible(indent, false);
					}

					if (tt_row == eOp.Note_2) {
						rowStk.MySetIsVisible(indent, false);
						getRowStk_for(indent, eOp.NoteArrow_2).MySetIsVisible(indent, false);
					}

					if (tt_row == eOp.Note_3) {
						rowStk.MySetIsVisible(indent, false);
						getRowStk_for(indent, eOp.NoteArrow_3).MySetIsVisible(indent, false);
					}

					if (tt_row == eOp.Note_4) {
						rowStk.MySetIsVisible(indent, false);
						getRowStk_for(indent, eOp.NoteArrow_4).MySetIsVisible(indent, false);
					}

					if (tt_row == eOp.Note_5) {
						rowStk.MySetIsVisible(indent, false);
						getRowStk_for(indent, eOp.NoteArrow_5).MySetIsVisible(indent, false);
					}

					if (tt_row == eOp.Note_6) {
						rowStk.MySetIsVisible(indent, false);
						getRowStk_for(indent, eOp.NoteArrow_6).MySetIsVisible(indent, false);
					}

					if (tt_row == eOp.Note_7) {
						rowStk.MySetIsVisible(indent, false);
						getRowStk_for(indent, eOp.NoteArrow_7).MySetIsVisible(indent, false);
					}

					if (tt_row == eOp.Note_8) {
						rowStk.MySetIsVisible(indent, false);
						getRowStk_for(indent, eOp.NoteArrow_8).MySetIsVisible(indent, false);
					}
					return null;
				}


				// Example: Note_3 with TipsArrowsImplemented true and no sourceMB shows the arrow
				// here, then hides it again at the flag check below.
				if (tt_row == eOp.Note_1) {
					rowStk.MySetIsVisible(indent, true);
					getRowStk_for(indent, eOp.NoteArrow_1).MySetIsVisible(indent, APP.TipsArrowsImplemented);
				}
				
				if (tt_row == eOp.Note_2) {
					 rowStk.MySetIsVisible(indent, true);
					getRowStk_for(indent, eOp.NoteArrow_2).MySetIsVisible(indent, APP.TipsArrowsImplemented);
				}

				if (tt_row == eOp.Note_3) {
					 rowStk.MySetIsVisible(indent, true);
					getRowStk_for(indent, eOp.NoteArrow_3).MySetIsVisible(indent, APP.TipsArrowsImplemented);
				}

				if (tt_row == eOp.Note_4) {
					 rowStk.MySetIsVisible(indent, true);
					getRowStk_for(indent, eOp.NoteArrow_4).MySetIsVisible(indent, APP.TipsArrowsImplemented);
				}

				if (tt_row == eOp.Note_5) {
					 rowStk.MySetIsVisible(indent, true);
					getRowStk_for(indent, eOp.NoteArrow_5).MySetIsVisible(indent, APP.TipsArrowsImplemented);
				}

				if (tt_row == eOp.Note_6) {
					 rowStk.MySetIsVisible(indent, true);
					getRowStk_for(indent, eOp.NoteArrow_6).MySetIsVisible(indent, APP.TipsArrowsImplemented);
				}

				if (tt_row == eOp.Note_7) {
					 rowStk.MySetIsVisible(indent, true);
					getRowStk_for(indent, eOp.NoteArrow_7).MySetIsVisible(indent, APP.TipsArrowsImplemented);
				}

				if (tt_row == eOp.Note_8) {
					 rowStk.MySetIsVisible(indent, true);
					getRowStk_for(indent, eOp.NoteArrow_8).MySetIsVisible(indent, APP.TipsArrowsImplemented);
				}

				(rowStk.myObject as OpMenuBut_Stuff).xml = eq_xml;
				(rowStk.myObject as OpMenuBut_Stuff).sourceMB = sourceMB;
				(rowStk.myObject as OpMenuBut_Stuff).destMB = destMB;
				// The arrow stays visible only when there is a source base to point from.
				bool flag = sourceMB != null;

				if (tt_row == eOp.Note_1) {
					getRowStk_for(indent, eOp.NoteArrow_1)?.MySetIsVisible(indent, flag && APP.TipsArrowsImplemented);
				}
				if (tt_row == eOp.Note_2) {
					getRowStk_for(indent, eOp.NoteArrow_2)?.MySetIsVisible(indent, flag && APP.TipsArrowsImplemented);
				}
				if (tt_row == eOp.Note_3) {
					getRowStk_for(indent, eOp.NoteArrow_3)?.MySetIsVisible(indent, flag && APP.TipsArrowsImplemented);
				}
				if (tt_row == eOp.Note_4) {
					getRowStk_for(indent, eOp.NoteArrow_4)?.MySetIsVisible(indent, flag && APP.TipsArrowsImplemented);
				}
				if (tt_row == eOp.Note_5) {
					getRowStk_for(indent, eOp.NoteArrow_5)?.MySetIsVisible(indent, flag && APP.TipsArrowsImplemented);
				}
				if (tt_row == eOp.Note_6) {
					getRowStk_for(indent, eOp.NoteArrow_6)?.MySetIsVisible(indent, flag && APP.TipsArrowsImplemented);
				}
				if (tt_row == eOp.Note_7) {
					getRowStk_for(indent, eOp.NoteArrow_7)?.MySetIsVisible(indent, flag && APP.TipsArrowsImplemented);
				}
				if (tt_row == eOp.Note_8) {
					getRowStk_for(indent, eOp.NoteArrow_8)?.MySetIsVisible(indent, flag && APP.TipsArrowsImplemented);
				}
			}
			else {
				// Non-Note rows with invalid XML are still loaded, but as an empty equation.
				if (!isValid(eq_xml))
					eq_xml = "";
			}

			var forButton2 = false;
			// XML that fails validation is wrapped in an mrow before it is turned into a stack.
			if (!test_XmlIsValid(indent, eq_xml))
				eq_xml = mrow_wrapper(eq_xml);

			var eq_stk = getEquationStk(indent, eq_xml);
			if (eq_stk != null) {
				// In button mode, matrix rows show the matrix entity in place of the equation's
				// first child that has children. Matrix_RxC instead shows the current "rows:cols"
				// numbers.
				if (forButton) {
					forButton2 = true;
					eq_stk.setMyHorzAlign(eHorzAlign.Center);

					EntityPair insert_ent = null;

					switch (tt_row) {
						case eOp.Matrix_2x1: insert_ent = Matrix_2x1; break;
						case eOp.Matrix_3x1: insert_ent = Matrix_3x1; break;
						case eOp.Matrix_2x2: insert_ent = Matrix_2x2; break;
						case eOp.Matrix_3x3: insert_ent = Matrix_3x3; break;
						case eOp.Matrix_4x4: insert_ent = Matrix_4x4; break;
						case eOp.Matrix_RxC:
							eq_stk.ClearList(indent);

							eq_stk.myAddChild(indent, MakeFromXml(indent, ML.mn(Matrix_R_C__Rows)));
							eq_stk.myAddChild(indent, MakeFromXml(indent, ML.mo(Entity.colon)));
							eq_stk.myAddChild(indent, MakeFromXml(indent, ML.mn(Matrix_R_C__Cols)));
							break;
					}

					// pos is set before each check, so it marks the removed child's index; if no
					// child has children it ends at the last index. Example: children with counts
					// 0, 2, 0 give pos 1, so the second child is replaced.
					if (eq_stk.HasChildren() && insert_ent != null) {
						var pos = -1;
						var idx = 0;
						var list = eq_stk.ChildListToArray();
						foreach (MyBase child in list) {
							pos = idx;
							if (child.Count > 0) {
								child.RemoveMe(indent);
								break;
							}
							++idx;
						}

						eq_stk.myAddChild(indent, MakeFromXml(indent, mo(insert_ent)), true, pos);
					}
				}

				// Fixed widths are set for the calculator row and the first two Note rows; Note_3
				// to Note_8 keep their natural width. Equation_calc stores its bases only here.
				switch (tt_row) {
					case eOp.Equation_calc:
						eq_stk.Set_fixed_Width(indent, SysConst.kDef_RowStkBut_3qtr_W);
						(rowStk.myObject as OpMenuBut_Stuff).sourceMB = sourceMB;
						(rowStk.myObject as OpMenuBut_Stuff).destMB = destMB;
						break;

					case eOp.Note_1 or eOp.Note_2:
						eq_stk.Set_fixed_Width(indent, SysConst.kDef_RowStkBut_mid_W);
						(rowStk.myObject as OpMenuBut_Stuff).sourceMB = sourceMB;
						(rowStk.myObject as OpMenuBut_Stuff).destMB = destMB;
						break;

					case eOp.Matrix_2x1 or eOp.Matrix_3x1 or eOp.Matrix_2x2
					or eOp.Matrix_3x3 or eOp.Matrix_4x4 or eOp.Matrix_RxC:
						eq_stk.Set_fixed_Size(indent, new MySize(SysConst.kDef_RowStkBut_H, SysConst.kDef_RowStkBut_H));

						if (eq_stk.HasChildren()) {
							var children = eq_stk.ChildListToArray();
							foreach (MyBase nd in children) {
								if (nd is MyNode) {
									var myNode = (MyNode)nd;
									var name = myNode.getMyEntity()._name;
									if (Matrix_2x1._name == name || Matrix_3x1._name == name || Matrix_2x2._name == name
									|| Matrix_3x3._name == name || Matrix_4x4._name == name || Matrix_RxC._name == name) {
										// Matrix entity nodes are sized to three quarters of the
										// button height, so a height of 40 gives 30.
										var small = (int)(SysConst.kDef_RowStkBut_H * 0.75f);
										myNode.Set_fixed_Size(indent, new MySize(small, small));
									}
								}
							}
						}
						break;
				}
			}

			// Old content is removed first, so repeated loads replace the equation instead of
			// adding to it.
			rowStk.ClearList(indent);	// button rows
			rowStk.myMargins = new MySize(0, 5);

			if (eq_stk != null) {
				// The equation is laid out inside a temporary view stack so its sizes get
				// computed, and is then detached so it can be added to the row.
				var view_stk = new MyView_Stk(indent, "temp-vs", null, true,
					eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center);

				view_stk.myAddChild(indent, eq_stk);
				view_stk.CalcSizeLayout("Creating Eq or But: " + indent);
				eq_stk.RemoveMe(indent);
			}

			if (APP.Debug_Undo)
				DPrint($"{indent} {rowStk.namedPtr} << {eq_stk?.namedPtr}");

			rowStk.myAddChild(indent, eq_stk);  // the equation

			// Only a button equation that was actually built centers the row itself.
			if (forButton2) {	// final size will be based on this...
				rowStk.setMyHorzAlign(eHorzAlign.Center);
			}

			if (APP.Debug_Undo)
				DPrint($"{indent} {rowStk.namedPtr} << {eq_stk?.namedPtr}");

			return rowStk;
		}
	}
}
