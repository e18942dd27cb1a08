/*
 * Turns an equation string into a tree of Term objects and evaluates it to a double. The scanning
 * Parse walks the text and hands each token (number, constant, function, variable, operator or
 * bracketed sub-term) to Add. Add inserts an implicit '*' between adjacent values, folds sign
 * operators into the next value, and rejects bad runs of operators. After a clean scan, grouping
 * passes wrap '^' runs, then nest power chains, then wrap '*'/'/' runs into sub-Terms, so that the
 * plain left-to-right fold in Get_eqVal_Result gives the usual precedence. Variables live in the
 * root Term's case-insensitive table and are checked while scanning, so they must be set before
 * Parse for multi-letter names to be read as one token. MyTrig wraps Math.NET, with the circular
 * functions working in degrees.
 */
using DebugStuff;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using MathNet.Numerics;
using System.Numerics;

namespace EqE_App
{




    /// <summary>
    /// A bracketed group that is also the root of a parsed equation. Stack holds elements in source
    /// order, normally value, operator, value and so on. A parent sees the whole Term as one value.
    /// </summary>
    public class Term : EquationValue
    {
        /// <summary>
        /// Backing field for hadParseError. Once it is set, Get_eqVal_Result returns NaN without
        /// reading the stack.
        /// </summary>
        public bool ___hadParseError; // debugger
        /// <summary>
        /// The last string given to the scanning Parse, shown in the message printed when
        /// evaluation throws.
        /// </summary>
        public string theEquation;  // debugger
        public string namedPtr
        {
            // debugger
            get
            {
                // Debug label made from this Term's instance number and its text. An empty term
                // shows only the label, because its text would be "()".
                return Global.sprintf("Term__{0}    {1}", instance, (ToString().Equals("()") ? "" : ToString()));
            }
        }

        public bool hadParseError
        {
            get
            {
                return ___hadParseError;
            }
            set
            {
                ___hadParseError = value;
            }
        }


        /// <summary>
        /// Value read by parents. The fraction flag from Get_eqVal_Result is dropped here, so only
        /// a parent Term that calls Get_eqVal_Result directly passes that flag on to its operator.
        /// </summary>
        public override double eqVal_Result
        {
            get
            {
                Operator.eFrac frac;
                return Get_eqVal_Result(out frac);
            }
        }

        /// <summary>
        /// Folds the stack from left to right. The first element seeds the result, and each
        /// following operator/value pair is applied with Operator.Perform, with no precedence of
        /// its own; precedence has to come from the grouping passes run by Parse. For
        /// [2,+,T(3*4),-,5] it computes 2+12=14, then 14-5=9. the_frac ends as the flag of the last
        /// operator applied, or eNone if none was applied.
        /// </summary>
        public double Get_eqVal_Result(out Operator.eFrac the_frac)
        {
            the_frac = Operator.eFrac.eNone;

            if (EqParser.Debug_NaN)
                MyDebug.DPrint(Global.sprintf("term: {0}       ", namedPtr));

            try
            {
                // A failed parse can leave a partial stack, so the value is forced to NaN instead
                // of folding what was read.
                if (hadParseError)
                {
                    return Double.NaN;
                }

                double _val = 0;

                // An empty term, such as a blank equation, evaluates to 0 rather than NaN.
                if (Stack.Count == 0)
                    return _val;
                EquationValue val1 = Stack[0] as EquationValue;

                // The fold must start on a value. A stack whose first element is not an
                // EquationValue yields NaN.
                if (val1 == null)
                {
                    if (EqParser.Debug_NaN)
                        MyDebug.DPrint(Global.sprintf("Term returns Nan"));
                    return Double.NaN;
                }

                _val = val1.eqVal_Result;
                if (Double.IsNaN(_val))
                {
                    _val = val1.eqVal_Result;
                    if (EqParser.Debug_NaN)
                        MyDebug.DPrint(Global.sprintf("Term returns Nan"));
                    return Double.NaN;
                }

                int count = Stack.Count;
                // Steps by two, expecting operators at odd positions and values at even ones. A
                // pair whose value is missing is skipped, so "2+" gives [2,+] and evaluates to 2.
                for (int i = 1; i < count; i+=2)
                {
                    Operator op = null;
                    EquationValue the_val = null;

                    if( i < Stack.Count)
                        op = Stack[i] as Operator;

                    if (i + 1 < Stack.Count)
                        the_val = Stack[i+1] as EquationValue;

                    if (op != null && the_val != null)
                    {
                        double val2;
                        Operator.eFrac frac = Operator.eFrac.eNone;
                        // Nested terms are read through Get_eqVal_Result so that their fraction
                        // flag reaches this operator's Perform.
                        if (the_val is Term)
                        {
                            val2 = (the_val as Term).Get_eqVal_Result(out frac);
                        }
                        else
                        {
                            val2 = the_val.eqVal_Result;
                        }
                        // Any NaN operand, such as an unset variable, makes the whole term NaN.
                        if (Double.IsNaN(val2))
                        {
                            if (EqParser.Debug_NaN)
                                MyDebug.DPrint(Global.sprintf("Term returns Nan"));
                            return Double.NaN;
                        }
                        else
                        {
                            _val = op.Perform(_val, val2, frac);
                            the_frac = op.frac;
                        }
                    }
                }

                // A sign folded in by Add, or moved here by CombineTopDown, applies to the whole
                // group after the fold.
                if (Signed)
                    return -_val;

                return _val;
            }
            catch (Exception ex)
            {
                for (int idx = 10; idx > 0; idx--)
                {
                    MyDebug.DPrint_Output(Global.sprintf("bad format for equation '{0}'     Message: {1}", theEquation, ex.Message));
                }
                if (EqParser.Debug_NaN)
                    MyDebug.DPrint(Global.sprintf("Term returns Nan"));
            }
            // Reached only from the catch block, because every other path returns inside the try.
            return Double.NaN;
        }

