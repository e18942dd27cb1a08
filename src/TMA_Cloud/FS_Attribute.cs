/*
 * Carries a file's or directory's metadata between MyFileInfo and the attribute text of the
 * cloud's XML elements. Data comes in from a MyFileInfo, from one element's text through the
 * string constructor, or from an XmlNode through GetAttribs. Both XML paths end in the private
 * Read, which maps each str_ name to its field. MakeAttrs goes the other way and builds the
 * attribute string, and ToString returns that string. The str_ properties are the one list of
 * names both directions share, so a new field needs a name, a line in Read and a line in
 * MakeAttrs.
 */
using System;
using System.Security;
using System.Xml;
using DebugStuff;
using EqE_App;

namespace TMA_Cloud
{
    /// <summary>
    /// The attributes of a file or directory as they travel on the cloud's file, dir and fileSys
    /// elements, for example &lt;file my_file_name="A.tma" my_modified="637060790039877260"
    /// my_owner="u" my_file_id="..." my_dir_id="..."&gt;. MakeAttrs writes only the fields that
    /// differ from their defaults (none, 0, false, empty, Guid.Empty), and GetAttribs gives a missing
    /// attribute that same default, so the defaults round-trip. modified travels as UTC ticks.
    /// </summary>
    public class FS_Attribute
    {
        public string name = "";
        public string pathName = "";
        public string dirPathStr = "";
        /// <summary>
        /// Guid.TryParse sets this to Guid.Empty when the attribute is missing or malformed, and
        /// Guid.Empty is the value MakeAttrs leaves out.
        /// </summary>
        public Guid fileID;
        public Guid dirID;
        public eFileLoc loc;
        public eFileType type;
        /// <summary>
        /// Read always gives this DateTimeKind.Utc. MakeAttrs writes the Ticks as they stand,
        /// whatever the Kind, so a value with another Kind reads back with the same ticks but
        /// labelled UTC.
        /// </summary>
        public DateTime modified;
        public string owner = "";
        public uint owner_id;
        /// <summary>
        /// Stays null unless the element has a non-empty my_group attribute, and MakeAttrs writes
        /// no group attributes while it is null.
        /// </summary>
        public CloudML.MyGroup myGroup;
        public eFSPermission permission;
        public string edited_by = "";
        public string user_ids = "";
        public eNotify notify;
        public int curPage;
        public bool deleted;
        public bool corrupted;
        public bool isTempFile;
        public bool system;
        public bool version;
        public bool debug;
        public bool shared;
        public bool helpFlag;

        public FS_Attribute() { }

        /// <summary>
        /// Takes everything from fi; MyFileInfo.createInfoForFile is the way back.
        /// </summary>
        public FS_Attribute(MyFileInfo fi)
        {
            name = fi.FileName; pathName = fi.PathName; dirPathStr = fi.dirPathStr;
            fileID = fi.FileID; dirID = fi.parent_DirID; loc = fi.FileLoc; type = fi.FileType;
            modified = fi.Modified; owner = fi.Owner; owner_id = fi.Owner_id; myGroup = fi.myGroup;
            permission = fi.Permission; edited_by = fi.EditedBy; user_ids = fi.user_ids;
            notify = fi.Notification; curPage = fi.curPage;
            // isTempFile takes fi.isMyDocsFile, and it travels under the name my_temp_file.
            deleted = fi.isDeleted; corrupted = fi.isCorrupted; isTempFile = fi.isMyDocsFile;
            system = fi.isSystem; version = fi.isVersion; debug = fi.isDebug;
            shared = fi.isShared; helpFlag = fi.isHelpFlag;
        }

        /// <summary>
        /// Reads the attributes of one element given as text, such as a history entry; text that
        /// does not parse leaves the defaults.
        /// </summary>
        public FS_Attribute(string xml_str)
        {
            XmlElement e = CloudML.Get_XmlDocElement("FS_Attribute: ", xml_str);
            if (e != null) { Read(e, ""); }
        }

