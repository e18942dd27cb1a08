using System;

using DebugStuff;

using static DebugStuff.MyDebug;
using static DebugStuff.Global;

namespace EqE_App
{
    /// <summary>
    /// A key of an on-screen keyboard: a button showing its xml, sized as a multiple of the
    /// keyboard's key width. The statics are the keyboards' places in MyKeyboard.List_Kybrds
    /// (set as each keyboard is built, -1 until then) and the actions of the keys that are not
    /// plain characters: navigation, editing keys, keyboard switching, and the keys that rebuild
    /// part of their keyboard (trig, calculus, periodic table).
    /// </summary>
    public partial class MyKey : MyButton
    {
        /// <summary>
        /// Key width in key units: e0p25 is a quarter key, e1p5 one and a half keys, e3 three.
        /// </summary>
        public enum eKeySz { e0p25, e1, e1p15, e1p5, e1p75, e2, e3 }

        public eKeySz myKeySz_multiple = eKeySz.e1;
        /// <summary>
        /// The font size last given to the key's children (SetChildren_FontSize records it).
        /// </summary>
        public int myChildrenFontSize;

        public MyKey(string indent, MyXml xml, MyRectangle sz, MyTouches act, eKeySz keySz = eKeySz.e1)
            : base(indent + "Key: ", xml, "Key_", sz, act)
        {
            myType.SetBit(bClassType.myKey);
            myKeySz_multiple = keySz;
            if (MySettings.Key_BackColor != null)
            {
                _myBackgroundColor = MySettings.Key_BackColor;
            }
            if (MySettings.Key_FontColor != null)
            {
                SetChildren_FontColor(indent, MySettings.Key_FontColor);
            }
            if (APP.Debug_Keyboards) DPrint(sprintf("{0}{1}  {2}", indent, namedPtr, keySz));
        }

        public static float getMultiple(eKeySz sz)
        {
            switch (sz)
            {
                case eKeySz.e0p25: return 0.25f;
                case eKeySz.e1p15: return 1.15f;
                case eKeySz.e1p5: return 1.5f;
                case eKeySz.e1p75: return 1.75f;
                case eKeySz.e2: return 2f;
                case eKeySz.e3: return 3f;
            }
            return 1f;
        }

        /// <summary>
        /// The key's width in key units; index counts the keys measured.
        /// </summary>
        public void getSizeFromMultiple(string indent, out float multiple, ref int index)
        {
            multiple = getMultiple(myKeySz_multiple);
            index++;
        }

        /// <summary>
        /// The key's width for a key size: its multiple of the size plus the margins it spans, as
        /// MyKeyboard.kSz2 (one margin) or kSz3 (two margins).
        /// </summary>
        public int getSizeFromMultiple(string indent, int key_size)
        {
            float m = getMultiple(myKeySz_multiple);
            int margins = Math.Max(0, (int)Math.Ceiling(m) - 1);
            return (int)(m * key_size) + margins * SysConst.kDefLayout_Key_Margin_X;
        }

        #region keyboard indices

        public static int KybrdIdx_qwerty = -1, KybrdIdx_QWERTY = -1, KybrdIdx_qwerty_TB = -1, KybrdIdx_QWERTY_TB = -1, KybrdIdx_symbols_TB = -1;
        public static int KybrdIdx_Sym = -1, KybrdIdx_SymSimple = -1, KybrdIdx_SetEquality = -1, KybrdIdx_Greek = -1, KybrdIdx_Greek1 = -1;
        public static int KybrdIdx_Trig = -1, KybrdIdx_Calc = -1, KybrdIdx_Matrix = -1, KybrdIdx_Arrow = -1, KybrdIdx_Predictive = -1;
        public static int KybrdIdx_Chem = -1, KybrdIdx_Chem2 = -1, KybrdIdx_Phys_0 = -1, KybrdIdx_Phys_1 = -1;
        public static int KybrdIdx_Conv_0 = -1, KybrdIdx_Conv_1 = -1, KybrdIdx_Units_1 = -1;
        public static int KybrdIdx_UnitsMetric = -1, KybrdIdx_UnitsMetricVolume = -1, KybrdIdx_UnitsStandardVolume = -1;
        public static int KybrdIdx_NavOnly = -1, KybrdIdx_NavOnly1 = -1;

        public static int numKeyboards { get { return MyKeyboard.List_Kybrds.Count; } }

        #endregion
    }
}
