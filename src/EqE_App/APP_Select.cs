/*
 * Provides null/empty predicates overloaded by collection type, epsilon-based float comparisons,
 * an XML well-formedness check, and the state logic for sticky editor and picker mode buttons. The
 * mode flags live in ___do* fields. Setters such as doSelectShape go through doStickyButton, which
 * runs the editor escape, records the active button view in Selected_ButtonHold and refreshes the
 * button bitmaps. clearStickyButtons resets every flag through _ClrRefreshButtons and refreshes
 * only if one was set before. Composite properties such as addingNoteShape and doSpecialEditMode
 * read those flags to report the current edit mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using DebugStuff;
using TMA_Cloud;
using CoreGraphics;

namespace EqE_App {
	public static partial class APP {
		// Variables declared below, and in one other file (*Declarations.cs) are used in all build environments.///
		// Variables (and defines) declared in '*Declarations-XXX.cs` files are used for
		// a specific build environment.			///
		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		static public bool isValid(byte[] ary) => ary != null && ary.Length != 0;
		/// <summary>
		/// Each collection overload is true only for a non-null collection with at least one
		/// element. The compiler picks the overload by the argument's static type.
		/// </summary>
		static public bool isValid(MyLinkedList<FS_Attribute> ary) => ary != null && ary.Count != 0;
		static public bool isValid(MyArrayList<MyArrayList<object>> ary) => ary != null && ary.Count != 0;
		static public bool isValid(MyArrayList<object> ary) => ary != null && ary.Count != 0;
		static public bool isValid(MyArrayList<byte[]> ary) => ary != null && ary.Count != 0;
		static public bool isValid(object[] ary) => ary != null && ary.Length != 0;
		static public bool isValid(CloudML.MyGroup obj) => obj != null;
		static public bool isEmail(string name) => isValid(name) && name.Contains("@");
		static public bool isValid(Group g) => g != null;
		/// <summary>
		/// For a long there is no null case; zero alone counts as invalid.
		/// </summary>
		static public bool isValid(long xx) => xx != 0L;
		static public bool isValid(List<int> list) => list != null && list.Count > 0;
		static public bool isValid(MyLinkedList<string> list) => list != null && list.Count > 0;
		static public bool isValid(MyLinkedList<long> list) => list != null && list.Count > 0;
		static public bool isValid(MyLinkedList<object> list) => list != null && list.Count > 0;
		static public bool isValid(MyLinkedList<Guid> list) => list != null && list.Count > 0;
		static public bool isValid(MyArrayList<int> list) => list != null && list.Count > 0;
		static public bool isValid(MyArrayList<uint> list) => list != null && list.Count > 0;
		static public bool isValid(MyArrayList<CloudML.MyGroupContact> list) => list != null && list.Count > 0;
		static public bool isValid(MyArrayList<CloudML.MyGroup> list) => list != null && list.Count > 0;
		static public bool isValid(MyLinkedList<CloudML.MyGroup> list) => list != null && list.Count > 0;
		static public bool isValid(MyLinkedList<ShapeCursor> ary) => ary != null && ary.Count != 0;
		static public bool isValid(MyBase[] ary) => ary != null && ary.Length != 0;
		static public bool isValid(MyLinkedList<MyFilePicker.FromToPair_Fi> ary) => ary != null && ary.Count != 0;
		static public bool isValid(MyArrayList<MyArrayList<MyBase>> ary) => ary != null && ary.Count != 0;

		/// <summary>
		/// These type tests also return false for null, because an `is` test fails on null.
		/// </summary>
		static public bool isValid_MyNode(object obj) => obj is MyNode;
		static public bool isValid_MyCell(object obj) => obj is MyCell;
		static public bool isValid_MyEqRow(object obj) => obj is MyEqRow;
		static public bool isValid_MyComment(object obj) => obj is MyComment;
		static public bool isValid_MyStack(object obj) => obj is MyStack;

		static public bool isValid(MyLinkedList<MyDrawnShape.MyGraphEq> list) => list != null && list.Count > 0;
		static public bool isValid(MyLinkedList<MyDrawing> list) => list != null && list.Count > 0;
		static public bool isValid(MyLinkedList<MyCell> list) => list != null && list.Count > 0;
		static public bool isValid(MyArrayList<MyKey> ary) => ary != null && ary.Count != 0;
		static public bool isValid(MyArrayList<MyBase.NoteShape> ary) => ary != null && ary.Count != 0;
		static public bool isValid(MyLinkedList<MyBase.NoteShape> ary) => ary != null && ary.Count != 0;
		static public bool isValid(MyArrayList<MyBase.NoteShape_corner> ary) => ary != null && ary.Count != 0;
		static public bool isValid(MyArrayList<MyBase.PointPair> ary) => ary != null && ary.Count != 0;
		static public bool isValid(List<MyRowStk> ary) => ary != null && ary.Count != 0;
		static public bool isValid(MyLinkedList<MyForms.MyControl_Button> list) => list != null && list.Count > 0;
		static public bool isValid(MyLinkedList<MyFilePicker.SharedGroupContacts> list) => list != null && list.Count > 0;
		static public bool isValid(MyLinkedList<MyForms.MyFormType.Help_EntText> list) => list != null && list.Count > 0;
		/// <summary>
		/// True only when idx lies in the half-open range [0, Count) of a non-null list.
		/// </summary>
		static public bool isInRange(int idx, List<MyKeyboard> ary) => ary != null && 0 <= idx && idx < ary.Count;

		/// <summary>
		/// A childCnt of zero or less accepts any child count; otherwise the count must match
		/// exactly. A childCnt of 2 with Count 3 gives false.
		/// </summary>
		static public bool isValid(MyStack mb, int childCnt = 0) {
			if (mb == null) return false;
			return childCnt <= 0 || mb.Count == childCnt;
		}
		/// <summary>
		/// Only null and "" are rejected; a whitespace-only string such as " " passes.
		/// </summary>
		static public bool isValid(string str) => str != null && !str.Equals("");
		/// <summary>
		/// Valid when either dimension exceeds 1. A 1x1 size gives false and 2x1 gives true.
		/// </summary>
		static public bool isValid(MySize sz) => sz != null && (sz.Width > 1 || sz.Height > 1);
		static public bool isNonZero(MyPoint pt) => pt != null && (pt.X != 0 || pt.Y != 0);
		/// <summary>
		/// Same test as isNonZero: only the exact origin (0,0) counts as invalid.
		/// </summary>
		static public bool isValid(MyPoint pt) => pt != null && (pt.X != 0 || pt.Y != 0);
		/// <summary>
		/// Position is ignored. The rectangle is invalid only when both W and H are zero, so a
		/// negative width still passes.
		/// </summary>
		static public bool isValid(MyRectangle rect) => rect != null && (rect.W != 0 || rect.H != 0);

		/// <summary>
		/// A difference exactly equal to Global.EPSILON counts as equal, because the test is
		/// strictly greater-than.
		/// </summary>
		static public bool isNotEqual(float x, float y) => Math.Abs(x - y) > Global.EPSILON;
		static public bool isNotEqual_1f(float x) => isNotEqual(x, 1f);
		static public bool isEqualZero(float x) => Math.Abs(x) <= Global.EPSILON;
		/// <summary>
		/// The double overload uses the same Global.EPSILON tolerance as the float ones.
		/// </summary>
		static public bool isEqualZero(double x) => Math.Abs(x) <= Global.EPSILON;
		static public bool isZero(float x) => Math.Abs(x) <= Global.EPSILON;

		/// <summary>
		/// cnt is a minimum element count. The default of 1 makes these the same as a non-empty
		/// check, and 3 requires at least three entries.
		/// </summary>
		static public bool isValid(MyLinkedList<CloudML.MyGroup> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyLinkedList<MyFileInfo> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyLinkedList<string> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyArrayList<string> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyLinkedList<MyCntx.MyNoticeEntry> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyBase mb) => mb != null;
		static public bool isValid(List<MyDrawnShape> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyLinkedList<MyBase> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyLinkedList<MyRowStk> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyLinkedList<MyPageDiag> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyLinkedList<MyOp.eOp> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyLinkedList<CloudML.MyGroupContact> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyLinkedList<MyPage> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyArrayList<MyBase> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyLinkedList<MyNode> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyArrayList<MyPoint> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyLinkedList<MyToken> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyLinkedList<FencedToks> list, int cnt = 1) => list != null && list.Count >= cnt;
		/// <summary>
		/// These isNonZero variants perform exactly the same test as the matching isValid overloads
		/// with a minimum count.
		/// </summary>
		static public bool isNonZero(MyLinkedList<MyToken> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isNonZero(MyLinkedList<FencedToks> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isValid(MyArrayList<FencedToks> list, int cnt = 1) => list != null && list.Count >= cnt;
		static public bool isNonZero(MyToken[] list, int MinSize = 1) => list != null && list.Length >= MinSize;
		static public bool isNonZero(FencedToks[] list, int MinSize = 1) => list != null && list.Length >= MinSize;
		static public bool isNonZero(FencedToks term, int MinSize = 1) => term != null && term.Count >= MinSize;
		static public bool isNonZero(MyLinkedList<MyBase> list, int MinSize = 1) => list != null && list.Count >= MinSize;
		/// <summary>
		/// Only the first inner list is checked for elements; later inner lists may still be empty.
		/// </summary>
		static public bool isValid(MyLinkedList<MyLinkedList<MyBase>> list)
			=> list != null && list.Count != 0 && list.First().Count != 0;

		/// <summary>
		/// Rejects an empty string, or one containing "&lt;mi&gt;&lt;/mi&gt;" or "&amp;", before
		/// parsing. Otherwise it attempts a parse through CloudML.Get_XmlDocElement. A true result
		/// means only that the parse did not throw; any exception is logged and dumped, and false
		/// is returned.
		/// </summary>
		static public bool isValidXml(string str) {
			bool ok = false;
			try {
				if (isValid(str) && !str.Contains("<mi></mi>") && !str.Contains("&")) {
					CloudML.Get_XmlDocElement("", new MyXml(str));
					ok = true;
				}
			} catch (Exception ex) {
				MyDebug.DPrint($"Invalid xml: '{str}'");
				MyDebug.DPrint($"Invalid xml: {ex.Message}");
				MyDebug.DPrint($"Invalid xml: {ex.StackTrace}");
				Global.DumpException_no_Assert(ex, "");
				ok = false;
			}
			return ok;
		}

        /// <summary>
        /// Key-behavior handler that ignores its argument and always reports DoNothing.
        /// </summary>
        static public eKeyBehavior DoNothing(object o) {
            return eKeyBehavior.DoNothing;
        }

		// these are typically on console of source
        static public string kCtrl { get => !isMAC && !isIOS ? "Ctrl" : "Cmd"; }
        /// <summary>
        /// With shifted true and msg "Copy" the result is "Shifted-Copy Leaves Op-Menu open"; with
        /// shifted false it is just "Copy".
        /// </summary>
        static public string Shifted_msg(bool shifted, string msg) {
            return $"{(!shifted ? "" : "Shifted-")}{msg}{(!shifted?"": " Leaves Op-Menu open")}";
        }

		/////////// special debug stuff ////////////////////////////////
		/// USed to add a supplimental "KeyStroke" annotation, denoting the button that was pressed.
		/// The KeyStroke (eg Ctrl-M) must also get added to behavior dictionary **. 
		static public void touchAnnotate_Add(string indent, string action) {
			// Does nothing unless Debug_SelfAnnotateEnabled. Otherwise it queues the action and
			// requests a refresh of TopLevel_VS.
			if (Debug_SelfAnnotateEnabled) { 
				MyDebug.DPrint_Output($"{indent}================== {action}");
				__keyTouchAnnotate_list.Enqueue(action);
				APP.RefreshMe(indent, APP.TopLevel_VS, false);
			}
        }
		static public string get_touchAnnotate(string indent) {
			// Takes annotations in the order touchAnnotate_Add queued them. Only a non-empty
			// result is logged.
			string rr = __keyTouchAnnotate_list.Dequeue();
			if (APP.isValid(rr)) {
                MyDebug.DPrint_Output($"{indent}================== {rr}");
			}
			return rr;
        }

        /////////// special leader modes ////////////////////////////////
		private static void RefreshStickyButtons(string indent) {
			// The null-conditional calls skip any button field that is null. UserSpace_VS is
			// refreshed once after all the buttons.
			MyForms.Form_Picker._myFsDeleteBut?.refreshMe_BM(indent);
            MyForms.Form_Picker._myFsCopyBut?.refreshMe_BM(indent);
            MyForms.Form_Picker._myFsRenameBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._myPalmBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._myMultiSelBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._myPanBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._myScrollVertBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._myScrollHorzBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._myShiftBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._mySelectShapeBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._myBracketTopBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._myBracketBotBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._myLineBotBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._myEllipseBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._myEllipseLeaderBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._myRectangleLeaderBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._myRectangleBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._myLineBut?.refreshMe_BM(indent);
			MyForms.Form_Editor._myEditorPB?.refreshMe_BM(indent);
			RefreshMe(indent, UserSpace_VS, false);
		}

		/// <summary>
		/// turn off '*Shifted' button, but don't call "refreshMe" on editor page
		/// </summary>
		/// <param name="indent"></param>
        public static void clearButHoldsForOther(string indent) {
            // note: doMultiSelect will be active
			if (Selected_ButtonHold != MyForms.Form_Editor._myPalmBut?.myVS
                && Selected_ButtonHold != MyForms.Form_Editor._myMultiSelBut?.myVS 
					&& Selected_ButtonHold != MyForms.Form_Editor._myPanBut?.myVS 
						&& Selected_ButtonHold != MyForms.Form_Editor._myScrollVertBut?.myVS 
							&& Selected_ButtonHold != MyForms.Form_Editor._myScrollHorzBut?.myVS
								&& Selected_ButtonHold != MyForms.Form_Editor._myShiftBut?.myVS
		                            && Selected_ButtonHold != MyForms.Form_Picker._myFsRenameBut?.myVS
                                        && Selected_ButtonHold != MyForms.Form_Picker._myFsDeleteBut?.myVS
                                            && Selected_ButtonHold != MyForms.Form_Picker._myFsCopyBut?.myVS) {
				// Flags are cleared only when Selected_ButtonHold is none of the nine listed
				// button views. If any listed button is null, a null hold matches it and nothing
				// is cleared. Shape and bracket flags and Selected_ButtonHold itself are left
				// untouched.
				MyDebug.DPrint_whereFrom($"{indent} clear sticky buttons");
                ___doForcedPalm = false;
				___doForcedPan = false;
				___doForcedScrolling = false;
				___doForcedScrollHorz = false;
                ___doFS_Rename = false;
                ___doFS_Copy = false;
                ___doFS_Delete = false;
                ___doShift = false;
            }
        }

        /// <summary>
        /// True while any of the four forced-motion flags is set.
        /// </summary>
        public static bool doForcedMoving => ___doForcedPalm || ___doForcedPan || ___doForcedScrolling || ___doForcedScrollHorz;
        /// <summary>
        /// Clears just the four motion flags. It does not refresh buttons or change
        /// Selected_ButtonHold.
        /// </summary>
        public static void clrForcedMoving(string indent) {
            MyDebug.DPrint_whereFrom($"{indent}clear forced move buttons");
            ___doForcedPalm = false;
			___doForcedPan = false;
			___doForcedScrolling = false;
			___doForcedScrollHorz = false;
        }

		// any leader
		// I was headed toward doFS_Copy UX, but this would more gerenaly concern **special edit operations**, not FS
		static bool _doRefreshButtons => 
			___doForcedPalm || ___doForcedPan || ___doForcedScrolling || ___doForcedScrollHorz 
				|| ___doFS_Copy || ___doFS_Rename || ___doFS_Delete || ___doShift
				|| ___doSelectShape || ___doBrackTopLeader || ___doBrackBotLeader || ___doEllipseLeader || ___doRectangleLeader || ___doBrackTop || ___doBrackBot || ___doEllipse || ___doRectangle || ___doLine;
        public static void clearStickyButtons(string indent) {
			// The flags must be read before _ClrRefreshButtons resets them. Buttons are then
			// refreshed only if some flag was on. ___doHideShapes and ___doLineBot are not part of
			// that test, so clearing only those causes no refresh.
			bool prior = _doRefreshButtons;
            _ClrRefreshButtons();
            Selected_ButtonHold = null;
			if (prior) RefreshStickyButtons("");
		}

		// T & P
		/// <summary>
		/// read only, both row and text (not special edit)
		/// </summary>
		public static bool addingNoteShape 
				=> ___doRectangle || ___doSelectShape || ___doHideShapes
					|| ___doBrackTop || ___doBrackBot || ___doBrackTopLeader || ___doBrackBotLeader || ___doEllipse 
					|| ___doEllipseLeader || ___doRectangleLeader || ___doRectangle || ___doLine
					|| ___doForcedPalm || ___doForcedPan || ___doForcedScrollHorz
                        || ___doFS_Rename || ___doFS_Copy || ___doFS_Delete;

		/// <summary>
		/// Also true when any clipboard XML is held, or when the op menu is in cursor or
		/// selection-replace state. `== true` makes a null DD__TT_OpMenu count as false.
		/// </summary>
		public static bool doSpecialEditMode {
			get =>  doSpecialEditMode_exceptCBs_and_Shifted 
					|| haveClipboardXml || haveClipboardRowXml || haveClipboardMultiXml
						|| (DD__TT_OpMenu?.isTT_Cursor == true || DD__TT_OpMenu?.isTT_SelReplaceTarget == true);
		}

		/// <summary>
		/// Examine code where this is used, as doSelectShape doesn't change ".._CrsrHold"
		/// This variable can alter adding Shape toggle behavior and tap-then-move behavior
		/// </summary>
		public static bool doingNoteShapeInsertion
				=> doBrackBot || doBrackTop || doLineBot || doEllipse || doRectangle || doNoteLeader || doLine;
				
				
		/// <summary>
		/// Covers shape selection, note-shape insertion and the two forced-scroll modes, and omits
		/// the clipboard, op-menu and shift conditions.
		/// </summary>
		public static bool doSpecialEditMode_exceptCBs_and_Shifted
			=> doSelectShape
					|| doingNoteShapeInsertion
					|| doForcedScrolling || doForcedScrollHorz;



		// these are current addMultiSelect behavior and 
		// are mutually exclusive with "do___ZeroLength_Cbs
		public static void _ClrRefreshButtons() {
			// Logs only when the rectangle-leader flag was actually set before it gets cleared.
			if (___doRectangleLeader) {	// prove its non-zero
				MyDebug.DPrint_whereFrom($"Set ___doRectangleLeader  to false");
			}
			// Resets every backing flag without refreshing any button and without touching
			// Selected_ButtonHold; clearStickyButtons handles both.
			___doForcedPalm = false;
            ___doForcedPan = false;
            ___doForcedScrolling = false;
            ___doForcedScrollHorz = false;
			___doFS_Copy = false;
			___doFS_Rename = false;
			___doFS_Delete = false;
			___doShift = false;

            ___doHideShapes = false;
            ___doSelectShape = false;
			___doBrackTopLeader = false;
			___doBrackBotLeader = false;
			___doEllipseLeader = false;
            
			___doBrackTop = false;
			___doBrackBot = false;
			___doLineBot = false;
			___doEllipse = false;
			___doRectangleLeader = false;
            ___doRectangle = false;
			___doLine = false;
        }

// T & P 
		private static bool doStickyButton(MyForms.MyControl_Button but, bool _value) {
			// A refresh is needed if any flag was already on, or if a mode is being turned on.
			bool updated = _doRefreshButtons || _value;
			bool doOut = true;
			bool doSticky = true;
			// Every button except vertical scroll first runs Editor_DoEsc with doOut and doSticky
			// true. Turning vertical scroll off instead resets its flag directly, forces a refresh
			// and releases the hold if that button owns it. Turning vertical scroll on takes
			// neither branch.
			if (but != MyForms.Form_Editor._myScrollVertBut) 
				MyForms.Form_Editor.Editor_DoEsc("", doOut, doSticky);
			else if (!_value) {	// force reset, after ESC, or other out-of-sync
				___doForcedScrolling = _value;
				updated = true;
				if (Selected_ButtonHold == MyForms.Form_Editor._myScrollVertBut.getMyVS()) {
                    Selected_ButtonHold = null;
                }
            }

			// Turning a mode on with a non-null button makes its view the single hold, replacing
			// any earlier one.
			if (_value && but != null)     // only 1 of these active at a time
					Selected_ButtonHold = but.myVS;

			if (updated) RefreshStickyButtons("");
			// The setter stores this return value only after the call, so the refresh runs before
			// the new flag is written. For example, doSelectShape = true runs the escape, sets the
			// hold to the select-shape view, refreshes, and then sets ___doSelectShape.
			return _value;
		}
		/// <summary>
		/// True while any of the four leader note modes is active.
		/// </summary>
		public static bool doNoteLeader => doBrackTopLeader || doBrackBotLeader || doEllipseLeader || doRectangleLeader;
		/// <summary>
		/// Plain wrapper over the backing field. Writing it directly bypasses doStickyButton, so
		/// there is no escape, hold change or refresh.
		/// </summary>
		public static bool ___doSelectShape { get => _____doSelectShape; set => _____doSelectShape = value; }	// special EditMode

		public static bool doSelectShape { 
			get => ___doSelectShape;
			// Every assignment goes through doStickyButton, so both setting and clearing the flag
			// have button side effects.
			set => ___doSelectShape = doStickyButton(MyForms.Form_Editor._mySelectShapeBut, value);
		}
		public static bool doHideShapes { 
			get => ___doHideShapes;
			// The hide-shapes button is not among those RefreshStickyButtons redraws, and its flag
			// is not part of _doRefreshButtons.
			set => ___doHideShapes = doStickyButton(MyForms.Form_Editor._myHideShapesBut, value);
		}
		// Above are no leader
		public static bool doBrackTop { 
			get => ___doBrackTop;
			// Same pattern as doSelectShape, using the top-bracket button.
			set => ___doBrackTop = doStickyButton(MyForms.Form_Editor._myBracketTopBut, value);
		}
	}
}
