/*
 * Fills the file picker's list view from a file-info tree, closes open directories in that tree,
 * builds owner-prefixed titles for shared files and checks group edit rights. The root loader
 * sorts the children, updates their groups, clears the list's old rows, then has the recursive
 * loader build a fresh row list before handing it to the list control. The close methods walk the
 * tree depth-first and only flip each entry's isOpen flag; the non-static one then refreshes the
 * picker form.
 */
using System;
using System.Linq;
using System.Timers;

using DebugStuff;
using static EqE_App.MyForms;

using TMA_Cloud; // MyFileInfo
using static TMA_Cloud.CloudML; // MyGroup


namespace EqE_App
{
	public partial class MyFilePicker
	{
		//-----------------------------------
		private void __LoadPickerList_Root( string indent, MyFileInfo use_this_info, bool dirs_first)
		{
			// This Form_Picker has two tabs, we're using the ListViewTab
			FS_CurrentInfoLoaded = use_this_info;
			
			// Recorded before the null check below, so the current info changes even when no list
			// control exists.
			MyDebug.DPrint_whereFrom( Global.sprintf("{0} ln: {1}       {2} ", indent, use_this_info.Count, use_this_info.ToString() ) );
			
			// With no list control, nothing is sorted, regrouped or reloaded.
			if (this._myFilePickerList != null)
			{
				//===========================================================
				if (dirs_first) MyFileSystem.SortByFileName_DirsFirst( indent, use_this_info);
				else MyFileSystem.SortByFileName( indent, use_this_info);
				//===========================================================

				//------------------------
				MyForEach<MyFileInfo> fi_fel = new MyForEach<MyFileInfo>(use_this_info.fi_list.ToArray());
				// Runs over an array copy of fi_list, so each child is visited once in the sorted
				// order.
				while (fi_fel.inRange)
				{
					MyFileInfo el = fi_fel.current;
					//------------------------
					// if got a group change, set to be group
					MyFileSystem.setGroup_all(indent, el); 
					MyDebug.DPrint( Global.sprintf("{0} fi: {1}", indent, el.ToString() ) );
					//------------------------
					fi_fel.next();
				}
				// clear our lists for re-update
				this._myFilePickerList.clrRowData(indent);
				//-------------------------------------------
				MyLinkedList<MyRowStk> rowStkList = new MyLinkedList<MyRowStk>(""); 
				//-------------------------------------------
				LoadPickerList(indent, use_this_info.getList, rowStkList, isTrashDir );
				//-------------------------------------------
				MyDebug.DPrint( Global.sprintf("{0} this._myFilePickerList: {1}", indent, _myFilePickerList.ToString() ) );

				//-------------------------------------------
				// load data into list
				this._myFilePickerList.LoadListData( indent, "pickerList", rowStkList, this._myFilePickerList.myForm );
				//-------------------------------------------
			}
		}
		//-----------------------------------
		public bool isDirOpen( string indent, MyRowStk rs)
		{ 
			// The row's own flag decides; the file tree is not consulted.
			return rs.isOpenDir;
		}
		//-----------------------------------
		public void closeOpenDirs( string indent, MyFileInfo past_fi)
		{
			// Shared across every level of the recursion, so once past_fi is met, each directory
			// after it in depth-first order is closed, even in other branches.
			bool closing_after_found = false;
			// The walk always starts at the global root, not at past_fi.
			this.closeOpenDirs_recur(indent, MyFileSystem.myRootFileInfo.getList, past_fi, ref closing_after_found);
			
			// Header panel is refreshed first, then the whole picker form.
			Form_Picker._this_._myHeaderPnl.refreshMe_BM(indent);
			Form_Picker._this_.refreshMe(indent);
		} 
		//-----------------------------------
		public void closeOpenDirs_recur( string indent, MyLinkedList<MyFileInfo> list, MyFileInfo past_fi, ref bool closing_after_found)
		{
			for(int i=0; i < list.Count; i++)
			{
				MyFileInfo fi = list.AtIndex(i);
				// Returns only from this level, so later siblings in this list are left untouched
				// while the parent level carries on.
				if (fi.isMyDocsFile) return; // never close MyDocs
				//-------------------
				if (fi.isDirectory)
				{
					if (closing_after_found) fi.isOpen = false;
					// Set after the close above, so past_fi itself stays open and only directories
					// met later are closed.
					if (fi == past_fi) closing_after_found = true;
				}
				// A directory's children are visited even before the flag is set, so open
				// directories under earlier siblings stay open.
				if (fi.isDirectory)
					this.closeOpenDirs_recur(indent+"    ", fi.getList, past_fi, ref closing_after_found);
			}
		}
		//-----------------------------------
		public static void closeOpenDirs_Force(string indent, MyFileInfo fi)
		{ 
			MyLinkedList<MyFileInfo> list = fi.getList;
			for( int i=0; i < list.Count; i++)
			{
				MyFileInfo el = list.AtIndex(i);

				// Cleared before the MyDocs check below, then the loop at this level stops on that
				// entry.
				el.isOpen = false;
				if (el.isMyDocsFile) return; // never close MyDocs
				if (el.isDirectory)
					closeOpenDirs_Force( indent+"    ", el);
			}
		}
		//-----------------------------------
		public void LoadPickerList(	string indent,
									MyLinkedList<MyFileInfo> list, 
									MyLinkedList<MyRowStk> out_rowStkList,
									bool doingTrash = false)
		{
			//---------------------------------
				int depth = 0;
				// Starts the recursion at depth 0, passing the trash flag through unchanged.
				this.LoadPickerList_recur(indent, list, ref depth, 0, out_rowStkList, false, false, doingTrash, true);
		}

