using System.Text;
using System.Xml;

namespace EqE_App
{
    /// <summary>
    /// mstacked: one part over another as in a fraction, but without the bar (binomials, stacked
    /// limits).
    /// </summary>
    public class MyStacked : MyFrac
    {
        public MyStacked(string indent, string ele_name, string numer_xml, string denom_xml, bool read_only, MyTouches act,
                         ref bool delete_me, out bool parenthesis_needed, bool debug_this = false)
            : base(indent, ele_name, numer_xml, denom_xml, read_only, act, ref delete_me, out parenthesis_needed, debug_this)
        {
        }

        protected override void setBar(string indent)
        {
        }

        public override bool xml2str(string indent, XmlNode xE, StringBuilder retSB, bool debug_this)
        {
            retSB.Append(childStr(indent, xE, 0) + " " + childStr(indent, xE, 1));
            return true;
        }
    }
}
