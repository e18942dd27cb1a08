/*
 * Static threading helpers for the app. The myRunOnUIThread overloads queue an action onto the
 * main thread through either the single physical view or a given view, and drop it when that view
 * is null. doInBackground runs an action on a thread-pool task, follows it with an optional
 * completion callback on that same background thread, and logs any exception. theThreadName reads
 * the current thread's name and sets it, logging any failure.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

using DebugStuff;

using System.Runtime.CompilerServices;

using static DebugStuff.MyDebug;
using static DebugStuff.Global;

namespace EqE_App
{
	public static class MyThread
	{
	
		public static int ThreadNum = 1;
		public static string PushedThread_Name  = "";

        /// <summary>
        /// When no physical view exists yet, the action is silently dropped rather than run or
        /// deferred.
        /// </summary>
        static internal void myRunOnUIThread(
            System.Action action,
            [CallerMemberName]  string m = "",
            [CallerFilePath]    string s = "",
            [CallerLineNumber]  int    n = 0
            )
        {
                var dh = MyView_Stk_Page.__THE_ONLY_PHYS_VIEW__;
                if (dh != null)
                {
					dh.InvokeOnMainThread(
						() =>
						{
							action.Invoke();
                		}
					);
                }
        }

        static internal void myRunOnUIThread(
            MyPhysicalView sync,
            System.Action action,
            [CallerMemberName]  string m = "",
            [CallerFilePath]    string s = "",
            [CallerLineNumber]  int    n = 0
            )
        {
                if (sync != null)
                {
					sync.InvokeOnMainThread(
						() =>
						{
							action.Invoke();
                		}
					);
                }
        }

        /// <summary>
        /// Fire-and-forget: the caller cannot await it. The bool returned by action does not decide
        /// whether onComplete runs.
        /// </summary>
        static public async void doInBackground(
			string indent,
            System.Func<string, bool> action,
            System.Action onComplete = null
            )
        {
            await __doInBackground(indent, action, onComplete);
        }


        private static async Task __doInBackground(
			string indent,
            Func<string,bool> action,
            Action onComplete
            )
        {
            // onComplete runs only if action returns without throwing. Any exception from either
            // is logged here instead of reaching the caller.
            await Task.Run(() =>
            {
                try
                {
                	action(indent);
                	
                	if (onComplete != null)
                	{
                    	onComplete();
                	}
                	
                }
                catch (Exception ex)
                {
                    Global.DumpException(ex);
                }
            });            
        }
		
        public static String theThreadName
        {
            get
            {
                return Thread.CurrentThread.Name;
            }
            // Empty or invalid names are ignored, and a name equal to the current one is not
            // rewritten. Failures are logged with both the new and the previous name.
            set
            {
                string last = "";
                try
                {
                    if (APP.isValid(value))
                    {
                        last = Thread.CurrentThread.Name;
                        if (last != value)   // test here to prevent: Error writing CurrentThread.Name with 'with_Lock'        was: 'with_Lock
                        {
                            Thread.CurrentThread.Name = value;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MyDebug.DPrint(sprintf(" Error writing CurrentThread.Name with '{0}'       was: '{1}'", value, last));
                    MyDebug.DPrint_whereFrom(sprintf(" Exception reason: {0}", ex.Message));
                }
            }
        }
        
	}
}
