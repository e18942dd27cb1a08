/*
 * Simplifies the terms of a tokenized expression in place and supplies the MathML-node predicates
 * those passes rely on. Math_combineMult_recur and Math_combineVars_recur each walk a MyLinkedList
 * of MyToken, go down into every FencedToks group, and hand adjacent or like terms to doMultiply
 * or doCombineVars_mult. After any successful change they abandon the current pass and start a new
 * one, because their iterators run over array snapshots that no longer match the list. The
 * remaining members classify MyBase nodes (digits, operators, entities, parentheses) and rebuild
 * nodes from XML. setMathType must be rerun on any node made or moved this way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using DebugStuff;
using MathNet.Numerics;
using static DebugStuff.Global;

namespace EqE_App
{
    #region --------------------------   MyBase <------ MyUniveralBase ---------------------------------------------
    /** Univeral Base class for ALL objects used to build an AST Base     **/
    public abstract partial class MyBase : MyUniveralBase
    {
        #region --------------------------   properties  -------------------

        #region -------------------------------------------- doCombineVars, and related functions ------------------------------------
        #region -------------------------  FencedToks ----------------------------

        /// <summary>
        /// Multiplies neighbouring factors inside fList, recursing into fenced groups, and returns
        /// true if any change was made at any depth. FTok is the group that owns fList, or null at
        /// the top level. When FTok is a function, its arguments are simplified internally but
        /// never multiplied with each other.
        /// </summary>
        public static bool Math_combineMult_recur(string indent, FencedToks FTok, MyLinkedList<MyToken> fList, bool debug_this = true)
        {
            // Each nesting level appends its group's name, so the debug output shows how deep the
            // current list is.
            indent += "C::" + FTok?.namedPtr + ": ";
            if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}{1}   HERE:", indent, fList.namedPtr));

         

            // An empty list has nothing to combine and is reported as unchanged.
            if (fList.Count == 0)
                return false;

            if (FTok != null)
            {
                // This raw dump runs whether or not debug_this is set.
                Dump_MyToken_raw(indent, FTok);
            }

            // The fenced dump is also reused as the printable equation; the Replace calls only
            // make the debug line easier to read.
            string eq_str = DumpList_Fenced(indent, fList, true);
            if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} Math_combineMult_recur:  ====================================================== Math_combineMult_recur ======================================================", indent));
            if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} Math_combineMult_recur:  eq_str:        {1}             {2}  {3}",
                indent, eq_str?.Replace("[Plus]", " + ")?.Replace("[Neg]", "-")?.Replace("+", " + "), FTok?.namedPtr,  FTok?.ToString_long()));
            if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} Math_combineMult_recur:  ====================================================== Math_combineMult_recur ======================================================", indent));

            // changesMadeOverall is the return value and latches true. somethingDone only decides
            // whether another pass over fList is needed.
            bool changesMadeOverall = false;

            bool somethingDone = true;
            while (somethingDone)
            {
                // prev is reset on each pass, so the first token of a pass is never paired with
                // anything.
                MyToken prev = null;
                somethingDone = false;

                // The iterator walks a copy of the list, which lets fList be edited; after an edit
                // the copy is stale and the pass must end.
                MyForEach<MyToken> iter = new MyForEach<MyToken>(fList.ToArray());
                while (iter.inRange)
                {
                    MyToken tok = iter.current;

                    if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}{1}      {2}", indent, fList.namedPtr, tok.namedPtr));

                    if (FTok != null && FTok.isFunction)
                    {
                        // need to process the arg, but NOT combine the arg with anything else.   E.G.  a*b*c*(5+12*b)*(2+3+2/1)*b -->> abc5*2 + 125 * ab
                        if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}{1}      Function: process the compression on the args only, NOT combine the args", indent, fList.namedPtr));
                    }

                    if (tok is FencedToks)
                    {
                        FencedToks t_ftok = tok as FencedToks;

                        // Inner groups are simplified before this level pairs them. A change
                        // inside also forces another pass here, because the group's shape, and so
                        // its eligibility for multiplying, may have changed.
                        if (Math_combineMult_recur(indent + "    ", t_ftok, t_ftok.tokenList, debug_this))
                        {
                            changesMadeOverall = true;
                            somethingDone = true;
                        }
                    }

                    // Inside a function's arguments prev is never set, so no pairing happens at
                    // this level.
                    if (FTok != null && FTok.isFunction)
                    {
                        //  if called from a function (FTok) again:  need to compress the arg, but NOT combine the arg with anything else.

                        if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}{1}      Function: DO NOT combine the args    {2}", indent, FTok?.namedPtr, FTok?.ToString_long()));
                    }
                    else
                    {
                        if (prev != null)   // assume and even number of terms in a row
                        {
                            {
                                // Four cases cover every mix of fenced and plain operands. A
                                // fenced operand qualifies only when it is neither flagged
                                // isImpliedPlus nor contains an addition operator.
                                bool do_mult = false;

                                // A group flagged isImpliedPlus is a sum, as is one holding a plus
                                // (the (x+3) of 2(x+3)), so it is never multiplied as a unit with a
                                // neighbour. Two plain tokens are
                                // always tried. Whether a product exists is left to doMultiply,
                                // and a null from it leaves both tokens in place.
                                if (prev.isFencedToks && tok.isFencedToks )
                                {
                                    if (!(prev as FencedToks).isImpliedPlus && !(tok as FencedToks).isImpliedPlus && !(prev as FencedToks).hasAdditionOp() && !(tok as FencedToks).hasAdditionOp())
                                    {
                                        if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}prev/tok: {1}    multiplyMe   for  {2} {3}  and   {4} {5}", indent, tok.namedPtr, prev.namedPtr, prev.ToString_long(), tok.namedPtr, tok.ToString_long()));
                                        do_mult = true;
                                    }
                                }
                                else if (!prev.isFencedToks && tok.isFencedToks)
                                {
                                    if (!(tok as FencedToks).isImpliedPlus && !(tok as FencedToks).hasAdditionOp())
                                    {
                                        if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}tok: {1}    multiplyMe   for  {2} {3}  and   {4} {5}", indent, tok.namedPtr, prev.namedPtr, prev.ToString_long(), tok.namedPtr, tok.ToString_long()));
                                        do_mult = true;
                                    }
                                }
                                else if (prev.isFencedToks && !tok.isFencedToks)
                                {
                                    if (!(prev as FencedToks).isImpliedPlus && !(prev as FencedToks).hasAdditionOp())
                                    {
                                        if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}prev: {1}    multiplyMe   for  {2} {3}  and   {4} {5}", indent, tok.namedPtr, prev.namedPtr, prev.ToString_long(), tok.namedPtr, tok.ToString_long()));
                                        do_mult = true;
                                    }
                                }
                                else if (!prev.isFencedToks && !tok.isFencedToks)
                                {
                                    if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}toks only {1}    multiplyMe   for  {2} {3}  and   {4} {5}", indent, tok.namedPtr, prev.namedPtr, prev.ToString_long(), tok.namedPtr, tok.ToString_long()));
                                    do_mult = true;
                                }

                                if (do_mult)
                                {
                                    // doMultiply decides whether a product exists; null means the
                                    // pair is left as it was and scanning continues with tok as
                                    // the new prev.
                                    FencedToks combinedFTok = doMultiply(indent, prev, tok, debug_this);

                                    if (combinedFTok != null)
                                    {
                                        if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}{1}         prev: {2}            {3}", indent, prev.namedPtr, prev.ToString(false), prev.ToString_long()));
                                        if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}{1}         ftok: {2}            {3}", indent, tok.namedPtr, tok.ToString(false), tok.ToString_long()));
                                        if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}{1}  ftok_result: {2}            {3}", indent, combinedFTok.namedPtr, combinedFTok.ToString(), combinedFTok.ToString_long()));
                                        changesMadeOverall = true;
                                        somethingDone = true;

                                        // The position Remove reports for prev becomes the
                                        // insertion point, so the result takes the place of the
                                        // two factors. For example, in a,b,c a product of a and b
                                        // lands where a was, ahead of c.
                                        int NextLoc = fList.Remove(prev);
                                        fList.Remove(tok);

                                        // A function result is kept whole as one group; any other
                                        // result is opened up and its tokens are spliced into
                                        // fList in their own order.
                                        if (combinedFTok.isFunction)
                                        {
                                            fList.InsertAt(combinedFTok, NextLoc++);
                                        }
                                        else
                                        {
                                            // NextLoc is advanced after each insert, so the
                                            // spliced tokens keep their relative order in fList.
                                            MyForEach<MyToken> iter2 = new MyForEach<MyToken>(combinedFTok.tokenList.ToArray());
                                            while (iter2.inRange)
                                            {
                                                MyToken tok2 = iter2.current;

                                                if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}{1}  fList {2} FFF1--<<< {3}        {4} {5}", indent, tok.namedPtr, fList.namedPtr, tok2.namedPtr, tok2.ToString(false), tok2.ToString_long()));
                                                fList.InsertAt(tok2, NextLoc++);
                                                iter2.next();
                                            }
                                        }

                                        // we are done now we will do the rest next time through.  TOO HARD otherwise.   Call me again.
                                        break;       // this is needed since the only legal thing we can do after a insert or remove is to restart the loop
                                    }
                                }
                            }
                        }
                        // prev advances only on the non-function path and only when no
                        // multiplication happened in this step.
                        prev = tok;
                    }

                    iter.next();
                }

                // The list is re-dumped after every pass, so the debug trace shows each
                // intermediate form until a pass makes no change.
                eq_str = DumpList_Fenced(indent, fList, true);
                if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} after somethingDone loop: ====================================================== after somethingDone loop ======================================================", indent));
                if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} after somethingDone loop: eq_str:        {1}", indent, eq_str?.Replace("[Plus]", " + ")?.Replace("[Neg]", "-")?.Replace("+", " + ")));
                if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} after somethingDone loop: ====================================================== after somethingDone loop ======================================================", indent));
            }

            if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} leaving Math_combineMult_recur: ================================================================", indent));

            // True when this list or any nested group was changed during any pass.
            return changesMadeOverall;
        }

        /*------------------------------------------------------------------------------  doCombineVars ------------*/
        public static MyBase doCombineVars_power_old(string indent, MyBase mbVar, int power, bool debug_this)
        {
            // ret is set directly when the variable can be returned unchanged. Otherwise xml_ret
            // collects the MathML of the powered form and is turned into a node at the end.
            MyBase ret = null;
            string xml_ret = "";

            if (mbVar != null)
            {
                // myParent is the parsed XML element of mbVar; only the square-root branch reads
                // it.
                string xml = mbVar.getXml(indent);
                System.Xml.XmlElement myParent = ML.Get_XmlDocElement(indent, xml, false, false, false);

                // Function nodes are handled by operator kind. Kinds listed with a bare break
                // produce neither ret nor xml_ret, so the method returns null for them.
                if (mbVar.M_isFunction)
                {
                    eNodeOperator opr = mbVar.myOperator;
                    switch (opr)
                    {
                        case eNodeOperator.eMRoot:
                        case eNodeOperator.eTable:
                        case eNodeOperator.eMult:
                        case eNodeOperator.eFunc:
                        case eNodeOperator.eDivide:
                        case eNodeOperator.eIntegral:
                        case eNodeOperator.eSum:
                        case eNodeOperator.eLog:
                        case eNodeOperator.eTrig:
                            break;

                        case eNodeOperator.eSub:
                            {
                                string xmlBase, xmlSub;
                                // A subscripted base gains the power as a superscript. For
                                // example, x_i with power 3 becomes x_i^3.
                                if (ML.msub_xml(xml, out xmlBase, out xmlSub))
                                {
                                    xml_ret = ML.msubsup(xmlBase, xmlSub, ML.mn(power));
                                }
                            }
                            break;

                        case eNodeOperator.eSup:
                            {
                                string xmlBase, xmlSup, textBase, text;
                                int signIn;
                                // The exponent is multiplied only when it parses as an integer.
                                // For example, x^3 with power 2 gives x^6, and a non-numeric
                                // exponent gives null.
                                if (ML.msup_xml(xml, out xmlBase, out xmlSup) &&
                                    ML.msup_text(xml, out textBase, out text) &&
                                    Int32.TryParse(text, out signIn))
                                {
                                    int sign = signIn * power;
                                    xml_ret = ML.msup(xmlBase, ML.mn(sign));
                                }
                            }
                            break;

                        case eNodeOperator.eSubSup:
                            {
                                string xmlBase, xmlSub, xmlSup;
                                int signIn;
                                // For a sub-superscript, the numeric superscript is scaled and the
                                // base and subscript are kept. For example, x_i^2 with power 3
                                // gives x_i^6.
                                if (ML.msubsup_xml(xml, out xmlBase, out xmlSub, out xmlSup) &&
                                    ML.msubsup_xml(xml, out xmlBase, out xmlSub, out xmlSup) &&   // A^b_c  but  we want A_c * A^b  or  A_c * d   
                                         ML.getNumber(xmlSup, out signIn))
                                {
                                    int sign = signIn * power;
                                    xml_ret = ML.msubsup(xmlBase, xmlSub, ML.mn(sign));
                                }
                            }
                            break;

                        case eNodeOperator.eSqrt:
                            {
                                // Power 1 returns the root unchanged. Power 2 takes the inner XML
                                // of the root element, which removes the radical; any other power
                                // yields null.
                                if (power == 1)
                                    ret = mbVar;
                                if(power == 2)
                                    xml_ret = myParent.InnerXml; // need to replace this node with thie InnerXml and redo the MathTypes from there 
                            }
                            break;
                    }
                }
                else if (mbVar.isVariable)
                {
                    // Power 1 returns the same object rather than a copy; other powers wrap the
                    // variable's XML in a superscript. For example, x with power 2 becomes x^2.
                    if (power == 1)
                        ret = mbVar;
                    else
                        xml_ret = ML.msup(xml, ML.mn(power));  // make sin^2.  which is sin_xml^mn:power
                }

            }

            // The XML path runs only when no direct result was chosen and xml_ret holds something;
            // the new node needs its math types set before use.
            if (ret == null && APP.isValid(xml_ret))
            {
                ret = ML.MakeFromXml(indent, xml_ret);
                ret?.setMathType(indent, true);
            }

            return ret;
        }

        /// <summary>
        /// Groups the like variables under tok into a list of lists, then lets tok combine each
        /// group. Returns whether tok reported a change.
        /// </summary>
        public static bool doCombineVars_mult(string indent, MyToken tok, bool debug_this)
        {
            bool somethingDone = false;

            // The token and its groups are dumped on every call, whatever debug_this says.
            tok.Dump(indent);

            MyLinkedList<MyLinkedList<MyBase>> outer;
            tok.getLikeVars_base(indent, out outer, debug_this);

            APP.DumpLists(indent, outer);
            if (tok.doCombineVars_mult(indent, outer, debug_this))
                somethingDone = true;

            return somethingDone;
        }

        /// <summary>
        /// Returns the node that a power or index applies to. That is the first child for sub, sup
        /// and subsup forms, the last child for roots, the node itself for a plain variable, and
        /// null for every other operator.
        /// </summary>
        public MyBase get_base(string indent, bool debug_this=false)
        {
            MyBase mb_var = null;

            string xml = ML.getXml(indent, this);
            System.Xml.XmlElement myParent = ML.Get_XmlDocElement(indent, xml, false, false, false);

            if (M_isFunction)
            {
                eNodeOperator opr = myOperator;
                switch (opr)
                {
                    case eNodeOperator.eTable:
                    case eNodeOperator.eMult:
                    case eNodeOperator.eFunc:
                    case eNodeOperator.eDivide:
                    case eNodeOperator.eIntegral:
                    case eNodeOperator.eSum:
                    case eNodeOperator.eLog:
                    case eNodeOperator.eTrig:
                        break;

                    case eNodeOperator.eSub:
                        mb_var = ChildFirst();
                        break;

                    case eNodeOperator.eSup:
                        mb_var = ChildFirst();
                        break;

                    case eNodeOperator.eSubSup:
                        mb_var = ChildFirst();
                        break;

                    case eNodeOperator.eSqrt:
                        // Both root kinds take the last child, so the radicand is found whether or
                        // not an index child comes first.
                        mb_var = ChildLast();   // the radicand follows the index column
                        break;
                    case eNodeOperator.eMRoot:
                        mb_var = ChildLast();
                        break;
                }
            }
            else if (isVariable)
            {
                mb_var = this;      // all x^5                                               some x                     
            }

            return mb_var;
        }

        /// <summary>
        /// Entry point for variable combining: the fenced groups are viewed as a plain token list
        /// so that Math_combineVars_recur can treat top-level and nested lists the same way.
        /// </summary>
        public static void Math_combineVars(string indent, MyLinkedList<FencedToks> fencedList, bool debug_this = true)
        {
            MyLinkedList<MyToken> fList = FencedToks.castListToMyToks(indent, fencedList, debug_this);

            Math_combineVars_recur(indent, fList, debug_this);
        }

        /// <summary>
        /// Repeats passes over fList until a full pass changes nothing, and returns whether any
        /// pass changed something. A group's contents are simplified first; only when nothing
        /// inside it changed is the group itself given to doCombineVars_mult.
        /// </summary>
        public static bool Math_combineVars_recur(string indent, MyLinkedList<MyToken> fList, bool debug_this = true)
        {
            if (fList.Count == 0)
                return false;

            // The list name, minus its _List suffix, is appended to indent so each recursion level
            // prints under its own prefix.
            indent += fList.namedPtr.Replace("_List", "");
            if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}==== Enter: ============================================================", indent));

            bool DodoLongDump = true;
            string eq_str = DumpList_Fenced(indent, fList, DodoLongDump);
            if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} eq: {1}", indent, eq_str));

            // somethingDone is the result and latches true. overallSomethingDone only keeps the
            // outer while loop running.
            bool somethingDone = false;
            bool overallSomethingDone = true;
            while (overallSomethingDone)
            {
                overallSomethingDone = false; // this gets reset if we enter the something done path
                MyForEach<MyToken> iter = new MyForEach<MyToken>(fList.ToArray());
                while (iter.inRange)
                {
                    MyToken tok = iter.current;

                    if (tok is FencedToks)
                    {
                        FencedToks ftok = tok as FencedToks;

                        if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} call Math_combineVars_recur for: {1}  {2}", indent, ftok.namedPtr, ftok.ToString_long()));
                        // A change deep inside a group ends this pass right away; the next pass
                        // recurses again until the group is stable, and only then combines at this
                        // level.
                        if (Math_combineVars_recur(indent, ftok.tokenList, debug_this))
                        {
                            somethingDone = true;
                            overallSomethingDone = true;

                            break;
                        }
                        else
                        {
                            if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} call doCombineVars_mult for ftok: {1}  {2}", indent, ftok.namedPtr, ftok.ToString_long()));
                            // Reached only when the group's contents are already stable, so the
                            // group is combined as a whole after its parts.
                            if (doCombineVars_mult(indent, ftok, debug_this))
                            {
                                somethingDone = true;
                                overallSomethingDone = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} call doCombineVars_mult for tok: {1}   {2}", indent, tok.namedPtr, tok.ToString_long()));
                        // Plain tokens go straight to combining; any success breaks out because
                        // the snapshot no longer matches fList.
                        if (doCombineVars_mult(indent, tok, debug_this))
                        {
                            somethingDone = true;
                            overallSomethingDone = true;
                            break;
                        }
                    }

                    iter.next();
                }
            }

            if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}==== Leaving: ============================================================", indent));

            return somethingDone;
        }

        /*------------------------------------------------------------------------------  local insert remove functions ------------*/

        private static MyToken insert_beforeGroup(string indent, MyToken prev, MyToken tok2insert,
            bool debug_this, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Math types are reset with notSign set, so the inserted token's first node is not
            // read as a leading sign.
            foreach (MyBase mb in tok2insert.list.ToArray())
                mb.setMathType(indent, debug_this, true);

            // InsertBefore needs prev to be linked into a list; the assert stops insertion against
            // a detached token.
            DebugStuff.MyDebug.DoAssert(prev.tok_listImOn != null, "Must be on list to insert before it: " + prev.namedPtr);

            // Caller member, file and line are passed on so that the insertion's trace names the
            // original call site.
            prev.InsertBefore(indent, tok2insert, debug_this, memberName, sourceFilePath, sourceLineNumber);
            return tok2insert;
        }
        /// <summary>
        /// Moves every token of term2insert in front of the first token of prev. Each token is
        /// inserted before the same anchor, so they keep their order. For example, inserting a,b
        /// before F gives a,b,F.
        /// </summary>
        private static void insert_beforeGroup(string indent, FencedToks prev, FencedToks term2insert, 
            bool debug_this, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            DebugStuff.MyDebug.DoAssert(prev.First.tok_listImOn != null, "Must be on list to insert before it: " + prev.namedPtr);
            MyForEach<MyToken> iter = new MyForEach<MyToken>(term2insert.tokenList.ToArray());
            while (iter.inRange)
            {
                MyToken tok = iter.current;

                prev.First.InsertBefore(indent, tok, debug_this, memberName, sourceFilePath, sourceLineNumber);

                iter.next();
            }
        }

        private static MyToken insert_afterGroup(string indent, MyToken prev, MyToken tok2insert,
            bool debug_this, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Same math-type reset as insert_beforeGroup. Here nothing checks that prev is on a
            // list before InsertAfter.
            foreach (MyBase mb in tok2insert.list.ToArray())
                mb.setMathType(indent, debug_this, true);

            // prev is dumped unconditionally, while the following trace line is printed only when
            // debug_this is set.
            prev.Dump(indent);
            if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}  after  {1} ", indent, prev?.namedPtr), false, memberName, sourceFilePath, sourceLineNumber);
            prev.InsertAfter(indent, tok2insert, debug_this, memberName, sourceFilePath, sourceLineNumber);
            return tok2insert;
        }

        /// <summary>
        /// Removes invisible-times operators from the token's node list. If that leaves the list
        /// empty, the token itself is removed. A null token is ignored.
        /// </summary>
        public static void do_RemoveInvis(string indent, MyToken next, bool debug_this)
        {
            if (next == null)
                return;     

            if (APP.isNonZero(next.list))  // if 0 this is a '1' 
            {
                // The loop runs over a copy because entries are removed from next.list while it
                // runs.
                foreach (MyBase mb in next.list.ToArray())          // do invis * first since it needs to know which list it is on.
                {
                    if (mb.isInvisibleTimes)
                    {
                        next.list.Remove(mb);
                        // Each operator is taken out of the token's list first and then detached
                        // from its own tree with RemoveMe.
                        mb.RemoveMe(indent, false);
                    }
                }

                // An empty list after removal means the token held nothing but the invisible
                // operator, so the token is removed too.
                if (!APP.isNonZero(next.list))  // if 0 this is a '1' 
                    next.RemoveMe(indent, true);
            }
        }
        #endregion ------------------------- END MATH block -------------------------------------

        #endregion -------------------------------------------- END doCombineVars, and related functions ------------------------------------

        #endregion  ------------------------  helper functions  -------------------
        //\/\/ Math helpers\/\/

        #region ------------------------ ------------------- Math helpers ---------------------

        public bool isLetter_Digit
        {
            // Only MyNode instances can be letter digits; every other MyBase type reports false.
            get {
                bool ret = false;
                if (this is MyNode)
                {
                    MyNode mn = (MyNode)this;
                    ret = ML.isLetter_Digit(mn, out string letter);
                }

                return ret;
            }
        }

        /// <summary>
        /// Delegates to ML for MyNode instances and reports false for every other type; the matched
        /// text is discarded.
        /// </summary>
        public bool isNumber_Digit
        {
            get {
                bool ret = false;
                if (this is MyNode)
                {
                    MyNode mn = (MyNode)this;
                    ret = ML.isNumber_Digit(mn, out string letter);
                }

                return ret;
            }
        }

        /// <summary>
        /// Same pattern as isNumber_Digit but uses ML's numbers-only test; getNumber depends on
        /// this check before converting.
        /// </summary>
        public bool isNumber_Digit_numsOnly
        {
            get {
                bool ret = false;
                if (this is MyNode)
                {
                    MyNode mn = (MyNode)this;
                    ret = ML.isNumber_Digit_numsOnly(mn, out string letter);
                }

                return ret;
            }
        }

        /// <summary>
        /// True only for a MyStack whose children parse as a number; the parsed value is discarded.
        /// </summary>
        public bool isNumber_Int
        {
            get {
                bool ret = false;
                if (this is MyStack)
                {
                    MyStack ms = (MyStack)this;
                    ret = ms.getNumber_Float(out int result);
                }

                return ret;
            }
        }

        /// <summary>
        /// Reads a MyStack's children as one number and truncates it to an int. For example,
        /// children 1, 2, '.', 7 give "12.7", so result is 12 and the return is true.
        /// </summary>
        public bool getNumber_Float(out int result)
        {
            result = 0;

            // Anything other than a MyStack with children returns false and leaves result at 0.
            if (this is MyStack && HasChildren())
            {
                MyStack st = (MyStack)this;
                StringBuilder sb = new StringBuilder();
                bool foundDecimal = false;
                MyForEach<MyBase> iter = new MyForEach<MyBase>(st.ChildListToArray());
                while (iter.inRange)
                {
                    MyBase mb = iter.current;

                    // Children that are not MyNode are skipped and do not end the parse.
                    if (mb is MyNode)
                    {
                        MyNode mn = (MyNode)mb;

                        if (mn.isDecimalPt)
                        {
                            // A second decimal point makes the number invalid, so the method
                            // returns false with result 0.
                            if (foundDecimal)
                            {
                                result = 0;
                                return false;

                            }
                            foundDecimal = true;
                            sb.Append(".");

                        }
                        else if (mn.isNumber_Digit)
                        {
                            sb.Append(((MyNode)mb).getNumber().ToString());
                        }
                        else
                        {
                            result = 0;
                            return false;
                        }
                    }
                    iter.next();

                }
                // Parsing uses the invariant culture so '.' is always the decimal separator. An
                // empty builder fails to parse and result becomes 0.
                bool parsed = double.TryParse(sb.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double value);
                // The cast truncates toward zero, so any fractional part is dropped.
                result = (int)value;
                return parsed;
            }
            return false;
        }

        public bool isMB_aFunction()
        {
            bool ret = false;
            // A node counts as a function when its attributes mark it as an atomic group; a node
            // without attributes does not.
            if (_myAttr != null && _myAttr.atomic_grp)
                ret = true;

            return ret;
        }

        public bool isMB_aOperator(out eNodeOperator which)
        {
            bool ret = false;
            which = eNodeOperator.none;

            // Only "mo" elements can be operators. Such an element with an unmapped character
            // still returns false, and which stays none.
            if (this is MyNode)
            {
                MyNode mn = (MyNode)this;
                if (mn._myXmlElement == "mo")
                {
                    ret = true;
                    // Explicit times, invisible times and an ASCII '*' are all treated as
                    // multiplication.
                    if (mn.myUChar == Entity.times.getUCode() || mn.myUChar == Entity.InvisibleTimes.getUCode() || mn.myUChar == "*")
                        which = MyBase.eNodeOperator.eMult;
                    else if (mn.myUChar == Entity.div.getUCode() || mn.myUChar == Entity.divide.getUCode())
                        which = MyBase.eNodeOperator.eDivide;
                    else if (mn.myUChar == Entity.int_.getUCode())
                        which = MyBase.eNodeOperator.eIntegral;
                    else if (mn.myUChar == Entity.plus.getUCode())
                        which = MyBase.eNodeOperator.ePlus;
                    else if (mn.myUChar == Entity.minus.getUCode())
                        which = MyBase.eNodeOperator.eMinus;
                    else if (mn.myUChar == Entity.InvisibleComma.getUCode())
                        which = MyBase.eNodeOperator.eSeparator;
                    else
                        ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// ent is written only when a match is found, so on false the caller's value is left as it
        /// was.
        /// </summary>
        public bool isOperatorEntity(ref ML.EntityPair ent)
        {
            bool ret = false;
            if (this is MyNode)
            {
                MyNode mn = (MyNode)this;
                if (mn.myEntity != null)
                {
                    ent = mn.myEntity;
                    ret = true;
                }
            }

            return ret;
        }

        public int getNumber()
        {
            // -1 is returned for anything that is not a numbers-only digit node, and also when
            // conversion fails.
            int num = -1;
            if (this is MyNode && isNumber_Digit_numsOnly)
            {
                try
                {
                    MyNode mn = (MyNode)this;
                    // Convert.ToInt32 parses the node's character text; a failure is logged with
                    // the node's name and the value stays -1.
                    num = Convert.ToInt32(mn.myUChar);
                }
                catch (Exception ex)
                {
                    MyDebug.DPrint_eyeCatcher(sprintf("{0}  myUChar: {1}", Dynamics.NamedPtr(this), ((MyNode)this).myUChar));
                    Global.DumpException(ex);
                }
            }

            return num;
        }

        /// <summary>
        /// Matches a MyNode whose entity equals ent; nodes without an entity never match.
        /// </summary>
        public bool isEntity(ML.EntityPair ent)
        {
            if (this is MyNode)
            {
                if (((MyNode)this).myEntity != null)
                {
                    if (((MyNode)this).myEntity.Equals(ent))
                        return true;
                }
            }
            return false;
        }
        public bool isEntity()
        {
            return (this is MyNode && (this as MyNode).myEntity != null);
        }

        /// <summary>
        /// Compares the node's raw character text to the given string, without looking at its
        /// entity.
        /// </summary>
        public bool isEntity(string ent)
        {
            if (this is MyNode)
            {
                MyNode mn = (MyNode)this;

                if (mn.myUChar == ent)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Depth-first search of this node and its descendants; it stops at the first match.
        /// </summary>
        public bool hasEntity_recur(ML.EntityPair ent)
        {
            if (isEntity(ent))
                return true;

            if (HasChildren())
            {
                foreach (MyBase mb in ChildListToArray())
                {
                    if (mb.hasEntity_recur(ent))
                        return true;
                }
            }

            return false;
        }

        public bool is_lpar
        {
            get {
                bool ret = false;
                if (this is MyNode)
                {
                    MyNode mn = (MyNode)this;
                    // A parenthesis may be stored as the entity or as a literal character, so both
                    // forms are accepted.
                    ret = mn.isEntity(Entity.lpar) || mn.myUChar == "(";
                }
                return ret;
            }
        }

        public bool is_rpar
        {
            get {
                bool ret = false;
                if (this is MyNode)
                {
                    MyNode mn = (MyNode)this;
                    ret = mn.isEntity(Entity.rpar) || mn.myUChar == ")";
                }
                return ret;
            }
        }

        /// <summary>
        /// nextIsSign starts true, so the first node visited may be read as a sign; notSign starts
        /// it false.
        /// </summary>
        public void setMathType(string indent, bool debug_this = false, bool notSign = false)
        {
            bool nextIsSign = true;
            if (notSign)
                nextIsSign = false;

            setMathType_recur(indent, ref nextIsSign, debug_this);
        }

        /// <summary>
        /// Pre-order walk: this node is typed before its children. Because the flag is passed by
        /// ref, each node sees the value left by the node visited just before it.
        /// </summary>
        public void setMathType_recur(string indent, ref bool nextIsSign, bool debug_this)
        {
            setMathTypeStuff(indent, ref nextIsSign, debug_this);

            if (HasChildren())
            {
                foreach (MyBase child in ChildListToArray())
                {
                    child.setMathType_recur(indent + "    ", ref nextIsSign, debug_this);
                }
            }
        }
        #endregion ------------------------ ------------------- Math helpers ---------------------

        #region  ------------------------------------------------ Distribute ---------------------------------------------
        /// <summary>
        /// Sets math types on the whole subtree from mb_start and logs the start node.
        /// </summary>
        public static void Distribute(string indent, MyBase mb_start, bool debug_this)
        {
            mb_start.setMathType(indent, debug_this);

            if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} combine two terms {1} ======================================", indent, mb_start?.namedPtr));
        }

        /// <summary>
        /// Replaces top with a node built from list. It keeps top's outer element, swaps its
        /// contents for the tokens' XML, and puts the rebuilt node back at top's old index under
        /// the same parent.
        /// </summary>
        public static void makeNewMyBaseFromList(string indent, MyLinkedList<FencedToks> list, ref MyBase top, bool debug_this)
        {
            // Index and parent are read before RemoveMe, so the rebuilt node can be put back into
            // the same slot.
            int location = top.myIndex;
            MyBase parent = top._myParent;

            XmlElement myParent = ML.Get_XmlDocElement(indent, ML.getXml(indent, top), false, false, false);
            
            
            string XmlStr = getXml_tokens(indent, list.ToArray(), true, debug_this);
            // Only the inner XML is replaced, so the element name and attributes of top are kept
            // in the rebuilt XML.
            myParent.InnerXml = XmlStr;
            XmlStr = myParent.OuterXml;

            if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} dump rebuilt xml   org top: {1} ===============================================================", indent, top._namedPtr));
                                                            
            top.RemoveMe(indent);
            // top is passed by ref, so the caller's reference now points to the rebuilt node.
            top = ML.MakeFromXml(indent, XmlStr);       // this is what is used to build from MyBase with just some MyBases as input args
            top?.setMathType(indent, true);

            top.DumpAll(indent);

            // A top with no parent is rebuilt but not attached anywhere.
            parent?.myAddChild(indent, top, true, location);
        }
        #endregion ---------------------------------------------- Distribute ---------------------------------------------
    }
    #endregion ----------------------------------------- MyBase 
}
