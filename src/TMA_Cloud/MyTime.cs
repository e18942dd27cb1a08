/*
 * Turns DateTime values into text stamps: a colon-free form for file names, and local and UTC
 * forms with milliseconds.
 */
using System;
using DebugStuff;



namespace TMA_Cloud
{
	using System; using System.Collections.Generic; using DebugStuff; using System.Runtime.InteropServices; using System.Text;

	public static class MyTime
	{
		/// <summary>
		/// Uses a 12-hour clock with an AM/PM designator and an unpadded day, so 5 PM on the 3rd
		/// ends in "3--05.00.00-PM".
		/// </summary>
		private const string DateFormat_forFileName = "yyyy.MM.d--hh.mm.ss-tt";
		private const string DateFormat = "yyyy:MM:d__HH:mm:ss:";
		private const string DateFormat_utc = "UTC_yyyy:MM:d__HH:mm:ss:";

		public static string Format_forFileName(DateTime dt)
		{
			var rVal = dt.ToString(DateFormat_forFileName);
			return rVal;
		}

		private static string Format(DateTime dt)
		{
			// Milliseconds are zero-padded to three digits, so 7 ms becomes "007".
			var rVal = dt.ToString(DateFormat) + dt.Millisecond.ToString("D3");
			return rVal;
		}
		private static string Format_utc(DateTime dt)
		{
			var rVal = dt.ToString(DateFormat_utc) + dt.Millisecond.ToString("D3");
			return rVal;
		}

		public static string GetNow_Local() { return Format(DateTime.Now); }
		public static String GetNow_Utc() { return Format_utc(DateTime.UtcNow); }
	}
}
