namespace EqE_App
{
    /// <summary>
    /// A point with float coordinates, for graph maths before it is rounded to pixels.
    /// </summary>
    public class MyPoint_Flt
    {
        public float X;
        public float Y;

        public MyPoint_Flt(float x, float y) { X = x; Y = y; }
        public MyPoint_Flt(MyPoint_Flt pt) { X = pt.X; Y = pt.Y; }

        public MyPoint to_MyPoint { get { return new MyPoint(X, Y); } }

        public MyPoint_Flt ScaleBy(float scaler) { return ScaleBy(scaler, scaler); }
        public MyPoint_Flt ScaleBy(float scaler_x, float scaler_y) { X *= scaler_x; Y *= scaler_y; return this; }

        public override string ToString() { return "(" + X + ", " + Y + ")"; }
    }
}
