using System;
using DebugStuff;

namespace EqE_App
{
    /// <summary>
    /// The equation text could not be parsed at index.
    /// </summary>
    public class ParseException : Exception
    {
        public ParseException(string equation, int index, string message)
            : base(Global.sprintf("{0} at {1} in '{2}'", message, index, equation))
        {
        }
    }
}
