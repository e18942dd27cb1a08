using System;

namespace EqE_App
{
    /// <summary>
    /// A binary operator of the equation: + - * / ^. The MathML forms (minus sign, times, dots,
    /// invisible times, divide and division slash) are read as their plain character. Only '-'
    /// can start a term or follow another operator, as a sign.
    /// </summary>
    public class Operator : EqElement
    {
        /// <summary>
        /// Fraction kind carried from the right operand to the result.
        /// </summary>
        public enum eFrac { eNone }

        public char Value { get; private set; }
        public eFrac frac { get; private set; }

        static char Plain(char ch)
        {
            switch (ch)
            {
                case '+': case '-': case '*': case '/': case '^': return ch;
                case '\u2212': return '-';
                case '\u00D7': case '\u00B7': case '\u22C5': case '\u2062': return '*';
                case '\u00F7': case '\u2215': return '/';
            }
            return '\0';
        }

        public static bool IsValidOperator(char ch)
        {
            return Plain(ch) != '\0';
        }

        public Operator(char ch)
        {
            Value = Plain(ch);
        }

        public Operator(string indent, string src, int start) : this(src[start])
        {
            if (Value == '\0')
            {
                throw new ParseException(src, start, "Not an operator");
            }
        }

        public bool IsSign
        {
            get { return Value == '-'; }
        }

        public bool CanStartTerm
        {
            get { return IsSign; }
        }

        public override int Length
        {
            get { return 1; }
        }

        public double Perform(double val1, double val2, eFrac val2_frac)
        {
            frac = val2_frac;
            switch (Value)
            {
                case '+': return val1 + val2;
                case '-': return val1 - val2;
                case '*': return val1 * val2;
                case '/': return val1 / val2;
                case '^': return Math.Pow(val1, val2);
            }
            return double.NaN;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
