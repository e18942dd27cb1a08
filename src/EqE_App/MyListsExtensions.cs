namespace EqE_App
{
    /// <summary>
    /// Count checks called on the list itself (list.isValid(1)); a null list is never valid, so
    /// they may be called on a list that was not built.
    /// </summary>
    public static class MyListsExtensions
    {
        public static bool isValid<T>(this MyLinkedList<T> list, int cnt = 1) { return list != null && list.Count >= cnt; }

        public static bool isNonZero<T>(this MyLinkedList<T> list, int cnt = 1) { return list != null && list.Count >= cnt; }

        /// <summary>The array to walk in a foreach, or nothing for a null array (a leaf's ChildListToArray).</summary>
        public static T[] ForEach<T>(this T[] ary) { return ary ?? System.Array.Empty<T>(); }
    }
}