        /// <summary>
        /// Elements in source order. The grouping passes edit this list in place, cutting a run out
        /// and inserting one sub-Term at the run's start.
        /// </summary>
        public List<EqElement> Stack
        {
            get;
            set;
        }

        /// <summary>
        /// Variables of this Term when it is the root (x, ans, ...); names ignore case.
        /// </summary>
        Dictionary<string, double> m_vars = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Checked while scanning to decide whether a run of letters is a known variable name and
        /// whether an 'e' or 'pi' should be read as a variable instead of a constant.
        /// </summary>
        public override bool VarExist(string name)
        {
            return m_vars.ContainsKey(name);
        }

        /// <summary>
        /// Adds or overwrites a value. Because the comparer ignores case, SetVar("X") and
        /// SetVar("x") write the same entry.
        /// </summary>
        public void SetVar(string name, double value)
        {
            m_vars[name] = value;
        }

        /// <summary>
        /// NaN for a variable that was never set.
        /// </summary>
        public double GetVar(string name)
        {
            double value;
            return m_vars.TryGetValue(name, out value) ? value : Double.NaN;
        }

        /// <summary>
        /// Later parses no longer see these names, so a multi-letter name then falls back to
        /// single-letter variables.
        /// </summary>
        public void ClearVars()
        {
            m_vars.Clear();
        }

        /// <summary>
        /// Opening brackets start a nested Term. 'new' hides an inherited member of the same name,
        /// so the call that runs depends on the static type used.
        /// </summary>
        public static new bool IsValidDigit(char ch)
        {
            return (ch == '(' || ch == '[');
        }

        public override bool IsValid(string equation, int index)
        {
            return Term.IsValidDigit(equation[index]);
        }
        /// <summary>
        /// A sequential number for each Term, taken from the shared counter that starts at 1 and
        /// shown in the debug label.
        /// </summary>
        int instance = instanceCtr++;
        static int instanceCtr = 1;
        /// <summary>
        /// src and start are not read. The caller parses the substring after Add has stored the new
        /// Term.
        /// </summary>
        public Term(string src, int start) : this()
        {
            if( APP.Debug_Equation )
            MyDebug.DPrint_Output(Global.sprintf("Term(): {0}", namedPtr));
        }
        public Term():base()
        {
            Stack = new List<EqElement>();
            if (APP.Debug_Equation)
                MyDebug.DPrint_Output(Global.sprintf("Term(): {0}", namedPtr));
        }

        /// <summary>
        /// Debug text. 's' marks a signed group, and the children's own text is joined inside the
        /// brackets with no separators.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if( Signed)
                sb.Append("s");

            sb.Append("(");
            foreach (EqElement eqe in Stack)
            {
                sb.Append(eqe.ToString());
            }
            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// Prints this Term's label with its last element's label, then asks each child to dump
        /// itself with the same indent.
        /// </summary>
        public void Dump(string indent)
        {
            if( APP.Debug_Equation )
                MyDebug.DPrint_Output(Global.sprintf("{0} {1}   last: {2}", indent, namedPtr, LastElement.namedPtr));

            if (Stack != null)
            {
                if (Stack.Count > 0)
                {
                    foreach (EqElement eqe in Stack)
                    {
                        eqe.Dump(indent);
                    }
                }
            }
        }

