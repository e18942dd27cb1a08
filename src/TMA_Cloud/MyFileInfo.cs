/*
 * Models one node in a tree of files and directories, filled either from server XML listings or
 * from paths on the local disk (the "myDocs" nodes), and turns such a tree back into XML. The
 * ParseUserFileSys path builds nodes through the createInfoFor* factories and inserts each one,
 * sorted, into its directory's child list. Insertion is what sets the parent link. Many properties
 * climb that parent chain to the directory directly under the root dir: read-only, trash, shared
 * and files membership, and relative paths. The static comparators define the orders used by
 * MyLinkedList.AddSort, and a static counter numbers every instance for debug labels.
 */
using EqE_App;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using static EqE_App.MyFilePicker;

namespace TMA_Cloud
{
    public class MyFileInfo
    {
        /// <summary>
        /// Shared by every instance: each new object takes the current value and then increments
        /// it, so the first object built is numbered 1, the next 2, and so on.
        /// </summary>
        private static int fi_instances = 1;

        /// <summary>
        /// Assigned once at construction from the static counter and never changed afterwards; only
        /// used to make debug labels unique.
        /// </summary>
        private int myInstance = fi_instances++;
        /// <summary>
        /// Debug label made of a fixed prefix, the instance number as formatted by
        /// AddLeadingSmall_, and the current FileName, so it changes when the name changes.
        /// </summary>
        public string namedPtr { get { return DebugStuff.Global.AddLeadingSmall_("FileInfo_", myInstance) + "-" + FileName; } }

        public string Top_myDocs_Path;
        /// <summary>
        /// Backing flag for isMyDocsFile; while it is true, FileName is read from and written into
        /// PathName instead of only the stored name.
        /// </summary>
        public bool ___isMyDocsFile;
        public bool isMyDocs_TopDir;
        /// <summary>
        /// Builds a node for a path on the local disk. The path is joined to the directory's
        /// PathName only when both are valid; otherwise pathname is used as given. The node gets
        /// dir as its parent but is not inserted into dir's child list.
        /// </summary>
        public static MyFileInfo make_myDocs_FileInfo(string indent, MyFileInfo dir, string pathname, bool top_dir = false)
        {  // from: MyDocs_GetFiles()
            var fi = new MyFileInfo();
            fi.parent = dir;
            if (dir != null && APP.isValid(dir.PathName) && APP.isValid(pathname))
            {
                // Path.Combine returns pathname unchanged if it is already rooted, so an absolute
                // pathname ignores dir.PathName.
                fi.PathName = System.IO.Path.Combine(dir.PathName, pathname);
            }
            else
            {
                fi.PathName = pathname;
            }
            // The myDocs flag has to be set here, because from now on FileName is derived from the
            // PathName set just above.
            fi.set_IsMyDocsFile(true);
            fi.isMyDocs_TopDir = top_dir;
            // myDocs nodes always belong to the current login; no owner id or FileID is set, so
            // FileID stays Guid.Empty.
            fi.Owner = MyCntx.Current_Login.UserName;
            return fi;
        }
        public void clr_isMyDocsFile() { ___isMyDocsFile = false; }
        public void set_IsMyDocsFile(bool t_f = true) { ___isMyDocsFile = t_f; }
        public bool isMyDocsFile { get { return ___isMyDocsFile; } }




        /// <summary>
        /// Backing field for topLevelSort; it is only meaningful on directories directly under the
        /// root, where it says which top-level section the directory is.
        /// </summary>
        public MyFilePicker.eSortOrder __topLevelSort;
        public MyFilePicker.eSortOrder topLevelSort { 
            get { return __topLevelSort; } 
            set {
                __topLevelSort = value;
            } 
        }

        /// <summary>
        /// Tests only this node's own topLevelSort; the isIn... properties further down test the
        /// top-level ancestor instead.
        /// </summary>
        public bool isShareFile_Dir { get { return this.topLevelSort == MyFilePicker.eSortOrder.Sort_Shared; } }
        public bool isFiles_Dir { get { return this.topLevelSort == MyFilePicker.eSortOrder.Sort_UserFiles; } }

        public Guid ___FileID;
        public Guid FileID {
            get { return ___FileID; }
            set {
                ___FileID = value;
            }
        }

        /// <summary>
        /// ID of the enclosing directory as the server reports it; Guid.Empty means none is known
        /// (see hasParentDirID). It is separate from the in-memory parent link.
        /// </summary>
        public Guid parent_DirID;

        bool ___isDirectory;
        public bool isDirectory {
            get { return ___isDirectory; }
            set { ___isDirectory = value;
            }
        }

        /// <summary>
        /// Always false; it is a fixed default for debug output and is not tied to the private flag
        /// below.
        /// </summary>
        public static bool debug_ParseFileSys_Default { get { return false; } }
        /// <summary>
        /// Turns on the extra printing and tree dump in ParseUserFileSys and
        /// ParseUserFileSys_recur.
        /// </summary>
        private static bool debug_ParseFileSys = false;

        public string ___PathName;
        public string PathName
        {
            get { return ___PathName; }
            set { ___PathName = value; }
        }
        string ___FileName;
        /// <summary>
        /// For myDocs nodes the name is the last part of PathName; if that part is not valid, the
        /// stored ___FileName is used as a fallback. Other nodes always return the stored name.
        /// </summary>
        public string FileName{
            get{
        		string ret = "";
                // The flag is checked at read time, so a name assigned before set_IsMyDocsFile
                // stays in ___FileName and is still used as the fallback.
                if (isMyDocsFile)
                {
                    ret = EqE_App.MyFileSystem.getFileNamePartOfPath(this.PathName);
                    if (EqE_App.APP.isValid(ret))
                        return ret;
                }
                return ___FileName;
            }
            set{
                // A null value skips the path rewrite, but it is still stored below.
                if (value != null)
                {
                    if (isMyDocsFile)
                    {
                        // Keeps the directory part of the current PathName and swaps in the new
                        // name, so renaming a myDocs node moves its PathName too. Setting PathName
                        // afterwards overrides this.
                        var path = EqE_App.MyFileSystem.getPathPartOfFullPathName(PathName);
                        PathName = System.IO.Path.Combine(path, value);
                    }
                }
                // Always stored, even for myDocs nodes, so the getter has a fallback when PathName
                // gives no valid name.
                ___FileName = value;
            }
        }


        public DateTime ___Modified;
        /// <summary>
        /// Backing field for Permission; the factories set it, and read_only is forced when a
        /// listing is parsed as read-only.
        /// </summary>
        eFSPermission ___Permision;
        public eNotify Notification;

        eFileLoc ___FileLoc;
        public eFileType FileType;

        public string Owner;
        public uint Owner_id;
        public int curPage;

        /// <summary>
        /// Backing field for user_ids; it is copied through from parsed attributes and shown in
        /// ToString_noFileName.
        /// </summary>
        public string ___user_ids;

        /// <summary>
        /// Backing field for myGroup; it always holds an instance made in the setter, never the
        /// caller's own object.
        /// </summary>
        CloudML.MyGroup ___myGroup;
        public string Nickname;

        /// <summary>
        /// Display name: Nickname when APP.isValid accepts it, otherwise FileName, which may be
        /// derived from PathName for myDocs nodes.
        /// </summary>
        public string NicknameOrFilename {
            get {
                if (EqE_App.APP.isValid(Nickname))
                    return Nickname;
                else
                    return FileName;
            }
        }


        string ___EditedBy;

        public bool ___isShared;
        public bool ___isListening;
        public bool ___isMicOn;
        bool ___isMarked;

        public DateTime lastRefreshedTime = DateTime.MinValue;

        public string ModifiedStr {
            get {
                // Formats as day, 12-hour hour, minutes and seconds, with no month, year or AM/PM.
                // For example, 14:05:09 local time on the 3rd gives "03__02-05-09". A value whose
                // Kind is Unspecified is treated as UTC by ToLocalTime.
                return ___Modified.ToLocalTime().ToString("dd__hh-mm-ss");        // convert to local time for widget
            }
        }

        /// <summary>
        /// Stored exactly as given; createInfoForFile puts DateTime.UtcNow here when no date is
        /// passed.
        /// </summary>
        public DateTime Modified { 
            get { return ___Modified; }
            set{
                ___Modified = value;
            }
        }

        public eFSPermission Permission { 
            get {return ___Permision; }
            set {___Permision = value; }
        }
        /// <summary>
        /// True for a myDocs top directory, or for any directory whose parent is the root dir (see
        /// is_Root_Dir).
        /// </summary>
        public bool isTopDir {
            get {
                return isMyDocs_TopDir ||
                (isDirectory && this.parent != null && this.parent.is_Root_Dir);
            }
        }
        public bool isSystem;
        public bool isDebug;
        public string myDocs_full_file_path;
        public bool isVersion;
        public bool isUserTop;
        public bool isTMALib;
        public string subDirPath;


