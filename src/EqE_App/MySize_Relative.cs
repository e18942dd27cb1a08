namespace EqE_App
{
    /// <summary>
    /// A size in percent of the parent's size (MyBase.mySize_Relative); 100 by 100 without a parent.
    /// </summary>
    public class MySize_Relative
    {
        public float Width = 100;
        public float Height = 100;

        public MySize_Relative() { }
        public MySize_Relative(float w_pct, float h_pct) { Width = w_pct; Height = h_pct; }

        public override string ToString() { return Width + "% x " + Height + "%"; }
    }
}