        /// <summary>
        /// Both Read and MakeAttrs look up these names, so renaming one changes what is written and
        /// what is read back, and files written under the old name lose that field.
        /// </summary>
        public static string str_name { get { return "my_file_name"; } }
        public static string str_pathName { get { return "my_path_name"; } }
        public static string str_dirPathStr { get { return "my_dir_path"; } }
        public static string str_fileID { get { return "my_file_id"; } }
        public static string str_dirID { get { return "my_dir_id"; } }
        public static string str_loc { get { return "my_loc"; } }
        public static string str_type { get { return "my_type"; } }
        public static string str_modified { get { return "my_modified"; } }
        public static string str_owner { get { return "my_owner"; } }
        public static string str_owner_id { get { return "my_owner_id"; } }
        public static string str_group { get { return "my_group"; } }
        /// <summary>
        /// my_group_id, my_group_owner and my_group_can_edit are read only when my_group is
        /// present, and written only when myGroup is set.
        /// </summary>
        public static string str_group_id { get { return "my_group_id"; } }
        public static string str_group_owner { get { return "my_group_owner"; } }
        public static string str_group_canEdit { get { return "my_group_can_edit"; } }
        public static string str_permission { get { return "my_permission"; } }
        public static string str_edited_by { get { return "my_edited_by"; } }
        public static string str_user_ids { get { return "my_user_ids"; } }
        public static string str_notify { get { return "my_notify"; } }
        public static string str_curPage { get { return "my_cur_page"; } }
        public static string str_deleted { get { return "my_deleted"; } }
        public static string str_corrupted { get { return "my_corrupted"; } }
        public static string str_isTempFile { get { return "my_temp_file"; } }
        public static string str_system { get { return "my_system"; } }
        public static string str_version { get { return "my_version"; } }
        public static string str_debug { get { return "my_debug"; } }
        public static string str_shared { get { return "my_shared"; } }
        public static string str_helpFlag { get { return "my_help_flag"; } }

        /// <summary>
        /// The attributes of N, null when N is not an element. With a sufix, each attribute is read
        /// under that user's name (my_modified_42). debug_this traces what was read.
        /// </summary>
        public static FS_Attribute GetAttribs(string indent, XmlNode N, User_id? sufix = null, bool debug_this = true)
        {
            XmlElement e = N as XmlElement;
            if (e == null) { return null; }
            FS_Attribute attr = new FS_Attribute();
            // The suffix is "_" plus sufix.ToString(), appended to every name, so each attribute
            // is read from its user-suffixed form and plain names are ignored.
            attr.Read(e, sufix.HasValue ? "_" + sufix.Value.ToString() : "");
            // The trace re-serializes the parsed fields rather than echoing the element, so it
            // shows what was understood and drops any value that parsed to its default.
            if (debug_this) { MyDebug.DPrint(Global.sprintf("{0}<{1}{2}>", indent, e.LocalName, attr.MakeAttrs())); }
            return attr;
        }

