/*
 * Simplifies equation trees and flat token lists, and turns row or cell commands into queued work.
 * Math_DoReduction_recur walks the child tree depth first. It removes empty paren pairs,
 * disallowed leading or trailing entities inside rows and cells, and fractions whose denominator
 * is 1 or empty, and it passes a saw_node flag down to later siblings and their subtrees. The
 * static token passes (Math_RemoveTrailing, Math_RemovePlMnPairs, Math_RemoveImpliedOnes,
 * Math_RemoveLeadingPlus) edit a linked token list in place, and doMath_Cleanup chains two of
 * them. Counting and deletion helpers inspect MyNode leaves. The command entry points split an
 * equation row into its children at index 1 and 3 and call doAfterDupRow for each cell, which
 * saves undo state and queues a duplicate-row step followed by the requested operation.
 */
using DebugStuff;
using System;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using static DebugStuff.MyDebug;
using static DebugStuff.Global;

namespace EqE_App {
    public abstract partial class MyBase : MyUniveralBase {

        /// <summary>
        /// Returns true if any reduction happened in this subtree. saw_node starts as the caller's
        /// value and becomes true at this level once a number, identifier or non-paren operator is
        /// met. The updated value goes to each later child's recursive call, so a leading
        /// disallowed entity is only stripped before anything has been seen.
        /// </summary>
        private bool Math_DoReduction_recur(string indent, bool saw_node = false) {
            bool logit = true;
            logit = false;
            bool didReduction = false;
            MyBase[] childrenAry = ChildListToArray();
            if (APP.isValid(childrenAry)) {
                // didRemove is declared outside the loop and never reset. After the first removal
                // at this level, no later sibling is recursed into during this call.
                bool didRemove = false;
                for (int aryIdx = 0; aryIdx < childrenAry.Length; aryIdx++) {
                    MyBase mb_ary = childrenAry[aryIdx];
                    if (logit) DPrint(sprintf("{0}ary[ {1} ]  checking: count: {2}  {3}   {4}", indent, aryIdx, mb_ary.Count, mb_ary._myXmlElement, mb_ary.namedPtr));
                    // at this level, not in recursive call

                    switch (mb_ary._myXmlElement) {
                        // Numbers and identifiers count as content, which blocks later removal of
                        // a leading disallowed entity.
                        case "mn":
                        case "mi":
                            saw_node = true;
                            break;

                        case "mo": // is an operation
                            // The bounds check keeps aryIdx + 1 valid. An operator in the last
                            // position just counts as content.
                            if (aryIdx < childrenAry.Length - 1) {
                                if (childrenAry[aryIdx].isLeftBrace && childrenAry[aryIdx + 1].isRightBrace) {
                                    // remove empty parens ()
                                    if (logit) DPrint(sprintf("{0}ary[ {1} ]  remove empty parens ()   {2}    {3}", indent, aryIdx, childrenAry[aryIdx].namedPtr, childrenAry[aryIdx + 1].namedPtr));
                                    // The right brace goes first and then the left one through the
                                    // LEB check. The extra aryIdx++ skips the removed brace: for
                                    // [x, (, ), y] the pair at 1 and 2 is removed and the loop
                                    // goes on at index 3.
                                    childrenAry[aryIdx + 1].RemoveMe(indent);
                                    childrenAry[aryIdx].RemoveMe_LEB_Chk(indent);
                                    aryIdx++;
                                    didReduction = true;
                                    didRemove = true;
                                } else {
                                    saw_node = true;
                                }
                            } else {
                                saw_node = true;
                            }
                            break;

                        case "matrix_cell":
                        case "my_cell":
                        case "mrow":
                            {
                                // Row-like containers have their first and last child checked. A
                                // container with a single child is never trimmed, because of the
                                // Count > 1 tests.
                                bool trailingEntityNotAllowed = false;
                                bool leadingEntityNotAllowed = false;
                                if (mb_ary.Count > 0) {
                                    MyBase lastMb = mb_ary.ChildAt(mb_ary.Count - 1);
                                    // Only MyNode children are checked. A node with an entity is
                                    // tested by entity, and one without an entity is tested by its
                                    // Unicode char.
                                    if (lastMb is MyNode) {
                                        if (((MyNode)lastMb).myEntity != null) {
                                            if (mb_ary.Count > 1 && entityNotAllowedTrailing(((MyNode)lastMb).myEntity)) {
                                                if (logit) DPrint(sprintf("{0}entityNotAllowedTrailing: {1}", indent, lastMb.namedPtr));
                                                trailingEntityNotAllowed = true;
                                            }
                                        } else if (mb_ary.Count > 1 && entityNotAllowedTrailing(((MyNode)lastMb).myUChar)) {
                                            if (logit) DPrint(sprintf("{0}entityNotAllowedTrailing: {1}", indent, lastMb.namedPtr));
                                            trailingEntityNotAllowed = true;
                                        }
                                    }
                                    MyBase firstMb = mb_ary.ChildAt(0);
                                    if (firstMb is MyNode) {
                                        if (((MyNode)firstMb).myEntity != null) {
                                            if (mb_ary.Count > 1 && entityNotAllowedLeading(((MyNode)firstMb).myEntity)) {
                                                if (logit) DPrint(sprintf("{0}entityNotAllowedLeading: {1}", indent, firstMb.namedPtr));
                                                leadingEntityNotAllowed = true;
                                            }
                                        } else if (mb_ary.Count > 1 && entityNotAllowedLeading(((MyNode)firstMb).myUChar)) {
                                            if (logit) DPrint(sprintf("{0}entityNotAllowedLeading: {1}", indent, firstMb.namedPtr));
                                            leadingEntityNotAllowed = true;
                                        }
                                    }
                                    // A trailing disallowed entity is removed whatever saw_node
                                    // says. A leading one also needs saw_node false, so with
                                    // saw_node false and children [+, a, +] both ends go.
                                    if (trailingEntityNotAllowed) {
                                        lastMb.RemoveMe_LEB_Chk(indent);
                                        didReduction = true;
                                        didRemove = true;
                                    }
                                    if (saw_node == false && leadingEntityNotAllowed) {
                                        firstMb.RemoveMe_LEB_Chk(indent);
                                        didReduction = true;
                                        didRemove = true;
                                    }
                                }
                            }
                            break;

                        case "mfrac":
                            // The mfrac element is used as a MyFrac, and its numerator and
                            // denominator tests decide which of two reductions applies.
                            MyFrac mf = mb_ary as MyFrac;
                            if (logit) mf._numer.DumpAll(indent + mf._numer.namedPtr + ": ", 0, true);
                            if (logit) mf._denom.DumpAll(indent + mf._denom.namedPtr + ": ", 0, true);
                            bool numer_is_1 = mf.isNumer_One(indent);
                            bool denom_is_1 = mf.isDenom_One(indent);
                            bool denom_is_empty = mf.isDenom_Empty(indent);

                            // #SI-1#
                            if ((numer_is_1 && denom_is_1) || (numer_is_1 && denom_is_empty)) {
                                // Numerator is 1, and Denominator is 1 (or empty).  Remove whole fraction.
                                if (logit) DPrint(sprintf("{0}{1} fraction: both are '1', remove whole fraction", indent, mb_ary.namedPtr));
                                // Covers 1/1 and 1 over an empty denominator. The whole fraction
                                // is removed and nothing takes its place.
                                mf.RemoveMe_LEB_Chk(indent);
                                didRemove = true;
                                didReduction = true;

                                // #SI-2#
                            } else if (denom_is_1 || denom_is_empty) {
                                // Denominator is '1', just remove it  x/1 ==> x
                                if (logit) DPrint(sprintf("{0}{1} fraction: denom is '1', remove denom, leave numer", indent, mf._numer.namedPtr));
                                // The parent is read before the fraction is removed. The index
                                // returned by RemoveMe is then where the numerator's children get
                                // reinserted.
                                MyBase parent = mf._myParent;
                                int atIdx = mf.RemoveMe(indent);
                                didRemove = true;
                                didReduction = true;
                                MyForEach<MyBase> numerItems = new MyForEach<MyBase>(mf._numer.ChildListToArray());
                                while (numerItems.inRange) {
                                    MyBase rowItem = numerItems.current;
                                    rowItem.RemoveMe(indent);
                                    // atIdx++ keeps the numerator's order. If the fraction (x+y)/1
                                    // sat at index 2, x lands at 2, + at 3 and y at 4.
                                    parent.myAddChild(indent, rowItem, true, atIdx++);
                                    numerItems.next();
                                }
                            }
                            break;
                        default:
                            break;
                    }

                    if (didRemove == false) {
                        if (mb_ary.Math_DoReduction_recur(indent + "    ", saw_node)) {
                            didReduction = true;
                        }
                    }
                }
            }
            return didReduction;
        }

