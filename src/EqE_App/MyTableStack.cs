/*
 * A vertical, top-down stack holding table rows, tagged as "mrow" and shown without a cursor. Each
 * instance takes the next number from a shared static counter for SS_NamedPtr.
 */
using DebugStuff;

namespace EqE_App                  // MyTableStack
{
    public class MyTableStack : MyStack
    {
        public static int instance = 1;

        private int myInstance = instance++;
        public string SS_NamedPtr => Global.AddLeading_Hex( "TableStk", myInstance );
        public MyTableStack(string indent, string name, bool read_only )
            : base( indent, name, null, read_only, eStkDir.Vert_TopDown, eHorzAlign.Left, eVertAlign.Center)
        {
            _myXmlElement = "mrow";
            SetNoCursor(indent);
        }
    }
}
