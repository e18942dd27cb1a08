/*
 * Runs the app's periodic work. A startup tick waits until the main window reports a usable size,
 * then initializes entities, starts the rest of initialization in the background, switches its
 * timer action to MyTimer_Tick and opens the waitForStartupTimer gate. The main tick must run on
 * the main thread. It tracks window resizes, then calls a fixed series of handlers, each returning
 * true when it acted, so the tick can restart its idle count. A separate background tick drains
 * background to-do work, and MiscTasks_background queues local autosaves and runs the cloud ping,
 * pending save and shared-file checks. Hover timing state lives in lazily created get_set wrappers
 * that the start, stop and check methods share.
 */
using static EqE_App.Dynamics;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Collections.Concurrent;


using Microsoft.Win32;
using TMA_Cloud;

using DebugStuff;


using static DebugStuff.Global;
using static DebugStuff.MyDebug;








using static DebugStuff.MyDebug;



namespace EqE_App
{
    public static partial class APP
    {
        /// <summary>
        /// Toggles the shared BlinkCursor_On flag and asks for a redraw. The active node takes
        /// priority; a highlighted drag-drop target row is used only when no node is active.
        /// </summary>
        static void BlinkCursor(string indent)
        {
            if (ActiveNode != null)
            {
            
                MyPage page = ActiveNode.Get_myPage(false);
                if (page != null)
                {

                    // A node on a page that is not the topmost one neither blinks nor redraws, so
                    // a cursor hidden behind another page stays in whatever state it was last
                    // drawn.
                    if (getTopmostMyPage() != page)
                    {
                        return;
                    }
                }

                // A node with no cursor side is only reported here; the flag is still toggled and
                // the redraw still queued.
                if (ActiveNode.WhichCursor == eCursorLoc.none)
                {
                    MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}  {1}    CURSOR has no SIDE HERE:  {2}", indent, ActiveNode.WhichCursor, NamedPtr(ActiveNode)));

                }
                setBlinkCursor_On(indent, !BlinkCursor_On);
                if (Debug_CursorBlink)
                {
                    DPrint(Global.sprintf("{0}  {1} ****************  BlinkCursor Draw Cursor  ************  {2} {3}", indent, ActiveNode.WhichCursor, NamedPtr(ActiveNode), BlinkCursor_On), doColor);

                }
                // If the node has no view stack there is nothing to refresh, but the flag has
                // already flipped, so the next tick flips it back.
                if (ActiveNode.Get_myView_Stk(false) == null)
                {
                    return;
                }

                // The redraw is queued as an eRefreshMB to-do for the node's view stack rather
                // than drawn here, so it happens when HandleToDoTasks processes the queue.
                addMyToDo(indent, APP.eToDo.eRefreshMB, ActiveNode.Get_myView_Stk(false));

                return;
            }
            else if (APP.DD__Row_ActiveHighlight && APP.DD__Target_EqRow != null)
            {

                setBlinkCursor_On(indent, !BlinkCursor_On);
                if (Debug_CursorBlink)
                {
                    DPrint_eyeCatcher(Global.sprintf("{0}  {1}    BlinkCursor   {2}", indent, NamedPtr(DD__Target_EqRow), BlinkCursor_On));

                }
                // The drag-drop row is refreshed immediately through RefreshMe instead of being
                // queued.
                RefreshMe(indent, DD__Target_EqRow.Get_myView_Stk(false), true);

                return;
            }
            else
            {
                if (Debug_CursorBlink)
                {
                    DPrint(Global.sprintf("{0}  {1}    not ActiveNode or Eq Row:   {2}", indent, NamedPtr(DD__Target_EqRow), BlinkCursor_On), doColor);

                }


            }


            return;
        }

