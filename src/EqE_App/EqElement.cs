using DebugStuff;

namespace EqE_App
{
    /// <summary>
    /// One piece of a parsed equation: a value (EquationValue) or an Operator. Parent links each
    /// piece to the Term holding it, up to the root Term that keeps the variables.
    /// </summary>
    public abstract class EqElement
    {
        public EqElement Parent { get; set; }

        /// <summary>
        /// The outermost Term; its variables serve every piece below it.
        /// </summary>
        public Term Root
        {
            get
            {
                EqElement eqe = this;
                while (eqe.Parent != null)
                {
                    eqe = eqe.Parent;
                }
                return eqe as Term;
            }
        }

        /// <summary>
        /// Characters of the equation text this piece took.
        /// </summary>
        public abstract int Length { get; }

        public virtual string namedPtr
        {
            get
            {
                return Global.sprintf("{0}__{1}", GetType().Name, ToString());
            }
        }

        public virtual bool VarExist(string name)
        {
            return false;
        }

        public virtual void Dump(string indent)
        {
            if (APP.Debug_Equation)
                MyDebug.DPrint_Output(Global.sprintf("{0} {1}", indent, namedPtr));
        }
    }
}
