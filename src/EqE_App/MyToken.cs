/*
 * Groups a run of math nodes (MyBase) into one token that can sit on a token list, alongside
 * sibling tokens. Most single-node predicates pass through to the lone node. The class also reads
 * a token's nodes as a signed number, a coefficient or a set of variable nodes. For multiplication
 * it groups nodes with equal bases through getLikeVars_base and hands the groups to
 * doCombineVars_mult. That method picks a doCombine_ helper for each adjacent pair, and each
 * helper builds MathML-style markup and swaps it in through replaceMBsWithNew. A static counter
 * numbers every token for debug names, and tok_listImOn must be set before the insert, index and
 * remove calls can work.
 */
using System.Security.AccessControl;
using System.Text;
using System.Linq;
using System.Runtime.CompilerServices;
using Used = System.Boolean;
/*-------------------------------------------------------------------------------------------
MyToken
*/
namespace EqE_App {
    /// <summary>
    /// A token owns its nodes in list and records the token list it sits on in tok_listImOn; the
    /// two lists are managed separately.
    /// </summary>
    public class MyToken {

        /// <summary>
        /// Only the first constructor reads this flag for its trace output; the other constructors
        /// use their own debug_this argument or print nothing.
        /// </summary>
        public static bool debug_verbose = true;
        /// <summary>
        /// Shared by all tokens; each constructor takes the current value and then increments it,
        /// so instance numbers are unique and rise in creation order.
        /// </summary>
        static int instanceCnt = 0;     // count up for instanceCnt to identify unique instances
		public static int InsertedParenPair_cnt = 1;

