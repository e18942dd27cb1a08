using System.Text;
using System.Xml;

namespace EqE_App
{
    /// <summary>
    /// mroot: the index (a single space for a square root) in the column, the radicand (base1) to
    /// its right; the radical sign is drawn as lines on the column and the radicand.
    /// </summary>
    public class MyMroot : MyMathElement
    {
        public MyMroot(string indent, string ele_name, string radicand_xml, string index_xml, bool read_only, MyTouches act,
                       ref bool delete_me, out bool parenthesis_needed, bool debug_this = false)
            : base(indent, ele_name, null, null, null, index_xml, radicand_xml, read_only, act, debug_this)
        {
            string str = APP.isValid(index_xml) ? ML.getXml_InnerXml(indent, index_xml) : null;
            isSqrtRadical = (str == null || str.Equals(ML.kMRoot_Sqrt_raw));
            finishElement(indent, ref delete_me, out parenthesis_needed, debug_this, _radical, _super);

            // The radical sign: a tick down the index column (left of the radicand) rising to a bar
            // across the radicand's top. The lines are not part of the xml (getXml below).
            if (_radical != null && _VertStk != null)
            {
                int w = SysConst.kDef_Paren_LineWidth;
                MyColor c = MyColors.Black;
                _VertStk.Add_Shape(indent, new MyDrawnShape(indent, _VertStk, new MyPoint_Rel(0, 70), new MyPoint_Rel(50, 100), w, c));
                _VertStk.Add_Shape(indent, new MyDrawnShape(indent, _VertStk, new MyPoint_Rel(50, 100), new MyPoint_Rel(100, 0), w, c));
                _radical.Add_Shape(indent, new MyDrawnShape(indent, _radical, new MyPoint_Rel(0, 0), new MyPoint_Rel(100, 0), w, c));
            }
        }

        // the index column is drawn first, then the radicand
        public MyStack _radical { get { return _base1; } }

        public override void setScalingCursors(string indent)
        {
            setupCursorEtc(indent, "mroot", null, _super, _radical, null);
            _super?.SetKids_Super();
            // A square root's index is only the placeholder space: no cursor goes there.
            if (isSqrtRadical)
            {
                _super?.SetNoCursor_recur(indent);
            }
        }

        public override void getCursorOptions(string indent, MyBase _cur_cursor, out MyBase left, out MyBase right, out MyBase up, out MyBase down)
        {
            left = right = up = down = null;
            MyStack at = partHolding(_cur_cursor, _super, _radical);
            if (at == _radical && !isSqrtRadical) { left = up = lastIn(_super); }
            if (at == _super) { right = down = firstIn(_radical); }
        }

        public override bool xml2str(string indent, XmlNode xE, StringBuilder retSB, bool debug_this)
        {
            string radicand = childStr(indent, xE, 0);
            string index = childStr(indent, xE, 1);
            if (isSqrtRadical || index.Length == 0)
            {
                retSB.Append("sqrt(" + radicand + ")");
            }
            else
            {
                retSB.Append("(" + paren(radicand) + "^(1/" + paren(index) + "))");
            }
            return true;
        }

        public override string getXml(string indent, string attrs, bool no_color_pos = false, bool innerOnly = false, bool no_shapes = false)
        {
            if (isSqrtRadical)
            {
                string xml = partsXml(indent, attrs, no_color_pos, true, no_shapes, _radical) + ML.kMRoot_Sqrt_xml;
                return innerOnly ? xml : wrapXml(attrs, xml);
            }
            return partsXml(indent, attrs, no_color_pos, innerOnly, no_shapes, _radical, _super);
        }

        public override bool checkSel_WholeFunc(string indent) { return checkSel_WholeFunc_base(indent, _radical, _super); }
        public override bool checkDelete_WholeFunc(string indent) { return checkDelete_WholeFunc_base(indent, _radical, isSqrtRadical ? null : _super); }
    }
}
