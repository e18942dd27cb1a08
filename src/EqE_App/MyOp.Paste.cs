/*
 * Builds the markup that an operation-menu row pastes or shows, and keeps the calculator and
 * row-button rows in step with it. OpMenuXml_DispOrPaste first picks source markup by the row
 * kind, or builds a new matrix. It then applies the active ops to that markup: sign prefixes,
 * fences, roots, powers, fractions, highlight and font colour. A whole equation row is split into
 * left side, middle and right side, each side is changed on its own, and the result is copied to
 * the clipboard. get_MyCB shares its last sup/sub/subsup lookup through static fields, the button
 * helpers swap row stacks in and out of a parent at the same child index, and onClk_calculator
 * toggles the active state of the calculator rows.
 */
using System;
using System.Linq;
using DebugStuff;
using TMA_Cloud;
using static DebugStuff.Global;

namespace EqE_App
{
public partial class MyOp : MyToolTip
    {
    #region tooltip logic for obj = od
    #region populate xml
    /// <summary>
    /// Returns the transformed markup, or "" when no source markup is found, the row kind is not
    /// handled, or the result is empty. Every out parameter is reset at the start, so each early
    /// return still leaves them defined. forComment and forButton are by-value copies, so forcing
    /// them below affects only this call.
    /// </summary>
    public string OpMenuXml_DispOrPaste (string indent, out bool replaceInSelections, out bool redlineSelections,
                                         out bool doingMove, out string add, out string sub, out string plus_minus,
                                         bool forComment, bool forButton, eOp for_tt_row)
    {
    // Result for the non-matrix paths. The matrix path returns its own string, and any path that
    // never assigns s returns "".
    string s = "";
    // paren_l and paren_r are the opening and closing fences around the content. paren_l2 and
    // paren_r2 are stretched decorations placed above and below a matrix.
    string paren_l  = "";
    string paren_l2 = "";
    string paren_r  = "";
    string paren_r2 = "";
    // Trailing plus, added after the content when AddRight is active.
    string right    = "";
    add   = "";
    sub   = "";
    plus_minus = "";
    replaceInSelections = false;
    redlineSelections   = false;
    doingMove = false;
    // Stays false for the whole method and is passed to every MakeFromXml_leave_mrow_wrapper call.
    bool doingConcat = false;

    // Every later decision is a membership test on this list. Where several ops compete, the order
    // of the if/else chains decides, not the order of the list.
    MyLinkedList<eOp> ops = getActiveOp_list(indent);
    // has_more, has_plus_minus and has_minus are read only at the fraction decision for comment
    // output near the end.
    bool isa_frac = ops.Contains(eOp.Frac_1_over);
    bool has_more = ops.Contains(eOp.Add) || ops.Contains(eOp.AddRight);
    bool has_plus_minus = ops.Contains(eOp.PlusMinus);
    bool has_minus = ops.Contains(eOp.Sub);
    
    string xml = "";

    // Note rows always build comment/button output. That suppresses the sign prefixes, pads the
    // result with spaces and skips the clipboard write.
    if (for_tt_row == eOp.Note_1 || for_tt_row == eOp.Note_2 ||
        for_tt_row == eOp.Note_3 || for_tt_row == eOp.Note_4 ||
        for_tt_row == eOp.Note_5 || for_tt_row == eOp.Note_6 ||
        for_tt_row == eOp.Note_7 || for_tt_row == eOp.Note_8)
        { forComment  = true;
          forButton   = true;
          }

    // Row-comment mode returns the stored markup of the Comment row (or of the requested row) with
    // none of the ops applied.
    if (doingRowCmt)
        { if (for_tt_row == eOp.Comment ||
              APP.DD__TT_OpMenu.isTT_InsertRowIntoCmt )
                 
               { xml = (getRowStk_for(indent, eOp.Comment).myObject as OpMenuBut_Stuff).xml;
                 }
           else
            { MyRowStk rs = getRowStk_for(indent, for_tt_row);
              // A row kind with no row stack gives "".
              if (rs == null) { return ""; }
              xml = (rs.myObject as OpMenuBut_Stuff).xml;
              }
          // The cell wrappers are removed so that only the cell content is returned.
          xml = CloudML.StripElementOuter(indent, xml, "my_cell");
          xml = CloudML.StripElementOuter(indent, xml, "matrix_cell");
          // The prefix test also matches tags that begin with mrow_wrap, such as mrow_wrapper, so
          // markup that is already wrapped is not wrapped again.
          if (!xml.StartsWith("<mrow_wrap"))
            { xml = ML.mrow_wrapper(xml, "");
              }
          return xml;
          }

    //------------------------------
    // set xml for the selection, whole matrix if nothing selected
    switch (for_tt_row)
    {
    // Matrix leaves xml empty here. The matrix-size ops below fill it.
    case eOp.Matrix:
        break;

    case eOp.Equation:
        // Equation works on the current selection markup.
        xml = APP.DD__SelXml;
        break;

    // The left and right cells take the markup stored on their own row stack.
    case eOp.Equation_lt:
    case eOp.Equation_rt:
        {
        MyRowStk rowStk;
        rowStk = getRowStk_for(indent, for_tt_row);
        if (rowStk == null) { return ""; }
        xml = (rowStk.myObject as OpMenuBut_Stuff).xml;
        }
        break;

    case eOp.Equation_row:
        { MyRowStk rowStk;
          rowStk = getRowStk_for(indent, for_tt_row);
          if (rowStk == null) { return ""; }
          xml = (rowStk.myObject as OpMenuBut_Stuff).xml;
          }
        break;

    // Notes take their source from whichever target the menu was opened on, checked in this order.
    // If none of the flags is set, rowStk stays null and the result is "".
    case eOp.Note_1:  case eOp.Note_2:  case eOp.Note_3:  case eOp.Note_4:
    case eOp.Note_5:  case eOp.Note_6:  case eOp.Note_7:  case eOp.Note_8:
        { MyRowStk rowStk  = null;
          if      (APP.DD__OPMenu_Doing_row)           { rowStk = getRowStk_for(indent, eOp.Equation_row); }
          else if (APP.DD__OPMenu_Doing_cell_lt) { rowStk = getRowStk_for(indent, eOp.Equation_lt  ); }
          else if (APP.DD__OPMenu_Doing_cell_rt) { rowStk = getRowStk_for(indent, eOp.Equation_rt  ); }
          else if (APP.DD__OPMenu_Doing_selection)     { rowStk = getRowStk_for(indent, eOp.Equation    ); }
          else if (APP.DD__OPMenu_Doing_selection_key) { rowStk = getRowStk_for(indent, eOp.Equation    ); }
          if (rowStk == null) { return ""; }
          xml = (rowStk.myObject as OpMenuBut_Stuff).xml;
          }
        break;
    // Runs only when Calculator is active, otherwise returns "". The computed result replaces the
    // source and may set the replace and redline flags. A result containing the text mo>N is
    // returned at once, wrapped and without fences or signs. An invalid result leaves xml empty,
    // so the nothing-selected check returns "".
    case eOp.Equation_calc:{
                           xml = "";
                           if (ops.Contains(eOp.Calculator))
                              { xml = makeEquation_calc(indent, null, false);
                                xml = ML.StripElementOuter(indent, xml, "mrow");
                                if (APP.isValid(xml))
                                  { if (isTT_ReplaceSel || isTT_ReplaceSelRL)
                                      { replaceInSelections = true;
                                        }
                                    if (isTT_ReplaceSelRL)
                                      redlineSelections = true;
                                    if (xml.Contains("mo>N"))
                                        { xml = ML.mrow_wrapper(xml, "");
                                          return xml;
                                          }
                                    }
                                }
                           else { return ""; }
                           }
                            break;

    // Same handling as Equation_calc: the calculator output becomes the source markup.
    case eOp.Equation_calced:
                           xml = "";
                           if (ops.Contains(eOp.Calculator))
                              { xml = makeEquation_calc(indent, null, false);
                                xml = ML.StripElementOuter(indent, xml, "mrow");
                                if (APP.isValid(xml))
                                  { if (isTT_ReplaceSel || isTT_ReplaceSelRL)
                                      { replaceInSelections = true;
                                        }
                                    if (isTT_ReplaceSelRL)
                                      redlineSelections = true;
                                    if (xml.Contains("mo>N"))
                                        { xml = ML.mrow_wrapper(xml, "");
                                          return xml;
                                          }
                                    }
                                }
                           else { return ""; }
                           break;

    // Misc rows take no source here. They fall through to matrix generation below.
    case eOp.Misc_1:
    case eOp.Misc_2:
    case eOp.Misc_3:
    case eOp.Misc_4:
    case eOp.Misc_5:
    case eOp.Misc_6:
        break;

    // Any row kind not listed above, Comment included, is logged and gives "".
    default:
        MyDebug.DPrint_eyeCatcher(sprintf("{0} Unknown 'doing'", indent), "OpMenuXml_DispOrPaste");
        return "";
    }
    //------------------------------
    // set xml for the selection, whole matrix if nothing selected
    // ... more involved for matrix modifications.
    
    if (for_tt_row == eOp.Matrix ||
        for_tt_row == eOp.Misc_1 ||
        for_tt_row == eOp.Misc_2 ||
        for_tt_row == eOp.Misc_3 ||
        for_tt_row == eOp.Misc_4 ||
        for_tt_row == eOp.Misc_5 ||
        for_tt_row == eOp.Misc_6
        )
         { bool doing_identity = false;
           // The identity flag affects only the square sizes 2, 3 and 4.
           if (ops.Contains(eOp.Matrix_ID ))
               { doing_identity = true; }

           // The first size in this order wins: 2x1, 3x1, 2x2, 3x3, 4x4, RxC. RxC uses
           // Matrix_R_C__Rows and Matrix_R_C__Cols when either is above zero, otherwise 2x2; for
           // example Rows 3 and Cols 2 give a 3-by-2 matrix. With no size op active, xml stays
           // empty and the method returns "" below.
           if (ops.Contains(eOp.Matrix_2x1))
                 { xml = ML.new_Matrix_MTR(indent, 2, 1, null, null); }

           else if (ops.Contains(eOp.Matrix_3x1))
                 { xml = ML.new_Matrix_MTR(indent, 3, 1, null, null); }

           else if (ops.Contains(eOp.Matrix_2x2))
                 { if    (doing_identity)
                        { xml = ML.new_Matrix_MTR_identity(indent, 2, null); }
                   else { xml = ML.new_Matrix_MTR    (indent, 2, 2, null, null); }
                   }

           else if (ops.Contains(eOp.Matrix_3x3))
                 { if    (doing_identity)
                        { xml = ML.new_Matrix_MTR_identity(indent, 3, null); }
                   else { xml = ML.new_Matrix_MTR    (indent, 3, 3, null, null); }
                   }

           else if (ops.Contains(eOp.Matrix_4x4))
                 { if    (doing_identity)
                        { xml = ML.new_Matrix_MTR_identity(indent, 4, null); }
                   else { xml = ML.new_Matrix_MTR    (indent, 4, 4, null, null); }
                   }
           else if (ops.Contains(eOp.Matrix_RxC))
               { if (Matrix_R_C__Rows > 0 || Matrix_R_C__Cols > 0)
                        { xml = ML.new_Matrix_MTR(indent, Matrix_R_C__Rows, Matrix_R_C__Cols, null, null); }
                   else { xml = ML.new_Matrix_MTR(indent, 2, 2, null, null); }
                   }
            }
    //------------------------------

    // 1. wrapping selection
    if (!APP.isValid(xml))
        { MyDebug.DPrint(sprintf("{0} nothing selected", indent)); return ""; }

    // Sign strings are built only for non-comment output; in comment mode add, sub, plus_minus and
    // right stay "". Each one is concatenated in front of the content later, except right, which
    // goes after it.
    if (ops != null)
        { if (ops.Contains(eOp.AddRight ) && !forComment)
              { right     = ML.mo(Entity.plus ,""); }
          if (ops.Contains(eOp.Add      ) && !forComment)
              { add       = ML.mo(Entity.plus ,""); }
          if (ops.Contains(eOp.Sub      ) && !forComment)
              { sub       = ML.mo(Entity.minus,""); }
          if (ops.Contains(eOp.PlusMinus) && !forComment)
              { plus_minus= ML.mo(Entity.PlusMinus,""); }
          // start
          if (ops.Contains(eOp.SquarePar) || ops.Contains(eOp.Matrix_Parens))
                { paren_l = ML.mo(Entity.lpar, MyAttrs.attr___my_matched_h_r(true,""));
                  // Later fence checks overwrite earlier ones. For example, SquarePar together
                  // with WithBrackets ends with brackets. The left fence carries the matched_h_r
                  // attribute and the right fence carries matched_h_l.
                  paren_r = ML.mo(Entity.rpar, MyAttrs.attr___my_matched_h_l(true,""));
                  }
          // WithParens sets the same round fences as SquarePar.
          if (ops.Contains(eOp.WithParens))
                { paren_l = ML.mo(Entity.lpar, MyAttrs.attr___my_matched_h_r(true,""));
                  paren_r = ML.mo(Entity.rpar, MyAttrs.attr___my_matched_h_l(true,""));
                  }
          // Paren_Minus beats brackets and braces because they sit in its else chain. It puts a
          // minus sign just inside the opening paren: with WithParens and Paren_Minus both active,
          // the output starts "(" then "−".
          if (ops.Contains(eOp.Paren_Minus))
                { paren_l = ML.mo(Entity.lpar, MyAttrs.attr___my_matched_h_r(true,"")) + ML.mo(Entity.minus,"");
                  paren_r = ML.mo(Entity.rpar, MyAttrs.attr___my_matched_h_l(true,""));
                  }
          else if (ops.Contains(eOp.WithBrackets) || ops.Contains(eOp.Matrix_Brackets))
                { paren_l = ML.mo(Entity.lbrack, MyAttrs.attr___my_matched_h_r(true,""));
                  paren_r = ML.mo(Entity.rbrack, MyAttrs.attr___my_matched_h_l(true,""));
                  }
          else if (ops.Contains(eOp.WithBraces) || ops.Contains(eOp.Matrix_Braces))
                { paren_l = ML.mo(Entity.lbrace, MyAttrs.attr___my_matched_h_r(true,""));
                  paren_r = ML.mo(Entity.rbrace, MyAttrs.attr___my_matched_h_l(true,""));
                  }
             // end
          if (doingMatrix)
            { if (ops.Contains(eOp.Matrix_Parens))
                  { paren_l2 = ML.mo(Entity.topArc, MyAttrs.attr___my_stretch(true,""));
                    paren_r2 = ML.mo(Entity.botPar, MyAttrs.attr___my_stretch(true,""));
                    }
              else if (ops.Contains(eOp.Matrix_Braces))
                  { paren_l2 = ML.mo(Entity.topBrace, MyAttrs.attr___my_stretch(true,""));
                    paren_r2 = ML.mo(Entity.botBrace, MyAttrs.attr___my_stretch(true,""));
                    }
              else if (ops.Contains(eOp.Matrix_Bars))
                  { paren_l = ML.mo(Entity.vert, "");
                    paren_r = ML.mo(Entity.vert, "");
                    }
              
              if (ops.Contains(eOp.Matrix_Brackets))
                      { paren_l2 = ML.mo(Entity.topBrack, MyAttrs.attr___my_stretch(true,""));
                        paren_r2 = ML.mo(Entity.botBrack, MyAttrs.attr___my_stretch(true,""));
                        }
              
              // Top and Bottom gate the decorations on their own. For example, Matrix_Braces with
              // only Matrix_Top keeps the brace above and drops the one below.
              if (!ops.Contains(eOp.Matrix_Top))
                  { paren_l2 = null; }
          
              if (!ops.Contains(eOp.Matrix_Bottom))
                  { paren_r2 = null; }
          
              // The decorations and the matrix are stacked vertically through the my_stk_vert
              // attribute.
              if (APP.isValid(paren_l2) || APP.isValid(paren_r2))
                  { xml = ML.mrow(paren_l2 + xml + paren_r2, MyAttrs.attr___my_stk_vert(true, "")); }

              // paren_l and paren_r start as empty strings and are never set to null, so this step
              // always wraps the matrix in an mrow, with empty fences when none were chosen.
              if (paren_l != null || paren_r != null)
                  { xml = ML.mrow(paren_l + xml + paren_r, ""); }
          
              // The matrix result is returned directly. It sets no replace flags and does not
              // touch the clipboard.
              xml = add + sub + plus_minus + xml + right;
              return xml;
              }
          else
            { if (isTT_ReplaceSel || isTT_ReplaceSelRL)
                  { replaceInSelections = true;
                    }
              // Redline implies replace, because the check above sets replaceInSelections for
              // either flag.
              if (isTT_ReplaceSelRL)
                  { redlineSelections = true;
                    }

              // Row notes are removed before parsing, so they cannot end up inside a side.
              xml = ML.RemoveElement(indent, xml, "my_row_note");
              // Whole-row path. Children 1 and 3 of the parsed row are the left and right cells,
              // and child 2 is the piece placed between them when the row is rebuilt.
              if (for_tt_row==eOp.Equation_row)
                     {
                     MyStack row = (MyStack)ML.MakeFromXml_leave_mrow_wrapper(indent, ML.mrow(xml,""), doingConcat);
                     row?.GetChild_myRowNote()?.RemoveMe(indent, false);
                     MyCell  ll  = (MyCell)row.ChildAt(1);
                     MyCell  rr  = (MyCell)row.ChildAt(3);
                     // Each side is reparsed into its own stack, so notes and buttons can be
                     // removed from a side without changing the row.
                     MyStack l2  = (MyStack)ML.MakeFromXml(indent, ll.getXml(indent), false);
                     MyStack r2  = (MyStack)ML.MakeFromXml(indent, rr.getXml(indent), false);
                     l2?.GetChild_myRowNote()?.RemoveMe(indent, false);
                     r2?.GetChild_myRowNote()?.RemoveMe(indent, false);
                     l2?.GetChild_myRowButton()?.RemoveMe(indent, false);
                     r2?.GetChild_myRowButton()?.RemoveMe(indent, false);

                     string lll = l2?.getXml(indent);
                     string rrr = r2?.getXml(indent);
                     // The middle piece is serialized with kNoColors and all four flags false.
                     string nnn   = ML.getXml(indent, row.ChildAt(2), ML.kNoColors, false, false, false, false);

                     // The my_cell wrappers are stripped so the three parts can be recombined by
                     // build_EqRow or concatenated.
                     lll = ML.StripElementOuter(indent, lll, "my_cell");
                     nnn = ML.StripElementOuter(indent, nnn, "my_cell");
                     rrr = ML.StripElementOuter(indent, rrr, "my_cell");

                   //-------------------------------------
                     if (ops.Contains(eOp.Reduce_Frac))
                       { if (MyStack.doReduceFrac(indent, l2)) { lll = l2.getXml(indent);  }
                         // A side string is replaced only when doReduceFrac reports a change.
                         // Otherwise it keeps its earlier serialization.
                         if (MyStack.doReduceFrac(indent, r2)) { rrr = r2.getXml(indent);  }
                         }
                     else if (ops.Contains(eOp.Reduce_Sqrt))
                       { lll = MyStack.removeOuterSqrt(indent, l2);
                         rrr = MyStack.removeOuterSqrt(indent, r2);
                         }
                     else if (ops.Contains(eOp.RemoveParens))
                       { l2 = MyStack.CleanExcessWrappers(indent, l2);
                         // If a side has no outer parens, the code removes an outer superscript
                         // instead and tries the parens again on the reparsed result. Only the
                         // left side is first passed through CleanExcessWrappers.
                         if (MyStack.removeOuterParens(indent, l2))  { lll = l2.getXml(indent);  }
                          else { lll = MyStack.removeOuterSup(indent, l2);
                                 MyBase mb = ML.MakeFromXml_leave_mrow_wrapper(indent, lll, doingConcat);
                                 if (MyStack.removeOuterParens(indent, mb)) { lll = mb.getXml(indent); }
                                 }
                         if (MyStack.removeOuterParens(indent, r2))  { rrr = r2.getXml(indent);  }
                          else { rrr = MyStack.removeOuterSup(indent, r2);
                                 MyBase mb = ML.MakeFromXml_leave_mrow_wrapper(indent, rrr, doingConcat);
                                 if (MyStack.removeOuterParens(indent, mb)) { rrr = mb.getXml(indent); }
                                 }
                         }

                     // The middle piece is wrapped in an mrow before use, both in build_EqRow and
                     // in the comment concatenation.
                     nnn = ML.mrow(nnn,"");
                     // Sqrt and Square move the fences inside the root or power and then clear
                     // them, so the fences are not added a second time around the sides.
                     if      (ops.Contains(eOp.Sqrt))
                        { lll = ML.mroot  (paren_l + lll + paren_r, ML.kMRoot_Sqrt_xml,""); 
                          rrr = ML.mroot  (paren_l + rrr + paren_r, ML.kMRoot_Sqrt_xml,""); 
                          paren_l = ""; paren_r = "";
                          }
                     else if (ops.Contains(eOp.Square) || ops.Contains(eOp.SquarePar))
                        { lll = ML.msup   (paren_l + lll + paren_r, ML.kMRoot_Sqrt_xml,""); 
                          rrr = ML.msup   (paren_l + rrr + paren_r, ML.kMRoot_Sqrt_xml,""); 
                          paren_l = ""; paren_r = "";
                          }            
                     // Frac_ones joins both sides into one fraction. In the tch2 state the
                     // arguments to doFrac are swapped and the Space button is put back in the
                     // row. On success, lll holds the fraction and rrr is null, so only the left
                     // part is used when the row is built.
                     if (ops.Contains(eOp.Frac_ones))
                        { bool isFrac = false;
                          string fraction = "";
                          MyRowStk ms;
                          if (isTT_Frac_ones_tch2(out ms))
                                 { isFrac = MyStack.doFrac(indent, rrr, lll, out fraction);
                                   set_Space_Button(indent);
                                   }
                            else { isFrac = MyStack.doFrac(indent, lll, rrr, out fraction); }
                          if (isFrac) { lll = fraction;  rrr = null;  }
                          }
                     else if (ops.Contains(eOp.Frac_overBox))
                        { MyRowStk ms;
                          string newStringOver;
                          // Each side is replaced only when doFracUnder or doFracOver succeeds.
                          // Which one is used depends on the tch2 state of the over-box row.
                          if (isTT_Frac_overBox_tch2(out ms))
                                 { if (MyStack.doFracUnder(indent, lll, out newStringOver)) { lll = newStringOver; }
                                   if (MyStack.doFracUnder(indent, rrr, out newStringOver)) { rrr = newStringOver; }}
                            else { if (MyStack.doFracOver(indent, lll, out newStringOver)) { lll = newStringOver; }
                                   if (MyStack.doFracOver(indent, rrr, out newStringOver)) { rrr = newStringOver; }}
                          }
                     else if (isa_frac)
                            { lll = ML.mfrac(lll);
                              rrr = ML.mfrac(rrr);
                              }
                   //-------------------------------------
                   string lll_paren_l;
                   string lll_paren_r;
                   string rrr_paren_l;
                   string rrr_paren_r;
                   lll_paren_l = "";
                   lll_paren_r = "";
                   rrr_paren_l = "";
                   rrr_paren_r = "";
                   if (!isTT_Parens_tch2 && !isTT_Parens_tch3)
                      {
                      lll_paren_l = paren_l;
                      lll_paren_r = paren_r;
                      rrr_paren_l = paren_l;
                      rrr_paren_r = paren_r;
                      }
                   else if ( isTT_Parens_tch2 && !isTT_Parens_tch3)
                      {
                      lll_paren_l = paren_l;
                      lll_paren_r = paren_r;
                      }
                   else if (isTT_Parens_tch3)
                      {
                      rrr_paren_l = paren_l;
                      rrr_paren_r = paren_r;
                      }
                   //-------------------------------------
                     string lll2 = ML.mrow_wrapper(add+sub+plus_minus + lll_paren_l + lll + lll_paren_r + right,"");
                     string rrr2 = ML.mrow_wrapper(add+sub+plus_minus + rrr_paren_l + rrr + rrr_paren_r + right,"");

                     // Highlight and colour are applied to both sides only when the menu was
                     // opened on a whole row.
                     if (APP.DD__OPMenu_Doing_row)
                         { if (APP.DD__Debug)
                               MyDebug.DPrint(sprintf("{0} sel_xml: '{1}'", indent, xml));
                           if (ops.Contains(eOp.Highlight))
                             { MyStack r2h = (MyStack)ML.MakeFromXml_leave_mrow_wrapper(indent, rrr2, doingConcat);
                               if (r2h != null)
                                  { r2h.HilightMe(indent);
                                    rrr2 = r2h.getXml(indent);
                                    }
                               MyStack l2h = (MyStack)ML.MakeFromXml_leave_mrow_wrapper(indent, lll2, doingConcat);
                               if (l2h != null)
                                  { l2h.HilightMe(indent);
                                    lll2 = l2h.getXml(indent);
                                    }
                               }
                           if (ops.Contains(eOp.ColorFont_1) ||
                               ops.Contains(eOp.ColorFont_2) ||
                               ops.Contains(eOp.ColorFont_3) ||
                               ops.Contains(eOp.ColorFont_4) ||
                               ops.Contains(eOp.ColorFont_def))
                             {
                                 // ColorFont_def wins, then 1 to 4 in order. For example,
                                 // ColorFont_3 together with ColorFont_def gives colour 0.
                                 int color = 0;
                                 if      (ops.Contains(eOp.ColorFont_def)) { color = 0; }
                                 else if (ops.Contains(eOp.ColorFont_1))   { color = 1; }
                                 else if (ops.Contains(eOp.ColorFont_2))   { color = 2; }
                                 else if (ops.Contains(eOp.ColorFont_3))   { color = 3; }
                                 else if (ops.Contains(eOp.ColorFont_4))   { color = 4; }
                                 MyStack r2h = (MyStack)ML.MakeFromXml_leave_mrow_wrapper(indent, rrr2, doingConcat);
                                 if (r2h != null)
                                 { r2h.ColorMyFont(indent, color);
                                   rrr2= r2h.getXml(indent);
                                 }
                                 MyStack l2h = (MyStack)ML.MakeFromXml_leave_mrow_wrapper(indent, lll2, doingConcat);
                                 if (l2h != null)
                                 { l2h.ColorMyFont(indent, color);
                                   lll2 = l2h.getXml(indent);
                                 }
                             }
                         }
                     //-------------------------------------
                     if (forComment || forButton  || APP.DD__TT_OpMenu.isTT_InsertRowIntoCmt)
                         { string stuff = ML.StripElementOuter(indent, lll2, "mrow_wrapper") +
                                          ML.StripElementOuter(indent, nnn  , "mrow"       ) +
                                          ML.StripElementOuter(indent, rrr2 , "mrow_wrapper");
                           stuff = ML.mo(Entity.Space, "") + stuff + ML.mo(Entity.Space, "");
                           if (ops.Contains(eOp.Frac_ones))
                               { stuff = lll2;
                                 }
                           s = ML.mrow(stuff, "");
                           }
                     else if (ops.Contains(eOp.Frac_ones))
                               { s = lll2; }
                          else { s = CloudML.build_EqRow("", lll2, nnn, rrr2);
                                 }
                     // The clipboard copy has note and button elements removed. The returned s is
                     // not affected by that removal.
                     string clip = ML.RemoveElement(indent, s, "my_row_note");
                     clip = ML.RemoveElement(indent, clip, "my_row_button");
                     // Button output is never copied, and the copy is marked when the menu is
                     // inserting a row into a comment.
                     if (!forButton)
                         { APP.setClipBoard_eqRow_xml(indent, APP.DD__TT_OpMenu?.isTT_InsertRowIntoCmt == true, clip); }
                     }
              else { MyStack stk = (MyStack)ML.MakeFromXml_leave_mrow_wrapper(indent, ML.mrow_wrapper(xml, ""), doingConcat);
                     // Single-cell or selection path. The markup is parsed and serialized once, so
                     // the same stack can then go through the reduce and remove-parens steps.
                     // These follow the row path, except that CleanExcessWrappers is not called.
                     xml = stk.getXml(indent);
                     if (ops.Contains(eOp.Reduce_Frac))
                         { if (MyStack.doReduceFrac(indent, stk)) { xml = stk.getXml(indent);  }
                           }
                     else if (ops.Contains(eOp.Reduce_Sqrt))
                         { xml = MyStack.removeOuterSqrt(indent, stk);
                           }
                     else if (ops.Contains(eOp.RemoveParens))
                       { if (MyStack.removeOuterParens(indent, stk))  { xml = stk.getXml(indent);  }
                          else { xml = MyStack.removeOuterSup(indent, stk);
                                 MyBase mb = ML.MakeFromXml_leave_mrow_wrapper(indent, xml, doingConcat);
                                 if (MyStack.removeOuterParens(indent, mb)) { xml = mb.getXml(indent); }}}
                     // As on the row path, the fences go inside the root or power and are then
                     // cleared.
                     if (ops.Contains(eOp.Sqrt))
                        { xml = ML.mroot  (paren_l + xml + paren_r, ML.kMRoot_Sqrt_xml, "");
                          paren_l = "";  paren_r = "";
                         }
                     else if (ops.Contains(eOp.Square) || ops.Contains(eOp.SquarePar))
                         { xml = ML.msup  (paren_l + xml + paren_r, ML.kMRoot_Sqrt_xml,"");
                           paren_l = "";    paren_r = "";
                          }
                     //------------------
                     if (ops.Contains(eOp.Frac_overBox))
                        { MyRowStk ms;
                          // tch2 on the over-box row chooses doFracUnder, otherwise doFracOver.
                          // xml changes only on success.
                          if (isTT_Frac_overBox_tch2(out ms))
                                 { string newString1;
                                   if (MyStack.doFracUnder(indent, xml, out newString1)) { xml = newString1; }}
                            else { string newString;
                                   if (MyStack.doFracOver (indent, xml, out newString )) { xml = newString ; }}
                          }
                     // The wrapper is stripped before any fraction is built, so mfrac receives the
                     // bare content.
                     xml           = ML.StripElementOuter(indent, xml, "mrow_wrapper");
                     // Pure comment output (forComment without forButton) skips the fraction
                     // unless a sign op is active. For example, Frac_1_over alone gives no
                     // fraction, but Frac_1_over with Sub does.
                     bool ifa_frac = isa_frac;
                     if (forComment && !forButton && !(has_minus || has_more || has_plus_minus))
                         { ifa_frac = false; }
                     if (ifa_frac) { xml = ML.mfrac(xml); }

                   string pl = "";
                   string pr = "";
                   // For the left cell this condition reduces to not tch3, so the left side gets
                   // fences unless tch3 is set.
                   if (for_tt_row==eOp.Equation_lt) 
                       { if (!isTT_Parens_tch2 && !isTT_Parens_tch3 || !isTT_Parens_tch3)
                            { pl = paren_l;
                              pr = paren_r;
                            }
                       }
                   else if (for_tt_row == eOp.Equation_rt) 
                       { if (!isTT_Parens_tch2 && !isTT_Parens_tch3 || isTT_Parens_tch3)
                            { pl = paren_l;
                              pr = paren_r;
                            }
                       }
                   else
                       { pl = paren_l;
                         pr = paren_r;
                         }
                     // Sign prefixes come first and the trailing plus comes last, around the
                     // fenced content.
                     string xml2 = add+sub+plus_minus + pl + xml + pr + right;
                     // Button output is padded with a space on each side.
                     if (forButton)
                         { s = ML.mo(Entity.Space,"") + xml2 + ML.mo(Entity.Space,""); }
                     else
                         { s = xml2; }
                     s = ML.mrow_wrapper(s, "");
                      // Highlight applies only when the menu's current target matches the row kind
                      // being built.
                      if (ops.Contains(eOp.Highlight))
                          { if ((APP.DD__OPMenu_Doing_cell_lt && for_tt_row == eOp.Equation_lt ) ||
                                (APP.DD__OPMenu_Doing_cell_rt && for_tt_row == eOp.Equation_rt ) ||
                                (APP.DD__OPMenu_Doing_comment && for_tt_row == eOp.Comment     ) ||
                                (APP.DD__OPMenu_Doing_selection     && for_tt_row == eOp.Equation) ||
                                (APP.DD__OPMenu_Doing_selection_key && for_tt_row == eOp.Equation))
                                 { MyStack sh = (MyStack)ML.MakeFromXml_leave_mrow_wrapper(indent, s, doingConcat);
                                   if (sh != null)
                                      { sh.HilightMe(indent);
                                        s = sh.getXml(indent);
                                      }
                                   }
                            }
                      if (for_tt_row == eOp.Equation_lt ||
                          for_tt_row == eOp.Equation_rt ||
                          for_tt_row == eOp.Comment    ||
                          for_tt_row == eOp.Equation)
                          {
                          // -1 means no colour op is active, so the font is left unchanged. 0 to 4
                          // follow the same precedence as on the row path.
                          int colorIndex =- 1;
                          if      (ops.Contains(eOp.ColorFont_def)) { colorIndex = 0; }
                          else if (ops.Contains(eOp.ColorFont_1))   { colorIndex = 1; }
                          else if (ops.Contains(eOp.ColorFont_2))   { colorIndex = 2; }
                          else if (ops.Contains(eOp.ColorFont_3))   { colorIndex = 3; }
                          else if (ops.Contains(eOp.ColorFont_4))   { colorIndex = 4; }
                          if (colorIndex >= 0)
                             { MyStack sh = (MyStack)ML.MakeFromXml_leave_mrow_wrapper(indent, s, doingConcat);
                               if (sh != null)
                                  { sh.ColorMyFont(indent, colorIndex);
                                    s = sh.getXml(indent);
                                  }
                               }
                          }
                     }
              } // not matrix
        } // there is a selection
    // The matrix path has already returned. This is the row or cell result, or "" if neither path
    // assigned it.
    return s;
    }
        