        int myInstance;
        public int paren_num;
        public int InsertedParenPair_num;
        public string namedPtr => namedPtr_short;
        /// <summary>
        /// Builds the debug name from a prefix, the instance number and a one-character postfix,
        /// e.g. "T" plus the formatted number plus a space for a plain token.
        /// </summary>
        public string namedPtr_short {
			get {
				string prefix = "T";
				// The prefix follows the isFencedToks flag, while the postfix below depends on the
				// runtime type; the two can disagree if the flag is not kept in step with the
				// type.
				if (isFencedToks) { prefix = "F"; }

				string postfix = " ";
				// Implied plus takes priority over invisible times, so a FencedToks with both
				// flags shows "+".
				if (this is FencedToks) {
					var fToks = this as FencedToks;
					if (fToks.isImpliedPlus) {
						postfix = "+";
					} else if (fToks.isInvisibleTimes) {
						postfix = "*";
					}
				}
				return DebugStuff.Global.AddLeadingSmall_(prefix, myInstance) + postfix;
			}
		}
		/// <summary>
		/// Creates an empty token and, when a list is given, appends it to that list. Tracing here
		/// is gated by the static debug_verbose rather than debug_this.
		/// </summary>
		public MyToken(string indent, MyLinkedList<MyToken> _listImOn, bool debug_this = true, 
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0) {
            tok_listImOn = _listImOn;
            // myInstance must be assigned before namedPtr is read, because the name embeds it and
            // the trace just below uses it.
            myInstance = instanceCnt++;
            if (tok_listImOn != null) {
                if (debug_verbose) {
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} FFFF--<<<< {2}",
                        indent, tok_listImOn.namedPtr.Replace("_List", ""), namedPtr), false, memberName, sourceFilePath, sourceLineNumber);
                }
                tok_listImOn?.Add(this);
            } else if (debug_verbose) {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} FFFF--", indent, namedPtr), false, memberName, sourceFilePath, sourceLineNumber);
			}
			// The node list is created last here, so nothing in the steps above may touch list.
			list = new MyLinkedList<MyBase>(namedPtr);
		}
        /// <summary>
        /// Makes a free-standing empty token: no owning list, and indent and the debug arguments
        /// are not used.
        /// </summary>
        public MyToken(string indent, bool debug_this = true,
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0) {
            myInstance = instanceCnt++;
            list = new MyLinkedList<MyBase>(namedPtr);
		}
        /// <summary>
        /// Creates a token holding one node and optionally appends it to a token list.
        /// </summary>
        public MyToken(string indent, MyBase mb, MyLinkedList<MyToken> _listImOn = null, bool debug_this = true, 
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0) {
			myInstance = instanceCnt++;
			// list has to exist before Add, because Add silently skips the node when list is null.
			list = new MyLinkedList<MyBase>(namedPtr);
			// Passing true here means the node is always traced, whatever debug_this says;
			// debug_this only gates the list-placement trace below.
			Add(indent, mb, true);
			tok_listImOn = _listImOn;
			if (tok_listImOn != null) {
                if (debug_this) {
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} FFFF--<<<< {2}",
						indent, tok_listImOn.namedPtr.Replace("_List", ""), namedPtr), false, memberName, sourceFilePath, sourceLineNumber);
				}
				tok_listImOn?.Add(this);
			} else {
                if (debug_this) {
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} ", indent, namedPtr), false, memberName, sourceFilePath, sourceLineNumber);
				}
			}
		}
        /// <summary>
        /// Parameterless form for callers that fill the token later; the token is on no list.
        /// </summary>
        public MyToken() {
			myInstance = instanceCnt++;
			list = new MyLinkedList<MyBase>(namedPtr);
		}
        /// <summary>
        /// Appends one node. A null node, or a token with no list, is ignored without error. A
        /// fenced node sets isFenced on the token, and Add never clears that flag again.
        /// </summary>
        public void Add(string indent, MyBase mb, bool debug_this = true,
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0) {
			if (list != null && mb != null) {
				if (debug_this) {
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} <<<<<<<< {2}       {3}",
						indent, namedPtr, mb.ToMathString(), mb.namedPtr), false, memberName, sourceFilePath, sourceLineNumber);
				}
				if (mb.isFenced) {
                    isFenced = true;
                } 
                list.Add(mb);
			}
		}
        /// <summary>
        /// Copies every node of another token into this one by calling the node overload for each,
        /// so isFenced is carried over as well. Nodes are appended, not moved, and the source token
        /// keeps its own list.
        /// </summary>
        public void Add(string indent, MyToken mb, bool debug_this = true,
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0) {
            if (mb != null && list != null && APP.isNonZero(mb.list)) {
				// Walks a ToArray snapshot so the source list is not enumerated while nodes are
				// being added.
				foreach (var _mb in mb.list.ToArray()) {
                    Add(indent, _mb, debug_this, memberName, sourceFilePath, sourceLineNumber);
                }
            }
		}
        /// <summary>
        /// Puts tok just before this token on this token's list. It requires tok_listImOn to be
        /// set, because both the trace and the insert go through it.
        /// </summary>
        public void InsertBefore(string indent, MyToken tok, bool debug_this,
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0) {
			if (debug_this) {
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} <<<<<<<< {2}       {3} before {4}", 
                    indent, tok_listImOn.namedPtr, tok.ToString(), tok.namedPtr, namedPtr),  false, memberName, sourceFilePath, sourceLineNumber);
            }
			tok_listImOn.InsertBefore(tok, this);
            // After the insert, tok records the list it now sits on, so its own myIndex, RemoveMe
            // and insert calls work.
            tok.tok_listImOn = tok_listImOn;
		}
        /// <summary>
        /// Mirror of InsertBefore that places tok just after this token, then dumps the whole token
        /// list for tracing.
        /// </summary>
        public void InsertAfter(string indent, MyToken tok, bool debug_this,
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0) {
            if (debug_this) {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} <<<<<<<< {2}       {3}       after {4} ",
						indent, tok_listImOn.namedPtr, tok.ToString(), tok.namedPtr, namedPtr),  false, memberName, sourceFilePath, sourceLineNumber);
			}
			tok_listImOn.InsertAfter(tok, this);
            tok.tok_listImOn = tok_listImOn;
            MyBase.DumpList_Tokens(indent, tok_listImOn, "InsertAfter");
        }
		/// <summary>
		/// Returns true in every case. The check is done only through assertions, and only for
		/// tokens of two or more nodes: in a multi-node token, no node may be flagged as a left or
		/// right brace.
		/// </summary>
		public bool isValid(string indent) {
			bool ret = true;
			if (list.Count > 1) { 
				foreach (var mb in list.ToArray()) {
                    DebugStuff.MyDebug.DoAssert(!mb.isLeftBrace, DebugStuff.Global.sprintf("{0} isLeftBrace  shouldn't be set here", indent));
					DebugStuff.MyDebug.DoAssert(!mb.isRightBrace, DebugStuff.Global.sprintf("{0} isRightBrace shouldn't be set here", indent));
				}
			}
			return ret;
		}

		/// <summary>
		/// Set by Add when any added fenced node arrives, and not recomputed if that node is later
		/// removed.
		/// </summary>
		public bool isFenced;
		public bool isWrap;
        public bool isNegative;
		public bool isSignFlipped;
		private bool __isInsertedForParser = false;
		private bool __isImpliedOne = false;
		private bool __isInsertedBrace = false;
		public bool __isInvisibleTimes = false;
		private bool __isInvisibleComma = false;
		private bool __isWrapper = false;
		private bool __isMarkedForDistribution = false;

		/// <summary>
		/// A flag separate from the runtime type check `this is FencedToks` used elsewhere;
		/// namedPtr_short reads this flag for its prefix.
		/// </summary>
		public bool isFencedToks = false;
        public bool combinedInsert = false;
        public bool pendingRemove = false;
        public bool pendingRemoveFence = false;

		public void Clear() {
			list.Clear();
		}

		/// <summary>
		/// Holds the token's own nodes in order; First, Last, Count and the single-node predicates
		/// all read it.
		/// </summary>
		public MyLinkedList<MyBase> list;
		/// <summary>
		/// The token list this token sits on, or null for a free-standing token. RemoveMe does not
		/// reset it.
		/// </summary>
		public MyLinkedList<MyToken> tok_listImOn;
		public MyBase First { get { return list.First(); } }
		public MyBase Last { get { return list.Last(); } }

		/// <summary>
		/// Position of this token on its owning list; requires tok_listImOn to be set.
		/// </summary>
		public int myIndex { get { return tok_listImOn.IndexOf(this); } }
		/// <summary>
		/// This predicate and the ones after it report a node property only for a single-node token
		/// and return false otherwise, so a composite token never counts as a brace, an operator or
		/// a sign.
		/// </summary>
		public bool isLeftBrace {
            get {
                if (list.Count != 1) { return false; } 
                return First.isLeftBrace;
            }
        }
		public bool isRightBrace {
			get {
				if (list.Count != 1) { return false; }
				return First.isRightBrace;
			}
		}
		public bool isOperator {
			get {
				if (list.Count != 1) { return false; }
				return First.isOperator;
			}
		}
		public bool isOp_Entity {
			get {
				if (list.Count != 1) { return false; }
				return First.isOp_Entity;
			}
		}
		public bool isPlus {
			get {
				if (list.Count != 1) { return false; }
				return First.isPlus;
			}
		}
		public bool isMult {
			get {
				// A multi-node token answers from the plain __isInvisibleTimes field, not from the
				// get_set-backed isInvisibleTimes that setisInvisibleTimes changes.
				if (list.Count != 1) { return __isInvisibleTimes; }
				return First.isMult;
			}
		}
		public bool isMinus {
			get {
				if (list.Count != 1) { return false; }
				return First.isMinus;
			}
		}
		public bool isOp_Plus {
			get {
				if (list.Count != 1) { return false; }
				return First.isOp_Plus;
			}
		}
		public bool isOp_Minus {
			get {
				if (list.Count != 1) { return false; }
				return First.isOp_Minus;
			}
		}
		public bool isDelimiter {
			get {
				if (list.Count != 1) { return false; }
				return First.isDelimiter;
			}
		}
		public bool isOp_Multiply {
			get {
				if (list.Count != 1) { return false; }
				return First.isOp_Multiply;
			}
		}
		public bool isOp_Divide {
			get {
				if (list.Count != 1) { return false; }
				return First.isOp_Divide;
			}
		}
		public bool isPositive {
			get {
				// Unlike the neighbouring predicates, any non-empty token answers from its first
				// node, so "-5x" is judged by its leading node.
				if (list.Count < 1) { return false; }
				return First.isPositive;
			}
		}
		public bool isSign {
			get {
				if (list.Count != 1) { return false; }
				return First.isSign;
			}

		}
		public bool isFunction {
			get {
				if (list.Count != 1) { return false; }
				return First.M_isFunction;
			}
		}
		public bool isFraction {
			get {
				if (list.Count != 1) { return false; }
				return First.isFraction;
			}

		}
		public bool isComma {
			get {
				if (list.Count != 1) { return false; }
				return First.isComma;
			}

		}
		public bool isInternal {
			get {
				if (list.Count != 1) { return false; }
				return First.isInternal;
			}
		}
		// temporary tokens inserted by the parser
		public bool isInsertedForParser {
			get { return __isInsertedForParser; }
			set { __isInsertedForParser = value; }
		}
		public bool isMarkedForDistribution {
			get { return __isMarkedForDistribution; }
			set { __isMarkedForDistribution = value; }
		}
		/// <summary>
		/// Setting true also marks the token as inserted for the parser; setting false leaves
		/// isInsertedForParser as it was. The same holds for isInsertedBrace, isInvisibleComma and
		/// isWrapper.
		/// </summary>
		public bool isImpliedOne {
			get { return __isImpliedOne; }
			set {
				__isImpliedOne = value;
				if (value) { isInsertedForParser = true; }
			}
		}
		public bool isInsertedBrace {
			get { return __isInsertedBrace; }
			set {
				__isInsertedBrace = value;
                if (value) { isInsertedForParser = true; }
			}
		}
		/// <summary>
		/// The get_set holder is created lazily on first access, so a token that never touches
		/// implied plus never allocates one.
		/// </summary>
		get_set<bool> ___isImpliedPlus => this___isImpliedPlus ?? (this___isImpliedPlus = new get_set<bool>());
		public bool isImpliedPlus { get { return ___isImpliedPlus.get; } }
		/// <summary>
		/// Returns whatever the holder's set_w_this returns; this token is passed along as the
		/// owner.
		/// </summary>
		public bool setisImpliedPlus(string indent, bool t) {
			return ___isImpliedPlus.set_w_this(indent, t, this);
		}

		/// <summary>
		/// Same lazy pattern, but the holder is built with kDontDebugThis.
		/// </summary>
		get_set<bool> ___isInvisibleTimes => this___isInvisibleTimes ?? (this___isInvisibleTimes = new get_set<bool>(get_set<bool>.kDontDebugThis));
		public bool isInvisibleTimes { get { return ___isInvisibleTimes.get; } }
		public bool setisInvisibleTimes(string indent, bool t) {
			return ___isInvisibleTimes.set_w_this(indent, t, this);
		}


		get_set<bool>? this___isImpliedPlus;
		get_set<bool>? this___isInvisibleTimes;

		// implied T sub FencedToks.  No parens
		public bool isInvisibleComma {
			get { return __isInvisibleComma; }
			set {
				__isInvisibleComma = value;
                if (value) { isInsertedForParser = true; }
			}
		}
		// implied T sub FencedToks.  No parens
		public bool isWrapper {
			get { return __isWrapper; }
			set {
				__isWrapper = value;
                if (value) { isInsertedForParser = true; }
			}
		}

		/// <summary>
		/// Reads only the last node, and only when it is a MyNode; any other case gives null.
		/// </summary>
		public ML.EntityPair? getEntity() {
			ML.EntityPair? ret = null;
            if (list.Count > 0 && list.Last() is MyNode) {
				ret = ((MyNode)list.Last()).myEntity;
            }
            return ret;
		}
		/// <summary>
		/// Same rule as getEntity: the character comes from a trailing MyNode, otherwise null.
		/// </summary>
		public string? getUChar() {
            string? ret = null;
            if (list.Count > 0 && list.Last() is MyNode) {
                ret = ((MyNode)list.Last()).myUChar;
            }
            return ret;
        }
		/// <summary>
		/// True when any node in any position is a digit, so "x2" also qualifies.
		/// </summary>
		public bool hasNumber {
			get {
				foreach (var mb in list) {
					if (mb.isNumber_Digit) { return true; }
				}
				return false;
			}
		}
		/// <summary>
		/// This reads a leading sign followed by digits as an integer. Any other node stops the
		/// scan and clears isConstant. For example, nodes "-", "4", "2" give number -42 and return
		/// true. A lone "-" still returns true, with number 0. Without a decimal point, isFloat and
		/// _float keep their starting values of false and 0.
		/// </summary>
		public bool myNumber(out bool isFloat, out float _float, out bool isConstant, out int number) {
			isFloat = false;
			_float = 0;
			isConstant = true;
			number = 0;
            bool hasNumber = false;
			int sign = 1;
			bool begin = true;
			bool haveDecPt = false;
			float fracScale = 1;
			foreach (var mb in list) {
				// A sign counts only as the first node. A "+" changes nothing, while a "-" flips
				// the sign and counts as having a number even before any digit.
				if (begin && mb.isSign) {
					if (mb.isNegative) {
						sign = -1;
						hasNumber = true;
					}
                } else if (!haveDecPt && mb.isDecimalPt) {
					haveDecPt = true;
					isFloat = true;
					_float = number;
				} else if (mb.isNumber_Digit_numsOnly) {
					// For "3", ".", "2", "5": _float starts at 3, then 3 + 2·0.1 = 3.2, then 3.2 +
					// 5·0.01 = 3.25, while number stays 3.
					if (haveDecPt) {
						fracScale /= 10;
						_float += mb.myNumber * fracScale;
					} else {
						number = number * 10 + mb.myNumber;
					}
					hasNumber = true;
				} else {
					isConstant = false;
					break;
				}
				begin = false;
			}

			// The sign is applied once at the end, to both the integer and the float results.
			number = number * sign;
            _float = _float * sign;
			return hasNumber;
        }
		/// <summary>
		/// Empty tokens count as constant. Otherwise every node must be a sign or a digit, and any
		/// other node makes it false.
		/// </summary>
		public bool isConstant {
			get {
				foreach (var mb in list) {
					if (mb.isSign || mb.isNumber_Digit) { continue;  }
					return false;
				}
				return true;
			}
		}
		public bool hasVariable {
			get {
				MyLinkedList<MyBase> retList = new MyLinkedList<MyBase>("");
				foreach (var mb in list) {
					if (mb.isVariable) { return true; }
				}
				return false;
			}
		}
		/// <summary>
		/// Collects only the variable nodes into a new free-standing token, with tracing off;
		/// returns null when there are none. Equals compares these collections.
		/// </summary>
		public MyToken? myVariable {
			get {
				MyToken? ret = null;
				foreach (var mb in list) {
					if (mb.isVariable) {
                        if (ret == null) {
							ret = new MyToken("", false);
						}
						ret.Add("", mb, false);
					}
				}
				return ret;
			}
		}
		/// <summary>
		/// Two tokens match only when both contain variables, both variable collections have the
		/// same count, and the nodes match position by position. Tokens with no variables never
		/// compare equal, even to themselves.
		/// </summary>
		public bool Equals(object? obj) {
			bool ret = false;
			if (obj == null || !(obj is MyToken)) { return ret; }
			var tokToCompare = (MyToken)obj;
			if (hasVariable && tokToCompare.hasVariable) {
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} vs. {1}           vars {2} vs. {3}",
					namedPtr, tokToCompare.namedPtr, myVariable.ToString(), tokToCompare.myVariable.ToString()), false);
				
                var ourVariable = myVariable;
                var theirVariable = tokToCompare.myVariable;

                // ret turns true after each matching pair and false on the first mismatch, so the
                // result reflects the whole run; unequal counts leave it false.
                if (ourVariable.Count == theirVariable.Count) {
                    for (var jj = 0; jj < ourVariable.Count; jj++) {
						if (!ourVariable.list.AtIndex(jj).Equals(theirVariable.list.AtIndex(jj))) {
							ret = false;
							break;
                        }
						ret = true;
					}
                }
			}
			return ret;
		}
		/// <summary>
		/// Builds a free-standing copy with cloned nodes. Only invisible times, implied one and
		/// implied plus are copied as flags; isFenced returns only if a cloned node is fenced, and
		/// the list membership is not copied.
		/// </summary>
		public MyToken CloneMe(string indent) {
            var retToks = new MyToken(indent);

			if (isInvisibleTimes) {
				retToks.setisInvisibleTimes(indent, true);
			}

            // Implied one and implied plus are copied only when the source has nodes; invisible
            // times is copied even for an empty token.
            if (APP.isNonZero(list)) {
                foreach (var mb in list.ToArray()) {
                    retToks.Add(indent, mb.CloneMe(indent), true);
                }

				if (isImpliedOne) {
					retToks.isImpliedOne = true;
				}
				if (isImpliedPlus) {
					retToks.setisImpliedPlus(indent, true);
				}
				DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}made newTok: {1}    from   {2}     {3}", 
					indent, retToks.namedPtr, namedPtr, ToString()));
            }

			return retToks;
        }
		/// <summary>
		/// Asks each of this token's nodes to remove itself from its parent, with tracing off; the
		/// token keeps its own list.
		/// </summary>
		public void unhookFromParents(string indent) {
			foreach (var mb in list) {
				mb.RemoveMe(indent, false);
			}
		}
		/// <summary>
		/// Removes only the token from its owning list. Its nodes stay in list, and tok_listImOn
		/// still points at the old list afterwards.
		/// </summary>
		public void RemoveMe(string indent, bool debug_this = true,
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0) {
            tok_listImOn?.Remove(this);
        }
		public int Count { get { return list.Count; } }
        public void Dump(string indent,
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0) {
			foreach (var mb in list) {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}[{1}]    {2}       {3}", indent, namedPtr, mb.ToMathString(), mb.namedPtr),
					false, memberName, sourceFilePath, sourceLineNumber);
			}
		}

		/// <summary>
		/// Concatenates the markup of each node, skipping nodes flagged as invisible times, implied
		/// plus or implied one, so parser-inserted helpers never reach the output.
		/// </summary>
		public string getXml(string indent, bool debug_this) {
			string astr = "";
			indent += "MB: ";
			if (debug_this) { DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} getXml for: {1}  {2}              list.Count: {3}", 
				indent, namedPtr, ToString_long(), list.Count)); }
			var enumer = new MyForEach<MyBase>(list.ToArray());
			while (enumer.inRange) {
				var mb = enumer.current;
				if (!mb.isInvisibleTimes && !mb.isImpliedPlus && !mb.isImpliedOne) {
					if (debug_this) { DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} getXml for: {1}  {2}", indent, mb.namedPtr, mb.ToString())); }
					var mbmxl = ML.getXml_withDebug(indent + "|   ", mb, false, false, false, debug_this);
					if (debug_this) { DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} getXml for: {1}  {2}   xml: {3}", indent, mb.namedPtr, mb.ToString(), mbmxl)); }
					astr += mbmxl;
				}
				enumer.next();
			}
			if (debug_this) { DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} getXml for: {1}     returns:   {2}", indent, namedPtr, astr)); }
			return astr;
        }
        /// <summary>
        /// Splits a term into a numeric coefficient and a stack of non-numeric nodes. myMB_num is
        /// extended, not reset, so callers normally pass 0. varStk and flist stay null when nothing
        /// is found.
        /// </summary>
        public void getComponents(string indent, ref int myMB_num, out MyLinkedList<MyBase>? varStk, out MyLinkedList<MyToken>? flist, bool debug_this) {
			flist = null;
			varStk = null;
            indent += "    ";
			// A FencedToks reads only the first token of its tokenList, recursing into it and
			// copying that call's flist into a new list.
			if (this is FencedToks) {
				var fToks = this as FencedToks;
				if (APP.isValid(fToks.tokenList)) {
                    if (fToks.tokenList.Count >= 1) {
                        MyLinkedList<MyToken>? tlist;
                        fToks.tokenList.First().getComponents(indent, ref myMB_num, out varStk, out tlist, debug_this);
                        if (APP.isValid(tlist)) {
                            flist = new MyLinkedList<MyToken>("");
                            foreach (var tok in tlist) {
                                flist.Add(tok);
                            }
                        }
                    } else {
                        DebugStuff.MyDebug.DoAssert(false, "must get all the components for ftoks: " + fToks.ToString_long());
                        return;
                    }
				}
			} else { 
				// sign starts positive and only a negative sign changes it; several minus signs
				// still give -1, they do not cancel.
				var sign = 1;
				var enumer = new MyForEach<MyBase>(list.ToArray());
				while (enumer.inRange) {
					var mb = enumer.current;
					// A MyStack node can contribute a sign, a digit or a whole integer, and any
					// variables it holds, all in one pass.
					if (mb is MyStack) {
						var stk = mb as MyStack;
						if (stk.getSign(out var isNeg)) {
							if (isNeg) { sign = -1; }
						}
						// A digit shifts the running value one place: 4 then 2 gives 4·10 + 2 =
						// 42.
						if (stk.getNumber_Digit(out var digit)) {
							myMB_num = myMB_num * 10 + digit;
						} else if (stk.getNumber_Int(out var number)) {
							var mag = getMagnitude(number);
							myMB_num = myMB_num * mag + number;
						}
						// Variables inside the stack are added one by one, not the stack node
						// itself; varStk is created on the first one.
						if (stk.getVars(out var vstk)) {
							foreach (var vmb in vstk) {
                                if (debug_this) {
                                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}  <<<<<<   {2}     {3}         {4}   number: {5}", 
										indent, namedPtr, vmb.namedPtr, mb.namedPtr, ToString(), myMB_num));
                                }
                                if (varStk == null) { varStk = new MyLinkedList<MyBase>(""); }
                                varStk.Add(vmb);
							}
						}
                    } else {
						if (debug_this) {
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}  {2}    {3}           myMB_num: {4}",
								indent, namedPtr, ToString(), mb.namedPtr, myMB_num));
						}
						// For plain nodes, signs and digits feed the coefficient and everything
						// else is collected as a variable part.
						if (mb.isSign) {
							if (mb.isNegative) { sign = -1; }
						} else if (mb.isNumber_Digit) {
							myMB_num = myMB_num * 10 + mb.myNumber;
						} else {
							if (debug_this) {
								DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}  <<<<<<   {2}     {3}         {4}   number: {5}",
									indent, namedPtr, mb.namedPtr, mb.namedPtr, ToString(), myMB_num));
							}
							if (varStk == null) { varStk = new MyLinkedList<MyBase>(""); }
							varStk.Add(mb);
						}
					}
					if (debug_this && APP.isValid(varStk)) {
                        DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}     {2}  got varStk", indent, namedPtr, ToString_long()));
                        foreach (var mb2 in varStk) {
                            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}     {2}  got varStk:     {3}", indent, namedPtr, ToString_long(), mb2.namedPtr));
                        }
                    }
					enumer.next();
				}
				// A lone minus with no digits becomes -1, e.g. "-x" gives -1. A zero value with
				// positive sign stays 0, the same as no coefficient.
				if (myMB_num != 0) {
					myMB_num = myMB_num * sign;
				} else if (sign == -1) {
					myMB_num = -1;
				}
			}
		}
		/// <summary>
		/// Returns the power of ten one place wider than num: 42 gives 100, 7 gives 10. Because the
		/// loop runs at least once, 0 and negative numbers give 10.
		/// </summary>
		public static int getMagnitude(int num) {
			int ret = 1;
			do {
				num /= 10;
				ret *= 10;
			} while (num > 0);
			return ret;
		}
        /*-------------------------------------------------------------------------------------------
		*  sqrt defined, from the top down.
        <msqrt id="(Stk_25)">
          <msup id="(Ntt_26)">
            <msqrt id="(Msq_27)">
              <mn id="(Ntt_28)>7<> . . . .
        */
        public void extractMRoot(string indent, MyBase function, out MyBase? root, out MyBase? radical, bool debug_this) 
		{
			// Both outputs stay null unless the node is an mroot with exactly two children; then
			// child 0 goes to root and child 1 to radical, as ordered in the node.
			root = null;
			radical = null;
			if (function.isMRoot && function.Count == 2) {
				root = function.ChildAt(0);
				radical = function.ChildAt(1);
			}
		}
		/// <summary>
		/// Fills func and argument only for a function node with operator eFunc and exactly two
		/// children: child 0 and child 1 respectively.
		/// </summary>
		public void extractTrig(string indent, MyBase function, out MyBase? func, out MyBase? argument, bool debug_this) {
			func = null;
			argument = null;
			if (function.M_isFunction && function.myOperator == MyBase.eNodeOperator.eFunc && function.Count == 2) {
				func = function.ChildAt(0);
				argument = function.ChildAt(1);
			}
		}
		/// <summary>
		/// Copies the rows of a table node into a list of lists, one inner list per row. It
		/// requires isTable and a child count of two, and rows with no children are skipped.
		/// </summary>
		public void extractTable(string indent, MyBase function, out MyLinkedList<MyLinkedList<MyBase>>? tableContents, bool debug_this) {
			tableContents = null;
			if (function.isTable && function.Count == 2) {
				tableContents = new MyLinkedList<MyLinkedList<MyBase>>("");
                var tableLines = new MyForEach<MyBase>(function.ChildListToArray());
                while (tableLines.inRange) {
                    var mb = tableLines.current;
                    // Empty rows produce no inner list, so row positions in tableContents can
                    // differ from those in the node.
                    if (mb.Count > 0) {
                        var stkList = new MyLinkedList<MyBase>("");
                        tableContents.Add(stkList);
						var tableVariables = new MyForEach<MyBase>(mb.ChildListToArray());
						while (tableVariables.inRange) {
							var tbmb = tableVariables.current;
							stkList.Add(tbmb);
                            tableVariables.next();
						}
                    }
                    tableLines.next();
                }
            }
		}

		/*-------------------------------------------------------------------------------------------
		* lets get all the components of the monomial,    looking for mbs with same operators and mathTypes
		*  
		*/
		public void getLikeVars(string indent, out MyLinkedList<MyBase>? retList, MyBase.eMathType mathType, MyBase.eNodeOperator whichOp, bool debug_this) {
			// Picks out the nodes whose math type and operator both match, in list order; retList
			// stays null when none match or the list is invalid.
			retList = null;
			if (!APP.isValid(list)) { return; }
            var mbEnum = new MyForEach<MyBase>(list.ToArray());
			while (mbEnum.inRange) {
				var mb = mbEnum.current;
				if (mb.myMathType == mathType && mb.myOperator == whichOp) {
					if (debug_this) {
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}  Add to list for LikeVars {2}    {3}", indent, namedPtr, mb.namedPtr, mb.ToString()));
					}
					if (retList == null) { retList = new MyLinkedList<MyBase>(""); }
					retList.Add(mb);
				}
				mbEnum.next();
            }
		}
		/// <summary>
		/// Checks by reference, not by Equals, whether the node is already in any group, so two
		/// equal but distinct nodes are treated as different.
		/// </summary>
		private static bool isOnLists(string indent, MyBase mb, MyLinkedList<MyLinkedList<MyBase>> lists) {
			if (APP.isValid(lists)) {
				var listEnum = new MyForEach<MyLinkedList<MyBase>>(lists.ToArray());
				while (listEnum.inRange) {
					var mbEnum = new MyForEach<MyBase>(listEnum.current.ToArray());
					while (mbEnum.inRange) {
						if (ReferenceEquals(mbEnum.current, mb)) { return true; }
						mbEnum.next();
					}
					listEnum.next();
				}
			}
			return false;
		}
		/// <summary>
		/// Groups the term's non-numeric parts by equal base. Each group starts with the first node
		/// of its base and then holds every later match. A node whose base matches nothing else is
		/// left out of every group. The result feeds doCombineVars_mult.
		/// </summary>
		public void getLikeVars_base(string indent, out MyLinkedList<MyLinkedList<MyBase>> lists, bool debug_this) {
			lists = new MyLinkedList<MyLinkedList<MyBase>>("");
			MyBase? mbBase1;
			MyBase? mbBase2;
			MyLinkedList<MyBase>? selectedList = null;

			if (!APP.isValid(list)) { return; }

			var jj = 0;
			// jj starts at 0 so the coefficient read here starts clean; only varStk is used
			// afterwards.
			getComponents(indent, ref jj, out var varStk, out var flist, debug_this);
			if (varStk == null) { return; }
			var mbArray = varStk.ToArray();
			if (!APP.isValid(mbArray)) { return; }
			var mbEnum1 = new MyForEach<MyBase>(mbArray);
			while (mbEnum1.inRange) {
				var mb1 = mbEnum1.current;
				if (debug_this) {
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}  {2}    {3}", indent, namedPtr, ToString(), mb1.namedPtr));
				}
                // A node already placed in a group does not start a new one, so each base produces
                // at most one group.
                if (!isOnLists(indent, mb1, lists)) {

					// Only plain variables and sub, sup, subsup, sqrt and mroot nodes take part;
					// the same set is checked for the inner candidates.
					if (mb1.myMathType == MyBase.eMathType.eVariable ||
						mb1.myOperator == MyBase.eNodeOperator.eSub ||
						mb1.myOperator == MyBase.eNodeOperator.eSup ||
						mb1.myOperator == MyBase.eNodeOperator.eSubSup ||
						mb1.myOperator == MyBase.eNodeOperator.eSqrt ||
						mb1.myOperator == MyBase.eNodeOperator.eMRoot) {
						mbBase1 = mb1.get_base(indent, debug_this);
						mbBase2 = mb1;
						if (debug_this) {
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}  {2}    {3}", indent, namedPtr, ToString(), mbBase1.namedPtr));
						}
						var mbEnum2 = new MyForEach<MyBase>(mbArray);

						while (mbEnum2.inRange) {
							var mb2 = mbEnum2.current;
							
							if (mb2.myMathType == MyBase.eMathType.eVariable ||
								mb2.myOperator == MyBase.eNodeOperator.eSub ||
								mb2.myOperator == MyBase.eNodeOperator.eSup ||
								mb2.myOperator == MyBase.eNodeOperator.eSubSup ||
								mb2.myOperator == MyBase.eNodeOperator.eSqrt ||
								mb2.myOperator == MyBase.eNodeOperator.eMRoot) {
								if (debug_this) {
									DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}  {2}  vs  {3}", indent, namedPtr, mb2.namedPtr, mbBase2.namedPtr));
								}
								// The starting node is skipped by reference, so it is not compared
								// with itself.
								if (!ReferenceEquals(mb2, mbBase2)) {
									var item_base = mb2.get_base(indent, debug_this);
                                    if (debug_this) { DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}  {2}  vs  {3}", indent, namedPtr, mbBase1.namedPtr, item_base?.namedPtr)); }

                                    mbBase1.DumpAll(indent);
									item_base.DumpAll(indent);
									// For x^2·y·x, if x^2 and x report equal bases: the first pass
									// forms the group [x^2, x], y finds no partner, and the final
									// x is skipped because it is already grouped.
									if (mbBase1.Equals(item_base)) {
										// The group is created only on the first match, with the
										// starting node first, so a group always has at least two
										// members.
										if (selectedList == null) {

                                            if (debug_this) {
												DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}  <<<<<<<<  Add to list for LikeVars {2}    {3}", 
													indent, namedPtr, mbBase2.namedPtr, mbBase2.ToString()));
											}
											selectedList = new MyLinkedList<MyBase>("");
                                            lists.Add(selectedList);
											if (debug_this) { DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} add to selection/copied list: {1}", 
												indent, mbBase2.namedPtr)); }
											selectedList.Add(mbBase2);

                                        }
										if (debug_this) {
											DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}  <<<<<<<<  Add to list for LikeVars {2}    {3}",
												indent, namedPtr, mb2.namedPtr, mb2.ToString()));
										}
										if (debug_this) { DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} add to selection/copied list: {1}", 
											indent, mb2.namedPtr)); }
										selectedList.Add(mb2);
									}
								}
							}
							mbEnum2.next();
						}
						// Reset so the next starting node opens a fresh group.
						selectedList = null;
					}
				}
				mbEnum1.next();
			}
		}
		/*-------------------------------------------------------------------------------------------
		* this: is a token of just variables
		*
		*
		*/
		public bool doCombineVars_mult(string indent, MyLinkedList<MyLinkedList<MyBase>> mbLists, bool debug_this) {
			// Multiplies together neighbouring members of each group. It returns true only when a
			// pair with a sup, mroot or sqrt on both sides was handled; pairs that combine a
			// variable change the term but leave the result false.
			var ret = false;
            indent = indent + "====== CombineVars === " + namedPtr + ": ";
			if (debug_this) { DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ======= Entering: ===================================================================================================================== ", indent)); }
			if (debug_this) { DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ======= Entering: ===================================================================================================================== ", indent)); }
			if (debug_this) { DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}  {2} ", indent, namedPtr, ToString_long())); }
			bool workDone;
            // The loop repeats only while workDone is true, and the body only assigns false, so
            // the groups are walked once.
            do {
				workDone = false;
                if (APP.isValid(mbLists)) {
                    var listEnum = new MyForEach<MyLinkedList<MyBase>>(mbLists.ToArray());
                    while (listEnum.inRange) {
                        MyBase? lastMB = null;
						if (debug_this) {
                            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}Here ", indent, namedPtr));
                        }
                        var mbList = listEnum.current;
                        // Walking a snapshot lets the combine helpers remove nodes from mbList
                        // without upsetting this walk. Each item becomes lastMB afterwards even
                        // when it has just been merged.
                        var mbEnum = new MyForEach<MyBase>(mbList.ToArray());
                        while (mbEnum.inRange) {
                            var item = mbEnum.current;
                            if (lastMB != null) {
                                if (debug_this) {
                                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}      {2}     times      {3} ", indent, namedPtr, lastMB?.namedPtr, item.namedPtr));
                                }
                                // Two plain variables become a square; for other pairs, the first
                                // node's operator and then the second's select the helper.
                                if (lastMB.isVariable && item.isVariable) {
                                    doCombine_var_var(indent, lastMB, item, mbList, debug_this);
                                } else {
                                    // When lastMB is an mroot or sqrt, the operands are passed so
                                    // that the sup or sqrt comes first, matching the helpers'
                                    // parameter order. mroot or sqrt followed by a variable uses
                                    // the sup-and-variable helper.
                                    switch (lastMB.myOperator) {
                                    case MyBase.eNodeOperator.eSup:
                                        if (item.isVariable) {
                                            doCombine_sup_var(indent, lastMB, item, mbList, debug_this);
                                        } else {
                                            switch (item.myOperator) {
                                            case MyBase.eNodeOperator.eMRoot:
                                                doCombine_sup_root(indent, lastMB, item, mbList, debug_this); ret = true; break;
                                            case MyBase.eNodeOperator.eSqrt:
                                                doCombine_sup_sqrt(indent, lastMB, item, mbList, debug_this); ret = true; break;
                                            case MyBase.eNodeOperator.eSup:
                                                doCombine_sup_sup(indent, lastMB, item, mbList, debug_this); ret = true; break;
                                            }
                                        }
                                        break;
                                    case MyBase.eNodeOperator.eMRoot:
                                        if (item.isVariable) {
                                            doCombine_sup_var(indent, lastMB, item, mbList, debug_this);
                                        } else {
                                            switch (item.myOperator) {
                                            case MyBase.eNodeOperator.eMRoot:
                                                doCombine_root_root(indent, lastMB, item, mbList, debug_this); ret = true; break;
                                            case MyBase.eNodeOperator.eSqrt:
                                                doCombine_sqrt_root(indent, item, lastMB, mbList, debug_this); ret = true; break;
                                            case MyBase.eNodeOperator.eSup:
                                                doCombine_sup_root(indent, item, lastMB, mbList, debug_this); ret = true; break;
                                            }
                                        }
                                        break;
                                    case MyBase.eNodeOperator.eSqrt:
                                        if (item.isVariable) {
                                            doCombine_sup_var(indent, lastMB, item, mbList, debug_this);
                                        } else {
                                            switch (item.myOperator) {
                                            case MyBase.eNodeOperator.eMRoot:
                                                doCombine_sqrt_root(indent, item, lastMB, mbList, debug_this); ret = true; break;
                                            case MyBase.eNodeOperator.eSqrt:
                                                doCombine_sqrt_sqrt(indent, lastMB, item, mbList, debug_this); ret = true; break;
                                            case MyBase.eNodeOperator.eSup:
                                                doCombine_sup_sqrt(indent, item, lastMB, mbList, debug_this); ret = true; break;
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                            lastMB = item;
							mbEnum.next();
                        }
                        listEnum.next();
                    }
                }
            } while (workDone);

			// Dumps the token after any root, sqrt or power pairing, whether or not tracing is on.
			if (ret) {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} =============================================================================== ", indent, namedPtr));
                Dump(indent);
            }
			if (debug_this) { DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ======= Leaving: ===================================================================================================================== ", indent)); }
			if (debug_this) { DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ======= Leaving: ===================================================================================================================== ", indent)); }
            return ret;

		}
		/// <summary>
		/// Finds the list that contains _mb, either this list or any MyStack child list below it,
		/// searching depth first. It returns that list and the index of _mb, and the first hit
		/// wins.
		/// </summary>
		bool getListImOn_recur(MyBase _mb, MyLinkedList<MyBase> inList, out MyLinkedList<MyBase>? mbList, out int idx) {

            mbList = null;
			idx = 0;
			if (inList.Contains(_mb)) {
				mbList = inList;
				idx = inList.IndexOf(_mb);
				return true;
			}
            foreach (var _item in inList) {
				if (_item is MyStack && getListImOn_recur(_mb, (_item as MyStack).ChildList(), out mbList, out idx)) {
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// Swaps two multiplied nodes for one new node built from markup. Both are removed from the
		/// token's nested lists and from the group list, and the new node takes the first one's old
		/// position.
		/// </summary>
		void replaceMBsWithNew(string indent, string new_xml, MyBase _mb1, MyBase _mb2, MyLinkedList<MyBase> mbList, bool debug_this) {

			if (getListImOn_recur(_mb1, list, out var mbList1, out var _idx1)) {
				mbList1.Remove(_idx1);
            }
            // The lookup for _mb2 runs after _mb1 is gone, so its index reflects the list as it
            // now is.
            if (getListImOn_recur(_mb2, list, out var mbList2, out var _idx2)) {
				mbList2.Remove(_idx2);
			}
			// Also dropped from the group list so the group no longer refers to the removed nodes.
			mbList.Remove(_mb1);
			mbList.Remove(_mb2);
			// The new node is parsed from markup and its math type is set before it goes back into
			// the term.
			var new_mb = ML.MakeFromXml(indent, new_xml, false);
			new_mb.setMathType(indent);
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}  <<<<<: {2}  ", indent, namedPtr, new_mb.namedPtr));
			// Placed at _mb1's former index in the list that held _mb1.
			mbList1.InsertAt(new_mb, _idx1);
        }
		/// <summary>
		/// x·x becomes msup(x, 2), built from the first node's markup; it always returns true.
		/// </summary>
		bool doCombine_var_var(string indent, MyBase? _var1, MyBase? _var2, MyLinkedList<MyBase> mbList, bool debug_this) {
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} {2}   ", indent, _var1?.namedPtr, _var2?.namedPtr));

			var new_sup_xml = ML.msup( _var1?.getXml(indent), ML.mn(2));
			replaceMBsWithNew(indent, new_sup_xml, _var1, _var2, mbList, debug_this);
			return true;
        }

		/// <summary>
		/// Adds one to an integer exponent: x^3·x becomes x^4. A non-integer exponent string, or a
		/// failed markup split, leaves the nodes alone and returns false.
		/// </summary>
		bool doCombine_sup_var(string indent, MyBase? _sup, MyBase? _var, MyLinkedList<MyBase> mbList, bool debug_this) {
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} {2}   ", indent, _sup.namedPtr, _var.namedPtr));

			if (ML.msup_xml(_sup.getXml(indent), out var _sup_base, out var _sup_str)) {
                var exp_val = 1;
				if (int.TryParse(_sup_str, out int sup_num)) {
					exp_val += sup_num;

					var new_sup_xml = ML.msup(_sup_base, ML.mn(exp_val));

					replaceMBsWithNew(indent,  new_sup_xml, _sup, _var, mbList, debug_this);
					return true;
				}
			}
			return false;

		}
        /// <summary>
        /// Adds two exponent strings. It returns true with iResult when both read as ints,
        /// otherwise false with fResult holding a float sum; with "2" and "3" the result is true
        /// and 5.
        /// </summary>
        bool getResult(string indent, string num_xml1, string num_xml2, out int iResult, out float fResult, bool debug_this) {

            bool exp_int1 =  ML.getNumber(num_xml1, out int exp_int_val1);
            bool exp_int2 =  ML.getNumber(num_xml2, out int exp_int_val2);
            bool exp_float1 =  ML.getNumber(num_xml1, out float exp_flt_val1);
            bool exp_float2 =  ML.getNumber(num_xml2, out float exp_flt_val2);
			iResult = 0;
			fResult = 0;

			bool ret = false;
            if (exp_int1 && exp_int2) {
				iResult = exp_int_val1 + exp_int_val2;
				ret = true;
            } else if (exp_int1 && exp_float2) {
				fResult = exp_int_val1 + exp_flt_val2;
            } else if (exp_float1 && exp_int2) {
				fResult = exp_flt_val1 + exp_int_val2;
			} else {
				fResult = exp_flt_val1 + exp_flt_val2;
			}
			return ret;
		}
		/// <summary>
		/// Adds the exponents of two powers, keeping the first base: x^2·x^3 gives x^5. A float sum
		/// is written when the exponents are not both ints.
		/// </summary>
		bool doCombine_sup_sup(string indent, MyBase? _sup, MyBase? _sup1, MyLinkedList<MyBase> mbList, bool debug_this) {
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} {2}   ", indent, _sup.namedPtr, _sup1.namedPtr));

			if (ML.msup_xml(_sup.getXml(indent), out var _sup_base, out var _sup_str) &&
                    ML.msup_xml(_sup1.getXml(indent), out var _sup_base1, out var _sup_str1)) {
                if (getResult(indent, _sup_str, _sup_str1, out var iResult, out var fResult, debug_this)) {
                    string new_sup_xml = ML.msup(_sup_base,  ML.mn(iResult));
                    replaceMBsWithNew(indent, new_sup_xml, _sup, _sup1, mbList, debug_this);
                } else {
                    string new_sup_xml = ML.msup(_sup_base,  ML.mn(fResult));
                    replaceMBsWithNew(indent, new_sup_xml, _sup, _sup1, mbList, debug_this);
                }
                return true;
			}
			return false;
		}

		/// <summary>
		/// An integer power times a square root gains a half: x^2·sqrt(x) becomes x^2.5. The sqrt's
		/// inner markup is read but not used in the result.
		/// </summary>
		bool doCombine_sup_sqrt(string indent, MyBase? _sup, MyBase? _sqrt, MyLinkedList<MyBase> mbList, bool debug_this) {
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} {2}   ", indent, _sup.namedPtr, _sqrt.namedPtr));

			if (ML.msup_xml(_sup.getXml(indent), out var _sup_base, out var _sup_str) &&
                    ML.msqrt_xml(_sqrt.getXml(indent), out var _sqrt_base)) {

				float fVal = 0;
				if (int.TryParse(_sup_str, out int iVal)) {
					fVal = iVal + 0.5f;
                    string new_xml = ML.msup(_sup_base, ML.mn(fVal));
					replaceMBsWithNew(indent, new_xml, _sup, _sqrt, mbList, debug_this);
                    return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Builds an msubsup from the sup's base, the sub's second part and the sup exponent plus
		/// 0.5; e.g. an exponent of 2 becomes 2.5.
		/// </summary>
		bool doCombine_sup_sub(string indent, MyBase? _sup, MyBase? _sub, MyLinkedList<MyBase> mbList, bool debug_this) {
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} {2}   ", indent, _sup.namedPtr, _sub.namedPtr));

			if (ML.msup_xml(_sup.getXml(indent), out var _sup_base, out var _sup_exp) &&
                    ML.msub_xml(_sub.getXml(indent), out var _sub_base, out var _sub_exp)) {

				float fVal = 0;
				if (int.TryParse(_sup_exp, out int iVal)) {
					fVal = iVal + 0.5f;
					string new_xml = ML.msubsup(_sup_base, _sub_exp,  ML.mn(fVal));
					replaceMBsWithNew(indent, new_xml, _sup, _sub, mbList, debug_this);
                    return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Both indices must be ints; the new index is the sum of their reciprocals, e.g. indices 3
		/// and 6 give 1/3 + 1/6 = 0.5, placed on the first root's base.
		/// </summary>
		bool doCombine_root_root(string indent, MyBase? _root1, MyBase? _root2, MyLinkedList<MyBase> mbList, bool debug_this) {
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} {2}   ", indent, _root1.namedPtr, _root2.namedPtr));

            if (ML.mroot_xml(_root1.getXml(indent), out var _root1_base, out var _root_str) &&
                    ML.mroot_xml(_root2.getXml(indent), out var _root2_base,out  var _root_str2)) {

				float fVal = 0;
				if (int.TryParse(_root_str, out int _root_val) && int.TryParse(_root_str2, out int _root_val2)) {
					// Float division keeps the fractions, so index 2 gives 0.5 rather than 0.
					fVal = 1f / _root_val + 1f / _root_val2;
					string new_xml = ML.mroot(_root1_base,  ML.mn(fVal));
					replaceMBsWithNew(indent, new_xml, _root1, _root2, mbList, debug_this);
                    return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Wraps the sqrt's inner markup in an mroot whose index is the reciprocal of the other
		/// root's index, e.g. 3 gives about 0.333.
		/// </summary>
		bool doCombine_sqrt_root(string indent, MyBase? _sqrt, MyBase? _root, MyLinkedList<MyBase> mbList, bool debug_this) {
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} {2}   ", indent, _sqrt.namedPtr, _root.namedPtr));

            if (ML.msqrt_xml(_sqrt.getXml(indent), out var _sqrt_xml) &&
                    ML.mroot_xml(_root.getXml(indent), out var _root_base, out  var _root_exp)) {
				float fVal = 0;
				if (int.TryParse(_root_exp, out int _root_val)) {
					fVal = 1f / _root_val; 
					var new_sup_xml = ML.mroot(_sqrt_xml,  ML.mn(fVal));
					replaceMBsWithNew(indent, new_sup_xml, _sqrt, _root, mbList, debug_this);
                    return true;
				}
			}
			return false;
		}
		/// <summary>
		/// sqrt(x)·sqrt(x) is replaced by the first sqrt's inner markup alone, so both roots
		/// disappear.
		/// </summary>
		bool doCombine_sqrt_sqrt(string indent, MyBase? _sqrt1, MyBase? _sqrt2, MyLinkedList<MyBase> mbList, bool debug_this) {
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} {2}   ", indent, _sqrt1.namedPtr, _sqrt2.namedPtr));

			if (ML.msqrt_xml(_sqrt1.getXml(indent), out var _sqrt_xml)) {
				replaceMBsWithNew(indent, _sqrt_xml, _sqrt1, _sqrt2, mbList, debug_this);
                return true;
			}
			return false;
		}
		/// <summary>
		/// A power times a root keeps the power's base and adds the reciprocal of the root index to
		/// the exponent: x^2 times a cube root of x gives x^(2 + 1/3), about 2.333.
		/// </summary>
		bool doCombine_sup_root(string indent, MyBase? _sup, MyBase? _root, MyLinkedList<MyBase> mbList, bool debug_this) {
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} {2}   ", indent, _sup.namedPtr, _root.namedPtr));

            if (ML.msup_xml(_sup.getXml(indent), out var _sqrt_base, out var _sqrt_exp) &&
                    ML.mroot_xml(_root.getXml(indent), out var _root_base, out var _root_exp)) {
                float fVal = 0;
                if (int.TryParse(_sqrt_exp, out int _sqrt_val) && int.TryParse(_root_exp, out int _root_val2)) {
                    fVal = (float)_sqrt_val + (float)(1f / _root_val2);
                    string new_sup_xml = ML.msup(_sqrt_base, ML.mn(fVal));
                    replaceMBsWithNew(indent, new_sup_xml, _sup, _root, mbList, debug_this);
                    return true;
                }
			}
			return false;
		}

		/// <summary>
		/// Adds the sup's integer exponent to the subsup's third part, keeping the sup's base and
		/// the subsup's sub part: x^2 with an upper part of 3 gives an upper part of 5.
		/// </summary>
		bool doCombine_sup_subsup(string indent, MyBase? _sup, MyBase? _subsup, MyLinkedList<MyBase> mbList, bool debug_this) {
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} {2}   ", indent, _sup.namedPtr, _subsup.namedPtr));

			if (ML.msup_xml(_sup.getXml(indent), out var _sqrt_base, out var _sqrt_exp) &&
					ML.msubsup_xml(_subsup.getXml(indent), out var _sub_base, out var _sub_exp, out var _sub_exp2)) {
				float fVal = 0;
				if (int.TryParse(_sqrt_exp, out int _sqrt_val) && int.TryParse(_sub_exp2, out int _sub_val)) {
					fVal = (float)_sqrt_val + _sub_val;
					string new_sup_xml = ML.msubsup(_sqrt_base, _sub_exp, ML.mn(fVal));
					replaceMBsWithNew(indent, new_sup_xml, _sup, _subsup, mbList, debug_this);
                    return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only splits the markup of both nodes and returns false in every case, so the term is
		/// never changed.
		/// </summary>
		bool doCombine_sub_root(string indent, MyBase? _sub, MyBase? _root, MyLinkedList<MyBase> mbList, bool debug_this) {
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} {2}   ", indent, _sub.namedPtr, _root.namedPtr));

			if (ML.msup_xml(_sub.getXml(indent), out var _sup_base, out var _sup_exp)) {
                ML.msubsup_xml(_root.getXml(indent), out var _root_base, out var _root_exp, out var _root_exp2);
                return false;
			}
			return false;
		}

		/// <summary>
		/// A FencedToks uses its own formatting. Otherwise the nodes' math strings are joined, in
		/// parentheses when isNegative is set; useMinusSign is passed to each node.
		/// </summary>
		public string ToString(bool useMinusSign = false) {

			if (this is FencedToks) {
				var fToks = this as FencedToks;
                return fToks.ToString();
			}
			var sb = new StringBuilder();

			if (isNegative) { sb.Append("("); }

            var mbEnum = new MyForEach<MyBase>(list.ToArray());
            while (mbEnum.inRange) {
                var mb = mbEnum.current;
                sb.AppendFormat("{0}", mb.ToMathString(useMinusSign));
                mbEnum.next();
            }

			if (isNegative) { sb.Append(")"); }

			return sb.ToString();
        }

		/// <summary>
		/// Prefixes "*" when the token is flagged as invisible times, which makes inserted
		/// multiplications visible in traces; an invalid list triggers a debug print and a failed
		/// assertion before the join.
		/// </summary>
		public string ToString_long() {
			if (this is FencedToks) {
                return (this as FencedToks).ToString_long();
			}
            var sb = new StringBuilder();
            if (isInvisibleTimes) { sb.AppendFormat("*"); }
			if (!APP.isValid(list)) {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  list is null here ", namedPtr));
				DebugStuff.MyDebug.DoAssert(false, "must have MB's here");
			}
            foreach (var mb in list) {
                sb.AppendFormat("{0}", mb.ToMathString());
            }

            return sb.ToString();
		}
		/// <summary>
		/// Lists each node's operator and math type between dashes, e.g. "-----A/B-----C/D-----"
		/// for two nodes.
		/// </summary>
		public string ToString_internals() {
			var sb = new StringBuilder("-----");

			foreach (var mb in list) {
				sb.AppendFormat("{0}/{1}-----", mb.myOperator, mb.myMathType);
			}
			return sb.ToString();
		}
		/// <summary>
		/// Joins the math strings of a loose node list; null or empty input gives "". MyStack nodes
		/// are called through the MyStack type.
		/// </summary>
		public static string getMathString(MyLinkedList<MyBase>? stkList) 
		{
			string astr = "";
			if (stkList != null && stkList.Count > 0) {
				var enumer = new MyForEach<MyBase>(stkList.ToArray());
				while (enumer.inRange) {
					var mb = enumer.current;
					if (mb is MyStack) {
						astr += (mb as MyStack).ToMathString();
					} else {
						astr += mb.ToMathString();
					}
					enumer.next();
				}
			}
			return astr;
		}
	}
}
