using System;
using System.Linq;
using DebugStuff;
using TMA_Cloud;


namespace EqE_App {
    public static partial class MyFileSystem {

        /// <summary>
        /// Almost all of the root entries can be null as the syncrhonization will acquire the root.  The firs tisue is the base folder/dir that we work inside of that is the myRootFileInfo which must be created by the program.  But everything else just needs a name set and then a sync can flesh it all out.
        /// </summary>
        public static MyFileInfo myRootFileInfo = MyFileInfo.createInfoForDir( SysConst.kRoot_dirName);

        public static MyFileInfo myRecycledInfo = MyFileInfo.createInfoForDir( SysConst.kTrash_dirName);
        public static MyFileInfo myDeletedFileInfo = MyFileInfo.createInfoForDir( SysConst.kTrash_dirName); // same as recycled - alayws have a copy of local only.
        public static MyFileInfo myVersionsInfo = MyFileInfo.createInfoForDir( kVersions_dirName);


        /// <summary>
        /// Creates the cloud entry for a local-only file or folder. Files are created with the
        /// initial cloud date so the upload that follows, not the creation, sets the content.
        /// </summary>
        private static bool sync_MissingCld( string indent, MyFileInfo loc, out MyFileInfo new_fi) {

            new_fi = loc.createInfoCopy();
            if (new_fi.isDirectory == false) {
                // With the initial date, a later compare sees the local copy as newer if the
                // content upload fails.
                new_fi.Modified = TMA_Cloud.xCloud.kInitialFileDateTime_0;
            }

            if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}~C.  have local, need cld, call CreateCloudFile : {loc.ToString()}     new_fi: {new_fi.ToString()}");

            if (TMA_Cloud.xCloud.CreateCloudFileOrDir( indent, new_fi, out string actualNewFileName) == false) {
                return false;
            }
            if (new_fi.isDirectory == false) {
                var pathname = MyFileSystem.GetLocalFile( indent, new_fi);
                // A failed content upload is logged but still returns true, so the sync goes on
                // with an empty cloud file.
                if (APP.isValid( pathname) && TMA_Cloud.xCloud.PutCloudFile(indent, new_fi, pathname, out MyForms.MyErrorMsgs put_errors, false) == false) {
                    MyDebug.DPrint( $"{indent}PutCloudFile failed to send the content:  {put_errors}");
                    for (int i = 0; i < 10; i++) {
                        MyDebug.DPrint( $"{indent}PutCloudFile failed to send the content:  {new_fi.ToString()}");
                    }
                }
            }




