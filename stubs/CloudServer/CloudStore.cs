// Stand-in for the maker's cloud server: the on-disk store.
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace CloudServer
{
    /// <summary>
    /// Everything lives as plain files under the data directory:
    ///   users/NAME.xml        &lt;user name id pw nickname validated trial_expired code root_id&gt; with
    ///                         &lt;image&gt; and &lt;contact name group enabled/&gt; children
    ///   files/ID.xml          &lt;file srv_kind srv_group srv_state + the client's own file attributes/&gt;
    ///   files/ID.txt          the file's current content, files/ID.vN.txt the earlier versions
    ///   groups.xml            &lt;groups next_id&gt;&lt;group id name owner&gt;&lt;member name can_edit/&gt;
    ///   reports/TIME_USER/    bug reports (report.xml, the trace log, screenshot.png)
    /// Records are read from disk on each use, so a test may change them while the server runs.
    /// </summary>
    public class CloudStore
    {
        // The support account the client's admin connection signs in with (xCloud.tmaSupportAdmin /
        // tmaSupportPass). The client sends this account's password unhashed.
        public const string kAdminName = "mivatixAdmin";
        public const string kAdminPass = "pass";
        public const string kDefaultPass = "pass";   // ResetPassword and CreateUser use "pass"

        // File attribute names as the client's FS_Attribute.MakeAttrs writes them; a flag is "True"
        // or absent.
        public const string kA_id = "my_file_id";
        public const string kA_dir = "my_dir_id";
        public const string kA_name = "my_file_name";
        public const string kA_owner = "my_owner";
        public const string kA_ownerId = "my_owner_id";
        public const string kA_modified = "my_modified";   // DateTime ticks
        public const string kA_deleted = "my_deleted";
        public const string kA_shared = "my_shared";
        public const string kA_help = "my_help_flag";
        public const string kA_editedBy = "my_edited_by";
        public const string kA_notify = "my_notify";
        public const string kA_system = "my_system";

        // System files every account has (kCloudFile_Name__Cntx, kCloudFile_Name__GenStore).
        public static readonly string[] kSystemFiles = { "MyCloudCntx", "MyGenStore" };

        public readonly object Lock = new object();
        readonly string root;

        public CloudStore(string dir)
        {
            root = dir;
            foreach (string sub in new[] { "users", "files", "reports" })
            {
                Directory.CreateDirectory(Path.Combine(root, sub));
            }
        }

        public static string A(XElement e, string name) { return (string)e.Attribute(name) ?? ""; }
        public static bool B(XElement e, string name) { return bool.TryParse(A(e, name), out bool b) && b; }

        /// <summary>Sets a flag attribute the way the client writes flags: "True", or no attribute.</summary>
        public static void Flag(XElement e, string name, bool value) { e.SetAttributeValue(name, value ? "True" : null); }

        // ---------------------------------------------------------------- users
        string UserPath(string name) { return Path.Combine(root, "users", Uri.EscapeDataString(name) + ".xml"); }

        public XElement LoadUser(string name)
        {
            if (string.IsNullOrEmpty(name)) { return null; }
            string path = UserPath(name);
            return File.Exists(path) ? XElement.Load(path) : null;
        }

        public void SaveUser(XElement user) { user.Save(UserPath(A(user, "name"))); }

        public void DeleteUser(string name) { File.Delete(UserPath(name)); }

        public List<XElement> AllUsers()
        {
            return Directory.GetFiles(Path.Combine(root, "users"), "*.xml").Select(p => XElement.Load(p)).ToList();
        }

        public XElement NewUser(string name, string pwHash, string nickname, bool validated)
        {
            uint id = 1001;
            foreach (XElement u in AllUsers()) { id = Math.Max(id, uint.Parse(A(u, "id")) + 1); }
            XElement user = new XElement("user",
                new XAttribute("name", name), new XAttribute("id", id), new XAttribute("pw", pwHash),
                new XAttribute("nickname", nickname), new XAttribute("validated", validated),
                new XAttribute("trial_expired", false), new XAttribute("root_id", Guid.NewGuid()));
            SaveUser(user);
            return user;
        }

        public bool SetTrialExpired(string name)
        {
            lock (Lock)
            {
                XElement user = LoadUser(name);
                if (user == null) { return false; }
                user.SetAttributeValue("trial_expired", true);
                SaveUser(user);
                return true;
            }
        }

        /// <summary>The client's GenerateHash_PW: PBKDF2 (4 iterations, 64 bytes, salt = the user name
        /// padded to 8 characters with 1, 2, 3...), each byte written as its decimal number.</summary>
        public static string HashPW(string user, string pass)
        {
            for (int mul = 1; user.Length < 8; mul++) { user += mul; }
            byte[] hash = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(pass), Encoding.UTF8.GetBytes(user), 4, HashAlgorithmName.SHA1, 64);
            return string.Concat(hash.Select(b => b.ToString()));
        }

        // ---------------------------------------------------------------- files and folders
        string FilePath(string id, string ext) { return Path.Combine(root, "files", id + ext); }

        /// <summary>Ids are Guids; anything else names no entry.</summary>
        public static string Key(string id) { return Guid.TryParse(id, out Guid g) ? g.ToString() : null; }

        public XElement LoadEntry(string id)
        {
            string key = Key(id);
            return key != null && File.Exists(FilePath(key, ".xml")) ? XElement.Load(FilePath(key, ".xml")) : null;
        }

        public void SaveEntry(XElement e) { e.Save(FilePath(Key(A(e, kA_id)), ".xml")); }

        public List<XElement> AllEntries()
        {
            return Directory.GetFiles(Path.Combine(root, "files"), "*.xml").Select(p => XElement.Load(p)).ToList();
        }

        public string ReadContent(XElement e)
        {
            string path = FilePath(Key(A(e, kA_id)), ".txt");
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        /// <summary>The content it replaces is kept as version N, and the entry's version becomes N+1.</summary>
        public void WriteContent(XElement e, string content)
        {
            string key = Key(A(e, kA_id));
            int.TryParse(A(e, "srv_version"), out int version);
            if (File.Exists(FilePath(key, ".txt")))
            {
                File.Move(FilePath(key, ".txt"), FilePath(key, ".v" + version + ".txt"), true);
            }
            File.WriteAllText(FilePath(key, ".txt"), content);
            e.SetAttributeValue("srv_version", version + 1);
        }

        public void RemoveContent(XElement e)
        {
            string key = Key(A(e, kA_id));
            foreach (string path in Directory.GetFiles(Path.Combine(root, "files"), key + ".*txt")) { File.Delete(path); }
        }

        public void DropEntry(XElement e)
        {
            RemoveContent(e);
            File.Delete(FilePath(Key(A(e, kA_id)), ".xml"));
        }

        // ---------------------------------------------------------------- groups
        string GroupsPath { get { return Path.Combine(root, "groups.xml"); } }

        public XElement LoadGroups()
        {
            return File.Exists(GroupsPath) ? XElement.Load(GroupsPath) : new XElement("groups", new XAttribute("next_id", 1));
        }

        public void SaveGroups(XElement groups) { groups.Save(GroupsPath); }

        // ---------------------------------------------------------------- bug reports
        public string NewReportDir(string user)
        {
            string dir = Path.Combine(root, "reports", $"{DateTime.UtcNow:yyyyMMdd_HHmmss_fff}_{Uri.EscapeDataString(user ?? "")}");
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
