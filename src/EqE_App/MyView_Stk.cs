/*
 * Turns raw pointer input on a view stack into touch events and gesture state: the MyStackView_*
 * entry points drop forms buttons and right clicks and queue TouchInfo items on APP.Touch_FIFO,
 * while the *_Event handlers convert raw points with myConvertToGlobal and feed
 * APP.DD__ProcessState. TouchDown_Event seeds a shared static gesture origin (Orig_Pt,
 * Orig_Global_Pt, Orig_ViewStk, Orig_LogicalViewStk, Orig_TopLeft). The static resize, drag,
 * move-cell and scroll helpers later measure deltas from that origin, and TouchUp_Event and
 * ClrActivePanning reset it. Hit testing goes through FindTopMost_myBase and FindTopMostViewStk,
 * which hand off to Is_InChild on the user-space children or on this view. Drawing helpers size a
 * drawing to its shapes, selection helpers turn a drag rectangle into node selections, and a
 * static RefreshList gets at most one task per form from DoSyncRefreshAdd and gives up one task
 * per DoSyncronousRefresh call.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using CoreGraphics;
using CoreText;
using Foundation;
using DebugStuff;           // MyDebug
using static DebugStuff.Global;

namespace EqE_App
{
	using Timer = System.Timers.Timer;

	//=============================================================

	public class MyView_Stk : MyStack
	{
		/// <summary>
		/// Width and height kept next to the object in ___myGraphicsBM; setMyGraphicsBM_vs writes
		/// all three together so they describe the same object, though these public fields can also
		/// be written on their own.
		/// </summary>
		public int graphicsBM_W_vs;
		public int graphicsBM_H_vs;
		object ___myGraphicsBM = null;
		public object myGraphicsBM_vs => ___myGraphicsBM;
		public void setMyGraphicsBM_vs(object value, int w, int h)
		{
			___myGraphicsBM = value;
			graphicsBM_W_vs = w;
			graphicsBM_H_vs = h;
		}
		public bool debug_IsEditorPage = false;

		//============================================

		public static MyBase LastPan_lb
		{
			get => ___LastPan_lb;
			// Setting the element also caches its text field in LastPan_tf, or clears it on null,
			// so the two stay paired; assigning LastPan_tf directly skips that pairing.
			set { if (value != null) LastPan_tf = value.Get_myTextField(); else LastPan_tf = null; ___LastPan_lb = value; }
		}
		static MyBase ___LastPan_lb = null;
		public static MyBase LastPan_tf = null;

		// __Orig_Pt_raw

		static get_set<MyPoint> ___Orig_Pt_raw
		{
			get
			{
				// The wrapper is created on first access, so reading Orig_Pt_raw never meets a
				// null wrapper; every get_set backing field below follows the same lazy pattern,
				// differing only in whether kDontDebugThis is passed.
				if (this___Orig_Pt_raw == null) this___Orig_Pt_raw = new get_set<MyPoint>();
				return this___Orig_Pt_raw;
			}
		}
		static get_set<MyPoint> this___Orig_Pt_raw;
		/// <summary>
		/// Reads go through the wrapper's get; writes must use setOrig_Pt_raw, which passes the
		/// indent string to the wrapper's set and returns what that set returns.
		/// </summary>
		public static MyPoint Orig_Pt_raw => ___Orig_Pt_raw.get;
		public static MyPoint setOrig_Pt_raw(string indent, MyPoint t) => ___Orig_Pt_raw.set(indent, t);

		// __Orig_Pt
		static get_set<MyPoint> ___Orig_Pt
		{
			get
			{
				if (this___Orig_Pt == null) this___Orig_Pt = new get_set<MyPoint>();
				return this___Orig_Pt;
			}
		}
		static get_set<MyPoint> this___Orig_Pt;
		public static MyPoint Orig_Pt
		{
			get
			{
				// While a virtual mouse is active, the stored down point is ignored and the app's
				// virtual down point is returned, so getRectFromOrigPt and doDrawingResize measure
				// from the virtual press; setOrig_Pt still writes the stored value underneath.
				if (APP.isDoing_VirtualMouse)
				{
					if (APP.Debug_EqEditTouches) MyDebug.DPrint_whereFrom(sprintf("Doing VM, return virtual down point: {0}", APP.DD__VM_OrigVirtualDownPt?.ToString()));
					return APP.DD__VM_OrigVirtualDownPt;
				}
				return ___Orig_Pt.get;
			}
		}
		public static MyPoint setOrig_Pt(string indent, MyPoint t) => ___Orig_Pt.set(indent, t);

		// __SelRect_Pt_topLeft
		static get_set<MyPoint> ___SelRect_Pt_topLeft
		{
			get
			{
				// Built with kDontDebugThis, as are the bottom-right, view-stack and top-left
				// wrappers; Orig_Pt_raw, Orig_Pt and Orig_Global_Pt use the plain constructor.
				if (this___SelRect_Pt_topLeft == null) this___SelRect_Pt_topLeft = new get_set<MyPoint>(get_set<MyPoint>.kDontDebugThis);
				return this___SelRect_Pt_topLeft;
			}
		}
		static get_set<MyPoint> this___SelRect_Pt_topLeft;
		public static MyPoint SelRect_Pt_topLeft => ___SelRect_Pt_topLeft.get;
		public static MyPoint setSelRect_Pt_topLeft(string indent, MyPoint t) => ___SelRect_Pt_topLeft.set(indent, t);

		// __SelRect_Pt_botRight
		static get_set<MyPoint> ___SelRect_Pt_botRight
		{
			get
			{
				if (this___SelRect_Pt_botRight == null) this___SelRect_Pt_botRight = new get_set<MyPoint>(get_set<MyPoint>.kDontDebugThis);
				return this___SelRect_Pt_botRight;
			}
		}
		static get_set<MyPoint> this___SelRect_Pt_botRight;
		public static MyPoint SelRect_Pt_botRight => ___SelRect_Pt_botRight.get;
		public static MyPoint setSelRect_Pt_botRight(string indent, MyPoint t) => ___SelRect_Pt_botRight.set(indent, t);

		public static int total_delta = 0;

		// __Orig_Global_Pt
		static get_set<MyPoint> ___Orig_Global_Pt
		{
			get
			{
				if (this___Orig_Global_Pt == null) this___Orig_Global_Pt = new get_set<MyPoint>();
				return this___Orig_Global_Pt;
			}
		}
		static get_set<MyPoint> this___Orig_Global_Pt;
		public static MyPoint Orig_Global_Pt => ___Orig_Global_Pt.get;
		public static MyPoint setOrig_Global_Pt(string indent, MyPoint t) => ___Orig_Global_Pt.set(indent, t);

		// __Orig_Down_ms

		public static long Orig_Down_ms = 0;

		// __Orig_Cell_w

		public static int Orig_Cell_w = 0;
		
		// __Orig_ViewStk
		static get_set<MyDiagWinBase> ___Orig_ViewStk
		{
			get
			{
				// The MyDiagWinBase wrapper is given the kDontDebugThis value reached through
				// get_set<MyPoint>, a static member read through that generic type name.
				if (this___Orig_ViewStk == null) this___Orig_ViewStk = new get_set<MyDiagWinBase>(get_set<MyPoint>.kDontDebugThis);
				return this___Orig_ViewStk;
			}
		}
		static get_set<MyDiagWinBase> this___Orig_ViewStk;
		public static MyDiagWinBase Orig_ViewStk => ___Orig_ViewStk.get;
		public static MyDiagWinBase setOrig_ViewStk(string indent, MyDiagWinBase t) => ___Orig_ViewStk.set(indent, t);

		// __Orig_LogicalViewStk
		static get_set<MyLogicalDiagBase> ___Orig_LogicalViewStk
		{
			get
			{
				if (this___Orig_LogicalViewStk == null) this___Orig_LogicalViewStk = new get_set<MyLogicalDiagBase>(get_set<MyPoint>.kDontDebugThis);
				return this___Orig_LogicalViewStk;
			}
		}
		static get_set<MyLogicalDiagBase> this___Orig_LogicalViewStk;
		public static MyLogicalDiagBase Orig_LogicalViewStk => ___Orig_LogicalViewStk.get;
		public static MyLogicalDiagBase setOrig_LogicalViewStk(string indent, MyLogicalDiagBase t) => ___Orig_LogicalViewStk.set(indent, t);

		// __Orig_TopLeft
		static get_set<MyPoint> ___Orig_TopLeft
		{
			get
			{
				if (this___Orig_TopLeft == null) this___Orig_TopLeft = new get_set<MyPoint>(get_set<MyPoint>.kDontDebugThis);
				return this___Orig_TopLeft;
			}
		}
		static get_set<MyPoint> this___Orig_TopLeft;
		public static MyPoint Orig_TopLeft => ___Orig_TopLeft.get;
		public static MyPoint setOrig_TopLeft(string indent, MyPoint t) => ___Orig_TopLeft.set(indent, t);

		// __ActivePanningDone
		public static bool __ActivePanningDone = false;

		/// <summary>
		/// Resets per-gesture drag state: forgets the drag button, clears everything held in
		/// APP.DD__DraggedStuff, and drops the dragging and panning-done flags. TouchDown_Event
		/// calls it before a new gesture starts and TouchUp_Event after one ends.
		/// </summary>
		public static void ClrActivePanning(string indent)
		{
			downOn_dragButton = null;
			APP.DD__DraggedStuff.clearAll(indent);
			DraggingTouch = false;
			ActivePanningDone = false;
		}
		/// <summary>
		/// The setter logs the new value when touch debugging is on and then stores it; the getter
		/// is a plain read of __ActivePinching.
		/// </summary>
		public static bool ActivePinching
		{
			set
			{
				if (APP.Debug_EqEditTouches) MyDebug.DPrint_whereFrom($"setting __ActivePinching: {value}");
				__ActivePinching = value;
			}
			get => __ActivePinching;
		}
		static bool __ActivePinching = false;
		public static bool ActivePinching_WaitForMouseDown = false;
		public static bool DraggingTouch = false;
		/// <summary>
		/// Derived rather than stored: true only while the drag/drop state machine is in the
		/// Dragging state, so nothing here can set it.
		/// </summary>
		public static bool ActivePanning => APP.DD__isState(APP.eDD__State.Dragging);
		/// <summary>
		/// Thin wrapper over the public __ActivePanningDone field, so both names read and write the
		/// same flag.
		/// </summary>
		public static bool ActivePanningDone
		{
			set => __ActivePanningDone = value;
			get => __ActivePanningDone;
		}

		// __downOn_dragButton
		private static MyDragButton ___dragButton;
		public static MyDragButton downOn_dragButton
		{
			get => ___dragButton;
			set => ___dragButton = value;
		}

		public static MyEqRow EqRowTouched;

		/// <summary>
		/// Runs the action at once when the caller is already on the target's thread; otherwise
		/// ISynchronizeInvoke.Invoke marshals it and waits for it. The early return keeps the
		/// action from running a second time.
		/// </summary>
		public static void Invoke(ISynchronizeInvoke sync, Action action)
		{
			if (!sync.InvokeRequired)
			{
				action();
				return;
			}
			sync.Invoke(action, new object[0]);
		}

		public static void MyStackView_Hover_Stack(string indent, MyPoint pt)
		{
		}

		/// <summary>
		/// Maps a window point into this view's local space. Y is flipped against the main window
		/// height less a 20-pixel menu bar (0 in full screen), then each enclosing view stack's X/Y
		/// is subtracted. Example: height 800, raw (100, 700), not full screen gives (100, 80); one
		/// view at (10, 30) then yields (90, 50).
		/// </summary>
		public MyPoint myConvertFromGlobal(string indent, MyPoint raw_pt)
		{
			int raw_x = raw_pt.X;
			int raw_y = raw_pt.Y;
			int menuBar_h = 20;
			if (APP.InFullScreenMode) menuBar_h = 0;
			int x = raw_x;
			int y = APP._myMainWindow.Height - raw_y - menuBar_h;
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} x:y {raw_x}:{raw_y}   ");

			MyPoint pt = new MyPoint(x, y);
			// Each pass subtracts the current stack's offset, then the break stops at a stack with
			// no parent before the increment would follow that missing parent.
			for (MyView_Stk vs = this; vs != null && vs.Get_myView_Stk() != null; vs = vs.Get_myView_Stk()._myParent.Get_myView_Stk())
			{
				CGRect frame = new CGRect((float)vs.myX, (float)vs.myY, (float)vs.mySize_RO.Width, (float)vs.mySize_RO.Height);
				if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} frame:  x:y {frame.X}:{frame.Y}  w:h {frame.Width}:{frame.Height}");
				pt.X -= (int)frame.X;
				pt.Y -= (int)frame.Y;
				if (vs.Get_myView_Stk()._myParent == null) break;
			}
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}    this._myViewOwner:  {pt}     ");
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}return:  {pt}");
			return pt;
		}

		public void MyStackView_Hover(string indent, MyPoint pt_raw, int delta_ms)
		{
			Hover_Event(indent, pt_raw, delta_ms, namedPtr);
		}

		/// <summary>
		/// Right-button double clicks and forms buttons are ignored. A hit on a visible button is
		/// queued as a Down followed by an Up under the button's savedOriginalName, both with the
		/// raw point; any other point queues one DblClk tagged "null-child".
		/// </summary>
		public void MyStackView_DblClk(string indent, MyPoint pt_raw, bool rightButton = false)
		{
			if (rightButton) return;
			if (isFormsButton) return;

			MyPoint rel_pt = null;
			MyBase topMost = FindTopMost_myBase(indent, pt_raw, ref rel_pt, false);
			if (topMost != null)
			{
				MyButton button = topMost.Get_myButton();
				if (button != null && button.Get_MyIsVisible())
				{
					APP.Touch_FIFO.Enqueue(new APP.TouchInfo(indent, this, pt_raw, button.savedOriginalName, APP.TouchInfo.eAct.Down, 1f));
					APP.Touch_FIFO.Enqueue(new APP.TouchInfo(indent, this, pt_raw, button.savedOriginalName, APP.TouchInfo.eAct.Up, 1f));
					return;
				}
			}
			APP.Touch_FIFO.Enqueue(new APP.TouchInfo(indent, this, pt_raw, "null-child", APP.TouchInfo.eAct.DblClk, 1f));
		}

		/// <summary>
		/// A pan is queued only while the mouse is down and only when the touch queue is empty, so
		/// moves that arrive while earlier events are still queued are dropped rather than piling
		/// up. Shift selects ShiftedPanning instead of Panning.
		/// </summary>
		public void MyStackView_Panning(string indent, MyPoint pt_raw, bool rightButton, bool shifted)
		{
			if (isFormsButton) return;
			if (rightButton)
			{
				if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} ignore right button panning");
				return;
			}
			if (MyForms.isMouseDown)
			{
				if (APP.Touch_FIFO.Count == 0)
				{
					if (!shifted)
						APP.Touch_FIFO.Enqueue(new APP.TouchInfo(indent, this, pt_raw, "panning", APP.TouchInfo.eAct.Panning, 1f));
					else
						APP.Touch_FIFO.Enqueue(new APP.TouchInfo(indent, this, pt_raw, "shiftedPanning", APP.TouchInfo.eAct.ShiftedPanning, 1f));
				}
				if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} ------------------------- Done -------------------------- {pt_raw}");
			}
			else if (APP.Debug_EqEditTouches)
			{
				MyDebug.DPrint($"{indent} Mouse not down: {pt_raw}");
			}
		}

		/// <summary>
		/// Swipes act only through a grab bar child: right calls _my_Prev and left calls _my_Next;
		/// the up and down flags have no effect in this method.
		/// </summary>
		public void MyStackView_Swiped(string indent, bool right, bool left, bool up, bool down)
		{
			if (isFormsButton) return;
			MyGrabBar grabBar = GetChild_myGrabBar();
			if (grabBar != null)
			{
				if (right) grabBar._my_Prev(grabBar);
				if (left) grabBar._my_Next(grabBar);
			}
		}

		public void MyStackView_Pinched(string indent, MyPoint pt, float scaledBy)
		{
			// Each pinch step is clamped to between 0.75 and 1.25 before queuing, so one event
			// changes scale by at most 25 percent. Example: 1.6 becomes 1.25, 0.5 becomes 0.75,
			// and exactly 1 takes the else branch and stays 1.
			if (scaledBy > 1f)
				scaledBy = Math.Min(scaledBy, 1.25f);
			else
				scaledBy = Math.Max(scaledBy, 0.75f);

			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}{namedPtr}         scaleBy:  {scaledBy}");
			if (isFormsButton)
			{
				if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} Forms button, let the MyForm stuff handle it");
				return;
			}
			APP.Touch_FIFO.Enqueue(new APP.TouchInfo(indent, this, pt, "Pinched", APP.TouchInfo.eAct.Pinched, scaledBy));
		}

		public void MyStackView_TouchUp(string indent, MyPoint pt_raw, bool rightButton, bool ctrlDown, bool shifted)
		{
			if (isFormsButton) return;

			// Exactly one release action is queued, chosen by priority: right button, then Ctrl,
			// then Shift, then a plain Up; a right release with Ctrl held still queues RightUp.
			if (rightButton) APP.Touch_FIFO.Enqueue(new APP.TouchInfo(indent, this, pt_raw, "RtTouchUp", APP.TouchInfo.eAct.RightUp, 1f));
			else if (ctrlDown) APP.Touch_FIFO.Enqueue(new APP.TouchInfo(indent, this, pt_raw, "CtrlTouchUp", APP.TouchInfo.eAct.CtrlUp, 1f));
			else if (shifted) APP.Touch_FIFO.Enqueue(new APP.TouchInfo(indent, this, pt_raw, "ShiftedTouchUp", APP.TouchInfo.eAct.ShiftedUp, 1f));
			else APP.Touch_FIFO.Enqueue(new APP.TouchInfo(indent, this, pt_raw, "TouchUp", APP.TouchInfo.eAct.Up, 1f));

			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}{MyClk.SinceLast(ref APP.ChromeTimer)}  ------------------------- Done -------------------------- ");
		}

		public void MyStackView_TouchDown(string indent, MyPoint pt_raw, bool rightButton, bool shifted)
		{
			// The ignore-touch-up flag is cleared before the early returns, so even right-button
			// and forms-button presses reset it.
			APP.DD__setIgnoreTouchUp(indent, false);
			if (rightButton) return;
			if (isFormsButton) return;

			// The converted point is used only for the hit test below; both queued events carry
			// pt_raw.
			MyPoint pt = myConvertToGlobal(indent, pt_raw);
			if (shifted)
				APP.Touch_FIFO.Enqueue(new APP.TouchInfo(indent, this, pt_raw, "ShiftedTouchUp", APP.TouchInfo.eAct.ShiftedDown, 1f));
			else
				APP.Touch_FIFO.Enqueue(new APP.TouchInfo(indent, this, pt_raw, "TouchDown:", APP.TouchInfo.eAct.Down, 1f));

			MyPoint rel_pt = null;
			MyBase topMost = FindTopMost_myBase(indent, pt, ref rel_pt, false);
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}{pt}        TopMostBase: {Dynamics.NamedPtr(topMost)}");
			if (topMost != null)
			{
				// Records the press time from the free-running clock and the control under the
				// pointer, falling back to the bitmap control when there is no control button,
				// then places the mouse tooltip at pt.
				if (APP.useTouchHold_ToolTips)
				{
					APP.DD__setTouchHoldDownAt(indent, APP.getFreeRunClkCurrent());
					APP.setForms_Hover_Control(indent, topMost.Get_myView_Stk()?.getMyControlButton());
					if (APP.Forms_Hover_Control == null)
						APP.setForms_Hover_Control(indent, topMost.Get_myView_Stk()?.myControl_BitMap);
					APP.setMouseTT_atPt(indent, pt);
				}
				MyBase key = topMost.Get_myKey();
				if (key != null)
				{
					if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(key)}");
					MyBase node = key.GetChild_myNode();
					// A key is highlighted only when its node has a click action whose on-up
					// handler is neither APP.DoNothing nor APP.EverythingOff.
					if (node != null && node.ButtonClick_Action != null
						&& node.ButtonClick_Action.onUp != new Func<object, eKeyBehavior>(APP.DoNothing)
						&& node.ButtonClick_Action.onUp != new Func<object, eKeyBehavior>(APP.EverythingOff))
					{
						if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(key)} turn on HighLight");
						APP.Key_HighLight_TurnOn(indent, key);
					}
				}
			}
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} ------------------------- Done -------------------------- {pt}");
		}

		public MyBase FindTopMost_myBase(string indent, MyPoint pt, ref MyPoint rel_pt_out, bool doingFreeDraw = false, bool debug_this = false)
		{
			// Convenience overload that throws away the touched shape cursor and logs the result
			// when debug_this is set.
			MyBase found = FindTopMost_myBase(indent, pt, ref rel_pt_out, out ShapeCursor touched, doingFreeDraw, debug_this);
			if (debug_this) MyDebug.DPrint($"{indent}({pt}) returns {Dynamics.NamedPtr(found)} ");
			return found;
		}

		/// <summary>
		/// Sets rel_pt_out to a copy of pt before searching and touched to null. On the user-space
		/// view each child is tried in the order MyForEach yields with its true flag and the first
		/// hit wins; any other view tests its own subtree. Returns null, with touched null, when
		/// nothing is hit.
		/// </summary>
		public MyBase FindTopMost_myBase(string indent, MyPoint pt, ref MyPoint rel_pt_out, out ShapeCursor touched, bool doingFreeDraw = false, bool debug_this = false)
		{
			if (debug_this) MyDebug.DPrint_whereFrom($"{indent} pt: {pt}=============================");
			MyBase found = null;
			MyDebug.DoAssert(pt != null, "Must have valid point here");
			rel_pt_out = new MyPoint(pt);
			touched = null;

			if (this == APP.UserSpace_VS)
			{
				if (debug_this) MyDebug.DPrint($"{indent}({pt}) check ChildList {Dynamics.NamedPtr(this)}    debug_this {debug_this}");
				MyForEach<MyBase>.init(out MyForEach<MyBase> iter, APP.UserSpace_VS.ChildList(), true);
				while (MyForEach<MyBase>.iterate(out MyBase child, ref iter))
				{
					if (APP.Debug_FreeDraw) MyDebug.DPrint($"{indent} check ChildList {Dynamics.NamedPtr(child)}");
					found = (MyBase)child.Is_InChild(indent, pt, ref rel_pt_out, out ShapeCursor shape, false, doingFreeDraw, false, debug_this, null);
					if (found != null)
					{
						if (shape != null)
						{
							if (APP.Debug_FreeDraw) MyDebug.DPrint($"{indent} found shape cursor: {touched?.ToString()}   ");
							touched = shape;
						}
						if (APP.Debug_FreeDraw) MyDebug.DPrint($"{indent} found one: {Dynamics.NamedPtr(child)}   rel_pt_out {rel_pt_out?.ToString()}    touched: {touched?.ToString()}");
						break;
					}
				}
			}
			else
			{
				if (debug_this) MyDebug.DPrint($"{indent}({pt})  check ChildList {Dynamics.NamedPtr_rect(this)}   debug_this {debug_this}");
				found = (MyBase)Is_InChild(indent, pt, ref rel_pt_out, out ShapeCursor shape, false, doingFreeDraw, false, debug_this, null);
				if (found != null)
				{
					// Outside user space touched takes the shape from Is_InChild directly, even
					// when that shape is null.
					touched = shape;
					if (debug_this) MyDebug.DPrint($"{indent} found one: {Dynamics.NamedPtr(found)}   rel_pt_out {rel_pt_out}    touched: {touched?.ToString()}");
				}
			}
			if (debug_this) MyDebug.DPrint($"{indent} returns {Dynamics.NamedPtr(found)}        rel_pt_out {rel_pt_out?.ToString()}    touched: {touched?.ToString()}");
			return found;
		}

		/// <summary>
		/// Collects shape cursors under pt into a list that Is_InChild fills. Only the user-space
		/// view searches, so any other view gets an empty list, and the scan stops at the first
		/// child after which the list passes APP.isValid. The FindTopMostViewStk result is only
		/// logged.
		/// </summary>
		public MyLinkedList<ShapeCursor> FindShapes_Touched(string indent, MyPoint pt, bool debug_this = false)
		{
			MyLinkedList<ShapeCursor> shapes = new MyLinkedList<ShapeCursor>("");
			if (debug_this) MyDebug.DPrint_whereFrom($"{indent} pt: {pt}=============================");
			MyDebug.DoAssert(pt != null, "Must have valid point here");
			MyPoint rel_pt = new MyPoint(pt);

			if (this == APP.UserSpace_VS)
			{
				if (debug_this) MyDebug.DPrint($"{indent}({pt}) check ChildList {Dynamics.NamedPtr(this)}    debug_this {debug_this}");
				object topMost = FindTopMostViewStk(indent, pt, false, debug_this);
				if (debug_this) MyDebug.DPrint($"{indent} FindTopMostViewStk returned {Dynamics.NamedPtr(topMost)} ");

				MyForEach<MyBase>.init(out MyForEach<MyBase> iter, APP.UserSpace_VS.ChildList(), true);
				while (MyForEach<MyBase>.iterate(out MyBase child, ref iter))
				{
					if (debug_this) MyDebug.DPrint($"{indent} check ChildList {Dynamics.NamedPtr(child)}");
					child.Is_InChild(indent, pt, ref rel_pt, out ShapeCursor shape, false, false, false, debug_this, shapes);
					if (APP.isValid(shapes))
					{
						if (debug_this) MyDebug.DPrint($"{indent} got shapes touched {shapes.Count}");
						break;
					}
				}
			}
			return shapes;
		}

		/// <summary>
		/// For the user-space view or the current keyboard, the first child hit returns its logical
		/// dialog window, else its tooltip, else its dialog window, checked in that order. A hit
		/// owning none of these does not end the loop; the next child is tried. Other views return
		/// whatever their own Is_InChild finds.
		/// </summary>
		public object FindTopMostViewStk(string indent, MyPoint pt, bool doingFreeDraw, bool debug_this)
		{
			object retVal = null;
			if (debug_this) MyDebug.DPrint($"{indent} check ChildList {Dynamics.NamedPtr(this)}     ({pt}) ");

			if (this == APP.UserSpace_VS || this == APP.CurrentKeyboard)
			{
				if (debug_this) MyDebug.DPrint($"{indent} is user or CurrentKeyboard");
				MyForEach<MyBase>.init(out MyForEach<MyBase> iter, ChildList(), true);
				while (MyForEach<MyBase>.iterate(out MyBase child, ref iter))
				{
					string title = "";
					// The title only feeds the log lines.
					if (child is MyPageDiag pageDiag) title = pageDiag.getTitle();
					if (debug_this) MyDebug.DPrint($"{indent} check ChildList {Dynamics.NamedPtr(child)}");

					MyPoint rel_pt = null;
					MyBase found = (MyBase)child.Is_InChild(indent, pt, ref rel_pt, false, false, false, debug_this);
					if (found != null)
					{
						MyLogicalDiagWinBase logDiagWin = found.Get_myLogDiagWin();
						if (logDiagWin != null)
						{
							retVal = logDiagWin;
							if (debug_this) MyDebug.DPrint($"{indent} found MyLogicalDiagWinBase {title}   {Dynamics.NamedPtr(logDiagWin)}   later we'll check if we're in it's grab-bar ");
							break;
						}
						MyToolTip toolTip = found.Get_myToolTip();
						if (toolTip != null)
						{
							retVal = toolTip;
							if (debug_this) MyDebug.DPrint($"{indent} found MyToolTip {title}   {Dynamics.NamedPtr(toolTip)}   ");
							break;
						}
						MyDiagWinBase diagWin = found.Get_myDiagWin();
						if (diagWin != null)
						{
							retVal = diagWin;
							if (debug_this) MyDebug.DPrint($"{indent} found MyDiagWinBase {title}     later we'll check if we're in it's grab-bar ");
							break;
						}
					}
					else if (debug_this)
					{
						MyDebug.DPrint($"{indent} check ChildList[{iter.currentIdx}]  not found in {Dynamics.NamedPtr(child)}");
					}
				}
			}
			else
			{
				if (APP.Debug_EqEditTouches && debug_this) MyDebug.DPrint($"{indent} check ChildList for {Dynamics.NamedPtr(this)}      debug_this {debug_this}");
				MyPoint rel_pt = null;
				retVal = Is_InChild(indent, pt, ref rel_pt, false, doingFreeDraw, false, debug_this);
			}
			if (APP.Debug_EqEditTouches && debug_this) MyDebug.DPrint($"{indent} return {Dynamics.NamedPtr(retVal)}");
			return retVal;
		}

		public void TouchShiftedDown_Event(string indent, MyPoint pt_raw)
		{
			TouchDown_Event(indent, pt_raw, true);
		}
		public void TouchDown_Event(string indent, MyPoint pt_raw)
		{
			TouchDown_Event(indent, pt_raw, false);
		}
		/// <summary>
		/// Starts a gesture: it clears the live selection, stamps Orig_Down_ms, records which
		/// window was pressed and seeds every Orig_* value before passing TouchDown to the state
		/// machine. The drag, resize and scroll helpers measure from these values, so this must run
		/// before them.
		/// </summary>
		public void TouchDown_Event(string indent, MyPoint pt_raw, bool shifted)
		{
			MyBase.LiveSelection_List.Clear();
			// Milliseconds since DateTime's epoch, from UtcNow ticks divided by
			// TicksPerMillisecond (10,000 ticks per millisecond).
			Orig_Down_ms = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
			MyPoint pt = myConvertToGlobal(indent, pt_raw);
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} ============================================= TouchDown_Event ==== {pt?.ToString()} ================= pt_raw: {pt_raw} ======================================================================================");

			// Earlier drag/drop state is cleared only when nothing is pending: no target awaited,
			// no drag running and the op menu closed. ClrActivePanning runs in every case.
			if (!APP.DD__isState(APP.eDD__State.NeedTarget) && !APP.DD__isState(APP.eDD__State.Dragging) && !APP.DD__is_OPMenu_Open)
				APP.DD__Clear(indent);
			ClrActivePanning(indent);

			// A dialog window receiving the press is itself the original view. On the user-space
			// view the window under the point is looked up instead, and the other Orig view is set
			// to null so only one of the two is ever non-null.
			if (this is MyDiagWinBase diagWin)
			{
				if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} this is MyDiagWinBase: {Dynamics.NamedPtr(this)}");
				setOrig_ViewStk(indent, diagWin);
				setOrig_LogicalViewStk(indent, null);
			}
			else if (this == APP.UserSpace_VS)
			{
				object topMost = FindTopMostViewStk(indent, pt, false, false);
				if (topMost != null)
				{
					if (topMost is MyLogicalDiagBase logicalDiag)
					{
						setOrig_LogicalViewStk(indent, logicalDiag);
						setOrig_ViewStk(indent, null);
						// For a logical dialog, pt is scaled in place by its logical view scale
						// factor, so every Orig point stored below is in that dialog's logical
						// units.
						pt.ScaleBy(Orig_LogicalViewStk.myLogicalViewScaleFactor);
					}
					else
					{
						setOrig_ViewStk(indent, (MyDiagWinBase)topMost);
						setOrig_LogicalViewStk(indent, null);
					}
				}
			}

			LastPan_lb = null;
			// LastPanTouch_Pt gets its own copy, while the three Orig setters all receive this
			// same pt object, the converted and possibly scaled point rather than pt_raw.
			APP.setLastPanTouch_Pt(indent, new MyPoint(pt));
			setOrig_Pt(indent, pt);
			setOrig_Pt_raw(indent, pt);
			setOrig_Global_Pt(indent, pt);
			Orig_Cell_w = 0;
			downOn_dragButton = null;
			DraggingTouch = false;

			// A pressed logical dialog stores its scroll page's location and its top-left for
			// later drag and scroll deltas; when BringToFront_Logical returns true the user space
			// is dumped and the page's row is queued for redraw.
			if (Orig_LogicalViewStk != null)
			{
				MyScrollablePage page = Orig_LogicalViewStk.GetChild_myScrollablePage();
				if (page != null) page.setmyOriginalLoc(indent, page.myLoc_Copy);
				setOrig_TopLeft(indent, Orig_LogicalViewStk.TopLeft);
				if (Orig_LogicalViewStk.BringToFront_Logical(indent, false))
				{
					APP.Dump_UserSpace(indent);
					APP.addToDo_RedrawRow(indent, page);
				}
				if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} Check Orig_LogicalViewStk");
			}
			else if (Orig_ViewStk != null)
			{
				setOrig_TopLeft(indent, Orig_ViewStk.TopLeft);
				if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} Check Orig_ViewStk");
			}

			APP.DD__ProcessState(indent, APP.eDD__Event.TouchDown, pt, out eKeyBehavior keyBehavior, this, out MyBase processed, 0, false, shifted);
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} ============================================= TouchDown_Event ==== Done  ==================================================================================================");
		}

		/// <summary>
		/// True only when the element hit at the converted point belongs to a button whose help tip
		/// passes APP.isValid; a miss yields null through the ?. chain and so false.
		/// </summary>
		public bool isPtOverSomethingWithTT(string indent, MyPoint usePT)
		{
			bool retVal = false;
			MyPoint pt = myConvertToGlobal(indent, usePT);
			MyPoint rel_pt = null;
			MyBase topMost = FindTopMost_myBase(indent, pt, ref rel_pt, false);
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} topMostMyBase '{Dynamics.NamedPtr_rect(topMost)}'");
			MyButton button = topMost?.Get_myButton();
			if (button != null && APP.isValid(button.helpTip)) retVal = true;
			return retVal;
		}

		public MyPoint myConvertToGlobal(string indent, MyPoint pt, bool debug_this = false)
		{
			return myConvertToGlobal(indent, pt.X, pt.Y, debug_this);
		}
		/// <summary>
		/// Subtracts this view's own location, flips Y against the main window frame height less
		/// the menu bar (20, or 0 in full screen), subtracts each ancestor view stack's rect
		/// origin, then the form's origin and the bitmap control's origin plus every enclosing
		/// panel's. Example: frame height 800, this at (10, 20), input (110, 220) gives (100, 200),
		/// flipped to (100, 580); an ancestor at (0, 30) leaves (100, 550).
		/// </summary>
		public MyPoint myConvertToGlobal(string indent, int x, int y, bool debug_this = false)
		{
			MyPoint orig_pt = new MyPoint(x, y);
			if (debug_this) MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}                 x:y {x}:{y}  ");
			x -= myX;
			y -= myY;
			if (debug_this) MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}                 x:y {x}:{y}  ");

			int menuBar_h = 20;
			if (APP.InFullScreenMode) menuBar_h = 0;
			int new_x = x;
			int new_y = (int)(APP._myMainWindow.Frame.Height - y) - menuBar_h;
			MyPoint retPt = new MyPoint(new_x, new_y);
			if (debug_this) MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}                new_x:y {new_x}:{new_y}  ");

			MyBase lb = this;
			// The form and bitmap come from this view before the loop moves lb up the tree.
			MyForms.MyFormType form = lb.Get_myView_Stk()?._myForm;
			MyForms.MyControl_BitMap bitMap = lb.Get_myView_Stk()?.myControl_BitMap;
			bool first = true;
			for (; lb != null; lb = lb._myParent.Get_myView_Stk())
			{
				// The first pass is skipped because this view's own location was already taken off
				// x and y above.
				if (!first)
				{
					MyRectangle frame = new MyRectangle(lb.Get_myView_Stk().myRect, null);
					if (debug_this) MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(lb)}            frame:  x:y {frame.X}:{frame.Y}  w:h {frame.Width}:{frame.Height}");
					retPt.X -= frame.X;
					retPt.Y -= frame.Y;
					if (debug_this) MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}                pt.x:y {retPt.X}:{retPt.Y}  ");
				}
				first = false;
				if (lb._myParent == null) break;
			}
			if (form != null)
			{
				retPt.X -= form.myRect.X;
				retPt.Y -= form.myRect.Y;
				if (debug_this) MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}                pt: {retPt}   <--- added location  {form.NamedPtr}   {form.myRect}");
			}
			if (bitMap != null)
			{
				retPt.X -= bitMap.myRect.X;
				retPt.Y -= bitMap.myRect.Y;
				if (debug_this) MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}                pt: {retPt}   <--- added location  {bitMap.NamedPtr}   {bitMap.myRect}");
				for (MyForms.MyControl_Panel panel = bitMap.myPanel; panel != null; panel = panel.myPanel)
				{
					retPt.X -= panel.myRect.X;
					retPt.Y -= panel.myRect.Y;
					if (debug_this) MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}                pt: {retPt}   <--- added location  {panel.NamedPtr}   {panel.myRect}");
				}
			}
			if (debug_this) MyDebug.DPrint($"{indent}{orig_pt} -->> return pt: {retPt}");
			return retPt;
		}

		public static MyRectangle getRectFromOrigPt(string indent, MyPoint pt, out bool moving_right, out bool moving_down)
		{
			// The rectangle runs from the gesture origin, which is the virtual down point while a
			// virtual mouse is active, to pt.
			return getRectFromPts(indent, Orig_Pt, pt, out moving_right, out moving_down);
		}
		public static MyRectangle getRectFromPts(string indent, MyPoint pt1, MyPoint pt2)
		{
			return getRectFromPts(indent, pt1, pt2, out bool moving_right, out bool moving_down);
		}
		/// <summary>
		/// Both directions default to true and stay true when either point fails APP.isValid, in
		/// which case an empty rectangle is returned. Equal coordinates count as moving right or
		/// down; from (50, 50) to (30, 80) gives moving_right false and moving_down true.
		/// </summary>
		public static MyRectangle getRectFromPts(string indent, MyPoint pt1, MyPoint pt2, out bool moving_right, out bool moving_down)
		{
			moving_right = true;
			moving_down = true;
			if (APP.isValid(pt2) && APP.isValid(pt1))
			{
				moving_right = pt2.X >= pt1.X;
				moving_down = pt2.Y >= pt1.Y;
				if (APP.Debug_EqEditTouches) MyDebug.DPrint_whereFrom($"{indent} moving_right: {moving_right}      moving_down: {moving_down} ");
				return MyRectangle.getRectFor2Pts(pt2, pt1, null);
			}
			return new MyRectangle();
		}

		/// <summary>
		/// Moves the editor zoom by one increment per event whatever the pinch size, zooms the
		/// dialog around the raw point, then recalculates the graphs in the current page's list.
		/// The converted pt is only logged.
		/// </summary>
		public void Pinched_Event(string indent, MyPoint pt_raw, float scaler)
		{
			MyPoint pt = myConvertToGlobal(indent, pt_raw);
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} ============================================= Pinched_Event ==== {pt?.ToString()} ================= pt_raw: {pt_raw} ======================================================================================");
			// A factor of 1 or more steps the zoom up; a smaller factor (pinch in) steps it
			// down.
			if (scaler >= 1f)
				MyForms.Form_Editor.currentZoomIncrements++;
			else
				MyForms.Form_Editor.currentZoomIncrements--;
			MyForms.Form_Editor.zoomDiagWin(indent, this, pt_raw, MyForms.Form_Editor.currentZoom, false);
			MyPageDiag pageDiag = APP.CurrentActivePage.Get_myPageDiag();
			MyPage.reCalcGraphs(indent, pageDiag._myPageList);
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} ============================================= Pinched_Event ==== Done =======================================================================================================");
		}

		public void PanningShifted_Event(string indent, MyPoint pt_raw, long createTime)
		{
			Panning_Event(indent, pt_raw, createTime, true);
		}
		public void Panning_Event(string indent, MyPoint pt_raw, long createTime)
		{
			Panning_Event(indent, pt_raw, createTime, false);
		}
		/// <summary>
		/// createTime only changes logging, where a positive value reports the time since
		/// detection; the result of MyClk.CurrentRunTime is discarded. The converted point goes to
		/// the state machine as a Panning event and the user space is dumped afterwards.
		/// </summary>
		public void Panning_Event(string indent, MyPoint pt_raw, long createTime, bool shifted)
		{
			MyPoint pt = myConvertToGlobal(indent, pt_raw);
			long detectedAt = createTime;
			MyClk.CurrentRunTime();
			if (detectedAt > 0)
			{
				if (APP.Debug_EqEditTouches)
				{
					var sinceDetected = MyClk.calcDeltaTime_ticks(ref detectedAt, out long deltaTicks);
					MyDebug.DPrint($"{indent} ==== {sinceDetected} ===== {MyClk.calcDeltaTime_ms(createTime)} ms since detected ========================== Panning_Event ================ pt_raw: {pt_raw} ======================================================================================");
				}
			}
			else if (APP.Debug_EqEditTouches)
			{
				MyDebug.DPrint($"{indent} ============================================= Panning_Event ================================================= pt_raw: {pt_raw} ======================================================================================");
			}
			APP.DD__ProcessState(indent, APP.eDD__Event.Panning, pt, out eKeyBehavior keyBehavior, this, out MyBase processed, 0, false, shifted);
			APP.Dump_UserSpace(indent);
		}

		public void Hover_Event(string indent, MyPoint pt_raw, int delta_ms, string _this_name)
		{
			if (APP.Debug_Hover) MyDebug.DPrint($"{indent} hover-test pt_raw: {pt_raw}  ");
			MyPoint pt = myConvertToGlobal(indent, pt_raw);
			if (APP.Debug_Hover) MyDebug.DPrint($"{indent} hover-test     pt: {pt}  ");
			if (APP.Debug_Hover) MyDebug.DPrint_Output($"{indent} ========== Hover_Event ==== {pt?.ToString()} ==== {_this_name}");
			// Hover reaches the state machine only while no mouse button is down, so hovering
			// during a press is dropped; delta_ms is passed through unchanged.
			if (!MyForms.isMouseDown)
				APP.DD__ProcessState(indent, APP.eDD__Event.Hover, pt, out eKeyBehavior keyBehavior, this, out MyBase processed, delta_ms, false, false);
			if (APP.Debug_Hover) MyDebug.DPrint($"{indent} ============================================= Hover_Event ==== Done =======================================================================================================");
		}

		public void TouchUpRight_Event(string indent, MyPoint pt_raw)
		{
			MyPoint pt = myConvertToGlobal(indent, pt_raw);
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} =============================================  {pt?.ToString()} ================= pt_raw: {pt_raw} ======================================================================================");
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(this)}     {pt} ============================================================================");
			// The origin is moved to the release point before acting. When APP.isValid accepts
			// Selected_Row_List with 1, a right click copies through the editor's copy handler
			// instead of going to the state machine; the op-menu button is flashed either way.
			setOrig_Pt(indent, pt);
			setOrig_Pt_raw(indent, pt);
			APP.LB_Down_ForRepeat = null;
			if (APP.isValid(APP.Selected_Row_List, 1))
				MyForms.Form_Editor.BT_Clk__copy(indent);
			else
				APP.DD__ProcessState(indent, APP.eDD__Event.TouchUpRightClk, pt, out eKeyBehavior keyBehavior, this, out MyBase processed, 0, false, false);
			APP.setButtonForFlash(indent, MyForms.Form_Editor._myOpMenuBut?.getMyVS());
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} ============================================= TouchUpRight_Event === Done ========================================================================================================");
		}

		public void TouchCtrlUp_Event(string indent, MyPoint pt_raw)
		{
			MyPoint pt = myConvertToGlobal(indent, pt_raw);
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} =============================================  {pt?.ToString()} ================= pt_raw: {pt_raw} ======================================================================================");
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(this)}     {pt} ============================================================================");
			APP.LB_Down_ForRepeat = null;
			// Sent as TouchUp with the Ctrl argument true; the origin is updated only after the
			// state machine runs, so it still sees the press origin, unlike TouchUpRight_Event.
			APP.DD__ProcessState(indent, APP.eDD__Event.TouchUp, pt, out eKeyBehavior keyBehavior, this, out MyBase processed, 0, true, false);
			setOrig_Pt(indent, pt);
			setOrig_Pt_raw(indent, pt);
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} ============================================= TouchUpRight_Event === Done ========================================================================================================");
		}

		public void TouchUpShifted_Event(string indent, MyPoint pt_raw)
		{
			MyPoint pt = myConvertToGlobal(indent, pt_raw);
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} =============================================  {pt?.ToString()} ================= pt_raw: {pt_raw} ======================================================================================");
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(this)}     {pt} ============================================================================");
			APP.LB_Down_ForRepeat = null;
			// Same order as the Ctrl release, with the shift argument true instead.
			APP.DD__ProcessState(indent, APP.eDD__Event.TouchUp, pt, out eKeyBehavior keyBehavior, this, out MyBase processed, 0, false, true);
			setOrig_Pt(indent, pt);
			setOrig_Pt_raw(indent, pt);
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} ============================================= TouchUpRight_Event === Done ========================================================================================================");
		}

		/// <summary>
		/// Ends a plain gesture: clears the mouse-move rect, last pan element, repeat key and
		/// keyboard pinch scale, runs TouchUp through the state machine, carries out the returned
		/// behavior, resets panning and origin, and queues a refresh; releases from touch also
		/// queue the key highlight off.
		/// </summary>
		public void TouchUp_Event(string indent, MyPoint pt_raw, bool fromTouch = false)
		{
			MyPoint pt = myConvertToGlobal(indent, pt_raw);
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} {namedPtr} ============================================= TouchUp_Event ==== {pt?.ToString()} ================= pt_raw: {pt_raw} ======================================================================================");
			MyForms.getTopInstance(indent);
			APP.setRect_MouseMove(indent, null);
			LastPan_lb = null;
			APP.LB_Down_ForRepeat = null;
			eKeyBehavior keyBehavior = eKeyBehavior.DoNothing;
			APP.CurrentKeyboard?.SetPinchScaleReturn(indent, 0f);

			// The state machine gets a copy, so any change it makes to its point cannot reach pt,
			// which is stored as the origin afterwards.
			MyPoint up_pt = new MyPoint(pt);
			APP.DD__ProcessState(indent, APP.eDD__Event.TouchUp, up_pt, out eKeyBehavior processedBehavior, this, out MyBase processed, 0, false, false);
			// The first shift-touch node is forgotten unless shift mode is still on.
			if (!APP.doShift) MyBase.firstShiftTouchNode = null;

			if (Orig_LogicalViewStk != null)
			{
				MyScrollablePage page = Orig_LogicalViewStk.GetChild_myScrollablePage();
				// Clearing the page's original location lets the next scroll or drag capture a new
				// one through its APP.isValid check.
				if (page != null) page.setmyOriginalLoc(indent, null);
			}
			// The behavior returned by the state machine is carried out here.
			APP.ProcessKeyBehaviorRet(indent, processedBehavior);
			ClrActivePanning(indent);
			setOrig_Pt(indent, pt);
			setOrig_Pt_raw(indent, pt);
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} ============================================= TouchUp_Event ==== Done =======================================================================================================");

			APP.addMyToDo(indent, APP.eToDo.eRefreshMB, this);
			if (fromTouch)
				APP.addMyToDo(indent, APP.eToDo.eCurrentKeyHighlightOff, this);
		}

		/// <summary>
		/// Resizes the logical dialog owning resizeBut by the distance from Orig_Global_Pt, always
		/// applied to the rect saved in myOriginalRect on the first call, so repeated pan events do
		/// not compound. A left-edge bar shrinks width and shifts X by the same amount, keeping the
		/// right edge in place. Example: original (100, 50, 300, 200), delta (-20, 10), left bar
		/// gives (80, 50, 320, 210). Top-left is clamped to non-negative values.
		/// </summary>
		public static MyLogicalDiagWinBase doResize(string indent, MyPoint pt, MyResizeButton resizeBut, bool noRecalc = false)
		{
			MyPoint delta = pt - Orig_Global_Pt;
			MyLogicalDiagWinBase logDiagWin = resizeBut?.Get_myLogDiagWin();
			if (logDiagWin != null)
			{
				if (!APP.isValid(logDiagWin.myOriginalRect)) logDiagWin.setmyOriginalRect(indent, logDiagWin.myRect_RO);
				MyRectangle rect = new MyRectangle(logDiagWin.myOriginalRect, null);
				if (resizeBut.Get_myResizeBar().isLeftResize(resizeBut))
				{
					rect.Width -= delta.X;
					rect.X += delta.X;
				}
				else
				{
					rect.Width += delta.X;
				}
				rect.Height += delta.Y;
				MyPoint topLeft = rect.TopLeft;
				if (topLeft.X < 0) topLeft.X = 0;
				if (topLeft.Y < 0) topLeft.Y = 0;
				resizeBut?.Get_myLogDiagWin()?.myMove(indent, topLeft, rect.ToSize(), noRecalc, false, false);
				MyDebug.DoAssert(Orig_ViewStk == null, "here------------");
				// Only Orig_Pt moves here; Orig_Global_Pt keeps the press point, which is why the
				// delta above stays measured from the press.
				setOrig_Pt(indent, pt);
				setOrig_Pt_raw(indent, pt);
			}
			else if (APP.Debug_EqEditTouches)
			{
				MyDebug.DPrint($"{indent}Resizing:     PAGE IS NULL, CAN'T HAPPEN ");
			}
			return logDiagWin;
		}

		/// <summary>
		/// Unlike doResize, the delta is taken from Orig_Pt and Orig_Pt is moved to pt afterwards,
		/// so each call adds only the movement since the previous call. Example: Orig_Pt Y 100 and
		/// pt Y 130 grow the height by 30, and the next call measures from 130. Layout and redraw
		/// happen only when fromTouchUp.
		/// </summary>
		public static void doDrawingResize(string indent, MyPoint pt, MyDrawing drawing, bool fromTouchUp = true)
		{
			if (drawing == null)
			{
				if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}Drawing is null, do nothing");
				return;
			}
			MyPoint panned_pt = pt;
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}DrawingResize:                Orig_Pt: {Orig_Pt}        {Dynamics.NamedPtr(drawing)}");
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}DrawingResize:              panned pt: {panned_pt}        {Dynamics.NamedPtr(drawing)}");
			MyPoint delta = panned_pt - Orig_Pt;
			drawing.myRect.Height += delta.Y;
			drawing.Set_fixed_Height(indent, 0);
			if (fromTouchUp)
			{
				drawing.Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
				if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}DrawingResize:      delta {delta}         {Dynamics.NamedPtr_rect(drawing)}");
				APP.addToDo_RedrawRow(indent, drawing);
			}
			setOrig_Pt(indent, pt);
			setOrig_Pt_raw(indent, pt);
		}

		/// <summary>
		/// Grows the drawing to its tallest shape plus a margin of twice getGridsPerHash times
		/// grid_Spacing, saving the old height in prev_h only when it grows. Example: shapes reach
		/// 400, 4 grids per hash, spacing 10, so 480 is needed; a 300-high drawing becomes 480 with
		/// prev_h 300. The redraw is queued even without growth.
		/// </summary>
		public static void doDrawingAutoResize_push(string indent, MyDrawing drawing)
		{
			if (drawing != null)
			{
				int cur_h = drawing.myH;
				int needed_h = drawing.getShapes_max_H(indent) + 2 * MyDrawing.getGridsPerHash * drawing.grid_Spacing;
				if (cur_h < needed_h)
				{
					drawing.prev_h = cur_h;
					drawing.myRect.Height = needed_h;
					drawing.Set_fixed_Height(indent, 0);
					drawing.Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
				}
				APP.addToDo_RedrawRow(indent, drawing);
			}
		}

		/// <summary>
		/// Restores prev_h only when positive, then zeroes it, so a pop without a matching growth,
		/// or a second pop, just queues a redraw.
		/// </summary>
		public static void doDrawingAutoResize_pop(string indent, MyDrawing drawing)
		{
			if (drawing != null)
			{
				int prev_h = drawing.prev_h;
				if (prev_h > 0)
				{
					drawing.myRect.Height = prev_h;
					drawing.Set_fixed_Height(indent, 0);
					drawing.Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
				}
				APP.addToDo_RedrawRow(indent, drawing);
				drawing.prev_h = 0;
			}
		}

		/// <summary>
		/// Selects the drawing, loads all its shapes and feeds HandleShapeMove a pan point of (0,
		/// -min_loc_y) from a zeroed origin, then sets the height to the shapes' maximum extent.
		/// Example: topmost shape Y 70 and spacing 10 give min_loc_y 50 and a move point of (0,
		/// -50). With larger_only the height can only grow.
		/// </summary>
		public static void doDrawingAutoResize(string indent, MyDrawing drawing, bool larger_only = false)
		{
			bool debug_this = false;
			if (drawing == null)
			{
				if (debug_this) MyDebug.DPrint($"{indent}Drawing is null, do nothing");
				return;
			}
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}doDrawingAutoResize:   {Dynamics.NamedPtr(drawing)}");
			APP.setSelected_Drawing(indent, drawing, false);

			int min_loc_y = drawing.getShapes_min_Y(indent);
			min_loc_y -= drawing.grid_Spacing * 2;
			// Shape cursor drawing stays suppressed from here until the selection is cleared near
			// the end.
			APP.skipShapeCursorDrawing = true;
			drawing.getShapes_all(indent);
			if (debug_this) MyDebug.DPrint($"{indent}_min_loc_y:   {min_loc_y}");

			APP.setLastPanTouch_Pt(indent, new MyPoint(0, -min_loc_y));
			setOrig_Pt(indent, new MyPoint());
			setOrig_Pt_raw(indent, new MyPoint());
			if (APP.isValid(drawing.Selected_Shapes, 1))
			{
				MyPoint move_pt = new MyPoint(APP.LastPanTouch_Pt);
				MyDrawnShape.HandleShapeMove(indent, move_pt, drawing, debug_this, null, false);
			}
			int max_h = drawing.getShapes_max_H(indent);
			if (larger_only)
			{
				if (drawing.myRect.H < max_h)
				{
					drawing.myRect.Height = max_h;
					drawing.Set_fixed_Height(indent, 0);
				}
			}
			else
			{
				drawing.myRect.Height = max_h;
				drawing.Set_fixed_Height(indent, 0);
			}
			drawing.Sel_DrawnShapes__Clr(indent);
			APP.skipShapeCursorDrawing = false;
			drawing.Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
			APP.addToDo_RedrawRow(indent, drawing);
		}

		/// <summary>
		/// Acts only on drawings at least 1000 high, setting their height to the shapes' maximum
		/// extent; smaller drawings are left unchanged.
		/// </summary>
		public static void doDrawingMax_H_Resize(string indent, MyDrawing drawing)
		{
			bool debug_this = false;
			if (drawing == null)
			{
				if (debug_this) MyDebug.DPrint($"{indent}Drawing is null, do nothing");
				return;
			}
			if (drawing.myRect.Height < 1000)
			{
				if (debug_this) MyDebug.DPrint($"{indent}Dawing is not too big, do nothing");
				return;
			}
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}doDrawingAutoResize:   {Dynamics.NamedPtr(drawing)}");
			int max_h = drawing.getShapes_max_H(indent);
			drawing.myRect.Height = max_h;
			drawing.Set_fixed_Height(indent, 0);
			APP.skipShapeCursorDrawing = false;
			drawing.Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
			APP.addToDo_RedrawRow(indent, drawing);
		}

		/// <summary>
		/// Places the logical dialog at myOriginalLoc plus the distance from Orig_Global_Pt, saving
		/// that location on the first call, so each call positions from the press rather than
		/// stepping. Example: original (200, 100), press (50, 50), now (80, 40) gives (230, 90).
		/// </summary>
		public static void doDragPage(string indent, MyPoint pt, MyLogicalDiagBase logical_ViewStk)
		{
			MyPoint panned_pt = pt;
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} {Dynamics.NamedPtr(logical_ViewStk)}  Grab Bar:           physical pt: {pt}");
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} {Dynamics.NamedPtr(logical_ViewStk)}  Grab Bar:             panned pt: {panned_pt}");
			MyPoint delta = panned_pt - Orig_Global_Pt;
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} {Dynamics.NamedPtr(logical_ViewStk)}  Grab Bar:       originalTopLeft: {logical_ViewStk.myOriginalLoc?.ToString()}");
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} {Dynamics.NamedPtr(logical_ViewStk)}  Grab Bar:              delta pt: {delta}");
			if (!APP.isValid(logical_ViewStk.myOriginalLoc)) logical_ViewStk.setmyOriginalLoc(indent, logical_ViewStk.myLoc_Copy);
			MyPoint newTopLeft = logical_ViewStk.myOriginalLoc + delta;
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} {Dynamics.NamedPtr(logical_ViewStk)}  Grab Bar:           new topLeft: {newTopLeft}");
			if (logical_ViewStk != null)
				APP.Page_MyMove(indent, logical_ViewStk, newTopLeft, null, false, false);
		}

		/// <summary>
		/// Works only while a drawing is selected. The cell's saved location plus the drag delta is
		/// turned into grid coordinates by the selected drawing and the cell is set to that grid
		/// cell rather than to the exact pixel, followed by layout and redraw.
		/// </summary>
		public static void doMoveCell(string indent, MyPoint pt, MyCell cellToMove)
		{
			if (APP.Selected_Drawing != null)
			{
				MyPoint panned_pt = pt;
				MyPoint delta = panned_pt - Orig_Global_Pt;
				if (!APP.isValid(cellToMove.myOriginalLoc)) cellToMove.setmyOriginalLoc(indent, cellToMove.myLoc_Copy);
				MyPoint newTopLeft = cellToMove.myOriginalLoc + delta;
				if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} {Dynamics.NamedPtr(cellToMove)}  Cell:           physical pt: {pt}");
				if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} {Dynamics.NamedPtr(cellToMove)}  Cell:             panned pt: {panned_pt}");
				if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} {Dynamics.NamedPtr(cellToMove)}  Cell:          Orig_TopLeft: {Orig_TopLeft}");
				if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} {Dynamics.NamedPtr(cellToMove)}  Cell:              delta pt: {delta}");
				if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} {Dynamics.NamedPtr(cellToMove)}  Cell:           new topLeft: {newTopLeft}");

				if (!APP.isValid(cellToMove.myOriginalLoc)) cellToMove.setmyOriginalLoc(indent, cellToMove.myLoc_Copy);
				MyPoint cell_pt = cellToMove.myOriginalLoc + delta;
				APP.Selected_Drawing.getGridFromPt(cell_pt, out int grid_x, out int grid_y);
				cellToMove.setGrid_X(grid_x);
				cellToMove.setGrid_Y(grid_y);
				APP.Selected_Drawing.Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
				APP.addToDo_RedrawRow(indent, APP.Selected_Drawing);
			}
		}

		/// <summary>
		/// Lower bound for a page's Y offset: the page may scroll up until 100 pixels of its first
		/// child remain. Example: a first child 900 high gives a bound of -800, so -1000 becomes
		/// -800.
		/// </summary>
		public static int limitScrollUp(int new_y, MyScrollablePage page)
		{
			return Math.Max(new_y, -(page.ChildFirst().myH - 100));
		}

		/// <summary>
		/// Offsets the scroll page from its saved original location by the distance from
		/// Orig_Global_Pt; unless panning, only one axis is kept. X is capped at 0, and Y at 0 and
		/// the limitScrollUp bound. Returns the delta used, or zero when there is no dialog or
		/// page.
		/// </summary>
		public static MyPoint doScrollPage(string indent, MyPoint pt, MyLogicalDiagBase logical_ViewStk, bool isVert, bool isPan)
		{
			MyPoint delta = new MyPoint();
			if (logical_ViewStk != null)
			{
				MyScrollablePage page = logical_ViewStk.GetChild_myScrollablePage();
				if (page != null)
				{
					delta = pt - Orig_Global_Pt;
					if (!isPan)
					{
						if (isVert) delta = new MyPoint(0, delta.Y);
						else delta = new MyPoint(delta.X, 0);
					}
					// Captured the first time only; TouchDown_Event also stores it when a logical
					// dialog is pressed and TouchUp_Event clears it.
					if (!APP.isValid(page.myOriginalLoc)) page.setmyOriginalLoc(indent, page.myLoc_Copy);
					page.myLoc_X = Math.Min(0, page.myOriginalLoc.X + delta.X);
					int new_y = Math.Min(0, page.myOriginalLoc.Y + delta.Y);
					page.myLoc_Y = limitScrollUp(new_y, page);
					APP.RefreshMe(indent, page, false);
				}
			}
			return delta;
		}
		public static void doScrollPage_pan(string indent, MyPoint pt, MyLogicalDiagBase logical_ViewStk)
		{
			doScrollPage(indent, pt, logical_ViewStk, false, true);
		}
		public static MyPoint doScrollPage_horz(string indent, MyPoint pt, MyLogicalDiagBase logical_ViewStk)
		{
			// The other coordinate of pt is zeroed before the delta is taken; the one-axis rule
			// then drops that axis from the result.
			return doScrollPage(indent, new MyPoint(pt.X, 0), logical_ViewStk, false, false);
		}
		public static MyPoint doScrollPage_vert(string indent, MyPoint pt, MyLogicalDiagBase logical_ViewStk)
		{
			return doScrollPage(indent, new MyPoint(0, pt.Y), logical_ViewStk, true, false);
		}
		public static MyPoint doScrollPage_horz(string indent, int delta_X, MyLogicalDiagBase logical_ViewStk)
		{
			return doScrollPage(indent, delta_X, 0, logical_ViewStk, false, true);
		}
		public static MyPoint doScrollPage_vert(string indent, int delta_Y, MyLogicalDiagBase logical_ViewStk)
		{
			return doScrollPage(indent, 0, delta_Y, logical_ViewStk, true, false);
		}
		/// <summary>
		/// Scrolls by fixed amounts from the page's current location, not from a saved origin.
		/// Horizontal moves touch only X; vertical ones may first run a local autosave, then apply
		/// the 0 cap and limitScrollUp. Example: Y at -300, delta -50, first child 400 high gives
		/// -350, bounded to -300.
		/// </summary>
		private static MyPoint doScrollPage(string indent, int delta_X, int delta_Y, MyLogicalDiagBase logical_ViewStk, bool isVert, bool isCheckNeedAutoSave)
		{
			MyPoint delta = new MyPoint(delta_X, delta_Y);
			if (logical_ViewStk != null)
			{
				MyScrollablePage page = logical_ViewStk.GetChild_myScrollablePage();
				if (page != null)
				{
					if (!isVert)
					{
						page.myLoc_X = Math.Min(0, page.myLoc_X + delta_X);
					}
					else
					{
						if (isCheckNeedAutoSave) APP.DoAutoSave_Local(indent, null);
						int new_y = Math.Min(0, page.myLoc_Y + delta_Y);
						page.myLoc_Y = limitScrollUp(new_y, page);
					}
					APP.RefreshMe(indent, page, false);
				}
			}
			return delta;
		}

		/// <summary>
		/// Scrolls vertically (capped at 0, without limitScrollUp) and rebuilds the row selection.
		/// Scrolling up selects from the first visible row through start_or_end_row; scrolling down
		/// selects from start_or_end_row through the last visible row. If the closing row never
		/// appears the range runs to the end of the list.
		/// </summary>
		public static MyPoint doScrollPage_SelectRect(string indent, int delta_Y, MyBase start_or_end_row, MyLogicalDiagBase logical_ViewStk, bool doing_up)
		{
			MyPoint delta = new MyPoint(0, delta_Y);
			if (logical_ViewStk != null)
			{
				MyScrollablePage scrollPage = logical_ViewStk.GetChild_myScrollablePage();
				if (scrollPage != null)
				{
					scrollPage.myLoc_Y = Math.Min(0, scrollPage.myLoc_Y + delta_Y);
					MyDebug.DPrint($"{indent} {Dynamics.NamedPtr(scrollPage)}  Scrolling:              new page loc: {scrollPage.myLoc_Copy}       delta_X:Y  {0}:{delta_Y}");
					MyDebug.DPrint($"{indent} start_or_end_row: '{start_or_end_row?.namedPtr}'");
					MyPage page = scrollPage.GetChild_myPage();
					if (page != null)
					{
						bool inRange = false;
						// The selection is rebuilt from scratch on each call rather than extended.
						APP.Selected_Row_List__Clr(indent);
						if (doing_up)
						{
							MyBase firstVisible = page.getFirstVisibleRow(indent, out MyLinkedList<MyBase> rows);
							APP.DumpList(indent, rows);
							foreach (MyBase row in rows)
							{
								if (row == firstVisible) inRange = true;
								if (inRange) APP.Selected_Row_List__Add(indent, row);
								if (row == start_or_end_row) break;
							}
						}
						else
						{
							MyBase lastVisible = page.getLastVisibleRow(indent, out MyLinkedList<MyBase> rows);
							foreach (MyBase row in rows)
							{
								if (row == start_or_end_row) inRange = true;
								if (inRange) APP.Selected_Row_List__Add(indent, row);
								if (row == lastVisible) break;
							}
						}
						MyDebug.DPrint($"{indent} {Dynamics.NamedPtr(scrollPage)}  Scrolling:              new page loc: {scrollPage.myLoc_Copy}       delta_X:Y  {0}:{delta_Y}");
					}
					APP.RefreshMe(indent, scrollPage, false);
				}
			}
			return delta;
		}

		/// <summary>
		/// Toggles one element only while its page already has selections; null elements, note
		/// fields, elements without a page and pages without selections return false. A node has
		/// the page's ForceClrIsSelected_recur called with its row, is toggled, and on becoming
		/// selected asks its parent stack to check for a whole function. A cell is cleared when
		/// checkSelections returns 0.
		/// </summary>
		public static bool handleToggleSelection(string indent, MyBase lb, bool debug_this = true)
		{
			debug_this = true;
			bool retVal = false;
			if (lb == null)
			{
				if (debug_this) MyDebug.DPrint($"{indent} lb is null");
				return retVal;
			}
			if (lb.Get_NoteField() != null)
			{
				if (debug_this) MyDebug.DPrint($"{indent} node is in RowNote");
				return retVal;
			}
			if (debug_this) MyDebug.DPrint($"{indent}{lb.namedPtr} ");

			lb.Get_Parents(indent, out MyPage page, out MySection section, out MyEqRow eqRow);
			if (page != null)
			{
				MyLinkedList<MyLinkedList<MyBase>> selections = new MyLinkedList<MyLinkedList<MyBase>>("");
				MyLinkedList<MyBase> selection = null;
				page.getSelections(indent, selections, ref selection, true, false);
				if (APP.isValid(selections))
				{
					if (eqRow != null) page.ForceClrIsSelected_recur(indent, eqRow);
					if (lb is MyNode)
					{
						if (debug_this) MyDebug.DPrint($"{indent} doing selections on page, check unselected nodes in {lb.namedPtr}");
						bool wasSelected = lb.isSelected;
						lb.toggleIsSelected();
						if (lb.isSelected && !wasSelected)
							(lb._myParent as MyStack).checkIfWholeFunc_Selected(indent);
						retVal = true;
					}
					else if (lb is MyCell cell)
					{
						if (debug_this) MyDebug.DPrint($"{indent} doing selections on page, check unselected nodes in {cell.namedPtr}");
						int selected_cnt = 0;
						int unselected_cnt = 0;
						cell.DumpAll(indent, 0, true);
						// checkSelections also fills the two counters, but only its return value
						// decides here.
						int cnt = cell.checkSelections(indent, ref selected_cnt, ref unselected_cnt);
						if (cnt == 0)
						{
							if (debug_this) MyDebug.DPrint($"{indent} {cnt} unselect nodes in {cell.namedPtr}");
							cell.ForceClrIsSelected_recur(indent, null);
						}
						retVal = true;
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Returns false at once without a rectangle or logical dialog. In a drawing, bracket,
		/// line, ellipse, rectangle and note-leader modes are refused with a message and an escape;
		/// otherwise the rectangle selects drawing nodes while panning is active. Outside drawings,
		/// the rectangle selects nodes when panning is active or the release came from touch. True
		/// is returned only where no rectangle selection was made.
		/// </summary>
		public static bool handleSelection(string indent, MyBase lb, MyPage page, MyEqRow eqRow, MyEqRowCmt eqRowCmt, MyComment eqCmt, MyCell Cell, MyLogicalDiagBase logical_ViewStk, MyRectangle _Rect_MouseMove, bool fromTouch, bool shifted, bool fromPanning, bool debug_this)
		{
			if (debug_this) MyDebug.DPrint_whereFrom($"{indent} {lb?.namedPtr}");
			bool retVal = false;
			if (_Rect_MouseMove == null)
			{
				if (debug_this && APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} lb is null");
				return retVal;
			}
			if (logical_ViewStk == null)
			{
				if (debug_this && APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} logical_ViewStk is null");
				return retVal;
			}
			if (debug_this && APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} {Dynamics.NamedPtr(logical_ViewStk)} shifted: {shifted}    _Rect_MouseMove: {_Rect_MouseMove}");
			if (debug_this && APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} have LastPan_lb {Dynamics.NamedPtr(LastPan_lb)}");

			if (lb != null && lb.Get_myDrawing() != null)
			{
				if (APP.doBrackTop || APP.doBrackBot || APP.doLineBot || APP.doEllipse || APP.doRectangle || APP.doNoteLeader)
				{
					APP.SendMsgBox_OK(indent, "Only line Note Shapes work in a Drawing", "Please use a Drawing Rectangle or Ellipse", "and connect it to a line to an equation");
					APP.addMyToDo(indent, APP.eToDo.eButton_Escape);
					return false;
				}
				// keepSelected is the first non-null of row, row comment and comment, and is
				// handed to ForceClrIsSelected_recur along with the clear.
				object keepSelected = null;
				if (eqRow != null) keepSelected = eqRow;
				else if (eqRowCmt != null) keepSelected = eqRowCmt;
				else if (eqCmt != null) keepSelected = eqCmt;
				page?.ForceClrIsSelected_recur(indent, keepSelected);
				APP.setSelected_Drawing(indent, lb.Get_myDrawing(), false);

				if (!ActivePanningDone)
				{
					if (ActivePanning)
					{
						if (debug_this && APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent}ActivePanning: call SelectNodesIn_Drawing {Dynamics.NamedPtr(LastPan_lb)}");
						APP.TurnCurrentCursorOff(indent);
						lb.Get_myDrawing().SelectNodesIn_Drawing(indent, _Rect_MouseMove);
					}
					else
					{
						if (debug_this && APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} have drawing: not ActivePanning");
						retVal = true;
					}
				}
				else if (debug_this && APP.Debug_EqEditTouches)
				{
					MyDebug.DPrint($"{indent} have drawing: ActivePanningDone");
				}
			}
			else if (!ActivePanningDone || fromTouch)
			{
				// A touch release forces the rectangle selection even when panning is done or
				// inactive, and then keeps nothing from the earlier selection.
				if (ActivePanning || fromTouch)
				{
					if (debug_this && APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} selecting nodes in the rect: {_Rect_MouseMove}");
					object keepSelected = null;
					if (eqRow != null) keepSelected = eqRow;
					else if (eqRowCmt != null) keepSelected = eqRowCmt;
					else if (eqCmt != null) keepSelected = eqCmt;
					if (fromTouch) keepSelected = null;
					page?.ForceClrIsSelected_recur(indent, keepSelected);
					APP.TurnCurrentCursorOff(indent);
					logical_ViewStk.SelectNodesInRect(indent, _Rect_MouseMove, null, eCursorLoc.none, null, shifted, fromPanning, APP.Debug_EqEditTouches);
					if (APP.DD__haveSelections(indent, out MyLinkedList<MyLinkedList<MyBase>> selections, page))
						APP.DumpLists(indent + "New-Selections: ", selections);
				}
				else
				{
					retVal = true;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Clears selected shapes on the topmost page, then passes the double click to the grab bar
		/// and to the resize bar owning the hit element; both run if it belongs to both, and
		/// nothing happens when neither.
		/// </summary>
		public void DblClk_Event(string indent, MyPoint pt_raw)
		{
			APP.getTopmostMyPage()?.Clr_Selected_Shapes(indent);
			MyPoint pt = myConvertToGlobal(indent, pt_raw);
			if (APP.Debug_EqEditTouches) MyDebug.DPrint($"{indent} ============================================= DblClk_Event ==== {pt?.ToString()} ================= pt_raw: {pt_raw} ======================================================================================");

			bool debug_this = false;
			MyPoint rel_pt = new MyPoint();
			MyBase topMost = FindTopMost_myBase(indent, pt, ref rel_pt, out ShapeCursor touched, false, debug_this);

			MyGrabBar grabBar = topMost?.Get_myGrabBar();
			if (grabBar != null)
			{
				MyDebug.DPrint($"{indent}{topMost?.namedPtr} in grabbar {grabBar?.namedPtr} ");
				grabBar.DblClk_handler(null);
			}
			MyResizeBar resizeBar = topMost?.Get_myResizeBar();
			if (resizeBar != null)
			{
				MyDebug.DPrint($"{indent}{topMost?.namedPtr} in resizebar {resizeBar?.namedPtr} ");
				resizeBar.DblClk_handler(null);
			}
		}

		/// <summary>
		/// Queues at most one pending refresh per form: if any queued task already names this
		/// view's form it returns, so this request's redrawMB and cursorBlink are dropped. A view
		/// without a form queues nothing. Each added task also posts a task item to
		/// MyToDoSemaphore.
		/// </summary>
		public void DoSyncRefreshAdd(string indent, MyBase redrawMB, bool cursorBlink = false)
		{
			if (_myForm != null)
			{
				MyRefreshTask[] pending = RefreshList.ToArray();
				if (APP.isValid(pending))
				{
					foreach (MyRefreshTask task in pending)
						if (task.theForm == _myForm) return;
				}
				MyRefreshTask newTask = new MyRefreshTask(_myForm, redrawMB, cursorBlink);
				if (APP.Debug_Refresh) MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr(_myForm)}      {newTask.namedPtr}      RefreshList.Count: {RefreshList.Count}");
				RefreshList.Enqueue(newTask);
				MyToDoSemaphore.addItem(indent, MyToDoSemaphore.eWhatAction.task);
			}
		}

		/// <summary>
		/// Handles one queued task per call, oldest first. Editor forms receive the cursorBlink
		/// flag; other forms refresh without it, and redrawMB is not read here.
		/// </summary>
		public static void DoSyncronousRefresh(string indent)
		{
			if (RefreshList.Count != 0)
			{
				MyRefreshTask task = RefreshList.Dequeue();
				MyForms.MyFormType form = task.theForm;
				bool cursorBlink = task.cursorBlink;
				if (APP.Debug_Refresh)
				{
					if (RefreshList.Count > 0)
						MyDebug.DPrint($"{indent}{form.NamedPtr}      {task.namedPtr}      RefreshList.Count: {RefreshList.Count}");
					else
						MyDebug.DPrint($"{indent}{form.NamedPtr}      {task.namedPtr}");
				}
				if (form is MyForms.Form_Editor editor)
				{
					editor.refreshMe(indent, cursorBlink);
					return;
				}
				form.refreshMe(indent);
			}
		}

		public bool test = false;

		private int ___myScrollBy = 0;

		public int myScrollBy => ___myScrollBy;
		/// <summary>
		/// Scroll offsets are zero or negative: positive values become 0, and a nonzero
		/// topOfLastRow caps the magnitude. Example: -500 with topOfLastRow 320 becomes -320; 40
		/// becomes 0; topOfLastRow 0 leaves no cap.
		/// </summary>
		public void setScrollBy(string indent, int value, int topOfLastRow = 0 )
		{
			if (value > 0) value = 0;
			if (topOfLastRow != 0 && -value > topOfLastRow)
				value = -topOfLastRow;
			___myScrollBy = value;
			if (value != 0)
				MyDebug.DPrint_whereFrom($"{indent}{namedPtr}         scrollBy: {value}        myH: {myH}");
		}
		private int ___lastScrollBy = 0;
		public int lastScrollBy => ___lastScrollBy;
		public void setLastScrollBy(string indent, int value)
		{
			___lastScrollBy = value;
		}

		//===========================================================

		public MyForms.MyFormType _myForm;
		public MyForms.MyControl_BitMap myControl_BitMap = null;
		public MyForms.MyControl_Button getMyControlButton()
		{
			if (myControl_BitMap != null) return myControl_BitMap.myButton;
			return null;
		}
		public bool buttonDisabled = false;
		public bool drawOnTop = false;
		public bool dontDrawMe = false;
		/// <summary>
		/// Forms buttons are views whose bitmap control reports isFormsButton; most MyStackView_*
		/// entry points return early for them.
		/// </summary>
		public bool isFormsButton => myControl_BitMap != null && myControl_BitMap.isFormsButton;
		public bool macCellAdjusted = false;
		public bool isClearBackground;

		private float ___myViewScaleFactor = 1f;
		public int NextShape_Num = 1;

		/// <summary>
		/// Appends a fixed suffix to the name, sets the myView_Stk class bit in myType, and turns
		/// drawOnTop on.
		/// </summary>
		public MyView_Stk(string indent, string name, MyRectangle rect, bool read_only, eStkDir dir = eStkDir.Horz_LeftRight, eHorzAlign horz = eHorzAlign.Center, eVertAlign vert = eVertAlign.Center)
			: base(indent, name + "__--VS--__", rect, read_only, dir, horz, vert)
		{
			myType.SetBit(bClassType.myView_Stk);
			drawOnTop = true;
		}

		public float myViewScaleFactor
		{
			get => ___myViewScaleFactor;
			set => ___myViewScaleFactor = value;
		}

		/// <summary>
		/// Scans a snapshot array of the direct children and keeps only those that are MyPage, in
		/// the order the iterator yields them; an empty list comes back when none match.
		/// getPageDiags does the same for MyPageDiag.
		/// </summary>
		public MyLinkedList<MyPage> getPages(string indent)
		{
			MyLinkedList<MyPage> pages = new MyLinkedList<MyPage>("");
			MyForEach<MyBase> iter = new MyForEach<MyBase>(ChildListToArray(), false, -1);
			while (iter.inRange)
			{
				if (iter.current is MyPage page) pages.Add(page);
				iter.next();
			}
			return pages;
		}

		public MyLinkedList<MyPageDiag> getPageDiags(string indent)
		{
			MyLinkedList<MyPageDiag> pageDiags = new MyLinkedList<MyPageDiag>("");
			MyForEach<MyBase> iter = new MyForEach<MyBase>(ChildListToArray(), false, -1);
			while (iter.inRange)
			{
				if (iter.current is MyPageDiag pageDiag) pageDiags.Add(pageDiag);
				iter.next();
			}
			return pageDiags;
		}

		public void addLogicalDiag(string indent, MyLogicalDiagBase diag, MyPoint topLeft_pt = null, eHorzAlign horz = eHorzAlign.Center, eVertAlign vert = eVertAlign.Bottom, bool debug_this = false)
		{
			// The dialog is added as a child before being placed, so it already belongs to this
			// view when locateLogicalDiag initializes and positions it.
			myAddChild(indent, diag, false, -1, false);
			locateLogicalDiag(indent, diag, topLeft_pt, horz, vert, debug_this);
		}

		/// <summary>
		/// Runs Init_Dialog, laying out and queuing a refresh only when it returns true. With no
		/// point given, the dialog is placed inside this view by alignment: Center halves the
		/// leftover space, Bottom leaves a 50-pixel gap and clamps at 0. Example: view 800x600,
		/// dialog 200x100, Center and Bottom give (300, 450).
		/// </summary>
		public void locateLogicalDiag(string indent, MyLogicalDiagBase diag, MyPoint topLeft_pt = null, eHorzAlign horz = eHorzAlign.Center, eVertAlign vert = eVertAlign.Bottom, bool debug_this = false)
		{
			if (diag == null) return;
			MyDebug.DPrint($"{indent} diag: {diag.namedPtr}     {topLeft_pt?.ToString()}");
			if (diag.Init_Dialog(indent))
			{
				diag.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
				DoSyncRefreshAdd(indent, null, false);
			}
			if (topLeft_pt == null)
			{
				MyDebug.DPrint($"{indent} diag: {diag.mySize_RO}         win: {mySize_RO}");
				int win_width = myWidth;
				int win_height = myHeight;
				MyDebug.DPrint($"{indent} {diag.mySize_RO}        x:y {win_width}:{win_height}");
				topLeft_pt = new MyPoint();
				switch (horz)
				{
					case eHorzAlign.Left:
						topLeft_pt.X = 0;
						break;
					case eHorzAlign.Right:
						// Right puts the dialog's right edge at the view width.
						topLeft_pt.X = win_width - diag.mySize_RO.Width;
						break;
					case eHorzAlign.Center:
						topLeft_pt.X = (win_width - diag.mySize_RO.Width) / 2;
						MyDebug.DPrint($"{indent} set topLeft_pt.X:  {topLeft_pt.X}");
						break;
				}
				switch (vert)
				{
					case eVertAlign.Bottom:
						MyDebug.DPrint($"{indent} win_height {win_height}     diag.myHeight  {diag.myHeight}");
						topLeft_pt.Y = win_height - diag.myHeight;
						topLeft_pt.Y -= 50;
						if (topLeft_pt.Y < 0) topLeft_pt.Y = 0;
						MyDebug.DPrint($"{indent} set topLeft_pt.Y:  {topLeft_pt.Y}");
						break;
					case eVertAlign.Top:
						topLeft_pt.Y = 0;
						break;
					case eVertAlign.Center:
						MyDebug.DPrint($"{indent} win_height {win_height}     diag.myHeight  {diag.myHeight}");
						topLeft_pt.Y = (win_height - diag.myHeight) / 2;
						MyDebug.DPrint($"{indent} set topLeft_pt.Y:  {topLeft_pt.Y}");
						break;
				}
			}
			// A copy is passed, so the caller's point is not shared with the dialog.
			diag.setMyLoc(indent, new MyPoint(topLeft_pt));
		}

		/// <summary>
		/// Computes a stack's size by moving it into a throwaway view stack, laying that out, then
		/// taking it back out. With a parent it is reinserted at its old index; without one it
		/// stays parentless. The location saved first is restored last, undoing any position the
		/// temporary layout assigned.
		/// </summary>
		public static void calcSizeLoc_withTempVS(string indent, MyBase stk)
		{
			MyPoint loc = stk.myLoc_Copy;
			MyStack parent = (MyStack)stk._myParent;
			if (parent != null)
			{
				MyView_Stk tempVS = new MyView_Stk(indent, "", null, false);
				// RemoveMe returns the index the stack held, used below to reinsert it in the same
				// place.
				int idx = stk.RemoveMe(indent, false);
				tempVS.myAddChild(indent, stk, false, -1, false);
				tempVS.CalcSizeLayout_NoThreadChk(indent, eDebug.Turn_Off, false);
				stk.RemoveMe(indent, false);
				parent.myAddChild(indent, stk, true, idx, false);
			}
			else
			{
				MyView_Stk tempVS = new MyView_Stk(indent, "", null, false);
				tempVS.myAddChild(indent, stk, false, -1, false);
				tempVS.CalcSizeLayout_NoThreadChk(indent, eDebug.Turn_Off, false);
				stk.RemoveMe(indent, false);
			}
			stk.setMyLoc(indent, loc);
		}

		private MyView_Stk ___viewStk_ImOn;
		public MyView_Stk viewStk_ImOn
		{
			get => ___viewStk_ImOn;
			set => ___viewStk_ImOn = value;
		}
		public MyPoint _myPhys_TopRight => myLoc_Copy + new MyPoint(myWidth, 0);
		public MyPoint _myPhys_BottomRight => myLoc_Copy + new MyPoint(myWidth, myHeight);

		// C A L L S

		bool _isDoingMinimums = false;
		public void SetDoingCalcs()
		{
			// SetDoingCalcs and ClrDoingCalcs must alternate; each asserts the flag is in the
			// opposite state, so nested or unmatched calls trip an assertion.
			MyDebug.DoAssert(!_isDoingMinimums, "NEVER allow nesting of these calls");
			_isDoingMinimums = true;
		}
		public void ClrDoingCalcs()
		{
			MyDebug.DoAssert(_isDoingMinimums, "NEVER allow nesting of these calls");
			_isDoingMinimums = false;
		}
		/// <summary>
		/// Returns a fresh default point; the caller-info arguments are filled in automatically
		/// from the call site and are not read.
		/// </summary>
		public MyPoint Dump_Location(string indent, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
			MyPoint myConvertedTouchPosition = new MyPoint();
			return myConvertedTouchPosition;
		}

		public void Dump_VS(string indent)
		{
			string s = Dynamics.NamedPtr(this);
			MyPoint myConvertedTouchPosition = Dump_Location(indent);
			MyDebug.DPrint($"{indent}{s}: =============================================");
		}
		/// <summary>
		/// Shared by every view stack: DoSyncRefreshAdd enqueues and DoSyncronousRefresh removes
		/// one task per call.
		/// </summary>
		public static MyQueue<MyRefreshTask> RefreshList = new MyQueue<MyRefreshTask>();
		/// <summary>
		/// Each task takes a serial ID from the static counter, shown in the namedPtr label through
		/// AddLeading_Hex.
		/// </summary>
		public class MyRefreshTask
		{
			public static int _instance = 0;
			public MyForms.MyFormType theForm;
			public MyBase redrawMB;
			public bool cursorBlink;
			public int theID;

			public MyRefreshTask( MyForms.MyFormType _theForm, MyBase _redrawMB, bool _cursorBlink = false)
			{
				theForm = _theForm;
				redrawMB = _redrawMB;
				cursorBlink = _cursorBlink;
				theID = _instance++;
			}

			public string namedPtr
			{
				get
				{
					return "RefTask_" + AddLeading_Hex(theID);
				}
			}
		}


		public int Bottom => myRect.Bottom;
		public int Top => myRect.Top;
		public int Left => myRect.Left;
		public int Right => myRect.Right;
		public MyPoint Center => myRect.Center;
		public MyPoint TopLeft => myRect.TopLeft;
		public MyPoint TopRight => myRect.TopRight;
		public MyPoint TopCenter => myRect.TopCenter;
		public MyPoint BottomLeft => myRect.BottomLeft;
		public MyPoint BottomRight => myRect.BottomRight;
		public MyPoint BottomCenter => myRect.BottomCenter;

		// This method gets the physical location of an MyBase from the global frame 
		public static MyPoint CalcGlobalPhysLoc(string indent, MyBase lb)
		{
			MyPoint pt = new MyPoint();
			return CalcGlobalPhysLoc_Recurse(indent, lb, pt);
		}
		/// <summary>
		/// Adds up the locations of every ancestor of lb, up to and including the root, but not
		/// lb's own; both branches add myLoc_Copy, the view-stack one through a cast. Example: a
		/// parent at (10, 20) under a root at (5, 5) gives (15, 25).
		/// </summary>
		private static MyPoint CalcGlobalPhysLoc_Recurse(string indent, MyBase lb, MyPoint pt)
		{
			MyPoint retVal = pt;
			// loops up tree updating the offsets caused by the recursion
			if (lb._myParent != null)
				if (lb._myParent.myType.isMyView_Stk)
				{
					pt = pt + ((MyView_Stk)lb._myParent).myLoc_Copy;
					retVal = CalcGlobalPhysLoc_Recurse(indent + "    ", lb._myParent, pt);
				}
				else
				{
					pt = pt + lb._myParent.myLoc_Copy;
					retVal = CalcGlobalPhysLoc_Recurse(indent + "    ", lb._myParent, pt);
				}
			return retVal;
		}

		/// <summary>
		/// Lays the view out first so its size is known, picks a top-left by alignment when none is
		/// given (Center halves the leftover space, Bottom leaves 50 pixels and clamps at 0), sets
		/// the location and only then adds it as a child.
		/// </summary>
		public void myLogViewOn(string indent, MyView_Stk view_to_add, MyPoint topLeft_pt = null, eHorzAlign horz = eHorzAlign.Center, eVertAlign vert = eVertAlign.Bottom)
		{
			indent += "myViewOn: ";
			MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}  <<============ {Dynamics.NamedPtr_rect(view_to_add)}");
			view_to_add.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
			MyDebug.DPrint($"{indent}new size:  {Dynamics.NamedPtr_rect(view_to_add)}          topLeft_pt: {(topLeft_pt != null ? topLeft_pt.ToString() : "null")} ");

			if (topLeft_pt == null)
			{
				int win_width = myWidth;
				int win_height = myHeight;
				MyDebug.DPrint($"{indent} {horz} {vert} {view_to_add.mySize_RO}   _myMainWindow: {MyMainWindow.MyWidth}:{MyMainWindow.MyHeight}");
				MyDebug.DPrint($"{indent} {horz} {vert} {view_to_add.mySize_RO}   APP.NavBar: {win_width}:{win_height}");
				topLeft_pt = new MyPoint();
				if (topLeft_pt.X == 0)
				{
					switch (horz)
					{
						case eHorzAlign.Left:
							topLeft_pt.X = 0;
							break;
						case eHorzAlign.Right:
							topLeft_pt.X = win_width - view_to_add.mySize_RO.Width;
							break;
						case eHorzAlign.Center:
							topLeft_pt.X = (win_width - view_to_add.mySize_RO.Width) / 2;
							MyDebug.DPrint($"{indent} set topLeft_pt.X:  {topLeft_pt.X}");
							break;
					}
				}
				if (topLeft_pt.Y == 0)
				{
					switch (vert)
					{
						case eVertAlign.Bottom:
							topLeft_pt.Y = win_height - view_to_add.myHeight;
							topLeft_pt.Y -= 50;
							if (topLeft_pt.Y < 0) topLeft_pt.Y = 0;
							MyDebug.DPrint($"{indent} set topLeft_pt.Y:  {topLeft_pt.Y}");
							break;
						case eVertAlign.Top:
							topLeft_pt.Y = 0;
							break;
						case eVertAlign.Center:
							topLeft_pt.Y = (win_height - view_to_add.myHeight) / 2;
							MyDebug.DPrint($"{indent} set topLeft_pt.Y:  {topLeft_pt.Y}");
							break;
					}
				}
			}
			MyPoint topLeft = new MyPoint(topLeft_pt);
			MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(view_to_add)}      topLeft: {topLeft_pt}        {Dynamics.NamedPtr(view_to_add)}       this.Count {Count}");
			view_to_add.setMyLoc(indent, topLeft);
			myAddChild(indent, view_to_add, false, -1, false);
			MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(view_to_add)}");
		}

		/// <summary>
		/// Turns the keyboard off when it is the last user-space child, then reinserts ldb at index
		/// 0 of the user-space children; a dialog not in user space is left where it is.
		/// </summary>
		public void BringToFront_logical(string indent, MyLogicalDiagWinBase ldb, bool debug_this = false)
		{
			APP.Dump_UserSpace(indent);
			if (APP.UserSpace_VS.ChildLast() is MyKeyboard)
				APP.Keyboard_Off(indent);
			if (APP.UserSpace_VS.ChildList().Contains(ldb))
			{
				APP.UserSpace_VS.ChildRemove(ldb.myIndex);
				APP.UserSpace_VS.myAddChild(indent, ldb, false, 0, debug_this);
			}
		}

		/// <summary>
		/// Lays out this view, and when it sits on another view stack, lays that out too and
		/// reloads its physical views before refreshing this view.
		/// </summary>
		public void myReCalc_ReLoad(string indent)
		{
			CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
			MyView_Stk imOn = viewStk_ImOn;
			if (imOn != null)
			{
				imOn.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
				APP.LoadPhysViews(indent, imOn, null);
			}
			APP.RefreshMe(indent, this, false);
		}

		/// <summary>
		/// Acts only when the view sits on another view stack: sizes of 1 or less are raised to 2,
		/// applied as both fixed and current size, then layout and a physical view reload follow.
		/// </summary>
		public void myResize(string indent, MySize newSize)
		{
			MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}           Resize too:  {newSize}");
			MyView_Stk imOn = viewStk_ImOn;
			if (imOn != null)
			{
				if (newSize.Width <= 1) newSize.SetWidth(2, "Avoid minimum", null);
				if (newSize.Height <= 1) newSize.SetHeight(2, "Avoid minimum", null);
				Set_fixed_Size(indent, newSize);
				Set_mySize(indent, newSize);
				MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}    set newSize: {newSize}");
				CalcSizeLayout(indent, eDebug.Turn_Off, newSize != null, false, false, false, false);
				APP.LoadPhysViews(indent, imOn, null);
			}
			MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}           ");
		}

		/// <summary>
		/// An optional new size is applied and laid out first. A rectangle at top_left_pt, at least
		/// 2x2, is assigned to myRect only when the view sits on another view stack; a user-space
		/// refresh follows unless noRefresh is set.
		/// </summary>
		public void myMove(string indent, MyPoint top_left_pt, MySize newSize = null, bool noRefresh = false)
		{
			bool debug_this = false;
			indent += MyDebug.GetIndent();
			MyView_Stk imOn = viewStk_ImOn;
			if (debug_this) MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr(this)}   from: {myLoc_Copy}   too:  {top_left_pt}  {(newSize != null ? newSize.ToString() : "-null-")}  current__viewStk_ImOn:  {Dynamics.NamedPtr(imOn)}");

			MySize size = mySize_RO;
			if (newSize != null)
			{
				size = newSize;
				Set_fixed_Size(indent, newSize);
				Set_mySize(indent, newSize);
				if (debug_this) MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}    set newSize: {newSize}");
				Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
				APP.LoadPhysViews(indent, imOn, this);
			}
			MyRectangle rect = new MyRectangle(top_left_pt, size);
			if (rect.Width <= 1) rect.Width = 2;
			if (rect.Height <= 1) rect.Height = 2;
			if (debug_this) MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(this)}  too:  {rect}");

			if (imOn != null)
			{
				if (debug_this) MyDebug.DPrint($"{indent}current__viewStk_ImOn:  {Dynamics.NamedPtr_rect(this)}    {Dynamics.NamedPtr_rect(imOn)} ");
				myRect = rect;
				MyRectangle adjusted_rect = myRect_RO;
				if (debug_this) MyDebug.DPrint($"{indent}adjusted_rect:  {adjusted_rect}    {Dynamics.NamedPtr_rect(this)} ");
			}
			else
			{
				MyDebug.DPrint($"{indent}Do nothing {Dynamics.NamedPtr_rect(this)} ");
			}
			if (!noRefresh)
				APP.RefreshMe(indent, APP.UserSpace_VS, false);
		}

		public void myTouchDown_2sec_callback()
		{
		}
		public void myTouchDown_3sec_callback()
		{
		}

		/// <summary>
		/// The prefix comes from the bitmap control, else the forms button, else the chat message;
		/// with none of these the prefix is empty and the result starts with three underscores.
		/// </summary>
		public string VS_NamedPtr
		{
			get
			{
				string n = "";
				if (myControl_BitMap != null) n = myControl_BitMap?.NamedPtr;
				else if (isFormsButton) n = getMyControlButton()?.NamedPtr;
				else if (isChatMsg) n = Get_myChatMsg()?.namedPtr;

				return n + "___" + LB_NamedPtr;
			}
		}
	}
}