        /// <summary>
        /// Top-level entry point. It rewrites calculator notation into tokens the scanner knows,
        /// then parses with this Term as root, so this Term's variables decide how names are read.
        /// </summary>
        public void Parse(string indent, string eq)
        {
            if (APP.isValid(eq) == false)
                return;

            // HACK things that work in calculator that need help here
            eq = eq.Replace("\u03C0", "(pi)"); // the pi entity's character, kept apart from letters around it
            //////////////
            // inverse trig
            string the_val = "sin^-1";
            // The doubly bracketed form is replaced first. Replacing the inner form first would
            // leave the outer brackets behind, turning ((sin)^-1) into (sin^-1).
            eq = eq.Replace("((sin)^-1)", the_val);
            eq = eq.Replace("(sin)^-1", the_val);

            the_val = "cos^-1";
            eq = eq.Replace("((cos)^-1)", the_val);
            eq = eq.Replace("(cos)^-1", the_val);

            the_val = "tan^-1";
            eq = eq.Replace("((tan)^-1)", the_val);
            eq = eq.Replace("(tan)^-1", the_val);

            the_val = "cot^-1";
            eq = eq.Replace("((cot)^-1)", the_val);
            eq = eq.Replace("(cot)^-1", the_val);

            the_val = "csc^-1";
            eq = eq.Replace("((csc)^-1)", the_val);
            eq = eq.Replace("(csc)^-1", the_val);

            the_val = "sec^-1";
            eq = eq.Replace("((sec)^-1)", the_val);
            eq = eq.Replace("(sec)^-1", the_val);

            //////////////
            // inverse hyperbolic
            the_val = "sinh^-1";
            // The hyperbolic forms never contain a trig pattern ((sinh)^-1 has no (sin)^-1 in it),
            // so rewriting the trig forms first cannot damage them.
            eq = eq.Replace("((sinh)^-1)", the_val);
            eq = eq.Replace("(sinh)^-1", the_val);

            the_val = "cosh^-1";
            eq = eq.Replace("((cosh)^-1)", the_val);
            eq = eq.Replace("(cosh)^-1", the_val);

            the_val = "tanh^-1";
            eq = eq.Replace("((tanh)^-1)", the_val);
            eq = eq.Replace("(tanh)^-1", the_val);

            the_val = "coth^-1";
            eq = eq.Replace("((coth)^-1)", the_val);
            eq = eq.Replace("(coth)^-1", the_val);

            the_val = "csch^-1";
            eq = eq.Replace("((csch)^-1)", the_val);
            eq = eq.Replace("(csch)^-1", the_val);

            the_val = "sech^-1";
            eq = eq.Replace("((sech)^-1)", the_val);
            eq = eq.Replace("(sech)^-1", the_val);

            // Passing this Term as root makes every nested Term and element look names up in this
            // Term's table.
            Parse(indent, eq, this);
        }

        /// <summary>
        /// Clears the stack and the error flag so the same Term can be parsed again.
        /// </summary>
        public void Parse(string indent, string equation, EqElement root )
        {
            Stack.Clear();
            hadParseError = false;

            if (APP.isValid(equation) && equation.EndsWith("!"))
            {
                string percent = equation.TrimEnd('!');
                Parse(indent, percent, 0, root);
                double percent_val = eqVal_Result;
                MyDebug.DPrint_Output(Global.sprintf("{0} hadParseError {1}", indent, equation));

                hadParseError = true;
                APP.msg2 = "Factorial calculation coming soon!";

            }
            else
            {
                // Scans first, then groups. '^' runs are wrapped into sub-Terms, CombineTopDown
                // nests each power chain from the right, and '*'/'/' runs are wrapped last. Powers
                // are then evaluated first, products next and sums last. For 2*3^2 the stack
                // becomes [2,*,T(3^2)] and evaluates to 18.
                Parse(indent, equation, 0, root);

                // Grouping runs only on a clean scan. A failed scan is only logged, and the Term
                // then evaluates to NaN.
                if (!hadParseError)
                {
                    CombineTerms(new char[] { '^' });
                    CombineTopDown();
                    CombineTerms(new char[] { '*', '/' });
                }
                else
                {
                    MyDebug.DPrint_Output(Global.sprintf("{0} hadParseError {1}", indent, equation));
                }
            }
        }

        /// <summary>
        /// Removes a trailing sign operator that cannot be binary: one that follows another
        /// operator, as in 3*- before 2, or one that is the only element, as in a leading minus. It
        /// returns the operator so Add can mark the next value Signed. In 3-2 the operator follows
        /// a value, so it stays and works as subtraction.
        /// </summary>
        public EqElement PopSignOperator()
        {
            if (Stack.Count > 1)
            {
                int idxLast = Stack.Count - 1;
                Operator op = Stack[idxLast] as Operator;
                if (Stack[idxLast - 1] is Operator && op != null && op.IsSign)
                {
                    Stack.RemoveAt(idxLast);
                    return op;
                }
            }
            else if (Stack.Count == 1)
            {
                int idxLast = Stack.Count - 1;
                Operator op = Stack[idxLast] as Operator;
                if (op != null && op.IsSign)
                {
                    Stack.RemoveAt(idxLast);
                    return op;
                }
            }
            return null;
        }

        public EqElement LastElement
        {
            get
            {
                if (Stack.Count == 0)
                {
                    return null;
                }

                return Stack[Stack.Count - 1];
            }
        }
        /// <summary>
        /// Counts the run of operators at the end of the stack, stopping at the first element that
        /// is not an operator. [3,*,-] gives 2.
        /// </summary>
        public int OperatorCount
        {
            get
            {
                int count = 0;
                for (int idx = Stack.Count - 1; idx >= 0; idx--)
                {
                    Operator op = Stack[idx] as Operator;
                    if (op == null)
                        break;
                    count++;
                }
                return count;
            }
        }
       
