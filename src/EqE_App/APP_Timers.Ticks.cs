/*
 * Runs the app's periodic work from timers that InitTimerAsync starts only once. The startup,
 * background and cursor ticks do no work themselves; each queues an action kind on
 * MyToDoSemaphore. The cursor action is handled by CursorTick, which sets up a newly activated
 * cursor, blinks the current one, or turns it off.
 */
using System;
using MathNet.Numerics;
using System.Timers;
using MathNet.Numerics.Statistics;
using DebugStuff;

namespace EqE_App
{
    public static partial class APP
    {
        /// <summary>
        /// Checks are ordered: a pause skips everything, and a pending New_ActiveNode wins over
        /// blinking. The old cursor is turned off and the new one set up, blinking resumes with the
        /// cursor on, and New_ActiveNode is cleared last so the next tick blinks instead of setting
        /// up again.
        /// </summary>
        public static void CursorTick()
        {
            string indent = "CursorTick: ";

            if (Debug_CursorBlink)
                MyDebug.DPrint($"{indent}here");

            if (PauseCursorBlink)
            {
                if (Debug_CursorBlink)
                    MyDebug.DPrint($"{indent}CursorBlink is paused");
                return;
            }


            if (New_ActiveNode != null)
            {
                if (Debug_CursorBlink)
                    MyDebug.DPrint($"{indent}SetupNew_Cursor: {Dynamics.NamedPtr(New_ActiveNode)}  ");
                TurnCurrentCursorOff(indent);
                SetupNew_Cursor(indent);
                setPauseCursorBlink(indent, false);
                setisCursorOn(indent, true);
                setNew_ActiveNode(indent, null);

                if (Debug_CursorBlink)
                    MyDebug.DPrint($"{indent}After SetupNew_Cursor");
            }

            else if (isCursorEnabled)
            {
                if (Debug_CursorBlink)
                    MyDebug.DPrint($"{indent}Before BlinkCursor   BlinkCursor_On: {BlinkCursor_On}");
                if (Debug_CursorBlink)
                    Dump_UserSpace(indent);

                BlinkCursor(indent);

                if (Debug_CursorBlink)
                    MyDebug.DPrint($"{indent}After BlinkCursor:      {(BlinkCursor_On ? "On" : "Off")}    {Dynamics.NamedPtr(ActiveNode)}");

            }
            else
            {
                if (Debug_CursorBlink)
                    MyDebug.DPrint($"{indent}!isCursorEnabled");
                // Turning off only when isCursorOn is set means later ticks with the cursor
                // disabled do nothing but log.
                if (isCursorOn)
                {
                    TurnCurrentCursorOff(indent);
                    setisCursorOn(indent, false);
                }
                else if (Debug_CursorBlink)
                    MyDebug.DPrint($"{indent}!isCursorOn");
            }
        }

        /// <summary>
        /// Integer division truncates. For example, with a 100 ms startup interval, 250 ms gives 2
        /// ticks and anything under 100 ms gives 0.
        /// </summary>
        public static int TimerTicksForMS(int ms)
        {
            int ret = ms / StartupTimerInterval_ms;
            return ret;

        }

        public static void timer_2_sec()
        {
            MyDebug.DPrint($"triggered {my_tick_cnt++} times");
        }

        private static void MyProgressTimer_Tick()
        {

        }

        /// <summary>
        /// Queues the cursor action instead of touching the cursor from the timer callback.
        /// </summary>
        static private void MyCursorTimer_Tick()
        {
            MyToDoSemaphore.addItem("cursor-timer-tick: ", MyToDoSemaphore.eWhatAction.cursor);
        }

        static public void MyStartupTimer_Tick()
        {
            MyToDoSemaphore.addItem("startup-timer-tick: ", MyToDoSemaphore.eWhatAction.startup);
        }

        static private void MyCrm__Timer_Tick()
        {
            MyDebug.DPrint($"{""} MyCrm__Timer_Tick");

            // DoNothing is run through the UI-thread helper and bracketed by log lines.
            MyThread.myRunOnUIThread(() =>
            {
                MyDebug.DPrint($"{""} APP.DoNothing(null); ");
                DoNothing(null);
                MyDebug.DPrint($"{""} after APP.DoNothing(null); ");

            });

            MyDebug.DPrint($"{""} MyCrm__Timer_Tick --------------- Ended");
        }


        static private void MyBG__Timer_Tick()
        {
            // background operations

            MyToDoSemaphore.addItem("background-timer-tick: ", MyToDoSemaphore.eWhatAction.background);

        }


        /// <summary>
        /// Hands TimerTick to the UI thread instead of running it on the timer callback.
        /// </summary>
        private static void MyTimer_Tick()
        {
            MyThread.myRunOnUIThread(() =>
            {
                TimerTick($"MyTimer_Tick: ");
            });
        }


        public static void InitTimerAsync(string indent)
        {
            MyDebug.DPrint($"{indent}");

            MyDebug.DPrint($"{indent} InitTimerAsync");

            // The flag is cleared before any timer is created, so repeated calls only log. Four
            // timers start here: progress, startup, background and cursor.
            if (APP.InitTimerAsync_ONCE)
            {
                APP.InitTimerAsync_ONCE = false;

                MyDebug.DPrint($"{indent} Start all the timers");

                myProgressTimer = MyTimerTasks.CreateAndRun_Timer(indent, "Progress", ProgressTimerInterval_ms, MyProgressTimer_Tick);

                myStartupTimer = MyTimerTasks.CreateAndRun_Timer(indent, "Startup", StartupTimerInterval_ms, MyStartupTimer_Tick);

                myBG_Timer = MyTimerTasks.CreateAndRun_Timer(indent, "Background", BG__TimerInterval_ms, MyBG__Timer_Tick);

                myCursorTimer = MyTimerTasks.CreateAndRun_Timer(indent, "Cursor", CursorTimerInterval_ms, MyCursorTimer_Tick);

                MyDebug.DPrint($"{indent} Started all the timers");
            }
        }




    }

}
