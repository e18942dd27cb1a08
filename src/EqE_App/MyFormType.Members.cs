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
    }
}
