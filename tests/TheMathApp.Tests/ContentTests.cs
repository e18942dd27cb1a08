/*
 * Tests the editor content code without a server: markup parsing and entities, the calculator and
 * its expression parser, red-line replacement, file round trips through gzip, geometry and colour
 * helpers, and trace-file naming. The Content helper runs the program's start-up initialisation
 * once per process. It builds pages from project XML through the same path used to open a file.
 * Row wraps a right-hand side in a one-row displayed page and returns the equation row, so editor
 * commands can act on it. Some tests rely on shared statics: the selected row and cell,
 * Form_Editor.assumeDegrees, and the last answer kept between Calc calls.
 */
using System;
using System.IO;
using System.Linq;
using DebugStuff;
using EqE_App;
using TMA_Cloud;
using Xunit;

namespace TheMathApp.Tests
{
    /// <summary>
    /// The statics the program sets up before any page is read (APP_Timers: StartupTimerTick and
    /// DoInitializationStuff), and pages built the way a file is opened.
    /// </summary>
    static class Content
    {
        /// <summary>
        /// Set before the initialisation calls run, so Init runs at most once per process and is
        /// not retried if one of those calls throws.
        /// </summary>
        static bool done;

        public static void Init()
        {
            if (done) return;
            done = true;
            Entity.init_Entity("");
            ML.initSpecialChars("");
            MySettings.Init("");
            FontMgr.BuildAllFontTables();
        }

        /// <summary>The pages of a .tma project, read as APP.LoadPagesFromXml reads them.</summary>
        public static MyLinkedList<MyPage> Pages(string project_xml, out int cur_pg_idx, bool display = false)
        {
            Init();
            // Reads the project through a blank MyFileInfo; the caller gets the page list of the
            // first panel, and the index of the current page comes back through cur_pg_idx.
            MyProject proj = APP.BuildProjectFromXml("", project_xml, new MyFileInfo(), out cur_pg_idx, false, display);
            return proj.PanelList.First()._myPageList;
        }

        /// <summary>A displayed one-page file holding one equation row "y = right".</summary>
        public static MyEqRow Row(string right)
        {
            // The row's left side is y and its operator is the equals entity; the row sits in a
            // single section on a single page, which is wrapped as the only object of a project.
            string page = ML.my_page("<my_section>" + CloudML.build_EqRow(ML.mrow(ML.mi("A") + ML.mn("1")), ML.mi("y"), ML.mo(Entity.equals), right) + "</my_section>");
            MyPage pg = Pages(ML.my_project(ML.list(ML.obj(page))), out _, true).First();
            // Flattens each section's children and returns the first equation row on the page.
            return pg.ChildListToArray().SelectMany(sec => sec.ChildListToArray()).OfType<MyEqRow>().First();
        }

        /// <summary>The calculator's answer for the markup, as the text it shows.</summary>
        public static string Calc(string xml, bool keepAns = false)
        {
            Init();
            // With keepAns set the answer is kept for "ans":
            // Calculator_PrecedenceFunctionsAndAngles computes 2×3 = 6 this way and then gets 7.00
            // for ans+1.
            return ML.plainText(MyOp.makeEquation_calc("", xml, keepAns));
        }
    }

    public class ContentTests
    {
        /// <summary>
        /// Shorthands for building number and operator markup.
        /// </summary>
        static string n(string s) { return ML.mn(s); }
        static string op(ML.EntityPair e) { return ML.mo(e); }

        // Cmd-R with terms selected (Form_Editor.ReplRedLine): they go red, their value follows
        [Fact]
        public void RedLine_ReplacesTheSelectedTermsWithTheirValue()
        {
            MyEqRow row = Content.Row(n("1") + op(Entity.plus) + n("2") + op(Entity.times) + n("3"));
            MyCell cell = row.RightCell;
            // Skip(2) selects "2 × 3" and leaves "1 +". The expected XML marks those three terms
            // deleted and appends their value, 2×3 = 6, in an mrow.
            foreach (MyBase term in cell.ChildListToArray().Skip(2)) term.setIsSelected();
            APP.setSelected_EqRow("", row);
            APP.setSelected_Cell("", cell);

            MyForms.Form_Editor.ReplRedLine("", row);

            Assert.Equal("<my_cell my_row=\"1\" my_col=\"4\"><mn>@@1;</mn><mo>@@plus;</mo><mn my_deleted=\"True\">@@2;</mn><mo my_deleted=\"True\">@@times;</mo>"
                + "<mn my_deleted=\"True\">@@3;</mn><mrow><mn>@@6;</mn></mrow></my_cell>", ML.getXml("", cell));
        }

