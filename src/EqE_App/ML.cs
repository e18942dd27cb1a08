using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using DebugStuff;
using TMA_Cloud;

namespace EqE_App
{
    /// <summary>
    /// The equation markup: builders for its elements, text helpers, the entity look-ups, and
    /// (ML.XmlConvert.cs) the reading of markup into nodes and the writing of nodes back to markup.
    /// </summary>
    public static partial class ML
    {
        [Flags]
        public enum eGetXml { none = 0, no_shapes = 1, need_cursor = 2, need_arrow_end = 4 }

        /// <summary>
        /// Passed as the no-colour flag of getXml.
        /// </summary>
        public const bool kNoColors = true;
        public const bool no_color = true;

        //============================  building markup
        public static string CreateXml(string inner, string element = "mrow", string attribs = "")
        {
            attribs = attribs?.Trim() ?? "";
            return attribs == "" ? "<" + element + ">" + inner + "</" + element + ">"
                                 : "<" + element + " " + attribs + ">" + inner + "</" + element + ">";
        }

        /// <summary>
        /// Text for a token element: entity text ("@@name;") stays as is, anything else is escaped.
        /// </summary>
        private static string tokenText(string s)
        {
            if (s == null) return "";
            if (s.StartsWith(CloudML.kAmpsandReplacement) && s.EndsWith(";")) return s;
            return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }

        public static string mo(EntityPair ent, string attrs = "") { return CreateXml(ent.getEntity(), "mo", attrs); }
        public static string mo(string s, string attrs = "") { return CreateXml(tokenText(s), "mo", attrs); }
        public static string mi(EntityPair ent, string attrs = "") { return CreateXml(ent.getEntity(), "mi", attrs); }
        public static string mi(string s, string attrs = "") { return CreateXml(tokenText(s), "mi", attrs); }
        public static string mi(char c, string attrs = "") { return mi(c.ToString(), attrs); }
        public static string mn(string s, string attrs = "") { return CreateXml(tokenText(s), "mn", attrs); }
        public static string mn(int i, string attrs = "") { return mn(i.ToString(CultureInfo.InvariantCulture), attrs); }
        public static string mn(double d, string attrs = "") { return mn(d.ToString(CultureInfo.InvariantCulture), attrs); }
        public static string mtext(string s, string attrs = "") { return CreateXml(tokenText(s), "mtext", attrs); }

