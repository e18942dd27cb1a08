/*
 * Measures text in pixels using per-font tables of character widths and heights. Init registers
 * one FontTypeEntry per font type, and each entry adds itself to the shared static FontType_List;
 * BuildAllFontTables runs Init only on its first call. GetString_Size finds the entry for a
 * FontDef's type, adds up character widths and keeps the tallest height. Characters missing from
 * the entry's SizeList are measured in through MiscVeneer_Device, and the total is scaled from the
 * table's font size to the requested one. new_GetString_Size takes each character's size from ML
 * entity pairs instead, and then applies the same scaling.
 */
using DebugStuff;
using System;
using System.Linq;

namespace EqE_App
{
    public class FontMgr
    {
        /// <summary>
        /// Guard for BuildAllFontTables, cleared on the first call so Init runs once. Calling Init
        /// directly bypasses it and appends a second set of entries, and Get_FontTypeEntry only
        /// ever finds the first of those.
        /// </summary>
        static bool doOnce = true;
        /// <summary>
        /// One registered font: its type key, its font name, the size its cached measurements were
        /// taken at, and the character sizes that GetString_Size adds to on demand.
        /// </summary>
        public class FontTypeEntry
        {
            public eFontType fontType;
            public string Name;
            /// <summary>
            /// Size the cached widths and heights belong to. GetString_Size divides the requested
            /// size by this to scale its results, e.g. 30 / 20 = 1.5.
            /// </summary>
            public int table_fontSize;
            public MyArrayList<FontSizeEntry> SizeList;

            /// <summary>
            /// The constructor registers the entry in FontType_List, so creating it is enough to
            /// make Get_FontTypeEntry find it. Its SizeList is named after the font.
            /// </summary>
            public FontTypeEntry(eFontType type, string name, int size = 20)
            {
                fontType = type;
                Name = name;
                table_fontSize = size;
                SizeList = new MyArrayList<FontSizeEntry>(name);
                FontType_List.Add(this);
            }
        }

        /// <summary>
        /// Cached measurement of one character at the owning entry's table_fontSize.
        /// </summary>
        public class FontSizeEntry
        {
            public char aChar;
            public int Width;
            public int Height;

            public FontSizeEntry(char c, int w, int h)
            {
                aChar = c;
                Width = w;
                Height = h;

                // A zero dimension would look like a missing character to GetChar_Size, so it is
                // asserted against here; the values are stored either way.
                if (0 == w || 0 == h)
                {
                    MyDebug.DoAssert(0 != w && 0 != h, "Must have valid size here");
                }
            }
        }

        public static void BuildAllFontTables()
        {
            if (doOnce == true)
            {
                doOnce = false;
                Init();
            }
        }

        /// <summary>
        /// Shared registry filled by the FontTypeEntry constructor and searched in insertion order.
        /// </summary>
        public static MyArrayList<FontTypeEntry> FontType_List = new();
        /// <summary>
        /// Registers three font types, each at table size 20. The two Calibri entries share a name
        /// but keep separate SizeLists.
        /// </summary>
        public static void Init()
        {
            new FontTypeEntry(eFontType.Default,        "Calibri", 20);
            new FontTypeEntry(eFontType.Node_Default,   "Calibri", 20);
            new FontTypeEntry(eFontType.Node_Italic,    "Calibri-Italic", 20);
        }

        /// <summary>
        /// Linear search that returns the first entry whose type matches, or null. NoChange (a node
        /// read from xml keeps its font) measures with the node font.
        /// </summary>
        public static FontTypeEntry Get_FontTypeEntry(eFontType type)
        {
            if (type == eFontType.NoChange) type = eFontType.Node_Default;
            int Max_Count = FontType_List.Count;
            for (int i = 0; i < Max_Count; i++)
            {
                FontTypeEntry fte = FontType_List.AtIndex(i);
                if (fte.fontType == type)
                {
                    return fte;
                }
            }
            // Null when the type was never registered, e.g. before BuildAllFontTables has run.
            // GetFont_List and GetFont_Name pass that null on to their callers.
            return null;
        }

        public static MyArrayList<FontSizeEntry> GetFont_List(eFontType type)
        {
            FontTypeEntry fte = Get_FontTypeEntry(type);
            if (null != fte)
                return fte.SizeList;
            else
                return null;
        }

        public static string GetFont_Name(eFontType type)
        {
            FontTypeEntry fte = Get_FontTypeEntry(type);
            if (null != fte)
                return fte.Name;
            else
                return null;
        }

