/*
 * Builds and serves an msubsup node, holding base, subscript and superscript in _base, _sub and
 * _super, with _mid given to setupCursorEtc as the placeholder between the two scripts. The
 * constructor sets all three parts through MyMathElement and then calls finishElement with them.
 * Each override passes those parts on to shared MyMathElement helpers.
 */
using System.Text;
using System.Xml;

namespace EqE_App
{
    /// <summary>
    /// msubsup: base with a column of superscript, empty placeholder and subscript.
    /// </summary>
    public class MySubSup : MyMathElement
    {
        public MySubSup(string indent, string ele_name, string base_xml, string sub_xml, string sup_xml, bool read_only, MyTouches act,
                        ref bool delete_me, out bool parenthesis_needed, bool debug_this = false)
            : base(indent, ele_name, base_xml, sub_xml, null, sup_xml, null, read_only, act, debug_this)
        {
            finishElement(indent, ref delete_me, out parenthesis_needed, debug_this, _base, _sub, _super);
        }

        public override void setScalingCursors(string indent)
        {
            setupCursorEtc(indent, "msubsup", _mid, _super, _base, _sub);
            _super?.SetKids_Super();
            _sub?.SetKids_Sub();
            setupBaseColors(_base);
        }

        public override void getCursorOptions(string indent, MyBase _cur_cursor, out MyBase left, out MyBase right, out MyBase up, out MyBase down)
        {
            scriptCursorOptions(_cur_cursor, _super, _sub, out left, out right, out up, out down);
        }

        public override bool xml2str(string indent, XmlNode xE, StringBuilder retSB, bool debug_this)
        {
            // Children come in MathML order: base, subscript, superscript. So x_1^2 gives
            // paren("x1") + "^" + paren("2"); base and subscript read as one name, which is then
            // raised.
            retSB.Append(paren(childStr(indent, xE, 0) + childStr(indent, xE, 1)) + "^" + paren(childStr(indent, xE, 2)));
            return true;
        }

        public override string getXml(string indent, string attrs, bool no_color_pos = false, bool innerOnly = false, bool no_shapes = false)
        {
            // The same base, subscript, superscript order that xml2str expects at indexes 0, 1, 2.
            return partsXml(indent, attrs, no_color_pos, innerOnly, no_shapes, _base, _sub, _super);
        }

        public override bool checkSel_WholeFunc(string indent) { return checkSel_WholeFunc_base(indent, _base, _sub, _super); }
        public override bool checkDelete_WholeFunc(string indent) { return checkDelete_WholeFunc_base(indent, _base, _sub, _super); }
    }
}
