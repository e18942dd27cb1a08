/*
 * Builds on-screen keyboard columns whose keys hold MathML-style markup, and registers a table of
 * chemical elements. addNavKeyStack adds columns to a keyboard that has either four or five rows.
 * Four rows get navigation, editing, fraction-template and digit keys. Five rows get an optional
 * chemistry page switch and an editing column. It then sets font sizes and background colors on
 * the keys it just added. Each column is made by an addKeyColumn_XML overload; every one-rectangle
 * overload forwards to a single worker, and a separate variant takes one rectangle per row. Small
 * helpers build unit, big-unit and "a units = b units" markup strings, and Chem_AddElements feeds
 * a fixed element list through Chem_AddElement into PeriodicTableList.
 */
namespace EqE_App
{
using static DebugStuff.MyDebug;
using static DebugStuff.Global;
using System.Security.Cryptography;

    public partial class MyKeyboard : MyView_Stk
    {
        //----------------------------------------------------------------------------------------
        //----------------------------------------------------------------------------------------

        public static void addNavKeyStack(string indent, MyRectangle sz, MyKeyboard kbrd, int fontSize, 
            bool need_more_button = false, bool need_less_button = false)
        {
            // Only row counts of 4 and 5 are handled; for any other value of kbrd.numRows both
            // branches are skipped and nothing is added apart from the debug trace.
            int numRows = kbrd.numRows;
            // Keyboard-off action shared by the close key of both layouts.
            MyTouches act_bk = new MyTouches(MyKey.MyNavClose, null, null);
            // Size tag given to the navigation and action keys; it stays e1 unless sz matches the
            // 1.15 key size checked below.
            MyKey.eKeySz multiple = MyKey.eKeySz.e1;

            // Width and height are compared as fields rather than by reference, so a rectangle of
            // the same size as kSz1p15 still selects e1p15 even when it is a different object.
            if ((sz.W == kSz1p15.W) && (sz.H == kSz1p15.H))
            {
                multiple = MyKey.eKeySz.e1p15;
            }
            // Debug trace of indent, keyboard name, font size and rectangle.
            DPrint( sprintf("{0}{1}       KB FontSize: {2}      sz: {3}", indent, kbrd.namedPtr, 
                fontSize, sz.ToString()));

            if (numRows == 4)
            {
                // Navigation column for rows 0-3: cursor-off (scaled 0.5), switch to Qwerty, plus
                // and minus. Four xml/action pairs resolve to the pair overload, so no per-row
                // font size is applied and slot 4 of the result is null.
                MyKey[] keys_Navigation = addKeyColumn_XML(indent, sz, kbrd,
                    getXmlForEntity(Entity.CursorOff, MyAttrs.attr___my_scaler(0.5f)), new MyTouches(MyKey.CursorOffMethod, null, null),
                    getXmlForEntity(Entity.ThumbLeft, navStack_scale), new MyTouches(MyKey.Qwerty_Keyboard, null, null),
                    getXmlForEntity(Entity.plus), act,
                    getXmlForEntity(Entity.minus), act);
                // The null test skips the empty fifth slot.
                foreach (MyKey key in keys_Navigation)
                {
                    if (key != null)
                    {
                        key.myKeySz_multiple = multiple;
                    }
                }
                // Action column: backspace, delete and enter also pass Button_Down as the second
                // touch handler; keyboard-off uses the shared close action.
                MyKey[] keys_Action = addKeyColumn_XML(indent, sz, kbrd,
                    getXmlForEntity(Entity.BackSpace, navStack_scale),
                        new MyTouches(MyKey.MyBackspace, MyButton.Button_Down, null),
                    getXmlForEntity(Entity.Playback_Delete, navStack_scale),
                        new MyTouches(MyKey.MyDel, MyButton.Button_Down, null),
                    getXmlForEntity(Entity.KeyboardOff, navStack_scale), act_bk,
                    getXmlForEntity(Entity.Enter, navStack_scale),
                        new MyTouches(MyKey.MyEnter, MyButton.Button_Down, null));
                foreach (MyKey key in keys_Action)
                {
                    if (key != null)
                    {
                        key.myKeySz_multiple = multiple;
                    }
                }
                // Template column, always at kSz1p75 whatever sz is: four fraction and parenthesis
                // layouts built from EmptyBox placeholders and the digit 1, all bound to the
                // shared act action.
                MyKey[] keys_Blank1 = addKeyColumn_XML(indent, kSz1p75, kbrd,
                    new MyXml(ML.mrow(ML.wrap_parens(ML.mfrac(ML.mo(Entity.EmptyBox), ML.mo(Entity.EmptyBox)))), ""), act,
                    new MyXml(ML.mrow(ML.wrap_parens(ML.mfrac(ML.mo(Entity._1), ML.mo(Entity.EmptyBox)))), ""), act,
                    new MyXml(ML.mrow(ML.mfrac(ML.wrap_parens((ML.mo(Entity.EmptyBox))), ML.wrap_parens(ML.mo(Entity.EmptyBox)))), ""), act,
                    new MyXml(ML.mrow(ML.mfrac(ML.mo(Entity._1), ML.wrap_parens((ML.mo(Entity.EmptyBox))))), ""), act);
                // Forced to e1p75 to match the kSz1p75 rectangle, not the multiple derived from
                // sz.
                foreach (MyKey key in keys_Blank1)
                {
                    if (key != null)
                    {
                        key.myKeySz_multiple = MyKey.eKeySz.e1p75;
                    }
                }
                // The three digit columns are added in call order; taken row by row they give 7 8
                // 9, 4 5 6, 1 2 3 and 0 . (box).
                MyKey[] n7741 = addKeyColumn_XML(indent, kSz, kbrd,
                    getXmlForEntity(Entity._7), act,
                    getXmlForEntity(Entity._4), act,
                    getXmlForEntity(Entity._1), act,
                    getXmlForEntity(Entity._0), act);
                MyKey[] n852dot = addKeyColumn_XML(indent, kSz, kbrd,
                    getXmlForEntity(Entity._8), act,
                    getXmlForEntity(Entity._5), act,
                    getXmlForEntity(Entity._2), act,
                    getXmlForEntity(Entity.period), act);
                // The last key is a parenthesized EmptyBox built directly with MyXml rather than
                // through getXmlForEntity.
                MyKey[] n963_ = addKeyColumn_XML(indent, kSz, kbrd,
                    getXmlForEntity(Entity._9), act,
                    getXmlForEntity(Entity._6), act,
                    getXmlForEntity(Entity._3), act,
                    new MyXml(ML.mrow(ML.wrap_parens(ML.mo(Entity.EmptyBox)))), act);

                // Slots 0 and 1 are filled in this branch, so indexing without a null check holds.
                // The cast truncates: with fontSize 20, (int)(20*0.85) gives 17.
                MyKey row1Key0 = keys_Navigation[0]; row1Key0.SetChildren_FontSize(indent, (int)(fontSize*0.85)); row1Key0._myBackgroundColor = SysConst.kDef_Key_Nav_BackColor;
                MyKey row1Key1 = keys_Navigation[1]; row1Key1.SetChildren_FontSize(indent, (int)(fontSize * 0.85)); row1Key1._myBackgroundColor = SysConst.kDef_Key_Nav_BackColor;

                // All four action keys get the navigation background; the sizes set here are
                // followed by the common action-key size set below.
                MyKey row2Key0 = keys_Action[0]; row2Key0.SetChildren_FontSize(indent, fontSize); row2Key0._myBackgroundColor = SysConst.kDef_Key_Nav_BackColor;
                MyKey row2Key1 = keys_Action[1]; row2Key1.SetChildren_FontSize(indent, fontSize); row2Key1._myBackgroundColor = SysConst.kDef_Key_Nav_BackColor;
                MyKey row2Key2 = keys_Action[2]; row2Key2.SetChildren_FontSize(indent, fontSize); row2Key2._myBackgroundColor = SysConst.kDef_Key_Nav_BackColor;
                MyKey row2Key3 = keys_Action[3]; row2Key3.SetChildren_FontSize(indent, (int)(fontSize*0.85)); row2Key3._myBackgroundColor = SysConst.kDef_Key_Nav_BackColor;

                // Runs after the per-key calls above, so each action key is next given
                // (int)(fontSize*0.75), for example 20 → 15.
                int fontSize_Onesplace = (int)(fontSize * 0.75);
                for (int k = 0; k < 4; k++) keys_Action[k].SetChildren_FontSize(indent, fontSize_Onesplace);

                // With fontSize 20 the digits get 17 and the template column gets 13.
                int fontSize_Numbers = (int)(fontSize * 0.85);
                int fontSize_OnesLink = (int)(fontSize * 0.65);
                // k stops at 3 because slot 4 of every column array is null in this layout.
                for (int k = 0; k < 4; k++)
                {
                    n7741[k].SetChildren_FontSize(indent, fontSize_Numbers);
                    n852dot[k].SetChildren_FontSize(indent, fontSize_Numbers);
                    n963_[k].SetChildren_FontSize(indent, fontSize_Numbers);
                    keys_Blank1[k].SetChildren_FontSize(indent, fontSize_OnesLink);
                }
                // Slot 3 of the middle column is the period key; it is set after the loop to
                // (int)(fontSize*1.25), for example 20 → 25.
                n852dot[3].SetChildren_FontSize(indent, (int)(fontSize*1.25));

                // Slot 2 of the navigation column is the plus key, given the smaller 0.65 size.
                keys_Navigation[2].SetChildren_FontSize(indent, fontSize_OnesLink);
            }
            else if (numRows == 5)
            {
                // The non-short-circuit | gives the same result as || on bools; the page-switch
                // column is added only when one of the two flags is set.
                if (need_more_button | need_less_button)
                {
                    string label_str;
                    MyTouches act_knot;
                    // If both flags are true, need_more_button wins, giving the "55-103" label and
                    // Chem2_Clicked; otherwise the label is "1-54" with Chem1_Clicked.
                    if (need_more_button)
                    {
                        label_str = ML.mstring("55-103", MyAttrs.attr___my_scaler(0.75f));
                        act_knot = new MyTouches(MyKey.Chem2_Clicked, null, null);
                    }
                    else
                    {
                        label_str = ML.mstring("1-54", MyAttrs.attr___my_scaler(0.75f));
                        act_knot = new MyTouches(MyKey.Chem1_Clicked, null, null);
                    }
                    // Five rows: blank, Qwerty switch, two blanks, then the page label. All five
                    // slots are filled, so knots[4] below is non-null.
                    MyKey[] knots = addKeyColumn_XML(indent, sz, kbrd,
                        getXmlForEntity(Entity.Space), act_blank,
                        getXmlForEntity(Entity.ThumbLeft, navStack_scale), new MyTouches(MyKey.Qwerty_Keyboard, null, null),
                        getXmlForEntity(Entity.Space), act_blank,
                        getXmlForEntity(Entity.Space), act_blank,
                        new MyXml(label_str), act_knot);
                    foreach (MyKey key in knots)
                    {
                        if (key != null)
                        {
                            key.myKeySz_multiple = multiple;
                        }
                    }
                    // The label key gets an extra 0.7 scaler on top of the 0.75 scaler inside its
                    // mstring.
                    knots[4].SetChildren_AttrScaler(indent, 0.7f);
                    // These 0.65 sizes are set before the loop below, which passes fontSize to the
                    // last key of every row, and that is the knots key when this column was just
                    // added.
                    knots[0].SetChildren_FontSize(indent, (int)(fontSize * 0.65));
                    knots[1].SetChildren_FontSize(indent, (int)(fontSize * 0.65));
                }
                // Treats each child of kbrd as a row and its last child as that row's newest key:
                // sets fontSize, applies the navigation background and clears the second
                // background color. It also runs when no knots column was added, and then restyles
                // whatever key already ended each row.
                for (int k = 0; k < kbrd.ChildList().Count; k++)
                {
                    (kbrd.ChildList()[k].ChildLast() as MyKey).SetChildren_FontSize(indent, fontSize); 
                    kbrd.ChildList()[k].ChildLast()._myBackgroundColor = SysConst.kDef_Key_Nav_BackColor;
                    kbrd.ChildList()[k].ChildLast()._myBackgroundColor_2 = null;
                }
                // Five-row editing column: backspace, delete, keyboard off, a blank and enter.
                // Unlike the four-row branch, these pass null instead of Button_Down.
                MyKey[] nav = addKeyColumn_XML(indent, sz, kbrd,
                    getXmlForEntity(Entity.BackSpace), new MyTouches(MyKey.MyBackspace, null, null),
                    getXmlForEntity(Entity.Playback_Delete), new MyTouches(MyKey.MyDel, null, null),
                    getXmlForEntity(Entity.KeyboardOff), act_bk,
                    getXmlForEntity(Entity.Space), act_blank,
                    getXmlForEntity(Entity.Enter, navStack_scale), new MyTouches(MyKey.MyEnter, null, null));
                // The same restyle now reaches the editing column just appended, since it is now
                // last in each row.
                for (int k = 0; k < kbrd.ChildList().Count; k++)
                {
                    (kbrd.ChildList()[k].ChildLast() as MyKey).SetChildren_FontSize(indent, fontSize);
                    kbrd.ChildList()[k].ChildLast()._myBackgroundColor = SysConst.kDef_Key_Nav_BackColor;
                    kbrd.ChildList()[k].ChildLast()._myBackgroundColor_2 = null;
                }
                // Set after that loop, so the five editing keys are next given
                // (int)(fontSize*0.75), for example 20 → 15; all five slots of nav are filled.
                int fs = (int)(fontSize * 0.75);
                for (int k = 0; k < 5; k++)
                {
                    nav[k].SetChildren_FontSize(indent, fs);
                }
            }
        }
        /// <summary>
        /// One action and one font size for every row; both are repeated for each row and passed to
        /// the worker.
        /// </summary>
        public static MyKey[] addKeyColumn_XML(string indent, MyRectangle sz, MyKeyboard kbrd, MyTouches act, int fontSize = 0,
            MyXml xml_row_0 = null, MyXml xml_row_1 = null, MyXml xml_row_2 = null, MyXml xml_row_3 = null, MyXml xml_row_4 = null)
        {
            return addKeyColumn_XML(indent, sz, kbrd,
                xml_row_0, act, fontSize,
                xml_row_1, act, fontSize,
                xml_row_2, act, fontSize,
                xml_row_3, act, fontSize,
                xml_row_4, act, fontSize);
        }
        /// <summary>
        /// One action per row with a common font size, which comes before the xml/action pairs.
        /// </summary>
        public static MyKey[] addKeyColumn_XML(string indent, MyRectangle sz, MyKeyboard kbrd, int fontSize,
            MyXml xml_row_0, MyTouches act_0, MyXml xml_row_1 = null, MyTouches act_1 = null, MyXml xml_row_2 = null, MyTouches act_2 = null,
            MyXml xml_row_3 = null, MyTouches act_3 = null, MyXml xml_row_4 = null, MyTouches act_4 = null)
        {
            return addKeyColumn_XML(indent, sz, kbrd,
                xml_row_0, act_0, fontSize,
                xml_row_1, act_1, fontSize, 
                xml_row_2, act_2, fontSize, 
                xml_row_3, act_3, fontSize, 
                xml_row_4, act_4, fontSize);
        }
        /// <summary>
        /// One action for every row and font size 0; the worker skips SetChildren_FontSize for 0,
        /// so keys keep the size AddKeyToKeyboard_XML gives them.
        /// </summary>
        public static MyKey[] addKeyColumn_XML(string indent, MyRectangle sz, MyKeyboard kbrd, MyTouches act,
            MyXml xml_row_0 = null, MyXml xml_row_1 = null, MyXml xml_row_2 = null, MyXml xml_row_3 = null, MyXml xml_row_4 = null)
        {
            return addKeyColumn_XML(indent, sz, kbrd, xml_row_0, act, 0, xml_row_1, act, 0, xml_row_2, act, 0, xml_row_3, act, 0, xml_row_4, act, 0);
        }
        /// <summary>
        /// One action for every row with a separate font size per row.
        /// </summary>
        public static MyKey[] addKeyColumn_XML(string indent, MyRectangle sz, MyKeyboard kbrd, MyTouches act,
            MyXml xml_row_0 = null, int fontSize_0 = 0, MyXml xml_row_1 = null, int fontSize_1 = 0,
            MyXml xml_row_2 = null, int fontSize_2 = 0, MyXml xml_row_3 = null, int fontSize_3 = 0,
            MyXml xml_row_4 = null, int fontSize_4 = 0)
        {
            return addKeyColumn_XML(indent, sz, kbrd,
                xml_row_0, act, fontSize_0,
                xml_row_1, act, fontSize_1,
                xml_row_2, act, fontSize_2,
                xml_row_3, act, fontSize_3,
                xml_row_4, act, fontSize_4);
        }
        /// <summary>
        /// xml/action pairs with the first two rows required; forwarded with font size 0 for every
        /// row.
        /// </summary>
        public static MyKey[] addKeyColumn_XML(string indent, MyRectangle sz, MyKeyboard kbrd, MyXml xml_row_0, MyTouches act_0, MyXml xml_row_1, MyTouches act_1, 
            MyXml xml_row_2 = null, MyTouches act_2 = null, MyXml xml_row_3 = null, MyTouches act_3 = null, MyXml xml_row_4 = null, MyTouches act_4 = null)
        {
            return addKeyColumn_XML(indent, sz, kbrd,
                xml_row_0, act_0, 0,
                xml_row_1, act_1, 0,
                xml_row_2, act_2, 0,
                xml_row_3, act_3, 0,
                xml_row_4, act_4, 0);
        }
        /// <summary>
        /// Worker: for each non-null xml it calls AddKeyToKeyboard_XML with that row's index (0-4),
        /// the shared rectangle and that row's action, then applies the row font size only when it
        /// is nonzero. The result always has five slots, and a slot is null when its xml was null;
        /// four xml arguments leave slot 4 null.
        /// </summary>
        public static MyKey[] addKeyColumn_XML(string indent, MyRectangle sz, MyKeyboard kbrd,
            MyXml xml_row_0 = null, MyTouches act_0 = null, int fontSize_0 = 0,
            MyXml xml_row_1 = null, MyTouches act_1 = null, int fontSize_1 = 0,
            MyXml xml_row_2 = null, MyTouches act_2 = null, int fontSize_2 = 0,
            MyXml xml_row_3 = null, MyTouches act_3 = null, int fontSize_3 = 0,
            MyXml xml_row_4 = null, MyTouches act_4 = null, int fontSize_4 = 0)
        {
            MyKey row0Key0 = null;
            if (xml_row_0 != null)
            {
                row0Key0 = AddKeyToKeyboard_XML(indent, 0, xml_row_0, sz, kbrd, act_0, 0);
                if (fontSize_0 != 0) row0Key0.SetChildren_FontSize(indent, fontSize_0);
            }
            MyKey row1Key0 = null;
            if (xml_row_1 != null)
            {
                row1Key0 = AddKeyToKeyboard_XML(indent, 1, xml_row_1, sz, kbrd, act_1, 0);
                if (fontSize_1 != 0) row1Key0.SetChildren_FontSize(indent, fontSize_1);
            }
            MyKey row2Key0 = null;
            if (xml_row_2 != null)
            {
                row2Key0 = AddKeyToKeyboard_XML(indent, 2, xml_row_2, sz, kbrd, act_2, 0);
                if (fontSize_2 != 0) row2Key0.SetChildren_FontSize(indent, fontSize_2);
            }
            MyKey row3Key0 = null;
            if (xml_row_3 != null)
            {
                row3Key0 = AddKeyToKeyboard_XML(indent, 3, xml_row_3, sz, kbrd, act_3, 0);
                if (fontSize_3 != 0) row3Key0.SetChildren_FontSize(indent, fontSize_3);
            }
            MyKey row4Key0 = null;
            if (xml_row_4 != null)
            {
                row4Key0 = AddKeyToKeyboard_XML(indent, 4, xml_row_4, sz, kbrd, act_4, 0);
                if (fontSize_4 != 0) row4Key0.SetChildren_FontSize(indent, fontSize_4);
            }
            return new MyKey[] { row0Key0, row1Key0, row2Key0, row3Key0, row4Key0 };
        }
        /// <summary>
        /// Variant with a rectangle per row. A null xml slot repeats the key of the slot before it,
        /// so only rows 0 and 2 give [k0, k0, k2, k2, k2]; if row 0 is null, slots stay null until
        /// the first key.
        /// </summary>
        public static MyKey[] addKeyColumn_XML(string indent, MyKeyboard kbrd,
            MyRectangle sz0, MyXml xml_row_0 = null, MyTouches act_0 = null, int fontSize_0 = 0,
            MyRectangle sz1 = null, MyXml xml_row_1 = null, MyTouches act_1 = null, int fontSize_1 = 0,
            MyRectangle sz2 = null, MyXml xml_row_2 = null, MyTouches act_2 = null, int fontSize_2 = 0,
            MyRectangle sz3 = null, MyXml xml_row_3 = null, MyTouches act_3 = null, int fontSize_3 = 0,
            MyRectangle sz4 = null, MyXml xml_row_4 = null, MyTouches act_4 = null, int fontSize_4 = 0)
        {
            MyKey row0Key0 = null;
            if (xml_row_0 != null)
            {
                row0Key0 = AddKeyToKeyboard_XML(indent, 0, xml_row_0, sz0, kbrd, act_0, 0);
                if (fontSize_0 != 0) row0Key0.SetChildren_FontSize(indent, fontSize_0);
            }
            MyKey row1Key0 = row0Key0;
            if (xml_row_1 != null)
            {
                row1Key0 = AddKeyToKeyboard_XML(indent, 1, xml_row_1, sz1, kbrd, act_1, 0);
                if (fontSize_1 != 0) row1Key0.SetChildren_FontSize(indent, fontSize_1);
            }
            MyKey row2Key0 = row1Key0;
            if (xml_row_2 != null)
            {
                row2Key0 = AddKeyToKeyboard_XML(indent, 2, xml_row_2, sz2, kbrd, act_2, 0);
                if (fontSize_2 != 0) row2Key0.SetChildren_FontSize(indent, fontSize_2);
            }
            MyKey row3Key0 = row2Key0;
            if (xml_row_3 != null)
            {
                row3Key0 = AddKeyToKeyboard_XML(indent, 3, xml_row_3, sz3, kbrd, act_3, 0);
                if (fontSize_3 != 0) row3Key0.SetChildren_FontSize(indent, fontSize_3);
            }
            MyKey row4Key0 = row3Key0;
            if (xml_row_4 != null)
            {
                row4Key0 = AddKeyToKeyboard_XML(indent, 4, xml_row_4, sz4, kbrd, act_4, 0);
                if (fontSize_4 != 0) row4Key0.SetChildren_FontSize(indent, fontSize_4);
            }
            return new MyKey[] { row0Key0, row1Key0, row2Key0, row3Key0, row4Key0 };
        }
        /// <summary>
        /// String form of UnitsXml.
        /// </summary>
        private static string UnitsXml_str(string units, float power = 1, string attribs = "")
        {
            return UnitsXml(units, power, attribs).ToString();
        }
        /// <summary>
        /// Chooses among three shapes by exact float comparison of power: 0, any value other than
        /// 1, and 1.
        /// </summary>
        private static MyXml UnitsXml(string units, float power = 1, string attribs = "")
        {
            MyXml xml;
            // Empty, so msup_attrib+attribs is just attribs.
            string msup_attrib = "";
            // Power 0 shows an EmptyBox placeholder as the exponent.
            if (power == 0)
            {
                xml = new MyXml(ML.msup(ML.mi(units, msup_attrib+attribs), ML.mo(Entity.EmptyBox)));
            }
            else if (power != 1)
            {
                // For example ("m", 2) gives m with superscript 2, and ("s", -1) gives s with
                // superscript -1 through ML.mn(power).
                xml = new MyXml(ML.msup(ML.mi(units, msup_attrib+attribs), ML.mn(power)));
            }
            else
            {
                // Power 1 writes no exponent; the identifier is only wrapped in mrow.
                xml = new MyXml(ML.mrow(ML.mi(units, attribs)));
            }
            return xml;
        }
        /// <summary>
        /// Prepends the no-cursor attribute to the caller's attributes before wrapping the
        /// identifier with ML.big_units.
        /// </summary>
        private static string BigUnitXml_str(string units, string attribs = "")
        {
            string no_cursor = MyAttrs.attr___my_no_cursor();
            return ML.big_units(ML.mi(units, no_cursor+attribs));
        }

