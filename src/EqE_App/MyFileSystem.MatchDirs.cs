/*
 * Reconciles a local directory tree with a cloud directory tree of MyFileInfo nodes and then syncs
 * them pair by pair. MatchDirs_top runs matchDirs, which pairs the children of each directory by
 * name and by FileID. It calls the sync_* helpers for each kind of mismatch, pushes or pulls
 * entries that exist on only one side, drops deleted orphans and recurses into matching
 * subdirectories. After that, each level should hold equal lists in the same order, which
 * MatchDirs_top checks. SyncFiles_recur relies on that order: it walks both trees by index,
 * syncing directories and files, and removes queued entries only after a level is done.
 */
using CoreGraphics;
using DebugStuff;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using TMA_Cloud;
using static DebugStuff.Global;

namespace EqE_App
{
	public static partial class MyFileSystem
	{

		/// <summary>
		/// Entry point for matching: calls matchDirs on the two roots, then checks the outcome. The
		/// two lists are expected to hold equal counts, and entries at the same index must have
		/// equal contents (times may differ). A false result from matchDirs is returned at once.
		/// Otherwise retval stays true, and a content mismatch is reported only through DPrint and
		/// DoAssert, not through the return value.
		/// </summary>
		public static bool MatchDirs_top(string indent, MyFileInfo local_sortedByID, MyFileInfo cloud_sortedByID)
		{
			if (APP.Debug_fileSync)
				MyDebug.DPrint(
						sprintf("{0} -----------------------------------------------------", indent));
			if (APP.Debug_fileSync)
				MyDebug.DPrint(
						sprintf("{0} -----------------------------------------------------", indent));
			if (APP.Debug_fileSync)
				MyDebug.DPrint(
						sprintf("{0} -----------------------------------------------------", indent));
			if (APP.Debug_fileSync)
				MyDebug.DPrint(
						sprintf("{0} -----------------------------------------------------", indent));
			bool retval = true;
			if (APP.Debug_fileSync)
				MyDebug.DPrint(
						sprintf("{0}Local count: {1}    cloud count: {2}  before matchDirs", indent,
								local_sortedByID.Count,
								cloud_sortedByID.Count));
			if (APP.Debug_fileSync)
				MyDebug.DPrint(
						sprintf("{0} -----------------------------------------------------", indent));
			if (APP.Debug_fileSync)
				DumpNestedFileList(indent + "loc: ", local_sortedByID);
			if (APP.Debug_fileSync)
				MyDebug.DPrint(
						sprintf("{0} -----------------------------------------------------", indent));
			if (APP.Debug_fileSync)
				DumpNestedFileList(indent + "cld: ", cloud_sortedByID);

			// matchDirs changes both trees in place, adding, removing and re-sorting entries, so
			// the counts logged after this call can differ from those logged before it.
			if (!matchDirs(indent + "MD: ", local_sortedByID, cloud_sortedByID))
			{
				MyDebug.DPrint(
						sprintf("{0} return false:", indent));
				return false;
			}
			if (APP.Debug_fileSync)
				MyDebug.DPrint(
						sprintf("{0}Local count: {1}    cloud count: {2}  after matchDirs", indent,
								local_sortedByID.Count,
								cloud_sortedByID.Count));
			if (APP.Debug_fileSync)
				MyDebug.DPrint(
						sprintf("{0} -----------------------------------------------------", indent));
			if (APP.Debug_fileSync)
				DumpNestedFileList(indent + "loc: ", local_sortedByID);
			if (APP.Debug_fileSync)
				MyDebug.DPrint(
						sprintf("{0} -----------------------------------------------------", indent));
			if (APP.Debug_fileSync)
				DumpNestedFileList(indent + "cld: ", cloud_sortedByID);
			// The count check runs only when sync debugging is on, but the index loop below always
			// runs and reads the cloud list with the local list's indexes.
			if (APP.Debug_fileSync)
				MyDebug.DoAssert(local_sortedByID.Count == cloud_sortedByID.Count,
						"lists should match here");
			for (int k = 0; k < local_sortedByID.Count; ++k)
			{
				MyFileInfo fil = local_sortedByID.AtIndex(k);
				MyFileInfo cld = cloud_sortedByID.AtIndex(k);
				// Pairs are compared by position, so this check holds only if matchDirs left both
				// levels in the same order.
				if (!fil.ContentsEqual(cld))
				{
					MyDebug.DPrint(
							sprintf("{0}loc: {1}", indent, fil.ToString()));
					MyDebug.DPrint(
							sprintf("{0}cld: {1}", indent, cld.ToString()));
					MyDebug.DoAssert(false,
							"list contents must match here, not the times");
				}
			}
			if (APP.Debug_fileSync)
				MyDebug.DPrint(
						sprintf("{0} return {1}", indent, retval));
			return retval;
		}

