/*
 * Combines like terms in a list of fenced token groups and multiplies two tokens into one fenced
 * term, building each result from mn, mo and mrow markup through MakeFromXml. Parse_ForCombineAdd
 * runs passes over the list. In each pass it tries the number- or variable-bearing terms in order
 * with findAndCombineAdditive until one merge happens. That call inserts a new term and flags the
 * consumed terms with pendingRemoveTerm, and the pass then deletes the flagged terms.
 * isProductPart keeps factors of implicit products out of merging. doMultiply multiplies integer
 * parts and joins variable parts into a possibly fractional or negative FencedToks, and
 * Math_combineMult combines within groups, recurses and writes the result back into its list.
 */
using System;
using System.Xml.XPath;
using System.Runtime.CompilerServices;
using MathNet.Numerics;

using DebugStuff;
using static DebugStuff.Global;
using static EqE_App.APP;
using static EqE_App.ML;
using System.Numerics;
using System.Xml.Linq;


namespace EqE_App
{
    public abstract partial class MyBase : MyUniveralBase
    {
        /// <summary>
        /// Changes fList in place, repeating merge-and-remove passes until a pass merges nothing. A
        /// pass stops at the first term whose findAndCombineAdditive call reports a merge, because
        /// that call has inserted a term into fList and flagged others, so the snapshot being
        /// walked no longer matches the list. The flagged terms are then removed, and the next pass
        /// starts from a fresh snapshot. Example: for 2 + 4 + 5 the first pass, started at 2, folds
        /// 4 and 5 in one call and leaves 11. The next pass finds no partner for it and ends the
        /// loop.
        /// </summary>
        public static void Parse_ForCombineAdd(string indent, MyLinkedList<FencedToks> fList, bool debug_this = true)
        {
            // When isNonZero rejects the list for a minimum of 1, nothing is combined or removed;
            // only the debug line is printed, and only with debug_this.
            if (!isNonZero(fList, 1))
            {
                if (debug_this == true)
                {
                    MyDebug.DPrint(sprintf("{0} ======================= list is zero, nothing to combine  ======================================",
                        indent),
                        false,
                        "Parse_ForCombineAdd",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        579);
                }
                return;
            }
            MyStackList<MyBase> myStack = new MyStackList<MyBase>();
            // saveIndent holds the caller's indent so every pass can rebuild its nested indent
            // from the same base.
            string      saveIndent = indent;
            string      strMsg = "";
            // changed starts true so the loop body runs at least once. It is cleared at the top of
            // every pass and set again only when a merge happens, so a pass with no merge ends the
            // loop.
            bool        changed = true;
            // count only numbers the passes in the debug output.
            int         count = 1;
            while (changed == true)
            {
                changed = false;

                if (debug_this == true)
                {
                    MyDebug.DPrint(sprintf("{0} =====================================================================================================", indent),
                        false,
                        "Parse_ForCombineAdd",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        593);
                }
                if (debug_this == true)
                {
                    MyDebug.DPrint(sprintf("{0} ======================= Something changed. {1}   ====================================================", indent, count++),
                        false,
                        "Parse_ForCombineAdd",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        594);
                }
                if (debug_this == true)
                {
                    MyDebug.DPrint(sprintf("{0} =====================================================================================================", indent),
                        false,
                        "Parse_ForCombineAdd",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        595);
                }
                // Rebuilt from saveIndent instead of appended to indent, so every pass logs at the
                // same depth rather than drifting four more spaces right each time.
                indent = saveIndent + "    ";

                if (debug_this == true)
                {
                    MyDebug.DPrint(sprintf("{0} ===============================================================================================", indent),
                        false,
                        "Parse_ForCombineAdd",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        597);
                }
                if (debug_this == true)
                {
                    MyDebug.DPrint(sprintf("{0} ================== Parse_ListForTerms =========================================================", indent),
                        false,
                        "Parse_ForCombineAdd",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        598);
                }
                if (debug_this == true)
                {
                    MyDebug.DPrint(sprintf("{0} ===============================================================================================", indent),
                        false,
                        "Parse_ForCombineAdd",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        599);
                }
                // Dumps the list as it stands at the start of the pass, before any merge in this
                // pass.
                strMsg = DumpList_Fenced(indent,
                    fList,
                    false,
                    "Parse_ForCombineAdd",
                    "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        603);

                //------------------------------------------------------------------
                MyForEach<FencedToks> iter = new MyForEach<FencedToks>(fList.ToArray());
                // Walks an array copy of fList taken at the top of this pass, so the insert done
                // by a merge leaves this walk alone. The copy is abandoned as soon as a merge
                // breaks out.
                while (iter.inRange)
                {
                    FencedToks  thisTerm = iter.current;
                    bool        hasNumberVar = false;

                    // A term flagged combinedInsert is stepped over and is never used as the start
                    // of a merge.
                    if (thisTerm.combinedInsert == true)
                    {
                        if (debug_this == true)
                        {
                            MyDebug.DPrint(sprintf("{0} combinedInsert", thisTerm.namedPtr),
                                false,
                                "Parse_ForCombineAdd",
                                "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                                614);
                        }
                        iter.next();
                        continue;
                    }
                    // A term consumed by an earlier merge stays in the snapshot and in fList until
                    // the removal step below, so it has to be skipped here or it could start a
                    // merge of its own.
                    if (thisTerm.pendingRemoveTerm == true)
                    {
                        if (debug_this == true)
                        {
                            MyDebug.DPrint(sprintf("{0} removePending", thisTerm.namedPtr),
                                false,
                                "Parse_ForCombineAdd",
                                "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                                619);
                        }
                        iter.next();
                        continue;
                    }

                    // strMsg is rebuilt for each term and holds the one-line description printed
                    // below: the term's name, its index and any number or variable it carries.
                    strMsg = "";
                    strMsg += sprintf("{0}{1}   thisIdx {2}", indent, thisTerm.namedPtr, iter.currentIdx);
                    if (thisTerm.hasNumber == true)
                    {
                        hasNumberVar = true;
                        strMsg += sprintf("    number: {0}", thisTerm.myNumber);
                    }
                    if (thisTerm.hasVariable == true)
                    {
                        hasNumberVar = true;
                        strMsg += sprintf("    variable: {0}", thisTerm.myVariable?.ToString(false));
                    }

                    if (debug_this == true)
                    {
                        MyDebug.DPrint(sprintf("{0}", strMsg),
                            false,
                            "Parse_ForCombineAdd",
                            "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                            635);
                    }
                    // Only a term carrying a number or a variable can start a merge; operators and
                    // other terms are just stepped past.
                    if (hasNumberVar == true)
                    {
                        // The search begins one past this term, so only terms after it are folded
                        // into it. The call is always made with debug output on, whatever this
                        // method's debug_this is.
                        if (findAndCombineAdditive(indent, thisTerm, iter.currentIdx + 1, fList, true) == true)
                        {
                            changed = true;
                            // Leaves the walk so the removal step runs on the changed list and the
                            // next pass takes a new snapshot. Going on would use snapshot indices
                            // that no longer match fList after the insert.
                            break;
                        }
                    }
                    iter.next();
                }

                //  we need to remove the terms from the list because their tokens have been moved into another term.
                if (debug_this == true)
                {
                    MyDebug.DPrint(sprintf("{0} ======================= Remove the term's that were combined =========================================", indent),
                        false,
                        "Parse_ForCombineAdd",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        645);
                }
                if (debug_this == true)
                {
                    MyDebug.DPrint(sprintf("{0} ======================= Remove the term's that were combined =========================================", indent),
                        false,
                        "Parse_ForCombineAdd",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        646);
                }
                if (debug_this == true)
                {
                    MyDebug.DPrint(sprintf("{0} ======================= Remove the term's that were combined =========================================", indent),
                        false,
                        "Parse_ForCombineAdd",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        647);
                }
                // The removal step runs after every walk. After a walk with no merge,
                // findAndCombineAdditive has flagged nothing, so the list comes through unchanged.
                if (isNonZero(fList, 1))
                {
                    DumpList_Fenced(indent + "before: ", fList, false, "Parse_ForCombineAdd", "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs", 650);
                    // Iterates a copy so that fList.Remove can be called on the live list in the
                    // middle of the walk.
                    MyForEach<FencedToks> iterator = new MyForEach<FencedToks>(fList.ToArray());
                    while (iterator.inRange)
                    {
                        FencedToks thisTok = iterator.current;
                        if (thisTok.pendingRemoveTerm == true)
                        {
                            if (debug_this == true)
                            {
                                MyDebug.DPrint(sprintf("{0} Remove {1}   {2}", indent, thisTok.namedPtr, thisTok.ToString_long()),
                                    false,
                                    "Parse_ForCombineAdd",
                                    "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                                    659);
                            }
                            // The flagged term's own tokens are detached first, then the term
                            // leaves fList. Its value already lives in the term
                            // findAndCombineAdditive inserted.
                            thisTok.RemoveMyTokens(indent + "     ", debug_this);
                            fList.Remove(thisTok);
                        }
                        iterator.next();
                    }
                    DumpList_Fenced(indent + "after: ", fList, false, "Parse_ForCombineAdd", "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs", 664);
                }
            }
        }

        /// <summary>
        /// Folds every later term that matches firstTerm into one new term and returns true if at
        /// least one matched. A match is a constant when firstTerm is a constant, or a term whose
        /// myVariable Equals firstTerm's. Matched terms, the term before each match unless the
        /// match has an implied plus, and firstTerm itself are only flagged pendingRemoveTerm; the
        /// caller removes them. The new term goes into fList before firstTerm. Example: for 2 + 4 +
        /// 5 from startIdx 1, total goes 2, 6, 11, and 2, both plus terms, 4 and 5 are flagged.
        /// </summary>
        public static bool findAndCombineAdditive(string indent, FencedToks firstTerm, int startIdx, MyLinkedList<FencedToks> fList, bool debug_this = true)
        {
            bool        ret = false;
            int         number = 0;
            MyToken     myVariable = null;
            bool        hasConstants = false;
            int         total = 0;
            // variableMulti stays null unless a variable match occurs. When it is set, its
            // elements follow the digits in the new term.
            MyToken     variableMulti = null;
            // A term that is itself an addition operator cannot start a merge, nor can a factor
            // of a product such as the 2 or the (3x) of 2(3x).
            if (firstTerm.hasAdditionOp(indent) == true || isProductPart(firstTerm, fList))
            {
                return ret;
            }
            // A term already consumed cannot start another merge.
            if (firstTerm.pendingRemoveTerm == true)
            {
                return ret;
            }
            // number only carries firstTerm's coefficient into total.
            number      = firstTerm.myNumber;
            myVariable  = firstTerm.myVariable;
            // hasConstants decides whether constants are sought. Variable matching is tried as
            // well whenever myVariable is non-null.
            hasConstants = firstTerm.isConstant;
            // total starts at firstTerm's own value, and each match's myNumber is added onto it.
            total       = number;
            if (debug_this == true)
            {
                if (hasConstants == true)
                {
                    MyDebug.DPrint(sprintf("{0}{1}        startIdx {2}    find other groups with constants: {3}",
                        indent,
                        firstTerm.namedPtr,
                        startIdx,
                        firstTerm.myNumber),
                        false,
                        "findAndCombineAdditive",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        692);
                }
                else
                {
                    MyDebug.DPrint(sprintf("{0}{1}        startIdx {2}    find other groups with var: {3}{4} ",
                        indent,
                        firstTerm.namedPtr,
                        startIdx,
                        firstTerm.myNumber,
                        firstTerm.myVariable?.ToString(false)),
                        false,
                        "findAndCombineAdditive",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        693);
                }
            }
            // Takes a fresh copy of the whole list and skips up to startIdx, so startIdx counts
            // positions in fList as it is at this call.
            MyForEach<FencedToks>   iter = new MyForEach<FencedToks>(fList.ToArray());
            FencedToks              prevTerm = null;
            while (iter.inRange)
            {
                FencedToks nextTerm = iter.current;
                // Terms already flagged are neither matched nor remembered as prevTerm.
                if (nextTerm.pendingRemoveTerm == true)
                {
                    iter.next();
                    continue;
                }
                // Terms before startIdx are skipped without being remembered, so prevTerm can only
                // hold a term from startIdx on.
                if (iter.idx < startIdx)
                {
                    iter.next();
                    continue;
                }
                // An operator term is remembered as prevTerm. If the next term merges, that
                // operator is removed along with it. A factor of a product is passed over the same
                // way.
                if (nextTerm.hasAdditionOp(indent) == true || isProductPart(nextTerm, fList))
                {
                    prevTerm = nextTerm;
                    iter.next();
                    continue;
                }

                if (debug_this == true)
                {
                    MyDebug.DPrint(sprintf("{0}{1} check   {2}   ------------------------------------------------------------------------",
                        indent,
                        nextTerm.namedPtr,
                        nextTerm.ToString()),
                        false,
                        "findAndCombineAdditive",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        705);
                }
                // The first term reached from startIdx has no preceding operator recorded, so it
                // is only remembered and never merged; a term that holds its own plus (the
                // tokenizer's implied plus) needs no operator before it.
                if (prevTerm == null && !nextTerm.isImpliedPlus)
                {
                    prevTerm = nextTerm;
                    iter.next();
                    continue;
                }

                // When firstTerm is a constant and nextTerm is not, control falls through to the
                // variable test instead of treating nextTerm as unmatched.
                if (hasConstants == true)
                {
                    if (nextTerm.isConstant == true)
                    {
                        // Example: firstTerm 2 and nextTerm 4 give total 6; a further 5 brings it
                        // to 11.
                        total += nextTerm.myNumber;
                        if (debug_this == true)
                        {
                            MyDebug.DPrint(sprintf("{0}{1} new number: {2}        tok.myNumber: {3}      Constant: combining with {4}",
                                indent,
                                nextTerm.namedPtr,
                                total,
                                nextTerm.myNumber,
                                firstTerm.namedPtr),
                                false,
                                "findAndCombineAdditive",
                                "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                                711);
                        }
                        ret = true;
                        nextTerm.pendingRemoveTerm = true;
                        // The preceding term, usually the joining operator, is dropped too.
                        // Without this, "+ 4" removed from "2 + 4" would leave a stray "+". A
                        // term with an implied plus brings its plus along, and the term before it
                        // stays.
                        if (!nextTerm.isImpliedPlus) prevTerm.pendingRemoveTerm = true;

                        if (debug_this == true)
                        {
                            MyDebug.DPrint(sprintf("{0}{1} prevTerm: {2}",
                                indent,
                                nextTerm.namedPtr,
                                prevTerm?.namedPtr),
                                false,
                                "findAndCombineAdditive",
                                "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                                715);
                        }
                        // The matched term becomes prevTerm. An operator after it replaces it
                        // before the next match, so the next match flags that operator, not this
                        // term.
                        prevTerm = nextTerm;
                        iter.next();
                        continue;
                    }
                }
                // Checks for a variable match even after the constant branch above found no
                // constant match.
                if (myVariable != null)
                {
                    // The match is whatever MyToken.Equals decides between the two variables.
                    if (myVariable.Equals(nextTerm.myVariable) == true)
                    {
                        total += nextTerm.myNumber;
                        if (debug_this == true)
                        {
                            MyDebug.DPrint(sprintf("{0}{1} new number: {2}        tok.myNumber: {3}      Variable: combining with {4}",
                                indent,
                                nextTerm.namedPtr,
                                total,
                                nextTerm.myNumber,
                                firstTerm.namedPtr),
                                false,
                                "findAndCombineAdditive",
                                "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                                720);
                        }
                        // A clone is taken on every match. Each is a clone of the same myVariable,
                        // so keeping only the last one loses nothing.
                        variableMulti = myVariable.CloneMe(indent);

                        ret = true;
                        nextTerm.pendingRemoveTerm = true;
                        // Same rule as the constant branch: the preceding term is flagged unless
                        // the match brings its own implied plus. A null prevTerm only reaches this
                        // point for an implied-plus match, so it is never dereferenced.
                        if (!nextTerm.isImpliedPlus) prevTerm.pendingRemoveTerm = true;

                        if (debug_this == true)
                        {
                            MyDebug.DPrint(sprintf("{0}{1} prevTerm: {2}",
                                indent,
                                nextTerm.namedPtr,
                                prevTerm?.namedPtr),
                                false,
                                "findAndCombineAdditive",
                                "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                                725);
                        }
                        prevTerm = nextTerm;
                        iter.next();
                        continue;
                    }
                }
                // An unmatched term also becomes prevTerm, which keeps prevTerm non-null for the
                // rest of the walk.
                prevTerm = nextTerm;
                iter.next();
            }
            // The replacement is built only when something merged. Otherwise no term has been
            // flagged, fList is untouched and false is returned.
            if (ret == true)
            {
                if (debug_this == true)
                {
                    MyDebug.DPrint(sprintf("{0} combined  {1}  ======================================================================",
                        indent,
                        total),
                        false,
                        "findAndCombineAdditive",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        735);
                }

                bool addNegSign = false;
                // firstTerm is flagged too, because the new term carries its value.
                firstTerm.pendingRemoveTerm = true;
                MyToken ctok = new MyToken();
                // A negative total gets a leading minus element and is made positive for the digit
                // loop, which only runs for positive values. The term is wrapped in parentheses
                // further down. Example: a total of -2 becomes a minus element followed by the
                // digit 2.
                if (total < 0)
                {
                    addNegSign = true;
                    MyBase undone = MakeFromXml(indent, mo(Entity.minus, ""), false);
                    undone.setMathType(indent, debug_this: debug_this);
                    ctok.Add(indent, undone);
                    total *= -1;
                }

                MyStackList<MyBase> myStack = new MyStackList<MyBase>();
                // The digits come out lowest first. The stack reverses them: 123 pushes 3, 2, 1
                // and pops 1, 2, 3. A total of 0 is written as a single 0 with no variable.
                if (total == 0)
                {
                    // A zero total drops the variable as well, so matching variable terms that
                    // cancel leave a bare 0.
                    variableMulti = null;
                    MyBase zero = MakeFromXml(indent, mn(0), false);
                    zero.setMathType(indent, debug_this: debug_this);
                    myStack.Push(zero);
                }
                // Example: a total of 40 pushes 0 and then 4, and the pops below add 4 then 0.
                while (total > 0)
                {
                    int digit = total % 10;
                    total = total / 10;
                    MyBase undone = MakeFromXml(indent, mn(digit), false);
                    undone.setMathType(indent, debug_this: debug_this);
                    myStack.Push(undone);
                }
                while (myStack.Count > 0)
                {
                    MyBase bstack = myStack.Pop();
                    ctok.Add(indent, bstack);
                }
                // Variable elements go after the digits, so a total of 5 with variable x yields
                // the digit 5 followed by the cloned elements of x.
                if (variableMulti != null)
                {
                    foreach (MyBase myvar in variableMulti.list)
                    {
                        // Each cloned element has setMathType called before it joins ctok.
                        myvar.setMathType(indent, debug_this: debug_this);
                        ctok.Add(indent, myvar);
                    }
                }
                // The flag is set on ctok itself, the token inside the new group.
                ctok.combinedInsert = true;
                // Placed before firstTerm on the list that is written back, in its own group with
                // the first term's implied plus, so the merged term takes the first term's position.
                FencedToks cterm = new FencedToks(indent, ctok);
                cterm.setisImpliedPlus(indent, firstTerm.isImpliedPlus);
                // Links ctok to the token list of its new group before the parentheses are
                // inserted around it.
                ctok.tok_listImOn = cterm.tokenList;
                // The insert goes into the live fList, not into the caller's snapshot, which is
                // why the caller must stop its walk after a merge.
                fList.InsertBefore(cterm, firstTerm);

                // A negative result gets a left parenthesis inserted before ctok's group and a
                // right parenthesis after it, so -2 is written as (-2).
                if (addNegSign == true)
                {
                    MyToken ltok = new MyToken();
                    MyBase lpar = MakeFromXml(indent, mo(Entity.lpar, MyAttrs.attr___my_matched_h_r(true)), false);
                    lpar.setMathType(indent, debug_this: debug_this);
                    ltok.Add(indent, lpar);
                    insert_beforeGroup(indent + "lpar:      ", ctok, ltok, debug_this, "findAndCombineAdditive", "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs", 784);
                    // A new token is made for the right parenthesis, since the first one has
                    // already been handed to insert_beforeGroup.
                    ltok = new MyToken();
                    lpar = MakeFromXml(indent, mo(Entity.rpar, MyAttrs.attr___my_matched_h_l(true)), false);
                    lpar.setMathType(indent, debug_this: debug_this);
                    ltok.Add(indent, lpar);
                    insert_afterGroup(indent + "lpar:      ", ctok, ltok, debug_this, "findAndCombineAdditive", "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs", 792);
                }
            }
            return ret;
        }
        /// <summary>
        /// A term multiplied onto the one before it (the tokenizer's invisible times), one that
        /// the next term is multiplied onto, or one holding such a product (the +42(x+3) of
        /// 1+42(x+3)).
        /// </summary>
        static bool isProductPart(FencedToks term, MyLinkedList<FencedToks> fList)
        {
            // The list is copied on every call to find the term's position, which is needed to
            // look at the term that follows it.
            FencedToks[] terms = fList.ToArray();
            int idx = Array.IndexOf(terms, term);
            // Three tests in order: the term carries the invisible times itself, the next term
            // carries it so this term is the left factor, or one of the term's own tokens is a
            // FencedToks carrying it. Example: in 2(3x), (3x) passes the first test and 2 the
            // second.
            return term.isInvisibleTimes || (idx + 1 < terms.Length && terms[idx + 1].isInvisibleTimes)
                || Array.Exists(term.tokenList.ToArray(), t => t is FencedToks f && f.isInvisibleTimes);
        }
        /// <summary>
        /// Returns the decimal digits of the absolute value of num as mn elements, with the sign in
        /// isNeg. The lowest digit is pushed first, so popping gives the highest first. Example:
        /// -42 pushes 2 then 4 and sets isNeg, and popping gives 4, 2. A num of 0 pushes nothing,
        /// so the stack comes back empty.
        /// </summary>
        public static MyStackList<MyBase> getNumberStack(string indent, int num, out bool isNeg, bool debug_this)
        {
            MyStackList<MyBase> myStack = new MyStackList<MyBase>();
            isNeg = false;
            // The sign is taken off before the digit loop, because that loop only runs while num
            // is positive.
            if (num < 0)
            {
                num *= -1;
                isNeg = true;
            }
            while (num > 0)
            {
                int digit       = num % 10;
                num             = num / 10;
                MyBase undone    = MakeFromXml(indent, mn(digit), false);
                undone.setMathType(indent, debug_this: debug_this);
                myStack.Push(undone);
            }
            return myStack;
        }



        /// <summary>
        /// Multiplies two tokens. Each is split into numerator and denominator integers, variable
        /// elements and nested token lists. The integers are multiplied, the element and token
        /// lists are joined with tok1's first, and a new FencedToks is built from the result.
        /// Example: if tok1 yields 2 with x and tok2 yields 3 with y, the result holds one mrow of
        /// 6, x, y and has no denominator.
        /// </summary>
        public static FencedToks? doMultiply(string indent, MyToken? tok1, MyToken? tok2, bool debug_this)
        {
            FencedToks? ftok1 = null;
            FencedToks? ftok2 = null;

            if (debug_this == true)
            {
                MyDebug.DPrint(sprintf("{0}======= Enter: =======================================================================================================",
                    indent),
                    false,
                    "doMultiply",
                    "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                    825);
            }
            if (debug_this == true)
            {
                MyDebug.DPrint(sprintf("{0}======= Enter: =======================================================================================================",
                    indent),
                    false,
                    "doMultiply",
                    "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                    826);
            }
            // These raw dumps of both inputs run whether or not debug_this is set.
            Dump_MyToken_raw(indent + "tok1: ", tok1);
            Dump_MyToken_raw(indent + "tok2: ", tok2);

            // ftok1 is non-null exactly when tok1 is a FencedToks. That decides which extraction
            // call is used for it below.
            if (tok1 is FencedToks)
            {
                ftok1 = tok1 as FencedToks;
            }
            if (tok2 is FencedToks)
            {
                ftok2 = tok2 as FencedToks;
            }
            if (debug_this == true)
            {
                if (ftok1 != null)
                {
                    MyDebug.DPrint(sprintf("{0}       ftok1: {1} {2}  {3}  ", indent, ftok1.namedPtr, ftok1.ToString(), ftok1.ToString_long()),
                        false,
                        "doMultiply",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        836);
                }
                else
                {
                    MyDebug.DPrint(sprintf("{0}        tok1: {1} {2}  {3}  ", indent, tok1.namedPtr, tok1.ToString(false), tok1.ToString_long()),
                        false,
                        "doMultiply",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        837);
                }
                if (ftok2 != null)
                {
                    MyDebug.DPrint(sprintf("{0}       ftok2: {1} {2}  {3}  ", indent, ftok2.namedPtr, ftok2.ToString(), ftok2.ToString_long()),
                        false,
                        "doMultiply",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        838);
                }
                else
                {
                    MyDebug.DPrint(sprintf("{0}        tok2: {1} {2}  {3}  ", indent, tok2.namedPtr, tok2.ToString(false), tok2.ToString_long()),
                        false,
                        "doMultiply",
                        "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                        839);
                }

            }

            //      numerator
            int numer1 = 0;
            // A denominator of 1 is the neutral starting value, so an operand with no denominator
            // leaves the product of denominators unchanged.
            int denom1 = 1;
            MyLinkedList<MyBase> numMath1 = null;
            MyLinkedList<MyBase> denMath1 = null;
            MyLinkedList<MyToken> numToks1 = null;
            MyLinkedList<MyToken> denToks1 = null;
            int numer2 = 0;
            int denom2 = 1;
            MyLinkedList<MyBase> numMath2 = null;
            MyLinkedList<MyBase> denMath2 = null;
            MyLinkedList<MyToken> numToks2 = null;
            MyLinkedList<MyToken> denToks2 = null;

            // When ftok1's name contains this marker, its raw tokens are dumped.
            if (ftok1 != null && ftok1.namedPtr.Contains("F___20") == true) 
            {
                Dump_MyToken_raw(indent, ftok1);
            }
            if (ftok1 != null)
            {
                // For a plain token, getComponents fills the numerator only, so denom1 stays 1 and
                // the denominator lists stay null.
                FencedToks.extractComponents(indent, ftok1, out numer1, out denom1, out numMath1, out denMath1, out numToks1, out denToks1, debug_this: false);
            }
            else
            {
                // numer1 is passed by ref with its starting value 0.
                tok1.getComponents(indent, ref numer1, out numMath1, out numToks1, debug_this: false);
            }
            if (debug_this == true)
            {
                MyDebug.DPrint(sprintf("{0}        tok1: {1}  str: '{2}'  vars: '{3}'    num/var  n: {4}  vars: '{5}'   d: {6}  vars: '{7}'",
                    indent,
                    tok1.namedPtr,
                    tok1.ToString(false),
                    tok1.ToString_long(),
                    numer1,
                    MyToken.getMathString(numMath1),
                    denom1,
                    MyToken.getMathString(denMath1)),
                    false,
                    "doMultiply",
                    "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                    867);
            }

            // The second operand is split the same way as the first, by the same choice between
            // FencedToks and plain token.
            if (ftok2 != null)
            {
                FencedToks.extractComponents(indent, ftok2, out numer2, out denom2, out numMath2, out denMath2, out numToks2, out denToks2, debug_this: false);
            }
            else
            {
                tok2.getComponents(indent, ref numer2, out numMath2, out numToks2, debug_this: false);
            }
            if (debug_this == true)
            {
                MyDebug.DPrint(sprintf("{0}        tok2: {1}  str: '{2}'  vars: '{3}'    num/var  n: {4}  vars: '{5}'   d: {6}  vars: '{7}'",
                    indent,
                    tok2.namedPtr,
                    tok2.ToString(false),
                    tok2.ToString_long(),
                    numer2,
                    MyToken.getMathString(numMath2),
                    denom2,
                    MyToken.getMathString(denMath2)),
                    false,
                    "doMultiply",
                    "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                    872);
            }

            //-------------------------------------------------------
            int new_numer = 0;
            // new_denom starts at 0 and only takes a product when both denominators are nonzero.
            int new_denom = 0;
            MyLinkedList<MyBase> new_numMath = null;
            MyLinkedList<MyBase> new_denMath = null;

            // If either numerator integer is 0, new_numer stays 0. Otherwise it is the signed
            // product: -2 and 3 give -6.
            if (numer1 != 0 && numer2 != 0)
            {
                new_numer = numer1 * numer2;
            }
            //  denomenator
            if (denom1 != 0 && denom2 != 0)
            {
                // Two plain operands give 1 × 1 = 1; a 0 on either side leaves new_denom at 0.
                new_denom = denom1 * denom2;
            }

            // Numerator elements from tok1 come first, then those from tok2, so x times y lists x
            // then y. The list is created only when a side has elements, so a product with no
            // variables keeps new_numMath null.
            if (numMath1 != null)
            {
                if (new_numMath == null)
                {
                    new_numMath = new MyLinkedList<MyBase>();
                }
                foreach (MyBase b in numMath1)
                {
                    new_numMath.Add(b);
                }
            }
            if (numMath2 != null)
            {
                if (new_numMath == null)
                {
                    new_numMath = new MyLinkedList<MyBase>();
                }
                foreach (MyBase b in numMath2)
                {
                    new_numMath.Add(b);
                }
            }

            // Denominator elements are joined the same way, tok1's first, and new_denMath stays
            // null when neither side has any.
            if (denMath1 != null)
            {
                if (new_denMath == null)
                {
                    new_denMath = new MyLinkedList<MyBase>();
                }
                foreach (MyBase b in denMath1)
                {
                    new_denMath.Add(b);
                }
            }
            if (denMath2 != null)
            {
                if (new_denMath == null)
                {
                    new_denMath = new MyLinkedList<MyBase>();
                }
                foreach (MyBase b in denMath2)
                {
                    new_denMath.Add(b);
                }
            }
            if (debug_this == true)
            {
                MyDebug.DPrint(sprintf("{0}   new_numer: === {1} === {2} ===     new_denom:  === {3} === {4} === ",
                    indent,
                    new_numer,
                    MyToken.getMathString(new_numMath),
                    new_denom,
                    MyToken.getMathString(new_denMath)),
                    false,
                    "doMultiply",
                    "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                    909);
            }

            // numer and denom are built by concatenating the markup of each element in order. The
            // integers are put in front of them further down.
            string  numer = "";
            string  denom = "";
            if (isValid(new_numMath, 1))
            {
                foreach (MyBase bse in new_numMath)
                {
                    numer += bse.getXml(indent);
                }
            }
            if (isValid(new_denMath, 1))
            {
                foreach (MyBase bse in new_denMath)
                {
                    denom += bse.getXml(indent);
                }
            }
            // A coefficient of 1 beside variables is left out, so 1 times x is written as x. A
            // coefficient standing alone, or any other value with variables, is written.
            bool show_numer = true;
            bool show_denom = false;
            if (isValid(new_numMath, 1) && new_numer == 1)
            {
                show_numer = false;
            }
            // A denominator is written when it has variables or its integer is not 1. It is hidden
            // when denominator variables are present and the denominator integer is 1.
            if (isValid(new_denMath, 1) || new_denom != 1)
            {
                if (isValid(new_denMath, 1) && new_denom == 1)
                {
                    show_denom = false;
                }
                else
                    show_denom = true;
            }

            if (show_numer == true)
            {
                // The integer is written as its absolute value; the sign is carried separately by
                // addNegSign below.
                numer = ML.mn(Math.Abs(new_numer)) + numer;       //  prepend the numerator integer
            }
            if (show_denom == true)
            {
                denom = ML.mn(Math.Abs(new_denom)) + denom;       //  prepend the denominator integer
            }

            //  check for negative terms
            bool addNegSign = false;
            // The sign comes from new_numer and new_denom. A negative in exactly one of them marks
            // the term negative, and a negative in both cancels. Since these are already products,
            // -2 times -3 gives new_numer 6 and no flag.
            if (new_numer < 0)
                addNegSign = !addNegSign;
            if (new_denom < 0)
                addNegSign = !addNegSign;

            //  make the fenced term / MRow for this new term

            if (isValid(new_denMath, 1) == false && new_denom == 1)
            {
                // With no denominator variables and a denominator of 1 there is nothing to divide
                // by, so denom is emptied and no denominator markup is written.
                denom = "";
            }
            if (debug_this == true)
            {
                MyDebug.DPrint(sprintf("{0}  numer: {1}", indent, numer),
                    false,
                    "doMultiply",
                    "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                    950);
            }
            if (debug_this == true)
            {
                MyDebug.DPrint(sprintf("{0}  denom: {1}", indent, denom),
                    false,
                    "doMultiply",
                    "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                    951);
            }

            // Nested token lists from both operands are gathered, tok1's first, for the numerator
            // and for the denominator.
            MyLinkedList<MyToken>  ctok_numToks = new MyLinkedList<MyToken>();
            MyLinkedList<MyToken>  ctok_denToks = new MyLinkedList<MyToken>();
            if (isValid(numToks1, 1))
            {
                foreach (MyToken myTok in numToks1)
                {
                    ctok_numToks.Add(myTok);
                }
            }
            if (isValid(numToks2, 1))
            {
                foreach (MyToken myTok in numToks2)
                {
                    ctok_numToks.Add(myTok);
                }
            }

            if (isValid(denToks1, 1))
            {
                foreach (MyToken myTok in denToks1)
                {
                    ctok_denToks.Add(myTok);
                }
            }
            if (isValid(denToks2, 1))
            {
                foreach (MyToken myTok in denToks2)
                {
                    ctok_denToks.Add(myTok);
                }
            }
            bool isFraction = false;
            bool isZero = false;
            // isZero is set when either gathered token list has entries. Together with isFraction
            // and addNegSign it picks the nested layout below.
            if (isValid(ctok_numToks, 1) == true || isValid(ctok_denToks, 1) == true)
            {
                isZero = true;
            }
            // The result is a fraction when there is denominator markup or there are denominator
            // tokens.
            if (isValid(denom) || isValid(ctok_denToks, 1))
            {
                isFraction = true;
            }

            FencedToks ret = new FencedToks(indent);
            if (isFraction == true)
                ret.isFraction = true;
            // The negative sign is recorded as a flag on the result rather than as an element in
            // its markup.
            if (addNegSign == true)
                ret.setisFencedNegative(indent, addNegSign);

            // Nested layout: ret holds a numerator group and, for a fraction, a denominator group.
            // Each group gets the integer-and-variable markup as one mrow token, followed by the
            // gathered tokens, and is marked fenced when such tokens are present.
            if (isZero || isFraction || addNegSign)
            {
                FencedToks numersTok = new FencedToks(indent);
                // denomTok is created in every case but added to ret only for a fraction.
                FencedToks denomTok = new FencedToks(indent);
                if (isValid(numer))
                {
                    //  numerator
                    numer = ML.mrow(numer);
                    // setMathType is skipped if MakeFromXml returns null; the token is created
                    // either way.
                    MyBase numerMath = MakeFromXml(indent, numer, false);
                    numerMath?.setMathType(indent);
                    MyToken nTok = new MyToken(indent, numerMath, null, true);
                    numersTok.Add(indent, nTok);
                }
                if (isValid(ctok_numToks, 1))
                {
                    numersTok.isFenced = true;
                    foreach (MyToken tok in ctok_numToks)
                    {
                        numersTok.Add(indent, tok);
                    }
                }
                ret.Add(indent, numersTok);
                if (isFraction == true)
                {
                    if (isValid(denom))
                    {
                        //  denomenator
                        denom = ML.mrow(denom);
                        MyBase denMath = MakeFromXml(indent, denom, false);
                        denMath?.setMathType(indent);
                        MyToken dTok = new MyToken(indent, denMath, null, true);
                        denomTok.Add(indent, dTok);
                    }
                    if (isValid(ctok_denToks, 1))
                    {
                        denomTok.isFenced = true;
                        foreach (MyToken tok in ctok_denToks)
                        {
                            denomTok.Add(indent, tok);
                        }
                    }
                    ret.Add(indent, denomTok);
                }
            }
            else
            {
                // Flat layout, used when the result has no nested tokens, no denominator and no
                // negative sign: the mrow token goes straight onto ret.
                if (isValid(numer))
                {
                    //  numerator
                    numer = ML.mrow(numer);
                    MyBase numerMath = MakeFromXml(indent, numer, false);
                    numerMath?.setMathType(indent);
                    // This dump and ret.Dump below print whether or not debug_this is set.
                    numerMath?.DumpAll(indent);
                    MyToken dTok = new MyToken(indent, numerMath, null, true);
                    ret.Add(indent, dTok);
                }
                if (isValid(ctok_numToks, 1))
                {
                    ret.isFenced = true;
                    foreach (MyToken tok in ctok_numToks)
                    {
                        ret.Add(indent, tok);
                    }
                }
                ret.Dump(indent);
            }


            if (debug_this == true)
            {
                MyDebug.DPrint(sprintf("{0}======= Leaving: =======================================================================================================",
                    indent),
                    false,
                    "doMultiply",
                    "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                    1042);
            }
            if (debug_this == true)
            {
                MyDebug.DPrint(sprintf("{0}======= Leaving: =======================================================================================================",
                    indent),
                    false,
                    "doMultiply",
                    "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                    1043);
            }
            return ret;
        }


        /// <summary>
        /// Combines the tokens inside every FencedToks of fencedList and passes the token list,
        /// together with FTok, to Math_combineMult_recur. It then replaces the contents of
        /// fencedList with that token list converted back to FencedToks.
        /// </summary>
        public static void      Math_combineMult(string indent, FencedToks FTok, MyLinkedList<FencedToks> fencedList, bool debug_this = true)
        {
            // castListToMyToks gives the MyToken list that both the combine loop and the recursive
            // step work on.
            MyLinkedList<MyToken>   tokList = FencedToks.castListToMyToks(indent, fencedList, debug_this);
            foreach (MyToken tok in tokList)
            {
                // Only FencedToks entries have their tokens combined; other tokens are left as
                // they are.
                if (tok is FencedToks)
                {
                    (tok as FencedToks).combine_MyTokens(indent);
                }
            }
            string  eqstr;
            // The returned string is printed below, with [Plus] and [Neg] markers turned into
            // readable signs.
            eqstr = DumpList_Fenced(indent, tokList, true, "Math_combineMult", "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs", 1058);

            if (debug_this == true)
            {
                MyDebug.DPrint(sprintf("{0} after combine_MyTokens: ====================================================== after combine_MyTokens ======================================================",
                    indent),
                    false,
                    "Math_combineMult",
                    "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                    1059);
            }
            if (debug_this == true)
            {
                MyDebug.DPrint(sprintf("{0} after combine_MyTokens: eq_str:        {1}",
                    indent,
                    eqstr?.Replace("[Plus]", " + ")?.Replace("[Neg]", "-")?.Replace("+", " + ")),
                    false,
                    "Math_combineMult",
                    "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                    1060);
            }
            if (debug_this == true)
            {
                MyDebug.DPrint(sprintf("{0} after combine_MyTokens: ====================================================== after combine_MyTokens ======================================================",
                    indent),
                    false,
                    "Math_combineMult",
                    "/Users/garnetia/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs",
                    1061);
            }

            // Runs after every group in tokList has had combine_MyTokens called on it.
            Math_combineMult_recur(indent, FTok, tokList, debug_this);

            // The products made at this level are on tokList; the caller writes fencedList back.
            fencedList.Clear(indent);
            // Clearing first and then adding each converted entry leaves fencedList holding
            // exactly the converted contents of tokList, in tokList's order. ToArray takes a copy
            // of the converted list before the adds begin.
            foreach (FencedToks ftok in FencedToks.convertListToFencedToks(indent, tokList).ToArray()) fencedList.Add(ftok);
        }
    }
}
