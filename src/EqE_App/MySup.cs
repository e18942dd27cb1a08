using System.Globalization;
using System.Text;
using System.Xml;

namespace EqE_App
{
    /// <summary>
    /// msup (and msup_nc): base with a superscript; the script column is superscript over an empty
    /// placeholder, which raises the superscript above the base line.
    /// </summary>
    public class MySup : MyMathElement
    {
        public MySup(string indent, string ele_name, string base_xml, string sup_xml, bool read_only, MyTouches act,
                     ref bool delete_me, out bool parenthesis_needed, bool no_cursor, bool debug_this = false)
            : base(indent, ele_name, base_xml, null, null, sup_xml, null, read_only, act, debug_this)
        {
            finishElement(indent, ref delete_me, out parenthesis_needed, debug_this, _base, _super);
            // msup_nc (sin^-1 on the keys) is one symbol: the cursor never goes inside it.
            if (no_cursor)
            {
                SetNoCursor_recur(indent);
            }
        }

        public override void setScalingCursors(string indent)
        {
            setupCursorEtc(indent, "msup", _empty, _super, _base, null);
            _super?.SetKids_Super();
            setupBaseColors(_base);
        }

        public override void getCursorOptions(string indent, MyBase _cur_cursor, out MyBase left, out MyBase right, out MyBase up, out MyBase down)
        {
            scriptCursorOptions(_cur_cursor, _super, null, out left, out right, out up, out down);
        }

        public override bool xml2str(string indent, XmlNode xE, StringBuilder retSB, bool debug_this)
        {
            // a signed number stays bare, so the key's sin^-1 reads as "(sin)^-1", the inverse
            string sup = childStr(indent, xE, 1);
            bool num = double.TryParse(sup, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
            retSB.Append(paren(childStr(indent, xE, 0)) + "^" + (num ? sup : paren(sup)));
            return true;
        }

        public override string getXml(string indent, string attrs, bool no_color_pos = false, bool innerOnly = false, bool no_shapes = false)
        {
            return partsXml(indent, attrs, no_color_pos, innerOnly, no_shapes, _base, _super);
        }

        public override bool checkSel_WholeFunc(string indent) { return checkSel_WholeFunc_base(indent, _base, _super); }
        public override bool checkDelete_WholeFunc(string indent) { return checkDelete_WholeFunc_base(indent, _base, _super); }

        public bool checkDelete_WholeFunc(string indent, MyBase i_what, out MyBase newBase)
        {
            return checkDelete_Script(indent, i_what, _base, _super, out newBase);
        }
    }
}