        // with nothing selected the whole selected cell is the input
        [Fact]
        public void RedLine_ReplacesTheSelectedCellWithItsValue()
        {
            MyEqRow row = Content.Row(n("1") + op(Entity.plus) + n("2") + op(Entity.times) + n("3"));
            MyCell cell = row.RightCell;
            APP.setSelected_EqRow("", row);
            APP.setSelected_Cell("", cell);

            MyForms.Form_Editor.ReplRedLine("", row);

            string xml = ML.getXml("", cell);
            // Splitting yields one more piece than there are matches, so the subtraction counts
            // the five deleted terms 1, +, 2, × and 3; their value is 1 + 2×3 = 7.
            Assert.Equal(5, xml.Split("my_deleted=\"True\"").Length - 1);
            Assert.EndsWith("<mrow><mn>@@7;</mn></mrow></my_cell>", xml);   // 7.00 goes in as 7
        }

        [Fact]
        public void RedLine_InvalidInputLeavesTheRowAlone()
        {
            // An empty box has no value, so ReplRedLine must leave the row's XML unchanged.
            MyEqRow row = Content.Row(op(Entity.EmptyBox));
            string before = ML.getXml("", row);
            APP.setSelected_EqRow("", row);
            APP.setSelected_Cell("", row.RightCell);

            MyForms.Form_Editor.ReplRedLine("", row);

            Assert.Equal(before, ML.getXml("", row));
        }

        [Fact]
        public void Calculator_PrecedenceFunctionsAndAngles()
        {
            // Powers and products bind tighter than sums: 2 + 3×4² = 2 + 48 = 50.
            Assert.Equal("50.00", Content.Calc(n("2") + op(Entity.plus) + n("3") + op(Entity.times) + ML.msup(n("4"), n("2"))));
            // Subtraction groups from the left: (10 − 4) − 3 = 3.
            Assert.Equal("3.00", Content.Calc(n("10") + op(Entity.minus) + n("4") + op(Entity.minus) + n("3")));
            // The fraction is worked out first: (1+2)/3 × 2 = 2.
            Assert.Equal("2.00", Content.Calc(ML.mfrac(n("1") + op(Entity.plus) + n("2"), n("3")) + op(Entity.times) + n("2")));
            Assert.Equal("3.00", Content.Calc(ML.mroot(n("9"), ML.kMRoot_Sqrt_raw)));
            // A negative exponent gives a reciprocal: 2⁻¹ = 0.5.
            Assert.Equal("0.50", Content.Calc(ML.msup(n("2"), op(Entity.minus) + n("1"))));
            // log(8,2) takes the log of 8 to base 2, which is 3.
            Assert.Equal("3.00", Content.Calc(ML.mstring("log(8,2)")));
            // A negative result is shown with the Unicode minus sign U+2212.
            Assert.Equal("−3.00", Content.Calc(op(Entity.minus) + n("5") + op(Entity.plus) + n("2")));

            string sin30 = op(Entity.Sin) + op(Entity.lpar) + n("30") + op(Entity.rpar);
            Assert.Equal("0.50", Content.Calc(sin30));
            // the trig keyboard's inverse key: sin^-1 as one msup_nc (MyKeyboard.CalcTrig.cs)
            string asin = ML.msup_nc(op(Entity.Sin), ML.mi("-") + n("1")) + op(Entity.lpar) + n("0.5") + op(Entity.rpar);
            // In degrees, the inverse sine of 0.5 is 30.
            Assert.Equal("30.00", Content.Calc(asin));
            // In radians sin(30) ≈ −0.988, shown as −0.99; the finally block restores degrees for
            // later tests.
            MyForms.Form_Editor.assumeDegrees = false;
            try { Assert.Equal("−0.99", Content.Calc(sin30)); }
            finally { MyForms.Form_Editor.assumeDegrees = true; }

            Assert.Equal("6.00", Content.Calc(n("2") + op(Entity.times) + n("3"), true));
            Assert.Equal("7.00", Content.Calc(ML.mstring("ans+1")));
            // Division by zero shows "Number too large", and an unknown name such as q shows "Not
            // a Number".
            Assert.Equal("Number too large", Content.Calc(n("1") + op(Entity.divide) + n("0")));
            Assert.Equal("Not a Number", Content.Calc(ML.mi("q") + op(Entity.plus) + n("1")));
        }

        // the degree setting turns angles only: sinh and its inverse take and give a plain number
        [Fact]
        public void Calculator_HyperbolicFunctions_IgnoreTheDegreeSetting()
        {
            // sinh(1) ≈ 1.1752 and asinh(1) ≈ 0.8814, whatever the degree setting.
            Assert.Equal("1.18", Content.Calc(op(Entity.Sinh) + op(Entity.lpar) + n("1") + op(Entity.rpar)));
            string asinh = ML.msup_nc(op(Entity.Sinh), ML.mi("-") + n("1")) + op(Entity.lpar) + n("1") + op(Entity.rpar);
            Assert.Equal("0.88", Content.Calc(asinh));
        }

