/*
 * Sends XML commands to the cloud over a MySocket through xCloud.SendHttpMsg_async and, for
 * commands that expect one, reads back and checks the reply. Callers pick a socket first: the
 * shared user client uses its current socket, the shared admin client connects on demand, and
 * other clients use their own. WriteLine_GetMsg then sends, waits, decodes and compares the
 * reply's command id with the one parsed from the outgoing data. The extract_ helpers parse those
 * XML attributes and return fixed fallbacks when parsing fails. The static isBusy flag is shared
 * by all callers, and the my_ wrappers block on the async versions through MyAsyncHelper.RunSync.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Xml;

using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections;

using static TMA_Cloud.xCloud;
using DebugStuff;

using EqE_App;


namespace TMA_Cloud
{
  public class MyTcpClient
  {
    private static Hashtable certificateErrors = new Hashtable();
    public static bool isBusy;

    /// <summary>
    /// Has the RemoteCertificateValidationCallback shape: it logs the policy errors and accepts the
    /// server certificate only when there are none.
    /// </summary>
    public static bool ValidateServerCert( object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
      string msg = Global.sprintf("sslPolicyErrors: {0}", sslPolicyErrors);
      MyDebug.myConsoleWrite(msg);
      MyDebug.DPrint(msg, false);
      return (sslPolicyErrors == SslPolicyErrors.None);
    }

    /// <summary>
    /// All outputs are set to none, none, 0 and "" before parsing, so they keep those values when
    /// the XML or its command attributes fail to decode.
    /// </summary>
    public static bool extract_cmd_and_id(string indent, string data, out eCloudCmd cmd, out eCloudCmd pending_cmd, out int cmd_id, out string user)
    {
      cmd = eCloudCmd.none;
      pending_cmd = eCloudCmd.none;
      cmd_id = 0;
      user = "";
      XmlElement root = CloudML.Get_XmlDocElement(indent, data);
      if (root == null) { MyDebug.DPrint(Global.sprintf("{0}Xml didn't decode:   {1}", indent, data)); return false; }

      CloudCmd cl = CloudCmd.GetAttribs(indent, root);
      if (cl == null) { return false; }

      cmd = cl.cmd;
      pending_cmd = cl.pending_cmd;
      // A reply with no pending command reports its own command as pending, so callers can read
      // pending_cmd without a separate none check.
      if (pending_cmd == eCloudCmd.none) { pending_cmd = cmd; }
      cmd_id = cl._cmd_id_;
      user = cl.name;
      return false;
    }

    /// <summary>
    /// Returns the cmd id from the XML attributes, or 60606060 when the text or its attributes
    /// don't decode; WriteLine_GetMsg checks for that value to tell a parse failure from a real id
    /// mismatch.
    /// </summary>
    public static int extract_id(string indent, string data)
    {
      XmlElement root = CloudML.Get_XmlDocElement(indent, data);
      if (root == null) { MyDebug.DPrint(Global.sprintf("{0}Xml didn't decode:   {1}", indent, data)); return 60606060; }

      CloudCmd cl = CloudCmd.GetAttribs(indent, root);
      if (cl == null) { return 60606060; }
      return cl._cmd_id_;
    }

    public static string extract_user(string indent, string data)
    {
      XmlElement root = CloudML.Get_XmlDocElement(indent, data);
      if (root == null) { MyDebug.DPrint(Global.sprintf("{0}Xml didn't decode:   {1}", indent, data)); return ""; }

      CloudCmd cl = CloudCmd.GetAttribs(indent, root);
      if (cl == null) { return ""; }
      return cl.name;
    }

    /// <summary>
    /// Returns the concatenated text of the root element and all its descendants, or "" when the
    /// data isn't XML.
    /// </summary>
    public static string extract_innerTxt(string indent, string data)
    {
      XmlElement root = CloudML.Get_XmlDocElement(indent, data);
      if (root == null) { MyDebug.DPrint(Global.sprintf("{0}Xml didn't decode:   {1}", indent, data)); }
      else { return root.InnerText; }
      return "";
    }

    // for async/await...
    public static async Task PushLine_NoReply(string indent, string data, eCloudCmd theCmd, MySocket mySocket)
    {
      CmdReply ret = new CmdReply(false, "");
      try
      {
        if (EqE_App.APP.Debug_HTTP_Verbose) { MyDebug.DPrint(Global.sprintf("{0}{1}  Send cmd: {2}", indent, mySocket.ToString(), data), MyDebug.kNoTrim); }
        // The id is read from the outgoing XML so SendHttpMsg_async knows which reply id to
        // expect, and the timeout flag is false because nothing is read back here; since ret is
        // local, failures show up only in the log.
        int expected = extract_id(indent, data);
        isBusy = true;
        bool sent_ok = xCloud.SendHttpMsg_async(indent, mySocket, theCmd, expected, data, false);
        if (EqE_App.APP.Debug_HTTP_Verbose) { MyDebug.DPrint(Global.sprintf("{0}{1} here C. ============= sent_ok: {2} ", indent, mySocket.NamedPtr, sent_ok)); }
        if (!sent_ok)
        {
          MyDebug.DPrint_Output(Global.sprintf("{0}{1} problem sending the command: {2}", indent, mySocket.ToString(), data));
          ret.eErr = "HTTP error.1";
          isBusy = false;
        }
      }
      catch (Exception ex)
      {
        MyDebug.DPrint(Global.sprintf("{0}{1} Failed: '{2}'", indent, mySocket.ToString(), ret.msg));
        MyDebug.DPrint(Global.sprintf("{0}{1} Failed: '{2}'", indent, mySocket.ToString(), ret.msg));
        MyDebug.DPrint(Global.sprintf("{0}{1} Failed: '{2}'", indent, mySocket.ToString(), ex.Message));
        MyDebug.DPrint(Global.sprintf("{0}{1} Failed: '{2}'", indent, mySocket.ToString(), ex.StackTrace), MyDebug.kNoTrim);
        Global.DumpException_no_Assert(ex);
        ret.reply = false;
        ret.msg = "";
        ret.eErr = ex.Message;
        isBusy = false;
      }
    }

    /// <summary>
    /// Sends data and, except for file and voice pushes, waits for the reply, returning a CmdReply
    /// whose reply flag is true only when the send worked and the reply decoded; eErr carries the
    /// send, decode or exception message.
    /// </summary>
    public static CmdReply WriteLine_GetMsg(string indent, string data, eCloudCmd theCmd, MySocket mySocket, bool needTimeout = true)
    {
      CmdReply ret = new CmdReply(false, "");
      try
      {
        if (EqE_App.APP.Debug_HTTP_Verbose) { MyDebug.DPrint(Global.sprintf("{0}{1} need_timeout: {2}     Send cmd: {3}", indent, mySocket.ToString(), needTimeout, data)); }
        int expected = extract_id(indent, data);

        // isBusy stays set until a send failure, a non-empty reply or an exception clears it; the
        // push-only and timeout returns leave it set.
        isBusy = true;
        long frameNum = EqE_App.MyClk.CurrentRunTime();
        bool sent_ok = xCloud.SendHttpMsg_async(indent, mySocket, theCmd, expected, data, needTimeout);
        if (EqE_App.APP.Debug_HTTP_Verbose) { MyDebug.DPrint(Global.sprintf("{0} here C. ============= sent_ok: {1} ", indent, sent_ok)); }
        if (!sent_ok)
        {
          MyDebug.DPrint(Global.sprintf("{0}{1} problem sending the command: {2}", indent, mySocket.ToString(), data));
          ret.eErr = "HTTP error.1";
          isBusy = false;
          return ret;
        }

        // File and voice pushes get no reply, so success is reported with an empty msg as soon as
        // the send goes out.
        if ((theCmd == eCloudCmd.FilePush_xml) || (theCmd == eCloudCmd.VoicePush))
        {
          ret.reply = true;
          ret.msg = "";
          return ret;
        }

        bool timeOut;
        // Passes the command and expected id to the response reader; a timeout returns a failed
        // reply with an empty msg and no eErr.
        ret.msg = GetStr__MsgSig_Response_Q(indent, mySocket, out timeOut, theCmd, expected, needTimeout);
        if (timeOut) { MyDebug.DPrint(Global.sprintf("{0}{1} Handle timeout:", indent, mySocket.ToString())); ret.reply = false; ret.msg = ""; return ret; }
        // An empty or single-space response leaves reply false, with that text still in msg.
        if (ret.msg != null && (ret.msg != "") && (ret.msg != " "))
        {
          isBusy = false;
          string eStr = "";
          ret.reply = xCloud.DecodeResponse(indent, ret.msg, mySocket, out CloudCmd cmd, ref eStr);
          if (!ret.reply) { ret.eErr = eStr; MyDebug.DPrint_whereFrom(Global.sprintf("{0}Done with err:  {1}", indent, ret.eErr)); }
          else
          {
            // extract ID. (should already be checked)
            ret.msg = xCloud.TrimTMA_MsgSig(indent, ret.msg);
            // The signature prefix is trimmed first so extract_id sees bare XML. Example: a sent
            // id of 12 matches a reply id of 12; a reply id of 13 logs both ids and asserts; reply
            // XML that won't parse yields 60606060, which is only logged.
            int id = extract_id(indent, ret.msg);
            if (id != expected)
            {
              MyDebug.DPrint(Global.sprintf("{0}got: {1}", indent, ret.msg));
              MyDebug.DPrint(Global.sprintf("{0}Mismatch of id's here    sent ID: {1}   got ID: {2}", indent, expected, id));
              if (id != 60606060) { MyDebug.DoAssert(false, "Mismatch of id's here"); }
            }
          }
        }
      }
      catch (Exception ex)
      {
        MyDebug.DPrint(Global.sprintf("{0}{1} Failed: '{2}'", indent, mySocket.ToString(), ret.msg));
        MyDebug.DPrint(Global.sprintf("{0}{1} Failed: '{2}'", indent, mySocket.ToString(), ret.msg));
        MyDebug.DPrint(Global.sprintf("{0}{1} Failed: '{2}'", indent, mySocket.ToString(), ex.Message));
        MyDebug.DPrint(Global.sprintf("{0}{1} Failed: '{2}'", indent, mySocket.ToString(), ex.StackTrace), MyDebug.kNoTrim);
        Global.DumpException_no_Assert(ex);
        ret.reply = false;
        ret.msg = "";
        ret.eErr = ex.Message;
        isBusy = false;
      }
      return (ret);
    }

    /// <summary>
    /// When the admin client has no socket, this connects with the support credentials, marks admin
    /// as connected on success and returns the new socket; it returns null if connecting fails.
    /// </summary>
    public static MySocket GetDefaultSocket_Admin(string indent)
    {
      MyClient _cloc = xCloud.myClient_Admin;
      MySocket mySocket = _cloc._my_socket;
      if (mySocket == null)
      {
        if (xCloud.ConnectToCloud(indent, eCloudCmd.Connect_DataTooCloud,
            xCloud.myClient_Admin, xCloud.tmaSupportAdmin, xCloud.tmaSupportPass))
        {
          APP.Modes.setConnected_Admin(indent, true);
          mySocket = _cloc._my_socket;
        }
      }
      return (mySocket);
    }
    /// <summary>
    /// Never connects; returns null when the user client has no socket.
    /// </summary>
    public static MySocket GetDefaultSocket_User(string indent)
    {
      return (xCloud.myClient_User._my_socket);
    }

    public static xCloud.CmdReply my_SendCmdGetReply(string indent, MyClient _myClient, string data_from_makeCommand, eCloudCmd theCmd, MySocket mySocket = null, bool needTimeout = true)
    {
      return (SendCmdGetReply(indent, _myClient, data_from_makeCommand, theCmd, mySocket, needTimeout));
    }

    public static xCloud.CmdReply SendCmdGetReply(string indent, MyClient _myClient, string data_from_makeCommand, eCloudCmd theCmd, MySocket mySocket = null, bool needTimeout = true)
    {
      xCloud.CmdReply ret = new xCloud.CmdReply(false, "");
      try
      {
        MyClient client = _myClient;
        if (mySocket == null)
        {
          // These lookups run for their side effects, such as connecting the admin client; the
          // socket actually used is then read from client._my_socket, whichever client it is.
          if (client == xCloud.myClient_User) { mySocket = GetDefaultSocket_User(indent); }
          else if (client == xCloud.myClient_Admin) { mySocket = GetDefaultSocket_Admin(indent); }
          mySocket = client._my_socket;
        }
        // A missing socket returns reply false with eErr "No socket", and nothing is sent.
        if (mySocket == null) { ret.eErr = "No socket"; MyDebug.DPrint_whereFrom(Global.sprintf("{0}no socket       ret.eErr: {1}", indent, ret.eErr.ToString())); MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}no socket       ret.eErr: {1}", indent, ret.eErr.ToString())); return ret; }
        ret = WriteLine_GetMsg(indent, data_from_makeCommand, theCmd, mySocket, needTimeout);
      }
      catch (Exception ex)
      {
        MyDebug.DPrint(Global.sprintf("{0}{1} Failed: '{2}'", indent, (mySocket != null) ? mySocket.NamedPtr : "[socket__null]", ex.Message));
        Global.DumpException_no_Assert(ex);
        ret.reply = false;
        ret.eErr = "exception: " + ex.Message;
      }
      return ret;
    }

    /// <summary>
    /// The user connected flag and isBusy are cleared even when _myClient is null; CloseClient then
    /// closes its socket and clears the flag of whichever shared client it is.
    /// </summary>
    public static void Close_User(string indent, MyClient _myClient)
    {
      APP.Modes.setConnected_User(indent, false);
      isBusy = false;
      if (_myClient != null) { _myClient.CloseClient(indent); }
    }

    //---------------
    public static void SendPushCmd_noReply(string indent, MyClient _myClient, string data, eCloudCmd theCmd, bool needTimeout = true)
    {
      MySocket _mySock = _myClient._my_socket;
      xCloud.CmdReply ret = new xCloud.CmdReply(false, "");
      try
      {
        // Only a present, connected socket is used; otherwise the push is dropped with a log line.
        if ((_mySock == null) || (!_mySock._isConnected()))
        { ret.eErr = "No socket"; MyDebug.DPrint_whereFrom(Global.sprintf("{0}no socket       ret.eErr: {1}", indent, ret.eErr.ToString())); return; }
        MyDebug.DPrint(Global.sprintf("{0}{1} data: {2}", indent, _mySock.NamedPtr, data), false);
        // The returned task isn't awaited, so this returns right after starting the send;
        // PushLine_NoReply logs its own failures.
        PushLine_NoReply(indent, data, theCmd, _mySock);
      }
      catch (Exception ex)
      {
        MyDebug.DPrint(Global.sprintf("{0}{1} Failed: '{2}'", indent, (_mySock != null) ? _mySock.NamedPtr : "[socket__null]", ex.Message));
        Global.DumpException_no_Assert(ex);
        ret.reply = false;
        ret.eErr = "exception: " + ex.Message;
      }
    }
    //---------------

    public static CmdReply my_WriteLine_GetString(string indent, MyClient _myClient, string data, eCloudCmd theCmd, MySocket mySocket = null, bool needTimeout = true)
    {
      // RunSync blocks the calling thread until doWriteLine_GetString finishes, then returns its
      // CmdReply.
      return (MyAsyncHelper.RunSync(useTaskName: "useTaskName", func: () => doWriteLine_GetString(indent, _myClient, data, theCmd, mySocket, needTimeout)));
    }
    public static async Task<CmdReply> doWriteLine_GetString(string indent, MyClient _myClient, string data, eCloudCmd theCmd, MySocket mySocket = null, bool needTimeout = true)
    {
      MyDebug.DPrint(Global.sprintf("{0} theCmd: {1}", indent, theCmd), false);
      CmdReply ret = new CmdReply(false, "");
      // A null client yields reply false with an empty msg and eErr.
      if (_myClient == null) { return ret; }
      try
      {
        // When no socket is passed, this uses the default user socket, the admin socket (which may
        // connect first) or the client's own socket.
        if (_myClient != null && mySocket == null) {
          if (_myClient == xCloud.myClient_User) { mySocket = GetDefaultSocket_User(indent); } 
          else if (_myClient == xCloud.myClient_Admin) { mySocket = GetDefaultSocket_Admin(indent); }
          else { mySocket = _myClient._my_socket; }
        }
        if (mySocket == null) { ret.eErr = "No Socket.2"; MyDebug.DPrint(Global.sprintf("{0} theCmd: {1}    {2}", indent, theCmd, ret.eErr)); return ret; }

        MyDebug.DPrint(Global.sprintf("{0}{1} theCmd: {2}", indent, mySocket.NamedPtr, theCmd), false);
        ret = WriteLine_GetMsg(indent, data, theCmd, mySocket, needTimeout);
      }
      catch (Exception ex)
      {
        MyDebug.DPrint(Global.sprintf("{0}{1} Failed: '{2}'", indent, (mySocket != null) ? mySocket.NamedPtr : "[socket__null]", ex.Message));
        Global.DumpException_no_Assert(ex);
        ret.msg = "";
        ret.eErr = "Execption: " + ex.Message;
        ret.reply = false;
      }
      return (ret);
    }
    //---------------
    public static CmdReply my_WriteLine(string indent, MyClient _myClient, string data, eCloudCmd theCmd, MySocket mySocket = null, bool needTimeout = true)
    {
      // The same blocking wrapper as my_WriteLine_GetString, for sends that don't wait for a
      // reply.
      return (MyAsyncHelper.RunSync(useTaskName: "useTaskName", func: () => doWriteLine(indent, _myClient, data, theCmd, mySocket, needTimeout)));
    }
    public static async Task<CmdReply> doWriteLine(string indent, MyClient _myClient, string data, eCloudCmd theCmd, MySocket mySocket = null, bool needTimeout = true)
    {
      MyDebug.DPrint(Global.sprintf("{0} theCmd: {1}", indent, theCmd), false);
      CmdReply ret = new CmdReply(false, "");
      if (_myClient == null) { return ret; }
      try
      {
        if (_myClient != null && mySocket == null)
        {
          if (_myClient == xCloud.myClient_User) { mySocket = GetDefaultSocket_User(indent); }
          else if (_myClient == xCloud.myClient_Admin) { mySocket = GetDefaultSocket_Admin(indent); }
          else { mySocket = _myClient._my_socket; }
        }
        if (mySocket == null) { ret.eErr = "No Socket.20"; MyDebug.DPrint(Global.sprintf("{0} theCmd: {1}    {2}", indent, theCmd, ret.eErr)); return ret; }

        MyDebug.DPrint(Global.sprintf("{0}{1} theCmd: {2}", indent, mySocket.NamedPtr, theCmd), false);
        // Sends on mySocket without waiting for a reply; reply is true once the push goes out.
        isBusy = true;
        // The expected id is parsed from the outgoing data as in WriteLine_GetMsg, and the timeout
        // flag is always false here; after a successful send, isBusy stays set.
        ret.reply = xCloud.SendHttpMsg_async(indent, mySocket, theCmd, extract_id(indent, data), data, false);
        if (!ret.reply) { ret.eErr = "HTTP error.1"; isBusy = false; }
      }
      catch (Exception ex)
      {
        MyDebug.DPrint(Global.sprintf("{0}{1} Failed: '{2}'", indent, (mySocket != null) ? mySocket.NamedPtr : "[socket__null]", ex.Message));
        Global.DumpException_no_Assert(ex);
        ret.msg = "";
        ret.eErr = "Execption: " + ex.Message;
        ret.reply = false;
      }
      return (ret);
    }
  }
}
