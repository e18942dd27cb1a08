using System.Reflection;
using EqE_App;
using TMA_Cloud;
using Xunit;

namespace TheMathApp.Tests
{
    /// <summary>
    /// The hamburger menus' entries for the picker's file operations, the editor's file and algebra
    /// actions and the sign-in form's monitor, chosen as a click on the entry does.
    /// </summary>
    public class MenuTests : IClassFixture<CloudServerFixture>
    {
        readonly CloudServerFixture cloud;
        public MenuTests(CloudServerFixture cloud) { this.cloud = cloud; }

        internal static void Choose(APP.MenuStruct menu, string name)
        {
            MyMenuItem item = menu.MenuList.ToArray().Single(m => m.Name == name);
            APP.ProcessKeyBehaviorRet("", item.myMethod.onUp(item));
            TestApp.Pump();
        }

        static void OK() { MyForms.getTopInstance("").doMsgOKBut(); TestApp.Pump(); }

        static MyForms.MyControl_TextBox EnterBox(string name) => Enter<MyForms.MyControl_TextBox>(name);

        static T Enter<T>(string name)
        {
            return (T)typeof(MyForms.Form_Enter).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        static string Files() { Assert.True(xCloud.GetCloud_FileList_xml("", out string list, out _, out string err), err); return list; }
        static string Trash() { Assert.True(xCloud.Get_FileListRecycled_xml("", out string list, out string err), err); return list; }

        /// <summary>The picker's row showing NAME (its folder opened first when it isn't listed).</summary>
        static int Row(string name)
        {
            MyForms.MyControl_ListView list = APP.getFilePicker("")._myFilePickerList;
            int row = list.obj_ary.ToArray().ToList().FindIndex(o => (o as MyFileInfo)?.FileName == name);
            if (row < 0 && !MyFilePicker.isTrashDir)
            {
                MyForms.Form_Picker._this_.setSelectedRow("", 0);
                MyForms.Form_Picker.BT_Clk__fsOpenBut("");
                TestApp.Pump();
                row = list.obj_ary.ToArray().ToList().FindIndex(o => (o as MyFileInfo)?.FileName == name);
            }
            Assert.True(row >= 0, name + " is not in the picker");
            return row;
        }

        internal static void Select(string name) { MyForms.Form_Picker._this_.setSelectedRow("", Row(name)); }

        /// <summary>A click on the row's check box.</summary>
        static void Mark(string name)
        {
            MyRowStk rs = MyForms.MyFormType.getRowStkAt(Row(name), APP.getFilePicker("")._myFilePickerList);
            Assert.NotNull(rs.GetChild_myDiagButton(eDiagCheckBoxType.Marked));
            MyFilePicker.mySetMarkedFileBut(rs);
            TestApp.Pump();
        }

        internal static MyFileInfo NewCloudFile(string user, string name)
        {
            // in the user's cloud folder, as the picker's new files are
            MyFileInfo fi = MyFileInfo.createInfoForFile(user, 0, null, name, Guid.NewGuid(), APP.getFilePicker("").getUserRootDir(""), false, false, eFileLoc.cloud_my, eFSPermission.read_write, eFileType.equation);
            Assert.True(xCloud.CreateCloudFileOrDir("", fi, out string err), err);
            Assert.True(xCloud.PutCloudFile("", fi, CloudML.kEmptyFile, out err), err);
            Choose(APP.TopMenu_Picker, "Reload Files");
            return fi;
        }

        // From the picker's menu: a new folder (its name on the Enter form, Done with nothing
        // checked puts it in the top cloud folder), a checked file copied and pasted into the
        // folder, moved to the trash, shown there, restored, and the trash emptied
        [Fact]
        public void Picker_Menu_Folder_Copy_Paste_Trash_Restore_Empty()
        {
            CloudTests.SignIn("menu.files@example.com");
            NewCloudFile("menu.files@example.com", "calc.tma");

            Choose(APP.TopMenu_Picker, "New Folder");
            Assert.Equal(MyForms.eForms.eForm_Enter, MyForms.getTop(""));
            EnterBox("_myNewDir_TB").myText = "notes";
            MyForms.Form_Enter.BT_Clk__newDirBut("");
            TestApp.Pump();
            Choose(APP.TopMenu_Picker, "Done");
            OK();
            Assert.Contains("my_file_name=\"notes\"", Files());

            Mark("calc.tma");
            Choose(APP.TopMenu_Picker, "Copy");
            Select("calc.tma");
            Choose(APP.TopMenu_Picker, "Paste");
            Assert.Equal(2, Files().Split("my_file_name=\"calc.tma\"").Length - 1);

            Mark("calc.tma");
            Choose(APP.TopMenu_Picker, "Delete");
            OK();
            Assert.Contains("calc.tma", Trash());
            Choose(APP.TopMenu_Picker, "Trash");
            Assert.True(MyFilePicker.isTrashDir);
            Mark("calc.tma");
            Choose(APP.TopMenu_Picker, "Restore");
            Assert.DoesNotContain("calc.tma", Trash());
            Assert.Equal(2, Files().Split("my_file_name=\"calc.tma\"").Length - 1);

            Mark("calc.tma");
            Choose(APP.TopMenu_Picker, "Delete");
            OK();
            Choose(APP.TopMenu_Picker, "Trash");
            Choose(APP.TopMenu_Picker, "Empty Trash");
            OK();
            Assert.DoesNotContain("calc.tma", Trash());
            Assert.True(xCloud.Get_FileListDeleted_xml("", out string gone, out string err), err);
            Assert.Contains("calc.tma", gone);
        }

        // a checked file, then its folder checked too: the picker refuses the second check, as
        // the two are not in the same folder, and the folder stays unchecked
        [Fact]
        public void Picker_Check_In_Another_Folder_Is_Refused()
        {
            string user = "menu.mark@example.com";
            CloudTests.SignIn(user);
            NewCloudFile(user, "top.tma");
            Mark("top.tma");
            MyFileInfo folder = APP.getFilePicker("").getUserRootDir("");
            Mark(folder.FileName);
            OK();
            Assert.False(folder.isMarked);
        }

        // the top level, with no folder open, lists every entry: the local documents folder as
        // well as those around it
        [Fact]
        public void Picker_Top_Level_Lists_The_Local_Documents_Folder_And_The_Rest()
        {
            CloudTests.SignIn("menu.top@example.com");
            foreach (MyFileInfo fi in MyFileSystem.myRootFileInfo.getList.ToArray()) fi.isOpen = false;
            APP.getFilePicker("").LoadPickerList_Root("");
            TestApp.Pump();
            object[] rows = APP.getFilePicker("")._myFilePickerList.obj_ary.ToArray();
            Assert.Contains(MyForms.Form_Picker.top_MyDocs_Directory, rows);
            Assert.Equal(MyFileSystem.myRootFileInfo.Count, rows.Length);
        }

        static MyCell FirstCell() => EditorApp.Tree(APP.getTopmostMyPage()).OfType<MyCell>().First();

        // From the menus: an edited file saved with Save File, made read-only (the
        // permission the cloud keeps; typing is refused) and editable again (typing goes in),
        // then a file never opened on this device renamed from the picker
        [Fact]
        public void Editor_Menu_SaveFile_ReadOnly_Editable_Then_Picker_Rename()
        {
            string user = "menu.rename@example.com";
            CloudTests.SignIn(user);
            NewCloudFile(user, "notes.tma");
            MyFileInfo made = NewCloudFile(user, "calc.tma");
            Select("calc.tma");
            MyForms.Form_Picker.BT_Clk__fsOpenBut("");
            TestApp.Pump();
            EditorApp.ClickCell(EditorApp.Tree(APP.getTopmostMyPage()).OfType<MyCell>().First());
            APP.myKeyPress("", 'q', false);
            Choose(APP.TopMenu_Editor, "Save File");
            Assert.Contains("<mo>@@q;</mo>", xCloud.GetCloudFile("", made));

            Choose(APP.TopMenu_Editor, "Make Read Only");
            xCloud.GetCloudFile("", made, out FS_Attribute attrs, out _);
            Assert.Equal(eFSPermission.read_only, attrs.permission);
            EditorApp.ClickCell(FirstCell());
            APP.myKeyPress("", 'r', false);
            TestApp.Pump();
            MyForms.MyFormType top = MyForms.getTopInstance("");
            Assert.Equal("calc.tma is Read only", top._myMsgLbl_2.myText + " " + top._myMsgLbl_3.myText);
            Assert.DoesNotContain("@@r;", FirstCell().getXml(""));
            OK();
            Choose(APP.TopMenu_Editor, "Make Editable");
            xCloud.GetCloudFile("", made, out attrs, out _);
            Assert.Equal(eFSPermission.read_write, attrs.permission);
            EditorApp.ClickCell(FirstCell());
            APP.myKeyPress("", 's', false);
            TestApp.Pump();
            Assert.Contains("<mo>@@s;</mo>", FirstCell().getXml(""));

            Choose(APP.TopMenu_Editor, "Files");
            Select("notes.tma");
            Choose(APP.TopMenu_Picker, "Rename");
            Assert.Equal(MyForms.eForms.eForm_Enter, MyForms.getTop(""));
            EnterBox("_myRename_TB").myText = "algebra";
            MyForms.Form_Enter.BT_Clk__renameBut("");
            TestApp.Pump();
            Assert.Contains("my_file_name=\"algebra.tma\"", Files());
            Assert.DoesNotContain("notes.tma", Files());
        }

        // The algebra helpers from the editor menu's Algebra sub menu: the entry opens the sub
        // menu, and Distributive on the selected cell adds the duplicated row with the product
        // worked out; Like Terms Add and Mult add the row with the like terms summed (the
        // product left alone) and with the product worked out
        [Fact]
        public void Editor_Menu_Algebra_SubMenu_Distributive_LikeTerms()
        {
            TestApp.Start();
            EditorApp.SignInOffline("menu.algebra@example.com");
            MyPage page = EditorApp.Open(EditorApp.WriteMyDocsFile("algebra.tma"));
            MyCell left = EditorApp.Tree(page).OfType<MyCell>().First();
            EditorApp.ClickCell(left);
            foreach (char c in "2(x+3)") APP.myKeyPress("", c, false);
            TestApp.Pump();
            int rows = EditorApp.Tree(page).OfType<MyEqRow>().Count();

            Choose(APP.TopMenu_Editor, "Algebra");
            Assert.True(APP.EditorAlgebra.isMyDiagVisible());
            EditorApp.ClickCell(EditorApp.Tree(page).OfType<MyCell>().First());
            Choose(APP.EditorAlgebra, "Distributive");
            Assert.False(APP.EditorAlgebra.isMyDiagVisible());
            List<MyEqRow> after = EditorApp.Tree(page).OfType<MyEqRow>().ToList();
            Assert.Equal(rows + 1, after.Count);
            string xml = after.Select(r => ML.getXml("", r)).Single(x => x.Contains("@@6;"));
            Assert.DoesNotContain("@@lpar;", xml.Substring(0, xml.IndexOf("@@equals;")));
            // the rebuilt cell is laid out in its row, where the first row has its left side
            MyCell worked = EditorApp.Tree(after.Single(r => ML.getXml("", r).Contains("@@6;"))).OfType<MyCell>().First();
            Assert.Equal(EditorApp.Tree(after[0]).OfType<MyCell>().First().myX, worked.myX);

            MyCell right = EditorApp.Tree(after[0]).OfType<MyCell>().Last();
            EditorApp.ClickCell(right);
            foreach (char c in "2(3x)+2x+3x") APP.myKeyPress("", c, false);
            TestApp.Pump();
            EditorApp.ClickCell(right);
            Choose(APP.EditorAlgebra, "Like Terms Add");
            EditorApp.ClickCell(right);
            Choose(APP.EditorAlgebra, "Like Terms Mult");
            List<string> rights = EditorApp.Tree(page).OfType<MyEqRow>().Select(r => EditorApp.Tree(r).OfType<MyCell>().Last().getXml("")).ToList();
            Assert.Equal(rows + 3, rights.Count);
            Assert.Single(rights, x => x.EndsWith("@@rpar;</mo></mfenced><mo>@@plus;</mo><mn>@@5;</mn><mo>@@x;</mo></my_cell>"));
            Assert.Single(rights, x => x.Contains("<mrow><mn>@@6;</mn><mo>@@x;</mo></mrow><mo>@@plus;</mo><mo>@@2;</mo><mo>@@x;</mo><mo>@@plus;</mo><mo>@@3;</mo>"));
        }

        // The code form a new account's first login opens shows its Verify button whole, in
        // its panel above Cancel
        [Fact]
        public void Signup_Code_Form_Holds_Its_Verify_Button()
        {
            string err = "";
            Assert.True(xCloud.ForceUserExists("", "menu.verify@example.com", ref err, out _), err);
            CloudTests.Login("menu.verify@example.com", "pass");
            Assert.Equal(MyForms.eForms.eForm_Enter, MyForms.getTop(""));
            MyForms.MyControl_Button but = Enter<MyForms.MyControl_Button>("_myVerifyBut");
            Assert.True(but.myBot <= Enter<MyForms.MyControl_Panel>("_myVerifyPnl").myH, "the Verify button runs out of its panel");
            Assert.True(Enter<MyForms.MyControl_Panel>("_myVerifyBorderPnl").myBot < Enter<MyForms.MyControl_Button>("_myCancelBut").myY);
        }

        // From the sign-in menu: the monitor opens and its Get Status shows the stand-in's
        // answer for each host, an unused address as down
        [Fact]
        public void Signin_Menu_Monitor_Status_Per_Host()
        {
            TestApp.Start();
            MyForms.buildAndOpen("", MyForms.Form_Signin._this_, 0, false, false);
            TestApp.Pump();
            Environment.SetEnvironmentVariable("TMA_CLOUD_MONITOR_HOSTS", "127.0.0.1,127.0.0.2");
            try
            {
                Choose(APP.TopMenu_Signin, "Monitor");
                Assert.Equal(MyForms.eForms.eForm_Monitor, MyForms.getTop(""));
                MyForms.Form_Monitor.BT_Clk__statusBut("");
                TestApp.Pump();
                Assert.Matches(" [0-9]+ logins$", MyForms.Form_Monitor._myVm_1.myText);
                Assert.DoesNotContain("logins", MyForms.Form_Monitor._myVm_2.myText);
            }
            finally { Environment.SetEnvironmentVariable("TMA_CLOUD_MONITOR_HOSTS", "127.0.0.1"); }
        }
    }
}
