/*
 * Builds and serves an munder node. The base markup goes to MyMathElement's middle slot, so the
 * base lives in _mid and the first slot stays null. _mid and _under are then passed to every
 * helper, including finishElement in the constructor. Cursor moves go through columnCursorOptions
 * with _mid ahead of _under.
 */
using System.Text;
using System.Xml;

namespace EqE_App
{
    /// <summary>
    /// munder: the base centred over its under-script (lim with x -> 0 below it).
    /// </summary>
    public class MyUnder : MyMathElement
    {
        public MyUnder(string indent, string ele_name, string base_xml, string under_xml, bool read_only, MyTouches act,
                       ref bool delete_me, out bool parenthesis_needed, bool debug_this = false)
            : base(indent, ele_name, null, under_xml, base_xml, null, null, read_only, act, debug_this)
        {
            finishElement(indent, ref delete_me, out parenthesis_needed, debug_this, _mid, _under);
        }

        public override void setScalingCursors(string indent)
        {
            setupCursorEtc(indent, "munder", null, null, _mid, _under);
            _under?.SetKids_Under();
            setupBaseColors(_mid);
        }

        public override void getCursorOptions(string indent, MyBase _cur_cursor, out MyBase left, out MyBase right, out MyBase up, out MyBase down)
        {
            columnCursorOptions(_cur_cursor, out left, out right, out up, out down, _mid, _under);
        }

        public override bool xml2str(string indent, XmlNode xE, StringBuilder retSB, bool debug_this)
        {
            // Only child 0, the base, is written. The under-script (child 1) never reaches the
            // text, so a lim with x -> 0 below it yields just the base's text.
            retSB.Append(childStr(indent, xE, 0));
            return true;
        }

        public override string getXml(string indent, string attrs, bool no_color_pos = false, bool innerOnly = false, bool no_shapes = false)
        {
            return partsXml(indent, attrs, no_color_pos, innerOnly, no_shapes, _mid, _under);
        }

        public override bool checkSel_WholeFunc(string indent) { return checkSel_WholeFunc_base(indent, _mid, _under); }
        public override bool checkDelete_WholeFunc(string indent) { return checkDelete_WholeFunc_base(indent, _mid, _under); }
    }
}
