// Stand-in for the maker's cloud server: the commands the client sends,
// each answered the way the client's DecodeResponse and its callers read the reply.
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using static CloudServer.CloudStore;

namespace CloudServer
{
    /// <summary>A failed command: the reply is Resp_Fail with my_eErr = the client's ErrReason name.</summary>
    public class CloudErr : Exception
    {
        public CloudErr(string eErr) : base(eErr) { }
    }

    public class CloudCmds
    {
        readonly CloudStore store;
        readonly List<Session> sessions = new List<Session>();
        int pushId = 500000;

        public CloudCmds(CloudStore store) { this.store = store; }

        /// <summary>One parsed &lt;cloud my_cmd=...&gt; message.</summary>
        class Req
        {
            public XmlElement root;
            public string cmd, name, password, group, misc;
            public uint group_id;
            public string Child(string element) { return root.GetElementsByTagName(element).Cast<XmlElement>().FirstOrDefault()?.InnerText ?? ""; }
            public bool ChildBool(string element) { return bool.TryParse(Child(element), out bool b) && b; }
            public XmlElement File { get { return root["file"] ?? throw new CloudErr("InvalidCmdFormat"); } }
        }

        public void Closed(Session s) { lock (store.Lock) { sessions.Remove(s); } }

        /// <summary>Returns the reply XML, or null for the pushes the client sends without waiting.</summary>
        public string Handle(Session s, string xml)
        {
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            try { doc.LoadXml(xml); }
            catch (XmlException ex) { s.Log("bad xml: " + ex.Message); return null; }
            Req r = new Req { root = doc.DocumentElement };
            r.cmd = r.root.GetAttribute("my_cmd");
            r.name = r.root.GetAttribute("my_user_name");
            r.password = r.root.GetAttribute("my_password");
            r.group = r.root.GetAttribute("my_group");
            r.misc = r.root.GetAttribute("misc");
            uint.TryParse(r.root.GetAttribute("my_group_id"), out r.group_id);
            if (r.cmd != "Ping") { s.Log(r.cmd + "  " + Session.Trunc(r.root.InnerXml)); }

            string content = "", eErr = null;
            lock (store.Lock)
            {
                if (!sessions.Contains(s)) { sessions.Add(s); }
                try { content = Do(s, r); }
                catch (Exception ex)
                {
                    eErr = ex is CloudErr ? ex.Message : "ProgErr";
                    s.Log(r.cmd + " fails: " + ex.Message);
                }
            }
            if (r.cmd == "FilePush_xml") { return null; }   // the client sends these without waiting for a reply
            return "<cloud my_cmd=\"" + (eErr == null ? "Resp_Success" : "Resp_Fail") + "\" my_pending=\"" + r.cmd + "\""
                + " my_clientKey=\"" + s._idx + "\"" + (eErr == null ? "" : " my_eErr=\"" + eErr + "\"")
                + " my_cmd_id=\"" + r.root.GetAttribute("my_cmd_id") + "\"" + (s.UserName != null ? " my_user_name=\"" + Esc(s.UserName) + "\"" : "")
                + ">" + content + "</cloud>";
        }