        /// <summary>
        /// Runs the startup steps in a fixed order: special characters, settings, font tables, then
        /// keyboard sizes. StartupTimerTick starts it on a background thread, and TimerTick calls
        /// it directly when it first sees a usable window before Initialized is set.
        /// </summary>
        public static Boolean DoInitializationStuff(string indent)
        {
            try
            {

                DPrint(Global.sprintf("{0} started", indent), doColor);
                

                ML.initSpecialChars(indent);
                DPrint(Global.sprintf("{0}   After   ML.initSpecialChars         done", indent), doColor);

                MySettings.Init(indent);
                DPrint(Global.sprintf("{0}   After   MySettings.Init             done", indent), doColor);

                {
                    FontMgr.BuildAllFontTables();
                    DPrint(Global.sprintf("{0}   After   FontMgr.BuildAllFontTables  done", indent), doColor);
                }

                {
                    SetupKeyboardSizes();
                    DPrint(Global.sprintf("{0}   After   APP.SetupKeyboardSizes      done", indent), doColor);
                }

                DPrint(Global.sprintf("{0} done", indent), doColor);

            }
            catch (Exception ex)
            {
                DumpException(ex, indent);

            }
            return false;
        }

        /// <summary>
        /// Both values are fixed. MiscTasks_background compares kNumSec_AutoSave with an elapsed
        /// span in milliseconds.
        /// </summary>
        public static int kNumSec_AutoSave { get { return 50; } }
        public static int kNumSec_AutoSaveForShared { get { return 2; } }


        /// <summary>
        /// The wrapper is created on first access with Debug_Hover as its argument. It keeps the
        /// clock reading taken when hover timing began; zero means no hover is being timed.
        /// </summary>
        private static get_set<long> ___Forms_Hover_atTicks { get {
                if (this___Forms_Hover_atTicks == null)
                {
                    this___Forms_Hover_atTicks = new get_set<long>(Debug_Hover);
                }
                return this___Forms_Hover_atTicks;
            } }

        public static long Forms_Hover_atTicks { get {  return (long)___Forms_Hover_atTicks.get; }
        }

        /// <summary>
        /// Writing 0, the default, disarms the hover check in TouchStateHandler, because that check
        /// only runs while the stored ticks are above zero.
        /// </summary>
        public static long setForms_Hover_atTicks(string indent, long t=0)
        {
            if (Debug_Timers || Debug_Hover)
            {
                // With the timer or hover debug flags on, every write is logged with a deep caller
                // trace so that stray resets can be traced back to their source.
                DebugStuff.MyDebug.DPrint_whereFrom(Global.sprintf("{0} Forms_Hover_atTicks <= {1} ", indent, t), DebugStuff.MyDebug.kDeepStack, "setForms_Hover_atTicks");

            }

            return (long)___Forms_Hover_atTicks.set_w_this(indent, t);
        }



        /// <summary>
        /// The control that hovering started over. Forms_MouseHover_Stop does not clear it, so it
        /// keeps the last control until the next start replaces it.
        /// </summary>
        private static get_set<object> ___Forms_Hover_Control { get {
                if (this___Forms_Hover_Control == null)
                {
                    this___Forms_Hover_Control = new get_set<object>(Debug_Hover);
                }
                return this___Forms_Hover_Control;
            } }

        public static object Forms_Hover_Control { get {  return ___Forms_Hover_Control.get; }
        }

        public static object setForms_Hover_Control(string indent, object t=null)
        {
            return ___Forms_Hover_Control.set_w_this(indent, t);
        }
        
        /// <summary>
        /// The point at which the hover started. It is passed to MyForms.CheckHoverTime together
        /// with the control, and Forms_MouseHover_Stop resets it to null.
        /// </summary>
        private static get_set<MyPoint> ___MouseTT_atPt { get {
                if (this___MouseTT_atPt == null)
                {
                    this___MouseTT_atPt = new get_set<MyPoint>(Debug_Hover);
                }
                return this___MouseTT_atPt;
            } }

        public static MyPoint MouseTT_atPt { get {  return (MyPoint)___MouseTT_atPt.get; }
        }

        public static MyPoint setMouseTT_atPt(string indent, MyPoint t=null)
        {
            return ___MouseTT_atPt.set_w_this(indent, t);
        }
        