        /// <summary>
        /// Converts the fenced list to a token list and runs the trailing-token pass and then the
        /// sign-pair pass. It returns true if either reports a change, and it dumps the list after
        /// each change when debug_this is set.
        /// </summary>
        public static bool doMath_Cleanup(string indent, MyLinkedList<FencedToks> fList, bool leaveParenedTerms = false, bool debug_this = false) {
            if (debug_this) DPrint(sprintf("{0} ================== Enter ==============================", indent));
            MyLinkedList<MyToken> list = FencedToks.castListToMyToks(indent, fList);
            bool didSomething = false;

            if (Math_RemoveTrailing      (indent, list, debug_this)) { didSomething = true; if (debug_this) DumpList_Tokens(indent, list, "doMath_Cleanup"); }

            if (Math_RemovePlMnPairs     (indent, list, debug_this)) { didSomething = true; if (debug_this) DumpList_Tokens(indent, list, "doMath_Cleanup"); }

            return didSomething;
        }

        /// <summary>
        /// Walks the tokens and looks at each adjacent pair of signs. A plus followed by plus or
        /// minus loses the plus. A minus followed by plus or minus keeps the minus and drops the
        /// second sign.
        /// </summary>
        public static bool Math_RemovePlMnPairs(string indent, MyLinkedList<MyToken> list, bool debug_this) {
            bool didSomething = false;
            if (debug_this) DPrint(sprintf("{0} ================== Math_RemovePlMnPairs =================================================================", indent));
            MyToken prevToken = null;
            MyForEach<MyToken> tokens = new MyForEach<MyToken>(list.ToArray());
            while (tokens.inRange) {
                MyToken curToken = tokens.current;
                if (debug_this) DPrint(sprintf("{0} {1}", indent, curToken.ToString(false)));
                if (prevToken != null) {
                    // x + -y becomes x -y, and x + +y becomes x +y.
                    if ((prevToken.isOp_Plus && curToken.isOp_Minus) || (prevToken.isOp_Plus && curToken.isOp_Plus)) {
                        // x + -x
                        // x + +x
                        prevToken.RemoveMe(indent);
                        didSomething = true;
                    } else if ((prevToken.isOp_Minus && curToken.isOp_Minus) || (prevToken.isOp_Minus && curToken.isOp_Plus)) {
                        // -x + -x
                        // -x + +x
                        curToken.RemoveMe(indent);
                        didSomething = true;
                    }
                }
                // prevToken moves on even when curToken was just removed. For "+ + -", the second
                // + removes the first, and then the - removes the second +, leaving "-".
                prevToken = curToken;
                tokens.next();
            }
            return didSomething;
        }