        string Do(Session s, Req r)
        {
            switch (r.cmd)
            {
                case "GetServerUrl":
                    // ParseGetServerUrl: the address to sign in at in misc, the server's nickname in misc1.
                    return "<content><misc>" + s.LocalAddr + "</misc><misc1>CloudServer</misc1></content>";
                case "ServerCheck":
                    // The monitor shows this <int> as "N logins" / "N Users": the sessions signed in now.
                    return "<int>" + sessions.Count(x => x.UserName != null && !x.isAdmin) + "</int>";
                case "Connect_DataTooCloud":
                    return Connect(s, r);
            }
            if (s.UserName == null) { throw new CloudErr("NotLoggedIn"); }
            switch (r.cmd)
            {
                case "Ping": return "";
                case "Disconnect": s.UserName = null; s.isAdmin = false; return "";

                // ------------------------------------------------ accounts (the admin connection)
                case "Add_User":
                    Admin(s);
                    if (store.LoadUser(r.name) != null) { throw new CloudErr("UserAlreadyExists"); }
                    string nick = r.Child("misc");
                    store.NewUser(r.name, r.password, nick != "" ? nick : r.name, !r.ChildBool("bool"));
                    return "";
                case "DeleteAccount":
                    Admin(s);
                    if (User(r.name).Attribute("pw").Value != r.password) { throw new CloudErr("InvalidPass"); }
                    RenameOrDrop(r.name, null);
                    store.DeleteUser(r.name);
                    return "";
                case "ResetPassword":
                    Admin(s);
                    return SaveUser(User(r.name), "pw", HashPW(r.name, kDefaultPass));
                case "Send_VerifyCode":
                {
                    // The code goes back to the client, which compares it with what the user types.
                    Admin(s);
                    string code = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
                    XElement u = store.LoadUser(r.name);
                    if (u != null) { SaveUser(u, "code", code); }
                    return "<misc>" + code.Substring(0, 3) + "-" + code.Substring(3) + "</misc>";
                }
                case "SetValidatedUser":
                    Admin(s);
                    return SaveUser(User(r.name), "validated", "True");
                case "GetUserInfo":
                    return UserInfo(User(s.isAdmin ? r.name : s.UserName));

                // ------------------------------------------------ the signed-in user's own account
                case "SetPassword":
                {
                    XElement u = User(s.UserName);
                    if (r.root.InnerText != u.Attribute("pw").Value) { throw new CloudErr("InvalidPass"); }
                    return SaveUser(u, "pw", r.password);
                }
                case "SetNickname":
                    return SaveUser(User(s.UserName), "nickname", r.Child("name"));
                case "PutUserInfo":
                {
                    XElement u = User(s.UserName);
                    if (r.Child("misc1") != "") { u.SetAttributeValue("nickname", r.Child("misc1")); }
                    if (r.Child("image") != "") { u.SetElementValue("image", r.Child("image")); }
                    if (r.ChildBool("bool")) { u.Element("image")?.Remove(); }
                    store.SaveUser(u);
                    return UserInfo(u);
                }
                case "Change_Username":
                {
                    XElement u = User(s.UserName);
                    string newName = r.Child("name");
                    if (u.Attribute("pw").Value != r.password) { throw new CloudErr("InvalidPass"); }
                    if (newName == "" || store.LoadUser(newName) != null) { throw new CloudErr("UserAlreadyExists"); }
                    RenameOrDrop(s.UserName, newName);
                    store.DeleteUser(s.UserName);
                    // The client's password hash is salted with the user name, so the old hash can't
                    // serve the new name: the password goes back to the default, as ResetPassword does.
                    u.SetAttributeValue("name", newName);
                    u.SetAttributeValue("pw", HashPW(newName, kDefaultPass));
                    store.SaveUser(u);
                    s.UserName = newName;
                    return "";
                }

                // ------------------------------------------------ files and folders
                case "FileNew":
                case "DirNew":
                {
                    string id = Key(r.File.GetAttribute(kA_id)) ?? Guid.NewGuid().ToString();
                    XElement e = store.LoadEntry(id) ?? NewEntry(s, id, r.cmd == "DirNew" ? "dir" : "file");
                    Merge(e, r.File);
                    if (r.group_id != 0) { e.SetAttributeValue("srv_group", r.group_id); }
                    SetState(e, "");
                    return FileXml(e, "file", "");
                }
                case "FilePut_xml":
                case "SystemFilePut_xml":
                case "FilePush_xml":
                {
                    string id = Key(r.File.GetAttribute(kA_id)) ?? throw new CloudErr("InvalidGuid");
                    XElement e = store.LoadEntry(id) ?? NewEntry(s, id, "file");
                    if (A(e, "srv_state") == "gone") { throw new CloudErr("File_not_found"); }
                    See(s, e);
                    if (r.cmd == "SystemFilePut_xml") { e.SetAttributeValue("srv_system", true); }
                    Merge(e, r.File);
                    store.WriteContent(e, r.File.InnerXml);
                    store.SaveEntry(e);
                    Push(s, e, "mod", r.File.InnerXml);
                    return FileXml(e, "file", "");
                }
                case "FileGet_xml":
                {
                    XElement e = Entry(r);
                    See(s, e);
                    return FileXml(e, "file", store.ReadContent(e));
                }
                case "Rename":
                {
                    XElement e = Entry(r);
                    See(s, e);
                    string newName = r.File.GetAttribute(kA_name);
                    e.SetAttributeValue(kA_name, newName != "" ? newName : r.File.InnerText);
                    store.SaveEntry(e);
                    return FileXml(e, "file", "");
                }
                case "Update_Dir":
                {
                    XElement e = Entry(r);
                    See(s, e);
                    Merge(e, r.File);
                    store.SaveEntry(e);
                    return FileXml(e, "file", "");
                }
                case "Delete_File":     // to the trash (FileListRecycled)
                    SetState(Owned(s, Entry(r)), "trash");
                    return "";
                case "PermDelete_File": // gone; FileListDeleted tells the user's other devices to drop it
                    SetState(Owned(s, Entry(r)), "gone");
                    return "";
                case "Undelete":
                    SetState(Owned(s, Entry(r)), "");
                    return "";
                case "SetShareFile":
                {
                    XElement e = Owned(s, Entry(r));
                    Flag(e, kA_shared, bool.TryParse(r.root["bool"]?.InnerText, out bool shared) && shared);
                    store.SaveEntry(e);
                    Push(s, e, "share", "");
                    return FileXml(e, "file", "");
                }
                case "SetHelpFlag":
                {
                    XElement e = Entry(r);
                    See(s, e);
                    Flag(e, kA_help, r.File.GetAttribute(kA_help) == "True");
                    store.SaveEntry(e);
                    Push(s, e, "helpflag", "");
                    return FileXml(e, "file", "");
                }
                case "EditRequest":
                {
                    // misc names who is to edit: the requester, or the owner when the editor lets go.
                    // The right is granted unless someone else, not the owner, holds it and is online.
                    XElement e = Entry(r);
                    See(s, e);
                    string holder = A(e, kA_editedBy), owner = A(e, kA_owner);
                    if (holder == "" || holder == r.misc || holder == owner || s.UserName == owner
                        || !sessions.Any(x => x.UserName == holder))
                    {
                        e.SetAttributeValue(kA_editedBy, r.misc);
                        store.SaveEntry(e);
                        Push(s, e, "editby", "");
                    }
                    return FileXml(e, "file", "");
                }
                case "FileList":
                    return r.group_id != 0 ? GroupFiles(s, Group(r.group_id)) : OwnTree(s);
                case "FileListRecycled":
                    return FileSys(store.AllEntries().Where(e => A(e, kA_owner) == s.UserName && A(e, "srv_state") == "trash"));
                case "FileListDeleted":
                    return FileSys(store.AllEntries().Where(e => A(e, kA_owner) == s.UserName && A(e, "srv_state") == "gone"));
                case "ShareFileList":
                    return ShareTree(s);
                case "SystemFileList":
                    return SystemFiles(s);

                // ------------------------------------------------ groups
                case "Add_Group":
                {
                    XElement groups = store.LoadGroups();
                    if (groups.Elements("group").Any(g => A(g, "owner") == s.UserName && A(g, "name") == r.group)) { throw new CloudErr("GroupAlreadyExists"); }
                    uint id = uint.Parse(A(groups, "next_id"));
                    groups.Add(new XElement("group", new XAttribute("id", id), new XAttribute("name", r.group), new XAttribute("owner", s.UserName)));
                    groups.SetAttributeValue("next_id", id + 1);
                    store.SaveGroups(groups);
                    return "";
                }
                case "Delete_Group":
                {
                    XElement groups = store.LoadGroups();
                    XElement g = groups.Elements("group").FirstOrDefault(x => A(x, "owner") == s.UserName && A(x, "name") == r.group) ?? throw new CloudErr("groupDoesNotExist");
                    g.Remove();
                    store.SaveGroups(groups);
                    return "";
                }
                case "Get_Groups":
                    return "<list>" + string.Concat(store.LoadGroups().Elements("group").Where(g => A(g, "owner") == s.UserName).Select(g => GroupObj(g, true))) + "</list>";
                case "Get_GroupsImIn":
                    return "<list>" + string.Concat(store.LoadGroups().Elements("group").SelectMany(g => g.Elements("member")
                        .Where(m => A(m, "name") == s.UserName).Select(m => GroupObj(g, B(m, "can_edit"))))) + "</list>";
                case "Add_UserToGroup":
                case "RemoveUserFromGroup":
                case "Set_CanEditGrp":
                case "Delete_GroupUsers":
                    return EditGroup(s, r);
                case "Get_GroupUsers":
                {
                    XElement g = Group(r.group_id);
                    if (A(g, "owner") != s.UserName && Member(g, s.UserName) == null) { throw new CloudErr("DontHaveAccess"); }
                    return "<list>" + string.Concat(g.Elements("member").Select(m => store.LoadUser(A(m, "name"))).Where(u => u != null)
                        .Select(u => ContactObj(uint.Parse(A(u, "id")), r.group_id, u, B(Member(g, A(u, "name")), "can_edit"), A(g, "name")))) + "</list>";
                }

                // ------------------------------------------------ share contacts (kept in the owner's record)
                case "Add_ShareContact":
                {
                    XElement u = User(s.UserName);
                    string who = r.Child("name");
                    User(who);
                    Contact(u, who)?.Remove();
                    u.Add(new XElement("contact", new XAttribute("name", who), new XAttribute("group", r.Child("misc")), new XAttribute("enabled", r.ChildBool("bool"))));
                    store.SaveUser(u);
                    return "";
                }
                case "Del_ShareContact":
                {
                    XElement u = User(s.UserName);
                    (Contact(u, r.Child("name")) ?? throw new CloudErr("InvalidUser")).Remove();
                    store.SaveUser(u);
                    return "";
                }
                case "Del_ShareContactAll":
                {
                    XElement u = User(s.UserName);
                    u.Elements("contact").Remove();
                    store.SaveUser(u);
                    return "";
                }
                case "Mod_ShareContact":
                {
                    if (r.Child("owner") != s.UserName) { throw new CloudErr("DontHaveAccess"); }
                    XElement u = User(s.UserName);
                    XElement c = Contact(u, r.Child("name")) ?? throw new CloudErr("InvalidUser");
                    c.SetAttributeValue("enabled", r.ChildBool("bool"));
                    store.SaveUser(u);
                    return "";
                }
                case "Sync_Contacts":
                {
                    // Combines the lists: every member of the user's groups becomes a share contact.
                    XElement u = User(s.UserName);
                    foreach (XElement g in store.LoadGroups().Elements("group").Where(g => A(g, "owner") == s.UserName))
                    {
                        foreach (XElement m in g.Elements("member").Where(m => Contact(u, A(m, "name")) == null))
                        {
                            u.Add(new XElement("contact", new XAttribute("name", A(m, "name")), new XAttribute("group", A(g, "name")), new XAttribute("enabled", true)));
                        }
                    }
                    store.SaveUser(u);
                    return "";
                }
                case "Get_AllContacts":
                {
                    XElement me = User(s.UserName);
                    uint myId = uint.Parse(A(me, "id"));
                    return "<list>" + string.Concat(me.Elements("contact").Select(c => (c, u: store.LoadUser(A(c, "name")))).Where(x => x.u != null)
                        .Select(x => ContactObj(myId, uint.Parse(A(x.u, "id")), x.u, B(x.c, "enabled"), A(x.c, "group")))) + "</list>";
                }
                case "Get_ShareFileUsers":
                {
                    // The users who share their files with this one.
                    uint myId = uint.Parse(A(User(s.UserName), "id"));
                    return "<list>" + string.Concat(store.AllUsers().Select(u => (u, c: Contact(u, s.UserName))).Where(x => x.c != null && B(x.c, "enabled"))
                        .Select(x => ContactObj(myId, uint.Parse(A(x.u, "id")), x.u, true, A(x.c, "group")))) + "</list>";
                }

                case "Push_JiraFile":
                    return KeepBugReport(s, r);
                case "Get_EqSolution":
                    // The maker's server solves implicit equations with a symbolic solver; nothing
                    // served here provides one, so the request is refused.
                    throw new CloudErr("NotImplemented");
            }
            throw new CloudErr("InvalidCmd");
        }

