using System;
using CoreGraphics;

namespace EqE_App
{
    /// <summary>
    /// A rectangle in view coordinates (whole pixels, y grows downward, so Top is Y and Bottom is
    /// Y + Height), with an optional corner radius, the corners that radius rounds, and the element
    /// that owns it (used for debug names). Corner and centre points come back as new MyPoints.
    /// </summary>
    public class MyRectangle
    {
        // WhichCorners bits; 0 means all four.
        public const int kCorner_TopLeft = 1, kCorner_TopRight = 2, kCorner_BotLeft = 4, kCorner_BotRight = 8;

        public int X;
        public int Y;
        public int Width;
        public int Height;
        public int Radius;
        public int WhichCorners;
        public object owner;

        public MyRectangle() { }
        public MyRectangle(object owner) { this.owner = owner; }
        public MyRectangle(MyRectangle r) : this(r, r?.owner) { }
        public MyRectangle(MyRectangle r, object owner)
        {
            if (r != null) { X = r.X; Y = r.Y; Width = r.Width; Height = r.Height; Radius = r.Radius; WhichCorners = r.WhichCorners; }
            this.owner = owner;
        }
        /// <summary>A copy to read (MyBase.myRect_RO); changing it leaves r alone.</summary>
        public MyRectangle(MyRectangle r, bool readOnly, object owner) : this(r, owner) { }
        public MyRectangle(int w, int h) { Width = w; Height = h; }
        public MyRectangle(double w, double h) : this(0, 0, w, h) { }
        public MyRectangle(MySize sz, int radius = 0, object owner = null) : this(0, 0, sz.Width, sz.Height, radius) { this.owner = owner; }
        public MyRectangle(MyPoint loc, int w, int h) : this(loc.X, loc.Y, w, h) { }
        public MyRectangle(MyPoint pt, MySize sz, int radius = 0, int whichCorners = 0) : this(pt.X, pt.Y, sz.Width, sz.Height, radius, whichCorners) { }
        public MyRectangle(int x, int y, MySize sz, int radius = 0, int whichCorners = 0) : this(x, y, sz.Width, sz.Height, radius, whichCorners) { }
        public MyRectangle(int x, int y, int w, int h, int radius = 0, int whichCorners = 0)
        {
            X = x; Y = y; Width = w; Height = h; Radius = radius; WhichCorners = whichCorners;
        }
        public MyRectangle(double x, double y, double w, double h)
            : this((int)Math.Round(x), (int)Math.Round(y), (int)Math.Round(w), (int)Math.Round(h)) { }

        public int W { get { return Width; } set { Width = value; } }
        public int H { get { return Height; } set { Height = value; } }

        public int Left { get { return X; } }
        public int Top { get { return Y; } }
        public int Right { get { return X + Width; } }
        public int Bottom { get { return Y + Height; } }

        public MyPoint TopLeft { get { return new MyPoint(X, Y); } }
        public MyPoint TopRight { get { return new MyPoint(Right, Y); } }
        public MyPoint BottomLeft { get { return new MyPoint(X, Bottom); } }
        public MyPoint BottomRight { get { return new MyPoint(Right, Bottom); } }
        public MyPoint Center { get { return new MyPoint(X + Width / 2, Y + Height / 2); } }
        public MyPoint TopCenter { get { return new MyPoint(X + Width / 2, Y); } }
        public MyPoint BottomCenter { get { return new MyPoint(X + Width / 2, Bottom); } }
        public MyPoint LeftCenter { get { return new MyPoint(X, Y + Height / 2); } }
        public MyPoint RightCenter { get { return new MyPoint(Right, Y + Height / 2); } }

        /// <summary>The top-left corner; setting it moves the rectangle.</summary>
        public MyPoint loc { get { return TopLeft; } set { X = value.X; Y = value.Y; } }
        public MyPoint ToLoc() { return TopLeft; }
        public MySize ToSize() { return new MySize(Width, Height); }

        /// <summary>Left and top edges are inside, right and bottom edges are not.</summary>
        public bool Is_In(MyPoint pt)
        {
            return pt != null && pt.X >= X && pt.X < Right && pt.Y >= Y && pt.Y < Bottom;
        }

