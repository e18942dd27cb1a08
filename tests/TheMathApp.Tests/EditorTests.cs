using AppKit;
using CoreGraphics;
using EqE_App;
using TMA_Cloud;
using TheMathApp;
using Xunit;

namespace TheMathApp.Tests
{
    /// <summary>Offline sign-in, "My Docs" files, opens and clicks, as the editor tests need them (started by TestApp.Start).</summary>
    static class EditorApp
    {
        /// <summary>
        /// A user who has logged in on this machine before (Connect_sync made the app and "My Docs"
        /// folders): the Login click saves the name to the sign-in context (StartBackgroundLogin),
        /// and with no cloud reachable the user takes "work offline" (myDoOK_callback).
        /// </summary>
        public static void SignInOffline(string user)
        {
            MyForms.Form_Editor.closeAllFiles("");   // as the Login click does first
            MyFileSystem.Verify_InternalApp_Dir("", user);
            MyCntx.theContext.Last_UserName = user;
            MyForms.Form_Signin._myUserTB.myText = user;
            MyForms.Form_Signin.myDoOK_callback("");
            MyFileSystem.VerifyCreate_Local_Dir("");
            TestApp.Pump();
        }

        /// <summary>A file in the user's "My Docs" folder, written the way the program stores files.</summary>
        public static string WriteMyDocsFile(string name)
        {
            string path = Path.Combine(MyFileSystem.kTMA_MyDocs_Path_User, name);
            Directory.CreateDirectory(MyFileSystem.kTMA_MyDocs_Path_User);
            File.Delete(path);
            xCloud.writeCompressedFile("", path, "<file>" + CloudML.kEmptyFile + "</file>");
            return path;
        }

        /// <summary>Opens a "My Docs" file as the device picker does (eFS_OpenThisFile).</summary>
        public static MyPage Open(string path)
        {
            APP.addMyToDo("", APP.eToDo.eFS_OpenThisFile, (string)null, MyFileInfo.make_myDocs_FileInfo("", null, path));
            TestApp.Pump();
            return APP.getTopmostMyPage();
        }

        /// <summary>No user: as after a factory reset (no remembered name) and no offline session.</summary>
        public static void SignOut()
        {
            MyCntx.theContext.Last_UserName = " ";
            MyCntx.Current_Login.UserName = "";
            MyForms.Form_Signin.workingOffline = false;
        }

        public static IEnumerable<MyBase> Tree(MyBase b)
        {
            yield return b;
            foreach (var c in b.ChildListToArray().ForEach())
                foreach (var d in Tree(c)) yield return d;
        }

        /// <summary>What a click on a cell's side does (APP_DragDrop TouchUp): the cursor goes to that side.</summary>
        public static void ClickCell(MyCell cell)
        {
            APP.Set_NewActiveNode("", cell.GetCursorFar("", eCursorLoc.Right, false));
            TestApp.Pump();
        }

    }

    public class EditorTests
    {
        const string User = "editor.test@example.com";

        static MyPage Page => APP.getTopmostMyPage();
        static List<MyEqRow> Rows => EditorApp.Tree(Page).OfType<MyEqRow>().ToList();
        static MyCell LeftCell(MyEqRow row) => EditorApp.Tree(row).OfType<MyCell>().First();

        /// <summary>A signed-in editor showing a new "My Docs" file.</summary>
        static MyPage OpenNew(string name)
        {
            TestApp.Start();
            EditorApp.SignInOffline(User);
            return EditorApp.Open(EditorApp.WriteMyDocsFile(name));
        }

        static void Type(string text)
        {
            foreach (char c in text) APP.myKeyPress("", c, false);
            TestApp.Pump();
        }

        static void Key(APP.eToDo key) { APP.addMyToDo("", key); TestApp.Pump(); }

        [Fact]
        public void Typing_InsertsNodes_AndEnterAddsRow()
        {
            OpenNew("j7.tma");
            EditorApp.ClickCell(LeftCell(Rows[0]));
            Type("x+2");
            Assert.Contains("<mo>@@x;</mo><mo>@@plus;</mo><mo>@@2;</mo>", LeftCell(Rows[0]).getXml(""));
            Assert.DoesNotContain("EmptyBox", LeftCell(Rows[0]).getXml(""));     // the new file's box is replaced

            Key(APP.eToDo.eButton_Enter);
            Assert.Equal(2, Rows.Count);
            Type("y");
            Assert.Contains("@@y;", LeftCell(Rows[1]).getXml(""));
            Assert.DoesNotContain("EmptyBox", LeftCell(Rows[1]).getXml(""));
        }

