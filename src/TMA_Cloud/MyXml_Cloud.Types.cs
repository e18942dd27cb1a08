/*
 * Defines shared cloud types: revision, cloud-revision and build tags with registry lists, a
 * wrapper for group ids with the high bit set, a chat message record, and an error-reason value
 * that records where it was created. A chat message leaves through GetXml, which wraps its child
 * tags in a msg element. It comes back through ParseChatMessage, which expects that msg element as
 * root and reads its children by tag name. The registry lists fill only as Rev, ClRv and Bld
 * objects are built, which Init_PairLists does once for every enum member.
 */
using System;
using System.Xml;
using DebugStuff;
using EqE_App;
using System.Runtime.CompilerServices;
using System.Numerics;
using static DebugStuff.Global;

namespace TMA_Cloud
{
    public static class MyRevision
    {
        // you'll need to change this every time...
        public static String GetRev() { return ToString(eTMA_Rev.Rev_1); }
        public static String GetBuild() { return ToString(eTMA_Build.Build_1); }
        public static String GetCloudRev() { return ToString(eTMA_CldRev.CldRev_1); }
        /// <summary>
        /// Each overload returns the enum member's name, so GetRev() yields "Rev_1" for
        /// eTMA_Rev.Rev_1.
        /// </summary>
        public static string ToString(eTMA_Rev e) { return e.ToString(); }
        public static string ToString(eTMA_CldRev e) { return e.ToString(); }
        public static string ToString(eTMA_Build e) { return e.ToString(); }

        /// <summary>
        /// These static lists are filled only by the Rev, ClRv and Bld constructors, which add each
        /// new instance to its list.
        /// </summary>
        public static MyArrayList<Rev> Rev_List = new MyArrayList<Rev>();
        public static MyArrayList<ClRv> ClRv_List = new MyArrayList<ClRv>();
        public static MyArrayList<Bld> Bld_List = new MyArrayList<Bld>();

        /// <summary>
        /// NA is 0 and Rev_1 to Rev_5 are 1 to 5, so NumEnums equals 6, one past the last real
        /// member.
        /// </summary>
        public enum eTMA_Rev
        {
            NA = 0,
            Rev_1,
            Rev_2,
            Rev_3,
            Rev_4,
            Rev_5,
            NumEnums,
        }

        public enum eTMA_CldRev
        {
            NA = 0,
            CldRev_1,
            CldRev_2,
            CldRev_3,
            CldRev_4,
            CldRev_5,
            NumEnums,
        }

		public enum eTMA_Build
        {
            NA = 0,
            Build_1,
            Build_2,
            Build_3,
            Build_4,
            Build_5,
            NumEnums,
        }

        /// <summary>
        /// Constructing a Rev registers it in Rev_List as a side effect, so callers can discard the
        /// new object.
        /// </summary>
        public class Rev
        {
            public eTMA_Rev rev;
            public Rev(eTMA_Rev c)
            {
                rev = c;
                Rev_List.Add(this);
            }
        }

        public class ClRv
        {
            public eTMA_CldRev rev;
            public ClRv(eTMA_CldRev c)
            {
                rev = c;
                ClRv_List.Add(this);
            }
        }
        public class Bld
        {
            public eTMA_Build rev;
            public Bld(eTMA_Build c)
            {
                rev = c;
                Bld_List.Add(this);
            }
        }

        /// <summary>
        /// Builds one entry per enum member, including NA. The count asserts check exactly six
        /// entries per list, so a second call would leave twelve and trip them.
        /// </summary>
        public static void Init_PairLists()
        {
            new Rev(eTMA_Rev.NA);
            new Rev(eTMA_Rev.Rev_1);
            new Rev(eTMA_Rev.Rev_2);
            new Rev(eTMA_Rev.Rev_3);
            new Rev(eTMA_Rev.Rev_4);
            new Rev(eTMA_Rev.Rev_5);
            // Six is NA plus Rev_1 through Rev_5, which matches NumEnums; a member added to the
            // enum also needs a line here.
            MyDebug.DoAssert(Rev_List.Count == 6, "Must setup all enums here A.");

            new ClRv(eTMA_CldRev.NA);
            new ClRv(eTMA_CldRev.CldRev_1);
            new ClRv(eTMA_CldRev.CldRev_2);
            new ClRv(eTMA_CldRev.CldRev_3);
            new ClRv(eTMA_CldRev.CldRev_4);
            new ClRv(eTMA_CldRev.CldRev_5);
            MyDebug.DoAssert(ClRv_List.Count == 6, "Must setup all enums here A.");

            new Bld(eTMA_Build.NA);
            new Bld(eTMA_Build.Build_1);
            new Bld(eTMA_Build.Build_2);
            new Bld(eTMA_Build.Build_3);
            new Bld(eTMA_Build.Build_4);
            new Bld(eTMA_Build.Build_5);
            MyDebug.DoAssert(Bld_List.Count == 6, "Must setup all enums here A.");
        }
    }   // class MyRevision

