/*
 * Builds nested FencedToks groups from a MathML-style MyBase tree, prints those groups for
 * debugging, and tidies the tree by removing empty containers. loadFToks_recur walks a node's
 * children in order and opens and closes FencedToks through pushFencedToks and popFencedToks on a
 * local stack as it meets brackets, signs, products and fractions, while runs of plain elements
 * are gathered into MyToken objects. The DumpList_Fenced and Dump_MyToken methods rebuild a
 * bracketed string from such groups, and the _raw variants print each group's flags line by line.
 * RemoveEmptyStks repeats a recursive pass that deletes empty containers and gives empty fraction
 * denominators a 1, until a pass changes nothing. The entity helpers say which operators and
 * brackets may not begin or end an expression.
 */
using System.Text;
using MathNet.Numerics;

namespace EqE_App
{
    public abstract partial class MyBase : MyUniveralBase
    { 

        /// <summary>
        /// Walks the children of top and files them into Current_ftok and the groups it opens:
        /// brackets, '+', '-', products and fractions each push a new group, ')' and '+' pop
        /// groups, and plain elements are appended as MyToken objects to whichever group is
        /// current. Children that have children of their own are walked by a recursive call that
        /// receives the same current group. lastMB is the previous sibling, or the caller's value
        /// for the first child.
        /// </summary>
        public static void loadFToks_recur(string indent, MyBase top, MyBase lastMB,
            FencedToks Current_ftok, FencedToks top_ftok, bool debug_this)
        {
            // A leaf adds nothing here; a leaf's own content is added by the caller's general
            // branch.
            if (!top.HasChildren())
            {
                return;
            }

            // ops becomes true once a '+' has opened a term group at this level, and minus becomes
            // true once a '-' has opened a negative group. Either flag tells the next '+' to pop
            // that group first, so that terms become siblings rather than nesting.
            bool ops = false;
            bool minus = false;

            if (MyToken.debug_verbose) DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}Current_ftok:  {1}        MB: {2}", indent, Current_ftok?.namedPtr, top.namedPtr));

            top.DumpAll(indent);

            // curTok collects consecutive plain elements. It is reset to null whenever a bracket,
            // operator or container intervenes, so the next plain element starts a new MyToken in
            // the current group.
            MyToken curTok = null;
            MyStackList<FencedToks> stack = new();
            // Each open bracket keeps the ops/minus of the level outside it and the stack depth
            // before its group, so the bracket's own terms start afresh and ')' closes back there.
            MyStackList<(bool ops, bool minus, int depth)> braces = new();
            // Iterates over an array snapshot of the children, in order.
            MyForEach<MyBase> fe1 = new(top.ChildListToArray());
            while (fe1.inRange)
            {
                MyBase mb = fe1.current;
                bool called_loadFToks_recur = false;

                if (mb.isLeftBrace)
                {
                    if (MyToken.debug_verbose) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0, -30}MB:     {1, -10}                                     Left:   {2}           last: {3}",
                        indent + Current_ftok?.namedPtr, 
                        Current_ftok?.namedPtr,
                        mb?.ToMathString(false), mb?.namedPtr, lastMB?.namedPtr));

                    // The depth is recorded before the push, so the matching ')' pops the
                    // bracket's own group and every term or factor group opened inside it.
                    braces.Push((ops, minus, stack.Count));
                    ops = minus = false;
                    Current_ftok = pushFencedToks(ref indent, 
                        Current_ftok, stack, (lastMB != null ? lastMB.isOp_Multiply : false), MyToken.debug_verbose);
                    Current_ftok.isFenced = true;
                    // If the bracket starts the child list (lastMB is null), neither flag is set.
                    // After '+' the bracket is a new additive term. After anything else except
                    // another '(', it is an implied product, as in 2(x+1).
                    if (lastMB != null)
                    {
                        if (lastMB.isOp_Plus)
                        {
                            Current_ftok.setisImpliedPlus(indent, true);
                        }
                        else if (!lastMB.isLeftBrace)
                        {
                            Current_ftok.setisInvisibleTimes(indent, true);
                        }
                    }

