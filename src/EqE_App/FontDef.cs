/*
 * Holds one node's font type and size plus an optional MyBase owner. When APP.Debug_ShowFontSize
 * is on, it logs creation and size changes with the owner and the object's hash, so separate
 * instances can be told apart.
 */
namespace EqE_App
{
    public class FontDef
    {
        public MyBase _myBase;

        eFontType ___fontType;
        int ___fontSize;

        public FontDef(int size, eFontType type = eFontType.Default, MyBase node = null)
        {
            _myBase = node;
            fontType = type;
            fontSize = size;

            if (APP.Debug_ShowFontSize)
                DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}  set fontScaler:  {1}   hash: {2}", Dynamics.NamedPtr(_myBase), fontSize, GetHashCode()));
        }

        public FontDef(FontDef fd)
        {
            // The copy gets its own type and size, but _myBase is the same reference, so both
            // objects name the same owner.
            _myBase = fd._myBase;
            fontType = fd.fontType;
            fontSize = fd.___fontSize;

            if (APP.Debug_ShowFontSize)
                DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}  set fontScaler:  new {1}   hash: {2}", Dynamics.NamedPtr(_myBase), fontSize, GetHashCode()));
        }

        public eFontType fontType
        {
            get
            {
                return ___fontType;
            }
            set
            {
                ___fontType = value;
            }
        }

        public int fontSize
        {
            get
            {
                return ___fontSize;
            }
            set
            {
                // Logs only real changes; setting the same size again is silent.
                if (___fontSize != value && APP.Debug_ShowFontSize)
                    DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}  set fontSize:  old '{1}'       new '{2}'", Dynamics.NamedPtr(_myBase), ___fontSize, value));

                ___fontSize = value;
            }
        }

        /// <summary>
        /// Declared without override, so it runs only when called through a FontDef-typed
        /// reference; a call through an object reference uses Object.ToString.
        /// </summary>
        public string ToString()
        {
            return DebugStuff.Global.sprintf("{0} {1} {2}     hash: {3}", fontSize, fontType, FontMgr.GetFont_Name(fontType), GetHashCode());
        }
    }
}
