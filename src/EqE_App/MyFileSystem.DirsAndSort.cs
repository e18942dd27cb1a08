/*
 * Local file-system operations for an app that keeps its files both on the device and in a cloud
 * store, over a tree of MyFileInfo nodes that each hold a child list. A set of methods wipes or
 * checks the app data, MyDocs and per-user directories on disk. Another set renames,
 * re-identifies, deletes and undeletes entries. MyDocs entries act on real disk paths, while other
 * entries keep their content, re-read with xCloud.decodeFileAttributes, and are written back
 * through PutLocalFile with changed attributes. The sort helpers rebuild a node's child list in
 * place, and the last two methods reload the deleted and recycled lists from cloud XML.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DebugStuff;
using TMA_Cloud;
using static TMA_Cloud.xCloud;
using static TMA_Cloud.MyFileInfo;

namespace EqE_App
{
    public static partial class MyFileSystem
    {
        /// <summary>
        /// Wipes all app data: it disconnects the current cloud user first, then deletes the whole
        /// top data directory tree. Any exception is logged and swallowed, so callers get no sign
        /// of failure.
        /// </summary>
        public static void DeleteAllAppData(string indent)
        {
            try
            {
                string topPath = kTMA_CloudFiles_Dir_Path;
                MyDebug.DPrint(Global.sprintf("{0}Delete the directory: {1}", indent, topPath));
                // The cloud session is ended before the local tree is removed.
                xCloud.DiscFromCloud_User(indent);
                ClearFolder(indent, topPath);
            }
            catch (Exception ex)
            {
                Global.DumpException_no_Assert(ex);
            }
        }
        /// <summary>
        /// Depth-first delete: this directory's files go first, then each subdirectory by
        /// recursion, then the directory itself. Each recursion level has its own catch, so a
        /// failure inside a subfolder is logged there and the parent loop moves on to the next
        /// entry.
        /// </summary>
        public static void ClearFolder(string indent, string path)
        {
            try
            {
                MyDebug.myConsoleWrite(Global.sprintf("{0}Delete the directory: {1}", indent, path));

                // Only for the top data directory, debug output is switched off and the debug file
                // state is reset before anything under it is deleted.
                if (path == kTMA_CloudFiles_Dir_Path)
                {
                    MyDebug.TurnOff_Debug(indent);
                    MyDebug.ClearDebugFileInit(indent);
                }
                if (Directory.Exists(path))
                {
                    DirectoryInfo di = new DirectoryInfo(path);
                    if (di != null)
                    {
                        FileInfo[] files = di.GetFiles();
                        foreach (FileInfo file in files)
                        {
                            MyDebug.myConsoleWrite(Global.sprintf("{0}delete file: {1}", indent, file.FullName));
                            file.Delete();
                        }
                        DirectoryInfo[] dirs = di.GetDirectories();
                        foreach (DirectoryInfo dir in dirs)
                        {
                            // Each nesting level adds four spaces to the indent, so the console
                            // log shows the tree shape.
                            ClearFolder(indent + "    ", dir.FullName);
                        }
                        MyDebug.myConsoleWrite(Global.sprintf("{0}delete dir: {1}", indent, di.FullName));

                        // DirectoryInfo.Delete without the recursive flag throws if the directory
                        // is not empty. It only works because the loops above have already emptied
                        // it.
                        di.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                Global.DumpException_no_Assert(ex);
            }
        }
        /// <summary>
        /// Looks up a directory by name among the children of dirFi and returns the matching
        /// MyFileInfo, or null when there is none. The other overload does the same search on a
        /// child list supplied directly.
        /// </summary>
        public static MyFileInfo myFS_DirExists(string indent, string path_name, MyFileInfo dirFi)
        {
            MyFileInfo my_fi_ret = null;
            MyLinkedList<MyFileInfo> mark = dirFi.getList;

            my_fi_ret = getFileInfoForDir(indent, path_name, mark);
            return my_fi_ret;
        }
        public static MyFileInfo myFS_DirExists(string indent, string path_name, MyLinkedList<MyFileInfo> list)
        {
            MyFileInfo my_fi_ret = null;

            my_fi_ret = getFileInfoForDir(indent, path_name, list);
            return my_fi_ret;
        }
        /// <summary>
        /// Checks the five MyDocs directories (root, user, PDFs, PNGs, demo). Each missing one is
        /// logged first, so one call reports every gap, not just the first.
        /// </summary>
        public static bool myFS_MyDocs_DirExists(string indent)
        {
            string p0 = kTMA_MyDocs_Path__TMA_Demo;
            string path = kTMA_MyDocs_Path;
            if (!Directory.Exists(path))
            {
                MyDebug.DPrint_Output(Global.sprintf("{0}   Does not exist:  '{1}'", indent, path));
            }
            path = kTMA_MyDocs_Path_User;
            if (!Directory.Exists(path))
            {
                MyDebug.DPrint_Output(Global.sprintf("{0}   Does not exist:  '{1}'", indent, path));
            }
            path = kTMA_MyDocs_Path__PDFs;
            if (!Directory.Exists(path))
            {
                MyDebug.DPrint_Output(Global.sprintf("{0}   Does not exist:  '{1}'", indent, path));
            }
            path = kTMA_MyDocs_Path__Pngs;
            if (!Directory.Exists(path))
            {
                MyDebug.DPrint_Output(Global.sprintf("{0}   Does not exist:  '{1}'", indent, path));
            }
            path = kTMA_MyDocs_Path__TMA_Demo;
            if (!Directory.Exists(path))
            {
                MyDebug.DPrint_Output(Global.sprintf("{0}   Does not exist:  '{1}'", indent, path));
            }

            // The result is true only if all five directories exist. The first missing one makes
            // it return false.
            if (!Directory.Exists(kTMA_MyDocs_Path)) { return false; }
            if (!Directory.Exists(kTMA_MyDocs_Path_User)) { return false; }
            if (!Directory.Exists(kTMA_MyDocs_Path__PDFs)) { return false; }
            if (!Directory.Exists(kTMA_MyDocs_Path__Pngs)) { return false; }
            if (!Directory.Exists(kTMA_MyDocs_Path__TMA_Demo)) { return false; }

            return true;
        }
        /// <summary>
        /// Prints a directory tree to the debug output depth first, listing subdirectories (each
        /// followed by its own contents) before the files at the same level, with three more spaces
        /// of indent per level. An exception, such as an access error, is printed at the level
        /// where it happened, and the rest of that level is skipped.
        /// </summary>
        public static void DumpFullPath_recur(string indent, string path)
        {
            try
            {
                string[] dirs = Directory.GetDirectories(path);
                if (APP.isValid(dirs))
                {
                    foreach (string d in dirs)
                    {
                        MyDebug.DPrint_Output(Global.sprintf("{0} Dir: {1}", indent, d));
                        DumpFullPath_recur(indent + "   ", d);
                    }
                }
                string[] files = Directory.GetFiles(path);
                if (APP.isValid(files))
                {
                    foreach (string f in files)
                    {
                        MyDebug.DPrint_Output(Global.sprintf("{0} ---- {1}", indent, f));
                    }
                }
            }
            catch (Exception ex)
            {
                MyDebug.DPrint_Output(Global.sprintf("{0} ---- {1}", indent, ex.Message));
            }
        }
        /// <summary>
        /// With the default empty dir_name, only the top cloud-files directory is checked.
        /// Otherwise the name is combined under it. For example, "Docs" checks the top path plus
        /// "Docs".
        /// </summary>
        public static bool TMACldFiles_PathExists(string indent, string dir_name = "")
        {
            bool bcloudFiles_PathExists = false;
            string path = kTMA_CloudFiles_Dir_Path;
            if (dir_name != "")
            {
                path = Path.Combine(path, dir_name);
            }
            MyDebug.DPrint(Global.sprintf("{0} AppData_DirExists check path: '{1}'", indent, path));
            bcloudFiles_PathExists = Directory.Exists(path);
            return bcloudFiles_PathExists;
        }
        public static bool isValidFileName(string name)
        {
            bool ret = false;
            ret = Dynamics.IsValidFilename(name);

            return ret;
        }

        /// <summary>
        /// The out path is filled in even when the directory does not exist, so callers can create
        /// it at that location.
        /// </summary>
        public static bool fs_UsersDirExists(string user, out string path)
        {
            path = getAppData_UsersDir(user);
            return Directory.Exists(path);
        }
        public static bool fs_Users_Versions_DirExists(string user, out string path)
        {
            path = getAppData_Users_Versions_Dir(user);
            return Directory.Exists(path);
        }
        /// <summary>
        /// Returns false without touching the disk when no one is signed in. Otherwise it checks
        /// the directory of the current login's user name.
        /// </summary>
        public static bool fs_UsersDirExists(string indent)
        {
            string path = "";
            if (MyCntx.isSignedIn())
            {
                path = MyFileSystem.getAppData_UsersDir(MyCntx.Current_Login.UserName);
                MyDebug.DPrint(Global.sprintf("{0}check path exists: {1}", indent, path));
                return Directory.Exists(path);
            }
            return false;
        }
        /// <summary>
        /// Treats the local TMA directory as present when readCompressedFile succeeds on its path.
        /// The content read is thrown away.
        /// </summary>
        public static bool phys_LocalDirExits(string indent)
        {
            string localPath = myFS_TMA_DirFullPath();
            string sVersionFile;

            if (!readCompressedFile(indent, localPath, out sVersionFile))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Removes a known entry: fi is marked deleted with a fresh UTC Modified stamp, the first
        /// matching sibling is taken out of the parent's list, and then phys_DeleteFile runs.
        /// Returns true only if a list entry was found and removed.
        /// </summary>
        public static bool myFS_DeleteFile(string indent, MyFileInfo fi, bool FromRename = false)
        {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}", indent, fi.ToString()));
            bool ret = false;
            //  This routine removes a known file
            //  deletes the remote file, and the local file and removes from app data
            fi.isDeleted = true;
            // These flags are set on fi even when it has no parent, in which case nothing else
            // happens.
            fi.Modified = DateTime.UtcNow;

            string fileName = fi.FileName;
            //  check to see if fi is in the list, if so, remove it
            MyFileInfo parentDir = fi.parent;
            if (parentDir != null)
            {
                MyLinkedList<TMA_Cloud.MyFileInfo> list = parentDir.getList;
                // The loop walks an array snapshot, so list.Remove does not disturb the
                // enumeration. The break stops after the first match, so any duplicates stay in
                // the list.
                MyFileInfo[] items = list.ToArray();
                if (APP.isValid(items))
                {
                    foreach (MyFileInfo item in items)
                    {
                        bool bremove = false;
                        // During a rename the sibling is matched by FileName. Otherwise it is
                        // matched by FileID.
                        if (FromRename)
                        {
                            if (item.FileName.Equals(fileName))
                            {
                                bremove = true;
                            }
                        }
                        else
                        {
                            if (item.FileID == fi.FileID)
                            {
                                bremove = true;
                            }
                        }
                        if (bremove)
                        {
                            MyDebug.DPrint(Global.sprintf("{0}found file in directory, remove from the list {1}", indent, fileName));
                            list.Remove(item);
                            ret = true;
                            break;
                        }
                    }
                }
                bool applyToCloud = true;
                // MyDocs entries are deleted only on the device. Every other entry also has the
                // delete applied in the cloud.
                if (fi.isMyDocsFile)
                {
                    applyToCloud = false;
                }
                phys_DeleteFile(indent, fi, applyToCloud);
            }
            return ret;
        }
        /// <summary>
        /// The children are processed before the node itself, so a MyDocs directory is empty when
        /// it is deleted. The return value is always false regardless of what DeleteLocalFile
        /// reports.
        /// </summary>
        public static bool myFS_MarkDeleted_recur(string indent, MyFileInfo fi)
        {
            bool ret = false;
            if (fi.isDirectory)
            {
                foreach (MyFileInfo item in fi.getList)
                {
                    myFS_MarkDeleted_recur(indent + "    ", item);
                }
            }
            DeleteLocalFile(indent, fi);
            return ret;
        }

        /// <summary>
        /// Works in the reverse order from myFS_MarkDeleted_recur: a node is undeleted before its
        /// children, so a directory is restored before its contents. The return value is always
        /// false.
        /// </summary>
        public static bool myFS_MarkUndeleted_recur(string indent, MyFileInfo fi)
        {
            bool ret = false;
            UndeleteLocalFile(indent, fi);
            if (fi.isDirectory)
            {
                foreach (MyFileInfo item in fi.getList)
                {
                    myFS_MarkUndeleted_recur(indent + "    ", item);
                }
            }
            return ret;
        }

        /// <summary>
        /// Renames a directory only if no sibling directory already has newName. It then rewrites
        /// its stored attributes with empty content, renames it in the cloud unless it is a MyDocs
        /// entry, and queues a full reload of the file info. Returns false only when an exception
        /// is caught.
        /// </summary>
        public static bool RenameLocalDir(string indent, MyFileInfo dirFi, string newName)
        {
            bool ret = true;
            try
            {
                MyDebug.DPrint(Global.sprintf("{0}Rename: {1} to {2}", indent, dirFi.FileName, newName));
                MyFileInfo fi_exists = myFS_DirExists(indent, newName, dirFi.parent);
                if (fi_exists == null)
                {
                    dirFi.FileName = newName;
                    // Directories carry no content, so an empty string is passed as the xml body.
                    PutLocalFile(indent, dirFi, "");
                    if (!dirFi.isMyDocsFile)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}call xCloud.RenameCloudFile", indent, dirFi.FileName, newName));
                        string err_msg;
                        xCloud.RenameCloudFile(indent, dirFi, out err_msg);
                    }
                    APP.addMyToDo(indent, APP.eToDo.eReload_FileInfo_all);
                }
            }
            catch (Exception ex)
            {
                Global.DumpException_no_Assert(ex);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Renames a file in four steps: read its content, remove the old entry, add a renamed copy
        /// in sorted position, and write that copy with the same content. A non-MyDocs file is then
        /// renamed in the cloud, and a full reload is queued. Nothing happens if a sibling already
        /// has newName.
        /// </summary>
        public static bool RenameLocalFile(string indent, MyFileInfo fi, string newName)
        {
            bool ret = true;
            try
            {
                MyDebug.DPrint(Global.sprintf("{0}Rename: {1} to {2}", indent, fi.FileName, newName));
                bool bexist = myFS_FileExists(indent, newName, fi.parent);
                if (!bexist)
                {
                    // a cloud file not yet kept on this device is read from the cloud
                    string localFilePath = GetLocalFile(indent, fi) ?? (fi.isMyDocsFile ? null : xCloud.GetCloudFile(indent, fi));
                    APP.isValid(localFilePath);
                    //  localFile already exist, read it into memory and write it to new file
                    string xml;
                    // The content must be read before myFS_DeleteFile runs, because that call
                    // passes fi on to phys_DeleteFile.
                    if (xCloud.decodeFileAttributes(indent, localFilePath, out xml) == null)
                    {
                        MyDebug.DPrint_eyeCatcher(Global.sprintf("{0} invalid file_xml: '{1}'", indent, localFilePath));
                        return false;
                    }

                    MyFileInfo newFI = fi.createInfoCopy();
                    MyFileInfo parentDir = fi.parent;

                    bool bFromRename = true;
                    // FromRename makes myFS_DeleteFile match the old entry by FileName, not by
                    // FileID.
                    myFS_DeleteFile(indent, fi, bFromRename);
                    fi = null;
                    newFI.FileName = newName;
                    if (parentDir != null)
                    {
                        // The copy is inserted into the parent's list through AddSortByString, so
                        // the list keeps its order without a full re-sort.
                        parentDir.AddSortByString(indent, newFI);
                    }
                    PutLocalFile(indent, newFI, xml);

                    if (!newFI.isMyDocsFile)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}call xCloud.RenameCloudFile", indent, newFI.FileName, newName));
                        string err_msg;
                        xCloud.RenameCloudFile(indent, newFI, out err_msg);
                    }
                    APP.addMyToDo(indent, APP.eToDo.eReload_FileInfo_all);
                }
            }
            catch (Exception ex)
            {
                Global.DumpException_no_Assert(ex);
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Gives a file a new ID and name. Its current content xml is read using fi's existing
        /// attributes, then fi is updated and PutLocalFile writes that same content back. If the
        /// content cannot be decoded, fi is left unchanged and false is returned.
        /// </summary>
        public static bool ChangeLocalFileID(string indent, MyFileInfo fi, Guid newID, string filename)
        {
            bool ret = true;
            try
            {
                MyDebug.DPrint(Global.sprintf("{0}Rename: {1} to {2}", indent, fi.FileID, newID));
                string localFilePath = GetLocalFile(indent, fi);
                //  localFile already exist, read it into memory and write it to new file
                string xml;
                if (xCloud.decodeFileAttributes(indent, localFilePath, out xml) == null)
                {
                    MyDebug.DPrint_eyeCatcher(Global.sprintf("{0} invalid file_xml: '{1}'", indent, localFilePath));
                    return false;
                }

                fi.FileID = newID;
                fi.FileName = filename;
                PutLocalFile(indent, fi, xml);
            }
            catch (Exception ex)
            {
                Global.DumpException_no_Assert(ex);
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Moves a file to another parent directory by ID only. It reads the content, sets
        /// parent_DirID and rewrites the file. The in-memory parent link and the parent's child
        /// lists are not touched here.
        /// </summary>
        public static bool ChangeLocalDirID(string indent, MyFileInfo fi, Guid newDirID)
        {
            bool ret = true;
            try
            {
                MyDebug.DPrint(Global.sprintf("{0}Rename: {1} to {2}", indent, fi.parent_DirID, newDirID));
                string localFilePath = GetLocalFile(indent, fi);
                //  localFile already exist, read it into memory and write it to new file
                string xml;
                if (xCloud.decodeFileAttributes(indent, localFilePath, out xml) == null)
                {
                    MyDebug.DPrint_eyeCatcher(Global.sprintf("{0} invalid file_xml: '{1}'", indent, localFilePath));
                    return false;
                }

                fi.parent_DirID = newDirID;
                PutLocalFile(indent, fi, xml);
            }
            catch (Exception ex)
            {
                Global.DumpException_no_Assert(ex);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// The reverse of the soft delete in DeleteLocalFile: isDeleted is cleared and Modified is
        /// set to the current UTC time, so the change carries a newer timestamp. The existing
        /// content is rewritten unchanged.
        /// </summary>
        public static bool UndeleteLocalFile(string indent, MyFileInfo fi)
        {
            bool ret = true;
            try
            {
                MyDebug.DPrint(Global.sprintf("{0}Undelete: {1}", indent, fi.FileID));
                string localFilePath = GetLocalFile(indent, fi);
                //  localFile already exist, read it into memory and write it to new file
                string xml;
                if (xCloud.decodeFileAttributes(indent, localFilePath, out xml) == null)
                {
                    MyDebug.DPrint_eyeCatcher(Global.sprintf("{0} invalid file_xml: '{1}'", indent, localFilePath));
                    return false;
                }

                fi.isDeleted = false;
                fi.Modified = DateTime.UtcNow;
                PutLocalFile(indent, fi, xml);
            }
            catch (Exception ex)
            {
                Global.DumpException_no_Assert(ex);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Deletion works in one of two ways. MyDocs entries are removed from disk for real, and a
        /// directory must already be empty, or Directory.Delete throws and the method returns
        /// false. Every other entry is only flagged isDeleted with a new UTC Modified time, and its
        /// content is rewritten, so it can later be undeleted.
        /// </summary>
        public static bool DeleteLocalFile(string indent, MyFileInfo fi)
        {
            bool ret = true;
            try
            {
                if (fi.isMyDocsFile)
                {
                    //  Delete the local file
                    MyDebug.DPrint_whereFrom(Global.sprintf("{0}Delete: {1}", indent, fi.PathName));
                    if (fi.isDirectory)
                    {
                        Directory.Delete(fi.PathName);
                    }
                    else
                    {
                        File.Delete(fi.PathName);
                    }
                }
                else
                {
                    //  Mark it as deleted
                    MyDebug.DPrint_whereFrom(Global.sprintf("{0}Delete: {1}", indent, fi.FileName));

                    string localFilePath = GetLocalFile(indent, fi);

                    string xml;
                    if (xCloud.decodeFileAttributes(indent, localFilePath, out xml) == null)
                    {
                        MyDebug.DPrint_eyeCatcher(Global.sprintf("{0} invalid file_xml: '{1}'", indent, localFilePath));
                        return false;
                    }

                    fi.isDeleted = true;
                    fi.Modified = DateTime.UtcNow;

                    PutLocalFile(indent, fi, xml);
                }
            }
            catch (Exception ex)
            {
                Global.DumpException_no_Assert(ex);
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// The sort helpers below share one pattern: copy the child list to an array, clear the
        /// list, then add each entry back through an inserting add that places it in order.
        /// </summary>
        private static void SortByID(string indent, MyFileInfo fi)
        {
            MyFileInfo[] items = fi.getList.ToArray();
            fi.Clear(indent);
            if (items != null)
            {
                for (int inx = 0; inx < items.Length; inx++)
                {
                    fi.AddSortByID(indent, items[inx]);
                }
            }
        }
        /// <summary>
        /// Sorts only the direct children of a directory. A non-directory is left as it is.
        /// </summary>
        public static void SortByName(string indent, MyFileInfo fi)
        {
            if (fi.isDirectory)
            {
                MyFileInfo[] items = fi.getList.ToArray();
                fi.Clear(indent);
                if (items != null)
                {
                    for (int inx = 0; inx < items.Length; inx++)
                    {
                        fi.AddSortByName(indent, items[inx], 0);
                    }
                }
            }
        }
        /// <summary>
        /// Like SortByName, but it also sorts every child that has children of its own. A child is
        /// added back only when both it and fi have a valid FileName. Otherwise both are logged,
        /// and that child is not restored to the cleared list.
        /// </summary>
        public static void SortByName_recur(string indent, MyFileInfo fi)
        {
            if (fi.isDirectory)
            {
                MyFileInfo[] items = fi.getList.ToArray();
                fi.Clear(indent);
                if (items != null)
                {
                    for (int inx = 0; inx < items.Length; inx++)
                    {
                        MyFileInfo item = items[inx];
                        if (APP.isValid(item.FileName) && APP.isValid(fi.FileName))
                        {
                            fi.AddSortByName(indent, item, 0);

                            if (item.Count > 0)
                            {
                                SortByName_recur(indent + "    ", item);
                            }
                        }
                        else
                        {
                            MyDebug.DPrint_whereFrom(Global.sprintf("{0} Filename null:  {1}", indent, item.ToString()));
                            MyDebug.DPrint_whereFrom(Global.sprintf("{0} Filename null:  {1}", indent, fi.ToString()));

                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the whole tree in file-picker order. Then, only at the root directory, every
        /// isTMALib entry is moved to the end of the list, and every isUserTop entry not already
        /// first in the snapshot is moved to index 0.
        /// </summary>
        public static void SortByString(string indent, MyFileInfo fi)
        {
            SortByString_recur(indent, fi, true);
            if (fi.isDirectory && APP.isValid(fi.FileName) && fi.FileName.Equals(SysConst.kRoot_dirName) && (fi.fi_list.Count > 0))
            {
                // The loop walks an array snapshot, while the live list is reordered by Remove and
                // Add or InsertAt.
                MyForEach<MyFileInfo> msort = new MyForEach<MyFileInfo>(fi.fi_list.ToArray(), false);
                while (msort.inRange)
                {
                    MyFileInfo itm = msort.current;
                    if (itm.isTMALib)
                    {
                        fi.fi_list.Remove(itm);
                        fi.fi_list.Add(itm);
                    }
                    if (itm.isUserTop && msort.currentIdx != 0)
                    {
                        fi.fi_list.Remove(itm);
                        fi.fi_list.InsertAt(itm, 0);
                    }
                    msort.next();
                }
            }
        }
        /// <summary>
        /// Each child is re-inserted through AddSortForFilePicker from position 0 with grouping
        /// allowed. Children that have children of their own are re-sorted recursively. The top
        /// flag is not read.
        /// </summary>
        public static void SortByString_recur(string indent, MyFileInfo fi, bool top = false)
        {
            MyFileInfo[] items = fi.getList.ToArray();
            fi.Clear(indent);
            if (items != null)
            {
                for (int inx = 0; inx < items.Length; inx++)
                {
                    MyFileInfo item = items[inx];
                    int startPos = 0;
                    bool grp_it_may_be = true;
                    fi.AddSortForFilePicker(indent, item, startPos, grp_it_may_be);

                    if (item.Count > 0)
                    {
                        SortByString_recur(indent + "    ", item);
                    }
                }
            }
        }
        public static void setGroup_all(string indent, MyFileInfo fi)
        {
            setGroup_recur(indent, fi, true);
        }
        /// <summary>
        /// Copies fi's myGroup down to all descendants, recursing only into directories that have
        /// children. fi's own group is not changed.
        /// </summary>
        public static void setGroup_recur(string indent, MyFileInfo fi, bool top = false)
        {
            MyFileInfo[] items = fi.getList.ToArray();
            if (items != null)
            {
                for (int inx = 0; inx < items.Length; inx++)
                {
                    MyFileInfo item = items[inx];
                    item.myGroup = fi.myGroup;
                    if (item.isDirectory && (item.Count > 0))
                    {
                        setGroup_recur(indent + "    ", item);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the check mark on fi and every node below it, then clears the picker form's
        /// header help message.
        /// </summary>
        public static void ClearMarked_FI_all(string indent, MyFileInfo fi)
        {
            MyDebug.DPrint(Global.sprintf("{0} clearing all check marks",
                indent));
            ClearMarked_FileInfo_recur(indent, fi, true);
            MyForms.Form_Picker.clrHeaderHelpMessage(indent);
        }
        public static void ClearMarked_FileInfo_recur(string indent, MyFileInfo fi, bool top = false)
        {
            // The node is unmarked before its children. Leaves recurse too, and stop on their
            // empty lists.
            fi.isMarked = false;
            {
                MyForEach<MyFileInfo> itms = new MyForEach<MyFileInfo>(fi.getList.ToArray(), false);
                while (itms.inRange)
                {
                    MyFileInfo item = itms.current;
                    ClearMarked_FileInfo_recur(indent, item);
                    itms.next();
                }
            }
        }
        public static void SortByFileName_DirsFirst(string indent, MyFileInfo fi)
        {
            SortByFileName_DirsFirst_recur(indent, fi, true);
        }
        /// <summary>
        /// Two passes keep directories ahead of files. Pass one inserts each directory from
        /// position 0 and counts them in dirStart. Pass two inserts each file from dirStart onward.
        /// For example, 2 directories and 3 files give dirStart = 2, so every file lands after
        /// index 1. Only directories are recursed into.
        /// </summary>
        public static void SortByFileName_DirsFirst_recur(string indent, MyFileInfo fi, bool top = false)
        {
            MyFileInfo[] items = fi.getList.ToArray();
            fi.Clear(indent);
            if (items != null)
            {
                int dirStart = 0;
                for (int inx = 0; inx < items.Length; inx++)
                {
                    MyFileInfo item = items[inx];
                    if (item.isDirectory)
                    {
                        int startPos = 0;
                        bool grp_it_may_be = true;
                        fi.AddSortForFilePicker(indent, item, startPos, grp_it_may_be);
                        dirStart++;
                        if (item.Count > 0)
                        {
                            SortByFileName_DirsFirst_recur(indent + "    ", item);
                        }
                    }
                }
                for (int inx = 0; inx < items.Length; inx++)
                {
                    MyFileInfo item = items[inx];
                    if (!item.isDirectory)
                    {
                        bool grp_it_may_be = true;
                        fi.AddSortForFilePicker(indent, item, dirStart, grp_it_may_be);
                    }
                }
            }
        }
        public static void SortByFileName(string indent, MyFileInfo fi)
        {
            SortByFileName_recur(indent, fi, true);
        }
        /// <summary>
        /// Re-inserts each child through AddSortByName_Dir from position 0, and re-sorts the
        /// children of any directory that has children.
        /// </summary>
        public static void SortByFileName_recur(string indent, MyFileInfo fi, bool top = false)
        {
            MyFileInfo[] items = fi.getList.ToArray();
            fi.Clear(indent);
            if (items != null)
            {
                for (int inx = 0; inx < items.Length; inx++)
                {
                    MyFileInfo item = items[inx];
                    int startPos = 0;
                    fi.AddSortByName_Dir(indent, item, startPos);

                    if (item.isDirectory && (item.Count > 0))
                    {
                        SortByFileName_recur(indent + "    ", item);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the cloud list of deleted entries as XML. If it is non-empty and its root
        /// element has attributes, cloudFS_dt is set to their modified time and myDeletedFileInfo
        /// is cleared and refilled from the XML. The return value only reflects whether the fetch
        /// succeeded, so a parse that yields nothing still returns true.
        /// </summary>
        public static bool getDeletedFilesDirs(string indent, bool localOnly, ref DateTime cloudFS_dt, ref string err_msg)
        {
            string info = "";
            bool ret = xCloud.Get_FileListDeleted_xml(indent, out info, out err_msg);
            // An empty reply leaves myDeletedFileInfo and cloudFS_dt untouched.
            if (ret && (info != ""))
            {
                XmlElement xmlElem;
                bool elem_exists;
                xmlElem = TMA_Cloud.CloudML.Get_XmlDocElement(indent, info, out elem_exists);
                if (xmlElem != null)
                {
                    User_id? sufix = null;
                    TMA_Cloud.FS_Attribute fs_attrib = TMA_Cloud.FS_Attribute.GetAttribs(indent, xmlElem, sufix, false);
                    if (fs_attrib != null)
                    {
                        cloudFS_dt = fs_attrib.modified;
                        myDeletedFileInfo.Clear(indent);
                        // eSortOrder.none keeps the entries in the order they appear in the XML.
                        TMA_Cloud.MyFileInfo.ParseUserFileSys(indent + "deletedFiles: ",
                            TMA_Cloud.eFileLoc.cloud_my, info, myDeletedFileInfo, null, false, MyFilePicker.eSortOrder.none);
                        DumpNestedFileList(indent + "deletedFiles: ", myDeletedFileInfo.getList);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Same flow as getDeletedFilesDirs, but it fills myRecycledInfo and reports no timestamp.
        /// On an empty reply or a failed fetch, the previous recycled list is kept.
        /// </summary>
        public static bool getRecycledFilesDirs(string indent, ref string err_msg)
        {
            string info = "";
            bool ret = xCloud.Get_FileListRecycled_xml(indent, out info, out err_msg);
            if (ret && (info != ""))
            {
                XmlElement xmlElem;
                bool elem_exists;
                xmlElem = TMA_Cloud.CloudML.Get_XmlDocElement(indent, info, out elem_exists);
                if (xmlElem != null)
                {
                    User_id? sufix = null;
                    TMA_Cloud.FS_Attribute fs_attrib = TMA_Cloud.FS_Attribute.GetAttribs(indent, xmlElem, sufix, false);
                    if (fs_attrib != null)
                    {
                        myRecycledInfo.Clear(indent);
                        TMA_Cloud.MyFileInfo.ParseUserFileSys(indent + "deletedFiles: ",
                            TMA_Cloud.eFileLoc.cloud_my, info, myRecycledInfo, null, false, MyFilePicker.eSortOrder.none);
                        DumpNestedFileList(indent + "deletedFiles: ", myRecycledInfo.getList);

                    }
                }
            }
            return ret;
        }
    }
}
