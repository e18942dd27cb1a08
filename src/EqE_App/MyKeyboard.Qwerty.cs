/*
 * Builds the key layouts for several on-screen keyboards: a symbol pad and a QWERTY pad that fill
 * keyboards already held in List_Kybrds, and a larger QWERTY keyboard that is created and stored.
 * Each builder sets up rows through Init_Keyboard and AddRow, with each row as tall as a key plus
 * twice the vertical key margin. It then fills the keyboard with addKeyColumn_XML calls. Each call
 * takes one XML content/MyTouches handler pair per row slot, and null pairs leave a slot empty.
 * Fonts are applied in two passes: first a default size on every key, then smaller sizes on chosen
 * keys, so the later calls win. Exceptions are logged by Global.DumpException and whatever
 * keyboard was reached is still returned.
 */
using System;

using System.Runtime.CompilerServices;

using DebugStuff;
using MathNet.Numerics.Distributions;


namespace EqE_App
{
    public partial class MyKeyboard : MyView_Stk
    {

        /// <summary>
        /// Fills the keyboard stored at List_Kybrds[keyboard_idx] with a three-row symbol layout:
        /// shift keys, punctuation with arrow and edit keys, then a numeric pad. sz is the size of
        /// an ordinary key. Returns that keyboard, or null if the lookup itself throws.
        /// </summary>
        public static MyKeyboard do_init_Symbols_TB(string indent, MyRectangle sz, int keyboard_idx, bool debug_this)
        {
            // Stays null when the index lookup fails, so the catch path returns null in that case.
            MyKeyboard kybrd = null;
            if (debug_this) { MyDebug.DPrint(Global.sprintf("{0}",indent)); }
            try
            {
                if (debug_this) { MyDebug.DPrint(Global.sprintf("{0} get kbrd", indent)); }
                // The keyboard is reused, not created; an index outside List_Kybrds throws and
                // ends up in the catch below.
                kybrd = List_Kybrds[keyboard_idx];
     


                // Three rows in all (Init_Keyboard plus two AddRow), each sized as key height plus
                // top and bottom margin; with sz.H 40 and a margin of 4 a row is 48.
                kybrd.Init_Keyboard(indent, sz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
                kybrd.AddRow(indent, sz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
                kybrd.AddRow(indent, sz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
                kybrd.matchRowHeights = true;      // make all keys same height (the larger)




                // ------ Build
                if (debug_this) { MyDebug.DPrint(Global.sprintf("Build {0}", indent)); }

                // This overload takes a size and a trailing int for every key, so keys in one
                // column can differ in size. Only three slots are filled, one per row; the two
                // shift keys get shift_scale.
                MyKey[] col0 = addKeyColumn_XML(indent, kybrd, sz,
                    getXmlForEntity(Entity.UnderScr, ""), act, 0,
                    sz, getXmlForEntity(Entity.UpArrowBox, shift_scale), new MyTouches(MyKey.MyShiftUp_Clicked__TB, null, null), 0,
                    sz, getXmlForEntity(Entity.DownArrowBox, shift_scale), new MyTouches(MyKey.MyShiftDown_Clicked__TB, null, null), 0,
                    null, null, null, 0,
                    null, null, null, 0
                    );

                // The third key, Space, is passed kSz2 instead of sz, so it is the double-sized
                // key of the bottom row.
                MyKey[] col1 = addKeyColumn_XML(indent, kybrd, sz,
                    getXmlForEntity(Entity.num, ""), act, 0,
                    sz, getXmlForEntity(Entity.star, ""), act, 0,
                    kSz2, getXmlForEntity(Entity.Space, ""), new MyTouches(MyKey.My_Space_Clicked, null, null), 0,
                    null, null, null, 0,
                    null, null, null, 0
                    );

                // The size multiple is set on the key separately from the kSz2 rectangle above;
                // both describe the same double width.
                col1[2].myKeySz_multiple = MyKey.eKeySz.e2;


                // Uniform-size overload: one sz for every key and up to five XML/handler pairs.
                // Only two keys are given, leaving this column's bottom slot to the double-sized
                // Space from col1.
                MyKey[] col2 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.dollar, ""), act,
                getXmlForEntity(Entity.quot, ""), act, 
                null, null,
                null, null, null, null
                );


                // The third slot holds a navigation arrow scaled by navStack_scale; col3 to col6
                // carry up, down, left and right.
                MyKey[] col3 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.minus, ""), act,
                getXmlForEntity(Entity.colon, ""), act, 
                getXmlForEntity(Entity.KeyUp, navStack_scale), new MyTouches(MyKey.My_KeyUp, null, null),
                null, null, null, null
                );


                MyKey[] col4 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.plus, ""), act,
                getXmlForEntity(Entity.semi, ""), act, 
                getXmlForEntity(Entity.KeyDown, navStack_scale), new MyTouches(MyKey.My_KeyDown, null, null),
                null, null,
                null, null
                );

