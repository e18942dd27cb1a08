/*
 * Copies, creates, finds, marks, deletes and restores entries in the picker's in-memory file tree,
 * which is rooted at MyFileSystem.myRootFileInfo, with a separate recycled tree at
 * MyFileSystem.myRecycledInfo. Most lookups walk that tree depth-first, visiting a node before its
 * children and stopping at the first match. Changes to local (MyDocs) entries reload the picker at
 * once with LoadPickerList_Root, while cloud changes queue an eReload_FileInfo_all to-do for
 * later. Paste, empty-recycle and restore rely on shared picker state: MarkedFilesDirs_List,
 * FromTooPair_List, use_this_list and each entry's isMarked flag. EmptyRecycle fills use_this_list
 * before its confirmation box, and the onDoEmptyRecycle callback reads that list afterwards.
 */
using DebugStuff;
using System;
using System.IO;
using System.Linq;
using TMA_Cloud;

namespace EqE_App
{
    using static MyForms;

    public partial class MyFilePicker
    {
        /// <summary>
        /// Copies one entry from fi_from to fi_too. A directory gets no content and is only created
        /// at the destination. For a file, the content is read from the local store or the cloud,
        /// depending on source_dir_local, and then written locally when the destination is MyDocs,
        /// or created and uploaded when it is in the cloud. A cloud failure is reported in a
        /// message box. Any exception is logged and swallowed, so the caller always continues with
        /// the next pair.
        /// </summary>
        static void CopyFileOrDir_FI(string indent, MyFileInfo fi_from, MyFileInfo fi_too,
                                        bool source_dir_local, MyFileInfo dest_dir)
        {
            try
            {
                MyDebug.DPrint(Global.sprintf("{0}copy contents source_dir_local: {1}   fi: {2}  ",
                                indent, source_dir_local, fi_from.ToString()));
                // Debug and system entries are skipped without any message.
                if (fi_from.isDebug || fi_from.isSystem)
                    return;
                // Reads come from this copy of the source info, not from fi_from itself.
                var tmp = fi_from.createInfoCopy();

                // prepare target based on the destination
                MyFileInfo target;
                // Both branches target fi_too. Only a non-MyDocs destination gets a fresh UTC
                // modified time and the current owner or login name written onto it.
                if (dest_dir.isMyDocsFile)  target = fi_too;
                else
                {
                    target = fi_too;
                    target.Modified = DateTime.UtcNow;
                    target.Owner = MyCntx.OwnerOrLogin_Name;
                }

                target.isDirectory = fi_too.isDirectory;

                // Stays empty for directories, and also for files when decoding returns null.
                string contents = "";
                if (!tmp.isDirectory)
                {
                    if (source_dir_local)
                    {
                        // For local source
                        MyDebug.DPrint(Global.sprintf("{0}Get contents from local:  {1} ",
                                                    indent, tmp.FileName));
                        string file_xml = MyFileSystem.GetLocalFile(indent, tmp);
                        // The decoded contents come back through the out string and are used only
                        // when decodeFileAttributes returns non-null.
                        if (xCloud.decodeFileAttributes(indent, file_xml, out string err2) != null)
                            contents = err2;
                    }
                    else
                    {
                        // For cloud source
                        MyDebug.DPrint(Global.sprintf("{0}Get contents from cloud:  {1} ",
                                                    indent, tmp.FileName));
                        string file_xml = xCloud.GetCloudFile(indent, tmp, out FS_Attribute attr, out string eErr);
                        if (xCloud.decodeFileAttributes(indent, file_xml, out string err2) != null)
                            contents = err2;
                    }
                }

                // The destination kind is decided by target.isMyDocsFile, which is checked
                // separately from the dest_dir.isMyDocsFile test above.
                if (target.isMyDocsFile)
                {
                    if (target.isDirectory)
                    {
                        // Create new folder
                        MyDebug.DPrint(Global.sprintf("{0}Create directory:  {1} ",
                                                     indent, target.PathName));
                        // An existing folder is left as it is, so pasting a folder twice does not
                        // fail here.
                        if (!Directory.Exists(target.PathName))
                            Directory.CreateDirectory(target.PathName);
                    }
                    else
                    {
                        MyDebug.DPrint(Global.sprintf("{0}Put contents to local:  {1} ",
                                                        indent, target.ToString()));
                        MyFileSystem.PutLocalFile(indent, target, contents);
                    }
                }
                else
                {
                    MyDebug.DPrint(Global.sprintf("{0}Put contents to cloud:  {1} ",
                                                    indent, target.ToString()));
                    // The cloud entry must be created first. Contents are pushed only when
                    // creation succeeded, and a directory needs nothing after creation.
                    bool ok = xCloud.CreateCloudFileOrDir(indent, target, out MyErrorMsgs errMsg);
                    if (ok)
                    {
                        // Push contents
                        if (!tmp.isDirectory)
                            MyDebug.DoAssert(APP.isValid (contents), "MUST have contents here");

                        if (!tmp.isDirectory)
                        {
                            // For cloud_my or local locations a local copy is also written before
                            // the upload.
                            if (target.FileLoc == eFileLoc.cloud_my || target.FileLoc == eFileLoc.local)
                                MyFileSystem.PutLocalFile(indent, target, contents);
                            ok = xCloud.PutCloudFile(indent, target, contents, out MyErrorMsgs errMsg2);
                            // The upload's error replaces the creation error, so the message box
                            // shows the latest failure.
                            errMsg = errMsg2;
                        }
                    }

                    if (!ok)
                    {
                        MyErrorMsgs errMsgs = new MyErrorMsgs("File copy failed", errMsg);
                        APP.SendMsgBox_OK_Cancel(indent, errMsgs, MyFormType.myDoNothing_OK);
                    }
                }
            }
            catch (Exception ex)
            {
                Global.DumpException_no_Assert(ex);
            }
        }

