namespace EqE_App
{
    /// <summary>
    /// File name extensions of the program's documents (MyFileSystem.kExtension picks one).
    /// </summary>
    public static class cFileSystemString
    {
        public const string kDotTma = ".tma";
        /// <summary>The Android build writes the same documents.</summary>
        public const string kDotDrd = kDotTma;
    }
}
