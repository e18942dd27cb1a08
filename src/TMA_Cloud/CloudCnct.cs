using System;
using System.Net;
using System.Net.Sockets;
using DebugStuff;
using EqE_App;
using static DebugStuff.Global;

namespace TMA_Cloud
{
    /// <summary>
    /// The physical link to a cloud server: one TCP connection per MyClient, whose receive tasks
    /// sort the incoming packets into the socket's queues. Also turns a server error into the text
    /// the user is shown.
    /// </summary>
    public static class CloudCnct
    {
        public static int kConnectTimeout_Millis = 4000;

        public static bool Cloud_Connected { get { return xCloud.isConnected_User(); } }

        /// <summary>
        /// Opens a new connection to ipAddr:port for myClient, which takes it as its socket, and
        /// starts the socket's receive tasks. Returns false when the server cannot be reached in
        /// kConnectTimeout_Millis.
        /// </summary>
        public static bool PhysicalConnect(IPAddress ipAddr, int port, MyClient myClient)
        {
            string indent = "PhysicalConnect: ";
            TcpClient tcp_client = new TcpClient(ipAddr.AddressFamily);
            try
            {
                if (!tcp_client.ConnectAsync(ipAddr, port).Wait(kConnectTimeout_Millis))
                {
                    MyDebug.DPrint_Output(sprintf("{0}{1} timed out connecting to {2}:{3}", indent, myClient.NamedPtr, ipAddr, port));
                    tcp_client.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                MyDebug.DPrint_Output(sprintf("{0}{1} cannot connect to {2}:{3}   {4}", indent, myClient.NamedPtr, ipAddr, port, ex.GetBaseException().Message));
                tcp_client.Close();
                return false;
            }
            tcp_client.NoDelay = true;
            MySocket mySocket = new MySocket(tcp_client, myClient);
            myClient.set_my_socket(indent, mySocket);
            myClient.ipAddr_port = ipAddr.ToString() + ":" + port.ToString();
            myClient.portForDebug = port;
            MyDebug.DPrint(sprintf("{0}{1} connected to {2}:{3}", indent, mySocket.NamedPtr, ipAddr, port));
            xCloud.SetupReceiveBuffers(indent, mySocket);
            return true;
        }

        /// <summary>
        /// A server error reads "Reason    at:    method(line)", with "ErrReason." in front unless
        /// DecodeResponse took it off; the user is shown the Reason. With no error, default_msg.
        /// </summary>
        public static string getUserMsg(string eErr, string default_msg)
        {
            if (!APP.isValid(eErr)) { return default_msg; }
            string msg = eErr.Replace("ErrReason.", "");
            int at = msg.IndexOf(" at:");
            if (at >= 0) { msg = msg.Remove(at); }
            return msg.Trim();
        }
    }
}