        // ==================================================================== sign-in and accounts
        string Connect(Session s, Req r)
        {
            if (r.name == kAdminName)
            {
                if (r.password != kAdminPass && r.password != HashPW(r.name, kAdminPass)) { throw new CloudErr("InvalidPass"); }
                s.isAdmin = true;
            }
            else
            {
                XElement u = User(r.name);
                if (A(u, "pw") != r.password) { throw new CloudErr("InvalidPass"); }
                if (!B(u, "validated")) { throw new CloudErr("UserNotValidated"); }
                // Accounts are never paid up; only a test's own --expire-trial call ends a trial.
                if (B(u, "trial_expired")) { throw new CloudErr("Account__TrialExpired"); }
                SaveUser(u, "last_login", DateTime.UtcNow.ToString("o"));
            }
            s.UserName = r.name;
            // The client compares the reply's inner text with its own build number; answering with
            // that number (int1 of its request) means no newer build is offered.
            string build = r.Child("int1");
            return "<int>" + (build != "" ? build : "0") + "</int>";
        }

        static void Admin(Session s)
        {
            if (!s.isAdmin) { throw new CloudErr("DontHaveAccess"); }
        }

        XElement User(string name) { return store.LoadUser(name) ?? throw new CloudErr("UserDoesNotExist"); }

