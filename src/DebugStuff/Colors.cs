using EqE_App;

namespace DebugStuff
{
    /// <summary>
    /// State behind APP's colour buttons (APP.ColorFontLocked, ColorCellLocked, locked_LockButton,
    /// locked_ColorButton wrap these): whether a font or cell colour is locked for the next
    /// touches, and which lock and colour buttons show it.
    /// </summary>
    public static class Colors
    {
        public static bool ___ColorFontLocked;
        public static bool ___ColorCellLocked;
        public static MyView_Stk ___locked_LockButton;
        public static MyView_Stk ___locked_ColorButton;
    }
}
