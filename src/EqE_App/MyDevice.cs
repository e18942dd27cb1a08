namespace EqE_App
{
    /// <summary>
    /// Per-platform values, given in the order iOS, Android, Windows, Mac; the running platform
    /// comes from APP's isIOS, isDrd and isWin, anything else counts as Mac.
    /// </summary>
    public static class MyDevice
    {
        public static T OnPlatform<T>(T iOS, T android, T win, T mac)
        {
            if (APP.isIOS) return iOS;
            if (APP.isDrd) return android;
            if (APP.isWin) return win;
            return mac;
        }
    }
}
