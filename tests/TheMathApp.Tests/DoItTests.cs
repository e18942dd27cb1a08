using EqE_App;
using TMA_Cloud;
using Xunit;

namespace TheMathApp.Tests
{
    /// <summary>The op menu's Do It.</summary>
    public class DoItTests
    {
        // Cmd-M in v = 2+6's right side, Calculator, Locate Cursor, Do It: the value
        // lands in the row (at the cursor the menu was opened from), is saved without the copied marks, and the menu opens again
        [Fact]
        public void DoIt_PastesTheCalculatedValue_AndTheMenuOpensAgain()
        {
            MyEqRow row = EditorOpMenuTests.OpenAndType("doit.tma", "v");
            EditorOpMenuTests.Key(APP.eToDo.eButton_Right, 2);
            EditorOpMenuTests.Type("2+6");
            EditorOpMenuTests.Key(APP.eToDo.eButton_Ctrl_M);
            EditorOpMenuTests.Press(MyOp.eOp.Calculator);
            EditorOpMenuTests.Press(MyOp.eOp.Cursor);
            EditorOpMenuTests.Press(MyOp.eOp.DoIt);
            Assert.Null(APP.DD__TT_OpMenu);
            string value = "@@6;</mo><mn>@@8;</mn><mo>@@period;</mo><mn>@@0;</mn><mn>@@0;</mn></my_cell>";
            Assert.Contains(value, row.RightCell.getXml(""));

            EditorOpMenuTests.Key(APP.eToDo.eButton_Ctrl_S);
            xCloud.readCompressedFile("", APP.getTopmostMyPage().Get_myPageDiag().fileInfo.PathName, out string saved);
            Assert.Contains(value, saved);
            Assert.DoesNotContain("my_copied", saved);   // what the menu was opened on is no longer marked
            EditorOpMenuTests.Key(APP.eToDo.eButton_Ctrl_M);
            Assert.NotNull(APP.DD__TT_OpMenu);
            EditorOpMenuTests.Key(APP.eToDo.eButton_Escape);
        }
    }
}
