using System;
using System.Runtime.CompilerServices;

namespace DebugStuff
{
    /// <summary>
    /// The Global helpers in call-on-the-value form ("{0}x".sprintf(indent), ex.DumpException("")).
    /// They live apart from Global because `using static DebugStuff.Global` does not bring
    /// extension methods in as plain names, and the plain calls are the common ones.
    /// </summary>
    public static class GlobalExtensions
    {
        public static string sprintf(this string format, params object[] args) { return Global.sprintf(format, args); }

        public static void DumpException(this Exception ex, string indent = "", [CallerMemberName] string whereFrom = "", [CallerFilePath] string sourceFile_ = "", [CallerLineNumber] int caller_linenumber_ = 0)
        {
            Global.DumpException(ex, indent, whereFrom, sourceFile_, caller_linenumber_);
        }

        public static void DumpException_no_Assert(this Exception ex, string indent = "", [CallerMemberName] string whereFrom = "", [CallerFilePath] string sourceFile_ = "", [CallerLineNumber] int caller_linenumber_ = 0)
        {
            Global.DumpException_no_Assert(ex, indent, whereFrom, sourceFile_, caller_linenumber_);
        }
    }
}