        // A fraction copied with Ctrl-C and pasted by Ctrl-V into a comment lands there
        [Fact]
        public void CopiedFraction_PastesIntoAComment()
        {
            OpenNew("fraccmt.tma");
            EditorApp.ClickCell(LeftCell(Rows[0]));
            Type("5");
            Key(APP.eToDo.eButton_Slash);
            Type("2");
            Key(APP.eToDo.eButton_Right);
            Key(APP.eToDo.eButton_Left_Shifted);
            Key(APP.eToDo.eButton_Ctrl_C);
            MyEqRowCmt cmt = EditorApp.Tree(Page).OfType<MyEqRowCmt>().First();
            APP.Set_NewActiveNode("", cmt.Comment.GetCursorFar("", eCursorLoc.Right, false));
            TestApp.Pump();
            Key(APP.eToDo.eButton_Ctrl_V);
            Assert.Contains("<mfrac><mrow my_no_cursor=\"True\"><mo>@@5;</mo></mrow><mrow my_no_cursor=\"True\"><mo>@@2;</mo></mrow></mfrac>", cmt.getXml(""));
        }

        /// <summary>mb's box in the row's coordinates.</summary>
        internal static MyRectangle At(MyBase mb, MyBase row)
        {
            MyRectangle r = new MyRectangle(mb.myX, mb.myY, mb.myW, mb.myH);
            for (MyBase p = mb._myParent; p != row; p = p._myParent) { r.X += p.myX; r.Y += p.myY; }
            return r;
        }

        // The equation elements laid out on a shown page, as the page view draws them
        [Fact]
        public void LaidOutPage_PlacesScriptsFractionsRoots_AndRowsHoldTheirCells()
        {
            string sup = ML.msup(ML.mi("x"), ML.mn("2")), frac = ML.mfrac(ML.mi("a") + ML.mo(Entity.plus) + ML.mn("1"), ML.mn("2"));
            string page = ML.my_page("<my_section>"
                + CloudML.build_EqRow(ML.mrow(ML.mi("A") + ML.mn("1")), ML.mi("y"), ML.mo(Entity.equals), ML.mroot(ML.mi("y"), ML.mn("3")))
                + CloudML.build_EqRow(ML.mrow(ML.mi("A") + ML.mn("2")), frac + ML.mo(Entity.plus) + sup, ML.mo(Entity.equals), ML.mn("1")) + "</my_section>");
            MyPage pg = Content.Pages(ML.my_project(ML.list(ML.obj(page))), out _, true).First();
            var rows = EditorApp.Tree(pg).OfType<MyEqRow>().ToList();

            MySup msup = EditorApp.Tree(rows[1]).OfType<MySup>().Single();
            MyRectangle b = At(msup._base.ChildFirst(), rows[1]), s = At(msup._super.ChildFirst(), rows[1]);
            Assert.True(s.X >= b.X + b.Width && s.Y < b.Y && s.Height < b.Height);      // above-right, smaller

            MyFrac mfrac = EditorApp.Tree(rows[1]).OfType<MyFrac>().Single();
            MyRectangle n = At(mfrac._numer.ChildFirst(), rows[1]), n2 = At(mfrac._numer.ChildLast(), rows[1]), d = At(mfrac._denom.ChildFirst(), rows[1]);
            Assert.True(n.Y + n.Height <= d.Y);
            Assert.InRange((n.X + n2.X + n2.Width) / 2 - (d.X + d.Width / 2), -1, 1);    // both centred

            MyMroot root = EditorApp.Tree(rows[0]).OfType<MyMroot>().Single();
            Assert.True(At(root._super, rows[0]).X < At(root._radical, rows[0]).X);      // the index left of the radicand

            // the left cells line up at the widest one; each row still holds its last cell
            Assert.Equal(rows[0].LeftCell.myW, rows[1].LeftCell.myW);
            foreach (MyEqRow row in rows) Assert.True(row.RightCell.myX + row.RightCell.myW <= row.myW);
        }

        // Row labels (A1, A2): relabelling a shown page, as the open does after building it, keeps
        // each label's laid-out text (not a new unsized row drawn in the label's corner)
        [Fact]
        public void RowLabels_StayLaidOut_WhenRelabelled()
        {
            OpenNew("labels.tma");
            Key(APP.eToDo.eButton_Enter);
            Page.reorderLabels("");
            var labels = EditorApp.Tree(Page).OfType<MyEqLabel>().ToList();
            Assert.Equal(new[] { "A1", "A2" }, labels.Select(l => l.GetMyString()));
            Assert.All(labels, l => Assert.True(l.ChildFirst().myW > 1 && l.ChildFirst().myX > 0));
        }

