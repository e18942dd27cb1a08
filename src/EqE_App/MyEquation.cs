/*
 * Provides a static front end that parses and evaluates equations through one shared Term, so
 * parsing, variable assignment and evaluation all act on the same state. Callers parse first with
 * doParse or calcIt, set variables, then call getResult or getResult_forGraph. doCalc parses and
 * evaluates in one step and then clears variables. Failures are logged and turned into NaN or a
 * false return rather than thrown.
 */
using System;

namespace EqE_App
{
    public class MyEquation
    {
        /// <summary>
        /// Single Term used by every static method here, so every parse, variable and result goes
        /// through it.
        /// </summary>
        private static Term m_term = new Term();

        public static bool getSolutions(string indent, string eq, out MyLinkedList<string> sols, out bool connect_attempt_failed)
        {
            string hmmm_ignoredProperlySolverErrorDescriptionNotNice;
            // The solver's error description is discarded; only the success flag, the solutions
            // and the connection flag reach the caller.
            return TMA_Cloud.xCloud.Get_EqSolution(indent, eq, out sols, out hmmm_ignoredProperlySolverErrorDescriptionNotNice, out connect_attempt_failed);
        }

        /// <summary>
        /// Converts the xml through ML.mrow and EqParser.xml2Str into equation text, then parses
        /// and evaluates it in non-graph mode; text that APP.isValid rejects yields NaN without
        /// parsing.
        /// </summary>
        public static double calcIt(string indent, string xml)
        {
            double doNot__return_nullOrBlankEquations__return_nan = double.NaN;

            string equation = EqParser.xml2Str(indent, ML.mrow(xml, ""));

            if (EqE_App.APP.isValid(equation))
            {
                doParse(indent, equation);
                double res = MyEquation.getResult();

                if (double.IsNaN(res))
                {
                    DebugStuff.MyDebug.DPrint_Output(DebugStuff.Global.sprintf("{0} invalid equation returned NaN:   {1} ", indent, equation));
                    return res;
                }

                return res;
            }
            else
                return doNot__return_nullOrBlankEquations__return_nan;
        }

        public MyEquation()
        {
        }

        /// <summary>
        /// Clears the graph flag so Function evaluation may use the degree-input trig table when
        /// the editor assumes degrees.
        /// </summary>
        public static double getResult()
        {
            EqParser.doingGraph = false;
            return do__getResult();
        }

        /// <summary>
        /// Sets the graph flag, which makes Function evaluation use the radian tables even in
        /// degree mode.
        /// </summary>
        public static double getResult_forGraph()
        {
            EqParser.doingGraph = true;
            return do__getResult();
        }

        /// <summary>
        /// Evaluates the last parsed term; an exception is logged and reported as NaN, just like a
        /// NaN result.
        /// </summary>
        public static double do__getResult()
        {
            try
            {
                var ans = m_term.eqVal_Result;

                if (double.IsNaN(ans))
                {
                    if (EqParser.Debug_NaN) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("Term returns Nan"));
                    return double.NaN;
                }

                return ans;
            }
            catch (Exception e)
            {
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} failed for equation: '{1}'", "", m_term.theEquation));
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} failed with error: {1}", "", e.Message));
            }

            if (EqParser.Debug_NaN) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("Term returns Nan"));
            return double.NaN;
        }

        public static void setVariables(string indent, string theVar, double varValue)
        {
            m_term.SetVar(theVar, varValue);
        }

        public static void setVariables(string theVar, double varValue)
        {
            m_term.SetVar(theVar, varValue);
        }

        /// <summary>
        /// Returns false when parsing threw, which marks the term as having a parse error, or when
        /// Parse set that flag itself.
        /// </summary>
        public static bool doParse(string indent, string equation)
        {
            try
            {
                m_term.Parse(indent, equation);
            }
            catch (Exception e)
            {
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} failed for equation: '{1}'", indent, equation));
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} failed with error: {1}", indent, e.Message));
                m_term.hadParseError = true;
            }

            return !m_term.hadParseError;
        }

        public static void doCalc(string indent, string equation, out double result)
        {
            // Positive infinity remains the result when parsing or evaluation throws, which
            // distinguishes that case from an evaluation that returned NaN.
            result = double.PositiveInfinity;

            try
            {
                m_term.Parse(indent, equation);
                result = m_term.eqVal_Result;

                if (double.IsNaN(result))
                {
                    if (EqParser.Debug_NaN) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("Equation returns Nan"));
                }
            }
            catch (Exception e)
            {
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} failed for equation: '{1}'", indent, equation));
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} failed with error: {1}", indent, e.Message));
            }

            // Variables are cleared after every call, whether or not it succeeded, so values set
            // before doCalc do not carry over to later calls.
            m_term.ClearVars();
        }

        public static void clearVariables()
        {
            if (m_term != null)
            {
                m_term.ClearVars();
            }
        }

    }
}
