namespace EqE_App
{
    public partial class MyForms
    {
        public abstract partial class MyFormType
        {
            /// <summary>
            /// The size the form was last given (every stacked form gets the new size on a resize).
            /// </summary>
            public int W, H;

            public string NamedPtr_rect() { return Dynamics.NamedPtr_rect(this); }
        }

        public partial class MyControl_Panel
        {
            /// <summary>Width and height together; setting keeps the panel's place.</summary>
            public (int W, int H) WH
            {
                get { return (myW, myH); }
                set { myRect = new MyRectangle(myX, myY, value.W, value.H); }
            }
        }
    }
}
