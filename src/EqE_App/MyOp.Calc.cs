/*
 * Adds the calculator and row-insertion buttons of the operation menu to the row list it is given.
 * Each setup method calls makeBut, makeBut_sm or makeBut_3qtr once per button, passing an
 * operation code, an icon entity, a layout range, a navigation mode, tooltip text from mk_strs and
 * a click handler. Call order sets the layout, because eOp_range.next_row begins a new row and
 * eOp_range.addCol adds a column after the previous button. Buttons given the same List<MyRowStk>
 * share that list, a fresh list separates them from the earlier buttons, and null joins none.
 */
using System.Collections.Generic;
using DebugStuff;

namespace EqE_App {
    public  partial class MyOp : MyToolTip { 

        /// <summary>
        /// sourceMB goes only to the Equation_calc button, and useXml is passed only to that button
        /// too.
        /// </summary>
        private static void setupButtons_calc( string indent, MyArrayList<MyRowStk> list, string useXml, MyBase sourceMB ) {

            // This list holds only the Calculator button, since us is replaced right after.
            var us	= new List<MyRowStk>();

            makeBut_sm( indent, list, us, "", eOp.Calculator, Entity.Calculator, eOp_range.addCol, eOp_nav.first, mk_strs
                            ( "Calculator:  [ " + APP.kCtrl + "-R ] ",  "calculates the selected terms."
                            , "[ " + APP.kCtrl + "-R ] also does the redline replace.", "", "", "", "", "" ), onClk_calculator, null, null );
                                

            // The cast assumes the button's myObject is an OpMenuBut_Stuff; if it isn't, as yields
            // null and the assignment throws.
            us = new List<MyRowStk>();
            (makeBut_3qtr( indent, list, us, useXml, eOp.Equation_calc, null, eOp_range.addCol, eOp_nav.skip, mk_strs( ), onClk_doNothing, null, null ).myObject as OpMenuBut_Stuff)!.sourceMB = sourceMB;

            us = new List<MyRowStk>();
            // Scientific and both significant-figure buttons share this third list.
            makeBut_sm( indent, list, us, "", eOp.Scientific, Entity.Scientific, eOp_range.addCol, eOp_nav.first, mk_strs
                            ( "Scientific mode:", "", "", "", "", "", "", "" ), onClk_Scientific, null, null );
            makeBut_sm( indent, list, us,   "", eOp.SigFigs_plus, Entity.SigFigs_plus,   eOp_range.addCol, eOp_nav.first, mk_strs
                            ( "Increase significant", "figures", "", "", "", "", "", "" ), onClk_SigFigs_plus  , null, null ); 
            makeBut_sm( indent, list, us,   "", eOp.SigFigs_minus, Entity.SigFigs_minus, eOp_range.addCol, eOp_nav.first, mk_strs
                            ( "Decrease significant", "figures", "", "", "", "", "", "" ), onClk_SigFigs_minus , null, null );
        }   // end of setupButtons_calc  

        private static void setupButtons_Insert( string indent, MyArrayList<MyRowStk> list, ref List<MyRowStk>? MutEx_list, bool isDrawing = false ) {
            // The separator starts a new row, and the buttons after it add columns to that row.
            makeBut( indent, list, null, "", eOp.separator, Entity.Space, eOp_range.next_row, eOp_nav.skip, "", mk_strs( ), onClk_doNothing, onArrow_doNothing, null ); 
            // The five insert buttons go into the caller's list through the ref parameter, and
            // each one gets a right border.
            makeBut_sm( indent, list, MutEx_list, "", eOp.NewRowCmt  , Entity.Cmt      , eOp_range.next_row, eOp_nav.first, mk_strs
                            ( "Insert Comment", "Below", "", "", "", "", "", "" ), onClk_NewRowCmt  , null, null ).setBorderType(eBorderType.Right, eBorderType.none, eBorderType.none, eBorderType.none);  
            makeBut_sm( indent, list, MutEx_list, "", eOp.NewRowCmtAbove  , Entity.CmtAbove      , eOp_range.addCol, eOp_nav.first, mk_strs
                            ( "Insert Comment", "Above", "", "", "", "", "", "" ), onClk_NewRowCmtAbove  , null, null ).setBorderType(eBorderType.Right, eBorderType.none, eBorderType.none, eBorderType.none);  
            makeBut_sm( indent, list, MutEx_list, "", eOp.NewRowBelow, Entity.Equ,      eOp_range.addCol, eOp_nav.first, mk_strs
                            ( "Insert Equation", "Below", "", "", "", "", "", "" ), onClk_NewRowBelow, null, null ).setBorderType(eBorderType.Right, eBorderType.none, eBorderType.none, eBorderType.none);  
            makeBut_sm( indent, list, MutEx_list, "", eOp.NewRowAbove, Entity.EquAbove,  eOp_range.addCol, eOp_nav.first, mk_strs
                            ( "Insert Equation", "Above", "", "", "", "", "", "" ), onClk_NewRowAbove, null, null ).setBorderType(eBorderType.Right, eBorderType.none, eBorderType.none, eBorderType.none);  

            // Unlike its neighbours, this button uses eOp_nav.none rather than first.
            makeBut_sm( indent, list, MutEx_list, "", eOp.NewDrawing  , Entity.Drw,      eOp_range.addCol, eOp_nav.none, mk_strs
                            ( "Insert Drawing", "Below", "", "", "", "", "", "" ), onClk_NewDrawing  , null, null ).setBorderType(eBorderType.Right, eBorderType.none, eBorderType.none, eBorderType.none);  

            // In a drawing, a blank placeholder with left and right borders takes the paste
            // button's place, and the caller's list is not replaced.
            if( isDrawing)
                makeBut_sm( indent, list, null, "", eOp.Empty_doNothing, Entity.Space,  eOp_range.addCol, eOp_nav.none, mk_strs( ), onClk_doNothing, null, null )
                            .setBorderType(eBorderType.LeftRight, eBorderType.none, eBorderType.none, eBorderType.none); 
            else {
                // Replacing the ref list means that after return the caller holds this new list,
                // which holds only the paste button.
                MutEx_list = new List<MyRowStk>();
                // The {0} gets the key label: [Cmd] on Mac or iOS, [Ctrl] on Windows, empty
                // elsewhere, so on Windows the tooltip reads "Paste into a comment as text
                // [Ctrl]".
                string  tt_paste_text	= DebugStuff.Global.sprintf
                            ( "Paste into a comment as text {0}", new object[] { APP.isMAC || APP.isIOS ? "[Cmd]" : APP.isWin? "[Ctrl]" : "" } );
                makeBut_sm( indent, list, MutEx_list, "", eOp.InsertRowIntoCmt, Entity.Insert,  eOp_range.addCol, eOp_nav.skip, mk_strs
                                ( tt_paste_text, "If set, terms or whole equations", "can be pasted into a comment."
                                , "Note that terms in comments are", "not treated as equations.", "", "", "" ), onClk_oper, onArrow_doNothing , null ); 
            }

            // Delete and Done pass null, so they join no list.
            makeBut_sm( indent, list, null, "", eOp.DeleteRow , Entity.Trash, eOp_range.addCol, eOp_nav.first, mk_strs
                            ( "Delete row(s)", "", "", "", "", "", "", "" ), onClk_DeleteRow , null, null );
            makeBut_sm( indent, list, null, "", eOp.Done      , Entity.But_Escape,   eOp_range.addCol, eOp_nav.first, mk_strs
                            ( "Close and clear", "all clipboards", "", "", "", "", "", "" ), onClk_Done      , null, null ); 
        }   // end of setupButtons_Insert
    }
}
