/*
 * Builds two operation menus, a matrix menu and a startup menu, as lists of button entries, and
 * declares the enums, small state classes and static settings that menu code shares. Each builder
 * appends entries to a fresh returnList through makeBut, makeBut_sm or makeBut_mid. Each call
 * passes an eOp, an icon, an eOp_range and eOp_nav pair, a string set and click and arrow
 * handlers. The list goes to APP.DD__setOpMenu_List only after every entry is added, so call order
 * is entry order. After installing its list, the matrix builder also runs a fixed sequence of
 * copied-flag calls on the current source row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CoreGraphics;
using Foundation;

using DebugStuff;
using static DebugStuff.Global;
using static EqE_App.Entity;

namespace EqE_App
{
    public partial class MyOp : MyToolTip
    {

        /// <summary>
        /// Builds the matrix menu's entries in a fixed order, installs them with
        /// APP.DD__setOpMenu_List, then adjusts the copied flags on the row held by APP.DD__Source;
        /// returns nothing, all effects go through APP and the helpers it calls.
        /// </summary>
        public static void    MakeOpMenu_matrix( string indent )
        {

            // The suffix only labels this method's debug output; the same string is passed on to
            // every helper call below.
            indent += "Matrix: ";

            // The flag is cleared each time this menu is built, before any entry is made, so the
            // menu never starts with that mode still on from earlier use.
            APP.InsertRowIntoComment = false;
            // Every helper call appends to this list, so its final order is exactly the order of
            // the calls below; nothing reads it until it is handed over after the last entry.
            var returnList = new MyArrayList<MyRowStk>();

            // Passed as a shared list to some helper calls and replaced with a new list at group
            // boundaries, so entries made before a replacement and entries made after it are in
            // different lists.
            List<MyRowStk> thMenu_localList = new List<MyRowStk>();

            MyDebug.DPrint( $"{indent} load add/sub/mult.... menu for row" );

            // The only entry in this method with eOp_range.first_row; every later entry uses
            // next_row or addCol. It is also one of few entries with a non-empty help string.
            makeBut( indent, returnList, thMenu_localList, "", eOp.Equation, null,
                                eOp_range.first_row,
                                eOp_nav.skip,"From selection, modified for paste",
                                mk_strs(  "", "", "", "", "", "", "", "" ),
                                onClk_eq );

            thMenu_localList = new List<MyRowStk>();
            // Sub uses next_row and Add right after it uses addCol. Both use the same onClk_oper
            // and onArrow_oper handlers as most operator buttons here.
            makeBut_sm( indent, returnList, thMenu_localList, "", eOp.Sub, Minus,
                                    eOp_range.next_row,
                                    eOp_nav.none,
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_oper,onArrow_oper);

            // Last() is taken right after the Sub call, so the help text lands on whatever that
            // call left at the end of returnList; putting another helper call between the two
            // lines would move the text to a different entry.
            returnList.Last().MyHelpString = "These modify the matrix above for paste    ";

            makeBut_sm( indent, returnList, thMenu_localList, "", eOp.Add, Plus,
                                    eOp_range.addCol,
                                    eOp_nav.none,
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_oper,onArrow_oper);


            thMenu_localList = new List<MyRowStk>();
            // The four border entries, brackets, braces, bars and parens, differ only in eOp and
            // icon. All use onClk_oper_matrix_border and share one local list.
            makeBut_sm( indent, returnList, thMenu_localList, "", eOp.Matrix_Brackets, Entity.AddBrackets,
                                    eOp_range.addCol,
                                    eOp_nav.none,
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_oper_matrix_border,onArrow_oper);

            makeBut_sm( indent, returnList, thMenu_localList, "", eOp.Matrix_Braces, Entity.AddBraces,
                                    eOp_range.addCol,
                                    eOp_nav.none,
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_oper_matrix_border,onArrow_oper);

            makeBut_sm( indent, returnList, thMenu_localList, "", eOp.Matrix_Bars, Entity.AddBars,
                                    eOp_range.addCol,
                                    eOp_nav.none,
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_oper_matrix_border,onArrow_oper);

            makeBut_sm( indent, returnList, thMenu_localList, "", eOp.Matrix_Parens, Entity.AddParensMatrix,
                                    eOp_range.addCol,
                                    eOp_nav.none,
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_oper_matrix_border,onArrow_oper);

            thMenu_localList = new List<MyRowStk>();
            // AddRight gets a list of its own, so it is not grouped with the border entries before
            // it or the identity entry after it.
            makeBut_sm( indent, returnList, thMenu_localList, "", eOp.AddRight, Plus,
                                    eOp_range.addCol,
                                    eOp_nav.none,
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_oper,onArrow_oper);


            thMenu_localList = new List<MyRowStk>();
            // Matrix_ID has its own list and the general onClk_oper handler, not one of the
            // matrix-specific handlers.
            makeBut_sm( indent, returnList, thMenu_localList, "", eOp.Matrix_ID, Matrix_ID,
                                    eOp_range.addCol,
                                    eOp_nav.none,
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_oper,onArrow_oper);


            thMenu_localList = new List<MyRowStk>();
            // The size entries start with next_row and continue with addCol, and all use
            // eOp_nav.skip. Each uses onClk_oper_matrix except RxC, which uses onClk_R_C.
            makeBut_sm( indent, returnList, thMenu_localList, "", eOp.Matrix_2x1, Matrix_2x1,
                                    eOp_range.next_row,
                                    eOp_nav.skip,
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_oper_matrix,onArrow_oper);

            makeBut_sm( indent, returnList, thMenu_localList, "", eOp.Matrix_3x1, Matrix_3x1,
                                    eOp_range.addCol,
                                    eOp_nav.skip,
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_oper_matrix,onArrow_oper);

            makeBut_sm( indent, returnList, thMenu_localList, "", eOp.Matrix_2x2, Matrix_2x2,
                                    eOp_range.addCol,
                                    eOp_nav.skip,
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_oper_matrix,onArrow_oper);
            makeBut_sm( indent, returnList, thMenu_localList, "", eOp.Matrix_3x3, Matrix_3x3,
                                    eOp_range.addCol,
                                    eOp_nav.skip,
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_oper_matrix,onArrow_oper);
            makeBut_sm( indent, returnList, thMenu_localList, "", eOp.Matrix_4x4, Matrix_4x4,
                                    eOp_range.addCol,
                                    eOp_nav.skip,
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_oper_matrix,onArrow_oper);

            // The returned entry is stored in the rsMatrix_RxC member so other code of the class
            // can reach this entry after the menu is built.
            rsMatrix_RxC = makeBut_sm( indent, returnList, thMenu_localList, "", eOp.Matrix_RxC, Matrix_RxC,
                                    eOp_range.addCol,
                                    eOp_nav.skip,
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_R_C,onArrow_oper);

            thMenu_localList = new List<MyRowStk>();
            // Left and Right pass null instead of the local list and use Entity.Space as their
            // icon; Left begins a row with next_row and Right follows with addCol.
            makeBut_mid( indent, returnList, null, "", eOp.Matrix_Left, Entity.Space,
                            eOp_range.next_row,
                            eOp_nav.skip,"",
                            mk_strs( "", "", "", "", "", "", "", "" ),
                            onClk_oper,onArrow_oper );

            makeBut_mid( indent, returnList, null, "", eOp.Matrix_Right, Entity.Space,
                            eOp_range.addCol,
                            eOp_nav.skip,"",
                            mk_strs( "", "", "", "", "", "", "", "" ),
                            onClk_oper,onArrow_oper );

            // No arrow handler is passed here, as for DoIt, DeleteRow, Done and the comment rows,
            // unlike the operator buttons that pass onArrow_oper.
            makeBut_mid( indent, returnList, null, "", eOp.Cursor, Entity.Cursor,
                            eOp_range.next_row,
                            eOp_nav.skip,"",
                            mk_strs(  "", "", "", "", "", "", "", "" ),
                            onClk_oper_cursor );

            // DoIt follows the cursor entry with addCol and uses onClk_DoIt.
            var hold = makeBut_mid( indent, returnList, null, "", eOp.DoIt, Enter,
                                    eOp_range.addCol,
                eOp_nav.skip,"",
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_DoIt);

            thMenu_localList = new List<MyRowStk>();
            // The separator passes do-nothing handlers for both click and arrow.
            makeBut( indent, returnList, null, "", eOp.separator, null,
                eOp_range.next_row,
                eOp_nav.skip,
                "",
                mk_strs( "", "", "", "", "", "", "", "" ),
                onClk_doNothing,onArrow_doNothing);

            // The only entry with eOp_nav.first. Its help string is passed as one literal that
            // contains a double bar between two phrases.
            var delBtn = makeBut_mid( indent, returnList, thMenu_localList, "", eOp.DeleteRow, Trash,
                            eOp_range.next_row,
                            eOp_nav.first,
                            $"Delete row(s) || Close thmenu",
                            mk_strs( "", "", "", "", "", "", "", "" ),
                            onClk_DeleteRow );

            // Done is one of the few entries with eOp_nav.none rather than skip; it shares the
            // list created just above with the delete entry.
            var    doneBtn = makeBut_mid( indent, returnList, thMenu_localList, "", eOp.Done, But_Escape,
                eOp_range.addCol,
                eOp_nav.none,
                "",
                mk_strs( "", "", "", "", "", "", "", "" ),
                onClk_Done );

            // Three comment entries each start a new row with next_row and use onClk_doNothing;
            // the returned entries are kept in locals.
            var done = makeBut( indent, returnList, null, "",
                                    eOp.Comment_1,
                                    null,
                                    eOp_range.next_row,
                                    eOp_nav.skip,"",
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_doNothing );

            var helpBut = makeBut( indent, returnList, null, "",
                                    eOp.Comment_2,
                                    null,
                                    eOp_range.next_row,
                                    eOp_nav.skip,"",
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_doNothing );

            var very_Last = makeBut( indent, returnList, null, "",
                                        eOp.Comment_3,
                                        null,
                                        eOp_range.next_row,
                                        eOp_nav.skip,"",
                                        mk_strs( "", "", "", "", "", "", "", "" ),
                                        onClk_doNothing );

            // Handing over happens only after the last entry is added, so the installed list holds
            // all entries built above.
            APP.DD__setOpMenu_List( indent, returnList );

            // Every call below uses ?., so a null source row skips them all, and a null LeftCell
            // or RightCell skips only the calls on that cell.
            MyEqRow   bqb = APP.DD__Source.EqRow;
            // Order: one recursive clear over the row, a recursive set on each side cell, then
            // single clears on the two cells and the row. The single clears run last, so on the
            // row and its two cells the clear is the final call.
            bqb?.clrIsCopied_recur( indent, true );
            bqb?.LeftCell?.setIsCopied_recur( indent, true );
            bqb?.RightCell?.setIsCopied_recur( indent, true );
            bqb?.LeftCell?.clrIsCopied();
            bqb?.RightCell?.clrIsCopied();
            bqb?.clrIsCopied();

            return;
        }

        /// <summary>
        /// Builds the startup menu: a comment entry, a separator, nine file-open buttons and a
        /// closing separator, installed through APP.DD__setOpMenu_List. Unlike the matrix builder,
        /// it does not touch copied flags.
        /// </summary>
        public static void    MakeOpMenu_StartUp( string indent )
        {

            // The same suffix as the matrix builder is used here; it only labels debug output.
            indent += "Matrix: ";

            APP.InsertRowIntoComment = false;
            var returnList = new MyArrayList<MyRowStk>();

            MyDebug.DPrint( $"{indent} load Startup menu" );

            // The opening comment entry carries eOp_range.first_row, so the method follows the
            // same first-row-then-next-row pattern as the matrix menu.
            makeBut( indent, returnList, null, "", eOp.Comment_1, null,
                                eOp_range.first_row,
                                eOp_nav.skip,"",
                                mk_strs( "", "", "", "", "", "", "", "" ),
                                onClk_doNothing );

            makeBut( indent, returnList, null, "", eOp.separator, null,
                                eOp_range.next_row,
                                eOp_nav.skip,"",
                                mk_strs( "", "", "", "", "", "", "", "" ),
                                onClk_doNothing,onArrow_doNothing);

            // Button_0 through Button_8 all use the But_FileOpen icon, onClk_oper, eOp_nav.none
            // and next_row. They differ only in eOp, so handlers must use the eOp to tell them
            // apart.
            makeBut( indent, returnList, null, "", eOp.Button_0, But_FileOpen,
                                eOp_range.next_row,
                                eOp_nav.none,"",
                                mk_strs( "", "", "", "", "", "", "", "" ),
                                onClk_oper,onArrow_oper);

            makeBut( indent, returnList, null, "", eOp.Button_1, But_FileOpen,
                                eOp_range.next_row,
                                eOp_nav.none,"",
                                mk_strs( "", "", "", "", "", "", "", "" ),
                                onClk_oper,onArrow_oper);

            makeBut( indent, returnList, null, "", eOp.Button_2, But_FileOpen,
                                eOp_range.next_row,
                                eOp_nav.none,"",
                                mk_strs( "", "", "", "", "", "", "", "" ),
                                onClk_oper,onArrow_oper);

            makeBut( indent, returnList, null, "", eOp.Button_3, But_FileOpen,
                                eOp_range.next_row,
                                eOp_nav.none,"",
                                mk_strs( "", "", "", "", "", "", "", "" ),
                                onClk_oper,onArrow_oper);

            makeBut( indent, returnList, null, "", eOp.Button_4, But_FileOpen,
                                eOp_range.next_row,
                                eOp_nav.none,"",
                                mk_strs( "", "", "", "", "", "", "", "" ),
                                onClk_oper,onArrow_oper);

            makeBut( indent, returnList, null, "", eOp.Button_5, But_FileOpen,
                                eOp_range.next_row,
                                eOp_nav.none,"",
                                mk_strs( "", "", "", "", "", "", "", "" ),
                                onClk_oper,onArrow_oper);

            makeBut( indent, returnList, null, "", eOp.Button_6, But_FileOpen,
                                eOp_range.next_row,
                                eOp_nav.none,"",
                                mk_strs( "", "", "", "", "", "", "", "" ),
                                onClk_oper,onArrow_oper);

            makeBut( indent, returnList, null, "", eOp.Button_7, But_FileOpen,
                                eOp_range.next_row,
                                eOp_nav.none,"",
                                mk_strs( "", "", "", "", "", "", "", "" ),
                                onClk_oper,onArrow_oper);

            makeBut( indent, returnList, null, "", eOp.Button_8, But_FileOpen,
                                eOp_range.next_row,
                                eOp_nav.none,"",
                                mk_strs( "", "", "", "", "", "", "", "" ),
                                onClk_oper,onArrow_oper);

            // A closing separator with do-nothing handlers ends the list.
            makeBut( indent, returnList, null, "", eOp.separator, null,
                                    eOp_range.next_row,
                                    eOp_nav.skip,"",
                                    mk_strs( "", "", "", "", "", "", "", "" ),
                                    onClk_doNothing,onArrow_doNothing);

            // Installed after all eleven entries are added; InsertRowIntoComment was already
            // cleared at the start.
            APP.DD__setOpMenu_List( indent, returnList );
        }

        #region   *****************************************************  DD_OpMenuBut_Stuff class
        public static int        instance = 1;
        /// <summary>
        /// Holds one menu row's data: the row object, its label and op, a stored xml string and
        /// source and destination MyBase objects. Each instance gets a serial number for debug
        /// names.
        /// </summary>
        public class OpMenuBut_Stuff
        {
            public MyRowStk  rs;
            public string    row_label;
            string            ___xml = null;
            /// <summary>
            /// Computed on each read from myInstance, so each instance's name stays fixed while
            /// every new instance gets a new number.
            /// </summary>
            public string      namedPtr => AddLeading_Hex( "RSStuff_", myInstance );
            /// <summary>
            /// The field initializer runs once per construction, so the first instance gets 1, the
            /// next 2, and so on; static instanceCnt is set to 1 before any instance exists.
            /// </summary>
            int                             myInstance  = instanceCnt++;
            public    string                  misc;
            public    MyOp.eOp       tt_row;
            MyBase           __sourceMB  = null;
            public  MyBase   __destMB    = null;
            /// <summary>
            /// The xml is assigned through the property with the result of ML.RemoveElement on _xml
            /// and "my_row_note". The assertion checks only non-null _xml.
            /// </summary>
            public OpMenuBut_Stuff( string note, string _xml, MyOp.eOp _tt_row, MyRowStk _rs )
            {
                row_label = note;
                tt_row = _tt_row;
                xml = ML.RemoveElement( "", _xml, "my_row_note" );
                rs = _rs;
                // The assertion requires that a non-null _xml not begin with "<my_cell"; a null
                // _xml skips the check.
                if( _xml != null ) { MyDebug.DoAssert( !_xml.StartsWith( "<my_cell" ), $"never include the cell in this" ); }
                return;
            }

            /// <summary>
            /// The getter returns the backing field as stored; the setter stores any value given,
            /// null included.
            /// </summary>
            public string      xml { get { if( APP.isValid( ___xml ) ) { ___xml.Contains( kNot_A_Number_xml ); } return ___xml; } set { APP.isValid( value ); ___xml = value; } }  
            /// <summary>
            /// A null assignment is ignored, so once set, sourceMB cannot be cleared back to null
            /// through this property.
            /// </summary>
            public MyBase sourceMB { get { return __sourceMB; } set { if( value != null ) __sourceMB = value;  } }   
            /// <summary>
            /// Like sourceMB, null is ignored by the setter, but __destMB is public and can still
            /// be set directly, null included.
            /// </summary>
            public MyBase   destMB { get { return __destMB; } set { if( value != null ) __destMB = value; } }
            /// <summary>
            /// rs.namedPtr is read without ?., so rs must be non-null here; sourceMB and destMB use
            /// ?., and a null one prints as empty.
            /// </summary>
            public string   ToString()
            {
                var r = Global.sprintf( "{0}   '{1}'   tt_row: {2}   {3}   source: {4}   dest: {5}    xml: '{6}' ", namedPtr, row_label, tt_row, rs.namedPtr, sourceMB?.namedPtr, destMB?.namedPtr, xml );
                return r;
            }
            private static int instanceCnt = 1;
        }
        #endregion ************************************************  DD_OpMenuBut_Stuff class

        #region ************************************************ Opmenu - Enums
        /// <summary>
        /// Values are explicit and run from 0 to 5, so the numbers hold even if the members are
        /// reordered.
        /// </summary>
        public enum eButtonSize
        {
            eNormal = 0,
            eMid = 1,
            eSmall = 2,
            e3Qtr = 3,
            e1p5 = 4,
            ep75 = 5,
        }

        /// <summary>
        /// Holds 38 eOp values; ColorFont_def, Move and Matrix entries are among those left out. It
        /// is a static array, so any code of the class can test membership.
        /// </summary>
        public static MyOp.eOp[] opsOnReopen = new MyOp.eOp[]
        {
            MyOp.eOp.Equation,
            MyOp.eOp.Equation_lt,
            MyOp.eOp.Equation_rt,
            MyOp.eOp.Equation_row,
            MyOp.eOp.Equation_calc,
            MyOp.eOp.Equation_calced,
            MyOp.eOp.Highlight,
            MyOp.eOp.ColorFont_1,
            MyOp.eOp.ColorFont_2,
            MyOp.eOp.ColorFont_3,
            MyOp.eOp.ColorFont_4,
            MyOp.eOp.ColorSelection,
            MyOp.eOp.WithParens,
            MyOp.eOp.Paren_Minus,
            MyOp.eOp.RemoveParens,
            MyOp.eOp.WithBrackets,
            MyOp.eOp.WithBraces,
            MyOp.eOp.Reduce_Sqrt,
            MyOp.eOp.Reduce_Frac,
            MyOp.eOp.Frac_overBox,
            MyOp.eOp.Frac_ones,
            MyOp.eOp.Cursor,
            MyOp.eOp.ReplaceSel,
            MyOp.eOp.ReplaceSelRedline,
            MyOp.eOp.SelReplaceTarget,
            MyOp.eOp.InsertRowIntoCmt,
            MyOp.eOp.Add,
            MyOp.eOp.AddRight,
            MyOp.eOp.Sub,
            MyOp.eOp.PlusMinus,
            MyOp.eOp.Mult,
            MyOp.eOp.Frac_1_over,
            MyOp.eOp.Sqrt,
            MyOp.eOp.Square,
            MyOp.eOp.SquarePar,
            MyOp.eOp.InsertRow,
            MyOp.eOp.Insert,
            MyOp.eOp.RemoveRedLine,
        };

        /// <summary>
        /// No explicit values are given, so each number is its position, with none as 0.
        /// </summary>
        public enum eOMReason
        {
            none,
            drawing,
            selection,
            selection_key,
            selection_full,     // full row selection.
            matrix,
            startup,
            cell_lt_full,
            cell_rt_full,
            row_full,
            cell_lt,
            cell_rt,
            row,
            notes,
            comment,
            insert,
            equation,
            equation_full,
        };

        /// <summary>
        /// Pairs an eOp with an active flag. Both are set in the constructor and stay public and
        /// writable afterwards.
        /// </summary>
        public class SaveOpState
        {
            public bool         active;
            public MyOp.eOp theOp;
            public SaveOpState( MyOp.eOp _theOp, bool _active )
            {
                theOp = _theOp;
                active = _active;
                return;
            }
        }

        /// <summary>
        /// Members have no explicit values, so each number is its position: none is 0, separator 1,
        /// SquaredTitle 2, Comment 3, Equation 4. Inserting a member renumbers everything after it.
        /// </summary>
        public enum eOp
        {
            none,

            separator,
            SquaredTitle,
            Comment,

            Equation,
            Equation_lt,
            Equation_rt,
            Equation_row,
            Equation_calc,
            Equation_calced,


            /// <summary>
            /// Note_1 to Note_26 are contiguous, so Note_1 plus n gives Note_(n+1) for n from 0 to
            /// 25; NoteArrow_1 to NoteArrow_8 are contiguous the same way.
            /// </summary>
            Note_1,
            Note_2,
            Note_3,
            Note_4,
            Note_5,
            Note_6,
            Note_7,
            Note_8,
            Note_9,
            Note_10,
            Note_11,
            Note_12,
            Note_13,
            Note_14,
            Note_15,
            Note_16,
            Note_17,
            Note_18,
            Note_19,
            Note_20,
            Note_21,
            Note_22,
            Note_23,
            Note_24,
            Note_25,
            Note_26,

            NoteArrow_1,
            NoteArrow_2,
            NoteArrow_3,
            NoteArrow_4,
            NoteArrow_5,
            NoteArrow_6,
            NoteArrow_7,
            NoteArrow_8,

            ExtraButtons,

            Highlight,
            ColorFont_1,
            ColorFont_2,
            ColorFont_3,
            ColorFont_4,
            ColorFont_def,
            ColorSelection,

            WithParens,
            RemoveParens,
            WithBrackets,
            WithBraces,

            Reduce_Sqrt,
            Reduce_Frac,
            Frac_overBox,
            Frac_ones,

            Paren_Minus,
            Cursor,

            Calculator,
            Scientific,
            SigFigs_plus,
            SigFigs_minus,

            Matrix,
            Matrix_ID,
            Matrix_Brackets,
            Matrix_Braces,
            Matrix_Bars,
            Matrix_Parens,
            Matrix_Left,
            Matrix_Right,
            Matrix_Top,
            Matrix_Bottom,

            Matrix_2x1,
            Matrix_3x1,
            Matrix_2x2,
            Matrix_3x3,
            Matrix_4x4,
            Matrix_RxC,

            ReplaceSel,
            ReplaceSelRedline,
            SelReplaceTarget,

            InsertRowIntoCmt,
            InsertIntoRowNote,
            Empty_doNothing,


            Add,
            PlusMinus,
            AddRight,
            Sub,
            Move,
            Mult,
            Frac_1_over,
            Sqrt,
            Square,
            SquarePar,

            InsertRow,
            Insert,

            Comment_1,
            Comment_2,
            Comment_3,
            Comment_4,
            /// <summary>
            /// Button_0 to Button_8 are contiguous, so Button_0 plus n gives Button_n for n from 0
            /// to 8, the nine entries the startup menu builds.
            /// </summary>
            Button_0,
            Button_1,
            Button_2,
            Button_3,
            Button_4,
            Button_5,
            Button_6,
            Button_7,
            Button_8,


            DeleteCmt,
            DeleteRow,
            DeleteDrawing,
            CopyDrawing,
            CopySelection,
            Delete,
            ExtPaste,

            Draw_Bracket_bot,
            Draw_Bracket_top,
            Draw_Ellipse,

            ClearCell,

            Matrix_Add,
            Matrix_Mult,
            Matrix_Scale,

            AboveBelow,

            NewRowCmtAbove,
            NewRowCmt,
            NewRowAbove,
            NewRowBelow,

            NewDrawing,
            NewSection,

            JustifyLeft,
            JustifyRight,
            JustifyCenter,
            SwapSides,
            RemoveRedLine,

            MatrixMenu,

            shape_Line,
            shape_Circle,
            shape_UnitCircle,
            shape_Ellipse,
            shape_Arc,
            shape_Compass,
            shape_Protractor,
            shape_Image,

            shape_Point,
            shape_Rectangle,
            shape_Square,
            shape_Triangle_r,
            shape_Triangle_eq,

            shape_Tri_adj,
            shape_Angle_adj,
            shape_Rect_adj,

            shape_Poly_Hex,
            shape_Poly_Pent,
            shape_Poly_Oct,


            shape_FreeDraw,

            shape_Grid_noLbl,
            shape_NL_noLbl,
            shape_Grid,
            shape_NL,
            shape_Equation,
            shape_Eq_deg,
            shape_Eq_rad,
            shape_Eq_pts,

            shape_Red,
            shape_Green,
            shape_Blue,
            shape_Black,
            shape_ScaleIn,
            shape_ScaleOut,

            Escape,
            DoIt,
            Yes,
            Close,
            Done,
            PasteNote,
            CopyRow,

            Help,

            Misc_1, Misc_2, Misc_3, Misc_4, Misc_5, Misc_6,
        };

        /// <summary>
        /// Implicit values run 0 to 3 in order. The matrix menu uses skip for most entries, first
        /// only for DeleteRow and none for the operator buttons and Done.
        /// </summary>
        public enum eOp_nav
        {
            none,
            first,
            last,
            skip,
        };

        /// <summary>
        /// The implicit numbering already yields the values shown in the comments, so they stay
        /// true only while the member order is kept.
        /// </summary>
        public enum eOp_range
        {
            none,       //= 0,
            first_row,  //= 1,
            next_row,   //= 2,
            addCol,     //= 3,
        };
        #endregion ********************************************** Opmenu - Enums

        #region ***************************** Menu built with rows
        /// <summary>
        /// A static linked list, created once with its own name string, that any code of the class
        /// can reach.
        /// </summary>
        public static MyLinkedList<MyBase> OpMenus_MultiRow_List = new MyLinkedList<MyBase>( "OpMenus_MultiRow_List" );
        public static string kUnkownLabel = "Unknown eTT_row";
        private static bool kNotShifted = false;


        #endregion ************************ Menu built with rows
        #region ***** TAP TAP MENU

        public enum eTouchType
        {
            setup,
            enterKey,
            spaceKey,
            touchUp,
            arrow,
        }

        private static bool showHelp = false;
        #endregion ***** TAP TAP MENU


        public static MyArrayList<OpMenuSequence> SeqList = new MyArrayList<OpMenuSequence>();

        #region ***** DIGIT KEYPAD
        public static bool calc_first_time = true;
        /// <summary>
        /// Set once from kDef_DecimalDigits at static initialization; later changes last for the
        /// process, since the field is static.
        /// </summary>
        public static int calcMode_DecDigits = kDef_DecimalDigits;

        #endregion ***** DIGIT KEYPAD

    }
}
