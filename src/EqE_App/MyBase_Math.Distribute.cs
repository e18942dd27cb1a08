/*
 * Turns an expression held under a MyBase node into a flat list of fenced groups, rewrites that
 * list, and rebuilds the node from it. The distribute path multiplies neighbouring groups term by
 * term. Each product is a fenced pair of clones, and passes repeat until no neighbouring pair
 * yields a product. The add path runs Parse_ForCombineAdd on the list instead. Both paths end in
 * Math_CleanupAndFinish, which sets math types, cleans up, rebuilds top through its ref parameter,
 * lays it out and refreshes the app; helpers here also render tokens to XML and wrap plain tokens
 * in FencedToks.
 */
using static DebugStuff.Global;
using System;
using DebugStuff;

namespace EqE_App;
public abstract partial class MyBase : MyUniveralBase {
	/// <summary>
	/// Concatenates the XML of each token in array order. Fenced groups go through getXml_ftok so
	/// that removeFences applies to them, and plain tokens go through getXml; an empty array yields
	/// an empty string.
	/// </summary>
	public static string getXml_tokens(string indent, MyToken[] the_ary, bool removeFences, bool debug_this) {
		string tempStr = "";
		MyForEach<MyToken> iterator = new MyForEach<MyToken>(the_ary);
		while (iterator.inRange) {
			MyToken myToken = iterator.current;
			if (myToken is FencedToks) {
				FencedToks fte = myToken as FencedToks;
				if (debug_this) MyDebug.DPrint($"{indent} getXml for: {fte.namedPtr}  {fte.ToString_long()}");
				tempStr += fte.getXml_ftok(indent, removeFences, debug_this);
			} else {
				if (debug_this) MyDebug.DPrint($"{indent} getXml for: {myToken.namedPtr}  {myToken.ToString_long()}");
				tempStr += myToken.getXml(indent, debug_this);
			}
			iterator.next();
		}

		return tempStr;
	} // getXml_tokens


	// ***************************************************************************************
	//     Compare to Display_ConvertToMathML.  Use for Eval.
	//  Start logic same as Figure_Base_EqOpTypes, then set operators for multiply and plus
	// ************************************************************************************
	public static void setMathType_All(string indent, MyLinkedList<MyToken> list, bool debug_this) {
		// A fenced group is recursed into with three more spaces of indent. For any other token,
		// setMathType is called on each member of that token's own list, not on the token itself.
		MyForEach<MyToken> iterator = new MyForEach<MyToken>(list.ToArray());
		while (iterator.inRange) {
			MyToken mytok = iterator.current;
			if (mytok is FencedToks) {
				MyLinkedList<MyToken> llist = (mytok as FencedToks).tokenList;
				setMathType_All(indent + "   ", llist, debug_this);
			} else {
				MyForEach<MyBase> iterator_LL = new MyForEach<MyBase>(mytok.list.ToArray());
				while (iterator_LL.inRange) {
					MyBase tok = iterator_LL.current;
					tok.setMathType(indent, debug_this);
					iterator_LL.next();
				}
			}
			iterator.next();
		}
	} // setMathType_All

	// ***************************************************************************************
	//    Compare to Display_ConvertToMathML
	// ***************************************************************************************
	public static void setMathType_All(string indent, MyLinkedList<FencedToks> list, bool debug_this) {
		// Each element here is a FencedToks, so each group's tokenList is handed to the MyToken
		// overload one level deeper, and that overload makes the per-token setMathType calls.
		MyForEach<MyToken> iterator_out = new MyForEach<MyToken>(list.ToArray());
		while (iterator_out.inRange) {
			MyToken mytok = iterator_out.current;
			if (mytok is FencedToks) {
				MyLinkedList<MyToken> llist = (mytok as FencedToks).tokenList;
				setMathType_All(indent + "   ", llist, debug_this);
			} else {
				MyForEach<MyBase> iterator_inside = new MyForEach<MyBase>(mytok.list.ToArray());
				while (iterator_inside.inRange) {
					MyBase tok = iterator_inside.current;
					tok.setMathType(indent, debug_this);
					iterator_inside.next();
				}
			}
			iterator_out.next();
		}
	} // setMathType_All