        [Fact]
        public void UndoRedo_ReplaysPageSnapshots()
        {
            OpenNew("j12.tma");
            EditorApp.ClickCell(LeftCell(Rows[0]));
            Type("x");
            Assert.Contains("@@x;", LeftCell(Rows[0]).getXml(""));

            Key(APP.eToDo.eButton_Ctrl_Z);
            Assert.DoesNotContain("@@x;", LeftCell(Rows[0]).getXml(""));
            Key(APP.eToDo.eButton_Ctrl_Y);
            Assert.Contains("@@x;", LeftCell(Rows[0]).getXml(""));
        }

        [Fact]
        public void Save_WritesMyDocsFile_AndReopenShowsIt()
        {
            OpenNew("j9.tma");
            string path = Page.Get_myPageDiag().fileInfo.PathName;
            EditorApp.ClickCell(LeftCell(Rows[0]));
            Type("z");
            Key(APP.eToDo.eButton_Ctrl_S);
            xCloud.readCompressedFile("", path, out string saved);
            Assert.Contains("@@z;", saved);

            Page.Get_myPageDiag().myGrabBar._my_Close(null);
            TestApp.Pump();
            Assert.Null(Page);
            EditorApp.Open(path);
            Assert.Contains("@@z;", LeftCell(Rows[0]).getXml(""));
        }

        [Fact]
        public void Pdf_OfWholeFile_IsWrittenToPdfsFolder()
        {
            OpenNew("j13.tma");
            Key(APP.eToDo.eButton_GB_New);
            string dir = MyFileSystem.kTMA_MyDocs_Path__PDFs;
            var before = Directory.GetFiles(dir);
            APP.m_wholeFile();
            TestApp.Pump();
            var pdf = Directory.GetFiles(dir).Except(before).Single();
            Assert.Contains("j13_tma", pdf);
            string text = File.ReadAllText(pdf);
            Assert.StartsWith("%PDF", text);
            Assert.Contains("/Count 2", text);      // one PDF page for each page of the file
        }

