/*
 * Turns XML strings into parsed DOM elements after cleaning them up, builds small element strings,
 * and prints XML trees to the debug log. Every Get_XmlDocElement overload ends in the
 * three-argument version, which removes empty mrow pairs, runs fixXml (pads empty mi, strips line
 * breaks, rewrites ampersands through fixEntityStr), then loads the text with XmlDocument.
 * getXmlStr_forElement and the public XmlDPrint parse through that path, and the private XmlDPrint
 * walks the tree it returns. The only shared state is the static fixCount, which fixEntityStr
 * bumps whenever it rewrites every '&'. The element-name constants and kTest hold fixed strings
 * for building and testing cloud XML.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using EqE_App;
using DebugStuff;
using static DebugStuff.Global;


namespace TMA_Cloud {
    public partial class CloudML {

        /// <summary>
        /// Static, so one count is shared by all callers; it only grows, and only in fixEntityStr's
        /// branch that replaces every '&amp;' with the placeholder.
        /// </summary>
        private static int fixCount = 0; // Global Static use

        /// <summary>
        /// Element names for cloud XML; the diagram below sketches how cloud, fileSys and their
        /// children nest.
        /// </summary>
        public const string Ele__cloud = "cloud";
        public const string Ele__content = "content";
        public const string Ele__fileSys = "fileSys";
        public const string Ele__my_group = "my_group";
        public const string Ele__file = "file";
        public const string Ele__voice = "voice";
        public const string Ele__image = "image";
        public const string Ele__file_header = "file_header";
        public const string Ele__owner = "owner";
        public const string Ele__dir = "dir";
        public const string Ele__name = "name";
        public const string Ele__list = "list";
        public const string Ele__eq_list = "eq_list";
        public const string Ele__obj = "obj";
        public const string Ele__bool = "bool";
        public const string Ele__int = "int";
        public const string Ele__int1 = "int1";
        public const string Ele__long = "long";
        public const string Ele__time = "time";
        public const string Ele__from = "from";
        public const string Ele__msg_filename = "msg_filename";
        public const string Ele__msg_xml = "msg_xml";
        public const string Ele__msg = "msg";
        public const string Ele__misc = "misc";
        public const string Ele__misc1 = "misc1";
        public const string Ele__misc2 = "misc2";
        public const string Ele__thread = "thread";
        public const string Ele__pdf = "pdf";
        public const string Ele__page = "page";
        public const string Ele__cdata = "cdata";
        /// <summary>
        /// The .NET DOM names text nodes "#text", and Get_XmlDocElement rejects any parsed element
        /// whose OuterXml contains this literal.
        /// </summary>
        public const string Ele__mtext = "#text";

        public const string Ele__float = "float";
        public const string Ele__insertAt = "insertAt";
        public const string Ele__removeFrom = "removeFrom";
        public const string Ele__replaceFrom = "replaceFrom";
        public const string Ele__currentStep = "currentStep";

        /// <summary>
        /// CDATA section delimiters kept as plain strings so a CDATA block can be built by
        /// concatenation.
        /// </summary>
        public const string Ele__cdata_start = "<![CDATA[";
        public const string Ele__cdata_end = "]]>";

        public const string Ele__serialized_binary = "serialized_binary";



        /*
		cloud
            |
            fileSys                       
            |    |     |     |     |     |
            dir,  my_group, file, image
        */

        public static string kTest {
            get {
                // The sample writes entities as "@@name;" (for example "@@Space;") instead of
                // "&name;", matching kAmpsandReplacement. Since it holds no '&', fixEntityStr
                // leaves it unchanged and it can be loaded directly by Get_XmlDocElement.
                return
            "<my_project  my_" +
        Ele__page + "=\"0\" " +
            "><" + Ele__list + "><" + Ele__obj + "><my_page  my_stretch=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_filename=\"Test4.tma\" my_justify=\"Left\"><my_section my_widthp=\"100\"  my_stretch=\"True\" my_matched_w=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><my_eqrow_cmt my_widthp=\"100\"  my_stretch=\"True\" my_matched_w=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><my_eqlabel  my_stretch_h=\"True\" my_row=\"1\" my_col=\"1\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mrow><mrow><mi>@@A;</mi><mi>@@1;</mi><mi>@@hyphen;</mi></mrow></mrow></my_eqlabel><my_eq_cmt my_widthp=\"100\"  my_stretch=\"True\" my_matched_h=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mi>@@T;</mi><mi>@@e;</mi><mi>@@s;</mi><mi>@@t;</mi><mo>@@Space;</mo><mi>@@d;</mi><mi>@@e;</mi><mi>@@m;</mi><mi>@@o;</mi><mo>@@Space;</mo><mi>@@f;</mi><mi>@@i;</mi><mi>@@l;</mi><mi>@@e;</mi></my_eq_cmt></my_eqrow_cmt><my_eqrow my_widthp=\"100\"  my_newrow=\"True\" my_stretch=\"True\" my_matched_w=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><my_eqlabel  my_stretch_h=\"True\" my_row=\"1\" my_col=\"1\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mrow><mrow><mi>@@A;</mi><mi>@@2;</mi></mrow></mrow></my_eqlabel><my_cell my_widthp=\"37\"  my_matched_h=\"True\" my_row=\"1\" my_col=\"2\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Right\"><mn>@@2;</mn><mn>@@0;</mn><mi>@@x;</mi></my_cell><my_cell  my_matched_h=\"True\" my_row=\"1\" my_col=\"3\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><mo>@@equals;</mo></my_cell><my_cell my_widthp=\"-1\"  my_stretch=\"True\" my_matched_h=\"True\" my_row=\"1\" my_col=\"4\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><mn>@@6;</mn><mn>@@0;</mn><my_row_note my_widthp=\"33\"  my_stretch_h=\"True\" my_docked_r=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_enabled=\"True\" my_justify=\"Left\"><mrow  my_stretch=\"True\" my_stretch_h=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><mo>@@EmptyBox;</mo></mrow></my_row_note></my_cell></my_eqrow><my_eqrow my_widthp=\"100\"  my_stretch=\"True\" my_matched_w=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><my_eqlabel  my_stretch_h=\"True\" my_row=\"1\" my_col=\"1\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mrow><mrow><mi>@@A;</mi><mi>@@3;</mi></mrow></mrow></my_eqlabel><my_cell my_widthp=\"37\"  my_matched_h=\"True\" my_row=\"1\" my_col=\"2\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Right\"><mfrac><mrow  my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mo>@@1;</mo></mrow><mrow  my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mn>@@2;</mn><mn>@@0;</mn></mrow></mfrac><mn>@@2;</mn><mn>@@0;</mn><mi>@@x;</mi></my_cell><my_cell  my_matched_h=\"True\" my_row=\"1\" my_col=\"3\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><mo>@@equals;</mo></my_cell><my_cell my_widthp=\"-1\"  my_stretch=\"True\" my_matched_h=\"True\" my_row=\"1\" my_col=\"4\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><mn>@@6;</mn><mn>@@0;</mn><mfrac><mrow  my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mo>@@1;</mo></mrow><mrow><mn>@@2;</mn><mn>@@0;</mn></mrow></mfrac><my_row_note my_widthp=\"33\"  my_stretch_h=\"True\" my_docked_r=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_enabled=\"True\" my_justify=\"Left\"><mrow  my_stretch=\"True\" my_stretch_h=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><mo>@@EmptyBox;</mo></mrow></my_row_note></my_cell></my_eqrow><my_eqrow my_widthp=\"100\"  my_stretch=\"True\" my_matched_w=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><my_eqlabel  my_stretch_h=\"True\" my_row=\"1\" my_col=\"1\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mrow><mrow><mi>@@A;</mi><mi>@@4;</mi></mrow></mrow></my_eqlabel><my_cell my_widthp=\"37\"  my_matched_h=\"True\" my_row=\"1\" my_col=\"2\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Right\"><mfrac  my_deleted=\"True\"><mrow  my_deleted=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mo  my_deleted=\"True\">@@1;</mo></mrow><mrow  my_deleted=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mn  my_deleted=\"True\">@@2;</mn><mn  my_deleted=\"True\">@@0;</mn></mrow></mfrac><mn  my_deleted=\"True\">@@2;</mn><mn  my_deleted=\"True\">@@0;</mn><mi>@@x;</mi></my_cell><my_cell  my_matched_h=\"True\" my_row=\"1\" my_col=\"3\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><mo>@@equals;</mo></my_cell><my_cell my_widthp=\"-1\"  my_stretch=\"True\" my_matched_h=\"True\" my_row=\"1\" my_col=\"4\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><mn  my_deleted=\"True\">@@6;</mn><mn  my_deleted=\"True\">@@0;</mn><mfrac  my_deleted=\"True\"><mrow  my_deleted=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mo  my_deleted=\"True\">@@1;</mo></mrow><mrow  my_deleted=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mn  my_deleted=\"True\">@@2;</mn><mn  my_deleted=\"True\">@@0;</mn></mrow></mfrac><mn>@@3;</mn><my_row_note my_widthp=\"33\"  my_stretch_h=\"True\" my_docked_r=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_enabled=\"True\" my_justify=\"Left\"><mrow  my_stretch=\"True\" my_stretch_h=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><mo>@@EmptyBox;</mo></mrow></my_row_note></my_cell></my_eqrow><my_eqrow my_widthp=\"100\"  my_stretch=\"True\" my_matched_w=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><my_eqlabel  my_stretch_h=\"True\" my_row=\"1\" my_col=\"1\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mrow><mrow><mi>@@A;</mi><mi>@@5;</mi></mrow></mrow></my_eqlabel><my_cell my_widthp=\"37\"  my_matched_h=\"True\" my_row=\"1\" my_col=\"2\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Right\"><mi>@@x;</mi></my_cell><my_cell  my_matched_h=\"True\" my_row=\"1\" my_col=\"3\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><mo>@@equals;</mo></my_cell><my_cell my_widthp=\"-1\"  my_color_1=\"True\" my_stretch=\"True\" my_matched_h=\"True\" my_row=\"1\" my_col=\"4\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><mn>@@3;</mn><my_row_note my_widthp=\"33\"  my_stretch_h=\"True\" my_docked_r=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_enabled=\"True\" my_justify=\"Left\"><mrow  my_color_1=\"True\" my_stretch=\"True\" my_stretch_h=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><mo>@@EmptyBox;</mo></mrow></my_row_note></my_cell></my_eqrow></my_section></my_page></obj></list></my_project>";
            }
        }


        public static System.Xml.XmlElement Get_XmlDocElement(string indent, MyXml my_xml) {
            // Parses the raw string held in the MyXml wrapper.
            return Get_XmlDocElement(indent, my_xml.xml_str);
        }
        public static System.Xml.XmlElement Get_XmlDocElement(string indent, string xml) {
            // Drops the badXml flag, so this caller sees only a null result on failure.
            return Get_XmlDocElement(indent, xml, out _);
        }
        /// <summary>
        /// Returns the root element, or null with badXml set when parsing fails or the result
        /// contains the "#text" literal. Null or blank input also returns null, but badXml stays
        /// false.
        /// </summary>
        public static System.Xml.XmlElement Get_XmlDocElement(string indent, string xml, out bool badXml) {
            badXml = false;
            // Only null, "" and a single space count as blank; other whitespace-only strings go on
            // to the parser and land in the catch.
            if (xml == null || xml == "" || xml == " ") { return null; }
            // Matches only the exact text "<mrow></mrow>"; an empty mrow with attributes or inner
            // whitespace is kept.
            xml = xml.Replace("<mrow></mrow>", ""); // Not sure why but some mi objects go empty


            XmlElement element = null;
            var xDoc = new XmlDocument();
            // Must run before LoadXml: a bare '&' or line break would otherwise reach the parser.
            // For example "<mi></mi>\n<mo>&</mo>" becomes "<mi> </mi><mo>@@amp</mo>".
            xml = fixXml(xml);
            try {
                // LoadXml throws on malformed text, which the catch below turns into a null
                // result.
                xDoc.LoadXml(xml);
                element = xDoc.DocumentElement;
                // The "#text" check is a substring test on the whole serialized element, so the
                // literal anywhere in content or attributes rejects the document.
                if (element == null || element.OuterXml == null || element.OuterXml.Contains(Ele__mtext)) {
                    MyDebug.DPrint(sprintf("{0}bad xml: {1}", indent, element.OuterXml));
                    badXml = true;
                    return null;
                }
            } catch (Exception e) {
                MyDebug.DPrint_whereFrom(sprintf("{0} bad xml: ", indent));
                MyDebug.DPrint(sprintf("{0} bad xml: ", indent));
                MyDebug.DPrint(sprintf("{0} bad xml: ", indent));
                MyDebug.DPrint(sprintf("{0} bad xml: '{1}'", indent, xml), MyDebug.kNoTrim);
                MyDebug.DPrint(sprintf("{0} bad xml: {1}", indent, e.Message));
                MyDebug.DPrint(sprintf("{0} bad xml: {1}", indent, e.StackTrace), MyDebug.kNoTrim);
                element = null;
                badXml = true;
            }
            return element;
        }


        /// <summary>
        /// Follows only the first-child chain down from the root and returns the OuterXml of the
        /// first element with the given local name, or "" when none matches or parsing fails. For
        /// "&lt;a&gt;&lt;b&gt;&lt;c&gt;x&lt;/c&gt;&lt;/b&gt;&lt;/a&gt;" and "c" it visits a, b, c
        /// and returns "&lt;c&gt;x&lt;/c&gt;". The loop stops at a node with no children or whose
        /// first child is not an element. So an empty matching element, or one reached only through
        /// a later sibling, is not returned.
        /// </summary>
        public static string getXmlStr_forElement(string indent, string xml, string element) {
            string ret = "";
            var rootElem = Get_XmlDocElement(indent, xml);
            for (System.Xml.XmlElement node = rootElem; node != null && node.HasChildNodes; node = node.FirstChild as System.Xml.XmlElement) {
                if (node.LocalName == element) {
                    return node.OuterXml;
                }
            }
            return ret;
        }

        /// <summary>
        /// Neither inner nor attribs is escaped; both are inserted as given. For example ("5",
        /// "int") gives "&lt;int&gt;5&lt;/int&gt;", and adding attribs "a=\"1\"" gives "&lt;int
        /// a=\"1\"&gt;5&lt;/int&gt;".
        /// </summary>
        public static string CreateXml(string inner, string element, string attribs = "") {
            if (attribs == "") {
                return sprintf("<{1}>{0}</{1}>", inner, element);
            } else {
                return sprintf("<{1} {2}>{0}</{1}>", inner, element, attribs);
            }
        }

        // Don't allow nested elements, eg Eq within Eq
        public static string CreateXml_NestChk(string inner, string element, string attribs = "") {
            // Checks both "<name>" and "<name " so an inner opening tag with attributes is caught
            // too; a null inner skips the check and goes straight to CreateXml.
            if (inner != null) {
                MyDebug.DoAssert(!inner.Contains("<" + element + ">") && !inner.Contains("<" + element + " "),
                    "Nesting not allowed for: " + element + "    inner: " + inner);
            }
            return CreateXml(inner, element, attribs);
        }

        /// <summary>
        /// Parses the string through Get_XmlDocElement with "Dump: " added to the indent for its
        /// error lines, then dumps the tree. Returns false when nothing was printed because parsing
        /// gave null. The caller-info values are passed down so every printed line is credited to
        /// the original caller rather than to this file.
        /// </summary>
        public static bool XmlDPrint(string indent, string xml, 
            [System.Runtime.CompilerServices.CallerMemberName] string memberName = "", 
            [System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "", 
            [System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0) {
            bool didDump = false;
            System.Xml.XmlElement xml_element = CloudML.Get_XmlDocElement(indent + "Dump: ", new EqE_App.MyXml(xml));
            if (xml_element != null) {
                XmlDPrint(indent, xml_element, memberName, sourceFilePath, sourceLineNumber);
                didDump = true;
            }
            return didDump;
        }

        // Nested MathML in M$ Word serilized COM format encode < as &lt; so we get &lt;m:log  When READING
        // hence this XML reader receives illegal XML because the entitity is unknown
        private static void XmlDPrint(string indent, System.Xml.XmlNode xNode, 
            [System.Runtime.CompilerServices.CallerMemberName] string memberName = "", 
            [System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "", 
            [System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0) {
            // Attributes are joined as name=value pairs separated by two spaces. A node with no
            // children prints as one self-closing line; otherwise the open tag, each child four
            // spaces deeper, then the close tag. Text nodes have no children and no attributes, so
            // they print as "<#text />" without their value.
            if (xNode != null) {
                string attribs = "";
                if (xNode.Attributes != null) {
                    foreach (System.Xml.XmlAttribute xmlAttrib in xNode.Attributes) {
                        attribs += sprintf("{0}={1}  ", xmlAttrib.Name, xmlAttrib.Value);
                    }
                }
                if (!xNode.HasChildNodes) {
                    MyDebug.DPrint(sprintf("{0}<{1} {2}/>", indent, xNode.LocalName, attribs), 
                        false, memberName, sourceFilePath, sourceLineNumber);
                    return;
                } else {
                    MyDebug.DPrint(sprintf("{0}<{1} {2}>", indent, xNode.LocalName, attribs), 
                        false, memberName, sourceFilePath, sourceLineNumber);
                }
                foreach (XmlNode childNode in xNode) {
                    XmlDPrint(indent + "    ", childNode, memberName, sourceFilePath, sourceLineNumber);
                }
                MyDebug.DPrint(sprintf("{0}</{1}>", indent, xNode.LocalName), 
                    false, memberName, sourceFilePath, sourceLineNumber);
            }
        }

        public static string kAmpsandReplacement { get { return "@@"; } }

        public static string fixEntityStr(string xmlStr) {
            string outStr = xmlStr;
            if (!APP.isValid(xmlStr)) { return outStr; }
            if (xmlStr.Contains("<mo>&</mo>")) {
                // F0 has a differnt entity representation of "Ampersand" used for angle bracket formattings {}->lb rb. 
                // This is an Ampersand used in an MathML equation and NOT an & XML escape placeholder
                outStr = xmlStr.Replace("<mo>&</mo>", "<mo>@@amp</mo>");
            } else if (xmlStr.Contains("&")) {
                fixCount++;
                outStr = xmlStr.Replace("&", kAmpsandReplacement); // This places an entity in, eg &lt; CANNOT unfix this
            }
            return outStr;
        }

        // Be careful. This may mess up previously "fixed" entities.
        public static string unfixAmpEntity(string entity) {
            // Replaces every "@@" with '&', whether it came from fixEntityStr or was already in
            // the text. So "@@lt;" becomes "&lt;", and the "@@amp" made from "<mo>&</mo>" becomes
            // "&amp" with no semicolon.
            return entity.Replace(kAmpsandReplacement, "&");
        }

        /// <summary>
        /// Order matters: empty mi elements are padded to "&lt;mi&gt; &lt;/mi&gt;" first, then CR
        /// and LF are removed everywhere, including inside text and attribute values, so lines join
        /// with no space between them; ampersands are rewritten last.
        /// </summary>
        public static string fixXml(string xml) {
            xml = xml.Replace("<mi></mi>", "<mi> </mi>");
            xml = xml.Replace("\n", "");
            xml = xml.Replace("\r", "");
            xml = fixEntityStr(xml);
            return xml;
        }
    } // Class
}