        /// <summary>
        /// Sets dirPathStr on this entry and then on every descendant, parents first, so each child
        /// is filled after its parent.
        /// </summary>
        public void LoadPathStr_recur(string indent, MyFileInfo _fi_)
        {
            _fi_.dirPathStr = _fi_.getDirPathStr();
            if (_fi_.isDirectory)
            {
                foreach (MyFileInfo f in _fi_.getList)
                {
                    LoadPathStr_recur(indent+"   ", f);
                }
            }
        }

        /// <summary>
        /// Prints a list and, recursively, each directory's children with a deeper indent. A list
        /// that fails APP.isValid prints nothing.
        /// </summary>
        public void DumpFileInfo_recur(string indent, MyLinkedList<MyFileInfo> list)
        {
            if (APP.isValid(list))
            {
                foreach (MyFileInfo fi in list)
                {
                    MyDebug.DPrint_Output(Global.sprintf("{0}file:  {1} ", indent, fi.ToString()));
                    if (fi.isDirectory)
                        DumpFileInfo_recur(indent + "   ", fi.getList);
                }
            }
        }

        /// <summary>
        /// Prints an entry and walks its children, adding three spaces of indent per level. A null
        /// entry prints nothing.
        /// </summary>
        public void DumpFileInfo_recur(string indent, MyFileInfo fi)
        {
            if (fi != null)
            {
                MyDebug.DPrint_Output(Global.sprintf("{0}file:  {1} ", indent, fi.ToString()));
                if (fi.Count > 0)
                {
                    foreach (MyFileInfo f in fi.getList)
                    {
                        MyDebug.DPrint_Output(Global.sprintf("{0}file:  {1} ", indent, f.ToString()));
                        DumpFileInfo_recur(indent + "   ", f);
                    }
                }
            }
        }

        /// <summary>
        /// Non-MyDocs entries give null. For MyDocs entries the match is made by FileID, and the
        /// search always starts at MyFileSystem.myRootFileInfo.
        /// </summary>
        public static MyFileInfo Find_myDocs_file(string indent, MyFileInfo fromDir, MyFileInfo fi)
        {
            if (fi.isMyDocsFile)
            {
                return FindFileInfo_forFileID(indent, MyFileSystem.myRootFileInfo, fi.FileID);
            }

            return null;
        }

        /// <summary>
        /// Depth-first search by FileName. It descends only while both nodes are MyDocs entries and
        /// returns the first node whose name matches, so a same-named file in an earlier branch
        /// wins over later ones.
        /// </summary>
        static MyFileInfo Find_myDocs_file_recur(string indent, MyFileInfo from, MyFileInfo fi)
        {
            MyFileInfo ret_fi = null;

            if (from != null && from.isMyDocsFile && fi.isMyDocsFile)
            {
                if (from.FileName == fi.FileName)
                {
                    return from;
                }

                if (from.Count > 0)
                {
                    foreach (MyFileInfo f in from.getList)
                    {
                        ret_fi = Find_myDocs_file_recur(indent + "   ", f, fi);
                        if (ret_fi != null)
                            break;
                    }
                }
            }

            return ret_fi;
        }

