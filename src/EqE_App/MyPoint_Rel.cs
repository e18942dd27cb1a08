namespace EqE_App
{
    /// <summary>
    /// A point in percent of a shape's width and height: (50, 100) is the middle of the bottom
    /// edge. Negative values stay negative, which marks a break in a free-draw stroke.
    /// </summary>
    public class MyPoint_Rel
    {
        public int X;
        public int Y;

        public MyPoint_Rel(int x_pct, int y_pct) { X = x_pct; Y = y_pct; }

        /// <summary>The point in pixels inside a w by h box.</summary>
        public MyPoint myPt(double w, double h) { return new MyPoint(X * w / 100, Y * h / 100); }

        public override string ToString() { return "(" + X + "%, " + Y + "%)"; }
    }
}