		/// <summary>
		/// Walks two already-matched trees in parallel by index, so it must run after the matching
		/// done by MatchDirs_top. For each pair, directories are synced with syncDir (only when
		/// hasParentDirID is set) and then recursed into, while files go to syncFile. The outermost
		/// call creates the shared remove_these list when it is given null, and every nested call
		/// appends to that same list. A syncDir failure or a failed child recursion returns false.
		/// A failed file sync is only logged and the loop goes on.
		/// </summary>
		public static bool SyncFiles_recur(string indent,
				MyFileInfo local_sortedByID, MyFileInfo cloud_sortedByID,
				MyLinkedList<MyFileInfo> remove_these_list)
		{
			bool retval = true;
			MyLinkedList<MyFileInfo> remove_these = null;
			// If either side has no entries, nothing is synced and true is returned, so a level
			// that is empty on one side is skipped entirely.
			if ((local_sortedByID.Count != 0) && (cloud_sortedByID.Count != 0))
			{
				{
					if (APP.Debug_fileSync)
						MyDebug.DPrint(
								sprintf("{0}Local count: {1}    cloud count: {2}", indent,
										local_sortedByID.Count,
										cloud_sortedByID.Count), false,
								"SyncFiles_recur",
								"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3644, false);
				}
				// Reuses the caller's list so that removals queued at any depth end up in one
				// collection.
				remove_these = remove_these_list;
				if (remove_these == null)
				{
					remove_these = new MyLinkedList<MyFileInfo>("");
				}
				// Index k addresses both lists, which relies on the equal count and order checked
				// by MatchDirs_top.
				for (int k = 0; k < local_sortedByID.Count; ++k)
				{
					MyFileInfo fil = local_sortedByID.AtIndex(k);
					MyFileInfo cld = cloud_sortedByID.AtIndex(k);
					if (APP.Debug_fileSync)
						MyDebug.DPrint(
								sprintf("{0}loc: {1}", indent, fil.ToString()), false,
								"SyncFiles_recur",
								"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3659, false);
					if (APP.Debug_fileSync)
						MyDebug.DPrint(
								sprintf("{0}cld: {1}", indent, cld.ToString()), false,
								"SyncFiles_recur",
								"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3660, false);
					if (APP.Debug_fileSync)
						MyDebug.DoAssert(fil.ContentsEqual(cld),
								"list contents must match here, not the times",
								"SyncFiles_recur",
								"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs",
								3661);
					// A directory gets its own sync first, then recursion into its children with
					// the same shared removal list.
					if (fil.isDirectory)  // recur into sub-dirs
					{
						if (fil.hasParentDirID &&
								!syncDir(indent + "    ", fil, cld))
						{
							if (APP.Debug_fileSync)
								MyDebug.DPrint(
										sprintf("{0} return false:", indent), false,
										"SyncFiles_recur",
										"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3667, false);
							return false;
						}
						// The deeper indent only affects log output. The shared remove_these is
						// what links nested calls to the outer one.
						if (!SyncFiles_recur(indent + "    ", fil, cld, remove_these))
						{
							if (APP.Debug_fileSync)
								MyDebug.DPrint(
										sprintf("{0} return false:", indent), false,
										"SyncFiles_recur",
										"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3672, false);
							return false;
						}
					}
					else // is File
					{
						// Here syncFile may add entries to remove_these. Those entries are not
						// taken out of any list yet, so the indexes used by this loop stay valid.
						if (!syncFile(indent + "    ", fil, cld, remove_these))
							if (APP.Debug_fileSync)
								MyDebug.DPrint_eyeCatcher(
										sprintf("{0} files did not sync, we have more files so continue:", indent),
										"SyncFiles_recur",
										"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3681);
					}
				}
				// Removals run only when the list passed in fails APP.isValid, which covers the
				// call that created its own list. Deferring them keeps fi_list unchanged while the
				// loops above still walk it by index.
				if (!APP.isValid(remove_these_list, 1))
				{	// only do these after finishing this level
					foreach (MyFileInfo fi in remove_these)
					{
						// Each entry is detached from its own parent's list. The null-conditional
						// operators skip entries with no parent or no list.
						fi.parent?.fi_list?.Remove(fi);
					}
				}
				{
					if (APP.Debug_fileSync)
						MyDebug.DPrint(
								sprintf("{0} -----------------------------------------------------", indent), false,
								"SyncFiles_recur",
								"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3693, false);
					if (APP.Debug_fileSync)
						DumpNestedFileList(indent + "loc: ", local_sortedByID,
								"SyncFiles_recur",
								"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3694);
					if (APP.Debug_fileSync)
						MyDebug.DPrint(
								sprintf("{0} -----------------------------------------------------", indent), false,
								"SyncFiles_recur",
								"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3695, false);
					if (APP.Debug_fileSync)
						DumpNestedFileList(indent + "cld: ", cloud_sortedByID,
								"SyncFiles_recur",
								"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3696);
				}
			}
			// retval is never changed in this method, so the only false results are the early
			// returns above.
			return retval;
		}

		/// <summary>
		/// Linear search of ary for the first non-null entry whose FileName equals fi's, using
		/// case-sensitive ordinal string equality. Returns that entry and its index, or null and -1
		/// when fi is null, ary fails APP.isValid, or nothing matches. Because null slots are
		/// skipped, callers clear a slot to stop an entry from being matched again.
		/// </summary>
		static MyFileInfo onList_byName(MyFileInfo fi, MyFileInfo[] ary, out int idx)
		{
			MyFileInfo retval = null;
			idx = -1;
			if (APP.isValid(ary) && (fi != null))
			{  // see if this fi is on ary, by name
				for (int k = 0; k < ary.Length; ++k)
				{
					MyFileInfo fi_ = ary[k];
					if (fi_ != null)
						if (fi_.FileName.Equals(fi.FileName))
						{
							retval = fi_;
							idx = k;
							break;
						}
				}
			}
			return retval;
		}

		/// <summary>
		/// Same scan as onList_byName, but compares FileID with Equals. For example, if fi has ID 7
		/// and ary holds IDs {3, null, 7}, the result is the third entry with idx 2.
		/// </summary>
		static MyFileInfo onList_byID(MyFileInfo fi, MyFileInfo[] ary, out int idx)
		{
			MyFileInfo retval = null;
			idx = -1;
			if (APP.isValid(ary) && (fi != null))
			{  // see if this fi is on ary, by ID
				for (int k = 0; k < ary.Length; ++k)
				{
					MyFileInfo fi_ = ary[k];
					if (fi_ != null)
						if (fi_.FileID.Equals(fi.FileID))
						{
							retval = fi_;
							idx = k;
							break;
						}
				}
			}
			return retval;
		}

		/// <summary>
		/// Matches the direct children of two directories in three phases. First, each local child
		/// is looked up on the cloud side by name and by ID. Second, each cloud child is looked up
		/// on the local side in the same way. Third, the method recurses into each live local
		/// subdirectory that has a cloud twin with the same name. Mismatches are sent to the sync_*
		/// helpers, one-sided live entries are pushed or pulled and inserted in name order, and
		/// deleted orphans are removed. The method returns false only when a live local directory
		/// has no cloud twin in the third phase, or when a recursive call fails.
		/// </summary>
		static bool matchDirs(string indent, MyFileInfo loc_sortedByName, MyFileInfo cld_sortedByName)
		{
			bool retval = true;
			if (APP.Debug_fileSync)
				MyDebug.DPrint(
						sprintf("{0} loc_sortedByName: {1}", indent, (loc_sortedByName).ToString()), false,
						"matchDirs",
						"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3779, false);
			if (APP.Debug_fileSync)
				MyDebug.DPrint(
						sprintf("{0} cld_sortedByName: {1}", indent, (cld_sortedByName).ToString()), false,
						"matchDirs",
						"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3780, false);
			// Match files in local.  
			string indent_in = indent;
			indent = indent_in + "loc:  ";
			// These arrays are snapshots of the lists. Nulling slots in them marks entries as used
			// for this pass without changing fi_list.
			MyFileInfo[] loc_fi_ary = loc_sortedByName.fi_list.ToArray();
			MyFileInfo[] cld_fi_ary = cld_sortedByName.fi_list.ToArray();
			if (APP.isValid(loc_fi_ary))
			{
				for (int k = 0; k < loc_fi_ary.Length; ++k)
				{
					// A shared counter that goes up once for each entry visited in each of the
					// three phases.
					APP.Sync_Cloud_Cntr++;
					MyFileInfo fi_loc = loc_fi_ary[k];
					// Both lookups skip slots already cleared, so a cloud entry claimed by an
					// earlier local entry is not matched again in this pass.
					MyFileInfo cld_byName = onList_byName(fi_loc, cld_fi_ary, out int idx_byName);
					MyFileInfo cld_byID = onList_byID(fi_loc, cld_fi_ary, out int idx_byID);
					var loc_byID_mod_suName = fi_loc.Modified;
					// Example: local "a.txt" with ID 5, and cloud "a.txt" with ID 9 and no entry
					// with ID 5. The name finds a match but the ID does not, so this branch runs
					// and both slots are cleared.
					if ((cld_byName != null) && (cld_byID == null))
					{  // fi_loc FileNames match, but ID's don't
						MyFileInfo cloud = cld_byName;
						loc_fi_ary[k] = null;
						cld_fi_ary[idx_byName] = null;
						sync_NamesMatch_IDsDont(indent, fi_loc, cloud);
						continue;
					}
					if ((cld_byName == null) && (cld_byID != null))
					{  // fi_loc ID's match, but names don't
						MyFileInfo cloud = cld_byID;
						loc_fi_ary[k] = null;
						cld_fi_ary[idx_byID] = null;
						sync_IDsMatch_NamesDont(indent, fi_loc, cloud);
						continue;
					}
					// Both lookups found something. This is either the same cloud entry, or two
					// different entries where one holds the name and another holds the ID.
					if ((cld_byName != null) && (cld_byID != null))
					{  // fi_loc both match
						// The local slot is cleared in every outcome of this branch. The cloud
						// slots are cleared only for the entry that gets used.
						loc_fi_ary[k] = null;
						var cld_byName_mod_name = cld_byName.Modified;
						var cld_byID_mod_name = cld_byID.Modified;
						// Here both candidates must be neither deleted nor corrupted. The mirrored
						// test in the cloud pass checks only deletion.
						if (cld_byID.not_Deleted &&
								cld_byName.not_Deleted &&
								cld_byID.not_Corrupted &&
								cld_byName.not_Corrupted)
						{  // all is good
							cld_fi_ary[idx_byName] = null;
							cld_fi_ary[idx_byID] = null;
							// When the name and ID point to the same entry, no sync helper runs
							// here. SyncFiles_recur handles that pair later.
							if (cld_byID == cld_byName)
							{  // both match
								if (APP.Debug_fileSync)
									MyDebug.DPrint(
											sprintf("{0}both match, just continue, and let the sync sort out the latest: {1}", indent,
													fi_loc.FileName), false,
											"matchDirs",
											"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3850, false);
							}
							else
							{  // very rare case where there are matching FileID's but the filenames are different on those FI's
								if (APP.Debug_fileSync)
									MyDebug.DPrint(
											sprintf("{0} very rare case where there are matching FileID's but the filenames are different on those FI's, " +
													" loc: {1}", indent, fi_loc.ToString()), false,
											"matchDirs",
											"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3854, false);
								if (APP.Debug_fileSync)
									MyDebug.DPrint(
											sprintf("{0} but there's also another cldl.FileName that does match the Loc.FileName, but with different ID's " +
													"cld: {1}", indent, cld_byName.ToString()), false,
											"matchDirs",
											"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3855, false);
								if (APP.Debug_fileSync)
									MyDebug.DPrint(
											sprintf("{0} but there's also another cldl.FileName that does match the Loc.FileName, but with different ID's " +
													"cld: {1}", indent, cld_byID.ToString()), false,
											"matchDirs",
											"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3856, false);
								// When two different cloud entries each claim the local entry, the
								// case is only logged and asserted. Nothing is synced and no list
								// changes.
								if (APP.Debug_fileSync)
									MyDebug.DoAssert(false,
											"Not sure how to handle this case, pretty sure the SQL in the DB won't allow for it");
							}
							continue;
						}
						// at most one is good
						if (cld_byID.not_Deleted && cld_byName.isDeleted)
						{	// case of: crate name,delete name, crate name, delete ID
							// only keep the newer version (by ID)
							// in this case, I should ignore cld_byName, and Sync with cld_byID
							// (old) cld_byName has been deleted, by newer cld_byID
							MyFileInfo cloud = cld_byID;
							// Only the chosen cloud entry's slot is cleared. The deleted entry
							// that matched by name stays available to later lookups in this pass.
							cld_fi_ary[idx_byID] = null;
							sync_IDsMatch_NamesDont(indent, fi_loc, cloud);
							continue;
						}
						if (cld_byID.isDeleted && (cld_byName.not_Deleted))
						{   // newer ID does not match, but there is a valid name that does
							// only keep the newer version (by name)
							// in this case, I should ignore cld_byID, and sync with cld_byName
							// case of: crate name,delete ID,crate ID,crate name(no delete)
							MyFileInfo cloud = cld_byName;
							// Mirror of the previous branch: the live name match wins, and the
							// deleted ID match is left in the array.
							cld_fi_ary[idx_byName] = null;
							sync_NamesMatch_IDsDont(indent, fi_loc, cloud);
							continue;
						}
						// If neither case above applies, nothing is synced and no list is changed,
						// so both sides keep their entries.
						if (APP.Debug_fileSync)
							MyDebug.DPrint(
									sprintf("{0} both deleted, ignore them:        loc: {1}", indent, fi_loc.ToString()));
						if (APP.Debug_fileSync)
							MyDebug.DPrint(
									sprintf("{0} both deleted, ignore them:   cld_byID: {1}", indent, cld_byID.ToString()));
						if (APP.Debug_fileSync)
							MyDebug.DPrint(
									sprintf("{0} both deleted, ignore them: cld_byName: {1}", indent, cld_byName.ToString()));
					}
					else if (fi_loc.not_Deleted)
					{	// missing cld, need to push it
						// The out parameter receives the new cloud entry made for a local entry
						// that has no counterpart.
						MyFileInfo cloud;
						sync_MissingCld(indent, fi_loc, out cloud);
						// The new entry is inserted in name order into the cloud directory's real
						// list, not into the snapshot array, so the cloud pass and the directory
						// phase will see it.
						cld_sortedByName.AddSortByName(indent, cloud, 0);
					}
					else
					{	// is deleted, no match, so remove it
						// A deleted local entry with no cloud counterpart is removed from its
						// parent's list, so the later phases never see it.
						fi_loc.parent?.fi_list?.Remove(fi_loc);
					}
				}
			}
			// Match files in Cloud

			indent = indent_in + "cld:  ";
			// Fresh snapshots taken after the local pass, so they include the cloud entries that
			// were just added and leave out the local entries that were just removed. The slots
			// cleared in the first pass do not carry over.
			MyFileInfo[] fil_fi_ary = loc_sortedByName.fi_list.ToArray();
			MyFileInfo[] cld_fi_ary_1 = cld_sortedByName.fi_list.ToArray();
			if (APP.isValid(cld_fi_ary_1))
			{
				for (int k = 0; k < cld_fi_ary_1.Length; ++k)
				{
					APP.Sync_Cloud_Cntr++;
					MyFileInfo cld_fi = cld_fi_ary_1[k];
					MyFileInfo fil_byName = onList_byName(cld_fi, fil_fi_ary, out int idx_byName);
					MyFileInfo fil_byID = onList_byID(cld_fi, fil_fi_ary, out int idx_byID);
					var cld_fi_mod = cld_fi.Modified;
					// Mirror of the local pass with the roles swapped. Note that the local entry
					// goes first in each sync_* call.
					if ((fil_byName != null) && (fil_byID == null))
					{  // fi_loc FileNames match, but ID's don't
						MyFileInfo cloud = fil_byName;
						fil_fi_ary[idx_byName] = null;
						cld_fi_ary_1[k] = null;
						sync_NamesMatch_IDsDont(indent, cloud, cld_fi);
						continue;
					}
					if ((fil_byName == null) && (fil_byID != null))
					{  // fi_loc ID's match, but names don't
						MyFileInfo cloud = fil_byID;
						fil_fi_ary[idx_byID] = null;
						cld_fi_ary_1[k] = null;
						sync_IDsMatch_NamesDont(indent, cloud, cld_fi);
						continue;
					}
					if ((fil_byName != null) && (fil_byID != null))
					{  // fi_loc both match
						// The cloud slot is cleared in every outcome. The local slots are cleared
						// only for the entry that gets used.
						cld_fi_ary_1[k] = null;
						var fil_byName_mod = fil_byName.Modified;
						var fil_byID_mod = fil_byID.Modified;
						// Unlike the local pass, corruption is not checked here.
						if (!fil_byID.isDeleted && !fil_byName.isDeleted)
						{  // all is good
							fil_fi_ary[idx_byName] = null;
							fil_fi_ary[idx_byID] = null;
							if (fil_byID == fil_byName)
							{  // both match
								if (APP.Debug_fileSync)
									MyDebug.DPrint(
											sprintf("{0}both match, just continue, and let the sync sort out the latest: cld: {1}", indent,
													cld_fi.FileName), false,
											"matchDirs",
											"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3960, false);
							}
							else
							{  // very rare case where there are matching FileID's but the filenames are different on those FI's
								if (APP.Debug_fileSync)
									MyDebug.DPrint(
											sprintf("{0} very rare case where there are matching FileID's but the filenames are different on those FI's, " +
													" cld: {1}", indent, cld_fi.ToString()), false,
											"matchDirs",
											"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3964, false);
								if (APP.Debug_fileSync)
									MyDebug.DPrint(
											sprintf("{0} but there's also another cldl.FileName that does match the Loc.FileName, but with different ID's " +
													"loc: {1}", indent, fil_byName.ToString()), false,
											"matchDirs",
											"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3965, false);
								if (APP.Debug_fileSync)
									MyDebug.DPrint(
											sprintf("{0} but there's also another cldl.FileName that does match the Loc.FileName, but with different ID's " +
													"loc: {1}", indent, fil_byID.ToString()), false,
											"matchDirs",
											"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 3966, false);
								if (APP.Debug_fileSync)
									MyDebug.DoAssert(false,
											"Not sure how to handle this rare case",
											"matchDirs",
											"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs",
											3967);
							}
							continue;
						}
						// at most one is good
						if (fil_byID.isDeleted && fil_byName.not_Deleted)
						{	// case of: crate name,delete name, crate name, delete ID
							// only keep the newer version (by name)
							// in this case, I should ignore fil_byID_xx, and sync with fil_byName
							MyFileInfo cloud = fil_byName;
							// The live name match is used. The deleted entry that matched by ID
							// stays in the array.
							fil_fi_ary[idx_byName] = null;
							sync_NamesMatch_IDsDont(indent, cloud, cld_fi);
							continue;
						}
						if (fil_byID.not_Deleted && fil_byName.isDeleted)
						{   // newer ID does not match, but there is a valid name that does
							// only keep the newer version (by ID)
							// in this case, I should ignore fil_byName_xx, and sync with fil_byID
							// case of: crate name,delete ID,crate ID,crate name(no delete)
							MyFileInfo cloud = fil_byID;
							// The live ID match is used. The deleted entry that matched by name
							// stays in the array.
							fil_fi_ary[idx_byID] = null;
							sync_IDsMatch_NamesDont(indent, cloud, cld_fi);
							continue;
						}
						// When both local candidates are deleted, the pair is only logged.
						if (APP.Debug_fileSync)
							MyDebug.DPrint(
									sprintf("{0} both deleted, ignore them: loc_byID:   {1}", indent, fil_byID.ToString()));
						if (APP.Debug_fileSync)
							MyDebug.DPrint(
									sprintf("{0} both deleted, ignore them: loc_byName: {1}", indent, fil_byName.ToString()));
					}
					else if (cld_fi.not_Deleted)
					{	// missing loc, need to pull it
						MyFileInfo fil;
						// sync_MissingLoc produces a local entry for a cloud entry that has no
						// local counterpart.
						sync_MissingLoc(indent, cld_fi, out fil);
						// Inserted in name order into the local directory's list, so the directory
						// phase can find it.
						loc_sortedByName.AddSortByName(indent, fil, 0);
					}
					else
					{	// is deleted, no match, so remove it
						// A deleted cloud entry with no local counterpart is removed from its
						// parent's list.
						cld_fi.parent?.fi_list?.Remove(cld_fi);
					}
				}
			}
			// Only the local tree is re-sorted. Entries added on the cloud side were already
			// placed by AddSortByName.
			SortByName_recur(indent, loc_sortedByName);
			// recurse on all the dirs
			indent = indent_in + "dir:  ";
			// Taken after both passes and the sort, so the directory phase sees the final children
			// on both sides.
			MyFileInfo[] loc_matched_fi_ary = loc_sortedByName.fi_list.ToArray();
			MyFileInfo[] cld_matched_fi_ary = cld_sortedByName.fi_list.ToArray();
			if (APP.isValid(loc_matched_fi_ary))
			{
				if (APP.Debug_fileSync)
					MyDebug.DPrint(
							sprintf("{0} loc_sortedByName: {1}", indent, (loc_sortedByName).ToString()), false,
							"matchDirs",
							"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 4022, false);
				if (APP.Debug_fileSync)
					MyDebug.DPrint(
							sprintf("{0} cld_sortedByName: {1}", indent, (cld_sortedByName).ToString()), false,
							"matchDirs",
							"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 4023, false);
				for (int k = 0; k < loc_matched_fi_ary.Length; ++k)
				{
					APP.Sync_Cloud_Cntr++;
					MyFileInfo fi_loc = loc_matched_fi_ary[k];
					// Deleted directories and plain files are skipped. Only live local directories
					// need a cloud twin.
					if ((!fi_loc.isDeleted) && fi_loc.isDirectory)
					{
						MyDebug.DPrint(
								sprintf("{0} match this dir: {1}", indent, fi_loc.ToString()));
						// The twin is found by name only. Its index is not needed.
						MyFileInfo subdir = onList_byName(fi_loc, cld_matched_fi_ary, out int dummy);
						// A missing twin is logged and asserted, and the match returns false.
						if (subdir == null)
						{
							MyDebug.DPrint(
									sprintf("{0} Must have matching entries here =======================================================", indent));
							DumpNestedFileList(indent, fi_loc,
									"matchDirs",
									"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 4040
									);
							MyDebug.DPrint(
									sprintf("{0} Must have matching entries here =======================================================", indent), false,
									"matchDirs",
									"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 4041, false);
							MyDebug.DPrint(
									sprintf("{0} Must have matching entries here =======================================================", indent), false,
									"matchDirs",
									"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 4043, false);
							MyDebug.DPrint(
									sprintf("{0} loc: {1}", indent, fi_loc.ToString()), false,
									"matchDirs",
									"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 4044, false);
							MyDebug.DPrint(
									sprintf("{0} cld is null", indent), false,
									"matchDirs",
									"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 4045, false);
							MyDebug.DoAssert(false, "Must have matching entries here",
									"matchDirs",
									"/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreFileIO/MyFileSystem.cs", 4046);
							return false;
						}
						// Recursion matches the children of this pair of directories. A failure at
						// any depth ends the whole match with false.
						if (!matchDirs(indent + "    ", fi_loc, subdir))
						{   // recurse
							return false;
						}

					}
				}
			}
			// Reached only when every live local subdirectory had a twin and every recursive call
			// succeeded.
			return retval;
		}
	}
}