        string SaveUser(XElement u, string attr, string value)
        {
            u.SetAttributeValue(attr, value);
            store.SaveUser(u);
            return "";
        }

        /// <summary>BuildUserInfo_fromCld: nickname in misc1, account status in misc2, picture in image.
        /// The status never says "UpToDate": accounts are unpaid.</summary>
        static string UserInfo(XElement u)
        {
            string image = u.Element("image")?.Value ?? "";
            return "<content><misc1>" + Esc(A(u, "nickname")) + "</misc1><misc2>" + (B(u, "trial_expired") ? "TrialExpired" : "Unpaid")
                + "</misc2>" + (image != "" ? "<image>" + image + "</image>" : "") + "</content>";
        }

        /// <summary>Moves everything of user oldName to newName, or drops it when newName is null.</summary>
        void RenameOrDrop(string oldName, string newName)
        {
            foreach (XElement e in store.AllEntries())
            {
                if (A(e, kA_owner) == oldName && newName == null) { store.DropEntry(e); continue; }
                if (A(e, kA_owner) == oldName) { e.SetAttributeValue(kA_owner, newName); }
                if (A(e, kA_editedBy) == oldName) { e.SetAttributeValue(kA_editedBy, newName); }
                store.SaveEntry(e);
            }
            XElement groups = store.LoadGroups();
            foreach (XElement g in groups.Elements("group").ToList())
            {
                if (A(g, "owner") == oldName && newName == null) { g.Remove(); continue; }
                if (A(g, "owner") == oldName) { g.SetAttributeValue("owner", newName); }
                foreach (XElement m in g.Elements("member").Where(m => A(m, "name") == oldName).ToList())
                {
                    if (newName == null) { m.Remove(); } else { m.SetAttributeValue("name", newName); }
                }
            }
            store.SaveGroups(groups);
            foreach (XElement u in store.AllUsers())
            {
                XElement c = Contact(u, oldName);
                if (c == null) { continue; }
                if (newName == null) { c.Remove(); } else { c.SetAttributeValue("name", newName); }
                store.SaveUser(u);
            }
        }