        /// <summary>
        /// Removes every token flagged as an implied one unless it is marked for distribution. The
        /// assert requires a flat list with no FencedToks groups.
        /// </summary>
        public static bool Math_RemoveImpliedOnes(string indent, MyLinkedList<MyToken> list, bool debug_this) {
            bool didSomething = false;
            if (debug_this) DPrint(sprintf("{0} ================== Math_RemoveImpliedOnes =================================================================", indent));
            MyForEach<MyToken> tokens = new MyForEach<MyToken>(list.ToArray());
            while (tokens.inRange) {
                MyToken curToken = tokens.current;
                DoAssert(!(curToken is FencedToks), "only process full token list here");
                // Implied ones that are marked for distribution stay, so a later distribution step
                // can still see them.
                if (curToken.isImpliedOne && !curToken.isMarkedForDistribution) {
                    curToken.RemoveMe(indent);
                    didSomething = true;
                }
                tokens.next();
            }
            return didSomething;
        }

        /// <summary>
        /// Only the first element is touched. If it is a fenced group, its implied-plus flag is
        /// cleared. Other tokens and an empty list are left as they are.
        /// </summary>
        public static bool Math_RemoveLeadingPlus(string indent, MyLinkedList<FencedToks> list, bool debug_this) {
            bool didSomething = false;
            MyToken curToken = list.First();
            if (curToken != null) {
                if (debug_this) DPrint(sprintf("{0}{1} ================== Math_RemoveLeadingPlus =================================================", indent, curToken.namedPtr));
                if (curToken is FencedToks) {
                    // this is a ( , ) symbol
                    (curToken as FencedToks).setisImpliedPlus(indent, false);
                }
            }
            return didSomething;
        }

