/*
 * Runs the cloud client end to end against a local cloud server process. CloudServerFixture picks
 * a free loopback port, starts the server under dotnet with a temporary data directory, waits for
 * it to report it is listening, sets environment variables that direct the client at it, and
 * starts the test app. xUnit builds one fixture for the whole CloudTests class and disposes it
 * after the last test. The server's accounts and files and the client's static connection
 * therefore carry over between tests, so most tests use an account name of their own. Tests sign
 * in through the Login and SignIn helpers, which drive the sign-in form and pump queued work. They
 * then call xCloud operations and check the replies, file lists, shown messages or files in the
 * data directory.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using AppKit;
using CoreGraphics;
using EqE_App;
using TMA_Cloud;
using Xunit;

namespace TheMathApp.Tests
{
    /// <summary>
    /// Starts the built cloud stand-in (stubs/CloudServer) on a free loopback port with a fresh
    /// data directory, and points the client at it through its settings.
    /// </summary>
    public class CloudServerFixture : IDisposable
    {
        /// <summary>
        /// A GUID formatted with "N" has no dashes, so each fixture gets a new directory name;
        /// Dispose deletes it recursively.
        /// </summary>
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "tma-cloud-test-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;
        readonly Process server;

        public CloudServerFixture()
        {
            // Binding to port 0 lets the OS choose a free port. The listener is stopped right
            // after its port is read so the server process can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Start appends the shared --data argument to --port, so the server stores everything
            // under DataDir.
            server = Process.Start(Start("--port", Port.ToString()));
            string line;
            // Blocks until the server prints a line containing "listening" or its output ends, so
            // no test connects before the port is bound.
            while ((line = server.StandardOutput.ReadLine()) != null && !line.Contains("listening")) { }
            // Keeps reading the rest of the server's output on a background thread so the
            // redirected pipe never fills and stalls the server; being a background thread, it
            // does not keep the test process alive.
            new Thread(() => { while (server.StandardOutput.ReadLine() != null) { } }) { IsBackground = true }.Start();
            Environment.SetEnvironmentVariable("TMA_CLOUD_HOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("TMA_CLOUD_PORT", Port.ToString());
            Environment.SetEnvironmentVariable("TMA_CLOUD_MONITOR_HOSTS", "127.0.0.1");
            TestApp.Start();
        }

        ProcessStartInfo Start(params string[] args)
        {
            // .NET requires UseShellExecute to be false when standard output is redirected.
            ProcessStartInfo psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            // Runs the server assembly that the test project references, found through one of its
            // types, as a dotnet app.
            psi.ArgumentList.Add(typeof(CloudServer.Program).Assembly.Location);
            // Every run gets "--data DataDir" after its own arguments, so a helper run such as
            // ExpireTrial changes the same data the running server uses.
            foreach (string a in args.Concat(new[] { "--data", DataDir })) { psi.ArgumentList.Add(a); }
            return psi;
        }

        /// <summary>The stand-in's test hook: ends USER's trial.</summary>
        public void ExpireTrial(string user)
        {
            using Process p = Process.Start(Start("--expire-trial", user));
            // Waits for the helper run to finish so its change is on disk before the test goes on;
            // a nonzero exit code fails the test.
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
        }

        public void Dispose()
        {
            // Closes the client's user connection before the server is killed.
            xCloud.DoClose_User("");
            server.Kill();
            // Waiting for exit lets the server release its files before the data directory is
            // deleted.
            server.WaitForExit();
            Directory.Delete(DataDir, true);
        }
    }

    /// <summary>
    /// IClassFixture hands the same CloudServerFixture instance to every test in this class.
    /// </summary>
    public class CloudTests : IClassFixture<CloudServerFixture>
    {
        readonly CloudServerFixture cloud;
        public CloudTests(CloudServerFixture cloud) { this.cloud = cloud; }

        /// <summary>Signs in as the sign-in form's Login (or Offline Signin) button does (the login
        /// page shown, name and password typed), then lets the queued connect steps run.</summary>
        internal static void Login(string user, string pass, bool offline = false)
        {
            // Drops any earlier user connection and pumps the resulting work, so each login starts
            // signed out; clearing Messages afterwards leaves only this login's messages for the
            // checks.
            xCloud.DiscFromCloud_User("");
            TestApp.Pump();
            TestApp.Messages.Clear();
            MyForms.Form_Signin.setupLogin("");
            MyForms.Form_Signin._myUserTB.myText = user;
            MyForms.Form_Signin._myPassTB.myText = pass;
            // The offline flag takes the Offline Signin path instead of a normal login.
            MyForms.Form_Signin.BT_Clk__loginBut("", offline);
            TestApp.Pump();
        }

        /// <summary>A validated account ("pass"), signed in.</summary>
        internal static void SignIn(string user)
        {
            string err = "";
            // ForceUserExists creates the account if it is missing and succeeds either way, so
            // SignIn can be called for an account that already exists; err becomes the assertion
            // message.
            Assert.True(xCloud.ForceUserExists("", user, ref err, out _), err);
            // Validation is needed before login connects: Login_Errors_And_Unvalidated_Account
            // shows that an unvalidated account only sets needFirstValidation.
            Assert.True(xCloud.Send_ValidatedUser("", user, out err), err);
            Login(user, "pass");
            Assert.True(xCloud.isConnected_User());
        }

        /// <summary>
        /// Joins all queued messages with " | " so one Contains check can match any of them.
        /// </summary>
        static string Messages() { return string.Join(" | ", TestApp.Messages); }

        static MyFileInfo NewCloudFile(string owner, string name, bool shared)
        {
            // A fresh GUID gives each file its own FileID; the file is placed in the user's own
            // cloud location as a read-write equation file.
            return MyFileInfo.createInfoForFile(owner, 0, null, name, Guid.NewGuid(), null, false, shared, eFileLoc.cloud_my, eFSPermission.read_write, eFileType.equation);
        }

        [Fact]
        public void Framing_RoundTrip()
        {
            MyClient client = new MyClient("test");
            // Connects straight to the server port without signing in, so only the command framing
            // is exercised.
            Assert.True(CloudCnct.PhysicalConnect(IPAddress.Loopback, cloud.Port, client));
            CloudCmd cmd = new CloudCmd(eCloudCmd.GetServerUrl, "test");
            // Sends one framed command on the raw socket and waits for its reply.
            xCloud.CmdReply reply = MyTcpClient.my_SendCmdGetReply("", client, cmd.MakeCommand(), cmd.cmd, client._my_socket);
            Assert.True(reply.reply, reply.eErr);
            string eErr = "";
            // The reply decodes as Resp_Success, echoes the request's command as pending_cmd and
            // carries the same command id, which is how a reply is paired with its request.
            Assert.True(xCloud.DecodeResponse("", reply.msg, client._my_socket, out CloudCmd attr, ref eErr));
            Assert.Equal(eCloudCmd.Resp_Success, attr.cmd);
            Assert.Equal(eCloudCmd.GetServerUrl, attr.pending_cmd);
            Assert.Equal(cmd._cmd_id_, attr._cmd_id_);
            Assert.True(xCloud.ParseGetServerUrl("", attr.content_xml, out string ip, out string nickname));
            // The address arrives wrapped in a misc element; stripping that wrapper must leave the
            // loopback address.
            Assert.Equal("127.0.0.1", CloudML.StripElementOuter("", ip, "misc"));
            client.CloseClient("");
        }

        // A reply whose header comes in two pieces, as TCP may deliver it, is still read whole:
        // a relay passes the stand-in's packets on, each split after its eighth byte.
        [Fact]
        public void Reply_Header_In_Two_Pieces_Is_Read_Whole()
        {
            // The client connects to this relay listener; the relay then accepts that connection
            // and opens its own to the real server.
            TcpListener relay = new TcpListener(IPAddress.Loopback, 0);
            relay.Start();
            MyClient client = new MyClient("test");
            Assert.True(CloudCnct.PhysicalConnect(IPAddress.Loopback, ((IPEndPoint)relay.LocalEndpoint).Port, client));
            using TcpClient app = relay.AcceptTcpClient(), server = new TcpClient("127.0.0.1", cloud.Port);
            // Only one connection is relayed, so the listener is stopped once it has been
            // accepted.
            relay.Stop();
            // NoDelay turns off Nagle coalescing, so the first eight bytes go out as their own
            // segment rather than being merged with the rest.
            app.NoDelay = true;
            NetworkStream to_app = app.GetStream(), to_server = server.GetStream();
            // Requests pass through unchanged; IO and ObjectDisposed exceptions are swallowed
            // because they occur when the using block closes the sockets at the end of the test.
            new Thread(() => { try { to_app.CopyTo(to_server); } catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException) { } }) { IsBackground = true }.Start();
            new Thread(() =>
            {
                byte[] buf = new byte[65536];
                try
                {
                    for (int n; (n = to_server.Read(buf, 0, buf.Length)) > 0;)
                    {
                        // Each chunk read from the server is sent in two writes 200 ms apart. With
                        // n = 40, bytes 0–7 go first and the remaining 32 follow; a chunk of 8
                        // bytes or fewer is sent in one write.
                        to_app.Write(buf, 0, Math.Min(n, 8));
                        Thread.Sleep(200);
                        if (n > 8) { to_app.Write(buf, 8, n - 8); }
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
            CloudCmd cmd = new CloudCmd(eCloudCmd.GetServerUrl, "test");
            xCloud.CmdReply reply = MyTcpClient.my_SendCmdGetReply("", client, cmd.MakeCommand(), cmd.cmd, client._my_socket);
            // Success means the client waited for the rest of the header instead of failing on the
            // short read.
            Assert.True(reply.reply, reply.eErr);
            client.CloseClient("");
        }

        [Fact]
        public void SignIn_OpensPicker()
        {
            SignIn("j1@example.com");
            Assert.Equal("j1@example.com", xCloud.myClient_User.UserName);
            // A successful sign-in leaves the file picker as the top form.
            Assert.Equal(MyForms.eForms.eForm_Picker, MyForms.getTop(""));
        }

        [Fact]
        public void CreateAccount_VerifyCode_ResetPassword()
        {
            string user = "j3@example.com", err = "";
            // The first call creates the account and reports exists as false; the second finds it
            // and reports true.
            Assert.True(xCloud.ForceUserExists("", user, ref err, out bool exists), err);
            Assert.False(exists);
            Assert.True(xCloud.ForceUserExists("", user, ref err, out exists), err);
            Assert.True(exists);
            // The verification code is expected to be exactly six digits.
            Assert.Matches("^[0-9]{6}$", xCloud.Send_VerifyCode("", user, out err));
            Assert.True(xCloud.Send_ValidatedUser("", user, out err), err);
            Login(user, "pass");
            // After SetPassword changes the password to "secret" and ResetPassword runs, the test
            // expects "secret" to be refused and "pass" to work again.
            Assert.True(xCloud.SetPassword("", user, "pass", "secret"));
            Assert.True(xCloud.ResetPassword("", user));
            Login(user, "secret");
            Assert.False(xCloud.isConnected_User());
            Login(user, "pass");
            Assert.True(xCloud.isConnected_User());
        }

        [Fact]
        public void File_New_Put_Get_List_Delete_Restore()
        {
            SignIn("j5@example.com");
            MyFileInfo fi = NewCloudFile("j5@example.com", "calc.tma", false);
            Assert.True(xCloud.CreateCloudFileOrDir("", fi, out string err), err);
            // The test expects the cloud copy of the empty file to contain an equals operator.
            Assert.True(xCloud.PutCloudFile("", fi, CloudML.kEmptyFile, out err), err);
            Assert.Contains("<mo>@@equals;</mo>", xCloud.GetCloudFile("", fi));
            Assert.True(xCloud.GetCloud_FileList_xml("", out string list, out _, out err), err);
            Assert.Contains("my_file_name=\"calc.tma\"", list);
            // A deleted file leaves the file list and appears in the recycled list; Undelete_Cloud
            // brings it back into the file list.
            Assert.True(xCloud.Delete_Cloud("", fi, out err), err);
            Assert.True(xCloud.GetCloud_FileList_xml("", out list, out _, out err), err);
            Assert.DoesNotContain("calc.tma", list);
            Assert.True(xCloud.Get_FileListRecycled_xml("", out list, out err), err);
            Assert.Contains("calc.tma", list);
            Assert.True(xCloud.Undelete_Cloud("", fi, out err), err);
            Assert.True(xCloud.GetCloud_FileList_xml("", out list, out _, out err), err);
            Assert.Contains("calc.tma", list);
        }

        // A system file that the account's system file list doesn't hold is not written, and
        // the write says so; a listed one is written
        [Fact]
        public void Write_Of_An_Unlisted_System_File_Fails()
        {
            SignIn("sysfile@example.com");
            // A system file name missing from the account's list fails with a nonempty error; the
            // listed name MyCloudCntx is written successfully.
            Assert.False(xCloud.WriteCloudSystemFile("", "NoSuchSystemFile", CloudML.kEmptyFile, DateTime.UtcNow, out string err));
            Assert.NotEqual("", err);
            Assert.True(xCloud.WriteCloudSystemFile("", "MyCloudCntx", CloudML.kEmptyFile, DateTime.UtcNow, out err), err);
        }

        /// <summary>Selects the picker's row showing NAME and clicks Open (a folder opens in the list, a file in the editor).</summary>
        internal static void OpenPickerRow(string name)
        {
            MyForms.MyControl_ListView list = APP.getFilePicker("")._myFilePickerList;
            // FindIndex returns -1 when no row holds a MyFileInfo with that FileName, and the
            // assertion below reports the name.
            int row = list.obj_ary.ToArray().ToList().FindIndex(o => (o as MyFileInfo)?.FileName == name);
            Assert.True(row >= 0, name + " is not in the picker");
            MyForms.Form_Picker._this_.setSelectedRow("", row);
            MyForms.Form_Picker.BT_Clk__fsOpenBut("");
            TestApp.Pump();
        }

        // With the cloud: after sign-in the user's cloud folder (named with the nickname) is in
        // the picker, its file opens in the editor from the cloud, and Cmd-S sends the edit back
        [Fact]
        public void CloudFile_InPicker_Opens_And_Saves()
        {
            string user = "j5cloud@example.com";
            SignIn(user);
            MyFileInfo made = NewCloudFile(user, "cloud.tma", false);
            Assert.True(xCloud.CreateCloudFileOrDir("", made, out string err), err);
            Assert.True(xCloud.PutCloudFile("", made, CloudML.kEmptyFile, out err), err);
            // The nickname is set after the first sign-in, so the user logs in again to rebuild
            // the picker with a root folder named "Ada".
            Assert.True(xCloud.SetNickname("", user, "Ada", out err), err);
            Login(user, "pass");
            Assert.Equal("Ada", APP.getFilePicker("").getUserRootDir("")?.FileName);

            OpenPickerRow("Ada");
            OpenPickerRow("cloud.tma");
            MyPage page = APP.getTopmostMyPage();
            Assert.Equal(MyForms.eForms.eForm_Editor, MyForms.getTop(""));
            Assert.Equal(made.FileID, page.Get_myPageDiag().fileInfo.FileID);
            // Clicks the first cell of the opened page, types q and queues Cmd-S, which should put
            // an "@@q;" operator into the cloud copy.
            EditorApp.ClickCell(EditorApp.Tree(page).OfType<MyCell>().First());
            APP.myKeyPress("", 'q', false);
            APP.addMyToDo("", APP.eToDo.eButton_Ctrl_S);
            // The save goes to the local copy and waits on the pending cloud saves, which the
            // background tick sends every few seconds.
            for (int i = 0; i < 60 && !xCloud.GetCloudFile("", made).Contains("@@q;"); i++) { Thread.Sleep(100); TestApp.Pump(); }
            // The loop above polls up to 60 times at 100 ms, about six seconds, before this check
            // fails.
            Assert.Contains("<mo>@@q;</mo>", xCloud.GetCloudFile("", made));
        }

        [Fact]
        public void Profile_Nickname_And_Info()
        {
            string user = "j15@example.com";
            SignIn(user);
            Assert.True(xCloud.SetNickname("", user, "Ada", out string err), err);
            Assert.True(xCloud.GetUserInfo("", out string info, out err), err);
            Assert.True(xCloud.ParseUserInfo("", info, out _, out _, out string nick, out _));
            Assert.Equal("Ada", nick);
            // Replaces nickname and image together; the image is passed as base64 text and must
            // come back unchanged.
            Assert.True(xCloud.PutUserInfo("", xCloud.BuildUserInfo_fromUser("", "Grace", "aW1hZ2U="), out err), err);
            Assert.True(xCloud.GetUserInfo("", out info, out err), err);
            Assert.True(xCloud.ParseUserInfo("", info, out string image, out _, out nick, out _));
            Assert.Equal(("Grace", "aW1hZ2U="), (nick, image));
        }

        [Fact]
        public void Contact_Share_SharedList()
        {
            string owner = "j16a@example.com", friend = "j16b@example.com";
            SignIn(owner);
            // The friend has no account yet, so exists is false; the friend is then validated and
            // signs in with "pass".
            Assert.True(xCloud.Add_ShareContact("", friend, "class", out string err, out bool exists), err);
            Assert.False(exists);
            MyFileInfo fi = NewCloudFile(owner, "shared.tma", true);
            Assert.True(xCloud.CreateCloudFileOrDir("", fi, out err), err);
            Assert.True(xCloud.SetShareFile("", fi, ""));
            Assert.True(xCloud.Send_ValidatedUser("", friend, out err), err);
            Login(friend, "pass");
            // The friend's shared list must show the owner's shared file together with the owner's
            // address.
            Assert.True(xCloud.GetShareFileList_xml("", out string list, out err), err);
            Assert.Contains("my_file_name=\"shared.tma\"", list);
            Assert.Contains("my_owner=\"" + owner + "\"", list);
        }

        [Fact]
        public void BugReport_KeptOnServer()
        {
            SignIn("j18@example.com");
            // The server writes each report as a report.xml somewhere under DataDir/reports.
            xCloud.SendBugReport("", "j18@example.com", "graph is wrong", "", "steps to repeat");
            string dir = Path.Combine(cloud.DataDir, "reports");
            // Polls up to 50 times at 100 ms. Single then requires exactly one report.xml, so this
            // is the only test in the class that sends a report.
            for (int i = 0; i < 50 && !Directory.EnumerateFiles(dir, "report.xml", SearchOption.AllDirectories).Any(); i++) { Thread.Sleep(100); }
            string report = File.ReadAllText(Directory.EnumerateFiles(dir, "report.xml", SearchOption.AllDirectories).Single());
            Assert.Contains("graph is wrong", report);
            Assert.Contains("steps to repeat", report);
            // The report must carry a nonempty trace element as well as the typed text.
            Assert.Matches("<trace>.+</trace>", report);
        }

        [Fact]
        public void Monitor_ServerCheck()
        {
            SignIn("j20@example.com");
            MyForms.Form_Monitor.getServerStates("");
            // After this sign-in the monitor's first label is expected to end with a count of one
            // login.
            Assert.EndsWith(" 1 logins", MyForms.Form_Monitor._myVm_1.myText);
        }

        [Fact]
        public void Gate_Offline_NeverUpToDate()
        {
            string user = "offline@example.com";
            SignIn(user);
            // For this account IsUserUpToDate reports false even though the server is reachable,
            // shown by internet_good being true.
            Assert.False(xCloud.IsUserUpToDate("", user, out bool internet_good));
            Assert.True(internet_good);
            // An offline sign-in for an account that is not up to date shows the "Account expired"
            // message panel; OK hides it and leaves the sign-in form on top.
            Login(user, "pass", true);
            Assert.Contains("Account expired: " + user, Messages());
            MyForms.MyFormType top = MyForms.getTopInstance("");
            Assert.True(top._myMsgPnl.isVisible());
            Assert.Equal("Account expired: " + user, top._myMsgLbl_2.myText);
            top.doMsgOKBut();
            TestApp.Pump();
            Assert.False(top._myMsgPnl.isVisible());
            Assert.Equal(MyForms.eForms.eForm_Signin, MyForms.getTop(""));
        }

        [Fact]
        public void Gate_TrialExpired_LoginMessage()
        {
            string user = "trial@example.com";
            SignIn(user);
            // Ends the trial in the server's data through a separate run, then a fresh login must
            // be refused.
            cloud.ExpireTrial(user);
            Login(user, "pass");
            Assert.False(xCloud.isConnected_User());
            Assert.Contains("Trial period expired", Messages());
        }

        [Fact]
        public void Login_Errors_And_Unvalidated_Account()
        {
            string err = "";
            // An unknown user, an unvalidated account and a wrong password each leave the client
            // disconnected, and each produces its own message.
            Login("nobody@example.com", "pass");
            Assert.Contains("User nobody@example.com Does Not Exist.", Messages());
            Assert.True(xCloud.ForceUserExists("", "new@example.com", ref err, out _), err);
            Login("new@example.com", "pass");
            Assert.True(MyForms.Form_Signin.needFirstValidation);
            Assert.False(xCloud.isConnected_User());
            Assert.True(xCloud.Send_ValidatedUser("", "new@example.com", out err), err);
            Login("new@example.com", "wrong");
            Assert.Contains("Invalid password for new@example.com", Messages());
            Assert.False(xCloud.isConnected_User());
        }

        [Fact]
        public void Offline_Check_FailsOpen_Without_Cloud()
        {
            // With the client pointed at a port where no server listens, the check fails open: it
            // reports up to date and sets internet_good to false. The finally block restores the
            // port so later tests still reach the shared server.
            Environment.SetEnvironmentVariable("TMA_CLOUD_PORT", "1");
            try
            {
                Assert.True(xCloud.IsUserUpToDate("", "offline@example.com", out bool internet_good));
                Assert.False(internet_good);
            }
            finally { Environment.SetEnvironmentVariable("TMA_CLOUD_PORT", cloud.Port.ToString()); }
        }
    }
}
