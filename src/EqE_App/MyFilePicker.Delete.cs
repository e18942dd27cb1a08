/*
 * Deletes picked files and folders after a confirmation prompt, and also holds a generic array
 * cursor, MyForEach. DeleteFiles counts the selection, refuses top directories and parentless
 * entries, then opens an OK/Cancel box whose OK callback runs onOk1. onOk1 deletes each entry
 * (folders depth-first through delete_dir_recur), clears its history and page, then closes editors
 * and reloads the picker root. delete_file_or_dir removes the local copy, then deletes non-MyDocs
 * files in the cloud and queues an error message on failure. The recursive folder walk steps
 * through its children with MyForEach.
 */
using System;
using System.Runtime.Serialization.Json;
using System.Linq;
using System.Runtime.InteropServices;

namespace EqE_App {
	public partial class MyFilePicker {

		/// <summary>
		/// Depth-first search by FileID that descends into a directory before moving to later
		/// siblings, so the first match in that order is returned; null for a null list or no
		/// match.
		/// </summary>
		private static TMA_Cloud.MyFileInfo searchObjs_recur(string indent, MyLinkedList<TMA_Cloud.MyFileInfo> list, Guid guid) {
			TMA_Cloud.MyFileInfo ret_fi = null;
			if (list == null) {
				return ret_fi;
			}
			for (int i = 0; i < list.Count; i++) {
				TMA_Cloud.MyFileInfo fi = list.AtIndex(i);
				_ = fi.FileName;
				if (guid == fi.FileID) {
					ret_fi = fi;
					break;
				}
				else if (fi.isDirectory) {
					TMA_Cloud.MyFileInfo add_fi = searchObjs_recur(indent + "    ", fi.getList, guid);
					if (add_fi != null) {
						ret_fi = add_fi;
						break;
					}
				}
			}
			return ret_fi;
		}

		/// <summary>
		/// Counts each entry plus all descendants of directories, e.g. one file and a folder
		/// holding two files gives 1 + 1 + 2 = 4; returns 0 when APP.isValid(files, 1) rejects the
		/// list.
		/// </summary>
		private int getSubFiles_recur(string indent, MyLinkedList<TMA_Cloud.MyFileInfo> files) {
			int ret = 0;
			if (!APP.isValid(files, 1)) {
				return ret;
			}
			foreach (TMA_Cloud.MyFileInfo fi in files) {
				ret++;
				if (fi.isDirectory) {
					ret += getSubFiles_recur(indent + "   ", fi.getList);
				}
			}
			return ret;
		}

		public void DeleteFiles(string indent, MyLinkedList<TMA_Cloud.MyFileInfo> files) {
			if (!APP.isValid(files, 1)) {
				return;
			}
			// Only the first entry's directory and name appear in the prompt; the rest are summed
			// up by the count.
			string fileName = files.AtIndex(0).FileName;	
			string dirStr = files.AtIndex(0).getDirPathStr();
			string more = "";
			int num_subs = getSubFiles_recur(indent, files);
			// The count includes the first entry itself, so the 4 above becomes "and 3 more"; with
			// a single entry nothing is added.
			if (num_subs > 1) {
				more = DebugStuff.Global.sprintf("and {0} more", num_subs - 1);
			}
			// This check runs before any prompt, so one top directory or parentless entry cancels
			// the whole batch with nothing deleted.
			for (int i = 0; i < files.Count; i++) {
				TMA_Cloud.MyFileInfo fi = files.AtIndex(i);
				if (fi.isTopDir) {
					MyForms.OpenMsgBox_OKBut(indent, "Cannot delete a Top Directory", MyForms.getTopInstance(""));
					return;
				}
				if (fi.parent == null) {	// top level shared file
					MyForms.OpenMsgBox_OKBut(indent, "Cannot delete a Top Level or ShareFile", MyForms.getTopInstance(""));
					return;
				}
			}

			dumpObjs(indent);
			string[] msg = new string[3] { "Delete? ", dirStr + fileName, more };
			// Only OK does anything: it runs onOk1 and returns true; no cancel handler is given.
			MyForms.OpenMsgBox_OKBut_CancelBut(indent, msg, str => {
				onOk1(indent, files);
				return true;
			}, null);
		}