        /// <summary>
        /// Linear scan of list for c. Returns a rectangle at the origin with the stored width and
        /// height, or 0 by 0 when c is absent, which GetString_Size takes as the cue to measure the
        /// character.
        /// </summary>
        private static MyRectangle GetChar_Size(string indent, char c, MyArrayList<FontSizeEntry> list)
        {
            int Max_Count = list.Count;
            int width = 0;
            int height = 0;

            if (APP.Debug_ShowFontSize == true)
            {
                MyDebug.DPrint_whereFrom(Global.sprintf("{0}table: '{1}'  '{2}'  ",
                                                        indent,
                                                        Global.getUcode_str(c.ToString()),
                                                        c.ToString()));
            }

            for (int i=0; i< Max_Count; i++)
            {
                FontSizeEntry fse = list.AtIndex(i);
                if( fse.aChar == c)
                {
                    width = fse.Width;
                    height = fse.Height;

                    // The empty-box entity is widened by a quarter, e.g. a stored width of 12
                    // becomes 15; the height is unchanged.
                    if (c.ToString() == Entity.EmptyBox.getUCode())
                    {
                        width = (int)(1.25f * width);
                    }

                    if (APP.Debug_ShowFontSize == true)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}found  '{1}'    w:h  {2}:{3}      {4}",
                                                      indent,
                                                      c,
                                                      width, height, list.Name));
                    }

