using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

using EqE_App;

namespace DebugStuff
{
    /// <summary>
    /// The program's trace. Every line goes to the trace file that FileIO.GetDebugTraceFile opens
    /// on the first print (lines printed before it exists are kept in bootPrintList and written at
    /// its top). The bug report closes that file, sends it, and clears SetupOnce so the next print
    /// starts a new one. The *_Output, eyeCatcher and console prints also go to standard output.
    /// </summary>
    public static class MyDebug
    {
        /// <summary>Second argument of the prints: keep the whole message (stack traces, xml).</summary>
        public const bool kNoTrim = true;
        /// <summary>Second argument of the prints: keep the whole message and, for
        /// DPrint_whereFrom, also list the callers above the caller.</summary>
        public const bool kDeepStack = true;

        private const int kTrimAt = 400;      // longer messages are cut unless kNoTrim
        private const int kDeepFrames = 8;    // callers listed for kDeepStack

        private static readonly object _lock = new object();
        // MyDebug is first touched by AppDelegate/MainWindow on the main thread.
        private static readonly int _mainThreadId = Environment.CurrentManagedThreadId;
        private static bool _dprintsOn = true;

        public static StreamWriter MyDebugFile;
        public static bool SetupOnce;
        public static string DebugTraceFullPathname = "";
        public static string MyDebug_FullPathName { get { return DebugTraceFullPathname; } }
        public static string kDebugFileRootDir = "";
        public static MyLinkedList<string> bootPrintList = new MyLinkedList<string>("bootPrintList");
        public static string New_UserName;
        /// <summary>Put in front of every line from now on (set after a fatal cloud error).</summary>
        public static string EveryLinePrefix = "";
        public static bool ignoreAsserts;
        public static bool doingFileSync;
        public static int TaskPauseIndent;

        public static bool Debug_MouseDown;
        public static bool Debug_MouseStopped;
        public static long Debug_MouseDownAt;      // MyClk.CurrentRunTime() ticks
        public static long Debug_MouseStoppedAt;

        static MyDebug()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { lock (_lock) { MyDebugFile?.Flush(); } };
        }

        //========  writing  =================================================================

        private static string Line_Header()
        {
            string thread = (Environment.CurrentManagedThreadId == _mainThreadId) ? "  " : "T" + Environment.CurrentManagedThreadId;
            return EveryLinePrefix + DateTime.Now.ToString("HH:mm:ss.fff") + " " + thread + " ";
        }

        private static string Trim(string msg, bool noTrim)
        {
            msg = msg ?? "";
            if (!noTrim && msg.Length > kTrimAt) {
                msg = msg.Substring(0, kTrimAt) + " ...(" + msg.Length + ")";
            }
            return msg;
        }

        /// <summary>
        /// Writes one line to the trace (opening it on first use) and/or to standard output.
        /// </summary>
        private static void Write(string line, bool toTrace, bool toConsole, bool flush = false)
        {
            lock (_lock) {
                if (toTrace) {
                    if (!SetupOnce) {
                        SetupOnce = true;
                        if (bootPrintList == null) bootPrintList = new MyLinkedList<string>("bootPrintList");
                        try {
                            MyDebugFile = FileIO.GetDebugTraceFile("", out string full_path, out string to_send, out DateTime mod);
                        } catch (Exception ex) {
                            MyDebugFile = null;
                            Console.Error.WriteLine("Trace file not opened: " + ex.Message);
                        }
                        if (MyDebugFile == null) bootPrintList = null;   // nowhere to keep them
                    }
                    if (MyDebugFile != null) {
                        try {
                            MyDebugFile.WriteLine(line);
                            if (flush || APP.__OutputRealTime) MyDebugFile.Flush();
                        } catch (Exception) {
                            // The bug report may have closed the writer under us; start a new one.
                            MyDebugFile = null;
                            SetupOnce = false;
                        }
                    } else {
                        bootPrintList?.Add(line);
                    }
                }
                if (toConsole) {
                    Console.WriteLine(line);
                }
            }
        }

        private static string WhereFrom(string memberName, string sourceFilePath, int sourceLineNumber)
        {
            return Global.sprintf("{0} ({1}:{2})", memberName, Path.GetFileName((sourceFilePath ?? "").Replace('\\', '/')), sourceLineNumber);
        }

        private static string Callers(int skip)
        {
            var frames = new StackTrace(skip + 1, false).GetFrames();
            string ret = "";
            for (int i = 0; i < frames.Length && i < kDeepFrames; i++) {
                var m = frames[i].GetMethod();
                if (m != null) ret += "\n        <- " + m.DeclaringType?.Name + "." + m.Name;
            }
            return ret;
        }

        //========  prints  ==================================================================

