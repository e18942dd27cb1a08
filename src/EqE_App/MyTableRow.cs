/*
 * A horizontal stack standing for one table row, tagged as "mtr" and shown without a cursor. A
 * shared static counter numbers each instance for SS_NamedPtr.
 */
using DebugStuff;

namespace EqE_App                  // MyTableRow
{
    public class MyTableRow : MyStack
    {
        public static int instance = 1;

        private int myInstance = instance++;
        public string SS_NamedPtr => Global.AddLeading_Hex( "TableRow", myInstance );
        public MyTableRow(string indent, string name, bool read_only )
            : base( indent, name, null, read_only, eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Center)
        {
            _myXmlElement = "mtr";
            SetNoCursor(indent);
        }
    }
}
