/*
 * Represents one cloud command as a set of named fields, and converts it to and from an XML
 * element. The element's attributes carry the fields and its inner XML carries a payload. Outgoing
 * commands are built by a constructor, filled in, then turned into text by MakeCommand. Incoming
 * ones are rebuilt by GetAttribs from an XmlNode. Both directions share the str_ attribute names
 * and enum-name strings, and parsing maps names back to enums through Cmd_List and User_List,
 * static lists that Init_PairLists fills once. Every constructor runs Init first, so those lists
 * exist before any name lookup, and new command ids come from one shared static counter.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security;
using System.Xml;
using DebugStuff;
using EqE_App;

namespace TMA_Cloud
{
    
    /// <summary>
    /// Each instance is mutable and stands alone; fields left at their Init values are simply not
    /// written by MakeCommand.
    /// </summary>
    public class CloudCmd
    {
        // below is all for sending commands.
        // ============================================================
        public eCloudCmd cmd;
        /// <summary>
        /// Backing field for pending_cmd; Init never resets it, so a constructor that does not
        /// assign pending_cmd leaves it at the enum's default value.
        /// </summary>
        public eCloudCmd __pending_cmd;
        /// <summary>
        /// Written as my_clientKey only when non-zero, and parsed back with MyConvert.ToInt64.
        /// </summary>
        public long clientKey;
        /// <summary>
        /// Stays null unless set or parsed, and is emitted, escaped, only when EqE_App.APP.isValid
        /// accepts it.
        /// </summary>
        public string eErr;

        /// <summary>
        /// Shared by all instances; zero means the starting value has not been drawn yet.
        /// </summary>
        private static int __cmd_id_counter = 0;

        /// <summary>
        /// Backing field for _cmd_id_; zero means no id, and MakeCommand then omits my_cmd_id.
        /// </summary>
        public int ___cmd_id_;

        /// <summary>
        /// Hands out ids one at a time: the first read seeds the counter with getRandom, then each
        /// read returns the current value and increments it. Example: if Next returns 7, successive
        /// reads give 7000, 7001, 7002.
        /// </summary>
        private static int cmd_id_counter
        {
            get
            {
                if (__cmd_id_counter == 0) {
                    __cmd_id_counter = getRandom(); }
                return __cmd_id_counter++;
            }
        }

        /// <summary>
        /// Id carried as my_cmd_id; it comes from the counter in two constructors, from the caller
        /// in the (cmd, id, pending) constructor, and from the attribute in GetAttribs.
        /// </summary>
        public int _cmd_id_
        { 
            get { return ___cmd_id_; }
            set
            {
                int x = ___cmd_id_;
                ___cmd_id_ = value;
            }
        }

        /// <summary>
        /// Init sets this from MyTime.GetNow_Utc, so every command carries a creation time unless
        /// GetAttribs replaces it with the received my_time.
        /// </summary>
        public string time;
        public string name;
        public string password;
        public string group;
        public uint group_id;
        public string pdf;
        public string misc;
        public eUserType type;
        public int other_id;

        /// <summary>
        /// The setter drops Resp_Fail and Resp_Success, so a response code never replaces the
        /// pending command; any other value, none included, is stored.
        /// </summary>
        public eCloudCmd pending_cmd {
            get { return __pending_cmd; }
            set {
                if (value != eCloudCmd.Resp_Fail &&
                    value != eCloudCmd.Resp_Success) {
                    eCloudCmd old = this.__pending_cmd;
                    this.__pending_cmd = value;
                }
            }
     }


        /// <summary>
        /// Caller method name and line, filled in by the compiler through CallerMemberName and
        /// CallerLineNumber in the first constructor; neither is written to the XML.
        /// </summary>
        public string memberName;
        public int sourceLineNumber;

        // Some cmd's have extra arguments/values.
        public string file_name;
        /// <summary>
        /// These three flags are written only when true and read back through MyConvert.ToBool, so
        /// false and a missing attribute look the same on the wire.
        /// </summary>
        public bool return_bool;
        public bool can_edit;
        public bool refresh;

        /// <summary>
        /// Backing store for content_xml, which MakeCommand hands to CloudML.cloud with the
        /// attributes and GetAttribs fills from the node's InnerXml.
        /// </summary>
        public string ___content_xml;
        public string content_xml {
            get { return ___content_xml; }
            set { ___content_xml = value; }
        }

        /// <summary>
        /// Random.Next excludes its upper bound, so variation runs from 1 to 18 and the result is a
        /// multiple of 1000 from 1000 to 18000. It is never zero, which lets cmd_id_counter use
        /// zero to mean unseeded.
        /// </summary>
        private static int getRandom() {
            Random r = new Random();
            int variation = r.Next(1, 19);
            return variation * 1000;
        }

        /// <summary>
        /// Main constructor for outgoing commands: it takes a fresh id from cmd_id_counter and
        /// records the calling member and line for tracing.
        /// </summary>
        public CloudCmd(eCloudCmd cmd = eCloudCmd.none, [CallerMemberName] string memberName = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            Init();
            this.cmd = cmd;
            this._cmd_id_ = cmd_id_counter;
            // Makes the command its own pending command; the setter ignores this when cmd is
            // Resp_Fail or Resp_Success.
            pending_cmd = cmd;
            this.name = EqE_App.MyCntx.Current_Login.UserName;
            this.memberName = memberName;
            this.sourceLineNumber = sourceLineNumber;
            group = "";
        }

        private static bool do_once = true;

        /// <summary>
        /// Resets fields to the values MakeCommand skips or fills in: the current login user name
        /// and the current UTC time. On the first call in the process it also builds the lookup
        /// lists. Constructors call it first and then overwrite what they need.
        /// </summary>
        private void Init()
        {
            // do_once only skips the call; Init_PairLists keeps its own guard, so the lists are
            // still filled at most once.
            if (do_once) {
                Init_PairLists(); }
            do_once = false;

            cmd = eCloudCmd.none;
            this.name = EqE_App.MyCntx.Current_Login.UserName;
            group = "";
            time = MyTime.GetNow_Utc();
            password = "";
            pdf = "";
            type = eUserType.none;
            other_id = 0;
            misc = "";
            content_xml = "";
        }
        /// <summary>
        /// GetAttribs uses this as the blank to fill. It takes no id from the counter, so _cmd_id_
        /// stays 0 unless the parsed XML supplies one. The assignments after Init repeat values
        /// Init has already set.
        /// </summary>
        public CloudCmd()
        {
            Init();
            cmd = eCloudCmd.none;
            time = MyTime.GetNow_Utc();
            password = "";
            pdf = "";
            misc = "";
            type = eUserType.none;
            other_id = 0;
            content_xml = "";
        }

        /// <summary>
        /// Builds a command with a caller-supplied id. pending_cmd is assigned only when pending is
        /// not none, and even then a Resp_ value is ignored by the setter.
        /// </summary>
        public CloudCmd(eCloudCmd cmd, int id, eCloudCmd pending = eCloudCmd.none)
        {
            Init();
            this.cmd = cmd;
            this._cmd_id_ = id;
            if (pending != eCloudCmd.none) {
                pending_cmd = pending;
            }
        }

        /// <summary>
        /// Wraps an XML payload with a fresh id from the counter; pending_cmd is not assigned here.
        /// </summary>
        public CloudCmd(eCloudCmd cmd, string xml)
        {
            Init();
            this.cmd = cmd;
            this._cmd_id_ = cmd_id_counter;
            content_xml = xml;
        }

        /// <summary>
        /// Guard owned by Init_PairLists, separate from do_once.
        /// </summary>
        private static bool _doInitPairListsOnce = true;
        /// <summary>
        /// Registry of every eUserType that ToCloud_Type searches; entries add themselves in the
        /// User constructor.
        /// </summary>
        public static EqE_App.MyArrayList<User> User_List = new MyArrayList<User>();
        /// <summary>
        /// Exists only to be registered: constructing one appends it to User_List.
        /// </summary>
        public class User
        {
            public eUserType user;

            public User(eUserType c)
            {
                user = c;
                User_List.Add(this);
            }
        }
        /// <summary>
        /// Registry of every eCloudCmd that ToCmd searches, kept in registration order.
        /// </summary>
        public static EqE_App.MyArrayList<Cmd> Cmd_List = new MyArrayList<Cmd>();
        public class Cmd
        {
            public eCloudCmd cmd;
            public int idx;

            public Cmd(eCloudCmd c)
            {
                cmd = c;
                // Count is read before the Add, so idx equals the entry's position in Cmd_List,
                // starting at 0 for none.
                this.idx = Cmd_List.Count;
                Cmd_List.Add(this);
            }
        }
        /// <summary>
        /// Creates one Cmd per eCloudCmd and one User per eUserType, then asserts that each list's
        /// count equals the enum's NumEnums. A new enum member therefore needs its own line here,
        /// or the assert fires and ToCmd or ToCloud_Type cannot map that name.
        /// </summary>
        public static void Init_PairLists()
        {
            if (!_doInitPairListsOnce) {
                return;
            }
            _doInitPairListsOnce = false;
            MyDebug.DPrint(Global.sprintf("Init_PairLists()"));

            // Order only sets idx; lookups compare names, so reordering changes the idx shown in
            // ToCmd's dump but not the result.
            new Cmd(eCloudCmd.none);
            new Cmd(eCloudCmd.Resp_Success);
            new Cmd(eCloudCmd.Resp_Fail);
            new Cmd(eCloudCmd.Add_User);
            new Cmd(eCloudCmd.Add_UserToGroup);
            new Cmd(eCloudCmd.RemoveUserFromGroup);
            new Cmd(eCloudCmd.Add_Group);
            new Cmd(eCloudCmd.Delete_Group);
            new Cmd(eCloudCmd.Add_GroupUser);
            new Cmd(eCloudCmd.Get_GroupUsers);
            new Cmd(eCloudCmd.Delete_GroupUsers);
            new Cmd(eCloudCmd.SetPassword);
            new Cmd(eCloudCmd.SetValidatedUser);
            new Cmd(eCloudCmd.Get_Groups);
            new Cmd(eCloudCmd.Get_ShareFileUsers);
            new Cmd(eCloudCmd.Get_EqSolution);
            new Cmd(eCloudCmd.Connect_DataTooCloud);
            new Cmd(eCloudCmd.Disconnect);
            new Cmd(eCloudCmd.SendTo);
            new Cmd(eCloudCmd.ReceiveFrom);
            new Cmd(eCloudCmd.AllowControl);
            new Cmd(eCloudCmd.Get_File_GroupUsers);
            new Cmd(eCloudCmd.FileListDeleted);
            new Cmd(eCloudCmd.ShareFileList);
            new Cmd(eCloudCmd.SystemFileList);
            new Cmd(eCloudCmd.FileList);
            new Cmd(eCloudCmd.FileGet_xml);
            new Cmd(eCloudCmd.FilePut_xml);
            new Cmd(eCloudCmd.SystemFilePut_xml);
            new Cmd(eCloudCmd.FileNew);
            new Cmd(eCloudCmd.DirNew);
            new Cmd(eCloudCmd.Rename);
            new Cmd(eCloudCmd.Delete_File);
            new Cmd(eCloudCmd.PermDelete_File);
            new Cmd(eCloudCmd.Delete_Dir);
            new Cmd(eCloudCmd.Undelete);
            new Cmd(eCloudCmd.Update_Dir);

            new Cmd(eCloudCmd.PingBackground);
            new Cmd(eCloudCmd.Ping);
            new Cmd(eCloudCmd.Push_StillAlive);
            new Cmd(eCloudCmd.Push_UpdateFile);
            new Cmd(eCloudCmd.Add_ShareContact);
            new Cmd(eCloudCmd.CreatePDF);
            new Cmd(eCloudCmd.Put_Context);
            new Cmd(eCloudCmd.Get_Context);
            new Cmd(eCloudCmd.Push_JiraFile);
            new Cmd(eCloudCmd.GetUserInfo);
            new Cmd(eCloudCmd.PutUserInfo);
            new Cmd(eCloudCmd.Get_GroupsImIn);
            new Cmd(eCloudCmd.Send_VerifyCode);
            new Cmd(eCloudCmd.Get_DirStruct);
            new Cmd(eCloudCmd.ResetPassword);
            new Cmd(eCloudCmd.Change_Username);
            new Cmd(eCloudCmd.SetNickname);
            new Cmd(eCloudCmd.SetClassName);

            new Cmd(eCloudCmd.EditRequest);
            new Cmd(eCloudCmd.Mod_Group);
            new Cmd(eCloudCmd.SetShareFile);
            new Cmd(eCloudCmd.Set_CanEditGrp);
            new Cmd(eCloudCmd.Del_ShareContact);
            new Cmd(eCloudCmd.Mod_ShareContact);
            new Cmd(eCloudCmd.Get_AllContacts);
            new Cmd(eCloudCmd.TMAInfo);
            new Cmd(eCloudCmd.SetHelpFlag);
            new Cmd(eCloudCmd.DeleteAccount);
            new Cmd(eCloudCmd.Del_ShareContactAll);
            new Cmd(eCloudCmd.Sync_Contacts);
            new Cmd(eCloudCmd.GetServerUrl);
            
            new Cmd(eCloudCmd.MyCld_PutUrls__NA);
            new Cmd(eCloudCmd.MyCld_Register__NA);
            new Cmd(eCloudCmd.MyCld_Status);
            new Cmd(eCloudCmd.MyCld_Ping);
            new Cmd(eCloudCmd.MyCld_OtherCldCnct);
            new Cmd(eCloudCmd.GetCldLayoutState);
            new Cmd(eCloudCmd.SendCldLayout);
            new Cmd(eCloudCmd.MyCld_ConsoleCnct);

            new Cmd(eCloudCmd.TraceFileGet_xml);
            new Cmd(eCloudCmd.PushNotifyFile_Cld);
            new Cmd(eCloudCmd.PushNotify_App);

            new Cmd(eCloudCmd.Push_KeepAlive);
            new Cmd(eCloudCmd.PushNotifyLogin_Cld);


            new Cmd(eCloudCmd.PushReConnectVMs);
            new Cmd(eCloudCmd.Restart_TMA);


            new Cmd(eCloudCmd.FileListRecycled);
            new Cmd(eCloudCmd.PushTrace);
            new Cmd(eCloudCmd.PushNotify_Chat);

            new Cmd(eCloudCmd.ServerCheck);
            new Cmd(eCloudCmd.GetAcctStatus);
            new Cmd(eCloudCmd.Validate_DataTooCloud);

            new Cmd(eCloudCmd.Add_UserToAcct);
            new Cmd(eCloudCmd.Delete_UsersFromAcct);
            new Cmd(eCloudCmd.Delete_UserFromAcct);
            new Cmd(eCloudCmd.Get_UsersOnAcct);
            new Cmd(eCloudCmd.FilePush_xml);
            new Cmd(eCloudCmd.VoicePush);
            new Cmd(eCloudCmd.unused_3);
            new Cmd(eCloudCmd.unused_4);
            new Cmd(eCloudCmd.unused_5);
            // Prints the enum count next to the list count before the assert, so a mismatch shows
            // up in the debug log.
            MyDebug.DPrint(
                Global.sprintf("numEnums {0}  cnt: {1}", (int)eCloudCmd.NumEnums, CloudCmd.Cmd_List.Count), false, 
                "Init_PairLists", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 1999);
            MyDebug.DoAssert(((int)eCloudCmd.NumEnums) == CloudCmd.Cmd_List.Count, "Must setup all enums here C.",
                "Init_PairLists", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 2000);

            new User(eUserType.Admin);
            new User(eUserType.SuperUser);
            new User(eUserType.Teacher);
            new User(eUserType.Tutor);
            new User(eUserType.Student);
            new User(eUserType.none);

            MyDebug.DoAssert(((int)eUserType.NumEnums) == CloudCmd.User_List.Count, "Must setup all enums here B.",
                "Init_PairLists", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 2008);
        }

        /// <summary>
        /// The enum names from these two methods are the exact strings written into my_cmd,
        /// my_pending and my_type, and the strings ToCmd and ToCloud_Type match against.
        /// </summary>
        public static string ToString(eUserType e) { return e.ToString(); }

        public static string ToString(eCloudCmd e) { return e.ToString(); }

        /// <summary>
        /// Searches User_List in order, comparing each member's name with type using ordinal,
        /// case-sensitive equality, so "teacher" does not match Teacher. Unmatched input is logged,
        /// triggers an assert, and yields eUserType.none.
        /// </summary>
        public static eUserType ToCloud_Type(string type)
        {
            foreach (var pair in CloudCmd.User_List)
            {
                eUserType x = pair.user;
                if (ToString(x) == type)
                {
                    return x;
                }
            }
            MyDebug.DPrint_eyeCatcher(Global.sprintf("Assert: MUST handle all types here: {0}", type));
            MyDebug.DoAssert(false, "REMOVE FOR PRODUCTION:    MUST handle all types here: " + type, "ToCloud_Type", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 2040);
            return eUserType.none;
        }

        /// <summary>
        /// Performs the same lookup for commands over Cmd_List. When nothing matches it logs every
        /// registered name with its idx, asserts, and returns eCloudCmd.none, which MakeCommand
        /// later leaves out of its output.
        /// </summary>
        public static eCloudCmd ToCmd(string arg)
        {

            foreach (var CmdPair in Cmd_List)
            {
                eCloudCmd x = CmdPair.cmd;
                int idx = CmdPair.idx;
                if (ToString(x).Equals(arg))
                {
                    return x;
                }
            }
            MyDebug.DPrint_eyeCatcher(Global.sprintf("Assert:  MUST handle all types here: {0}", arg));
            foreach (var CmdPair in Cmd_List)
            {
                eCloudCmd x = CmdPair.cmd;
                int idx = CmdPair.idx;
                MyDebug.DPrint(Global.sprintf("ToCmd: arg: '{0}'   x[{1}]: '{2}'", arg, idx, x.ToString()),
                    false, "ToCmd", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 2061);
            }
            MyDebug.DoAssert(false, "REMOVE FOR PRODUCTION:    Must handle all eCloudCmd here: " + arg);
            return eCloudCmd.none;
        }


        // ======================================================================

        public static string str_cmd { get { return "my_cmd"; } }
        /// <summary>
        /// These attribute names are shared by GetAttribs and MakeCommand, so changing one changes
        /// the wire format in both directions.
        /// </summary>
        public static string str_pending_cmd { get { return "my_pending"; } }
        public static string str_id { get { return "my_cmd_id"; } }
        public static string str_clientKey { get { return "my_clientKey"; } }
        public static string str_eErr { get { return "my_eErr"; } }
        public static string str_time { get { return "my_time"; } }
        public static string str_user_name { get { return "my_user_name"; } }
        public static string str_password { get { return "my_password"; } }
        public static string str_group { get { return "my_group"; } }
        public static string str_group_id { get { return "my_group_id"; } }
        public static string str_type { get { return "my_type"; } }
        public static string str_other_id { get { return "my_other_id"; } }
        public static string str_thread_id { get { return "my_thread_id"; } }
        public static string str_pdf { get { return "pdf"; } }
        public static string str_misc { get { return "misc"; } }
        // Some cmd's have extra arguments/values.
        // -------------------------

        public static string str_return_bool { get { return "my_return_bool"; } }
        public static string str_can_edit { get { return "my_can_edit"; } }
        public static string str_refresh { get { return "my_refresh"; } }
        public static string str_server_socket_id { get { return "my_server_socket_id"; } }
        public static string str_server_client_id { get { return "my_server_client_id"; } }

        /// <summary>
        /// Rebuilds a command from N, returning null when N is null or its OuterXml does not parse.
        /// XmlElement.GetAttribute returns "" for a missing attribute, and each assignment below is
        /// skipped on "", so absent fields keep the defaults from Init. Example: my_cmd="Ping"
        /// my_cmd_id="7001" gives cmd Ping and id 7001, with time set to now and name set to the
        /// current login.
        /// </summary>
        public static CloudCmd GetAttribs(string indent, XmlNode N)
        {
            if (N == null) { return null; }
            // Created before parsing so that its Init fills Cmd_List and User_List before ToCmd
            // and ToCloud_Type run.
            CloudCmd cmd_args = new CloudCmd();
            try {
                // Parses the node's own markup again to get an XmlElement whose attributes can be
                // read.
                XmlElement e = CloudML.Get_XmlDocElement(indent, N.OuterXml);
                if (e == null) { return null; }
                string _cmd = e.GetAttribute(str_cmd);
                string _pending = e.GetAttribute(str_pending_cmd);
                string value_clientKey = e.GetAttribute(str_clientKey);
                string value_eErr = e.GetAttribute(str_eErr);
                string value_id = e.GetAttribute(str_id);
                string value_time = e.GetAttribute(str_time);
                string value_name = e.GetAttribute(str_user_name);
                string value_password = e.GetAttribute(str_password);
                string value_group = e.GetAttribute(str_group);
                string value_group_id = e.GetAttribute(str_group_id);
                string value_type = e.GetAttribute(str_type);
                string value_other_id = e.GetAttribute(str_other_id);
                string value_pdf = e.GetAttribute(str_pdf);
                string value_misc = e.GetAttribute(str_misc);
                // extras
                string return_bool = e.GetAttribute(str_return_bool);
                string can_edit = e.GetAttribute(str_can_edit);
                string refresh = e.GetAttribute(str_refresh);
                string value_server_socket_id = e.GetAttribute(str_server_socket_id);
                string value_server_client_id = e.GetAttribute(str_server_client_id);


                // An unknown my_cmd name becomes eCloudCmd.none by way of ToCmd.
                if (_cmd != "") {
                    cmd_args.cmd = ToCmd(_cmd);
                }
                if (_pending != "") {
                    // A parsed Resp_Success or Resp_Fail is dropped by the setter, leaving
                    // pending_cmd unchanged.
                    cmd_args.pending_cmd = ToCmd(_pending);
                }
                if (value_eErr != "") {
                    cmd_args.eErr = value_eErr; }
                if (value_id != "") {
                    cmd_args._cmd_id_ = MyConvert.ToInt32(value_id, 0); }
                if (value_group != "") {
                    cmd_args.group = value_group; }
                if (value_group_id != "") {
                    cmd_args.group_id = MyConvert.ToUInt32(value_group_id, 0); }
                if (value_other_id != "") { cmd_args.other_id = MyConvert.ToInt32(value_other_id, 0); }
                if (value_clientKey != "") { cmd_args.clientKey = MyConvert.ToInt64(value_clientKey); }
                if (value_other_id != "") { cmd_args.other_id = MyConvert.ToInt32(value_other_id, 0); }
                if (value_time != "") { cmd_args.time= value_time; }
                if (value_name != "") { cmd_args.name = value_name; }
                if (value_password != "") { cmd_args.password = value_password; }
                // An unknown type name becomes eUserType.none after ToCloud_Type's assert, and
                // MakeCommand then omits my_type.
                if (value_type != "") { cmd_args.type = ToCloud_Type(value_type); }
                if (value_pdf != "") { cmd_args.pdf = value_pdf; }
                if (value_misc != "") { cmd_args.misc = value_misc; }
                if (return_bool != "") { cmd_args.return_bool = MyConvert.ToBool(return_bool); }
                if (can_edit != "") { cmd_args.can_edit = MyConvert.ToBool(can_edit); }
                if (refresh != "") { cmd_args.refresh = MyConvert.ToBool(refresh); }
                // Copied even when empty, replacing the "" that Init set.
                cmd_args.content_xml = N.InnerXml;
            } catch (Exception e) {
                // Any exception is logged and swallowed, and the partly filled cmd_args is still
                // returned. A failed parse therefore cannot be told from a complete one by the
                // return value.
                MyDebug.DPrint_Output(Global.sprintf("Error: e.Stack: {0}", e.StackTrace), MyDebug.kNoTrim);
                Global.DumpException_no_Assert(e);
            }
            return cmd_args;
        }
        // ================================================================================
        private static string Esc(string value)
        {
            // SecurityElement.Escape replaces &, <, >, " and ' so that strings can sit inside the
            // double-quoted attribute values below.
            return SecurityElement.Escape(value);
        }

        /// <summary>
        /// Builds the attribute text field by field, adding each one only when it differs from its
        /// empty value: enums not none, numbers non-zero, bools true, strings accepted by
        /// APP.isValid. Example: new CloudCmd(Ping) whose counter read gave 7001 yields
        /// my_cmd="Ping" my_pending="Ping" my_cmd_id="7001", then my_time and my_user_name, since
        /// Init fills those two.
        /// </summary>
        public string MakeCommand()
        {
            string result = "";
            if (cmd != eCloudCmd.none) {
                // Enum and numeric values are formatted directly, without Esc, because their text
                // is names or digits.
                result += Global.sprintf(" {0}=\"{1}\"", str_cmd, cmd); }
            if (pending_cmd != eCloudCmd.none) {
                result += Global.sprintf(" {0}=\"{1}\"", str_pending_cmd, pending_cmd);
            }
            if (clientKey != 0) {
                result += Global.sprintf(" {0}=\"{1}\"", str_clientKey, clientKey); }
            if (EqE_App.APP.isValid(eErr)) {
                result += Global.sprintf(" {0}=\"{1}\"", str_eErr, Esc(eErr)); }
            if (_cmd_id_ != 0) {
                result += Global.sprintf(" {0}=\"{1}\"", str_id, _cmd_id_); }
            if (group_id != 0) {
                result += Global.sprintf(" {0}=\"{1}\"", str_group_id, group_id); }
            if (EqE_App.APP.isValid(group)) { result += Global.sprintf(" {0}=\"{1}\"", str_group, Esc(group)); }
            if (EqE_App.APP.isValid(time)) {
                result += Global.sprintf(" {0}=\"{1}\"", str_time, Esc(time)); }
            if (EqE_App.APP.isValid(name)) {
                result += Global.sprintf(" {0}=\"{1}\"", str_user_name, Esc(name)); }
            if (EqE_App.APP.isValid(password)) {
                result += Global.sprintf(" {0}=\"{1}\"", str_password, Esc(password)); }
            if (type != eUserType.none) {
                result += Global.sprintf(" {0}=\"{1}\"", str_type, type); }
            if (other_id != 0) {
                result += Global.sprintf(" {0}=\"{1}\"", str_other_id, other_id); }
            if (EqE_App.APP.isValid(pdf)) {
                result += Global.sprintf(" {0}=\"{1}\"", str_pdf, Esc(pdf)); }
            if (EqE_App.APP.isValid(misc)) {
                result += Global.sprintf(" {0}=\"{1}\"", str_misc, Esc(misc)); }
            // A true bool formats as True, which GetAttribs passes to MyConvert.ToBool; false is
            // never written.
            if (return_bool) {
                result += Global.sprintf(" {0}=\"{1}\"", str_return_bool, return_bool); }
            if (can_edit) {
                result += Global.sprintf(" {0}=\"{1}\"", str_can_edit, can_edit); }
            if (refresh) {
                result += Global.sprintf(" {0}=\"{1}\"", str_refresh, refresh); }
            // CloudML.cloud joins the payload and the attribute string into the command's XML
            // text.
            string x = CloudML.cloud(content_xml, result);
            // The text is parsed once before it is returned. If parsing fails, a debug trace is
            // printed and null is returned instead, so callers must handle null.
            XmlElement xmle = CloudML.Get_XmlDocElement("verify-xml-before-sending: ", x);
            if (xmle == null) {
                string t2 = MyDebug.DPrint("badXml: ", MyDebug.kNoTrim);
                MyDebug.DPrint_whereFrom("badXml: " + t2);
                MyDebug.DPrint_eyeCatcher(t2);
                return null;
            }
            return x;
        }

        /// <summary>
        /// Returns MakeCommand's text, so the result can be null. It is declared without override
        /// and hides object.ToString, so a CloudCmd seen as object, or formatted through string
        /// interpolation, uses object's version instead.
        /// </summary>
        public string ToString()
        {
            return MakeCommand();
        }
    }
}