        public bool IntersectsWith(MyRectangle r)
        {
            return r != null && X < r.Right && r.X < Right && Y < r.Bottom && r.Y < Bottom;
        }

        /// <summary>Scales location, size and radius in place; returns this.</summary>
        public MyRectangle ScaleBy(double scaler)
        {
            X = (int)Math.Round(X * scaler); Y = (int)Math.Round(Y * scaler);
            Width = (int)Math.Round(Width * scaler); Height = (int)Math.Round(Height * scaler);
            Radius = (int)Math.Round(Radius * scaler);
            return this;
        }

        /// <summary>The smallest rectangle holding both points, moved by offset's location when given.</summary>
        public static MyRectangle getRectFor2Pts(MyPoint pt0, MyPoint pt1, MyRectangle offset = null)
        {
            var r = new MyRectangle(Math.Min(pt0.X, pt1.X), Math.Min(pt0.Y, pt1.Y), Math.Abs(pt1.X - pt0.X), Math.Abs(pt1.Y - pt0.Y));
            if (offset != null) { r.X += offset.X; r.Y += offset.Y; }
            return r;
        }

        /// <summary>
        /// The four corners turned about the centre by angleDegrees, clockwise on screen.
        /// </summary>
        public void rotatedRect(out MyPoint TL_Pt, out MyPoint TR_Pt, out MyPoint BR_Pt, out MyPoint BL_Pt, int angleDegrees)
        {
            TL_Pt = Rotate(TopLeft, angleDegrees);
            TR_Pt = Rotate(TopRight, angleDegrees);
            BR_Pt = Rotate(BottomRight, angleDegrees);
            BL_Pt = Rotate(BottomLeft, angleDegrees);
        }

        private MyPoint Rotate(MyPoint pt, int angleDegrees)
        {
            double a = angleDegrees * Math.PI / 180, cx = X + Width / 2.0, cy = Y + Height / 2.0;
            double dx = pt.X - cx, dy = pt.Y - cy;
            return new MyPoint(cx + dx * Math.Cos(a) - dy * Math.Sin(a), cy + dx * Math.Sin(a) + dy * Math.Cos(a));
        }

        /// <summary>
        /// The angle, 0 to 359 degrees clockwise from straight up, of pt seen from the centre (the
        /// angle rotatedRect turns by to bring the top-centre point there).
        /// </summary>
        public int getRotationFromVertical(MyPoint pt)
        {
            double dx = pt.X - (X + Width / 2.0), dy = pt.Y - (Y + Height / 2.0);
            int deg = (int)Math.Round(Math.Atan2(dx, -dy) * 180 / Math.PI);
            return (deg + 360) % 360;
        }

        public CGRect cgRect() { return new CGRect(X, Y, Width, Height); }
        public CGRect RectF() { return cgRect(); }
        public CGRect Rectangle() { return cgRect(); }

        /// <summary>
        /// The outline: a plain rectangle, or with Radius the corners named by WhichCorners rounded.
        /// </summary>
        public CGPath GetPath()
        {
            var path = new CGPath();
            if (Radius <= 0) {
                path.AddRect(cgRect());
                return path;
            }
            int c = (WhichCorners == 0) ? 15 : WhichCorners;
            float r = Math.Min(Radius, Math.Min(Width, Height) / 2);
            float tl = (c & kCorner_TopLeft) != 0 ? r : 0, tr = (c & kCorner_TopRight) != 0 ? r : 0;
            float bl = (c & kCorner_BotLeft) != 0 ? r : 0, br = (c & kCorner_BotRight) != 0 ? r : 0;
            float l = X, t = Y, rt = Right, b = Bottom;
            path.MoveToPoint(l + tl, t);
            path.AddArcToPoint(rt, t, rt, t + tr, tr);
            path.AddArcToPoint(rt, b, rt - br, b, br);
            path.AddArcToPoint(l, b, l, b - bl, bl);
            path.AddArcToPoint(l, t, l + tl, t, tl);
            path.CloseSubpath();
            return path;
        }

        public override string ToString() { return "(" + X + ", " + Y + ", " + Width + "x" + Height + (Radius != 0 ? " r" + Radius : "") + ")"; }
    }
}
