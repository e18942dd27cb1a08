using EqE_App;
using TMA_Cloud;
using Xunit;

namespace TheMathApp.Tests
{
    /// <summary>
    /// On-screen keyboards, keyboard switching, help pages, the menus' icons and the
    /// local side of the file picker, on the program started as CloudApp starts it.
    /// </summary>
    public class KeyboardTests
    {
        internal static IEnumerable<MyBase> All(MyBase b) { return new[] { b }.Concat((b.ChildListToArray() ?? new MyBase[0]).SelectMany(All)); }

        static void Open(MyForms.eForms form)
        {
            TestApp.Start();
            APP.addMyToDo("test: ", APP.eToDo.eOpenForm, form);
            TestApp.Pump();
            Assert.Equal(form, MyForms.getTop(""));
        }

        static MyKey Key(string text) { return All(APP.CurrentKeyboard).OfType<MyKey>().First(k => k.GetMyString() == text); }

        // The keyboards built in the background start-up stages; the keyboard button opens
        // the typing keyboard, a key types into the touched box, the button closes it again
        [Fact]
        public void Keyboard_Opens_Types_Closes()
        {
            Open(MyForms.eForms.eForm_Profile);
            Assert.True(MyKey.KybrdIdx_qwerty_TB >= 0 && MyKey.KybrdIdx_QWERTY_TB >= 0 && MyKey.KybrdIdx_Trig >= 0);
            MyForms.MyControl_TextBox tb = MyForms.Form_Profile._myNicknameTB;
            tb.myText = "ab";
            tb.HandleTouch("");
            MyKeyboard.ToggleKeyboard("");
            Assert.Same(MyKeyboard.List_Kybrds[MyKey.KybrdIdx_qwerty_TB], APP.CurrentKeyboard);
            MyKey x = Key("x");
            x.ButtonClick_Action.onUp(x);
            TestApp.Pump();
            Assert.Equal("abx", tb.myText);
            MyKey shift = Key("\u2B06");
            shift.ButtonClick_Action.onUp(shift);
            TestApp.Pump();
            Assert.Same(MyKeyboard.List_Kybrds[MyKey.KybrdIdx_QWERTY_TB], APP.CurrentKeyboard);
            MyKeyboard.ToggleKeyboard("");
            Assert.Null(APP.CurrentKeyboard);
            Assert.Equal(-1, MyKeyboard.CurKybrd_Index);
        }

        // The editor's keyboard button toggles the qwerty keyboard; the home page keeps the
        // keyboard shut
        [Fact]
        public void EditorKeyboardButton_NotOnHome()
        {
            Open(MyForms.eForms.eForm_Editor);
            APP.Keyboard_Off("");
            MyForms.Form_Editor.BT_Clk__keyboardBut("");
            Assert.Same(MyKeyboard.List_Kybrds[MyKey.KybrdIdx_qwerty], APP.CurrentKeyboard);
            MyForms.Form_Editor.BT_Clk__keyboardBut("");
            Assert.Null(APP.CurrentKeyboard);

            Open(MyForms.eForms.eForm_Home);
            MyKeyboard.ToggleKeyboard("");
            Assert.Null(APP.CurrentKeyboard);
        }

        // The help button steps through the form's help pages, then closes the panel
        [Fact]
        public void HelpButton_Pages_ThenCloses()
        {
            Open(MyForms.eForms.eForm_Editor);
            MyForms.MyFormType form = MyForms.getForm(MyForms.eForms.eForm_Editor);
            MyForms.doHelpButton("", MyForms.eForms.eForm_Editor);
            Assert.True(form.helpIsOn);
            Assert.True(form._myHelpPnl.isVisible());
            int pages = form.vert_HelpStks.Count;
            Assert.True(pages > 1);
            for (int i = 1; i < pages; i++) { MyForms.doHelpButton("", MyForms.eForms.eForm_Editor); }
            Assert.True(form.helpIsOn);
            MyForms.doHelpButton("", MyForms.eForms.eForm_Editor);
            Assert.False(form.helpIsOn);
            Assert.False(form._myHelpPnl.isVisible());
        }