        /// <summary>
        /// One node per character: known characters by their entity, spaces as Space.
        /// </summary>
        public static string mstring(string s, string attrs = "")
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s ?? "")
            {
                EntityPair ent = (c == ' ') ? Entity.Space : getEntityPair_UCode(c.ToString());
                if (c == ' ') sb.Append(mo(ent, attrs));
                else sb.Append(ent != null ? mi(ent, attrs) : mi(c, attrs));
            }
            return sb.ToString();
        }

        public static string mrow(string inner, string attrs = "") { return CreateXml(inner, "mrow", attrs); }
        public static string mrow_wrapper(string inner, string attrs = "") { return CreateXml(inner, "mrow_wrapper", attrs); }
        public static string mtext_wrapper(string text, string attrs = "") { return mrow_wrapper(mstring(text, attrs)); }
        public static string mfenced(string inner, string attrs = "") { return CreateXml(inner, "mfenced", attrs); }
        public static string big_units(string inner) { return mrow(inner, MyAttrs.attr___my_scaler(SysConst.kDef_BUnits_Scaler)); }

        /// <summary>
        /// Parentheses that stretch to the height of what they hold.
        /// </summary>
        public static string wrap_parens(string inner, string attrs = "")
        {
            return mrow(mo(Entity.lpar, MyAttrs.attr___my_matched_h_r()) + inner + mo(Entity.rpar, MyAttrs.attr___my_matched_h_l()), attrs);
        }

        /// <summary>
        /// Each part of a compound element is one mrow, so a part of several siblings stays one child.
        /// </summary>
        private static string part(string xml)
        {
            if (xml == null) return null;
            XmlElement xe = Get_XmlDocElement("", xml, false, true);
            return (xe != null && xe.LocalName == "mrow") ? xml : mrow(xml);
        }
        public static string mfrac(string numer, string denom, string attrs = "") { return CreateXml(part(numer) + part(denom), "mfrac", attrs); }
        /// <summary>
        /// One over the markup.
        /// </summary>
        public static string mfrac(string denom) { return mfrac(mn(Entity._1.getEntity()), denom); }
        public static string mstacked(string upper, string lower, string attrs = "") { return CreateXml(part(upper) + part(lower), "mstacked", attrs); }
        public static string msup(string bas, string sup, string attrs = "") { return CreateXml(part(bas) + part(sup), "msup", attrs); }
        public static string msup_nc(string bas, string sup, string attrs = "") { return CreateXml(part(bas) + part(sup), "msup_nc", attrs); }
        public static string msub(string bas, string sub, string attrs = "") { return CreateXml(part(bas) + part(sub), "msub", attrs); }
        public static string msubsup(string bas, string sub, string sup, string attrs = "") { return CreateXml(part(bas) + part(sub) + part(sup), "msubsup", attrs); }
        public static string munderover(string bas, string under, string over, string attrs = "") { return CreateXml(part(bas) + part(under) + part(over), "munderover", attrs); }
        public static string mroot(string radicand, string index, string attrs = "") { return CreateXml(part(radicand) + part(index), "mroot", attrs); }

        /// <summary>
        /// A 2: the index of a square root and the exponent of a square.
        /// </summary>
        public const string kMRoot_Sqrt_raw = "<mn>@@2;</mn>";
        public const string kMRoot_Sqrt_xml = "<mrow>" + kMRoot_Sqrt_raw + "</mrow>";

        public static string my_project(string inner, string attrs = "") { return CreateXml(inner, "my_project", attrs); }
        public static string my_page(string inner, string attrs = "") { return CreateXml(inner, "my_page", attrs); }
        public static string my_eqrow(string inner, string attrs = "") { return CreateXml(inner, "my_eqrow", attrs); }
        public static string my_row_note(string inner, string attrs = "") { return CreateXml(inner, "my_row_note", attrs); }
        public static string my_textfield(string inner, string attrs = "") { return CreateXml(inner, "my_textfield", attrs); }
        public static string my_textbox(string inner, string attrs = "") { return CreateXml(inner, "my_textbox", attrs); }
        public static string my_flt_cmt(string inner, string attrs = "") { return CreateXml(inner, "my_flt_cmt", attrs); }
        public static string my_message(string inner, string attrs = "") { return CreateXml(inner, "my_message", attrs); }
        public static string list(string inner, string attrs = "") { return CreateXml(inner, CloudML.Ele__list, attrs); }
        public static string obj(string inner, string attrs = "") { return CreateXml(inner, CloudML.Ele__obj, attrs); }
        public static string name(string inner, string attrs = "") { return CreateXml(inner, CloudML.Ele__name, attrs); }

        /// <summary>
        /// A matrix of empty boxes, or of the given cell markup; its border is the one the matrix
        /// menu's border buttons put around it.
        /// </summary>
        public static string new_Matrix_MTR(string indent, int rows, int cols, string[,] cells, string attrs)
        {
            StringBuilder sb = new StringBuilder();
            for (int r = 0; r < rows; r++)
            {
                StringBuilder row = new StringBuilder();
                for (int c = 0; c < cols; c++)
                {
                    string cell = cells != null && r < cells.GetLength(0) && c < cells.GetLength(1) ? cells[r, c] : null;
                    row.Append(CreateXml(part(cell ?? mo(Entity.EmptyBox)), "mtd"));
                }
                sb.Append(CreateXml(row.ToString(), "mtr"));
            }
            return CreateXml(sb.ToString(), "mtable", attrs);
        }
        public static string new_Matrix_MTR_identity(string indent, int n, string attrs)
        {
            string[,] cells = new string[n, n];
            for (int r = 0; r < n; r++) for (int c = 0; c < n; c++) cells[r, c] = mn(r == c ? Entity._1.getEntity() : Entity._0.getEntity());
            return new_Matrix_MTR(indent, n, n, cells, attrs);
        }

        //============================  drawing shapes
        private static string shape(string name, string attrs, string inner = "")
        {
            return CreateXml(inner, "my_shape", "my_shape_name=\"" + name + "\" " + attrs);
        }
        private const string kBox = "my_grid_w=\"10\" my_grid_h=\"10\"";
        private const string kGrid = "my_grid_len_left=\"5\" my_grid_len_right=\"5\" my_grid_len_up=\"5\" my_grid_len_down=\"5\"";
        public static string kNewLine => shape(MyBase.DrawMode_Shape__Line, "my_grid_end_x=\"10\" my_grid_end_y=\"10\"");   // from its start to its end
        public static string kNewRectangle => shape(MyBase.DrawMode_Shape__Rect, kBox);
        public static string kNewSquare => shape(MyBase.DrawMode_Shape__Square, kBox);
        public static string kNewCircle => shape(MyBase.DrawMode_Shape__Circle, kBox);
        public static string kNewUnitCircle => shape(MyBase.DrawMode_Shape__UnitCircle, kBox);
        public static string kNewEllipse => shape(MyBase.DrawMode_Shape__Ellipse, "my_grid_w=\"14\" my_grid_h=\"8\"");
        public static string kNewPoint => shape(MyBase.DrawMode_Shape__Point, "my_grid_w=\"1\" my_grid_h=\"1\"");
        public static string kNewArc => shape(MyBase.DrawMode_Shape__Arc, kBox);
        public static string kNewArcCircle => shape(MyBase.DrawMode_Shape__ArcCircle, kBox);
        public static string kEmptyTri_R => shape(MyBase.DrawMode_Shape__Tri_R, kBox);
        public static string kEmptyTri_R3060 => shape(MyBase.DrawMode_Shape__Tri_R3060, kBox);
        public static string kEmptyTri_Eq => shape(MyBase.DrawMode_Shape__Tri_Eq, kBox);
        public static string kEmptyTri_Adj => shape(MyBase.DrawMode_Shape__Tri_Adj, kBox);
        public static string kEmptyAngle_Adj => shape(MyBase.DrawMode_Shape__Angle_Adj, kBox);
        public static string kEmptyRect_Adj => shape(MyBase.DrawMode_Shape__Rect_Adj, kBox);
        public static string kEmptyPoly_Hex => shape(MyBase.DrawMode_Shape__Poly_Hex, kBox);
        public static string kEmptyPoly_Pent => shape(MyBase.DrawMode_Shape__Poly_Pent, kBox);
        public static string kEmptyPoly_Oct => shape(MyBase.DrawMode_Shape__Poly_Oct, kBox);
        public static string kEmptyImage => shape(MyBase.DrawMode_Shape__Image, kBox);
        public static string kEmptyProtractor => shape(MyBase.DrawMode_Shape__Protractor, "my_grid_w=\"16\" my_grid_h=\"8\"");
        public static string kEmptyFreeDraw => shape(MyBase.DrawMode_Shape__FreeDraw, kBox);
        public static string kEmptyGrid => shape(MyBase.DrawMode_Shape__Grid, kGrid);
        public static string kEmptyNumLine => shape(MyBase.DrawMode_Shape__NumLine, "my_grid_len_left=\"5\" my_grid_len_right=\"5\"");
        public static string kEmptyTextField => makeShape_textField(mo(Entity.EmptyBox), false);
        public static string kEmptyText_Eq_deg => makeShape_textField(mo(Entity.EmptyBox) + mo(Entity.Deg_But), false);
        public static string kEmptyText_Eq_rad => makeShape_textField(mo(Entity.EmptyBox) + mi("rad"), false);
        public static string kEmptyText_Eq_pts => makeShape_textField(mo(Entity.lpar) + mo(Entity.EmptyBox) + mo(Entity.comma) + mo(Entity.EmptyBox) + mo(Entity.rpar), false);

        /// <summary>
        /// A text-box shape holding the markup in its text field (markup that is a text field
        /// already is the shape's field as it is); stretched fits the text's width.
        /// </summary>
        public static string makeShape_textField(string xml, bool stretched)
        {
            if (!xml.StartsWith("<my_textfield")) xml = my_textfield(mrow(xml));
            return shape(MyBase.DrawMode_Shape__TextBox, stretched ? MyAttrs.attr___my_stretch() : "", xml);
        }

        //============================  reading markup text
        public static string fixXml(string xml) { return CloudML.fixXml(xml); }

        /// <summary>
        /// The root element of the markup, or null when it does not parse. Entity text and bare
        /// ampersands are fixed first; quiet skips the report of bad markup.
        /// </summary>
        public static XmlElement Get_XmlDocElement(string indent, string xml, bool doAssert = false, bool quiet = false, bool keepSpace = false)
        {
            if (string.IsNullOrWhiteSpace(xml)) return null;
            XmlDocument doc = new XmlDocument { PreserveWhitespace = keepSpace };
            try
            {
                doc.LoadXml(fixXml(xml));
                return doc.DocumentElement;
            }
            catch (XmlException e)
            {
                if (!quiet) MyDebug.DPrint(indent + "bad xml: " + e.Message + "   '" + xml + "'");
                if (doAssert) MyDebug.DoAssert(false, "bad xml: " + e.Message);
                return null;
            }
        }
        public static XmlElement Get_XmlDocElement(string indent, MyXml xml, bool doAssert = false, bool quiet = false)
        {
            return Get_XmlDocElement(indent, xml?.xml_str, doAssert, quiet);
        }

        public static bool CheckIfValidXml(string xml) { return Get_XmlDocElement("", xml, false, true) != null; }
        public static bool test_XmlIsValid(string indent, string xml) { return Get_XmlDocElement(indent, xml, false, true) != null; }
        public static void DumpXml(string indent, string xml) { CloudML.XmlDPrint(indent, xml); }
        public static string makeReadable(string xml) { return xml?.Replace("><", ">\n<"); }

        public static string getInnerText(string xml) { return Get_XmlDocElement("", xml, false, true)?.InnerText ?? ""; }
        public static string getXml_InnerXml(string indent, string xml) { return Get_XmlDocElement(indent, xml, false, true)?.InnerXml; }

        /// <summary>
        /// The inner markup when the root is the named element; anything else comes back as given.
        /// </summary>
        public static string StripElementOuter(string indent, string xml, string element)
        {
            XmlElement xe = Get_XmlDocElement(indent, xml, false, true);
            return (xe != null && xe.LocalName == element) ? xe.InnerXml : xml;
        }
        /// <summary>
        /// Renames every element of one name, keeping attributes and content.
        /// </summary>
        public static string ReplaceElementOuter(string indent, string xml, string from, string to)
        {
            if (xml == null) return null;
            return Regex.Replace(xml, "<(/?)" + Regex.Escape(from) + "(?=[\\s/>])", "<$1" + to);
        }
        /// <summary>
        /// Drops every element of one name with its content; the markup may hold several siblings.
        /// </summary>
        public static string RemoveElement(string indent, string xml, string element)
        {
            XmlElement xe = Get_XmlDocElement(indent, mrow_wrapper(xml), false, true);
            if (xe == null) return xml;
            foreach (XmlNode n in xe.GetElementsByTagName(element).Cast<XmlNode>().ToArray()) { n.ParentNode.RemoveChild(n); }
            return xe.InnerXml;
        }

        /// <summary>
        /// Makes each given part one mrow; a part that does not parse even wrapped marks the
        /// element for deletion.
        /// </summary>
        public static void verifyWrapped(ref bool delete_me, ref string a, ref string b, ref string c)
        {
            string[] parts = { a, b, c };
            for (int i = 0; i < 3; i++)
            {
                if (!APP.isValid(parts[i])) continue;
                parts[i] = part(parts[i]);
                if (Get_XmlDocElement("", parts[i], false, true) == null) delete_me = true;
            }
            a = parts[0]; b = parts[1]; c = parts[2];
        }

        /// <summary>
        /// The parts of a compound element, whether it comes alone or as the one child of a row.
        /// </summary>
        private static bool compoundParts(string xml, string element, int count, out string[] parts)
        {
            parts = new string[count];
            XmlElement xe = Get_XmlDocElement("", xml, false, true);
            while (xe != null && (xe.LocalName == "mrow" || xe.LocalName == "mrow_wrapper") && xe.ChildNodes.Count == 1) { xe = xe.FirstChild as XmlElement; }
            if (xe == null || xe.LocalName != element || xe.ChildNodes.Count < count) return false;
            for (int i = 0; i < count; i++) parts[i] = xe.ChildNodes[i].OuterXml;
            return true;
        }
        public static bool msup_xml(string xml, out string xmlBase, out string xmlSup)
        {
            bool ok = compoundParts(xml, "msup", 2, out string[] p); xmlBase = p[0]; xmlSup = p[1]; return ok;
        }
        public static bool msub_xml(string xml, out string xmlBase, out string xmlSub)
        {
            bool ok = compoundParts(xml, "msub", 2, out string[] p); xmlBase = p[0]; xmlSub = p[1]; return ok;
        }
        public static bool msubsup_xml(string xml, out string xmlBase, out string xmlSub, out string xmlSup)
        {
            bool ok = compoundParts(xml, "msubsup", 3, out string[] p); xmlBase = p[0]; xmlSub = p[1]; xmlSup = p[2]; return ok;
        }
        public static bool mroot_xml(string xml, out string xmlBase, out string xmlIndex)
        {
            bool ok = compoundParts(xml, "mroot", 2, out string[] p); xmlBase = p[0]; xmlIndex = p[1];
            return ok && !isSqrtIndex(xmlIndex);
        }
        public static bool msqrt_xml(string xml, out string xmlBase)
        {
            bool ok = compoundParts(xml, "mroot", 2, out string[] p); xmlBase = p[0];
            return ok && isSqrtIndex(p[1]);
        }
        private static bool isSqrtIndex(string index_xml)
        {
            string inner = getXml_InnerXml("", index_xml);
            return inner == null || inner == kMRoot_Sqrt_raw || plainText(index_xml).Trim() == "";
        }
        /// <summary>
        /// A superscript's base and exponent as plain text, for example "x" and "3".
        /// </summary>
        public static bool msup_text(string xml, out string textBase, out string text)
        {
            textBase = text = null;
            if (!msup_xml(xml, out string b, out string s)) return false;
            textBase = plainText(b); text = plainText(s);
            return true;
        }

        /// <summary>
        /// The characters of the markup, entities turned into their text.
        /// </summary>
        public static string plainText(string xml) { return plainText(Get_XmlDocElement("", xml, false, true)); }
        public static string plainText(XmlNode xN)
        {
            if (xN == null) return "";
            if (xN is XmlText || xN is XmlWhitespace) return getStringForEntity(xN.Value);
            StringBuilder sb = new StringBuilder();
            foreach (XmlNode c in xN.ChildNodes) sb.Append(plainText(c));
            return sb.ToString();
        }

        public static bool getNumber(string xml, out int val)
        {
            return int.TryParse(plainText(xml).Replace(Entity.minus.getUCode(), "-").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out val);
        }
        public static bool getNumber(string xml, out float val)
        {
            return float.TryParse(plainText(xml).Replace(Entity.minus.getUCode(), "-").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out val);
        }

        //============================  entities
        private static Dictionary<string, EntityPair> byName { get { Entity.init_Entity(""); return Entity.byName; } }
        private static Dictionary<string, EntityPair> byUCode { get { Entity.init_Entity(""); return Entity.byUCode; } }

        /// <summary>
        /// "@@name;", "&amp;name;" or a bare name, to the bare name.
        /// </summary>
        private static string bareName(string s)
        {
            if (s == null) return null;
            if (s.StartsWith(CloudML.kAmpsandReplacement)) s = s.Substring(CloudML.kAmpsandReplacement.Length);
            else if (s.StartsWith("&")) s = s.Substring(1);
            return s.TrimEnd(';');
        }
        /// <summary>
        /// Only the markup form "@@name;" is looked up.
        /// </summary>
        public static EntityPair getUCodeFor_Entity(string s)
        {
            if (s == null || !s.StartsWith(CloudML.kAmpsandReplacement)) return null;
            return getEntityPair_Name(s);
        }
        /// <summary>
        /// A character with no entity of its own is named by its code point, "u00E9" for é, so
        /// whatever is typed keeps its character through the markup.
        /// </summary>
        public static EntityPair getEntityPair_Name(string s)
        {
            if (string.IsNullOrEmpty(s)) return null;
            string n = bareName(s);
            lock (byName)
            {
                if (byName.TryGetValue(n, out EntityPair e)) return e;
                if (Regex.IsMatch(n, "^u[0-9A-F]{4,6}$") && int.TryParse(n.Substring(1), NumberStyles.HexNumber, null, out int cp) && cp <= 0x10FFFF)
                    return addCharEntity(char.ConvertFromUtf32(cp));
            }
            return null;
        }
        public static EntityPair getEntityPair_UCode(string ucode)
        {
            if (string.IsNullOrEmpty(ucode)) return null;
            lock (byName)
            {
                return byUCode.TryGetValue(ucode, out EntityPair e) ? e : addCharEntity(ucode);
            }
        }
        private static EntityPair addCharEntity(string s)
        {
            bool one = s.Length == 1 || (s.Length == 2 && char.IsSurrogatePair(s, 0));
            if (!one || char.IsControl(s, 0) || char.IsSurrogate(s, 0) && s.Length == 1) return null;
            EntityPair e = new EntityPair("u" + char.ConvertToUtf32(s, 0).ToString("X4"), s);
            byName[e._name] = e;
            byUCode[s] = e;
            return e;
        }
        public static EntityPair getEntityPair(string glyph) { return getUCodeFor_Entity(glyph) ?? getEntityPair_UCode(glyph); }
        /// <summary>
        /// The markup form of the entity for a character, "" when there is none.
        /// </summary>
        public static string getEntityFor_UCode(string ucode) { return getEntityPair_UCode(ucode)?.getEntity() ?? ""; }
        /// <summary>
        /// The text of "@@name;"; text that names no entity comes back as given.
        /// </summary>
        public static string getStringForEntity(string s)
        {
            if (s == null || !s.Contains(CloudML.kAmpsandReplacement)) return s;
            return Regex.Replace(s, "@@([A-Za-z0-9_]+);?", m => getEntityPair_Name(m.Groups[1].Value)?.getStr() ?? m.Value);
        }

        public static bool isNodeElement(string element) { return element == "mo" || element == "mi" || element == "mn" || element == "mtext"; }
        public static string GetMLElementFor(char c) { return char.IsLetter(c) ? "mi" : char.IsDigit(c) ? "mn" : "mo"; }

        public static bool isLetter_Digit(MyNode mn, out string letter)
        {
            letter = mn?.myUChar;
            return letter != null && letter.Length == 1 && char.IsLetterOrDigit(letter[0]);
        }
        /// <summary>
        /// A digit or the decimal point.
        /// </summary>
        public static bool isNumber_Digit(MyNode mn, out string letter)
        {
            letter = mn?.myUChar;
            return letter != null && letter.Length == 1 && (char.IsDigit(letter[0]) || letter[0] == '.');
        }
        public static bool isNumber_Digit_numsOnly(MyNode mn, out string letter)
        {
            letter = mn?.myUChar;
            return letter != null && letter.Length == 1 && char.IsDigit(letter[0]);
        }
        public static bool isVariable(string uchar) { return uchar != null && uchar.Length == 1 && char.IsLetter(uchar[0]); }
        public static bool isGreekVariable(EntityPair ent)
        {
            string u = ent?.getUCode();
            return u != null && u.Length == 1 && u[0] >= '\u0391' && u[0] <= '\u03c9';
        }

        //============================  delimiters and stretching characters
        private static List<string> ucodes(params EntityPair[] ents) { return ents.Select(e => e.getUCode()).ToList(); }
        public static List<string> myLeftBraces = ucodes(Entity.lpar, Entity.lbrack, Entity.lbrace);
        public static List<string> myRightBraces = ucodes(Entity.rpar, Entity.rbrack, Entity.rbrace);
        public static List<string> myDelimiters = myLeftBraces.Concat(myRightBraces).Append(Entity.vert.getUCode()).ToList();
        public static List<string> myStretchChars = myDelimiters.Concat(ucodes(Entity.topBrace, Entity.botBrace, Entity.topBrack,
            Entity.botBrack, Entity.botPar, Entity.topArc, Entity.int_)).ToList();
        /// <summary>
        /// Opening brackets match the height of what follows them, closing ones of what precedes them.
        /// </summary>
        public static List<string> myMatchSibling_r = myLeftBraces;
        public static List<string> myMatchSibling_l = myRightBraces;

        /// <summary>
        /// The entity look-ups; the character sets above are built with the class.
        /// </summary>
        public static void initSpecialChars(string indent)
        {
            Entity.init_Entity(indent);
            MyDebug.DPrint(indent + "initSpecialChars: " + myStretchChars.Count + " stretching characters");
        }
        public static bool isDelimiter(string indent, MyBase mb, List<string> set) { return mb is MyNode n && set.Contains(n.myUChar); }
        public static bool isStretchChar(string uchar) { return myStretchChars.Contains(uchar); }
        /// <summary>
        /// A closing bracket takes the tallest height found to its left, an opening one to its right.
        /// </summary>
        public static bool isMatchMax_Left(string uchar) { return myRightBraces.Contains(uchar); }
        public static bool isMatchMax_Right(string uchar) { return myLeftBraces.Contains(uchar); }
    }
}
