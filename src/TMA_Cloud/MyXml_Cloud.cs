/*
 * Provides the cloud client's message and file helpers. It reads stored files, decompressing them
 * when APP.CompressAllFiles is set. It decodes server replies into CloudCmd attributes and acts on
 * success, failure or a forced logout. It also builds and parses small XML "content" payloads.
 * Each Build method appends a child element only for a valid value and wraps the result in a
 * content element. The matching Parse method walks that root's children by local name. Timing
 * constants, the header signature, the text encoding and two socket queues are shared as static
 * state. MyAsyncHelper blocks the caller until an async function finishes.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.IO;
using System.Drawing.Imaging;
using System.Security.Cryptography;

using DebugStuff;
using static DebugStuff.Global;
using EqE_App;
using static DebugStuff.MyDebug;

namespace TMA_Cloud
{
    public partial class xCloud
    {
        /// <summary>
        /// Holds one bug record; the constructor copies its five arguments into the fields in the
        /// same order.
        /// </summary>
        public class BugReport {
            public long bugNumber;
            public Boolean hadAssert;
            public String name;
            public String info;
            public String trace;

            public BugReport(long _number, Boolean _assert, String _name, String _info, String _trace) {
                bugNumber = _number;
                hadAssert = _assert;
                name = _name;
                info = _info;
                trace = _trace;
            }
        }

        //=========================
        public static int TaskInstance = 10;
        public static string InstanceStr = "";
        public static bool wasConnected = false;

        /// <summary>
        /// Result of a command: reply defaults to false and eErr to an empty string, and msg always
        /// starts empty whatever the arguments. ToString formats all three as "reply msg: '...'
        /// eErr: '...'".
        /// </summary>
        public class CmdReply {
            public CmdReply(bool reply = false, String eErr = "") {
                this.reply = reply;
                this.eErr = eErr;
                msg = "";
            }
            public bool reply;
            public String eErr;
            public String msg;
            public String ToString() {
                return sprintf("{0} msg: '{1}' eErr: '{2}'", reply, msg, eErr);
            }
        }

        public static string cld_IP = "";
        public static string cld_Nickname = "";

        /// <summary>
        /// Formats the number with sprintf, so the field holds the string "400001" rather than an
        /// int.
        /// </summary>
        public static string theTarget_ID = sprintf("{0}", 400001);

        public static bool kOrgsCloud = true;

        private static int nested_cnt = 0;

        #region IdleTimes
        public static int kIdleTime_Secs = 10;
        public static int kIdleTimeShFileOpen_Secs = 2;  // Used when a file is open ShFile app sets
        /// <summary>
        /// Static fields initialize in textual order, so kIdleTime_Secs must stay above this line:
        /// with the values shown the read timeout is 10 + 3 = 13 seconds, or 13000 milliseconds.
        /// </summary>
        public static int kReadTimeout_Secs = kIdleTime_Secs + 3;
        public static int kReadTimeout_Millis = kReadTimeout_Secs * 1000;
        public static string Cloud_Port_name = "";
        public static int kPendingSaveTime_Secs = 3;
        public static int kShareFileCheckTime_Secs = 5;
        public static int kRefreshTime_Secs = 3;
        #endregion

        /// <summary>
        /// Copies kIdleTime_Secs (10) once at type initialization; later changes to kIdleTime_Secs
        /// do not reach this field.
        /// </summary>
        public static int UpdateNextPingTime_numSecs = kIdleTime_Secs;

        public static DateTime kInitialFileDateTime_0 = new DateTime(1994,07,02);
        public static DateTime kInitialFileDateTime_1 = new DateTime(1994, 07, 03);

        public static int kHeaderSize = 16;

        public static byte[] kHeaderSig = new byte[] { 6, 1, 7, 0, 66, 11, 77, 0, 166, 111, 177, 100 };

        public static Encoding myEncoding = Encoding.UTF8;// important, without this string isn't read correctly when cross language

        public static MyQueue<MySocket> ReceiveData_Queue = new MyQueue<MySocket>();
        public static MyQueue<MySocket> FromCld_Handler = new MyQueue<MySocket>();

        /// <summary>
        /// Returns true only when the file exists and its bytes were read, decoded and passed
        /// through ML.fixXml without an exception. A missing file logs an eye-catcher and returns
        /// false with data left as "". Any exception is caught, its message and stack trace are
        /// logged, and the method returns false.
        /// </summary>
        public static bool readCompressedFile(string indent, string path, out string data, MyFileInfo fi = null)
        {
            bool ret = false;
            data = "";
            if (MyFileSystem.MyFileExists(indent, path))
            {
                try
                {
                    var dt = File.GetLastWriteTime(path);
                    if (APP.Debug_FileReadWrite)
                        MyDebug.DPrint(sprintf("{0}{1}             last written at: {2} ", indent, path, dt.ToLocalTime().ToString()));

                    var carray = File.ReadAllBytes(path);
                    var c2 = carray.Count();

                    var array = carray;
                    // A null result from decompress is retried once with the same bytes. A second
                    // null reaches GetString, which throws on a null array, so the catch returns
                    // false.
                    if (APP.CompressAllFiles)
                    {
                        array = decompress(carray);
                        if (array == null) {
                            array = decompress(carray);
                        }
                    }
                    else
                        array = carray;

                    // Decodes with the shared UTF-8 encoding, so the bytes must have been written
                    // with the same encoding to read back intact.
                    data = myEncoding.GetString(array);

                    data = ML.fixXml(data);
                    // Both sizes are kept only for the debug line below; zip_size is the on-disk
                    // byte count and un_zip_size the decoded character count.
                    var un_zip_size = (float)data.Length;
                    var zip_size = (float)carray.Length;
                    if (APP.Debug_FileReadWrite)
                        MyDebug.DPrint(sprintf("{0}read zip_size: {1}   unzip_size  {2}", indent, zip_size, un_zip_size));
                    if (APP.Debug_FileReadWrite)
                        MyDebug.DPrint(sprintf("{0}read and decompressed: {1}", indent, data.Replace("\n", " -NEW-LINE- ")));
                    ret = true;
                }
                catch (Exception ex)
                {
                    DPrint_whereFrom(sprintf("{0}read failed: {1} ", indent, ex.Message));
                    DPrint_whereFrom(sprintf("{0}read failed: {1} ", indent, ex.StackTrace), kNoTrim);
                    ret = false;
                }
            }
            else
                MyDebug.DPrint_eyeCatcher(sprintf("{0}File doesn't exist: {1} ", indent, path));
            return ret;
        }

        /// <summary>
        /// Removes the outer "image" element, base64-decodes what remains and writes the raw bytes.
        /// FileMode.Create replaces any existing file. The using declaration closes the stream when
        /// the method returns. Invalid base64 throws FormatException, which is not caught here.
        /// </summary>
        public static void putWrappedImage(string indent, string wrappedImage, string outFilePath) {
            var img = CloudML.StripElementOuter(indent, wrappedImage, "image");
            var bytes = System.Convert.FromBase64String(img);
            using FileStream fs = new FileStream(outFilePath, FileMode.Create);
            fs.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Prints the bytes as a C# array initializer. The separator starts as a space and becomes
        /// a comma after the first byte, so {1, 2} prints "byte[] outgoing = {  1,2 }; ".
        /// </summary>
        public static void DumpToConsole(byte[] array) {
            myConsoleWrite("byte[] outgoing = { ");
            var sep = ' ';
            foreach (var cur in array) {
                myConsoleWrite(sprintf("{0}{1}", sep, cur.ToString()));
                sep = ',';
            }
            myConsoleWrite(" }; ");
        }

        /// <summary>
        /// Shortens the array by data_to_trim.Length, dropping its last bytes without comparing
        /// them to data_to_trim. The assert requires at least one byte to remain. Array.Resize
        /// allocates a new array, so callers must use the returned reference.
        /// </summary>
        private static byte[] TrimEnd(byte[] array, byte[] data_to_trim) {

            DebugStuff.MyDebug.DoAssert(array.Length - data_to_trim.Length > 0, "MUST have something left");
            Array.Resize<byte>(ref array, array.Length - data_to_trim.Length);

            return array;
        }

        /// <summary>
        /// Drops the last five characters, the length of "&lt;EOF&gt;", without checking that they
        /// match it: "abc&lt;EOF&gt;" gives "abc". Input that APP.isValid rejects yields "".
        /// </summary>
        public static string Trim_EOF_Msg(string str) {
            var ret = "";
            if (APP.isValid(str))
                ret = str.Substring(0, str.Length - "<EOF>".Length);
            return ret;
        }

        /// <summary>
        /// Handle all Client-to-Server responses
        /// </summary>
        /// <param name="msg"></param>
        /// <returns>true on success, false on error</returns>
        public static bool DecodeResponse(string indent, String msg, MySocket mySocket, out CloudCmd attr, ref String eErr) {
            // A null, empty or single-space message counts as nothing to do: the method returns
            // true with attr null. After that the socket must be connected. A message whose XML or
            // attributes fail to parse also returns true with no action.
            var ret = true;
            String responseMsg = msg;
            attr = null;
            if (responseMsg == null)
                return ret;
            if (responseMsg.Equals(""))
                return ret;
            if (responseMsg.Equals(" "))
                return ret;
            DebugStuff.MyDebug.DoAssert(mySocket._isConnected(), "Must be connected and not an old socket");
            responseMsg = TrimTMA_MsgSig(indent, responseMsg);
            var xE = CloudML.Get_XmlDocElement(indent, responseMsg);

            attr = CloudCmd.GetAttribs(indent, xE);

            if (xE != null && attr != null)
            {
                // Strips the "ErrReason." prefix so callers get only the reason name, e.g.
                // "ErrReason.X" becomes "X".
                eErr = attr.eErr;
                if (eErr != null)
                    eErr = eErr.Replace("ErrReason.", "");

                switch (attr.cmd)
                {
                    // SetClassName arrives as a forced logout because of a login on another
                    // device. Menu_Disconnect is skipped when the pending command was already
                    // Disconnect, the user is told, and ret stays true.
                    case eCloudCmd.SetClassName:
                        for (var io = 0; io < 3; io++){
                            DPrint_Output(sprintf("{0}{1} id: {2}    disconnected due to login on other device", indent, mySocket.NamedPtr, attr._cmd_id_));
                        }
                        if (attr.pending_cmd != eCloudCmd.Disconnect)
                            APP.Menu_Disconnect(null);
                        APP.SendMsgBox_OK(indent, "Disconnected due to ", "login on another device", APP.defaultMsg_GoToSignin);
                        break;
                    // The only case here that reports failure from the server. The reason is
                    // already in eErr for the caller, and the line is logged twenty times so it
                    // stands out.
                    case eCloudCmd.Resp_Fail://Response_fail:
                        DPrint(sprintf("{0}{1} _pendingCmd: {2}:{3}  <<<<--FAIL--<<<<<<< from server cnt: {4}    msg: {5} ", indent, attr.name, attr.pending_cmd, attr._cmd_id_,
                                responseMsg.Length, responseMsg));

                        for (var io = 0; io < 20; io++)
                            DPrint(sprintf("{0}{1} id: {2}   cmd: {3}     eCloudCmd.Resp_Fail:  ErrReason {4}", indent, mySocket.NamedPtr, attr._cmd_id_, attr.cmd, eErr));
                        ret = false;
                        break;
                    case eCloudCmd.Resp_Success: //Response_success:
                        // && binds tighter than ||, so logging is skipped only for Ping and
                        // MyCld_Ping replies, and only while APP.Debug_BackgroundPing is off.
                        if (attr.pending_cmd != eCloudCmd.Ping && attr.pending_cmd != eCloudCmd.MyCld_Ping || APP.Debug_BackgroundPing)
                            DPrint(sprintf("{0}{1} _pendingCmd: {2}:{3}  <<<<<<<<<<<<<< from server cnt: {4}    msg: {5} ", indent, attr.name, attr.pending_cmd, 
                                attr._cmd_id_,
                                responseMsg.Length, responseMsg), kNoTrim);
                        // Each successful response overwrites the socket owner's client key with
                        // the one the server just sent.
                        mySocket.socketOwner.myClientKey = attr.clientKey;
                        break;
                    // Any other command is not a reply the client expects: it is logged, asserted
                    // and returned as false.
                    default:
                        DPrint(sprintf("{0}{1} id: {2}        Not a response message '{3}' \n", indent, mySocket.NamedPtr, attr._cmd_id_, msg));
                        DoAssert(false, "unknown command: " + attr.cmd.ToString());
                        ret = false;
                        break;
                }
            }
            return ret;
        }
      
        /// <summary>
        /// Hash a string with SHA 512
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public string SHA512StringHash(string input)
        {
            //create a new instance of the SHA512Managed class
            SHA512Managed SHA512 = new SHA512Managed();

            //convert the input string into a byte array and compute the hash
            byte[] data = SHA512.ComputeHash(Encoding.UTF8.GetBytes(input));

            //create a new StringBuilder to collect the bytes and create a string
            StringBuilder sBuilder = new StringBuilder();
            // Each hash byte becomes two lowercase hex digits (10 becomes "0a"), so the 64-byte
            // SHA-512 digest gives a 128-character string.
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            //return the SHA512 hash as a string
            input = sBuilder.ToString();
            return input;
        }

        /// <summary>
        /// Ping variant of DecodeResponse with no empty-message shortcut. An unparsable message
        /// returns false, and eErr keeps its "ErrReason." prefix. SetClassName disconnects without
        /// checking the pending command. Any command other than Resp_Success, Resp_Fail or
        /// SetClassName returns false.
        /// </summary>
        public static bool DecodeResponse_Ping(string indent, String msg, int ping_id, out CloudCmd attr, ref String eErr) {
            var ret = true;
            String responseMsg = msg;
            responseMsg = TrimTMA_MsgSig(indent, responseMsg);
            var xE = CloudML.Get_XmlDocElement(indent, responseMsg);

            attr = CloudCmd.GetAttribs(indent, xE);
            if (attr != null)
                eErr = attr.eErr;
            
            if (xE != null && attr != null) {
                switch (attr.cmd) {
                    case eCloudCmd.Resp_Success: //Response_success:
                        break;
                    case eCloudCmd.Resp_Fail://Response_fail:
                        for (var io = 0; io < 20; io++)
                            DPrint(sprintf("{0} id: {1}   cmd: {2}     eCloudCmd.Resp_Fail:  ErrReason {3}", indent, attr._cmd_id_, attr.cmd, eErr));
                        ret = false;
                        break;
                    case eCloudCmd.SetClassName:
                        for (var io = 0; io < 5; io++)
                            DPrint_Output(sprintf("{0}    id: {1}    disconnected due to login on other device", indent, attr._cmd_id_));
                        APP.Menu_Disconnect(null);
                        APP.SendMsgBox_OK(indent, "Disconnected due to ", "login on another device", APP.defaultMsg_GoToSignin);
                        break;
                    default:
                        ret = false;
                        break;
                }
            }
            else {
                // attr can be null on this branch, so the null-conditional prints an empty command
                // instead of throwing.
                DPrint(sprintf("{0} id: {1}        Nothing to do, likely invalid cmd: '{2}' \n", indent, Ping_namedPtr(ping_id), attr?.cmd));
                DPrint(sprintf("{0} id: {1}        Nothing to do, likely invalid message: '{2}' \n", indent, Ping_namedPtr(ping_id), msg));

                ret = false;
            }
            return ret;
        }

        //=======================================
        public static bool ThumbnailCallback()
        {
            return true;
        }
       
        //=======================
        public static string BuildUserInfo_fromCld(string indent, string nickname, string image_data_str, string acctStatus)
        {
            // Appends misc1 (nickname), misc2 (account status) and image in that order, leaving
            // out any value APP.isValid rejects. The result is always wrapped in content, even
            // when it has no children.
            StringBuilder content = new StringBuilder("");

            if (APP.isValid(nickname))
                content.Append(CloudML.misc1(nickname));
            if (APP.isValid(acctStatus))
                content.Append(CloudML.misc2(acctStatus));
            if (APP.isValid(image_data_str))
                content.Append(CloudML.image(image_data_str));

            return CloudML.content(content.ToString());
        }

        /// <summary>
        /// The bool element is written only when clearPicture is true, so a reader treats its
        /// absence as false.
        /// </summary>
        public static string BuildUserInfo_fromUser(string indent, string nickname, string image_data_str, bool clearPicture = false)
        {
            StringBuilder content = new StringBuilder("");

            if (APP.isValid(nickname))
                content.Append(CloudML.misc1(nickname));
            if (APP.isValid(image_data_str))
                content.Append(CloudML.image(image_data_str));
            if (clearPicture)
                content.Append(CloudML.bool_(clearPicture));

            return CloudML.content(content.ToString());
        }

        /// <summary>
        /// Returns true only when the root element is "content". Unknown children are ignored, and
        /// with duplicate children the last one wins. The image text is base64-decoded and
        /// re-encoded, so malformed base64 throws FormatException out of this method. removeImage
        /// is set only by the exact text "true".
        /// </summary>
        public static bool ParseUserInfo(string indent, string xml, out string image_data_str, out bool removeImage, out string nick_name, out string acctStatus)
        {
            var ret = false;
            image_data_str = "";
            nick_name = "";
            acctStatus = "";
            removeImage = false;

            var xD = CloudML.Get_XmlDocElement("go: ", xml);
            if (xD != null && xD.LocalName == "content")
            {
                ret = true;
                foreach (XmlNode xN in xD)
                {
                    switch (xN.LocalName)
                    {
                        case "image":
                            if(APP.isValid(xN.InnerText)) { 
                                var imgFromBase64String = Convert.FromBase64String(xN.InnerText);
                                image_data_str = Convert.ToBase64String(imgFromBase64String);
                            }
                            break;
                        case "misc1":
                            nick_name = xN.InnerText;
                            break;
                        case "misc2":
                            acctStatus = xN.InnerText;
                            break;
                        case "bool":
                            removeImage = xN.InnerText == "true" ? true : false;
                            break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Puts the URL in misc and the nickname in misc1; ParseGetServerUrl reads the same layout.
        /// </summary>
        public static string BuildGetServerUrl(string indent, string url, string nickname)
        {
            StringBuilder content = new StringBuilder("");

            if (APP.isValid(url))
                content.Append(CloudML.misc(url));
            if (APP.isValid(nickname))
                content.Append(CloudML.misc1(nickname));

            return CloudML.content(content.ToString());
        }

        /// <summary>
        /// Returns true only for a "content" root; the outputs stay "" when their elements are
        /// absent.
        /// </summary>
        public static bool ParseGetServerUrl(string indent, string xml, out string url, out string nickname)
        {
            var ret = false;
            url = "";
            nickname = "";

            XmlElement xD = CloudML.Get_XmlDocElement("go: ", xml);
            if (xD !=null && xD.LocalName == "content")
            {
                ret = true;
                foreach (XmlNode xN in xD)
                {
                    switch (xN.LocalName)
                    {
                        case "misc":
                            url = xN.InnerText;
                            break;
                        case "misc1":
                            nickname = xN.InnerText;
                            break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// The nickname goes in misc here, not misc1 as in the user-info payloads; email goes in
        /// misc1 and txt in misc2. ParseNewUser must keep this mapping.
        /// </summary>
        public static string BuildNewUser(string indent, string nickname, string email, string txt, bool notVerified)
        {
            StringBuilder content = new StringBuilder("");
            if (APP.isValid(nickname))
                content.Append(CloudML.misc(nickname));
            if (APP.isValid(email))
                content.Append(CloudML.misc1(email));
            if (APP.isValid(txt))
                content.Append(CloudML.misc2(txt));
            if (notVerified)
                content.Append(CloudML.bool_(notVerified));
            return CloudML.content(content.ToString());
        }

        /// <summary>
        /// notVerified becomes true only when the bool element's text is exactly "True"; any other
        /// text leaves it false.
        /// </summary>
        public static bool ParseNewUser(string indent, string xml, out string nickname, out string email, out string txt, out bool notVerified)
        {
            var ret = false;
            nickname = "";
            email = "";
            txt = "";
            notVerified = false;

            XmlElement xD = CloudML.Get_XmlDocElement("go: ", xml);
            if (xD != null && xD.LocalName == "content")
            {
                ret = true;
                foreach (XmlNode xN in xD)
                {
                    switch (xN.LocalName)
                    {
                        case "misc":
                            nickname = xN.InnerText;
                            break;
                        case "misc1":
                            email = xN.InnerText;
                            break;
                        case "misc2":
                            txt = xN.InnerText;
                            break;
                        case "bool":
                            notVerified = xN.InnerText == "True" ? true : false;
                            break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes no misc element: email goes in misc1 and txt in misc2, each only when valid.
        /// </summary>
        public static string BuildSendVerifyCode(string indent, string email, string txt)
        {
            StringBuilder content = new StringBuilder("");
          
            if (APP.isValid(email))
                content.Append(CloudML.misc1(email));
            if (APP.isValid(txt))
                content.Append(CloudML.misc2(txt));

            DPrint(sprintf("{0} here", indent));

            return CloudML.content(content.ToString());
        }
 
        /// <summary>
        /// Collects the full OuterXml, tags included, of the direct children whose local name
        /// equals element. Grandchildren are not searched, and a node without children yields an
        /// empty list.
        /// </summary>
        public static MyArrayList<String> BuildStrsFromListOf(string indent, string element, XmlNode xE) {
            var rAR = new MyArrayList<String>();
            if (xE.HasChildNodes) {
                foreach (XmlNode xN in xE) {
                    if (xN.LocalName == element) {
                        string val = xN.OuterXml;
                        if (APP.isValid(val))
                            rAR.Add(val);
                    }
                }
            }
            return rAR;
        }
    }// end class xCloud

    /// <summary>
    /// Starts the async function on TaskScheduler.Default, so it runs on a pool thread. Its awaits
    /// resume there, not on the blocked caller's context. GetAwaiter().GetResult() blocks the
    /// caller and rethrows the task's exception unwrapped rather than as an AggregateException.
    /// </summary>
    static class MyAsyncHelper
    {
        private static readonly TaskFactory _myTaskFactory = new TaskFactory(CancellationToken.None, TaskCreationOptions.None, TaskContinuationOptions.None, TaskScheduler.Default);

        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            // wait until the tasks completes
            return _myTaskFactory
              .StartNew(func)
              .Unwrap()
              .GetAwaiter()
              .GetResult();
        }

        /// <summary>
        /// Runs the same blocking pattern as the overload above; the compiler fills memberName,
        /// sourceFilePath and sourceLineNumber from the call site.
        /// </summary>
        public static TResult RunSync<TResult>(string useTaskName, Func<Task<TResult>> func, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
                return _myTaskFactory
              .StartNew(func)
              .Unwrap()
              .GetAwaiter()
              .GetResult();
        }


    }
}
