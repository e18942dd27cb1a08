/*
 * Event data for form input: the event type and location set by the constructor, plus column, row
 * and direction fields that callers fill in.
 */
namespace EqE_App
{
    public partial class MyForms
    {
        public partial class MyEventArgs
        {
            public eEventType type;
            public MyPoint Location;
            public int ColumnNum;
            public int RowNum;
            public eDirection Direction;


            public MyEventArgs(eEventType t, int x, int y)
            {
                type = t;
                Location = new MyPoint(x, y);
            }
        }
    }
}