		/// <summary>
		/// Stops at the first failed deletion: entries already deleted stay gone, and the later
		/// entries and the final cleanup (closing editors, hiding the message, reloading the
		/// picker) are skipped.
		/// </summary>
		public void onOk1(string indent, MyLinkedList<TMA_Cloud.MyFileInfo> files) {
			DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf("{0}Got OK", indent) );
			for (int i=0; i < files.Count; i++) {
				TMA_Cloud.MyFileInfo fi = files.AtIndex(i);
				if (fi.isDirectory) {
					if (!delete_dir_recur(indent, fi)) {
						return;				
					}
				}
				else {
					if (!delete_file_or_dir(indent, fi)) {
						return;				
					}
				}
				// History and open page are cleared only for entries whose deletion succeeded.
				MyForms.Form_Home.removeEntryFromHistoryList(indent, fi);
				MyProject.closePageForFileName(indent, fi.FileName);
			}
			// Runs once all entries succeed, reloading the picker from its root so deleted entries
			// disappear from the list.
			MyForms.Form_Editor.closeAllFiles(indent);
			MyForms.Form_Picker._this_.TurnMsg_Off(indent);
			APP.getFilePicker(indent)?.LoadPickerList_Root("");
		}

		/// <summary>
		/// Post-order delete: all children first, the directory itself last, so a folder is only
		/// removed once its contents are. Walks an array taken from dir.getList and returns false
		/// at the first failure, leaving the rest in place.
		/// </summary>
		public static bool delete_dir_recur(string indent, TMA_Cloud.MyFileInfo dir) {
			MyForEach<TMA_Cloud.MyFileInfo> iter = new MyForEach<TMA_Cloud.MyFileInfo>(dir.getList.ToArray());
			while (iter.inRange) {
				TMA_Cloud.MyFileInfo fi = iter.current;
				if (fi.isDirectory) {
					if (!delete_dir_recur(indent + "    ", fi)) {
						return false;
					}
				}
				else {
					if (!delete_file_or_dir(indent, fi)) {
						return false;
					}
				}
				iter.next();
			}
			return delete_file_or_dir(indent, dir);
		}

		/// <summary>
		/// The local copy is removed before anything else, whatever follows. MyDocs files end there
		/// with true. Other files are deleted in the cloud; on success the file-system record is
		/// removed, on failure a three-line message (name, "Failed", error text) is queued as an
		/// eSendErrMsg to-do and false is returned, with the local copy already gone.
		/// </summary>
		public static bool delete_file_or_dir(string indent, TMA_Cloud.MyFileInfo file) {
			MyFileSystem.DeleteLocalFile(indent, file);
			if (file.isMyDocsFile) {
				return true;
			}
			string errMsg;
			if (TMA_Cloud.xCloud.Delete_Cloud(indent, file, out errMsg, false)) {
				MyFileSystem.myFS_DeleteFile(indent, file, false);
			}
			else {
				MyArrayList<string> msgs = new MyArrayList<string>();
				msgs.Add("Delete " + file.FileName);
				msgs.Add("Failed");
				msgs.Add(errMsg);
				APP.addMyToDo(indent, APP.eToDo.eSendErrMsg, msgs, null, null, null);
				return false;
			}
			return true;
		}

		public static MyLinkedList<TMA_Cloud.MyFileInfo> MarkedFilesDirs_List = new MyLinkedList<TMA_Cloud.MyFileInfo>("");
		private static MyLinkedList<TMA_Cloud.MyFileInfo> ___DirStackList = null;
		public static TMA_Cloud.MyFileInfo __Last_MyDocs_DirOpened_fi = null;

		public static MyQueue<byte[]> ListenQueue = new MyQueue<byte[]>();
		private static int kBufferMillis = 500;
		private static bool ___Recording = false;
		private static bool ___Listening = false;
		private static TMA_Cloud.MyFileInfo ___last_Dir_Opened = null;
		public static MyLinkedList<TMA_Cloud.MyFileInfo> use_this_list = null;