                    // Stops at the first match, so a later duplicate of the same character in the
                    // list is never read.
                    break;
                }
            }

            MyRectangle rr = new MyRectangle(0, 0, width, height);
            return rr;
        }


        /// <summary>
        /// Sums character widths and keeps the largest character height, then scales by requested
        /// size over table size. Returns null for a string APP.isValid rejects, and that early
        /// return also skips the phone widening.
        /// </summary>
        public static MyRectangle GetString_Size(string indent, string str, FontDef font)
        {
            int width = 0;
            int height = 0;

            try
            {
                if (false == APP.isValid(str))
                {
                    return null;
                }

                // Any exception goes to the catch, including one from a null entry for an
                // unregistered type. The catch logs it, and the method returns whatever width and
                // height had been reached.
                FontTypeEntry fte = Get_FontTypeEntry(font.fontType);


                // A zero size is replaced in the FontDef with the node default before the scale
                // factor is computed, so the result is not scaled down to nothing.
                if (font.fontSize == 0)
                {
                    font.fontSize = SysConst.kDef_Node_FontSize;
                }

                MyDebug.DoAssert(0 != font.fontSize, "MUST have valid fontsize here");


                for (int i = 0; i < str.Length; i++)
                {
                    char one = str[i];
                    // Newlines add neither width nor height, so a multi-line string is measured as
                    // if its lines were joined.
                    if ((str[i] != '\n'))
                    {
                        MyRectangle rr = GetChar_Size(indent, one, fte.SizeList);

                        if (APP.Debug_ShowFontSize == true)
                        {
                            string char_str = ML.getEntityFor_UCode(one.ToString());
                            char_str = char_str.TrimEnd(';');
                            if (char_str == "")
                                char_str = one.ToString();

                            MyDebug.DPrint(Global.sprintf("{0}font_size: {1}         '{2}'   char size: {3}",
                                                          indent, font.fontSize, char_str, rr.ToSize().ToString()));
                        }

                        // A zero dimension means the character is not cached yet. It is measured
                        // into fte's SizeList and looked up again, so later calls find it. The
                        // invisible-times character instead gets a fixed rectangle from 2f and 20f
                        // and is never measured.
                        if (0 == rr.Width || 0 == rr.Height)
                        {
                            if (one.ToString() != Entity.InvisibleTimes.getUCode())
                            {
                                MiscVeneer_Device.Build_FontSizeTable(indent, fte, one.ToString(), false);
                                rr = GetChar_Size(indent, one, fte.SizeList);
                            }
                            else
                            {
                                rr = new MyRectangle(2f, 20f);
                            }
                        }

                        // If the retry still finds nothing, 15 is used for the missing dimension
                        // so the character still takes up space.
                        if (0 == rr.Width)
                            rr.Width = 15;
                        if (0 == rr.Height)
                            rr.Height = 15;

                        MyDebug.DoAssert(0 != rr.Width && 0 != rr.Height, "MUST have char defined here: '" + one + "'");
                        width += rr.Width;
                        // Characters sit side by side, so widths add and the height is the tallest
                        // character's height.
                        height = Math.Max(height, rr.Height);
                    }
                }

                // Example: table size 20, requested size 30, summed width 100 and height 22 give a
                // multiplier of 1.5, width 150 and height 33. Truncation can give 0 at tiny sizes,
                // so both values are then raised to 1.
                if (fte.table_fontSize != font.fontSize)
                {
                    float multiplier = (float)font.fontSize / (float)fte.table_fontSize;

                    width = (int)(width * multiplier);
                    height = (int)(height * multiplier);

                    if (0 == width)
                        width = 1;
                    if (0 == height)
                        height = 1;

                    if (APP.Debug_ShowFontSize == true)
                    {
                        string display_str = ML.getEntityFor_UCode(str);
                        display_str = display_str.TrimEnd(';');
                        if (display_str == "")
                            display_str = str;

                        MyDebug.DPrint(Global.sprintf("{0}{1}    adjust for different font size: {2} vs. {3}      {4}    w:h {5}:{6}",
                                                      indent, display_str, font.fontSize, fte.table_fontSize, multiplier, width, height));

                    }
                }

                if (APP.Debug_ShowFontSize == true)
                {
                    string display_str = ML.getEntityFor_UCode(str);
                    display_str = display_str.TrimEnd(';');
                    if (display_str != "")
                        str = display_str;

                    MyDebug.DPrint(Global.sprintf("{0}{1}            Size: {2}:{3}     {4}",
                                                  indent,
                                                  str,
                                                  width, height, GetFont_List(font.fontType).Name));
                }

                MyDebug.DoAssert(0 != width && 0 != height, "MUST have char defined here: '" + str + "'");

            }
            catch (Exception x)
            {
                Global.DumpException(x);
            }

            // The phone widening is applied after scaling, e.g. a width of 150 becomes 180.
            if (APP.isPhone == true)
            {
                // DES: we need some sizing relief for the string length and it seems to render ok
                width = (int)(width * 1.2f);
            }

            MyRectangle rr1 = new MyRectangle(0, 0, width, height);
            return rr1;
        }

        /// <summary>
        /// Uses the same scaling, clamping and phone widening as GetString_Size. Each character's
        /// size, however, comes from its ML entity pair's font_cols and font_rows, so no table is
        /// built, and fte is used only for its table_fontSize. There is no APP.isValid check here.
        /// </summary>
        public static MyRectangle new_GetString_Size(string indent, string str, FontDef font)
 		{
			int width = 0;
			int height = 0;

			try
			{
				FontTypeEntry fte = Get_FontTypeEntry(font.fontType);


                if (font.fontSize == 0)
                {
                    font.fontSize = SysConst.kDef_Node_FontSize;
                }

                MyDebug.DoAssert(0 != font.fontSize, "MUST have valid fontsize here");

				int tempHeight = 0;
				for (int i = 0; i < str.Length; i++) 
				{
					char one = str[i];
					if ((str[i] != '\n'))
					{
						ML.EntityPair pr = ML.getEntityPair_UCode(one.ToString());

						int local_width = pr.font_cols;
						int local_height = pr.font_rows;

						width += local_width;
						// Width is summed and height kept as the maximum, the same way
						// GetString_Size does it.
						tempHeight = Math.Max(local_height, tempHeight);
					}
				}
				height = tempHeight;


				if (fte.table_fontSize != font.fontSize)
				{
					float multiplier = (float)font.fontSize / (float)fte.table_fontSize;

					width = (int)(width * multiplier);
					height = (int)(height * multiplier); 

                    if (0 == width)
                        width = 1;
                    if (0 == height)
                        height = 1;

                    if (APP.Debug_ShowFontSize == true)
					{
						string display_str = ML.getEntityFor_UCode(str);
						display_str = display_str.TrimEnd(';');
						if (display_str == "")
							display_str = str;

						MyDebug.DPrint(Global.sprintf("{0}{1}    adjust for different font size: {2} vs. {3}      {4}    w:h {5}:{6}",
													  indent, display_str, font.fontSize, fte.table_fontSize, multiplier, width, height));

					}
				}

				if (APP.Debug_ShowFontSize == true)
				{
					string display_str = ML.getEntityFor_UCode(str);
					display_str = display_str.TrimEnd(';');
					if (display_str != "")
						str = display_str;

					MyDebug.DPrint(Global.sprintf("{0}{1}            Size: {2}:{3}     {4}",
												  indent,
												  str,
												  width, height, GetFont_List(font.fontType).Name));
				}

				MyDebug.DoAssert(0 != width && 0 != height, "MUST have char defined here: '" + str + "'");

			}
			catch (Exception x)
			{
				Global.DumpException(x);
			}

			if( APP.isPhone == true)
			{
				// DES: we need some sizing relief for the string length and it seems to render ok
				width = (int)(width * 1.2f);
			}

			MyRectangle rr1 = new MyRectangle(0, 0, width, height);
			return rr1;
		}

		/// <summary>
		/// Builds a new list of fixed font names on each call, so a caller can change the result
		/// without affecting later calls.
		/// </summary>
		public static MyArrayList<string> GetWindowsFontNames()
        {
            MyArrayList<string> outList = new()
            {
                "AcadEref",
                "Agency FB",
                "Algerian",
                "AmdtSymbols",
                "Arial",
                "Arial Black",
                "Arial Narrow",
                "Arial Rounded MT Bold"
            };
            return outList;

        }
    }
}
