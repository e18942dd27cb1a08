/*
 * Tracks one cloud connection per MyClient: a debug index drawn from a shared counter, the owning
 * MySocket, login state, user identity and a client key, while PacketFromCloud parses one reply
 * from the cloud. The constructor takes the next index and, when given a socket, links the two
 * both ways so the socket knows its owner, and set_my_socket makes the key equal that index.
 * CloseClient undoes this in order: it closes the socket, drops the link, clears the connected
 * flag if this is the shared user or admin client, then zeroes the key.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TMA_Cloud;

using EqE_App;
using DebugStuff;
using static TMA_Cloud.xCloud;

namespace TMA_Cloud
{
  public class MyClient
  {
    public string ___ipAddr_port = "";
    public string ipAddr_port
    {
      get { return (___ipAddr_port); }
      // When APP.isValid accepts the value and it holds a colon, everything from the first colon
      // on is dropped, so "host:port" is stored as "host"; otherwise the value is kept as given.
      set { if (APP.isValid(value) && value.Contains(":")) { ___ipAddr_port = value.Remove(value.IndexOf(":")); } else { ___ipAddr_port = value; } }
    }
    public int portForDebug;
    public bool isLoggedIn;
    public DateTime LoggedInAt;
    public string server_type = "0";


    private MySocket ___my_socket;    // This is the tcp clien socket at each end.
    private static int ___NextClientIdx = -1;
    public int _idx;      // for debug. 
    /// <summary>
    /// Starts at a random value from 23 to 3122 on first use; each new client then takes the
    /// current value and bumps it by one, so indexes within a run are sequential.
    /// </summary>
    private static int NextClientIdx { get { if (___NextClientIdx == -1) { Random rnd = new Random(); ___NextClientIdx = rnd.Next(23, 3123); } return (___NextClientIdx); } set { ___NextClientIdx = value; } }

    private long __clientKey;
    public string _misc;
    public string _name;
    private string ___UserName;

    public string ___TraceName;
    private uint ___myUserID;
    public string CldNickName;

    public MyClient(MySocket from_client_socket)
    {
      _idx = NextClientIdx++;
      if (from_client_socket != null) { set_my_socket(from_client_socket.NamedPtr + ": ", from_client_socket); from_client_socket.socketOwner_idx = _idx; }
      _name = "S";
    }
    public long myClientKey { get { return (__clientKey); } set { __clientKey = value; } }
    public MyClient(string name) : this((MySocket)null) { _name = name; }

    public bool haveSockets { get { return (_my_socket != null); } }
    public MySocket _my_socket { get { return (___my_socket); } }
    /// <summary>
    /// Passing null detaches the socket without touching the key; a non-null socket gets this
    /// client as its owner and the key reset to _idx.
    /// </summary>
    public void set_my_socket(string indent, MySocket value) { ___my_socket = value; if (___my_socket != null) { ___my_socket.socketOwner = this; __clientKey = _idx; } }

    public string UserName
    {
      get { return (___UserName); }
      set
      {
        ___UserName = value;
        if (value != null) {
          string txt = value;
          if (txt.Contains('@')) { txt = txt.Remove(txt.IndexOf('@')); }
          // Built from the part before '@' and the current myUserID, so myUserID should be set
          // first: "name@domain" with ID 7 gives "name-7", but before the ID is set it gives
          // "name-0".
          TraceName = txt + "-" + myUserID.ToString(); 
        }
      }
    }
    public string TraceName { get { return (___TraceName); } set { ___TraceName = value; MyDebug.DPrint_whereFrom(Global.sprintf("Setting TraceName:  {0}", value)); } }

    public uint myUserID { get { return (___myUserID); } set { if (___myUserID == 0) { MyDebug.DPrint_whereFrom(Global.sprintf("Setting myUserID:  {0}", value)); } else { MyDebug.DPrint_whereFrom(Global.sprintf("re-Setting myUserID was:  {0}", ___myUserID)); } ___myUserID = value; } }
    public string NamedPtr { get { return (Global.AddLeading_Hex("Clt", _idx) + "_" + CldNickName); } }
    public string ToString() { return (Global.sprintf("{0} myUserID: {1}     Key: 0x{2:x}    FromSocket: {3}", NamedPtr, myUserID, myClientKey, (_my_socket != null) ? _my_socket.ToString() : "null")); }
    public void CloseClient(string indent)
    {
      MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1} Close at {2}", indent, this.ToString(), EqE_App.MyClk.myFormatedTime_now));
      isLoggedIn = false; portForDebug = -1;
      if ((_my_socket != null) && (this._my_socket.netStream != null)) { this._my_socket.CloseSocket(indent, 0); }
      set_my_socket(indent, null);         // tell the item that has this client, it's gone.
      if (this == myClient_User) { APP.Modes.setConnected_User(indent, false); }
      if (this == myClient_Admin) { APP.Modes.setConnected_Admin(indent, false); }
      __clientKey = 0;
    }
  }

  //------------------
  // Used to hold a 'packet', a full client command responce from Cloud, 
  // It has a TMA string, then XML
  //------------------
  public class PacketFromCloud
  {
    public string user;
    public eCloudCmd command;
    public eCloudCmd pending_cmd;
    public int cmd_id;
    public string TMA_Sig;      // the 'TMAC' part.
    public string Message;      // The XML.
    public PacketFromCloud(string _sig, string _msg)
    {
      TMA_Sig = _sig; Message = _msg;
      int got_cmd_id;
      // Expects _msg to start with _sig; that many characters are cut from the front and the rest
      // is parsed as XML, leaving none, none, 0 and "" in the fields when it doesn't decode.
      MyTcpClient.extract_cmd_and_id("", _msg.Remove(0, _sig.Length), out command, out pending_cmd, out got_cmd_id, out user);
      cmd_id = got_cmd_id;
    }
    public string ToString() { return (TMA_Sig + " " + user + " " + command.ToString() + ":" + cmd_id.ToString() + "   " + Message); }

  }
}
