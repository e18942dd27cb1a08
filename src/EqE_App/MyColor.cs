using System;
using AppKit;
using CoreGraphics;

namespace EqE_App
{
    /// <summary>
    /// An RGBA colour, 0 to 255 per channel, with an optional name. Immutable, so the shared
    /// colours in SysConst and MyColors can be handed out; two colours are Equal when their
    /// channels are.
    /// </summary>
    public class MyColor
    {
        public int R { get; }
        public int G { get; }
        public int B { get; }
        public int A { get; }
        public string Name { get; }

        public byte bR { get { return (byte)R; } }
        public byte bG { get { return (byte)G; } }
        public byte bB { get { return (byte)B; } }
        public byte bA { get { return (byte)A; } }

        public MyColor(int r, int g, int b, int a = 255) : this("", r, g, b, a) { }
        public MyColor(string name, int r, int g, int b, int a = 255)
        {
            Name = name?.Trim() ?? "";
            R = Math.Clamp(r, 0, 255); G = Math.Clamp(g, 0, 255); B = Math.Clamp(b, 0, 255); A = Math.Clamp(a, 0, 255);
        }

        public static MyColor ToColor(string name, int r, int g, int b, int a) { return new MyColor(name, r, g, b, a); }

        /// <summary>Splits a 0xAARRGGBB value (as in the icon bitmaps) into its channels.</summary>
        public static void parseColor(long argb, out byte r, out byte g, out byte b, out byte a)
        {
            a = (byte)(argb >> 24); r = (byte)(argb >> 16); g = (byte)(argb >> 8); b = (byte)argb;
        }

        /// <summary>Channel by channel, not below 0: a base colour minus an adjustment (SysConst.kMac_Adjust_BackColor).</summary>
        public static MyColor operator -(MyColor a, MyColor b) { return new MyColor(a.Name, a.R - b.R, a.G - b.G, a.B - b.B, a.A - b.A); }

        public CGColor ToCGColor() { return new CGColor(R / 255f, G / 255f, B / 255f, A / 255f); }
        public NSColor ToPlatformColor() { return NSColor.FromRgba(R / 255f, G / 255f, B / 255f, A / 255f); }

        public static bool operator ==(MyColor a, MyColor b) { return ReferenceEquals(a, b) || (a is object && a.Equals(b)); }
        public static bool operator !=(MyColor a, MyColor b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is MyColor c && c.R == R && c.G == G && c.B == B && c.A == A; }
        public override int GetHashCode() { return (A << 24) | (R << 16) | (G << 8) | B; }

        public override string ToString() { return (Name.Length > 0 ? Name + " " : "") + "#" + A.ToString("X2") + R.ToString("X2") + G.ToString("X2") + B.ToString("X2"); }
    }
}
