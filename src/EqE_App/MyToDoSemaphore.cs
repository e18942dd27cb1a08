/*
 * Queues timer and event codes for a single long-running consumer loop, which turns each code into
 * an APP tick handler call, mostly on the UI thread. addItem coalesces input: it drops cursor
 * ticks while startup pauses blinking, and skips any code equal to the most recently queued one.
 * doConsumeEvents starts doTheTimerLoop on a thread-pool task. The loop blocks on the queue
 * forever and discards everything except background items while ios_notActivated is set.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.XPath;


using System.Runtime.CompilerServices;

using DebugStuff;
using static DebugStuff.MyDebug;
using static DebugStuff.Global;

namespace EqE_App
{
    internal class MyToDoSemaphore
    {
        static int skipped = 0;

        /// <summary>
        /// none and button_touched have no case in the loop, so taking them off the queue does
        /// nothing.
        /// </summary>
        public enum eWhatAction 
            {
                none, 
                startup,
                background,
                task,
                cursor,
                button_touched,
                
                notifiy,
            };
            
        
        /// <summary>
        /// Backing field for bc, created on first access.
        /// </summary>
        static BlockingCollection<eWhatAction> ___bc = null;
        
        public static bool ios_notActivated  = false;
        public static bool Debug_notActivated = false;

        
        /// <summary>
        /// Adds an action code unless it is a cursor tick during the startup blink pause, or the
        /// same code as the most recently queued item.
        /// </summary>
        public static void addItem( string indent,
            eWhatAction eAct,
            [CallerMemberName]  string m = "",
            [CallerFilePath]    string s = "",
            [CallerLineNumber]  int    n = 0
            
            ) 
        {
            if (eAct == eWhatAction.cursor && APP.StartupPauseCursorBlink == true)
            {
                if (APP.Debug_TimerSemphore)
                {MyDebug.DPrint( sprintf("{0} skipped eWhatAction.cursor",indent));}
                return;
            }
            
            // Compares against the last element of a snapshot. Example: queue [startup, cursor]
            // plus cursor is skipped, plus task is queued. Only adjacent repeats are merged, so
            // [cursor, task] plus cursor is still added.
            if (bc.Count > 0)
            {
                var ary        = bc.ToArray();
                var __hold_cnt = ary.Length;
                
                if (APP.Debug_TimerSemphore)
                {DPrint( sprintf("{0} ary.Length {1} ", indent , __hold_cnt));}
            
                if (
                     __hold_cnt > 0
                  && ary[__hold_cnt-1] == eAct
                )
                {
                    skipped++;
                    
                    if (APP.Debug_TimerSemphore)
                    {DPrint( sprintf("{0} skipped {1}",indent, eAct));}
                    return;
                }
            }
            
            if (APP.Debug_TimerSemphore)
            {DPrint_whereFrom(sprintf("{0} addItem( {1} )  bc.count {2}",indent, eAct, bc.Count));}
            // skipped counts consecutive repeats dropped and is reset on each real add.
            skipped = 0;
            bc.Add(eAct);
        }
        
        public static BlockingCollection<eWhatAction> bc
        {
            get
            {
                if (___bc == null)
                {
                    ___bc = new BlockingCollection<eWhatAction>();
                }
                
                return ___bc;
            }
        }
        
        public static async void doConsumeEvents(string indent)
        {
            await BC_ConsumeEvents(indent);
        }
        
        /// <summary>
        /// In the isCrm branch the loop is started from inside a UI-thread callback and not
        /// awaited, so this task finishes at once. In the other branch it awaits a loop that never
        /// returns.
        /// </summary>
        private static async Task BC_ConsumeEvents(string indent)
        {
            if (APP.isCrm)
            {
                MyThread.myRunOnUIThread(
                () =>
                {
                    Task.Run(
                    () =>
                    {
                        doTheTimerLoop();
                    }
                    );
                }
                );
            }
            else
            {
                await Task.Run
                (
                ()=>
                    doTheTimerLoop()
                );
            }
        }
        
        /// <summary>
        /// The outer while restarts consumption after an exception escapes the foreach. An item
        /// already taken when the exception hit is not retried.
        /// </summary>
        public static void doTheTimerLoop()
        {
            bool debug_this = false;
            string indent = "TimerLoop: ";
            while (true)
            {
                try{
                foreach (var eAction in bc.GetConsumingEnumerable())
                {
                    // While not activated, every item except background is consumed and discarded,
                    // not requeued.
                    if (eAction != eWhatAction.background && MyToDoSemaphore.ios_notActivated == true)
                    {
                        if (MyToDoSemaphore.Debug_notActivated)
                        {DPrint( sprintf("{0} ios_notActivated", indent ));}
                        continue;
                    }

                    if (debug_this )
                    {
                        DPrint( sprintf("{0} Got Item from Semaphore: {1}", indent, eAction.ToString() ));
                    }
                    
                    switch(eAction)
                    {
                    case eWhatAction.startup:
                    {
                        if (debug_this )
                        {
                            DPrint( sprintf("{0} calling eWhatAction.startup", indent ));
                        }
                        
                        MyThread.myRunOnUIThread(
                            ()=>
                            {
                                if (debug_this )
                                {
                                    DPrint( sprintf("{0} calling APP.StartupTimerTick in UIThread", indent ));
                                }
                                APP.StartupTimerTick();
                            }
                            );

                        break;
                    }
                    case eWhatAction.task:
                    {
                        if (debug_this )
                        {
                            DPrint( sprintf("{0} calling eWhatAction.task", indent ));
                        }
                        
                        MyThread.myRunOnUIThread(
                            ()=>
                            {
                                if (debug_this )
                                {
                                    DPrint( sprintf("{0} calling APP.TimerTick in UIThread", indent ));
                                }
                                APP.TimerTick("Task: ");
                            }
                            );

                        break;
                    }
                    case eWhatAction.cursor:
                    {
                        if (debug_this )
                        {
                            DPrint( sprintf("{0} calling eWhatAction.cursor   APP.ToDoSync_FIFO.Count {1}", indent, APP.ToDoSync_FIFO.Count ));
                        }
                        
                        var foundButton = false;
                        foreach(var item in APP.ToDoSync_FIFO.ToArray())
                        {
                            if (item == null)
                            {
                                break;
                            }
                            if (item._myToDo == APP.eToDo.eButton_Char)
                            {
                                foundButton = true;
                                break;
                            }
                        }	

                       if (APP.StartupPauseCursorBlink || foundButton == true)
                        {
                        	// continue moves on to the next queued item, so the skipped tick is
                        	// simply dropped.
                        	continue;
                        }
                          
                    MyThread.myRunOnUIThread(
                            ()=>
                            {
                                if (debug_this )
                                {
                                    DPrint( sprintf("{0} calling APP.CursorTick in UIThread", indent ));
                                }
                                APP.CursorTick();
                            }
                            );
                       
                        break;
                    }
                    // Unlike the other cases, NotifyTick runs directly on the loop thread, not
                    // through myRunOnUIThread.
                    case eWhatAction.notifiy:
                    {
                        APP.NotifyTick();
                        break;
                    }
                    case eWhatAction.background:
                    {
                        if (debug_this )
                        {
                            DPrint( sprintf("{0} calling eWhatAction.background", indent ));
                        }
                        
			        	// Background ticks are dropped while startup pauses cursor blinking.
			        	if (APP.StartupPauseCursorBlink == false)
			            {
                            MyThread.myRunOnUIThread(
                                ()=>
                                {
                                    if (debug_this )
                                    {
                                        DPrint( sprintf("{0} calling APP.BG__TimerTick", indent ));
                                    }
                                    APP.BG__TimerTick();
                                }
                                );
                        }

                        break;
                    }
                    } // switch
                }
                }catch(Exception ex)
                {
                    // Logged without asserting; the while loop then resumes consuming.
                    DebugStuff.Global.DumpException_no_Assert(ex);
                }
            }
            
        }
    }
}
