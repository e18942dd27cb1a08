/*
 * Builds and serves an msub node. The constructor passes the base and subscript markup to
 * MyMathElement and finishes the element; each override then hands the _base and _sub pair to a
 * shared MyMathElement helper for cursor setup, cursor moves, text, markup and whole-function
 * checks. setupCursorEtc gets _empty in the slot MySubSup fills with _mid, and null where a
 * superscript would go.
 */
using System.Text;
using System.Xml;

namespace EqE_App
{
    /// <summary>
    /// msub: base with a subscript; the script column is an empty placeholder over the subscript,
    /// which lowers the subscript below the base line.
    /// </summary>
    public class MySub : MyMathElement
    {
        public MySub(string indent, string ele_name, string base_xml, string sub_xml, bool read_only, MyTouches act,
                     ref bool delete_me, out bool parenthesis_needed, bool debug_this = false)
            : base(indent, ele_name, base_xml, sub_xml, null, null, null, read_only, act, debug_this)
        {
            // finishElement sees only _base and _sub; it may change delete_me and must set
            // parenthesis_needed for the caller.
            finishElement(indent, ref delete_me, out parenthesis_needed, debug_this, _base, _sub);
        }

        public override void setScalingCursors(string indent)
        {
            setupCursorEtc(indent, "msub", _empty, null, _base, _sub);
            _sub?.SetKids_Sub();
            setupBaseColors(_base);
        }

        public override void getCursorOptions(string indent, MyBase _cur_cursor, out MyBase left, out MyBase right, out MyBase up, out MyBase down)
        {
            scriptCursorOptions(_cur_cursor, null, _sub, out left, out right, out up, out down);
        }

        /// <summary>
        /// x_1 reads as the one name "x1".
        /// </summary>
        public override bool xml2str(string indent, XmlNode xE, StringBuilder retSB, bool debug_this)
        {
            // Child 0 is the base and child 1 the subscript, joined bare with no paren, unlike
            // MySubSup.
            retSB.Append(childStr(indent, xE, 0) + childStr(indent, xE, 1));
            return true;
        }

        public override string getXml(string indent, string attrs, bool no_color_pos = false, bool innerOnly = false, bool no_shapes = false)
        {
            // Base then subscript, the MathML child order that childStr reads back in xml2str.
            return partsXml(indent, attrs, no_color_pos, innerOnly, no_shapes, _base, _sub);
        }

        public override bool checkSel_WholeFunc(string indent) { return checkSel_WholeFunc_base(indent, _base, _sub); }
        public override bool checkDelete_WholeFunc(string indent) { return checkDelete_WholeFunc_base(indent, _base, _sub); }

        public bool checkDelete_WholeFunc(string indent, MyBase i_what, out MyBase newBase)
        {
            // This overload passes the chosen part and the base/sub pair to checkDelete_Script,
            // which sets newBase.
            return checkDelete_Script(indent, i_what, _base, _sub, out newBase);
        }
    }
}