        /// <summary>
        /// Searches the whole tree from the root.
        /// </summary>
        public static MyFileInfo FindFileInfo_forFileID(string indent, Guid fileID)
        {
            return FindFileInfo_forFileID(indent, MyFileSystem.myRootFileInfo, fileID);
        }

        /// <summary>
        /// Pre-order search: a directory is tested before its children, and children are tested in
        /// list order. With root A holding [B, C] and B holding [D], a search for D's ID visits A,
        /// B, D and stops before C. Returns null when nothing matches or fromDir is null.
        /// </summary>
        public static MyFileInfo FindFileInfo_forFileID(string indent, MyFileInfo fromDir, Guid fileID)
        {
            MyFileInfo ret_fi = null;

            if (fromDir != null)
            {
                if (fromDir.FileID == fileID)
                {
                    return fromDir;
                }

                if (fromDir.Count > 0)
                {
                    foreach (MyFileInfo f in fromDir.getList)
                    {
                        ret_fi = FindFileInfo_forFileID(indent + "   ", f, fileID);
                        if (ret_fi != null)
                            break;
                    }
                }
            }

            return ret_fi;
        }

        /// <summary>
        /// Copies the first pair's destination FileLoc onto every pair's destination, so the whole
        /// batch is treated as going to one location. An invalid or empty list is left untouched.
        /// </summary>
        public void FixFileLoc(string indent, MyLinkedList<FromToPair_Fi> list)
        {
            if (APP.isValid (list))
            {
                eFileLoc fileloc = list.First().too.FileLoc;
                foreach (FromToPair_Fi ft in list)
                {
                    ft.too.FileLoc = fileloc;
                }
            }
        }

        /// <summary>
        /// OK handler for the paste prompt. It returns false only when the paste target is a
        /// ShareFile folder; every other path returns true, even when nothing was marked to paste.
        /// </summary>
        bool Mb_MsgPasteOK_Clicked(MyFileInfo paste_dir)
        {
            string indent = "Got_Ok: ";
            MyDebug.DPrint(Global.sprintf("{0}", indent));

            if (paste_dir.isShareFile_Dir)
            {
                OpenMsgBox_OKBut(indent, "Cannot paste to ShareFile folder", getTopInstance(""));
                return false;
            }

            // Name conflicts are possible only when the target folder already has entries.
            if (paste_dir.Count != 0)
                fixConflictedNamesInClipboard(indent, paste_dir);

            MyDebug.DPrint(Global.sprintf("{0}Paste the files", indent));

            if (APP.isValid(MarkedFilesDirs_List))
            {
                PasteAll(indent, MarkedFilesDirs_List, paste_dir);
                // Cleared after pasting, so a second OK cannot paste the same marks again.
                MarkedFilesDirs_List.Clear("");

                MyDebug.DPrint(Global.sprintf("{0} copied", indent));
                // automatically do RefreshDir here
                MyFilePicker pickr = APP.getFilePicker(indent);
                // Local targets reload the picker synchronously. Cloud targets queue a full
                // file-info reload instead.
                if (paste_dir.isMyDocsFile)
                {
                    if (pickr != null)
                        pickr.LoadPickerList_Root("");  // local - no thread
                } else
                    APP.addMyToDo(indent, APP.eToDo.eReload_FileInfo_all);
            }
            else
            {
                Form_Picker.clrHeaderHelpMessage(indent);
            }

            return true;
        }

