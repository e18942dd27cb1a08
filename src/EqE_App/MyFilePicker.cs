/*
 * Builds and maintains the tree of entries the file picker shows under
 * MyFileSystem.myRootFileInfo: a local My Docs folder, the user's cloud files, and a read-only
 * folder of files shared with the user. UpdateCloudFileList clears that root and calls
 * GetmyRootList, which builds it only when it is empty and hands the shared folder to
 * Get_myShare_files and Refresh_myShare_files. The group methods add one SharedGroupContacts per
 * group to the static GrpContactList, which must already exist (GetmyRootList creates it), and
 * get_ShGrpContact later searches it. Static state such as _this_, TheShareFileDir and
 * FS_CurrentInfoLoaded is shared between calls. The flat-index helpers turn visible row numbers
 * into nested entries, and the remaining static helpers probe local folders and file attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MathNet.Numerics.Statistics;
using MathNet.Numerics.Distributions;


using glb = DebugStuff.Global;
using MyDebug = DebugStuff.MyDebug;


using SK = EqE_App.SysConst;

using static TMA_Cloud.xCloud;

using TMA_Cloud;


using System.Threading;
using static TMA_Cloud.CloudML;


namespace EqE_App
{
    public partial class MyFilePicker
    {
        public int MyFontSize;
        public string[] DevicePicked_names;
        public string[] DevicePicked_xml;
        public string write_xml_after_DevicePicked;
        public string DevicePicked_file_path;
        /// <summary>
        /// Backing store for DevicePicked_file_name; the property setter logs every change before
        /// storing it.
        /// </summary>
        private string ___DevicePicked_file_name;
        public string DevicePicked_file_name
        {
            set
            {
                // Logs the caller and the new name so changes to the picked file can be traced.
                DebugStuff.MyDebug.DPrint_whereFrom($"setting too: {value}");

                ___DevicePicked_file_name = value;
            }
            get
            {
                return ___DevicePicked_file_name;
            }
        }
        /// <summary>
        /// Joins folder and name with SK.kSeparatorStr; C# concatenation treats a null part as
        /// empty, so a null folder yields just the separator followed by the name.
        /// </summary>
        public string DevicePicked_full_pathname => DevicePicked_file_path + SK.kSeparatorStr + DevicePicked_file_name;
        /// <summary>
        /// Looked up from Form_Picker on every read rather than cached, so it follows whatever list
        /// that form currently holds.
        /// </summary>
        public MyForms.MyControl_ListView _myFilePickerList
        {
            get
            {
                return MyForms.Form_Picker.getFilePickerList();
            }
        }
        /// <summary>
        /// The most recently constructed picker; getMyPicker returns it, and it is null until a
        /// MyFilePicker has been constructed.
        /// </summary>
        public static MyFilePicker _this_;
        public static MyFilePicker getMyPicker()
        {
            return _this_;
        }
        public MyStackList<MyFileInfo> arrowControlStack = new MyStackList<MyFileInfo>();
        private MyLinkedList<FromToPair_Fi> FromTooPair_List = new MyLinkedList<FromToPair_Fi>("");

        /// <summary>
        /// Any path containing this text is treated as writable by isMyDocsFileReadOnly without
        /// touching the file system.
        /// </summary>
        public static string kAndroidVirtualPath => "Android-Virtual-Path";
        public static bool isUpdatePause = false;

        public MyFilePicker(string indent,
                            string name,
                            eFileLoc loc,
                            MyForms.MyControl_ListView myFilePickerList)
        {
            try
            {
                // Registers this instance for getMyPicker; constructing another picker replaces
                // it, and GetmyRootList works through getMyPicker rather than this.
                _this_ = this;
                indent += "FilePicker: ";
            }
            catch (System.Exception ex)
            {
                DebugStuff.Global.DumpException(ex, "");
            }
        }

        public static MyLinkedList<MyGroup> myGroupImIn_list;
        public static MyLinkedList<MyGroup> myGroups_list;
        /// <summary>
        /// Filled by GetmyRootList only when the user is connected, so it keeps its previous value
        /// when offline.
        /// </summary>
        public static MyLinkedList<MyGroupContact> AllGroupsContactList;
        /// <summary>
        /// One SharedGroupContacts per synced group; recreated empty on each root rebuild, appended
        /// to by Get_myGroups_files and Get_GroupsImIn_files, and searched by get_ShGrpContact.
        /// </summary>
        public static MyLinkedList<SharedGroupContacts> GrpContactList;

        /// <summary>
        /// The shared-files folder remembered by Refresh_myShare_files, so a later call with a null
        /// argument can still refresh it.
        /// </summary>
        public MyFileInfo TheShareFileDir;
        /// <summary>
        /// Forces a full rebuild of the picker root and returns GetmyRootList's result: true when
        /// the tree was rebuilt, false if it threw. Sync completion is flagged even when the
        /// rebuild fails.
        /// </summary>
        public bool UpdateCloudFileList(string indent, bool localOnly = false)
        {
            bool ret = false;

            // Set before the work and cleared after the catch, so an exception during the rebuild
            // still clears it.
            DebugStuff.MyDebug.doingFileSync = true;
            try
            {
                DebugStuff.MyDebug.DPrint($"{indent} getting file list");
                // GetmyRootList only builds when the root is empty, so clearing it here is what
                // makes the rebuild happen.
                MyFileSystem.myRootFileInfo.Clear(indent);
                ret = GetmyRootList(indent, true, localOnly);
                DebugStuff.MyDebug.DPrint($"{indent} MyFileSystem.myRootList count: {MyFileSystem.myRootFileInfo.Count}");
            }
            catch (System.Exception ex)
            {
                DebugStuff.Global.DumpException(ex, "");
            }
            DebugStuff.MyDebug.doingFileSync = false;

            // Set whether or not the rebuild succeeded, so waiters are released in both cases.
            APP.Sync_Cloud_Complete = true;

            if (APP.Debug_fileSync)
            {
                DebugStuff.MyDebug.DPrint($"{indent}Sync_Cloud_Complete     APP.Sync_Cloud_Cntr: {APP.Sync_Cloud_Cntr}");
            }

            return ret;
        }
        /// <summary>
        /// Builds the root only when it has no entries, in this order: the local My Docs entry,
        /// then the user's cloud files (skipped when localOnly is set or the cloud fetch fails),
        /// then contacts and the shared folder for every login except kTMA_Name. Returns true when
        /// it built, false when the root was already filled or an exception was caught.
        /// </summary>
        public bool GetmyRootList(string indent, bool isPicker, bool localOnly)
        {
            // Start time for the elapsed-time log; calcDeltaTime takes it by ref.
            var tmax = APP.getFreeRunClkCurrent();

            DebugStuff.MyDebug.DPrint_whereFrom($"{indent}");

            try
            {
                bool refresh = false;

                if (MyFileSystem.myRootFileInfo.Count == 0)
                {
                    // A fresh contact list per rebuild keeps group contacts from a previous build
                    // from piling up.
                    GrpContactList = new MyLinkedList<SharedGroupContacts>("");

                    refresh = true;
                    getMyPicker().Get_myDocs_files_top(indent, MyFileSystem.myRootFileInfo);
                    // The user's own cloud folder (named with the nickname) and everything in it.
                    if (!localOnly && xCloud.GetCloud_FileList_xml(indent, out string xmlFS, out _, out _))
                    {
                        MyFileInfo.ParseUserFileSys(indent + "cld_my: ", eFileLoc.cloud_my, xmlFS, MyFileSystem.myRootFileInfo, null, false, eSortOrder.Sort_User);
                    }
                    MyFileSystem.DumpNestedFileList(indent + "loc 6: ", MyFileSystem.myRootFileInfo.getList);

                    // The account named kTMA_Name gets neither the contact list nor the
                    // shared-files folder.
                    if (!MyCntx.Current_Login.UserName.Equals(xCloud.kTMA_Name))
                    {

                        if (TMA_Cloud.xCloud.isConnected_User(null))
                        {
                            // The raw reply text in jbuff is discarded; only the parsed list is
                            // kept.
                            AllGroupsContactList = Get_AllContacts(indent, out string jbuff);
                        }
                        getMyPicker().Get_myShare_files(indent, MyFileSystem.myRootFileInfo);
                        MyFileSystem.DumpNestedFileList(indent + "loc 9: ", MyFileSystem.myRootFileInfo.getList);
                    }
                }
                DebugStuff.MyDebug.DPrint($"{indent}MyFileSystem.myRootList now built with count: {MyFileSystem.myRootFileInfo.Count}    time to execute: {MyClk.calcDeltaTime(ref tmax)}");

                return refresh;
            }
            catch (System.Exception ex)
            {
                DebugStuff.Global.DumpException(ex, "");
            }
            return false;
        }
        /// <summary>
        /// Matches groups by id only; returns false when myGroups_list is missing or empty, which
        /// makes Get_GroupsImIn_files keep every group it fetched.
        /// </summary>
        public bool isOn_myGroup_list(string indent, MyGroup group)
        {
            if (!APP.isValid(myGroups_list)) return false;

            foreach (var grp in myGroups_list.ToArray()) // never make change while iterating through a LinkedList
            {
                if (grp.id == group.id)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Replaces myGroups_list with the groups the current user has, then, for each group in
        /// turn, adds a contact entry, bumps the sync counter and loads its files. It returns false
        /// on every path, so callers learn of a failure only through the message box.
        /// </summary>
        public bool Get_myGroups_files(string indent, MyFileInfo rootFI_ToSync)
        {
            // Replaced before the fetch, so a failed or empty fetch leaves an empty list rather
            // than the previous groups.
            myGroups_list = new MyLinkedList<MyGroup>("");
            MyLinkedList<MyGroup> my_groups;

            my_groups = Get_MyGroups_List(indent, MyCntx.Current_Login.UserName, out string jbuff);

            if (APP.isValid(my_groups))
            {
                foreach (var grp in my_groups)
                {
                    myGroups_list.Add(grp);
                }
            }

            if (APP.isValid(myGroups_list))
            {
                foreach (var grp in myGroups_list)
                {
                    // Needs GrpContactList to exist already; GetmyRootList creates it when it
                    // rebuilds the root.
                    GrpContactList.Add(new SharedGroupContacts(indent, grp));

                    APP.Sync_Cloud_Cntr++;

                    if (APP.Debug_fileSync)
                    {
                        DebugStuff.MyDebug.DPrint($"{indent}{grp?.dirName}");
                    }

                    if (!GetGroupFilesList(indent, rootFI_ToSync, grp, eSortOrder.Sort_Group))
                    {
                        APP.SendMsgBox_OK(indent, "Unable to Sync A.2", "Please check", "internet connection.", MyForms.MyFormType.myDoNothing_OK);
                        // Stops at the first group whose files fail to load; later groups get
                        // neither a contact entry nor a file list.
                        break;
                    }
                }
            }
            return false;
        }
        public static string kShareFileName => "LiveShare: Files shared with me.";
        public static int kShareFileRowNum => 1;
        /// <summary>
        /// Creates the read-only, cloud-only "files shared with me" folder, adds it to the given
        /// root and shows it, then fills it through Refresh_myShare_files. Returns false only when
        /// that refresh reports failure.
        /// </summary>
        public bool Get_myShare_files(string indent, MyFileInfo rootFI_ToSync)
        {
            bool ret = true;

            APP.Sync_Cloud_Cntr++;

            MyFileInfo myShare_fi = MyFileInfo.createInfoForDir(MyCntx.Current_Login.UserName, 0, null, new Guid(), kShareFileName, null,
                eFileLoc.cloud_only, false);
            myShare_fi.Permission = eFSPermission.read_only;

            if (APP.isValid(myShare_fi.FileName) && myShare_fi.FileName.Equals(xCloud.kTMA_Name))
            {
                myShare_fi.isTMALib = true;
            }
            if (APP.Debug_FS) DebugStuff.MyDebug.DPrint($"{indent}   Add( {myShare_fi} ) ");
            rootFI_ToSync.AddSortForFilePicker(indent, myShare_fi, 0);
            // Reloading here shows the shared folder row before its contents are fetched from the
            // cloud.
            LoadPickerList_Root(indent);

            if (!Refresh_myShare_files(indent, myShare_fi))
            {
                ret = false;
            }

            return ret;
        }
        /// <summary>
        /// A non-null folder argument becomes the remembered TheShareFileDir and is given
        /// Sort_Shared order; a null argument refreshes the remembered folder. Returns false only
        /// when GetShareFilesList fails, so being offline still returns true.
        /// </summary>
        public bool Refresh_myShare_files(string indent, MyFileInfo shareFilesDir, bool goToDir = false)
        {
            bool ret = true;

            try
            {
                if (shareFilesDir != null)
                {
                    if (APP.Debug_FS) DebugStuff.MyDebug.DPrint($"{indent}   Add( {shareFilesDir} ) ");

                    shareFilesDir.topLevelSort = eSortOrder.Sort_Shared;
                    TheShareFileDir = shareFilesDir;
                }
                // From here on the remembered folder is used, so a null argument works once any
                // earlier call has supplied a folder.
                shareFilesDir = TheShareFileDir;
                if (TheShareFileDir != null)
                {

                    if (xCloud.isConnected_User(null))
                    {
                        ret = xCloud.GetShareFilesList(indent, shareFilesDir, eSortOrder.none);
                        LoadPickerList_Root(indent);
                        DebugStuff.MyDebug.DPrint($"{indent}   TheShareFileDir: {TheShareFileDir} ");
                    }
                    else
                    {
                        DebugStuff.MyDebug.DPrint($"{indent}   Not connected, no share files available ");
                    }
                }
                // Runs even when no folder is remembered or the user is offline, so the form is
                // redrawn either way.
                MyForms.Form_Picker._this_.refreshMe(indent);
            }
            catch (Exception ex)
            {
                DebugStuff.Global.DumpException(ex, "");

            }

            return ret;
        }
        public bool Get_myDocs_files_top(string indent, MyFileInfo fi_dir)
        {
            return Get_myDocs_files(indent, fi_dir, true);
        }
        /// <summary>
        /// With top set, adds a single My Docs directory entry for kTMA_MyDocs_Path_User and
        /// records it on Form_Picker; otherwise scans fi_dir's own path for sub-folders and for
        /// files with kExtension, adding each as a child sorted by name. It adds nothing when the
        /// folder is missing, and it returns false on every path.
        /// </summary>
        public bool Get_myDocs_files(string indent, MyFileInfo fi_dir, bool top = false)
        {
            DebugStuff.MyDebug.DPrint($"{indent}  {fi_dir}");

            MyFileInfo fi = null;

            string localStoragePath = fi_dir.PathName;

            if (top)
            {
                localStoragePath = MyFileSystem.kTMA_MyDocs_Path_User;

                fi = MyFileInfo.make_myDocs_FileInfo(indent, fi_dir, localStoragePath, true);
                MyForms.Form_Picker.top_MyDocs_Directory = fi;
                fi.isDirectory = true;

                fi_dir.AddSortByString(indent, fi);
            }
            else if (Directory.Exists(localStoragePath))
            {
                // A folder's own sub-folders and .tma files become its entries (an OS file drop
                // looks its files up here).
                foreach (string path in Directory.GetDirectories(localStoragePath).Concat(Directory.GetFiles(localStoragePath, "*" + MyFileSystem.kExtension)))
                {
                    // Only the last path segment is passed, e.g. a child folder ending in Notes
                    // becomes entry "Notes" under fi_dir.
                    fi = MyFileInfo.make_myDocs_FileInfo(indent, fi_dir, Path.GetFileName(path));
                    // Both enumerations are concatenated, so the folder flag has to be checked
                    // again per path.
                    fi.isDirectory = Directory.Exists(path);
                    fi_dir.AddSortByString(indent, fi);
                }
            }
            DebugStuff.MyDebug.DPrint($"{indent}  Using device picker for local files");
            return false;
        }
        /// <summary>
        /// Returns true when the file is read-only or hidden, and also when the path is invalid or
        /// reading its attributes throws, so unknown or unreachable files are treated as not
        /// writable. Paths containing kAndroidVirtualPath always return false.
        /// </summary>
        static public bool isMyDocsFileReadOnly(string indent, string path, bool debug_this = false)
        {
            try
            {
                if (APP.isValid(path))
                {
                    if (path.Contains(kAndroidVirtualPath))
                    {
                        return false;
                    }
                    FileInfo fi = new FileInfo(path);
                    // Hidden files count as read-only here, not only files with the ReadOnly
                    // attribute.
                    var ans = (fi == null || fi.Attributes.HasFlag(FileAttributes.ReadOnly) || fi.Attributes.HasFlag(FileAttributes.Hidden));
                    if (!ans)
                    {
                        if (debug_this) // for debugging only
                        {
                            if (fi == null)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent} returns: {ans}   (fi == null)");
                            }
                            else
                            {
                                if (fi.Attributes.HasFlag(FileAttributes.ReadOnly))
                                {
                                    DebugStuff.MyDebug.DPrint($"{indent} returns: {ans}   fi.Attributes.HasFlag(FileAttributes.ReadOnly)");
                                }
                                if (fi.Attributes.HasFlag(FileAttributes.Hidden))
                                {
                                    DebugStuff.MyDebug.DPrint($"{indent} returns: {ans}   fi.Attributes.HasFlag(FileAttributes.Hidden)");
                                }
                            }
                        }
                    }
                    return ans;
                }
                else
                {
                    if (debug_this) DebugStuff.MyDebug.DPrint($"{indent} invalid path: {path}");
                }
            }
            catch (System.Exception ex)
            {
                // The exception is only logged; control falls through to return true.
                DebugStuff.MyDebug.DPrint_Output($"no access to: {path}       exp: {ex.Message}");
            }
            return true;
        }
        /// <summary>
        /// Lists the non-hidden .tma files and non-hidden sub-folders of path as full paths.
        /// Returns true whenever the listing succeeds, even if nothing matched; an output with no
        /// matches stays null rather than becoming an empty array. Returns false for an invalid
        /// path or when the listing throws, such as for a missing folder or denied access.
        /// </summary>
        static public bool CanRead(string path,
            out string[] files,
            out string[] dirs)
        {
            string filter_dirs = "*";
            string filter_files = "*.tma";
            files = null;
            dirs = null;
            try
            {
                if (APP.isValid(path))
                {
                    DirectoryInfo diri = new DirectoryInfo(path);
                    FileInfo[] fii = diri.GetFiles(filter_files);
                    DirectoryInfo[] dii = diri.GetDirectories(filter_dirs);

                    if (APP.isValid(fii))
                    {
                        // Hidden entries are dropped, so a hidden .tma file is never offered to
                        // the picker.
                        var files_fi = fii.Where(f => !f.Attributes.HasFlag(FileAttributes.Hidden));
                        if (files_fi != null && files_fi.Count() > 0)
                        {
                            MyArrayList<string> tmp_files = new MyArrayList<string>();
                            foreach(var ff in files_fi.ToArray())
                            {
                                tmp_files.Add(ff.FullName);
                            }
                            files = tmp_files.ToArray();
                        }
                    }
                    if (APP.isValid(dii))
                    {
                        var dirs_fi = dii.Where(f => !f.Attributes.HasFlag(FileAttributes.Hidden));
                        if (dirs_fi != null && dirs_fi.Count() > 0)
                        {
                            MyArrayList<string> tmp_dirs = new MyArrayList<string>();
                            foreach (var df in dirs_fi.ToArray())
                            {
                                tmp_dirs.Add(df.FullName);
                            }
                            dirs = tmp_dirs.ToArray();
                        }
                    }
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                DebugStuff.MyDebug.DPrint_Output($"no access to: {path}       exp: {ex.Message}");
            }
            // Reset again so a caller never sees a partly filled result after an exception.
            files = null;
            dirs = null;
            return false;
        }
        public static MyFileInfo Last_MyDocs_DirOpened_fi
        {
            get
            {
                return __Last_MyDocs_DirOpened_fi;
            }
            set
            {
                // Logs the caller so changes to the last opened folder can be traced.
                DebugStuff.MyDebug.DPrint_whereFrom($"set too: {value} ");

                __Last_MyDocs_DirOpened_fi = value;
            }
        }
        /// <summary>
        /// Fills _dir_ from disk through CanRead: sub-folders first, skipping the PDFs and Pngs
        /// folders, added with AddToDir and walked recursively when do_recur is set; then files
        /// appended straight to getList in listing order, unsorted. Entries marked deleted are
        /// skipped. It returns false both when the folder can't be read and after a scan.
        /// </summary>
        public bool _myDocs_files(string indent, MyFileInfo _dir_, bool opening, bool do_recur)
        {
            bool ret = true;

            // ret never changes from true, so it only gates these log lines, which therefore
            // always print.
            if (ret) DebugStuff.MyDebug.DPrint($"{indent} ************* localStoragePath: {_dir_.PathName}");

            if (opening)
            {
                // Recursion passes opening on, so with do_recur each nested folder visited also
                // becomes the last opened, and the deepest last-visited one wins.
                Last_MyDocs_DirOpened_fi = _dir_;
            }
            // process directories
            string[] files;
            string[] dirs;
            if (!CanRead(_dir_.PathName, out files, out dirs))
            {
                return false;
            }
            if (APP.isValid(dirs))
            {
                foreach (string dir in dirs)
                {
                    string _dir = dir;
                    // Compared against the full path that CanRead returns, before it is cut down
                    // to a name.
                    if (_dir != MyFileSystem.kTMA_MyDocs_Path__PDFs &&
                        _dir != MyFileSystem.kTMA_MyDocs_Path__Pngs)
                    {
                        _dir = MyFileSystem.getFileNamePartOfPath(_dir);
                        MyFileInfo fi = MyFileInfo.make_myDocs_FileInfo(indent, _dir_, _dir);
                        fi.isDirectory = true;
                        if (fi != null && !fi.isDeleted)
                        {
                            if (ret) DebugStuff.MyDebug.DPrint($"{indent}  dir: {fi}");

                            // Folders go through AddToDir, while files below are added to getList
                            // directly.
                            _dir_.AddToDir(indent, fi);
                            if (do_recur)
                            {
                                _myDocs_files(indent + "  ", fi, opening, do_recur);
                            }
                        }
                    }
                }
            }
            // process files
            if (APP.isValid(files))
            {
                foreach (string file in files)
                {
                    string _file = file;
                    _file = MyFileSystem.getFileNamePartOfPath(_file);
                    MyFileInfo fi = MyFileInfo.make_myDocs_FileInfo(indent, _dir_, _file);
                    if (fi != null)
                    {
                        if (!fi.isDeleted)
                        {
                            if (ret)
                            {
                                DebugStuff.MyDebug.DPrint($"{indent} file: {fi}");
                            }

                            _dir_.getList.Add(fi);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Dumps the tree at path, then drops the last separator segment and repeats on the parent.
        /// For "a{sep}b" it dumps "a{sep}b", then "a"; with no separator left, LastIndexOf gives
        /// -1, Remove(-1) throws, and the catch ends the walk.
        /// </summary>
        public void test(string path)
        {
            try
            {
                dump_files_dirs(path);
                path = path.Remove(path.LastIndexOf(SK.kSeparatorStr));
                test(path);
            }
            catch (System.Exception ex)
            {
                DebugStuff.MyDebug.DPrint_Output($"  failed: {ex.Message}");
            }
        }
        /// <summary>
        /// Logs every sub-folder depth-first, then the .tma files of the current folder, so a
        /// folder's own files print after the whole content of its sub-folders. A failing folder
        /// logs and ends only its own call.
        /// </summary>
        public void dump_files_dirs(string path, bool top = true)
        {
            string filter_dirs = "*";
            string filter_files = "*.tma";
            string[] files = null;
            string[] dirs = null;

            try
            {
                files = Directory.GetFiles(path, filter_files);
                dirs = Directory.GetDirectories(path, filter_dirs);

                if (APP.isValid(dirs))
                {
                    foreach (var dir in dirs)
                    {
                        DebugStuff.MyDebug.DPrint_Output($"  ----------------  dir: {dir}");

                        dump_files_dirs(dir, false);
                    }
                }
                if (APP.isValid(files))
                {
                    foreach (var file in files)
                    {
                        DebugStuff.MyDebug.DPrint_Output($"  ----------------  file: {file}");
                    }
                }
            }
            catch (System.Exception ex)
            {
                DebugStuff.MyDebug.DPrint_Output($"  failed: {ex.Message}");
            }
        }
        /// <summary>
        /// Fetches the groups the user belongs to, keeps the raw list in myGroupImIn_list, and then
        /// syncs only those whose id is not on myGroups_list, so Get_myGroups_files must run first
        /// for the filter to drop groups already synced. Returns false on every path.
        /// </summary>
        public bool Get_GroupsImIn_files(string indent, MyFileInfo rootFI_ToSync)
        {
            MyLinkedList<MyGroup> groupsImIn = new MyLinkedList<MyGroup>("");
            MyLinkedList<MyGroup> groups_imIn;

            groups_imIn = Get_GroupsImIn_List(indent, MyCntx.Current_Login.UserName, out string jbuff);
            // Stored before filtering, so this static keeps the groups also found on
            // myGroups_list.
            myGroupImIn_list = groups_imIn;
            if (APP.isValid(groups_imIn))
            {
                foreach (var grp in groups_imIn)
                {
                    if (!isOn_myGroup_list(indent, grp))
                    {
                        groupsImIn.Add(grp);
                    }
                }
            }
            if (APP.isValid(groupsImIn))
            {
                foreach (var grp in groupsImIn)
                {
                    APP.Sync_Cloud_Cntr++;

                    GrpContactList.Add(new SharedGroupContacts(indent, grp));

                    if (APP.Debug_fileSync)
                    {
                        DebugStuff.MyDebug.DPrint($"{indent}{grp?.dirName}");
                    }

                    if (!Get_GroupsImOn_files(indent, rootFI_ToSync, grp, eSortOrder.Sort_Group))
                    {
                        APP.SendMsgBox_OK(indent, "Unable to Sync A.4", "Please check", "internet connection.", MyForms.MyFormType.myDoNothing_OK);
                        // Stops at the first failed group; the rest get no contact entry or files.
                        break;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the first contact named user, found in a group whose id is grp_id or whose owner
        /// is user, in GrpContactList order; returns null when nothing matches or the list is
        /// invalid.
        /// </summary>
        public static MyGroupContact get_ShGrpContact(uint grp_id, string user)
        {
            if (APP.isValid(GrpContactList))
            {
                foreach (var sgc in GrpContactList /* never make change while iterating through a LinkedList */)
                {
                    // Because of the OR, a group owned by user is searched even when its id
                    // differs from grp_id, e.g. asking for group 3 also searches group 7 if user
                    // owns group 7.
                    if (sgc.group.id == grp_id || sgc.group.owner == user)
                    {
                        foreach (var con in sgc.contacts /* never make change while iterating through a LinkedList */)
                        {
                            if (con._user_name == user)
                            {
                                return con;
                            }
                        }
                    }
                }
            }
            return null;
        }                                                                                                              
        /// <summary>
        /// Bumps the sync counter and loads the library files with Sort_TMA order, showing a
        /// message if that fails; returns false either way.
        /// </summary>
        public bool Get_TMA_Library_files(string indent, MyFileInfo rootFI_ToSync)
        {
            MyLinkedList<MyGroup> groupsImIn = new MyLinkedList<MyGroup>("");
            APP.Sync_Cloud_Cntr++;

            if (APP.Debug_fileSync)
            {
                DebugStuff.MyDebug.DPrint($"{indent} here:");
            }

            if (!Get_TMA_Lib_files(indent, rootFI_ToSync, eSortOrder.Sort_TMA))
            {
                APP.SendMsgBox_OK(indent, "Unable to Sync A.7", "Please check", "internet connection.", MyForms.MyFormType.myDoNothing_OK);
            }

            return false;
        }
        /// <summary>
        /// Created empty on first read, so callers never get null.
        /// </summary>
        public static MyLinkedList<MyFileInfo> DirStackList
        {
            get
            {
                if (___DirStackList == null)
                {
                    ___DirStackList = new MyLinkedList<MyFileInfo>("");
                }
                return ___DirStackList;
            }
        }
        /// <summary>
        /// Counts visible rows: every entry is one row, and an open directory adds its own visible
        /// rows recursively. For [open folder A holding two files, file B] it returns 1 + 2 + 1 =
        /// 4; a closed folder counts only 1.
        /// </summary>
        public int calcListLength(string indent, MyLinkedList<MyFileInfo> list)
        {
            int cnt = 0;

            for (int ii = 0; ii < list.Count; ii++)
            {
                MyFileInfo fi = list.AtIndex(ii);
                if (fi.isDirectory)
                {
                    if (fi.isOpen)
                    {
                        cnt += calcListLength(indent + "    ", fi.getList);
                    }
                }
                cnt++;
            }

            return cnt;
        }
        /// <summary>
        /// Inverse of calcListLength over the same order. For the list above, row 0 is A, rows 1
        /// and 2 are A's files and row 3 is B; a row past the end or a negative row returns null.
        /// </summary>
        public MyFileInfo getFileAtFlatIndex(string indent, MyLinkedList<MyFileInfo> list, int atIdx)
        {
            int flatIdx = 0;
            return getFileAtIndex_recur(indent, list, atIdx, ref flatIdx);
        }
        /// <summary>
        /// curIdx is shared by ref across the recursion, so numbering continues through nested
        /// lists instead of restarting at each level.
        /// </summary>
        public MyFileInfo getFileAtIndex_recur(string indent, MyLinkedList<MyFileInfo> list, int atIdx, ref int curIdx)
        {
            MyFileInfo fiRet = null;

            for (int ii = 0; ii < list.Count; ii++)
            {
                MyFileInfo fi = list.AtIndex(ii);

                DebugStuff.MyDebug.DPrint($"{indent} atInx: {atIdx}   curIdx: {curIdx}    fiOnList: {fi}");

                // Checked before counting this entry, so a folder matches its own row before any
                // of its children.
                if (curIdx == atIdx) // found it
                {
                    fiRet = fi;
                    break;
                }
                // Incremented before descending, so an open folder's children are numbered right
                // after the folder.
                curIdx++; // keep looking at the same list

                if (fi.isDirectory)
                {
                    if (fi.isOpen)
                    {
                        fiRet = getFileAtIndex_recur(indent + "    ", fi.getList, atIdx, ref curIdx);
                    }
                }
                if (fiRet != null)
                {
                    break;
                }
            }

            return fiRet;
        }
        /// <summary>
        /// Selection is restored by row number, not by entry, so rows added or removed above a
        /// selected row move the selection.
        /// </summary>
        public void reloadList_forRefresh(string indent)
        {
            MyArrayList<int> selIdxs = getSelectedRows(indent);

            LoadPickerList_Root("");
            setSelectionRows(indent, selIdxs);
        }
        /// <summary>
        /// The tree the picker currently shows; isUserFS and isTrashDir compare it by reference
        /// with the user root and the recycled tree.
        /// </summary>
        public static MyFileInfo FS_CurrentInfoLoaded;
        public static bool isUserFS
        {
            get
            {
                return (FS_CurrentInfoLoaded == MyFileSystem.myRootFileInfo);
            }
        }
        public static bool isTrashDir
        {
            get
            {
                return (FS_CurrentInfoLoaded == MyFileSystem.myRecycledInfo);
            }
        }
        /// <summary>
        /// Always loads the user root, whatever FS_CurrentInfoLoaded holds.
        /// </summary>
        public void LoadPickerList_Root(string indent)
        {
            __LoadPickerList_Root(indent, MyFileSystem.myRootFileInfo, true);
        }
        /// <summary>
        /// Loads the given entry; with the default, null is passed straight to
        /// __LoadPickerList_Root.
        /// </summary>
        public void LoadPickerList_FI(string indent, MyFileInfo use_this_info = null)
        {
            __LoadPickerList_Root(indent, use_this_info, true);
        }

        private static System.Threading.Thread record;
        private static System.Threading.Thread play;
    }
}