        // o This method searches the list that this FileInfo is in for the given 'file_name' 
        public bool isOnList (string indent, string file_name, out MyFileInfo fi)
        {  // true if file_name is on list: 

            // Searches this node's own children, not its siblings; fi is null when the method
            // returns false.
            fi = find_fi_OnList(indent, file_name);
            if (fi != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Linear scan of the direct children only, by exact case-sensitive FileName; returns the
        /// first match or null.
        /// </summary>
        public MyFileInfo find_fi_OnList(string indent, string file_name)
        {

            foreach (var fi in this.fi_list) {
                if (fi.FileName == file_name)
                    return fi;
            }
            return null;
        }


        public eFileLoc FileLoc
        {
            get { return ___FileLoc; }
            set
            {
                ___FileLoc = value;
            }
        }
        public string user_ids
        {
            get { return ___user_ids; }
            set
            {
                ___user_ids = value;
            }
        }
        /// <summary>
        /// The setter stores a new CloudML.MyGroup built from the given value, and null clears the
        /// group; the getter returns that stored instance.
        /// </summary>
        public CloudML.MyGroup myGroup
        {
            set
            {
                if (value != null)
                {
                    ___myGroup = new CloudML.MyGroup(value);
                }
                else
                    ___myGroup = null;
            }
            get { return ___myGroup; }
        }
        /// <summary>
        /// Empty string when no group is set, so callers never get null here.
        /// </summary>
        public string group_name
        {
            get
            {
                if (myGroup == null)
                    return "";
                else
                    return myGroup.dirName;
            }
        }

        /// <summary>
        /// Falls back to Owner when no valid editor is stored. Copying EditedBy through this getter
        /// (as createInfoCopy does) therefore turns a missing editor into an explicit one equal to
        /// Owner.
        /// </summary>
        public string EditedBy
        {
            get {
                if (EqE_App.APP.isValid(___EditedBy))
                    return ___EditedBy;
                else
                    return this.Owner;
            }
            set
            {
                // Logs every assignment with its caller, including null, before storing it.
                DebugStuff.MyDebug.DPrint_whereFrom($"{this.namedPtr}  EditedBy <<== {value} ");
                ___EditedBy = value;
            }
        }
        public bool isShared
        {
            set
            {
                ___isShared = value;
            }
            get { return ___isShared; }
        }
        public bool isListening
        {
            set
            {
                ___isListening = value;
            }
            get { return ___isListening; }
        }
        public bool isMicOn
        {
            set
            {
                ___isMicOn = value;
            }
            get { return ___isMicOn; }
        }
        public bool isMarked
        {
            set
            {
                ___isMarked = value;
            }
            get { return ___isMarked; }
        }

        string ___dirPathStr;
        /// <summary>
        /// The raw value is stored as given; on read, both the mac and the windows separator
        /// constants are replaced by kSeparatorStr, so callers always see one separator style.
        /// </summary>
        public string dirPathStr
        {
            get
            {
                var ret = this.___dirPathStr;
                if (EqE_App.APP.isValid(ret))
                {
                    ret = ret.Replace(EqE_App.SysConst.kSeparator_mac, EqE_App.SysConst.kSeparatorStr);
                    ret = ret.Replace(EqE_App.SysConst.kSeparator_win, EqE_App.SysConst.kSeparatorStr);
                }
                return ret;
            }
            set
            {
                ___dirPathStr = value;
            }

        }



        /// <summary>
        /// Child list, created on first access through fi_list; it stays null only until something
        /// reads fi_list, Count, First and the like.
        /// </summary>
        MyLinkedList<MyFileInfo> __list;        

        // 'list' NOTE: this causes the main tree to grow ONLY (i.e., doesn't set this fi as a parent of references in separate 'list')
        public void AddSortByString(string indent, MyFileInfo fi)
        {
            // A FileID clash only fires an assert and the file is still inserted. myDocs nodes
            // skip the check because they carry no real FileID.
            if(!fi.isMyDocsFile)              // mydocs file items don't have FileID
            {  // lots of meaningless asserts for myDocsFiles (which have temporary guid's) when creating a dialog ... so we'll just ignore
                foreach (var file in fi_list)
                {
                    if (file.FileID == fi.FileID)
                        DebugStuff.MyDebug.DoAssert(false, $"can't have files with the same fileID ");
                }
            }

            // A child without a valid name is dropped silently and its parent link is left
            // untouched.
            if (!EqE_App.APP.isValid(fi.FileName)) return;

            // Shared files sort with the file-picker order, all others by SortString, which is the
            // full path built from the parent chain they already have.
            if (fi.isShared)
                this.fi_list.AddSort(fi, CompareSortFilePicker);
            else
                this.fi_list.AddSort(fi, CompareSortString_Asc);
            if (EqE_App.APP.Debug_FS_Lists) DebugStuff.MyDebug.DPrint_whereFrom($"{indent}  dir[] {this.FileName} <<<===  {fi.FileName}");
            // Set after insertion, so SortString used the parent the node had before this call;
            // the createInfoForDir and the first createInfoForFile factories already set it to the
            // same directory.
            fi.parent = this;
        }

        /// <summary>
        /// Same picker order as for shared files, but startIdx is passed on to AddSort. The sorting
        /// flag only chooses between plain logging and logging with the caller.
        /// </summary>
        public void AddSortForFilePicker(string indent, MyFileInfo fi, int startIdx = 0, bool sorting = false) {
            if (!EqE_App.APP.isValid(fi.FileName)) return;
            this.fi_list.AddSort(fi, CompareSortFilePicker, startIdx);
            if (EqE_App.APP.Debug_FS_Lists)
            {
                if (sorting)
                    DebugStuff.MyDebug.DPrint($"{indent}  dir[] {FileName} <<<===  {fi.FileName}");
                else
                    DebugStuff.MyDebug.DPrint_whereFrom($"{indent}  dir[] {FileName} <<<===  {fi.FileName}");
            }
            fi.parent = this;
        }
        /// <summary>
        /// Sorts by FileName alone with the culture-aware string comparison (see
        /// CompareSortFileName).
        /// </summary>
        public void AddSortByName(string indent, MyFileInfo fi, int startIdx = 0)
        {
            if (!EqE_App.APP.isValid(fi.FileName)) return;
            this.fi_list.AddSort(fi, CompareSortFileName, startIdx);
            if (EqE_App.APP.Debug_FS_Lists) DebugStuff.MyDebug.DPrint_whereFrom($"{indent}  dir[] {FileName} <<<===  {fi.FileName}");
            fi.parent = this;
        }
        /// <summary>
        /// Like AddSortByName, but a directory is placed before a file whose path starts with that
        /// directory's path (see CompareSortFileName_Dir).
        /// </summary>
        public void AddSortByName_Dir(string indent, MyFileInfo fi, int startIdx = 0)
        {
            if (!EqE_App.APP.isValid(fi.FileName)) return;
            this.fi_list.AddSort(fi, CompareSortFileName_Dir, startIdx);
            if (EqE_App.APP.Debug_FS_Lists) DebugStuff.MyDebug.DPrint_whereFrom($"{indent}  dir[] {FileName} <<<===  {fi.FileName}");
            fi.parent = this;
        }
        /// <summary>
        /// Oldest first by Modified; AddSortByDate_Dec below gives newest first.
        /// </summary>
        public void AddSortByDate(string indent, MyFileInfo fi)
        {
            if (!EqE_App.APP.isValid(fi.FileName)) return;
            this.fi_list.AddSort(fi, CompareSortDate);
            if (EqE_App.APP.Debug_FS_Lists) DebugStuff.MyDebug.DPrint_whereFrom($"{indent}  dir[] {FileName} <<<===  {fi.FileName}");
            fi.parent = this;
        }
        public void AddSortByDate_Dec(string indent, MyFileInfo fi)
        {
            if (!EqE_App.APP.isValid(fi.FileName)) return;
            this.fi_list.AddSort(fi, CompareSortDate_Dec);
            if (EqE_App.APP.Debug_FS_Lists) DebugStuff.MyDebug.DPrint_whereFrom($"{indent}  dir[] {FileName} <<<===  {fi.FileName}");
            fi.parent = this;
        }
        /// <summary>
        /// Orders by Guid.CompareTo on FileID, which is not the order of the GUID's text form.
        /// </summary>
        public void AddSortByID(string indent, MyFileInfo fi)
        {
            if (!EqE_App.APP.isValid(fi.FileName)) return;
            this.fi_list.AddSort(fi, CompareSortID);
            if (EqE_App.APP.Debug_FS_Lists) DebugStuff.MyDebug.DPrint_whereFrom($"{indent}  dir[] {FileName} <<<===  {fi.FileName}");
            fi.parent = this;
        }

        /// <summary>
        /// Appends at the end without sorting; it still drops nodes without a valid name and sets
        /// the parent.
        /// </summary>
        public void AddToDir(string indent, MyFileInfo fi)
        {
            if (!EqE_App.APP.isValid(fi.FileName)) return;
            this.fi_list.Add(fi);
            fi.parent = this;
            if (EqE_App.APP.Debug_FS_Lists) DebugStuff.MyDebug.DPrint_whereFrom($"{indent}  dir[] {FileName} <<<===  {fi.FileName}");
        }

        public void Clear(string indent)
        {
            if (EqE_App.APP.Debug_FS_Lists) DebugStuff.MyDebug.DPrint_whereFrom($"{indent}  clear FileIO list");
            // Only the list is cleared; the removed children keep their parent link to this node.
            this.fi_list.Clear(indent);
        }
        /// <summary>
        /// Clears the removed node's parent even if it was not found in this list.
        /// </summary>
        public void Remove(MyFileInfo fi) {
            this.fi_list.Remove(fi);
            fi.parent = null;
        }
        /// <summary>
        /// Membership is by FileID (CompareBool), not by reference, so any child with an equal
        /// FileID counts, and with Guid.Empty ids all such nodes match each other.
        /// </summary>
        public bool Contains(MyFileInfo fi) {
            return this.fi_list.Contains(fi, CompareBool);
        }

        // NOTE: this is NOT a recursive search, just "top-level"
        public bool ContainsFileName(MyFileInfo fi, out MyFileInfo foundFI) {
            // Checks by name first, then scans again to fetch the first child with that exact
            // FileName; foundFI stays null when there is no match.
            foundFI = null;
            var ret = this.fi_list.Contains(fi, CompareFileName);
            if (ret) {
                for (int i = 0, iCount = fi_list.Count; i < iCount; i++) {
                    if (fi_list.AtIndex(i).FileName == fi.FileName) {
                        foundFI = fi_list.AtIndex(i);
                        break;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Same list object as fi_list, so it is created on demand too.
        /// </summary>
        public MyLinkedList<MyFileInfo> getList { get { return this.fi_list; } }
        /// <summary>
        /// Lazy creation means this getter never returns null; reading it on a plain file gives it
        /// an empty child list.
        /// </summary>
        public MyLinkedList<MyFileInfo> fi_list
        {
            get {  
                if (__list == null )
                    __list = new MyLinkedList<MyFileInfo>("");
                return __list; 
            }
        }
        /// <summary>
        /// Null when the list is empty; otherwise the element at index 0, in whatever order the
        /// AddSort calls produced.
        /// </summary>
        public MyFileInfo First { 
            get {
                if (fi_list.Count > 0)
                    return (MyFileInfo)fi_list.AtIndex(0);
                return null;
            } 
        }
        public MyFileInfo Last
        {
            get
            {
                if (fi_list.Count > 0)
                    return (MyFileInfo)fi_list.AtIndex(fi_list.Count - 1);
                return null;
            }
        }

        /// <summary>
        /// Index bounds are left to MyLinkedList.AtIndex.
        /// </summary>
        public MyFileInfo AtIndex(int idx)
        {
            if (fi_list == null)
              return null;
            return fi_list.AtIndex(idx);
        }

        /// <summary>
        /// Reading Count creates the child list if it did not exist, so the result is 0 in that
        /// case.
        /// </summary>
        public int Count{ get {
                if (fi_list == null)
                    return 0;
                return fi_list.Count; 
            } 
        }

        

        public MyFileInfo ___parent;
        /// <summary>
        /// Reports only the server-side parent ID, not whether the in-memory parent link is set.
        /// </summary>
        public bool hasParentDirID { get{ return (this.parent_DirID != Guid.Empty); } }

        /// <summary>
        /// this is a TREE, thus parenting represents container relationships: 
        ///             directory contains items...
        /// </summary>
        public MyFileInfo parent { 
            get { 
                return ___parent; 
            }  
            set {
                ___parent = value;
            }  
        }
        /// <summary>
        /// Climbs while the current node has both a parent link and a parent_DirID, and stops at
        /// the first node whose parent_DirID is Guid.Empty. Example: file (has ID) → dir A (no ID)
        /// → root returns A. If every node has an ID, it returns the last node that has no parent.
        /// </summary>
        public MyFileInfo getDirPath_Top
        {
            get {
                var fi = this;
                while (fi != null && fi.parent != null) {
                    if (fi.hasParentDirID == false || fi.parent == null)
                        break;
                    fi = fi.parent;
                }
                return fi;
            }
        }
        /// <summary>
        /// Finds the ancestor whose parent is the root dir and answers from that top-level
        /// directory's own permission (isReadOnly_thisFI). A node that never reaches the root, such
        /// as a detached node or the root itself, is not editable.
        /// </summary>
        public bool isDirPath_Editable { 
            get {
                var ret = false;
                var fi = this;
                while (fi != null && fi.parent != null) {
                    if (fi.parent.is_Root_Dir)
                        return !fi.isReadOnly_thisFI;
                    fi = fi.parent;
                }
                return ret;
            } 
        }

        bool ___isOpen;
        bool ___isChecked;
        /// <summary>
        /// Every change is logged with the parent's name, or "." when there is no parent.
        /// </summary>
        public bool isOpen{ 
            get { return ___isOpen; } 
            set{ 
                ___isOpen = value;
                DebugStuff.MyDebug.DPrint_whereFrom($"{(parent != null ? parent.FileName : ".")}\\{FileName} {this.namedPtr} isOpen set to: {___isOpen}");
            }
        }
        public bool isChecked{ get {return ___isChecked;} set{___isChecked = value;}}

        /// <summary>
        /// Only a flag; deleted nodes stay in their lists, and ContentsEqual does not look at it.
        /// </summary>
        public bool isDeleted;
        public bool not_Deleted { get { return !isDeleted; } }
        public bool isCorrupted;
        public bool not_Corrupted { get { return !isCorrupted; } }
       
        public bool isHelpFlag;

        // 'static' construction method
        public static MyFileInfo createInfoForDir(string name)
        {
            // Shorthand for an ownerless, groupless local directory with Guid.Empty as ID, no
            // parent and not deleted.
            return createInfoForDir(null, 0, null, Guid.Empty, name, null, eFileLoc.local, false);
        }

        /// <summary>
        /// Walks up and returns true if any node on the way has a group, checking each node only
        /// while it still has a parent. The top node of the chain (e.g. root) is never checked, and
        /// neither is a detached node.
        /// </summary>
        public bool isInGroupDir()
        {   // persona is set in cloud for this file: 
            var dir = this;
            while (dir != null && dir.parent != null)
            {
                if (dir.myGroup != null)
                {
                    return true;
                }
                dir = dir.parent;
            }   

            return false;
        }
        
        // 'static' construction method
        public static MyFileInfo createInfoForDir(string owner, uint owner_id, CloudML.MyGroup my_group, Guid guid, string name, MyFileInfo _parent, eFileLoc loc, bool deleted)  
        {
            // Only directories come from here; isDirectory and FileType are both fixed to
            // directory.
            var fileInfo = new MyFileInfo();

            // Set while the myDocs flag is still false, so the name goes only into ___FileName and
            // PathName stays null.
            fileInfo.FileName = name;
            fileInfo.isDirectory = true;    // directories are always persistent
            fileInfo.FileType = eFileType.directory;
            fileInfo.isSystem = false;      // 'parseDir' updates the root dir
            fileInfo.isDebug = false;      // 'parseDir' updates the root dir
            fileInfo.FileID = guid;
            fileInfo.isDeleted = deleted;

            // name must not be null, because Contains would throw; a name containing a separator
            // only triggers the assert and is still used.
            if (name.Contains(EqE_App.SysConst.kSeparator.ToString())) {
                DebugStuff.MyDebug.DoAssert(!name.Contains(EqE_App.SysConst.kSeparator.ToString()), "Cannot contain any part of the path here");
            }


            // The parent link is set, but the node is not put into the parent's list; callers
            // still have to add it, as ParseUserFileSys_recur does.
            fileInfo.parent = _parent;      // "_Root", etc...   includes cloud and local dirs
            if (_parent != null)
            {
                // The default parent_DirID is the parent's own FileID; callers may overwrite it
                // afterwards.
                fileInfo.parent_DirID = _parent.FileID;
            }
            // Every directory starts read_write; a read-only listing overwrites this after
            // creation.
            fileInfo.Permission = eFSPermission.read_write;
                    fileInfo.Notification = eNotify.none;
            fileInfo.Owner = owner;
            fileInfo.Owner_id = owner_id;
            fileInfo.curPage = 0;
            fileInfo.myGroup = my_group;
            fileInfo.FileLoc = loc;

            return fileInfo;
        }

        /// <summary>
        /// Field-by-field copy of this node. Not copied are among others the parent link, the child
        /// list, topLevelSort, dirPathStr, Nickname, isOpen, isChecked, isMarked, isVersion,
        /// isTMALib and isMyDocs_TopDir.
        /// </summary>
        public MyFileInfo createInfoCopy(){
            MyFileInfo newFileInfo = new MyFileInfo
            {
                FileName = this.FileName,
                PathName = this.PathName,
                isDirectory = this.isDirectory,    // directories are always persistent
                isSystem = this.isSystem,      // 'parseDir' updates the root dir
                isDebug = this.isDebug,      // 'parseDir' updates the root dir
                FileID = this.FileID,
                FileLoc = this.FileLoc,
                FileType = this.FileType,
                parent_DirID = this.parent_DirID,
                Permission = this.Permission,  
                Notification = this.Notification,
                Owner = this.Owner,
                Owner_id = this.Owner_id,
                curPage = this.curPage,
                myGroup = this.myGroup,
                Modified = this.Modified,
                isDeleted = this.isDeleted,
                isCorrupted = this.isCorrupted,
            };
            // Set after the initializer so that FileName above went only into ___FileName and
            // PathName was copied as is, not rewritten by the FileName setter.
            newFileInfo.set_IsMyDocsFile(isMyDocsFile);
            // Goes through the EditedBy getter, so a source without an editor yields a copy whose
            // editor is its Owner.
            newFileInfo.EditedBy = this.EditedBy;
            newFileInfo.user_ids = this.user_ids;
            newFileInfo.isShared = isShared;
            newFileInfo.isHelpFlag = isHelpFlag;
            return newFileInfo;
        }
        /// <param name="dt">Used only when initializing from an xml source with an associated modify date. Optional here.</param>
        public static MyFileInfo createInfoForFile(string owner, uint owner_id, CloudML.MyGroup my_group, string name, Guid _fileID, MyFileInfo _parent, bool deleted, bool shared, eFileLoc loc, eFSPermission perm, eFileType type, DateTime dt = default(DateTime), string _editedBy = null, string user_ids = "")
        {
            // Because default(DateTime) is DateTime.MinValue, a caller cannot keep MinValue as a
            // real date; it always becomes the current UTC time.
            if (dt == default(DateTime)) { dt = DateTime.UtcNow; }

            MyFileInfo fileInfo = new MyFileInfo();
            
            // Set while the myDocs flag is false, so the name is only stored and no PathName is
            // built.
            fileInfo.FileName = name;
            fileInfo.isDirectory = false;
            fileInfo.isSystem = false;      // 'parseDir' updates the root dir
            fileInfo.isDebug = false;
            fileInfo.isDeleted = deleted;
            fileInfo.isHelpFlag = false;
            fileInfo.Notification = eNotify.none;
            fileInfo.isShared = shared;
            fileInfo.FileID = _fileID;
            fileInfo.FileLoc = loc;
            fileInfo.FileType = type;

            // The parent is linked but not inserted into its list; parent_DirID follows the
            // parent's FileID when there is a parent.
            fileInfo.parent = _parent;      // "_Root", etc...   includes cloud and local dirs
            if (_parent != null)
                fileInfo.parent_DirID = _parent.FileID;

            fileInfo.Modified = dt;
            fileInfo.Permission = perm;
            fileInfo.Owner = owner;
            fileInfo.Owner_id = owner_id;
            fileInfo.curPage = 0;
            fileInfo.myGroup = my_group;
            // A null _editedBy is stored as null; reads then fall back to Owner.
            fileInfo.EditedBy = _editedBy;
            fileInfo.user_ids = user_ids;

            return fileInfo;
        }

        // 'static' construction method
        public static MyFileInfo createInfoForFile(FS_Attribute attr, MyFileInfo _parent)
        {
            
            // This overload never sets the parent link; _parent is only used as a source for
            // parent_DirID, and the link is set later by AddSort*.
            MyFileInfo fileInfo = new MyFileInfo();
         
            // Assigned before set_IsMyDocsFile below, so attr.name is kept in ___FileName. For
            // temp files the name is read from PathName afterwards, and attr.name is the fallback.
            fileInfo.FileName = attr.name;
            fileInfo.PathName = attr.pathName;             // PathName == path to the enclosing directory to this fi, on THIS computer

            fileInfo.isDirectory = false;
            fileInfo.isDeleted = attr.deleted;
            fileInfo.isCorrupted = attr.corrupted;
            // From this point on, FileName for temp files depends on PathName, so later name
            // changes also rewrite the path.
            fileInfo.set_IsMyDocsFile(attr.isTempFile);
            fileInfo.Notification = attr.notify;
            fileInfo.isSystem = attr.system;
            fileInfo.isVersion = attr.version;
            fileInfo.isDebug = attr.debug;
            fileInfo.FileID = attr.fileID;
            fileInfo.FileLoc = attr.loc;
            fileInfo.FileType = attr.type;

            // A new object's parent_DirID is always Guid.Empty here, so the fallback only needs
            // _parent to be set, and it copies the parent's own parent_DirID, not its FileID.
            if (attr.dirID != Guid.Empty) {
                fileInfo.parent_DirID = attr.dirID;
            } else if(fileInfo.parent_DirID == Guid.Empty && _parent != null) {   
                fileInfo.parent_DirID = _parent.parent_DirID;
            }
            fileInfo.Modified = attr.modified;
            fileInfo.Permission = attr.permission;
            fileInfo.Owner = attr.owner;
            fileInfo.Owner_id = attr.owner_id;
            fileInfo.user_ids = attr.user_ids;
            fileInfo.curPage = attr.curPage;
            fileInfo.myGroup = attr.myGroup;
            fileInfo.EditedBy = attr.edited_by;
            fileInfo.isShared = attr.shared;
            fileInfo.isHelpFlag = attr.helpFlag;
            fileInfo.dirPathStr = attr.dirPathStr;
            return fileInfo;
        }

        /// <summary>
        /// Parentless variant: no PathName and no parent link, and parent_DirID comes straight from
        /// attr.dirID even when that is Guid.Empty.
        /// </summary>
        public static MyFileInfo createInfoForFile(FS_Attribute attr)
        {
            MyFileInfo fileInfo = new MyFileInfo
            {
                FileName = attr.name,
                isDirectory = false,
                isDeleted = attr.deleted,
                isCorrupted = attr.corrupted,
            };
            // Set after the initializer, so FileName was stored as given. For temp files the
            // getter then tries PathName, which is null here, and falls back to attr.name if the
            // part taken from PathName is not valid.
            fileInfo.set_IsMyDocsFile(attr.isTempFile);
            fileInfo.isSystem = attr.system;
            fileInfo.isVersion = attr.version;
            fileInfo.isDebug = attr.debug;
            fileInfo.FileID = attr.fileID;
            fileInfo.FileLoc = attr.loc;
            fileInfo.FileType = attr.type;

            fileInfo.parent_DirID = attr.dirID;
            fileInfo.Modified = attr.modified;
            fileInfo.Permission = attr.permission;
            fileInfo.Notification = attr.notify;
            fileInfo.Owner = attr.owner;
            fileInfo.Owner_id = attr.owner_id;
            fileInfo.curPage = attr.curPage;
            fileInfo.myGroup = attr.myGroup;
            fileInfo.EditedBy = attr.edited_by;
            fileInfo.user_ids = attr.user_ids;
            fileInfo.isShared = attr.shared;
            fileInfo.isHelpFlag = attr.helpFlag;
            fileInfo.dirPathStr = attr.dirPathStr;
            return fileInfo;
        }


        /// <summary>
        /// Climbs to the ancestor directly under the root, possibly this node itself, and tests
        /// that ancestor's topLevelSort. The loop ends once it reaches the root, whose parent is
        /// null. The three properties below follow the same pattern for other sections.
        /// </summary>
        public bool isInShareableLocalDir {
            get {
                for(var dir = this; dir != null && dir.parent != null; dir = dir.parent){   
                    if(dir.parent.is_Root_Dir)
                        if (dir.topLevelSort == MyFilePicker.eSortOrder.Sort_User) 
                            return true;
                }
                return false;
            }
        }

        public bool isInTrashDir {
            get {
                for(var dir = this; dir != null && dir.parent != null; dir = dir.parent){   
                    if(dir.parent.is_Root_Dir)
                        if (dir.topLevelSort == MyFilePicker.eSortOrder.Sort_Trash) 
                            return true;
                }
                return false;
            }
        }

        public bool isInFilesDir {
            get {
                for(var dir = this; dir != null && dir.parent != null; dir = dir.parent){   
                    if(dir.parent.is_Root_Dir)
                        if (dir.topLevelSort == MyFilePicker.eSortOrder.Sort_UserFiles) 
                            return true;
                }
                return false;
            }
        }

        public bool isInShareFileDir {
            get {
                for(var dir = this; dir != null && dir.parent != null; dir = dir.parent){   
                    if(dir.parent.is_Root_Dir)
                        if (dir.topLevelSort == MyFilePicker.eSortOrder.Sort_Shared) 
                            return true;
                }
                return false;
            }
        }

        // path of the enclosing directories, relative to the root dir
        public string getDirPathStr()
        {
            // Joins the names of all ancestors from the outside in, each preceded by the
            // separator. The node's own name is left out.
            var path = "";
            // Example with S as separator, for a node under Root → A → B: the loop gives S+B, then
            // S+A+S+B, then S+Root+S+A+S+B.
            for (var dir = this; dir != null && dir.parent != null; dir = dir.parent)
                path = EqE_App.SysConst.kSeparatorStr + dir.parent.FileName + path;

            // Removes the leading separator plus root name, so paths are relative to the root. In
            // the example this leaves S+A+S+B.
            var rootPrefix = EqE_App.SysConst.kSeparatorStr + EqE_App.SysConst.kRoot_dirName;
            if (path.StartsWith(rootPrefix))
                path = path.Remove(0, rootPrefix.Length);
            // The trailing separator and the removal of the leading one turn the example into
            // A+S+B+S. A node directly under the root gets an empty string.
            path += EqE_App.SysConst.kSeparatorStr;
            if (path.StartsWith(EqE_App.SysConst.kSeparatorStr))
                path = path.Remove(0, 1);
            return path;
        }

        /// <summary>
        /// Counts subdirectories and files. For myDocs nodes it asks the disk, where PathName must
        /// be an existing directory or the call throws. For other nodes it counts the in-memory
        /// children.
        /// </summary>
        public void dirContents(string indent, out int sub_dirs, out int num_files)
        {
            sub_dirs = 0;
            num_files = 0;
            if (isMyDocsFile)
            {
                var dirs = System.IO.Directory.GetDirectories(PathName, "*");
                // Only files matching the *.tma pattern are counted on disk; every subdirectory
                // counts, whatever its name.
                var files = System.IO.Directory.GetFiles(PathName, "*.tma");
                if (EqE_App.APP.isValid(dirs))
                    sub_dirs = dirs.Length;
                if (EqE_App.APP.isValid(files))
                    num_files = files.Length;
            }
            else if (EqE_App.APP.isValid(fi_list, 1))
            {
                // Iterates over a snapshot array of the children; any child that is not a
                // directory counts as a file.
                var iter = new MyForEach<MyFileInfo>(fi_list.ToArray(), false, -1);
                while (iter.inRange)
                {
                    if (iter.current.isDirectory)
                        sub_dirs++;
                    else
                        num_files++;
                    iter.next();
                }
            }
        }

        public string getFullPath()
        {
            // getDirPathStr already ends in a separator, so the result has two separators before
            // the name, e.g. A+S+B+S+S+name, and S+name for a node under the root.
            return getDirPathStr() + EqE_App.SysConst.kSeparatorStr + FileName;
        }

        public static string getFullPath_Debug()
        {
            return EqE_App.SysConst.kSeparatorStr;
        }

        /// <summary>
        /// Compares FileID, parent_DirID, isDirectory, isSystem and FileName in that order and logs
        /// the first difference. Modified is not compared (inSync adds it). o must be a non-null
        /// MyFileInfo, or the cast or the field access throws.
        /// </summary>
        public bool ContentsEqual(object o)
        {
            var other = (MyFileInfo)o;
            if (FileID != other.FileID) {
                DebugStuff.MyDebug.DPrint(" FileID        not equal");
                return false;
            }
            if (parent_DirID != other.parent_DirID) {
                DebugStuff.MyDebug.DPrint(" parent_DirID  not equal");
                return false;
            }
            if (isDirectory != other.isDirectory) {
                DebugStuff.MyDebug.DPrint(" isDirectory   not equal");
                return false;
            }
            if (isSystem != other.isSystem) {
                DebugStuff.MyDebug.DPrint(" isSystem      not equal");
                return false;
            }
            if (FileName != other.FileName) {
                DebugStuff.MyDebug.DPrint(" FileName      not equal");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Declared with new, so it only runs when the static type is MyFileInfo; collections and
        /// calls through object still use object.Equals. A non-MyFileInfo argument makes the cast
        /// throw, and null returns false.
        /// </summary>
        public new bool Equals(object o)
        {
            var other = (MyFileInfo)o;
            if (other == null)
                return false;
            // A real FileID decides on its own, and names and paths are ignored.
            if (FileID != Guid.Empty)
                return FileID == other.FileID;
            // Without an ID, only myDocs nodes can be equal, and only with the same PathName; two
            // ID-less server nodes are never equal.
            return isMyDocsFile && PathName == other.PathName;
        }

        public bool inSync(object o)
        {
            var other = (MyFileInfo)o;
            // Same contents and the exact same Modified value, including ticks.
            return ContentsEqual(o) && Modified == other.Modified;
        }

        // is this file considered to be read_only on the current client:
        public bool isReadOnly(string indent = "") {
            // Same check without the debug printing.
            return isReadOnly(indent, false);
        }
        public bool isReadOnly(string indent, bool debug_this) {
            // The starting value comes from the top-level directory's permission; the shared and
            // myDocs branches below replace it completely.
            var ret = !isDirPath_Editable;   // true if not in an editable directory
            // The shared check comes first, so a shared myDocs node never reaches the myDocs
            // branch.
            if (isShared) {
                // determines if the current cloud user is the user that has it opened for editing
                if (EqE_App.APP.isValid(EditedBy)) {
                    // Writable only when the current login is the editor. Since EditedBy falls
                    // back to Owner, the owner counts as editor when no editor was recorded.
                    ret = (EditedBy != EqE_App.MyCntx.Current_Login.UserName);
                    if (debug_this) {
                        DebugStuff.MyDebug.DPrint($"{indent} this.EditedBy: '{EditedBy}'  vs.  {EqE_App.MyCntx.Current_Login.UserName}");
                    }
                } else
                    ret = true;     // something wrong with spinning it up
            }
            else if (this.isMyDocsFile)
            {
                // The answer is taken from MyFilePicker for the file's PathName, replacing the
                // directory-based value.
                ret = EqE_App.MyFilePicker.isMyDocsFileReadOnly(indent, PathName, debug_this);
            }


            if (ret && debug_this)
                DebugStuff.MyDebug.DPrint($"ret: {ret}   this.isDirPath_Editable: {this.isDirPath_Editable}       {this.ToString()}");
            return ret;
        }
        /// <summary>
        /// ret means "writable" until it is inverted on return. A read_only permission makes the
        /// node read-only unless the account is a super admin. Otherwise a shared node is read-only
        /// when someone other than the current login is its editor. Example: read_write and not
        /// shared gives false (not read-only).
        /// </summary>
        public bool isReadOnly_thisFI { 
            get { 
                var ret = true;
                // A super admin skips only the permission test; the else-if means a read_only
                // shared node is then still judged on its editor.
                if (Permission == eFSPermission.read_only && !EqE_App.APP.isSuperAdminAccount) {
                    ret = false;
                } else if (isShared) {
                    if (EditedBy != EqE_App.MyCntx.Current_Login.UserName) {
                        ret = false;
                    } 
                }
                return !ret;    // returns true if that file is "read_only"
            } 
        }

        /// <summary>
        /// The root is identified by its reserved name and by having no parent, so a node with that
        /// name inside another directory is not the root.
        /// </summary>
        public bool is_Root_Dir { 
            get {
                var fi = this;
                if (fi.FileName == EqE_App.SysConst.kRoot_dirName && fi.parent == null) {
                    return true;
                }
                return false; 
            } 
        }

        /// <summary>
        /// Full path from the outermost ancestor down, joined with a single backslash whatever the
        /// platform separator is, e.g. Root\A\file. It uses ___parent directly, so it reflects the
        /// current parent link.
        /// </summary>
        public string SortString()
        {
            var ret = this.FileName;
            var dir = this.___parent;
            while(dir != null) {
                ret = dir.FileName + "\\" + ret;
                dir = dir.___parent;
            }
            return ret;
        }

        /// <summary>
        /// Sort order only; the Guid.CompareTo order is not the order of the ID's text form.
        /// </summary>
        public static int CompareSortID(Object n1, Object n2)
        {
            return ((MyFileInfo)n1).FileID.CompareTo(((MyFileInfo)n2).FileID);
        }
        /// <summary>
        /// Equality of FileID alone.
        /// </summary>
        public static bool CompareFileID(Object n1, Object n2)
        {
            return ((MyFileInfo)n1).FileID == ((MyFileInfo)n2).FileID;
        }
        /// <summary>
        /// Ordinal equality of names; throws if the first node's FileName is null.
        /// </summary>
        public static bool CompareFileName(Object n1, Object n2)
        {
            return ((MyFileInfo)n1).FileName.Equals(((MyFileInfo)n2).FileName);
        }
        /// <summary>
        /// string.CompareTo uses the current culture, so the order can differ from an ordinal
        /// comparison, for example in case handling.
        /// </summary>
        public static int CompareSortFileName(Object n1, Object n2)
        {
            var s1 = ((MyFileInfo)n1).FileName;
            var s2 = ((MyFileInfo)n2).FileName;
            return s1.CompareTo(s2);
        }

        /// <summary>
        /// Puts a directory before a file whose path starts with the directory's own path;
        /// everything else is ordered by FileName alone.
        /// </summary>
        public static int CompareSortFileName_Dir(Object n1, Object n2)
        {
            var f1 = ((MyFileInfo)n1);
            var f2 = ((MyFileInfo)n2);
            var s1 = f1.FileName;
            var s2 = f2.FileName;

            if (f1.isDirectory && !f2.isDirectory)
            {
                // Example with S as separator: a directory with dirPathStr A+S and name Docs gives
                // A+S+Docs, and a file with dirPathStr A+S+Docs+S and name x gives A+S+Docs+S+x,
                // which starts with it, so the directory comes first (-1).
                var s2c = f2.dirPathStr + f2.FileName;
                var s1c = f1.dirPathStr + f1.FileName;
                // A plain prefix test, so a file in a sibling named Docs2 also matches Docs.
                if (s2c.StartsWith(s1c))
                    return -1;
            } 
            else if (!f1.isDirectory && f2.isDirectory)
            {
                var s2c = f2.dirPathStr + f2.FileName;
                var s1c = f1.dirPathStr + f1.FileName;
                if (s1c.StartsWith(s2c))
                    return 1;
            }
            // Covers two directories, two files, and a directory and file that are unrelated by
            // path.
            return s1.CompareTo(s2);
        }

        /// <summary>
        /// Ascending by Modified; DateTime.CompareTo looks only at ticks, not at Kind.
        /// </summary>
        public static int CompareSortDate(Object n1, Object n2)
        {
            return ((MyFileInfo)n1).Modified.CompareTo(((MyFileInfo)n2).Modified);
        }
        public static int CompareSortDate_Dec(Object n1, Object n2)
        {
            return ((MyFileInfo)n2).Modified.CompareTo(((MyFileInfo)n1).Modified);
        }
        /// <summary>
        /// Compares the backslash path from SortString with the culture-aware CompareTo;
        /// CompareSortString_Dec below just swaps the operands.
        /// </summary>
        public static int CompareSortString_Asc(Object n1, Object n2)
        {
            return ((MyFileInfo)n1).SortString().CompareTo(((MyFileInfo)n2).SortString());
        }
        public static int CompareSortString_Dec(Object n1, Object n2)
        {
            return ((MyFileInfo)n2).SortString().CompareTo(((MyFileInfo)n1).SortString());
        }
        /// <summary>
        /// Same test as CompareFileID, written as a Guid comparison equal to zero; Contains uses
        /// it.
        /// </summary>
        public static bool CompareBool(Object n1, Object n2)
        {
            return ((MyFileInfo)n1).FileID.CompareTo(((MyFileInfo)n2).FileID) == 0;
        }
        /// <summary>
        /// Ranks in order: directories before files, nodes with a top-level section before those
        /// without, lower section value first, and then shared nodes by title, others by FileName.
        /// </summary>
        public static int CompareSortFilePicker(Object n1, Object n2)
        {
            // enables directories as last in line including topLevelDirs:
            var f1 = ((MyFileInfo)n1);
            var f2 = ((MyFileInfo)n2);
            // -1 means f1 sorts first, so here directories sort before plain files.
            if (f1.isDirectory && !f2.isDirectory){
                return -1;
            }
            else if (!f1.isDirectory && f2.isDirectory) {
                return 1;
            }
            else if (f1.topLevelSort > eSortOrder.none && f2.topLevelSort == eSortOrder.none) {
                // Only reached when both nodes are directories or both are files; a node whose
                // section is set beats one whose section is none.
                return -1;
            }
            else if (f1.topLevelSort == eSortOrder.none && f2.topLevelSort > eSortOrder.none) {
                return 1;
            }
            else if (f1.topLevelSort > eSortOrder.none && f2.topLevelSort > eSortOrder.none) {
                // Two nodes in different sections sort by the section's enum value; nodes in the
                // same section fall through to the name checks.
                if (f1.topLevelSort != f2.topLevelSort) {
                    if (f1.topLevelSort < f2.topLevelSort)
                        return -1;
                    else 
                        return 1;
                }
            }
            // Only f1's shared flag is tested; f2's title is fetched as well even if f2 is not
            // shared.
            if (f1.isShared)
            {
                // sorting on customized title
                var s1 = EqE_App.MyFilePicker.GetShareFileTitle("",f1);
                var s2 = EqE_App.MyFilePicker.GetShareFileTitle("",f2);

                return s1.CompareTo(s2);
            }

            // Fallback for two nodes in the same section, or two without one: culture-aware
            // comparison of FileName.
            return ((MyFileInfo)n1).FileName.CompareTo(((MyFileInfo)n2).FileName);
        }


        /// <summary>
        /// Fixed-width one-line description for listings, with the name right-aligned in 24
        /// characters and the fields in the order noted below.
        /// </summary>
        public string ToString_noFileName()
        {
            return String.Format(
                    "{0,24} Owner: {1}  {2} ed: {3}     {4}   {5}     {6}   {7}    {8}    {9}   FID: {10}  PID: {11}",
                    FileName,                   // 0         ***DO NOT CHANGE THESE ORDER ; APP FORMS RELY ON THE POSITION OF THIS INFO ***
                    Owner,                      // 1
                    user_ids,                   // 2
                    EditedBy,                   // 3
                    Notification.ToString(),    // 4
                    isDirectory ? "Dir" : "   ",// 5
                    isDeleted ? "Del" : "   ",   // 6
                    FileLoc.ToString(),         // 7
                    isShared ? "Shared" : "   ",// 8
                    ModifiedStr,                // 9
                    FileID,                     // 10
                    parent_DirID,               // 11
                    fi_list?.Count              // 12
                );  
        }
        /// <summary>
        /// Declared with new, so string interpolation and calls through object still use
        /// object.ToString; only calls on a MyFileInfo-typed reference get this text.
        /// </summary>
        public new string ToString()
        {
            if (this.isMyDocsFile)
            {
                // For myDocs nodes this calls the parent's ToString, which repeats up to the top,
                // so the text holds the whole ancestor chain.
                return String.Format(
                    "{0}  {1}  EditedBy: '{2}'  Owner: '{3}' {4,-24}  PathName: {5}    Parent: {6}",
                        isOpen ? "Open" : "    ",// 0
                        isDirectory ? "Dir" : "   ",// 1
                        EditedBy,                                   // 2
                        Owner,                                      // 3
                        FileName,                                    // 4
                        PathName,                                  // 5
                        parent?.ToString()                         // 6
                    );
            }
            else {
                // The fourth column joins the normalized dirPathStr and FileName with no separator
                // between them.
                return String.Format(
                    "{0}  {1}  EditedBy: '{2}'  Owner: '{3}' {4}  {5}",
                        isOpen ? "Open" : "    ",// 0
                        isDirectory ? "Dir" : "   ",// 1
                        EditedBy,                                   // 2
                        Owner,                                      // 3
                        dirPathStr + FileName,                    // 4
                    ToString_noFileName()                     // 5
                );
            }
        }


        /// <summary>
        /// Depth-first dump: each node is printed, then its children with four more spaces of
        /// indent.
        /// </summary>
        public static void DumpFileInfo(string indent, MyLinkedList<MyFileInfo> list) {
            for (int fi_idx = 0; fi_idx < list.Count; fi_idx++)
            {
                MyFileInfo fi = list.AtIndex(fi_idx);

                DebugStuff.MyDebug.DPrint(indent + fi.ToString());

                // Reading fi_list creates an empty list on childless nodes, so this test passes
                // for every node.
                if (fi.fi_list != null)
                    MyFileInfo.DumpFileInfo(indent + "    ", fi.fi_list);
            }
        }

        // Parse into top-level binding of "FileInfo[item] and recurse if element is "directory"
        public static void ParseUserFileSys(string indent, eFileLoc loc, string xmlFS, MyFileInfo dir, CloudML.MyGroup group, bool read_only, MyFilePicker.eSortOrder topLevelNum)
        {
            if(debug_ParseFileSys) DebugStuff.MyDebug.DPrint($"{indent}loc: {loc}   xmlFS: {xmlFS}");
            // Get_XmlDocElement yields the root element or null; with null nothing is added and
            // dir keeps its existing children.
            System.Xml.XmlElement xE = CloudML.Get_XmlDocElement("go: ", xmlFS);
            if (xE != null)
            {
                // Passed for the root element itself; the fileSys and cloud cases pass it on to
                // their children, which makes their dir children top-level entries.
                bool top = true;    // first line parsed into FileInfo is a fileDir (parent of other system files)
                ParseUserFileSys_recur(indent, loc, xE, dir, null, group, read_only, top, topLevelNum);
            }
            // These debug lines dereference dir and dump its children; they run only when
            // debug_ParseFileSys is true.
            if (debug_ParseFileSys) DebugStuff.MyDebug.DPrint($"{indent} dir: {dir.FileName}   ");
            if (debug_ParseFileSys) EqE_App.APP.getFilePicker(indent).DumpFileInfo_recur(indent, dir.getList);
        }
        // Parse into top-level binding of "FileInfo[item] and recurse if element is "directory"
        public static void ParseUserFileSys_recur(string indent, eFileLoc loc, System.Xml.XmlNode xN, MyFileInfo theDir, string parents_local_name, CloudML.MyGroup group, bool read_only = false, bool top = false, MyFilePicker.eSortOrder topLevelNum = MyFilePicker.eSortOrder.none)
        {
            // Dispatch on the element's local name: fileSys and cloud are containers, dir and file
            // become nodes under theDir, and any other name only asserts.
            string name = xN.LocalName;
            FS_Attribute xN_attr = FS_Attribute.GetAttribs(indent, xN, null, false);
            // The loc argument overrides whatever location the element's attributes held, so every
            // node parsed in one call gets the same location.
            xN_attr.loc = loc;            // extended field to move local or cloud to own attribute list
            
            switch (name) {
                case "fileSys":
                case "cloud": {
                        if (xN.HasChildNodes) {
                            foreach (System.Xml.XmlNode tmXn in xN) {
                                // Every direct child of a container is treated as top-level, so
                                // its dir children get a topLevelSort below.
                                bool tmp_top = true;
                                ParseUserFileSys_recur(indent + "|    ", loc, tmXn, theDir, "", group, read_only, tmp_top, topLevelNum);
                            }
                        }
                    }
                    break;

                case "dir":{
                        // createInfoForDir already sets the parent link to theDir and parent_DirID
                        // to theDir.FileID when theDir is not null.
                        MyFileInfo fileInfo = createInfoForDir(xN_attr.owner, xN_attr.owner_id, xN_attr.myGroup, xN_attr.fileID, xN_attr.name, theDir, xN_attr.loc, xN_attr.deleted);

                        // An explicit dirID from the XML wins. The fallback below is only taken
                        // when theDir's FileID was Guid.Empty, and then it copies theDir's own
                        // parent_DirID.
                        if (xN_attr.dirID != Guid.Empty)
                            fileInfo.parent_DirID = xN_attr.dirID;
                        else if (fileInfo.parent_DirID == Guid.Empty && theDir != null)
                        {   // MD fi's created using 'createInfoForDir' (above) only sets the dirID if it IS there ...
                            fileInfo.parent_DirID = theDir.parent_DirID;        // this is really the grandparent's ID
                        }
                        fileInfo.FileLoc = xN_attr.loc;
                        fileInfo.Modified = xN_attr.modified;

                        fileInfo.dirPathStr = xN_attr.dirPathStr;
                        // A read-only listing overrides the read_write default of every directory
                        // it contains.
                        if (read_only)
                            fileInfo.Permission = eFSPermission.read_only;
                        // Marks the directory whose name equals xCloud.kTMA_Name; the name must be
                        // valid first so Equals is not called on null.
                        if(EqE_App.APP.isValid(fileInfo.FileName) && fileInfo.FileName.Equals(xCloud.kTMA_Name))
                            fileInfo.isTMALib = true;

                        if (top) {
                            // A top-level directory named after the current login's nickname plus
                            // ":Files" is always the user-files section; every other top-level
                            // directory takes topLevelNum.
                            if (fileInfo.FileName.Equals($"{EqE_App.MyCntx.Current_Login.NickName}:Files")) {
                                fileInfo.topLevelSort = eSortOrder.Sort_UserFiles;
                            }
                            else
                                fileInfo.topLevelSort = topLevelNum;
                        }
                        // Inserted in picker order before its children are parsed, so the children
                        // attach to a node that is already in the tree.
                        theDir.AddSortForFilePicker(indent, fileInfo);

                        if (xN.HasChildNodes) {
                            foreach (System.Xml.XmlNode tmXn in xN) {
                                // Nested levels are not top-level, and topLevelNum falls back to
                                // its default of none; the group and read-only flag are passed
                                // down.
                                ParseUserFileSys_recur(indent + "|    ", loc, tmXn, fileInfo, "", group, read_only, false);
                            }
                        }
                    }
                    break;


                case "file": {
                        // Files marked as system in their attributes are skipped and never appear
                        // in the tree.
                        if (!xN_attr.system) {
                            MyFileInfo fileInfo = createInfoForFile(xN_attr, theDir);
                            // Files take the group passed to the parse, while directories keep the
                            // group from their own attributes.
                            fileInfo.myGroup = group;
                            if (read_only)
                                fileInfo.Permission = eFSPermission.read_only;
                            fileInfo.dirPathStr = xN_attr.dirPathStr;

                            if (debug_ParseFileSys) DebugStuff.MyDebug.DPrint($"{indent}   Add( {fileInfo.ToString()} )");
                            // Sets the parent link, which this createInfoForFile overload did not
                            // set. A name that is not valid makes the file disappear without a
                            // message.
                            theDir.AddSortByString(indent, fileInfo);
                        }
                    }
                    break;

                default: {
                        // Unknown element names only assert; their subtree is skipped.
                        DebugStuff.MyDebug.DoAssert(false, "REMOVE FOR PRODUCTION:    handle all elements: " + name);
                    }
                    break;
            }
        }

        // Parse into "go: "xmlfilesys_result" list <t> fileList"
        public static void ParseSystemFiles(string indent, string xmlFS, MyLinkedList<MyFileInfo> file_list, MyFileInfo this_parent) {

            // Same entry pattern as ParseUserFileSys, but the results go into a flat list rather
            // than under a directory.
            System.Xml.XmlElement xE = CloudML.Get_XmlDocElement("go: ", xmlFS);
            if (xE != null)
            {
                // The attributes read here are not passed on; the node overload reads them again.
                FS_Attribute xN_attr = FS_Attribute.GetAttribs(indent, xE, null, false);

                ParseSystemFiles(indent + "Sys_top: ", xE, file_list, this_parent);
            }

        }

        /// <summary>
        /// Produces a flat list: cloud elements recurse, and a fileSys element adds only its direct
        /// file children. System files are not filtered out here.
        /// </summary>
        public static void ParseSystemFiles(string indent, System.Xml.XmlNode xN, MyLinkedList<MyFileInfo> list, MyFileInfo this_parent)
        {   // top-level response is a fileSys:[ array of file ]
            string name = xN.LocalName;     // has no fields
            FS_Attribute xN_attr = FS_Attribute.GetAttribs(indent, xN, null, false);

            switch (name)
            {
                
                case "cloud": {
                        if (xN.HasChildNodes) {
                            foreach (System.Xml.XmlNode tmXn in xN) {
                                ParseSystemFiles(indent + "|    ", tmXn, list, this_parent);
                            }
                        }
                        break;
                    }

                case "fileSys": {    // has node; we need "name", "filePath", "permission"
                        if (xN.HasChildNodes) {
                            foreach (System.Xml.XmlNode tmXn in xN) {
                                // Only direct file children are added; dir children and anything
                                // nested in them are ignored.
                                if (tmXn.LocalName == "file") {
                                    // this_parent only supplies the parent_DirID fallback; the new
                                    // nodes get no parent link.
                                    MyFileInfo fi = createInfoForFile(FS_Attribute.GetAttribs(indent, tmXn), this_parent);
                                    DebugStuff.MyDebug.DPrint($"{indent}{list.namedPtr} Count: {list.Count}    Add( {fi.ToString()} )");
                                    // Appended in document order without sorting or name checks.
                                    list.Add(fi);
                                }
                            }
                        }
                        break;
                    }

                // An unknown root name, e.g. a top element that is neither cloud nor fileSys, ends
                // up here and adds nothing.
                default: {
                        DebugStuff.MyDebug.DoAssert(false, "REMOVE FOR PRODUCTION:    handle all elements: " + name);
                        break;
                    }
            }
            
        }

        // Parse into "go: "xmlfilesys_result" list <t> fileList"
        public static void ParseFileList(string indent, string xmlFS, MyLinkedList<MyFileInfo> file_list)
        {

            // Entry point for list-shaped replies; file_list receives flat entries in document
            // order.
            System.Xml.XmlElement xE = CloudML.Get_XmlDocElement("go: ", xmlFS);
            if (xE != null)
            {
                FS_Attribute xN_attr = FS_Attribute.GetAttribs(indent, xE, null, false);

                ParseFileList(indent + "FileList: ", xE, file_list);
            }

        }

        /// <summary>
        /// Flattens the reply: list and obj elements recurse, while each file or dir element
        /// becomes one unparented node added to list. The children of a dir element are not parsed.
        /// </summary>
        public static void ParseFileList(string indent, System.Xml.XmlNode xN, MyLinkedList<MyFileInfo> list)
        {   // top-level response is a fileSys:[ array of file ] , or:  filelist[array of filesys] 
            //     both call this method:  first case "list"
            var debug_this = false;
            if (debug_this) DebugStuff.MyDebug.DPrint($"{indent}here:");        
            string name = xN.LocalName;     // has no fields
            // Read for every element, including containers, but only used for the optional debug
            // line.
            FS_Attribute xN_attr = FS_Attribute.GetAttribs(indent, xN, null, false);

            if (xN_attr != null)
            {
                if (debug_this) DebugStuff.MyDebug.DPrint($"{indent}{list.namedPtr}   {xN.LocalName}  {xN.InnerText} '{xN_attr.ToString()}'");            // 7% CPU
            }

            switch (name)
            {    // has node; we need "name", "filePath", "permission"
                // list and obj only group children and add no node themselves; they recurse with
                // the same target list.
                case "list": {   // from "getDefaultShareDirList"
                        if (xN.HasChildNodes) {
                            if (debug_this) DebugStuff.MyDebug.DPrint($"{indent}{list.namedPtr} got name: {name}    xN.ChildNodes {xN.ChildNodes.Count}");
                            foreach (System.Xml.XmlNode tmXn in xN) {
                                ParseFileList(indent + "List:|    ", tmXn, list);
                            }
                        }
                        break;
                    }

                case "obj": {   // from "getDefaultShareDirList"
                        if (xN.HasChildNodes) {
                            if (debug_this) DebugStuff.MyDebug.DPrint($"{indent}{list.namedPtr} got name: {name}    xN.ChildNodes {xN.ChildNodes.Count}");
                            foreach (System.Xml.XmlNode tmXn in xN) {
                                ParseFileList(indent + "obj:|    ", tmXn, list);
                            }
                        }
                        break;
                    }

                case "file": {
                        // Attributes are read again with the shorter GetAttribs overload, which
                        // then supply the node.
                        FS_Attribute attr = FS_Attribute.GetAttribs(indent, xN);
                        if (debug_this) DebugStuff.MyDebug.DPrint($"{indent}{list.namedPtr}  attr: {(attr != null ? attr.ToString() : null)} ");
                        // With no parent, parent_DirID is whatever attr.dirID holds, possibly
                        // Guid.Empty.
                        MyFileInfo fi = createInfoForFile(attr, null);
                        if (debug_this)  DebugStuff.MyDebug.DPrint_Output($"{indent}{list.namedPtr} Count: {list.Count}    Add( {fi.ToString()} )");
                        list.Add(fi);
                        break;
                    }

                case "dir": {
                        
                        FS_Attribute attr = FS_Attribute.GetAttribs(indent, xN);
                        // Uses the location from the element's own attributes, unlike
                        // ParseUserFileSys_recur, which forces one location on every node.
                        MyFileInfo fi = createInfoForDir(attr.owner, attr.owner_id, attr.myGroup, attr.fileID, attr.name, null, attr.loc, attr.deleted);
                        fi.FileLoc = attr.loc;
                        fi.Modified = attr.modified;

                        // Without a dirID the node keeps Guid.Empty, because there is no parent to
                        // inherit from.
                        if (attr.dirID != Guid.Empty)
                            fi.parent_DirID = attr.dirID;

                        // Same kTMA_Name marking as in the tree parse.
                        if (EqE_App.APP.isValid(fi.FileName) && fi.FileName.Equals(xCloud.kTMA_Name))
                            fi.isTMALib = true;

                        if (debug_this) DebugStuff.MyDebug.DPrint($"{indent}{list.namedPtr} Count: {list.Count}    Add( {fi.ToString()} )");
                        // Added unsorted, and directories come back without children.
                        list.Add(fi);
                        break;
                    }

                default: {
                        DebugStuff.MyDebug.DoAssert(false, "REMOVE FOR PRODUCTION:    handle all elements: " + name);
                        break;
                    }
            }
        }

        /// <summary>
        /// Operates only on a 'fileSys' FileInfo's directory; ignores attr.system !
        /// Also creates all the subordinate dir's, which have no "cloud" (id=-1)
        /// </summary>
        public static string BuildXmlFS_FromLists(string indent, MyLinkedList<MyFileInfo> nested_list, string owner)
        {
            // The outer fileSys element carries only a name, set to owner; the nodes' own
            // attributes come from FS_Attribute(fi) in the recursion.
            var fS = new FS_Attribute();
            fS.name = owner;

            // An empty list still produces an empty fileSys element rather than an empty string.
            if (nested_list.Count == 0)
                return ($"{CloudML.fileSys("", fS.MakeAttrs())}");
            return ($"{CloudML.fileSys(XmlFS_FromLists_recurse(indent, nested_list, owner), fS.MakeAttrs())}");
        }

        /// <summary>
        /// Builds the XML text depth-first in list order: a dir element wraps the XML of its
        /// children, and a file element is empty and carries only attributes.
        /// </summary>
        private static string XmlFS_FromLists_recurse(string indent, MyLinkedList<MyFileInfo> nested_list, string owner_debug_only)
        {
            var ret = "";
            var debug_this = false;
            if (debug_this) DebugStuff.MyDebug.DPrint($"{indent}build xml lists for: {owner_debug_only} ");      // top of tree 13.5% CPU usage

            // A null or empty child list gives an empty string, so empty directories serialize as
            // dir elements with no content.
            if (nested_list == null || nested_list.Count == 0)
                return ret;

            // the the subordinate dir tree as a new "FileInfo" list
            foreach (var fi in nested_list) {
                // Attributes are taken from the node through FS_Attribute(fi) and written out by
                // MakeAttrs.
                var fS = new FS_Attribute(fi);

                if (fi.isDirectory) {   
                    // Reading fi.fi_list creates an empty child list on directories that had none.
                    var innerXml = XmlFS_FromLists_recurse(indent + "   ", fi.fi_list, owner_debug_only);
                    if (debug_this) DebugStuff.MyDebug.DPrint($"{indent}dirName: {fS.name}      inner: {innerXml}");
                    ret += CloudML.dir(innerXml, fS.MakeAttrs());
                }
                else {
                    if (debug_this) DebugStuff.MyDebug.DPrint($"{indent}FileID: {fS.fileID}    fileName: {fS.name}");
                    // Files never nest anything, even if their child list holds nodes.
                    ret += CloudML.file("", fS.MakeAttrs());
                }
            }
            if(debug_this) DebugStuff.MyDebug.DPrint($"{indent}return xml '{ret}'");
            if(debug_this) DebugStuff.MyDebug.DPrint($"{indent}return xml {ret}");
            return ret;
        }

        /// <summary>
        /// Builds a detached myDocs directory node from dir_path alone, with no parent, and owned
        /// by the current login; indent and list are not consulted.
        /// </summary>
        public static MyFileInfo getFileInfoForDir_myDocs(string indent, string dir_path, MyLinkedList<MyFileInfo> list) {
            var fi = make_myDocs_FileInfo(indent, null, dir_path);
            fi.isDirectory = true;
            return fi;
        }
        // this will attempt to look through the entire tree to pick out the directory path
        public static MyFileInfo getFileInfoForDir(string indent, string dir_path, MyLinkedList<MyFileInfo> list)
        {
            // Resolves a path segment by segment through nested child lists, starting at list.
            bool debug_this = false;
            if (debug_this) DebugStuff.MyDebug.DPrint($"{indent}find dir_path: {dir_path}");
            // An empty path only asserts; a null path would throw on Equals.
            DebugStuff.MyDebug.DoAssert(!dir_path.Equals(""), "can't have empty path");

            string name = null;
            string remaining_path = null;
            // Leading and trailing separators are removed, so S+A+S+B+S and A+S+B resolve the same
            // way.
            dir_path = dir_path.TrimStart(EqE_App.SysConst.kSeparator);
            dir_path = dir_path.TrimEnd(EqE_App.SysConst.kSeparator);
            if (dir_path.Contains(EqE_App.SysConst.kSeparator))
            {
                // Splits at the first separator: A+S+B+S+C gives name A and remaining path B+S+C.
                int colonIdx = dir_path.IndexOf(EqE_App.SysConst.kSeparator);
                name = dir_path.Remove(colonIdx);             // interested in top name: "PatientRoom" in "PatientRoom:Introduction" 
                remaining_path = dir_path.Remove(0, colonIdx + 1);  // remainder of path (ok to pass this into recursive calls)
            }
            else
            {
                name = dir_path;
            }
            if (debug_this) DebugStuff.MyDebug.DPrint($"{indent} name: {name}     remaining_path: {remaining_path}");

            // An empty or null list gives null straight away.
            if (list != null && list.Count > 0) {     // anything to test against??
                foreach (MyFileInfo fi in list) {
                    if (debug_this) DebugStuff.MyDebug.DPrint($"{indent}find dir_path: {dir_path}     name: '{name}'     check file: '{fi.FileName}'");        // search: 50% CPU usage
                    // Only directories with exactly this name match, and the first one in list
                    // order wins; files with the same name are ignored.
                    if (fi.isDirectory && fi.FileName == name) {
                        if (remaining_path != null) {
                            if (debug_this) DebugStuff.MyDebug.DPrint($"{indent}call getFileInfoForDir: with remaining_path {remaining_path}");
                            var ffi = getFileInfoForDir(indent + "    ", remaining_path, fi.fi_list);
                            // If the deeper segments are not found, the directory matched so far
                            // is returned. For A+S+X where A exists without X, the result is A,
                            // not null.
                            if (ffi == null)
                                return fi;      // not deeper, we assume there is here
                            return ffi;         // deeper; what we got must be the deeper one we want
                        }
                        // The last segment matched, so this directory is the answer.
                        return fi;
                    }
                }
            }
            if (debug_this) DebugStuff.MyDebug.DPrint($"{indent}list empty: {dir_path}     name: {name} ");

            // Null only when the first segment matches no directory in list.
            return null;
        }

        // this will attempt to look through the entire tree to pick out the specified file id
        public static MyFileInfo getFileInfoForFileID(string indent, Guid id, MyLinkedList<MyFileInfo> list)
        {
            // Depth-first search for a file by ID, in list order.
            bool debug_this = false;

            if (debug_this) DebugStuff.MyDebug.DPrint($"{indent}find file id: {id}");

            if (list != null && list.Count > 0) {     // anything to test against??
                foreach (MyFileInfo fi in list) {
                    if (debug_this) DebugStuff.MyDebug.DPrint($"{indent}find file id: {id}      check file: {fi.FileName}");        // search: 50% CPU usage
                    // Directories are only searched into and are never compared with id, so a
                    // directory's own ID never matches; only a file node can be returned.
                    if (fi.isDirectory) {
                        var ffi = getFileInfoForFileID(indent + "    ", id, fi.fi_list);
                        // Nothing was found in this subtree, so the search moves on to the next
                        // sibling.
                        if (ffi == null)
                            continue;
                        return ffi;
                    }
                    else if (fi.FileID == id)
                        return fi;
                }
            }  else if (debug_this)
                DebugStuff.MyDebug.DPrint($"{indent}list empty ");

            // Null when no file in the whole subtree has this ID.
            return null;
        }
    }
}