        static XElement Contact(XElement owner, string name) { return owner.Elements("contact").FirstOrDefault(c => A(c, "name") == name); }

        // ==================================================================== files
        XElement NewEntry(Session s, string id, string kind)
        {
            return new XElement("file", new XAttribute("srv_kind", kind), new XAttribute(kA_id, id), new XAttribute(kA_owner, s.UserName),
                new XAttribute(kA_ownerId, A(User(s.UserName), "id")), new XAttribute(kA_modified, DateTime.UtcNow.Ticks));
        }

        XElement Entry(Req r)
        {
            XElement e = store.LoadEntry(r.File.GetAttribute(kA_id));
            if (e == null || A(e, "srv_state") == "gone") { throw new CloudErr("File_not_found"); }
            return e;
        }

        /// <summary>The client's attributes replace the stored ones, except the id and the owner, and the
        /// states the server keeps itself (trash, sharing, help flag, who edits).</summary>
        static void Merge(XElement e, XmlElement f)
        {
            string[] kept = { kA_notify, kA_deleted, kA_shared, kA_help, kA_editedBy };
            foreach (XmlAttribute a in f.Attributes)
            {
                if (a.Name.StartsWith("srv_") || kept.Contains(a.Name) || ((a.Name == kA_id || a.Name == kA_owner) && A(e, a.Name) != "")) { continue; }
                e.SetAttributeValue(a.Name, a.Value);
            }
        }

