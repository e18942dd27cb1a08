using System;
using System.Collections.Generic;

using DebugStuff;
using static DebugStuff.Global;

namespace EqE_App
{
    public partial class MyKeyboard : MyView_Stk
    {
        /// <summary>
        /// Where AddKeyToKeyboard docks a key in its row.
        /// </summary>
        public enum eDocked { none, kDockedLeft, kDockedRight }

        #region key actions

        /// <summary>
        /// A key types what it shows: a copy of its content is queued as a typed character, as a
        /// key press on the hardware keyboard is, and the keyboard stays up.
        /// </summary>
        public static eKeyBehavior Key_Clicked(object o)
        {
            MyKey key = ((MyBase)o).Get_myKey();
            string indent = sprintf("{0} clicked: ", Dynamics.NamedPtr(key));
            MyBase node = MyTip_KeyPred.MyKey_Clicked_base(indent, key);
            if (node != null) APP.addMyToDo(indent, APP.eToDo.eButton_Char, node);
            return eKeyBehavior.LeaveKeyboard_On;
        }

        /// <summary>
        /// The capitals of the QWERTY keyboard type their letter and shift back down to qwerty, so a
        /// shift gives one capital.
        /// </summary>
        public static eKeyBehavior Key_Clicked_ShiftDown(object o)
        {
            Key_Clicked(o);
            return MyKey.MyShiftDown_Clicked(o);
        }

        // Every key is lit while pressed (Button_Down). Nothing on this platform keeps a list of
        // recently used keys, so act and act_no_recents type alike.
        public static readonly MyTouches act = new MyTouches(Key_Clicked, MyButton.Button_Down);
        public static readonly MyTouches act_no_recents = new MyTouches(Key_Clicked, MyButton.Button_Down);
        public static readonly MyTouches act_QWERTY = new MyTouches(Key_Clicked_ShiftDown, MyButton.Button_Down);
        // the apostrophe key holds the prime identifier (mi "'"), so it types a prime
        public static readonly MyTouches act_apos = new MyTouches(Key_Clicked, MyButton.Button_Down);
        public static readonly MyTouches act_slash = new MyTouches(MyKey.My_Slash_Clicked, MyButton.Button_Down);
        // filler keys: not lit, do nothing
        public static readonly MyTouches act_blank = new MyTouches(APP.DoNothing, APP.DoNothing);

        #endregion

        /// <summary>
        /// The column of trig function keys BuildTrigInsertRow puts into rows 2 and 3 (cos, cosh).
        /// </summary>
        public static MyKey trigKey_1, trigKey_2;

        private static string center { get { return MyAttrs.attr___my_justify(eHorzAlign.Center); } }

