/*
 * Evaluates text equations through a long-lived Term and turns MathML-style XML trees back into
 * plain equation text. EqParser keeps one Term for its whole life. Calculate first evaluates any
 * "name=expr" assignments and stores them in that Term, then parses the main equation.
 * ParserResult, CalcForVar and SetLastAnswer all read or write that same Term. xml2Str loads XML
 * through ML and hands it to xml2Str_recur, which walks elements by local name and appends their
 * text to one shared StringBuilder, passing structured elements such as fractions and roots to
 * helper objects. ML_Stk_Parse turns stacked XML nodes into MyBase objects and merges inherited
 * attributes into them, and EquationStack keeps a capped history of EqParser instances that raises
 * collection-change events.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using DebugStuff;

using RectangleF = System.Drawing.RectangleF;
using PointF = System.Drawing.PointF;
using SizeF = System.Drawing.SizeF;
using TMA_Cloud;

namespace EqE_App
{
    /// <summary>
    /// The EqParser is an equation solver using grammer files
    /// </summary>
    public class EqParser
    {
        /// <summary>
        /// Returns a constant false, so every NaN DPrint guarded by it in this file stays off
        /// unless this getter is changed.
        /// </summary>
        public static bool Debug_NaN { get { return false; } }
        public static string[] FunctionsList { get { return Function.FunctionsList; } }
        /// <summary>
        /// Set at the very start of Calculate, before any variable is parsed, so it holds the
        /// newest text even when that call throws or returns NaN early.
        /// </summary>
        public string Equation { get; private set; }
        /// <summary>
        /// One Term for the parser's lifetime: every SetVar and Parse below goes to this same
        /// instance, and CalcForVar and SetLastAnswer rely on that.
        /// </summary>
        Term m_term = new Term();

        public EqParser() { }

        public double ParserResult
        {
            get
            {
                // Only reads the Term's current result and parses nothing, so before any Calculate
                // call this is whatever a fresh Term reports.
                double t_val = m_term.eqVal_Result;

                if (double.IsNaN(t_val) && Debug_NaN)
                {
                    MyDebug.DPrint(Global.sprintf("EqParser returns Nan"));
                }

                return t_val;
            }
        }

        /// <summary>
        /// double.ToString uses the current culture, so the decimal separator and the NaN text can
        /// differ between machines.
        /// </summary>
        public string ValueAsString => ParserResult.ToString();

        public void SetLastAnswer(double value)
        {
            // Stores the value under the name "ans" in the shared Term, so later equations can
            // refer to ans; a variable list given to Calculate that assigns ans may then fail the
            // already-exists check.
            m_term.SetVar("ans", value);
        }

        /// <summary>
        /// Overload with no variable list; the empty string makes the other overload skip its
        /// assignment loop.
        /// </summary>
        public double Calculate(string indent, string equation)
        {
            return Calculate(indent, equation, string.Empty);
        }

        /// <summary>
        /// Splits the variable string on ';' and each piece on '='. For "x=10; y=12;" the pieces
        /// are "x=10", " y=12" and an empty one that is skipped, so x=10 and y=12 are stored in the
        /// shared Term before the equation is parsed. Returns the Term's result, NaN included.
        /// </summary>
        public double Calculate(string indent, string equation, string variablestring)
        {
            this.Equation = equation;
            // An empty variable string skips all assignment handling; a null one throws here on
            // Length.
            if (variablestring.Length > 0)
            {
                string[] varList = variablestring.Split(';');
                foreach (var s in varList)
                {
                    var ps = s.Split('=');
                    // A blank piece, as made by a trailing ';' or by ";;", splits into one empty
                    // or space-only part and is ignored.
                    if (ps.Length == 1 && ps[0].Trim().Length == 0)
                    {
                        continue; //Whitespace, ignore
                    }

                    // Any other piece without exactly one '=' is rejected: "x" gives one part and
                    // "a=b=c" gives three, and both throw with position 0.
                    if (ps.Length != 2)
                    {
                        throw new ParseException(variablestring, 0, "string must be a comma seperated list, e.g 'x=10; y=12'");
                    }

                    string varname = ps[0].Trim();
                    string varequation = ps[1].Trim();
                    // A name the shared Term already reports, such as one stored by an earlier
                    // call on this parser, is refused rather than overwritten.
                    if (m_term.VarExist(varname))
                    {
                        throw new ParseException(variablestring, 0, $"Variable {varname} already exist");
                    }

                    // This is really ugly - and makes for double parsing of the arguments
                    Term equationTerm = new Term();
                    // Each right-hand side is evaluated by its own temporary Term, and only the
                    // numeric result is copied into m_term, so m_term keeps no parsed form of the
                    // assignment.
                    equationTerm.Parse(indent, varequation);
                    double result = equationTerm.eqVal_Result;

                    // A NaN assignment ends the whole call with NaN. The main equation is not
                    // parsed, and variables stored earlier in this loop stay set on m_term.
                    if (double.IsNaN(result))
                    {
                        if (Debug_NaN)
                        {
                            MyDebug.DPrint(Global.sprintf("EqParser returns Nan"));
                        }
                        return double.NaN;
                    }

                    m_term.SetVar(varname, result);
                }
            }

            // Parsing runs only after every assignment has been stored, so the equation can use
            // those names.
            m_term.Parse(indent, equation);

            double t_val = m_term.eqVal_Result;

            if (double.IsNaN(t_val) && Debug_NaN)
            {
                MyDebug.DPrint(Global.sprintf("EqParser returns Nan"));
            }

            return t_val;
        }

        /// <summary>
        /// Changes one variable and rereads the result from m_term without parsing again, so it
        /// evaluates whatever equation the latest Calculate left in m_term.
        /// </summary>
        public double CalcForVar(string varname, double varvalue)
        {
            m_term.SetVar(varname, varvalue);
            return m_term.eqVal_Result;
        }

        /// <summary>
        /// Returns the next token and advances startindex past it. For "  x1 = 5" from index 0,
        /// successive calls return "x1" (index 5), "=" (index 6) and "5" (index 8), and then an
        /// empty string at the end.
        /// </summary>
        private string NextWord(string equation, ref int startindex)
        {
            // Skips only spaces. A tab or other character at the start is consumed by the loop
            // below and gives an empty word.
            while (startindex < equation.Length && equation[startindex] == ' ')
            {
                startindex++;
            }

            if (startindex >= equation.Length)
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();
            while (startindex < equation.Length)
            {
                var c = equation[startindex];

                // '=' ends a non-empty word without being consumed, so the next call returns it on
                // its own.
                if (sb.Length > 0 && c == '=')
                {
                    return sb.ToString();
                }
                startindex++;

                // A leading '=' is consumed and returned as its own word.
                if (sb.Length == 0 && c == '=')
                {
                    return "=";
                }

                // Letters, digits, '.' and '-' make up a word, so "-2.5" and "x1" come back whole.
                // Any other character is consumed and ends the word; if it is the first character
                // the result is empty.
                if (Char.IsLetterOrDigit(c) || c == '.' || c == '-')
                {
                    sb.Append(c);
                }
                else
                {
                    return sb.ToString();
                }
            }
            return sb.ToString();
        }

        static public bool doingGraph = true;
        /// <summary>
        /// Loads the XML text through ML and flattens the returned element into plain text. For an
        /// element containing &lt;mi&gt;x&lt;/mi&gt;&lt;mo&gt;+&lt;/mo&gt;&lt;mn&gt;2&lt;/mn&gt;,
        /// the text is "x+2".
        /// </summary>
        public static string xml2Str(string indent, string xml_in)
        {
            StringBuilder retSB = new StringBuilder();
            XmlElement xE = ML.Get_XmlDocElement(indent, xml_in, false, true);
            xml2Str_recur(indent, xE, retSB);

            return retSB.ToString();
        }
        /// <summary>
        /// Appends the text for one node, and through the container cases for its descendants, to
        /// retSB. It always returns true, because errors are logged by the catch instead of
        /// reaching the caller.
        /// </summary>
        public static bool xml2Str_recur(string indent, XmlNode xE, StringBuilder retSB)
        {
            bool retOK = true;
            bool debug_this = true;
            // debug_this ends up false, so the DPrint calls and the debug flag passed to the
            // helper objects are off.
            debug_this = false;
            // Null nodes and nodes without children add nothing. A text node has no children, so
            // text is read only through the mi, mn and mo cases via InnerText.
            if (xE == null) return retOK;
            if (!xE.HasChildNodes) return retOK;

            try
            {
                int num_children = xE.ChildNodes.Count;
                bool delete_me = false;
                string locName = xE.LocalName;
                if (debug_this) MyDebug.DPrint(Global.sprintf($"{indent}here    name '{locName}'"));
                switch (locName)
                {
                    // Only the first child is visited; any further children of my_shape add no
                    // text.
                    case "my_shape":
                        {
                            xml2Str_recur(indent + "-----: ", xE.FirstChild, retSB);
                        }
                        break;

                    case "svg":
                    case "g":
                        {
                            // svg and g content raises an assertion and contributes no text.
                            MyDebug.DoAssert(false, "no svg support ");
                        }
                        break;
                    // Layout containers: each child is visited in order with a longer indent,
                    // which only changes debug output.
                    case "my_eqrow":
                    case "my_cell":
                    case "my_textfield":
                    case "my_wordwrap":
                    case "my_textbox":
                        {
                            foreach (XmlNode xEolder_nextChild in xE)
                            {
                                xml2Str_recur(indent + "-----: ", xEolder_nextChild, retSB);
                            }
                        }
                        break;
                    case "mfunc":
                        {
                            // Structured elements all follow one pattern. They read child outer
                            // XML by position, let ML.verifyWrapped adjust the strings by
                            // reference, build the matching helper object, and let that object
                            // append its own text. A child missing at an expected position makes
                            // the OuterXml read throw, which the catch logs, so that element adds
                            // nothing.
                            string fName_str = xE.ChildNodes[0].OuterXml;
                            string valArray = xE.ChildNodes[1].OuterXml;
                            // does_nothing fills the third verifyWrapped slot for elements that
                            // have only two parts.
                            string does_nothing = "";
                            ML.verifyWrapped(ref delete_me, ref fName_str, ref valArray, ref does_nothing);
                            MyFunction func = new MyFunction(indent, locName, fName_str, valArray, true, null, null, debug_this);
                            if (func == null)
                            {
                                break;
                            }

                            func.xml2str(indent, xE, retSB, debug_this);
                        }
                        break;

                    case "msubsup":
                        {
                            // msubsup and munderover are the three-part forms and read children 0,
                            // 1 and 2.
                            string grabStrP = xE.ChildNodes[0].OuterXml;   // "outer element"
                            string subStrP = xE.ChildNodes[1].OuterXml;   // subscript
                            string supStrP = xE.ChildNodes[2].OuterXml;   // subscript
                            ML.verifyWrapped(ref delete_me, ref grabStrP, ref subStrP, ref supStrP);
                            MySubSup sup = new MySubSup(indent, locName, grabStrP, subStrP, supStrP, true, null, ref delete_me, out bool parenthesis_needed, debug_this);
                            if (sup == null)
                            {
                                break;
                            }

                            sup.xml2str(indent, xE, retSB, debug_this);
                        }
                        break;
                    case "munderover":
                        {
                            string grabStrP = xE.ChildNodes[0].OuterXml;   // "outer element"
                            string subStrP = xE.ChildNodes[1].OuterXml;   // subscript
                            string supStrP = xE.ChildNodes[2].OuterXml;   // superscript
                            ML.verifyWrapped(ref delete_me, ref grabStrP, ref subStrP, ref supStrP);
                            MyUnderOver sup = new MyUnderOver(indent, locName, grabStrP, subStrP, supStrP, true, null, ref delete_me, out bool parenthesis_needed, debug_this);
                            if (sup == null)
                            {
                                break;
                            }

                            sup.xml2str(indent, xE, retSB, debug_this);
                        }
                        break;
                    case "msup":
                        {
                            string grabStrP = xE.ChildNodes[0].OuterXml;   // "outer element"
                            string subStrP = xE.ChildNodes[1].OuterXml;   // superscript
                            string does_nothing = "";
                            ML.verifyWrapped(ref delete_me, ref grabStrP, ref subStrP, ref does_nothing);
                            // msup and msup_nc differ only in the boolean passed to MySup just
                            // before debug_this: false here, true for msup_nc.
                            MySup sup = new MySup(indent, locName, grabStrP, subStrP, true, null, ref delete_me, out bool parenthesis_needed, false, debug_this);
                            if (sup == null)
                            {
                                break;
                            }

                            sup.xml2str(indent, xE, retSB, debug_this);
                        }
                        break;

                    case "msup_nc":
                        {
                            string grabStrP = xE.ChildNodes[0].OuterXml;   // "outer element"
                            string subStrP = xE.ChildNodes[1].OuterXml;   // superscript
                            string does_nothing = "";
                            ML.verifyWrapped(ref delete_me, ref grabStrP, ref subStrP, ref does_nothing);
                            MySup sup = new MySup(indent, locName, grabStrP, subStrP, true, null, ref delete_me, out bool parenthesis_needed, true, debug_this);
                            if (sup == null)
                            {
                                break;
                            }

                            sup.xml2str(indent, xE, retSB, debug_this);
                        }
                        break;
                    case "msub":
                        {
                            string grabStrP = xE.ChildNodes[0].OuterXml;   // "outer element"
                            string subStrP = xE.ChildNodes[1].OuterXml;   // subscript
                            string does_nothing = "";
                            ML.verifyWrapped(ref delete_me, ref grabStrP, ref subStrP, ref does_nothing);
                            MySub sup = new MySub(indent, locName, grabStrP, subStrP, true, null, ref delete_me, out bool parenthesis_needed, debug_this);
                            if (sup == null)
                            {
                                break;
                            }

                            sup.xml2str(indent, xE, retSB, debug_this);
                        }
                        break;

                    case "munder":
                        {
                            string grabStrP = xE.ChildNodes[0].OuterXml;   // "outer element"
                            string subStrP = xE.ChildNodes[1].OuterXml;   // subscript
                            string does_nothing = "";
                            ML.verifyWrapped(ref delete_me, ref grabStrP, ref subStrP, ref does_nothing);
                            MyUnder sup = new MyUnder(indent, locName, grabStrP, subStrP, true, null, ref delete_me, out bool parenthesis_needed, debug_this);
                            if (sup == null)
                            {
                                break;
                            }

                            sup.xml2str(indent, xE, retSB, debug_this);
                        }
                        break;
                    case "mover":
                        {
                            string grabStrP = xE.ChildNodes[0].OuterXml;   // "outer element"
                            string subStrP = xE.ChildNodes[1].OuterXml;   // superscript
                            string does_nothing = "";
                            ML.verifyWrapped(ref delete_me, ref grabStrP, ref subStrP, ref does_nothing);
                            MyOver sup = new MyOver(indent, locName, grabStrP, subStrP, true, null, ref delete_me, out bool parenthesis_needed, debug_this);
                            if (sup == null)
                            {
                                break;
                            }

                            sup.xml2str(indent, xE, retSB, debug_this);
                        }
                        break;

                    case "mroot":
                        {
                            string radicand = xE.ChildNodes[0].OuterXml;            // "outer element"
                            string index_no = xE.ChildNodes[1].OuterXml;            // superscript
                            string does_nothing = "";
                            ML.verifyWrapped(ref delete_me, ref radicand, ref index_no, ref does_nothing);
                            MyMroot sup = new MyMroot(indent, locName, radicand, index_no, true, null, ref delete_me, out bool parenthesis_needed, debug_this);
                            if (sup == null)
                            {
                                break;
                            }

                            sup.xml2str(indent, xE, retSB, debug_this);
                        }
                        break;

                    case "mfrac":
                        {
                            // mfrac and mstacked read the same two child positions and differ only
                            // in the helper class that writes the text.
                            string numer_xml = xE.ChildNodes[0].OuterXml;            // "outer element"
                            string denom_xml = xE.ChildNodes[1].OuterXml;            // superscript
                            string does_nothing = "";
                            ML.verifyWrapped(ref delete_me, ref numer_xml, ref denom_xml, ref does_nothing);
                            MyFrac sup = new MyFrac(indent, locName, numer_xml, denom_xml, true, null, ref delete_me, out bool parenthesis_needed, debug_this);
                            if (sup == null)
                            {
                                break;
                            }

                            sup.xml2str(indent, xE, retSB, debug_this);
                        }
                        break;

                    case "mstacked":
                        {
                            string numer_xml = xE.ChildNodes[0].OuterXml;            // "outer element"
                            string denom_xml = xE.ChildNodes[1].OuterXml;            // superscript
                            string does_nothing = "";
                            ML.verifyWrapped(ref delete_me, ref numer_xml, ref denom_xml, ref does_nothing);
                            MyStacked sup = new MyStacked(indent, locName, numer_xml, denom_xml, true, null, ref delete_me, out bool parenthesis_needed, debug_this);
                            if (sup == null)
                            {
                                break;
                            }

                            sup.xml2str(indent, xE, retSB, debug_this);
                        }
                        break;

                    // Grouping elements are walked with the same indent and add no characters of
                    // their own. With mfenced, brackets appear only if they are separate child
                    // elements.
                    case "mrow":        // used for grouping   " ^2"
                    case "mfenced":     // used for containing "( ... )"
                    case "mrow_wrapper":
                        {
                            if (num_children == 0)
                            {
                                MyDebug.DPrint(Global.sprintf($"{indent} got zero children, skip this empty mrow to delete it: {xE.OuterXml}"));
                                delete_me = true;
                                break;
                            }
                            foreach (XmlNode xEolder_nextChild in xE)
                            {
                                xml2Str_recur(indent, xEolder_nextChild, retSB);
                            }
                        }
                        break;

                    case "mo":          // eyeData chars
                        {
                            // Expects at most one child, since the text is read through InnerText.
                            MyDebug.DoAssert(num_children <= 1, Global.sprintf("{0} expected <= 1    got {1}     {2}", indent, num_children, xE.OuterXml)); ;
                            // like for mn
                            // else funky things like brackets mess up bc they've already been split out due to XML wellness
                            if (APP.isValid(xE.InnerText) && !xE.InnerText.StartsWith("@@") && xE.InnerText.Length > 1)
                            {
                                // Multi-character operator text that APP.isValid accepts and that
                                // is not an "@@" token is appended unchanged, character by
                                // character, so "<=" stays "<=".
                                string txt = xE.InnerText;
                                for (int i = 0; i < txt.Length; i++)
                                {
                                    var ch = txt[i];
                                    retSB.Append(ch);
                                }
                                
                                break;
                            }

                            // works for '&' as well as '&nesting;'; entity, the default for mo
                            string str = xE.InnerText;
                            // Text starting with "@@Space_str" becomes one space, and other "@@"
                            // tokens are looked up through ML.getStringForEntity. Anything else,
                            // such as a single "+", is appended unchanged.
                            if (str.StartsWith("@@Space_str"))
                            {
                                str = " ";
                            }
                            else if (str.StartsWith("@@"))
                            {
                                str = ML.getStringForEntity(str);
                            }

                            retSB.Append(str);
                            break;
                        }
                    case "mi":
                    case "mn":
                        {
                            MyDebug.DoAssert(num_children <= 1, Global.sprintf("{0} expected <= 1    got {1}     {2}", indent, num_children, xE.OuterXml)); ;

                            // works for '&' as well as '&nesting;'; entity
                            string str = xE.InnerText;
                            // mi and mn get the same "@@" lookup as mo, but without the space
                            // special case.
                            if (str.StartsWith("@@"))
                            {
                                str = ML.getStringForEntity(str);
                            }

                            retSB.Append(str);
                        }
                        break;

                    // Any other element, mtext included, adds no text, and its children are not
                    // visited.
                    default:
                        {
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any case, including the helper constructors, are dumped without
                // asserting; text already appended to retSB stays there.
                Global.DumpException_no_Assert(ex);
            }
            return true;
        }

        #region ML methods for parsing stacked_version_of_mathml (stk) to mathml

        /// <summary>
        /// Builds a MyBase from one stacked-XML node via ML.MakeFromXml and attaches attributes. In
        /// the container cases the attribute set derived from attr is merged into the node's own
        /// attributes, or used to create them. fixedXml and cursor pass by reference straight
        /// through to MakeFromXml. Returns null for mtext, #text and my_row_button, and also when
        /// MakeFromXml gives null in the default case.
        /// </summary>
        static private MyBase ML_Stk_Parse(string indent, XmlNode stk_xmlNode, bool read_only, MyTouches act, ref bool fixedXml, MyAttrs attr, bool debug_this, ref MyBase cursor)
        {
            MyBase newMB = null;

            // The local attr is pointed at a new MyAttrs, so the merges below use that new object
            // and not the caller's reference.
            if (attr == null)
            {
                attr = new MyAttrs(null);
            }
            else
            {
                attr = new MyAttrs(attr, null);
            }

            if (debug_this) MyDebug.DPrint_whereFrom(Global.sprintf($"{indent}{stk_xmlNode.LocalName}          {stk_xmlNode.InnerXml}"));
            // this is kind of sloppy, but might mean that I don't have to add every single new custom element
            // it works, except it is missing snippets from inside functions like "trace()" - not fully tested anyway
            if (debug_this) ML.DumpXml(indent + "stk_parse: ", stk_xmlNode.OuterXml);
            switch (stk_xmlNode.LocalName)
            {
                default:
                    {   // otherwise send it on
                        newMB = ML.MakeFromXml(indent + "    ", stk_xmlNode, read_only, act, ref fixedXml, false, debug_this, ref cursor);

                        // A node without an attribute set of its own is left without one; only
                        // existing attributes get their owner set.
                        if (newMB != null && newMB._myAttr != null)
                        {
                            newMB._myAttr.owner = newMB;
                        }

                        if (debug_this) MyDebug.DPrint(Global.sprintf($"{indent}{Dynamics.NamedPtr(newMB)}"));
                    }
                    break;

                case "my_eqrow":
                case "my_eqrow_drw":
                case "my_cell":
                case "matrix_cell":
                case "my_flt_cmt":
                case "my_textbox":
                case "my_drawing":
                case "my_project":
                case "my_section":
                case "my_section_cmp":
                    {   // otherwise too generic
                        if (attr != null && attr.justify != eHorzAlign.invalid)
                        {
                            var junk = attr.justify;
                        }

                        newMB = ML.MakeFromXml(indent + ">-->:  ", stk_xmlNode, read_only, act, ref fixedXml, false, debug_this, ref cursor);

                        // MergeAttr is called with false. When the node has no attributes, a new
                        // set is built from attr instead.
                        if (newMB._myAttr != null)
                        {
                            newMB._myAttr.MergeAttr(attr, false);
                        }
                        else
                        {
                            newMB._myAttr = new MyAttrs(attr, null);
                        }
                        // Containers in this group get owner set and no_cursor forced on.
                        newMB._myAttr.owner = newMB;
                        newMB._myAttr.no_cursor = true; // cursor doesn't live inside eyeData objects
                        if (debug_this) MyDebug.DPrint(Global.sprintf($"{indent}{Dynamics.NamedPtr(newMB)}"));
                    }
                    break;

                case "my_eqrow_cmt":
                    {   // otherwise too generic
                        // Same as the group above, except that owner is not assigned here.
                        newMB = ML.MakeFromXml(indent + ">-->:  ", stk_xmlNode, read_only, act, ref fixedXml, false, debug_this, ref cursor);

                        // add style parts to function
                        if (newMB._myAttr != null)
                        {
                            newMB._myAttr.MergeAttr(attr, false);
                        }
                        else
                        {
                            newMB._myAttr = new MyAttrs(attr, null);
                        }
                        newMB._myAttr.no_cursor = true; // cursor doesn't live inside eyeData objects
                        if (debug_this) MyDebug.DPrint(Global.sprintf($"{indent}{Dynamics.NamedPtr(newMB)}"));
                    }
                    break;

                case "my_textfield":
                case "mrow_wrapper":
                case "mfenced":
                case "my_row_note":
                case "mrow":
                    {
                        if (attr != null && attr.justify != eHorzAlign.invalid)
                        {
                            var junk = attr.justify;
                        }

                        // Row-like elements get the same attribute merge and owner, but no_cursor
                        // is left alone, and a null result from MakeFromXml is allowed here.
                        newMB = ML.MakeFromXml(indent + ">-->:  ", stk_xmlNode, read_only, act, ref fixedXml, false, debug_this, ref cursor);

                        // add style parts to function
                        if (newMB != null)
                        {
                            if (newMB._myAttr != null)
                            {
                                newMB._myAttr.MergeAttr(attr, false);
                            }
                            else
                            {
                                newMB._myAttr = new MyAttrs(attr, null);
                            }
                            newMB._myAttr.owner = newMB;
                        }

                        if (debug_this) MyDebug.DPrint_whereFrom(Global.sprintf($"{indent}{stk_xmlNode.LocalName}   {Dynamics.NamedPtr(newMB)}"), MyDebug.kDeepStack);
                    }
                    break;

                case "mtext":
                    {
                        // mtext is not expected here: the assertion fires and null is returned.
                        MyDebug.DoAssert(false, "Shouldn't ever use mtext or change mtext to mo");
                    }
                    break;

                // Text nodes and my_row_button produce no object, so null is returned for both.
                case "#text":
                    // In some cases, spaces come in here and change from <mo> to <text:
                    MyDebug.DPrint_eyeCatcher(Global.sprintf($"{indent}{Dynamics.NamedPtr(newMB)}     testing where #text is coming from"));
                    break;
                case "my_row_button":
                    break;
            }

            return newMB;
        }
        #endregion
    }

    /// <summary>
    /// Keeps a capped history of EqParser instances, oldest first. Items enter only through Add and
    /// leave only when Add trims the oldest, because Insert, RemoveAt, Remove, Clear and the
    /// indexer setter throw NotSupportedException.
    /// </summary>
    public class EquationStack : INotifyCollectionChanged, IList<EqParser>
    {
        public const string xmlTag = "eqs";

        /// <summary>
        /// Cap checked after each Add, set to 100 by the constructor; each Add trims at most one
        /// entry.
        /// </summary>
        public int MaxCount { get; set; }

        List<EqParser> m_stack = new List<EqParser>();

        public EquationStack()
        {
            MaxCount = 100;
        }

        /// <summary>
        /// Result of the newest entry, read live from its parser, or NaN when the stack is empty.
        /// </summary>
        public double LastAnswer
        {
            get
            {
                if (m_stack.Count > 0)
                {
                    var t_val = m_stack[m_stack.Count - 1].ParserResult;
                    return t_val;
                }
                if (EqParser.Debug_NaN)
                {
                    MyDebug.DPrint(Global.sprintf("EquationStack returns Nan"));
                }
                return double.NaN;
            }
        }

        /// <summary>
        /// Appends and raises Add, then, if Count exceeds MaxCount, removes index 0 and raises
        /// Remove with index 0. Add handlers therefore briefly see MaxCount + 1 items: with the
        /// default cap, the 101st Add raises Add at Count 101, and the Remove step brings it back
        /// to 100.
        /// </summary>
        public void Add(EqParser equation)
        {
            m_stack.Add(equation);
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, equation));
            }

            if (m_stack.Count > this.MaxCount)
            {
                var equation_to_remove = m_stack[0];
                m_stack.RemoveAt(0);
                if (this.CollectionChanged != null)
                {
                    this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, equation_to_remove, 0));
                }
            }
        }

        #region INotifyCollectionChanged Members

        /// <summary>
        /// Raised only by Add, once for each append and once for each trim.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion

        #region IList and ICollection Unimplemented methods

        /// <summary>
        /// IList: Unimplimented - Determines the index of a specific item in the Stack
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int IndexOf(EqParser item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// IList: Unimplimented - Inserts an item to the Stack at the specified index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, EqParser item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// IList: Unimplimented - Removes the item at the specified index.
        /// </summary>
        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// IList: Gets the EqParser at the specified index.
        /// </summary>
        public EqParser this[int index]
        {
            // Index 0 is the oldest kept entry and Count - 1 the newest, the one LastAnswer reads.
            get { return m_stack[index]; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// ICollection: Unimplimented - Clears all items in the Stack.
        /// </summary>
        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// ICollection: Unimplimented - Determines whether the Stack contains a specific value.
        /// </summary>
        public bool Contains(EqParser item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// ICollection: Unimplimented - Copies the Stack to an Array, starting at a particular Array Index.
        /// </summary>
        public void CopyTo(EqParser[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// ICollection: Gets the number of elements actually contained in the Stack.
        /// </summary>
        public int Count
        {
            get { return m_stack.Count; }
        }

        /// <summary>
        /// ICollection: Unimplimented - Gets a value indicating whether the Stack is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// ICollection: Unimplimented - Removes the first occurrence of a specific object from the Stack.
        /// </summary>
        public bool Remove(EqParser item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerator and IEnumerable Methods

        /// <summary>
        /// IEnumerable: Gets an enumerator to allow to walk each item in the Stack.
        /// </summary>
        public IEnumerator<EqParser> GetEnumerator()
        {
            // Walks the live list from oldest to newest; calling Add during the walk makes the
            // List enumerator throw on its next step.
            return m_stack.GetEnumerator();
        }

        /// <summary>
        /// IEnumerable: Gets an enumerator to allow to walk each item in the Stack.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_stack.GetEnumerator();
        }

        #endregion
    }

    //---------------------------------
    interface IMyNotify
    {
        void Show(string indent, string title, string notify_msg);
        void initMyNotify();
    }
}
