/*
 * Handles the AppKit mouse, scroll and gesture events for a bitmap view and draws the view's
 * stack. Mouse events are turned into a MyPoint from the event's window location, with
 * Mac_Y_adjust added to Y, and passed to the BM_do* handlers. Hover tooltips take two steps.
 * BM_doMouseHover_sync records the control in the shared lastHoverControl field and starts the
 * hover timer. BM_doMouseHoverTimer runs afterwards to show a button's tooltip or the editor's
 * equation tips, then stops the hover. Setting the rectangle or visibility keeps the stored
 * fields, the AppKit Hidden flag and the layout (through moveResize) in step.
 */
using static DebugStuff.Global;
using System;
using System.Runtime.CompilerServices;
using System.Linq;
using Foundation;
using AppKit;
using CoreGraphics;
using DebugStuff;
using TheMathApp;
using System.Dynamic;

namespace EqE_App
{
    partial class MyForms
    {
        public partial class MyControl_BitMap : NSView
        {
            private static int scroll_zoom_skip_cnt = 10;
            /// <summary>
            /// Added to LocationInWindow.Y for every mouse point built in this file; MouseExited is
            /// the exception because it passes an empty point.
            /// </summary>
            int Mac_Y_adjust = 10;
            public String[] myToolTips = { "", "", "", "", "", "", "", "" };
            /// <summary>
            /// Static, so it is shared by all bitmap instances; MouseEntered sets it to the
            /// instance under the pointer.
            /// </summary>
            public static MyControl_BitMap mouseOverThisBM = null;
            /// <summary>
            /// Visibility as this code sees it. setVisible writes it together with Hidden, and
            /// DrawRect draws nothing while it is false.
            /// </summary>
            bool __Visible = true;

            private MyRectangle _____myRect = new MyRectangle();
            /// <summary>
            /// Each construction takes the current ControlInstNum and advances it, so instances are
            /// numbered in the order they are built.
            /// </summary>
            int myInstNum = ControlInstNum++;

            bool doTouchEvents = true;

            /// <summary>
            /// Returns true on every path, because retV is never changed and exceptions are only
            /// logged. _this_ may be a panel or a bitmap, and only the forms-button path sets
            /// lastHoverControl. When lastHoverControl is already set, the call only clears it, so
            /// the next call takes the start path again.
            /// </summary>
            public static bool BM_doMouseHover_sync(String indent, MyPoint pt, long tm, bool na, bool na1, bool __isFormsButton, object _this_)
            {
                bool retV = true;
                try
                {
                    if (APP.Debug_Hover)
                    {
                        MyDebug.DPrint(sprintf("{0}hover-test pt: {1}", indent, pt.ToString()));
                    }
                    // A null lastHoverControl means this call is treated as hover over a new
                    // control.
                    if (lastHoverControl == null)
                    {
                        // Start the timer -- to see if the tip needs to be output to console

                        MyControl_BitMap ctrl_bm = null;
                        object lastHandler = null;
                        string ctrl_toolTip = null;

                        // A panel supplies only its tooltip text. A bitmap also supplies its
                        // button's tooltip-state handler, which counts as tooltip content below.
                        if (_this_ is MyControl_Panel)
                        {
                            ctrl_toolTip = (_this_ as MyControl_Panel).myToolTip;
                        }
                        else if (_this_ is MyControl_BitMap)
                        {
                            ctrl_bm = (_this_ as MyControl_BitMap);
                            ctrl_toolTip = ctrl_bm.myToolTip;
                            if (ctrl_bm.myButton != null)
                            {
                                lastHandler = ctrl_bm.myButton.onToolTip_state_func;
                            }
                        }

                        if (APP.Debug_Hover)
                        {
                            MyDebug.DPrint(sprintf("{0} new control  isFormsButton: {1}   {2}   {3}", indent, __isFormsButton, ctrl_toolTip, Dynamics.NamedPtr(_this_)));
                        }

                        if (__isFormsButton)
                        {
                            if (APP.Debug_Hover)
                            {
                                MyDebug.DPrint(sprintf("{0}{1} start or restart the HoverTouchHoldTimer    this.myToolTip: '{2}'", indent, Dynamics.NamedPtr(_this_), ctrl_toolTip));
                            }
                            lastHoverControl = _this_;
                            APP.Speak_clear(indent);
                            // The timer starts if there is tooltip text or a handler. If there is
                            // neither, lastHoverControl stays set but no timer runs.
                            if (APP.isValid(ctrl_toolTip) || lastHandler != null)
                            {
                                APP.Forms_MouseHoverTimer_Start(indent, _this_, pt);
                            }
                            else
                            {
                                if (APP.Debug_Hover)
                                {
                                    MyDebug.DPrint(sprintf("{0}{1} Do NOT restart the HoverTouchHoldTimer    this.myToolTip is null", indent, Dynamics.NamedPtr(_this_)));
                                }
                            }
                        }
                        else if (ctrl_bm != null && ctrl_bm.isEditorPage)
                        {
                            // An editor page that has no view stack has nothing to give tips for,
                            // so the call returns early.
                            if (ctrl_bm.myVS == null)
                            {
                                MyDebug.DPrint(sprintf("{0}   myVS is null", indent));
                                return true;
                            }
                            // The point is moved into the editor content's coordinates by removing
                            // the side button panel's width and the header height. For example, if
                            // the width were 80 and the header 40, the point (300, 120) would
                            // become (220, 80).
                            MyPoint myPt = new MyPoint(pt.X - Form_Editor._mySideButPnl.myRect.Width, pt.Y - SysConst.kHeaderButton_H);
                            APP.Forms_MouseHoverTimer_Start(indent, _this_, myPt);
                        }
                        else
                        {
                            // The control is neither a button nor an editor page, so any hover in
                            // progress is stopped.
                            APP.Forms_MouseHover_Stop(indent);
                        }
                    }
                    else
                    {
                        if (APP.Debug_Hover)
                        {
                            MyDebug.DPrint(sprintf("{0}{1}   movement in same control", indent, Dynamics.NamedPtr(_this_)));
                        }
                        lastHoverControl = null;
                    }
                }
                catch (Exception ex)
                {
                    Global.DumpException_no_Assert(ex, indent);
                }
                return retV;
            }

