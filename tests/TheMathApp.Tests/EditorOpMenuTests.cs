using EqE_App;
using TMA_Cloud;
using TheMathApp;
using Xunit;

namespace TheMathApp.Tests
{
    /// <summary>The editor's operation menu and the keys that build terms (swap sides, '/', '(', arrows).</summary>
    public class EditorOpMenuTests
    {
        const string User = "editor.test@example.com";

        static MyPage Page => APP.getTopmostMyPage();
        static List<MyEqRow> Rows => EditorApp.Tree(Page).OfType<MyEqRow>().ToList();

        /// <summary>A new "My Docs" file with the cursor in the first row's left cell and text typed there.</summary>
        internal static MyEqRow OpenAndType(string name, string text)
        {
            TestApp.Start();
            EditorApp.SignInOffline(User);
            EditorApp.Open(EditorApp.WriteMyDocsFile(name));
            EditorApp.ClickCell(Rows[0].LeftCell);
            Type(text);
            return Rows[0];
        }

        internal static void Type(string text)
        {
            foreach (char c in text) APP.myKeyPress("", c, false);
            TestApp.Pump();
        }

        internal static void Key(APP.eToDo key, int times = 1)
        {
            for (int i = 0; i < times; i++) APP.addMyToDo("", key);
            TestApp.Pump();
        }

        /// <summary>A click on mb, as the window's mouse down and up reach the editor's page view.</summary>
        internal static void Touch(MyBase mb)
        {
            MyPoint pt = new MyPoint(mb.myW / 2, mb.myH / 2);
            for (MyBase p = mb; p != null && p != APP.UserSpace_VS; p = p._myParent) { pt.X += p.myX; pt.Y += p.myY; }
            MyPoint g0 = APP.UserSpace_VS.myConvertToGlobal("", 0, 0);     // the view's point is (raw x - a, b - raw y)
            MyPoint raw = new MyPoint(pt.X - g0.X, g0.Y - pt.Y);
            APP.InMainThread = true;
            MyForms.Form_Editor._myEditorPB.BM_doMouseDown_sync("", raw, 0, false, false);
            MyForms.Form_Editor._myEditorPB.BM_doMouseUp_sync("", raw, 0, false, false);
            APP.InMainThread = false;
            TestApp.Pump();
        }

        internal static void Press(MyOp.eOp op) { Touch(APP.DD__TT_OpMenu.getRowStk_for("", op)); }

        // shift-arrows select "3+4", Cmd-M opens the menu on it, an operation and
        // "replace selected" put the result in its place
        [Theory]
        [InlineData(MyOp.eOp.Frac_1_over, "<mfrac><mrow my_no_cursor=\"True\"><mn>@@1;</mn></mrow>")]
        [InlineData(MyOp.eOp.Sqrt, "<mroot>")]
        [InlineData(MyOp.eOp.WithParens, "<mo my_matched_h_r=\"True\">@@lpar;</mo><mrow><mo>@@3;</mo>")]
        [InlineData(MyOp.eOp.Calculator, "<my_cell my_row=\"1\" my_col=\"2\"><mn>@@7;</mn><mo>@@period;</mo>")]
        public void OpMenu_OnSelection_ReplacesItWithTheResult(MyOp.eOp op, string expected)
        {
            MyEqRow row = OpenAndType("opmenu.tma", "3+4");
            Key(APP.eToDo.eButton_Left_Shifted, 3);
            Key(APP.eToDo.eButton_Ctrl_M);
            Assert.NotNull(APP.DD__TT_OpMenu?.getRowStk_for("", op));
            Press(op);
            Press(MyOp.eOp.ReplaceSel);
            Assert.Null(APP.DD__TT_OpMenu);
            Assert.Contains(expected, row.LeftCell.getXml(""));

            Key(APP.eToDo.eButton_Ctrl_S);
            xCloud.readCompressedFile("", Page.Get_myPageDiag().fileInfo.PathName, out string saved);
            Assert.Contains(expected, saved);
        }

