namespace EqE_App
{
    /// <summary>
    /// The child list of a MyBase. Whatever goes onto it gets its owner as parent and the list as
    /// List_Im_On; taking an item off clears List_Im_On (RemoveMe clears the parent).
    /// </summary>
    public class MyLL_MyBase : MyLinkedList<MyBase>
    {
        private MyBase owner;

        public MyLL_MyBase(MyBase _owner) : base("")
        {
            owner = _owner;
        }

        public MyBase this[int idx] { get { return AtIndex(idx); } }

        /// <summary>
        /// A snapshot of the children, for walkers (MyForEach) that must not see the list change.
        /// </summary>
        public static implicit operator MyBase[](MyLL_MyBase list) { return list?.ToArray(); }

        private void linkIn(MyBase n)
        {
            if (n == null) return;
            n.List_Im_On = this;
            n.set_myParent("", owner);
        }

        public new void Add(MyBase n) { base.Add(n); linkIn(n); }
        public new void AddLast(MyBase n) { base.AddLast(n); linkIn(n); }
        public new void AddFirst(MyBase n) { base.AddFirst(n); linkIn(n); }
        public new void InsertAt(MyBase n, int at_idx) { base.InsertAt(n, at_idx); linkIn(n); }
        public new void InsertBefore(MyBase n, MyBase on_list = null) { base.InsertBefore(n, on_list); linkIn(n); }
        public new void InsertAfter(MyBase n, MyBase on_list = null) { base.InsertAfter(n, on_list); linkIn(n); }

        public new int Remove(MyBase n)
        {
            int idx = base.Remove(n);
            if (idx >= 0 && n.List_Im_On == this)
            {
                n.List_Im_On = null;
            }
            return idx;
        }
    }
}
