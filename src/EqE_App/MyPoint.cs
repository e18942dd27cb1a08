using System;
using CoreGraphics;

namespace EqE_App
{
    /// <summary>
    /// A point in view coordinates (whole pixels, y grows downward). A class: copies are made
    /// with new MyPoint(pt), and + and - give new points. Negative coordinates mark an unset or
    /// separator point (see IsValid).
    /// </summary>
    public class MyPoint
    {
        public int X;
        public int Y;

        public MyPoint() { }
        public MyPoint(int x, int y) { X = x; Y = y; }
        public MyPoint(double x, double y) { X = (int)Math.Round(x); Y = (int)Math.Round(y); }
        public MyPoint(MyPoint pt) { if (pt != null) { X = pt.X; Y = pt.Y; } }

        public static MyPoint operator +(MyPoint a, MyPoint b) { return new MyPoint(a.X + b.X, a.Y + b.Y); }
        public static MyPoint operator -(MyPoint a, MyPoint b) { return new MyPoint(a.X - b.X, a.Y - b.Y); }

        /// <summary>Scales this point in place and returns it, so it can be chained.</summary>
        public MyPoint ScaleBy(double scaler) { X = (int)Math.Round(X * scaler); Y = (int)Math.Round(Y * scaler); return this; }

        /// <summary>Moves this point in place and returns it.</summary>
        public MyPoint Add(MyPoint pt) { X += pt.X; Y += pt.Y; return this; }

        public bool IsZero() { return X == 0 && Y == 0; }
        public bool IsValid() { return X >= 0 && Y >= 0; }

        public CGPoint ToCGPoint() { return new CGPoint((double)X, (double)Y); }

        public override string ToString() { return "(" + X + ", " + Y + ")"; }
    }
}
