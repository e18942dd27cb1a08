using System.Runtime.CompilerServices;
using DebugStuff;

namespace EqE_App
{
    /// <summary>
    /// APP's string checks and MyDebug's prints in call-on-the-value form ("x".isValid(),
    /// sprintf(...).DPrint()). The prints pass on the caller's member, file and line.
    /// </summary>
    public static class MyStringExtensions
    {
        public static bool isValid(this string str) { return APP.isValid(str); }

        public static bool isValidUserName(this string name) { return APP.isValidUserName(name); }

        /// <summary>Formats with the arguments, then prints: "{0} x".df(indent).</summary>
        public static string df(this string format, params object[] args) { return Global.DPrint(format, args); }

        public static string DPrint(this string msg, bool noTrim = false, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            return MyDebug.DPrint(msg, noTrim, m, s, n);
        }

        public static string DPrint_whereFrom(this string msg, bool deepStack = false, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            return MyDebug.DPrint_whereFrom(msg, deepStack, m, s, n);
        }

        public static string DPrint_Output(this string msg, bool noTrim = false, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            return MyDebug.DPrint_Output(msg, noTrim, m, s, n);
        }
    }
}
