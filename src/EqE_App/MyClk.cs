using System;
using System.Diagnostics;

namespace EqE_App
{
	/// <summary>
	/// Run-time clock. Times are TimeSpan ticks (100 ns) since the program started; 0 means
	/// "not set". The ref forms measure from the given time and then move it to now, so a
	/// caller's variable becomes the new baseline.
	/// </summary>
	public static class MyClk
	{
		static readonly Stopwatch runClk = Stopwatch.StartNew();

		public static long CurrentRunTime() { return runClk.Elapsed.Ticks + 1; }   // never 0, which means "not set"
		public static long CurrentRunTime_millis() { return toMillis(CurrentRunTime()); }
		public static long CurrentRunTime_sec() { return CurrentRunTime() / TimeSpan.TicksPerSecond; }
		public static string CurrentRunTime_str() { return myFormatedTime(CurrentRunTime()); }
		public static string Debug_RunTime_str() { return TimeSpan.FromTicks(CurrentRunTime()).ToString(@"hh\:mm\:ss\.fff"); }

		public static bool isValid(long ticks) { return ticks > 0; }
		public static long toMillis(long ticks) { return ticks / TimeSpan.TicksPerMillisecond; }
		public static double toSeconds(long ticks) { return (double)ticks / TimeSpan.TicksPerSecond; }

		public static long calcDeltaTime_ticks(long start) { return CurrentRunTime() - start; }
		public static long calcDeltaTime_ms(long start) { return toMillis(calcDeltaTime_ticks(start)); }

		public static string calcDeltaTime_ticks(ref long start, out long deltaTicks)
		{
			long now = CurrentRunTime();
			deltaTicks = now - start;
			start = now;
			return myFormatedTime_ticks(deltaTicks);
		}
		public static long calcDeltaTime_ms(ref long start)
		{
			calcDeltaTime_ticks(ref start, out long delta);
			return toMillis(delta);
		}
		public static long calcDeltaTime_sec(ref long start)
		{
			calcDeltaTime_ticks(ref start, out long delta);
			return delta / TimeSpan.TicksPerSecond;
		}
		public static string calcDeltaTime(ref long start) { return calcDeltaTime_ticks(ref start, out _); }
		public static string SinceLast(ref long start) { return " +" + calcDeltaTime(ref start); }

		/// <summary>
		/// A tick count as milliseconds with a tenth, e.g. 12345 ticks gives "1.2 ms".
		/// </summary>
		public static string myFormatedTime(long ticks) { return string.Format("{0:0.0} ms", ticks / (double)TimeSpan.TicksPerMillisecond); }
		public static string myFormatedTime_ticks(long ticks) { return myFormatedTime(ticks); }
		public static string myFormatedTime_now { get { return DateTime.Now.ToString("HH:mm:ss.fff"); } }
		public static string myFormatedTime_short(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss"); }
	}
}
