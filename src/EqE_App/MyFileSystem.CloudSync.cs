/*
 * Synchronizes the signed-in user's local file tree with the cloud copy. syncWithCloudFS_dir
 * fetches the cloud listing as XML and reads its root modified time. It then removes local files
 * whose FileID appears in myDeletedFileInfo, parses the listing into a parallel tree under a
 * synthetic "CloudRoot" node and aligns the two root IDs with handleTopLevelRootDir. Last, it
 * matches directories and syncs files recursively from the two root directories. In local-only
 * mode it only sorts and locates the local root, and APP.Sync_Cloud_Cntr is incremented as each
 * stage is passed. Helpers find names not yet used in a directory by appending "(n)" and remove an
 * entry by name anywhere in a tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using DebugStuff;
using TMA_Cloud;

namespace EqE_App
{
    //--------------------------------------------------------------



    public static partial class MyFileSystem
    {

        /// <summary>
        /// Returns false at once when not signed in or when the cloud XML has no FS attributes, and
        /// returns false when MatchDirs_top or SyncFiles_recur fails. A failed or empty cloud fetch
        /// does not end the call: listAsString stays empty, so control falls through to the
        /// local-only branch, which can still return true.
        /// </summary>
        public static bool syncWithCloudFS_dir(string indent, bool localOnly, MyFileInfo rootFI_ToSync)
        {
            bool retBool = false;
            indent += "SyncCld: ";

            // Incremented before the sign-in check, so calls that return immediately are counted
            // too.
            APP.Sync_Cloud_Cntr++;

            if (!MyCntx.isSignedIn())
            {   // if not signed in just return false and don't even print messages
                return retBool; // cloud is not signed on, no sync would be accurate
            }


            if (APP.Debug_fileSync)
                MyDebug.DPrint_whereFrom(Global.sprintf("{0} doing sync of local/cloud dirs with debug on", indent));
            else
                MyDebug.DPrint_whereFrom(Global.sprintf("{0} doing sync of local/cloud dirs with debug off", indent));


            DateTime cloudRootMod = DateTime.MinValue;
            DateTime localRootMod = DateTime.MinValue;
            // Stays empty unless the listing was fetched, non-empty, parsed and carried
            // attributes; that emptiness is what selects the local-only branch below.
            string listAsString = "";

            if (!localOnly)
            {
                string cloudRootsAsString;
                bool connectionOK;
                string errString;
                // retBool first holds the fetch result and is overwritten only on the success
                // paths further down.
                retBool = xCloud.GetCloud_FileList_xml(indent, out cloudRootsAsString, out connectionOK, out errString);

                if (!retBool)
                {
                    MyDebug.DPrint(Global.sprintf("{0}Not connected, nothing to sync: {1}", indent, errString));
                }
                else
                {
                    if (APP.Debug_fileSync)
                        MyDebug.DPrint(Global.sprintf("{0}MyFileSystem.myRootList: {1}", indent, cloudRootsAsString), MyDebug.kNoTrim);


                    if (cloudRootsAsString != "")
                    {

                        bool getsAttrsOK;
                        XmlElement xmlDocElement = CloudML.Get_XmlDocElement(indent, cloudRootsAsString, out getsAttrsOK);
                        // A null element leaves listAsString empty without returning, so the run
                        // continues as local-only.
                        if (xmlDocElement != null)
                        {
                            FS_Attribute fS_Attribute = FS_Attribute.GetAttribs(indent, xmlDocElement);
                            if (fS_Attribute != null)
                            {
                                cloudRootMod = fS_Attribute.modified;
                                listAsString = cloudRootsAsString;
                            }
                            else
                            {
                                if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}No FS_Attributes ", indent));
                                // This early return skips the deleted-file cleanup, the sorting
                                // and the whole comparison.
                                return false;
                            }
                            if (APP.Debug_fileSync)
                                MyDebug.DPrint(Global.sprintf("{0}MyFileSystem.myRootList: {1}", indent, cloudRootMod.ToLocalTime()));
                        }



                    }
                }

                // Runs for every non-local call, even after a failed fetch, with cloudRootMod
                // possibly still at DateTime.MinValue.
                getDeletedFilesDirs(indent, localOnly, ref cloudRootMod, ref errString);
            }



            APP.Sync_Cloud_Cntr++;
            MyLinkedList<MyFileInfo> fileLists = GetLocalDirLists(indent, false);

            APP.Sync_Cloud_Cntr++;
            // Each local file from the first list is compared by FileID against every deleted
            // entry, so the cost is local count times deleted count; both loops walk arrays taken
            // with ToArray before any DeleteLocalFile call.
            if (APP.isValid(fileLists) && myDeletedFileInfo != null && myDeletedFileInfo.Count > 0)
            {// Remove any local files that have been deleted on the cloud side.
                MyLinkedList<MyFileInfo> localList = fileLists.First().getList;

                if (APP.isValid(localList))
                {
                    MyForEach<MyFileInfo> fileForEach = new MyForEach<MyFileInfo>(localList.ToArray());
                    while (fileForEach.inRange)
                    {
                        MyFileInfo f = fileForEach.current;

                        MyForEach<MyFileInfo> fileInfoForEach = new MyForEach<MyFileInfo>(myDeletedFileInfo.fi_list.ToArray());
                        while (fileInfoForEach.inRange)
                        {
                            MyFileInfo fi = fileInfoForEach.current;
                            if (fi.FileID == f.FileID)
                            {

                                if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Deleted file on cloud, remove the local copy: {1} vs. {2}     {3}",
                                                                        indent, fi.FileName, f.FileName, fi.FileID));
                                DeleteLocalFile(indent, f);
                            }
                            fileInfoForEach.next();
                        }
                        fileForEach.next();
                    }
                }
            }
            // Set before sorting so that this tree's top level is ordered by the user sort order.
            rootFI_ToSync.First.topLevelSort = MyFilePicker.eSortOrder.Sort_User; // make sure new files are always sorted this way.
            SortByName_recur(indent, rootFI_ToSync);
            APP.Sync_Cloud_Cntr++;



            if (!localOnly && listAsString != "")
            {
                if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}have both, walk lists and compare: {1}", indent, cloudRootMod.ToLocalTime()));

                // The name "CloudRoot" must match the name that handleTopLevelRootDir checks for,
                // or that method will not find the cloud root.
                MyFileInfo cloudRootsParent = MyFileInfo.createInfoForDir("CloudRoot");
                MyLinkedList<MyFileInfo> childList = cloudRootsParent.getList;

                // Fills cloudRootsParent with the cloud tree, marked as cloud_my and left unsorted
                // so that the explicit sort below decides the order.
                MyFileInfo.ParseUserFileSys(indent + "cld: ", eFileLoc.cloud_my, listAsString, cloudRootsParent, null, false, MyFilePicker.eSortOrder.none);

                DumpNestedFileList(indent + " Files fromA  cld: ", cloudRootsParent);
                APP.Sync_Cloud_Cntr++;



                if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}First compare and update the directories to make them match: *****************************************************************************", indent));
                if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}First compare and update the directories to make them match: *****************************************************************************", indent));
                if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}First compare and update the directories to make them match: *****************************************************************************", indent));

                APP.Sync_Cloud_Cntr++;
                // Both trees are sorted by name before comparison so that the matching steps see
                // their children in the same order.
                SortByName_recur(indent + "loc: ", rootFI_ToSync);
                APP.Sync_Cloud_Cntr++;
                SortByName_recur(indent + "cld: ", cloudRootsParent);
                APP.Sync_Cloud_Cntr++;
                DumpNestedFileList((indent + "loc: "), rootFI_ToSync);
                APP.Sync_Cloud_Cntr++;
                DumpNestedFileList((indent + "cld: "), cloudRootsParent);
                APP.Sync_Cloud_Cntr++;

                // Runs before MatchDirs_top so that the local root and its direct children already
                // carry the cloud root's FileID when the directories are compared.
                handleTopLevelRootDir(indent, rootFI_ToSync, cloudRootsParent);
                APP.Sync_Cloud_Cntr++;
                if (!MatchDirs_top(indent + "MatchDirs: ", rootFI_ToSync, cloudRootsParent))
                {
                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}MatchDirs_top failed, likely cloud disconnected", indent));
                    return false;
                }

                if (APP.Debug_fileSync) DumpNestedFileList((indent + "after-matchDirs:  loc: "), rootFI_ToSync);
                if (APP.Debug_fileSync) DumpNestedFileList((indent + "after-matchDirs:  cld: "), cloudRootsParent);

                if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, now remove deleted files/dirs", indent));
                if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, now remove deleted files/dirs", indent));
                if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, now remove deleted files/dirs", indent));




                if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, now check the times to sync them: ************************************************************************************** ", indent));
                if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, now check the times to sync them: ************************************************************************************** ", indent));
                if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, now check the times to sync them: ************************************************************************************** ", indent));

                APP.Sync_Cloud_Cntr++;

                // The root directory is taken as the first child whose parent_DirID is Guid.Empty;
                // if none exists, file sync is skipped.
                MyFileInfo rootDirLoc = null;
                foreach (MyFileInfo fi in rootFI_ToSync.fi_list)
                {
                    if (fi.isDirectory && fi.parent_DirID == Guid.Empty)
                    {
                        rootDirLoc = fi;
                        break;
                    }
                }


                MyFileInfo cld_FI = null;
                foreach (MyFileInfo fi in cloudRootsParent.fi_list)
                {
                    if (fi.isDirectory && fi.parent_DirID == Guid.Empty)
                    {
                        cld_FI = fi;
                        break;
                    }
                }

                if (cld_FI != null && rootDirLoc != null)
                {
                    APP.Sync_Cloud_Cntr++;
                    // Starts the file-by-file sync at the two root directories, with no parent
                    // passed in.
                    if (!SyncFiles_recur(indent, rootDirLoc, cld_FI, null))
                    {
                        if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}SycnFiles_recur failed, likely cloud disconnected", indent));
                        // Only this failure shows the user a message box; a MatchDirs_top failure
                        // returns false silently.
                        APP.SendMsgBox_OK(indent, "Unable to Sync A.3", "Please check", "internet connection.", MyForms.MyFormType.myDoNothing_OK);
                        return false;
                    }

                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, completed: ************************************************************************************** ", indent));
                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, completed: ************************************************************************************** ", indent));
                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, completed: ************************************************************************************** ", indent));
                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, completed: ************************************************************************************** ", indent));
                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, completed: ************************************************************************************** ", indent));
                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, completed: ************************************************************************************** ", indent));
                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, completed: ************************************************************************************** ", indent));
                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, completed: ************************************************************************************** ", indent));
                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, completed: ************************************************************************************** ", indent));
                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Dirs match, completed: ************************************************************************************** ", indent));

                    // After the sync the local tree is re-sorted by string and dumped; the dump
                    // takes the child list and not the node.
                    SortByString(indent, rootFI_ToSync);
                    DumpNestedFileList((indent + "loc 3: "), rootFI_ToSync.getList);


                    retBool = true;
                }
                else
                {
                    // On this path retBool still holds the successful fetch result, so the method
                    // returns true.
                    MyDebug.DPrint(Global.sprintf("{0}Could not find owner's list: ************************************************************************************** ", indent));
                }
            }
            else
            {
                // This branch handles localOnly calls and also non-local calls whose cloud listing
                // was missing, empty or unparsed. Example: the fetch succeeds but returns "", so
                // retBool is already true before the root search.
                if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}have local only: {1}", indent, localRootMod.ToLocalTime()));

                // The local tree is sorted here only when file-sync debugging is on.
                if (APP.Debug_fileSync) SortByName_recur(indent + "loc: ", rootFI_ToSync);
                if (APP.Debug_fileSync) DumpNestedFileList((indent + "loc: "), rootFI_ToSync);

                MyFileInfo rootDirLoc = null;
                foreach (MyFileInfo fi in rootFI_ToSync.fi_list)
                {
                    if (fi.isDirectory && fi.parent_DirID == Guid.Empty)
                    {
                        rootDirLoc = fi;
                        break;
                    }
                }

                if (rootDirLoc != null)
                {
                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Completed: ************************************************************************************** ", indent));
                    SortByString(indent, rootFI_ToSync);
                    DumpNestedFileList((indent + "loc 3: "), rootFI_ToSync.getList);

                    retBool = true;
                }
                else
                {
                    MyDebug.DPrint(Global.sprintf("{0}Could not find owner's list: ************************************************************************************** ", indent));
                }

                // The counter is bumped here only on the local-only path; the cloud path has its
                // own increments above.
                APP.Sync_Cloud_Cntr++;
            }
            return retBool;
        }

        /// <summary>
        /// Depth-first search that removes at most one entry whose FileName equals fileName exactly
        /// (ordinal, case-sensitive). At each level an entry's own name is checked first; a
        /// directory is searched before later siblings, so a nested match in an earlier directory
        /// wins over a later sibling at this level. Returns true once something is removed.
        /// </summary>
        private static bool removeFiForName_recur(string indent, MyFileInfo fi, string fileName)
        {
            if (fi != null && APP.isValid(fi.fi_list))
            {
                MyFileInfo mfi = null;

                MyFileInfo[] array = fi.fi_list.ToArray();
                // The MyFileInfo array is passed as object[] through array covariance so that
                // APP.isValid can check it.
                object[] test = array;
                if (APP.isValid(test))
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        MyFileInfo localFI = array[i];

                        // A match at this level stops the scan; the removal happens after the
                        // loop, from this directory's own fi_list.
                        if(localFI.FileName.Equals(fileName))
                        {
                            mfi = localFI;
                            break;
                        }

                        // A true result from the subtree ends the search immediately, so nothing
                        // further is removed at this level.
                        if (localFI.isDirectory && removeFiForName_recur(indent + "    ", localFI, fileName))
                        {
                            return true;
                        }
                    }

                    if (mfi != null)
                    {
                        fi.fi_list.Remove(mfi);
                        return true;
                    }
                }
            }
            return false;
        }

        #region FUNKY

        /// <summary>
        /// Checks only the direct children of dir, using ordinal string equality; an empty
        /// directory counts as unique.
        /// </summary>
        private static bool isUniqueName(string indent, MyFileInfo dir, string newFilename)
        {
            MyDebug.DoAssert(dir.isDirectory, "must pass in the directory to search for unique-ness");

            bool isUniqueName = true;

            if (dir.Count == 0)
            {
                isUniqueName = true;
            }
            else
            {
                for (int i = 0; i < dir.Count; i++)
                {
                    string currentName = dir.AtIndex(i).FileName;
                    // Printed on every comparison, whether or not sync debugging is on, so large
                    // directories produce one line per child.
                    MyDebug.DPrint(Global.sprintf("{0}  {1}  vs. {2}", indent, newFilename, dir.fi_list.AtIndex(i).FileName));
                    if (currentName == newFilename)
                    {
                        isUniqueName = false;
                        break;
                    }
                }
            }
            return isUniqueName;
        }




        /// <summary>
        /// Acts only when loc is named kRoot_dirName and cld is named "CloudRoot"; the first child
        /// of each is taken as that side's root. If either name differs, the method only logs.
        /// </summary>
        public static void handleTopLevelRootDir(string indent, MyFileInfo loc, MyFileInfo cld)
        {
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0} loc: {1}", indent, loc));
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0} cld: {1}", indent, cld));


            MyFileInfo rootLocFI = null;
            MyFileInfo rootCldFI = null;
            if (loc.FileName.Equals(SysConst.kRoot_dirName))
            {
                rootLocFI = loc.fi_list.First();
            }
            if (cld.FileName.Equals("CloudRoot"))
            {
                rootCldFI = cld.fi_list.First();
            }

            MyFileInfo root_locDir = null;
            MyFileInfo root_cldDir = null;

            root_locDir = rootLocFI;
            root_cldDir = rootCldFI;



            if (root_locDir != null && root_cldDir != null)
            {
                // The re-ID runs when the IDs differ, and also on every call where the local
                // root's name equals the logged-in user name, even if the IDs already match.
                if (root_locDir.FileID != root_cldDir.FileID || root_locDir.FileName == MyCntx.Current_Login.UserName)
                {
                    //this is the root dir. Initially the local root (the user's dir) has a Guid created on the local
                    //machine. The cloud has a root also, created on the cloud.

                    //The first sync needs to have the local guid changed to the cloud guid.
                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}this is the root dir. Initially the local root (i.e. jdoe/) has a Guid created on the local machine. The cloud has a root also, created on the cloud.", indent));
                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}Change the fileID on the local machine to match the cloud's: for {1}    change from {2} to {3}",
                                                                            indent, root_cldDir.FileName, root_locDir.FileID, root_cldDir.FileID));
                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}loc: {1}", indent, root_locDir.FileName));
                    if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cld: {1}", indent, root_cldDir.FileName));



                    // The old ID is saved before the change because the loop below uses it to find
                    // children still pointing at it.
                    Guid guid = root_locDir.FileID;
                    ChangeLocalFileID(indent, root_locDir, root_cldDir.FileID, root_cldDir.FileName);
                    // After the root takes the cloud's ID and name, it is written back locally
                    // with empty content.
                    PutLocalFile(indent, root_locDir, kEmptyContent);

                    // Only direct children whose parent_DirID equals the old root ID are
                    // re-parented; deeper entries point at their own parents, whose IDs do not
                    // change here.
                    for (int i = 0; i < root_locDir.Count; i++)
                    {
                        MyFileInfo fi = root_locDir.AtIndex(i);
                        if (fi.parent_DirID == guid)
                        {
                            ChangeLocalDirID(indent, fi, root_cldDir.FileID);
                        }
                    }




                }
            }

            MyDebug.DPrint(Global.sprintf("{0} done with handleTopLevelRootDir", indent));

        }




        /// <summary>
        /// Appends "(n)" between the base name and postFix until isUniqueName accepts the result.
        /// For example, with "Notes" and ".txt" it tries "Notes.txt", then "Notes(1).txt", then
        /// "Notes(2).txt"; an empty name uses the base "NewFile". The loop exits only by returning
        /// a unique name.
        /// </summary>
        public static string verifyOrCreateUniqueName(string indent, MyFileInfo dir, string newFilename ="", string postFix = "")
        {
            MyDebug.DoAssert(dir.isDirectory, "must pass in the directory to search for unique-ness");

            string testFilename = newFilename;
            string baseFilename = (newFilename != "") ? newFilename : "NewFile";
            string tempStr = "";
            int i = 0;

            bool runTest = true;
            while (runTest)
            {
                runTest = false;
                testFilename = baseFilename + tempStr + postFix;
                if (isUniqueName(indent, dir, testFilename))
                {
                    return testFilename;
                }
                else
                {
                    runTest = true;
                    // The counter is pre-incremented, so the first retry uses "(1)".
                    tempStr = Global.sprintf("({0})", ++i);
                }
            }
            return testFilename;
        }

        #endregion FUNKY


        /// <summary>
        /// Returns the first direct child directory with an empty parent_DirID, or null when there
        /// are no children or no such directory. This is the same rule that syncWithCloudFS_dir
        /// applies inline to find each root.
        /// </summary>
        private static MyFileInfo getUsersDir(string indent, MyFileInfo fileInfo)
        {
            MyFileInfo retFileInfo = null;

            if (fileInfo.Count > 0)
            {
                foreach (MyFileInfo fi in fileInfo.fi_list)
                {
                    if (fi.isDirectory && fi.parent_DirID == Guid.Empty)
                    {
                        retFileInfo = fi;
                        break;
                    }
                }
            }

            return retFileInfo;
        }

    }
}