    public class Group
    {
        uint ___id;
        /// <summary>
        /// Tests only the top bit: 0x8000_0001 gives true and 0x0000_0001 gives false.
        /// </summary>
        public static bool isGroupID(uint id) { return (id & 0x8000_0000) != 0; }
        public Group(uint i)
        {
            MyDebug.DoAssert(isGroupID(i), "invalid group id: must be 0x8.......   got " + i.ToString());
            // Assigning through the id property runs the setter's check as well, so the id is
            // asserted again on the way in.
            id = i;
        }
        public uint id 
        { 
            get { return ___id; } 
            set 
            {
                MyDebug.DoAssert(isGroupID(value), "Must have bit 32 set");
                ___id = value; 
            }
        }
    }

    public class MyChatMsgEntry
    {
        public long threadID;
        public string author;
        string __msgXML;
        string __fileXML;
        public string msg_filename;
        public DateTime dateTime;

        public MyChatMsgEntry() { }
        /// <summary>
        /// Takes the timestamp from the caller, while the next overload stamps the current UTC
        /// time.
        /// </summary>
        public MyChatMsgEntry(long _threadID_64, string _who, string xml, DateTime dt, string file_xml = null)
        {
            threadID = _threadID_64;
            author = _who;
            // Goes through the msg_xml property, so a null or invalid message is stored as a
            // single space.
            msg_xml = xml;
            dateTime = dt;
            fileXML = file_xml;
        }

        public MyChatMsgEntry(long _threadID_64, string _who, string xml, string file_xml = null)
        {
            threadID = _threadID_64;
            author = _who;
            msg_xml = xml;
            fileXML = file_xml;
            dateTime = DateTime.UtcNow;
        }

        //--------------------------------------------------
        // Message we SEND.
        //--------------------------------------------------
        public string GetXml(string indent = "")
        {
            string s = "";
            // A threadID of 0 means no thread, so no thread tag is written and the parser leaves
            // the field at 0.
            if (threadID != 0)
                s += CloudML.thread(threadID.ToString());

            // The time is written as raw Ticks without its DateTimeKind, so the parsed DateTime
            // comes back with Unspecified kind.
            s += CloudML.time(dateTime.Ticks.ToString());

            if (APP.isValid(msg_filename))
                s += CloudML.msg_filename(msg_filename);

            if (APP.isValid(author))
                s += CloudML.from(author);

            if (APP.isValid(msg_xml))
                s += CloudML.msg_xml(msg_xml);

            if (APP.isValid(fileXML))
                s += CloudML.page(fileXML);

            // The msg wrapper is the root element that ParseChatMessage checks for.
            return CloudML.msg(s);
        }

        /// <summary>
        /// Returns null for an invalid input string; otherwise it always returns a new entry, even
        /// when the root tag does not match.
        /// </summary>
        public static MyChatMsgEntry ParseChatMessage(string indent, string str)
        {
            MyChatMsgEntry msg = null;

            if (!APP.isValid(str))
                return msg;

            MyXml xml = new MyXml(str);
            XmlElement root_element = CloudML.Get_XmlDocElement(indent, xml);

            // On a root name other than msg, the assert fires and parsing still goes on over that
            // root's children.
            if (root_element.LocalName != Tag.msg)
            {                                           // lint:ok
                MyDebug.DoAssert(false, sprintf("expected '{0}' here, got: '{1}'", Tag.msg, root_element.LocalName)); // lint:ok
            }

            msg = new MyChatMsgEntry();
            // Unknown tags are skipped, and a repeated tag overwrites the value from the earlier
            // one.
            foreach (XmlNode node in root_element.ChildNodes)
            {
                MyDebug.DPrint(sprintf("{0} {1}", indent, node.LocalName));

                switch (node.LocalName)
                {
                    case Tag.thread:
                        // Convert.ToInt64 throws a FormatException on non-numeric text, and that
                        // exception is not caught here.
                        msg.threadID = Convert.ToInt64(node.InnerText);
                        break;

                    case Tag.msg_filename:
                        msg.msg_filename = node.InnerText;
                        break;

                    case Tag.from:
                        msg.author = node.InnerText;
                        break;

                    case Tag.msg_xml:
                        // InnerXml keeps the nested markup rather than only its text, then passes
                        // it through CloudML.fixXml.
                        msg.msg_xml = CloudML.fixXml(node.InnerXml);
                        break;

                    case Tag.page:
                        msg.fileXML = CloudML.fixXml(node.InnerXml);
                        break;

                    case Tag.time:
                        // Rebuilds the DateTime from the tick count written by GetXml.
                        long ticks = Convert.ToInt64(node.InnerText);
                        msg.dateTime = new DateTime(ticks);
                        break;
                }
            }

            msg.DumpMe(indent);
            return msg;
        }

        /// <summary>
        /// The setter replaces a null or invalid value with a single space, so a stored message is
        /// never null.
        /// </summary>
        public string msg_xml
        {
            get { return __msgXML; }
            set
            {
                if (!APP.isValid(value))
                {
                    __msgXML = " "; return;
                }
                __msgXML = value;
            }
        }
        /// <summary>
        /// Unlike msg_xml, this setter stores null as given, and GetXml then omits the page tag.
        /// </summary>
        public string fileXML
        {
            get { return __fileXML; }
            set
            {
                __fileXML = value;
            }
        }