        /// <summary>
        /// Each side is number plus units in a centered mrow, joined by an equals operator; for
        /// example (1, km, 1000, m) renders as 1 km = 1000 m.
        /// </summary>
        private static string OnesEquation(int numer_num, MyXml numer_units, int denom_num, MyXml denom_units)
        {
            string numer = ML.mrow(ML.mn(numer_num) + numer_units.ToString(), center);
            string denom = ML.mrow(ML.mn(denom_num) + denom_units.ToString(), center);
            return ML.mrow(numer + ML.mo(Entity.equals) + denom);
        }
        /// <summary>
        /// The float denominator goes through float.ToString, which uses the current culture, so
        /// 2.54f may appear as "2,54".
        /// </summary>
        private static string OnesEquation(int numer_num, MyXml numer_units, float denom_num, MyXml denom_units)
        {
            string numer = ML.mrow(ML.mn(numer_num.ToString()) + numer_units.ToString(), center);
            string denom = ML.mrow(ML.mn(denom_num.ToString()) + denom_units.ToString(), center);
            return ML.mrow(numer + ML.mo(Entity.equals) + denom);
        }
        /// <summary>
        /// Unlike the other two overloads, neither side's mrow is given the center attribute.
        /// </summary>
        private static string OnesEquation(float numer_num, MyXml numer_units, float denom_num, MyXml denom_units)
        {
            string numer = ML.mrow(ML.mn(numer_num.ToString()) + numer_units.ToString());
            string denom = ML.mrow(ML.mn(denom_num.ToString()) + denom_units.ToString());
            return ML.mrow(numer + ML.mo(Entity.equals) + denom);
        }
        /// <summary>
        /// Takes ready markup strings, joins number and units on each side, puts them in a
        /// fraction, and wraps it in explicit lpar and rpar operators.
        /// </summary>
        public static string makeOnesEquationFrac(string numer_num_xml, string numer_units_xml, string denom_num_xml, string denom_units_xml)
        {
            string numer = numer_num_xml + numer_units_xml;
            string denom = denom_num_xml + denom_units_xml;
            return ML.mo(Entity.lpar) + ML.mfrac(numer, denom) + ML.mo(Entity.rpar);
        }
        /// <summary>
        /// Trailing spaces are trimmed, so "H " becomes "H". The new perElement is not kept here,
        /// so any registration in PeriodicTableList comes from its constructor.
        /// </summary>
        public static void Chem_AddElement(int num, string name, int NA, float atomicMass, float IsoComp, float atomicWt, MyColor color)
        {
            new perElement(num, name.TrimEnd(' '), atomicMass, atomicWt, color, PeriodicTableList);
        }
        /// <summary>
        /// Same as Chem_AddElement but targets PeriodicTableList2.
        /// </summary>
        public static void Chem_AddElement2(int num, string name, int NA, float atomicMass, float IsoComp, float atomicWt, MyColor color)
        {
            new perElement(num, name.TrimEnd(' '), atomicMass, atomicWt, color, PeriodicTableList2);
        }
        /// <summary>
        /// Each getter calls MyColor.ToColor on every read instead of caching a value.
        /// </summary>
        private static MyColor kColor_1 { get { return MyColor.ToColor("", 255, 171, 145, 255); } } //"#FFAB91"
        private static MyColor kColor_2 { get { return MyColor.ToColor("", 255, 255, 255, 255); } } //"#FFFFFF"
        private static MyColor kColor_3 { get { return MyColor.ToColor("", 255, 224, 177, 255); } } //"#FFE0B1"
        private static MyColor kColor_4 { get { return MyColor.ToColor("", 255, 204, 128, 255); } } //"#FFCC80"
        private static MyColor kColor_21 { get { return MyColor.ToColor("", 231, 237, 156, 255); } } //"#E7ED9C"
        private static MyColor kColor_22 { get { return MyColor.ToColor("", 208, 196, 232, 255); } } //"#D0C4E8"
        private static MyColor kColor_13 { get { return MyColor.ToColor("", 255, 205, 212, 255); } } //"#FFCDD4"
        private static MyColor kColor_9 { get { return MyColor.ToColor("", 166, 214, 168, 255); } } //"#A6D6A8"
        private static MyColor kColor_57 { get { return MyColor.ToColor("", 179, 229, 250, 255); } } //"#B3E5FA"
        public static void Chem_AddElements()
        {
            Chem_AddElement(3, "Li", 6, 6.01512f, 0.0759f, 6.938f, kColor_3);
            Chem_AddElement(4, "Be", 9, 9.01218f, 1.0000f, 9.0121f, kColor_4);
            Chem_AddElement(1, "H ", 1, 1.00782f, 0.9999f, 1.00784f, kColor_1);
            Chem_AddElement(2, "He", 3, 3.01602f, 0.0000f, 4.0026f, kColor_2);
            Chem_AddElement(5, "B ", 10, 10.01293f, 0.1990f, 10.806f, kColor_1);
            Chem_AddElement(6, "C ", 12, 12.00000f, 0.9893f, 12.0096f, kColor_1);
            Chem_AddElement(7, "N ", 14, 14.00307f, 0.9963f, 14.0064f, kColor_1);
            Chem_AddElement(8, "O ", 16, 15.99491f, 0.9975f, 15.9990f, kColor_1);
            Chem_AddElement(9, "F ", 19, 18.9984f, 1.0000f, 18.9984f, kColor_9);
            Chem_AddElement(10, "Ne", 20, 19.99244f, 0.9048f, 20.1797f, kColor_2);
            Chem_AddElement(11, "Na", 23, 22.98976f, 1.0000f, 22.9897f, kColor_3);
            Chem_AddElement(12, "Mg", 24, 23.98504f, 0.7899f, 24.304f, kColor_4);
            Chem_AddElement(13, "Al", 27, 26.98153f, 1.0000f, 26.9815f, kColor_13);
            Chem_AddElement(14, "Si", 28, 27.97692f, 0.9222f, 28.084f, kColor_1);
            Chem_AddElement(15, "P ", 31, 30.97376f, 1.0000f, 30.9737f, kColor_1);
            Chem_AddElement(16, "S ", 32, 31.97207f, 0.9499f, 32.059f, kColor_1);
            Chem_AddElement(17, "Cl", 35, 34.96885f, 0.7576f, 35.446f, kColor_9);
            Chem_AddElement(18, "Ar", 36, 35.96754f, 0.0033f, 39.948f, kColor_2);
            Chem_AddElement(19, "K ", 39, 38.9637f, 0.9325f, 39.0983f, kColor_3);
            Chem_AddElement(20, "Ca", 40, 39.96259f, 0.9694f, 40.078f, kColor_4);
            Chem_AddElement(21, "Sc", 45, 44.9559f, 1.0000f, 44.9559f, kColor_21);
            Chem_AddElement(22, "Ti", 46, 45.95262f, 0.0825f, 47.867f, kColor_22);
            Chem_AddElement(23, "V ", 50, 49.94715f, 0.0025f, 50.9415f, kColor_22);
            Chem_AddElement(24, "Cr", 50, 49.94604f, 0.0434f, 51.9961f, kColor_22);
            Chem_AddElement(25, "Mn", 55, 54.93804f, 1.0000f, 54.9380f, kColor_22);
            Chem_AddElement(26, "Fe", 54, 53.9396f, 0.0584f, 55.8450f, kColor_22);
            Chem_AddElement(27, "Co", 59, 58.93319f, 1.0000f, 58.9331f, kColor_22);
            Chem_AddElement(28, "Ni", 58, 57.93534f, 0.6807f, 58.6934f, kColor_22);
            Chem_AddElement(29, "Cu", 63, 62.92959f, 0.6915f, 63.5460f, kColor_22);
            Chem_AddElement(30, "Zn", 64, 63.92914f, 0.4917f, 65.3800f, kColor_22);
            Chem_AddElement(31, "Ga", 69, 68.92557f, 0.6010f, 69.723f, kColor_13);
            Chem_AddElement(32, "Ge", 70, 69.92424f, 0.2057f, 72.63f, kColor_13);
            Chem_AddElement(33, "As", 75, 74.92159f, 1.0000f, 74.9215f, kColor_1);
            Chem_AddElement(34, "Se", 74, 73.92247f, 0.0089f, 78.971f, kColor_1);
            Chem_AddElement(35, "Br", 79, 78.91833f, 0.5069f, 79.901f, kColor_9);
            Chem_AddElement(36, "Kr", 78, 77.92036f, 0.0035f, 83.798f, kColor_2);
            Chem_AddElement(37, "Rb", 85, 84.91178f, 0.7217f, 85.4678f, kColor_3);
            Chem_AddElement(38, "Sr", 84, 83.91341f, 0.0056f, 87.62f, kColor_4);
            Chem_AddElement(39, "Y ", 89, 88.90584f, 1.0000f, 88.9058f, kColor_21);
            Chem_AddElement(40, "Zr", 90, 89.90469f, 0.5145f, 91.224f, kColor_22);
            Chem_AddElement(41, "Nb", 93, 92.90637f, 1.0000f, 92.9063f, kColor_22);
            Chem_AddElement(42, "Mo", 92, 91.9068f, 0.1453f, 95.95f, kColor_22);
            Chem_AddElement(43, "Tc", 97, 96.90636f, 0.0000f, 98f, kColor_22);
            Chem_AddElement(44, "Ru", 96, 95.90759f, 0.0554f, 101.07f, kColor_22);
            Chem_AddElement(45, "Rh", 103, 102.90549f, 1.0000f, 102.9050f, kColor_22);
            Chem_AddElement(46, "Pd", 102, 101.9056f, 0.0102f, 106.420f, kColor_22);
            Chem_AddElement(47, "Ag", 107, 106.90509f, 0.5183f, 107.8680f, kColor_22);
            Chem_AddElement(48, "Cd", 106, 105.90645f, 0.0125f, 112.4140f, kColor_22);
            Chem_AddElement(49, "In", 113, 112.90406f, 0.0429f, 114.818f, kColor_13);
            Chem_AddElement(50, "Sn", 112, 111.90482f, 0.0097f, 118.710f, kColor_13);
            Chem_AddElement(51, "Sb", 121, 120.90381f, 0.5721f, 121.760f, kColor_13);
            Chem_AddElement(52, "Te", 120, 119.90405f, 0.0009f, 127.600f, kColor_1);
            Chem_AddElement(53, "I ", 127, 126.90447f, 1.0000f, 126.9040f, kColor_9);
            Chem_AddElement(54, "Xe", 124, 123.90589f, 0.0009f, 131.2930f, kColor_2);
        }
    }
}
