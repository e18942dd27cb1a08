/*
 * Represents a named function call inside a parsed equation, such as sin(x) or max(a,b), and
 * evaluates it to a double. A static constructor fills three shared lookup tables: one-argument
 * callbacks, degree-input variants of the trig functions, and two-argument callbacks. The
 * constructor reads the name and the bracketed argument list, then splits the list into child Term
 * objects. eqVal_Result evaluates those children and picks a table by argument count and by the
 * degree and graphing flags. IsValidFunction lets a parser test whether text at a position starts
 * a known function name.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EqE_App
{
    /// <summary>
    /// Holds both name of function, and terms which are its arguments 
    /// </summary>
    public class Function : EquationValue
    {
        /// <summary>
        /// Signature for one-argument entries; overloaded methods such as Math.Abs bind to their
        /// double overload through it.
        /// </summary>
        public delegate double FunctionCallback(double value);
        /// <summary>
        /// Signature for two-argument entries; for example Math.Log(a, newBase) makes log(8,2)
        /// evaluate to 3.
        /// </summary>
        public delegate double FunctionCallback2(double value, double value1);

        /// <summary>
        /// Shared by every Function instance and read by IsValidFunction and eqVal_Result, so a
        /// name added to any of these public tables is recognised and evaluated everywhere.
        /// </summary>
        public static Dictionary<string, FunctionCallback> Functions;
        /// <summary>
        /// Used instead of Functions for one-argument calls when degree mode is on and no graph is
        /// being computed; its keys repeat the trig names also present in Functions.
        /// </summary>
        public static Dictionary<string, FunctionCallback> FuncInputDeg;
        /// <summary>
        /// Looked up only when a call has exactly two arguments; a name may appear here and in
        /// Functions, as log does, and the argument count decides which entry applies.
        /// </summary>
        public static Dictionary<string, FunctionCallback2> Functions2;

        /// <summary>
        /// Runs once before the class is first used, so the tables are filled before any parse or
        /// evaluation. Assigning an existing key through the indexer replaces the earlier entry
        /// instead of throwing, unlike Dictionary.Add.
        /// </summary>
        static Function()
        {
            Functions2 = new Dictionary<string, FunctionCallback2>();
            Functions = new Dictionary<string, FunctionCallback>();
            FuncInputDeg = new Dictionary<string, FunctionCallback>();

            Functions["abs"] = Math.Abs;
            Functions["sqrt"] = Math.Sqrt;
            // One-argument log is base 10, so log(100) gives 2, while the two-argument form on the
            // next line takes an explicit base.
            Functions["log"] = Math.Log10;
            Functions2["log"] = Math.Log;
            Functions["ln"] = Ln;
            Functions["ceiling"] = Math.Ceiling;
            Functions["floor"] = Math.Floor;
            Functions2["max"] = Math.Max;
            Functions2["min"] = Math.Min;

            // These entries take angles in radians; the degree-input variants come from the
            // FuncInputDeg table filled below.
            Functions["sin"] = MathNet.Numerics.Trig.Sin;
            Functions["cos"] = MathNet.Numerics.Trig.Cos;
            Functions["tan"] = MathNet.Numerics.Trig.Tan;
            Functions["cot"] = MathNet.Numerics.Trig.Cot;
            Functions["csc"] = MathNet.Numerics.Trig.Csc;
            Functions["sec"] = MathNet.Numerics.Trig.Sec;
            Functions["sinh"] = MathNet.Numerics.Trig.Sinh;
            Functions["cosh"] = MathNet.Numerics.Trig.Cosh;
            Functions["tanh"] = MathNet.Numerics.Trig.Tanh;
            Functions["coth"] = MathNet.Numerics.Trig.Coth;
            Functions["csch"] = MathNet.Numerics.Trig.Csch;
            Functions["sech"] = MathNet.Numerics.Trig.Sech;


            FuncInputDeg["sin"] = MyTrig.Sin;
            FuncInputDeg["cos"] = MyTrig.Cos;
            FuncInputDeg["tan"] = MyTrig.Tan;
            FuncInputDeg["cot"] = MyTrig.Cot;
            FuncInputDeg["csc"] = MyTrig.Csc;
            FuncInputDeg["sec"] = MyTrig.Sec;
            FuncInputDeg["sinh"] = MyTrig.Sinh;
            FuncInputDeg["cosh"] = MyTrig.Cosh;
            FuncInputDeg["tanh"] = MyTrig.Tanh;
            FuncInputDeg["coth"] = MyTrig.Coth;
            FuncInputDeg["csch"] = MyTrig.Csch;
            FuncInputDeg["sech"] = MyTrig.Sech;

            FuncInputDeg["asin"] = MyTrig.Asin;
            FuncInputDeg["acos"] = MyTrig.Acos;
            FuncInputDeg["atan"] = MyTrig.Atan;
            FuncInputDeg["acot"] = MyTrig.Acot;
            FuncInputDeg["acsc"] = MyTrig.Acsc;
            FuncInputDeg["asec"] = MyTrig.Asec;
            // The ^-1 spellings are aliases for the same inverse functions, so sin^-1 and asin
            // behave identically.
            FuncInputDeg["sin^-1"] = MyTrig.Asin;
            FuncInputDeg["cos^-1"] = MyTrig.Acos;
            FuncInputDeg["tan^-1"] = MyTrig.Atan;
            FuncInputDeg["cot^-1"] = MyTrig.Acot;
            FuncInputDeg["csc^-1"] = MyTrig.Acsc;
            FuncInputDeg["sec^-1"] = MyTrig.Asec;

            FuncInputDeg["asinh"] = MyTrig.Asinh;
            FuncInputDeg["acosh"] = MyTrig.Acosh;
            FuncInputDeg["atanh"] = MyTrig.Atanh;
            FuncInputDeg["acoth"] = MyTrig.Acoth;
            FuncInputDeg["acsch"] = MyTrig.Acsch;
            FuncInputDeg["asech"] = MyTrig.Asech;
            FuncInputDeg["sinh^-1"] = MyTrig.Asinh;
            FuncInputDeg["cosh^-1"] = MyTrig.Acosh;
            FuncInputDeg["tanh^-1"] = MyTrig.Atanh;
            FuncInputDeg["coth^-1"] = MyTrig.Acoth;
            FuncInputDeg["csch^-1"] = MyTrig.Acsch;
            FuncInputDeg["sech^-1"] = MyTrig.Asech;






            Functions["asin"] = MathNet.Numerics.Trig.Asin;
            Functions["acos"] = MathNet.Numerics.Trig.Acos;
            Functions["atan"] = MathNet.Numerics.Trig.Atan;
            Functions["acot"] = MathNet.Numerics.Trig.Acot;
            Functions["acsc"] = MathNet.Numerics.Trig.Acsc;
            Functions["asec"] = MathNet.Numerics.Trig.Asec;
            Functions["sin^-1"] = MathNet.Numerics.Trig.Asin;
            Functions["cos^-1"] = MathNet.Numerics.Trig.Acos;
            Functions["tan^-1"] = MathNet.Numerics.Trig.Atan;
            Functions["cot^-1"] = MathNet.Numerics.Trig.Acot;
            Functions["csc^-1"] = MathNet.Numerics.Trig.Acsc;
            Functions["sec^-1"] = MathNet.Numerics.Trig.Asec;

            Functions["asinh"] = MathNet.Numerics.Trig.Asinh;
            Functions["acosh"] = MathNet.Numerics.Trig.Acosh;
            Functions["atanh"] = MathNet.Numerics.Trig.Atanh;
            Functions["acoth"] = MathNet.Numerics.Trig.Acoth;
            Functions["acsch"] = MathNet.Numerics.Trig.Acsch;
            Functions["asech"] = MathNet.Numerics.Trig.Asech;
            Functions["sinh^-1"] = MathNet.Numerics.Trig.Asinh;
            Functions["cosh^-1"] = MathNet.Numerics.Trig.Acosh;
            Functions["tanh^-1"] = MathNet.Numerics.Trig.Atanh;
            Functions["coth^-1"] = MathNet.Numerics.Trig.Acoth;
            Functions["csch^-1"] = MathNet.Numerics.Trig.Acsch;
            Functions["sech^-1"] = MathNet.Numerics.Trig.Asech;

            Functions["Sqrt"] = Math.Sqrt;
            Functions["sqrt"] = Math.Sqrt;
            Functions["sinc"] = MathNet.Numerics.Trig.Sinc;

            Functions["DegreeToGrad"] = MathNet.Numerics.Trig.DegreeToGrad;
            Functions["DegreeToRadian"] = MathNet.Numerics.Trig.DegreeToRadian;
            Functions["GradToDegree"] = MathNet.Numerics.Trig.GradToDegree;
            Functions["GradToRadian"] = MathNet.Numerics.Trig.GradToRadian;
            Functions["RadianToDegree"] = MathNet.Numerics.Trig.RadianToDegree;
            Functions["RadianToGrad"] = MathNet.Numerics.Trig.RadianToGrad;
            Functions["Sec"] = MathNet.Numerics.Trig.Sec;
        }

        public static string[] FunctionsList { get; private set; }

        /// <summary>
        /// Ln of x is the logarithm of x to base e
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static double Ln(double value)
        {
            // Math.Log with base Math.E gives the natural logarithm, so Ln(Math.E) is 1.
            return Math.Log(value, Math.E);
        }

        /// <summary>
        /// Negation flag kept in m_signed; when set, eqVal_Result negates the computed value, so a
        /// signed sin(x) yields the opposite of sin(x).
        /// </summary>
        public override bool Signed
        {
            get
            {
                return m_signed;
            }
            set
            {
                m_signed = value;
            }
        }

        /// <summary>
        /// Evaluates the children first and returns NaN as soon as any argument or the function
        /// result is NaN, so NaN passes upward without being negated. The number of child terms
        /// selects the one- or two-argument table, and any other count returns NaN.
        /// </summary>
        public override double eqVal_Result
        {
            get
            {
                // Logic breaks if additional expressions are added to this base class.
                // Currently just reading and using the sub terms
                if (m_terms.Count == 1)
                {
                    double arg1eqVal = m_terms[0].eqVal_Result;
                    if (double.IsNaN(arg1eqVal))
                    {
                        if (EqParser.Debug_NaN)
                            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("Function arg returned Nan"));

                        return double.NaN;
                    }

                    double result;
                    // The degree table applies only when the editor's assumeDegrees option is on,
                    // the value is not being computed for a graph (getResult_forGraph sets
                    // doingGraph), and the name has a degree variant; otherwise Functions applies,
                    // as it always does for abs or sqrt.
                    if (MyForms.Form_Editor.assumeDegrees && !EqParser.doingGraph && FuncInputDeg.ContainsKey(func) == true)
                    {
                        double dbugDoThrowException_ifOutsideUnitRange = MyTrig.Asin(arg1eqVal);
                        result = FuncInputDeg[func](arg1eqVal);
                    }
                    else
                    {
                        FunctionCallback callback;
                        // A name with no one-argument entry gives NaN rather than an exception,
                        // for example max called with a single argument.
                        if (!Functions.TryGetValue(func, out callback))
                            return double.NaN;
                        result = callback(arg1eqVal);
                    }


                    if (double.IsNaN(result))
                    {
                        if (EqParser.Debug_NaN)
                            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("Function returned Nan"));

                        return result;
                    }

                    // The sign is applied last, after the NaN check, so a signed abs(-3) gives -3.
                    if (Signed) result = -result;
                    return result;
                }
                else if (m_terms.Count == 2)
                {
                    double arg1eqVal = m_terms[0].eqVal_Result;
                    if (double.IsNaN(arg1eqVal))
                    {
                        if (EqParser.Debug_NaN)
                            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("Function arg returned Nan"));

                        return double.NaN;
                    }
                    double arg2eqVal = m_terms[1].eqVal_Result;
                    if (double.IsNaN(arg2eqVal))
                    {
                        if (EqParser.Debug_NaN)
                            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("Function arg2 returned Nan"));

                        return double.NaN;
                    }

                    // Unlike the one-argument path, this indexer throws KeyNotFoundException when
                    // the name has no two-argument entry, for example sqrt(1,2).
                    double result = Functions2[func](arg1eqVal, arg2eqVal);
                    if (double.IsNaN(result))
                    {
                        if (EqParser.Debug_NaN)
                            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("Function returned Nan"));

                        return double.NaN;
                    }

                    if (Signed) result = -result;
                    return result;
                }

                // Reached when the argument list split into no terms or into more than two, for
                // example min(a,b,c).
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("no function which takes {0} arguments", m_terms.Count));
                if (EqParser.Debug_NaN)
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("Function returns Nan"));

                return double.NaN;
            }
        }

        /// <summary>
        /// Static test used while scanning an equation: returns true only if the name starting at
        /// index, lowercased, is a key in any of the three tables. An index past the end returns
        /// false before any extraction, and names shorter than two characters are rejected.
        /// </summary>
        public static bool IsValidFunction(string equation, int index)
        {
            string funcName = null;
            if (index >= equation.Length) return false;

            string ss = equation;

            // Nothing is extracted unless APP.isValid accepts the whole equation string.
            if (APP.isValid(ss))
            {
                // Function Name and (
                funcName = Term.MyExtractName(ss, index, true).ToLower();
                if (funcName.Length < 2 /* Must have atleast 2 characters. There are no valid 1 char functions */ )
                    return false;

                if (FuncInputDeg.ContainsKey(funcName) == true)
                    return true;

                if (Functions.ContainsKey(funcName) == true)
                    return true;

                if (Functions2.ContainsKey(funcName) == true)
                    return true;
            }

            return false;
        }

        public override bool IsValid(string equation, int index)
        {
            return IsValidFunction(equation, index);
        }

        /// <summary>
        /// Counts characters from the first letter of the name through the closing bracket
        /// inclusive; for sin(x) at index 0 the ')' is at 5, giving 6.
        /// </summary>
        public override int Length
        {
            get { return m_endindex - m_startIndex + 1; }
        }

        /// <summary>
        /// Lowercased name, used as the key into the tables during evaluation and as the text
        /// written back by ToString.
        /// </summary>
        string func = string.Empty;
        /// <summary>
        /// Parses the call at start in src and throws ParseException if no '(' follows the name, if
        /// it has no matching ')', or if any argument fails to parse. For max(a, b) at index 0 the
        /// name is max, '(' sits at 3 and ')' at 8, and the text a, b between them becomes two
        /// child terms.
        /// </summary>
        public Function(string indent, string src, int start, EqElement root)
        {
            m_startIndex = start;

            // This assumes that the function name always makes it to next block
            // Which means always begins with valid function name, operator, or 
            // or bracket
            //
            func = Term.MyExtractName(src, start, true).ToLower();
            // This skips past the name. If nothing but spaces follows, the check below reports the
            // missing '('.
            start += func.Length;

            // Spaces are allowed between the name and the bracket, so sin (x) parses like sin(x).
            while (start < src.Length && src[start] == ' ')
                start++;

            // must start with '('
            if (start >= src.Length || src[start] != '(')
            {
                DebugStuff.MyDebug.DPrint_Output(DebugStuff.Global.sprintf("{0}{1}             at: {2}", indent, src, start));
                throw new ParseException(src, m_startIndex, "Function must start with '('");
            }

            // find match ')' 
            int begin = start;
            int end = Term.FindMatchingEnd('(', src, begin);
            // A result before the opening bracket means no matching ')' was found.
            if (end < begin)
            {
                throw new ParseException(src, m_startIndex, "No matching end parantheses found");
            }

            m_endindex = end;

            // now have full function eq() 
            string hodgePodge = src.Substring(begin + 1, end - begin - 1);

            //extract terms from eq
            string[] runs = GetTerms(hodgePodge);

            // create term for each eq
            m_terms = new List<Term>();
            // Each argument string becomes its own Term, parsed against the same root with this
            // Function as its parent; a parse error in any argument aborts the whole call.
            foreach (string item in runs)
            {
                var newTerm = new Term();
                newTerm.Parse(indent, item, root);

                if (newTerm.hadParseError)
                {
                    throw new ParseException(src, m_startIndex, "newterm.hadParseError");
                }

                newTerm.Parent = this;

                m_terms.Add(newTerm);
            }
        }

        /// <summary>
        /// From a string which contains all the arguments split them in individual strings, one for each argument and return list.
        /// 
        /// Currently just handles comma delimited arguments, and keeps new lines as part of the arguments
        /// </summary>
        /// <param name="allterms"></param>
        /// <returns></returns>
        private string[] GetTerms(string allterms)
        {
            // Without a comma the whole text, untrimmed, is one argument; this includes an empty
            // list, so f() yields a single empty argument.
            if (allterms.IndexOf(',') < 0)
            {
                return new string[] { allterms };
            }

            // Only opening brackets and commas are searched for; finding an opening bracket makes
            // the scan jump past its matching close, so commas nested inside it do not split the
            // argument.
            char[] delims = new char[] { '(', '[', ',' };
            int begin = 0;
            int scan = 0;

            List<string> runList = new List<string>();

            int length;
            string hodgePodgeOut;

            // begin marks the start of the current argument and scan is where the next delimiter
            // search resumes; the two differ only after a bracketed group has been skipped.
            while (begin < allterms.Length)
            {
                int end = allterms.IndexOfAny(delims, scan);
                if (end < 0)
                {
                    // Text after the last comma becomes the final argument unless it is only
                    // whitespace.
                    string hodgePodgeOut2 = allterms.Substring(begin).Trim();
                    if (hodgePodgeOut2.Length <= 0)
                        break; // nothing else to do

                    runList.Add(hodgePodgeOut2);
                    break;
                }
                else
                {
                    if (allterms[end] == ',')
                    {
                        length = end - begin;
                        string hodgePodgeOut1 = allterms.Substring(begin, length).Trim();
                        // Empty arguments are dropped, so a,,b yields two arguments, a and b.
                        if (hodgePodgeOut1.Length > 0)
                            runList.Add(hodgePodgeOut1);

                        begin = end + 1;
                        scan = begin;
                        continue;
                    }
                    else // matching closure 
                    {
                        // Trace for f(a,b),c: '(' is found at 1 and its match at 5, so scan
                        // resumes at 6, the comma there closes the argument f(a,b) taken from
                        // begin 0, and c is added at the end. Math.Max moves scan forward even if
                        // the returned match lies before end, so the same bracket is never
                        // searched again.
                        int endMatch = Term.FindMatchingEnd(allterms[end], allterms, end);

                        // Text from begin up to the next comma outside any group forms one
                        // argument, so a prefix such as "sin" in "sin(a,b),c" stays attached to its
                        // bracketed part, and text after a group such as "+1" in "(a)+1,b" is kept.
                        // Now find next item followed by comma
                        scan = Math.Max(endMatch, end) + 1;
                        continue;
                    }
                }
            }   // end while

            // return all the strings as array
            return runList.ToArray();
        }
        /// <summary>
        /// Rebuilds the call as the name followed by each argument's own text, joined by commas
        /// inside brackets, with no spaces added between arguments.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(func);
            builder.Append('(');

            for (int i = 0; i < m_terms.Count; i++)
            {
                builder.Append(m_terms[i].ToString());
                if (i < m_terms.Count - 1)
                    builder.Append(',');
            }

            builder.Append(')');

            return builder.ToString();
        }

        /// <summary>
        /// Position of the first character of the name in the source given to the constructor; also
        /// reported in ParseException.
        /// </summary>
        int m_startIndex;
        int m_endindex;
        /// <summary>
        /// Child argument terms in call order; their count chooses between Functions and Functions2
        /// during evaluation.
        /// </summary>
        List<Term> m_terms;
    }
}
