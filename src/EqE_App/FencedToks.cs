/*
 * Models a group of expression tokens: a parenthesised or negated group, a wrapper around one
 * token, or a fraction holding exactly two children, kept as an ordered linked list of child
 * tokens that may themselves be groups. Most members walk the direct children and recurse into any
 * child that is a FencedToks. The flags isImpliedPlus, isInvisibleTimes, isFenced,
 * isFencedNegative and isFraction decide how a group prints as text (ToString_long) and as MathML
 * (getXml_ftok). sort_tokenList reorders children within each term, and combine_MyTokens builds on
 * it by calling combine_FencedToks on neighbouring groups, which moves leading plain tokens from
 * one group into the other. extractComponents splits a group into an integer coefficient, a stack
 * of variables and the leftover tokens, first peeling single-child wrappers and treating a
 * fraction as a numerator and a denominator.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using static DebugStuff.MyDebug;
using static DebugStuff.Global;
using DebugStuff;
using static EqE_App.ML;
using EqE_App;

namespace EqE_App
{
    public class FencedToks : MyToken
    {
        ///////////////////////////////////////////////////////////////////////////////////////
        ///
        MyLinkedList<MyToken> ___tokenList;
        /// <summary>
        /// Backing store for pendingRemoveTerm, whose setter also logs each change.
        /// </summary>
        bool ___pendingRemoveTerm;
        /// <summary>
        /// When set, the group prints as Frac(a,b) and as MathML mfrac, Add asserts once two
        /// children are present, and isFunction reports true, so sort_tokenList, combine_FencedToks
        /// and combine_MyTokens leave the group unchanged.
        /// </summary>
        public bool isFraction;

        ///////////////////////////////////////////////////////////////////////////////////////
        ///
        public FencedToks(string indent, MyToken tok, MyLinkedList<MyToken> list = null)
        {
            isFencedToks = true;
            // Every group gets its own fresh child list, named after the group's namedPtr, so two
            // groups never share a list.
            setTokenList(indent, new MyLinkedList<MyToken>(namedPtr));
            isWrapper = true;
            // The wrapped token becomes the only child; a null tok trips Add's assert and leaves
            // the list empty.
            Add(indent, tok);
            // With a list given, the group records it as tok_listImOn and appends itself to the
            // end of it, after its child is already in place.
            if (list != null)
            {
                tok_listImOn = list;
                list.Add(this);
            }
        }
        /////////////////
        public FencedToks(string indent, MyLinkedList<MyToken> list = null, bool debug_this = false)
        {
            isFencedToks = true;
            // Unlike the wrapping constructor, this one starts with no children and does not set
            // isWrapper; CloneMe builds its copies with it and then fills them through Add.
            setTokenList(indent, new MyLinkedList<MyToken>(namedPtr));
            if (list != null)
            {
                tok_listImOn = list;
                list.Add(this);
            }
        }
        /// <summary>
        /// Read-only view; the list itself is only replaced through the setTokenList overloads.
        /// </summary>
        public MyLinkedList<MyToken> tokenList { get { return ___tokenList; } }
        public void setTokenList(string indent, MyLinkedList<MyToken> list)
        {
            ___tokenList = list;
        }

        public void setTokenList(string indent, MyLinkedList<FencedToks> list)
        {
            // A null FencedToks list becomes a null child list, because castListToMyToks returns
            // null for null input.
            ___tokenList = castListToMyToks(indent, list);
        }
        /// <summary>
        /// Returns null for a null list; otherwise a new list with the same name in which existing
        /// groups are reused as they are and every other token is wrapped in a new single-child
        /// wrapper group.
        /// </summary>
        public static MyLinkedList<FencedToks> convertListToFencedToks(string indent, MyLinkedList<MyToken> tList, bool debug_this = false)
        {
            MyLinkedList<FencedToks> fList = null;
            if (tList != null)
            {
                fList = new MyLinkedList<FencedToks>(tList.namedPtr);
                // Enumerates a ToArray snapshot, so the source list is read but never changed.
                foreach (MyToken tok in tList.ToArray())
                {
                    if (tok is FencedToks ftok)
                    {
                        fList.Add(ftok);
                    }
                    else
                    {
                        // Built without a list, so the new wrapper is not appended anywhere by its
                        // constructor and sits only in fList.
                        FencedToks new_ftok = new FencedToks(indent, tok);
                        new_ftok.isWrapper = true;
                        fList.Add(new_ftok);
                    }
                }
            }
            return fList;
        }
        /// <summary>
        /// Reverse of convertListToFencedToks: it puts the same group objects into a MyToken-typed
        /// list and returns null for a null input.
        /// </summary>
        public static MyLinkedList<MyToken> castListToMyToks(string indent, MyLinkedList<FencedToks> fList, bool debug_this = false)
        {
            DPrint($"{indent} {fList?.namedPtr}    ");
            MyLinkedList<MyToken> tList = null;
            if (fList != null)
            {
                // Every "_List" in the source name is removed, so a list named "terms_List" gives
                // one named "terms".
                tList = new MyLinkedList<MyToken>(fList.namedPtr.Replace("_List",""));
                foreach (FencedToks ftok in fList.ToArray())
                {
                    tList.Add(ftok);
                }
            }
            return tList;
        }
        /// <summary>
        /// Appends one child to the end of the list and returns "token__". A null tok is asserted
        /// and returns "" with nothing added. The caller attributes feed only the debug trace.
        /// </summary>
        public string Add(string indent, MyToken tok, bool debug_this = true,
               [System.Runtime.CompilerServices.CallerMemberName] string mn = "",
               [System.Runtime.CompilerServices.CallerFilePath] string src = "",
               [System.Runtime.CompilerServices.CallerLineNumber] int ln = 0)
        {
            if (tok == null)
            {
                DoAssert(tok != null, $"Must have valid tok here");
                return "";
            }

            DPrint_whereFrom($"{indent}{namedPtr} FFFF--<<<< {tok?.namedPtr}               {tok?.ToString_long()}", false, mn, src, ln);
            // For example, adding a third child to a fraction that already holds a and b trips
            // this assert.
            if (isFraction && tokenList.Count >= 2)
            {
                DoAssert(false, "Fraction can only have 2 args");
            }
            tokenList.Add(tok);

            return "token__";
        }
        /// <summary>
        /// Deep copy: flags are copied onto a fresh empty group, and each child is cloned, nested
        /// groups recursively through their own CloneMe, before it is added in the same order.
        /// </summary>
        public FencedToks CloneMe(string indent)
        {
            DPrint($"{indent}{namedPtr} {ToString_long()}           ");
            MyBase.Dump_MyToken_raw($"{indent}", this);

            FencedToks clonedToks = new FencedToks(indent);

            clonedToks.setisInvisibleTimes(indent, isInvisibleTimes);
            clonedToks.setisImpliedPlus(indent, isImpliedPlus);

            clonedToks.isFenced = isFenced;
            clonedToks.setisFencedNegative(indent, isFencedNegative);
            // isFraction is set before any child is added, so Add's two-child check applies to the
            // clone as well; the second child arrives while Count is 1, so a well-formed fraction
            // copies without tripping it.
            clonedToks.isFraction = isFraction;

            foreach (MyToken t in tokenList)
            {
                MyToken tok = t;
                // Nested groups are tested for first so their own CloneMe runs rather than the one
                // reached through a MyToken reference.
                if (t is FencedToks nested_ftok)
                {
                    tok = nested_ftok.CloneMe(indent);
                }
                else
                {
                    tok = t.CloneMe(indent);
                }
                clonedToks.Add(indent, tok);
            }
            return clonedToks;
        }
        /// <summary>
        /// Debug dump of this group, its flags and its base token data, then of every child,
        /// recursing into nested groups.
        /// </summary>
        public void Dump(string indent,
                        [System.Runtime.CompilerServices.CallerMemberName] string n = "",
                        [System.Runtime.CompilerServices.CallerFilePath] string f = "",
                        [System.Runtime.CompilerServices.CallerLineNumber] int l = 0)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Flag letters in a fixed order: "+" implied plus, "*" invisible times, "Fr" fraction,
            // "Fe" fenced, "Fn" fenced negative; a fenced, negated group shows "FeFn".
            if (isImpliedPlus) { sb.Append("+"); };
            if (isInvisibleTimes) { sb.Append("*"); };
            if (isFraction) { sb.Append("Fr"); };
            if (isFenced) { sb.Append("Fe"); };
            if (isFencedNegative) { sb.Append("Fn"); };
            // Each level appends its own name to the indent, so a nested dump is prefixed with the
            // names of all its enclosing groups.
            indent += namedPtr;

            // The text form is made easier to read by turning "[Plus]" and "+" into " + " and
            // "[Neg]" into "-".
            string str = DPrint($"{indent} eq_text_new:    {this.ToString_long()?.Replace("[Plus]", " + ")?.Replace("[Neg]", "-")?.Replace("+", " + ")}");
            DPrint($"{indent}  '{sb.ToString()}'       {str}   ========================================================= ", false, n, f, l);

            base.Dump(indent);

            foreach (MyToken t in tokenList)
            {
                if (t is FencedToks nested_ftok)
                {
                    nested_ftok.Dump(indent);
                }
                else
                {
                    t.Dump(indent);
                }
            }
        }
        /// <summary>
        /// Hides the inherited member with new rather than overriding it, so a call made through a
        /// MyToken-typed reference does not reach this method. It returns "+" for implied plus,
        /// else "*" for invisible times, else "".
        /// </summary>
        public new string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (isImpliedPlus)
            {
                sb.Append("+");
            }
            else if (this.isInvisibleTimes)
            {
                sb.Append("*");
            }
            return sb.ToString();
        }
        /// <summary>
        /// Same result as ToString(): the operator that joins this group to the one before it, with
        /// implied plus taking priority over invisible times.
        /// </summary>
        public string myOperator()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (isImpliedPlus)
            {
                sb.Append("+");
            }
            else if (this.isInvisibleTimes)
            {
                sb.Append("*");
            }
            return sb.ToString();
        }
        /// <summary>
        /// Text form used in traces. For a fenced group with implied plus whose children print as a
        /// and b, the result is "+(ab)"; for a negated, unfenced, non-wrapper group it is "(-ab)".
        /// Like ToString, it is declared with new.
        /// </summary>
        public new string ToString_long()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // A group whose child list fails isValid(1) prints as an empty string, with no flags
            // or parentheses.
            if (!tokenList.isValid(1))
            {
                return sb.ToString();
            }

            if (isImpliedPlus)
            {
                sb.Append("+");
            }
            if (isFenced)
            {
                sb.Append("(");
            }
            // A fraction prints as Frac(first,second). When this group is a wrapper, any child
            // that is itself a group gets extra parentheses, giving for example Frac((A),(B)).
            if (isFraction)
            {
                sb.Append("Frac");
                sb.Append("(");

                int idx = 0;
                // Children are printed through MyToken-typed references, so a nested group is
                // printed by the inherited ToString_long rather than by this method.
                foreach (MyToken t in tokenList.ToArray())
                {
                    bool wrap_object_ourSelf = false;
                    if (t is FencedToks ftok && isWrapper)
                    {
                        wrap_object_ourSelf = true;
                    }
                    // The post-increment puts a comma before every child except the first.
                    if (idx++ > 0)
                    {
                        sb.AppendFormat(",");
                    }
                    if (wrap_object_ourSelf)
                    {
                        sb.AppendFormat("(");
                    }
                    sb.AppendFormat("{0}", t.ToString_long());
                    if (wrap_object_ourSelf)
                    {
                        sb.AppendFormat(")");
                    }
                }
                sb.AppendFormat(")");
            }
            else
            {
                // A wrapper pads its content with "( " and " )". A negated group adds "(-" and ")"
                // inside that, so a negated wrapper around a child printing as x shows "( (-x) )".
                if (isWrapper)
                {
                    sb.AppendFormat("( ");
                }
                if (isFencedNegative)
                {
                    sb.AppendFormat("(");
                    sb.AppendFormat("-");
                }
                foreach (MyToken t in tokenList.ToArray())
                {
                    sb.AppendFormat("{0}", t.ToString_long());
                }
                if (isFencedNegative)
                {
                    sb.AppendFormat(")");
                }
                if (isWrapper)
                {
                    sb.AppendFormat(" )");
                }
            }
            // The outer fence closes last, after any fraction or wrapper text, matching the "("
            // written near the top.
            if (isFenced)
            {
                sb.Append(")");
            }
            return sb.ToString();
        }
        public bool pendingRemoveTerm
        {
            get { return ___pendingRemoveTerm; }
            // Every assignment is logged with its caller location, even when the value does not
            // change.
            set { ___pendingRemoveTerm = value; DPrint_whereFrom($"setting pendingRemoveTerm: {this.namedPtr}  {value} "); }
        }
        /// <summary>
        /// Removes one child from this group's list. A null token is ignored, and only the trace
        /// line runs.
        /// </summary>
        public void Remove(string indent, MyToken token, bool debug_this = true,
                        [System.Runtime.CompilerServices.CallerMemberName] string memberName = "",
                        [System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "",
                        [System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0)
        {
            if (token != null)
            {
                tokenList.Remove(token);
            }
            if (debug_this) DPrint($"{indent}{namedPtr} remove {token?.namedPtr}", false, memberName, sourceFilePath, sourceLineNumber);
        }
        /// <summary>
        /// Empties the child list. The group object itself stays on whatever list holds it.
        /// </summary>
        public void Clear(string indent, bool debug_this = true,
                        [System.Runtime.CompilerServices.CallerMemberName] string memberName = "",
                        [System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "",
                        [System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0)
        {
            tokenList.Clear(indent);
            if (debug_this) DPrint($"{indent}{namedPtr} clear", false, memberName, sourceFilePath, sourceLineNumber);
        }
        public int Count { get { return tokenList.Count; } }
        public MyToken First
        {
            get
            {
                return tokenList.First();
            }
        }
        public MyToken Last
        {
            get
            {
                return tokenList.Last();
            }
        }
        /// <summary>
        /// True as soon as any direct child reports combinedInsert. An empty group gives false.
        /// </summary>
        public bool combinedInsert
        {
            get
            {
                foreach (MyToken token in tokenList.ToArray())
                {
                    if (token.combinedInsert)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// True when any direct child reports hasNumber; deeper levels count only as far as each
        /// child's own hasNumber reaches.
        /// </summary>
        public bool hasNumber
        {
            get
            {
                foreach (MyToken token in tokenList.ToArray())
                {
                    if (token.hasNumber)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Keeps the last number seen among the direct children. Any negative sign token makes the
        /// whole result negative, wherever that sign sits, as does the group's own minus
        /// (isFencedNegative). A result of 0 is returned as 1, so a group with no number acts as a
        /// coefficient of 1.
        /// </summary>
        public int myNumber
        {
            get
            {
                int num = 0;
                int sign = 1;
                foreach (MyToken token in tokenList.ToArray())
                {
                    if (token.isSign && token.isNegative)
                    {
                        sign = -1;
                    }
                    if (token.myNumber(out _, out _, out _, out int num2))
                    {
                        num = num2;
                    }
                }
                // Children [-, 3, x], where the first is a negative sign, give num 3 and sign -1,
                // so -3; if the group is also fenced negative the two minuses cancel to 3. A group
                // with no number gives 1, or -1 when fenced negative.
                int numx = num * sign * (isFencedNegative ? -1 : 1);
                return (numx != 0) ? numx : (isFencedNegative ? -1 : 1);
            }
        }
        /// <summary>
        /// True when no child reports a number and the group holds no variable (a bare x is no
        /// constant). Otherwise the constant flag of the last child that has a number wins, not an
        /// AND across all of them.
        /// </summary>
        public bool isConstant
        {
            get
            {
                // Starting value for when no child reports a number: [x] gives false because of
                // the variable. [2, x] gives whatever constant flag the 2 reports, despite the
                // variable.
                bool isConstant = !hasVariable;
                foreach (MyToken token in tokenList.ToArray())
                {
                    if (token.myNumber(out _, out float _, out bool isConst, out _))
                    {
                        isConstant = isConst;
                    }
                }
                return isConstant;
            }
        }
        /// <summary>
        /// True when any direct child reports hasVariable. An empty group gives false.
        /// </summary>
        public bool hasVariable
        {
            get
            {
                foreach (MyToken token in tokenList.ToArray())
                {
                    if (token.hasVariable)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Gathers the variable of every child that has one into one new unnamed MyToken, in child
        /// order; returns null when no child has a variable.
        /// </summary>
        public MyToken myVariable
        {
            get
            {
                MyToken varTok = null;
                foreach (MyToken token in tokenList.ToArray())
                {
                    if (token.hasVariable)
                    {
                        if (varTok == null)
                        {
                            varTok = new MyToken("", false);
                        }
                        varTok.Add("", token.myVariable, false);
                    }
                }
                return varTok;
            }
        }
        /// <summary>
        /// Needs at least two children. It returns true at the first child that is a group marked
        /// implied plus or a plain plus or minus operator, so a one-child group is never reported
        /// as having an addition.
        /// </summary>
        public bool hasAdditionOp(string indent = "")
        {
            bool addition_op = false;
            if (tokenList.Count >= 2)
            {
                foreach (MyToken tok in tokenList.ToArray())
                {
                    if (tok is FencedToks ftok)
                    {
                        if (ftok.isImpliedPlus) { return true; }
                    }
                    else if (tok.isOp_Plus || tok.isOp_Minus)
                    {
                        return true;
                    }
                }

            }
            return addition_op;
        }

        ///////////////////////////////////////////////////////////////////////////////////////
        ///
        get_set<bool> ___isFencedNegative_field;
        /// <summary>
        /// The get_set holder is created on first access, so reading isFencedNegative on a fresh
        /// group gives the holder's default instead of failing on null.
        /// </summary>
        get_set<bool> ___isFencedNegative { get { if (this.___isFencedNegative_field == null) { this.___isFencedNegative_field = new get_set<bool>(); } return this.___isFencedNegative_field; } }
        public bool isFencedNegative { get { return this.___isFencedNegative.get; } }
        /// <summary>
        /// Goes through set_w_this with this group passed along; the returned bool comes straight
        /// from the holder.
        /// </summary>
        public bool setisFencedNegative(string indent, bool t) { return ___isFencedNegative.set_w_this(indent, t, this); }
		/// <summary>
		/// Same value as isFraction. Sorting, combining and MathML output check this name to treat
		/// a fraction's two arguments as fixed.
		/// </summary>
		public bool isFunction { get{ return this.isFraction; } }

        ///////////////////////////////////////////////////////////////////////////////////////
        ///

        public void RemoveFence(string indent, bool debug_this = true)
        {
            // Acts only when isNonZero(2) holds and the first child is a left brace and the last a
            // right brace. Each brace token is asked to remove itself, the last before the first.
            if (this.tokenList.isNonZero(2))
            {
                MyToken lastToken = tokenList.Last();
                MyToken firstToken = tokenList.First();
                if (firstToken.isLeftBrace && lastToken.isRightBrace)
                {
                    DPrint($"{indent}  removing left  {firstToken.namedPtr}     {firstToken.ToString(false)}");
                    DPrint($"{indent}  removing right {lastToken.namedPtr}     {lastToken.ToString(false)}");
                    lastToken.RemoveMe(indent);
                    firstToken.RemoveMe(indent);
                }
            }
        }
        /// <summary>
        /// Asks every direct child to remove itself. It acts only when isNonZero(1) holds for the
        /// list.
        /// </summary>
        public void RemoveMyTokens(string indent, bool debug_this = true)
        {
            if (this.tokenList.isNonZero(1))
            {
                DPrint($"{indent}{namedPtr}  Remove MyTokens     myTokenList: {tokenList.namedPtr}");
                indent += "     ";
                // Iterates a ToArray snapshot, so children removing themselves from the list do
                // not disturb the loop.
                foreach (MyToken tok in this.tokenList.ToArray())
                {
                    tok.RemoveMe(indent);
                }
            }
        }
        /// <summary>
        /// Marks only the direct children; children of nested groups keep their
        /// isMarkedForDistribution value.
        /// </summary>
        public void markForDist(string indent)
        {
            foreach (MyToken tok in this.tokenList.ToArray())
            {
                tok.isMarkedForDistribution = true;
            }
        }
        /// <summary>
        /// With removeFences set, a negated group prints a bare leading minus instead of "(-". A
        /// negated group that is also fenced gets the minus after its opening paren when fences are kept. Fraction
        /// children that are plain tokens or groups that are not functions are each wrapped in an
        /// mrow, so mfrac sees exactly one element per argument.
        /// </summary>
        public string getXml_ftok(string indent, bool removeFences, bool debug_this)
        {
            string retval = "";
            string mfenced_pfx_sfx = "";

            // With fences removed, a negated group's minus takes priority over an implied plus;
            // with fences kept, only the implied plus is written here and the minus is placed
            // after the opening paren below.
            if (removeFences)
            {
                if (isFencedNegative) { retval += mo(Entity.minus);}
                else if (isImpliedPlus)  { retval += mo(Entity.plus);}
            }
            else if (isImpliedPlus) { retval += mo(Entity.plus);}


            // For a negated, fenced group with fences kept, the output starts lpar then minus, and
            // the matching rpar is added before mfenced wraps the whole string.
            if (isFenced)
            {
                retval += mo(Entity.lpar);
                if (!removeFences && isFencedNegative) { retval += mo(Entity.minus); }
            }
            else if (!removeFences && isFencedNegative)
            {
                retval += mo(Entity.lpar);
                retval += mo(Entity.minus);
            }
            // Because isFunction equals isFraction, this holds exactly for fractions, and the
            // children are later wrapped in an mfrac element.
            if (this.isFunction && isFraction)
            {
                mfenced_pfx_sfx = "mfrac";
            }

            string mrow_substr = "";
            foreach (MyToken tok in this.tokenList.ToArray())
            {
                if (tok is FencedToks ftok)
                {
                    if (debug_this) DPrint($"{indent} getXml for: {ftok.namedPtr}  {ftok.ToString_long()}");
                    string str = ftok.getXml_ftok(indent + "    ", removeFences, debug_this);
                    // Inside a fraction, a nested group that is not itself a fraction is wrapped
                    // in mrow so it counts as one argument, while a nested fraction's mfrac is
                    // already a single element.
                    if (!ftok.isFunction && isFunction)
                    {
                        mrow_substr += mrow(str);
                    }
                    else
                    {
                        mrow_substr += str;
                    }
                }
                else
                {
                    if (debug_this) DPrint($"{indent} getXml for: {tok.namedPtr}  {tok.ToString_long()}");
                    string str = tok.getXml(indent + "    ", debug_this);
                    // Plain tokens inside a fraction are each wrapped in mrow for the same reason;
                    // outside a fraction, children are simply concatenated.
                    if (isFunction)
                    {
                        mrow_substr += mrow(str);
                    }
                    else
                    {
                        mrow_substr += str;
                    }
                }
            }
            if (mfenced_pfx_sfx.isValid())
            {
                retval += CreateXml(mrow_substr, mfenced_pfx_sfx);
            }
            else
            {
                retval += mrow_substr;
            }
            // The closing paren carries the matched attribute, and the whole string built so far,
            // including any leading operator, goes inside mfenced.
            if (isFenced)
            {
                retval += mo(Entity.rpar, MyAttrs.attr___my_matched_h_l());
                retval = mfenced(retval);
            }
            if (debug_this)  DPrint($"{indent} getXml for: {namedPtr}     returns:   {retval}");
            return retval;
        }

        /// <summary>
        /// Static entry point that returns coefficient, variables and leftover tokens for the
        /// numerator and denominator. The four lists start as null and stay null for parts that are
        /// not found.
        /// </summary>
        public static void extractComponents(string indent, FencedToks _this_, out int num_numer, out int num_denom, out MyLinkedList<MyBase> varStk_numer, out MyLinkedList<MyBase> varStk_denom, out MyLinkedList<MyToken> tokList_numer, out MyLinkedList<MyToken> tokList_denom, bool debug_this)
        {
            varStk_numer = null;
            varStk_denom = null;
            tokList_numer = null;
            tokList_denom = null;

            int sign = 1;
            // Peel off single-child wrappers until the group that holds the content is reached.
            // Each wrapper that is a negated group flips the sign once, so two nested negated
            // wrappers give back +1. The sign is applied to the numerator at the end.
            while (_this_.tokenList.Count == 1 && _this_.tokenList.First() is FencedToks inner_ftok)
            {
                MyBase.Dump_MyToken_raw(indent + "=== orig: =========================", _this_);
                sign *= _this_.isFencedNegative ? -1 : 1;
                _this_ = inner_ftok;
                MyBase.Dump_MyToken_raw(indent + "=== new: =========================", _this_);
            }
            MyBase.Dump_MyToken_raw(indent, _this_);
            if (debug_this) DPrint_whereFrom($"{indent}{_this_.namedPtr}     {_this_.ToString_long()}  extractComponents");

            // A fraction must hold exactly two children: numerator first, denominator second. Each
            // is split by the instance extractComponents when it is a group, else by the token's
            // getComponents.
            if (_this_.isFraction)
            {
                if (_this_.tokenList.Count != 2)
                {
                    _this_.Dump(indent);
                    DoAssert(false, "Musthave exactly 2 ftoks which are the 'frac' and the (xxx,yyy)  FToks");
                }
                MyToken numerTok = _this_.tokenList.AtIndex(0);
                MyToken denomTok = _this_.tokenList.AtIndex(1);
                num_numer = 0;
                num_denom = 0;
                if (numerTok is FencedToks numer_ftok)
                {
                    numer_ftok.extractComponents(indent, out num_numer, out varStk_numer, out tokList_numer, debug_this);
                }
                else
                {
                    numerTok.getComponents(indent, ref num_numer, out varStk_numer, out tokList_numer, debug_this);
                }
                if (denomTok is FencedToks denom_ftok)
                {
                    denom_ftok.extractComponents(indent, out num_denom, out varStk_denom, out tokList_denom, debug_this);
                }
                else
                {
                    denomTok.getComponents(indent, ref num_denom, out varStk_denom, out tokList_denom, debug_this);
                }
                // A side with variables but no number gets coefficient 1; for Frac(x, 2y) the
                // numerator becomes 1 and the denominator keeps 2.
                if (num_numer == 0 && varStk_numer.isValid(1))
                {
                    num_numer = 1;
                }
                if (num_denom == 0 && varStk_denom.isValid(1))
                {
                    num_denom = 1;
                }
                if (debug_this) DPrint($"{indent}{_this_.namedPtr}  {_this_.ToString_long()}   Fraction numer:  {num_numer}{MyToken.getMathString(varStk_numer)} ");
                if (debug_this) DPrint($"{indent}{_this_.namedPtr}  {_this_.ToString_long()}   Fraction denom:  {num_denom}{MyToken.getMathString(varStk_denom)}");
            }
            else
            {
                // A non-fraction has denominator 1, and its numerator comes from the instance
                // extractComponents, which already applies this group's own isFencedNegative.
                num_numer = 0;
                num_denom = 1;
                if (_this_ is FencedToks ftok)
                {
                    ftok.extractComponents(indent, out num_numer, out varStk_numer, out tokList_numer, debug_this);
                }
                else
                {
                    _this_.getComponents(indent, ref num_numer, out varStk_numer, out tokList_numer, debug_this);
                }
                // Zero means no number was found. Variables make it 1; with neither, the
                // extraction runs again into throwaway locals and then the assert fires.
                if (num_numer == 0)
                {
                    if (varStk_numer.isValid(1))
                    {
                        num_numer = 1;
                    }
                    else
                    {
                        int num = 0;
                        MyLinkedList<MyBase> varStk1 = null;
                        MyLinkedList<MyToken> tokList1 = null;
                        if (_this_ is FencedToks ftok1)
                        {
                            ftok1.extractComponents(indent, out num, out varStk1, out tokList1, debug_this);
                        }
                        else
                        {
                            _this_.getComponents(indent, ref num, out varStk1, out tokList1, debug_this);
                        }
                        DoAssert(false, $"{indent}{_this_.namedPtr} {_this_.ToString_long()} have to have either a number or a variable or both: ");
                    }
                }
                if (debug_this) DPrint($"{indent}{_this_.namedPtr}  {_this_.ToString_long()}                    {num_numer}{MyToken.getMathString(varStk_numer)}");
            }
            // The sign from the peeled wrappers is applied only to the numerator. For a negated
            // wrapper around a group giving 3x, the result is -3 over 1.
            num_numer *= sign;
        }

        /// <summary>
        /// Like hasAdditionOp but only counts plain plus operators and implied-plus groups, not
        /// minus, and also works for a single child.
        /// </summary>
        public bool hasAdditions
        {
            get
            {
                bool retVal = false;
                if (tokenList.isValid(1))
                {
                    foreach (MyToken tok in tokenList.ToArray())
                    {
                        if (tok is FencedToks ftok)
                        {
                            if (ftok.isImpliedPlus)
                            {
                                retVal = true;
                                break;
                            }
                        }
                        else if (tok.isOp_Plus)
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
                return retVal;
            }
        }
        /// <summary>
        /// Reorders children in place and returns true if anything moved in this group or in any
        /// nested group. Each pass first sorts nested groups; then, unless this is a fraction, it
        /// checks each pair of neighbours in the same term. Every swap restarts the pass, and the
        /// loop ends when a full pass changes nothing.
        /// </summary>
        public bool sort_tokenList(string indent)
        {
            bool retVal = false;
            Dump(indent);
            if (tokenList.isValid(1))
            {
                DPrint($"{indent}sort:     {namedPtr} {ToString_long()}");
                bool moved_an_element;
                do
                {
                    moved_an_element = false;
                    // When a nested group reports a change, the pass restarts; calling that group
                    // again returns false once it is stable, so the loop ends.
                    foreach (MyToken tok in tokenList.ToArray())
                    {
                        if (tok is FencedToks ftok)
                        {
                            if (ftok.sort_tokenList(indent + "    "))
                            {
                                retVal = true;
                                moved_an_element = true;
                                break;
                            }
                        }
                    }
                    if (!this.isFunction)
                    {
                        MyBase.Dump_MyToken_raw($"{indent}", "", this,false,false);

                        MyToken tokN = null;
                        foreach (MyToken tok in tokenList.ToArray())
                        {
                            // A token marked implied-plus starts a new term, so
                            // nothing is swapped across it. This keeps terms of a sum from mixing.
                            if (tokN != null && !tokN.isImpliedPlus && !tok.isImpliedPlus)
                            {
                                DPrint($"{indent}Check:    {tokN.namedPtr} {tokN.ToString_long()}      and      {tok.namedPtr} {tok.ToString_long()}");
                                tokN.Dump(indent + "      |||||||||||    ");
                                tok.Dump(indent + "      |||||||||||    ");
                                // Swap rules: a plain token moves ahead of a group, a plain token
                                // without a number moves ahead of a plain token with one, and a
                                // group without additions moves ahead of one with additions.
                                // [(a+b), 3, x] becomes [3, (a+b), x], then [3, x, (a+b)], then
                                // [x, 3, (a+b)].
                                bool swap = false;
                                if (tokN.isFencedToks && !tok.isFencedToks)
                                {
                                    swap = true;
                                }
                                else if (!tokN.isFencedToks && !tok.isFencedToks && tokN.hasNumber && !tok.hasNumber)
                                {
                                    swap = true;
                                }
                                else if (tokN.isFencedToks && tok.isFencedToks && (tokN as FencedToks).hasAdditions && !(tok as FencedToks).hasAdditions)
                                {
                                    swap = true;
                                }
                                if (swap)
                                {
                                    DPrint($"{indent}    Swap: {tokN.namedPtr} {tokN.ToString_long()}      and      {tok.namedPtr} {tok.ToString_long()}");
                                    Dump(indent);
                                    tokN.Dump(indent);
                                    tok.Dump(indent);
                                    // Remove returns the index tok held, and reinserting at one
                                    // less places it just before tokN, swapping the two
                                    // neighbours.
                                    int idx = tokenList.Remove(tok);
                                    tokenList.InsertAt(tok, idx - 1);
                                    retVal = true;
                                    moved_an_element = true;
                                    Dump(indent);
                                    // The snapshot from ToArray is now out of date, so the pass is
                                    // abandoned and restarted by the outer do loop.
                                    break;
                                }
                            }
                            tokN = tok;
                        }
                    }
                } while (moved_an_element);
            }
            return retVal;
        }
        /// <summary>
        /// Sorts both groups, then moves the plain tokens that lead ftok's list, stopping at its
        /// first group, into this group just after this group's first child group. Returns true if
        /// either sort or any move changed something; a fraction is left as it is.
        /// </summary>
        public bool combine_FencedToks(string indent, FencedToks ftok)
        {
            bool retVal = false;
            if (this.isFunction) { return retVal; }
            DPrint($"{indent}combine:    {namedPtr} {ToString_long()}      and      {ftok.namedPtr} {ftok.ToString_long()}");
            if (sort_tokenList(indent))
            {
                retVal = true;
            }
            if (ftok.sort_tokenList(indent))
            {
                retVal = true;
            }
            DPrint($"{indent}sorted:     {namedPtr} {ToString_long()}      and      {ftok.namedPtr} {ftok.ToString_long()}");

            if (this.tokenList.isValid(1))
            {
                this.sort_tokenList(indent);

                // offset counts the plain tokens before the first child group. For [x, G1, G2],
                // offset is 1 and idx is 2, so ftok's leading tokens are inserted after G1.
                int offset = 0;
                foreach (MyToken tokN in tokenList.ToArray())
                {
                    if (tokN is FencedToks)
                    {
                        break;
                    }
                    offset++;
                }
                int idx = offset + 1;
                // When this group has no child group, offset equals Count, idx is Count + 1, and
                // nothing is moved.
                if (tokenList.Count > idx)
                {
                    foreach (MyToken tok in ftok.tokenList.ToArray())
                    {
                        if (tok is FencedToks)
                        {
                            break;
                        }
                        DPrint($"{indent}swap:     {namedPtr} {ToString_long()}      and      {tokenList.AtIndex(idx).namedPtr} {tokenList.AtIndex(idx).ToString_long()}");
                        ftok.tokenList.Remove(tok);
                        // idx advances after each insert, so the moved tokens keep their order
                        // from ftok. Because Count grows by one each time, the AtIndex(idx) in the
                        // trace stays in range.
                        this.tokenList.InsertAt(tok, idx++);

                        retVal = true;
                    }
                }
            }
            return retVal;

        }
        /// <summary>
        /// Sorts the group, then repeatedly looks for two neighbouring child groups where the
        /// second is not marked implied plus, and merges them with combine_FencedToks. A true
        /// result restarts the scan; the loop ends when a full scan merges nothing. A fraction is
        /// left as it is.
        /// </summary>
        public bool combine_MyTokens(string indent)
        {
            bool retVal = false;
            if (this.isFunction) { return retVal; }
            this.Dump(indent);
            DPrint($"{indent}starting: {namedPtr}  {ToString_long()}");

            if (this.tokenList.isValid(1))
            {
                sort_tokenList(indent);
                bool moved_an_element;
                do
                {
                    moved_an_element = false;
                    MyToken tokN = null;
                    foreach (MyToken tok in tokenList.ToArray())
                    {
                        if (tokN != null)
                        {
                            DPrint($"{indent}Combine Chk:    {tokN.namedPtr} {tokN.ToString_long()}      and      {tok.namedPtr} {tok.ToString_long()}");
                            // An implied-plus group starts a new term, so it is never merged into
                            // the group before it.
                            if (tokN.isFencedToks && tok.isFencedToks && !(tok as FencedToks).isImpliedPlus)
                            {
                                DPrint($"{indent}    combine: {tokN.namedPtr} {tokN.ToString_long()}      and      {tok.namedPtr} {tok.ToString_long()}");
                                DPrint($"{indent}    combine 2 FToks by pulling out the leading MyTokens and grouping them into one MyToken");
                                if ((tokN as FencedToks).combine_FencedToks(indent, tok as FencedToks))
                                {
                                    retVal = true;
                                    moved_an_element = true;
                                    break;
                                }
                            }
                        }
                        tokN = tok;
                    }
                } while (moved_an_element);
            }
            return retVal;
        }
        /// <summary>
        /// Splits a non-fraction group into coefficient, variables and the tokens left over. The
        /// first child supplies number and variables, and every later child goes into ftokList in
        /// order. A sum is returned whole with coefficient 1.
        /// </summary>
        public void extractComponents(string indent, out int _num_, out MyLinkedList<MyBase> varStk, out MyLinkedList<MyToken> ftokList, bool debug_this)
        {
            _num_ = 0;
            varStk = null;
            ftokList = null;
            if (debug_this) DPrint($"{indent}{namedPtr}     {ToString_long()}  extractComponents");

            // Fractions must be split by the static overload, which handles numerator and
            // denominator separately.
            DoAssert(!isFraction, "handle fractions above this call");


            if (tokenList.isValid(1))
            {
                MyToken[] toks = tokenList.ToArray();
                // When the second child starts a new term, the group is a sum: all children go
                // into ftokList, varStk stays null, and the early return skips the negation and
                // zero checks below.
                if (toks.Length >= 2 && toks[1].isImpliedPlus)
                {
                    _num_ = 1;
                    foreach (MyToken tok in tokenList.ToArray())
                    {
                        if (ftokList == null)
                        {
                            ftokList = new MyLinkedList<MyToken>("");
                        }
                        ftokList.Add(tok);
                    }
                    return;
                }

                int tok_idx = 0;
                foreach (MyToken token in tokenList.ToArray())
                {
                    // Only the first child supplies number and variables; a group child goes
                    // through its own getComponents.
                    if (tok_idx == 0)
                    {
                        if (!token.isFencedToks)
                        {
                            token.getComponents(indent, ref _num_, out varStk, out ftokList, debug_this);
                        }
                        else
                        {
                            (token as FencedToks).getComponents(indent, ref _num_, out varStk, out ftokList, debug_this);
                        }
                        DPrint($"{indent}{namedPtr}   _num_  {_num_}");
                        if (debug_this && varStk.isValid(1))
                        {
                            DPrint($"{indent}{namedPtr}     {ToString_long()}  got varStk");
                            foreach (MyBase x in varStk)
                            {
                                DPrint($"{indent}{namedPtr}     {ToString_long()}  got varStk:     {x.namedPtr}");
                            }
                        }
                    }
                    else
                    {
                        // The list is created lazily, so a group with a single child returns a
                        // null ftokList.
                        if (ftokList == null)
                        {
                            ftokList = new MyLinkedList<MyToken>("");
                        }
                        ftokList.Add(token);
                    }
                    tok_idx++;
                }
            }
            // For example, a negated group whose first child gives 3 and x returns -3 with x on
            // varStk.
            if (isFencedNegative)
            {
                _num_ = _num_ * -1;
            }
            // No number but at least one variable means coefficient 1, so a bare x gives 1. With
            // neither, the group is dumped and the assert fires.
            if (_num_ == 0)
            {
                if (varStk.isValid(1))
                {
                    _num_ = 1;
                }
                else
                {
                    Dump(indent);
                    if (!debug_this)
                    {
                        // When tracing was off, the extraction is repeated once with tracing on
                        // into throwaway locals before the assert, so the trace shows how the
                        // empty result arose.
                        this.extractComponents(indent, out int num, out MyLinkedList<MyBase> varStk1, out MyLinkedList<MyToken> ftokList1, true);
                    }
                    DoAssert(false, $"{indent}{namedPtr} {ToString_long()} have to have either a number or a variable or both: ");
                }
            }
            if (debug_this)
            {
                DPrint($"{indent}{namedPtr}  {ToString_long()}                   num: {_num_}       varStk.count: {varStk?.Count}      math_str: {MyToken.getMathString(varStk)}");
            }
        }
        /// <summary>
        /// Concatenates each child's ToString(useMinusSign) without this group's own flags,
        /// parentheses or fraction form, so a fenced group holding a and b gives "ab".
        /// </summary>
        public string ToString(bool useMinusSign = false)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (MyToken t in tokenList.ToArray())
            {
                sb.AppendFormat("{0}", t.ToString(useMinusSign));
            }
            return sb.ToString();
        }
    }
}