    #endregion
    #region misc
    /// <summary>
    /// Has a side effect: when mb is non-null, it stores mb's sup, sub and subsup into the static
    /// fields. When mb is null, the values stored by an earlier call are used. Later checks
    /// overwrite earlier ones, so subsup beats sub, and sub beats sup.
    /// </summary>
    static MyComboBase get_MyCB(MyBase mb)
        { if (mb != null)
              { into_my_sup    = mb.Get_mySup(false);
                into_my_sub    = mb.Get_mySub(false);
                into_my_subsup = mb.Get_mySubSup(false);
                }

          MyComboBase combo = null;
          MyComboBase sup = into_my_sup;
          if (sup != null) { combo = sup; }

          MyComboBase sub = into_my_sub;
          if (sub != null) { combo = sub; }

          MyComboBase subsup = into_my_subsup;
          if (subsup != null) { combo = subsup; }
          return combo;
          }

    /// <summary>
    /// When the cursor sits on a sup, sub or subsup combo, the combo is returned with its cursor
    /// set to the left location. Otherwise the cursor is returned unchanged.
    /// </summary>
    public static MyBase AdjustCursorFor_msup_pasting(string indent, MyBase cursor)
        { MyComboBase combo = get_MyCB(cursor);
          if (combo != null)
              { combo.WhichCursor = eCursorLoc.Left;
                return combo;
                }
          return cursor;
          }   