        XElement Owned(Session s, XElement e)
        {
            if (A(e, kA_owner) != s.UserName) { throw new CloudErr("DontHaveAccess"); }
            return e;
        }

        void See(Session s, XElement e)
        {
            if (!Readers(e).Contains(s.UserName)) { throw new CloudErr("DontHaveAccess"); }
        }

        /// <summary>Who may open a file: its owner, the owner's enabled contacts when it is shared, and
        /// its group's owner and members.</summary>
        HashSet<string> Readers(XElement e)
        {
            HashSet<string> users = new HashSet<string> { A(e, kA_owner) };
            XElement owner = store.LoadUser(A(e, kA_owner));
            if (owner != null && B(e, kA_shared))
            {
                users.UnionWith(owner.Elements("contact").Where(c => B(c, "enabled")).Select(c => A(c, "name")));
            }
            XElement g = store.LoadGroups().Elements("group").FirstOrDefault(x => A(x, "id") == A(e, "srv_group"));
            if (g != null)
            {
                users.Add(A(g, "owner"));
                users.UnionWith(g.Elements("member").Select(m => A(m, "name")));
            }
            return users;
        }

        /// <summary>Tells the other signed-in sessions that may open the file (Do__PushNotify_App).</summary>
        void Push(Session from, XElement e, string notify, string content)
        {
            HashSet<string> readers = Readers(e);
            foreach (Session x in sessions.Where(x => x != from && !x.isAdmin && x.UserName != null && readers.Contains(x.UserName)))
            {
                x.Send("FromCld", "<cloud my_cmd=\"PushNotify_App\" my_cmd_id=\"" + (++pushId) + "\" my_user_name=\"" + Esc(x.UserName) + "\">"
                    + FileXml(e, "file", content, notify) + "</cloud>");
            }
        }

        /// <summary>Trash ("trash"), permanent delete ("gone") or restore (""), for a folder with all
        /// that is in it.</summary>
        void SetState(XElement e, string state)
        {
            List<XElement> all = store.AllEntries();
            List<XElement> todo = new List<XElement> { e };
            for (int i = 0; i < todo.Count; i++)
            {
                XElement x = todo[i];
                if (A(x, "srv_state") == "gone" && x != e) { continue; }
                if (state == "") { x.SetAttributeValue("srv_state", null); } else { x.SetAttributeValue("srv_state", state); }
                Flag(x, kA_deleted, state != "");
                if (state == "gone") { store.RemoveContent(x); }
                store.SaveEntry(x);
                string id = Key(A(x, kA_id));
                todo.AddRange(all.Where(c => Key(A(c, kA_dir)) == id && Key(A(c, kA_id)) != id && !todo.Any(t => A(t, kA_id) == A(c, kA_id))));
            }
        }

        /// <summary>A &lt;file&gt; or &lt;dir&gt; element with the client's attributes (not the server's own).</summary>
        static string FileXml(XElement e, string element, string content, string notify = null)
        {
            StringBuilder sb = new StringBuilder("<" + element);
            foreach (XAttribute a in e.Attributes().Where(a => !a.Name.LocalName.StartsWith("srv_")))
            {
                sb.Append(" " + a.Name.LocalName + "=\"" + Esc(a.Value) + "\"");
            }
            if (notify != null) { sb.Append(" " + kA_notify + "=\"" + notify + "\""); }
            return sb.Append(">" + content + "</" + element + ">").ToString();
        }

        /// <summary>Only what an attribute in double quotes or element text needs: the client turns every
        /// '&amp;' it reads into "@@", so no more entities are written than must be.</summary>
        static string Esc(string value) { return value.Replace("&", "&amp;").Replace("<", "&lt;").Replace("\"", "&quot;"); }

        static bool IsDir(XElement e) { return A(e, "srv_kind") == "dir"; }

        /// <summary>The list replies: a fileSys root carrying the newest modified time.</summary>
        static string FileSys(IEnumerable<XElement> entries, string inner = null)
        {
            List<XElement> list = entries.ToList();
            long newest = list.Select(e => long.TryParse(A(e, kA_modified), out long t) ? t : 0).DefaultIfEmpty(DateTime.UtcNow.Ticks).Max();
            return "<fileSys " + kA_modified + "=\"" + newest + "\">" + (inner ?? string.Concat(list.Select(e => FileXml(e, IsDir(e) ? "dir" : "file", "")))) + "</fileSys>";
        }

