using System.Collections.Generic;

namespace EqE_App
{
    public partial class MyKeyboard
    {
        /// <summary>
        /// Every keyboard built, in build order; MyKey.KybrdIdx_* and myWhich index it.
        /// </summary>
        public static List<MyKeyboard> List_Kybrds = new List<MyKeyboard>();
        /// <summary>The keyboard showing; -1 when none is.</summary>
        private static int __CurKybrd_Index = -1;
        private static int ___MaxKB_Width;
    }
}
