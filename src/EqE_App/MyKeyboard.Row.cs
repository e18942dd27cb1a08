namespace EqE_App
{
    public partial class MyKeyboard
    {
        /// <summary>
        /// One row of keys, left to right. The keyboard fixes its size (a key height plus the row
        /// margins) and colour as it adds the row.
        /// </summary>
        public class MyKeyboardRow : MyStack
        {
            public MyKeyboardRow(string indent, int index, MyRectangle sz)
                : base(indent + "KbRow: ", "KbRow_" + index, sz, true, eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center)
            {
            }
        }
    }
}
