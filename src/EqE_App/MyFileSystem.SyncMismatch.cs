/*
 * Resolves pairs of entries that disagree between the local directory list and the cloud listing
 * during sync, where the names match but the FileIDs don't, or the FileIDs match but the names
 * don't. Each handler first checks that both sides have a parent_DirID, then branches on the
 * isDeleted / not_Deleted flags of both sides, and then on which Modified date is later. The newer
 * side wins, and the other side is deleted, undeleted, renamed or recreated to match it.
 * sync_MissingLoc builds a local copy of a cloud entry and is also used by the names-match handler
 * when the cloud wins. Cloud call failures go to MyDebug.DoAssert, which reports them, and the
 * code carries on without retrying.
 */
using DebugStuff;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using TMA_Cloud;
using System.Linq;
using static System.Collections.Specialized.BitVector32;
using System.Security.Permissions;

//  MyFS holds the methods that apply to the local file system.
//  Most of them start with myFS, but permissions of things that aren't dirs or files might not

namespace EqE_App {
  public static partial class MyFileSystem {

    //// =================================================================================   sync MAY start to merge, prior to being fully complected

    //  This pair of files is either the exact same name, but different parents.
    //    or they are files with two names that have different file IDs that need merging

    //  default is to turn on the newest version, on which needs the modified dates.

    //  IDs don't match, names do
    //    if file is marked deleted, Remove it from the local dir list,

