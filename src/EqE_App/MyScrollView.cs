namespace EqE_App
{
    /// <summary>
    /// The scrolled content area that each view stack page keeps beside its physical view.
    /// </summary>
    public class MyScrollView : MyStack
    {
        public MyScrollView(string indent, string name, MyRectangle rect)
            : base(indent + "Scroll: ", name, rect, false, eStkDir.Vert_TopDown, eHorzAlign.Left, eVertAlign.Top)
        {
        }
    }
}