        /// <summary>
        /// Renames clipboard destinations whose FileName equals an entry already in paste_dir.
        /// Names are split at the last dot, so "a.b.txt" is passed as base "a.b" and extension
        /// ".txt", and a name without a dot is passed with an empty extension.
        /// MyFileSystem.verifyOrCreateUniqueName then produces the new name.
        /// </summary>
        public void fixConflictedNamesInClipboard(string indent, MyFileInfo paste_dir)
        {
            // fix names and duplicate names
            // Fix Conflicted Pasted Names

            object[] fi_to_array;
            // Snapshot of the folder's current entries. The comparison is against existing entries
            // only, not against other clipboard names.
            object[] arr_fileInfo = paste_dir.getList.ToArray();
            fi_to_array = arr_fileInfo;

            // Check for dups in clipboard filenames with all the target dir filenames
            foreach (FromToPair_Fi pi in FromTooPair_List)
            {
                foreach (object x in fi_to_array)
                {
                    // Exact, case-sensitive name comparison.
                    if (((MyFileInfo)x).FileName.Equals(pi.too.FileName))
                    { // found conflicted name in target folder

                        int index = 0;

                        // Verify unique name
                        if (pi.too.FileName.Contains("."))
                        {
                            index = pi.too.FileName.LastIndexOf(".");
                            pi.too.FileName = MyFileSystem.verifyOrCreateUniqueName(indent, paste_dir,
                                                        pi.too.FileName.Remove(index), pi.too.FileName.Remove(0, index));
                        }
                        else
                        {
                            pi.too.FileName = MyFileSystem.verifyOrCreateUniqueName(indent, paste_dir, pi.too.FileName, "");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when folder creation returns null or throws. The exception is logged and
        /// not rethrown.
        /// </summary>
        public MyFileInfo CreateDir_forPicker(string indent, string newFolderName)
        {
            MyFileInfo fi = null;

            try
            {
                MyFilePicker pickr_p = APP.getFilePicker(indent);

                MyDebug.DPrint(Global.sprintf("{0}create new file {1}", indent, newFolderName));
                fi = MyFileSystem.myFS_DoCreate_Folder_forPicker(indent, newFolderName, DateTime.UtcNow);
                if (fi == null)
                    return null;
            }
            catch (Exception ex)
            {
                Global.DumpException_no_Assert(ex);
            }

            return fi;
        }

        /// <summary>
        /// Creates the file described by fi with the given contents. Both error outputs are set to
        /// empty strings here and not filled by this method. Returns null on failure or exception.
        /// </summary>
        public MyFileInfo CreateFile_forPicker(string indent, MyFileInfo fi, eFileType type, string contents, 
                                                    out string eErr1, out string eErr2)
        {
            eErr1 = "";
            eErr2 = "";

            MyFileInfo fi_ret = null;

            string newFileName = fi.FileName;

            try
            {
                MyFilePicker pickr_p = APP.getFilePicker(indent);

                MyDebug.DPrint(Global.sprintf("{0}create new file {1}", indent, newFileName));
                fi_ret = MyFileSystem.myFS_DoCreate_File(indent, fi, DateTime.UtcNow,  contents);
               
                if (fi_ret == null)
                    return null;
            }
            catch (Exception ex)
            {
                Global.DumpException_no_Assert(ex);
            }

            return fi_ret;
        }

        /// <summary>
        /// Creates newFileName inside curDirFi and then reloads the picker root. A null folder
        /// shows a bug-report box and returns null. Exceptions are logged and give null.
        /// </summary>
        public MyFileInfo CreateFile(string indent, MyFileInfo curDirFi, string newFileName, eFileType type, string contents,
                                                out string eErr1, out string eErr2)
        {
            eErr1 = "";
            eErr2 = "";

            MyFileInfo fi = null;

            try
            {
                if (curDirFi == null)
                {
                    APP.SendMsgBox_OK(indent, "No current folder", "Software problem", "Please send a Bug Report");
                    return null;
                }

                if (curDirFi.isMyDocsFile)
                {
                    MyDebug.DPrint(Global.sprintf("{0}create new file {1} in {2}", indent, newFileName, curDirFi.ToString()));
                    // For MyDocs folders the create call writes the error texts straight into the
                    // outputs.
                    fi = MyFileSystem.myFS_DoCreate_File(indent, curDirFi, newFileName, DateTime.UtcNow,  type, contents, out eErr1, out eErr2);
                    if (fi == null)
                        return null;
                    LoadPickerList_Root(indent);  // local - no thread
                }
                else
                {
                    MyDebug.DPrint(Global.sprintf("{0}create new file {1} in {2}", indent, newFileName, curDirFi));
                    // For cloud folders the error texts are copied to the outputs only when
                    // creation fails, so a success leaves them empty.
                    fi = MyFileSystem.myFS_DoCreate_File(indent, curDirFi, newFileName, DateTime.UtcNow, type, contents, out string err1, out string err2);
                    if (fi == null)
                    {
                        eErr1 = err1;
                        eErr2 = err2;
                        return null;
                    }
                    LoadPickerList_Root(indent);  // local - no thread
                }
            }
            catch (Exception ex)
            {
                Global.DumpException_no_Assert(ex);
            }

            return fi;
        }

        /// <summary>
        /// The selected row gives the folder: a file is replaced by its parent. With no selection,
        /// or a file whose parent is null, the user's root folder is used, which can itself be
        /// null.
        /// </summary>
        public MyFileInfo getCurrentDir(string indent)
        {
            MyFileInfo fi = getFileFromPickerList(indent);
            if (fi != null)
            {
                if (!fi.isDirectory)
                    fi = fi.parent;
            }

            if (fi == null)
                fi = getUserRootDir(indent);

            return fi;
        }

        public int getCurrentRowFromList(string indent)
        {
            return _myFilePickerList.List_SelectedRow;
        }

        public string getPickerFilename(string indent)
        {
            MyFileInfo fi = getFileFromPickerList(indent);
            if (fi != null)
                return fi.FileName;

            return "";
        }

        /// <summary>
        /// Collects every marked entry under list_top_fi, or under the main root when none is
        /// given, in depth-first order. A marked folder and its marked descendants are all
        /// included. The top node itself is never tested.
        /// </summary>
        public MyLinkedList<MyFileInfo> getMarked_fileInfo(string indent, MyFileInfo list_top_fi = null)
        {
            MyLinkedList<MyFileInfo> marked_list = new MyLinkedList<MyFileInfo>("");

            if (list_top_fi == null)
                list_top_fi = MyFileSystem.myRootFileInfo;

            if (list_top_fi.getList.Count > 0)
                getMarked_recur(indent, list_top_fi, marked_list);

            return marked_list;
        }

        /// <summary>
        /// Walks an array snapshot of each directory's list and recurses into every subdirectory,
        /// whether or not it is marked.
        /// </summary>
        static void getMarked_recur(string indent, MyFileInfo dir, MyLinkedList<MyFileInfo> list)
        {
            bool mydebug = false;

            if (dir != null)
            {
                if (mydebug)
                    MyDebug.DPrint_whereFrom(Global.sprintf("{0}CheckMarked: {1}", indent, dir.namedPtr));

                MyForEach<MyFileInfo> iter_savedfiles = new MyForEach<MyFileInfo> (dir.getList.ToArray(), false);

                while (iter_savedfiles.inRange)
                {
                    MyFileInfo i_fi = iter_savedfiles.current;
                    if (i_fi.isMarked)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}+++++++++++++ is Marked: {1}", indent, i_fi.namedPtr));
                        list.Add(i_fi);
                    }

                    if (i_fi.isDirectory)
                        getMarked_recur(indent + "    ", i_fi, list);
                    else if (mydebug == true)
                    {
                        // flow here is monitoring non-directorys.
                        MyDebug.DPrint(Global.sprintf("{0}CheckMarked: {1}", indent, i_fi.namedPtr));
                    }

                    iter_savedfiles.next();
                }
            }
        }

        public MyFileInfo getFileFromPickerList(string indent)
        {
            return getFileFromPickerList(indent, out int row);
        }

        /// <summary>
        /// A path chosen through the device picker takes priority over the list selection. In that
        /// case row is -1 and a MyDocs file info is built from the path.
        /// </summary>
        public MyFileInfo getFileFromPickerList(string indent, out int row)
        {
            // if using device picker, return that we picked
            if (APP.isValid(DevicePicked_file_path))
            {
                string full_name  = DevicePicked_file_path;
                row = -1;
                return MyFileInfo.make_myDocs_FileInfo(indent, null, full_name);
            }

            row = _myFilePickerList.List_SelectedRow;
            return getFileFromPickerList (indent, row);
        }


        /// <summary>
        /// Returns the object held at that row, or null when the row has none.
        /// </summary>
        public MyFileInfo getFileFromPickerList(string indent, int row)
        {
            MyFileInfo fi = (MyFileInfo)_myFilePickerList.getObjForRow(row);

            if (APP.Debug_Paint)
            {
                MyDebug.DPrint(Global.sprintf("{0}return row: {1},  {2}",  indent, row, fi?.ToString()));
            }

            return fi;
        }

        /// <summary>
        /// Scans only the root's direct entries for a top-level directory (empty parent ID) whose
        /// name equals the login's NickName. The first match wins, and null is returned when there
        /// is none.
        /// </summary>
        public MyFileInfo getUserRootDir(string indent)
        {
            MyForEach<MyFileInfo> iter_takeCareOf = new MyForEach<MyFileInfo> (MyFileSystem.myRootFileInfo.fi_list.ToArray(), false);

            while (iter_takeCareOf.inRange)
            {
                MyFileInfo fi = iter_takeCareOf.current;

                if ((fi.parent_DirID == Guid.Empty) && (fi.FileName == MyCntx.Current_Login.NickName)
                                                    && (fi.isDirectory))
                {
                    return fi;
                }

                iter_takeCareOf.next();
            }

            return null;
        }

        /// <summary>
        /// Saves through the picker. Valid file_xml creates an equation file from fi. Otherwise a
        /// folder named fi.FileName is created. Returns false and shows a box when creation fails
        /// or no picker exists.
        /// </summary>
        public static bool doSave(string indent, MyFileInfo fi, string file_xml)
        {
            bool ret = true;
            string file_path = fi.FileName;

            MyFilePicker pickr = APP.getFilePicker(indent);
            if (pickr != null)
            {
                if (APP.isValid (file_xml))
                {
                    if (pickr.CreateFile_forPicker(indent, fi, eFileType.equation, file_xml, out string eErr1, out string eErr2) == null)  // save the global picker files.
                    {
                        OpenMsgBox_OKBut(indent, new string[] { "Create Failed:", eErr1 });
                        ret = false;
                    }
                }
                else if (pickr.CreateDir_forPicker(indent, file_path) == null)  // save the global picker files.
                {
                    OpenMsgBox_OKBut(indent, new string[] { "Create Failed:", MyFileSystem.getFileNamePartOfPath(file_path) });
                    ret = false;
                }
            }
            else
            {
                ret = false;
                OpenMsgBox_OKBut(indent, "Enternal Error");
            }

            return ret;
        }

        /// <summary>
        /// Creates a folder through the picker. Returns false and shows a box on failure or when no
        /// picker exists.
        /// </summary>
        public static bool doSave_Dir(string indent, string dirname)
        {
            bool ret = true;
            MyFilePicker pickr = APP.getFilePicker(indent);
            if (pickr != null)
            {
                if (pickr.CreateDir_forPicker(indent, dirname) == null)  // save the global picker files.
                {
                    OpenMsgBox_OKBut(indent, new string[] { "Create Failed:", MyFileSystem.getFileNamePartOfPath(dirname) });
                    ret = false;
                }
            }
            else
            {
                ret = false;
                OpenMsgBox_OKBut(indent, "Enternal Error");
            }

            return ret;
        }

        public void handleOpenFile(string indent)
        {
            MyDebug.DPrint(Global.sprintf("{0} doing: {1} ", indent, Form_Picker.doing.ToString()));

            // When the user is offline, selecting row 0 is refused with a message. Other rows
            // still open.
            if (!xCloud.isConnected_User(null))
            {
                // if picker's top file is selected, tell user about offline.
                if (_myFilePickerList.List_SelectedRow == 0)
                {
                    APP.SendMsgBox_OK(indent, "Live Share feature not", "available in off-line mode.", "Please log in. ");
                    return;
                }
            }

            MyFileInfo fi = getFileFromPickerList(indent);
            MyDebug.DPrint(Global.sprintf("{0} doing: {1} ", indent, fi?.ToString()));

            if (fi != null)
            {
                OpenFile_sync(indent, fi);
            }
            else
            {
                MyDebug.DPrint_eyeCatcher(Global.sprintf("{0} fi from picker is null: ", indent));
                APP.SendMsgBox_OK(indent, "Invalid file from Picker", "May be programming error", "Please send a Bug Report.");
            }
        }

        /// <summary>
        /// Restores the marked entries in the recycled tree. Folders are restored children first,
        /// then the folder itself. An entry whose parent ID no longer passes
        /// myFS_verify_GUID_OnList is skipped, though its mark is still cleared. Afterwards the
        /// recycle view is rebuilt and the wait message is removed.
        /// </summary>
        public void Restore(string indent)
        {
            if (MyFileSystem.myRecycledInfo != null)
                MyFileSystem.DumpNestedFileList(indent, MyFileSystem.myRecycledInfo, "Restore");
            MyLinkedList<MyFileInfo>  marked_fileslIst = getMarked_fileInfo(indent, MyFileSystem.myRecycledInfo);
            if (APP.isValid(marked_fileslIst))
            {
                // Only the first marked entry is checked for being a local file.
                if (marked_fileslIst.First().isMyDocsFile)
                {
                    APP.SendMsgBox_OK(indent, "Cannot restore local files.", "Use the File Finder/Picker instead.");
                    return;
                }

                if (marked_fileslIst.Count == 1)
                    Form_Picker._this_.TurnMsg_On(indent, "Please wait", "Restoring " + marked_fileslIst.Count.ToString() + " file");
                else
                    Form_Picker._this_.TurnMsg_On(indent, "Please wait", "Restoring " + marked_fileslIst.Count.ToString() + " files");
                foreach (MyFileInfo j_fi in marked_fileslIst)
                {
                    j_fi.isMarked = false;
                    if (MyFileSystem.myFS_verify_GUID_OnList (indent, j_fi.parent_DirID))
                    {
                        if (j_fi.isDirectory)
                            undelete_dir_recur(indent, j_fi);
                        else
                            undelete_file_or_dir(indent, j_fi);
                    }
                    // Runs after every entry, whether or not that entry was restored.
                    doRefreshDir(indent);
                }
                Recycle(indent);
                Form_Picker._this_.TurnMsg_Off(indent);
            }
            else
            {
                APP.SendMsgBox_OK(indent, "Nothing marked to Restore.");
            }
        }

        /// <summary>
        /// Post-order restore: each child file, and each child folder recursively, is undeleted
        /// before dir itself. The first failure returns false, which leaves the rest of this
        /// folder, including dir, unrestored.
        /// </summary>
        public bool undelete_dir_recur(string indent, MyFileInfo dir)
        {
            MyDebug.DPrint (Global.sprintf("{0} {1} ", indent, dir.ToString()));

            // restore children list
            if (dir.Count > 0)
            {
                MyForEach<MyFileInfo> iter_j_child = new MyForEach<MyFileInfo>(dir.getList.ToArray (), false);
                while (iter_j_child.inRange)
                {
                    MyFileInfo child_fi = iter_j_child.current;
                    {
                        if (child_fi.isDirectory)
                        {
                            if (!undelete_dir_recur(indent + "    ", child_fi))
                                return false;  // stop on fail
                        }
                        else
                        {
                            if (!undelete_file_or_dir(indent, child_fi))
                                return false;  // stop on fail
                        }
                    }
                    iter_j_child.next();
                }
            }

            return undelete_file_or_dir(indent, dir);
        }

        /// <summary>
        /// A failed undelete removes the wait message and reports the file name. Every success
        /// queues a full reload.
        /// </summary>
        public bool undelete_file_or_dir(string indent, MyFileInfo fi)
        {
            MyDebug.DPrint(Global.sprintf("{0} {1} ", indent, fi.ToString()));
            if (!xCloud.Undelete_Cloud(indent, fi, out string err))
            {
                Form_Picker._this_.TurnMsg_Off(indent);
                APP.SendMsgBox_OK(indent, "Undelete failed", "Restoring " + fi.FileName);
                return false;
            }

            APP.addMyToDo(indent, APP.eToDo.eReload_FileInfo_all);

            return true;
        }

        /// <summary>
        /// Asks for confirmation before removing items from the recycle bin. Marked items are used,
        /// or, when nothing is marked, every top-level recycled entry. The choice is stored in
        /// use_this_list for onDoEmptyRecycle. An absent or empty bin shows no prompt.
        /// </summary>
        public void EmptyRecycle(string indent)
        {
            if (MyFileSystem.myRecycledInfo != null)
            {
                if (MyFileSystem.myRecycledInfo.Count > 0)
                {
                    MyFileSystem.DumpNestedFileList(indent, MyFileSystem.myRecycledInfo, "EmptyRecycle");

                    MyLinkedList<MyFileInfo>  marked_fileslIst = getMarked_fileInfo(indent, MyFileSystem.myRecycledInfo);

                    string[] text_array = null;
                    if (APP.isValid(marked_fileslIst))
                        use_this_list = marked_fileslIst;
                    else
                        use_this_list = MyFileSystem.myRecycledInfo.getList;

                    // With three items whose first is "a", the text reads "a and 2 files".
                    string value_str = use_this_list.First().FileName;
                    if (use_this_list.Count > 1)
                        value_str = value_str + " and " + (use_this_list.Count-1).ToString() + " files";

                    text_array = new string[] { "Remove " + value_str + " from recycle bin?",
                                                "This process cannot be undone." };

                    OpenMsgBox_OKBut_CancelBut(indent, text_array, onDoEmptyRecycle);
                }
            }
        }

        /// <summary>
        /// Confirmation callback. It deletes each entry in use_this_list from the cloud, queues a
        /// full reload, then rebuilds the recycle view and removes the wait message.
        /// </summary>
        public void onDoEmptyRecycle()
        {
            string indent = "onDoIt: ";
            if (APP.isValid(use_this_list))
            {
                foreach (MyFileInfo j_fi in use_this_list)
                {
                    bool delCurDir = true;
                    // The err output is not read here, so a failed deletion only shows up in the
                    // reloaded list.
                    xCloud.Delete_Cloud(indent, j_fi, out string err, delCurDir);
                }

                APP.addMyToDo(indent, APP.eToDo.eReload_FileInfo_all);
            }

            Recycle(indent);

            Form_Picker._this_.TurnMsg_Off(indent);
        }

        /// <summary>
        /// Rebuilds the recycled tree, closes all menus, and either shows the recycled entries in
        /// the picker or reports an empty bin. In both cases it queues a full reload.
        /// </summary>
        public void Recycle(string indent)
        {
            // recyled list builder
            string newHash = "";
            // newHash starts empty and is passed by ref, so the builder can write a value back.
            MyFileSystem.getRecycledFilesDirs(indent, ref newHash);

            // get rid of the pull-downs
            APP.AllMenus_Off(indent);

            if (MyFileSystem.myRecycledInfo.Count > 0)
            {
                MyFileSystem.DumpNestedFileList(indent, MyFileSystem.myRecycledInfo, "Recycle");
                LoadPickerList_FI(indent, MyFileSystem.myRecycledInfo);
            }
            else
            {
                APP.SendMsgBox_OK(indent, "Trash folder is empty.");
            }

            APP.addMyToDo(indent, APP.eToDo.eReload_FileInfo_all);
        }

        /// <summary>
        /// Sends every marked entry in the main tree to DeleteFiles and then clears their marks. In
        /// every case the header help message is cleared afterwards.
        /// </summary>
        public void DeleteFile(string indent)
        {
            // Move marked files to recycle bin
            MyLinkedList<MyFileInfo>  files_marked_for_delete = getMarked_fileInfo(indent, null);
            if (APP.isValid(files_marked_for_delete))
            {
                DeleteFiles(indent, files_marked_for_delete);

                // clear the Marked flags.
                foreach (MyFileInfo fi in files_marked_for_delete)
                    fi.isMarked = false;
            }
            else
            {
                APP.SendMsgBox_OK(indent, "Nothing marked to delete"); // cant come here since button is inactive.
            }

            Form_Picker.clrHeaderHelpMessage(indent);
        }

        public static void dumpObjs(string indent)
        {
            dumpObjs_recur(indent, MyFileSystem.myRootFileInfo.getList);
        }

        /// <summary>
        /// Index-based recursive dump of a list and its subdirectories. A null list is ignored.
        /// </summary>
        public static void dumpObjs_recur(string indent, MyLinkedList<MyFileInfo> list)
        {
            if (list == null)
                return;

            for (int j = 0; j < list.Count; j++)
            {
                MyFileInfo fi = list.AtIndex(j);

                MyDebug.DPrint(Global.sprintf("{0} {1} ", indent, fi.ToString()));

                if (fi.isDirectory)
                    dumpObjs_recur(indent + "    ", fi.getList);
            }
        }

        /// <summary>
        /// Loads the root listing first when it is empty, so a search made before the picker has
        /// been filled still has entries to look through.
        /// </summary>
        public static MyFileInfo searchObjs(string indent, Guid guid)
        {
            if (MyFileSystem.myRootFileInfo.getList.Count == 0)
                APP.getFilePicker(indent)?.LoadPickerList_Root(indent);

            return searchObjs_recur(indent, MyFileSystem.myRootFileInfo.getList, guid);
        }

    }
}