		/// <summary>
		/// Pairs a group with a contacts list that starts empty for callers to fill.
		/// </summary>
		public class SharedGroupContacts {
			public TMA_Cloud.CloudML.MyGroup group;
			public MyLinkedList<TMA_Cloud.CloudML.MyGroupContact> contacts;
			public SharedGroupContacts(string indent, TMA_Cloud.CloudML.MyGroup _group) {			 
				group = _group;
				contacts = new MyLinkedList<TMA_Cloud.CloudML.MyGroupContact>("");
			}
		}
		/// <summary>
		/// Source and destination of a file move or copy; the constructor logs both, using PathName
		/// when valid and ToString otherwise, so neither argument may be null.
		/// </summary>
		public class FromToPair_Fi {
			public TMA_Cloud.MyFileInfo from;
			public TMA_Cloud.MyFileInfo too;
			public FromToPair_Fi(string indent, TMA_Cloud.MyFileInfo _from, TMA_Cloud.MyFileInfo _too) {
				from = _from;
				too = _too;
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}From-To-Pair:              {1}", indent, (APP.isValid(from.PathName) ? from.PathName : from.ToString()) ) );
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}From-To-Pair: ========>>>  {1}", indent, (APP.isValid(too.PathName) ? too.PathName : too.ToString()) ) );
			}
		}

		public enum eSortOrder {
			none,
			Sort_User,
			Sort_UserFiles,
			Sort_Shared,
			Sort_Group,
			Sort_TMA,
			Sort_Trash,
			Sort_Downloads,
		}

		/// <summary>
		/// Builds a tree rooted at the directory two levels above the process working directory,
		/// only when that directory exists.
		/// </summary>
		private void PopulateTreeView(string indent) {
			TMA_Cloud.MyFileInfo fi;
			var myDir = new System.IO.DirectoryInfo("../..");
			if (myDir.Exists) {
				fi = TMA_Cloud.MyFileInfo.make_myDocs_FileInfo(indent, null, myDir.Name, false);
				myGetDirectories(indent, fi);
			}
		}

		/// <summary>
		/// Recursively lists subdirectories only (no files); each child is marked as a directory
		/// and filled fully before being added to its parent in name order.
		/// </summary>
		private void myGetDirectories(string indent, TMA_Cloud.MyFileInfo dir) {
			string[] str_list = System.IO.Directory.GetDirectories(dir.PathName, "*");
			if (APP.isValid(str_list)) {
				foreach (string path in str_list) {
					TMA_Cloud.MyFileInfo fi = TMA_Cloud.MyFileInfo.make_myDocs_FileInfo(indent, dir, path, false);
					fi.isDirectory = true;
					myGetDirectories(indent + "   ", fi);
					dir.AddSortByName(indent, fi);
				}
			}
		}
	}



	/// <summary>
	/// Index cursor over a fixed array; inRange is false for a null array or an index outside
	/// 0..Length-1, and then current and atIndex return default(T).
	/// </summary>
	public class MyForEach<T> {
		private T[] array;
		public int idx;
		private bool myReverse;
		public int Length {
			get {
				if (array == null) {
					return 0;
				}
				return array.Length;
			}
		}
		public T[] getArray() {
			return array;
		}

		/// <summary>
		/// Returns the element at idx and then advances, so the first call yields element 0.
		/// </summary>
		private T getNext() {
			if (array != null && idx < array.Length) {
				return array[idx++];
			}
			return default(T);
		}

		/// <summary>
		/// Returns the element and then steps back; after element 0 idx becomes -1 and further
		/// calls return default(T).
		/// </summary>
		private T getPrev() {
			if (array != null && idx >= 0 && idx < array.Length) {
				return array[idx--];
			}
			return default(T);
		}

		public int currentIdx {
			get {
				return idx;
			}
		}

		public static bool reverse {
			get { return true; }
		}

		/// <summary>
		/// The reverse argument only chooses the starting index; it does not set myReverse, so
		/// next() still moves forward. With a 3-element array and no start_idx, forward starts at 0
		/// and reverse at 2.
		/// </summary>
		public MyForEach(T[] _array, bool reverse = false, int start_idx = -1) {
			array = _array;
			if (!reverse) {
				if (array != null && start_idx < array.Length) {
					idx = start_idx;
				}
				else {
					idx = 0;
				}
			}
			else {
				if (array != null) {
					if (start_idx < array.Length && start_idx >= 0) {
						idx = start_idx;
					}
					else {
						idx = array.Length - 1;
					}
				}
				else {
					idx = 0;
				}
			}
			// Clamps the default start_idx of -1 to 0; a forward start past the end (5 on 3
			// elements) was already reset to 0.
			idx = Math.Max(0, idx);
		}
		public static MyForEach<T> init_new(MyLinkedList<T> list, bool reverse = false) {
			int out_idx;
			return init_new(list, out out_idx, reverse);
		}
		/// <summary>
		/// Returns null with out_idx 0 for a null or empty list; otherwise sets the direction and
		/// puts the cursor on the first or last element to match.
		/// </summary>
		public static MyForEach<T> init_new(MyLinkedList<T> list, out int out_idx, bool reverse = false) {
			MyForEach<T> ret = null;
			if (list != null && list.Count != 0) {
				ret = new MyForEach<T>(list.ToArray());
				ret.myReverse = reverse;
				if (reverse) {
					ret.idx = list.Count - 1;
				}
				else {
					ret.idx = 0;
				}
				out_idx = ret.idx;
			}
			else {
				out_idx = 0;
			}

			return ret;
		}
		/// <summary>
		/// Leaves instance null for an empty list, so iterate on it returns false at once.
		/// </summary>
		public static void init(out MyForEach<T> instance, MyLinkedList<T> list, bool reverse = false) {
			if (list != null && list.Count != 0) {
				instance = new MyForEach<T>(list.ToArray());
				instance.myReverse = reverse;
				if (reverse) {
					instance.idx = list.Count - 1;
				}
				else {
					instance.idx = 0;
				}
			}
			else {
				instance = null;
			}
		}
		public static void init(out MyForEach<T> instance, MyArrayList<T> list, bool reverse = false) {
			if (list != null && list.Count != 0) {
				instance = new MyForEach<T>(list.ToArray());
				instance.myReverse = reverse;
				if (reverse) {
					instance.idx = list.Count - 1;
				}
				else {
					instance.idx = 0;
				}
			}
			else {
				instance = null;
			}
		}
		public static void init(out MyForEach<T> instance, MyStackList<T> list, bool reverse = false) {
			if (list != null && list.Count != 0) {
				instance = new MyForEach<T>(list.ToArray());
				instance.myReverse = reverse;
				if (reverse) {
					instance.idx = list.Count - 1;
				}
				else {
					instance.idx = 0;
				}
			}
			else {
				instance = null;
			}
		}

		/// <summary>
		/// Yields the current element and moves one step in the cursor's direction, returning false
		/// once a null is produced or the instance is null.
		/// </summary>
		public static bool iterate(out T item, ref MyForEach<T> instance) {
			if (instance != null) {
				if (instance.myReverse) {
					item = instance.getPrev();
					return (item == null) ? false : true;
				}
				else {
					item = instance.getNext();
					return (item == null) ? false : true;
				}
			}
			item = default(T);
			return false;
		}
		public T atIndex(int idx) {
			if (idx >= 0 && array != null && idx < array.Length) {
				return array[idx];
			}
			return default(T);
		}
		public bool inRange {
			get {
				return (idx >= 0 && array != null && idx < array.Length);
			}
		}
		public T current {
			get {
				T ret;
				ret = default(T);
				if (inRange) {
					ret = array[idx];
				}
				return ret;
			}
		}
		/// <summary>
		/// Steps by direction and reports whether the new index is still in range; idx keeps
		/// changing past the ends, so inRange stays false afterwards.
		/// </summary>
		public bool next() {
			if (myReverse) {
				return prev();
			}
			else {
				return _next();
			}
		}
		private bool _next() {
			bool ret = false;
			if (array != null) {
				idx++;
				ret = inRange;
			}
			return ret;
		}

		public bool prev() {
			bool ret = false;
			if (array != null) {
				idx--;
				ret = inRange;
			}
			return ret;
		}
	}
}
