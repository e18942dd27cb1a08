using EqE_App;
using Xunit;

namespace TheMathApp.Tests
{
    /// <summary>The editor menu's Algebra helpers on typed rows.</summary>
    public class AlgebraTests
    {
        static List<MyEqRow> Rows => EditorApp.Tree(APP.getTopmostMyPage()).OfType<MyEqRow>().ToList();

        /// <summary>A new "My Docs" file with text typed in its first row's left cell.</summary>
        static void OpenAndType(string name, string text)
        {
            TestApp.Start();
            EditorApp.SignInOffline("algebra.test@example.com");
            EditorApp.Open(EditorApp.WriteMyDocsFile(name));
            EditorApp.ClickCell(Rows[0].LeftCell);
            foreach (char c in text) APP.myKeyPress("", c, false);
            TestApp.Pump();
        }

        static void Choose(string entry)
        {
            MyMenuItem item = APP.EditorAlgebra.MenuList.ToArray().Single(m => m.Name == entry);
            APP.ProcessKeyBehaviorRet("", item.myMethod.onUp(item));
            TestApp.Pump();
        }

        /// <summary>The helper on the clicked left cell; the left cell of the row it adds.</summary>
        static string Helper(string text, string entry)
        {
            OpenAndType("algebra.tma", text);
            EditorApp.ClickCell(Rows[0].LeftCell);
            Choose(entry);
            Assert.Equal(2, Rows.Count);
            return Rows[1].LeftCell.getXml("");
        }

        // 1: Square on a Shift-arrow selection squares it; the square root's index (the same
        // constant) still makes √16 come out as 4
        [Fact]
        public void Square_Gives_The_Power_Two_And_Square_Root_Still_Computes()
        {
            OpenAndType("square.tma", "a+b");
            APP.addMyToDo("", APP.eToDo.eButton_Left_Shifted);
            APP.addMyToDo("", APP.eToDo.eButton_Left_Shifted);
            APP.addMyToDo("", APP.eToDo.eButton_Left_Shifted);
            TestApp.Pump();
            Choose("Square");
            Assert.Matches("<msup><mrow.*@@b;.*@@rpar;</mo></mrow><mrow[^>]*><mn>@@2;</mn></mrow></msup></my_cell>$", Rows[0].LeftCell.getXml(""));
            Assert.StartsWith("<mrow><mn>4</mn><mo>.</mo><mn>0</mn>", MyOp.makeEquation_calc("", ML.mroot(ML.mn("16"), ML.kMRoot_Sqrt_xml), false));
        }

        // 2: a bracket after a plus keeps its contents; its product is no term to sum, and a
        // bracket holding a sum is not multiplied as a unit
        [Theory]
        [InlineData("Like Terms Add")]
        [InlineData("Like Terms Mult")]
        public void LikeTerms_Keep_A_Bracket_After_A_Plus_Whole(string entry)
        {
            Assert.EndsWith("<mo>@@1;</mo><mo>@@plus;</mo><mo>@@4;</mo><mo>@@2;</mo><mfenced><mo>@@lpar;</mo><mo>@@x;</mo><mo>@@plus;</mo><mo>@@3;</mo>"
                + "<mo my_matched_h_l=\"True\">@@rpar;</mo></mfenced></my_cell>", Helper("1+42(x+3)", entry));
        }

        // 4: the typed '*' multiplies, and a factor without a fraction has no denominator
        [Fact]
        public void LikeTermsMult_Multiplies_Typed_Stars()
        {
            Assert.EndsWith("><mn>@@1;</mn><mn>@@0;</mn><mo>@@x;</mo></my_cell>", Helper("5*2*x", "Like Terms Mult"));
        }

        // a function such as sin 30 is taken apart into its name and its argument
        [Fact]
        public void ExtractTrig_Gives_The_Name_And_The_Argument_Of_A_Function()
        {
            Content.Init();
            MyBase sin30 = ML.MakeFromXml("", ML.mrow("<mfunc>" + ML.mrow(ML.mo(Entity.Sin)) + ML.mrow(ML.mn("30")) + "</mfunc>")).ChildAt(0);
            sin30.setMathType("");
            new MyToken().extractTrig("", sin30, out MyBase name, out MyBase argument, false);
            Assert.Equal("sin", ML.plainText(ML.getXml("", name)));
            Assert.Equal("30", ML.plainText(ML.getXml("", argument)));
        }

        // every factor of a product is multiplied in, not only the first pair
        [Fact]
        public void LikeTermsMult_Multiplies_All_Three_Factors()
        {
            Assert.EndsWith("<my_cell my_row=\"1\" my_col=\"2\"><mn>@@6;</mn><mo>@@x;</mo></my_cell>", Helper("(-2)(-3)x", "Like Terms Mult"));
        }
    }
}
