using System;

namespace EqE_App
{
    /// <summary>
    /// A width and height in whole pixels. W and H read the same values as Width and Height.
    /// </summary>
    public class MySize
    {
        public int Width;
        public int Height;
        public int W { get { return Width; } set { Width = value; } }
        public int H { get { return Height; } set { Height = value; } }

        public MySize() { }
        public MySize(int w, int h) { Width = w; Height = h; }
        public MySize(double w, double h) { Width = (int)Math.Round(w); Height = (int)Math.Round(h); }
        public MySize(MySize sz) { if (sz != null) { Width = sz.Width; Height = sz.Height; } }

        /// <summary>who, when given, is named in the trace.</summary>
        public void SetWidth(int w, string indent = "", object who = null)
        {
            if (who != null) DebugStuff.MyDebug.DPrint(indent + Dynamics.NamedPtr(who) + " width " + Width + " -> " + w);
            Width = w;
        }

        public void SetHeight(int h, string indent = "", object who = null)
        {
            if (who != null) DebugStuff.MyDebug.DPrint(indent + Dynamics.NamedPtr(who) + " height " + Height + " -> " + h);
            Height = h;
        }

        public bool isValid() { return Width >= 0 && Height >= 0; }

        /// <summary>Scales this size in place and returns it.</summary>
        public MySize ScaleBy(double scaler) { Width = (int)Math.Round(Width * scaler); Height = (int)Math.Round(Height * scaler); return this; }

        /// <summary>This size in percent of the parent's rectangle.</summary>
        public MySize_Relative ToRelative(MyRectangle parent)
        {
            return new MySize_Relative(parent.Width == 0 ? 0 : Width * 100f / parent.Width, parent.Height == 0 ? 0 : Height * 100f / parent.Height);
        }

        public override string ToString() { return Width + "x" + Height; }
    }
}