            if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}cld is null   cld: {loc.ToString()}     new_fi: {new_fi.ToString()}");
            return true;
        }


        /// <summary>
        /// Repoints each child's parent ID at this folder's ID, needed after the folder's ID has
        /// changed.
        /// </summary>
        private static void ModifyParentsIDForDir( string indent, MyFileInfo loc) {
            if (loc.Count == 0) return;

            for( int i = 0; i < loc.Count; i++) {
                loc.AtIndex( i).parent_DirID = loc.FileID;
            }
        }



        /// <summary>
        /// Dump all the file entries:<br/>
        /// ex.<br/>
        /// file_entry: ( "Photos.txt", Guid.Empty, modified-123123), <br/>
        /// file_entry: ( "TeX", Guid.Empty, modified-123123), <br/>
        /// file_entry: ( "Introduction", 30ce7bee-a9f7-4f4b-8bef-039736422f45, modified-123123), <br/>
        /// </summary>
        /// <param name="list"></param>
        public static void DumpFileInfo(string indent, MyLinkedList<MyFileInfo> list) {

            // Prints the tree depth first, indenting four spaces per level.
            for( int i = 0; i < list.Count; i++) {
                MyFileInfo fi = list.AtIndex( i);

                MyDebug.DPrint( $"{indent}{fi.ToString()}");
                if (fi.Count > 0) DumpFileInfo( $"{indent}    ", fi.getList);

            }
        }

        public static void DumpFileInfo(string indent, MyArrayList<MyFileInfo> list) {

            for( int i = 0; i < list.Count; i++) {
                MyFileInfo fi = list.AtIndex( i);

                MyDebug.DPrint( $"{indent}{fi.ToString()}");
                if (fi.Count > 0) DumpFileInfo( $"{indent}    ", fi.getList);

            }

        }



        /// <summary>
        /// the two file infos are identical, just make sure modified dates are sync'd
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="loc"></param>
        /// <param name="cld"></param>
        /// <param name="remove_these_list"></param>
        /// <returns>true if okay to continue sync'ng, false if shoudl stop right away</returns>
        public static bool syncFile(string indent, MyFileInfo loc, MyFileInfo cld, MyLinkedList<MyFileInfo> remove_these_list) {


            var cld_dt = cld.Modified;
            var loc_dt = loc.Modified;

            if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}loc: {loc.ToString()}");
            if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}cld: {cld.ToString()}");

            MyDebug.DoAssert( cld.ContentsEqual( loc), "verify the matchDirs method ");



            MyFileInfo? localDelete = null;
            if (loc.FileID != cld.FileID) {
                // there was a difference, which is fine but we need to sync them up so the local delete thinks it is deleting the cloud's version.
                var delete_this_id = loc.FileID;
                if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}Sync the fileID's to cld's version  : {cld.ToString()}");
                if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}Sync the fileID's delete this fileID: {delete_this_id.ToString()}");
                // Keep a copy carrying the old local ID so the stale local entry can be physically
                // removed at the end, after loc has taken the cloud's ID.
                localDelete = loc.createInfoCopy();
                localDelete.FileID = delete_this_id;
                loc.FileID = cld.FileID;
            }


            // CHECK_FIRST for a deleted file.  If either is set to delete, then we just want to completely remove the file and then ensure the file is removed from the local areas.
            bool doDelete = false;
            // Only a mismatch in the deletion flag is handled here; when both sides are deleted,
            // or both live, this block is skipped.
            if ((loc.isDeleted && cld.not_Deleted) || (loc.not_Deleted && cld.isDeleted)) {
                if (APP.Debug_fileSync) {
                    if (loc.not_Deleted == false) MyDebug.DPrint( $"{indent}loc is deleted: {cld.FileName}  {loc.FileName}");
                    if (cld.not_Deleted == false) MyDebug.DPrint( $"{indent}cld is deleted: {cld.FileName}  {loc.FileName}");
                }

                // A deletion wins only when its side is at least as new; if the deleted side is
                // older, neither branch runs, doDelete stays false and the newer live copy is
                // synced below instead.
                if (loc_dt <= cld_dt && cld.isDeleted) {
                    DeleteLocalFile(indent, loc);
                    doDelete = true;
                }
                else if (loc_dt >= cld_dt && loc.isDeleted) {
                    if (TMA_Cloud.xCloud.Delete_Cloud( indent, cld, out var delete_error) == false) {
                        string s = MyDebug.DPrint($"{indent}cloud returns nothing, likely disconnected: {cld.FileName}   {delete_error}");
                        MyDebug.DoAssert( false, s);
                        return false;
                    }
                    doDelete = true;
                }


            }

            // in the .txt files, then sync attributes like SHARED and HELP
            loc.isShared = cld.isShared;
            loc.isHelpFlag = cld.isHelpFlag;
            loc.EditedBy = cld.EditedBy;
            loc.user_ids = cld.user_ids;

            if (doDelete) {
                // then remove these items from future consideration.
                if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}remove from parent list: {loc.FileName}       '{loc.parent?.FileName}'");
                if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}remove from parent list: {cld.FileName}       '{cld.parent?.FileName}'");
                // Both entries are queued rather than removed here because the caller may still be
                // walking the lists that hold them.
                remove_these_list.Add( loc);
                remove_these_list.Add( cld);
            } else

            // 1.  cloud is more recent, so have the local file get the cloud's file
            if (loc_dt < cld_dt) {
                if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}use cloud as it's newer: local_dt: {loc_dt.ToLocalTime()}    {loc.ToString()}");
                if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}use cloud as it's newer: cloud_dt: {cld_dt.ToLocalTime()}    {cld.ToString()}");
                // should ask xCloud to transfer the file.
                string temp_new_file = TMA_Cloud.xCloud.GetCloudFile( indent, cld, out _, out _);
                var new_attributes = TMA_Cloud.xCloud.decodeFileAttributes( indent, temp_new_file, out string new_xml);
                // An empty xml or null attribute set is taken as a failed download; returning
                // false stops the whole sync, and loc keeps its old date so the next sync retries.
                if (new_xml == "" || new_attributes == null) {
                    string s = MyDebug.DPrint($"{indent}cloud returns nothing, likely disconnected: {cld.FileName}");
                    MyDebug.DoAssert( false, s);
                    return false;
                } else {
                    // The local file is written with the cloud's timestamp so both sides compare
                    // equal on the next pass.
                    loc.Modified = cld_dt;
                    if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}xml: {new_xml}");
                    PutLocalFile( indent, loc, new_xml, loc.Modified); // always timestamps come from the cloud so each placement
                                                                             // register it.
                }
            }
            else if (loc_dt > cld_dt) {
                // 2.  local is more recent, so have the cloud get the locals file
                if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}use local as it's newer: local_dt: {loc_dt.ToLocalTime()}    {loc.ToString()}");
                if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}use local as it's newer: cloud_dt: {cld_dt.ToLocalTime()}    {cld.ToString()}");
                // Setting the cloud date before the upload means a failed upload still leaves cld
                // carrying the local date in memory.
                cld.Modified = loc_dt;
                string file = GetLocalFile( indent, loc); // not-encoded
                if (file != "") {
                    // Content without decodable attributes is not uploaded; returning false stops
                    // the sync.
                    if (TMA_Cloud.xCloud.decodeFileAttributes( indent, file, out string file_xml) == null || APP.isValid( file_xml) == false) {
                        MyDebug.DPrint_eyeCatcher( $"{indent} invalid file_xml: '{file}'");
                        return false;
                    }

                    bool result = true;
                    bool putContent = true;
                    if (TMA_Cloud.xCloud.PutCloudFile( indent, cld, file_xml, out string error_msg, putContent) == false) {
                        string s = MyDebug.DPrint($"{indent}cloud returns nothing, check if local-only: {cld.FileName}  {error_msg}");
                        // A "File_not_found" reply means the cloud entry no longer exists, so it
                        // is recreated and the content sent again; any other failure asserts and
                        // stops.
                        if (error_msg.Contains( "File_not_found")) {

                            TMA_Cloud.xCloud.CreateCloudFileOrDir( indent, cld, out error_msg);
                            if (cld.isDirectory == false) {
                                result = TMA_Cloud.xCloud.PutCloudFile( indent, cld, file_xml, out MyForms.MyErrorMsgs error_msg2, false);
                                if (result == false) {
                                    error_msg = error_msg2.myMsgs.First();
                                    MyDebug.DoAssert( false, error_msg);
                                }
                            }

                        } else {
                            MyDebug.DoAssert( false, s);
                            result = false;
                        }
                        // This returns before the stale-ID delete at the end, so on this path the
                        // old local ID entry is not removed.
                        return result;
                    }
                }
            } else {
                if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}Already matched, no need to update anything: {cld.FileName}  {loc_dt.ToLocalTime()}");
            }

            // The stale-ID delete runs last so the transfers above operate on loc under the
            // cloud's ID first.
            if (localDelete != null) {
                bool delete_parent_from_list_too = true;
                MyFileSystem.phys_DeleteFile( indent, localDelete, delete_parent_from_list_too);
            }
            return true;    // okay to continue with the Sync'ing effort.
        }



        /// <summary>
        /// syncs directory attributes between the two files assuming they are identical besides the FileName
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="loc">the local file</param>
        /// <param name="cld">the cloud file</param>
        /// <returns></returns>
        public static bool syncDir(string indent, MyFileInfo loc, MyFileInfo cld) {

            bool result = true;  // set to  false if have a failure with the intended communication, e.g.,: getting cloud content, or setting content. 

            var cld_dt = cld.Modified;
            var loc_dt = loc.Modified;

            MyDebug.DoAssert( cld.ContentsEqual( loc), "verify the matchDirs method ");

            MyFileInfo? localDelete = null;

            // A deleted folder is acted on only when both sides share an ID; with differing IDs
            // nothing is deleted, and the ID alignment below is skipped too.
            if (loc.isDeleted || cld.isDeleted) {
                if (loc.FileID == cld.FileID) {
                    if (cld.isDeleted) {
                        // we follow the same logic for dealing with directories as dealing with files:  bring the local file into line!
                        localDelete = loc; // just do the immediate delete.
                    }
                    else {
                        if (loc.isDeleted) {
                            // Only a failed cloud delete stops the sync; a success leaves the date
                            // compare below to run as well.
                            if (TMA_Cloud.xCloud.Delete_Cloud( indent, loc, out var error_msg) == false) {
                                string s = MyDebug.DPrint($"{indent}cloud returns nothing, likely disconnected: {loc.FileName}   {error_msg}");
                                MyDebug.DoAssert( false, s);
                                return false; 
                            }
                        }
                    }
                }
            }
            else if (loc.FileID != cld.FileID) {
                // there was a difference, which is fine but we need to sync them up so the local delete thinks it is deleting the cloud's version.
                var delete_this_id = loc.FileID;
                if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}Sync the fileID's to cld's version  : {cld.ToString()}");
                if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}Sync the fileID's delete this fileID: {delete_this_id.ToString()}");
                localDelete = loc.createInfoCopy();
                localDelete.FileID = delete_this_id;
                loc.FileID = cld.FileID;
            }


            // 1.  cloud is more recent, so have the local file get the cloud's file
            if (loc_dt < cld_dt) {
                if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}use cloud as it's newer: local_dt: {loc_dt.ToLocalTime()}    {loc.ToString()}");
                if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}use cloud as it's newer: cloud_dt: {cld_dt.ToLocalTime()}    {cld.ToString()}");
                loc.Modified = cld_dt;
                // An empty payload tells PutLocalFile to touch only the folder's timestamp.
                PutLocalFile( indent, loc, "" /* no updates to a directory's properties */, loc.Modified);
            }
            else if (loc_dt > cld_dt) {
                // 2.  local is more recent, so have the cloud get the locals file
                if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}use local as it's newer: local_dt: {loc_dt.ToLocalTime()}    {loc.ToString()}");
                if (APP.Debug_fileSync) MyDebug.DPrint( $"{indent}use local as it's newer: cloud_dt: {cld_dt.ToLocalTime()}    {cld.ToString()}");
                cld.Modified = loc_dt;
                // The date is set before the upload, so after a failure cld still holds the local
                // date in memory.
                if (TMA_Cloud.xCloud.PutCloudDir( indent, cld) == false) {
                    string s = MyDebug.DPrint($"{indent}cloud returns nothing, likely disconnected: {cld.FileName}");
                    MyDebug.DoAssert( false, s);
                    return false; 
                }
            }
            else {
                if (APP.Debug_fileSync) MyDebug.DPrint(  $"{indent}Already matched, no need to update anything: {cld.FileName}  {loc_dt.ToLocalTime()}");
            }

            if (localDelete != null) {
                bool delete_parent_from_list_too = true;
                MyFileSystem.phys_DeleteFile( indent, localDelete, delete_parent_from_list_too);
            }

            // result is never set to false here; every failure returns early.
            return result;
        }


        /// <summary>
        /// Searches the tree depth first for an entry equal to forDir. found is only ever set,
        /// never cleared, so the caller must pass it in as false.
        /// </summary>
        public static void verifyOnList_recur( string indent, MyLinkedList<MyFileInfo> theFileList, MyFileInfo forDir, ref bool found) {
            if (theFileList != null && theFileList.Count > 0) {

                MyDebug.DPrint( $"{indent}");
                // Iterates over an array snapshot so the list can change during the walk without
                // breaking the loop.
                foreach (MyFileInfo file_i in theFileList.ToArray()) {
                    MyDebug.DPrint( $"{indent}{file_i.GetHashCode()}::{file_i.getFullPath()}   vs.   {forDir.GetHashCode()}:{forDir.getFullPath()}");
                    if (file_i.Equals( forDir)) {
                        MyDebug.DPrint( $"{indent}found {file_i.getFullPath()}");
                        found = true;
                        return;
                    }

                    if (file_i.isDirectory) {
                        verifyOnList_recur( $"{indent}    ", file_i.getList, forDir, ref found);
                    }
                    // Stops scanning siblings once a nested call has found the entry.
                    if (found) {
                        break;
                    }
                }
            }
        }


    }  // end of class MyFileSystem

} // end of namespace EqE_App