        // text after a bracket stays in its function argument
        [Fact]
        public void Calculator_FunctionArgument_KeepsTextAfterABracket()
        {
            // The argument (1)+5 is 6, so max(6, 2) = 6.
            Assert.Equal("6.00", Content.Calc(ML.mstring("max((1)+5,2)")));
        }

        [Fact]
        public void Calculator_Variables()
        {
            EqParser p = new EqParser();
            p.SetLastAnswer(3);
            // With ans set to 3: x*y + ans = 10×12 + 3 = 123.
            Assert.Equal(123, p.Calculate("", "x*y+ans", "x=10; y=12;"));
            // A definition without "=", one with two "=" signs and a repeated name each throw
            // ParseException.
            Assert.Throws<ParseException>(() => new EqParser().Calculate("", "x", "x"));
            Assert.Throws<ParseException>(() => new EqParser().Calculate("", "x", "x=1=2"));
            Assert.Throws<ParseException>(() => new EqParser().Calculate("", "x", "x=2; x=3"));
            // A NaN value from a definition carries through to the result instead of throwing.
            Assert.True(double.IsNaN(new EqParser().Calculate("", "x+1", "x=sqrt(-1)")));
        }

        // a variable whose name starts with e is read whole; a lone e before a letter is still the constant
        [Fact]
        public void Calculator_VariableNamedWithALeadingE_IsNotSplitIntoTheConstantE()
        {
            // eps is read as one name, so eps×2 = 6; in "ex" the e is the constant, so the result
            // is e×2, compared to 10 decimal places.
            Assert.Equal(6, new EqParser().Calculate("", "eps*2", "eps=3"));
            Assert.Equal(2 * Math.E, new EqParser().Calculate("", "ex", "x=2"), 10);
        }