        /// <summary>
        /// The everyday trace line. Skipped while DPrints are disabled unless force. With
        /// debugAuditMe false (busy lines) it is kept out of the trace that bug reports send and
        /// only shown while APP.__OutputRealTime is on.
        /// </summary>
        public static string DPrint(string msg, bool noTrim = false,
                                    [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0,
                                    bool debugAuditMe = true, bool force = false)
        {
            if (_dprintsOn || force) {
                Write(Line_Header() + Trim(msg, noTrim), debugAuditMe, APP.__OutputRealTime);
            }
            return msg;
        }

        /// <summary>DPrint naming the caller, without file and line.</summary>
        public static string DPrint(string msg, bool noTrim, string memberName, bool debugAuditMe)
        {
            return DPrint(msg, noTrim, memberName, "", 0, debugAuditMe);
        }

        /// <summary>
        /// DPrint followed by the caller's name, file and line; with deepStack also the callers
        /// above it.
        /// </summary>
        public static string DPrint_whereFrom(string msg, bool deepStack = false,
                                              [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0,
                                              bool debugAuditMe = true, bool force = false)
        {
            if (_dprintsOn || force) {
                string line = Line_Header() + Trim(msg, deepStack) + "    <- " + WhereFrom(memberName, sourceFilePath, sourceLineNumber);
                if (deepStack) line += Callers(1);
                Write(line, debugAuditMe, APP.__OutputRealTime);
            }
            return msg;
        }

        /// <summary>
        /// A line that is always printed, to the trace and to standard output. Returns the message
        /// so it can be passed on to another print.
        /// </summary>
        public static string DPrint_Output(string msg, bool noTrim = false,
                                           [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0,
                                           bool showIndent = true)
        {
            Write((showIndent ? Line_Header() : "") + Trim(msg, noTrim), true, true);
            return msg;
        }

        /// <summary>
        /// A framed line that stands out in the trace; always printed, flushed at once.
        /// </summary>
        public static string DPrint_eyeCatcher(string msg, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            Write(Line_Header() + "******** " + Trim(msg, true) + " ********    <- " + WhereFrom(memberName, sourceFilePath, sourceLineNumber), true, true, true);
            return msg;
        }

        /// <summary>
        /// To the trace once it is open, else to standard output (early start-up, file opening).
        /// </summary>
        public static string DPrint_Log_or_Output(string msg)
        {
            bool open = MyDebugFile != null;
            Write(Line_Header() + msg, open, !open);
            return msg;
        }

        public static void myConsoleWrite(string msg)
        {
            Write(Line_Header() + msg, true, true);
        }

        /// <summary>
        /// Reports a failed condition (message, caller and stack) and goes on. Does nothing while
        /// ignoreAsserts is set (the bug-report form sets it while it sends).
        /// </summary>
        public static void DoAssert(bool condition, string msg = "",
                                    [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (condition || ignoreAsserts) return;
            Write(Line_Header() + "******** ASSERT: " + msg + "    <- " + WhereFrom(memberName, sourceFilePath, sourceLineNumber) + Callers(1), true, true, true);
        }

        /// <summary>
        /// The indent a method passes down to its prints: two spaces per paused task level, then
        /// the method's name.
        /// </summary>
        public static string GetIndent([CallerMemberName] string whereFrom = "")
        {
            return new string(' ', Math.Max(0, TaskPauseIndent) * 2) + whereFrom + ": ";
        }

        /// <summary>
        /// Names the method that called the caller; used as a key for that call site.
        /// </summary>
        public static string getWhereFrom()
        {
            var m = new StackFrame(2, false).GetMethod();
            return (m == null) ? "" : m.DeclaringType?.Name + "." + m.Name;
        }

        public static int Line([CallerLineNumber] int line = 0) { return line; }
        public static int LINE([CallerLineNumber] int line = 0) { return line; }
        public static string FILE([CallerFilePath] string file = "") { return file; }

        //========  turning prints on and off  ===============================================
        // Each returns the previous state, for Restore_DebugDPrints / TurnOn_Debug.

        public static bool IsDebugDPrintsEnabled() { return _dprintsOn; }

        public static bool Enable_DebugDPrints(string indent = "", [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            bool was = _dprintsOn;
            _dprintsOn = true;
            return was;
        }

        public static bool Disable_DebugDPrints(string indent = "")
        {
            bool was = _dprintsOn;
            _dprintsOn = false;
            return was;
        }

        public static void Restore_DebugDPrints(string indent, bool saved, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            _dprintsOn = saved;
        }

        public static bool TurnOff_Debug(string indent) { return Disable_DebugDPrints(indent); }

        public static bool TurnOn_Debug(string indent) { return Enable_DebugDPrints(indent); }

        /// <summary>
        /// Closes the trace file (its folder is about to be deleted); the next print opens a new one.
        /// </summary>
        public static void ClearDebugFileInit(string indent)
        {
            lock (_lock) {
                MyDebugFile?.Flush();
                MyDebugFile?.Close();
                MyDebugFile = null;
                SetupOnce = false;
            }
        }

        /// <summary>
        /// True on the main (UI) thread; otherwise reports the caller and returns false.
        /// </summary>
        public static bool VerifyMainThread(string indent, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (Environment.CurrentManagedThreadId == _mainThreadId) return true;
            DPrint_eyeCatcher(indent + "not on the main thread", memberName, sourceFilePath, sourceLineNumber);
            return false;
        }
    }
}