    #endregion
    #region matrix build
    /// <summary>
    /// Swaps the implied-multiplication space row stack out for the InsertRow and CopyRow stacks.
    /// RemoveMe returns the child index, and both stacks are added at that index. Nothing happens
    /// when the space stack or its parent is null.
    /// </summary>
    public static void set_InsertRow_Button(string indent)
        { if (rs_Space_impliedMult == null) { return; }
          MyStack parent = (MyStack)rs_Space_impliedMult._myParent;
          if (parent != null) 
              { int x = rs_Space_impliedMult.RemoveMe(indent, false);
                parent.myAddChild(indent, rs_InsertRow, true, x, false);
                parent.myAddChild(indent, rs_CopyRow, true, x, false);
                }
          }
        
    /// <summary>
    /// Reverse of set_InsertRow_Button: InsertRow and CopyRow are removed and the space stack goes
    /// back at InsertRow's index. Only rs_InsertRow is checked for null.
    /// </summary>
    public static void set_Space_Button(string indent)
        { if (rs_InsertRow == null) { return; }
          MyStack parent = (MyStack)rs_InsertRow._myParent;
          if (parent != null) 
              { int x = rs_InsertRow.RemoveMe(indent, false);
                rs_CopyRow.RemoveMe(indent, false);
                parent.myAddChild(indent, rs_Space_impliedMult, true, x, false);
                }
          }
 #endregion
 #region equation Result clk
    /// <summary>
    /// Entry point for a real click. It sets calc_first_time and forwards with actualClk true.
    /// </summary>
    public static bool onClk_calculator(string indent, MyRowStk rowStk, MyToolTip tt)
    { calc_first_time = true;
      return onClk_calculator(indent, rowStk, tt, true);
      }