        // Menu entries and the editor's header and side buttons carry their icon as a name (the
        // entity's, "@@" and ";" stripped); the icon table must know every one of them
        [Fact]
        public void MenuAndEditorButtonIcons_Resolve()
        {
            TestApp.Start();
            MyForms.MyFormType editor = MyForms.getForm(MyForms.eForms.eForm_Editor);
            MyForms.MyControl_Button[] buttons = new[] { APP.TopMenu, APP.TopMenu_Editor, APP.TopMenu_Home, APP.TopMenu_Picker, APP.TopMenu_Signin,
                APP.TopPDF_multiPage, APP.RowColors, APP.CellColors, APP.FontColors, APP.NoteShapes, APP.Keyboard }
                .SelectMany(m => m.MenuList.ToArray()).Concat(editor.myHeaderIconList.ToArray()).Concat(editor.mySidePanelIconList.ToArray()).ToArray();
            Assert.True(buttons.Length > 40);
            foreach (MyForms.MyControl_Button b in buttons.Where(b => APP.isValid(b.myIcon)))
                Assert.True(MyForms.getEntityForIcon("", b.myIcon) != null, b.myIcon);
        }
    }

    public class LocalFileTests : IClassFixture<CloudServerFixture>
    {
        // Client side: after sign-in the picker's root holds the user's My Docs folder and
        // the list opens on the user's cloud folder; a new folder (as Form_Enter makes it in the
        // folder given) joins the tree and the cloud, a second one of the same name is refused,
        // rename reaches the cloud, the local delete takes it off the tree
        [Fact]
        public void Root_NewFolder_Rename_Delete()
        {
            string user = "j5local@example.com", err = "";
            Assert.True(xCloud.ForceUserExists("", user, ref err, out _), err);
            Assert.True(xCloud.Send_ValidatedUser("", user, out err), err);
            MyForms.Form_Signin.setupLogin("");
            MyForms.Form_Signin._myUserTB.myText = user;
            MyForms.Form_Signin._myPassTB.myText = "pass";
            MyForms.Form_Signin.BT_Clk__loginBut("");
            TestApp.Pump();
            Assert.Equal(MyForms.eForms.eForm_Picker, MyForms.getTop(""));
            MyFileInfo root = MyFileSystem.myRootFileInfo;
            Assert.Contains(root.fi_list.ToArray(), f => f.isDirectory && f.isMyDocsFile && f.PathName == MyFileSystem.kTMA_MyDocs_Path_User);
            MyFilePicker fp = APP.getFilePicker("");
            fp.LoadPickerList_Root("");
            MyFileInfo[] rows = KeyboardTests.All(fp._myFilePickerList.my_ViewStk).OfType<MyRowStk>().Select(r => r.fileInfo).ToArray();
            Assert.Contains(root.fi_list.ToArray().Single(f => f.FileLoc == eFileLoc.cloud_my), rows);

            MyFileInfo dir = MyFileSystem.myFS_DoCreate_Dir("", root, "Algebra", DateTime.UtcNow, out MyForms.MyErrorMsgs em);
            Assert.NotNull(dir);
            Assert.Contains(dir, root.fi_list.ToArray());
            Assert.Null(MyFileSystem.myFS_DoCreate_Dir("", root, "Algebra", DateTime.UtcNow, out em));
            Assert.NotNull(em);
            Assert.True(xCloud.GetCloud_FileList_xml("", out string list, out _, out err), err);
            Assert.Contains("my_file_name=\"Algebra\"", list);

            Assert.True(MyFileSystem.RenameLocalDir("", dir, "Geometry"));
            TestApp.Pump();
            Assert.True(xCloud.GetCloud_FileList_xml("", out list, out _, out err), err);
            Assert.Contains("my_file_name=\"Geometry\"", list);
            Assert.DoesNotContain("my_file_name=\"Algebra\"", list);

            root = MyFileSystem.myRootFileInfo;
            dir = MyFileSystem.myFS_DoCreate_Dir("", root, "Calculus", DateTime.UtcNow, out em);
            Assert.True(MyFileSystem.myFS_DeleteFile("", dir));
            Assert.True(dir.isDeleted);
            Assert.DoesNotContain(dir, root.fi_list.ToArray());
        }
    }
}