        private void Read(XmlElement e, string sfx)
        {
            // XmlElement.GetAttribute returns an empty string for a missing attribute, so every
            // lookup below sees "" rather than null and falls back to the default.
            string a(string n) { return e.GetAttribute(n + sfx); }
            name = a(str_name); pathName = a(str_pathName); dirPathStr = a(str_dirPathStr);
            Guid.TryParse(a(str_fileID), out fileID);
            Guid.TryParse(a(str_dirID), out dirID);
            // On a missing or unknown name, Enum.TryParse leaves default(T) in the out field.
            Enum.TryParse(a(str_loc), out loc);
            Enum.TryParse(a(str_type), out type);
            Enum.TryParse(a(str_permission), out permission);
            Enum.TryParse(a(str_notify), out notify);
            // A missing or malformed value leaves ticks at 0, which gives DateTime.MinValue, and
            // MakeAttrs omits that value again on the way out.
            long.TryParse(a(str_modified), out long ticks);
            modified = new DateTime(ticks, DateTimeKind.Utc);
            owner = a(str_owner); owner_id = MyConvert.ToUInt32(a(str_owner_id), 0);
            edited_by = a(str_edited_by); user_ids = a(str_user_ids);
            curPage = MyConvert.ToInt32(a(str_curPage), 0);
            deleted = MyConvert.ToBool(a(str_deleted)); corrupted = MyConvert.ToBool(a(str_corrupted));
            isTempFile = MyConvert.ToBool(a(str_isTempFile)); system = MyConvert.ToBool(a(str_system));
            version = MyConvert.ToBool(a(str_version)); debug = MyConvert.ToBool(a(str_debug));
            shared = MyConvert.ToBool(a(str_shared)); helpFlag = MyConvert.ToBool(a(str_helpFlag));
            // The four group attributes become one MyGroup. Without a group name the field keeps
            // its prior value, which is null on a fresh instance.
            if (a(str_group) != "") {
                myGroup = new CloudML.MyGroup(a(str_group), MyConvert.ToUInt32(a(str_group_id), 0), a(str_group_owner), MyConvert.ToBool(a(str_group_canEdit))); }
        }

        /// <summary>
        /// The attribute text for CloudML.file / dir / fileSys, each value escaped.
        /// </summary>
        public string MakeAttrs()
        {
            string result = "";
            // SecurityElement.Escape turns <, >, &, " and ' into entities, so a name holding a
            // quote cannot end the attribute early. Each pair is written with a leading space, so
            // the result can follow an element name directly.
            void add(string n, string v) { if (APP.isValid(v)) { result += Global.sprintf(" {0}=\"{1}\"", n, SecurityElement.Escape(v)); } }
            // Only true flags are written, as "True". A false flag leaves no attribute, and the
            // lookup in Read then sees an empty string.
            void flag(string n, bool b) { if (b) { add(n, "True"); } }
            add(str_name, name); add(str_pathName, pathName); add(str_dirPathStr, dirPathStr);
            if (fileID != Guid.Empty) { add(str_fileID, fileID.ToString()); }
            if (dirID != Guid.Empty) { add(str_dirID, dirID.ToString()); }
            if (loc != eFileLoc.none) { add(str_loc, loc.ToString()); }
            if (type != eFileType.none) { add(str_type, type.ToString()); }
            // For example, "637060790039877260" is written back exactly as read, while 0 ticks
            // write nothing.
            if (modified.Ticks != 0) { add(str_modified, modified.Ticks.ToString()); }
            add(str_owner, owner);
            if (owner_id != 0) { add(str_owner_id, owner_id.ToString()); }
            if (myGroup != null) {
                // The group's name travels as myGroup.dirName, and can-edit is written only when
                // true.
                add(str_group, myGroup.dirName);
                if (myGroup.id != 0) { add(str_group_id, myGroup.id.ToString()); }
                add(str_group_owner, myGroup.owner); flag(str_group_canEdit, myGroup.canEdit); }
            if (permission != eFSPermission.none) { add(str_permission, permission.ToString()); }
            add(str_edited_by, edited_by); add(str_user_ids, user_ids);
            if (notify != eNotify.none) { add(str_notify, notify.ToString()); }
            if (curPage != 0) { add(str_curPage, curPage.ToString()); }
            flag(str_deleted, deleted); flag(str_corrupted, corrupted); flag(str_isTempFile, isTempFile);
            flag(str_system, system); flag(str_version, version); flag(str_debug, debug);
            flag(str_shared, shared); flag(str_helpFlag, helpFlag);
            return result;
        }

        /// <summary>
        /// Declared without override, so it runs only when called through an FS_Attribute-typed
        /// reference. Through object, the default ToString runs instead.
        /// </summary>
        public string ToString()
        {
            return MakeAttrs();
        }
    }
}
