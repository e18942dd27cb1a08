/*
 * Converts text into floats, integers, booleans, a horizontal alignment and a relative point,
 * returning a fixed fallback for an empty string instead of parsing it. The Int32, UInt32 and hex
 * parsers catch parse failures and return a default, while ToFloat and ToInt64 let exceptions from
 * Convert propagate. ToPointRel builds on ToInt32, so a bad coordinate becomes 0.
 */
using System;

namespace EqE_App
{
    public static class MyConvert
    {
        public static float ToFloat(string s)
        {
            if (s.Equals("")) return 0.0f;
            // TrimEnd removes every trailing 'f', so "1.5f" parses as 1.5.
            s = s.TrimEnd('f');
            return (float)Convert.ToDouble(s);
        }

        public static int ToInt32(string s, int _default = 0)
        {
            if (s.Equals("")) return _default;
            int ret = 0;
            try
            {
                ret = Convert.ToInt32(s);
            }
            catch (Exception e)
            {
                APP.removeWarning(e);
                return _default;
            }
            return ret;
        }
        public static uint ToUInt32(string s, uint _default = 0)
        {
            if (s.Equals("")) return _default;
            uint ret = 0;
            try
            {
                ret = Convert.ToUInt32(s);
            }
            catch (Exception e)
            {
                DebugStuff.Global.DumpException_no_Assert(e);
                return _default;
            }
            return ret;
        }
        public static int ToInt32Hex(string hex)
        {
            if (hex.Equals("")) return 0;
            int ret = 0;
            try
            {
                // HexNumber takes bare hex digits such as "FF" (255); if parsing throws, ret keeps
                // its initial 0.
                ret = System.Int32.Parse(hex, System.Globalization.NumberStyles.HexNumber);
            }
            catch (Exception e)
            {
                DebugStuff.Global.DumpException_no_Assert(e);
            }
            return ret;
        }
        public static long ToInt64(string s)
        {
            if (s.Equals("")) return 0;
            return Convert.ToInt64(s);
        }

        public static string ToString(string s)
        {
            return s;
        }
        public static bool ToBool(string s)
        {
            if (s.Equals(""))
                return false;
            // Only these exact spellings count as true, so "yes" or "1" return false.
            if (s.Equals("true") || s.Equals("True") || s.Equals("TRUE") || s.Equals("t") || s.Equals("T"))
                return true;
            return false;
        }
        public static eHorzAlign ToJustify(string s)
        {
            switch (s)
            {
                case "Left": return eHorzAlign.Left;
                case "Center": return eHorzAlign.Center;
                case "Right": return eHorzAlign.Right;
                case "": return eHorzAlign.invalid;
            }
            // Unknown text is reported through the assert and then falls back to Center.
            DebugStuff.MyDebug.DoAssert(false, "Must handle ALL inputs: " + s);
            return eHorzAlign.Center;
        }

        public static MyPoint_Rel ToPointRel(string s)
        {
            // Splits at the first comma, so "3,7" gives a = 1, s1 = "3" and s2 = "7"; text without
            // a comma makes a -1, which Remove rejects with an exception.
            int a = s.IndexOf(',');
            string s1 = s.Remove(a);
            string s2 = s.Remove(0, a + 1);
            int i1 = MyConvert.ToInt32(s1);
            int i2 = MyConvert.ToInt32(s2);
            return new MyPoint_Rel(i1, i2);
        }

    }
}