        /// <summary>FileList: the user's root folder (named with the nickname, as getUserRootDir looks
        /// for it) holding the user's folders and files nested by their dir ids.</summary>
        string OwnTree(Session s)
        {
            XElement u = User(s.UserName);
            string rootId = A(u, "root_id");
            List<XElement> mine = store.AllEntries().Where(e => A(e, kA_owner) == s.UserName && A(e, "srv_state") == ""
                && A(e, "srv_group") == "" && !B(e, "srv_system")).ToList();
            HashSet<string> dirs = new HashSet<string>(mine.Where(IsDir).Select(e => Key(A(e, kA_id))));
            string Parent(XElement e)
            {
                string p = Key(A(e, kA_dir));
                return p != null && dirs.Contains(p) && p != Key(A(e, kA_id)) ? p : rootId;
            }
            string Children(string dirId, int depth)
            {
                return depth > 64 ? "" : string.Concat(mine.Where(e => Parent(e) == dirId)
                    .Select(e => IsDir(e) ? FileXml(e, "dir", Children(Key(A(e, kA_id)), depth + 1)) : FileXml(e, "file", "")));
            }
            string rootDir = "<dir " + kA_name + "=\"" + Esc(A(u, "nickname")) + "\" " + kA_id + "=\"" + rootId + "\" " + kA_owner + "=\""
                + Esc(s.UserName) + "\" " + kA_ownerId + "=\"" + A(u, "id") + "\" " + kA_modified + "=\"" + DateTime.UtcNow.Ticks + "\">" + Children(rootId, 0) + "</dir>";
            return FileSys(mine, rootDir);
        }

        /// <summary>ShareFileList: per owner who shares with this user, a "NICK:Files" folder with the
        /// owner's shared files.</summary>
        string ShareTree(Session s)
        {
            List<XElement> shared = store.AllEntries().Where(e => A(e, "srv_state") == "" && B(e, kA_shared) && A(e, kA_owner) != s.UserName
                && Readers(e).Contains(s.UserName)).ToList();
            string inner = "";
            foreach (IGrouping<string, XElement> byOwner in shared.GroupBy(e => A(e, kA_owner)))
            {
                XElement owner = store.LoadUser(byOwner.Key);
                if (owner == null) { continue; }
                inner += "<dir " + kA_name + "=\"" + Esc(A(owner, "nickname")) + ":Files\" " + kA_id + "=\"" + A(owner, "root_id") + "\" "
                    + kA_owner + "=\"" + Esc(byOwner.Key) + "\" " + kA_ownerId + "=\"" + A(owner, "id") + "\">" + string.Concat(byOwner.Select(e => FileXml(e, "file", ""))) + "</dir>";
            }
            return FileSys(shared, inner);
        }

        /// <summary>FileList of a group: the group's files, for its owner and members.</summary>
        string GroupFiles(Session s, XElement g)
        {
            if (A(g, "owner") != s.UserName && Member(g, s.UserName) == null) { throw new CloudErr("DontHaveAccess"); }
            return FileSys(store.AllEntries().Where(e => A(e, "srv_group") == A(g, "id") && A(e, "srv_state") == ""));
        }

        /// <summary>SystemFileList: the account's system files, made on first use.</summary>
        string SystemFiles(Session s)
        {
            List<XElement> sys = store.AllEntries().Where(e => A(e, kA_owner) == s.UserName && B(e, "srv_system")).ToList();
            foreach (string name in kSystemFiles.Where(n => !sys.Any(e => A(e, kA_name) == n)))
            {
                XElement e = NewEntry(s, Guid.NewGuid().ToString(), "file");
                e.SetAttributeValue("srv_system", true);
                Flag(e, kA_system, true);
                e.SetAttributeValue(kA_name, name);
                store.SaveEntry(e);
                sys.Add(e);
            }
            return FileSys(sys);
        }

        // ==================================================================== groups
        XElement Group(uint id)
        {
            return store.LoadGroups().Elements("group").FirstOrDefault(g => A(g, "id") == id.ToString()) ?? throw new CloudErr("groupDoesNotExist");
        }

        static XElement Member(XElement g, string name) { return g.Elements("member").FirstOrDefault(m => A(m, "name") == name); }