                MyKey[] col5 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.lpar, ""), new MyTouches(MyTip_KeyPred.MyLPar_Clicked, null, null),
                getXmlForEntity(Entity.excl, ""), act,
                getXmlForEntity(Entity.KeyLeft, navStack_scale), new MyTouches(MyKey.My_KeyLeft, null, null),
                null, null,
                null, null
                );

                MyKey[] col6 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.rpar, ""), act,
                getXmlForEntity(Entity.quest, ""), act, 
                getXmlForEntity(Entity.KeyRight, navStack_scale), new MyTouches(MyKey.My_KeyRight, null, null),
                null, null,
                null, null
                );

                // The slash key uses act_slash rather than the generic act handler.
                MyKey[] col7 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.sol, ""), act_slash,
                getXmlForEntity(Entity.commat, ""), act, 
                getXmlForEntity(Entity.KeyboardOff, navStack_scale), new MyTouches(MyKey.My_OFF_Clicked, null, null),
                null, null,
                null, null
                );

                // Backspace and Enter share this column with the backslash key, both scaled by
                // navStack_scale.
                MyKey[] col8 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.bsol, ""), act,
                getXmlForEntity(Entity.BackSpace, navStack_scale), new MyTouches(MyKey.MyBackspace, null, null),
                getXmlForEntity(Entity.Enter, navStack_scale), new MyTouches(MyKey.MyEnter, null, null),
                null, null,
                null, null
                );


                // Despite the name, row0 is a single column call holding 7, 4, 1 from top to
                // bottom; row1 and row2 continue the pad with 8-5-2 and 9-6-3.
                MyKey[] row0 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity._7, ""), act,
                getXmlForEntity(Entity._4, ""), act, 
                getXmlForEntity(Entity._1, ""), act,
                null, null,
                null, null
                );

                MyKey[] row1 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity._8, ""), act,
                getXmlForEntity(Entity._5, ""), act, 
                getXmlForEntity(Entity._2, ""), act,
                null, null,
                null, null
                );

                MyKey[] row2 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity._9, ""), act,
                getXmlForEntity(Entity._6, ""), act, 
                getXmlForEntity(Entity._3, ""), act,
                null, null, null, null
                );

                // Last pad column: commat, period and 0.
                MyKey[] row3 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.commat, ""), act,
                getXmlForEntity(Entity.period, ""), act, 
                getXmlForEntity(Entity._0, ""), act,
                null, null, null, null
                );


                // Set all keys to same font size
                // Resize first column to match width of nav-stack
                //
                kybrd.SetChildren_FontSize(indent, SysConst.kDef_Key_FontSize);
                // Applies the default size again to the first key of up to six of kbrd's children.
                setFirstColumn_Font(indent, kybrd, 3);
                // Three quarters of the default size, truncated to int: a default of 20 gives 15,
                // and 18 gives 13 (13.5 cut down).
                int row_fontSize = (int)((float)SysConst.kDef_Key_FontSize * 0.75f);

                // Shrinks the three keys in each numeric column; all three guards test
                // row0.Length, so row1 and row2 are taken to be at least as long.
                for (int rr = 0; rr < 3; rr++)
                {
                    if (rr < row0.Length) row0[rr].SetChildren_FontSize(indent, row_fontSize);
                    if (rr < row0.Length) row1[rr].SetChildren_FontSize(indent, row_fontSize);
                    if (rr < row0.Length) row2[rr].SetChildren_FontSize(indent, row_fontSize);
                }

                // Only the 0 key of the last pad column shrinks; commat and period keep the
                // default size.
                row3[2].SetChildren_FontSize(indent, row_fontSize);
                // Runs a second time, after the per-key reductions, so the first key of each child
                // ends at the default size whatever earlier steps set.
                setFirstColumn_Font(indent, kybrd, 4);



            }

            catch (Exception ex)
            {
                // Logged and swallowed; the caller gets kybrd as it stood when the exception was
                // thrown.
                Global.DumpException(ex, "", "do_init_Symbols_TB");
            }


            return kybrd;
        }


        //
        // QWERTY_TB
        //
        public static MyKeyboard do_init_Qwerty_TB(string indent, MyRectangle sz, int keyboard_idx, bool debug_this)
        {
            // Fills the keyboard at List_Kybrds[keyboard_idx] with a three-row letter layout: a
            // control column, letter columns, navigation and edit keys, then a numeric pad. It
            // follows the same steps as do_init_Symbols_TB but never calls setFirstColumn_Font.
            MyKeyboard kybrd = null;
            if (debug_this) { MyDebug.DPrint(Global.sprintf("{0}",indent)); }
            try
            {
                if (debug_this) { MyDebug.DPrint(Global.sprintf("{0} get kbrd", indent)); }
                // Reused rather than created, as in the symbol layout; a bad index is caught
                // below.
                kybrd = List_Kybrds[keyboard_idx];

      
                kybrd.Init_Keyboard(indent, sz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
                kybrd.AddRow(indent, sz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
                kybrd.AddRow(indent, sz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
                kybrd.matchRowHeights = true;      // make all keys same height (the larger)


                // indent is replaced here, so debug output before this line uses the caller's
                // prefix and every later call gets "qwerty_tb: ".
                indent = "qwerty_tb: ";
                // ------ Build
                //
                if (debug_this) { MyDebug.DPrint(Global.sprintf("Build {0}", indent)); }

                // Control column: a blank key with act_blank, a switch to the symbol layout, and
                // shift up, which uses the __TB handler.
                MyKey[] Bottom = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.Space, ""), act_blank,
                getXmlForEntity(Entity.Symbols, ""), new MyTouches(MyKey.MySymbols_Clicked__TB, null, null),
                getXmlForEntity(Entity.UpArrowBox, shift_scale), new MyTouches(MyKey.MyShiftUp_Clicked__TB, null, null),
                null, null, null, null
                );



                // Letter keys use act_no_recents instead of the act handler used by the symbol
                // layout.
                MyKey[] row0 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.q, ""), act_no_recents,
                getXmlForEntity(Entity.a, ""), act_no_recents, 
                getXmlForEntity(Entity.z, ""), act_no_recents,
                null, null, null, null
                );


                MyKey[] row1 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.w, ""), act_no_recents,
                getXmlForEntity(Entity.s, ""), act_no_recents, 
                getXmlForEntity(Entity.x, ""), act_no_recents,
                null, null,
                null, null
                );

                // Per-key-size overload, so the bottom slot can hold a Space sized kSz3 while e
                // and d use sz.
                MyKey[] col2 = addKeyColumn_XML(indent, kybrd, sz,
                getXmlForEntity(Entity.e, ""), act_no_recents, 0,
                sz, getXmlForEntity(Entity.d, ""), act_no_recents, 0,
                kSz3, getXmlForEntity(Entity.Space, ""), new MyTouches(MyKey.My_Space_Clicked, null, null), 0,
                null, null, null, 0,
                null, null, null, 0
                );
                // Marks the Space as triple width. col3 and col4 supply only two keys each, which
                // leaves their bottom slots to this key.
                col2[2].myKeySz_multiple = MyKey.eKeySz.e3;


                MyKey[] col3 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.r, ""), act_no_recents,
                getXmlForEntity(Entity.f, ""), act_no_recents, 
                null, null, null, null,
                null, null
                );


                MyKey[] col4 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.t, ""), act_no_recents,
                getXmlForEntity(Entity.g, ""), act_no_recents, 
                null, null,
                null, null,
                null, null
                );

                MyKey[] col5 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.y, ""), act_no_recents,
                getXmlForEntity(Entity.h, ""), act_no_recents,
                getXmlForEntity(Entity.c, ""), act_no_recents,
                null, null,
                null, null
                );

                MyKey[] col6 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.u, ""), act_no_recents,
                getXmlForEntity(Entity.j, ""), act_no_recents, 
                getXmlForEntity(Entity.v, ""), act_no_recents,
                null, null,
                null, null
                );

                MyKey[] col7 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.i, ""), act_no_recents,
                getXmlForEntity(Entity.k, ""), act_no_recents, 
                getXmlForEntity(Entity.b, ""), act_no_recents,
                null, null,
                null, null
                );

                MyKey[] col8 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.o, ""), act_no_recents,
                getXmlForEntity(Entity.l, ""), act_no_recents, 
                getXmlForEntity(Entity.n, ""), act_no_recents,
                null, null,
                null, null
                );

                // The apostrophe is built inline as an mi element instead of through
                // getXmlForEntity, and uses its own act_apos handler.
                MyKey[] col9 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.p, ""), act_no_recents,
                new MyXml(ML.mrow(ML.mi("'",""),"")), act_apos, 
                getXmlForEntity(Entity.m, ""), act_no_recents,
                null, null,
                null, null
                );

                // Underscore over the left and right arrows, both scaled by navStack_scale.
                MyKey[] col10 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.UnderScr, ""), act_no_recents,
                getXmlForEntity(Entity.KeyLeft, navStack_scale), new MyTouches(MyKey.My_KeyLeft, null, null),
                getXmlForEntity(Entity.KeyRight, navStack_scale), new MyTouches(MyKey.My_KeyRight, null, null),
                null, null, null, null
                );

                // The close key is the only one here whose MyTouches has a second handler,
                // MyButton.Button_Down, and it gets no scale, unlike backspace and Enter.
                MyKey[] nav_stack = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.BackSpace, navStack_scale), new MyTouches(MyKey.MyBackspace, null, null),
                getXmlForEntity(Entity.KeyboardOff, ""), new MyTouches(MyKey.MyNavClose, MyButton.Button_Down, null),
                getXmlForEntity(Entity.Enter, navStack_scale), new MyTouches(MyKey.MyEnter, null, null),
                null, null, null, null
                );


                // Numeric pad in the same 7-4-1 / 8-5-2 / 9-6-3 order as the symbol layout, but
                // with act_no_recents.
                MyKey[] Bot_1 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity._7, ""), act_no_recents,
                getXmlForEntity(Entity._4, ""), act_no_recents, 
                getXmlForEntity(Entity._1, ""), act_no_recents,
                null, null, null, null
                );


                MyKey[] Bot_2 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity._8, ""), act_no_recents,
                getXmlForEntity(Entity._5, ""), act_no_recents, 
                getXmlForEntity(Entity._2, ""), act_no_recents,
                null, null,
                null, null
                );

                MyKey[] Bot_3 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity._9, ""), act_no_recents,
                getXmlForEntity(Entity._6, ""), act_no_recents, 
                getXmlForEntity(Entity._3, ""), act_no_recents,
                null, null,
                null, null
                );

                MyKey[] Bot_4 = addKeyColumn_XML(indent, sz, kybrd,
                getXmlForEntity(Entity.commat, ""), act_no_recents,
                getXmlForEntity(Entity.period, ""), act_no_recents, 
                getXmlForEntity(Entity._0, ""), act_no_recents,
                null, null,
                null, null
                );





                // Set all keys to same font size
                //
                kybrd.SetChildren_FontSize(indent, SysConst.kDef_Key_FontSize);

                // Same three-quarter size as the symbol layout; a default of 20 gives 15.
                int row_fontSize = (int)((float)SysConst.kDef_Key_FontSize * 0.75f);
                // Only the Symbols switch shrinks in the control column; the blank key and shift
                // keep the default size.
                Bottom[1].SetChildren_FontSize(indent, row_fontSize);
                // Every guard tests Bot_1.Length, and nav_stack is shrunk here too, so backspace,
                // close and Enter match the pad keys.
                for (int rr = 0; rr < 3; rr++)
                {
                    if (rr < Bot_1.Length) nav_stack[rr].SetChildren_FontSize(indent, row_fontSize);
                    if (rr < Bot_1.Length) Bot_1[rr].SetChildren_FontSize(indent, row_fontSize);
                    if (rr < Bot_1.Length) Bot_2[rr].SetChildren_FontSize(indent, row_fontSize);
                    if (rr < Bot_1.Length) Bot_3[rr].SetChildren_FontSize(indent, row_fontSize);
                }

                // Only the 0 key of the last pad column shrinks.
                Bot_4[2].SetChildren_FontSize(indent, row_fontSize);

            }

            catch (Exception ex)
            {
                // Logged and swallowed; the partly built keyboard is still returned.
                Global.DumpException(ex, "", "do_init_Qwerty_TB");
            }


            return kybrd;
        }




        //
        //
        // Add a column of blank keys, one fifth of the key width, for a keyboard of 4 or 5 rows
        //
        public static MyKey[] addSeparator_Col(string indent, MyKeyboard kbrd, MyRectangle sz)
        {
            // Stays null when numRows is neither 4 nor 5; then no column is added and null is
            // returned, so callers must allow for that.
            MyKey[] rtn = null;
            // The column is one fifth of a key wide and a full key tall; W 60 gives 12.
            MyRectangle new_sz = new MyRectangle(0, 0, sz.W / 5, sz.H);

            // Four blank act_blank keys, one per row, with the fifth slot left null.
            if (kbrd.numRows == 4)
            {
                rtn = addKeyColumn_XML(indent, new_sz, kbrd,
                getXmlForEntity(Entity.Space, ""), act_blank,
                getXmlForEntity(Entity.Space, ""), act_blank,
                getXmlForEntity(Entity.Space, ""), act_blank,
                getXmlForEntity(Entity.Space, ""), act_blank,
                null, null
                );

            }

            else if (kbrd.numRows == 5)
            {
                // Five blank keys for a five-row keyboard.
                rtn = addKeyColumn_XML(indent, new_sz, kbrd,
                getXmlForEntity(Entity.Space, ""), act_blank,
                getXmlForEntity(Entity.Space, ""), act_blank,
                getXmlForEntity(Entity.Space, ""), act_blank,
                getXmlForEntity(Entity.Space, ""), act_blank,
                getXmlForEntity(Entity.Space, ""), act_blank
                );

            }

            return rtn;
        }


        //
        // This is the static original keyboard.
        //
        public static MyKeyboard init_qwerty(bool debug_this)
        {
            // Creates the four-row QWERTY keyboard with a number row, operator and template
            // columns, and two columns that open other keyboards. Keys are sized from the static
            // kSz, not from a parameter.
            MyKeyboard kybrd = null;
   
            string indent = "qwerty: ";
            if (debug_this) { MyDebug.DPrint(Global.sprintf("{0}",indent)); }
            try
            {
                if (debug_this) { MyDebug.DPrint(Global.sprintf("{0} get kbrd", indent)); }


                // Slot in List_Kybrds that this keyboard fills.
                int kb_idx = MyKey.KybrdIdx_qwerty;
                // Uses MyShiftUp_Clicked, not the __TB variant used by the three-row layouts.
                MyTouches act_shiftUp = new MyTouches(MyKey.MyShiftUp_Clicked, null, null);

                // Unlike the three-row builders, this creates a new keyboard and stores it in the
                // list in one step, so the list holds it even if a later step throws.
                kybrd = List_Kybrds[kb_idx] = new MyKeyboard(indent, "qwerty", false);
                // The keyboard records its own slot index.
                kybrd.myWhich = kb_idx;


                // 4 rows
                kybrd.Init_Keyboard(indent, kSz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
                // With Init_Keyboard these three calls give the four rows noted above, all sized
                // from kSz.H plus both margins.
                kybrd.AddRow(indent, kSz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
                kybrd.AddRow(indent, kSz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
                kybrd.AddRow(indent, kSz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
                kybrd.matchRowHeights = true;      // make all keys same height (the larger)

                // ------ Build
                indent = "qwerty: ";
                if (debug_this) { MyDebug.DPrint(Global.sprintf("Build {0}", indent)); }
                // First column: tilde, question mark (act_no_recents), times, then shift up in the
                // bottom row.
                addKeyColumn_XML(indent, kSz, kybrd,
                getXmlForEntity(Entity.tilde, ""), act,
                getXmlForEntity(Entity.quest, ""), act_no_recents,
                getXmlForEntity(Entity.times, ""), act,
                getXmlForEntity(Entity.UpArrowBox, shift_scale), act_shiftUp,
                null, null
                );

                // The bottom slot is a blank act_blank key, so the z column starts one column to
                // the right.
                addKeyColumn_XML(indent, kSz, kybrd,
                getXmlForEntity(Entity._1, ""), act,
                getXmlForEntity(Entity.q, ""), act, 
                getXmlForEntity(Entity.a, ""), act,
                getXmlForEntity(Entity.Space, ""), act_blank, 
                null, null
                );

                addKeyColumn_XML(indent, kSz, kybrd,
                getXmlForEntity(Entity._2, ""), act,
                getXmlForEntity(Entity.w, ""), act, 
                getXmlForEntity(Entity.s, ""), act, 
                getXmlForEntity(Entity.z, ""), act, 
                null, null
                );

                addKeyColumn_XML(indent, kSz, kybrd,
                getXmlForEntity(Entity._3, ""), act,
                getXmlForEntity(Entity.e, ""), act, 
                getXmlForEntity(Entity.d, ""), act, 
                getXmlForEntity(Entity.x, ""), act,
                null, null
                );

                addKeyColumn_XML(indent, kSz, kybrd,
                getXmlForEntity(Entity._4, ""), act,
                getXmlForEntity(Entity.r, ""), act, 
                getXmlForEntity(Entity.f, ""), act, 
                getXmlForEntity(Entity.c, ""), act,
                null, null
                );

                addKeyColumn_XML(indent, kSz, kybrd,
                getXmlForEntity(Entity._5, ""), act,
                getXmlForEntity(Entity.t, ""), act, 
                getXmlForEntity(Entity.g, ""), act, 
                getXmlForEntity(Entity.v, ""), act,
                null, null
                );

                addKeyColumn_XML(indent, kSz, kybrd,
                getXmlForEntity(Entity._6, ""), act,
                getXmlForEntity(Entity.y, ""), act, 
                getXmlForEntity(Entity.h, ""), act, 
                getXmlForEntity(Entity.b, ""), act,
                null, null
                );

                addKeyColumn_XML(indent, kSz, kybrd,
                getXmlForEntity(Entity._7, ""), act,
                getXmlForEntity(Entity.u, ""), act, 
                getXmlForEntity(Entity.j, ""), act, 
                getXmlForEntity(Entity.n, ""), act,
                null, null
                );

                addKeyColumn_XML(indent, kSz, kybrd,
                getXmlForEntity(Entity._8, ""), act,
                getXmlForEntity(Entity.i, ""), act, 
                getXmlForEntity(Entity.k, ""), act, 
                getXmlForEntity(Entity.m, ""), act,
                null, null
                );

                // Per-key-size overload so the bottom slot can hold a Space sized kSz3. The next
                // two columns give no fourth key, which leaves the bottom row to this space.
                MyKey[] col9 = addKeyColumn_XML(indent, kybrd, kSz,
                getXmlForEntity(Entity._9, ""), act, 0,
                kSz, getXmlForEntity(Entity.o, ""), act, 0,
                kSz, getXmlForEntity(Entity.l, ""), act, 0,
                kSz3, getXmlForEntity(Entity.Space, ""), new MyTouches(MyKey.My_Space_Clicked, null, null), 0,
                null, null, null, 0
                );

                // Index 3 is the Space; the triple multiple goes with the kSz3 rectangle above.
                col9[3].myKeySz_multiple = MyKey.eKeySz.e3;

                addKeyColumn_XML(indent, kSz, kybrd,
                getXmlForEntity(Entity._0, ""), act,
                getXmlForEntity(Entity.p, ""), act, 
                getXmlForEntity(Entity.semi, ""), act,
                null, null, 
                null, null
                );

                // Template keys: an empty box under a root and an empty box with a superscript,
                // then slash with its own My_Slash_Clicked handler.
                MyKey[] kRow3 = addKeyColumn_XML(indent, kSz, kybrd,
                new MyXml(ML.mroot(ML.mo(Entity.EmptyBox, ""), ML.kMRoot_Sqrt_xml, "")), act, 
                new MyXml(ML.msup(ML.mo(Entity.EmptyBox, ""), ML.kMRoot_Sqrt_xml, "")), act,
                getXmlForEntity(Entity.sol, ""), new MyTouches(MyKey.My_Slash_Clicked, null, null),
                null, null,
                null, null);


                // This call passes an int after each pair while giving one kSz for the whole
                // column.
                addKeyColumn_XML(indent, kSz, kybrd,
                getXmlForEntity(Entity.minus, ""), act, 0,
                getXmlForEntity(Entity.lpar, ""), new MyTouches(MyTip_KeyPred.MyLPar_Clicked, null, null), 0,
                getXmlForEntity(Entity.apos, ""), act, 0,
                getXmlForEntity(Entity.comma, ""), act, 0,
                null, null, 0
                );

                addKeyColumn_XML(indent, kSz, kybrd,
                getXmlForEntity(Entity.plus, ""), act,
                getXmlForEntity(Entity.rpar, ""), act,
                getXmlForEntity(Entity.PlusMinus, ""), act,
                getXmlForEntity(Entity.period, ""), act,
                null, null
                );

                // Cursor-off key at half scale with CursorOffMethod, then templates for a
                // parenthesised box, a lone box and a box-over-box fraction.
                MyKey[] kCol = addKeyColumn_XML(indent, kSz, kybrd,
                getXmlForEntity(Entity.CursorOff, MyAttrs.attr___my_scaler(.5f, "")), new MyTouches(MyKey.CursorOffMethod, null, null),
                new MyXml(ML.mrow(ML.wrap_parens(ML.mo(Entity.EmptyBox, "")), "")), act,
                getXmlForEntity(Entity.EmptyBox, ""), act,
                new MyXml(ML.mfrac(ML.mo(Entity.EmptyBox, ""), ML.mo(Entity.EmptyBox, ""), "")), act,
                null, null
                );

                // Blanket default size first, so the per-key reductions below override it.
                kybrd.SetChildren_FontSize(indent, SysConst.kDef_Key_FontSize);

                // Only the cursor-off key gets the navigation background colour.
                kCol[0]._myBackgroundColor = SysConst.kDef_Key_Nav_BackColor;

                // Three-quarter size, truncated: a default of 20 gives 15.
                int row_fontSize = (int)((float)SysConst.kDef_Key_FontSize * 0.75f);
                // The root and superscript templates shrink; the slash below them keeps the
                // default size.
                kRow3[0].SetChildren_FontSize(indent, row_fontSize);
                kRow3[1].SetChildren_FontSize(indent, row_fontSize);

                // The fraction template also shrinks, since it stacks two boxes.
                kCol[3].SetChildren_FontSize(indent, row_fontSize);

                addNavKeyStack_qwerty(indent, kSz, kybrd,SysConst.kDef_Key_FontSize, false, false);   // dynamically add and size keys in this stack on demand


                // nav keys
                

                // ------ Build
                MyKey[] navrow0 = addKeyColumn_XML(indent, kSz1p15, kybrd,
                getXmlForEntity(Entity.ThumbRight, ""), new MyTouches(MyKey.PreviousKeyboard, null, null),
                new MyXml(ML.mrow(ML.mi("Trig", ""), "")), new MyTouches(MyKey.OpenTrig, null, null), 
                new MyXml(ML.mrow(ML.mi("Calc", ""), "")), new MyTouches(MyKey.OpenCalc, null, null),
                new MyXml(ML.mrow(ML.mi("Chem", ""), "")), new MyTouches(MyKey.OpenChem, null, null),
                null, null
                );
                // Marks each key as 1.15 wide to match the kSz1p15 rectangle; the null check skips
                // empty slots.
                foreach(MyKey k in navrow0) { if (k != null) { k.myKeySz_multiple = MyKey.eKeySz.e1p15; } }


                // The fourth slot is a blank act_blank key; the "Set " label keeps its trailing
                // space.
                MyKey[] navrow1 = addKeyColumn_XML(indent, kSz1p15, kybrd,
                new MyXml(ML.mrow(ML.mi("Sym", ""), "")), new MyTouches(MyKey.OpenSym, null, null), 
                new MyXml(ML.mrow(ML.mi("Set ", ""), "")), new MyTouches(MyKey.OpenSet, null, null),
                new MyXml(ML.mrow(ML.mi("Greek", ""), "")), new MyTouches(MyKey.OpenGreek, null, null),
                getXmlForEntity(Entity.Space, ""), act_blank,
                null, null
                );
                // Same 1.15 marking as navrow0.
                foreach (MyKey k in navrow1) { if (k != null) { k.myKeySz_multiple = MyKey.eKeySz.e1p15; } }




                // Smaller still for the text labels: 65% of 20 is 13.
                row_fontSize = (int)((float)SysConst.kDef_Key_FontSize * 0.65f);
                // Indexes 0 to 3 directly, so both nav columns are taken to return four keys; the
                // blank key in navrow1 is resized too.
                for (int ii = 0; ii < 4; ++ii)
                {
                    navrow0[ii].SetChildren_FontSize(indent, row_fontSize);

                }
                for (int ii = 0; ii < 4; ++ii)
                {
                    navrow1[ii].SetChildren_FontSize(indent, row_fontSize);

                }


            }

            catch(Exception ex)
            {
                // Logged and swallowed; the keyboard has already been placed in List_Kybrds.
                Global.DumpException(ex, "", "init_qwerty");
            }

            // Returns the new keyboard, or null only if the constructor or the list store threw.
            return kybrd;
        }

        /// <summary>
        /// For each of AtIndex(0) to AtIndex(5) that Count shows to exist, takes its first child as
        /// a MyKey and sets the default font size on it. If a first child is not a MyKey, the as
        /// cast yields null and the call throws NullReferenceException to the caller. Children past
        /// index 5 are left as they are.
        /// </summary>
        public static void setFirstColumn_Font(string indent, MyKeyboard kbrd, int rows = 4)
        {
            // Set the default font size on the first key of each of the first six rows.


            if (kbrd.Count > 0) { (((kbrd.AtIndex(0).ChildFirst()) as MyKey)).SetChildren_FontSize(indent, SysConst.kDef_Key_FontSize); }
            // Each line repeats the Count check, so a keyboard with fewer children stops early;
            // with Count 3 only indices 0 to 2 change.
            if (kbrd.Count > 1) { (((kbrd.AtIndex(1).ChildFirst()) as MyKey)).SetChildren_FontSize(indent, SysConst.kDef_Key_FontSize); }
            if (kbrd.Count > 2) { (((kbrd.AtIndex(2).ChildFirst()) as MyKey)).SetChildren_FontSize(indent, SysConst.kDef_Key_FontSize); }
            if (kbrd.Count > 3) { (((kbrd.AtIndex(3).ChildFirst()) as MyKey)).SetChildren_FontSize(indent, SysConst.kDef_Key_FontSize); }
            if (kbrd.Count > 4) { (((kbrd.AtIndex(4).ChildFirst()) as MyKey)).SetChildren_FontSize(indent, SysConst.kDef_Key_FontSize); }
            if (kbrd.Count > 5) { (((kbrd.AtIndex(5).ChildFirst()) as MyKey)).SetChildren_FontSize(indent, SysConst.kDef_Key_FontSize); }

        }




    }
}
