using System;
using System.Threading;
using DebugStuff;

namespace EqE_App
{
	/// <summary>
	/// The program's periodic timers. A tick runs on a pool thread, so the tick actions only
	/// post work (MyToDoSemaphore.addItem, MyThread.myRunOnUIThread); a tick that is still
	/// running when the next one is due is skipped rather than run twice at once.
	/// </summary>
	public static class MyTimerTasks
	{
		public class MyTimer
		{
			public string name;
			public int interval_ms;
			Action __action;
			Timer __timer;
			int __busy = 0;

			public MyTimer(string indent, string _name, int _interval_ms, Action action)
			{
				name = _name;
				interval_ms = _interval_ms;
				__action = action;
				__timer = new Timer(onTick, null, interval_ms, interval_ms);
			}

			void onTick(object state)
			{
				if (Interlocked.Exchange(ref __busy, 1) == 1) { return; }
				try { __action?.Invoke(); }
				catch (Exception ex) { MyDebug.DPrint($"{name} timer: {ex}"); }
				finally { Interlocked.Exchange(ref __busy, 0); }
			}

			/// <summary>
			/// Swaps the tick action, e.g. the startup timer becomes the main task timer once the
			/// program is initialised, and restarts the period.
			/// </summary>
			public void newAction(string indent, Action action, int _interval_ms)
			{
				MyDebug.DPrint($"{indent}{name} timer: new action {action.Method.Name}  every {_interval_ms} ms");
				__action = action;
				interval_ms = _interval_ms;
				__timer.Change(interval_ms, interval_ms);
			}
		}

		public static MyTimer CreateAndRun_Timer(string indent, string name, int interval_ms, Action tick)
		{
			MyDebug.DPrint($"{indent}{name} timer every {interval_ms} ms");
			return new MyTimer(indent, name, interval_ms, tick);
		}

		public static void delay(int ms)
		{
			Thread.Sleep(ms);
		}
	}
}
