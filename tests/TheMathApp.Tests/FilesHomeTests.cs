using EqE_App;
using TMA_Cloud;
using Xunit;

namespace TheMathApp.Tests
{
	/// <summary>
	/// The menus' Files entry, the Home page's recent files and the keyboards Settings turned off.
	/// </summary>
	public class FilesHomeTests : IClassFixture<CloudServerFixture>
	{
		public FilesHomeTests(CloudServerFixture cloud) { }

		// the menu's Files opens the picker as the file buttons do: a folder chosen before (New
		// File's, kept as the device pick) is dropped, so Open opens the selected file
		[Fact]
		public void Menu_Files_then_Open_opens_the_selected_file()
		{
			string user = "fileshome.menu@example.com";
			CloudTests.SignIn(user);
			MenuTests.NewCloudFile(user, "bob.tma");
			MyForms.Form_Picker._myFilePicker.DevicePicked_file_path = Path.GetTempPath();
			MenuTests.Choose(APP.TopMenu_Editor, "Files");
			MenuTests.Select("bob.tma");
			MyForms.Form_Picker.BT_Clk__fsOpenBut("");
			TestApp.Pump();
			Assert.Equal("bob.tma", APP.getTopmostMyPage().Get_myPageDiag().fileInfo.FileName);
		}

		// Home lists a row per opened file, newest first, and a double-click on a row opens that file
		[Fact]
		public void Home_lists_the_opened_files_and_a_double_click_opens_one()
		{
			CloudTests.SignIn("fileshome.home@example.com");
			EditorApp.Open(EditorApp.WriteMyDocsFile("first.tma"));
			EditorApp.Open(EditorApp.WriteMyDocsFile("second.tma"));
			FormsApp.ToDo(APP.eToDo.eOpenHomePage);
			Assert.Equal(MyForms.eForms.eForm_Home, MyForms.getTop(""));
			MyForms.MyControl_ListView list = MyForms.Form_Home._myHistoryList;
			Assert.Equal(new[] { "second.tma", "first.tma" }, KeyboardTests.All(list.my_ViewStk).OfType<MyTextField>().Select(t => t.GetMyString()));

			list.setList_SelectedRow("", 1);
			MyForms.Form_Home._this_.ListDoubleClick(list);
			TestApp.Pump();
			Assert.Equal("first.tma", APP.getTopmostMyPage().Get_myPageDiag().fileInfo.FileName);
		}

		// the mouse wheel moves down a long list and the list stays scrolled there
		[Fact]
		public void Home_wheel_scrolls_a_long_list_down()
		{
			CloudTests.SignIn("fileshome.wheel@example.com");
			MyCntx.clearHistory("");
			for (int i = 0; i < 30; i++)
				MyForms.Form_Home.addEntryToHistoryList("", MyFileInfo.make_myDocs_FileInfo("", null, Path.Combine(MyFileSystem.kTMA_MyDocs_Path_User, "f" + i + ".tma")));
			FormsApp.ToDo(APP.eToDo.eOpenHomePage);
			MyForms.MyControl_ListView list = MyForms.Form_Home._myHistoryList;
			MyForms.Form_Home._this_.doScrollWheel("", -60 * 29);
			TestApp.Pump();
			Assert.True(list.getMyBM_Child().myVS.myScrollBy < 0);
		}

		// a MyDocs folder marked deleted goes from the disk together with the file in it
		[Fact]
		public void MyDocs_folder_with_a_file_marked_deleted_goes_from_the_disk()
		{
			CloudTests.SignIn("fileshome.mydocs@example.com");
			string dir = Path.Combine(MyFileSystem.kTMA_MyDocs_Path_User, "old notes");
			Directory.CreateDirectory(dir);
			xCloud.writeCompressedFile("", Path.Combine(dir, "sum.tma"), "<file>" + CloudML.kEmptyFile + "</file>");
			MyFileInfo dir_fi = MyFileInfo.getFileInfoForDir_myDocs("", dir, null);
			APP.getFilePicker("")._myDocs_files("", dir_fi, false, true);
			Assert.Single(dir_fi.getList.ToArray());
			MyFileSystem.myFS_MarkDeleted_recur("", dir_fi);
			Assert.False(Directory.Exists(dir));
		}

		// a new file in the cloud folder while not connected is not made, and the folder's list
		// doesn't keep it
		[Fact]
		public void New_file_not_made_offline_is_not_left_in_the_folder_list()
		{
			CloudTests.SignIn("fileshome.offline@example.com");
			MyFileInfo root = APP.getFilePicker("").getUserRootDir("");
			xCloud.DiscFromCloud_User("");
			TestApp.Pump();
			Assert.Null(APP.getFilePicker("").CreateFile("", root, "offline.tma", eFileType.equation, null, out string err1, out _));
			Assert.Equal("Not connected. Failed", err1);
			Assert.DoesNotContain(root.getList.ToArray(), f => f.FileName == "offline.tma");
		}

		// the down key moves the selection down a long list, scrolling it to keep the row in sight;
		// the up key then selects the row above, which is in sight, and the list stays where it is
		[Fact]
		public void Home_up_key_on_a_row_in_sight_leaves_the_list_where_it_is()
		{
			CloudTests.SignIn("fileshome.keys@example.com");
			MyCntx.clearHistory("");
			for (int i = 0; i < 30; i++)
				MyForms.Form_Home.addEntryToHistoryList("", MyFileInfo.make_myDocs_FileInfo("", null, Path.Combine(MyFileSystem.kTMA_MyDocs_Path_User, "f" + i + ".tma")));
			FormsApp.ToDo(APP.eToDo.eOpenHomePage);
			MyForms.MyControl_ListView list = MyForms.Form_Home._myHistoryList;
			for (int i = 0; i < 25; i++)
				FormsApp.ToDo(APP.eToDo.eButton_Down);
			Assert.Equal(25, list.List_SelectedRow);
			int scrolled = list.getMyBM_Child().myVS.myScrollBy;
			Assert.True(scrolled < 0);
			FormsApp.ToDo(APP.eToDo.eButton_Up);
			Assert.Equal(24, list.List_SelectedRow);
			Assert.Equal(scrolled, list.getMyBM_Child().myVS.myScrollBy);
		}

		// in the editor, a keyboard unticked in Settings doesn't open from another keyboard's key; a
		// ticked one does
		[Fact]
		public void Unticked_keyboard_stays_shut_a_ticked_one_opens()
		{
			TestApp.Start();
			APP.addMyToDo("", APP.eToDo.eOpenForm, MyForms.eForms.eForm_Editor);
			TestApp.Pump();
			APP.Keyboard_On(MyKey.KybrdIdx_qwerty);
			MyForms.Form_Settings._myKybrdGreek.setState("", false);
			try
			{
				MyKey greek = KeyboardTests.All(APP.CurrentKeyboard).OfType<MyKey>().First(k => k.GetMyString() == "Greek");
				greek.ButtonClick_Action.onUp(greek);
				TestApp.Pump();
				Assert.Same(MyKeyboard.List_Kybrds[MyKey.KybrdIdx_qwerty], APP.CurrentKeyboard);
				MyKey calc = KeyboardTests.All(APP.CurrentKeyboard).OfType<MyKey>().First(k => k.GetMyString() == "Calc");
				calc.ButtonClick_Action.onUp(calc);
				TestApp.Pump();
				Assert.Same(MyKeyboard.List_Kybrds[MyKey.KybrdIdx_Calc], APP.CurrentKeyboard);
			}
			finally { MyForms.Form_Settings._myKybrdGreek.setState("", true); }
		}
	}
}