        [Fact]
        public void Pdf_With_An_Unreadable_Page_Before_A_Good_One_Fails_And_Writes_Nothing()
        {
            OpenNew("j21.tma");
            string list = ML.list(ML.obj(ML.mrow(ML.mn("1"))) + ML.obj(MyPDF.xml_test));
            string path = Path.Combine(Path.GetTempPath(), "EditorTests_" + Guid.NewGuid().ToString("N") + ".pdf");
            Assert.False(MyPDF.MakePdf_toFile("", list, "j21.tma", path));
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void Pdf_Page_That_Cannot_Be_Put_In_The_Document_Reports_Failure()
        {
            OpenNew("j14.tma");
            MyPage page = (MyPage)ML.MakeFromXml("", MyPDF.xml_test, false);
            // the document is empty, so there is no place for a second page
            Assert.False(MyPDF.Make_PdfPage("", "j14.tma", page, new PdfKit.PdfDocument(), 2, 800));
        }

        [Fact]
        public void NewPage_AndInsertSection()
        {
            OpenNew("j10.tma");
            var diag = Page.Get_myPageDiag();
            Key(APP.eToDo.eButton_GB_New);
            Assert.Equal(2, diag._myPageList.Count);

            EditorApp.ClickCell(LeftCell(Rows[0]));
            int sections = EditorApp.Tree(Page).OfType<MySection>().Count();
            APP.addMyToDo("", APP.eToDo.eInsert_Section, APP.ActiveNode);
            TestApp.Pump();
            // The section is split around the new comment and row: before, new, after.
            Assert.Equal(sections + 2, EditorApp.Tree(Page).OfType<MySection>().Count());
            Assert.Equal(2, Rows.Count);
        }

        [Fact]
        public void Drawing_RowAndShape()
        {
            OpenNew("j11.tma");
            EditorApp.ClickCell(LeftCell(Rows[0]));
            APP.addMyToDo("", APP.eToDo.eInsert_Drawing, APP.ActiveNode);
            TestApp.Pump();
            var drawing = EditorApp.Tree(Page).OfType<MyDrawing>().Single();
            // A click in the drawing selects it; the palette's Circle then places a shape there.
            APP.setSelected_Drawing("", drawing);
            APP.m_NewDrawingCircle(new MyPoint(20, 20), false, false);
            TestApp.Pump();
            Assert.Contains("my_shape_name=\"Circle\"", drawing.getXml(""));
        }

        [Fact]
        public void OpenFromOS_ParkedUntilSignIn_ThenOpened()
        {
            TestApp.Start();
            EditorApp.SignOut();
            string path = Path.Combine(MyFileSystem.kTMA_MyDocs_Path, User, "j6.tma");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            xCloud.writeCompressedFile("", path, "<file>" + CloudML.kEmptyFile + "</file>");

            Assert.True(new AppDelegate().OpenFile(NSApplication.SharedApplication, path));
            TestApp.Pump();
            Assert.Equal(path, MyForms.Form_Signin.PendingOpen_FileList.Single());
            Assert.NotEqual("j6.tma", Page?.Get_myPageDiag().fileInfo.FileName);

            EditorApp.SignInOffline(User);
            Assert.Equal("j6.tma", Page?.Get_myPageDiag().fileInfo.FileName);
        }

        [Fact]
        public void LockedMyDocsFile_IsReadOnly_EditsRefused()
        {
            TestApp.Start();
            EditorApp.SignInOffline(User);
            string path = EditorApp.WriteMyDocsFile("ro.tma");
            File.SetAttributes(path, FileAttributes.ReadOnly);      // locked on disk
            try
            {
                EditorApp.Open(path);
                EditorApp.ClickCell(LeftCell(Rows[0]));
                Type("x");
                Assert.True(MyForms.getTopInstance("").isMsgOpen(""));     // "ro.tma is Read only"
                MyForms.getTopInstance("").TurnMsg_Off("");
                Key(APP.eToDo.eButton_Enter);
                Assert.DoesNotContain("@@x;", LeftCell(Rows[0]).getXml(""));
                Assert.Single(Rows);
            }
            finally { File.SetAttributes(path, FileAttributes.Normal); }
        }

        // minus after a "+" would turn it into a plus-minus sign
        [Fact]
        public void LockedMyDocsFile_MinusKeyRefused()
        {
            OpenNew("ro_minus.tma");
            string path = Page.Get_myPageDiag().fileInfo.PathName;
            EditorApp.ClickCell(LeftCell(Rows[0]));
            Type("a+");
            File.SetAttributes(path, FileAttributes.ReadOnly);
            try
            {
                Key(APP.eToDo.eButton_Minus);
                Assert.True(MyForms.getTopInstance("").isMsgOpen(""));
                MyForms.getTopInstance("").TurnMsg_Off("");
                Assert.Contains("<mo>@@a;</mo><mo>@@plus;</mo>", LeftCell(Rows[0]).getXml(""));
            }
            finally { File.SetAttributes(path, FileAttributes.Normal); }
        }

        // a ")" with no "(" before it is no base for the power: the power gets an empty base
        [Fact]
        public void Superscript_AfterUnmatchedBracket_KeepsTheTerms()
        {
            OpenNew("sup.tma");
            EditorApp.ClickCell(LeftCell(Rows[0]));
            Type("a)");
            Key(APP.eToDo.eButton_Caret);
            string xml = LeftCell(Rows[0]).getXml("");
            Assert.Contains("@@a;", xml);
            Assert.Contains("@@rpar;", xml);
            Assert.Contains("<msup", xml);
        }

        // A row label allows the cursor on neither side and no neighbour in it can take one
        [Fact]
        public void RowLabel_GivesNoCursorPlace()
        {
            OpenNew("labelcursor.tma");
            Assert.Null(MyBase.AdjustCursorForAllowedSide("", Rows[0].GetChild_myEqLabel()));
        }

        [Fact]
        public void OpenMissingOrBrokenFile_OpensNoPage_AndTellsTheUser()
        {
            OpenNew("ok.tma");
            string broken = Path.Combine(MyFileSystem.kTMA_MyDocs_Path_User, "broken.tma");
            xCloud.writeCompressedFile("", broken, "<file><my_project><list>");
            foreach (string path in new[] { Path.Combine(MyFileSystem.kTMA_MyDocs_Path_User, "missing.tma"), broken })
            {
                EditorApp.Open(path);
                Assert.Equal("ok.tma", Page.Get_myPageDiag().fileInfo.FileName);
                Assert.True(MyForms.getTopInstance("").isMsgOpen(""));
                MyForms.getTopInstance("").TurnMsg_Off("");
            }
        }
    }
}