		//----------
		// get share title
		//----------
		public static string GetShareFileTitle(string indent, MyFileInfo fi, bool withOwnerName = false)
		{
			string title = fi.NicknameOrFilename;
			
			string path = fi.dirPathStr; // includes filename

			//---------
			string nickname = APP.getNicknameFromShareFileUsers(indent, fi.Owner);

			// The owner's nickname is added when asked, or always for a file owned by someone
			// else; for example, a file titled a.txt owned by a user with nickname N gives
			// N::a.txt.
			if (withOwnerName || fi.Owner != MyCntx.Current_Login.UserName)
			{
				// Only reachable through withOwnerName, and then the login's own nickname is used
				// instead of the share lookup.
				if (fi.Owner == MyCntx.Current_Login.UserName) nickname = MyCntx.Current_Login.NickName;

				title = nickname+"::"+title;
			}


			return title;
		}
		public static bool canEditGroup(string indent, uint group_id, string username)
		{
			bool dbg = false;
			bool ret_val = false;
			// A null list returns false right away, without looking at myGroups_list.
			if (myGroupImIn_list == null) return false;
			//----------------------
			if (dbg) MyDebug.DPrint( $"{indent} myGroupImIn_list.Count: {myGroupImIn_list.Count} " );
			//==================
			if (APP.isValid(myGroupImIn_list))
			{
				foreach (MyGroup el in myGroupImIn_list)
				{
					if (dbg) MyDebug.DPrint( $"{indent} myGroupImIn_list: {el.ToString()} " );
				}
				foreach (MyGroup el in myGroupImIn_list)
				{
					if (el.id == group_id)
					{
						// A matching group without edit rights ends the search of this list only;
						// the next list can still grant edit.
						if (el.canEdit == false) break;
						else
						return true;
					}
				}
			}
			//==================
			if (APP.isValid(myGroups_list))
			{
				foreach (MyGroup el in myGroups_list)
				{
					if (dbg) MyDebug.DPrint( $"{indent} myGroupImIn_list: {el.ToString()} " );
				}
				foreach (MyGroup el in myGroups_list)
				{
					if (el.id == group_id)
					{
						if (el.canEdit == false) break;
						else
						return true;
					}
				}
			}
			// Still false here when neither list has a matching group that can edit.
			return ret_val;
		}
	}
}
