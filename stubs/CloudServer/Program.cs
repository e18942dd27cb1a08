// Stand-in for the maker's cloud server, written from the client's code only (src/TMA_Cloud).
// It listens on 127.0.0.1, speaks the client's framing and its <cloud my_cmd=...> messages, and keeps
// its users, files, groups and bug reports as plain XML/text files under --data.
//
//   dotnet run --project stubs/CloudServer -- [--port N] [--data DIR]
//   dotnet run --project stubs/CloudServer -- --data DIR --expire-trial USER   (test hook, see Main)
// The client finds it through its settings TMA_CLOUD_HOST (127.0.0.1) and TMA_CLOUD_PORT (= --port).
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace CloudServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            string dataDir = Path.Combine(Path.GetTempPath(), "tma-cloud-data");
            string expireUser = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--data": dataDir = args[i + 1]; break;
                    case "--expire-trial": expireUser = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown option: " + args[i]); return 2;
                }
            }
            CloudStore store = new CloudStore(dataDir);

            // Test hook: marks USER's trial as expired in the store and exits. Only a test runs this;
            // a running server reads the user's record from disk at each sign-in, so from then on
            // that user's Connect_DataTooCloud fails with Account__TrialExpired.
            if (expireUser != null)
            {
                bool ok = store.SetTrialExpired(expireUser);
                Console.WriteLine(ok ? "trial expired: " + expireUser : "no such user: " + expireUser);
                return ok ? 0 : 1;
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine($"CloudServer listening on 127.0.0.1:{port}   data: {Path.GetFullPath(dataDir)}");
            CloudCmds cmds = new CloudCmds(store);
            while (true)
            {
                TcpClient tcp = listener.AcceptTcpClient();
                Session session = new Session(tcp, cmds);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>
    /// One client connection. A packet is a 16-byte header (4-byte little-endian length of the body,
    /// then the 12-byte kHeaderSig), then the body: gzip of UTF-8 "SIG::" + xml, where SIG is one of
    /// the client's message signatures (..._MsgSig_Connect / _FromClient / _FromCld / _Response).
    /// </summary>
    public class Session
    {
        public static readonly byte[] kHeaderSig = { 6, 1, 7, 0, 66, 11, 77, 0, 166, 111, 177, 100 };
        public const int kHeaderSize = 16;
        // The name before "_MsgSig_" (the client's kTMA_MsgSig_* constants say "MIVATIX") is taken from
        // the client's own packets and used in the replies.
        static readonly Regex kSigRx = new Regex(@"^(\w+?)_MsgSig_(Connect|FromClient|FromCld|Response)::");
        static int NextIdx = 1;

        public int _idx = Interlocked.Increment(ref NextIdx);
        public string UserName;          // set by a successful Connect_DataTooCloud
        public bool isAdmin;
        public string LocalAddr;
        string sigFamily = "TMA";
        readonly TcpClient tcp;
        readonly NetworkStream net;
        readonly CloudCmds cmds;
        readonly object sendLock = new object();

        public Session(TcpClient tcp, CloudCmds cmds)
        {
            this.tcp = tcp;
            this.cmds = cmds;
            net = tcp.GetStream();
            LocalAddr = ((IPEndPoint)tcp.Client.LocalEndPoint).Address.ToString();
        }

        public void Run()
        {
            try
            {
                byte[] header = new byte[kHeaderSize];
                while (ReadAll(header))
                {
                    for (int i = 0; i < kHeaderSig.Length; i++)
                    {
                        if (header[4 + i] != kHeaderSig[i]) { Log("bad header signature, closing"); return; }
                    }
                    int len = BitConverter.ToInt32(header, 0);
                    byte[] body = new byte[len];
                    if (len <= 0 || !ReadAll(body)) { return; }
                    string msg = Encoding.UTF8.GetString(Unzip(body));
                    Match m = kSigRx.Match(msg);
                    if (!m.Success) { Log("no message signature: " + Trunc(msg)); continue; }
                    sigFamily = m.Groups[1].Value;
                    string reply = cmds.Handle(this, msg.Substring(m.Length));
                    if (reply != null) { Send("Response", reply); }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException)
            {
            }
            finally
            {
                cmds.Closed(this);
                tcp.Close();
            }
        }

        /// <summary>kind is "Response" for replies, "FromCld" for server pushes.</summary>
        public void Send(string kind, string xml)
        {
            byte[] body = Zip(Encoding.UTF8.GetBytes(sigFamily + "_MsgSig_" + kind + "::" + xml));
            byte[] packet = new byte[kHeaderSize + body.Length];
            BitConverter.GetBytes(body.Length).CopyTo(packet, 0);
            kHeaderSig.CopyTo(packet, 4);
            body.CopyTo(packet, kHeaderSize);
            lock (sendLock)
            {
                try { net.Write(packet, 0, packet.Length); }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException) { Log("send failed: " + ex.Message); }
            }
        }

        bool ReadAll(byte[] buf)
        {
            int got = 0;
            while (got < buf.Length)
            {
                int n = net.Read(buf, got, buf.Length - got);
                if (n == 0) { return false; }
                got += n;
            }
            return true;
        }

        public static byte[] Zip(byte[] data)
        {
            using MemoryStream memory = new MemoryStream();
            using (GZipStream zip = new GZipStream(memory, CompressionLevel.Optimal)) { zip.Write(data, 0, data.Length); }
            return memory.ToArray();
        }

        public static byte[] Unzip(byte[] data)
        {
            using GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress);
            using MemoryStream memory = new MemoryStream();
            zip.CopyTo(memory);
            return memory.ToArray();
        }

        public static string Trunc(string s) { return s.Length > 200 ? s.Substring(0, 200) + "..." : s; }

        public void Log(string msg) { Console.WriteLine($"{DateTime.Now:HH:mm:ss} [{_idx}:{UserName}] {msg}"); }
    }
}
