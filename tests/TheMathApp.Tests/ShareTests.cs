using AppKit;
using CoreGraphics;
using EqE_App;
using TMA_Cloud;
using Xunit;
using static EqE_App.MyForms;

namespace TheMathApp.Tests
{
    /// <summary>
    /// As the forms run it: the contacts page (Form_Register) reached from the picker, and
    /// the picker rows' share, help flag and edit request buttons, checked in the stand-in's data.
    /// </summary>
    public class ShareTests : IClassFixture<CloudServerFixture>
    {
        readonly CloudServerFixture cloud;
        public ShareTests(CloudServerFixture cloud) { this.cloud = cloud; }

        string Data(string file) { return File.ReadAllText(Path.Combine(cloud.DataDir, file)); }
        string UserData(string user) { return Data(Path.Combine("users", Uri.EscapeDataString(user) + ".xml")); }
        string FileData(MyFileInfo fi) { return Data(Path.Combine("files", fi.FileID + ".xml")); }

        // the host's keys (Mac key codes); a character of the second row is typed with shift
        const string Plain = "asdfhgzxcv\0bqweryt123465=97-80]ou[ip\0lj'k;\\,/nm.", Shifted = "ASDFHGZXCV\0BQWERYT!@#$^%+(&_*)}OU{IP\0LJ\"K:|<?NM>";

        /// <summary>A touch on the box, then the text typed through the window's keys.</summary>
        static void Type(MyControl_TextBox tb, string text)
        {
            tb.HandleTouch("");
            foreach (char c in text)
            {
                int code = Plain.IndexOf(c);
                ulong shift = code < 0 ? (ulong)NSEventModifierMask.ShiftKeyMask | 0x2 : 0;
                NSEvent e = new NSEvent(new CGPoint(0, 0), (NSEventModifierMask)(shift | 0x100), (ushort)(code < 0 ? Shifted.IndexOf(c) : code), c.ToString());
                APP._myMainWindow.KeyDown(e);
                APP._myMainWindow.KeyUp(e);
            }
            TestApp.Pump();
        }

        static MyRowStk Row(MyControl_ListView list, Func<object, bool> shows)
        {
            int row = list.obj_ary.ToArray().ToList().FindIndex(o => shows(o));
            Assert.True(row >= 0, "no such row");
            return EditorApp.Tree(list.my_ViewStk).OfType<MyRowStk>().ElementAt(row);
        }

        /// <summary>A mouse-up on the middle of a row's button, as the list view gets it.</summary>
        static void ClickRowButton(MyControl_ListView list, MyRowStk rs, Func<MyDiagButton, bool> which)
        {
            MyDiagButton b = EditorApp.Tree(rs).OfType<MyDiagButton>().First(which);
            MyPoint pt = new MyPoint(rs.myX + b.myX + b.myWidth / 2, rs.myY + b.myY + b.myHeight / 2);
            list.LV_doMouseUp("", pt, pt, 0, false, 0);
            TestApp.Pump();
        }

        static MyRowStk PickerRow(string name) { return Row(APP.getFilePicker("")._myFilePickerList, o => (o as MyFileInfo)?.FileName == name); }

        static string[] Listed() { return Form_Register._myUser_List.obj_ary.ToArray().Select(o => ((CloudML.MyGroupContact)o)._user_name).ToArray(); }

