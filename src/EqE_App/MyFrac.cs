/*
 * Builds an mfrac element whose numerator and denominator live in the base element's over and
 * under slots. The fraction bar is drawn once both parts exist. Cursor, selection, deletion and
 * XML work is handed to shared base helpers, with the parts always passed numerator first, then
 * denominator. The string form puts each part through paren and wraps the whole in parentheses.
 */
using System.Text;
using System.Xml;

using static DebugStuff.MyDebug;
using static DebugStuff.Global;

namespace EqE_App
{
    /// <summary>
    /// mfrac: numerator over denominator in the vertical stack, with the fraction bar drawn as a
    /// line across the middle of that stack.
    /// </summary>
    public class MyFrac : MyMathElement
    {
        public MyFrac(string indent, string ele_name, string numer_xml, string denom_xml, bool read_only, MyTouches act,
                      ref bool delete_me, out bool parenthesis_needed, bool debug_this = false)
            : base(indent, ele_name, null, denom_xml, null, numer_xml, null, read_only, act, debug_this)
        {
            finishElement(indent, ref delete_me, out parenthesis_needed, debug_this, _numer, _denom);
            // Overrides whatever finishElement reported: a fraction always asks its caller for
            // parentheses.
            parenthesis_needed = true;
            // The bar is added only when the vertical stack holds exactly two entries, so a
            // fraction missing a part gets no bar.
            if (_VertStk != null && _VertStk.Count == 2)
            {
                setBar(indent);
            }
        }

        protected virtual void setBar(string indent)
        {
            // Relative points run from 0 to 100 across the stack, so y = 50 puts the line at half
            // the stack's height, spanning its full width.
            _VertStk.Add_Shape(indent, new MyDrawnShape(indent, _VertStk, new MyPoint_Rel(0, 50), new MyPoint_Rel(100, 50),
                                                        SysConst.kDef_Paren_LineWidth, MyColors.Black));
        }

        /// <summary>
        /// The numerator is kept in the base class's over slot and the denominator in its under
        /// slot, matching the order in which the constructor hands the XML to the base.
        /// </summary>
        public MyStack _numer { get { return _over; } set { _over = value; } }
        public MyStack _denom { get { return _under; } set { _under = value; } }

        public bool isNumer_One(string indent) { return _numer != null && _numer.Math_isEqual_1(indent); }
        public bool isDenom_One(string indent) { return _denom != null && _denom.Math_isEqual_1(indent); }
        /// <summary>
        /// A missing denominator counts as empty, while the equal-to-one tests are false on null.
        /// </summary>
        public bool isDenom_Empty(string indent) { return _denom == null || _denom.isEmpty; }
        public bool isOneOverOne(string indent) { return isNumer_One(indent) && isDenom_One(indent); }

        public override void setScalingCursors(string indent)
        {
            setupCursorEtc(indent, _myXmlElement, null, _numer, null, _denom);
            _numer?.SetKids_Fraction(indent);
            _denom?.SetKids_Fraction(indent);
        }

        public override void getCursorOptions(string indent, MyBase _cur_cursor, out MyBase left, out MyBase right, out MyBase up, out MyBase down)
        {
            columnCursorOptions(_cur_cursor, out left, out right, out up, out down, _numer, _denom);
        }

        public override bool xml2str(string indent, XmlNode xE, StringBuilder retSB, bool debug_this)
        {
            // Child 0 is the numerator and child 1 the denominator, so a over b yields "(" +
            // paren(a) + "/" + paren(b) + ")".
            retSB.Append("(" + paren(childStr(indent, xE, 0)) + "/" + paren(childStr(indent, xE, 1)) + ")");
            return true;
        }

        public override string getXml(string indent, string attrs, bool no_color_pos = false, bool innerOnly = false, bool no_shapes = false)
        {
            return partsXml(indent, attrs, no_color_pos, innerOnly, no_shapes, _numer, _denom);
        }

        public override bool checkSel_WholeFunc(string indent) { return checkSel_WholeFunc_base(indent, _numer, _denom); }
        public override bool checkDelete_WholeFunc(string indent) { return checkDelete_WholeFunc_base(indent, _numer, _denom); }

        /// <summary>
        /// Emptying the denominator leaves the numerator in the fraction's place.
        /// </summary>
        public bool checkDelete_WholeFunc(string indent, MyBase i_what, out MyBase newBase)
        {
            return checkDelete_Script(indent, i_what, _numer, _denom, out newBase);
        }
    }
}
