/*
 * Holds a fixed 256-bit mask in four 64-bit words and maps bit numbers onto them in reverse, so
 * bit 0 is the top bit of the first constructor argument. isSet and SetBit share that mapping
 * through getLwBitNums, and lastBit and the three text writers read the mask only through isSet.
 * The writers print bits in ascending number order, which matches the constructor's argument
 * order, so ToMyConstructor's output can be pasted back as source. A static table of two-word rows
 * and a small line-definition class that prints itself as source text sit alongside.
 */
using DebugStuff;
using System.Runtime.Versioning;
using System.Runtime.InteropServices;
using static EqE_App.MyBase;
using static EqE_App.APP;
using System;
using System.Text;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.InteropServices.Marshalling;
using System.ComponentModel.Design;
using System.Text.Json;
using System.Data.Common;
using System.Diagnostics.Contracts;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra;

namespace EqE_App {
    public class MyImgBits {

        /// <summary>
        /// Stored low word first: bits[0] is the last constructor argument and bits[3] the first,
        /// the reverse of the argument order.
        /// </summary>
        ulong[] bits;
        /// <summary>
        /// All words default to zero, so new MyImgBits(x) sets only bit numbers 0 to 63, taken from
        /// x with its top bit as bit 0.
        /// </summary>
        public MyImgBits(ulong _bits3 = 0, ulong _bits2 = 0, ulong _bits1 = 0,  ulong _bits0 = 0) {
            bits = new ulong[] { _bits0, _bits1, _bits2, _bits3 };
        }


        static int kMaxBits => 256;

        /// <summary>
        /// Returns a raw storage word, so which = 0 gives the last constructor argument, not bit
        /// numbers 0 to 63; an index outside 0 to 3 throws.
        /// </summary>
        public ulong getInt64(int which) {  // 0 to 3
            return bits[which];
        }

        
        /// <summary>
        /// Reverses the bit number before splitting it into word and bit. Example: bitNum 0 becomes
        /// 255, so lw 3 and bit 63; bitNum 70 becomes 185, so lw 2 and bit 57. The reversed number
        /// is returned, but the callers here only use the out values.
        /// </summary>
        int getLwBitNums(int bitNum, out int lw, out int bit) {
            bitNum = kMaxBits - 1 - bitNum;
            lw = bitNum / 64;
            bit = bitNum % 64;
            return bitNum; 
        }

        public bool isSet(int bitNum) {

            // Only the upper bound is asserted, so bit numbers must stay at or below 255.
            MyDebug.DoAssert((bitNum < kMaxBits), "Bit number too high, got: " + bitNum.ToString(), "isSet");

            int lw, b;
            getLwBitNums(bitNum, out lw, out b);
            // The shift is done on a ulong so bits 32 to 63 are reachable; an int shift would only
            // use the low five bits of the count.
            ulong flag = (ulong)1 << b;

            return ((bits[lw] & flag) != 0);
        }

        public void SetBit(int bitNum) {

            MyDebug.DoAssert((bitNum < kMaxBits), "Bit number too high, got: " + bitNum.ToString(), "SetBit");

            int lw, bit;
            getLwBitNums(bitNum, out lw, out bit);
            ulong flag = (ulong)1 << bit;
            // Or-ing leaves every other bit untouched, and setting a bit that is already set
            // changes nothing.
            bits[lw] |= flag;
        }

