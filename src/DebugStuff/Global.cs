using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;

using EqE_App;

namespace DebugStuff
{
    /// <summary>
    /// Helpers every file uses: sprintf, exception dumps, debug names, the system clipboard, and
    /// a few start-up flags.
    /// </summary>
    public static class Global
    {
        /// <summary>Floats closer than this count as equal.</summary>
        public const double EPSILON = 0.00001;

        /// <summary>Set once APP has built its globals; paint and mouse handlers wait for it.</summary>
        public static bool isGlobalReady;
        /// <summary>Set while a large re-layout runs, so the views are not painted half done.</summary>
        public static bool Disable_OnPaint;
        /// <summary>Device pixels per point: 1 here (a Retina Mac has 2).</summary>
        public static int DensityFactor = 1;

        /// <summary>
        /// The caller's own line number, for the cloud commands' sourceLineNumber.
        /// </summary>
        public static int lineNum([CallerLineNumber] int caller_linenumber_ = 0) { return caller_linenumber_; }

        /// <summary>Formats like string.Format. A format with no arguments is returned as it is.</summary>
        public static string sprintf(string format, params object[] args)
        {
            if (format == null) return "";
            if (args == null || args.Length == 0) return format;
            try {
                return string.Format(format, args);
            } catch (FormatException) {
                MyDebug.DoAssert(false, "sprintf: bad format '" + format + "'");
                return format + " " + string.Join(" ", args);
            }
        }

        /// <summary>A trace line from a format and its arguments (MyDebug.DPrint of sprintf).</summary>
        public static string DPrint(string format, params object[] args)
        {
            return MyDebug.DPrint(sprintf(format, args));
        }

        public static void DumpException(Exception ex, string indent = "", [CallerMemberName] string whereFrom = "", [CallerFilePath] string sourceFile_ = "", [CallerLineNumber] int caller_linenumber_ = 0)
        {
            DumpException_no_Assert(ex, indent, whereFrom, sourceFile_, caller_linenumber_);
            MyDebug.DoAssert(false, indent + "exception: " + ex?.Message, whereFrom, sourceFile_, caller_linenumber_);
        }

        /// <summary>Writes the exception (type, message, inner ones, stack) to the trace.</summary>
        public static void DumpException_no_Assert(Exception ex, string indent = "", [CallerMemberName] string whereFrom = "", [CallerFilePath] string sourceFile_ = "", [CallerLineNumber] int caller_linenumber_ = 0)
        {
            for (Exception e = ex; e != null; e = e.InnerException) {
                MyDebug.DPrint_whereFrom(sprintf("{0}{1}: {2}", indent, e.GetType().Name, e.Message), false, whereFrom, sourceFile_, caller_linenumber_, force: true);
                MyDebug.DPrint(sprintf("{0}{1}", indent, e.StackTrace), MyDebug.kNoTrim, force: true);
            }
        }

        //========  debug names  =============================================================

        /// <summary>prefix + the number in hex with leading zeros: ("Skt", 26) gives "Skt001A".</summary>
        public static string AddLeading_Hex(string prefix, long num) { return prefix + num.ToString("X4"); }
        public static string AddLeading_Hex(long num) { return AddLeading_Hex("", num); }
        /// <summary>prefix + the number with leading zeros: ("NS_", 7) gives "NS_0007".</summary>
        public static string AddLeading_(string prefix, long num) { return prefix + num.ToString("D4"); }
        /// <summary>prefix + the number with two leading zeros at most: ("List_", 7) gives "List_07".</summary>
        public static string AddLeadingSmall_(string prefix, long num) { return prefix + num.ToString("D2"); }

        public static string Ping_namedPtr(long ping_id) { return AddLeading_("Ping_", ping_id); }

        /// <summary>The name the caller gives, else the caller's own name.</summary>
        public static string __METHOD__([CallerMemberName] string name = "") { return name; }

        /// <summary>Each character's code point: "a+" gives "U+0061 U+002B".</summary>
        public static string getUcode_str(string s)
        {
            if (s == null) return "";
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++) {
                int cp = char.ConvertToUtf32(s, i);
                if (char.IsHighSurrogate(s[i])) i++;
                if (sb.Length > 0) sb.Append(' ');
                sb.Append("U+").Append(cp.ToString("X4"));
            }
            return sb.ToString();
        }

        /// <summary>Section letters: 0 gives "A", 25 "Z", 26 "AA", 27 "AB".</summary>
        public static string getLetterFor(int idx)
        {
            string s = "";
            for (idx++; idx > 0; idx = (idx - 1) / 26) {
                s = (char)('A' + (idx - 1) % 26) + s;
            }
            return s;
        }

        //========  user input  ==============================================================

        public static string myTrimWhiteSpace(string s) { return s?.Trim(); }

        /// <summary>Drops control characters (keeps new lines and tabs) from typed or pasted text.</summary>
        public static string cleanText(string s)
        {
            if (s == null) return null;
            return new string(s.Where(c => !char.IsControl(c) || c == '\n' || c == '\t').ToArray());
        }

        /// <summary>A user name: one word, no spaces, no control or xml characters.</summary>
        public static bool isValid_User(string user)
        {
            return !string.IsNullOrEmpty(user) && user.All(c => !char.IsWhiteSpace(c) && !char.IsControl(c) && "<>&\"'".IndexOf(c) < 0);
        }

        /// <summary>4 to 12 characters: the 52 letters, 10 digits and special characters, no spaces.</summary>
        public static bool isValid_Password(string password)
        {
            return password != null && password.Length >= 4 && password.Length <= 12 && password.All(c => c > ' ' && c < 127);
        }

        /// <summary>
        /// Splits text into words at white space and builds an mrow_wrapper that holds each word
        /// as mtext followed by a space operator. Text that already is a wrapper is kept.
        /// </summary>
        public static string ParseWords_toXml(string indent, string s, out MyLinkedList<string> word_list)
        {
            word_list = new MyLinkedList<string>("words");
            if (s != null && s.StartsWith("<mrow_wrapper>")) return s;
            var sb = new StringBuilder("<mrow_wrapper>");
            foreach (var w in (s ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries)) {
                word_list.Add(w);
                sb.Append("<mtext>").Append(SecurityElement.Escape(w)).Append("</mtext><mo> </mo>");
            }
            return sb.Append("</mrow_wrapper>").ToString();
        }

        public static string ParseWords_toXml(string indent, string s)
        {
            return ParseWords_toXml(indent, s, out MyLinkedList<string> word_list);
        }

        //========  system clipboard  ========================================================
        // There is no desktop clipboard behind this program, so the system clipboard is kept here:
        // plain text, the program's own xml, or a file name, as text.

        private static string _clipboard;

        /// <summary>The clipboard text; an empty wrapper when there is none.</summary>
        public static string Get_SysClipboard(string indent)
        {
            return string.IsNullOrEmpty(_clipboard) ? "<mrow_wrapper></mrow_wrapper>" : _clipboard;
        }

        public static void Set_SysClipboard(string indent, string text) { SetClipboard(indent, "text", text); }
        public static void Set_SysClipboard_xml(string indent, string xml) { SetClipboard(indent, "xml", xml); }
        public static void Set_SysClipboard_file(string indent, string filename) { SetClipboard(indent, "file", filename); }

        private static void SetClipboard(string indent, string kind, string data)
        {
            _clipboard = data;
            MyDebug.DPrint(sprintf("{0} clipboard {1}: {2}", indent, kind, data));
        }
    }
}
