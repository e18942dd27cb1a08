using System;

namespace EqE_App
{
    public static partial class ML
    {
        /// <summary>
        /// One entity: the name written in the markup as "@@name;" and the Unicode text drawn for
        /// it. Icons (buttons, keys) are drawn from their code point like any other glyph and are
        /// sized as a square of the bitmap font size; colour entities also carry their colour.
        /// </summary>
        public class EntityPair
        {
            public string _name;
            public string _ucode;
            public MyColor _color = MyColors.Black;
            public MyColor _color2 = MyColors.Black;
            public bool _isIcon;
            public int font_cols;
            public int font_rows;

            // line and bit pictures; the entity table has none, so glyphs are drawn as text
            public int[,] _lineAry_new = null;
            public int[,] _lineAry2_new = null;
            public MyImgBits[] _imgBitsAry = null;

            public EntityPair(string name, string ucode, bool isIcon = false, MyColor color = null)
            {
                _name = name;
                _ucode = ucode;
                _isIcon = isIcon;
                if (color != null) { _color = color; _color2 = color; }
                // a glyph is about 3/5 as wide as it is high; an icon at least square, a word wider
                int w1 = SysConst.kDef_Bitmap_FontSize * 3 / 5;
                font_cols = Math.Max(isIcon ? SysConst.kDef_Bitmap_FontSize : w1, w1 * (ucode?.Length ?? 1));
                font_rows = SysConst.kDef_Bitmap_FontSize;
            }

            /// <summary>
            /// A copy drawn in another colour; the name and code point stay the same.
            /// </summary>
            public static EntityPair makeEntityCopy(EntityPair ent, MyColor color)
            {
                EntityPair copy = new EntityPair(ent._name, ent._ucode, ent._isIcon, color);
                copy.font_cols = ent.font_cols;
                copy.font_rows = ent.font_rows;
                return copy;
            }

            public string getName() { return _name; }
            /// <summary>
            /// The markup form, for example "@@EmptyBox;".
            /// </summary>
            public string getEntity() { return TMA_Cloud.CloudML.kAmpsandReplacement + _name + ";"; }
            public string getUCode() { return _ucode; }
            /// <summary>
            /// The text shown for the entity: its code point, or its name when it has none.
            /// </summary>
            public string getStr() { return !string.IsNullOrEmpty(_ucode) ? _ucode : _name; }
            public MyColor getColor() { return _color; }
            public string namedPtr => "Ent_" + _name;

            public bool getIsIcon() { return _isIcon; }
            /// <summary>
            /// Characters are font entities: measured and drawn in the node font, sized at the
            /// bitmap font size like the icons.
            /// </summary>
            public bool getIsFont() { return !_isIcon; }
            public bool getIsImage() { return _imgBitsAry != null; }
            public ulong[,] getFontUintAry(eFontType ft) { return null; }
            public object getBitmap(MyColor color, eFontType ft)
            {
                return MyBase.buildFontBitMap("", getFontUintAry(ft), font_cols, font_rows, color, _name, _ucode);
            }
            public int getRows() { return font_rows; }
            public int getCols() { return font_cols; }
            public void getMySize(string indent, out int width, out int height)
            {
                MyRectangle r = getIsFont() ? FontMgr.GetString_Size(indent, _ucode, new FontDef(SysConst.kDef_Bitmap_FontSize, eFontType.Node_Default)) : null;
                width = r?.Width ?? font_cols; height = r?.Height ?? font_rows;
            }

            public override string ToString() { return getEntity(); }
        }
    }
}