        /// <summary>
        /// Scans from bit 255 down and returns the highest set bit number, or -1 when the whole
        /// mask is zero.
        /// </summary>
        public int lastBit() {
            for (int i = kMaxBits - 1; i >= 0; i--) {
                if (isSet(i)) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Writes one 0b literal of 64 digits per word, bit 0 first. A group starts only when its
        /// first bit number is at most maxBit, so maxBit 100 gives groups for bits 0 and 64 and
        /// stops at 128, while the default 256 gives all four. Groups are never cut short, and
        /// omitted trailing arguments default to zero when the text is compiled.
        /// </summary>
        public string ToMyConstructor(int maxBit = -1) {
            if (maxBit == -1) maxBit = kMaxBits;
            StringBuilder bld = new StringBuilder("new MyImgBits(");
            string sep = " ";
            for (int i = 0; i < kMaxBits; i++) {
                if ((i % 64) == 0) {
                    if (i > maxBit) break;
                    // The first group is preceded by a space; the loop switches the separator to a
                    // comma for later groups.
                    bld.AppendFormat("{0}0b", sep);
                }
                if (isSet(i)) {
                    bld.Append("1");
                } else {
                    bld.Append("0");
                }

                sep = ",";
            }
            bld.Append(")");
            return bld.ToString();
        }

        /// <summary>
        /// Same grouping and maxBit rule as ToMyConstructor, but wrapped in braces as an array
        /// initializer instead of a constructor call.
        /// </summary>
        public string ToBits(int maxBit = -1) {
            if (maxBit == -1) maxBit = kMaxBits;
            StringBuilder bld = new StringBuilder("{");
            string sep = " ";
            for (int i = 0; i < kMaxBits; i++) {
                if ((i % 64) == 0) {
                    if (i > maxBit) break;
                    bld.AppendFormat("{0}0b", sep);
                }
                if (isSet(i)) {
                    bld.Append("1");
                } else {
                    bld.Append("0");
                }

                sep = ",";
            }
            bld.Append(" }");
            return bld.ToString();
        }

        /// <summary>
        /// Prints bits 0 to numBits-1, with '_' for clear bits. For example, a mask with only bit 1
        /// set and numBits 4 gives _1__. Only calls made through a MyImgBits reference reach this
        /// overload; code that sees the object as object, such as string formatting, gets
        /// object.ToString.
        /// </summary>
        public string ToString(int numBits = -1) {
            if (numBits == -1) numBits = kMaxBits;
            StringBuilder bld = new StringBuilder();
            for (int i = 0; i < numBits; i++) {
                if (isSet(i)) {
                    bld.Append("1");
                } else {
                    bld.Append("_");
                }
            }
            return bld.ToString();
        }

        /// <summary>
        /// Rows of two 64-bit words each, indexed as [row, word]; the values are used exactly as
        /// listed.
        /// </summary>
        public static readonly UInt64[,] lines_u0061aa____ = { {0,0},
                                {0,0},{0,0},{0,0},{264241152,0},{1072693248,0},
                             {2146435072,0},{2146435072,0},{2146435072,0},{2146435072,0},
                             {2146435072,0},{2146435072,0},{2146435072,0},{2146435072,0},
                             {2146435072,0},{2146435072,0},{2146435072,0},{2146435072,0},
                             {2146435072,0},{2146435072,0},{2146435072,0},{2146435072,0},
                             {2146435072,0},{2146435072,0},{2146435072,0},{2146435072,0},
                             {2146435072,0},{2146435072,0},{2146435072,0},{68719468544,0},{1099511626752,0},
                             {8796093022080,0},{35184372088800,0},{140737488355320,0},{281474976710654,0},
                    {562949953421311,0},{2251799813685247,0x8000000000000000},{4503599627370495,0xc000000000000000},{9007131607973887,0xe000000000000000},
                    {9006650571624447,0xf000000000000000},{18012200558920703,0xf800000000000000},{36024400045146367,0xf800000000000000},{72048799017599103,0xfc00000000000000},
                        {72040002924576831,0xfc00000000000000},{144080004776460351,0xfc00000000000000},{144044820404371487,0xfe00000000000000},{288160008480227343,0xfe00000000000000},
                               {288089639736049679,0xfe00000000000000},{288089639736049679,0xff00000000000000},{288089639736049671,0xff00000000000000},{287948902247694343,0xff00000000000000},
                        { 576179278399406087,0xff00000000000000},{576179278399406087,0xff00000000000000},    {576179278399406083,0xff00000000000000},{576179278399406083,0xff80000000000000},
                               {576179278399406083,0xff80000000000000},{576179278399406083,0xff80000000000000},{576179278399406083,0xff80000000000000},{576179278399406083,0xff80000000000000},
                               {576179278399406083,0xff80000000000000},{576179278399406083,0xff00000000000000},{576179278399406083,0xff00000000000000},
                        { 576179278399406083,0xff00000000000000},{576179278399406087,0xff00000000000000},{576179278399406087,0xff00000000000000},{576179278399406087,0xff00000000000000},
                        { 288089639736049671,0xfe00000000000000},{288089639736049679,0xfe00000000000000},{288160008480227343,0xfe00000000000000},{288160008480227359,0xfe00000000000000},
                        { 144080004776460319,0xfc00000000000000},{144080004776460351,0xfc00000000000000},{ 72040002924576895,0xf800000000000000},{72048799017599231,0xf800000000000000},
                        { 36026599068402175,0xf000000000000000},{ 18013849826363391,0xe000000000000000},{ 18014262143238143,0xc000000000000000},{9007196032729087,0xc000000000000000},
                        { 4503599627370495,0},{2251799813685246,0},{1125899906842620,0},{281474976710648,0},
                        { 70368744177632,0},{ 17592186044288,0},{ 4398046510080,0},{274877898752,0},
                        { 2146435072,0},{2146435072,0},{2146435072,0},{2146435072,0},
                        {2146435072,0},{2146435072,0},{2146435072,0},{2146435072,0},
                        {2146435072,0},{2146435072,0},{2146435072,0},{2146435072,0},
                        {2146435072,0},{2146435072,0},{2146435072,0},{2146435072,0},
                        {2146435072,0},{2146435072,0},{2146435072,0},
                        {1071644672,0},

            {0,0},
                                {0,0},{0,0}
                            };

    }

    /// <summary>
    /// Describes a line by its two end points, a width, a height and a colour, and can write itself
    /// back out as source text.
    /// </summary>
    public class MyLineDef {
        public MyPoint start;
        public MyPoint end;
        public int width;
        public int height;
        public MyColor color;

        /// <summary>
        /// Only the points are created here; width, height and color keep their field defaults.
        /// </summary>
        public MyLineDef() {
            start = new MyPoint();
            end = new MyPoint();
        }
        /// <summary>
        /// Width is always 1 from this constructor, and height defaults to 1.
        /// </summary>
        public MyLineDef(MyColor _color, MyPoint _start, MyPoint _end, int _height = 1) {
            start = _start;
            end = _end;
            width = 1;
            height = _height;
            color = _color;
        }

        public MyLineDef(MyPoint _start, MyPoint _end, int _height = 1) {
            start = _start;
            end = _end;
            width = 1;
            height =_height;
            // A zero-RGB colour, which ToMyConstructor recognises so it can choose its shorter
            // form.
            color = new MyColor(0,0,0,255);
        }

        /// <summary>
        /// Writes start.X, end.X and start.Y, each padded to three characters, between braces;
        /// end.Y is not written. Example: start (5,7) and end (20,7) give {   5, 20,  7 }.
        /// </summary>
        public string ToMyIntArray() {
            return Global.sprintf("{0} {2,3},{3,3},{4,3} {1}", "{", "}", start.X, end.X,start.Y);
        }
        public string ToMyConstructor() {
            // Zero RGB emits the colourless constructor, which rebuilds the same colour, so alpha
            // is never written. A positive height is appended as the optional last argument;
            // otherwise it is left out and defaults to 1 when rebuilt.
            if ((color.R == 0) && (color.G == 0) && (color.B == 0)) {
                return Global.sprintf("new MyLineDef(new MyPoint({0,3},{1,3}), new MyPoint({2,3},{3,3}){4})", start.X, start.Y, end.X,end.Y, (height>0)?", "+height.ToString() : "");
            } else {
                return Global.sprintf("new MyLineDef(new MyColor({0,3},{1,3},{2,3}), new MyPoint({3,3},{4,3}), new MyPoint({5,3},{6,3}){7})", color.R, color.G, color.B, start.X, start.Y, end.X, end.Y, (height > 0) ? ", " + height.ToString() : "");
            }
        }

    }

}
