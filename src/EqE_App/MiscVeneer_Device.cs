using CoreText;
using Foundation;
using DebugStuff;

namespace EqE_App
{
    /// <summary>
    /// The device side of the font tables: characters are measured with CoreText in the table's
    /// font at the table's size.
    /// </summary>
    public static class MiscVeneer_Device
    {
        /// <summary>
        /// Adds one FontSizeEntry per character of chars not yet in fte.SizeList: the advance
        /// width and the ascent plus descent, rounded up. A character that measures 0 is left out,
        /// so the lookup still sees it as "not measured".
        /// </summary>
        public static void Build_FontSizeTable(string indent, FontMgr.FontTypeEntry fte, string chars, bool debug_this)
        {
            var attr = new CTStringAttributes { Font = new CTFont(fte.Name, fte.table_fontSize) };
            foreach (char c in chars)
            {
                if (fte.SizeList.Exists(e => e.aChar == c)) continue;

                var runs = new CTLine(new NSAttributedString(c.ToString(), attr)).GetGlyphRuns();
                if (runs.Length == 0) continue;
                double width = runs[0].GetTypographicBounds(new NSRange(0, 0), out nfloat ascent, out nfloat descent, out _);
                int w = (int)System.Math.Ceiling(width), h = (int)System.Math.Ceiling((double)(ascent + descent));

                if (debug_this)
                    MyDebug.DPrint(Global.sprintf("{0}measured '{1}'  w:h {2}:{3}   {4}", indent, c, w, h, fte.Name));
                if (w != 0 && h != 0)
                    fte.SizeList.Add(new FontMgr.FontSizeEntry(c, w, h));
            }
        }
    }
}
