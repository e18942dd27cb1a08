/*
 * Loads a project from a file entry, runs opening and folder navigation in the picker list, and
 * implements a mark, copy and paste flow. getProjectFromFile reads the file's text from the cloud,
 * from local storage or both, then builds a project from its decoded attributes. OpenFile_sync and
 * OpenFiles open files, toggle folders, and keep arrowControlStack, DirStackList and
 * lastOpened_Dir in step with what is open. CopyToClipBrd fills the shared MarkedFilesDirs_List
 * with marked entries; for MyDocs entries it expands them into a flat list in which each directory
 * comes before its contents. PasteAll turns a source list into FromTooPair_List pairs and copies
 * them in that order.
 */
using System;
using System.IO;
using System.Collections;

using DebugStuff;
using static EqE_App.MyForms;
using TMA_Cloud;

using MyCallBack = System.Action<object>;

/*
 *  The Picker "list" page
 */
namespace EqE_App
	{
	//==============================
	public partial class MyFilePicker
	//==============================
		{
		//================================
		public static MyProject getProjectFromFile(string indent, MyFileInfo fi)
		//================================
			{
			// Any exception is caught below before retProj is assigned, so every failure path
			// returns null.
			string file = "";
			MyProject retProj = null;
			try
				{
				eFileLoc location = fi.FileLoc;
				switch (location)
					{
					// cloud_my tries the cloud copy first and falls back to the local copy; the
					// method returns null only when neither is valid.
					case eFileLoc.cloud_my:
						FS_Attribute att;
						string errMsg_my;
						file = xCloud.GetCloudFile(indent, fi, out att, out errMsg_my);
						if (!APP.isValid(file))
							{
							file = MyFileSystem.GetLocalFile(indent, fi); // Raw-xml
							if (!APP.isValid(file))
								{
								file = null;
								return null;
								}
							}
						fi.Permission = att.permission;
						fi.EditedBy = att.edited_by;
						break;
					// cloud_only has no local fallback, so a failed cloud read returns null at
					// once.
					case eFileLoc.cloud_only:
						FS_Attribute att2;
						string errMsg = null;
						file = xCloud.GetCloudFile(indent, fi, out att2, out errMsg);
						if (!APP.isValid(file))
							{
							if (!APP.isValid(errMsg))
								errMsg = "File not found offline";
							return null;
							}
						fi.Permission = att2.permission;
						fi.EditedBy = att2.edited_by;
						break;
					// local, none and any unlisted location all read the local file.
					case eFileLoc.local:
					case eFileLoc.none:
					default:
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} eFileLoc.none defaults to local: {1}", indent, fi.ToString()), false);
						file = MyFileSystem.GetLocalFile(indent, fi);
						break;
					}

				// fixXml runs before the validity check, so whatever was loaded is normalised
				// before it is tested.
				file = ML.fixXml(file);
				if (APP.isValid(file))
					{
					string file_attrs, retStr;
					// The decoded attribute text is what the project is built from; an empty
					// result returns null without building anything.
					xCloud.decodeFileAttributes(indent, file, out file_attrs);
					retStr = file_attrs;
					if (retStr != "")
						{
						if (file.StartsWith("<file"))    // if the file is for a HIDDEN Device, local members are missing, decode properly
							retStr = ML.StripElementOuter(indent, retStr, "file");
						int error = 0;
						// The error code is not inspected; retProj is whatever BuildProjectFromXml
						// returns.
						retProj = APP.BuildProjectFromXml(indent, retStr, fi, out error, false, false);
						}
					else
						return null;
					}
				else
					return null;
				}
			catch (Exception jj)
				{
				Global.DumpException(jj);
				}

			return retProj;
			}

		//================================
		public void makeDirPath(string indent, MyFileInfo fi)
		//================================
			{
			// Rebuilds DirStackList as a root-first breadcrumb. For C inside B inside A, C is
			// added first, then B and A are each inserted at the front, giving A, B, C, and each
			// ancestor is marked open. A MyDocs entry returns with only itself in the list and
			// without refreshing.
			DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}{1}", indent, fi.FileName), false);
			DirStackList.Clear("");
			DirStackList.Add(fi);
			MyFileInfo parent = fi.parent;
			if (fi.isMyDocsFile)
				{
				return;
				}
			while (parent != null)
				{
				parent.isOpen = true;
				DirStackList.AddFirst(parent);
				parent = parent.parent;
				}
			Form_Picker._this_._myHeaderPnl.refreshMe_BM(indent, "makeDirPath");
			Form_Picker._this_.refreshMe(indent);
			}

		/// <summary>
		/// Static wrapper over ___last_Dir_Opened that logs each assignment.
		/// </summary>
		public static MyFileInfo lastOpened_Dir
			{
			get { return ___last_Dir_Opened; }
			set
				{
				DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("setting last_Dir_Opened: {0} ", value?.ToString()), false);
				___last_Dir_Opened = value;
				}
			}

		//================================
		public void OpenFile_sync(string indent, MyFileInfo fi = null)
		//================================
			{
			// When no entry is passed, the selected picker row supplies both the entry and
			// lineNum; otherwise lineNum stays 0, which matters only for the LiveShare check
			// below.
			DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}here {1}", indent, fi?.ToString()), false);
			int lineNum = 0;

			if (fi == null)
				{
				fi = getFileFromPickerList(indent, out lineNum);
				}
			if (fi != null)
				{
				// A non-MyDocs file without a FileID returns here, before the waiting icon and
				// messages are turned off at the end.
				if (!fi.isDirectory
				&& !fi.isMyDocsFile
				&& fi.FileID == Guid.Empty)
					{
					MyDebug.DPrint_eyeCatcher(DebugStuff.Global.sprintf("{0}Invalid fileID ", indent));
					return;
					}

				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}filename: {1}", indent, fi.FileName), false);
				// Folder toggles push arrowControlStack on open and pop it on close. The push or
				// pop is chosen from isOpen before it is flipped, so the stack depth follows the
				// number of open folders.
				if (fi.isMyDocsFile)
					{
					if (fi.isDirectory)
						{
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} is folder  {1}", indent, fi.ToString()), false);
						makeDirPath(indent, fi);           // 2023.06.23 build the text so that we can back to our spot
						if (!fi.isOpen)
							{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}arrowControlStack << {1}", indent, fi.FileName), false);
							arrowControlStack.Push(fi);
							}
						else
							{
							MyFileInfo popped = arrowControlStack.Pop();
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}arrowControlStack popped >> {1}    should match    {2}", indent, popped?.FileName, fi.FileName), false);
							}
						fi.isOpen = !fi.isOpen;
						// The MyDocs folder's contents are reloaded after every toggle, both
						// opening and closing.
						LoadMyDocs_PickerList(indent, fi);
						}
					else
						{
						MyFileSystem.ClearMarked_FI_all(indent, MyFileSystem.myRootFileInfo);
						Form_Home.OpenFile(indent, fi, false);
						}
					}
				else
					{
					// A deleted entry only shows a message; it is neither opened nor toggled.
					if (fi.isDeleted)
						{
						// display msg
						MyFileSystem.ClearMarked_FI_all(indent, MyFileSystem.myRootFileInfo);     // 2023.11.30. to prevent the wrong copy job from triggering if marked flag is accidentally left on
						APP.SendMsgBox_OK(indent, fi.FileName + " is deleted", APP.defaultMsg_OK);
						}
					else if (fi.isDirectory)
						{
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}filename: {1}  is folder", indent, fi.FileName), false);
						makeDirPath(indent, fi);
						if (!fi.isOpen)
							{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}arrowControlStack << {1}", indent, fi.FileName), false);
							arrowControlStack.Push(fi);
							// The LiveShare sync runs only when the share folder is being opened
							// and was picked from its fixed row kShareFileRowNum.
							if (fi.FileName != null
							 && fi.FileName.Equals(kShareFileName)
							 && lineNum == kShareFileRowNum)
								{
								Form_Picker._this_.TurnMsg_On(indent, "Please wait", "Syncing LiveShare folder");
								DebugStuff.MyDebug.DPrint_Output(DebugStuff.Global.sprintf("{0}Refresh_myShare_files for '{1}'", indent, fi.FileName), false);
								Refresh_myShare_files(indent, fi);
								}
							}
						else if (!fi.FileName.Equals(kShareFileName))
							{
							MyFileInfo popped = arrowControlStack.Pop();
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}arrowControlStack popped >> {1}    should match    {2}", indent, popped?.FileName, fi.FileName), false);
							}
						fi.isOpen = !fi.isOpen;
						// The folder is recorded as last opened, other open directories are
						// handled and the root list is rebuilt to show the new state.
						lastOpened_Dir = fi;
						closeOpenDirs(indent, fi);
						LoadPickerList_Root(indent);
						}
					else
						{
						MyFileSystem.ClearMarked_FI_all(indent, MyFileSystem.myRootFileInfo);
						Form_Home.OpenFile(indent, fi, false);
						}
					}
				}
			// Reached on every path except the invalid FileID return: clears the waiting icon,
			// refreshes the top form and turns off messages on all forms.
			APP.doWaitingIcon = false;
			MyFormType top_form = MyForms.getTopInstance("");
			top_form?.refreshMe(indent);
			MyForms.TurnMsgs_Off_allForms(indent);
			}

		//==========================
		public void LoadMyDocs_PickerList(string indent, MyFileInfo fi)
		//========================
			{
			// The top MyDocs directory is re-pointed at this folder and refilled before it is
			// recorded as last opened.
			setup__top_MyDocs_Directory(indent, fi.PathName);
			lastOpened_Dir = fi;

			DebugStuff.MyDebug.DPrint_eyeCatcher(DebugStuff.Global.sprintf("{0} Using Device Pickers: {1}", indent, fi.PathName));
			}

		//================================
		public void setup__top_MyDocs_Directory(string indent, string new_path)
		//================================
			{
			// The path must be set before Clear and the fetch, because Get_myDocs_files fills the
			// directory it is given.
			Form_Picker.top_MyDocs_Directory.PathName = new_path;
			Form_Picker.top_MyDocs_Directory.Clear(indent);

			getMyPicker().Get_myDocs_files(indent, Form_Picker.top_MyDocs_Directory);
			}




		//=======================
		public void findCheckedFI(string indent, ref ArrayList outArray, MyLinkedList<MyFileInfo> list)
		//=======================
			{
			// Walks the tree depth-first, adding checked entries to outArray. ret_found is set
			// once a checked directory is added, and from then on no file is added and no
			// directory is descended. cur_dbl_found is set once a checked file is added, and later
			// directories are neither added nor descended. Both flags are local to each level. For
			// [dirA checked, file b checked] only dirA is collected; for [file b checked, dirA
			// checked] only b is.
			bool ret_found = false;
			bool cur_dbl_found = false;
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}", indent), false);
			if (list != null 
			 && list.Count > 0)
				{
				// Iterates over a ToArray snapshot of the list.
				foreach (MyFileInfo obj in list.ToArray())
					{
					string prefix = " ";
					if (obj.isDirectory)
						{
						if (!cur_dbl_found)
							{
							if (obj.isChecked)
								{
								outArray.Add(obj);
								ret_found = true;
								}
							}
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}   {2}\\", indent, prefix, obj.FileName), false);
						if (!ret_found && !cur_dbl_found)
							{
							findCheckedFI(indent+"   ", ref outArray, obj.getList);
							}
						}
					else
						{
						if (!ret_found && obj.isChecked)
							{
							outArray.Add(obj);
							cur_dbl_found = true;
							}
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}   {2}", indent, prefix, obj.FileName), false);
						}
					}
				}
			}

		//=======================
		public void CopyDirInfo_recur(string indent, MyFileInfo source_fi, MyLinkedList<MyFileInfo> newList, MyFileInfo parent_dir)
		//=======================
			{
			// Each child is copied with a fresh Guid and appended to newList. Subdirectories
			// recurse through Copy_myFileInfo_NewGuid, which calls back here with the same
			// parent_dir.
			if (source_fi.isDirectory && source_fi.getList != null)		// add the info so it can be recut and/or pasted
				{
				foreach (MyFileInfo tmp_fi in source_fi.getList)
					{
					MyFileInfo new_fi = Copy_myFileInfo_NewGuid(indent, tmp_fi, parent_dir);
					new_fi.parent = parent_dir;
					new_fi.parent_DirID = parent_dir.FileID;
					newList.Add(new_fi);
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Copy {1}", indent, tmp_fi.FileName), false);
					}
				}
			}

		//=======================
		public MyFileInfo Copy_myFileInfo_NewGuid(string indent, MyFileInfo fi, MyFileInfo parent_dir)
		//=======================
			{
			// A directory gets a new entry with a new Guid and Modified set to the current UTC
			// time, and its children are copied too. A file is copied by CopyFileInfo_NewGuid,
			// then keeps the source's EditedBy, isDeleted and Modified values.
			MyFileInfo ret_fi = null;
			if (fi.isDirectory)
				{
				ret_fi = MyFileInfo.createInfoForDir(fi.Owner, fi.Owner_id, fi.myGroup, Guid.NewGuid(), fi.FileName, null, fi.FileLoc, fi.isDeleted);
				ret_fi.Modified = DateTime.UtcNow;
				CopyDirInfo_recur(indent+"    ", fi, ret_fi.getList, parent_dir);
				}
			else
				{
				ret_fi = MyFileSystem.CopyFileInfo_NewGuid(indent, fi);
				ret_fi.EditedBy = fi.EditedBy;
				ret_fi.isDeleted = fi.isDeleted;
				ret_fi.Modified = fi.Modified;
				}
				return ret_fi;
			}

		//=======================
		public bool OpenFiles(string indent, MyFileInfo fi_to_open = null, bool isCascaded = false)
		//=======================
			{
			// Returns true only when marked entries were opened or an explicit entry was given.
			bool retb = false;       // Flags use of doubleClick or cascade, so the wrong error message doesn't pop up
			MyLinkedList<MyFileInfo> fi_list = getMarked_fileInfo(indent, null);     // purposefully not readonly - bad things happen w/o editing
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}OpenFiles:    fi_list: {1}", indent, fi_list?.Count), false);
			bool kSkipRefresh = false;
			// An explicit entry is opened only when it is a file; a directory is ignored, but true
			// is still returned and the marks are left untouched.
			if (fi_to_open != null)
				{
				if (!fi_to_open.isDirectory)
					{
					Form_Home.OpenFile(indent, fi_to_open, kSkipRefresh, isCascaded);
					APP.RefreshMe(indent, APP.UserSpace_VS);
					}
				return true;
				}

			// The caller's isCascaded is replaced: cascading happens whenever more than one entry
			// is marked.
			isCascaded = fi_list.Count > 1;
			if (APP.isValid(fi_list, 1))
				{
				// Only the first file is opened with refresh on. With three marked files the first
				// opens with kSkipRefresh false, the next two with true, and because 3 > 1 the
				// editor cascades them afterwards.
				MyForEach<MyFileInfo> loop_fi = new MyForEach<MyFileInfo>(fi_list.ToArray());
				while (loop_fi.inRange)
					{
					MyFileInfo fi = loop_fi.current;
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}OpenFile: kSkipRefresh {1}       {2}", indent, kSkipRefresh, fi.ToString()), false);
					if (!fi.isDirectory)
						{
						Form_Home.OpenFile(indent, fi, kSkipRefresh, isCascaded);
						kSkipRefresh = true;
						}
					else
						{
						// Marked directories are toggled through OpenFile_sync rather than opened
						// in the editor.
						getMyPicker().OpenFile_sync(indent, fi);
						}
					loop_fi.next();
					}
				if (isCascaded)
					Form_Editor.BT_Clk__cascadeBut(indent);
				retb = true;
				APP.RefreshMe(indent, APP.UserSpace_VS);
				}
			else
				{
				// With nothing marked, the selected row is treated as a double-click; a negative
				// index means no row is selected, so a message is shown instead.
				int pickerIndex = _myFilePickerList.List_SelectedRow;   
				if (pickerIndex >= 0)
					{
					Form_Picker._this_.do__ListDoubleClick(_myFilePickerList, pickerIndex);
					}
				else
					APP.SendMsgBox_OK(indent, "No files Marked or selected.", "Please check the box(s) in the left column", "All files must be in the same folder", MyFormType.myDoNothing_OK);
				}


			// Marks are cleared on every path that gets past the explicit-entry return.
			foreach (MyFileInfo fi in fi_list)
				{
				fi.isMarked = false;
				}

			Form_Picker.clrHeaderHelpMessage(indent);

			return retb;
			}

		//==============================
		public void load_MyDocs_Clipboard(string indent, MyLinkedList<MyFileInfo> fi_list)
		//==============================
			{
			// Works on MarkedFilesDirs_List itself. The snapshot must be taken before the clear,
			// because load_FI2CopyList_from appends back into the same list.
			MyFileInfo[] my_array = MarkedFilesDirs_List.ToArray();
			MarkedFilesDirs_List.Clear("");
			load_FI2CopyList_from(indent, my_array);
			}

		//==============================
		public void load_FI2CopyList_from(string indent, MyFileInfo[] fi_list, string subDirPath="")            // Used to load the marked dirs for clipboard paste
		//==============================
			{
			// Expands only when the first entry is a MyDocs entry. Entries are appended in
			// pre-order, each directory before its contents, and each one is stamped with its
			// folder path relative to the marked level. For marked folder A holding B, which holds
			// x: A gets "", B gets "A" and x gets "A/B", joined with the platform separator.
			Object[] fi_list_obj = fi_list;
			if (APP.isValid(fi_list_obj))
				{
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}=====================================================================", indent), false);
				if (fi_list[0].isMyDocsFile)	// copy/paste myDoc files and directories
					{
					MyForEach<MyFileInfo> copy_fi = new MyForEach<MyFileInfo>(fi_list);
					while (copy_fi.inRange)
						{
						MyFileInfo fi = copy_fi.current;
						fi.subDirPath = subDirPath;                    // As we recursively add From-fileInfo's, track each directory.
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}ClipboardArray add From: {1}", indent, fi.ToString()), false);
						MarkedFilesDirs_List.Add(fi);
						if (fi.isDirectory)
							{
							bool doCloudOnly = false;
							bool retFileListAsNeeded = true;
							// The directory's children are fetched before recursing, so getList is
							// populated for the next level.
							getMyPicker()._myDocs_files(indent, fi, doCloudOnly, retFileListAsNeeded);

							string subDirPath_next = fi.FileName;
							if (APP.isValid(subDirPath))
								subDirPath_next = System.IO.Path.Combine(subDirPath, fi.FileName);
							load_FI2CopyList_from(indent+"   ", fi.getList.ToArray(), subDirPath_next);
							}
						copy_fi.next();
						}
					}
				}
			}

		//=================================
		public bool CopyToClipBrd(string indent)	// cut to clipboard, collects them, then reorders them to flat list in proper copy order
		//=================================
			{
			// Replaces the clipboard with the currently marked entries. For MyDocs entries it
			// expands them, so fileCount includes folders and every nested entry.
			bool ret = false;
			MarkedFilesDirs_List = getMarked_fileInfo(indent, null);

			if (APP.isValid(MarkedFilesDirs_List, 1))
				{
				if (MarkedFilesDirs_List.First().isMyDocsFile)	// copy/paste PC files and directories
					{
					load_MyDocs_Clipboard(indent, MarkedFilesDirs_List);
					}
				int fileCount = MarkedFilesDirs_List.Count;

				string keys = " ";
				// The paste key hint depends on the platform, and the Mac check runs last, so it
				// overrides the others.
				if (APP.isWin || APP.isLnx || APP.isCrm)
					keys = "or <Ctrl-V> ";
				if (APP.isMAC)
					keys = "or <Cmd-V> ";

				string str1 = "Have a file to copy. Navigate to folder and touch ";
				string str2 = keys + "to paste the file.";
				if (fileCount > 1)
					{
					str1 = "Have " + fileCount.ToString() + " files to copy. Navigate to folder and touch ";
					str2 = keys + "to paste the files.";
					}
					Form_Picker.setHeaderHelpMessage(indent, str1,
					Entity.But_FilePaste, str2);

				ret = true;
				Form_Picker._this_.refreshHeader(indent);
				}
			else
				APP.SendMsgBox_OK(indent, "No files or directories Marked", "Please check the box(s) in the left column", "All files/folders must be in the same folder", MyFormType.myDoNothing_OK);

			// Marks are cleared whether or not anything was copied; the clipboard list itself is
			// kept for the paste.
			foreach (MyFileInfo fi in MarkedFilesDirs_List)
				{
				fi.isMarked = false;
				}
			return ret;
			}
		  
		//================
		public void dump(string indent, MyLinkedList<MyFileInfo> list)
		//================
			{
			// Prints the tree recursively, indenting one step per directory level.
			foreach (MyFileInfo fi in list)
				{
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}", indent, fi.ToString()), false);
				if (fi.isDirectory)
					dump(indent+"    ", fi.fi_list);
				}
			}

		//=======================
		public bool PasteFromClipBrd(string indent)  // Run this one, keeps everything in the same list order
		//=======================
			{
			// ret_bool is not changed below, so the method returns false.
			bool ret_bool = false;
			string msg = null;
			if (MarkedFilesDirs_List != null && MarkedFilesDirs_List.Count > 0)
				{
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Got list to copy:", indent), false);
				// The destination is the selected picker row; if that row is a file, its parent
				// folder is used instead.
				MyFileInfo paste_dir = getFileFromPickerList(indent);
				if (paste_dir != null)
					{
					paste_dir.getFullPath();	// initialize path
					if (!paste_dir.isDirectory)
						paste_dir = paste_dir.parent;
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}paste_dir: {1}", indent, paste_dir.ToString()), false);
					Mb_MsgPasteOK_Clicked(paste_dir); //turn the copy list, into a paste list
					}
				}
			else
				msg = "Nothing selected for paste";

			if (msg != null)
				{
				MyForms.OpenMsgBox_OKBut(indent, msg, onOk, null);
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("Msg Box loaded"), false);
				}

			// Whatever happened above, the clipboard is unmarked and emptied here, so each copy
			// can be pasted once.
			Form_Picker._this_.TurnMsg_Off(indent);
			foreach (MyFileInfo fi in MarkedFilesDirs_List)
				{
				fi.isMarked = false;
				}
			MarkedFilesDirs_List.Clear("");
			Form_Picker.clrHeaderHelpMessage(indent);
			// When a MyDocs directory was last opened, it is refetched and the root list reloaded.
			if (APP.isValid(Last_MyDocs_DirOpened_fi.PathName))
				{
				// Picker list likely missing DirA, so this will restore that
				Form_Picker.top_MyDocs_Directory.Clear(indent);
				getMyPicker().Get_myDocs_files(indent, Last_MyDocs_DirOpened_fi);
				_this_.LoadPickerList_Root(indent);
				}
			return ret_bool;
			}

		//==============================
		private void onOk()
		//==============================
			{
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("OK"), false);
			}

		//=======================
		public void Make_FromToolist_recur(string indent, MyLinkedList<MyFileInfo> from_list, MyFileInfo dest_dir, bool MyDocs_too_MyDocs, bool MyDocs_too_Cloud, bool Cloud_too_MyDocs, bool Cloud_too_Cloud)
		//=======================
			{
			// Builds one from/to pair per source entry and appends it to FromTooPair_List in
			// source order, so a directory's pair comes before the pairs of its contents.
			if (APP.isValid(from_list, 1))
				{
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ======= too_list is a flat list with everything, including directories", indent), false);
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ======= Modify it for pastes Too the MyDocs ", indent), false);
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ======= dest_dir: {1} ", indent, dest_dir.ToString()), false);
				// This first pass only logs the source list.
				MyForEach<MyFileInfo> loop_fi = new MyForEach<MyFileInfo>(from_list.ToArray());
				while (loop_fi.inRange)
					{
					DebugStuff.MyDebug.DPrint_Output(DebugStuff.Global.sprintf("{0} ======= from_list: {1} ", indent, loop_fi.current.ToString()), false);
					loop_fi.next();
					}
				MyForEach<MyFileInfo> copy_fi = new MyForEach<MyFileInfo>(from_list.ToArray());
				while (copy_fi.inRange)
					{
					MyFileInfo fi = copy_fi.current;
					MyFileInfo fi_too = null;
					MyFileInfo fi_from = null;
					fi_from = fi;
					// For a MyDocs destination, the target path is the destination path plus the
					// entry's subDirPath and name. With dest "/D", subDirPath "A/B" and name "x",
					// the path is "/D/A/B/x".
					if (MyDocs_too_MyDocs || Cloud_too_MyDocs)                  // dest_dir is likely a "Directory" (myPC file) which has MyDocs fileInfo's
						{
						string path = "";
						if (APP.isValid(fi.subDirPath))
							path = System.IO.Path.Combine(dest_dir.PathName, fi.subDirPath, fi.FileName);
						else
							path = System.IO.Path.Combine(dest_dir.PathName, fi.FileName);
						fi_too = MyFileInfo.make_myDocs_FileInfo(indent, dest_dir, path);  // For regular directories and MyDocs they're the same, use MakeFileInfo
						fi_too.isDirectory = fi.isDirectory;
						}
					else    // coming from a Virtual myDocs AND going to Cloud but there's no guid, create one here
						{
						// For a cloud destination, the source is copied with a new Guid and
						// attached directly under dest_dir.
						fi_too = Copy_myFileInfo_NewGuid(indent, fi, dest_dir);
						fi_too.parent = dest_dir;
						fi_too.parent_DirID = dest_dir.FileID;
						}
					FromTooPair_List.Add(new FromToPair_Fi(indent, fi_from, fi_too));
					// Only cloud sources are descended here; MyDocs sources were already flattened
					// by CopyToClipBrd with subDirPath set.
					if ((Cloud_too_Cloud || Cloud_too_MyDocs)
					&& fi.isDirectory)
						{
						Make_FromToolist_recur(indent, fi.fi_list, fi_too, MyDocs_too_MyDocs, MyDocs_too_Cloud, Cloud_too_MyDocs, Cloud_too_Cloud);
						}
					copy_fi.next();
					}
				}
			}

		//===================
		private void PasteAll(string indent, MyLinkedList<MyFileInfo> fi_list_from, MyFileInfo dest_dir)
		//===================
			{
			// Copy mode, local_only and the four direction flags are all taken from the first
			// source entry and the destination.
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Paste to dir: {1}", indent, dest_dir.ToString()), false);
			bool local_only = true;
			if (APP.isValid(fi_list_from, 1))
				{
				if (fi_list_from.First().FileLoc == eFileLoc.cloud_only
				 || fi_list_from.First().FileLoc == eFileLoc.cloud_my)
					{
					local_only = false;
					}
				}
			// The whole source tree takes the destination's group and loses EditedBy before any
			// pairs are built.
			foreach (MyFileInfo fi in fi_list_from)
				{
				FixGroup_recur(indent, fi, dest_dir.myGroup);
				}
			// Exactly one of the four flags is true, since they cover both MyDocs values of the
			// source and of the destination.
			bool MyDocs_too_MyDocs   = fi_list_from.First().isMyDocsFile &&  dest_dir.isMyDocsFile;
			bool MyDocs_too_Cloud    = fi_list_from.First().isMyDocsFile && !dest_dir.isMyDocsFile;
			bool Cloud_too_MyDocs    =!fi_list_from.First().isMyDocsFile &&  dest_dir.isMyDocsFile;
			bool Cloud_too_Cloud     =!fi_list_from.First().isMyDocsFile && !dest_dir.isMyDocsFile;
			// FromTooPair_List is shared, so it is cleared before it is rebuilt for this paste.
			FromTooPair_List.Clear("");
			Make_FromToolist_recur(indent, fi_list_from, dest_dir, MyDocs_too_MyDocs, MyDocs_too_Cloud, Cloud_too_MyDocs, Cloud_too_Cloud);
			FixFileLoc(indent, FromTooPair_List);
			// For cloud destinations, location, parent links and group are pushed down the
			// destination tree before copying.
			if (Cloud_too_Cloud || MyDocs_too_Cloud)
				{
				FixPasteDir_recur(indent, dest_dir);
				}
			// Copies run in list order, so each parent directory is handled before its contents.
			for (int ii=0; ii<FromTooPair_List.Count; ii++)
				{
				CopyFileOrDir_FI(indent, FromTooPair_List.AtIndex(ii).from, FromTooPair_List.AtIndex(ii).too, local_only, dest_dir);
				}
			}

		//===================
		private void getFlatList(string indent, MyLinkedList<MyFileInfo> list, MyLinkedList<MyFileInfo> ret_list)
		//===================
			{
			// Adds each entry and all its descendants to ret_list with a sorted insert, so the
			// result is ordered by sort string rather than by tree position.
			MyForEach<MyFileInfo> loop_fi = new MyForEach<MyFileInfo>(list.ToArray());
			while (loop_fi.inRange)
				{
				MyFileInfo fi = loop_fi.current;
				ret_list.AddSort(fi, MyFileInfo.CompareSortString_Asc);
				if (fi.isDirectory)
					{
					getFlatList(indent, fi.getList, ret_list);
					}
				loop_fi.next();
				}
			}

		//======================
		private void FixGroup_recur(string indent, MyFileInfo fi, CloudML.MyGroup grp)
		//======================
			{
			// Sets the group and clears EditedBy on this entry, then repeats for every descendant.
			fi.myGroup = grp;
			fi.EditedBy = null;
			if (fi != null && fi.Count > 0)
				{
				MyForEach<MyFileInfo> loop_fi = new MyForEach<MyFileInfo>(fi.getList.ToArray());
				while (loop_fi.inRange)
					{
					FixGroup_recur(indent, loop_fi.current, grp);
					loop_fi.next();
					}
				}
			}

		//=======================
		private void FixPasteDir_recur(string indent, MyFileInfo dir)
		//=======================
			{
			// Gives every entry under dir the directory's FileLoc, parent, parent_DirID and group,
			// recursing into subdirectories.
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Fix dir: {1}           {2}", indent, dir.FileName, dir.ToString()), false);
			eFileLoc fileloc_dir = dir.FileLoc;
			foreach (MyFileInfo fi in dir.getList)
				{
				fi.FileLoc = fileloc_dir;
				fi.parent = dir;
				fi.parent_DirID = dir.FileID;
				fi.myGroup = dir.myGroup;
				if (fi.isDirectory)
					{
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} {1}          {2} ", indent, fi.FileName, fi.ToString()), false);
					FixPasteDir_recur(indent+"--   ", fi);
					}
				}
			}
		}
	}
