using System;
using System.Net;
using EqE_App;

namespace TMA_Cloud
{
    /// <summary>
    /// Where the cloud is. These are settings read from the environment, each defaulting to this
    /// machine: TMA_CLOUD_HOST is the discovery server that GetServerUrl asks for the cloud's
    /// address (an IP address, default 127.0.0.1), TMA_CLOUD_PORT its port and the cloud's
    /// (default 80), and TMA_CLOUD_MONITOR_HOSTS the comma separated addresses of the monitor's
    /// servers 1..7 (a missing one is TMA_CLOUD_HOST).
    /// </summary>
    public static class MyHTTP
    {
        public static string kEnv_Host { get { return "TMA_CLOUD_HOST"; } }
        public static string kEnv_Port { get { return "TMA_CLOUD_PORT"; } }
        public static string kEnv_MonitorHosts { get { return "TMA_CLOUD_MONITOR_HOSTS"; } }

        public static string kTMA_Cld_Host { get { return getSetting(kEnv_Host, "127.0.0.1"); } }
        public static int kTMA_Cld_Port { get { return MyConvert.ToInt32(getSetting(kEnv_Port, "80"), 80); } }

        /// <summary>
        /// Both discovery addresses are the one setting, so the second try asks the same server again.
        /// </summary>
        public static byte[] kTMA_Cld_Url_ipAddr_myVm { get { return IPAddress.Parse(kTMA_Cld_Host).GetAddressBytes(); } }
        public static byte[] kTMA_Cld_Url_ipAddr_myVM1 { get { return kTMA_Cld_Url_ipAddr_myVm; } }

        /// <summary>
        /// The address of the monitor's server vm (1..7).
        /// </summary>
        public static IPAddress getMonitorAddr(int vm)
        {
            string[] hosts = getSetting(kEnv_MonitorHosts, "").Split(',');
            string host = (vm >= 1 && vm <= hosts.Length && APP.isValid(hosts[vm - 1].Trim())) ? hosts[vm - 1].Trim() : kTMA_Cld_Host;
            return IPAddress.Parse(host);
        }

        /// <summary>
        /// The address in the server's text (as GetServerUrl's reply gives it), null when it is none.
        /// </summary>
        public static IPAddress my_getIpAddr(string ip)
        {
            return IPAddress.TryParse(ip?.Trim(), out IPAddress addr) ? addr : null;
        }

        /// <summary>
        /// The nickname a connection is traced under: "myVm" for the discovery server, else the address.
        /// </summary>
        public static string getNameForIpAddr(string ip)
        {
            IPAddress addr = my_getIpAddr(ip);
            if (addr != null && addr.Equals(new IPAddress(kTMA_Cld_Url_ipAddr_myVm))) { return "myVm"; }
            return ip;
        }

        private static string getSetting(string name, string _default)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return APP.isValid(value) ? value : _default;
        }
    }
}
