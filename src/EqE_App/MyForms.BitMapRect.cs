/*
 * Handles pointer input and painting for a bitmap-backed AppKit view inside the forms system.
 * Position and size setters rebuild the control's rectangle and carry its owner across, and the
 * edge and corner getters are derived from that rectangle. The mouse down, up, drag, double-click
 * and wheel handlers drop events that should not act: during startup, while a tooltip is showing,
 * clicks on a form that is not on top, events during a pinch, and drags below a small threshold.
 * Events that pass are registered with MyToDoSemaphore and queued as to-do items through
 * APP.addMyToDo. The down handler sets isMouseDown and TicksAtMouseDown, and the up handler reads
 * them to decide whether to act and how long the press lasted, then resets them. myDrawVS paints a
 * view stack either straight onto the main canvas or through a cached bitmap that is then drawn at
 * the scroll offset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime;
using System.Security.Cryptography;
using DebugStuff;
using DP = DebugStuff;

using AppKit;
using Foundation;

using CoreGraphics;

using SystemColor = System.Drawing.Color;

using SD = System.Diagnostics;

using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Complex;
using MathNet.Numerics.LinearAlgebra.Double;
using NObject = Foundation.NSObject;
using MyOutLineView = AppKit.NSView;
using MyTableView = AppKit.NSView;
using MyWebView = AppKit.NSView;
using MyCanvasDeviceType = CoreGraphics.CGContext;
using CanvasTextFormatting_HAlign = System.Int32;
using CanvasTextFormatting_VAlign = System.Int32;
using MySwitch = System.Int32;
using MyValues = System.Collections.Generic.Dictionary<string, object>;
using MyBitMap = CoreGraphics.CGBitmapContext;
using MyGraphicsImage = AppKit.NSImage;
using MyRectF = CoreGraphics.CGRect;
using MySize = CoreGraphics.CGSize;
using MyPointF = CoreGraphics.CGPoint;

namespace EqE_App
{
    public partial class MyForms
    {
        //  ======================= MyControl_BitMap  =========================
        public partial class MyControl_BitMap : AppKit.NSView
        {
            /// <summary>
            /// Plain pass-through to __myPanel, and null is allowed; myDrawVS reads it with
            /// null-conditional access.
            /// </summary>
            public MyControl_Panel? myPanel { 
                get {
                    return __myPanel; 
                } set { 
                    __myPanel = value; 
                } 
            }

            //=========================      set-get of the Rect for MyControl_bitMap   ====================================
            //        just steals much of the functions from the rect
            public int myX { get { return myRect.X; } }
            /// <summary>
            /// These getters read myRect each time, so they always reflect the most recent setter
            /// call.
            /// </summary>
            public int myY { get { return myRect.Y; } }
            public int myW { get { return myRect.W; } }
            public int myH { get { return myRect.H; } }
            /// <summary>
            /// Converts the current rectangle's extent into a CoreGraphics size.
            /// </summary>
            public MySize mySize { get { return myRect.ToSize(); } }
            /// <summary>
            /// The rectangle is replaced rather than changed in place. The owner is saved first and
            /// then put back onto the new rectangle, so the link survives the rebuild.
            /// </summary>
            public void set_Y(int y)
            {
                var o = myRect.owner;
                myRect = new MyRectangle(myRect.X, y, myRect.ToSize());
                myRect.owner = o;
                // When location debugging is on, prints the name and rectangle, for example
                // "Home__OK__3   " followed by the rectangle text.
                if (APP.Debug_ShowLoc_Forms) DP.MyDebug.DPrint_whereFrom(Global.sprintf("{0}", NamedPtr_rect));
            }
            /// <summary>
            /// Same pattern as set_Y: keeps Y and the size and replaces only X.
            /// </summary>
            public void set_X(int x) { var o = myRect.owner; myRect = new MyRectangle(x, myRect.Y, myRect.ToSize()); myRect.owner = o; if (APP.Debug_ShowLoc_Forms) DP.MyDebug.DPrint_whereFrom(Global.sprintf("{0}", NamedPtr_rect)); }
            /// <summary>
            /// Moves both coordinates at once, keeping the size from ToSize().
            /// </summary>
            public void set_XY(int x, int y) { var o = myRect.owner; myRect = new MyRectangle(x, y, myRect.ToSize()); myRect.owner = o; if (APP.Debug_ShowLoc_Forms) DP.MyDebug.DPrint_whereFrom(Global.sprintf("{0}", NamedPtr_rect)); }
            /// <summary>
            /// Keeps the location through ToLoc() and replaces the size. Logging here follows the
            /// size debug flag, not the location flag.
            /// </summary>
            public void set_WH(int w, int h) { var o = myRect.owner; myRect = new MyRectangle(myRect.ToLoc(), w, h); myRect.owner = o; if (APP.Debug_ShowSize_Forms) DP.MyDebug.DPrint_whereFrom(Global.sprintf("{0}", NamedPtr_rect)); }
            /// <summary>
            /// Keeps the location and the current Height and changes only the width.
            /// </summary>
            public void set_W(int w) { var o = myRect.owner; myRect = new MyRectangle(myRect.ToLoc(), w, myRect.Height); myRect.owner = o; if (APP.Debug_ShowSize_Forms) DP.MyDebug.DPrint_whereFrom(Global.sprintf("{0}", NamedPtr_rect)); }
            /// <summary>
            /// With kNoRecalc true, the resized rectangle goes into myRect_noCalc and myRect keeps
            /// its old height. Otherwise myRect itself is replaced, so (10,20) 100x50 with h=80
            /// becomes (10,20) 100x80. The owner is then assigned to myRect in both cases.
            /// </summary>
            public void set_H(int h, bool kNoRecalc=false) { var o = myRect.owner; if (kNoRecalc) {myRect_noCalc = new MyRectangle(myRect.ToLoc(), myRect.Width, h); } else { myRect = new MyRectangle(myRect.ToLoc(), myRect.Width, h); } myRect.owner = o; if (APP.Debug_ShowSize_Forms) DP.MyDebug.DPrint_whereFrom(Global.sprintf("{0}", NamedPtr_rect)); }

            /// <summary>
            /// Sizes this control to the container's full size, placed at a default-constructed
            /// MyPoint.
            /// </summary>
            public void fitsInside(MyControl_Panel container) { myRect = new MyRectangle(new MyPoint(), container.myRect.ToSize());}
            /// <summary>
            /// Bottom edge as top plus height: Y=20 and H=50 give 70.
            /// </summary>
            public int myBot { get { return myY + myH; } }
            /// <summary>
            /// Right edge as left plus width: X=10 and W=100 give 110.
            /// </summary>
            public int myRight { get { return myX + myW; } }
            /// <summary>
            /// Corner points built from the derived edges above, so they follow myRect.
            /// </summary>
            public MyPoint myTopRight { get { return new MyPoint(myRight, myY); } }
            public MyPoint myBotRight { get { return new MyPoint(myRight, myBot); } }
            /// <summary>
            /// A second rectangle property with its own backing field _____myRect. NamedPtr_rect
            /// reports this one, not myRect, and setting it logs when size debugging is on.
            /// </summary>
            public MyRectangle ___myRect {
                get {
                    return _____myRect;
                }
                set {
                    _____myRect = value;
                    if (APP.Debug_ShowSize_Forms) DP.MyDebug.DPrint_whereFrom(Global.sprintf("{0}", NamedPtr_rect));
                }
            }

            /// <summary>
            /// Form-type tag for this control. getTop and getTopInstance are compared against form
            /// types elsewhere in this class.
            /// </summary>
            public MyForms.eForms whichEForm { get; set; }
            /// <summary>
            /// BM_doMouseDown compares this against the top form instance to reject clicks on forms
            /// that are not on top.
            /// </summary>
            public MyForms.MyFormType myForm { set; get; }  // the form that contains us, set with add

            /// <summary>
            /// The null-conditional means a missing rectangle leaves just the name followed by
            /// spaces.
            /// </summary>
            public string NamedPtr_rect { get { return NamedPtr + "   " + ___myRect?.ToString(); } }
            public string NamedPtr {
                get {
                    // The prefix comes from the owning form's ___NamedPtr, or is empty when there
                    // is no form.
                    var rtnVal = (this.myForm != null) ? myForm.___NamedPtr : "";
                    // Menu buttons always use the prefix "Menu", whatever form they sit on.
                    if (this.isMenuButton)
                    {
                        rtnVal = "Menu";
                    }

                    // Produces, for example, "Menu__OK__3" for menu button OK with instance number
                    // 3.
                    return rtnVal + "__" + Name + "__" + myInstNum ;
                }
            }

            /// <summary>
            /// The value is stored locally and also pushed into the view stack's
            /// _myBackgroundColor_2. If myVS is null, only the local copy is kept.
            /// </summary>
            public MyColor myBackColor_2 { 
                get { 
                    return ___myBackColor_2; 
                }
                set {
                    ___myBackColor_2 = value;
                    if (myVS != null)
                    {
                        myVS._myBackgroundColor_2 = value;
                    }
                }
            }

            /// <summary>
            /// Mouse-up entry point. It resets press state, optionally shows the touch point,
            /// selects a list row, and queues the up or shifted handler with the press duration.
            /// </summary>
            public void BM_doMouseUp(string indent, MyPoint pt, bool rightButton = false, bool cntrlKey = false, bool shifted=false) // mouse_up
            {
                if (APP.Debug_Hover) DP.MyDebug.DPrint(Global.sprintf("hover-test pt: {0}   ", pt.ToString()));

                DP.MyDebug.DPrint(Global.sprintf("{0}Entered: ", indent));
                // Returning here during startup leaves isMouseDown and TicksAtMouseDown as they
                // were.
                if (!Global.isGlobalReady) return;
                // If a tooltip was showing, this up only closes it. isMouseDown is cleared so the
                // press does not act later.
                if (myToolTip_turnOff(indent))
                {
                    isMouseDown = false;
                    DP.MyDebug.DPrint(Global.sprintf("{0}tool tip was on ignore this Up: ", indent));
                    return;
                }

                // When the editor form is on top, APP.doShift is ORed in, so a sticky shift state
                // counts like the Shift key.
                var topFrm = getTopInstance(indent);
                if (topFrm != null)
                    if (topFrm.theType == eForms.eForm_Editor) shifted = shifted || APP.doShift;

                // Press duration in free-run clock ticks. long.MaxValue is the "no recorded down"
                // sentinel and leaves 0. For example, a down at 1000 and an up at 1250 give 250.
                long tmKeeper = 0;
                if (TicksAtMouseDown != long.MaxValue)
                {
                    tmKeeper = APP.getFreeRunClkCurrent() - TicksAtMouseDown;
                }
                // The timestamp is reset right after it is read, so a second up without a new down
                // reports 0.
                TicksAtMouseDown = long.MaxValue;

                // Registers pending work with the semaphore before any to-do item is queued below.
                MyToDoSemaphore.addItem(indent, MyToDoSemaphore.eWhatAction.task);

                // Clears the debug press and stop tracking and the hover-down flag that
                // BM_doMouseDown set.
                DebugStuff.MyDebug.Debug_MouseDown = false;
                DebugStuff.MyDebug.Debug_MouseStopped = false;
                DebugStuff.MyDebug.Debug_MouseDownAt = 0;
                DebugStuff.MyDebug.Debug_MouseStoppedAt = 0;
                APP.setForms_Hover_isDown(indent, false);
                theLastListViewTouched = null;

                // In show-touches mode, the raw point is converted to global coordinates through
                // the view stack (myVS, or getMyVS() as a fallback). The touch marker and the
                // selected button are then recorded.
                if (APP.Enable_ShowTouches)
                {
                    var nm = NamedPtr_rect;
                    DP.MyDebug.DPrint(  Global.sprintf("{0} this: {1}   usePt: {2}", indent, nm, pt.ToString()));
                    MyView_Stk? holder = myVS ?? getMyVS();

                    if (holder != null)
                    {
                        var usePt = holder.myConvertToGlobal(indent, pt, false);

                        DP.MyDebug.DPrint(  Global.sprintf("{0} raw: {1}   scrollBy: {2}    lastScrollBy: {3}     usePt: {4}", indent, pt.ToString(),
                                                      holder.myScrollBy, holder.lastScrollBy, usePt.ToString()));

                        // Shift takes precedence over the right button when choosing the marker
                        // style. Plain left clicks keep the default style.
                        if (shifted)
                        {
                            APP.setShowTouchPt_mod(indent, APP.eShowTouchType.eShifted);
                        }
                        else if (rightButton)
                        {
                            APP.setShowTouchPt_mod(indent, APP.eShowTouchType.eRight);
                        }

                        APP.Button_DownAt = MyClk.CurrentRunTime();
                        APP.setSelected_Button(indent, holder);

                        APP.setShowTouchPt(indent, usePt);
                        APP.RefreshMe(indent, holder);  // without this we can press, and release very quickly and the button does not see that
                    }
                }


                // An up with no accepted down stops here. This happens, for example, after a down
                // that was rejected for click-through or a pinch. The show-touch bookkeeping above
                // has already run.
                if (!isMouseDown)
                {
                    DP.MyDebug.DPrint(Global.sprintf("{0} not isMouseDown", indent));
                    return;
                }


                // The first up after a pinch ends it and sets WaitForMouseDown. BM_doMouseDown
                // then ignores the next down once and clears that flag.
                if (MyView_Stk.ActivePinching == true)
                {
                    MyView_Stk.ActivePinching = false;
                    MyView_Stk.ActivePinching_WaitForMouseDown = true;
                    isMouseDown = false;
                    APP.Forms_MouseHover_Stop(indent);
                    DP.MyDebug.DPrint(Global.sprintf("{0} ActivePinching, ignore the MouseUp", indent));
                    return;
                }

                // For list views, the view is recorded as the last one touched. A row is selected
                // only when the list is not panning, and the panning case only logs.
                if (isListView)
                {
                    var usePt = pt;

                    for (int j = 10; j > 0; j--)
                    {
                        DP.MyDebug.DPrint(Global.sprintf("{0}LV: {1}   MouseUp:     {2}", indent, myListView.NamedPtr, pt.ToString()));
                    }

                    theLastListViewTouched = myListView; 
                    if (myListView.List_Panning == false)
                    {
                        DP.MyDebug.DPrint(Global.sprintf("{0} this: {1}   this.myVS: {2}", indent, NamedPtr, myVS.namedPtr));
                        // Converting to global coordinates accounts for the view stack's scroll,
                        // so the Y used for row lookup is in list content space.
                        usePt = myVS.myConvertToGlobal(indent, pt, false);
                        MyRowStk? rowStk = null;
                        // getRowAt returns the row used for selection and also hands back the
                        // matching row stack through the out parameter. That row stack is used
                        // only for logging.
                        var crap = myListView.getRowAt(indent, this, usePt.Y, out rowStk);
                        myListView.setList_SelectedRow(indent, crap);

                        DP.MyDebug.DPrint(Global.sprintf("{0} raw: {1}   scrollBy: {2}    lastScrollBy: {3}     usePt: {4}       rowStk: '{5}'", indent, pt.ToString(), 
                                                  myVS.myScrollBy, myVS.lastScrollBy, usePt.ToString(), (rowStk == null? "" : rowStk.namedPtr) ));

                        // Forces a redraw so the new selection appears.
                        APP.RefreshMe(indent, myVS);
                    }
                    else
                    {
                        DP.MyDebug.DPrint(Global.sprintf("{0} NOT panning  raw: {1}   scrollBy: {2}    lastScrollBy: {3}     usePt: {4}", indent, pt.ToString(), 
                                                          myVS.myScrollBy, myVS.lastScrollBy, usePt.ToString()));
                    }
                }
                else
                {
                    for (int j = 5; j > 0; j--)
                        DP.MyDebug.DPrint(Global.sprintf("{0}not LV: {1}   MouseUp:   {2}{3}{4}     {5}", indent, NamedPtr, 
                                                            rightButton? "right" : "", cntrlKey? "control":"",  shifted? "shifted":"", pt.ToString()));
                }

                // The control's own reaction runs later as a queued eBM_mouse item. The shifted
                // variant goes to BM_doMouseShifted_sync. Both receive the point, the press
                // duration and the button flags.
                if (doTouchEvents)
                {
                    if (!shifted)
                    {
                        APP.addMyToDo(indent, APP.eToDo.eBM_mouse, BM_doMouseUp_sync, pt:pt, tmKeeper, rightButton, cntrlKey);
                    }
                    else
                    {
                        APP.addMyToDo(indent, APP.eToDo.eBM_mouse, BM_doMouseShifted_sync, pt:pt, tmKeeper, rightButton, cntrlKey);
                    }
                }


                // Cleared on every path that reaches the end, whether or not anything was queued.
                isMouseDown = false;
            }

            /// <summary>
            /// Static wheel handler. The action depends on the top form and on whether Ctrl is
            /// held.
            /// </summary>
            public static void BM_doMouseScroll(string indent, int delta, bool ctrl_down, MyPoint? pt = null)   // mouse_wheel
            {
                if (!Global.isGlobalReady) return;

                Pt_at_scrollWheelEvent = pt; // store this.. it might be used in APP.setSelected_Button()

                myToolTip_turnOff(indent);
                // Editor forms get zoom or vertical scroll. Home, Picker and Register are handled
                // as list forms.
                var frmTopHas_AmIEditor   =  getTop(indent) == eForms.eForm_Editor;
                var frmTopHas_AmIListView = (getTop(indent) == eForms.eForm_Home)   ||  (getTop(indent) == eForms.eForm_Picker)   || (getTop(indent) == eForms.eForm_Register);
                if (ctrl_down)
                {
                    if (frmTopHas_AmIEditor)
                    {
                        // Only one wheel event in three zooms. Because of the post-increment,
                        // counter values 0, 3, 6 and so on trigger. Ctrl with a non-editor top
                        // form, or a skipped tick, falls through with no action.
                        if (scroll_zoom_skip_cnt++ % 3 == 0)
                        {
                            // do a zoom in or out, as the wheel moves
                            if (delta > 0)
                            {
                                MyForms.Form_Editor.BT_Clk__zoomInBut(indent);
                            }
                            else
                            {
                                MyForms.Form_Editor.BT_Clk__zoomOutBut(indent);
                            }
                            return;
                        }
                    }
                }
                else
                { 
                    // A plain wheel on the editor goes through addMyToDo_combineScroll_Editor
                    // instead of a separate to-do per tick.
                    if (frmTopHas_AmIEditor)
                    {
                        // Editor is vertically scrolling
                        APP.addMyToDo_combineScroll_Editor(indent, APP.eToDo.eScrollWheel, delta);
                        return;
                    }

                    // List forms, or an active pinch, also act on one tick in three. They share
                    // scroll_zoom_skip_cnt with the Ctrl-zoom path. Other forms ignore a plain
                    // wheel.
                    if (MyView_Stk.ActivePinching || frmTopHas_AmIListView)
                    {
                        if (scroll_zoom_skip_cnt++ % 3 == 0)
                        {
                            DebugStuff.MyDebug.DPrint(Global.sprintf(" ===================== Scroll: {0}", delta));
                            MyToDoSemaphore.addItem(indent, MyToDoSemaphore.eWhatAction.task);
                            APP.addMyToDo(indent, APP.eToDo.eBM_mouse, BM_doMouseWheelList_sync, delta);
                        }
                    }
                }
          
            }

            /// <summary>
            /// Mouse-down entry point. It records the press time and sets isMouseDown only after
            /// the click-through, repeat-down, startup and pinch filters have passed.
            /// </summary>
            public void BM_doMouseDown(string indent, MyPoint pt, bool rightButton = false, bool cntrlKey = false, bool shiftKey=false)   // mouse_down
            {
                theLastListViewTouched = null;
                APP.Forms_MouseHover_Stop(indent);

                if (cntrlKey)
                {
                    // change a control mouse to right mouse
                    cntrlKey = false;
                    // After this conversion, the cntrlKey passed to the queued handler is always
                    // false.
                    rightButton = true;
                }

                var tmp = MyForms.getTopInstance(indent);
                DP.MyDebug.DPrint(Global.sprintf("{0} this: {1}   this.myForm: {2}   top: {3}", indent, NamedPtr, myForm?.NamedPtr, tmp?.NamedPtr));
                // Menu buttons are exempt from the top-form check. A control with no form also
                // passes.
                if (!this.isMenuButton)
                {
                    var sr = this.myForm;
                    if (sr != null)
                        if (sr != tmp)
                        {
                            //  this is where we do the 'click-through-fix'
                            //  what is being pressed
                            //  is for a non-top form

                            DP.MyDebug.DPrint(Global.sprintf("{0} touch bleed through, ignore it, this: {1}     top: {2}", indent, NamedPtr, tmp?.NamedPtr));
                            return;
                        }
                }
                // While ___MouseDownCnt is 1 or more, another down is dropped, so overlapping
                // presses don't start a second sequence.
                if (___MouseDownCnt >= 1)
                {
                    DP.MyDebug.DPrint(Global.sprintf("{0} ___MouseDownCnt {1}     ignore the down as we're still down", indent, ___MouseDownCnt));
                    return;
                }
                if (!Global.isGlobalReady)  // don't let the user touch the screen while we're starting up
                {
                    DP.MyDebug.DPrint(Global.sprintf("{0} !Global.isGlobalReady", indent));
                    return;
                }

                // Read by BM_doMouseUp to compute how long the press lasted.
                TicksAtMouseDown = APP.getFreeRunClkCurrent();

                MyToDoSemaphore.addItem(indent, MyToDoSemaphore.eWhatAction.task);

                for (int j = 5; j > 0; j--)
                {
                    DP.MyDebug.DPrint(Global.sprintf("{0} setting isMouseDown:     {1}", indent, pt.ToString()));  
                }
                // Debug press and stop tracking, which the up and double-click handlers reset to
                // false and 0.
                DebugStuff.MyDebug.Debug_MouseDown = true;
                DebugStuff.MyDebug.Debug_MouseStopped = true;
                DebugStuff.MyDebug.Debug_MouseDownAt = MyClk.CurrentRunTime();
                DebugStuff.MyDebug.Debug_MouseStoppedAt = MyClk.CurrentRunTime();
                myToolTip_turnOff(indent);

                APP.setForms_Hover_isDown(indent, true);

                // The pinch down is consumed here. isMouseDown stays false, so the matching up
                // returns at its isMouseDown check.
                if (MyView_Stk.ActivePinching  ||  MyView_Stk.ActivePinching_WaitForMouseDown)
                {
                    MyView_Stk.ActivePinching_WaitForMouseDown = false;
                    DP.MyDebug.DPrint(Global.sprintf("{0} ActivePinching, ignore the MouseDrag", indent));
                    return;
                }

                if (doTouchEvents)
                {
                    // MouseDown event occurred
                    if (!shiftKey)
                    {
                        // The queued item receives the current run time as its timestamp. The
                        // shifted variant goes to BM_doMouseDown_shifted_sync.
                        APP.addMyToDo(indent, APP.eToDo.eBM_mouse, BM_doMouseDown_sync, pt:pt, MyClk.CurrentRunTime(), rightButton, cntrlKey);
                    }
                    else
                    {
                        APP.addMyToDo(indent, APP.eToDo.eBM_mouse, BM_doMouseDown_shifted_sync, pt:pt, MyClk.CurrentRunTime(), rightButton, cntrlKey);
                    }
                }


                // Set last, so isMouseDown is true only for a down that passed every filter.
                isMouseDown = true;
            }


            /// <summary>
            /// Drag handler. Small drags and drags during a pinch are dropped.
            /// </summary>
            public void BM_doMouseDrag(string indent, MyPoint pt, long tm, bool ctrlDown, bool shifted) // long tm
            {
                if (!Global.isGlobalReady) return;

                // should probably not turn off touch holds on moves...but they are mouse-moves... not finger moves
                if (!APP.useTouchHold_ToolTips  &&  !APP.MouseDownHold_ToolTip)
                    myToolTip_turnOff(indent);

                // Any drag marks the pointer as moving again in the debug tracking.
                MyToDoSemaphore.addItem(indent, MyToDoSemaphore.eWhatAction.task);
                DebugStuff.MyDebug.Debug_MouseStopped = false;
                DebugStuff.MyDebug.Debug_MouseStoppedAt = 0;
                if (!APP.isValid(MyView_Stk.Orig_Pt_raw)) return;  // ignore drags if we didn't receive a down!

                // The distance is measured from the stored original press point. Because both
                // sides are made absolute, direction doesn't matter: from (100,100), (105,108)
                // gives 5+8=13 and is ignored, while (110,108) gives 18 and passes.
                var rect = MyForms.getRectFrom_Pts(MyView_Stk.Orig_Pt_raw, pt);
                if (Math.Abs(rect.Width) + Math.Abs(rect.Height) <= 15)
                {
                    return;
                }
                DP.MyDebug.DPrint(Global.sprintf("{0}doMouseDrag:    {1}", indent, rect.ToString()));

                // Unlike down and up, an accepted drag is not queued. It calls BM_doMouseDrag_sync
                // directly, passing the current free-run clock value and the shift flag.
                if (MyView_Stk.ActivePinching)
                {
                    // we don't seem to install a filter that ignores some drag that are created while pinching
                    // they show up a little after the pinch is done as part of the overshoot
                    APP.Forms_MouseHover_Stop(indent);
                    DP.MyDebug.DPrint(Global.sprintf("{0} ActivePinching, ignore the MouseDrag", indent));
                    return;
                }


                // Drag event occurred

                if (doTouchEvents) BM_doMouseDrag_sync(indent, pt, APP.getFreeRunClkCurrent(), false, false, shifted);
            }

            /// <summary>
            /// Double-click handler. It resets the hover and debug press state and queues
            /// BM_doMouseDblClk_sync with a zero duration.
            /// </summary>
            public void BM_doMouseDblClk(string indent, MyPoint pt) // mouse_double_click
            {
                theLastListViewTouched = null;
                if (!Global.isGlobalReady) return;   // don't let the user touch the screen while we're starting up
                APP.setForms_Hover_isDown(indent, false);

                myToolTip_turnOff(indent);


                MyToDoSemaphore.addItem(indent, MyToDoSemaphore.eWhatAction.task);

                DebugStuff.MyDebug.Debug_MouseDown = false;
                DebugStuff.MyDebug.Debug_MouseStopped = false;
                DebugStuff.MyDebug.Debug_MouseDownAt = 0;
                DebugStuff.MyDebug.Debug_MouseStoppedAt = 0;

                for (int j = 5; j > 0; j--)
                {
                    DP.MyDebug.DPrint(Global.sprintf("{0}DblClk: {1}    {2}", indent, NamedPtr, pt.ToString()));
                }

                if (doTouchEvents)
                    APP.addMyToDo(indent, APP.eToDo.eBM_mouse, BM_doMouseDblClk_sync, pt:pt, 0, false);


                // Clearing this makes a trailing up return at its isMouseDown check.
                isMouseDown = false;
            }



            ///  Drawing....            

            public void myDrawVS(string indent, MyView_Stk? theVS, object? mainCanvas)
            {
                // A null view stack draws nothing.
                if (theVS == null) return;

                // True means DoDrawing has already painted onto mainCanvas, so the bitmap blit at
                // the end is skipped.
                bool doDraw2nd = false;  // do the full draw, vs.   (if false) a bitmap draw
                var rr = theVS.myRect_RO;
                var bt = this;  // use the bitmap object WE are drawing to

                int x = rr.X;
                int y = rr.Y;
                int w = rr.W;
                int h = rr.H;
                // The content is shifted up by the scroll amount and scaled to device pixels. A
                // scroll of 40 at density 2 gives (0,-80).
                MyPoint pt_offset = new MyPoint(0, -theVS.myScrollBy);  

                pt_offset.ScaleBy(DebugStuff.Global.DensityFactor);

                object? myGraphicsBM_vs = null;
                // A cached bitmap is reused only when the view stack asks for it. The flag is
                // cleared immediately, so only this draw reuses it. w and h then come from the
                // cached bitmap's dimensions.
                if ((theVS.myGraphicsBM_vs != null)      && theVS.useExistingBM)
                {
                    theVS.clrUseExistingBM(indent);
                    myGraphicsBM_vs = theVS.myGraphicsBM_vs;

                    w = (int) theVS.graphicsBM_W_vs;
                    h = (int) theVS.graphicsBM_H_vs;
                    // then copy the image from theVS
                    if (APP.Debug_Paint_Minimal)  DebugStuff.MyDebug.DPrint(Global.sprintf("{0}  {1}  re-use bitmap control myRect: {2}        at: {3}", indent, theVS.namedPtr_rect, myRect.ToString(), pt_offset.ToString()));
                }
                else
                {
                    // List views are first rendered into their own bitmap. Every other control
                    // draws straight onto the main canvas.
                    if (isListView)
                    {
                        // this gets a BM-Control specific Mutable-canvas
                        myGraphicsBM_vs = getBMandGraphic(indent, w, h, out object? theGraphicsContext);

                        // These keep the requested size, which is stored with the cached image,
                        // while w and h switch to the rendered image size.
                        var new_w = w;
                        var new_h = h;

                        if (isFormsLabel)
                            if (APP.Debug_Paint_Minimal)  DebugStuff.MyDebug.DPrint(Global.sprintf("{0}  {1}  '{2}'", indent, theVS.namedPtr_rect, myLabel.myText));

                        if (theGraphicsContext != null)
                        {
                            if (APP.Debug_Paint || APP.Debug_Refresh) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}  draw graphic   h: {1}   theVS.myH: {2}    {3}", 
                                                                                                   indent, h, theVS.myH, theVS.namedPtr_rect));

                            var theMyBitMap = theGraphicsContext as MyBitMap;

                            // Draws the view stack into the private bitmap context instead of the
                            // main canvas.
                            MyBase.DoDrawing(indent, theGraphicsContext, theVS);

                            // getBMandGraphic hands out a bitmap context; its pixels are the image
                            var ig = (theGraphicsContext as CGBitmapContext)?.ToImage() ?? theMyBitMap.ToImage();
                            var theImage = new NSImage(ig, new CGSize((float)ig.Width, (float)ig.Height)); // screen-pixels
                            // The new image becomes both the item to blit below and the view
                            // stack's cache for a later reuse.
                            myGraphicsBM_vs = theImage;

                            w  = (int) theImage.Size.Width;
                            h  = (int) theImage.Size.Height;

                            theVS.setMyGraphicsBM_vs(myGraphicsBM_vs, new_w, new_h);
                        }
                        else
                        {
                            // With no bitmap context, the list view falls back to drawing directly
                            // on the main canvas.
                            if (APP.Debug_Paint_Minimal) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}  draw ListView from theVS  {1}", indent, theVS.namedPtr));
                            MyBase.DoDrawing(indent, mainCanvas, theVS);
                            doDraw2nd = true;  // don't double draw!!!!!
                        }
                    }
                    else
                    {
                        if (APP.Debug_Paint_Minimal) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}  draw canvas everything else   {1}", indent, theVS.namedPtr_rect));

                        MyBase.DoDrawing(indent, mainCanvas, theVS);
                        doDraw2nd = true;  // don't double draw!!!!!
                    }

                }

                // Reached for list views that drew into a bitmap or reused one, and for other
                // controls that reused a cached bitmap.
                if (!doDraw2nd)
                {
                    if (isListView)
                    {
                        var chk = this.myPanel?.myH;
                        // Undoes the negative offset, so with the example above y becomes 80. The
                        // bitmap is drawn at x 0 and at that y with the width and height found
                        // above.
                        y = -(pt_offset.Y);
                        if (APP.Debug_Paint)  DebugStuff.MyDebug.DPrint(Global.sprintf("{0} draw the bm: {1}:{2}  {3}  y:  {4}  theVS.myScrollBy {5}    bm-hash: {6}", indent, w, h, NamedPtr, y, theVS.myScrollBy, myGraphicsBM_vs.GetHashCode()));  

                        // Used only to report how long the bitmap blit took when paint debugging
                        // is on.
                        long ticks2 = MyClk.CurrentRunTime_millis();
                        MyPhysicalView.Renderer_DrawBitmap_myBM(indent, mainCanvas, myGraphicsBM_vs, 0, y, w, h);
                        if (APP.Debug_Paint)  DebugStuff.MyDebug.DPrint(Global.sprintf("{0}  Renderer_DrawBitmap_myBM ListView took {1, 3} ms        {2}", indent, 
                            MyClk.CurrentRunTime_millis() - ticks2, theVS.namedPtr));
                        if (APP.Debug_Paint_TestLines)
                        {
                            DP.MyDebug.DPrint_Output(Global.sprintf("{0} {1} Draw test DarkRed line 3    {2}", indent, this != null? NamedPtr : "", myRect.ToString()));
                            // Debug-only diagonal across myRect, which marks where the list view
                            // bitmap path drew.
                            MyPhysicalView.Renderer_DrawLine(indent, mainCanvas, MyColors.DarkRed, 3, myRect.BottomLeft, myRect.TopRight);
                        }
                    }
                    else
                    {
                        // Non-list controls get here only through the reuse branch, so the view
                        // stack's cached bitmap is drawn at the scaled scroll offset.
                        var theMyBitMap = theVS.myGraphicsBM_vs;

                        MyPhysicalView.Renderer_DrawBitmap(indent, mainCanvas, theMyBitMap, pt_offset, theVS);

                        if (APP.Debug_Paint_TestLines)
                        {
                            DP.MyDebug.DPrint_Output(Global.sprintf("{0} {1} Draw test Green line 3    {2}", indent, this != null? NamedPtr : "", myRect.ToString()));
                            MyPhysicalView.Renderer_DrawLine(indent, mainCanvas, MyColors.Green, 3, myRect.BottomLeft, myRect.TopRight);
                        }
                    }
                }
                // Used only for paint debug output about the panel of the view stack's bitmap
                // control.
                if (theVS.myControl_BitMap.myPanel != null)
                {
                    if (APP.Debug_Paint)  DebugStuff.MyDebug.DPrint(Global.sprintf("{0} {1} theVS.myControl_BitMap.myPanel  {2}", indent, this != null? NamedPtr : "", theVS.myControl_BitMap.myPanel.NamedPtr));
                }
            }
        }



    }

}