        /// <summary>
        /// Declared without override, so it is used only when called through a MyChatMsgEntry-typed
        /// reference, not through object.
        /// </summary>
        public string ToString()
        {
            return sprintf("from: {0}   {1}  '{2}'     '{3}'", author, dateTime.ToLocalTime(), msg_xml, fileXML);
        }

        /// <summary>
        /// Passes the caller attributes on to DPrint, so every line is attributed to whoever called
        /// DumpMe.
        /// </summary>
        public void DumpMe(string indent,
            [CallerMemberName] string m = "",
            [CallerFilePath] string s = "",
            [CallerLineNumber] int n = 0)
        {
            MyDebug.DPrint(sprintf("{0}      author: {1}", indent, author), false, m, s, n);
            MyDebug.DPrint(sprintf("{0}    dateTime: {1}", indent, dateTime.ToLocalTime()), false, m, s, n);
            MyDebug.DPrint(sprintf("{0}    filename: {1}", indent, msg_filename), false, m, s, n);
            MyDebug.DPrint(sprintf("{0}     msg_xml: {1}", indent, msg_xml), false, m, s, n);
            MyDebug.DPrint(sprintf("{0}     fileXml: {1}", indent, fileXML), false, m, s, n);
        }
    }   // class MyChatMsgEntry

    public class ErrReason
    {
        public enum enumErr
        {
            none = 0,
            NotLoggedIn,
            GroupAlreadyExists,
            InvalidUser,
            OrgAlreadyExists,
            groupDoesNotExist,
            InvalidUserGroup,
            DontHaveAccess,
            UserAlreadyExists,
            InvalidPass,
            InvalidPassNull,
            InvalidCmd,
            InvalidCmdNoAttr,
            InvalidCmdFormat,
            NeedPassSetup,
            ProgErr,                // must use DPrint, as it has eyeCatcher messages.
            ProgErr_NoDBOpen,
            ProgErr_InvalidSQL,
            ProgErr_InvalidCmd,
            ProgErr_InvalidCmdFormat,
            ProgErr_UnKnown_SQL,
            Socket_notFound,
            Socket_notDeleted,
            Socket_error,
            DateOutOfRange,
            File_exists,
            Dir_exists,
            File_not_found,
            Dir_not_found,
            Data_not_found,
            InvalidGuid,
            InvalidID,
            EmptyTable,
            NotImplemented,
            UserDoesNotExist,
            InvalidNickname,
            GroupDoesntExist,
            UserNotValidated,
            NotEditorOfGroup,
            CannotEditOtherOwnersGroup,
            AddLoginFailed,
            CloudDown_NoServers,
            CloudDown_SupportServer_Down,
            Data_Corrupted,
            Unknown_File_Error,
            Account__TrialExpired,
            Account__TrialExpiresSoon,
            Account__AccountCancelled,
            Account__AccountCancelsSoon,
            Account__NotUpToDate,
            NumEnums,
        }

        /// <summary>
        /// Defaults to none, which ToString and isNone treat as "no error".
        /// </summary>
        enumErr reason = enumErr.none;
        public int line_num = 0;
        public string method;

        // NOTE: keep this PRIVATE!
        ErrReason(enumErr e, string _file = "", string _method = "", int _line = 0)
        {
            reason = e;
            // For none, line_num stays 0 and method stays null.
            if (e != enumErr.none)
            {
                line_num = _line;
                method = _method;
            }
        }

        public string ToString()
        {
            // An empty string for none lets callers log the result without checking first.
            if (reason == enumErr.none)
                return "";

            return sprintf("ErrReason.{0}    at:    {1}({2,4})",
                reason, method, line_num);
        }

        public bool isNone { get { return reason == enumErr.none; } }
        public bool isNotValidated { get { return reason == enumErr.UserNotValidated; } }
        public bool isEmptyTable { get { return reason == enumErr.EmptyTable; } }

        /// <summary>
        /// The compiler fills method, file and line from the call site, so callers normally pass
        /// only the reason and the debug flag.
        /// </summary>
        public static ErrReason create(enumErr reason, bool debug_this = true,
                                    [CallerMemberName] string method = "", // will be set to property name
									[CallerFilePath] string file = "",
                                    [CallerLineNumber] int line = 0)
        {
            if (debug_this)
            {
                MyDebug.DPrint_eyeCatcher(sprintf("Setting ErrReason: {0}                 from {1}({2,4})", reason, method, line)); // lint:ok
            }
            return new ErrReason(reason, file, method, line);
        }

        /// <summary>
        /// Unboxes the argument straight to enumErr, so it compares against a reason value, not
        /// another ErrReason, and any other argument type throws.
        /// </summary>
        public bool Equals(Object e)
        {
            return reason == (enumErr)e;
        }

        /// <summary>
        /// Each read returns a new instance, so test with isNone rather than comparing references.
        /// </summary>
        public static ErrReason none { get { return new ErrReason(enumErr.none); } }
    }


}   // namespace