        /// <summary>
        /// Starts as false, unlike the other hover wrappers, which take Debug_Hover.
        /// </summary>
        private static get_set<Boolean> ___Forms_MouseHover_IgnoreNextHoverToolTip { get {
                if (this___Forms_MouseHover_IgnoreNextHoverToolTip == null)
                {
                    this___Forms_MouseHover_IgnoreNextHoverToolTip = new get_set<Boolean>(false);
                }
                return this___Forms_MouseHover_IgnoreNextHoverToolTip;
            } }

        public static Boolean Forms_MouseHover_IgnoreNextHoverToolTip { get {  return ___Forms_MouseHover_IgnoreNextHoverToolTip.get; }
        }

        public static Boolean setForms_Hover_isDown(string indent, Boolean t=false)
        {
            return ___Forms_MouseHover_IgnoreNextHoverToolTip.set_w_this(indent, t);
        }
        
        /// <summary>
        /// Checks whether a pending hover or touch-hold has lasted long enough by passing the
        /// elapsed milliseconds to MyForms.CheckHoverTime. useTouchHold_ToolTips decides which
        /// start stamp is used.
        /// </summary>
        private static Boolean TouchStateHandler(string indent)
        {
            Boolean result = false;
            if (!useTouchHold_ToolTips)
            {
                // In mouse mode, a stamp of zero or less means nothing is being timed.
                // Forms_MouseHoverTimer_Start arms the stamp and Forms_MouseHover_Stop clears it.
                if (APP.Forms_Hover_atTicks > 0 )
                {
                    long dt = MyClk.calcDeltaTime_ms(APP.Forms_Hover_atTicks);
                    if (Debug_Timers || Debug_Hover)
                    {
                        DebugStuff.MyDebug.DPrint(Global.sprintf("{0}                           MouseHover time check: delta_ms {1,3}     MouseDown_atPt: {2,8}   APP.Forms_MouseHover_lastHoverPt: {3,8}",
                                    indent, dt, APP.MouseTT_atPt?.ToString(), APP.Forms_Hover_atTicks));

                    }
                    // The long delta is narrowed to int only at this call, so the debug line above
                    // prints the full value.
                    if (MyForms.CheckHoverTime(indent, Forms_Hover_Control, MouseTT_atPt, (int)dt)) { result = true; }
                }
            }
            else
            {
                // In touch-hold mode the start comes from DD__TouchHoldDownOccurred_at instead,
                // but the same hover control and point are passed to the check.
                if (APP.DD__TouchHoldDownOccurred_at > 0)
                {
                    int dt = (int)MyClk.calcDeltaTime_ms(APP.DD__TouchHoldDownOccurred_at);
                    if (Debug_Timers || Debug_Hover)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}DD__TouchHoldDownOccurred_at delta_ms: {1}  ", indent, dt), doColor);

                    }

                    if (MyForms.CheckHoverTime(indent, Forms_Hover_Control, MouseTT_atPt, dt)) { result = true; }

                }

            }
            return result;
        }

        /// <summary>
        /// Disarms hover timing by zeroing the start stamp and clearing the point. It does nothing
        /// when no hover is pending, so calling it again is harmless.
        /// </summary>
        public static void Forms_MouseHover_Stop(string indent)
        {
            if (Forms_Hover_atTicks > 0)
            {
                if (Debug_Timers || Debug_Hover)
                {
                    DebugStuff.MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1} ", indent,
                        Dynamics.NamedPtr(APP.Forms_Hover_Control)), doColor);

                }
                setForms_Hover_atTicks(indent, 0);
                setMouseTT_atPt(indent);
            }
        }


        /// <summary>
        /// Replaces the stored point with a new MyPoint each time rather than changing the existing
        /// one.
        /// </summary>
        public static void set_myAppRelativePt(int x, int y)
        {
            __myAppRelativePt = new MyPoint(x, y);

        }

        /// <summary>
        /// Only mouse mode arms the hover timer. In touch-hold mode TouchStateHandler reads
        /// DD__TouchHoldDownOccurred_at, so this call is skipped.
        /// </summary>
        public static void Forms_MouseHoverTimer_Start(string indent, object control, MyPoint lastHoverPt)
        {
            if (!useTouchHold_ToolTips)
            {
                APP.Forms_Hover_atTime = MyClk.Debug_RunTime_str();
                // A non-zero reading here is what makes TouchStateHandler start measuring on the
                // next tick.
                setForms_Hover_atTicks(indent, getFreeRunClkCurrent());


                setForms_Hover_Control(indent, control);
                setMouseTT_atPt(indent, lastHoverPt);
                // The same point is also copied into Forms_MouseHover_TT_Pt, outside the get_set
                // wrapper.
                APP.Forms_MouseHover_TT_Pt = lastHoverPt;
            }
        }


        /// <summary>
        /// The element held down for auto-repeat. Setting a non-null value stamps keyDownTime_ms,
        /// which HandleRepeating measures its first repeat from. Setting null keeps the old stamp.
        /// </summary>
        public static MyBase LB_Down_ForRepeat
        {
            get { return APP.___LB_down; }
            set
            {
                if (value != null)
                {
                    APP.keyDownTime_ms = MyClk.CurrentRunTime_millis();
                }
                APP.___LB_down = value;
            }
        }
        /// <summary>
        /// Shares keyDownTime_ms with LB_Down_ForRepeat, so a new key press also resets the timing
        /// base for the held element.
        /// </summary>
        public static object KeyDown_ForRepeatHandling
        {
            get { return APP.___KeyStuff_Presses; }
            set
            {
                if (value != null)
                {
                    APP.keyDownTime_ms = MyClk.CurrentRunTime_millis();
                }
                APP.___KeyStuff_Presses = value;
            }
        }

        /// <summary>
        /// Set with kDontDebugThis so the writes made on every tick are not logged.
        /// </summary>
        private static get_set<Boolean> ___didSomething_inTimer { get {
                if (this___didSomething_inTimer == null)
                {
                    this___didSomething_inTimer = new get_set<Boolean>(get_set<Boolean>.kDontDebugThis);
                }
                return this___didSomething_inTimer;
            } }

        public static Boolean didSomething_inTimer { get {  return ___didSomething_inTimer.get; }
        }

        /// <summary>
        /// Writes are attributed to the name returned by __METHOD__(), which is passed as the
        /// source.
        /// </summary>
        public static Boolean setdidSomething_inTimer(string indent, Boolean t, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            return ___didSomething_inTimer.set_from(indent, t, __METHOD__());
        }


        /// <summary>
        /// Background counterpart of TimerTick. It names its thread "BG:" only on the first call,
        /// then processes the background to-do queue.
        /// </summary>
        public static void BG__TimerTick()
        {
            string indent = "BG: ";
            if (doBGNameOnce)
            {
                MyThread.theThreadName = "BG:";
            }
            doBGNameOnce = false;

            if (Debug_TimerSemphore)
            {
                DPrint(Global.sprintf("{0}BG__TimerTick          ", indent), doColor);

            }


            BG__HandleToDoTasks();
        }
        /// <summary>
        /// Main-thread tick. Until StartupTimerTick clears waitForStartupTimer it does nothing, and
        /// once initialized it runs every handler in order, recording whether any of them acted.
        /// </summary>
        public static void TimerTick(string indent)
        {

            InMainThread = true;

            if (waitForStartupTimer )
            {
                DPrint(Global.sprintf("{0}waitForStartupTimer ", indent), doColor);

                return;
            }
            if (crashIt)
            {
                m_Quit(null);
            }

            if (Debug_TimerSemphore)
            {
                DPrint_Output(Global.sprintf("{0}TimerTick ", indent), doColor);
            }

            // Work from any other thread is refused, because the handlers below touch window and
            // view state.
            if (!VerifyMainThread(indent))
            {
                DPrint(Global.sprintf("{0}TimerTick  {1}         wrong thread that shouldn't happen but I can't find it so 'self protecting code' is used here", indent, MyCurrentWindowSize.ToString()), doColor);
                return;
            }

            try
            {
                Orientation_isPortrait_DoUpdate();

                {
                    // A resize is detected by comparing the cached MyCurrentWindowSize with the
                    // live window. The doResizeOnce flag forces one pass even when the sizes
                    // match.
                    if (MyCurrentWindowSize.Width != _myMainWindow.Width ||
                        MyCurrentWindowSize.Height != _myMainWindow.Height ||
                        doResizeOnce)
                    {
                        doResizeOnce = false;
                        DPrint_Output(Global.sprintf("{0}Saw resized window  APP._myMainWindow:  {1}:{2} ",
                            indent,
                            APP._myMainWindow.Width, APP._myMainWindow.Height
                        ), doColor);


                        if (_myMainWindow.Width != 0 && _myMainWindow.Height != 0 && _myMainWindow.Width < _myMainWindow.Height)
                        {
                            MyDebug.DPrint(Global.sprintf("{0}window attempting to resize into a 'portrait' shape: {1}:{2}", indent, _myMainWindow.Width, _myMainWindow.Height), doColor);

                        }

                        // Negative dimensions are clamped to 0 before caching. For example, a
                        // reported -1 x 600 is stored as 0 x 600.
                        setMyCurrentWindowSize(indent, new MySize(System.Math.Max(0, _myMainWindow.Width),
                            System.Math.Max(0, _myMainWindow.Height) ));

                        // The first tick that sees a width above 1 sets Initialized before running
                        // DoInitializationStuff on this thread. Later resizes skip this step
                        // because Initialized is already true.
                        if (_myMainWindow.Width > 1 && !Initialized)
                        {
                            setInitialized(indent, true);

                            DPrint(Global.sprintf("Start generic myTimer" ), doColor);
                            
                            DoInitializationStuff(indent);

                        }
                        // The platform resize is applied only once UserSpace_VS exists.
                        if (UserSpace_VS != null)
                        {
                            DPrint(Global.sprintf("{0}APP.UserSpace_VS != null", indent), doColor);

                            HandlePlatformResize(indent);
                        }
                    }

                }

                HandleWindowsSizeStuff(indent);

                // The flag is cleared before the handlers run, so after them it shows only what
                // this tick did.
                setdidSomething_inTimer(indent, false);                 // start the timer tick method

                if (Initialized)
                {
                    {
                        MyPhysicalView.checkMouseHover();

                    }
                         
                    // Each handler has its own if, so every handler runs on every tick even after
                    // an earlier one has returned true.
                    if (HandleBackgoundStartup(indent)) { setdidSomething_inTimer(indent, true); }

                    if (HandleTouches(indent)) { setdidSomething_inTimer(indent, true); }
                    if (HandleToDoTasks(indent))
                    {
                        setdidSomething_inTimer(indent, true);
                    }
                    if (HandleMiscTimedTasks()) { setdidSomething_inTimer(indent, true); }
                    

                    if (HandleRepeating(indent)) { setdidSomething_inTimer(indent, true); }
                    if (HandleRepeating_IOS(indent)) { setdidSomething_inTimer(indent, true); }


                    if (HandleHighlight(indent)) { setdidSomething_inTimer(indent, true); }


                    // When any handler acted, the idle count reached so far is kept in
                    // idleTickCnt_last and the count restarts at zero.
                    if (didSomething_inTimer)
                    {
                        idleTickCnt_last = idleTickCnt;
                        idleTickCnt = 0;
                    }
                }

            }




            catch (Exception ex)
            {
                // InMainThread is cleared both here and after the catch, so the flag ends false
                // whether or not the tick threw.
                InMainThread = false;

                Global.DumpException(ex, "");

            }

            InMainThread = false;
            return;
        }

        /// <summary>
        /// Resizes the project to the cached window size only when Resize_MainWindow reports that
        /// the main window changed. The result is always false, so the caller does not count this
        /// as work.
        /// </summary>
        public static Boolean HandlePlatformResize(string indent)
        {
            if (TheMathApp.MainWindow.Resize_MainWindow(indent))
            {
                TheMathApp.MainWindow.Resize_Project(indent, MyCurrentWindowSize);
            }
            return false;
        }
        public static Boolean HandleWindowsSizeStuff(string indent)
        {
            return false;

        }
        /// <summary>
        /// One-shot. The first tick that sees BackgoundStartup queues keyboard initialization as
        /// background work and clears the flag, so later ticks do nothing here.
        /// </summary>
        public static Boolean HandleBackgoundStartup(string indent)
        {
            Boolean result = false;

            if (APP.BackgoundStartup)
            {
                addMyToDo(indent, APP.eBG__ToDo.eInit_Keyboards);

                APP.BackgoundStartup = false;
                result = true;
            }

            return result;
        }

        public static Boolean HandleRepeating_IOS(string indent)
        {
            Boolean result = false;
            return result;
        }
                
        /// <summary>
        /// Re-fires the tap on a held element every keyRepeatInterval_ms while LB_Down_ForRepeat is
        /// set. Which node receives the tap depends on whether the element is a node, a button or a
        /// stack.
        /// </summary>
        public static Boolean HandleRepeating(string indent)
        {
            Boolean result = false;
            Boolean doTimingCheck = false;
            if (APP.LB_Down_ForRepeat != null)
            {
                if (MyClk.CurrentRunTime_millis() > APP.keyDownTime_ms + APP.keyRepeatInterval_ms)
                {
                    // The stamp moves forward by exactly one interval, not to the current time,
                    // which keeps the rhythm steady. Example: stamp 1000, interval 100 and a tick
                    // at 1450 fire once and move the stamp to 1100, so the ticks after it fire
                    // again until the stamp catches up.
                    APP.keyDownTime_ms += APP.keyRepeatInterval_ms;    // must call this first!! or 'MyEntry' will loop
                    MyDebug.DPrint_Output(Global.sprintf("{0}LB_down: {1}", indent, NamedPtr(APP.LB_Down_ForRepeat)), doColor);

                    MyBase b = APP.LB_Down_ForRepeat;
                    if (b.myType.isMyNode)
                    {
                        MyNode node = (MyNode)b;
                        node.MyNode_Tapped(indent, APP.LB_Down_ForRepeatHandling_pt, doTimingCheck);

                    }
                    else if (b.myType.isMyButton)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}isMyButton, get the node for action   {1} ", indent, NamedPtr(b)), doColor);
                        // A button is not tapped itself; the tap goes to its child node, and is
                        // dropped if the button has none.
                        MyBase child = b.GetChild_myNode();
                        if (child != null)
                        {
                            MyNode node = (MyNode)child;
                            node.MyNode_Tapped(indent, APP.LB_Down_ForRepeatHandling_pt, doTimingCheck);
                        }

                    }
                    else if (b.myType.isMyStack)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}isMyStack  {1} ", indent, NamedPtr(b)), doColor);
                        if (b.isEditable || b.isSelectable)
                        {

                            // An editable or selectable stack with no child node first gets a
                            // blank EmptyBox placeholder, so the repeated tap has a node to land
                            // on.
                            MyBase node = b.GetChild_myNode();
                            if (node == null)
                            {
                                b.CreateBlankForCursor(indent, Entity.EmptyBox, null);
                            }
                            node = b.GetChild_myNode();
                            if (node != null)
                            {
                                ((MyNode)node).MyNode_Tapped(indent, APP.LB_Down_ForRepeatHandling_pt, doTimingCheck);
                            }
                        }
                        else
                        {
                            MyDebug.DPrint(Global.sprintf("{0}isMyStack  not editable or selectable {1} ", indent, NamedPtr(b)), doColor);

                        }
                    }

                    // Returns true whenever an interval has passed, even if no node ended up being
                    // tapped.
                    result = true;
                }
            }

            return result;
        }
        /// <summary>
        /// Wraps the hover and touch-hold check so that it runs under the main-thread prefix and
        /// counts as work when it fires.
        /// </summary>
        public static Boolean HandleMiscTimedTasks()
        {
            Boolean result = false;
            if (TouchStateHandler(APP.kMainThreadPrefix)) { result = true; }

            return result;
        }
        public static bool MiscTasks_background()
        {
            // Local autosave needs a changed page and more than 5 seconds since the
            // autoSave_timeSinceLast_sec stamp; the stamp is updated even when autosave is disabled.
            if (PageChanged != null && MyClk.CurrentRunTime_sec() - autoSave_timeSinceLast_sec > 5)
            {
                if (AutoSaveEnabled)
                {
                    addMyToDo("background: ", APP.eToDo.eAutoSaveFile_Local, PageChanged);

                }

                // The field is set to the current run time here, and the test above measures the
                // elapsed span from it.
                autoSave_timeSinceLast_sec = MyClk.CurrentRunTime_sec();
            }

            Boolean result = false;
            String indent = APP.kMainThreadPrefix;
            // The cloud steps run only while a user is connected. result is never set, so the
            // method always returns false.
            if (TMA_Cloud.xCloud.isConnected_User(null))
            {
                /// Wait until 'ping' finishes before sending another.
                TimeSpan waitBeforeNextPing;
                // A non-negative span means the scheduled ping time has arrived. A ping is also
                // skipped while MyTcpClient is busy, so ping sends do not overlap.
                waitBeforeNextPing = DateTime.UtcNow - APP.nextPingToSendTime;
                if (waitBeforeNextPing.TotalSeconds >= 0 && !MyTcpClient.isBusy )
                {
                    if (Debug_BackgroundPing) { DPrint_Output(Global.sprintf("{0} do ping ------------ {1}", indent, APP.nextPingToSendTime.ToLocalTime().ToString()), doColor); }
                    xCloud.Send_MyPing_Async(indent);
                }

                // The cloud autosave runs once nextPendingSaveTime is more than kNumSec_AutoSave
                // (50) milliseconds in the past. Then UpdateNextPendingSaveTime moves that time.
                if ((DateTime.UtcNow - APP.nextPendingSaveTime).TotalMilliseconds > kNumSec_AutoSave)
                {
                    {
                        MyForms.Form_Picker.PendingCloudFileSave.doTheAutoSave("Timer: ");

                    }
                    xCloud.UpdateNextPendingSaveTime();
                }
                if ((DateTime.UtcNow - nextShareFileCheckTime).TotalSeconds > 0)
                {
                    // The next check time is moved forward before the header colors are updated.
                    TMA_Cloud.xCloud.UpdateNextShareFileCheckTime();

                    // Only open shared files owned by others have their grab-bar header colors
                    // updated.
                    MyLinkedList<MyPageDiag> col = MyForms.Form_Editor.getOpenSharedFiles_OtherOwners(kMainThreadPrefix);
                    if (isValid(col))
                    {
                        foreach (MyPageDiag item in col)
                        {

                            MyGrabBar.HandleHeaderColors(indent, item);
                        }
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Clears a pressed button's highlight once it has been held longer than
        /// keyHightlightInterval_ms, then queues a redraw of the button.
        /// </summary>
        public static Boolean HandleHighlight(string indent)
        {
            Boolean result = false;
            long interval;
            if (Button_DownAt > 0 && Selected_Button != null)
            {
                interval = APP.keyHightlightInterval_ms;
                if (Enable_ShowTouches && ShowTouchPt != null)
                {
                    // While touches are shown the highlight timeout is a quarter as long; for
                    // example, an interval of 400 ms would become 100 ms.
                    interval = APP.keyHightlightInterval_ms / 4;
                }

                if (MyClk.calcDeltaTime_ms(Button_DownAt) > interval)
                {
                    MyView_Stk b = Selected_Button;
                    if (b != null)
                    {
                        MyForms.MyControl_Button c = b.getMyControlButton();
                        if (c != null)
                        {
                            if (c.leaveHighlighted)
                            {
                                // A button that is set to stay highlighted keeps its selection and
                                // DownAt, so the method returns true on every tick without
                                // clearing anything.
                                return true;
                            }
                        }

                        // Selection, touch point, touch mode and DownAt are all reset before the
                        // refresh is queued, so the redraw shows the button without its highlight.
                        setSelected_Button(indent, null);
                        setShowTouchPt(indent, null);
                        setShowTouchPt_mod(indent, APP.eShowTouchType.eNormal);
                        Button_DownAt = 0;

                        addMyToDo(indent, APP.eToDo.eRefreshMB, b);

                    }
                    result = true;

                }
            }

            return result;
        }


        //??!! We cannot restart the timer randomly because it will destroy the 
        // carefully controled time intervals; so leave this on the main thread so 
        // we can test the timing:
    public static Boolean StartupTimerTick()
        {

            // Reruns on every startup timer firing. Initialization happens once the window reports
            // a width above 1, and afterwards the timer action switches to the main tick.
            String indent = "StartupTimerTick(): ";


            if (Debug_TimerSemphore)
            {
                DPrint(Global.sprintf("{0}    MyMainWindow.MyWidth: {1}", indent, MyMainWindow.MyWidth), doColor);
            }
            try
            {
                // Here the size is read from MyWidth/MyHeight, while TimerTick reads
                // _myMainWindow.Width/Height.
                if (MyCurrentWindowSize.Width != MyMainWindow.MyWidth || MyCurrentWindowSize.Height != MyMainWindow.MyHeight)
                    {
                    setMyCurrentWindowSize(indent, new MySize(MyMainWindow.MyWidth, MyMainWindow.MyHeight));
                    if (MyMainWindow.MyWidth > 1 && doInitOnce)
                    {

                        // The cached size is then written again from _myMainWindow, with negative
                        // dimensions clamped to 0 as in TimerTick.
                        setMyCurrentWindowSize(indent, new MySize(System.Math.Max(0, _myMainWindow.Width),
                            System.Math.Max(0, _myMainWindow.Height)));

                        // Initialized is set here first, so TimerTick does not run
                        // DoInitializationStuff a second time on the main thread.
                        setInitialized(indent, true);
                        doInitOnce = false;
                        DPrint(Global.sprintf("{0}      Entity.init_Entity", indent), doColor);

                        // Entity initialization runs on this thread and finishes before the
                        // background initialization begins.
                        Entity.init_Entity(indent);
                        DPrint(Global.sprintf("{0}      Entity.init_Entity          done", indent), doColor);

                        // DoInitializationStuff runs in the background, so fonts and keyboard
                        // sizes may still be loading when Init_Main runs.
                        MyThread.doInBackground(indent, APP.DoInitializationStuff);


                        DPrint(Global.sprintf("{0}      DoInitializationStuff started", indent), doColor);

                        DPrint(Global.sprintf("{0}Initialized: {1}    AfterDoneWithInitialization: {2}    doThisOnce: {3}        ",
                                indent, Initialized, AfterDoneWithInitialization, doThisOnce), doColor);

                        GotWindowSize = true;


                        Init_Main((MyMainWindow)_myMainWindow);

                    }

                }

                DPrint(Global.sprintf("{0}Initialized: {1}    AfterDoneWithInitialization: {2}    doThisOnce: {3}        ",
                            indent, Initialized, AfterDoneWithInitialization, doThisOnce), doColor);

                // Runs once after initialization. It points the startup timer at MyTimer_Tick with
                // TaskTimerInterval_ms, then opens the waitForStartupTimer gate that makes
                // TimerTick return early.
                if (Initialized && doThisOnce)
                {
                    doThisOnce = false;

                    myStartupTimer.newAction(indent, MyTimer_Tick, TaskTimerInterval_ms);

                    waitForStartupTimer = false;
                }
            }
            catch (Exception ex)
            {
                DumpException(ex, "");
            }

            return true;    // always repeat from MyMainWindow.cs
        }

        public static void NotifyTick()
        {
        }

    }

}