        /// <summary>
        /// Every element enters a stack through this method, during both scanning and the grouping
        /// passes, so these rules apply in both. Each added item's Parent becomes this Term.
        /// </summary>
        public EqElement Add(EqElement item)
        {
            item.Parent = this;

            if (item is EquationValue)
            {
                // Implicit multiplication: two values in a row get a '*' between them, so 2x
                // becomes [2,*,x] and 2(3) becomes [2,*,T].
                if (LastElement is EquationValue)
                {
                    Stack.Add(new Operator('*'));
                }

                // A pending sign operator is folded into the value, so [3,*] followed by a sign
                // and 2 ends as [3,*,s2] rather than [3,*,-,2].
                EqElement popOp = PopSignOperator();
                if (popOp != null)
                {
                    (item as EquationValue).Signed = true;
                }

                Stack.Add(item);
                return item;
            }
            else if (item is Operator)
            {
                // Only an operator with CanStartTerm may open an empty term.
                if (((Operator)item).CanStartTerm == false && Stack.Count == 0)
                {
                    throw new ParseException(String.Empty, 0, "Term cannot start with operator");
                }
                else if (LastElement is Operator && !((Operator)item).IsSign)
                {
                    // A second operator in a row is allowed only if it is a sign. The next check
                    // limits the trailing run to two, so a third operator in a row throws.
                    throw new ParseException("", 0, "consecutive operators are not valid");
                }
                else if (OperatorCount >= 2)
                {
                    throw new ParseException("", 0, "consecutive operators are not valid");
                }


                Stack.Add(item);
                return item;
            }

            // An item that is neither a value nor an operator is not stored.
            return null;
        }

