/*
 * Holds shared, read-only colour instances built once as static fields. Each gets a name, trimmed
 * by MyColor, and RGB channels, with alpha left at MyColor's default of 255 unless given. MyColor
 * compares by channels, so a colour built elsewhere with the same values equals the matching field
 * here.
 */
namespace EqE_App
{
    /// <summary>
    /// Named colours (web colour values), plus a few the program names for its own uses.
    /// </summary>
    public static class MyColors
    {
        /// <summary>
        /// The only entry with alpha 0, so it draws nothing whatever its RGB values.
        /// </summary>
        public static readonly MyColor Clear = new MyColor("Clear", 0, 0, 0, 0);
        public static readonly MyColor Black = new MyColor("Black", 0, 0, 0);
        public static readonly MyColor White = new MyColor("White", 255, 255, 255);
        public static readonly MyColor Red = new MyColor("Red", 255, 0, 0);
        /// <summary>
        /// Half-intensity green, as in the web list, darker than Lawngreen below.
        /// </summary>
        public static readonly MyColor Green = new MyColor("Green", 0, 128, 0);
        public static readonly MyColor Blue = new MyColor("Blue", 0, 0, 255);
        public static readonly MyColor Yellow = new MyColor("Yellow", 255, 255, 0);
        public static readonly MyColor Orange = new MyColor("Orange", 255, 165, 0);
        public static readonly MyColor Purple = new MyColor("Purple", 128, 0, 128);
        public static readonly MyColor Gray = new MyColor("Gray", 128, 128, 128);
        /// <summary>
        /// In the web values DarkGray (169) is lighter than Gray (128).
        /// </summary>
        public static readonly MyColor DarkGray = new MyColor("DarkGray", 169, 169, 169);
        public static readonly MyColor LightGrey = new MyColor("LightGrey", 211, 211, 211);
        /// <summary>
        /// A lighter grey than LightGrey, 230 against 211 per channel.
        /// </summary>
        public static readonly MyColor LightGrey_2 = new MyColor("LightGrey_2", 230, 230, 230);
        public static readonly MyColor DarkSlateGray = new MyColor("DarkSlateGray", 47, 79, 79);
        public static readonly MyColor DarkBlue = new MyColor("DarkBlue", 0, 0, 139);
        public static readonly MyColor DarkRed = new MyColor("DarkRed", 139, 0, 0);
        public static readonly MyColor DarkGreen = new MyColor("DarkGreen", 0, 100, 0);
        public static readonly MyColor DarkOrange = new MyColor("DarkOrange", 255, 140, 0);
        /// <summary>
        /// A name outside the web list: yellow with red and green at 204 instead of 255.
        /// </summary>
        public static readonly MyColor DarkYellow = new MyColor("DarkYellow", 204, 204, 0);
        public static readonly MyColor IndianRed = new MyColor("IndianRed", 205, 92, 92);
        public static readonly MyColor Lawngreen = new MyColor("Lawngreen", 124, 252, 0);
        public static readonly MyColor GhostWhite = new MyColor("GhostWhite", 248, 248, 255);
        public static readonly MyColor GhostWhite1 = new MyColor("GhostWhite1", 235, 235, 250);
        /// <summary>Fill of a note shape: a pale yellow.</summary>
        public static readonly MyColor NoteShapeColor = new MyColor("NoteShapeColor", 255, 250, 205);
        /// <summary>Highlight behind a connected (shared) item, as SysConst.kDef_Connected_BackColor.</summary>
        public static readonly MyColor ConnectedBack = new MyColor("ConnectedBack", 200, 240, 200);
    }
}