    /// <summary>
    /// Toggles the calculator rows and always returns false. It does nothing when no menu is
    /// current, when either the calculator row or the Equation_calc row is missing, or when the
    /// menu is closed.
    /// </summary>
    public static bool onClk_calculator(string indent, MyRowStk rs_calculator, MyToolTip tt,
                                                                                 bool actualClk)
    {
    MyOp mo = APP.DD__TT_OpMenu;  // current menu, could be none
    if (mo != null)
       {
       MyRowStk rs_Op  = mo.getRowStk_for("", eOp.Equation_calc);
       MyRowStk rs_Op2 = mo.getRowStk_for("", eOp.Equation_calced);
       if (rs_calculator != null && rs_Op != null)
           {
           MyDebug.DPrint(sprintf("{0} here:    {1} ", indent, MyOp.Get_eOp_for(rs_calculator)));
           string which = null;
           if (APP.DD__is_OPMenu_Open)                     // if menu open, turn it off
              { if (!actualClk) { return false; }          // acion is 'inside the menu', nothing to do.
                // A second click on an active calculator switches off the calculator, calc and
                // calced rows.
                if (rs_calculator.isActive)
                   { rs_calculator?.setisActive(indent, false);
                     rs_Op?        .setisActive(indent, false);
                     rs_Op2?       .setisActive(indent, false);
                     return false;
                     }
                // A whole-row target is rejected with a message, and all three rows are switched
                // off.
                if (APP.DD__TT_OpMenu.isTT_Equation_row)
                   { APP.SendMsgBox_OK(indent, "Calculation not valid for whole row");
                     rs_calculator?.setisActive(indent, false);
                     rs_Op?        .setisActive(indent, false);
                     rs_Op2?       .setisActive(indent, false);
                     return false;
                     }
                // Switching on activates only the calculator and calc rows. The calced row keeps
                // its state.
                rs_calculator?.setisActive(indent, true);
                rs_Op?        .setisActive(indent, true);
                if (rs_calculator.isActive)
                   {
                   // which names the target part for the annotation. If none of the three target
                   // flags is set, no annotation is added.
                   if      (mo.isTT_Equation   ) { which = "Selection" ; }
                   else if (mo.isTT_Equation_lt) { which = "Left Side"; }
                   else if (mo.isTT_Equation_rt) { which = "Right Side"; }
                   if (APP.isValid(which))
                        { APP.touchAnnotate_Add(indent, "Select calculated result of the " + which); }
                   }
              }
           }
      }
      // Every path returns false, including the toggle and rejection paths above.
      return false;
      }
 #endregion
 #endregion
}
}