        // The picker's contacts button opens the page; two addresses typed in the user box
        // join the user's Files group (the unknown one is created), can-edit is set on one, the
        // other is marked and removed, and Sync makes the rest share contacts
        [Fact]
        public void Contacts_Typed_CanEdit_Removed_Synced()
        {
            string a = "reg.a@example.com", b = "reg.b@example.com", c = "reg.c@example.com";
            CloudTests.SignIn(b);
            CloudTests.SignIn(a);
            Form_Picker.BT_Clk__contactsBut("");
            TestApp.Pump();
            Assert.Equal(eForms.eForm_Register, getTop(""));
            foreach (string who in new[] { b, c })
            {
                Type(Form_Register._myUser_UserTB, who);
                FormsApp.Click(Form_Register._myUser_SaveBut);
            }
            Assert.Equal(new[] { b, c }, Listed());
            Assert.Contains("validated=\"false\"", UserData(c));
            Assert.False(Form_Register._this_._myMsgPnl.isVisible());

            MyControl_ListView list = Form_Register._myUser_List;
            ClickRowButton(list, Row(list, o => ((CloudML.MyGroupContact)o)._user_name == b), x => x.ButtonType == eDiagCheckBoxType.Editor);
            ClickRowButton(list, Row(list, o => ((CloudML.MyGroupContact)o)._user_name == c), x => x.ButtonType == eDiagCheckBoxType.Marked);
            FormsApp.Click(Form_Register._myUser_DelAllBut);
            Assert.Equal(new[] { b }, Listed());
            string groups = Data("groups.xml");
            Assert.Matches($"<group id=\"\\d+\" name=\"Files\" owner=\"{a}\">\\s*<member name=\"{b}\" can_edit=\"true\" />\\s*</group>", groups);

            FormsApp.Click(Form_Register._mySyncUsersBut);
            Form_Register._this_.doMsgOKBut();
            TestApp.Pump();
            Assert.Contains($"<contact name=\"{b}\" group=\"Files\" enabled=\"true\" />", UserData(a));

            // with no row marked the same button offers to remove them all
            FormsApp.Click(Form_Register._myUser_DelAllBut);
            Form_Register._this_.doMsgOKBut();
            TestApp.Pump();
            Assert.Matches($"<group id=\"\\d+\" name=\"Files\" owner=\"{a}\" />", Data("groups.xml"));
            Assert.Empty(EditorApp.Tree(list.my_ViewStk).OfType<MyRowStk>());
        }

        // The owner's share button on a picker row shares the file; the contact finds it in
        // the LiveShare folder, raises the help flag, asks for the edit right and opens it
        [Fact]
        public void Shared_File_Reaches_Contact_And_Opens()
        {
            string a = "share.a@example.com", b = "share.b@example.com";
            CloudTests.SignIn(b);
            CloudTests.SignIn(a);
            Assert.True(xCloud.Add_ShareContact("", b, "", out string err, out _), err);
            MyFileInfo fi = MyFileInfo.createInfoForFile(a, 0, null, "hw.tma", Guid.NewGuid(), null, false, false, eFileLoc.cloud_my, eFSPermission.read_write, eFileType.equation);
            Assert.True(xCloud.CreateCloudFileOrDir("", fi, out err), err);
            Assert.True(xCloud.PutCloudFile("", fi, CloudML.kEmptyFile, out err), err);
            CloudTests.SignIn(a);
            string nick = APP.getFilePicker("").getUserRootDir("").FileName;
            CloudTests.OpenPickerRow(nick);
            ClickRowButton(APP.getFilePicker("")._myFilePickerList, PickerRow("hw.tma"), x => x.ButtonType == eDiagCheckBoxType.Share);
            Assert.Contains("my_shared=\"True\"", FileData(fi));

            CloudTests.SignIn(b);
            CloudTests.OpenPickerRow(MyFilePicker.kShareFileName);
            CloudTests.OpenPickerRow(nick + ":Files");
            MyControl_ListView picker = APP.getFilePicker("")._myFilePickerList;
            ClickRowButton(picker, PickerRow("hw.tma"), x => x.ButtonType == eDiagCheckBoxType.Help);
            Assert.Contains("my_help_flag=\"True\"", FileData(fi));
            ClickRowButton(picker, PickerRow("hw.tma"), x => x.namedPtr.Contains("EditReq"));
            Assert.Contains($"my_edited_by=\"{b}\"", FileData(fi));
            CloudTests.OpenPickerRow("hw.tma");
            Assert.Equal(eForms.eForm_Editor, getTop(""));
            Assert.Equal(fi.FileID, APP.getTopmostMyPage().Get_myPageDiag().fileInfo.FileID);
        }
    }
}