        /// <summary>
        /// Scans from index and adds one element per token, returning the index where scanning
        /// stopped. Bracketed text is parsed recursively on its inner substring, and the returned
        /// index lets the caller skip past it. Any exception, including a ParseException from Add
        /// or from a constructor, is caught here and only sets hadParseError.
        /// </summary>
        public int Parse(string indent, string equation, int index, EqElement root )
        {
            try
            {
                theEquation = equation;
                while(index < equation.Length)
                {
                    char character = equation[index];

                    if (Char.IsWhiteSpace(character))
                    {
                        index++;
                    }
                    else if (Operator.IsValidOperator(character))
                    {
                        // Operators are tested before numbers, and a number can only start at a
                        // digit or '.', so a minus before a digit always becomes an operator
                        // token. Add folds it in afterwards.
                        EqElement op = Add(new Operator(indent, equation, index));
                        index += op.Length;
                    }
                    else if (Number.IsValidDigit(equation, index))
                    {
                        EqElement val = Add(new Number(indent, equation, index));
                        index += val.Length;
                    }
                    else if (Constant.IsValidDigit(equation, index) && !Function.IsValidFunction(equation, index) && !root.VarExist(Term.MyExtractName(equation, index)))
                    {
                        // 'e' or 'pi' becomes a constant only when no function starts here and the
                        // root has no variable with the extracted name. With a variable named e
                        // set, e is read as that variable.
                        EqElement cont = Add(new Constant(indent, equation, index));
                        index += cont.Length;
                    }
                    else if (Function.IsValidFunction(equation, index))
                    {
                        Function func = new Function(indent, equation, index, root);
                        EqElement val = Add(func);
                        index += val.Length;
                    }
                    else if (Variable.IsValidDigit(equation, index, root))
                    {
                        // Reached by any other letter: either a name the root already knows, or a
                        // single letter taken as a variable.
                        EqElement varElem = Add(new Variable(indent, equation, index, root));
                        index += varElem.Length;
                    }
                    else
                    {
                        // index now points past the character just seen, and the bracket branch
                        // below relies on that.
                        index++;
                        if (Term.IsValidDigit(character))
                        {
                            // endch is the position of the matching closer. For 5*(x+7) the '(' is
                            // at 2, index becomes 3, endch is 6, the inner text is x+7, the nested
                            // parse returns 3 and index moves to 7, past the ')'.
                            int endch = Term.FindMatchingEnd(character, equation, index - 1);

                            // Empty brackets also fail this test, because their closer sits
                            // exactly at index.
                            if (endch > index)
                            {
                                // if we have 5*(x+7)...(xxx) then we have nested Term()
                                int termLen = endch - index;
                                string fff = equation.Substring(index, termLen); // (x+7)...(xxx)
                                // Add has set the nested Term's Parent before it scans, and the
                                // nested scan uses the same root for name lookups.
                                int rrr = (Add(new Term(fff, 0)) as Term).Parse(indent + "    ", fff, 0, root);
                                index += rrr + 1;// finished Term -- include one for the closing ')'
                                continue;
                            }
                            else
                            {
                                throw new ParseException(equation, index-1, "No matching end parantheses found");
                            }
                        }
                        else
                        {
                            // An unrecognised character is flagged and skipped, so scanning goes
                            // on while the whole Term will evaluate to NaN.
                            hadParseError = true;
                            continue;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                APP.DoNothing(ex);
                MyDebug.DPrint_Output(Global.sprintf("{0} hadParseError {1}", indent, equation));
                hadParseError = true;
            }
            return index;
        }
        /// <summary>
        /// Rewrites each value ^ value triple as a sub-Term, children first, walking from the right
        /// so chains nest to the right. [2,^,3,^,2] becomes [2,^,T(3^2)] and then [T(2^T)], which
        /// is 2^(3^2)=512.
        /// </summary>
        public void CombineTopDown()
        {
            char op1 = '^';
            foreach (EqElement eqe in Stack)
            {
                if (eqe is Term)
                {
                    (eqe as Term).CombineTopDown();
                }
            }

            // idx is decremented before it is used, so idx points at the left operand and idx+2 at
            // the right operand.
            int idx = Stack.Count - 1;
            while (idx > 0)
            {
                Operator op = Stack[idx] as Operator;
                idx--;
                if (op != null && op.Value == op1)
                {
                    EqElement v1 = Stack[idx + 0];
                    EqElement v2 = Stack[idx + 2];

                    Term eq = new Term();
                    eq.Parent = this;
                    eq.Add(v1);
                    eq.Add(op);
                    eq.Add(v2);
                    // A sign on the left operand moves to the new group. With a leading minus
                    // folded into the 2 of -2^2, the result is -(2^2) = -4 rather than 4.
                    if ((v1 as EquationValue).Signed)
                    {
                        (v1 as EquationValue).Signed = false;
                        eq.Signed = true;
                    }
                    // Removes the three elements that were just regrouped; eq.Stack.Count gives
                    // that span.
                    Stack.RemoveRange(idx, eq.Stack.Count);
                    Stack.Insert(idx, eq);
                }
            }
        }

        /// <summary>
        /// Groups each run of value, operator from the set, value and so on into one sub-Term,
        /// after handling children first. For [2,+,3,*,4,-,5] with '*' and '/', the run 3,*,4 is
        /// cut out and replaced, giving [2,+,T(3*4),-,5].
        /// </summary>
        public void CombineTerms(char[] operators)
        {
            foreach (EqElement eqe in Stack)
            {
                if (eqe is Term)
                {
                    (eqe as Term).CombineTerms(operators);
                }
            }


            // If every operator here is already in the set, the whole term is one such run, and
            // wrapping it would only add a level.
            if (NeedSubTerms(operators) == false)
                return;

            int currentIdx = 0;
            int termSize=0;

            while ((currentIdx = FindOperator(currentIdx, operators)) >= 0)
            {
                Term newTerm = new Term();
                newTerm.Parent = this;

                // FindOperator returns the operator's position, so stepping back one starts the
                // run on its left operand.
                currentIdx--; // we want to "backup" so we add a value (not a '*' operator in the term)
                termSize = currentIdx;  // save original start for later cutting the stack

                while (currentIdx < Stack.Count)
                {
                    EqElement eqe = Stack[currentIdx];

                    // eqe is read once per pass of the loop, so values and operators are taken in
                    // separate iterations.
                    if (eqe is EquationValue)
                    {
                        newTerm.Add(eqe);
                        currentIdx++;
                    }
                    if (eqe is Operator)
                    {
                        Operator op = eqe as Operator;
                        // An operator outside the set ends the run. The run is cut from the stack,
                        // the new Term takes its place, and the search resumes at the operator
                        // after it.
                        if (op != null && !operators.Contains(op.Value))
                        {
                            Stack.RemoveRange(termSize, newTerm.Stack.Count);
                            Stack.Insert(termSize, newTerm);
                            currentIdx = termSize + 1; // search on from the operator after the new term
                            break;
                        }
                        newTerm.Add(eqe);
                        currentIdx++;
                    }
                    // A run that reaches the end of the stack is the last one, so the method
                    // returns after replacing it.
                    if (currentIdx >= Stack.Count)
                    {
                        Stack.RemoveRange(termSize, newTerm.Stack.Count);
                        Stack.Insert(termSize, newTerm);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// True when at least one operator lies outside the given set.
        /// </summary>
        public bool NeedSubTerms(char[] operators)
        {
            for (int idx = 0; idx < Stack.Count; idx++)
            {
                Operator op = Stack[idx] as Operator;
                if (op != null && !operators.Contains(op.Value))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns the index of the first operator from the set at or after startIndex, or -1 if
        /// there is none.
        /// </summary>
        private int FindOperator(int startIndex, char[] operators)
        {
            for (int idx = startIndex; idx < Stack.Count; idx++)
            {
                Operator op = Stack[idx] as Operator;
                if (op != null && operators.Contains(op.Value))
                {
                    return idx;
                }
            }
            return -1;
        }


        /// <summary>
        /// Returns the index of the bracket that closes the one at beginCharindex, or -1 if there
        /// is none. Only nested brackets of the same kind are counted. For (a(b)c) from 0, the
        /// inner pair raises and then lowers the count, and 6 is returned.
        /// </summary>
        public static int FindMatchingEnd(char beginChar, string equation, int beginCharindex)
        {
            int index = beginCharindex;
            int extraMissingEnds = 0;
            char endChar = ')';

            if (beginChar == '[') { endChar = ']'; }

            while (index < equation.Length - 1)
            {
                index++;

                char c = equation[index];
                if (c == beginChar)
                {
                    extraMissingEnds++;
                }
                else if (c == endChar)
                {
                    if (extraMissingEnds == 0)
                    {
                        return index;
                    }
                    extraMissingEnds--;
                }
            }
            return -1;
        }


        /// <summary>
        /// Reads the name at index. The inverse-function tokens written by the top-level Parse are
        /// matched first, because ExtractName stops at '^' and would return only sin. Any other
        /// name is lower-cased. Returns an empty string when index is past the end.
        /// </summary>
        public static string MyExtractName(string equation, int index, bool allowDigits = true)
        {
            string result = "";
            if (index >= equation.Length)
            {
                return result;
            }
            string eq_substring = null;
            if (index == 0)
            {
                eq_substring = equation;
            }
            else
                eq_substring = equation.Remove(0, index);


            // for each special token check to see if it's there
            if (APP.isValid(result) == false)
            {
                string _s = "sin^-1";
                if (eq_substring.StartsWith(_s))
                {
                    result = _s;
                }
            }
            if (APP.isValid(result) == false)
            {
                string _s = "cos^-1";
                if (eq_substring.StartsWith(_s))
                {
                    result = _s;
                }
            }
            if (APP.isValid(result) == false)
            {
                string _s = "tan^-1";
                if (eq_substring.StartsWith(_s))
                {
                    result = _s;
                }
            }
            if (APP.isValid(result) == false)
            {
                string _s = "cot^-1";
                if (eq_substring.StartsWith(_s))
                {
                    result = _s;
                }
            }
            if (APP.isValid(result) == false)
            {
                string _s = "csc^-1";
                if (eq_substring.StartsWith(_s))
                {
                    result = _s;
                }
            }
            if (APP.isValid(result) == false)
            {
                string _s = "sec^-1";
                if (eq_substring.StartsWith(_s))
                {
                    result = _s;
                }
            }
            if (APP.isValid(result) == false)
            {
                string _s = "sinh^-1";
                if (eq_substring.StartsWith(_s))
                {
                    result = _s;
                }
            }
            if (APP.isValid(result) == false)
            {
                string _s = "cosh^-1";
                if (eq_substring.StartsWith(_s))
                {
                    result = _s;
                }
            }
            if (APP.isValid(result) == false)
            {
                string _s = "tanh^-1";
                if (eq_substring.StartsWith(_s))
                {
                    result = _s;
                }
            }
            if (APP.isValid(result) == false)
            {
                string _s = "coth^-1";
                if (eq_substring.StartsWith(_s))
                {
                    result = _s;
                }
            }
            if (APP.isValid(result) == false)
            {
                string _s = "csch^-1";
                if (eq_substring.StartsWith(_s))
                {
                    result = _s;
                }
            }
            if (APP.isValid(result) == false)
            {
                string _s = "sech^-1";
                if (eq_substring.StartsWith(_s))
                {
                    result = _s;
                }
            }
            if (APP.isValid(result) == false)
            {
                result = ExtractName(equation, index, allowDigits).ToLower();
            }
            return result;
        }

        static bool isValidFunc(string equation, string _s0, string _s1, string _s2)
        {
            if (APP.isValid(equation))
            {
                if (equation.StartsWith(_s0) ||
                    equation.StartsWith(_s1) ||
                    equation.StartsWith(_s2))

                {
                    return true;
                }
            }
            return false;
        }

        public static string ExtractName(string equation, int index)
        {
            return Term.ExtractName(equation, index, true);
        }

        /// <summary>
        /// Collects letters, and also digits once at least one letter has been read if allowDigits
        /// is set. x2+1 gives x2, 2x gives an empty string, and with allowDigits false pi2 gives
        /// pi.
        /// </summary>
        public static string ExtractName(string equation, int index, bool allowDigits)
        {
            StringBuilder sb = new StringBuilder();
            for (; index < equation.Length; index++)
            {
                char c = equation[index];
                if (Char.IsLetter(c))
                {
                    sb.Append(c);
                }
                else if (allowDigits && Char.IsDigit(c) && sb.Length > 0)
                {
                    sb.Append(c);
                }
                else
                {
                    break;
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// A numeric literal whose value is fixed when it is constructed.
    /// </summary>
    public class Number : EquationValue
    {
        /// <summary>
        /// Reads the longest literal at index: digits, '.', ',' and at most one e or E, with '+' or
        /// '-' kept only right after the e. 1.5e-3*2 gives 1.5e-3, and 2-3 gives 2, leaving the
        /// minus to be read as an operator. An e that ends the text or is followed by a letter is
        /// left out, so 2e gives 2 and the e is then read as the constant.
        /// </summary>
        private static string GetNumber(string equation, int index)
        {
            StringBuilder sb = new StringBuilder();
            char[] validCharacters = { ',', '.', 'e', 'E', '-', '+', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

            bool hasE = false;
            while (index < equation.Length)
            {
                char c = equation[index++];

                if (c >= '0' && c <= '9')
                {
                    sb.Append(c);
                }
                else if (validCharacters.Contains(c))
                {
                    if (c == 'e' || c == 'E')
                    {
                        if (hasE)
                            break;

                        hasE = true;
                        if (index >= equation.Length)
                            break;

                        char nextChar = equation[index];

                        if (!validCharacters.Contains(nextChar))
                            break;
                    }
                    if (sb.Length > 0)
                    {
                        char lastChar = Char.ToLower(sb[sb.Length - 1]);
                        // && binds tighter than ||, so this breaks on a sign that does not
                        // directly follow an e. lastChar is lower-cased so that E counts as well.
                        if (c == '-' && lastChar != 'e' || c == '+' && lastChar != 'e')
                            break;
                    }

                    sb.Append(c);
                }
                else
                {
                    break;
                }
            }
            return sb.ToString();
        }


        /// <summary>
        /// A literal starts only at a digit or '.', so a sign is never part of it.
        /// </summary>
        public static new bool IsValidDigit(string equation, int index)
        {
            char ch = equation[index];
            if (ch >= '0' && ch <= '9' || ch == '.')
            {
                return GetNumber(equation, index).Length > 0;
            }
            return false;
        }

        public override bool IsValid(string equation, int index)
        {
            return Number.IsValidDigit(equation, index);
        }



        public Number(string indent, string src, int start)
        {
            string num_string = Number.GetNumber(src, start);

            if (num_string.Length > 0)
            {
                m_sb.Append(num_string);
            }

            string number = m_sb.ToString();

            // The invariant culture's decimal separator is '.', so a comma typed as the decimal
            // mark reads the same on any machine: 1,5 becomes 1.5.
            string _s__NumberDecimalSeparator = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
            
            number = number.Replace(",", _s__NumberDecimalSeparator);

               
            double val;
			        
        	// Float allows a decimal point and an exponent. Text with two separators, such as
        	// 1.5.3, fails to parse and throws.
        	if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
			{
                throw new ParseException(src, start, "Unable to convert to double");
            }

            eqVal_Result = val;
        }
    }

    /// <summary>
    /// A named value looked up through Root on every read, so changing a variable's value needs no
    /// new parse.
    /// </summary>
    public class Variable : EquationValue
    {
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
        /// Term.GetVar returns NaN for a name that was never set, and that NaN then carries through
        /// the fold. The sign is applied after the lookup.
        /// </summary>
        public override double eqVal_Result
        {
            get
            {
                try
                {
                    double result = Root.GetVar( m_sb.ToString());
                    if (Double.IsNaN(result) && EqParser.Debug_NaN)
                        MyDebug.DPrint(Global.sprintf("Variable returns Nan"));
                    if (Signed)
                        return -result;
                    return result;
                }
                catch (Exception ex)
                {
                    MyDebug.DPrint(Global.sprintf("Message: {0} ", ex.Message));
                    if (EqParser.Debug_NaN)
                        MyDebug.DPrint(Global.sprintf("Variable returns Nan"));
                }
                if (EqParser.Debug_NaN)
                    MyDebug.DPrint(Global.sprintf("Variable returns Nan"));
                return Double.NaN;
            }
        }
        /// <summary>
        /// Prefers a whole name the root already knows, lower-cased. Otherwise only the single
        /// ASCII letter at index is taken. With ans set, ans is one variable; without it only a is
        /// taken here, and the scanner reads the following letters as further tokens.
        /// </summary>
        private static string GetVarName(string equation, int index, EqElement root)
        {
            string name = Term.MyExtractName(equation, index).ToLower();

            if (root != null && root.VarExist(name))
            {
                return name;
            }

            char ch = equation[index];
            if (ch >= 'a' && ch <= 'z')
            {
                return ch + "";
            }
            else if (ch >= 'A' && ch <= 'Z')
            {
                return ch + "";
            }
            return "";
        }


        public static bool IsValidDigit(string equation, int index, EqElement root)
        {
            return GetVarName(equation, index, root).Length > 0;
        }

        /// <summary>
        /// Without a root, only single ASCII letters qualify.
        /// </summary>
        public override bool IsValid(string equation, int index)
        {
            return IsValid(equation, index, null);
        }
        public bool IsValid(string equation, int index, EqElement root)
        {
            return Variable.GetVarName(equation, index,root).Length > 0;
        }

        public Variable(string indent, string src, int start, EqElement root)
        {
            string n = GetVarName(src, start, root);

            if (n.Length > 0)
            {
                m_sb.Append(n);
            }
        }
    }

    /// <summary>
    /// Either e or pi, with its value set at construction from Math.E or Math.PI.
    /// </summary>
    public class Constant : EquationValue
    {
        /// <summary>
        /// Needs at least two characters from index, and the letters-only name there must be
        /// exactly pi. So pix is not pi, but pi2 is.
        /// </summary>
        private static bool IsPI(string equation, int index)
        {
            if (equation.Length > (index + 1))
            {
                string var = Term.MyExtractName(equation, index, false).ToLower();
                if (var == "pi")
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsE(string equation, int index)
        {
            // Any lower-case e counts, whatever follows it. The scanner's function and variable
            // checks decide whether it is used as the constant.
            char character = equation[index];
            return (character == 'e');
        }

        public static bool IsValidDigit(string equation, int index)
        {
            if (IsE(equation, index))
            {
                return true;
            }
            if (IsPI(equation, index))
            {
                return true;
            }
            return false;
        }

        public override bool IsValid(string equation, int index)
        {
            return Constant.IsValidDigit(equation, index);
        }

        public Constant(string indent, string src, int start)
        {
            // The two tests cannot both hold at one index, since one needs 'e' and the other 'p'
            // or 'P'.
            if (IsE(src, start))
            {
                m_sb.Append("e");
                eqVal_Result = Math.E;
            }

            if (IsPI(src, start))
            {
                m_sb.Append("pi");
                eqVal_Result = Math.PI;
            }
        }
    }

    /// <summary>
    /// The circular functions take degrees and their inverses return degrees. The hyperbolic
    /// functions and their inverses work on plain numbers.
    /// </summary>
    public static class MyTrig
    {
        // trig functions
        public static double Sin(double degree)
        {
            // Sin(30) converts 30 to pi/6 radians and gives 0.5, within rounding.
            return (MathNet.Numerics.Trig.Sin(MathNet.Numerics.Trig.DegreeToRadian(degree)));
        }
        public static double Cos(double degree)
        {
            return (MathNet.Numerics.Trig.Cos(MathNet.Numerics.Trig.DegreeToRadian(degree)));
        }
        public static double Tan(double degree)
        {
            // 90 degrees has no exact radian form in a double, so Tan(90) returns a very large
            // value rather than infinity.
            return (MathNet.Numerics.Trig.Tan(MathNet.Numerics.Trig.DegreeToRadian(degree)));
        }
        public static double Cot(double degree)
        {
            return (MathNet.Numerics.Trig.Cot(MathNet.Numerics.Trig.DegreeToRadian(degree)));
        }
        public static double Csc(double degree)
        {
            return (MathNet.Numerics.Trig.Csc(MathNet.Numerics.Trig.DegreeToRadian(degree)));
        }
        public static double Sec(double degree)
        {
            return (MathNet.Numerics.Trig.Sec(MathNet.Numerics.Trig.DegreeToRadian(degree)));
        }

        // hyperbolic functions take a plain number, not degrees
        public static double Sinh(double x)
        {
            return (MathNet.Numerics.Trig.Sinh(x));
        }
        public static double Cosh(double x)
        {
            return (MathNet.Numerics.Trig.Cosh(x));
        }
        public static double Tanh(double x)
        {
            return (MathNet.Numerics.Trig.Tanh(x));
        }
        public static double Coth(double x)
        {
            return (MathNet.Numerics.Trig.Coth(x));
        }
        public static double Csch(double x)
        {
            return (MathNet.Numerics.Trig.Csch(x));
        }
        public static double Sech(double x)
        {
            return (MathNet.Numerics.Trig.Sech(x));
        }

        public static BigInteger Factorial(BigInteger i)
        {
            return MathNet.Numerics.SpecialFunctions.Factorial( i);
        }

        // inverse trig functions, results in degrees
        public static double Asin(double x)
        {
            // Asin(0.5) gives 30. Inputs outside -1..1 have no real angle and give NaN.
            return (MathNet.Numerics.Trig.RadianToDegree(MathNet.Numerics.Trig.Asin(x)));
        }
        public static double Acos(double x)
        {
            return (MathNet.Numerics.Trig.RadianToDegree(MathNet.Numerics.Trig.Acos(x)));
        }
        public static double Atan(double x)
        {
            return (MathNet.Numerics.Trig.RadianToDegree(MathNet.Numerics.Trig.Atan(x)));
        }
        public static double Acot(double x)
        {
            return (MathNet.Numerics.Trig.RadianToDegree(MathNet.Numerics.Trig.Acot(x)));
        }
        public static double Acsc(double x)
        {
            return (MathNet.Numerics.Trig.RadianToDegree(MathNet.Numerics.Trig.Acsc(x)));
        }
        public static double Asec(double x)
        {
            return (MathNet.Numerics.Trig.RadianToDegree(MathNet.Numerics.Trig.Asec(x)));
        }

        // inverse hyperbolic functions
        public static double Asinh(double x)
        {
            return (MathNet.Numerics.Trig.Asinh(x));
        }
        public static double Acosh(double x)
        {
            // No degree conversion is applied to these results, and x below 1 has no real result
            // here.
            return (MathNet.Numerics.Trig.Acosh(x));
        }
        public static double Atanh(double x)
        {
            return (MathNet.Numerics.Trig.Atanh(x));
        }
        public static double Acoth(double x)
        {
            return (MathNet.Numerics.Trig.Acoth(x));
        }
        public static double Acsch(double x)
        {
            return (MathNet.Numerics.Trig.Acsch(x));
        }
        public static double Asech(double x)
        {
            return (MathNet.Numerics.Trig.Asech(x));
        }
    }
}