            /// <summary>
            /// Called when the hover timer fires. With touch-hold tooltips turned on it acts only
            /// while the mouse is down; with them turned off it always acts. It returns true only
            /// when a button tooltip was actually switched on.
            /// </summary>
            public bool BM_doMouseHoverTimer(String indent, MyPoint lastHoverPt, int delta_ms)
            {
                bool retV = false;

                try
                {
                    // Force clicking the mouse to STOP the tooltips from displaying...
                    if ((APP.useTouchHold_ToolTips && MyForms.isMouseDown) || !APP.useTouchHold_ToolTips)
                    {
                        // A button's tooltip is shown only if none is showing already and
                        // isCheckTopForMenu reports false. The hover is stopped whether or not the
                        // tooltip was shown.
                        if (this.isFormsButton == true)
                        {
                            MyForms.MyFormType isForm;
                            if (MyForms.myToolTipIsOn == false && !APP.isCheckTopForMenu(indent, out isForm))
                            {
                                if (APP.Debug_Hover)
                                {
                                    MyDebug.DPrint(sprintf("{0}{1}   lastHoverPt {2}   delta_ms: {3}", indent, NamedPtr, lastHoverPt.ToString(), delta_ms));
                                }

                                String[] multiToolTips = this.myButton.myToolTips;
                                MyPoint pt = lastHoverPt;
                                MyForms.myToolTip_turnOn(indent, pt, this, multiToolTips);
                                retV = true;
                            }
                            APP.Forms_MouseHover_Stop(indent);
                        }
                        else if (this.isEditorPage)
                        {
                            // Editor pages pass their view stack and the hover point to the
                            // equation tip logic. The hover is not stopped on this path.
                            MyForms.Form_Editor.doEquationToolTips(indent, this.myVS, lastHoverPt);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Global.DumpException_no_Assert(ex, indent);
                }
                return retV;
            }
            static public int refreshCnt = 0;
            public long TicksAtMouseDown = Int64.MaxValue;

            public override void MouseEntered(NSEvent e)
            {
                MyDebug.DPrint_Output(Global.sprintf("BMe->>>: {0}     pt: {1}:{2}", NamedPtr, e.LocationInWindow.X, e.LocationInWindow.Y + Mac_Y_adjust));
                // Records which bitmap the pointer is over. With touch events on, the leave that
                // MouseExited queues clears it again.
                mouseOverThisBM = this;
                base.MouseEntered(e);
            }
            /// <summary>
            /// The leave handler receives an empty point because no location is taken from the exit
            /// event.
            /// </summary>
            public override void MouseExited(NSEvent e)
			{
				BM_doMouseLeave("BMl->>>: ", new MyPoint());
				base.MouseExited(e);
			}
			public override void MouseDown(NSEvent e)
			{
				BM_doMouseDown("BMd->>>: ", new MyPoint(e.LocationInWindow.X, e.LocationInWindow.Y + Mac_Y_adjust), false, e.ModifierFlags.HasFlag(NSEventModifierMask.ControlKeyMask), e.ModifierFlags.HasFlag(NSEventModifierMask.ShiftKeyMask));
			}
			/// <summary>
			/// Turns on real-time output before handling the press. A right-click is sent with the
			/// shift flag fixed at false.
			/// </summary>
			public override void RightMouseDown(NSEvent e)
			{
				APP.__OutputRealTime = true;

				BM_doMouseDown("BMrd->>>: ", new MyPoint(e.LocationInWindow.X, e.LocationInWindow.Y + Mac_Y_adjust), true, e.ModifierFlags.HasFlag(NSEventModifierMask.ControlKeyMask), false);
			}

			public override void MouseDragged(NSEvent e)
			{
				BM_doMouseDrag("BMm->>>: ", new MyPoint(e.LocationInWindow.X, e.LocationInWindow.Y + Mac_Y_adjust), 0, e.ModifierFlags.HasFlag(NSEventModifierMask.ControlKeyMask), e.ModifierFlags.HasFlag(NSEventModifierMask.ShiftKeyMask));
				base.MouseDragged(e);
			}

			public override void TouchesMovedWithEvent(NSEvent theEvent)
			{
				uint ss = (uint)theEvent.AllTouches.Count;
				base.TouchesMovedWithEvent(theEvent);
			}

			/// <summary>
			/// Scrolling goes first to the main window controller's override and then to the AppKit
			/// default handling.
			/// </summary>
			public override void ScrollWheel(NSEvent theEvent)
			{
				AppDelegate.myMainWindowController.override_ScrollWheel("SW->>>: ", theEvent);
				base.ScrollWheel(theEvent);
			}

			public override void BeginGestureWithEvent(NSEvent theEvent)
			{
				MyDebug.DPrint_Output(Global.sprintf("{0}Gesture: {1}  ", "", theEvent.AllTouches.ToString()));
				base.BeginGestureWithEvent(theEvent);
			}

			/// <summary>
			/// A click count of exactly 2 is treated as a double-click and returns without the
			/// normal mouse-up. Single clicks and counts above 2 take the BM_doMouseUp path.
			/// </summary>
			public override void MouseUp(NSEvent e)
			{
				String indent = "BMu->>>: ";
				if (e.ClickCount == 2)
				{
					BM_doMouseDblClk(indent, new MyPoint(e.LocationInWindow.X, e.LocationInWindow.Y + Mac_Y_adjust));
					return;
				}
				BM_doMouseUp(indent, new MyPoint(e.LocationInWindow.X, e.LocationInWindow.Y + Mac_Y_adjust), false, e.ModifierFlags.HasFlag(NSEventModifierMask.ControlKeyMask), e.ModifierFlags.HasFlag(NSEventModifierMask.ShiftKeyMask));
			}

			/// <summary>
			/// Both modifier flags are fixed at false for the right-button release.
			/// </summary>
			public override void RightMouseUp(NSEvent e)
			{
				String indent = "BMru->>>: ";
				BM_doMouseUp(indent, new MyPoint(e.LocationInWindow.X, e.LocationInWindow.Y + Mac_Y_adjust), true, false, false);
				base.RightMouseUp(e);
			}

			/// <summary>
			/// Logs the refresh, then calls Display, which makes AppKit redraw the view straight
			/// away rather than marking it dirty. The caller-info parameters are not passed on to
			/// refreshMeTracking.
			/// </summary>
			public void refreshMe_BM(String indent, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
			{
				refreshMeTracking(indent, "");

				this.Display();
			}

			public string Name { get; set; }
            /// <summary>
            /// Write-only. It stores the rectangle and calls moveResize with kNoResize set to true,
            /// then calls toggleCheckState twice on a checkbox button.
            /// </summary>
            public MyRectangle myRect_noCalc
            {
                set { ___myRect = new MyRectangle(value); 
					this.moveResize("noRecalc: ", true);
					if (isFormsButton && myButton.isCheckBox) { myButton.toggleCheckState("resizing: "); myButton.toggleCheckState("resizing: "); }
				}
			}
			/// <summary>
			/// Every set calls moveResize with its default arguments. A checkbox button has
			/// toggleCheckState called twice, as in myRect_noCalc.
			/// </summary>
			public MyRectangle myRect { get { return ___myRect; } set { ___myRect = new MyRectangle(value); 
					this.moveResize();
					if (isFormsButton && myButton.isCheckBox) { myButton.toggleCheckState("resizing: "); myButton.toggleCheckState("resizing: "); }
				} }
			/// <summary>
			/// The color is copied into the view stack's background only if a stack exists when it
			/// is set. A stack attached later does not get it from here.
			/// </summary>
			public MyColor myBackColor { get { return ___myBackColor; } set { ___myBackColor = value; if (myVS != null) { myVS._myBackgroundColor = value; } } }

            /// <summary>
            /// Makes the view visible, then adds it to the same panel again. AppKit takes a view
            /// that is added again off its superview and puts it last among the subviews, so it is
            /// drawn above its siblings, and Display then redraws it.
            /// </summary>
            public void bringToFront(String indent, bool debug_this = true)
            {
                setVisible(indent, true);
                if (APP.Debug_Visibles)
                {
                    MyDebug.DPrint(sprintf("{0} WillRemoveSubview:  {1}", indent, Name));
                }

                myPanel.WillRemoveSubview(this);
                myPanel.AddSubview(this);
                this.Display();
            }

            public string Text { get; set; }
            public MyForms.MyControl_BitMap getPanel
            {
                get
                {
                    return this;
                }
            }

            public bool isVisible()
            {
                return (__Visible);
            }

            /// <summary>
            /// __Visible and Hidden are always written together, so isVisible() and AppKit's hidden
            /// state agree.
            /// </summary>
            public void setVisible(String indent, bool visible)
            {
                if (APP.Debug_Visibles)
                {
                    MyDebug.DPrint(sprintf("{0}   for  {1}", visible, NamedPtr));
                }
                __Visible = visible;
                var b = Hidden;
                Hidden = !visible;
            }

            /// <summary>
            /// Registers this view to accept file URLs dropped onto it. Setting myRect to the
            /// default form rectangle also runs moveResize while the view is being built. The name
            /// is registered only when addInstance is true.
            /// </summary>
            public MyControl_BitMap(String indent, eForms which, String name, String img_name, MyFormType theForm, bool addInstance)
            {
                RegisteredDragTypes();
                RegisterForDraggedTypes(new String[] { NSPasteboard.NSPasteboardTypeFileUrl });
                myForm = theForm;
                whichEForm = which;
                Name = name;
                Text = "THIS IS TEST TEXT IN PANEL";
                myRect = SysConst.kDef_Form_Rect;
                doTouchEvents = true;
                if (addInstance)
                {
                    MyForms.InstanceName.Add_InstanceName(name, this, which, theForm);
                }
            }
            /// <summary>
            /// A flipped view puts its drawing origin at the top-left, with Y increasing downward.
            /// </summary>
            public override Boolean IsFlipped
            {
                get
                {
                    return true;
                }
            }
            /// <summary>
            /// With this set to true, a click in an inactive window is also delivered to this view
            /// as a mouse-down, not only used to activate the window.
            /// </summary>
            public override bool AcceptsFirstMouse(NSEvent e)
            {
                return true;
            }
            /// <summary>
            /// Returns the superview and whether it is flipped. An object that is not a view, or a
            /// view with no superview, gives false, and sv is null.
            /// </summary>
            static bool hasSuperview(Object theView, out object sv, out bool sv_flipped)
            {
                if (theView is NSTabView)
                {
                    var n_view = (NSTabView)theView;
                    sv = n_view.Superview;
                    sv_flipped = __isFlipped(sv);
                }
                else if (theView is NSClipView)
                {
                    var n_view = (NSClipView)theView;
                    sv = n_view.Superview;
                    sv_flipped = __isFlipped(sv);
                }
                else if (theView is NSView)
                {
                    var n_view = (NSView)theView;
                    sv = n_view.Superview;
                    sv_flipped = __isFlipped(sv);
                }
                else if (theView is NSSplitView)
                {
                    var n_view = (NSSplitView)theView;
                    sv = n_view.Superview;
                    sv_flipped = __isFlipped(sv);
                }
                else
                {
                    sv = null;
                    sv_flipped = false;
                }
                return (sv != null);
            }

            /// <summary>
            /// Returns the view's own IsFlipped. It returns false for null or for any object that
            /// is not a view.
            /// </summary>
            static bool __isFlipped(Object theView)
            {
                if (theView is NSTabView)
                {
                    var n_view = (NSTabView)theView;
                    return (n_view.IsFlipped);
                }
                else if (theView is NSClipView)
                {
                    var n_view = (NSClipView)theView;
                    return (n_view.IsFlipped);
                }
                else if (theView is NSView)
                {
                    var n_view = (NSView)theView;
                    {
                        return (n_view.IsFlipped);
                    }
                }
                else if (theView is NSSplitView)
                {
                    var n_view = (NSSplitView)theView;
                    return (n_view.IsFlipped);
                }
                else
                {
                    return (false);
                }
            }

            /// <summary>
            /// The dirty rectangle is cut to whole numbers and used only for logging. A waiting
            /// form draws only the app icon. For the user-space stack the on-screen keyboard is
            /// redrawn first, even before the visibility check. Drawing is skipped when the stack's
            /// width or height is 1, so a 1×300 stack draws nothing.
            /// </summary>
            public override void DrawRect(CGRect dirtyRect)
            {
                String indent = ">>>>>>: ";
                long start_tm = MyClk.CurrentRunTime();
                try
                {
                    MyRectangle rect = new MyRectangle((int)dirtyRect.X, (int)dirtyRect.Y, (int)dirtyRect.Width, (int)dirtyRect.Height);
                    // Mac has a Clip Region -- any graphics outside this region get clipped.
                    if (APP.Debug_Paint)
                    {
                        MyDebug.DPrint(sprintf("{0} Draw dirty_rect: {1}   isFlipped: {2}    {3}", indent, NamedPtr, IsFlipped, rect.ToString()));
                    }

                    CGContext gPort = NSGraphicsContext.CurrentContext.GraphicsPort;

                    if (myForm is Form_Waiting)
                    {
                        MyBase.Renderer_DrawTMA_icon(indent, gPort, rect.Width, rect.Height);
                        return;
                    }

                    MyView_Stk myVS = this.myVS;
                    {
                        if (myVS == APP.UserSpace_VS)
                        {
                            if (APP.CurrentKeyboard != null)
                            {
                                MyDebug.DPrint(sprintf("{0}{1}  refresh the keyboard (if exists) so it gets drawn on top of this", indent, NamedPtr));
                                APP.CurrentKeyboard.myControl_BitMap?.refreshMe_BM(indent);
                            }
                        }

                        if (isVisible() != true)
                        {
                            MyDebug.DPrint(sprintf("{0}{1}   NOT VISIBLE --- NOTHING to draw", indent, NamedPtr));
                            return;
                        }
                        if (myVS == null)
                        {
                            MyDebug.DPrint(sprintf("{0}{1}    NOTHING to draw", indent, NamedPtr));
                            return;
                        }
                        if (myVS.myWidth != 1 && myVS.myHeight != 1)
                        {
                            myDrawVS(indent, myVS, gPort);
                        }
                        else
                        {
                            MyDebug.DPrint(sprintf("{0} rect's not equal, skip the drawing: {1}    vs.    {2}", indent, myVS.NamedPtr_rect(), dirtyRect.ToString()));
                        }
                        if (APP.Debug_Paint)
                        {
                            MyDebug.DPrint(sprintf("{0}{1}      restore State", indent, NamedPtr));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Global.DumpException(ex);
                }
                if (APP.Debug_Paint)
                {
                    MyDebug.DPrint(sprintf("{0}{1}    Draw time", indent, MyClk.calcDeltaTime_ms(start_tm)));
                }
            }

            /// <summary>
            /// Returns null every time, and the result is only the bitmap context passed out
            /// through graphic. The context uses 8 bits per channel, 4 bytes per pixel and sRGB
            /// with premultiplied alpha last. For w=100 and h=50 that gives a 20000-byte buffer
            /// with 400 bytes per row.
            /// </summary>
            public static CGImage getBMandGraphic(String indent, int w, int h, out object graphic)
            {
                CGImageAlphaInfo info = CGImageAlphaInfo.PremultipliedLast;
                CGColorSpace colorSpace = CGColorSpace.CreateSrgb();
                graphic = new CGBitmapContext(new Byte[w * h * 4], w, h, 8, 4 * w, colorSpace, info);
                return null;
            }
		}                           // MyControl_BitMap
	}                               // MyForms
}