    static void sync_NamesMatch_IDsDont(string indent, MyFileInfo loc, MyFileInfo cld) {
      // Both dates are read once up front and decide every branch below. The test is a strict
      // loc_dt < cld_dt, so equal dates go to the "local is newer" branches: with both at 10:00
      // the local copy wins.
      var loc_dt = loc.Modified;
      var cld_dt = cld.Modified;

      //  typically one or both of the files were deleted,
      if (loc.parent_DirID != Guid.Empty && cld.parent_DirID != Guid.Empty) {
        // Both sides are deleted, so nothing is kept. The null-conditional Remove skips a cloud
        // entry that has no parent or no list.
        if (loc.isDeleted && cld.isDeleted) {
          if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}both are deleted, remove them from the dir struct lists,  loc: {1}", indent, loc.FileName));
          if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}both are deleted, remove them from the dir struct lists,  cld: {1}", indent, cld.FileName));

          cld.parent?.fi_list?.Remove(cld);

          // The local side goes through phys_DeleteFile with its delete_from_cloud argument set to
          // true; the other branches use myFS_DeleteFile instead.
          var delete_from_cloud = true;
          phys_DeleteFile(indent, loc, delete_from_cloud);

        } else if (loc.not_Deleted && cld.not_Deleted) {

          // Both copies are live, so the newer one replaces the other under a single FileID.
          if (loc_dt < cld_dt) {

            //  CLOUD is newer
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud is newer, loc:  {1}", indent, loc.ToString()));
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud is newer, cld:  {1}", indent, cld.ToString()));
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud replace FI:: on the loc list with the one from the cloud,  ", indent));
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud replace FI:: mark the original one on the loc-list as deleted {1}", indent, loc.FileName));
            // The local entry is deleted before the cloud version is pulled in, so the parent list
            // doesn't keep both as live files.
            myFS_DeleteFile(indent, loc);

            // fi is a copy of cld that carries the cloud FileID, and its contents may have been
            // written locally. The bool result is ignored because sync_MissingLoc only ever
            // returns true.
            sync_MissingLoc(indent, cld, out var fi);
            // Before fi is added, any entry in the parent list that already carries fi's FileID is
            // taken out, so the list never holds two entries with one ID.
            if (loc.parent.fi_list.Contains(fi, MyFileInfo.CompareFileID)) {
              // The loop runs over a ToArray snapshot so that removing an item can't disturb the
              // enumeration. The break removes only the first match.
              foreach (var x in loc.parent.fi_list.ToArray()) {
                if (x.FileID == fi.FileID) {
                  if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0} remove duplicate to put on new: {1}", indent, x.ToString()));
                  loc.parent.fi_list.Remove(x);
                  break;
                }
              }
            }
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0} add to the base list dir, new_fi: {1}", indent, fi.ToString()));
            // The rebuilt entry goes into the local parent list through AddSortByString, so the
            // list keeps its order.
            loc.parent.AddSortByString(indent, fi);

          } else {


            //  LOCAL is newer
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}loc is newer, loc:  {1}", indent, loc.ToString()));
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}loc is newer, cld:  {1}", indent, cld.ToString()));
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}loc replace FI on the cld with the one from loc, loc: {1}", indent, loc.FileName));
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}loc replace FI on the cld with the one from loc, cld: {1}", indent, cld.FileName));
            // Local wins: the cloud entry is taken off its parent list and deleted from the cloud,
            // then recreated from the local data.
            cld.parent.fi_list.Remove(cld);
            var ok = xCloud.Delete_Cloud(indent, cld, out var s);
            // DoAssert only reports the failure. The recreate below runs even if the delete
            // failed.
            MyDebug.DoAssert(ok, Global.sprintf("Remove for production:  {0} {1}", s, cld.FileName));

            // The new entry takes its name, FileID, owner and type from loc, and its group, parent
            // and shared flag from cld. It is marked cloud_my and read_write, with Modified set to
            // DateTime.MinValue.
            var new_fi = MyFileInfo.createInfoForFile( loc.Owner, loc.Owner_id, cld.myGroup, loc.FileName, loc.FileID, cld.parent, false, cld.isShared, eFileLoc.cloud_my, eFSPermission.read_write, loc.FileType, DateTime.MinValue );
            new_fi.isDirectory = loc.isDirectory;
            new_fi.isHelpFlag = cld.isHelpFlag;  //  show up in help list
            // Contents are uploaded only if the cloud entry was created and GetLocalFile returned
            // a valid path.
            ok = xCloud.CreateCloudFileOrDir(indent, new_fi, out string resp);
            if (ok)  {
              var path = GetLocalFile(indent, new_fi);
              if (APP.isValid(path)) {
                // An upload failure is only logged and isn't retried. The entry still goes into
                // the list below.
                if (!xCloud.PutCloudFile(indent, new_fi, path, out string rslt)) {
                  MyDebug.DPrint(Global.sprintf("{0}PutCloudFile failed to send the content:  {1}", indent, rslt));
                  for (int i=0; i<10; ++i)
                    MyDebug.DPrint(Global.sprintf("{0}PutCloudFile failed to send the content:  {1}", indent, new_fi.ToString()));
                }
              }
            }
            MyDebug.DoAssert(ok, Global.sprintf("Remove for production:  {0} {1}", resp, cld.FileName));
            // new_fi is added to cld's parent list whether or not the cloud create succeeded.
            new_fi.parent.AddSortByName(indent, new_fi);
          }
        
        
        } else if (loc.not_Deleted && cld.isDeleted) {
            // The local copy is live but the cloud copy is deleted. If the cloud deletion is
            // newer, the local file is deleted to match.
            if (loc_dt < cld_dt) {
              //  CLOUD is newer
              if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud is newer, delete the local file,   loc:  {1}", indent, loc.ToString()));
              if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud is newer, delete the local file,   cld:  {1}", indent, cld.ToString()));
              myFS_DeleteFile(indent, loc);

          } else {
              //  LOCAL is newer
              if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}local is newer, create new cloud file that matches the local copy,   loc:  {1}", indent, loc.ToString()));
              if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}local is newer, create new cloud file that matches the local copy,   cld:  {1}", indent, cld.ToString()));

              // Otherwise the local copy wins, and a fresh cloud entry is built from it the same
              // way as in the both-live branch.
              var new_fi = MyFileInfo.createInfoForFile( loc.Owner, loc.Owner_id, cld.myGroup, loc.FileName, loc.FileID, cld.parent, false, cld.isShared, eFileLoc.cloud_my, eFSPermission.read_write, loc.FileType, DateTime.MinValue );
              // Like the both-live branch, this one copies the directory flag as well, so a
              // local dir is recreated in the cloud as a dir.
              new_fi.isDirectory = loc.isDirectory;
              new_fi.isHelpFlag = cld.isHelpFlag;  //  show up in help list

              // As above, contents are uploaded only after the cloud entry has been created and
              // the local path checks out.
              var ok = xCloud.CreateCloudFileOrDir(indent, new_fi, out string resp);
              if (ok)  {
                var path = GetLocalFile(indent, new_fi);
                if (APP.isValid(path)) {
                  if (!xCloud.PutCloudFile(indent, new_fi, path, out string rslt)) {
                    MyDebug.DPrint(Global.sprintf("{0}PutCloudFile failed to send the content:  {1}", indent, rslt));
                    for (int i=0; i<10; ++i)
                      MyDebug.DPrint(Global.sprintf("{0}PutCloudFile failed to send the content:  {1}", indent, new_fi.ToString()));
                  }
                }
              }
              MyDebug.DoAssert(ok, Global.sprintf("Remove for production:  {0} {1}", resp, new_fi.FileName));
              // The new entry joins cld's parent list even if creation failed, because only the
              // assert reports that failure.
              new_fi.parent.AddSortByName(indent, new_fi);
          }
        } else if (loc.isDeleted && cld.not_Deleted) {
            // The local copy is deleted but the cloud copy is live. If the cloud is newer, the
            // local entry is undeleted through myFS_MarkUndeleted_recur.
            if (loc_dt < cld_dt) {
              //  CLOUD is newer
              if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud is newer, un-delete the local file,   loc:  {1}", indent, loc.ToString()));
              if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud is newer, un-delete the local file,   cld:  {1}", indent, cld.ToString()));
              myFS_MarkUndeleted_recur(indent, loc);

          } else {
              //  LOCAL is newer
              if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}local is newer, delete the cloud file that matches the local copy,   loc:  {1}", indent, loc.ToString()));
              if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}local is newer, delete the cloud file that matches the local copy,   cld:  {1}", indent, cld.ToString()));

              // If the local deletion is newer, the cloud entry is removed from its list and
              // deleted from the cloud, and myFS_DeleteFile is called on the local entry.
              cld.parent?.fi_list?.Remove(cld);

              var ok = xCloud.Delete_Cloud(indent, cld, out var resp);
              MyDebug.DoAssert(ok, Global.sprintf("Remove for production:  {0} {1}", resp, cld.FileName));

              myFS_DeleteFile(indent, loc);
          }
        }

      }  else  {
        // When either side has no parent directory, the pair is only logged and left unchanged.
        if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}file has no parent: loc: {1}", indent, loc.ToString()));
        if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}file has no parent: cld: {1}", indent, cld.ToString()));
      }
    }

    //  IDs match and names don't
    //    if file is marked deleted, Remove it from the local dir list & delete on cloud
    //  -----------------------------------------------------------------    IDs Match And Names Don't
    //  --------------------------------------------- ----------------    IDs Match And Names Don't

    static void sync_IDsMatch_NamesDont(string indent, MyFileInfo loc, MyFileInfo cld) {
      // Here both entries share a FileID but have different names, so the pair is a rename or a
      // delete. The same strict date test sends ties to the local side.
      var loc_dt = loc.Modified;
      var cld_dt = cld.Modified;

      //  typically the name was either changed, or deleted,
      if (loc.parent_DirID != Guid.Empty && cld.parent_DirID != Guid.Empty) {
        if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}loc: {1}", indent, loc.ToString()));
        if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cld: {1}", indent, cld.ToString()));

        // Both sides are deleted: the cloud entry is dropped from its list and the local one goes
        // through myFS_DeleteFile. Nothing is sent to the cloud in this branch.
        if (loc.isDeleted && cld.isDeleted) {
          if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}both are deleted, remove them from the dir struct lists,  loc: {1}", indent, loc.FileName));
          if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}both are deleted, remove them from the dir struct lists,  cld: {1}", indent, cld.FileName));
          cld.parent?.fi_list?.Remove(cld);
          myFS_DeleteFile(indent, loc);

        } else if (loc.not_Deleted && cld.not_Deleted) {
          if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}case of a rename: get the contents and name of the latest copy", indent));
          if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}case of a rename: change the name from here in either the cloud or local depending on latest", indent));
          //  and get the contents

          if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}case of a rename: get the contents in the SyncFiles_recur method", indent));           

          // Both sides are live, so only the name is reconciled here, and the newer side's name is
          // copied to the other side.
          if (loc_dt < cld_dt) {
            //  CLOUD is newer
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud is newer, rename the local:  from {1}  to  {2}", indent, loc.FileName, cld.FileName));
            RenameLocalFile(indent, loc, cld.FileName);

          } else {
          //  LOCAL is newer
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}local is newer, rename the cloud:  from {1}  to  {2}", indent, cld.FileName, loc.FileName));
            // The new name is set on cld before the call, because RenameCloudFile is given the cld
            // object.
            cld.FileName = loc.FileName;
            // The rename runs as the argument of DoAssert, so it runs every time, and taking out
            // the assert would also take out the rename.
            MyDebug.DoAssert(xCloud.RenameCloudFile(indent, cld, out var resp), Global.sprintf("Remove for production:  {0} {1}", resp, cld.FileName));
          }

        } else if (cld.isDeleted) {
          // Only the cloud copy is deleted here, because the case where both are deleted was
          // handled above.
          if (loc_dt < cld_dt) {
            //  CLOUD is newer
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud is newer and deleted, delete the local file,    loc: {1}", indent, loc.FileName));
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud is newer and deleted, delete the local file,    cld: {1}", indent, cld.FileName));
            // The cloud deletion is newer: the local entry is deleted, and the cloud entry is then
            // dropped from its parent list.
            myFS_DeleteFile(indent, loc);
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud is newer and deleted, Remove the cld from dirs: loc: {1}", indent, loc.FileName));
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud is newer and deleted, Remove the cld from dirs: cld: {1}", indent, cld.FileName));
            cld.parent?.fi_list?.Remove(cld);

          } else {
            //  LOCAL is newer
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}local is newer, undelete the cloud file, loc: {1}", indent, loc.FileName));
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}local is newer, undelete the cloud file, cld: {1}", indent, cld.FileName));
            // The local copy is newer, so the cloud entry is undeleted first and then renamed, and
            // the revived file ends up with the local name.
            MyDebug.DoAssert(xCloud.Undelete_Cloud(indent, cld, out var resp), Global.sprintf("Remove for production:  {0} {1}", resp, cld.FileName));
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}local is newer, rename   the cloud file, loc: {1}", indent, loc.FileName));
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}local is newer, rename   the cloud file, cld: {1}", indent, cld.FileName));
            cld.FileName = loc.FileName;
            MyDebug.DoAssert(xCloud.RenameCloudFile(indent, cld, out var resp2), Global.sprintf("Remove for production:  {0} {1}", resp2, cld.FileName));
          }

        } else {
          // The remaining case is a deleted local copy with a live cloud copy.
          if (loc_dt < cld_dt) {
            //  CLOUD is newer
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud is newer and not-deleted, un-delete the loc file,  loc: {1}", indent, loc.FileName));
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud is newer and not-deleted, un-delete the loc file,  cld: {1}", indent, cld.FileName));
            // The local entry is undeleted before it is renamed, so the rename applies to a live
            // entry.
            myFS_MarkUndeleted_recur(indent, loc);           
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud is newer and not-deleted,    Rename the loc file,  loc: {1}", indent, loc.FileName));
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}cloud is newer and not-deleted,    Rename the loc file,  cld: {1}", indent, cld.FileName));
            RenameLocalFile(indent, loc, cld.FileName);
          } else {
            //  LOCAL is newer
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}local is newer, delete the cloud file, loc: {1}", indent, loc.FileName));
            if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}local is newer, delete the cloud file, cld: {1}", indent, cld.FileName));
            // The local deletion is newer, so the cloud copy is dropped from its list and deleted.
            // The local entry stays deleted.
            cld.parent?.fi_list?.Remove(cld);
            MyDebug.DoAssert(xCloud.Delete_Cloud(indent, cld, out var resp), Global.sprintf("Remove for production:  {0} {1}", resp, cld.FileName));
          }
        }
      }else  {
        if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}file has no parent: loc: {1}", indent, loc.ToString()));
        if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}file has no parent: cld: {1}", indent, cld.ToString()));
      }
    }

    //  add something that we are missing

    static bool sync_MissingLoc(string indent, MyFileInfo cld, out MyFileInfo new_fi) {
      // new_fi is always returned as a copy of cld. Contents are written locally only when the
      // cloud owner equals MyCntx.OwnerOrLogin_Name; otherwise just the copy comes back.
      new_fi = cld.createInfoCopy();
      if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0} Add matching FileInfo to loc      cld: {1}", indent, cld.ToString()));
      if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0} Add matching FileInfo to loc   new_fi: {1}", indent, new_fi.ToString()));
      if (cld.Owner == MyCntx.OwnerOrLogin_Name) {
        if (!new_fi.isDirectory) {
          // For a file, the cloud content comes back as XML. Only a root element named "file" is
          // used, and its inner XML is passed through ML.fixXml and written with the cloud
          // Modified date.
          var xmlsrc = xCloud.GetCloudFile(indent, cld, out var fs_attr, out var curl);
          if (APP.isValid(xmlsrc)) {
            var x = CloudML.Get_XmlDocElement(indent, xmlsrc, out var ok);
            if (x.LocalName == "file") {
              PutLocalFile(indent, new_fi, ML.fixXml(x.InnerXml), cld.Modified);
            }
          }
        } else {
          // A directory gets kEmptyContent with the cloud's Modified date, instead of a download.
          PutLocalFile(indent, new_fi, kEmptyContent, cld.Modified);
        }
      }
      if (APP.Debug_fileSync) MyDebug.DPrint(Global.sprintf("{0}   cld: {1}  Add matching FileInfo to loc   new_fi: {2}", indent, cld.ToString(), new_fi.ToString()));

      // The result is always true, so a caller can't tell from the return whether the download or
      // write happened.
      return true;
    }
  }
}
