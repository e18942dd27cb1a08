/*
 * Holds an element's my_* attributes as an ordered name/value table and converts it to and from
 * XML attribute text. GetAttribs fills a table from an XmlNode. The typed properties read and
 * write that table through small get/set helpers, which treat a default value as an absent
 * attribute. ToString writes the table back in the same order with XML escaping, and MergeAttr and
 * MergeAttrForInsert copy entries between tables. The static attr___ builders and the strip
 * methods work directly on XML strings, without any table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using DebugStuff;

namespace EqE_App
{
    /// <summary>
    /// The my_* attributes of one element, kept by attribute name in the order they were set, so
    /// whatever was read is written back. Flags are present with "True" or absent; the typed
    /// properties read and write the same table.
    /// </summary>
    public class MyAttrs
    {
        /// <summary>
        /// The table itself never reads this; setScaler fills it only while it is still null.
        /// </summary>
        public MyBase owner;

        /// <summary>
        /// _names and _vals always hold the same set of names, since only setAttr changes them:
        /// _names fixes the write order and _vals holds the values.
        /// </summary>
        private readonly List<string> _names = new List<string>();
        private readonly Dictionary<string, string> _vals = new Dictionary<string, string>();

        public MyAttrs(MyBase _owner) { owner = _owner; }

        /// <summary>
        /// Copies entries in the source's order; the owner is the one passed in, not the source's,
        /// and a null source gives an empty table.
        /// </summary>
        public MyAttrs(MyAttrs attr, MyBase _owner = null)
        {
            owner = _owner;
            if (attr != null) { foreach (string n in attr._names) { setAttr(n, attr._vals[n]); } }
        }

        //============================  the table
        public string getAttr(string name) { return _vals.TryGetValue(name, out string v) ? v : null; }
        /// <summary>
        /// A name that already exists keeps its place in the order, a new name goes to the end, and
        /// null deletes. Example: with my_row then my_col set, setAttr("my_row", "4") still leaves
        /// my_row written first.
        /// </summary>
        public void setAttr(string name, string val)
        {
            if (val == null) { if (_vals.Remove(name)) { _names.Remove(name); } return; }
            if (!_vals.ContainsKey(name)) { _names.Add(name); }
            _vals[name] = val;
        }
        /// <summary>
        /// Flags match "true" in any case, so "TRUE" counts; setB writes "True" or deletes, so
        /// false and absent are stored the same way.
        /// </summary>
        private bool getB(string n) { string v = getAttr(n); return v != null && v.Equals("true", StringComparison.OrdinalIgnoreCase); }
        private void setB(string n, bool b) { setAttr(n, b ? "True" : null); }
        /// <summary>
        /// A missing or unparsable value reads as 0, because TryParse leaves the out value 0 on
        /// failure; setI deletes on 0, so a 0 is never written.
        /// </summary>
        private int getI(string n) { int.TryParse(getAttr(n), NumberStyles.Integer, CultureInfo.InvariantCulture, out int i); return i; }
        private void setI(string n, int i) { setAttr(n, i == 0 ? null : i.ToString(CultureInfo.InvariantCulture)); }
        /// <summary>
        /// Strings read as empty when absent, and setting null or empty deletes, so the two are
        /// indistinguishable.
        /// </summary>
        private string getS(string n) { return getAttr(n) ?? ""; }
        private void setS(string n, string s) { setAttr(n, string.IsNullOrEmpty(s) ? null : s); }

        /// <summary>
        /// Every attribute of N; a null node gives an empty set. Markup read through
        /// CloudML.fixXml has the '&amp;' of the escapes ToString wrote as "@@": those are undone.
        /// </summary>
        public static MyAttrs GetAttribs(string indent, XmlNode N)
        {
            // The cast picks the MyBase constructor; a bare null would match both constructors and
            // not compile.
            MyAttrs attr = new MyAttrs((MyBase)null);
            // Attribute names in an XmlNode are unique, so each attribute becomes one entry, in
            // document order.
            if (N?.Attributes != null) { foreach (XmlAttribute a in N.Attributes) { attr.setAttr(a.Name, SecurityElementUnescape(a.Value)); } }
            return attr;
        }

        /// <summary>
        /// Takes every attribute set in attr; the justification is left alone when skipJustify.
        /// </summary>
        public void MergeAttr(MyAttrs attr, bool skipJustify)
        {
            // Merging into itself is skipped. Names already here keep their position and take
            // attr's value, new names go to the end, and names found only here stay as they are.
            if (attr == null || attr == this) return;
            foreach (string n in attr._names.ToArray())
            {
                if (skipJustify && n == "my_justify") continue;
                setAttr(n, attr._vals[n]);
            }
        }

        /// <summary>
        /// A node typed over a placeholder takes the placeholder's colours and scale.
        /// </summary>
        public void MergeAttrForInsert(MyAttrs attr)
        {
            if (attr == null) return;
            foreach (string n in attr._names.ToArray())
            {
                // Only colour flags and my_scaler are copied; because false flags are absent, a
                // placeholder with no colour leaves the node's own colours in place.
                if (isColorAttr(n) || n == "my_scaler") { setAttr(n, attr._vals[n]); }
            }
        }

        //============================  text forms
        /// <summary>
        /// The attributes as they go inside a start tag, each with a leading space.
        /// </summary>
        public string ToString(bool no_color = false, bool no_cursor = false, bool no_select = false, bool no_marks = false)
        {
            // Each filter drops one group of names and the rest are written in table order.
            // Example: my_row 3 then my_stretch True give ` my_row="3" my_stretch="True"`; an
            // empty table gives an empty string.
            StringBuilder sb = new StringBuilder();
            foreach (string n in _names)
            {
                if (no_color && isColorAttr(n)) continue;
                if (no_cursor && (n == str___my_cursor_lt || n == str___my_cursor_rt || n == str___my_cursor_box)) continue;
                if (no_select && n == "my_selected") continue;
                if (no_marks && (n == "my_highlight" || n == "my_copied")) continue;
                sb.Append(' ').Append(n).Append("=\"").Append(SecurityElementEscape(_vals[n])).Append('"');
            }
            return sb.ToString();
        }
        /// <summary>
        /// The parameterless override writes every attribute, cursor, selection and marks included.
        /// </summary>
        public override string ToString() { return ToString(false, false, false, false); }

        public string ToStringSmall()
        {
            StringBuilder sb = new StringBuilder();
            // A short form with the my_ prefix dropped and values not escaped: my_row 3 and
            // my_stretch True give "row:3 stretch:True".
            foreach (string n in _names) { sb.Append(n.StartsWith("my_") ? n.Substring(3) : n).Append(':').Append(_vals[n]).Append(' '); }
            return sb.ToString().TrimEnd();
        }

        private static string SecurityElementEscape(string s)
        {
            // & is replaced first so the & of the later escapes is not escaped again: "<" becomes
            // "&lt;", not "&amp;lt;".
            return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }
        private static string SecurityElementUnescape(string s)
        {
            // Undoes only the four @@ forms; any other text, including a plain "&lt;", passes
            // through unchanged.
            return s.Replace("@@lt;", "<").Replace("@@gt;", ">").Replace("@@quot;", "\"").Replace("@@amp;", "&");
        }
        /// <summary>
        /// Covers my_color_1..5 and my_font_color_1..4, plus any other name with these prefixes,
        /// for both ToString's no_color filter and MergeAttrForInsert.
        /// </summary>
        private static bool isColorAttr(string n) { return n.StartsWith("my_color_") || n.StartsWith("my_font_color_"); }

        //============================  strings for xml built by hand
        public const string str___my_cursor_lt = "my_cursor_lt";
        public const string str___my_cursor_rt = "my_cursor_rt";
        public const string str___my_cursor_box = "my_cursor_box";
        public const string str___my_newrow = "my_newrow";

        /// <summary>
        /// Values go in unescaped, and more follows the attribute, so the builders nest:
        /// attr___my_row(2, attr___my_col(3)) gives ` my_row="2" my_col="3"`.
        /// </summary>
        private static string attr(string n, string v, string more) { return " " + n + "=\"" + v + "\"" + (more ?? ""); }
        /// <summary>
        /// A false flag writes nothing and returns only more, matching setB, which never stores a
        /// false flag.
        /// </summary>
        private static string attrB(string n, bool b, string more) { return b ? attr(n, "True", more) : (more ?? ""); }
        public static string attr___my_row(int r, string more = "") { return attr("my_row", r.ToString(), more); }
        public static string attr___my_col(int c, string more = "") { return attr("my_col", c.ToString(), more); }
        public static string attr___my_page(int p, string more = "") { return attr("my_page", p.ToString(), more); }
        public static string attr___my_margin_x(int x, string more = "") { return attr("my_margin_x", x.ToString(), more); }
        public static string attr___my_margin_y(int y, string more = "") { return attr("my_margin_y", y.ToString(), more); }
        /// <summary>
        /// Invariant culture keeps the decimal separator a dot, and scaler parses it back with the
        /// same culture.
        /// </summary>
        public static string attr___my_scaler(float s, string more = "") { return attr("my_scaler", s.ToString(CultureInfo.InvariantCulture), more); }
        public static string attr___my_justify(eHorzAlign j = eHorzAlign.Center, string more = "") { return attr("my_justify", j.ToString(), more); }
        public static string attr___my_stretch(bool b = true, string more = "") { return attrB("my_stretch", b, more); }
        public static string attr___my_stretch_h(bool b = true, string more = "") { return attrB("my_stretch_h", b, more); }
        public static string attr___my_matched_w(bool b = true, string more = "") { return attrB("my_matched_w", b, more); }
        public static string attr___my_matched_h(bool b = true, string more = "") { return attrB("my_matched_h", b, more); }
        public static string attr___my_matched_h_l(bool b = true, string more = "") { return attrB("my_matched_h_l", b, more); }
        public static string attr___my_matched_h_r(bool b = true, string more = "") { return attrB("my_matched_h_r", b, more); }
        public static string attr___my_no_cursor(bool b = true, string more = "") { return attrB("my_no_cursor", b, more); }
        /// <summary>
        /// Overload for a call that passes only the trailing text: a string can't bind to the bool
        /// parameter, so this one is chosen, and the flag is always written.
        /// </summary>
        public static string attr___my_no_cursor(string more) { return attrB("my_no_cursor", true, more); }
        public static string attr___my_no_cursor_lt(bool b = true, string more = "") { return attrB("my_no_cursor_lt", b, more); }
        public static string attr___my_no_cursor_rt(bool b = true, string more = "") { return attrB("my_no_cursor_rt", b, more); }
        public static string attr___my_docked_r(bool b = true, string more = "") { return attrB("my_docked_r", b, more); }
        public static string attr___my_newrow(bool b = true, string more = "") { return attrB(str___my_newrow, b, more); }
        public static string attr___my_inserted(bool b = true, string more = "") { return attrB("my_inserted", b, more); }
        public static string attr___my_stk_vert(bool b = true, string more = "") { return attrB("my_stk_vert", b, more); }
        public static string attr___my_fenced(bool b = true, string more = "") { return attrB("my_fenced", b, more); }

        /// <summary>
        /// Removes one attribute, whatever its value, from every element of the xml text.
        /// </summary>
        public static string stripTF_Attribute(string xml, string attr_name)
        {
            if (xml == null) return null;
            // Whitespace must come directly before the name and = directly after it, so
            // my_color_10 is not matched for my_color_1 and longer names ending in attr_name are
            // left alone; the value may be any text without a double quote.
            return Regex.Replace(xml, @"\s+" + Regex.Escape(attr_name) + "=\"[^\"]*\"", "");
        }
        /// <summary>
        /// Removes the cell and font colours; colour 1 (the red answer mark) stays when keep_red.
        /// </summary>
        public static string stripColors(string xml, bool keep_red)
        {
            if (xml == null) return null;
            // Cell colours 1..5 and font colours 1..5 are removed; with keep_red only my_color_1
            // survives.
            for (int i = 1; i <= 5; i++)
            {
                if (!(keep_red && i == 1)) { xml = stripTF_Attribute(xml, "my_color_" + i); }
                xml = stripTF_Attribute(xml, "my_font_color_" + i);
            }
            return xml;
        }
        /// <summary>
        /// my_copied is not removed here, only the selection and highlight marks.
        /// </summary>
        public static string stripSelections(string xml) { return stripTF_Attribute(stripTF_Attribute(xml, "my_selected"), "my_highlight"); }

        //============================  colours: one cell colour at a time
        public bool isColor_1 => getB("my_color_1");
        public bool isColor_2 => getB("my_color_2");
        public bool isColor_3 => getB("my_color_3");
        public bool isColor_4 => getB("my_color_4");
        public bool isColor_5 => getB("my_color_5");
        /// <summary>
        /// Keeps the cell colours exclusive: colour c is set and the other four deleted, so
        /// setColor(3) leaves only my_color_3="True". c = 0, as clrRowColor passes, matches none
        /// and deletes all five.
        /// </summary>
        private void setColor(int c) { for (int i = 1; i <= 5; i++) { setB("my_color_" + i, i == c); } }
        public void setColor_1() { setColor(1); }
        public void setColor_2() { setColor(2); }
        public void setColor_3() { setColor(3); }
        public void setColor_4() { setColor(4); }
        public void setColor_5() { setColor(5); }
        public void clrRowColor() { setColor(0); }
        public bool hasRowColor => isColor_1 || isColor_2 || isColor_3 || isColor_4 || isColor_5;

        /// <summary>
        /// Font colours are independent flags, not exclusive like the cell colours; several can be
        /// set at once.
        /// </summary>
        public bool fontColor1 { get => getB("my_font_color_1"); set => setB("my_font_color_1", value); }
        public bool fontColor2 { get => getB("my_font_color_2"); set => setB("my_font_color_2", value); }
        public bool fontColor3 { get => getB("my_font_color_3"); set => setB("my_font_color_3", value); }
        public bool fontColor4 { get => getB("my_font_color_4"); set => setB("my_font_color_4", value); }

        //============================  marks
        public bool isSelected => getB("my_selected");
        /// <summary>
        /// my_selected has no setter here: this class only reads or removes it.
        /// </summary>
        public void clrSelected() { setB("my_selected", false); }
        public bool isCopied => getB("my_copied");
        public void setCopied() { setB("my_copied", true); }
        public void clrCopied() { setB("my_copied", false); }
        public bool isDeletedAttr => getB("my_deleted");
        public void setDeleted() { setB("my_deleted", true); }
        public void clrDeleted() { setB("my_deleted", false); }
        public bool isHighlightAttr => getB("my_highlight");
        public void setHighlight() { setB("my_highlight", true); }
        public void clrHighlight() { setB("my_highlight", false); }
        public bool inserted { get => getB("my_inserted"); set => setB("my_inserted", value); }
        public bool isNewRow => getB(str___my_newrow);

        //============================  layout
        public bool stretch_w { get => getB("my_stretch"); set => setB("my_stretch", value); }
        public bool stretch_h { get => getB("my_stretch_h"); set => setB("my_stretch_h", value); }
        public bool matched_w { get => getB("my_matched_w"); set => setB("my_matched_w", value); }
        public bool matched_h { get => getB("my_matched_h"); set => setB("my_matched_h", value); }
        public bool matched_h_l { get => getB("my_matched_h_l"); set => setB("my_matched_h_l", value); }
        public bool matched_h_r { get => getB("my_matched_h_r"); set => setB("my_matched_h_r", value); }
        public bool docked_r { get => getB("my_docked_r"); set => setB("my_docked_r", value); }
        public bool docked_l { get => getB("my_docked_l"); set => setB("my_docked_l", value); }
        public bool docked_b { get => getB("my_docked_b"); set => setB("my_docked_b", value); }
        public bool no_cursor { get => getB("my_no_cursor"); set => setB("my_no_cursor", value); }
        public bool no_cursor_lt { get => getB("my_no_cursor_lt"); set => setB("my_no_cursor_lt", value); }
        public bool no_cursor_rt { get => getB("my_no_cursor_rt"); set => setB("my_no_cursor_rt", value); }
        /// <summary>
        /// The cursor flags are read-only here; their names are public constants so hand-built XML
        /// and ToString's no_cursor filter use the same text.
        /// </summary>
        public bool cursor_lt => getB(str___my_cursor_lt);
        public bool cursor_rt => getB(str___my_cursor_rt);
        public bool cursor_box => getB(str___my_cursor_box);
        public bool enabled { get => getB("my_enabled"); set => setB("my_enabled", value); }
        public bool read_only { get => getB("my_read_only"); set => setB("my_read_only", value); }
        public bool comment => getB("my_comment");
        public bool atomic_grp => getB("my_atomic_grp");
        public bool flipped => getB("my_flipped");
        public bool stk_vert => getB("my_stk_vert");
        /// <summary>
        /// Read-only ints: an absent or unparsable value reads as 0.
        /// </summary>
        public int page => getI("my_page");
        public int my_width => getI("my_width");
        public int my_height => getI("my_height");
        public int my_widthp { get => getI("my_widthp"); set => setI("my_widthp", value); }
        public int margin_x { get => getI("my_margin_x"); set => setI("my_margin_x", value); }
        public int margin_y { get => getI("my_margin_y"); set => setI("my_margin_y", value); }
        public int page_y { get => getI("my_page_y"); set => setI("my_page_y", value); }
        public int angle => getI("my_angle");
        public int misc_int => getI("my_misc_int");
        public int end_type { get => getI("my_end_type"); set => setI("my_end_type", value); }
        public string filename { get => getS("my_filename"); set => setS("my_filename", value); }
        public string sequence { get => getS("my_sequence"); set => setS("my_sequence", value); }
        public string hyperlink { get => getS("my_hyperlink"); set => setS("my_hyperlink", value); }
        public string note_shape { get => getS("my_note_shape"); set => setS("my_note_shape", value); }

        public eHorzAlign justify
        {
            // Absent or unknown text reads as invalid. Enum.TryParse is case-sensitive in this
            // form and also accepts numeric strings. Writing invalid deletes the attribute.
            get { return Enum.TryParse(getAttr("my_justify"), out eHorzAlign j) ? j : eHorzAlign.invalid; }
            set { setAttr("my_justify", value == eHorzAlign.invalid ? null : value.ToString()); }
        }

        /// <summary>
        /// 1 when not set.
        /// </summary>
        public float scaler
        {
            // An absent value, an unparsable one and a stored 0 all read as 1, so a scale of 0 can
            // never come back from this property.
            get { return float.TryParse(getAttr("my_scaler"), NumberStyles.Float, CultureInfo.InvariantCulture, out float f) && f != 0 ? f : 1f; }
        }
        public void setScaler(string indent, float s, MyBase mb)
        {
            // 0 and 1 are deleted rather than stored, and scaler then reads 1 either way. The
            // owner is filled in only while it is unset.
            setAttr("my_scaler", (s == 0 || s == 1f) ? null : s.ToString(CultureInfo.InvariantCulture));
            owner ??= mb;
        }
        /// <summary>
        /// A fenced stack passes its scale on to its own children's attributes.
        /// </summary>
        public void setScaler_mfence(string indent, float s, MyStack stk)
        {
            // This table is set first, with stk as its owner if it has none, then each direct
            // child's table; grandchildren are not visited. A null stack still sets this table's
            // scale.
            setScaler(indent, s, stk);
            MyBase[] kids = stk?.ChildListToArray();
            // Each child becomes the owner of its own table if that table has none.
            if (kids != null) { foreach (MyBase mb in kids) { mb._myAttr.setScaler(indent, s, mb); } }
        }

        //============================  drawings and graphs
        public int grid_x { get => getI("my_grid_x"); set => setI("my_grid_x", value); }
        public int grid_y { get => getI("my_grid_y"); set => setI("my_grid_y", value); }
        public int grid_w { get => getI("my_grid_w"); set => setI("my_grid_w", value); }
        public int grid_h { get => getI("my_grid_h"); set => setI("my_grid_h", value); }
        public int grid_x_rem { get => getI("my_grid_x_rem"); set => setI("my_grid_x_rem", value); }
        public int grid_y_rem { get => getI("my_grid_y_rem"); set => setI("my_grid_y_rem", value); }
        public int grid_end_x { get => getI("my_grid_end_x"); set => setI("my_grid_end_x", value); }
        public int grid_end_y { get => getI("my_grid_end_y"); set => setI("my_grid_end_y", value); }
        public int grid_end_x_rem { get => getI("my_grid_end_x_rem"); set => setI("my_grid_end_x_rem", value); }
        public int grid_end_y_rem { get => getI("my_grid_end_y_rem"); set => setI("my_grid_end_y_rem", value); }
        public int grid_fixed_x { get => getI("my_grid_fixed_x"); set => setI("my_grid_fixed_x", value); }
        public int grid_fixed_y { get => getI("my_grid_fixed_y"); set => setI("my_grid_fixed_y", value); }
        public int grid_len_up { get => getI("my_grid_len_up"); set => setI("my_grid_len_up", value); }
        public int grid_len_down { get => getI("my_grid_len_down"); set => setI("my_grid_len_down", value); }
        public int grid_len_left { get => getI("my_grid_len_left"); set => setI("my_grid_len_left", value); }
        public int grid_len_right { get => getI("my_grid_len_right"); set => setI("my_grid_len_right", value); }
        public int hash_start { get => getI("my_hash_start"); set => setI("my_hash_start", value); }
        public int shape_color { get => getI("my_shape_color"); set => setI("my_shape_color", value); }
        public int shape_dash { get => getI("my_shape_dash"); set => setI("my_shape_dash", value); }
        public int shape_thick { get => getI("my_shape_thick"); set => setI("my_shape_thick", value); }
        public int free_draw_color { get => getI("my_free_draw_color"); set => setI("my_free_draw_color", value); }
        public int free_draw_dash { get => getI("my_free_draw_dash"); set => setI("my_free_draw_dash", value); }
        public int free_draw_thick { get => getI("my_free_draw_thick"); set => setI("my_free_draw_thick", value); }
        /// <summary>
        /// Axis and hash-line switches follow the flag rule: false removes the attribute.
        /// </summary>
        public bool Axis_X { get => getB("my_axis_x"); set => setB("my_axis_x", value); }
        public bool Axis_Y { get => getB("my_axis_y"); set => setB("my_axis_y", value); }
        public bool HashLabels { get => getB("my_hash_labels"); set => setB("my_hash_labels", value); }
        public bool Major_HashLines { get => getB("my_major_hashlines"); set => setB("my_major_hashlines", value); }
        public bool Minor_HashLines { get => getB("my_minor_hashlines"); set => setB("my_minor_hashlines", value); }
    }
}
