/*
 * Moves text messages between this program and the cloud over sockets, and gzip-compresses or
 * decompresses strings, byte arrays and files. SendHttpMsg_async adds a signature prefix to the
 * outgoing text, gzips it, puts a length header in front and writes it to the socket.
 * SetupReceiveBuffers starts two background tasks for each socket: Receive_Packets_Task runs the
 * socket's packet reader, and FromCld_Q__Handler takes messages from the socket's FromCld queue
 * and passes them to Incoming_FromCld. Both tasks and the response waiters poll the socket's
 * queues through GetStr__MsgSig_Q until the socket disconnects. The remaining helpers wrap
 * GZipStream and Base64 for sending to the cloud and for writing files.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using EqE_App;
using DebugStuff;

using TMA_Cloud;

namespace TMA_Cloud;
public partial class xCloud
{
    /// <summary>
    /// Returns the result of mySocket.myWriteAsync, or false if there is no socket, the socket is
    /// deleted or disconnected, or any step throws. The command and id used for choosing the prefix
    /// and for logging are parsed from the message text itself by MyTcpClient.extract_cmd_and_id,
    /// not taken from the theCmd_na and id_sent_na parameters.
    /// </summary>
    public static bool SendHttpMsg_async(string indent, MySocket mySocket, eCloudCmd theCmd_na, int id_sent_na, string message, bool needTimeout = true)
    {
        bool rv = true;
        try
        {
            if (mySocket == null)
            {
                MyDebug.DPrint(Global.sprintf("{0} no socket, skip sending:  {1}", indent, message), false, "SendHttpMsg_async", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5267, false);
                return false;
            }
            // A socket marked _isDeleted, or whose TCP client no longer reports Connected, is
            // skipped and nothing is written.
            if ((mySocket != null && mySocket._isDeleted) || !mySocket.__tcp_client.Connected)
            {
                MyDebug.DPrint(Global.sprintf("{0}{1}     Deleted, skip sending:  {2}", indent, mySocket.ToString(), message), false, "SendHttpMsg_async", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5272, false);
                return false;
            }

            string sDbg = "";
            string msgPrefix = "";
            eCloudCmd cmd_tooCld;
            eCloudCmd cmd_fromCm;
            int id_sent;
            string fName;
            // cmd_tooCld chooses the packet signature below; cmd_fromCm, id_sent and fName are
            // used only in the debug log.
            MyTcpClient.extract_cmd_and_id(indent, message, out cmd_tooCld, out cmd_fromCm, out id_sent, out fName);
            // Success responses and SetClassName go out with the response signature, Resp_Fail
            // also uses it, connect and server-URL requests use the connect signature, and every
            // other command is sent as a client message.
            switch (cmd_tooCld)
            {
                case eCloudCmd.Resp_Success:
                case eCloudCmd.SetClassName:
                    msgPrefix = kTMA_MsgSig_Response;
                    sDbg = ">>>>>>> Resp_Success to Client >>>>>>>>>>>>>>";
                    break;
                case eCloudCmd.Resp_Fail:
                    msgPrefix = kTMA_MsgSig_Response;
                    sDbg = ">>>>>>> Resp_Fail to Client >>>>>>>>>>>>>>";
                    break;
                case eCloudCmd.Connect_DataTooCloud:
                    msgPrefix = kTMA_MsgSig_Connect;
                    sDbg = ">>>>>>>>>>>>>>>>>>> to Cloud to connect >>>>>>>>>";
                    break;
                case eCloudCmd.GetServerUrl:
                    msgPrefix = kTMA_MsgSig_Connect;
                    sDbg = ">>>>>>>>>>>>>>>>>>> to Cloud-Url Server >>>>>>>>>";
                    break;
                default:
                    msgPrefix = kTMA_MsgSig_FromClient;
                    sDbg = ">>>>>>>>>>>>>>>>>>>> to Cloud Server >>>>>>>>>";
                    break;
            }

            // Ping traffic is kept out of the log unless APP.Debug_BackgroundPing is on, so
            // background pings do not flood the debug output.
            if ((cmd_fromCm != eCloudCmd.Ping && cmd_fromCm !=eCloudCmd.MyCld_Ping) || APP.Debug_BackgroundPing)
            {
                if (APP.isValid(sDbg))
                    MyDebug.DPrint(Global.sprintf("{0}{1} {2} _pendingCmd: {3}:{4}  from: {5}   {6}  {7}  {8}", indent, mySocket.ToString(), (needTimeout ? "TO" : "  "), cmd_fromCm, id_sent, fName, msgPrefix, sDbg, message), false, "SendHttpMsg_async", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5359, false);
            }

            // Every switch branch sets a prefix, so this assert checks that the prefix constant
            // chosen is a valid, non-empty string.
            MyDebug.DoAssert(APP.isValid(msgPrefix), "MUST have valid packet signature here, got: " + cmd_tooCld.ToString(), "SendHttpMsg_async", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5365);

            string finalMsg = msgPrefix + message;

            // The whole prefixed text is encoded with myEncoding and gzip-compressed as a single
            // block; theLength is not used here.
            byte[] bh1 = compress(myEncoding.GetBytes(finalMsg), out var theLength);
            // The header is built from the compressed byte count, so a message that compresses to
            // 120 bytes gets makeHeader(120) followed by those 120 bytes.
            byte[] bh2 = Concatenate(makeHeader(bh1.Count<byte>()), bh1);

            return mySocket.myWriteAsync(indent, bh2, needTimeout);
        }
        catch (Exception e)
        {
            MyDebug.DPrint(Global.sprintf("{0}{1}  Failed to send, likely already disconnected: {2}", indent, mySocket.ToString(), kTMA_MsgSig_FromClient + message), false, "SendHttpMsg_async", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5399, false);
            // Errors that Exp_ForcedClosed classes as a forced close are only logged; all other
            // errors also get a full exception dump. In both cases the method returns false.
            if (!Exp_ForcedClosed(e.HResult))
                Global.DumpException_no_Assert(e, "", "SendHttpMsg_async", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5401);
            rv = false;
        }
        return rv;
    }

    // ============ BEGIN: Receive Data messages from Cloud ============
    public static async void FromCld_Q__Handler()
    {
        bool debug_this = false;
        // Dequeue order pairs this task with the socket enqueued for it; a null socket skips the
        // loop and goes straight to the null-safe close at the end.
        MySocket mySocket = FromCld_Handler.Dequeue();
        string indent = "";

        if (mySocket != null)
        {
            setupThreadName(mySocket);
            if (debug_this)
            {
                MyDebug.DPrint(Global.sprintf("{0}{1} Socket open: /\\\\ /\\\\ /\\\\ /\\\\ /\\\\ /\\\\ /\\\\ /\\\\ /\\\\ ", indent, mySocket.NamedPtr), false, "FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5502, false);
            }
            // A socket without a valid client is closed with code 1, unlike the normal end path,
            // which uses code 0.
            if (!mySocket.hasValidClient)
            {
                if (debug_this)
                {
                    MyDebug.DPrint(Global.sprintf("{0}{1} Invalid Client, Socket closed: \\\\/ \\\\/ \\\\/ \\\\/ \\\\/ \\\\/ \\\\/ \\\\/ \\\\/", indent, mySocket.NamedPtr), false, "FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5505, false);
                }
                mySocket.CloseSocket(indent, 1);
                return;
            }
            try
            {
                while (mySocket._isConnected("FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5512))
                {
                    string msg = "";
                    // Blocks with no timeout until a packet arrives in the FromCld queue, or
                    // returns an empty string once the socket disconnects or its client becomes
                    // invalid.
                    msg = GetStr__MsgSig_FromCld_Q(indent, mySocket);

                    // Connection and client state are checked again after the wait, because the
                    // wait can end due to a disconnect rather than a message.
                    if (!mySocket._isConnected("FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5523))
                    {
                        MyDebug.DPrint(Global.sprintf("{0}{1} Socket closed: {2}", indent, mySocket.NamedPtr, msg), false, "FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5525, false);
                        break;
                    }
                    else if (!mySocket.hasValidClient)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}invalid client, disconnected??", indent), false, "FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5533, false);
                        break;
                    }

                    // An empty message ends the loop, since GetStr__MsgSig_Q returns "" only when
                    // it stopped without a packet.
                    if (!APP.isValid(msg))
                    {
                        MyDebug.DPrint(Global.sprintf("{0}no Message", indent), false, "FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5538, false);
                        break;
                    }
                    else
                    {
                        if (debug_this)
                        {
                            MyDebug.DPrint(Global.sprintf("{0}call      Incoming_FromCld", indent), false, "FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5541, false);
                        }
                        // Messages are handled one at a time: the next read starts only after
                        // Incoming_FromCld completes. Its true result means bad XML; this is only
                        // logged and the loop keeps going.
                        bool badXml = await Incoming_FromCld(indent, new MyHttpMsg(msg, mySocket));
                        if (debug_this)
                        {
                            MyDebug.DPrint(Global.sprintf("{0}back from Incoming_FromCld", indent), false, "FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5543, false);
                        }
                        if (badXml)
                        {
                            MyDebug.DPrint(Global.sprintf("{0}bad xml in message", indent), false, "FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5546, false);
                        }
                        continue;
                    }
                }
                MyDebug.DPrint(Global.sprintf("{0}Disconnected", indent), false, "FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5550, false);
            }
            catch (Exception ex)
            {
                MyDebug.DPrint(Global.sprintf("{0} Failed: (long)0x{1}", indent, ex.HResult.ToString("x8")), false, "FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5554, false);
                MyDebug.DPrint(Global.sprintf("{0} Failed: '{1}'", indent, ex.Message), false, "FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5555, false);
                MyDebug.DPrint(Global.sprintf("{0} Failed: '{1}'", indent, ex.StackTrace), MyDebug.kNoTrim, "FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5556, false);
                if (!Exp_ForcedClosed(ex.HResult))
                    Global.DumpException_no_Assert(ex, "", "FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5558);
            }
        }
        if (debug_this)
        {
            MyDebug.DPrint(Global.sprintf("{0}{1} Socket closed: \\\\/ \\\\/ \\\\/ \\\\/ \\\\/ \\\\/ \\\\/ \\\\/ \\\\/", indent, mySocket.NamedPtr), false, "FromCld_Q__Handler", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5563, false);
        }

        // Reached after a normal disconnect, after a caught exception and when the socket was
        // null, so every exit except the invalid-client early return closes with code 0.
        mySocket?.CloseSocket(indent, 0);
    }

    /// <summary>
    /// Renames the current thread after the socket owner's TraceName only when the thread has no
    /// valid name or its name contains "Thread"; names already set to anything else are kept.
    /// </summary>
    public static void setupThreadName(MySocket mySocket)
    {
        if (!APP.isValid(MyThread.theThreadName) || MyThread.theThreadName.Contains("Thread"))
            MyThread.theThreadName = mySocket.socketOwner?.TraceName;
    }


    /// <summary>
    /// Runs the socket's own packet reader, GetIncoming_Packets, on a background task, then closes
    /// the socket once that reader returns or throws.
    /// </summary>
    public static void Receive_Packets_Task()  // incoming_socketsHandlerTask
    {
        bool debug_this = APP.Debug_HTTP_Verbose;
        MySocket mySocket = ReceiveData_Queue.Dequeue();
        string indent = "";

        if (mySocket != null)
        {
            setupThreadName(mySocket);
            if (debug_this)
            {
                MyDebug.DPrint(Global.sprintf("{0}{1} Socket open: /\\\\ /\\\\ /\\\\ /\\\\ /\\\\ /\\\\ /\\\\ /\\\\ /\\\\ ", indent, mySocket.NamedPtr), false, "Receive_Packets_Task", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5691, false);
            }
            // ReceivedDataTask_Started stops a second reader loop from starting on the same
            // socket. The flag is set before the client check, so a socket rejected below is also
            // counted as started.
            if (mySocket.ReceivedDataTask_Started)
            {
                MyDebug.DPrint(Global.sprintf("{0} Socket already started this loop"), false, "Receive_Packets_Task", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5695, false);
                MyDebug.DoAssert(false, "Fixme remove this for production", "Receive_Packets_Task", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5696);
                return;
            }
            mySocket.ReceivedDataTask_Started = true;
            if (!mySocket.hasValidClient)
            {
                MyDebug.DPrint(Global.sprintf("Invalid Client"), false, "Receive_Packets_Task", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5702, false);
                // This early return leaves the socket open, unlike the paths that reach the close
                // at the end.
                return;
            }
            try
            {
                // The name is captured before reading so the disconnect log can still use it after
                // the reader returns.
                string dumpStr = mySocket.NamedPtr;

                mySocket.GetIncoming_Packets(indent);
                MyDebug.DPrint(Global.sprintf("{0}  {1} Disconnected", indent, dumpStr), false, "Receive_Packets_Task", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5724, false);
            }
            catch (Exception ex)
            {
                MyDebug.DPrint(Global.sprintf("{0} Failed: (long)0x{1}", indent, ex.HResult.ToString("x8")), false, "Receive_Packets_Task", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5728, false);
                MyDebug.DPrint(Global.sprintf("{0} Failed: '{1}'", indent, ex.Message), false, "Receive_Packets_Task", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5729, false);
                MyDebug.DPrint(Global.sprintf("{0} Failed: '{1}'", indent, ex.StackTrace), MyDebug.kNoTrim, "Receive_Packets_Task", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5730, false);
                if (!Exp_ForcedClosed(ex.HResult))
                    Global.DumpException_no_Assert(ex, "", "Receive_Packets_Task", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5732);

            }
        }
        if (debug_this)
        {
            MyDebug.DPrint(Global.sprintf("{0}{1} Socket closed: \\\\/ \\\\/ \\\\/ \\\\/ \\\\/ \\\\/ \\\\/ \\\\/ \\\\/", indent, mySocket.NamedPtr), false, "Receive_Packets_Task", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5737, false);
        }

        mySocket?.CloseSocket(indent, 0);
    }

    //-------------------------------------------------
    public static void SetupReceiveBuffers(string indent, MySocket mySocket)
    {
        // Nothing is started for a socket that is already disconnected, and ListenersStarted makes
        // repeated calls start the two tasks only once per socket.
        if (!mySocket._isConnected("SetupReceiveBuffers", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5753)) { return; }

        if (mySocket.ListenersStarted) { return; }
        mySocket.ListenersStarted = true;

        MyDebug.DPrint(Global.sprintf("{0}{1} setup the listener tasks to accept packets ", indent, mySocket.NamedPtr), false, "SetupReceiveBuffers", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5798, false);

        // Each socket is enqueued before its Task.Run, because every task dequeues exactly one
        // socket from the shared queue when it starts.
        ReceiveData_Queue.Enqueue(mySocket);
        Task.Run(() => Receive_Packets_Task());   // Receive_Packets_Task()

        FromCld_Handler.Enqueue(mySocket);
        Task.Run(() => FromCld_Q__Handler());         // FromCld_Q__Handler
    }


    /// <summary>
    /// Poll interval used by GetStr__MsgSig_Q while its queue is empty.
    /// </summary>
    public static int kSleepInterval_ms => 50;
    public static int kLoopDivider => 20;

    // ----------------------------------------------------------------

    public static string GetStr__MsgSig_FromCld_Q(string indent, MySocket mySocket)
    {
        bool dummy;

        return GetStr__MsgSig_Q(indent, mySocket, out dummy, mySocket.HTTP_MsgSig_FromCld_Q, "HTTP_MsgSig_FromCld_Q", false);
    }
    /// <summary>
    /// Waits for the response that matches cmd and id_sent in the response queue. timedOut reports
    /// whether the 10-second limit ran out rather than the socket disconnecting.
    /// </summary>
    public static string GetStr__MsgSig_Response_Q(string indent, MySocket mySocket, out bool timedOut, eCloudCmd cmd, int id_sent, bool needTimeout = true)
    {
        return GetStr__MsgSig_Q(indent, mySocket, out timedOut, mySocket.HTTP_MsgSig_Response_Q, "HTTP_MsgSig_Response_Q ", needTimeout, cmd, id_sent);
    }

    /// <summary>
    /// Polls queue every kSleepInterval_ms until a packet can be taken, the socket disconnects or
    /// its client becomes invalid, or the timeout passes. It returns the packet's Message, or "" in
    /// all other cases. If an exception occurs, it closes the socket.
    /// </summary>
    public static string GetStr__MsgSig_Q(string indent, MySocket mySocket, out bool timedOut, MyQueue<PacketFromCloud> queue, string queue_name, bool needTimeout, eCloudCmd cmd = eCloudCmd.none, int id_sent = 0)
    {
        bool dbg = false;
        timedOut = false;
        string msg = "";
        try
        {
            long useTimeout = 0;
            long timeIn = MyClk.CurrentRunTime_millis();
            if (needTimeout)
            {
                // The deadline has whole-second resolution: starting at run time 100 s gives
                // useTimeout 110, and the check below trips once the clock reads 111. When
                // needTimeout is false, useTimeout stays 0 and the useTimeout > 0 test turns the
                // timeout off.
                useTimeout = MyClk.CurrentRunTime_sec() + 10;
            }
            if (dbg)
            {
                if (id_sent == 0)
                    MyDebug.DPrint_whereFrom(Global.sprintf("{0} {1} to wait for data...          {2}", indent, queue_name, needTimeout ? "Need Timeout" : ""), false, "GetStr__MsgSig_Q", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5832);
                else
                    MyDebug.DPrint_whereFrom(Global.sprintf("{0} {1} to wait for data... {2}:{3}  {4}", indent, queue_name, cmd.ToString(), id_sent, needTimeout ? "Need Timeout" : ""), false, "GetStr__MsgSig_Q", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5833);
            }
            while (mySocket._isConnected("GetStr__MsgSig_Q", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5835))
            {
                if (!mySocket.hasValidClient)
                {
                    MyDebug.DPrint(Global.sprintf("{0} {1} invalid client, disconnected??", indent, queue_name), false, "GetStr__MsgSig_Q", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5839, false);
                    break;
                }
                // The deadline is checked on every pass, before the queue, so a timeout is
                // reported even if packets keep arriving that do not match.
                if ((useTimeout > 0) && (MyClk.CurrentRunTime_sec() > useTimeout))
                {
                    MyDebug.DPrint(Global.sprintf("{0} {1} Timed out waiting for data for {2}:{3}", indent, queue_name, cmd, id_sent), false, "GetStr__MsgSig_Q", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5845, false);
                    timedOut = true;
                    return "";
                }
                if (queue.Count == 0)
                {
                    Thread.Sleep(kSleepInterval_ms);
                    continue;
                }
                PacketFromCloud thePkt = null;
                // With a command given, a packet matches when its pending_cmd equals cmd and its
                // cmd_id equals either id_sent or the fixed value 10101010. Matching packets are
                // removed from the queue while the loop walks the array returned by ToArray. If no
                // packet matches, thePkt stays null and polling goes on.
                if (cmd != eCloudCmd.none)
                {
                    for (var theEach = new MyForEach<PacketFromCloud>(queue.ToArray(), false, -1); theEach.inRange; theEach.next())
                    {
                        if (dbg)
                        {
                            MyDebug.DPrint(Global.sprintf("{0} found at {1}     {2}", indent, theEach.idx, theEach.current.ToString()), false, "GetStr__MsgSig_Q", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5863, false);
                        }
                        if (theEach.current.pending_cmd == cmd)
                        {
                            if ((theEach.current.cmd_id == 10101010) ||
                                (theEach.current.cmd_id == id_sent))
                            {
                                if (dbg)
                                {
                                    MyDebug.DPrint(Global.sprintf("{0} found at {1}     {2}", indent, theEach.idx, theEach.current.ToString()), false, "GetStr__MsgSig_Q", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5868, false);
                                }
                                queue.Remove(theEach.current);
                                thePkt = theEach.current;
                            }
                        }
                    }
                }
                else
                {
                    // Without a command, the head packet is taken, whatever it contains.
                    thePkt = queue.Dequeue();
                }
                if (thePkt != null)
                {
                    if (dbg)
                    {
                        MyDebug.DPrint(Global.sprintf("{0} {1}  exe-time: {2} ms     Got packet: {3}", indent, queue_name, MyClk.CurrentRunTime_millis() - timeIn, thePkt.ToString()), false, "GetStr__MsgSig_Q", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5878, false);
                    }
                    msg = thePkt.Message;
                    return msg;
                }
            }
            if (dbg)
            {
                MyDebug.DPrint(Global.sprintf("{0} {1}  Not connected", indent, queue_name), false, "GetStr__MsgSig_Q", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5888, false);
            }
            return "";
        }
        catch (Exception ex)
        {
            MyDebug.DPrint_Output(Global.sprintf("{0} {1}  Failed to send, likely already disconnected: HResult: 0x{2:x8}", indent, queue_name, ex.HResult), false, "GetStr__MsgSig_Q", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5894);
            if (!Exp_ForcedClosed(ex.HResult))
                Global.DumpException_no_Assert(ex, "", "GetStr__MsgSig_Q", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 5896);

            // After any exception the socket is closed with code 0, and msg is still "" when
            // returned.
            mySocket.CloseSocket(indent, 0);
        }
        return msg;
    }
    // ============ END: Receive Data messages from Cloud ============
    public static byte[] compress(byte[] data, out int length)
    {
        byte[] theData = null;
        using (MemoryStream memory = new MemoryStream())
        {
            // The GZipStream must be disposed before memory.ToArray, because disposing it writes
            // the last compressed block and the gzip footer; reading earlier would give a cut-off
            // stream.
            using (GZipStream zip = new GZipStream(memory, CompressionLevel.Optimal))
            {
                using (MemoryStream stream = new MemoryStream(data))
                {
                    stream.CopyTo(zip);
                }
            }
            theData = memory.ToArray();
        }
        length = theData.Length;
        return theData;
    }


    /// <summary>
    /// Gzips the bytes and returns them as Base64 text so they can be carried inside a string
    /// message.
    /// </summary>
    public static string zipBytesForCloud(byte[] bytes)
    {
        int length;
        byte[] dataToSend = compress(bytes, out length);
        return Convert.ToBase64String(dataToSend);
    }

    /// <summary>
    /// Reverses zipBytesForCloud. Input that is not valid Base64 gives null. Valid Base64 that is
    /// not gzip data comes back as the raw decoded bytes, because decompress falls back to its
    /// input.
    /// </summary>
    public static byte[] unzipBytesForCloud(string inStr)
    {
        byte[] rawBytes;
        try
        {
            rawBytes = Convert.FromBase64String(inStr);
        }
        catch
        {

            MyDebug.DPrint(Global.sprintf("likely not compressed: {0} bytes", inStr.Length), false, "unzipBytesForCloud", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 6019, false);
            return null;
        }
        return decompress(rawBytes);
    }

    public static string zipStringForCloud(string inStr)
    {
        return zipBytesForCloud(myEncoding.GetBytes(inStr));
    }

    /// <summary>
    /// Returns "" when the input cannot be Base64-decoded, so callers cannot tell a failed decode
    /// from an empty original string.
    /// </summary>
    public static string unzipStringForCloud(string inStr)
    {
        byte[] temp = unzipBytesForCloud(inStr);
        if (temp != null)
        {
            string arg1 = myEncoding.GetString(temp);
            return arg1;
        }
        return "";
    }

    /// <summary>
    /// Gunzips compressed. On any exception it returns the input array unchanged, so data that was
    /// never compressed passes through as is.
    /// </summary>
    public static byte[] decompress(byte[] compressed)
    {
        byte[] decompressed = null;
        try
        {
            using (MemoryStream stream = new MemoryStream(compressed))
            {
                using (GZipStream zip = new GZipStream(stream, CompressionMode.Decompress))
                {
                    using (MemoryStream memory = new MemoryStream())
                    {
                        zip.CopyTo(memory);
                        decompressed = memory.ToArray();
                    }
                }
            }
        }
        catch (Exception e)
        {
            APP.removeWarning(e);
            return compressed;
        }
        return decompressed;
    }

    /// <summary>
    /// Always gzips the text, whatever APP.CompressAllFiles says, and overwrites path. Returns
    /// false and logs the message and stack trace if anything throws.
    /// </summary>
    public static bool writeCompressedFile_trace(string indent, string path, string data)
    {
        bool rv = false;
        try
        {

            byte[] dataz = compress(myEncoding.GetBytes(data), out var theLength);

            File.WriteAllBytes(path, dataz);
            rv = true;
        }
        catch (Exception ex)
        {
            MyDebug.DPrint(Global.sprintf("{0}write failed: {1} ", indent, ex.Message), false, "writeCompressedFile_trace", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 6145, false);
            MyDebug.DPrint(Global.sprintf("{0}write failed: {1} ", indent, ex.StackTrace), MyDebug.kNoTrim, "writeCompressedFile_trace", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 6146, false);
            rv = false;
        }

        return rv;
    }

    /// <summary>
    /// Writes data, encoded with myEncoding, to path. It is gzipped only when APP.CompressAllFiles
    /// is on and noCompress is false, so a reader must undo it with decompress. Returns false and
    /// dumps the exception on any failure.
    /// </summary>
    public static bool writeCompressedFile(string indent, string path, string data, MyFileInfo fi = null, bool noCompress = false)
    {
        bool rv = false;
        MyDebug.DoAssert(data.StartsWith("<file"), "All files must start with 'file' element", "writeCompressedFile", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 6156);

        // Empty data is only logged and asserted, and execution goes on to write an empty file.
        if (data == "")
        {
            MyDebug.DPrint(Global.sprintf("{0}NO DATA being written: {1} ", indent, path), false, "writeCompressedFile", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 6160, false);
            MyDebug.DoAssert(false, "must write something to all files", "writeCompressedFile", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 6161);
        }

        try
        {
            byte[] data_raw = myEncoding.GetBytes(data);
            byte[] outData;
            if (APP.CompressAllFiles && !noCompress)
            {
                outData = compress(data_raw, out var theLength);
            }
            else
            {
                outData = data_raw;
            }
            if (APP.isWin && APP.Debug_Grid)
            {
                MyDebug.DPrint(Global.sprintf("{0}file  {1} write: {2}", indent, path, data), MyDebug.kDeepStack, "writeCompressedFile", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 6176, false);
            }
            // In CRM mode the file is deleted before writing; File.Delete does not throw when the
            // file is absent, so a first write still succeeds.
            if (APP.isCrm)
            {
                File.Delete(path);
                if (APP.Debug_fileSync)
                {
                    MyDebug.DPrint_Output(Global.sprintf("{0}Delete file as WriteAllBytes wants to create it again: {1}", indent, path), false, "writeCompressedFile", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 6237);
                }
            }
            File.WriteAllBytes(path, outData);

            rv = true;
        }
        catch (Exception ex)
        {
            Global.DumpException_no_Assert(ex, indent, "writeCompressedFile", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 6268);
            rv = false;
        }

        return rv;
    }

    /// <summary>
    /// Returns true whenever File.Delete does not throw, which includes the case where the file did
    /// not exist. Errors such as a missing directory or a locked file are logged and give false.
    /// </summary>
    public static bool deleteCompressedFile(string indent, string path)
    {
        bool rv = false;
        try
        {

            if (APP.Debug_FileReadWrite)
            {
                MyDebug.DPrint(Global.sprintf("{0}file delete: {1}", indent, path), false, "deleteCompressedFile", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 6279, false);
            }
            File.Delete(path);

            rv = true;
        }
        catch (Exception ex)
        {
            MyDebug.DPrint(Global.sprintf("{0}file delete failed: {1} ", indent, ex.Message), false, "deleteCompressedFile", "/Users/devuser/TMA/__nTrunk__/Shared/CldAPI/MyXml_Cloud.cs", 6285, false);
            rv = false;
        }

        return rv;
    }


}
