using System.Reflection;
using EqE_App;
using SkiaSharp;
using TMA_Cloud;
using Xunit;
using static EqE_App.MyForms;

namespace TheMathApp.Tests
{
    /// <summary>
    /// The sign-in form at the next start, the messages a refused login shows, the profile picture
    /// kept on the cloud, and the build's revision. The last sign-in file is kept in a fresh
    /// directory.
    /// </summary>
    public class SigninTests : IClassFixture<CloudServerFixture>, IDisposable
    {
        const string kUnknownErr = "We apologize for the (Unknown)cloud error.";
        readonly CloudServerFixture cloud;
        readonly string home = Path.Combine(Path.GetTempPath(), "tma-signin-" + Guid.NewGuid().ToString("N"));
        readonly string saved = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public SigninTests(CloudServerFixture cloud)
        {
            this.cloud = cloud;
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", saved);
            Directory.Delete(home, true);
        }

        /// <summary>The next start as the program makes it: the last sign-in file read back (the
        /// start does so for its trace log's name), then the sign-in form set up.</summary>
        static void NextStart()
        {
            xCloud.DiscFromCloud_User("");
            TestApp.Pump();
            MyCntx.theContext.Last_UserName = MyCntx.theContext.Last_Password = "";
            Form_Signin._myPassTB.myText = "";
            Form_Signin._myRememberCB.setState("", false);
            Assert.True(MyCntx.Get_LastSignin("", out _, out _, out _, out _));
            Form_Signin._this_.InitDiag("");
        }

        [Fact]
        public void RememberMe_Next_Start_Signs_In_With_Login_Alone()
        {
            string user = "remember@example.com";
            Form_Signin._myRememberCB.setState("", true);
            CloudTests.SignIn(user);
            NextStart();
            Assert.Equal(user, Form_Signin._myUserTB.myText);
            Assert.True(Form_Signin._myRememberCB.checkState);
            FormsApp.Click(Form_Signin._myLoginBut);    // the login page
            FormsApp.Click(Form_Signin._myLoginBut);
            Assert.True(xCloud.isConnected_User());
            Assert.Equal(eForms.eForm_Picker, getTop(""));

            // unticked, the password is not kept
            Form_Signin._myRememberCB.setState("", false);
            CloudTests.Login(user, "pass");
            NextStart();
            Assert.Equal("", Form_Signin._myPassTB.myText.Trim());
            Assert.False(Form_Signin._myRememberCB.checkState);
        }

        [Fact]
        public void Refused_Logins_Show_The_SignIns_Own_Message()
        {
            string user = "expired@example.com", err = "";
            CloudTests.SignIn(user);
            cloud.ExpireTrial(user);
            APP.addMyToDo("", APP.eToDo.eOpenForm, eForms.eForm_Signin);   // the user is back on the sign-in form
            CloudTests.Login(user, "pass");
            MyFormType top = getTopInstance("");
            Assert.Equal(eForms.eForm_Signin, top.theType);
            Assert.True(top._myMsgPnl.isVisible());
            Assert.Equal("Trial period expired", top._myMsgLbl_4.myText);
            Assert.DoesNotContain(kUnknownErr, TestApp.Messages);
            top.doMsgOKBut();
            TestApp.Pump();
            Assert.False(xCloud.isConnected_User());
            Assert.True(Form_Signin._myButtonPnlBdr.isVisible());   // Login can be pressed again

            // an unvalidated account's first login goes straight to the code
            Assert.True(xCloud.ForceUserExists("", "unvalidated@example.com", ref err, out _), err);
            CloudTests.Login("unvalidated@example.com", "pass");
            Assert.Equal(eForms.eForm_Enter, getTop(""));
            Assert.DoesNotContain(kUnknownErr, TestApp.Messages);
        }

        [Fact]
        public void Profile_Picture_From_The_Panel_Is_Stored_And_Shown_At_The_Next_Sign_In()
        {
            string user = "picture@example.com", png = Path.Combine(home, "me.png");
            using (SKBitmap bm = new SKBitmap(8, 8)) { bm.Erase(SKColors.Red); File.WriteAllBytes(png, bm.Encode(SKEncodedImageFormat.Png, 100).ToArray()); }
            CloudTests.SignIn(user);
            APP.addMyToDo("", APP.eToDo.eOpenForm, eForms.eForm_Profile);
            TestApp.Pump();
            // the event script's `choose PATH`: the next open panel answers with the file
            typeof(AppKit.NSSavePanel).GetField("chosen", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, png);
            FormsApp.Click(Form_Profile._myLoadPicBut);
            Form_Profile._myCurPassTB.myText = "pass";
            FormsApp.Click(Form_Profile._mySaveBut);
            Assert.Contains("Picture Saved", Form_Profile._this_._myMsgLbl_2.myText);
            Form_Profile._this_.doMsgOKBut();   // "Re-login to affect changes"
            TestApp.Pump();

            string sent = Convert.ToBase64String(File.ReadAllBytes(png));
            Assert.True(xCloud.GetUserInfo("", out string info, out string err), err);
            Assert.True(xCloud.ParseUserInfo("", info, out string image, out _, out _, out _));
            Assert.Equal(sent, image);
            CloudTests.SignIn(user);
            Assert.Equal(sent, MyCntx.Current_Login.picture_str);
            Assert.NotNull(MyCntx.Current_Login.picture);
        }

        [Fact]
        public void Profile_Nickname_Refused_For_A_Wrong_Password_Is_Not_Kept_On_The_Login()
        {
            string user = "nickname@example.com";
            CloudTests.SignIn(user);
            string before = MyCntx.Current_Login.NickName;
            APP.addMyToDo("", APP.eToDo.eOpenForm, eForms.eForm_Profile);
            TestApp.Pump();
            Form_Profile._myNicknameTB.myText = "Zed";
            Form_Profile._myCurPassTB.myText = "wrong";
            FormsApp.Click(Form_Profile._mySaveBut);
            Assert.Contains("Invalid original Password", Form_Profile._this_._myMsgLbl_2.myText);
            Form_Profile._this_.doMsgOKBut();
            TestApp.Pump();
            Assert.Equal(before, MyCntx.Current_Login.NickName);
        }

        [Fact]
        public void About_Shows_The_Builds_Revision()
        {
            Assert.Matches(@"^Revision: \d+$", APP.svn_raw);
            Assert.NotEqual(1111111111, Form_About.BuildNumber);
            Assert.StartsWith("Rev: 2." + Form_About.BuildNumber + ":", Form_About.buildAboutStrings()[0]);
        }
    }
}