        // The matrix menu (the editor's matrix button): a 2x2 template with the menu's default
        // brackets, put at the cursor by Do It
        [Fact]
        public void MatrixMenu_2x2_GoesAtTheCursor()
        {
            MyEqRow row = OpenAndType("matrix.tma", "x+");
            MyForms.Form_Editor.BT_Clk__matrixBut("");
            TestApp.Pump();
            Press(MyOp.eOp.Matrix_2x2);
            Press(MyOp.eOp.Cursor);
            Press(MyOp.eOp.DoIt);
            string xml = row.LeftCell.getXml("");
            Assert.Contains("<mo>@@plus;</mo><mrow><mo my_matched_h_r=\"True\">@@lbrack;</mo><mtable>", xml);
            Assert.Equal(2, xml.Split("<mtr").Length - 1);
            Assert.Equal(4, xml.Split("@@EmptyBox;").Length - 1);
            Assert.Single(xml.Split("@@lbrack;").Skip(1));
        }

        // Cmd-Shift-S: the cells change places, no cell in a cell, no warning for '='; a row
        // added after it has a plain '='
        [Fact]
        public void SwapSides_ExchangesTheCells()
        {
            OpenAndType("swap.tma", "3+4");
            Key(APP.eToDo.eButton_Right, 2);
            Type("x");
            TestApp.Messages.Clear();
            Key(APP.eToDo.eButton_Ctrl_Shift_S);
            MyEqRow row = Rows[0];
            Assert.Equal("<mo>@@x;</mo>", ML.getXml_InnerXml("", row.LeftCell));
            Assert.Equal("<mo>@@3;</mo><mo>@@plus;</mo><mo>@@4;</mo>", ML.getXml_InnerXml("", row.RightCell));
            Assert.Equal("<mo>@@equals;</mo>", ML.getXml_InnerXml("", row.Balance));
            Assert.DoesNotContain(TestApp.Messages, m => m.Contains("Balance"));

            EditorApp.ClickCell(row.RightCell);
            Key(APP.eToDo.eButton_Enter);
            Assert.Equal("<mo>@@equals;</mo>", ML.getXml_InnerXml("", Rows[1].Balance));
        }

        // '/' after a term makes it the numerator; the next key goes in the denominator
        [Fact]
        public void Slash_MakesAFraction()
        {
            MyEqRow row = OpenAndType("slash.tma", "5");
            Key(APP.eToDo.eButton_Slash);
            Type("2");
            Assert.Equal("<mfrac><mrow my_no_cursor=\"True\"><mo>@@5;</mo></mrow><mrow my_no_cursor=\"True\"><mo>@@2;</mo></mrow></mfrac>",
                         ML.getXml_InnerXml("", row.LeftCell));
        }

        // '(' after a term in the right cell (no row note ends it) puts the pair around a box
        [Fact]
        public void LeftParen_InTheRightCell_PutsThePair()
        {
            MyEqRow row = OpenAndType("paren.tma", "x");
            Key(APP.eToDo.eButton_Right, 2);
            Type("y");
            Key(APP.eToDo.eButton_LeftParen);
            Assert.Equal("<mo>@@y;</mo><mo>@@lpar;</mo><mo>@@EmptyBox;</mo><mo>@@rpar;</mo>", ML.getXml_InnerXml("", row.RightCell));
        }

        // Keys that come before the cursor blinks again (one tick): Right starts from the node
        // just typed in the row made by Enter, not from the box that node replaced
        [Fact]
        public void Right_ThenTyping_BeforeTheCursorBlinks()
        {
            OpenAndType("right.tma", "x");
            Key(APP.eToDo.eButton_Enter);
            APP.myKeyPress("", 'y', false);
            APP.addMyToDo("", APP.eToDo.eButton_Right);
            APP.myKeyPress("", '8', false);
            while (APP.ToDoSync_FIFO.Count > 0) APP.TimerTick("test: ");     // no cursor tick between them
            TestApp.Pump();
            Assert.Equal("<mo>@@y;</mo><mo>@@equals;</mo><mo>@@8;</mo>",
                         ML.getXml_InnerXml("", Rows[1].LeftCell) + ML.getXml_InnerXml("", Rows[1].Balance));
        }
    }
}
