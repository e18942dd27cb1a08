/*
 * Runs one TCP connection to the cloud: writing packets out, reading framed and compressed packets
 * in, and filing them into per-connection queues. Each incoming packet is a fixed-size header
 * (xCloud.kHeaderSize bytes) carrying a byte count, followed by that many bytes that are
 * decompressed, decoded and classified by xCloud.Check_TMA_Msg. GetIncoming_Packets is the single
 * reader loop for an instance; it calls myRead_Header and the static myReceive, and ends the task
 * on close or error through handleSocketClose and CloseSocket. Shared state is the TcpClient, the
 * _isDeleted and _readTimeout flags checked by _isConnected, and the three queues. CloseSocket is
 * idempotent, so Dispose, write failures and read failures can all call it.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using DebugStuff;
using EqE_App;


namespace TMA_Cloud
{
	/// <summary>
	/// Disposing an instance closes the connection through CloseSocket, so a using block or an
	/// explicit Dispose tears down the socket, stream and client together.
	/// </summary>
	public class MySocket: IDisposable
    {
        /// <summary>
        /// Shared counter that gives each instance its own _idx; it only grows, so every new socket
        /// gets the next number for its NamedPtr label.
        /// </summary>
        private static int NextSocketIdx = 0;
        public bool ListenersStarted = false;

        public int socketOwner_idx;
        public MyClient ___socketOwner;
        public TcpClient __tcp_client = null; // when this is closed the entire connection to cloud is closed
        public bool _readTimeout = false;
        public byte _msgDelimiter;
        public bool _autoTrim = false; // can't have trim because cloud is still not finished sending to us
        /// <summary>
        /// Backing field for _isDeleted; once true, _isConnected reports false and CloseSocket
        /// returns without doing anything.
        /// </summary>
        public bool ___isDeleted = false;
        public bool _isFailed = false;
        public int _retryCnt = 0;

        /// <summary>
        /// A header that was already read elsewhere can be stored here; GetIncoming_Packets uses it
        /// instead of reading a new header, then clears it so it is used only once.
        /// </summary>
        public byte[] connectionHdr = null;
        public byte[] connectionBytes = null; // holds header and payload
        public bool ReceivedDataTask_Started = false; // Start in background



        /// <summary>
        /// Taken from the static counter when the instance is created; it is shown in hex through
        /// NamedPtr in every log line for this socket.
        /// </summary>
        public int _idx = NextSocketIdx++;

        // On each client, we maintain a queue of packets
        public EqE_App.MyQueue<PacketFromCloud> HTTP_MsgSig_FromClient_Q = new EqE_App.MyQueue<PacketFromCloud>();
        /// <summary>
        /// Receives the decoded packets that Check_TMA_Msg marks as coming from the cloud.
        /// </summary>
        public EqE_App.MyQueue<PacketFromCloud> HTTP_MsgSig_FromCld_Q = new EqE_App.MyQueue<PacketFromCloud>();
        /// <summary>
        /// Receives the decoded packets that Check_TMA_Msg marks as from anyone, filed as
        /// responses.
        /// </summary>
        public EqE_App.MyQueue<PacketFromCloud> HTTP_MsgSig_Response_Q = new EqE_App.MyQueue<PacketFromCloud>();



        /// <summary>
        /// Its 8192-byte length sets BufferSize, which is the largest chunk GetIncoming_Packets
        /// asks myReceive for in one call.
        /// </summary>
        private byte[] buffer = new byte[8192];
        public StringBuilder sb = new StringBuilder();

        public string HTTPpacketCnts
        {
            get
            {
                // Joins the three queue counts in the order from-client, from-cloud, response; for
                // example 0, 3 and 1 give "0-3-1".
                return "" + HTTP_MsgSig_FromClient_Q.Count.ToString() + "-" + HTTP_MsgSig_FromCld_Q.Count.ToString() + "-" + HTTP_MsgSig_Response_Q.Count.ToString() ?? "";
            }
        }
        /// <summary>
        /// Wraps the one-argument constructor; any exception is logged and null is returned, so
        /// callers must check for null.
        /// </summary>
        public static MySocket GetNewMySocket(TcpClient tcpClient)
        {
            MySocket MS = null;
            try
            {
                MS = new MySocket(tcpClient);
            }
            catch (Exception ex)
            {
                Global.DumpException_no_Assert(ex, "", nameof(GetNewMySocket));
                MS = null;
            }
            return MS;
        }

        /// <summary>
        /// Leaves socketOwner null, so _isConnected returns false until an owner is assigned.
        /// </summary>
        public MySocket(TcpClient tcpClient, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            this.__tcp_client = tcpClient;
            this._autoTrim = false; // can't have trim because cloud is still not finished sending to us
            this._isDeleted = false;
            this._retryCnt = 0;
        }
        /// <summary>
        /// Any exception during setup is logged and swallowed, so the object is still returned even
        /// if setup did not finish.
        /// </summary>
        public MySocket(TcpClient tcp_client, MyClient theClient, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            try
            {
                this.socketOwner = theClient;
                this.__tcp_client = tcp_client;
                this._autoTrim = false; // can't have trim because cloud is still not finished sending to us
                this._isDeleted = false;
                this._retryCnt = 0;

                xCloud.UpdateNextPingTime();
            }
            catch (Exception ex)
            {
                Global.DumpException(ex);
            }
        }
        public MyClient socketOwner
        {
            get { return ___socketOwner; }
            set
            {
                ___socketOwner = value;
            }
        }

        public Socket __tcp_socket
        {
            get
            {
                if (__tcp_client == null) { return null; }
                return __tcp_client.Client;
            }
        }
        /// <summary>
        /// Returns null when there is no client or it is not connected, so callers never reach
        /// GetStream on a disconnected TcpClient, which would throw.
        /// </summary>
        public NetworkStream netStream
        {
            get
            {
                if (__tcp_client != null && __tcp_client.Connected)
                    return __tcp_client?.GetStream();
                return null;
            }
        }

        public string _bufferString
        {
            // Decodes the whole 8192-byte buffer with xCloud.myEncoding, including any unused
            // trailing bytes.
            get { return xCloud.myEncoding.GetString(buffer); }
        }
        public bool _isDeleted
        {
            get { return ___isDeleted; }
            set { ___isDeleted = value; }
        }
        /// <summary>
        /// Runs the checks in order and returns false at the first one that fails, logging which
        /// check failed with the caller's name, file and line; true needs a live client and socket,
        /// an owner, a stream, no read timeout flag and no delete flag.
        /// </summary>
        public bool _isConnected([CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            bool trace = true;
            if (this.__tcp_client == null)
            {
                if (trace) { MyDebug.DPrint($"{NamedPtr} this.__tcp_client == null", false, m, s, n); }
                return false;
            }
            if (this.__tcp_client.Client == null)
            {
                if (trace) { MyDebug.DPrint($"{NamedPtr} this.__tcp_client.Client is null", false, m, s, n); }
                return false;
            }
            if (!this.__tcp_client.Connected)
            {
                if (trace) { MyDebug.DPrint($"{NamedPtr} !__tcp_client.Connected", false, m, s, n); }
                return false;
            }
            if (this.__tcp_socket == null)
            {
                if (trace) { MyDebug.DPrint($"{NamedPtr} this.__tcp_socket == null", false, m, s, n); }
                return false;
            }

            if (this.socketOwner == null)
            {
                if (trace) { MyDebug.DPrint($"{NamedPtr} this.socketOwner == null", false, m, s, n); }
                return false;
            }
            if (this.netStream == null)
            {
                // Side effect: a missing stream also detaches the owner, so later calls fail at
                // the owner check instead.
                this.socketOwner = null;
                if (trace) { MyDebug.DPrint($"{NamedPtr} this.netStream == null", false, m, s, n); }
                return false;
            }
            if (this._readTimeout)
            {
                if (trace) { MyDebug.DPrint($"{NamedPtr} this._readTimeout", false, m, s, n); }
                return false;
            }
            if (this._isDeleted)
            {
                if (trace) { MyDebug.DPrint($"{NamedPtr} this._isDeleted", false, m, s, n); }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Bytes already received by the socket and waiting to be read; 0 when there is no socket.
        /// </summary>
        public int bytesAvailable
        {
            get
            {
                if (__tcp_socket != null)
                {
                    return __tcp_socket.Available;
                }
                return 0;
            }
        }
        private int BufferSize => buffer.Length;

        public string NamedPtr
        {
            get { return Global.AddLeading_Hex("Skt", _idx); }
        }

        /// <summary>
        /// Adds "-DISCONNECTED" only when a client exists and reports not connected; with no client
        /// it shows just the name.
        /// </summary>
        public string ToString()
        {
            return NamedPtr + (__tcp_client != null && !__tcp_client.Connected ? "-DISCONNECTED" : "");
        }

        /// <summary>
        /// Sends synchronously with Socket.Send despite the name; needTimeout is only logged.
        /// Returns false without sending when _isConnected fails, true after a send attempt, and
        /// false after closing the socket if the send throws.
        /// </summary>
        public bool myWriteAsync(string indent, byte[] send_this, bool needTimeout)
        {
           bool rVal = false;
            // If we don't check, we crash down below.
            if (!this._isConnected()) { return rVal; }

            try
            {
                if (APP.Debug_HTTP_Verbose) { MyDebug.DPrint($"{indent}{this.NamedPtr} this.netStream.WriteAsync {send_this.Length} bytes " + $" needTimeout: {needTimeout}"); }

                EqE_App.APP.getFreeRunClkCurrent();

                xCloud.UpdateNextPingTime();
                if (this.__tcp_client.Client != null) // Explicitly needed because client is checked above, and not locked so maybe its set to null without an exception
                {
                    // Send blocks for at most 15000 ms before it fails.
                    this.__tcp_client.Client.SendTimeout = 15000;
                    int socket_send_cnt = this.__tcp_client.Client.Send(send_this, 0, send_this.Length, SocketFlags.None, out SocketError tcp_er);
                    // A short send is only logged; the method still returns true.
                    if (socket_send_cnt != send_this.Length)
                    {
                        MyDebug.DPrint($"{indent}Error ========= Sent: {socket_send_cnt} bytes    with error: {tcp_er} ");
                    }
                }
                rVal = true;

                if (APP.Debug_HTTP_Verbose) { MyDebug.DPrint($"{indent}{this.ToString()} leaving ============ "); }
                // Decremented after a send attempt on both the success and the exception path; the
                // early return for a disconnected socket leaves it unchanged.
                MyDebug.TaskPauseIndent--;
            }
            catch (Exception ex)
            {
                MyDebug.DPrint($"{indent}{this.ToString()}  Failed to send: ");
                if (!xCloud.Exp_ForcedClosed(ex.HResult))
                {
                    Global.DumpException_no_Assert(ex);
                }
                // Any send exception closes this socket, so later calls on it see _isConnected as
                // false.
                this.CloseSocket(indent, 1);
                MyDebug.TaskPauseIndent--;
                return false;
            }
            return rVal;
        }

        public static int TimeOut_millis = 4000;
        public static int kTimeout_Secs = 2;

        public static int times_here = 0;

        // This is the ONLY place where we actually read from the cloud
        public static int myReceive(string indent, TcpClient theTcpClient, int bytes, byte[] byte_ary, int offset, int timeout_ms, out bool timed_out, out bool closed)
        {
            // myReceive reads once into byte_ary and returns the byte count; 0 together with
            // closed or timed_out tells the caller why nothing came. A timeout_ms of 0 sets
            // Socket.ReceiveTimeout to infinite, so the read blocks until data or close.
            bool trace = false;
            int ret_val = 0;
            timed_out = false;
            closed = false;

            Socket MyTcpSocket = theTcpClient.Client;
            // With no socket, it returns 0 and leaves both closed and timed_out false.
            if (MyTcpSocket == null)
            {
                // Was something bad?
                closed = false;
                return 0;
            }

            long me_start_millis = MyClk.CurrentRunTime_millis();
            try
            {
                long startTime_millis = MyClk.CurrentRunTime_millis();
                MyTcpSocket.ReceiveTimeout = timeout_ms;
                if (trace) { MyDebug.DPrint($"{indent}>>>> Receive {bytes} bytes    timeout: {timeout_ms}"); }

                // With a positive count it reads up to that many bytes starting at offset;
                // otherwise it fills byte_ary from index 0 and ignores offset.
                if (bytes > 0)
                {
                    ret_val = MyTcpSocket.Receive(byte_ary, offset, bytes, SocketFlags.None);
                }
                else
                {
                    ret_val = MyTcpSocket.Receive(byte_ary);
                }

                // Socket.Receive returns 0 when the peer has shut down its side, so this end is
                // closed as well.
                if (ret_val == 0)
                {
                    // Client has closed the connection

                    MyDebug.DPrint($"{indent}We're disconnected, shut down our end.");
                    bool socket_no_resuse = false;
                    MyDebug.DPrint($"{indent} Closing socket");
                    theTcpClient.Client?.Close();
                    theTcpClient.Close();
                    theTcpClient.Client?.Disconnect(socket_no_resuse);
                    ret_val = 0;
                    timed_out = false;
                    byte_ary = null;
                }

                // Reads the socket again after the receive, so a client closed here or on another
                // thread is reported through closed = true.
                MyTcpSocket = theTcpClient.Client;
                if (MyTcpSocket == null)
                {
                    // Was this client deleted?
                    MyDebug.DPrint($"{indent} No Client");
                    ret_val = 0;
                    timed_out = false;
                    closed = true;// Don't wait for another read, because we're closed.
                    byte_ary = null;
                }
                else if (!MyTcpSocket.Connected || !theTcpClient.Connected)
                {
                    // Client has closed the connection
                    MyDebug.DPrint($"{indent}Disconnected ");
                    ret_val = 0;
                    timed_out = false;
                    closed = true;// Don't wait for another read, because we're closed.
                    byte_ary = null;
                }
                else
                {
                    if (trace) { MyDebug.DPrint($"{indent}Received {ret_val} bytes  in {(MyClk.CurrentRunTime_millis() - me_start_millis)} ms"); }
                }
            }
            catch (SocketException sock_ex)
            {
                // Counts as a timeout only when a timeout was set, the full timeout has passed,
                // and the exception carries the error code and HResult tested here; the caller may
                // then read again.
                if (timeout_ms != 0 && MyClk.CurrentRunTime_millis() - me_start_millis >= timeout_ms && sock_ex.ErrorCode == 10060 && sock_ex.HResult == -2147467259)
                {
                    MyDebug.DPrint($"{indent} Timed out: got expected SocketException");
                    timed_out = true; // this is OK because this Thread should take no time at all
                }
                else if (sock_ex.HResult == -2147467259 || sock_ex.ErrorCode == 10053)
                {
                    if (trace) { MyDebug.DPrint($"{indent} We are closing this client: "); }
                    timed_out = false;
                    closed = true;// So the client can close
                }
                else
                {
                    // We really need to close this client - it disappeared
                    if (trace) { MyDebug.DPrint($"{indent} Unexpected Exception: {sock_ex.Message}"); }
                    if (trace) { MyDebug.DPrint($"{indent} Shut down connection: {sock_ex.Message}"); }
                    MyDebug.DPrint($"{indent} Closing socket");
                    theTcpClient.Close();
                    theTcpClient.Client?.Close();
                    bool socket_no_resuse = false;
                    theTcpClient.Client?.Disconnect(socket_no_resuse);
                    closed = true;// Don't wait for another read, because we're closed.
                    timed_out = false;
                }
                // Every exception path returns 0.
                byte_ary = null;
                ret_val = 0;
            }
            return ret_val;
        }

        /// <summary>
        /// Fills header_bytes with exactly kHeaderSize bytes, or stops early on close, timeout or a
        /// 0-byte read. The returned string is null on every path shown; the header comes back
        /// through header_bytes, which is set to null only when an exception is caught.
        /// </summary>
        public string myRead_Header(string indent, out byte[] header_bytes, out bool timed_out, int timeout_ms = 0)
        {
            if (APP.Debug_HTTP_Verbose) { MyDebug.DPrint($"{indent} here {xCloud.kHeaderSize} kHeaderSize ============= Enter ====== timeout_ms: {timeout_ms}"); }
            header_bytes = new byte[xCloud.kHeaderSize];
            timed_out = false;

            string rVal = null;
            try
            {
                _readTimeout = false;

                bool closed = false;
                int read_cnt = 0;
                // One receive may return only part of the header: receive until it is whole.
                while (read_cnt < xCloud.kHeaderSize)
                {
                    // Asks only for the bytes still missing, written at the next offset: if
                    // kHeaderSize were 8 and the first call returned 5, the next call asks for 3
                    // bytes at offset 5.
                    int got_cnt = myReceive(indent, __tcp_client, xCloud.kHeaderSize - read_cnt, header_bytes, read_cnt, timeout_ms, out timed_out, out closed);
                    // Stopping here can leave header_bytes only partly filled; timed_out tells the
                    // caller to try again.
                    if (closed || got_cnt == 0 || timed_out) { break; }
                    read_cnt += got_cnt;
                }

                // Handle any responses from cloud. (This is an immediate response to ANYTHING we send)
                if (closed) // Closed by us, typically
                {
                    this._isDeleted = true;
                    string msg = MyDebug.DPrint($"{indent}{this.ToString()}  connection was closed likely by us: ");
                    handleSocketClose(indent, msg);
                }

                return rVal;
            }
            catch (Exception ex)
            {
                // A forced-close exception tears down the owner and the socket; any other
                // exception is only logged.
                if (xCloud.Exp_ForcedClosed(ex.HResult))
                {
                    string msg = MyDebug.DPrint($"{indent}{this.ToString()}  connection was closed: ");
                    handleSocketClose(indent, msg);
                }
                else
                {
                    MyDebug.DPrint($"{indent}{this.ToString()}  Exception: Failed to read: ");
                    Global.DumpException_no_Assert(ex);
                }

                MyDebug.TaskPauseIndent--;
                header_bytes = null;
            }
            return rVal;
        }
        /// <summary>
        /// Closes the owning client before this socket; the message is logged only in verbose HTTP
        /// mode.
        /// </summary>
        public void handleSocketClose(string indent, string msg)
        {
            // Remove this client from the List of MyClient s
            if (socketOwner != null)
            {
                socketOwner.CloseClient(indent);
            }
            CloseSocket(indent, 0);

            if (APP.Debug_HTTP_Verbose)
            {
                MyDebug.DPrint($"{indent} Return null:  {msg}");
            }
        }

        public void socket_receiveCompleted_Completed(object sender, SocketAsyncEventArgs e)
        {
            MyDebug.DPrint($"==========================================  here: ");
            MyDebug.DoAssert(false, "this isn't used");
        }

        /// <summary>
        /// Checks the owner's current socket (_my_socket), which may be a different instance from
        /// this one, while the log lines use this instance's name.
        /// </summary>
        public bool hasValidClient
        {
            get
            {
                bool trace = true;
                MySocket? curSock = socketOwner?._my_socket;
                if (socketOwner != null && curSock != null && curSock._isConnected()) { return true; }
                if (socketOwner == null)
                {
                    if (trace) { MyDebug.DPrint($"{NamedPtr} this.socketOwner == null"); }
                }
                if (curSock == null)
                {
                    if (trace) { MyDebug.DPrint($"{NamedPtr} curSock == null"); }
                }
                return false;
            }
        }

        /// <summary>
        /// True only when a stream exists and reports data ready to read.
        /// </summary>
        public bool hasDataAvailable
        {
            get
            {
                var netstream = netStream;
                return netstream != null ? netstream.DataAvailable : false;
            }
        }




        /// <summary>
        /// Set by the first call to GetIncoming_Packets so that each instance has only one reader
        /// loop.
        /// </summary>
        private bool EnterOnce = false;

        /// <summary>
        /// Idempotent: an already-deleted socket returns at once, so the timer disposal and final
        /// log line run only on the first close. The millis argument is not read in the body.
        /// </summary>
        public void CloseSocket(string indent, int millis = 0 )
        {
            try
            {
                if (_isDeleted) { return; } // Dont do any if alteady deleted
                MyDebug.DPrint_whereFrom($"{indent}{NamedPtr}  *** Closing *** ");

                // The flag is set before teardown, so a nested or concurrent call that reaches the
                // check above returns instead of closing twice.
                _isDeleted = true;
                if (this.__tcp_socket != null)
                {
                    // Shutdown on both directions comes before the stream and socket are closed,
                    // so the peer sees an orderly end.
                    this.__tcp_socket?.Shutdown(SocketShutdown.Both);
                    this.netStream?.Close();
                    this.netStream?.Dispose();
                    this.__tcp_socket?.Close();
                    this.__tcp_socket?.Dispose();
                    this.__tcp_client?.Close();
                    // Clearing the client makes _isConnected fail at its first check from now on.
                    this.__tcp_client = null;
                }

            }
            catch (Exception ex)
            {
                // Errors during teardown, for example a socket that is already closed, are handed
                // to APP.removeWarning instead of propagating.
                APP.removeWarning(ex);
            }
            timer?.Dispose();
            timer = null;
            MyDebug.DPrint($"{indent}{NamedPtr}   Closed: ********************************************************************************** ");
        }
        private System.Threading.Timer? timer = null;

        /// <summary>
        /// Blocking reader loop: it reads a header, reads the packet body, then decompresses,
        /// decodes, classifies and queues it, and repeats until the connection ends. It returns
        /// when _isConnected fails, the header or body read fails, or the header count is not
        /// positive. After a caught exception the socket is closed, and the next pass returns at
        /// the connection check.
        /// </summary>
        public void GetIncoming_Packets(string indent)
        {
            MyDebug.DoAssert(!this.EnterOnce, "Only do this one so we only have one 'listener' on each mySocket instance");
            this.EnterOnce = true;

            while (true) // infinite because we are rechecking after each packet
            {
                try
                {
                    if (!this._isConnected())
                    {
                        // Was closed by someone else - maybe cloud?
                        MyDebug.DPrint($"{indent} no longer connected to  ip: {this.socketOwner?.ipAddr_port}    {this.socketOwner?.server_type}");
                        return; // Quit this task, client must have closed us
                    }

                    if (EqE_App.APP.Debug_HTTP_Verbose) { MyDebug.DPrint($"{indent} Wait for packet (header) ***********  From ip: {this.socketOwner?.ipAddr_port}    {this.socketOwner?.server_type}"); }
                    string header_str = "";
                    // Uses a header stored in connectionHdr first and clears it before reading the
                    // next one.
                    byte[]? byte_ary = this.connectionHdr;
                    this.connectionHdr = null;

                    bool timed_out = false;
                    if (!EqE_App.APP.isValid(byte_ary))
                    {
                        // A timeout of 0 makes the read block; timed_out can only be true with a
                        // non-zero timeout, so this continue is not reached with 0.
                        header_str = this.myRead_Header(indent, out byte_ary, out timed_out, 0); // 0 means no timeout
                        if (timed_out)
                        {
                            // Timed out, wait for another read - This is a background Task so we don't  sleep, we want to check more often
                            if (EqE_App.APP.Debug_HTTP_Verbose) { MyDebug.DPrint($"{indent} timed out, wait for another"); }
                            continue;
                        }
                        if (!EqE_App.APP.isValid(byte_ary))
                        {
                            this.handleSocketClose(indent, "Disconnected, No bytes read");
                            return; // Disconnected, nothing else to do, quit this task
                        }
                    }
                    MyDebug.DoAssert(EqE_App.APP.isValid(byte_ary), "byte_ary must be valid here");

                    // The header's count is treated as the body length in bytes, since the loop
                    // below subtracts the bytes received from it.
                    int packet_cnt = xCloud.getCountFromHeader(byte_ary);
                    if (packet_cnt <= 0) // error, invalid packet
                    {
                        if (EqE_App.APP.Debug_HTTP_Verbose) { MyDebug.DPrint_Output($"{indent} Invalid header, disconnect: header_str {header_str}"); }
                        this.handleSocketClose(indent, $"Invalid header, count is zero or negative");
                        return;
                    }
                    // Gathers the body across several receives, because one receive may return
                    // less than was asked for.
                    using var packet_stream = new MemoryStream();
                    var chunk_ary = new byte[BufferSize];
                    while (packet_cnt > 0)
                    {
                        if (!this._isConnected())
                        {
                            // Was closed by someone else - maybe cloud?
                            MyDebug.DPrint($"{indent} no longer connected to  ip: {this.socketOwner?.ipAddr_port}    {this.socketOwner?.server_type}");
                            return; // Quit this task, client must have closed us
                        }
                        if (EqE_App.APP.Debug_HTTP_Verbose) { MyDebug.DPrint($"{indent} MySocket.myReceive {packet_cnt} "); }
                        // Asks for the remaining count capped at the chunk size: a count of 20000
                        // gives reads of 8192, 8192 and 3616, and the loop ends at 0.
                        int read_cnt = MySocket.myReceive(indent, this.__tcp_client, Math.Min(packet_cnt, chunk_ary.Length), chunk_ary, 0, 0, out timed_out, out bool closed);
                        if (closed)
                        {
                            this._isDeleted = true;
                            string msg = MyDebug.DPrint($"{indent}{this.ToString()}  connection was closed likely by us: ");
                            this.handleSocketClose(indent, msg);
                            return; // Disconnected, nothing else to do, quit this task
                        }
                        // Any short body is discarded and the connection is closed, because the
                        // stream would be out of step with the next header.
                        if (read_cnt == 0 || timed_out)
                        {
                            // Cloud just timed out and disconnected, throw everything away. (Is normally normal for HTTP, though)
                            this.handleSocketClose(indent, "No bytes read");
                            return; // Disconnected, nothing else to do, quit this task
                        }
                        packet_stream.Write(chunk_ary, 0, read_cnt);
                        packet_cnt -= read_cnt;
                    }
                    var packet_ary = packet_stream.ToArray();

                    // The whole body is decompressed and decoded with xCloud.myEncoding before its
                    // signature is checked.
                    string dst = xCloud.myEncoding.GetString(xCloud.decompress(packet_ary));
                    if (xCloud.Check_TMA_Msg(indent, dst, out bool  _				 ,				 out bool is_from_Client, out bool is_from_Cloud, out bool is_from_anyone, out string  msg_sig))

                    {
                        // A packet marked from the cloud goes to the cloud queue, and one marked
                        // from anyone goes to the response queue; the from-client result is not
                        // used.
                        if (is_from_Cloud)
                        {
                            this.HTTP_MsgSig_FromCld_Q.Enqueue(new PacketFromCloud(msg_sig, dst));
                            continue;
                        }
                        else if (is_from_anyone)
                        {
                            this.HTTP_MsgSig_Response_Q.Enqueue(new PacketFromCloud(msg_sig, dst));
                            continue;
                        }
                        MyDebug.DPrint_Output($"{indent}assert:  {dst}");
                        MyDebug.DoAssert(false, "must have valid MsgSig here, got: " + msg_sig);
                        continue;
                    }
                    MyDebug.DPrint_Output($"{indent} Invalid signature, MUST handle every signature, Got '{dst}'");
                    // Keeps at most the first 30 characters of the text for the assert message;
                    // the loop then goes on to the next packet.
                    MyDebug.DoAssert(false, "MUST handle all TMASig's here, got, " + dst.Remove(Math.Min(30, dst.Length - 1)));
                    // Keep reading after Invalid signature
                }
                catch (Exception ex)
                {
                    MyDebug.DPrint_Output($"{indent}{this.NamedPtr}  Failed to send, likely already disconnected: HResult: 0x{ex.HResult:x8}");
                    if (!xCloud.Exp_ForcedClosed(ex.HResult))
                    {
                        Global.DumpException_no_Assert(ex);
                    }
                    // Closing after any exception means the next pass fails at _isConnected and
                    // the task returns.
                    this.CloseSocket(indent, 0);
                    continue;
                }
            }
        }

        /// <summary>
        /// CloseSocket is idempotent, so disposing a socket that is already closed does nothing
        /// more.
        /// </summary>
        public void Dispose()
        {
            this.CloseSocket("disposed: ", 0);
        }
    }

}
