namespace EqE_App
{
    public static partial class ML
    {
        public enum eGetXml { none }
    }
}
