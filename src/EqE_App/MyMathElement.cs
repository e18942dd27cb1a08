using System.Text;
using System.Xml;

using DebugStuff;

using static DebugStuff.MyDebug;
using static DebugStuff.Global;

namespace EqE_App
{
    /// <summary>
    /// The MathML script, fraction and root elements (msup, msub, msubsup, mover, munder,
    /// munderover, mfrac, mstacked, mroot). MyComboBase builds the parts; this class holds what
    /// the elements share: the tail of their constructors, their xml, their plain text and the
    /// cursor moves between the parts.
    /// </summary>
    public abstract class MyMathElement : MyComboBase
    {
        public MyMathElement(string indent, string ele_name, string base_xml, string lower_xml, string mid_xml, string upper_xml, string base1_xml,
                             bool read_only, MyTouches act, bool debug_this = false)
            : base(indent, ele_name, base_xml, lower_xml, mid_xml, upper_xml, base1_xml, read_only, act, debug_this)
        {
        }

        /// <summary>
        /// Common constructor tail: the element is marked for deletion when a part it needs did not
        /// build, and the base needs parentheses in plain text when it holds more than one node.
        /// </summary>
        protected void finishElement(string indent, ref bool delete_me, out bool parenthesis_needed, bool debug_this, params MyStack[] required)
        {
            setScalingCursors(indent);

            foreach (MyStack part in required)
            {
                if (part == null)
                {
                    delete_me = true;
                }
            }
            parenthesis_needed = (_base != null && _base.numberOfNodes(indent) > 1);

            if (debug_this) DPrint(sprintf("{0}{1}  delete_me: {2}   parenthesis_needed: {3}", indent, namedPtr, delete_me, parenthesis_needed));
        }

        /// <summary>
        /// The element's xml from its parts in MathML order; a missing part is written as an empty
        /// box so the element keeps its arity.
        /// </summary>
        protected string partsXml(string indent, string attrs, bool no_color_pos, bool innerOnly, bool no_shapes, params MyStack[] parts)
        {
            StringBuilder sb = new StringBuilder();
            foreach (MyStack part in parts)
            {
                if (part != null)
                {
                    sb.Append(part.getXml(indent, no_color_pos, false, no_shapes));
                }
                else
                {
                    sb.Append(ML.mrow(ML.mo(Entity.EmptyBox), ""));
                }
            }
            return innerOnly ? sb.ToString() : wrapXml(attrs, sb.ToString());
        }

        /// <summary>
        /// The element's tag, with its attributes, around the inner xml.
        /// </summary>
        protected string wrapXml(string attrs, string inner)
        {
            string att = APP.isValid(attrs) ? " " + attrs.Trim() : "";
            return "<" + _myXmlElement + att + ">" + inner + "</" + _myXmlElement + ">";
        }

        /// <summary>
        /// Plain text of child idx of the element's xml, as the calculator reads it.
        /// </summary>
        protected static string childStr(string indent, XmlNode xE, int idx)
        {
            StringBuilder sb = new StringBuilder();
            if (xE != null && idx < xE.ChildNodes.Count)
            {
                EqParser.xml2Str_recur(indent, xE.ChildNodes[idx], sb);
            }
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Anything longer than one character is grouped, so "x+1" to a power stays one operand.
        /// </summary>
        protected static string paren(string s)
        {
            return (s.Length > 1) ? "(" + s + ")" : s;
        }

        /// <summary>
        /// The part (of those given) that holds mb, or null.
        /// </summary>
        protected static MyStack partHolding(MyBase mb, params MyStack[] parts)
        {
            for (MyBase p = mb; p != null; p = p._myParent)
            {
                foreach (MyStack part in parts)
                {
                    if (part != null && p == part)
                    {
                        return part;
                    }
                }
                if (p == p._myParent)
                {
                    break;
                }
            }
            return null;
        }

        protected static MyBase firstIn(MyStack part)
        {
            if (part == null) return null;
            MyBase mb = part.GetChild_myNode();
            return mb != null ? mb : part.ChildFirst();
        }

        protected static MyBase lastIn(MyStack part)
        {
            if (part == null) return null;
            MyBase mb = part.GetLastChild_myNode();
            return mb != null ? mb : part.ChildFirst();
        }

        /// <summary>
        /// Cursor moves for an element whose base sits left of a column of scripts (top to bottom):
        /// from the base, right and up go to the top script, down to the bottom one; inside the
        /// column, up and down step between scripts (or back to the base) and left goes back to
        /// the base.
        /// </summary>
        protected void scriptCursorOptions(MyBase cur, MyStack top, MyStack bottom, out MyBase left, out MyBase right, out MyBase up, out MyBase down)
        {
            left = right = up = down = null;
            MyStack at = partHolding(cur, _base, top, bottom);
            if (at == null) return;
            if (at == _base)
            {
                right = firstIn(top != null ? top : bottom);
                up = firstIn(top);
                down = firstIn(bottom);
            }
            else
            {
                left = lastIn(_base);
                if (at == top) down = (bottom != null) ? firstIn(bottom) : lastIn(_base);
                if (at == bottom) up = (top != null) ? firstIn(top) : lastIn(_base);
            }
        }

        /// <summary>
        /// Cursor moves for a column of parts (top to bottom): up and down step to the neighbour.
        /// </summary>
        protected static void columnCursorOptions(MyBase cur, out MyBase left, out MyBase right, out MyBase up, out MyBase down, params MyStack[] column)
        {
            left = right = up = down = null;
            MyStack at = partHolding(cur, column);
            for (int i = 0; at != null && i < column.Length; i++)
            {
                if (column[i] != at) continue;
                for (int j = i - 1; j >= 0 && up == null; j--) up = firstIn(column[j]);
                for (int j = i + 1; j < column.Length && down == null; j++) down = firstIn(column[j]);
            }
        }

        /// <summary>
        /// Deleting inside an element: when the script part would be left empty the element goes
        /// and the base stays (newBase: its children move up); when the base itself is emptied too
        /// the whole element goes (newBase null). False when the element stays.
        /// </summary>
        protected bool checkDelete_Script(string indent, MyBase i_what, MyStack keep, MyStack script, out MyBase newBase)
        {
            newBase = null;
            MyStack at = partHolding(i_what, keep, script);
            if (at == null || !(at.isEmpty || at.nodeCount <= 1))
            {
                return false;
            }
            MyStack other = (at == script) ? keep : script;
            if (other != null && !other.isEmpty)
            {
                if (at == keep) return false;
                newBase = keep;
            }
            if (APP.Debug_Remove) DPrint(sprintf("{0}{1}  whole element deleted, survivor: {2}", indent, namedPtr, Dynamics.NamedPtr(newBase)));
            return true;
        }
    }
}
