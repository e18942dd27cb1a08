using System.Text.RegularExpressions;
using EqE_App;
using TMA_Cloud;
using Xunit;
using static EqE_App.MyForms;

namespace TheMathApp.Tests
{
    /// <summary>
    /// Clicks and the user's context file, the way the forms reach them (the forms are
    /// built by TestApp.Start in the cloud fixture).
    /// </summary>
    static class FormsApp
    {
        /// <summary>A click on the button, then the queued work.</summary>
        public static void Click(MyControl_Button but)
        {
            BT_doButton_Clicked("", but, new MyPoint(0, 0));
            TestApp.Pump();
        }

        public static void ToDo(APP.eToDo td, int i = 0)
        {
            APP.addMyToDo("", td, i);
            TestApp.Pump();
        }

        /// <summary>The user's MyCloudCntx file as written to disk.</summary>
        public static string ContextFile(string user)
        {
            Assert.True(xCloud.readCompressedFile("", Path.Combine(MyFileSystem.getAppData_UsersDir(user), xCloud.kCloudFile_Name__Cntx), out string read));
            return read;
        }

        /// <summary>An empty history, and a My Docs file entered into it as an opened file is.</summary>
        public static void HistoryOf(string name)
        {
            MyCntx.clearHistory("");
            Form_Home.addEntryToHistoryList("", MyFileInfo.make_myDocs_FileInfo("", null, Path.Combine(MyFileSystem.kTMA_MyDocs_Path_User, name)));
        }
    }

    /// <summary>Each test keeps the app's local data (context files) in a fresh directory.</summary>
    public class FormsTests : IClassFixture<CloudServerFixture>, IDisposable
    {
        readonly string home = Path.Combine(Path.GetTempPath(), "tma-forms-" + Guid.NewGuid().ToString("N"));
        readonly string saved = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public FormsTests(CloudServerFixture cloud)
        {
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Assert.StartsWith(home, MyFileSystem.kTMA_CloudFiles_Dir_Path);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", saved);
            Directory.Delete(home, true);
        }

        [Fact]
        public void Settings_CheckBoxes_SavedToContext_KeptAcrossSignIn()
        {
            string user = "j14@example.com";
            CloudTests.SignIn(user);
            Assert.True(Form_Settings._myKybrdGreek.checkState);
            FormsApp.Click(Form_Settings._myKybrdGreek);
            FormsApp.Click(Form_Settings._myAutoKeyb);
            string cntx = FormsApp.ContextFile(user);
            Assert.Contains("<obj>Greek</obj>", cntx);
            Assert.Contains("<obj>AutoKeyb</obj>", cntx);
            Assert.DoesNotContain("<obj>Calc</obj>", cntx);

            Form_Settings._myKybrdGreek.setState("", true);
            Form_Settings._myAutoKeyb.setState("", false);
            CloudTests.SignIn(user);
            Assert.False(Form_Settings._myKybrdGreek.checkState);
            Assert.True(Form_Settings._myAutoKeyb.checkState);
            Assert.True(Form_Settings._myKybrdCalc.checkState);
        }

        [Fact]
        public void Settings_DisableToolTips_Unchecked_KeptAcrossSignIn()
        {
            string user = "tips14@example.com";
            CloudTests.SignIn(user);
            Assert.True(Form_Settings._myDisableToolTips.checkState);
            FormsApp.Click(Form_Settings._myDisableToolTips);
            Assert.False(Form_Settings._myDisableToolTips.checkState);
            Assert.Contains("<obj>DisableToolTips</obj>", FormsApp.ContextFile(user));

            Form_Settings._myDisableToolTips.setState("", true);
            CloudTests.SignIn(user);
            Assert.False(Form_Settings._myDisableToolTips.checkState);
        }

        [Fact]
        public void Settings_Restore_Rules_And_Reset()
        {
            CloudTests.SignIn("rules14@example.com");
            MyCntx.clrKeyboardsList("");
            foreach (string s in new[] { Form_Settings.Ele__KybrdTrig, "NoSuchKeyboard", Form_Settings.Ele__KybrdTrig }) { MyCntx.addEntryToSettings("", s); }
            Form_Settings.restoreSettings_Sync("");
            Assert.False(Form_Settings._myKybrdTrig.checkState);
            Assert.True(Form_Settings._myKybrdqwerty.checkState);
            Assert.False(Form_Settings._myAutoKeyb.checkState);

            Form_Settings.BT_Clk__resetBut("");
            TestApp.Pump();
            Assert.Equal(new[] { Form_Settings.Ele__KybrdTrig }, MyCntx.getKeyboardsList_fromXml("").ToArray());
        }

        [Fact]
        public void Home_History_OpenHomePage_ClearHistory()
        {
            string user = "j4@example.com";
            CloudTests.SignIn(user);
            FormsApp.HistoryOf("recent.tma");
            Assert.Contains("recent.tma", FormsApp.ContextFile(user));
            FormsApp.ToDo(APP.eToDo.eOpenHomePage);
            Assert.Equal(eForms.eForm_Home, getTop(""));

            Form_Home.BT_Clk__clearHistBut("");
            TestApp.Pump();
            FormsApp.Click(getTopInstance("")._myMsgOKBut);
            Assert.Equal(eForms.eForm_Picker, getTop(""));
            Assert.DoesNotContain("recent.tma", FormsApp.ContextFile(user));
            Assert.Empty(Form_Home.getHistoryList(""));

            FormsApp.ToDo(APP.eToDo.eOpenHomePage);
            Assert.Equal(eForms.eForm_Picker, getTop(""));
        }