        /// <summary>
        /// Inspects only the last token. A fenced group is recursed into, so the check reaches the
        /// last token of the innermost trailing group.
        /// </summary>
        public static bool Math_RemoveTrailing(string indent, MyLinkedList<MyToken> list, bool debug_this) {
            bool didSomething = false;
            MyToken curToken = list.Last();
            if (curToken != null) {
                if (debug_this) DPrint(sprintf("{0}{1} ================== Math_RemoveTrailing =================================================", indent, curToken.namedPtr));
                if (curToken is FencedToks) {
                    Math_RemoveTrailing(indent, (curToken as FencedToks).tokenList, debug_this);
                } else if (curToken.isOp_Minus ||
                            curToken.isNegative ||
                            curToken.isOp_Plus ||
                            curToken.isOp_Multiply ||
                            curToken.isOp_Divide ||
                            entityNotAllowedTrailing(curToken.getEntity()) ||
                            entityNotAllowedTrailing(curToken.getUChar()) ||
                            curToken.isOperator ||
                            curToken.isMult ||
                            curToken.isLeftBrace) {
                    // One token at most is removed per call. For "a + -" only "-" goes, leaving "a
                    // +".
                    curToken.RemoveMe(indent);
                }
            }
            return didSomething;
        }

        /// <summary>
        /// True when this element's numeric value equals digit.
        /// </summary>
        public bool isDigit(int digit) {
            return getNumber() == digit;
        }

        public bool isOne(string indent) {
            return isDigit(1);
        }

        /// <summary>
        /// A stack matches only when its whole subtree holds exactly one node and that node equals
        /// digit. A stack holding only "1" matches, while "1" with "0" does not. A node is compared
        /// directly, and any other element type gives false.
        /// </summary>
        public bool Math_isEqual_digit(int digit) {
            if (this is MyStack) {
                MyStack ms = this as MyStack;
                MyNode onlyNode = null;
                if (ms.numberOfNodes("", ref onlyNode) == 1) {
                    return onlyNode.isDigit(digit);
                }
            } else
            if (this is MyNode) {
                return (this as MyNode).isDigit(digit);
            }
            return false;
        }

        public bool Math_isEqual_1(string indent) {
            return Math_isEqual_digit(1);
        }

        /// <summary>
        /// Counts MyNode leaves in the subtree. Non-node children add their own recursive counts,
        /// and an element with no valid child array counts 0.
        /// </summary>
        public int numberOfNodes(string indent) {
            int rv = 0;
            MyBase[] ary = this.ChildListToArray();
            if (APP.isValid(ary)) {
                foreach (MyBase mb in ary) {
                    if (mb is MyNode) {
                        rv++;
                    } else {
                        rv += mb.numberOfNodes(indent + "    ");
                    }
                }
            }
            return rv;
        }

