namespace TMA_Cloud
{
    /// <summary>
    /// The demo files a new user gets: each one page with a title row and a few worked equation
    /// rows, written in the same my_project XML as kEmptyFile.
    /// </summary>
    public partial class CloudML
    {
        public static string kAlgebra { get { return build_Demo("Solve for x", "2x+3", "11", "2x", "8", "x", "4"); } }
        public static string kAlgebra2 { get { return build_Demo("Expand", "(x+1)(x-1)", "x^2-1", "(x+2)(x+2)", "x^2+4x+4"); } }
        public static string kPythagorean { get { return build_Demo("Right triangle", "a^2+b^2", "c^2", "3^2+4^2", "25", "c", "5"); } }
        public static string kConversion { get { return build_Demo("Inches to centimetres", "1in", "2.54cm", "12in", "30.48cm"); } }
        public static string kChemistry { get { return build_Demo("Water", "2H_2+O_2", "2H_2O"); } }
        public static string kCalculus { get { return build_Demo("Power rule", "y", "x^3", "dy", "3x^2dx"); } }
        public static string kPhysics { get { return build_Demo("Motion", "F", "ma", "v", "v_0+at", "E", "mc^2"); } }

        /// <summary>
        /// sides holds left, right, left, right ... of the rows, in the short form demo_ml reads.
        /// </summary>
        private static string build_Demo(string title, params string[] sides)
        {
            string rows = build_EqRowCmt(demo_label(1), demo_ml(title));
            for (int i = 0; i + 1 < sides.Length; i += 2) {
                rows += build_EqRow(demo_label(i / 2 + 2), demo_ml(sides[i]), "<mo>@@equals;</mo>", demo_ml(sides[i + 1])); }
            return "<my_project><list><obj><my_page><my_section>" + rows + "</my_section></my_page></obj></list></my_project>";
        }

        private static string demo_label(int row) { return "<mrow><mi>@@A;</mi>" + demo_ml(row.ToString()) + "</mrow>"; }

        /// <summary>
        /// One element per character; x^2 and H_2 make msup and msub of the character after.
        /// </summary>
        private static string demo_ml(string s)
        {
            string ret = "";
            for (int i = 0; i < s.Length; i++) {
                string tok = demo_tok(s[i]);
                if (i + 2 < s.Length && (s[i + 1] == '^' || s[i + 1] == '_')) {
                    string el = s[i + 1] == '^' ? "msup" : "msub";
                    tok = "<" + el + ">" + tok + demo_tok(s[i + 2]) + "</" + el + ">";
                    i += 2;
                }
                ret += tok;
            }
            return ret;
        }

        private static string demo_tok(char c)
        {
            switch (c) {
                case '+': return "<mo>@@plus;</mo>";
                case '-': return "<mo>@@minus;</mo>";
                case '(': return "<mo>@@lpar;</mo>";
                case ')': return "<mo>@@rpar;</mo>";
                case '.': return "<mn>@@period;</mn>";
                case ' ': return "<mo>@@Space;</mo>";
            }
            return char.IsDigit(c) ? "<mn>@@" + c + ";</mn>" : "<mi>@@" + c + ";</mi>";
        }
    }
}