        [Fact]
        public void History_Entry_That_Fails_To_Open_Is_Removed()
        {
            string user = "hist@example.com";
            CloudTests.SignIn(user);
            FormsApp.HistoryOf("gone.tma");
            FormsApp.ToDo(APP.eToDo.eOpenHistory, 0);
            Assert.Empty(Form_Home.getHistoryList(""));
            Assert.DoesNotContain("gone.tma", FormsApp.ContextFile(user));
            Assert.Equal(eForms.eForm_Picker, getTop(""));
        }

        [Fact]
        public void About_Text_And_FactoryReset()
        {
            string user = "j19@example.com";
            CloudTests.SignIn(user);
            Assert.Matches(@"^Rev: 2\.\d+:r\w+ \d{4}-\d\d-\d\d \d\d:\d\d$", Form_About._myDataLbl_1.myText);
            Assert.Equal("@ " + DateTime.Now.Year + " Example Works Ltd.", Form_About._myDataLbl_2.myText);

            Assert.True(File.Exists(Path.Combine(MyFileSystem.getAppData_UsersDir(user), xCloud.kCloudFile_Name__Cntx)));
            OpenForm("", getForm(eForms.eForm_About));
            Form_About.BT_Clk__resetBut("");
            TestApp.Pump();
            FormsApp.Click(Form_About._this_._myMsgOKBut);
            Assert.False(Directory.Exists(MyFileSystem.kTMA_CloudFiles_Dir_Path));
        }

        // The sign-in user box edited through the window's keys (Mac key codes): typing, backspace,
        // left arrow, typing between letters; the value read back is the text the box holds
        [Fact]
        public void UserBox_KeyEditing_KeepsValueAndShownText()
        {
            const string codes = "asdfhgzxcv\0bqweryt123465=97-80]ou[ip\0lj'k;\\,/nm.";
            void Key(int code, string ch, ulong flags = 0x100) { var e = new AppKit.NSEvent(new CoreGraphics.CGPoint(0, 0), (AppKit.NSEventModifierMask)flags, (ushort)code, ch); APP._myMainWindow.KeyDown(e); APP._myMainWindow.KeyUp(e); TestApp.Pump(); }
            void Type(string text) { foreach (char c in text) Key(codes.IndexOf(c), c.ToString()); }
            APP.addMyToDo("", APP.eToDo.eOpenForm, eForms.eForm_Signin);
            TestApp.Pump();
            Assert.Equal(eForms.eForm_Signin, getTop(""));
            MyControl_TextBox tb = Form_Signin._myUserTB;
            tb.myText = "";
            tb.HandleTouch("");
            Type("ann.example.com");
            ulong arrow = 0x100 | (ulong)(AppKit.NSEventModifierMask.FunctionKeyMask | AppKit.NSEventModifierMask.NumericPadKeyMask);
            for (int i = 0; i < 4; i++) Key(51, "\u007f");             // backspace
            for (int i = 0; i < 2; i++) Key(123, "\uF702", arrow);     // left
            Type("x");
            Assert.Equal("ann.exampxle", tb.myText);
            Assert.Equal(tb.myText, tb.myTextBox.GetMyString());
        }

        static void UserBoxKey(int code, string ch, ulong flags)
        {
            var e = new AppKit.NSEvent(new CoreGraphics.CGPoint(0, 0), (AppKit.NSEventModifierMask)flags, (ushort)code, ch);
            APP._myMainWindow.KeyDown(e);
            APP._myMainWindow.KeyUp(e);
            TestApp.Pump();
        }

        static MyControl_TextBox EmptyUserBox()
        {
            APP.addMyToDo("", APP.eToDo.eOpenForm, eForms.eForm_Signin);
            TestApp.Pump();
            MyControl_TextBox tb = Form_Signin._myUserTB;
            tb.myText = "";
            tb.HandleTouch("");
            return tb;
        }

        // Shift+Right in the user box selects the letter it passes over, the last one too
        [Fact]
        public void UserBox_ShiftRight_SelectsThePassedLetter()
        {
            ulong arrow = 0x100 | (ulong)(AppKit.NSEventModifierMask.FunctionKeyMask | AppKit.NSEventModifierMask.NumericPadKeyMask);
            MyControl_TextBox tb = EmptyUserBox();
            UserBoxKey(0, "a", 0x100);
            UserBoxKey(11, "b", 0x100);
            UserBoxKey(123, "\uF702", arrow);                                                    // left, between a and b
            UserBoxKey(124, "\uF703", arrow | (ulong)AppKit.NSEventModifierMask.ShiftKeyMask | 0x2);   // shift+right over b
            MyStack stk = tb.getTextStack();
            Assert.Equal(new[] { false, true }, Enumerable.Range(0, stk.Count).Select(i => stk.ChildAt(i).isSelected).ToArray());
        }

        // A key whose event carries no characters (a dead key, such as Option+E) is taken by the
        // window without an exception
        [Fact]
        public void UserBox_DeadKey_IsTaken()
        {
            EmptyUserBox();
            Assert.Null(Record.Exception(() => UserBoxKey(14, "", 0x100 | (ulong)AppKit.NSEventModifierMask.AlternateKeyMask)));
        }

        [Fact]
        public void Chat_Form_Builds()
        {
            Assert.Contains<MyFormType>(Form_Chat._this_, listOfForms.ToArray());
            Assert.NotNull(Form_Chat._myTxtMsgList);
        }

        [Fact]
        public void Chat_Send_Text_Builds_The_Message_And_Clears_The_Input()
        {
            APP.DoChatPingNow = false;
            Form_Chat._myEntryEditor.myText = "hello";
            Form_Chat.syncedSend("");
            Assert.True(APP.DoChatPingNow);
            Assert.DoesNotContain("hello", Form_Chat._myEntryEditor.myText);
        }
    }
}
