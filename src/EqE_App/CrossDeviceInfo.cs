using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EqE_App
{
    /// <summary>
    /// What the program knows about the machine it runs on. This is a desktop: no notch, no
    /// swipe bar or on-screen navigation buttons, no touch gestures; names and versions come
    /// from the operating system and the program's own assembly.
    /// </summary>
    public class CrossDeviceInfo
    {
        private static CrossDeviceInfo _current;
        public static CrossDeviceInfo Current { get { return _current ??= new CrossDeviceInfo(); } }

        public string Id { get; } = Environment.MachineName;
        public string DeviceName { get; } = Environment.MachineName;
        /// <summary>
        /// The first word of the OS description, e.g. "Microsoft", "Darwin" or the distribution name.
        /// </summary>
        public string Manufacturer { get; } = RuntimeInformation.OSDescription.Split(' ')[0];
        public System.Version VersionNumber { get; } = Environment.OSVersion.Version;
        public string Version { get { return VersionNumber.ToString(); } }
        public string AppVersion { get; }
        public string AppBuild { get; }
        public eDevicePlatform Platform { get; }
        public Idiom Idiom { get { return Idiom.Desktop; } }
        public bool IsDevice { get { return true; } }
        public bool HasNotch { get { return false; } }
        public int NotchSize { get { return 0; } }
        public bool CanSwipe { get { return false; } }
        public bool CanPinch { get { return false; } }
        public bool HasStupidSwipeBar { get { return false; } }
        public int SwipeBarSize { get { return 0; } }
        public int navButtonSize { get { return 0; } }

        private CrossDeviceInfo()
        {
            System.Version app = (Assembly.GetEntryAssembly() ?? typeof(CrossDeviceInfo).Assembly).GetName().Version ?? new System.Version(0, 0);
            AppVersion = app.ToString();
            AppBuild = app.Build.ToString();
            Platform = RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? eDevicePlatform.macOS
                     : RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? eDevicePlatform.Windows
                     : RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? eDevicePlatform.Linux
                     : eDevicePlatform.Unknown;
        }
    }
}