                    // Plain elements inside the bracket must start a fresh token in the new group.
                    curTok = null;
                }
                else if (mb.isRightBrace)
                {
                    if (MyToken.debug_verbose) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0, -30}MB:     {1, -10}                                     Right:   {2}           last: {3}",
                        indent + Current_ftok?.namedPtr,
                        mb?.ToMathString(false), mb?.namedPtr, lastMB?.namedPtr));

                    // Each ')' consumes the record pushed by its matching '('.
                    var brace = braces.Pop();
                    // The do-while always pops at least once and keeps popping down to the saved
                    // depth. Example for "(a+b)": '(' saves depth 0 and pushes (count 1), '+'
                    // pushes (count 2), then ')' pops to 1, pops again to 0, and stops.
                    do { Current_ftok = popFencedToks(ref indent, stack, MyToken.debug_verbose); } while (stack.Count > brace.depth);
                    (ops, minus) = (brace.ops, brace.minus);

                    curTok = null;
                }
                else if (mb.isOp_Minus)
                {
                    // '-' opens a group flagged negative and as an implied plus, so a-b is held as
                    // a+(-b). Unlike '+', it does not pop a group that an earlier '+' left open,
                    // so that group stays open around the negative group.
                    Current_ftok = pushFencedToks(ref indent, Current_ftok, stack, (lastMB != null ? lastMB.isOp_Multiply : false), MyToken.debug_verbose);
                    Current_ftok.setisFencedNegative(indent, true);
                    minus = true;
                    Current_ftok.setisImpliedPlus(indent, true);

                    if (MyToken.debug_verbose) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0, -30}MB:     {1, -10}                                     minus:   {2}           last: {3}",
                        indent + Current_ftok?.namedPtr, 
                        mb?.ToMathString(false), mb?.namedPtr, lastMB?.namedPtr));

                    curTok = null;
                }
                else if (mb.isOp_Plus)
                {
                    if (MyToken.debug_verbose) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0, -30}MB:     {1, -10}                                plus/minus:    {2}           last: {3}", 
                        indent + Current_ftok?.namedPtr, 
                        mb?.ToMathString(false), mb?.namedPtr, lastMB?.namedPtr));

                    // This pop closes the term group left open by the previous '+' or '-'. Example
                    // "a+b+c": the first '+' only pushes, and the second '+' pops and pushes, so
                    // the stack depth stays at 1 and both terms are siblings.
                    if (ops || minus)
                    {
                        Current_ftok = popFencedToks(ref indent, stack, MyToken.debug_verbose);
                    }
                    ops = true;
                    // minus is cleared because the negative group it referred to has just been
                    // popped or replaced.
                    minus = false;
                    Current_ftok = pushFencedToks(ref indent, Current_ftok, stack, (lastMB != null ? lastMB.isOp_Multiply : false), MyToken.debug_verbose);
                    Current_ftok.setisImpliedPlus(indent, true);

                    curTok = null;
                }
                else if (mb.isOp_Multiply || mb.isInvisibleTimes)
                {
                    if (MyToken.debug_verbose) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0, -30}MB:     {1, -10}                                multiply:    {2}           last: {3}", 
                        indent + Current_ftok?.namedPtr,
                        mb?.ToMathString(false), mb?.namedPtr, lastMB?.namedPtr));

                    // A product pushes without popping and leaves ops and minus unchanged, so the
                    // factor group nests inside the current term until a later pop closes it.
                    Current_ftok = pushFencedToks(ref indent, Current_ftok, stack, (lastMB != null ? lastMB.isOp_Multiply : false), MyToken.debug_verbose);
                    Current_ftok.setisInvisibleTimes(indent, true);
                    // A factor is explicitly not an additive term, even if it follows a '+'.
                    Current_ftok.setisImpliedPlus(indent, false);

                    curTok = null;
                }
                else if (mb.isFraction)
                {
                    // This outer group stands for the whole fraction and will hold one child group
                    // for the numerator and one for the denominator.
                    Current_ftok = pushFencedToks(ref indent, Current_ftok, stack, (lastMB != null ? lastMB.isOp_Multiply : false), MyToken.debug_verbose);
                    if (MyToken.debug_verbose) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0, -20}MB:     {1, -10}                                function:     {2}           last: {3}",
                        indent + Current_ftok?.namedPtr, 
                        mb?.ToMathString(false), mb?.namedPtr, lastMB?.namedPtr));
                    if (mb.isFraction)
                    {
                        Current_ftok.isFraction = true;
                        if (mb.isFenced)
                        {
                            Current_ftok.isFenced = true;
                        }

                        // A fenced fraction keeps its numerator/denominator pair under ChildAt(1),
                        // and an unfenced one keeps it under ChildAt(0). In that pair, child 0 is
                        // the numerator and child 1 is the denominator.
                        MyBase numerator = ((mb.isFenced) ? mb.ChildAt(1).ChildAt(0) : mb.ChildAt(0).ChildAt(0));
                        MyBase denominator = ((mb.isFenced) ? mb.ChildAt(1).ChildAt(1) : mb.ChildAt(0).ChildAt(1));

                        // Clearing lastMB makes the multiply flag false for both part groups, and
                        // each recursive walk starts with no previous sibling.
                        lastMB = null;

                        // Each part is walked between its own push and pop, so the stack depth is
                        // the same before and after each part and the two parts become sibling
                        // groups.
                        Current_ftok = pushFencedToks(ref indent, Current_ftok, stack, (lastMB != null ? lastMB.isOp_Multiply : false), MyToken.debug_verbose);
                        loadFToks_recur(indent, numerator, lastMB, Current_ftok, top_ftok, debug_this);
                        Current_ftok = popFencedToks(ref indent, stack, MyToken.debug_verbose);
                        Current_ftok = pushFencedToks(ref indent, Current_ftok, stack, (lastMB != null ? lastMB.isOp_Multiply : false), MyToken.debug_verbose);
                        loadFToks_recur(indent, denominator, lastMB, Current_ftok, top_ftok, debug_this);
                        Current_ftok = popFencedToks(ref indent, stack, MyToken.debug_verbose);
                    }

                    // Closes the fraction's outer group and returns to the depth before the
                    // fraction.
                    Current_ftok = popFencedToks(ref indent, stack, MyToken.debug_verbose);
                    lastMB = null;

                    // The numerator and denominator have already been walked, so the generic
                    // descent below is skipped for this node.
                    called_loadFToks_recur = true;
                }
                else if (mb.isInternal)
                {
                    if (MyToken.debug_verbose) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0, -30}MB:     {1, -10}                                isInternal:   {2}           last: {3}", 
                        indent + Current_ftok?.namedPtr, 
                        mb?.ToMathString(false), mb?.namedPtr, lastMB?.namedPtr));

                    // An internal node adds no token of its own. Its children are still walked by
                    // the generic recursion below, using the current group.
                    curTok = null;
                }
                else if (mb.isFencedMrow)
                {
                    if (MyToken.debug_verbose) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0, -30}MB:     {1, -10}                                isFencedMrow: {2}           last: {3}", 
                        indent + Current_ftok?.namedPtr,
                        mb?.ToMathString(false), mb?.namedPtr, lastMB?.namedPtr));
                    curTok = null;
                }
                else
                {
                    if (MyToken.debug_verbose) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0, -30}MB:     {1, -10}                                general:      {2}           last: {3}", 
                        indent + Current_ftok?.namedPtr, 
                        mb?.ToMathString(false), mb?.namedPtr, lastMB?.namedPtr));

                    // These nodes are added whole to the current token, and the generic descent
                    // into their children is skipped.
                    if (mb.isSqrt || mb.isMRoot || mb.isTable || mb.M_isSub || mb.isSup || mb.isSubSup)
                    {
                        called_loadFToks_recur = true;
                    }

                    // When the previous sibling was '+', the current group is marked as an
                    // additive term.
                    if (lastMB != null && lastMB.isOp_Plus)
                    {
                        Current_ftok?.setisImpliedPlus(indent, true);
                    }

                    if (curTok == null)
                    {
                        // The new token is appended to the current group's tokenList, and
                        // following plain elements join it until curTok is reset.
                        curTok = new MyToken(indent, Current_ftok.tokenList);
                    }

                    curTok.Add(indent, mb);

                }


                // Descends into the children with a deeper indent and the same current group.
                // curTok is reset so that elements after this container start a new token.
                if (mb.HasChildren() && !called_loadFToks_recur)
                {
                    loadFToks_recur(indent + "    ",
                            mb, lastMB, Current_ftok, top_ftok, debug_this);
                    curTok = null;
                }

                // The previous sibling drives the '(' flags, the multiply flag passed to
                // pushFencedToks, and the '+' check in the general branch.
                lastMB = mb;

                fe1.next();
            }


        }

        /// <summary>
        /// Converts the FencedToks list with castListToMyToks and forwards the caller information,
        /// so the debug header names the original caller rather than this overload.
        /// </summary>
        public static string DumpList_Fenced(string indent, MyLinkedList<FencedToks> fencedList, bool stringOnly = false,
            [System.Runtime.CompilerServices.CallerMemberName] string m = "",
            [System.Runtime.CompilerServices.CallerFilePath] string f = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int l = 0)
        {
            return DumpList_Fenced(indent, FencedToks.castListToMyToks(indent, fencedList), stringOnly, m, f, l);
        }

        public static string DumpList_Fenced(string indent, MyLinkedList<MyToken> list, bool stringOnly = false,
            [System.Runtime.CompilerServices.CallerMemberName] string m = "",
            [System.Runtime.CompilerServices.CallerFilePath] string f = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int l = 0)
        {

            // The raw flag view is printed first, and its returned string is discarded.
            DumpList_Fenced_raw(indent, list, false, m, f, l);

            // The static debug_dump_string is cleared on every call.
            debug_dump_string = "";
            string accum_string = "";
            if (list != null)
            {
                MyLinkedList<MyToken> tokList = list;

                // A null list, or one that APP.isNonZero rejects, yields an empty string and no
                // header.
                if (APP.isNonZero(tokList, 1))
                {
                    DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}{1}    DumpList_Fenced ^^^^^^^^  count: {2} ^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^",
                                indent, tokList.namedPtr, tokList.Count), false, m, f, l);
                    string named_indent = "";
                    // Starts with lastTokWas_lpar false, so '+' tokens at the top level are
                    // printed.
                    accum_string = DumpList_FList_recur(indent, named_indent, tokList, false, stringOnly);
                }

            }
            return accum_string;
        }

        /// <summary>
        /// Concatenates the dump of each token in list order and passes the same lastTokWas_lpar to
        /// every one of them.
        /// </summary>
        public static string DumpList_FList_recur(string indent, string named_indent,
            MyLinkedList<MyToken> fencedList, bool lastTokWas_lpar, bool stringOnly = false)
        {
            string return_str = "";
            if (APP.isNonZero(fencedList, 1))
            {
                MyForEach<MyToken> fe1 = new(fencedList.ToArray());
                while (fe1.inRange)
                {
                    MyToken tok = fe1.current;
                    return_str += Dump_MyToken(indent, named_indent, tok, lastTokWas_lpar, stringOnly);
                    fe1.next();
                }
            }
            return return_str;
        }
        /// <summary>
        /// Builds the display string of one token. A group writes its own ToString(), then "(" if
        /// it is fenced, then "(-" if it is negative, then its contents, and closes in reverse
        /// order. Example: a fenced negative group holding x gives its ToString() followed by
        /// "((-x))".
        /// </summary>
        public static string Dump_MyToken(string indent, string named_indent_org, MyToken tok, bool lastTokWas_lpar, bool stringOnly = false)
        {
            StringBuilder sb = new StringBuilder();

            string named_indent = named_indent_org;
            // named_indent grows by each token's namedPtr on the way down and labels the debug
            // lines with the path.
            named_indent = named_indent_org + tok.namedPtr + ": ";

            if (tok is FencedToks)
            {

                FencedToks ftok = (tok as FencedToks);
                string fencode_string = ftok.ToString();
                sb.AppendFormat("{0}", fencode_string);
                if (ftok.isFenced)
                {
                    sb.AppendFormat("{0}", "(");
                }

                if (ftok.isFencedNegative)
                {
                    sb.Append('(');
                    sb.Append('-');
                }

                // A function group prints as a name followed by comma-separated arguments, each
                // argument being one child token.
                if (ftok.isFunction)
                {
                    if (!stringOnly) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1,-55} {2, -20}                             {3}", indent, named_indent,
                            (tok as FencedToks).ToString(), (tok as FencedToks).ToString_long()));


                    if (ftok.isFraction)
                    {
                        sb.Append("Frac");
                    }
                    else
                    {
                        sb.Append("Unknown Function ");
                    }
                    sb.AppendFormat("{0}", "(");

                    // From here down, lastTokWas_lpar is true for every argument and for
                    // everything nested in it, so plain tokens whose text contains '+' are left
                    // out of the arguments.
                    lastTokWas_lpar = true;
                    MyForEach<MyToken> fe1 = new(ftok.tokenList.ToArray());
                    while (fe1.inRange)
                    {
                        // A comma goes before every argument except the first.
                        if (fe1.idx > 0)
                        {
                            sb.AppendFormat(",");
                        }
                        MyToken mt = fe1.current;
                        string ss;
                        // The raw flag view of each argument is only printed, and its string is
                        // not used.
                        Dump_MyToken_raw(indent, "           >>>>>> ", mt, false);
                        ss = Dump_MyToken(indent, named_indent, mt, lastTokWas_lpar, stringOnly);

                        sb.AppendFormat("{0}", ss);

                        fe1.next();
                    }
                    sb.AppendFormat("{0}", ")");

                }
                else
                {
                    if (!stringOnly) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1,-55} {2, -20}                             {3}", indent, named_indent, ftok.ToString(), ftok.ToString_long()));

                    // A non-function group concatenates its children with no separator and passes
                    // lastTokWas_lpar through unchanged.
                    string ss = DumpList_FList_recur(indent, named_indent, ftok.tokenList, lastTokWas_lpar, stringOnly);
                    sb.AppendFormat("{0}", ss);

                }

                // The closing brackets mirror the opening ones in reverse, so that "(-" is closed
                // before the fencing "(".
                if (ftok.isFencedNegative)
                {
                    sb.Append(')');
                }

                if (ftok.isFenced)
                {
                    sb.AppendFormat("{0}", ")");
                }

            }
            else
            {
                string str = tok.ToString(true);

                // A skipped token also produces no debug line.
                if (lastTokWas_lpar && str.Contains("+"))
                {
                    // do not print
                }
                else
                {
                    sb.AppendFormat("{0}", str);
                    if (!stringOnly) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1,-55} {2, -20}         {3}", indent, named_indent, tok.ToString_long(), tok.namedPtr));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Mirrors the FencedToks overload of DumpList_Fenced for the raw flag view.
        /// </summary>
        public static string DumpList_Fenced_raw(string indent, MyLinkedList<FencedToks> fencedList, bool stringOnly = false,
            [System.Runtime.CompilerServices.CallerMemberName] string m = "",
            [System.Runtime.CompilerServices.CallerFilePath] string f = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int l = 0)
        {
            return DumpList_Fenced_raw(indent, FencedToks.castListToMyToks(indent, fencedList), stringOnly, m, f, l);
        }

        /// <summary>
        /// Prints a header and then one debug line per token with its flag prefix. It returns ""
        /// for a null list or one that APP.isNonZero rejects.
        /// </summary>
        public static string DumpList_Fenced_raw(string indent, MyLinkedList<MyToken> list, bool stringOnly = false,
            [System.Runtime.CompilerServices.CallerMemberName] string memberName = "",
            [System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0)
        {
            string accum_string = "";
            if (list != null)
            {

                MyLinkedList<MyToken> tokList = list;
                if (APP.isNonZero(tokList, 1))
                {
                    DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}{1}    DumpList_Fenced ^^^^^^^^  count: {2} ^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^",
                                indent, tokList.namedPtr, tokList.Count), false, memberName, sourceFilePath, sourceLineNumber);
                    string named_indent = "";
                    accum_string = DumpList_FList_raw_recur(indent, named_indent, tokList, stringOnly);
                }

            }
            return accum_string;
        }

        /// <summary>
        /// Concatenates each token's raw string in list order.
        /// </summary>
        public static string DumpList_FList_raw_recur(string indent, string named_indent,
            MyLinkedList<MyToken> fencedList, bool lastTokWas_lpar, bool stringOnly = false)
        {
            string return_str = "";
            if (APP.isNonZero(fencedList, 1))
            {
                MyForEach<MyToken> fe1 = new(fencedList.ToArray());
                while (fe1.inRange)
                {
                    MyToken tok = fe1.current;

                    return_str += Dump_MyToken_raw(indent, named_indent, tok, lastTokWas_lpar, stringOnly);
                    fe1.next();
                }
            }
            return return_str;
        }

        /// <summary>
        /// Shorthand with an empty name prefix and lastTokWas_lpar set to false.
        /// </summary>
        public static string Dump_MyToken_raw(string indent, MyToken tok)
        {
            return MyBase.Dump_MyToken_raw(indent, "", tok, false);
        }

        /// <summary>
        /// For a group, the returned string holds only its flag prefix, in the order "+", "*", "(",
        /// "(-", "Frac ". For example, an implied-plus fenced group gives "+(" and no closing
        /// brackets are added. Children are printed by the recursive call, but their strings are
        /// not added to the result.
        /// </summary>
        public static string Dump_MyToken_raw(string indent, string named_indent_org, MyToken tok, bool lastTokWas_lpar, bool stringOnly = false)
        {
            StringBuilder sb = new StringBuilder();

            string named_indent = named_indent_org;
            named_indent = named_indent_org + tok.namedPtr + ": ";

            if (tok is FencedToks)
            {
                FencedToks ftok = (tok as FencedToks);
                if (ftok.isImpliedPlus)
                {
                    sb.Append("+");
                }

                if (ftok.isInvisibleTimes)
                {
                    sb.Append("*");
                }

                if (ftok.isFenced)
                {
                    sb.Append("(");
                }

                if (ftok.isFencedNegative)
                {
                    sb.Append("(-");
                }

                if (ftok.isFraction)
                {
                    sb.Append("Frac ");
                }

                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}FencedToks:    {1,-55} {2, -5}                               {3}", indent, named_indent, sb.ToString(), ftok.ToString_long()));

                DumpList_FList_raw_recur(indent, named_indent, ftok.tokenList, lastTokWas_lpar);
            }
            else
            {
                // A plain token returns its ToString(true) text.
                string str = tok.ToString(true);

                sb.AppendFormat("{0}", str);
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}MyToken:       {1,-55} {2, -20}      ", indent, named_indent, sb.ToString()));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Prints one line per element and prints nothing for a null or empty list.
        /// </summary>
        private static void dumpList(string indent, MyArrayList<MyBase> list)
        {
            if (list != null && list.Count != 0)
            {
                foreach (var mb in list)
                {
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}       {1}", indent, Dynamics.NamedPtr_rect(mb)));
                }
            }
        }

        /// <summary>
        /// Operators and opening brackets cannot end an expression. Unlike the leading set, this
        /// set includes minus.
        /// </summary>
        private static bool entityNotAllowedTrailing(ML.EntityPair last)
        {
            bool ret = false;
            // These are sent to 'last' at end of list (index -1):
            if (last == Entity.plus || last == Entity.minus || last == Entity.times || last == Entity.lpar || last == Entity.lbrace || last == Entity.lbrack)
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// Character form of the entity check above, covering the same six symbols.
        /// </summary>
        private static bool entityNotAllowedTrailing(string uChar)
        {
            bool ret = false;
            // These are sent to 'last' at end of list (index -1):
            if (uChar == "+" || uChar == "-" || uChar == "*" || uChar == "[" || uChar == "{" || uChar == "(")
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Checks this node itself and accepts both the entity form and the plain-character form of
        /// plus and minus.
        /// </summary>
        private bool entityAdditive()
        {
            bool ret = false;
            if (isEntity(Entity.plus) || isEntity(Entity.minus) || isEntity("+") || isEntity("-"))
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Minus is left out of this set, so a leading negative sign is accepted, while a leading
        /// plus, times or closing bracket is not.
        /// </summary>
        private static bool entityNotAllowedLeading(ML.EntityPair first)
        {
            bool ret = false;
            // These are sent first (index 0):
            if (first == Entity.plus || first == Entity.times || first == Entity.rpar || first == Entity.rbrace || first == Entity.rbrack)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Character form of the entity check above, covering the same five symbols.
        /// </summary>
        private static bool entityNotAllowedLeading(string uChar)
        {
            bool ret = false;
            // These are sent first (index 0):
            if (uChar == "+" || uChar == "*" || uChar == "]" || uChar == "}" || uChar == ")")
            {
                ret = true;
            }
            return ret;
        }



        // Call this with the top level math 
        // Call recursively from the child position as it treats the incoming
        //   mbase as a container.
        // method can be called multiple times with different bases to check
        //   different branches (but must be called for each different math tree)
        public bool RemoveEmptyStks(string indent)
        {
            // Passes are repeated because a removal can leave its parent empty, and that shows up
            // only on a later pass. Example: an mrow whose only child is an empty msub keeps the
            // mrow on the first pass and removes the msub, then the second pass removes the
            // now-empty mrow, and the third pass returns false.
            bool ret = false;
            while (RemoveEmptyStks_recur(indent))
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// The main body of the 'remove empty containers' code is seperated (from
        ///   RemoveEmptyStks) to allow multiple branches to be checked if needed.
        /// </summary>
        /// <param name="indent"></param>
        /// <returns>false if no changes were made</returns>
        private bool RemoveEmptyStks_recur(string indent)
        {
            // debug_stuff is a local constant false, so every debug print in this method stays
            // off.
            bool ret = false;
            bool debug_stuff = false;

            // Looping over an array snapshot lets children be removed without disturbing the loop.
            var children = ChildListToArray();
            if (APP.isValid(children))
            {
                foreach (var mbase in children)
                {
                    if (debug_stuff) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Stack check: count: {1}  {2}   {3}",
                                indent, mbase.Count, mbase._myXmlElement, Dynamics.NamedPtr(mbase)));
                    // Only the listed container kinds are removed when they have zero children.
                    // Any other element kind stays even if it is childless.
                    switch (mbase._myXmlElement)
                    {
                        case ("mfenced"):
                        case ("msubsup"):
                        case ("msup_nc"):
                        case ("mover"):
                        case ("mroot"):
                        case ("mfrac"):
                        case ("munder"):
                        case ("munderover"):
                        case ("msub"):
                        case ("msup"):
                        case ("mrow"):
                        case ("mstacked"):
                        case ("mrow_wrapper"):
                        case ("internalStk"):
                        {
                            if (mbase.Count == 0)
                            {
                                if (debug_stuff) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}remove: {1} ",
                                indent, Dynamics.NamedPtr(mbase)));
                                // The removal goes through RemoveMe_LEB_Chk with the cursor side
                                // set to Left.
                                mbase.RemoveMe_LEB_Chk(indent, false, eCursorLoc.Left);
                                ret = true;
                            }
                            break;
                        }
                    }

                    // The fraction check expects this shape: one child holding two children, where
                    // the second child is the denominator.
                    switch (mbase._myXmlElement)
                    {
                        case ("mfrac"):
                        case ("mstacked"):
                        {
                            if (debug_stuff) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}valid check: count: {1}  {2}   {3}", 
                                indent, mbase.Count, mbase._myXmlElement, Dynamics.NamedPtr(mbase)));
                            if (mbase.Count == 1)
                            {
                                if (debug_stuff) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}      check: count: {1}  {2}   {3}", indent, 
                                    mbase.ChildAt(0).Count, mbase.ChildAt(0)._myXmlElement, Dynamics.NamedPtr(mbase.ChildAt(0))));
                                if (mbase.ChildAt(0).Count == 2)
                                {
                                    if (debug_stuff) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}      check: numer: {1}  {2}   {3}",
                                        indent, mbase.ChildAt(0).ChildAt(0).Count, 
                                        mbase.ChildAt(0).ChildAt(0)._myXmlElement, 
                                        Dynamics.NamedPtr(mbase.ChildAt(0).ChildAt(0))));
                                    if (debug_stuff) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}      check: denom: {1}  {2}   {3}",
                                        indent, mbase.ChildAt(0).ChildAt(1).Count, 
                                        mbase.ChildAt(0).ChildAt(1)._myXmlElement, 
                                        Dynamics.NamedPtr(mbase.ChildAt(0).ChildAt(1))));
                                    // Only the denominator is tested. An empty one receives an mn
                                    // element holding 1, so a fraction with an empty denominator
                                    // becomes a/1.
                                    if (mbase.ChildAt(0).ChildAt(1).Count == 0)
                                    {
                                        if (debug_stuff) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}replace denom with '1': {1} ",
                                        indent, Dynamics.NamedPtr(mbase)));
                                        var one = MyNode.FromXml_Node(indent + "-----: ", new MyXml(ML.mn(1, "")));
                                        mbase.ChildAt(0).ChildAt(1).myAddChild(indent, one);
                                        ret = true;
                                    }
                                }
                            }
                            break;
                        }
                        default:
                        {
                            break;
                        }
                    }
                    // The method descends only while nothing has changed yet in this call,
                    // counting earlier siblings. After a change, the later siblings get only the
                    // checks at this level, and the outer loop in RemoveEmptyStks revisits them on
                    // the next pass.
                    if (ret == false)
                    {
                        // Repeats on this child until its subtree reports no further change.
                        while (mbase.RemoveEmptyStks_recur(indent + "    "))
                        {
                            if (debug_stuff) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}setting ret true   {1}", indent, Dynamics.NamedPtr(mbase)));
                            ret = true;
                        }
                    }
                }
            }
            // Returns true if this node's children or any subtree that was visited changed.
            return ret;
        }
        /// <summary>
        /// Reduce the math html by combining xml elements if possible, called recursively
        ///   starting where specified (may not be top of math).
        /// </summary>
        /// <param name="indent"></param>
        public bool Math_DoReduction(string indent)
        {
            // The true/false result is passed on unchanged from Math_DoReduction_recur.
            return Math_DoReduction_recur(indent);
        }


    }
}
