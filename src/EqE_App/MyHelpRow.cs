namespace EqE_App
{
    /// <summary>
    /// One page of the help list: a column of help rows, sized to fit the window; the help form
    /// shows its pages one at a time. Its text rows word-wrap like comment rows.
    /// </summary>
    public class MyHelpRow : MyStack
    {
        public MyHelpRow(string indent, string name, MyRectangle rect, bool read_only, eStkDir dir = eStkDir.Vert_TopDown)
            : base(indent + "Help: ", name, rect, read_only, dir, eHorzAlign.Left, eVertAlign.Top)
        {
        }
    }
}
