using System.Text;

namespace EqE_App
{
    /// <summary>
    /// A piece of an equation that has a value: Number, Constant, Variable, Function or a nested
    /// Term. m_sb holds the text it was parsed from; Signed negates the value.
    /// </summary>
    public abstract class EquationValue : EqElement
    {
        protected StringBuilder m_sb = new StringBuilder();
        protected bool m_signed;
        double m_value;

        public virtual bool Signed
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
        /// The stored value with the sign applied; Term, Variable and Function compute theirs.
        /// </summary>
        public virtual double eqVal_Result
        {
            get
            {
                return Signed ? -m_value : m_value;
            }
            set
            {
                m_value = value;
            }
        }

        public override int Length
        {
            get { return m_sb.Length; }
        }

        public abstract bool IsValid(string equation, int index);

        public override string ToString()
        {
            return m_sb.ToString();
        }
    }
}