        /// <summary>
        /// Makes a keyboard of rows rows of sz keys and lists it: its index is the list count
        /// before the add.
        /// </summary>
        private static MyKeyboard newListedKeyboard(string indent, string name, int rows, MyRectangle sz)
        {
            MyKeyboard kbrd = new MyKeyboard(indent, name);
            kbrd.myWhich = List_Kybrds.Count;
            List_Kybrds.Add(kbrd);
            kbrd.matchRowHeights = true;
            kbrd.Init_Keyboard(indent, sz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
            for (int i = 1; i < rows; i++)
                kbrd.AddRow(indent, sz.H + SysConst.kDefLayout_Key_Margin_Y * 2);
            return kbrd;
        }

        /// <summary>
        /// A four-row keyboard with one typing key per character of each row string, then the
        /// navigation stack.
        /// </summary>
        private static MyKeyboard charKeyboard(string indent, bool debug_this, params string[] rows)
        {
            if (debug_this) MyDebug.DPrint(sprintf("Build {0}", indent));
            MyKeyboard kbrd = newListedKeyboard(indent, indent, rows.Length, kSz);
            try
            {
                for (int row = 0; row < rows.Length; row++)
                    AddKeys_FromChars(indent, row, rows[row], kSz, kbrd, act);
                kbrd.SetChildren_FontSize(indent, SysConst.kDef_Key_FontSize);
                addNavKeyStack(indent, kSz, kbrd, SysConst.kDef_Key_FontSize, false, false);
            }
            catch (Exception x)
            { DumpException(x); }
            return kbrd;
        }

        public static void Init_Symbols(bool debug_this)
        {
            MyKey.KybrdIdx_Sym = List_Kybrds.Count;
            charKeyboard("Symbols: ", debug_this, "+−×÷=≠≈±·∘", "<>≤≥≪≫∝∼≅≡", "∞∂∇∑∏∫√∠°′", "%!|‖∴∵…⊥∥ℏ");
        }

        public static void Init_SetEquality(bool debug_this)
        {
            MyKey.KybrdIdx_SetEquality = List_Kybrds.Count;
            charKeyboard("SetEquality: ", debug_this, "∈∉∋⊂⊃⊆⊇⊄∅℘", "∪∩∖△⊕⊗ℕℤℚℝ", "ℂ∀∃∄¬∧∨⇒⇔⊢", "=≠≡≢≈≃≅≤≥≔");
        }

        public static void Init_Greek(bool debug_this)
        {
            MyKey.KybrdIdx_Greek = List_Kybrds.Count;
            charKeyboard("Greek: ", debug_this, "αβγδεζηθικ", "λμνξοπρστυ", "φχψωϑϕϵϱςϖ", "ΓΔΘΛΞΠΣΦΨΩ");
        }

        /// <summary>
        /// Column 0 holds the chosen function's insert keys (BuildTrigInsertRow, rebuilt from
        /// lastKey each time the keyboard is shown); column 1 chooses sin or sinh (cos and cosh are
        /// chosen in column 0), then the angle units, letters and the navigation stack.
        /// </summary>
        public static void Init_Trig(bool debug_this)
        {
            string indent = "Trig: ";
            if (debug_this) MyDebug.DPrint(sprintf("Build {0}", indent));
            MyKey.KybrdIdx_Trig = List_Kybrds.Count;
            MyKeyboard kbrd = newListedKeyboard(indent, "Trig", 4, kSz);
            try
            {
                // the rows are still empty, so nothing is removed before the insert column goes in
                BuildTrigInsertRow(indent, Entity.Sin, kbrd, SysConst.kTrigonometry_FontSize);
                MyTouches trigAct = new MyTouches(MyKey.TrigFuncKey_Clicked, MyButton.Button_Down);
                MyKey[] choose = addKeyColumn_XML(indent, kSz2, kbrd,
                    getXmlForEntity(Entity.Sin), trigAct,
                    getXmlForEntity(Entity.Sinh), trigAct,
                    new MyXml(ML.mo("°")), act,
                    new MyXml(ML.mrow(ML.mi("rad"))), act);
                AddKeys_FromChars(indent, 0, "θφα", kSz, kbrd, act);
                AddKeys_FromChars(indent, 1, "βγπ", kSz, kbrd, act);
                AddKeys_FromChars(indent, 2, "xyr", kSz, kbrd, act);
                AddKeys_FromChars(indent, 3, "=±∞", kSz, kbrd, act);
                kbrd.SetChildren_FontSize(indent, SysConst.kTrigonometry_FontSize);
                for (int i = 0; i < 4; i++)
                {
                    choose[i].myKeySz_multiple = MyKey.eKeySz.e2;
                    if (i < 2) choose[i]._myBackgroundColor = SysConst.kDef_KeyModifier_BackColor;
                }
                addNavKeyStack(indent, kSz, kbrd, SysConst.kTrigonometry_FontSize, false, false);
                kbrd.lastKey = choose[0];
            }
            catch (Exception x)
            { DumpException(x); }
        }

        #region periodic table

        /// <summary>
        /// One element of the periodic table keyboards; it adds itself to the list given and gets
        /// its key when the keyboard is built.
        /// </summary>
        public class perElement
        {
            public int num;
            public string name;
            public float atomicMass;
            public float atomicWt;
            public MyColor color;
            public MyKey key;

            public perElement(int num, string name, float atomicMass, float atomicWt, MyColor color, List<perElement> list)
            {
                this.num = num;
                this.name = name;
                this.atomicMass = atomicMass;
                this.atomicWt = atomicWt;
                this.color = color;
                list.Add(this);
            }
        }

        /// <summary>
        /// Elements 1-54 (first page) and 55-103 (second page).
        /// </summary>
        public static List<perElement> PeriodicTableList = new List<perElement>();
        public static List<perElement> PeriodicTableList2 = new List<perElement>();
        private static bool doLoadOnce = true;

        /// <summary>
        /// The element's place on its page: periods 1-5 on rows 0-4 of the first page; periods 6 and
        /// 7 on rows 0 and 1 of the second, their lanthanides and actinides on rows 3 and 4 under
        /// groups 4-17. Columns are the 18 groups.
        /// </summary>
        private static void periodicCell(int n, out int row, out int col)
        {
            if (n <= 2) { row = 0; col = (n == 1) ? 0 : 17; return; }
            if (n <= 18) { row = (n <= 10) ? 1 : 2; int o = n - ((n <= 10) ? 3 : 11); col = (o < 2) ? o : o + 10; return; }
            if (n <= 54) { row = (n <= 36) ? 3 : 4; col = n - ((n <= 36) ? 19 : 37); return; }
            bool p7 = n >= 87;
            int o2 = n - (p7 ? 87 : 55);    // 0 Cs/Fr, 1 Ba/Ra, 2 La/Ac, 3-16 Ce-Lu/Th-Lr, 17-31 Hf-Rn
            if (o2 < 3) { row = p7 ? 1 : 0; col = o2; }
            else if (o2 < 17) { row = p7 ? 4 : 3; col = o2; }
            else { row = 0; col = o2 - 14; }
        }

        /// <summary>
        /// A five-row page of element keys laid out as the periodic table, blank keys where a page
        /// has no element. Column 0 is kept for the chosen element's ones equations
        /// (BuildPeriodicOnesEq); the element numbered first is chosen (lastKey) to start with.
        /// </summary>
        public static MyKeyboard Init_Chemistry(bool debug_this, perElement[] elements, int first)
        {
            string indent = sprintf("Chemistry_{0}: ", first);
            if (debug_this) MyDebug.DPrint(sprintf("Build {0}", indent));
            MyKeyboard kbrd = newListedKeyboard(indent, indent, 5, periodicKeySz);
            try
            {
                OnesEqSize = Sz(periodicKeySz, 3);
                MyXml blank = getXmlForEntity(Entity.Space);
                foreach (MyKey k in addKeyColumn_XML(indent, OnesEqSize, kbrd, act_blank, blank, blank, blank, blank, blank))
                    k.myKeySz_multiple = MyKey.eKeySz.e3;

                MyKey[,] grid = new MyKey[5, 18];
                MyTouches elementAct = new MyTouches(MyKey.periodicKey_Clicked, MyButton.Button_Down);
                foreach (perElement pe in elements)
                {
                    periodicCell(pe.num, out int row, out int col);
                    pe.key = grid[row, col] = new MyKey(indent, new MyXml(ML.mrow(ML.mi(pe.name))), periodicKeySz, elementAct);
                    pe.key._myBackgroundColor = pe.color;
                    pe.key._myBackgroundColor_2 = null;
                    pe.key.SetChildren_FontColor(indent, MyColors.Black);
                    if (pe.num == first) kbrd.lastKey = pe.key;
                }
                for (int row = 0; row < 5; row++)
                    for (int col = 0; col < 18; col++)
                        kbrd.AddToRow(indent, row, grid[row, col] ?? new MyKey(indent, blank, periodicKeySz, act_blank));
                kbrd.SetChildren_FontSize(indent, SysConst.kPeriodicTableKey_FontSize);
            }
            catch (Exception x)
            { DumpException(x); }
            return kbrd;
        }

        /// <summary>
        /// Replaces column 0 with the ones equations of key's element: its molar mass as the two
        /// fractions equal to one, as "1 mol = w g", and the element's symbol.
        /// </summary>
        public static void BuildPeriodicOnesEq(string indent, MyKey key, MyKeyboard kbrd)
        {
            perElement pe = (key == null) ? null : (PeriodicTableList.Find(p => p.key == key) ?? PeriodicTableList2.Find(p => p.key == key));
            if (pe == null || kbrd == null) return;
            if (APP.Debug_EqEditOnesEq) MyDebug.DPrint(sprintf("{0}{1} {2} {3}", indent, pe.num, pe.name, pe.atomicWt));
            current_PE = pe;
            removeFirstColsOfRows(indent, kbrd, kbrd.numRows, 1);
            MyXml g = new MyXml(ML.mrow(ML.mi("g") + ML.mi(pe.name)));
            MyXml mol = new MyXml(ML.mrow(ML.mi("mol") + ML.mi(pe.name)));
            string w = ML.mn(pe.atomicWt), one = ML.mn(1);
            string[] eqs = {
                makeOnesEquationFrac(w, g.ToString(), one, mol.ToString()),
                makeOnesEquationFrac(one, mol.ToString(), w, g.ToString()),
                OnesEquation(1, mol, pe.atomicWt, g),
                ML.mrow(ML.mi(pe.name)),
                null };
            for (int row = 0; row < kbrd.numRows && row < eqs.Length; row++)
            {
                bool has = eqs[row] != null;
                MyKey k = new MyKey(indent, has ? new MyXml(eqs[row]) : getXmlForEntity(Entity.Space), OnesEqSize, has ? act : act_blank, MyKey.eKeySz.e3);
                kbrd.InsertToRow(indent, row, k);
                if (has) SetupInsertEqColors(indent, k, SysConst.kConversion_FontSize);
            }
        }

        /// <summary>
        /// Elements 55-103, as Chem_AddElements: number, symbol, lightest natural (else longest
        /// lived) isotope's mass number, mass and abundance, standard atomic weight, colour.
        /// </summary>
        public static void Chem_AddElements2()
        {
            Chem_AddElement2(55, "Cs", 133, 132.90545f, 1.0000f, 132.9055f, kColor_3);
            Chem_AddElement2(56, "Ba", 130, 129.90632f, 0.0011f, 137.327f, kColor_4);
            Chem_AddElement2(57, "La", 138, 137.90711f, 0.0009f, 138.9055f, kColor_57);
            Chem_AddElement2(58, "Ce", 136, 135.90717f, 0.0019f, 140.116f, kColor_57);
            Chem_AddElement2(59, "Pr", 141, 140.90766f, 1.0000f, 140.9077f, kColor_57);
            Chem_AddElement2(60, "Nd", 142, 141.90773f, 0.2715f, 144.242f, kColor_57);
            Chem_AddElement2(61, "Pm", 145, 144.91276f, 0.0000f, 145f, kColor_57);
            Chem_AddElement2(62, "Sm", 144, 143.91201f, 0.0307f, 150.36f, kColor_57);
            Chem_AddElement2(63, "Eu", 151, 150.91986f, 0.4781f, 151.964f, kColor_57);
            Chem_AddElement2(64, "Gd", 152, 151.91980f, 0.0020f, 157.25f, kColor_57);
            Chem_AddElement2(65, "Tb", 159, 158.92535f, 1.0000f, 158.9254f, kColor_57);
            Chem_AddElement2(66, "Dy", 156, 155.92428f, 0.0006f, 162.500f, kColor_57);
            Chem_AddElement2(67, "Ho", 165, 164.93033f, 1.0000f, 164.9303f, kColor_57);
            Chem_AddElement2(68, "Er", 162, 161.92879f, 0.0014f, 167.259f, kColor_57);
            Chem_AddElement2(69, "Tm", 169, 168.93422f, 1.0000f, 168.9342f, kColor_57);
            Chem_AddElement2(70, "Yb", 168, 167.93389f, 0.0012f, 173.045f, kColor_57);
            Chem_AddElement2(71, "Lu", 175, 174.94078f, 0.9740f, 174.9668f, kColor_57);
            Chem_AddElement2(72, "Hf", 174, 173.94005f, 0.0016f, 178.49f, kColor_22);
            Chem_AddElement2(73, "Ta", 180, 179.94746f, 0.0001f, 180.9479f, kColor_22);
            Chem_AddElement2(74, "W ", 180, 179.94671f, 0.0012f, 183.84f, kColor_22);
            Chem_AddElement2(75, "Re", 185, 184.95296f, 0.3740f, 186.207f, kColor_22);
            Chem_AddElement2(76, "Os", 184, 183.95249f, 0.0002f, 190.23f, kColor_22);
            Chem_AddElement2(77, "Ir", 191, 190.96059f, 0.3730f, 192.217f, kColor_22);
            Chem_AddElement2(78, "Pt", 190, 189.95993f, 0.0001f, 195.084f, kColor_22);
            Chem_AddElement2(79, "Au", 197, 196.96657f, 1.0000f, 196.9666f, kColor_22);
            Chem_AddElement2(80, "Hg", 196, 195.96583f, 0.0015f, 200.592f, kColor_22);
            Chem_AddElement2(81, "Tl", 203, 202.97234f, 0.2952f, 204.38f, kColor_13);
            Chem_AddElement2(82, "Pb", 204, 203.97304f, 0.0140f, 207.2f, kColor_13);
            Chem_AddElement2(83, "Bi", 209, 208.98040f, 1.0000f, 208.9804f, kColor_13);
            Chem_AddElement2(84, "Po", 209, 208.98243f, 0.0000f, 209f, kColor_13);
            Chem_AddElement2(85, "At", 210, 209.98715f, 0.0000f, 210f, kColor_9);
            Chem_AddElement2(86, "Rn", 222, 222.01758f, 0.0000f, 222f, kColor_2);
            Chem_AddElement2(87, "Fr", 223, 223.01974f, 0.0000f, 223f, kColor_3);
            Chem_AddElement2(88, "Ra", 226, 226.02541f, 0.0000f, 226f, kColor_4);
            Chem_AddElement2(89, "Ac", 227, 227.02775f, 0.0000f, 227f, kColor_57);
            Chem_AddElement2(90, "Th", 232, 232.03806f, 1.0000f, 232.0377f, kColor_57);
            Chem_AddElement2(91, "Pa", 231, 231.03588f, 1.0000f, 231.0359f, kColor_57);
            Chem_AddElement2(92, "U ", 234, 234.04095f, 0.0001f, 238.0289f, kColor_57);
            Chem_AddElement2(93, "Np", 237, 237.04817f, 0.0000f, 237f, kColor_57);
            Chem_AddElement2(94, "Pu", 244, 244.06420f, 0.0000f, 244f, kColor_57);
            Chem_AddElement2(95, "Am", 243, 243.06138f, 0.0000f, 243f, kColor_57);
            Chem_AddElement2(96, "Cm", 247, 247.07035f, 0.0000f, 247f, kColor_57);
            Chem_AddElement2(97, "Bk", 247, 247.07031f, 0.0000f, 247f, kColor_57);
            Chem_AddElement2(98, "Cf", 251, 251.07959f, 0.0000f, 251f, kColor_57);
            Chem_AddElement2(99, "Es", 252, 252.08298f, 0.0000f, 252f, kColor_57);
            Chem_AddElement2(100, "Fm", 257, 257.09511f, 0.0000f, 257f, kColor_57);
            Chem_AddElement2(101, "Md", 258, 258.09843f, 0.0000f, 258f, kColor_57);
            Chem_AddElement2(102, "No", 259, 259.10103f, 0.0000f, 259f, kColor_57);
            Chem_AddElement2(103, "Lr", 262, 262.10961f, 0.0000f, 262f, kColor_57);
        }

        #endregion
    }
}