        // A file is read into pages, written back, gzipped to disk and read again
        [Fact]
        public void File_RoundTripsThroughDisk()
        {
            string path = Path.Combine(Path.GetTempPath(), "ContentTests_" + Guid.NewGuid().ToString("N") + ".tma");
            try
            {
                // Runs the round trip on both the empty file and a project built from the PDF test
                // page.
                foreach (string src in new[] { CloudML.kEmptyFile, ML.my_project(ML.list(ML.obj(MyPDF.xml_test))) })
                {
                    string xml = MyPage.getPanelXml("", Content.Pages(src, out int idx), "", idx);
                    Assert.Contains("<mo>@@equals;</mo>", xml);

                    Assert.True(xCloud.writeCompressedFile("", path, CloudML.file(xml, "my_name=\"a.tma\"")));
                    byte[] raw = File.ReadAllBytes(path);
                    // A gzip stream starts with the bytes 1f 8b.
                    Assert.Equal(new byte[] { 0x1f, 0x8b }, raw.Take(2).ToArray());
                    Assert.True(xCloud.readCompressedFile("", path, out string back));

                    // The read-back text still has its file wrapper, which is stripped before the
                    // pages are rebuilt; equal XML shows that writing, compressing and reading
                    // lose nothing.
                    string again = MyPage.getPanelXml("", Content.Pages(ML.StripElementOuter("", back, "file"), out int idx2), "", idx2);
                    Assert.Equal(xml, again);
                }
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void Markup_TokensAndEntities()
        {
            Content.Init();
            // Parses markup inside an mrow and writes back the inner XML, so each check shows how
            // one input is stored.
            string rt(string x) => ML.getXml_InnerXml("", ML.MakeFromXml("", ML.mrow(x)), true);
            Assert.Equal("<mo>@@amp;</mo>", rt("<mo>&</mo>"));        // fixXml writes a bare & as @@amp
            Assert.Equal("<mo>@@lt;</mo>", rt(ML.mo("<")));
            // A multi-letter mi is split into one mi per character.
            Assert.Equal("<mi>@@a;</mi><mi>@@b;</mi>", rt("<mi>ab</mi>"));
            // A non-ASCII character is stored as a @@u entity of its hex code, and plainText turns
            // it back into the character.
            Assert.Equal("<mi>@@u00E9;</mi>", rt("<mi>\u00E9</mi>"));
            Assert.Equal("\u00E9", ML.plainText("<mi>@@u00E9;</mi>"));
            // msqrt is stored as an mroot whose base mrow has no cursor, followed by the
            // square-root index markup.
            Assert.Equal("<mroot><mrow my_no_cursor=\"True\"><mn>@@4;</mn></mrow>" + ML.kMRoot_Sqrt_xml + "</mroot>", rt("<msqrt><mn>4</mn></msqrt>"));

            Assert.Equal("@@plus;", ML.getEntityFor_UCode("+"));
            Assert.Equal("@@minus;", ML.getEntityFor_UCode("\u2212"));
            // Input longer than one character has no entity, and the result is an empty string.
            Assert.Equal("", ML.getEntityFor_UCode("ab"));
            Assert.Equal("\u03B8", ML.getEntityPair_Name("@@theta;").getUCode());
            // Entity names are found both in the @@name; form and in the XML &name; form; an
            // unknown name gives null.
            Assert.Equal("\u03B8", ML.getEntityPair_Name("&theta;").getUCode());
            Assert.Null(ML.getEntityPair_Name("nosuch"));
            Assert.Equal("x+1", ML.getStringForEntity("@@x;@@plus;@@1;"));
            // An unknown entity is left in the text as it is.
            Assert.Equal("a@@nosuch;b", ML.getStringForEntity("a@@nosuch;b"));
        }

        [Fact]
        public void Markup_StripRemoveAndFix()
        {
            Content.Init();
            Assert.Equal("<b>1</b><c />", ML.StripElementOuter("", "<file a=\"1\"><b>1</b><c/></file>", "file"));
            // When the outer element is not the named one, the text comes back unchanged.
            Assert.Equal("<x><file/></x>", ML.StripElementOuter("", "<x><file/></x>", "file"));
            Assert.Equal("<mn>1</mn><mrow><mn>2</mn></mrow>",
                ML.RemoveElement("", "<mn>1</mn><my_row_note><mi>a</mi></my_row_note><mrow><my_row_note /><mn>2</mn></mrow>", "my_row_note"));
            // Text that is not XML comes back unchanged.
            Assert.Equal("not xml <", ML.RemoveElement("", "not xml <", "x"));
            // An empty mi gets a space, the line break is dropped and &lt; becomes @@lt;.
            Assert.Equal("<mi> </mi><mo>@@lt;</mo>", ML.fixXml("<mi></mi>\r\n<mo>&lt;</mo>"));
        }

        [Fact]
        public void Geometry_AndColours()
        {
            MyRectangle r = new MyRectangle(10, 20, 30, 40);
            // The rectangle spans x 10–40 and y 20–60. Its left and top edges are inside, but x =
            // 40 and y = 60 are outside.
            Assert.True(r.Is_In(new MyPoint(10, 20)));
            Assert.False(r.Is_In(new MyPoint(40, 20)));
            Assert.False(r.Is_In(new MyPoint(10, 60)));
            Assert.Equal("(40, 60)", r.BottomRight.ToString());
            Assert.Equal("(25, 40)", r.Center.ToString());
            // (39, 59) overlaps the last inside point, but a rectangle starting at x = 40 only
            // touches the edge and does not intersect.
            Assert.True(r.IntersectsWith(new MyRectangle(39, 59, 5, 5)));
            Assert.False(r.IntersectsWith(new MyRectangle(40, 20, 5, 5)));
            // The two points span x 1–5 and y 2–5, giving width 4 and height 3; shifted by (5, 10)
            // the corner is (6, 12).
            Assert.Equal("(6, 12, 4x3)", MyRectangle.getRectFor2Pts(new MyPoint(5, 5), new MyPoint(1, 2), new MyRectangle(5, 10, 0, 0)).ToString());

            // The value is read as ARGB: the high byte 0x80 is alpha, followed by red FF, green 40
            // and blue 20.
            MyColor.parseColor(0x80FF4020, out byte red, out byte green, out byte blue, out byte alpha);
            Assert.Equal(new byte[] { 0xFF, 0x40, 0x20, 0x80 }, new[] { red, green, blue, alpha });
            Assert.Equal(new MyColor(233, 233, 233, 255), SysConst.kContentPnl_BackColor - SysConst.kMac_Adjust_BackColor);
        }

        // The bug report sends the trace files found by their names
        [Fact]
        public void TraceFiles_AreNamedAndFoundByInstance()
        {
            // The file name holds the user and the instance number, and both are read back from a
            // full path.
            string name = FileIO.DT_BuildFilename("ann", 12);
            Assert.Equal("12", FileIO.DT_ExtractInstance_Str("/x/" + name));
            Assert.Equal("ann", FileIO.DT_ExtractUser("/x/" + name));

            // Printing a trace line makes sure the current trace file exists.
            MyDebug.DPrint("ContentTests: trace");
            string cur = MyDebug.DebugTraceFullPathname;
            Assert.True(File.Exists(cur));
            Assert.True(FileIO.DT_ExtractInstance(cur, out int inst) && inst > 0);
            // At most two earlier trace files are returned, all belonging to the same user as the
            // current one.
            FileIO.GetPrevDebugTraceFile("", out string[] prev, out _);
            Assert.True(prev.Length <= 2);
            Assert.All(prev, p => Assert.Equal(FileIO.DT_ExtractUser(cur), FileIO.DT_ExtractUser(p)));
        }
    }
}