        /// <summary>
        /// Same count, but it also records the first MyNode met in depth-first order. first_node is
        /// only assigned while null, so callers pass null to get the first node.
        /// </summary>
        public int numberOfNodes(string indent, ref MyNode first_node) {
            int rv = 0;
            MyBase[] ary = this.ChildListToArray();
            if (APP.isValid(ary)) {
                foreach (MyBase mb in ary) {
                    if (mb is MyNode) {
                        if (first_node == null) {
                            first_node = mb as MyNode;
                        }
                        rv++;
                    } else {
                        rv += mb.numberOfNodes(indent + "    ", ref first_node);
                    }
                }
            }
            return rv;
        }

        /// <summary>
        /// A node answers from its own deleted flag. A container is true only if every descendant
        /// node is deleted, so a container with no children returns true.
        /// </summary>
        public bool allNodesDeleted(string indent) {
            bool rv = true;
            if (this is MyNode) {
                if (!isDeleted) return false;
            } else {
                MyBase[] ary = this.ChildListToArray();
                if (APP.isValid(ary)) {
                    foreach (MyBase mb in ary) {
                        if (!mb.allNodesDeleted(indent + "   ")) {
                            rv = false;
                            break;
                        }
                    }
                }
            }
            return rv;
        }

        /// <summary>
        /// Deleted elements are removed through the LEB check and not descended into. top only
        /// picks which debug print is used, and logging follows Debug_DupRow.
        /// </summary>
        public void DoRemoveDeleted_recur(string indent, bool top = true) { // MyBase
            bool logit = Debug_DupRow;
            if (logit) {
                if (top)
                    DPrint_whereFrom(sprintf("{0}", getDumpItStr(indent)));
                else
                    DPrint(sprintf("{0}", getDumpItStr(indent)));
            }
            if (isDeleted) {
                if (logit) DPrint(sprintf("{0}  call RemoveMe_LEB_Chk", getDumpItStr(indent)));
                RemoveMe_LEB_Chk(indent);
                return;
            } else {
                // The children are read before any removal below, so recursion still visits them
                // after a script element removes itself.
                MyBase[] ary = this.ChildListToArray();
                switch (_myXmlElement) {
                    case "msup":
                    case "msup_nc":
                    case "msub":
                    case "msubsup":
                        // Ex: entity_InvisibleTimes should all be deleted, then entire node can be deleted.
                        if (allNodesDeleted(indent)) {
                            if (logit) DPrint(sprintf("{0}  call RemoveMe", getDumpItStr(indent)));
                            RemoveMe(indent + "    ");
                        }
                        break;

                    default:
                        break;
                }
                if (APP.isValid(ary)) {
                    foreach (MyBase mb in ary) {
                        if (logit) DPrint(sprintf("{0}  call DoRemoveDeleted_recur", mb.getDumpItStr(indent)));
                        mb.DoRemoveDeleted_recur(indent + "    ", false);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the inserted and deleted flags on every descendant, but not on the element
        /// itself. Children with no children are not recursed into.
        /// </summary>
        public void DoRemoveColorsArrows_recur(string indent) { // MyBase
            MyBase[] ary = this.ChildListToArray();
            if (APP.isValid(ary)) {
                foreach (MyBase mb in ary) {
                    mb.clrIsInserted();
                    mb.clrIsDeleted();
                    if (mb.HasChildren()) {
                        mb.DoRemoveColorsArrows_recur(indent + "    ");
                    }
                }
            }
        }

        public static void doAfterDupRow(string indent, MyCell mb, APP.eToDo whatToDo) {
            // The cell's index is read up front and queued later as the target of the requested
            // operation.
            int idx = mb.myIndex;
            MyEqRow mer = mb.Get_myEqRow();
            // Nothing is queued when the cell has no equation row. Otherwise undo state is
            // appended, the selection is cleared, and the duplicate-row step is queued before the
            // requested operation.
            if (mer != null) {
                mer?.Get_myPage()?.Page_UndoXmlList_Append(indent);

                APP.clrSelRect_TopBottom(indent); // set to null

                APP.addMyToDo(indent, APP.eToDo.eDupRow, mer);
                APP.addMyToDo(indent, whatToDo, idx);
            }
        }

        /// <summary>
        /// For an equation row, the children at index 1 and 3 are taken as the two sides, and each
        /// is handled as a cell, so one row queues work for both. Anything else shows the
        /// select-a-row-or-cell message.
        /// </summary>
        public static void LikeTermsAdd(string indent, MyBase mb) {
            if (isMyEqRow(mb)) {
                MyEqRow mer = (MyEqRow)mb;
                MyBase left = mer.ChildAt(1);
                MyBase right = mer.ChildAt(3);
                LikeTermsAdd(indent, left);
                LikeTermsAdd(indent, right);
            } else if (isMyCell(mb)) {
                doAfterDupRow(indent, (MyCell)mb, APP.eToDo.eCombineAdd);
            } else {
                MyForms.OpenMsgBox_OKBut("", "Please select a row or cell.", MyForms.getTopInstance(""));
            }
        }

        /// <summary>
        /// Same dispatch as LikeTermsAdd, queuing the multiplicative combine for each cell.
        /// </summary>
        public static void LikeTermsMult(string indent, MyBase mb) {
            if (isMyEqRow(mb)) {
                MyEqRow mer = (MyEqRow)mb;
                MyBase left = mer.ChildAt(1);
                MyBase right = mer.ChildAt(3);
                LikeTermsMult(indent, left);
                LikeTermsMult(indent, right);
            } else if (isMyCell(mb)) {
                doAfterDupRow(indent, (MyCell)mb, APP.eToDo.eCombineMult);
            } else {
                MyForms.OpenMsgBox_OKBut("", "Please select a row or cell.");
            }
        }

        /// <summary>
        /// Same dispatch, queuing distribution for each cell reached.
        /// </summary>
        public static void Distributive(string indent, MyBase mb) {
            if (isMyEqRow(mb)) {
                MyEqRow mer = (MyEqRow)mb;
                MyBase left = mer.ChildAt(1);
                MyBase right = mer.ChildAt(3);
                Distributive(indent, left);
                Distributive(indent, right);
            } else if (isMyCell(mb)) {
                doAfterDupRow(indent, (MyCell)mb, APP.eToDo.eDistributive);
            } else {
                MyForms.OpenMsgBox_OKBut("", "Please select a row or cell.");
            }
        }

        /// <summary>
        /// Same dispatch, queuing cleanup for each cell reached.
        /// </summary>
        public static void Cleanup(string indent, MyBase mb) {
            if (isMyEqRow(mb)) {
                MyEqRow mer = (MyEqRow)mb;
                MyBase left = mer.ChildAt(1);
                MyBase right = mer.ChildAt(3);
                Cleanup(indent, left);
                Cleanup(indent, right);
            } else if (isMyCell(mb)) {
                doAfterDupRow(indent, (MyCell)mb, APP.eToDo.eCleanup);
            } else {
                MyForms.OpenMsgBox_OKBut("", "Please select a row or cell.");
            }
        }

        public static void RemoveParens(string indent, MyBase mb) {
            // Appends undo state before dispatch, and each recursive call does the same. A row
            // therefore appends for itself and for each side, on top of the append inside
            // doAfterDupRow.
            mb?.Get_myPage()?.Page_UndoXmlList_Append(indent);
            if (isMyEqRow(mb)) {
                MyEqRow mer = (MyEqRow)mb;
                MyBase left = mer.ChildAt(1);
                MyBase right = mer.ChildAt(3);
                RemoveParens(indent, left);
                RemoveParens(indent, right);
            } else if (isMyCell(mb)) {
                doAfterDupRow(indent, (MyCell)mb, APP.eToDo.eRemoveParens);
            } else {
                MyForms.OpenMsgBox_OKBut("", "Please select a row or cell.");
            }
        }
    }
}