	/// <summary>
	/// The steps run in a fixed order: set math types, clean up the list, rebuild top from the
	/// list, lay out the result, then refresh. The DumpAll calls only dump state along the way.
	/// </summary>
	public static void Math_CleanupAndFinish(string indent, MyLinkedList<FencedToks> fList, ref MyBase top, bool leaveParenedTerms, bool debug_this) {
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =======================================================================================================", indent));
		top.DumpAll(indent);
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =======================================================================================================", indent));

		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ============================= Math_Cleanup ============================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =======================================================================================================", indent));
		// Math types are set over the whole list before doMath_Cleanup works on it.
		setMathType_All(indent, fList, debug_this);

		// leaveParenedTerms comes from the caller: the distribute path passes true and the
		// combine-for-add path passes false.
		doMath_Cleanup(indent, fList, leaveParenedTerms, debug_this);

		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =======================================================================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ============================= makeNewMyBaseFromList ===================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =======================================================================================================", indent));
		// txt feeds only the debug print below.
		String txt = DumpList_Fenced(indent, fList, false);
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}  eq_str: {1} ", indent, txt));
		top.DumpAll(indent);
		// Replaces top by reference from the cleaned list, so the layout, dump and refresh below
		// act on the rebuilt node and the caller's variable holds it too.
		makeNewMyBaseFromList(indent, fList, ref top, debug_this);

		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ======================================== Done =======================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ======================================== Done =======================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ======================================== Done =======================================================", indent));
		// the page view lays the rebuilt cell out in its row (the cell alone kept its row's 0,0)
		(top.Get_myView_Stk(false) ?? top).CalcSizeLayout(indent, eDebug.Turn_Off);

		top.DumpAll(indent);

