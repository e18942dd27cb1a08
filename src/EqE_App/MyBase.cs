/*
 * Rewrites a math expression tree one transform at a time. Each entry point first turns the tree
 * under `top` into a linked list of fenced token groups through loadMyTokens and
 * Math_GetFencedToks. It then applies its transform (combining multiplied terms, removing
 * parentheses, or nothing) and passes the list to Math_CleanupAndFinish with simplification off,
 * handing over `top` by ref so the caller's reference can be replaced. pushFencedToks and
 * popFencedToks keep a stack of open groups while tokens are being grouped. The dump helpers print
 * token and group lists, indenting by brace depth. Most printing is gated by debug_this, but
 * several dumps run regardless.
 */
using System;
using System.Linq;
using System.Text;
using DebugStuff;

namespace EqE_App
{
    public abstract partial class MyBase: MyUniveralBase
    {

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        public static void DoCombineForMult(string indent, ref MyBase top, bool debug_this=true)
        {
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} Start:  top {1} ===============================================================", indent, top._namedPtr));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ===================================================================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ================== Math_GroupAddedTerms ===========================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ===================================================================================================", indent));

            // Get fenced tokens
            FencedToks top_ftok;
            // Besides the list, this yields top_ftok, the root group that Math_combineMult needs
            // as its first argument.
            MyLinkedList<FencedToks> fList = Math_GetFencedToks(indent, top, out top_ftok, debug_this);

            // The combine path requires top to be attached to a parent. The check comes after
            // tokenizing, so loadMyTokens has already called setMathType on the tree by the time
            // it can fail.
            MyDebug.DoAssert(top.hasParent, "must have parent here A.");

            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ===============================================================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ================== Parse_ForCombineMult =======================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ===============================================================================================", indent));

            // dump it
            string str = DumpList_Fenced(indent, fList);

            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ===================================================================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ============================= Math_combineMult ====================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ===================================================================================================", indent));

            // call the main function
            Math_combineMult(indent, top_ftok, fList, debug_this);


            // re-dump it
            if (debug_this) DumpList_Fenced(indent, fList);



            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} =======================================================================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ============================= Math_CleanupAndFinish ===================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} =======================================================================================================", indent));

            // All three callers of Math_CleanupAndFinish pass false here, so the finishing step
            // runs without simplification.
            bool CALL_SIMPLIFY = false;
            // Because top is passed by ref, whatever Math_CleanupAndFinish leaves in it is what
            // the caller of DoCombineForMult sees.
            Math_CleanupAndFinish(indent, fList, ref top, CALL_SIMPLIFY, debug_this);
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        public static void DoCombineForMult(string indent, FencedToks top_ftok, MyLinkedList<FencedToks> fList, bool debug_this=true)
        {
            // This overload starts from a list and root group that were already built. It skips
            // tokenizing, the parent check and the cleanup call, and stops after Math_combineMult,
            // so the caller keeps fList and must do any finishing itself.
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} Start:  ===============================================================", indent));


            // This dump is not gated by debug_this, so it prints on every call.
            DumpList_Fenced(indent, fList);

            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ===================================================================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ============================= Math_combineMult ====================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ===================================================================================================", indent));

            // call the main function
            Math_combineMult(indent, top_ftok, fList, debug_this);



            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} =======================================================================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ============================= Math_CleanupAndFinish ===================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} =======================================================================================================", indent));
        }






        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        public static MyLinkedList<FencedToks> Math_GetFencedToks(string indent, MyBase top, out FencedToks top_ftok, bool debug_this = true)
        {

            // Get fenced tokens
            MyLinkedList<FencedToks> fList = loadMyTokens(indent, top, out top_ftok, debug_this);

            // dump it
            DumpList_Fenced_raw(indent, fList);
            // The raw dump above and this formatted one run whether or not debug_this is set; str
            // holds the concatenated token text that DumpList_Fenced returns.
            string str = DumpList_Fenced(indent, fList);

            // Swaps the [Plus] and [Neg] markers for readable signs only in the printed line, so
            // "a[Plus][Neg]b" prints as "a + -b". The ?. chain keeps a null str from throwing.
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0}  {1}", indent, str?.Replace("[Plus]", " + ")?.Replace("[Neg]", "-")));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ===================================================================================================", indent));

            // The list returned is the one loadMyTokens built from the root group's tokens, not
            // the group itself; the root comes back only through top_ftok.
            return fList;
        }



        /// <summary>
        /// Runs the same tokenize-then-finish pipeline as the other entry points, with no transform
        /// in between.
        /// </summary>
        public static void DoCleanup(string indent, ref MyBase top, bool debug_this = true)
        {
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} Start:  top {1} ===============================================================", indent, top._namedPtr));

            // Unlike the lines around it, this full tree dump runs even when debug_this is false.
            top.DumpAll(indent);

            // Get fenced tokens
            FencedToks top_ftok;
            MyLinkedList<FencedToks> fList = Math_GetFencedToks(indent, top, out top_ftok, debug_this);

            // The ?. operators let a null list print empty fields instead of throwing.
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} {1}.Count: {2}  =================================================================================", indent, fList?.namedPtr, fList?.Count));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} =======================================================================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ============================= Math_CleanupAndFinish ===================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} =======================================================================================================", indent));

            bool CALL_SIMPLIFY = false;
            Math_CleanupAndFinish(indent, fList, ref top, CALL_SIMPLIFY, debug_this);
        }



        /// <summary>
        /// Same pipeline as DoCleanup, with ParseMath_removeParens applied to the fenced list
        /// before cleanup.
        /// </summary>
        public static void DoRemoveParens(string indent, ref MyBase top, bool debug_this=true)
        {
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} Start:  top {1} ===============================================================", indent, top._namedPtr));

            // Get fenced tokens
            FencedToks top_ftok;
            MyLinkedList<FencedToks> fList = Math_GetFencedToks(indent, top, out top_ftok, debug_this);


            if (debug_this) top.DumpAll(indent);

            // This must run on fList before Math_CleanupAndFinish, since cleanup works from the
            // list rather than from the tree.
            ParseMath_removeParens(indent, fList, debug_this);


            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ===================================================================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} =======================================================================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} ============================= Math_CleanupAndFinish ===================================================", indent));
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} =======================================================================================================", indent));

            bool CALL_SIMPLIFY = false;
            Math_CleanupAndFinish(indent, fList, ref top, CALL_SIMPLIFY, debug_this);
        }












        /// <summary>
        /// Asserts that every token in the list reports itself valid and names the first failing
        /// token in its long form. A list that APP.isNonZero rejects is skipped without any check.
        /// </summary>
        public static void Validate_List_Tokens(string indent, MyLinkedList<MyToken> list)
        {
            if (APP.isNonZero(list))
            {
                // Iterates over an array copy taken from the list here rather than over the linked
                // list itself.
                var arr1 = list.ToArray();

                for(int i=0; i<arr1.Length; i++)
                {
                    MyDebug.DoAssert(arr1[i].isValid(indent), "Invalid token: " + arr1[i].ToString_long());
                }
            }
        }



        /// <summary>
        /// Prints a header tagged with the caller's member, file and line, then the whole list on
        /// one line, then one line per token indented by brace depth. It returns the concatenated
        /// debug text with the [Plus]/[Neg] markers still in place, because the replacement applies
        /// only to the printed copy.
        /// </summary>
        public static string DumpList_Tokens(string indent, MyLinkedList<MyToken> list, [System.Runtime.CompilerServices.CallerMemberName] string memberName = "", [System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "", [System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0)
        {
            if (APP.isNonZero(list))
            {
                MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}    DumpList_Tokens ^^^^^^^^  count: {2} ^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^", indent, list.namedPtr, list.Count), false, memberName, sourceFilePath, sourceLineNumber);

                // Selects the debug form of each token's ToString for the one-line summary; the
                // per-token lines below use the plain form.
                bool dbg = true;
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("       ");
                var arr1 = list.ToArray();
                for (int i = 0; i < arr1.Length; i++)
                {
                    sb.AppendFormat("{0}", arr1[i].ToString (dbg));
                }
                MyDebug.DPrint(Global.sprintf("{0}{1}  {2}", indent, list.namedPtr, sb.ToString()?.Replace("[Plus]", " + ")?.Replace("[Neg]", "-")));

                string cur_indent = "";
                int num_indent = 0;

                // The depth is lowered before a right brace is indented and raised after a left
                // brace, so each brace lines up with its partner and only the tokens between them
                // sit one level deeper. For example, tokens "(", "x", ")" print at depths 0, 1, 0.
                for (int i = 0; i < arr1.Length; i++)
                {
                    if(arr1[i].isRightBrace)
                    {
                        num_indent--;
                    }
                    cur_indent = getIndent(num_indent);
                    if (arr1[i].isLeftBrace)
                    {
                        num_indent++;
                    }

                    // Flags tokens marked as signs or as inserted for the parser next to their
                    // text.
                    MyDebug.DPrint(Global.sprintf("{0}========: {1} {2}        {3}        {4}  {5}", indent, arr1[i].namedPtr, cur_indent, arr1[i].ToString(false),
                        (arr1[i].isSign ? "isSign" : ""), (arr1[i].isInsertedForParser ? "inserted" : "")));
                    arr1[i].isValid(indent);
                }
                MyDebug.DPrint(Global.sprintf("{0}`````````````````````````````````````````````````````````````````````````````````````````````", indent));

                return sb.ToString();
            }
            // A list that APP.isNonZero rejects produces no output and an empty string.
            return ("");
        }
        /// <summary>
        /// Returns three spaces per level, so 2 gives six spaces; zero or a negative count, which
        /// unbalanced braces can produce above, gives "".
        /// </summary>
        private static string getIndent(int num_indent)
        {
            string indent = "";
            for(int i=0; i<num_indent; i++)
            {
                indent += "   ";
            }
            return (indent);
        }
        //
        // ==============================================================================================================
        // ==============================================================================================================
        public static void Dump_List(string indent, MyLinkedList<FencedToks> list, [System.Runtime.CompilerServices.CallerMemberName] string memberName = "", [System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "", [System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0)
        {
            // Prints a list of fenced groups with the caller's location forwarded to each line, so
            // the output is attributed to the calling code. It shows a header, the concatenated
            // debug form, then one line per group with its short and long forms. Nothing is
            // printed for a list that APP.isNonZero rejects.
            if (APP.isNonZero(list))
            {
                MyDebug.DPrint_whereFrom(Global.sprintf("{0}^^^^^^^^ {1}   count: {2} ^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^", indent, list.namedPtr, list.Count), false, memberName, sourceFilePath, sourceLineNumber);

                bool dbg = true;
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}       ", list.namedPtr);
                var arr1 = list.ToArray();
                for (int i = 0; i < arr1.Length; i++)
                {
                    sb.AppendFormat("{0}", arr1[i].ToString (dbg));
                }
                MyDebug.DPrint(Global.sprintf("{0}   {1}", indent, sb.ToString()), false, memberName, sourceFilePath, sourceLineNumber, false);
                var arr2 = list.ToArray();
                for (int i = 0; i < arr2.Length; i++)
                {
                    var of_ftok = arr2[i];
                    MyDebug.DPrint(Global.sprintf("{0}{1}         {2}       {3}", indent, of_ftok.namedPtr, of_ftok.ToString(), of_ftok.ToString_long()), false, memberName, sourceFilePath, sourceLineNumber, false);
                }
                MyDebug.DPrint(Global.sprintf("{0}`````````````````````````````````````````````````````````````````````````````````````````````", indent), false, memberName, sourceFilePath, sourceLineNumber, false);
            }
        }



        public static FencedToks pushFencedToks(ref string indent, FencedToks Current_ftok, MyStackList<FencedToks> fenceStack, bool lastTokisMultiply, bool debug_this,
            [System.Runtime.CompilerServices.CallerMemberName] string m = "", [System.Runtime.CompilerServices.CallerFilePath] string f = "", [System.Runtime.CompilerServices.CallerLineNumber] int l = 0)
        {
            // Opens a nested group: it creates an empty group, appends it to the current group,
            // pushes the current group, and returns the new one for the caller to fill. The pushed
            // group is what popFencedToks hands back when the fence closes.
            FencedToks top = Current_ftok;
            FencedToks last_ftok = new FencedToks(indent);
            // Marks the new group as joined to what precedes it by an invisible multiplication
            // when the caller reports that the last token was a multiply.
            if (lastTokisMultiply)
            {
                last_ftok.__isInvisibleTimes = true;
            }

            // With a null Current_ftok the new group stays detached and nothing is pushed, but it
            // is still returned.
            top?.Add(indent, last_ftok, MyToken.debug_verbose);

            if (Current_ftok != null)
            {
                fenceStack.Push(Current_ftok);

                if (debug_this) MyDebug.DPrint(Global.sprintf("{0} push: {1}         Count: {2}", indent, Current_ftok.namedPtr, fenceStack.Count), false, m, f, l, false);
            }

            return (last_ftok);
        }



        public static FencedToks popFencedToks(ref string indent, MyStackList<FencedToks> fenceStack, bool debug_this,
            [System.Runtime.CompilerServices.CallerMemberName] string m = "", [System.Runtime.CompilerServices.CallerFilePath] string f = "", [System.Runtime.CompilerServices.CallerLineNumber] int l = 0)
        {
            // Returns the most recently pushed group, which the caller restores as its current
            // group. Pops must pair with earlier pushes, because pushFencedToks skips the push
            // when its current group is null.
            FencedToks popped = fenceStack.Pop();

            // popped?. keeps the debug line from throwing if the stack hands back null.
            if (debug_this) MyDebug.DPrint(Global.sprintf("{0}                     pop: {1}         Count: {2}", indent, popped?.namedPtr, fenceStack.Count), false, m, f, l, false);

            return (popped);
        }









        /////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////
        public static MyLinkedList<FencedToks> loadMyTokens(string indent, MyBase top, out FencedToks top_ftok, bool debug_this)
        {
            // Runs setMathType on the tree before any tokens are read, so the walk below sees the
            // types it sets.
            top.setMathType(indent, debug_this);

            if (debug_this) top.DumpAll(indent);

            // The root group starts with its implied-plus flag cleared.
            top_ftok = new FencedToks(indent);
            top_ftok.setisImpliedPlus(indent, false);

            if (debug_this) MyDebug.DPrint(Global.sprintf("{0} call loadFToks_recur: {1}", indent, top_ftok?.namedPtr));
            // Starts the recursive walk with no parent and the root group passed in both group
            // positions.
            loadFToks_recur(indent, top, null, top_ftok, top_ftok, debug_this);

            // Builds the returned list from the root group's collected tokenList with the false
            // flag. The root itself reaches callers only through the out parameter.
            return(FencedToks.convertListToFencedToks(indent, top_ftok.tokenList, false));
        }
    }
}
