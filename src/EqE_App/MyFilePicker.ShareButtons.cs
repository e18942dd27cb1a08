/*
 * Builds the rows of the file picker list from a tree of file entries and makes the right-docked
 * buttons those rows use. LoadPickerList_recur walks one level of entries. For each entry it
 * assembles a row stack: check box, spacers, icon, name, then a date or file count, then share and
 * edit buttons and a corner icon. It records the row in rowStkList and registers it with
 * _myFilePickerList. rowNum is passed by ref through every nested call, so numbering runs on
 * across levels. An open directory's children are loaded by recursion and then the loop stops, and
 * each call ends by setting the list header path. The static Make*_Button methods each return a
 * square button of the given height with a touch handler, a clear background and tooltips.
 */
using System;
using TMA_Cloud;






using MyDiagButton = EqE_App.MyDiagButton;

using eFileLoc = TMA_Cloud.eFileLoc;
using eFSPermission = TMA_Cloud.eFSPermission;


namespace EqE_App;

public partial class MyFilePicker
{
	/// <summary>
	/// Adds one row per visible entry of list, recursing into the first open directory it meets.
	/// Deleted entries are skipped unless doingRecycle is true. Rows are numbered from the incoming
	/// rowNum. For example, if rowNum arrives as 0 and the second entry is an open folder with
	/// three children, the rows are numbered 0 and 1, then 2 to 4 for the children, and the caller
	/// gets rowNum back as 5.
	/// </summary>
	private void LoadPickerList_recur(
		string indent,
		MyLinkedList<TMA_Cloud.MyFileInfo> list,
		ref int rowNum,
		int dirIndent,
		MyLinkedList<MyRowStk> rowStkList,
		bool ThisIs_ShareFile_dir = false,
		bool ThisIs_Files_dir = false,
		bool doingRecycle = false,
		bool __top = true)
	{
		// Set to true and never changed here, so every diagnostic print guarded by it runs for
		// every row.
		bool do_eyes = true;
		for (int jj = 0; jj < list.Count; jj++)
		{
			TMA_Cloud.MyFileInfo fi = list.AtIndex(jj);
			// In the recycle view deleted entries are listed too; elsewhere they are hidden and
			// take no row number.
			if ((!fi.isDeleted) || doingRecycle)
			{
				if (do_eyes)
				{
					DebugStuff.MyDebug.DPrint_Output(DebugStuff.Global.sprintf(
						"{0}{1} row: [{2}]  =============  {3} ",
						indent, MyForms.Form_Picker.doing.ToString(), jj, fi.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1028); ;
				}
				var editing = false;
				string text = fi.NicknameOrFilename;
				if (fi.isDeleted)
				{
					// A deleted entry is shown with its directory path in front of its name, so
					// restored items can be told apart.
					text = fi.dirPathStr + text;
				}
				// A MyDocs entry keeps its own name; only ShareFile and Files entries are retitled.
				if (fi.isMyDocsFile)
				{
				}
				else if (ThisIs_ShareFile_dir)
				{
					text = GetShareFileTitle(indent, fi, false);
					if (do_eyes)
					{
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf(
							"{0} row: [{1}]  =============  {2} ",
							indent, jj, text), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1086); ;
					}
				}
				else if (ThisIs_Files_dir)
				{
					// Inside a Files directory, an owner that does not already end in ":Files" is
					// shown as the owner's nickname plus ":Files"; otherwise the plain name is
					// kept.
					if (!fi.Owner.EndsWith(":Files"))
					{
						text = APP.getNicknameFromShareFileUsers(indent, fi.Owner) + ":Files";
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf(
								"{0} row: [{1}]  =============  {2} ",
								indent, jj, text), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1097); ;
						}
					}
				}

				DateTime dt = fi.Modified;

				// Each row is a fresh stack tied to _myFilePickerList and its width; children are
				// appended left to right below, in the order the calls are made.
				MyRowStk rs = MyForms.makeStackForRow(indent,
					"picker_", rowNum, _myFilePickerList.myW, _myFilePickerList);
				rs.fileInfo = fi;

				bool isOpenDir = false;
				bool isShareable = false;
				bool myEdit = false;
				bool weEdit = false;
				// myEdit is raised by any of three tests, and later ones can only set it to true.
				// The first is group edit rights for a non-deleted entry with a nonzero group id.
				if ((!rs.fileInfo.isDeleted) && (rs.fileInfo.myGroup != null)
					&& (rs.fileInfo.myGroup.id != 0))
				{
					myEdit = canEditGroup(indent, rs.fileInfo.myGroup.id,
						APP.Current_Login.UserName);
				}
				// The second test is ownership by prefix. For user "user1", an Owner of
				// "user1:Files" matches "user1:", while "user12:Files" does not, because the colon
				// is part of the test.
				if ((!rs.fileInfo.isDeleted) && (rs.fileInfo.Owner != null)
					&& rs.fileInfo.Owner.StartsWith(APP.Current_Login.UserName + ":"))
				{
					myEdit = true;
				}
				// The third test: for a super-admin account, every cloud-only entry counts as
				// editable, deleted or not.
				if ((rs.fileInfo.FileLoc == eFileLoc.cloud_only) && APP.isSuperAdminAccount)
				{
					myEdit = true;
				}

				string dirTitleExt = "";
				ML.EntityPair dirIcn_ent = null;
				// The order of these branches decides the icon. A cloud-only folder named "TMA"
				// for a super admin comes first, then ShareFile directories, then read-only cloud
				// folders, then editable folders, then the rest. Because super admins always have
				// myEdit on cloud-only entries, the "(RO)" branch never applies to them.
				if (rs.fileInfo.isDirectory)
				{
					if ((rs.fileInfo.FileLoc == eFileLoc.cloud_only) && rs.fileInfo.FileName.Equals("TMA") && APP.isSuperAdminAccount)
					{
						// Write permission is set on the entry object itself, so the change
						// persists beyond this row.
						rs.fileInfo.Permission = eFSPermission.read_write;
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} row: [{1}] TMA editor   {2} ",
								indent, jj, fi.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1149); ;
						}
						if (rs.fileInfo.isOpen)
						{
							dirIcn_ent = SysConst.kFolderOpenIcon_ShCld;
							rs.isOpenDir = isOpenDir = true;
						}
						else
						{
							dirIcn_ent = SysConst.kFolderIcon_ShCld;
						}
						dirTitleExt = "  (TMA)";         // Title Extension
					}
					else if (rs.fileInfo.isShareFile_Dir)
					{
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} row: [{1}] isShareFile_Dir   {2} ",
								indent, jj, fi.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1160); ;
						}
						if (rs.fileInfo.isOpen)
						{
							rs.isOpenDir = isOpenDir = true;
						}
						dirIcn_ent = Entity.ShareFile_lg;
					}
					else if ((rs.fileInfo.FileLoc == eFileLoc.cloud_only) && (!myEdit) &&
						(!doingRecycle))
					{
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} row: [{1}] rs.fileInfo {2} ",
								indent, jj, rs.fileInfo.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1172); ;
						}
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} row: [{1}] !isShareFile_Dir   {2} ",
								indent, jj, fi.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1173); ;
						}
						if (rs.fileInfo.isOpen)
						{
							dirIcn_ent = SysConst.kFolderOpenIcon_Cld;
							rs.isOpenDir = isOpenDir = true;
						}
						else
						{
							dirIcn_ent = SysConst.kFolderIcon_Cld;
						}
						dirTitleExt = "  (RO)";
					}
					else if (myEdit)
					{
						// Editable folders are marked read_write on the entry and use the plain
						// folder icons.
						rs.fileInfo.Permission = eFSPermission.read_write;
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} row: [{1}] canEditGrp   {2} ",
								indent, jj, fi.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1181); ;
						}
						if (rs.fileInfo.isOpen)
						{
							dirIcn_ent = SysConst.kFolderOpenIcon;
							rs.isOpenDir = isOpenDir = true;
						}
						else
						{
							dirIcn_ent = SysConst.kFolderIcon;
						}
					}
					else
					{
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} row: [{1}] !cloud_only   {2} ",
								indent, jj, fi.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1189); ;
						}
						// Folders not matched above use plain icons if they are MyDocs folders and
						// cloud icons if not.
						if (rs.fileInfo.isMyDocsFile)
						{
							if (rs.fileInfo.isOpen)
							{
								dirIcn_ent = SysConst.kFolderOpenIcon;
								rs.isOpenDir = isOpenDir = true;
							}
							else
							{
								dirIcn_ent = SysConst.kFolderIcon;
							}
						}
						else
						{
							if (rs.fileInfo.isOpen)
							{
								dirIcn_ent = SysConst.kFolderOpenIcon_Cld;
								rs.isOpenDir = isOpenDir = true;
							}
							else
							{
								dirIcn_ent = SysConst.kFolderIcon_Cld;
							}
						}
					}
				}
				else
				{
					// File icon priority: any file in the recycle view gets the plain icon, then
					// editable files, then cloud-only files, then local files.
					if (doingRecycle)
					{
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} row: [{1}] doingRecycle   {2} ",
								indent, jj, fi.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1206); ;
						}
						dirIcn_ent = SysConst.kFileIcon;
					}
					else if (myEdit)
					{
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} row: [{1}] editable {2} ",
								indent, jj, fi.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1211); ;
						}
						dirIcn_ent = SysConst.kFileIconCld_Edit;
					}
					else if (rs.fileInfo.FileLoc == eFileLoc.cloud_only)
					{
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} row: [{1}] cloud_only   {2} ",
								indent, jj, fi.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1216); ;
						}
						dirIcn_ent = SysConst.kFileIconCld;
					}
					else
					{
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} row: [{1}] !cloud_only   {2} ",
								indent, jj, fi.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1221); ;
						}
						dirIcn_ent = SysConst.kFileIcon;
					}

					// A file can get the share and edit button set if it sits in a shareable local
					// directory, is already shared, or is a MyDocs file. It must also not be
					// deleted.
					if (rs.fileInfo.isInShareableLocalDir || rs.fileInfo.isShared ||
						rs.fileInfo.isMyDocsFile)
					{
						if (!rs.fileInfo.isDeleted)
						{
							isShareable = true;
						}
					}

					// Files in a Files directory get only the single edit-request button added
					// further down, which takes priority over the share button set.
					if ((rs.fileInfo.isInFilesDir && (!rs.fileInfo.isDeleted)))
					{
						weEdit = true;      // Will enable Edit request button
					}
				}

				if (do_eyes)
				{
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} row: [{1}] icon: {2}     {3}",
						indent, jj, dirIcn_ent.getName(), fi.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1233); ;
				}

				// Spacer width is 30 pixels, or 15 on phones.
				int margin_pix = 30;
				if (APP.isPhone)
				{
					margin_pix = 15;
				}
				// x is the part of the row height not used by the icon, truncated to an int. If
				// kPicker_ListRow_H were 30, x would be (int)9.9 = 9 and the icon 21 pixels
				// square. On iOS phones x is 4 and on Android phones 16, whatever the row height.
				int x = (int)((float)SysConst.kPicker_ListRow_H * 0.33F);
				if (APP.isIOS && APP.isPhone)
				{
					x = 4;
				}
				if (APP.isDrd && APP.isPhone)
				{
					x = 16;
				}

				// dirIndent is overwritten regardless of what the caller passed, so every row gets
				// exactly two margin spacers. With margin_pix at 30, or 15 on phones, that is 60
				// or 30 pixels.
				// The left column's check box marks the entry for open, copy, delete and restore.
				rs.myAddChild(indent, MakeMarkedButton(indent, rs.fileInfo, SysConst.kPicker_ListRow_H));

				// dirIndent is overwritten regardless of what the caller passed, so every row gets
				// exactly two margin spacers: 60 pixels, or 30 on phones.
				dirIndent = 2;          // HARDCODED TO DEPTH 2   (FOLDER/FOLDER)
				for (int j = 0; j < dirIndent; j++)
				{
					MyStack st = MyForms.makeStackforSpace(indent);
					st.Set_fixed_Width(indent, margin_pix);
					rs.myAddChild(indent, st);
				}

				if (dirIcn_ent != null)
				{
					// directory/file icon
					MyStack icon = MyForms.makeStackforIcon(indent, dirIcn_ent);

					if (APP.isIOS && APP.isPhone)
					{
						x = 4;
					}
					if (APP.isDrd && APP.isPhone)
					{
						x = 16;
					}
					// The icon and its first child are both fixed to h by h so the glyph fills the
					// square.
					int h = SysConst.kPicker_ListRow_H - x;
					icon.Set_fixed_Size(indent, h, h);
					icon.ChildFirst()?.Set_fixed_Size(indent, h, h);
					rs.myAddChild(indent, icon);

					if (APP.isDrd || (APP.isIOS && APP.isPhone))
					{
						MyStack st = MyForms.makeStackforSpace(indent);
						st.Set_fixed_Width(indent, margin_pix);
					}
					// The unsized spacer after the icon separates it from the file name.
					MyStack st2 = MyForms.makeStackforSpace(indent);
					rs.myAddChild(indent, st2);
				}

				
				string filenameSpace = "   ";
				filenameSpace = "";

				MyStack filenameStk = MyForms.makeStackfromString(indent, filenameSpace + text + dirTitleExt, eHorzAlign.Left);
				// The name cell is at least one row high and has no fixed width.
				filenameStk.Set_fixed_MinSize(indent, new MySize(0, SysConst.kPicker_ListRow_H),"LoadPickerList_recur","/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs",1320);
				filenameStk.SetChildren_FontSize(indent, SysConst.kPicker_Dir_FontSize);
				rs.myAddChild(indent, filenameStk);

				if (do_eyes)
				{
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} row: [{1}] icon: {2}     {3}",
						indent, jj, dirIcn_ent.getName(), fi.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1331); ;
				}

				// Modification time is shown in local time. One specific date string is replaced
				// with a blank so it does not show.
				string dtstr = dt.ToLocalTime().ToString();
				if (dtstr.Contains("7/1/1994"))
				{
					dtstr = " ";
				}
				// Directories, except MyDocs ones, show their file count from dirContents instead
				// of a time, for example "12  files". totalBytes is read but not displayed.
				if (rs.fileInfo.isDirectory && !rs.fileInfo.isMyDocsFile)
				{
					int totalBytes, totalFiles;
					rs.fileInfo.dirContents(indent, out totalBytes, out totalFiles);
					dtstr = DebugStuff.Global.sprintf("{0}  files", totalFiles);
				}
				// MyDocs entries get no time or count column at all.
				if (!rs.fileInfo.isMyDocsFile)
				{
					var timeStk = MyForms.makeStackfromString(indent, dtstr + MyForms.kRightJustifyPad, eHorzAlign.Right);
					timeStk.SetChildren_FontSize(indent, SysConst.kPicker_Time_FontSize);
					timeStk.setDocked_Right();
					rs.myAddChild(indent, timeStk);
				}

				// Only one of the two button groups is added. weEdit wins over isShareable, and
				// rows with neither get no buttons here.
				if (weEdit)
				{
					MyDiagButton editbut = MakeLiveShare_Not_But(indent, rs.fileInfo, SysConst.kPicker_ListRow_H);
					rs.myAddChild(indent, editbut);

				}
				else if (isShareable)
				{
					MyDiagButton editReqButton = MakeEditReq_Button(indent, rs.fileInfo, SysConst.kPicker_ListRow_H);
					MyDiagButton editOffButton = MakeEditOff_Button(indent, rs.fileInfo, SysConst.kPicker_ListRow_H);
					// The help-flag and share buttons receive this form's handlers, while the edit
					// buttons use the handlers named inside their factory methods.
					MyDiagButton helpFlagBUt = MakeHelpFlagButton(indent, rs.fileInfo, SysConst.kPicker_ListRow_H, mySetHelpFlagBut);
					if (helpFlagBUt != null)
					{
						helpFlagBUt.setDocked_Right();
					}
					MyDiagButton shareFileBut = MakeShareFileButton(indent, rs.fileInfo, SysConst.kPicker_ListRow_H, mySetShareFileBut);

					TMA_Cloud.MyFileInfo rowFi = rs.fileInfo;
					// isOwner and isEditor need an exact match with the user name. This differs
					// from the "user name plus colon" prefix test used for myEdit above.
					bool isOwner = rowFi.Owner == APP.Current_Login.UserName;
					bool isEditor = rowFi.EditedBy == APP.Current_Login.UserName;

					// Each of the four buttons gets the same treatment. It is sized to the row
					// height minus 5 pixels, and getButtonTip_for decides its tooltip state given
					// the row's file and all the sibling buttons. It is added only if that state
					// allows it.
					MyDiagButton funcBut = helpFlagBUt;
					funcBut?.Set_fixed_Height(indent, SysConst.kPicker_ListRow_H - 5);
					funcBut?.ChildFirst()?.Set_fixed_Width(indent, SysConst.kPicker_ListRow_H - 5);
					funcBut?.ChildFirst()?.Set_fixed_Height(indent, SysConst.kPicker_ListRow_H - 5);
					var tipHelpFlag = new MyButtonTip.ToolTip_Contents(indent, funcBut);
					bool justGetDisabled = false;
					tipHelpFlag = MyGrabBar.getButtonTip_for(indent, funcBut, MyColors.Black,
						rowFi, justGetDisabled, isOwner, isEditor, tipHelpFlag, helpFlagBUt,
						null, null, shareFileBut, null, editReqButton, editOffButton,
						do_eyes);
					// The help-flag button is added unless it is disconnected; any tip color is
					// not applied to it.
					if (!tipHelpFlag.disconnected)
					{
						rs.myAddChild(indent, funcBut);
					}

					funcBut = editOffButton;
					funcBut?.Set_fixed_Height(indent, SysConst.kPicker_ListRow_H - 5);
					funcBut?.ChildFirst()?.Set_fixed_Width(indent, SysConst.kPicker_ListRow_H - 5);
					funcBut?.ChildFirst()?.Set_fixed_Height(indent, SysConst.kPicker_ListRow_H - 5);
					var tipEditOff = new MyButtonTip.ToolTip_Contents(indent, funcBut);
					justGetDisabled = false;
					tipEditOff = MyGrabBar.getButtonTip_for(indent, funcBut, MyColors.Black,
						rowFi, justGetDisabled, isOwner, isEditor, tipEditOff, helpFlagBUt,
						null, null, shareFileBut, null, editReqButton, editOffButton,
						do_eyes);
					// The color from the tip is applied after the button is added to the row.
					if (!tipEditOff.disconnected)
					{
						rs.myAddChild(indent, funcBut);
						if (tipEditOff.color != null)
						{
							funcBut.setFontColor_recurse(indent, tipEditOff.color);
						}
					}
					funcBut = editReqButton;
					if (do_eyes)
					{
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} button {1}   get state  ",
							indent, funcBut.namedPtr), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1430); ;
					}
					funcBut?.Set_fixed_Height(indent, SysConst.kPicker_ListRow_H - 5);
					funcBut?.ChildFirst()?.Set_fixed_Width(indent, SysConst.kPicker_ListRow_H - 5);
					funcBut?.ChildFirst()?.Set_fixed_Height(indent, SysConst.kPicker_ListRow_H - 5);
					var tipEditReq = new MyButtonTip.ToolTip_Contents(indent, funcBut);
					justGetDisabled = false;
					tipEditReq = MyGrabBar.getButtonTip_for(indent, funcBut, MyColors.Black,
						rowFi, justGetDisabled, isOwner, isEditor, tipEditReq, helpFlagBUt,
						null, null, shareFileBut, null, editReqButton, editOffButton,
						do_eyes);
					// The edit-request button is also left out when the current user is already
					// the editor.
					if (!isEditor && !tipEditReq.disconnected)
					{
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} button {1}   set font color to {2} ",
								indent, funcBut.namedPtr, tipEditReq.color?.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1452); ;
						}
						rs.myAddChild(indent, funcBut);
						if (tipEditReq.color != null)
						{
							funcBut.setFontColor_recurse(indent, tipEditReq.color);
						}
					}
					funcBut = shareFileBut;
					funcBut?.Set_fixed_Height(indent, SysConst.kPicker_ListRow_H - 5);
					funcBut?.ChildFirst()?.Set_fixed_Width(indent, SysConst.kPicker_ListRow_H - 5);
					funcBut?.ChildFirst()?.Set_fixed_Height(indent, SysConst.kPicker_ListRow_H - 5);
					var tipShareFile = new MyButtonTip.ToolTip_Contents(indent, funcBut);
					justGetDisabled = false;
					tipShareFile = MyGrabBar.getButtonTip_for(indent, funcBut, MyColors.Black,
						rowFi, justGetDisabled, isOwner, isEditor, tipShareFile, helpFlagBUt,
						null, null, shareFileBut, null, editReqButton, editOffButton,
						do_eyes);
					// The share button is gated on the tip's disabled flag rather than
					// disconnected, so a disabled share button never appears on the row.
					if (!tipShareFile.disabled)
					{
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ShareFileButton enabled: {1}",
							indent, funcBut.namedPtr), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1481);
						}
						rs.myAddChild(indent, funcBut);
						if (tipShareFile.color != null)
						{
							funcBut.setFontColor_recurse(indent, tipShareFile.color);
						}
					}
					else
					{
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ShareFileButton disabled: {1}",
						indent, funcBut.namedPtr), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1487);
						}
					}

					// Shared rows are tinted with the editing color if the current user holds the
					// edit, and with the read-only color otherwise.
					if (rs.fileInfo.isShared)
					{
						if (rs.fileInfo.EditedBy == APP.Current_Login.UserName)
						{
							rs._myBackgroundColor = MyGrabBar.kSharedEditingColor;
						}
						else
						{
							rs._myBackgroundColor = MyGrabBar.kReadOnlyColor;
						}
						if (do_eyes)
						{
							// Eye Log
							DebugStuff.MyDebug.DPrint_eyeCatcher(DebugStuff.Global.sprintf("{0} {1}  isShared Row: {2}     {3}", indent, rs.fileInfo.FileName, rs.namedPtr, rs._myBackgroundColor.ToString()),"LoadPickerList_recur","/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs",1499); ;
						}
					}

				}

				if (!rs.fileInfo.isDeleted)
				{
					// Non-deleted directories, and entries whose parent is named kShareFileName,
					// get a right-docked corner icon from APP.getIcon, sized like the buttons.
					if (rs.fileInfo.isDirectory || (rs.fileInfo.parent.FileName == kShareFileName))
					{
						if (!editing)
						{
							bool on_far_side = true;
							const bool const_size = true;
							MyStack myCornerIcon = APP.getIcon(indent, rs.fileInfo, on_far_side, const_size);

							myCornerIcon?.Set_fixed_Width(indent, SysConst.kPicker_ListRow_H - 5);
							myCornerIcon?.Set_fixed_Height(indent, SysConst.kPicker_ListRow_H - 5);
							myCornerIcon?.ChildFirst()?.Set_fixed_Width(indent, SysConst.kPicker_ListRow_H - 5);
							myCornerIcon?.ChildFirst()?.Set_fixed_Height(indent, SysConst.kPicker_ListRow_H - 5);
							myCornerIcon?.setDocked_Right();
							myCornerIcon.skipCalc_XY = true;
							if (APP.isMAC || APP.isIOS)
							{
								// On Mac and iOS the corner icon is nudged up two pixels.
								myCornerIcon.myLoc_Y = -2;
							}
							
							rs.myAddChild(indent, myCornerIcon);
						}
					}
				}
				// The row's list data is set up before the row is stored. setRowData_logical takes
				// the current rowNum and then increments it, so nested children continue from the
				// next number.
				MyForms.setupListRowStkData(indent, rs, rowNum);


				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}rowStkList.Add [ {1} ]  ( {2} )",
					indent, rowNum, rs.fileInfo.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1535); ;
				rowStkList.Add(rs);
				_myFilePickerList.setRowData_logical(indent, rs, rowNum++, rs.fileInfo);
				if (do_eyes)
				{
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}objList: [{1}]    {2}  ", indent, rowNum - 1, rs.fileInfo.FileName), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1541); ;
				}

				// getLastOpenDir_recur fills lastOpenFi, which here only feeds the two diagnostic
				// prints that follow.
				if (rs.fileInfo.isDirectory)
				{
					TMA_Cloud.MyFileInfo lastOpenFi = null;
					getLastOpenDir_recur(indent, list, ref lastOpenFi);
					if (do_eyes)
					{
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}rs.fileInfo: {1}     lastOpenFi:  '{2}'",
							indent, rs.fileInfo.namedPtr, lastOpenFi?.namedPtr), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1548); ;
					}
					if (do_eyes)
					{
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}rs.fileInfo: {1}     lastOpenFi:  '{2}'",
							indent, rs.fileInfo.FileName, lastOpenFi?.FileName), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1549); ;
					}
					if (rs.fileInfo.isOpen)
					{
						// if  rs.fileInfo == last open dir   BAIL AFTER DOING IT
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}is open dir so load children: [{1}]    {2}",
								indent, rowNum - 1, rs.fileInfo.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1553); ;
						}
						bool __top_ = false;
						// Children are loaded one indent level deeper with the same rowNum and
						// rowStkList. They inherit ShareFile or Files titling from this directory,
						// and the recycle view is turned off for them.
						LoadPickerList_recur(indent + "    ", rs.fileInfo.getList, ref rowNum, dirIndent + 1,
							rowStkList, rs.fileInfo.isShareFile_Dir,
							rs.fileInfo.isFiles_Dir, false, __top_);
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} Bail for past open folder   {1}",
								indent, rs.fileInfo.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1563); ;
						}
						// After an open directory's children are listed, its later siblings are
						// not listed, so only the path down to the open folder is shown.
						break;
					}
					else
					{
						if (do_eyes)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} [{1}] rs.fileInfo  not last open dir {2}",
								indent, rowNum, rs.fileInfo.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1568); ;
						}
					}
				}
				if (isOpenDir)
				{
					//bail for explorer style
					if (do_eyes)
					{
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} Bail_forExplorerStyle  {1}",
							indent, rs.fileInfo.ToString()), false, "LoadPickerList_recur", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1573); ;
					}
					break;
				}
			}
		}
		// This runs at the end of every call, nested ones included, so the outermost call sets the
		// header last. The recycle view gets the directory name plus "Recycle".
		if (doingRecycle)
		{
			var tmpPath = GetDirName();
			MyForms.Form_Picker.setDirPath_ListHeader(indent, tmpPath + "Recycle");
		}

		else
		{
			var tmpPath = GetDirName();
			// At the root separator the default header is used; otherwise the MyDocs base is
			// removed from the path before it is shown.
			if (tmpPath == SysConst.kSeparatorStr)
			{
				MyForms.Form_Picker.defaultDirPath(indent);
			}
			else
			{
				MyForms.Form_Picker.setDirPath_ListHeader(indent, MyFileSystem.kTMA_MyDocs_remove_Base(tmpPath));
			}
		}
	}


	/// <summary>
	/// Builds the square edit-request button. It calls myEditRequest when pressed down and sits
	/// docked right with a clear background. Whether it is added and how it is colored is decided
	/// later by the row's tooltip logic.
	/// </summary>
	static public MyDiagButton MakeEditReq_Button(
	string indent,
	TMA_Cloud.MyFileInfo fi,
	int height)
	{
		var useEntPair = ML.mo(Entity.EditReq);
		MyDiagButton button = new MyDiagButton(indent, new MyXml(useEntPair),
					"EditReq",
					new MyRectangle(height, height),
					new MyTouches(myEditRequest, MyButton.Button_Down));

		button.setDocked_Right();
		button._myBackgroundColor = MyColors.Clear;
		button.myToolTips = MyForms.createToolTips("Set the Edit Privilege", "for this file.",
			"It is automatically granted.",
			"", "", "", "", "");

		return button;

	}

	/// <summary>
	/// Builds the matching square button that calls myEditOff when pressed down, with the same
	/// docking and background as the edit-request button.
	/// </summary>
	static public MyDiagButton MakeEditOff_Button(
	string indent,
	TMA_Cloud.MyFileInfo fi,
	int height)
	{
		var useEntPair = ML.mo(Entity.EditOff);
		MyDiagButton button = new MyDiagButton(indent, new MyXml(useEntPair),
					"EditOff",
					new MyRectangle(height, height),
					new MyTouches(myEditOff, MyButton.Button_Down));

		button.setDocked_Right();
		button._myBackgroundColor = MyColors.Clear;
		button.myToolTips = MyForms.createToolTips("Remove out Edit Privilege", "for this file.",
			"",
			"", "", "", "", "");

		return button;

	}
	/// <summary>
	/// Builds the single button shown for rows in a Files directory. It uses the ShareFile glyph in
	/// ghost white and calls mySetShareFileBut_RO. Its tooltip names the current user's nickname,
	/// which is read at the time the button is built.
	/// </summary>
	static public MyDiagButton MakeLiveShare_Not_But(
		string indent,
		TMA_Cloud.MyFileInfo fi,
		int height)
	{
		var useEntPair = ML.mo(Entity.ShareFile);
		MyDiagButton button = new MyDiagButton(indent, new MyXml(useEntPair),
					"NotLiveShare_RO",
					new MyRectangle(height, height),
					new MyTouches(mySetShareFileBut_RO, MyButton.Button_Down));

		button.setDocked_Right();
		button._myBackgroundColor = MyColors.Clear;
		button.setFontColor_recurse(indent, MyColors.GhostWhite);
		button.myToolTips = MyForms.createToolTips("This function is only valid for files",
			"in the [ " + APP.Current_Login.NickName + " ] folder.",
			"For files in that folder, it will request ",
			"Edit Privilege, which is automatically granted.",
			"", "", "", "");
		return button;

	}

	/// <summary>
	/// Returns the "not shared" glyph for a file that is already shared and the plain ShareFile
	/// glyph otherwise, so the icon reflects what pressing it would change.
	/// </summary>
	static public ML.EntityPair getShareFileBut_ent(string indent, TMA_Cloud.MyFileInfo fi)
	{
		ML.EntityPair ret = Entity.ShareFile;

		if (fi.isShared)
		{
			ret = Entity.ShareFileNot;
		}
		return ret;
	}
	/// <summary>
	/// Builds the share toggle with the glyph from getShareFileBut_ent wrapped in a row, and calls
	/// the caller's handler on button down. Its type is set to Share and its font to the picker
	/// time size.
	/// </summary>
	static public MyDiagButton MakeShareFileButton(
		string indent,
		TMA_Cloud.MyFileInfo fi,
		int height, Func<object, eKeyBehavior> up)
	{
		if (APP.Debug_BackgroundPing)
		{
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}", indent), false, "MakeShareFileButton", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1657); ;
		}


		var useEntPair = getShareFileBut_ent(indent, fi);


		MyDiagButton button = new MyDiagButton(indent, new MyXml(ML.mrow(ML.mo(useEntPair))),
					"ShareFileBut",
					new MyRectangle(height, height),
					new MyTouches(up, MyButton.Button_Down));

		button.helpTip = "Users set this button to allow this file to be shared with users on this account's Shared Users list ";

		button.SetChildren_FontSize(indent, SysConst.kPicker_Time_FontSize);

		button.setDocked_Right();
		button._myBackgroundColor = MyColors.Clear;
		button.ButtonType = eDiagCheckBoxType.Share;


		button.myToolTips = MyForms.createToolTips("The LiveShare button will set this file to Shared. ",
			"Contacts listed in the Contacts Page",
			"LiveShare list can then access this file",
			"in their " + SysConst.kSeparatorStr + "LiveShare" + SysConst.kSeparatorStr + " folder.",
			"", "", "", "");



		return button;

	}

	/// <summary>
	/// Builds a call button that starts with the Palm glyph and then has its icon set to
	/// NotListening through setButton_icon. It calls the caller's handler on button down, and its
	/// type is set to Call.
	/// </summary>
	static public MyDiagButton MakeSpeakerButton(
	string indent,
	TMA_Cloud.MyFileInfo fi,
	int height, Func<object, eKeyBehavior> up)
	{
		if (APP.Debug_BackgroundPing)
		{
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}", indent), false, "MakeSpeakerButton", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Dialogs/MyFilePicker.cs", 1682); ;
		}
		var useEntPair = ML.mo(Entity.Palm);
		MyDiagButton button = new MyDiagButton(indent, new MyXml(useEntPair),
					"CallBut",
					new MyRectangle(height, height),
					new MyTouches(up, MyButton.Button_Down));

		button.SetChildren_FontSize(indent, SysConst.kPicker_Time_FontSize);
		MyForms.setButton_icon(indent, button, Entity.NotListening);

		button.setDocked_Right();
		button._myBackgroundColor = MyColors.Clear;
		button.myToolTips = MyForms.createToolTips(
			"Answers or turns microphone on", "to send voice to others monitoring.",
			"", "", "", "", "", "");
		button.ButtonType = eDiagCheckBoxType.Call;

		return button;

	}

}