        /// <summary>parseMyGroup reads name, int (the id), bool (can edit) and owner straight under obj.</summary>
        static string GroupObj(XElement g, bool canEdit)
        {
            return "<obj><name>" + Esc(A(g, "name")) + "</name><int>" + A(g, "id") + "</int><bool>" + canEdit + "</bool><owner>" + Esc(A(g, "owner")) + "</owner></obj>";
        }

        /// <summary>Members are added, removed or given the edit right by the group's owner or by a
        /// member who may edit it; only the owner clears the whole group.</summary>
        string EditGroup(Session s, Req r)
        {
            XElement groups = store.LoadGroups();
            XElement g = groups.Elements("group").FirstOrDefault(x => A(x, "id") == r.group_id.ToString()) ?? throw new CloudErr("groupDoesNotExist");
            bool owner = A(g, "owner") == s.UserName;
            if (!owner && (r.cmd == "Delete_GroupUsers" || !B(Member(g, s.UserName) ?? new XElement("m"), "can_edit")))
            {
                throw new CloudErr(r.cmd == "Delete_GroupUsers" ? "CannotEditOtherOwnersGroup" : "NotEditorOfGroup");
            }
            string who = r.Child("name");
            XElement m = Member(g, who);
            switch (r.cmd)
            {
                case "Add_UserToGroup":
                    User(who);
                    if (m == null) { g.Add(m = new XElement("member", new XAttribute("name", who))); }
                    m.SetAttributeValue("can_edit", r.ChildBool("bool"));
                    break;
                case "RemoveUserFromGroup":
                    (m ?? throw new CloudErr("InvalidUserGroup")).Remove();
                    break;
                case "Set_CanEditGrp":
                    (m ?? throw new CloudErr("InvalidUserGroup")).SetAttributeValue("can_edit", r.ChildBool("bool"));
                    break;
                case "Delete_GroupUsers":
                    g.Elements("member").Remove();
                    break;
            }
            store.SaveGroups(groups);
            return "";
        }

        /// <summary>One entry of the contact lists ParseGroupContacts reads: long (the id pair as the
        /// client's getID_pair makes it), name, int (user id), bool (can edit / enabled), misc (group),
        /// misc1 (nickname), image.</summary>
        static string ContactObj(uint id1, uint id2, XElement u, bool flag, string group)
        {
            long pair = id1 > id2 ? (long)id2 << 32 | id1 : (long)id1 << 32 | id2;
            string image = u.Element("image")?.Value ?? "";
            return "<obj><long>" + pair + "</long><name>" + Esc(A(u, "name")) + "</name><int>" + A(u, "id") + "</int><bool>" + flag + "</bool>"
                + (group != "" ? "<misc>" + Esc(group) + "</misc>" : "") + "<misc1>" + Esc(A(u, "nickname")) + "</misc1>"
                + (image != "" ? "<image>" + image + "</image>" : "") + "</obj>";
        }

        // ==================================================================== bug reports
        /// <summary>Push_JiraFile: summary in misc, a bool when it asks for a feature, the user's text in
        /// msg, the traces as base64 gzip in file, the screenshot as base64 in image.</summary>
        string KeepBugReport(Session s, Req r)
        {
            string user = r.name != "" ? r.name : s.UserName;   // sent over the admin connection, for the user
            string dir = store.NewReportDir(user);
            XmlElement file = r.root["file"];
            string logName = Path.GetFileName(file?.GetAttribute(kA_name) ?? "");
            if (logName == "") { logName = "trace.log"; }
            if (file != null) { File.WriteAllBytes(Path.Combine(dir, logName), Session.Unzip(Convert.FromBase64String(file.InnerText))); }
            string image = r.root["image"]?.InnerText ?? "";
            if (image != "") { File.WriteAllBytes(Path.Combine(dir, "screenshot.png"), Convert.FromBase64String(image)); }
            new XElement("report", new XAttribute("user", user), new XAttribute("received", DateTime.UtcNow.ToString("o")),
                new XAttribute("new_feature", r.root["bool"] != null), new XElement("summary", r.root["misc"]?.InnerText ?? ""),
                new XElement("info", r.root["msg"]?.InnerText ?? ""), new XElement("trace", file != null ? logName : ""),
                new XElement("screenshot", image != "" ? "screenshot.png" : "")).Save(Path.Combine(dir, "report.xml"));
            return "";
        }
    }
}