		// The refresh comes last, after layout has sized the rebuilt node.
		APP.RefreshMe(indent, top);
	} // Math_CleanupAndFinish


	// exp distributive: returns   FencedToks = left * right
	public static FencedToks DoDistributive(string indent, MyToken left, MyToken right, bool debug_this = true) {
		// A fenced operand passes on its own tokenList, and a plain token is put alone in a new
		// list, so a times (c + d) becomes [a] by [c, d]. Whatever the list overload returns, null
		// included, is returned unchanged.
		MyLinkedList<MyToken> list_left;
		if (left is FencedToks) list_left = (left as FencedToks).tokenList;
		else {
			list_left = new MyLinkedList<MyToken>("");
			list_left.Add(left);
		}
		MyLinkedList<MyToken> list_right;
		if (right is FencedToks) list_right = (right as FencedToks).tokenList;
		else {
			list_right = new MyLinkedList<MyToken>("");
			list_right.Add(right);
		}
		return DoDistributive(indent, list_left, list_right, debug_this);
	} // DoDistributive

	// ***************************************************************************************
	// set these FencedToks .isWrapper = true
	// ***************************************************************************************
	public static FencedToks getFencedClone(string indent, MyToken tok) {
		// A fenced token is cloned whole with CloneMe. The isWrapper flag is set only on the new
		// wrapper built around a plain token's clone.
		FencedToks fclone = null;
		if (tok is FencedToks) fclone = (tok as FencedToks).CloneMe(indent);
		else {
			FencedToks fte = new FencedToks(indent);
			MyToken tok_clone = tok.CloneMe(indent);
			// The wrapped clone keeps invisible times from the original, and a token that was
			// either implied plus or an explicit plus operator comes out marked implied plus.
			if (tok.isInvisibleTimes) tok_clone.setisInvisibleTimes(indent, true);
			if (tok.isImpliedPlus || tok.isOp_Plus) tok_clone.setisImpliedPlus(indent, true);
			fte.Add(indent, tok_clone, true);
			fte.isWrapper = true;
			fclone = fte;
		}
		return fclone;
	} // getFencedClone

	/// <summary>
	/// Builds a new list of FencedToks. A fenced token is added as the same object, and any other
	/// token is wrapped by the FencedToks(indent, tok, null) constructor, so an empty input gives
	/// an empty list.
	/// </summary>
	public static MyLinkedList<FencedToks> AddFencedWrappers(string indent, MyLinkedList<MyToken> list, bool debug_this = true) {
		MyLinkedList<FencedToks> fList = new MyLinkedList<FencedToks>("");
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =============================================================================================================", indent));
		MyForEach<MyToken> iter = new MyForEach<MyToken>(list.ToArray());
		while (iter.inRange) {
			MyToken tok = iter.current;
			// This per-token print runs whether or not debug_this is set.
			DebugStuff.MyDebug.DPrint(sprintf("{0}    Left:   {1}   {2}", indent, tok.namedPtr, tok.ToString_long()));
			if (tok is FencedToks) fList.Add(tok as FencedToks);
			else fList.Add(new FencedToks(indent, tok, null));
			iter.next();
		} // while
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =============================================================================================================", indent));
		return fList;
	} // AddFencedWrappers

	// ***************************************************************************************
	// exp distributive
	// ***************************************************************************************
	public static FencedToks DoDistributive(string indent, MyLinkedList<MyToken> list_left, MyLinkedList<MyToken> list_right, bool debug_this = true) {
		// addToks is created only when a first product is formed, so if either side has no terms
		// the method returns null.
		FencedToks addToks = null;
		MyLinkedList<FencedToks> fList_left = AddFencedWrappers(indent, list_left, debug_this);
		MyLinkedList<FencedToks> fList_right = AddFencedWrappers(indent, list_right, debug_this);

		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =============================================================================================================", indent));
		// The two listing loops print each side's groups with index and operator, and they print
		// whatever debug_this is.
		MyForEach_FToks l_iter = new MyForEach_FToks(fList_left.ToArray());
		while (l_iter.inRange) {
			DebugStuff.MyDebug.DPrint(sprintf("{0}    Left[{1}]:   {2}  [{3}]  {4}", indent, l_iter.currentIdx, l_iter.current.namedPtr, l_iter.current.myOperator(), l_iter.current.ToString_long()));
			l_iter.next();
		} // while

		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =============================================================================================================", indent));
		MyForEach_FToks r_iter = new MyForEach_FToks(fList_right.ToArray());
		while (r_iter.inRange) {
			DebugStuff.MyDebug.DPrint(sprintf("{0}    Right[{1}]:   {2}  [{3}]  {4}", indent, r_iter.currentIdx, r_iter.current.namedPtr, r_iter.current.myOperator(), r_iter.current.ToString_long()));
			r_iter.next();
		} // while

		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =============================================================================================================", indent));
		// Forms every left-by-right product in left-major order. For (a + b) times (c + d), the
		// products appended are a·c, a·d, b·c, b·d. Each product is a new FencedToks holding the
		// two clones and marked implied plus, so it stands as one added term of the result.
		l_iter = new MyForEach_FToks(fList_left.ToArray());
		while (l_iter.inRange) {
			MyToken tL = l_iter.current;
			// The right iterator is rebuilt for each left term, so each left term meets each right
			// term once.
			r_iter = new MyForEach_FToks(fList_right.ToArray());
			while (r_iter.inRange) {
				MyToken tR = r_iter.current;
				DebugStuff.MyDebug.DPrint(sprintf("{0} Multiply for distributive:  {1} {2}    [times]    {3} {4}", indent, tL.namedPtr, tL.ToString_long(), tR.namedPtr, tR.ToString_long()));
				FencedToks clone_L = getFencedClone(indent, tL); // must clone because tL may be left or right etc
				// Inside a product the clones act as factors, not added terms, so implied plus is
				// cleared on both.
				clone_L.setisImpliedPlus(indent, false);
				FencedToks clone_R = getFencedClone(indent, tR); // must clone because tR may be left or right etc
				clone_R.setisImpliedPlus(indent, false);
				clone_R.setisInvisibleTimes(indent, true); // make sure times wont be shown

				FencedToks distMult = new FencedToks(indent);
				distMult.setisImpliedPlus(indent, true); // this product = (...) + (...)

				distMult.Add(indent, clone_L, true);
				distMult.Add(indent, clone_R, true);
				// The outer sum group is created on the first product only; every later product is
				// appended to it.
				if (addToks == null) {
					addToks = new FencedToks(indent);
					distMult.setisImpliedPlus(indent, true);
				}
				addToks.Add(indent, distMult, true);

				r_iter.next();
			} // while
			l_iter.next();
		} // while

		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0}result: {1}   {2}", indent, addToks?.namedPtr, addToks?.ToString()));
		return addToks;

	} // DoDistributive



	/// <summary>
	/// Pulls the fenced list out of top and merges neighbouring groups by distribution until a pass
	/// finds nothing to merge. It then combines products and like variables, and hands the list to
	/// Math_CleanupAndFinish, which rebuilds top.
	/// </summary>
	public static void DoDistributive(string indent, ref MyBase top, bool debug_this = true) {
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} Start:  top {1} ===============================================================", indent, top._namedPtr));
		top.DumpAll(indent);

		// The out value from Math_GetFencedToks is discarded; only the list is used.
		MyLinkedList<FencedToks> fList = Math_GetFencedToks(indent, top, out _, debug_this);
		// eq_str keeps the text of the list before distribution, so the later debug prints can
		// show old and new text side by side.
		string eq_str = DumpList_Fenced(indent, fList, false);

		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ===================================================================================================", indent));
		// The debug text turns the [Plus] and [Neg] markers from DumpList_Fenced into sign
		// characters.
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} eq_text:        {1}", indent, eq_str?.Replace("[Plus]", " + ").Replace("[Neg]", "-").Replace("+", " + ")));

		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ===================================================================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ================= Do the actual distribution ================================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ================= Do the actual distribution ================================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ================= Do the actual distribution ================================================================", indent));

		// Example: [A, B, C] gives pass 1 merging A and B into P at A's place, leaving [P, C].
		// Pass 2 merges P and C into Q, and pass 3 finds no pair and ends. Each merge inserts one
		// group and removes two, so n groups allow at most n − 1 merges.
		bool more = true;
		while (more) {
			more = false;
			FencedToks prev = null;
			if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} {1}.Count: {2}  =================================================================================", indent, fList?.namedPtr, fList?.Count));
			MyForEach<FencedToks> iter = new MyForEach<FencedToks>(fList.ToArray());
			while (iter.inRange) {
				FencedToks current = iter.current;
				if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} {1}       ", indent, current.ToString_long()));

				// The first group of a pass has no left neighbour and is only remembered as prev.
				if (prev != null) {
					FencedToks ftok_add = DoDistributive(indent, prev, current);
					// now remove the two tokens; put ftok_add can't do Insert when looping over the array elsewhere
					if (ftok_add != null) {
						// The product goes in at prev's index before both operands are removed, so
						// it takes the place of the pair.
						int pos = fList.IndexOf(prev);
						fList.InsertAt(ftok_add, pos);
						fList.Remove(prev);
						fList.Remove(current);
						more = true;
						// The pass stops right after the list changes, and because more is true a
						// new pass starts from a fresh ToArray of the changed list.
						break;
					}
				}
				// When a pair gives no product, the scan moves on with current as the next left
				// neighbour.
				prev = current;
				iter.next();
			} // while
		}
		string eq_str_new = DumpList_Fenced(indent, fList, false);
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ===================================================================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} eq_text:        {1}", indent, eq_str?.Replace("[Plus]", " + ").Replace("[Neg]", "-").Replace("+", " + ")));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} eq_text_new:    {1}", indent, eq_str_new?.Replace("[Plus]", " + ").Replace("[Neg]", "-").Replace("+", " + ")));

		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ===================================================================================================", indent));
		// After distribution, Math_combineMult and then Math_combineVars run on the same list, in
		// that order, before cleanup; null goes as the second argument.
		Math_combineMult(indent, null, fList, debug_this);
		// The text is dumped again after each step, so the debug output shows the list as each
		// step leaves it.
		eq_str_new = DumpList_Fenced(indent, fList, false);
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ===================================================================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} eq_text:        {1}", indent, eq_str?.Replace("[Plus]", " + ").Replace("[Neg]", "-").Replace("+", " + ")));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} eq_text_new:    {1}", indent, eq_str_new?.Replace("[Plus]", " + ").Replace("[Neg]", "-").Replace("+", " + ")));

		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ===================================================================================================", indent));
		Math_combineVars(indent, fList, debug_this);
		eq_str_new = DumpList_Fenced(indent, fList, false);
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ===================================================================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} eq_text:        {1}", indent, eq_str?.Replace("[Plus]", " + ").Replace("[Neg]", "-").Replace("+", " + ")));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} eq_text_new:    {1}", indent, eq_str_new?.Replace("[Plus]", " + ").Replace("[Neg]", "-").Replace("+", " + ")));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ===================================================================================================", indent));


		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =======================================================================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ============================= Math_CleanupAndFinish ===================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =======================================================================================================", indent));
		// True here, unlike in DoCombineForAdd, and passed on to doMath_Cleanup.
		bool leaveParenedTerms = true;
		Math_CleanupAndFinish(indent, fList, ref top, leaveParenedTerms, debug_this);
	} // DoDistributive()

	/// <summary>
	/// Uses the same frame as the distribute path: the fenced list comes from top and is rewritten,
	/// here by Parse_ForCombineAdd. Cleanup then runs with leaveParenedTerms false, and it rebuilds
	/// top through the ref parameter.
	/// </summary>
	public static void DoCombineForAdd(string indent, ref MyBase top, bool debug_this = true) {
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} Start:  top {1} ===============================================================", indent, top._namedPtr));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} top._myParent {1}", indent, top._myParent.namedPtr));

		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ===================================================================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ================== Math_GroupAddedTerms ===========================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ===================================================================================================", indent));
		MyLinkedList<FencedToks> fList = Math_GetFencedToks(indent, top, out _, debug_this);
		string eq_str = DumpList_Fenced(indent, fList, false);

		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =======================================================================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ============================= Math_combineAdd List ====================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =======================================================================================================", indent));
		// The list is rewritten here in place, and Math_CleanupAndFinish receives that same list
		// object.
		Parse_ForCombineAdd(indent, fList, debug_this);

		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =======================================================================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} ============================= Math_CleanupAndFinish ===================================================", indent));
		if (debug_this) DebugStuff.MyDebug.DPrint(sprintf("{0} =======================================================================================================", indent));
		bool leaveParenedTerms = false;
		Math_CleanupAndFinish(indent, fList, ref top, leaveParenedTerms, debug_this);
	} // DoCombineForAdd()

} // class
