/*
 * Connects this app to its cloud service over TCP and reads what the cloud sends back. Sign-in has
 * two steps. First a discovery client asks one of two fixed addresses which server to use, and the
 * reply is parsed into cld_IP and cld_Nickname. Then the given client connects to that server and
 * sends the user name, hashed password, build number and platform text. Three lazily created
 * clients (admin, user, console) hold the live sockets, and the connected checks compare each
 * socket with the matching flag in APP.Modes. Incoming cloud messages have their signature prefix
 * stripped and are parsed, and only push notifications are acted on.
 */
using System;
using EqE_App;
using DebugStuff;
using static DebugStuff.Global;
using System.Net;
using System.Xml;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace TMA_Cloud
{
    public partial class xCloud
    {
        /// <summary>
        /// Backing stores for the three lazily created clients below, shared by every static method
        /// in the class.
        /// </summary>
        static MyClient ___myClient_Admin;
        static MyClient ___myClient_User;
        static MyClient ___myClient_Console;


        public static int LatestRevAvailable;
        public const int kTestInstance = 333666;

        /// <summary>
        /// Asks a discovery server which cloud server to use and returns its raw reply XML in
        /// content_xml. It is true on the first attempt that gets a reply, and false after both
        /// attempts fail or on an exception, with err_msg holding the last failure reason.
        /// </summary>
        public static bool ConnectToGetUrl(string indent, string user, out string content_xml, out string err_msg)
        {

            content_xml = "";
            err_msg = "";
            // Two attempts, one for each fixed address: index 0 uses the first, index 1 the
            // second.
            int max_retry = 2;
            try
            {
                
                for (int ipIdx = 0; ipIdx < max_retry; ipIdx++)
                {
                    System.Net.IPAddress _ipAddr = null;
                    // A new client is made on each attempt, so a socket from a failed attempt is
                    // never reused.
                    MyClient initialClient = new MyClient("getUrl");
                    // this entry is always required to init the connections.
                    // we then look at the reply to see if we have an ipAddr & port specified
                    if (ipIdx == 0)
                    {
                        _ipAddr = new System.Net.IPAddress(MyHTTP.kTMA_Cld_Url_ipAddr_myVm);
                    }
                    else
                    {
                        _ipAddr = new System.Net.IPAddress(MyHTTP.kTMA_Cld_Url_ipAddr_myVM1);
                    }
                    // A failed physical connect only logs, leaves err_msg unchanged and moves on
                    // to the next address.
                    if (_ipAddr == null || !CloudCnct.PhysicalConnect(_ipAddr, kCloud_Port_0, initialClient))
                    {
                        MyDebug.DPrint_Output(sprintf("{0}ConnectToCloud returns false.", indent));

                    }
                    else
                    {
                        if (initialClient.haveSockets)
                        {
                            eCloudCmd cld_cmd = eCloudCmd.GetServerUrl;
                            CloudCmd cmd = new CloudCmd(cld_cmd, "ConnectToGetUrl");
                            cmd.name = user;
                            string outgoing = cmd.MakeCommand();
                            // Sends the GetServerUrl command, carrying the user name, and waits on
                            // the same socket for its reply.
                            xCloud.CmdReply fubar = MyTcpClient.my_SendCmdGetReply(indent, initialClient, outgoing, cld_cmd, initialClient._my_socket);
                            if (fubar.reply)
                            {
                                initialClient.isLoggedIn = true;
                                CloudCmd attr;
                                // Pulls the command attributes out of the reply, matched by the
                                // command id. If nothing decodes, attr stays null and content_xml
                                // stays empty.
                                DecodeResponse_Ping(indent, fubar.msg, cmd._cmd_id_, out attr, ref err_msg);
                                if (attr != null)
                                {
                                    content_xml = attr.content_xml;
                                }
                                string url,error_Message;

                                // The parsed values are used only for logging here; the second out
                                // value becomes the prefix of every later debug line.
                                ParseGetServerUrl(indent, content_xml, out url, out error_Message);
                                
                                MyDebug.EveryLinePrefix = error_Message;
                                MyDebug.DPrint(sprintf("{0}{1} got a server to connect too: {2}  {3}      got it from [{4}] ", indent, initialClient?._my_socket, content_xml, error_Message, _ipAddr.ToString()));
                                // The discovery client is closed even on success, because the
                                // caller opens its own connection to the server this reply names.
                                initialClient?.CloseClient(indent);
                                return true;
                            }
                            else
                            {
                                // The reply error is kept so that, if the second address also
                                // fails, err_msg reports the most recent failure.
                                err_msg = fubar.eErr;
                            }

                        }
                        else
                        {
                            MyDebug.DPrint(sprintf("{0}HaveSockets is null ==================================================================", indent));
                            err_msg = "No Sockets available";
                        }
                        // The socket is closed before the next attempt so that each address starts
                        // from a fresh connection.
                        initialClient.CloseClient(indent);
                        MyDebug.DPrint_Output(sprintf("{0}{1}  --------------------------- failed ---------------------------", indent, initialClient.NamedPtr));

                    }

                    
                }

                return false;
            }
            catch (Exception exception)
            {
                // Any exception ends both attempts at once and returns false, with its message in
                // err_msg.
                Global.DumpException_no_Assert( exception);
                err_msg = exception.Message;
                return false;
            }
        }



        /// <summary>
        /// Follows the same two-address flow as ConnectToGetUrl but sends GetAcctStatus, and
        /// returns the reply's raw content XML. That reply is also passed through
        /// ParseGetServerUrl, and the result only feeds the debug prefix and log line.
        /// </summary>
        public static bool ConnectToGetAcctStatus(string indent, string user, out string content_xml, out string err_msg)
        {

            content_xml = "";
            err_msg = "";
            int max_retry = 2;
            try
            {
                
                for (int ipIdx = 0; ipIdx < max_retry; ipIdx++)
                {
                    System.Net.IPAddress _ipAddr = null;
                    MyClient initialClient = new MyClient("getUrl");
                    // this entry is always required to init the connections.
                    // we then look at the reply to see if we have an ipAddr & port specified
                    if (ipIdx == 0)
                    {
                        _ipAddr = new System.Net.IPAddress(MyHTTP.kTMA_Cld_Url_ipAddr_myVm);
                    }
                    else
                    {
                        _ipAddr = new System.Net.IPAddress(MyHTTP.kTMA_Cld_Url_ipAddr_myVM1);
                    }
                    if (_ipAddr == null || !CloudCnct.PhysicalConnect(_ipAddr, kCloud_Port_0, initialClient))
                    {
                        MyDebug.DPrint_Output(sprintf("{0}ConnectToCloud returns false.", indent));

                    }
                    else
                    {
                        if (initialClient.haveSockets)
                        {
                            eCloudCmd cld_cmd = eCloudCmd.GetAcctStatus;
                            CloudCmd cmd = new CloudCmd(cld_cmd, "ConnectToGetAcctStatus");
                            cmd.name = user;
                            string outgoing = cmd.MakeCommand();
                            xCloud.CmdReply fubar = MyTcpClient.my_SendCmdGetReply(indent, initialClient, outgoing, cld_cmd, initialClient._my_socket);
                            if (fubar.reply)
                            {
                                initialClient.isLoggedIn = true;
                                CloudCmd attr;
                                DecodeResponse_Ping(indent, fubar.msg, cmd._cmd_id_, out attr, ref err_msg);
                                if (attr != null)
                                {
                                    content_xml = attr.content_xml;
                                }
                                string url,error_Message;

                                ParseGetServerUrl(indent, content_xml, out url, out error_Message);
                                
                                MyDebug.EveryLinePrefix = error_Message;
                                MyDebug.DPrint(sprintf("{0}{1} got a server to connect too: {2}  {3}      got it from [{4}] ", indent, initialClient?._my_socket, content_xml, error_Message, _ipAddr.ToString()));
                                initialClient?.CloseClient(indent);
                                return true;
                            }
                            else
                            {
                                err_msg = fubar.eErr;
                            }

                        }
                        else
                        {
                            MyDebug.DPrint(sprintf("{0}HaveSockets is null ==================================================================", indent));
                            err_msg = "No Sockets available";
                        }
                        initialClient.CloseClient(indent);
                        MyDebug.DPrint_Output(sprintf("{0}{1}  --------------------------- failed ---------------------------", indent, initialClient.NamedPtr));

                    }
                }

                return false;
            }
            catch (Exception exception)
            {
                Global.DumpException_no_Assert(exception);
                err_msg = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Each client is created on first read and the same instance is returned afterwards, so
        /// these getters never return null. The one-letter argument tags the client's name.
        /// </summary>
        public static MyClient myClient_Admin { get { if (___myClient_Admin == null) { ___myClient_Admin = new MyClient("A"); } return ___myClient_Admin; } }
        public static MyClient myClient_User { get { if (___myClient_User == null) { ___myClient_User = new MyClient("U"); } return ___myClient_User; } }
        public static MyClient myClient_Console { get { if (___myClient_Console == null) { ___myClient_Console = new MyClient("C"); } return ___myClient_Console; } }
        
        /// <summary>
        /// Reports the user connection as up only when the socket check and
        /// APP.Modes.Connected_User agree that it is. If both say it is down, it returns false
        /// quietly. If they disagree, it logs the mismatch and returns false. A null argument means
        /// the shared user client.
        /// </summary>
        public static bool isConnected_User(MyClient client = null) // default is User
        {
            if (client == null)
            {
                client = myClient_User;
            }
            // _myClient can be null if 'signin' has not been run.  so we guard agains that
            bool ret = client != null && client._my_socket != null && client._my_socket._isConnected("isConnected_User");
            string more = "no socket: ";
            if (client != null && client._my_socket != null) 
                more = client._my_socket.NamedPtr + ": ";
            if (ret && EqE_App.APP.Modes.Connected_User)
            {
                // Records that a live user connection was seen; this is set only on the path where
                // both checks agree it is up.
                wasConnected = true;
                return true;
            }
            else if (!ret && !EqE_App.APP.Modes.Connected_User)
            {
                if (myClient_User == null)
                {
                    MyDebug.DPrint(Global.sprintf("myClient == null"));
                }


                return false;
            }
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}ret: {1}        ConnectedToCloud: {2}    ConnectedToCloud_Admin {3}       don't match", more, ret, EqE_App.APP.Modes.Connected_User, EqE_App.APP.Modes.Connected_Admin));

            return false;
        }
        /// <summary>
        /// Works like isConnected_User but for the admin client, and it judges the socket only by
        /// whether it has a network stream. It is true only when that check and
        /// APP.Modes.Connected_Admin both say connected.
        /// </summary>
        public static bool isConnected_Admin()
        {
            MyClient _client = myClient_Admin;
            bool ret = isConnected(_client._my_socket);

            if (ret && EqE_App.APP.Modes.Connected_Admin)
            {
                return true;
            }
            else if (!ret && !EqE_App.APP.Modes.Connected_Admin)
            {
                if (!EqE_App.APP.Modes.Connected_Admin)
                {
                    MyDebug.DPrint(Global.sprintf("APP.Modes.ConnectedToCloud_Admin"));

                }
                if (_client._my_socket == null)
                {
                    MyDebug.DPrint(Global.sprintf("_client._my_socket == null"));

                }
                MyDebug.DPrint(Global.sprintf("ret: {0}        ", ret, EqE_App.APP.Modes.Connected_Admin));

                return false;
            }
            MyDebug.DPrint(Global.sprintf("ret: {0}        APP.Modes.ConnectedToCloud: {1}    APP.Modes.ConnectedToCloud_Admin {2}       don't match", ret, EqE_App.APP.Modes.Connected_User, EqE_App.APP.Modes.Connected_Admin));

            return false;
        }
        /// <summary>
        /// The socket counts as connected when it and its network stream exist. No traffic is sent
        /// to test the link.
        /// </summary>
        public static bool isConnected(MySocket mySocket)
        {
            return mySocket != null && mySocket.netStream != null;
        }

        /// <summary>
        /// This clears the Cloud socket.
        /// </summary>
        public static void clrSocket(string indent, MyClient _myClient = null)
        {
            // With no client given, nothing is closed or logged.
            if (_myClient != null)
            {
                MyDebug.DPrint(Global.sprintf("{0}{1} Clearing CloudSocket", indent, _myClient.NamedPtr));
                _myClient.CloseClient(indent);
            }

        }
        //Connects TMA over a TCP connection and sends a command to the specified system
        // In this case we decided that cloud communication should not be processed with updates.
        // this allows us to shorted the udpate clock to improve latancy of other systems.
        public static bool ConnectToCloud(string indent, eCloudCmd cmd, MyClient _myClient, string user, string pass) //for updating APP
        {
            // Sign-in without the hashed password or error text; both are discarded.
            return ConnectToCloud(indent, cmd, _myClient, user, pass, out _, out _);
        }
        /// <summary>
        /// Runs the two-step sign-in: it fetches the server address, then connects and sends the
        /// command. On failure it shows the user a message box chosen from the error text. Only
        /// Connect_DataTooCloud is prepared here; any other command trips the assert and still goes
        /// on to connect with the current cld_IP.
        /// </summary>
        public static bool ConnectToCloud(string indent, eCloudCmd cmd, MyClient _myClient, string user, string pass, out string hashed_PW, out string err_msg) //for updating APP
        {
            err_msg = "";
            hashed_PW = "";
            switch (cmd)
            {
                case eCloudCmd.Connect_DataTooCloud:
                    {
                        // Any previous connection on this client is closed before discovery
                        // starts, so a failed sign-in leaves it closed.
                        _myClient.CloseClient(indent);
                        
                        // this call requires the use of the 'Global' network ID
                        string xml = "";
                        string the_user = user;
                        if(the_user == tmaSupportAdmin)
                        {
                            // 'in process' way for getting deb channel code update requests
                            // why here?  because we pass the user here to both 'geturl' and 'signin'
                            // and we want to send the deb channel code update request
                            // only with the 'signin'
                            // thus we can not use the general ConnectToCloud that just passes 'user'
                            the_user = the_user+"-"+ EqE_App.MyCntx.Current_Login.UserName;
                        }
                        string getUrl_err;
                        // If discovery fails on both addresses, the user is told the cloud is
                        // unreachable and sign-in stops before any server connect.
                        if (!ConnectToGetUrl(indent, the_user, out xml, out getUrl_err))
                        {
                            // we get here on a fail
                            MyDebug.DPrint_Output(sprintf("{0} get url failed {1}   {2}", indent, user, xml));
                            EqE_App.APP.SendMsgBox_OK(indent, "TMA cloud is currently unreachable.", "Please check internet connection.", EqE_App.MyForms.MyFormType.mySignInPage_onCancel);

                            return false;
                        }
                        else
                        {
                            // A successful parse stores the server address and nickname in cld_IP
                            // and cld_Nickname. If the parse fails, the values left from before
                            // are used by the connect below.
                            if (ParseGetServerUrl(indent, xml, out cld_IP, out cld_Nickname))
                            {
                                MyDebug.DPrint_Output(sprintf("{0} get url worked {1}   {2}", indent, user, xml));
                            }
                        }
                        break;
                    }
                default:
                    MyDebug.DoAssert(false, sprintf("{0}MUST handle all cmds sent here, got {1}", indent, cmd.ToString()));
                    break;
            }
            string content_xml;
            string tmaToken = "";
            // force is true so a client that is already connected still signs in again. tmaToken
            // is passed as eErr, so it receives the reply error on failure.
            bool ret = ConnectToCloud(indent, cmd, _myClient, user, pass, cld_IP, kCloud_Port_0, out hashed_PW, ref tmaToken, true, out err_msg, out _, out content_xml);
            if (!ret)
            {
                // The server error is matched by its leading text. An unvalidated account and the
                // account states are told by the sign-in itself (its verify-code flow and
                // CompleteLogin), so they get no box here. Any other non-empty error gets the
                // bug-report box, and an empty error means no reply came at all.
                if (EqE_App.APP.isValid(err_msg))
                {
                    if (err_msg.StartsWith("UserNotValidated") || err_msg.StartsWith("Account__"))
                    {
                        return ret;
                    }
                    if (err_msg.StartsWith("UserDoesNotExist"))
                    {
                        EqE_App.APP.SendMsgBox_OK(indent, "User " + user + " Does Not Exist.", EqE_App.MyForms.MyFormType.mySignInPage_onCancel);
                        return ret;
                    }
                    if (err_msg.StartsWith("InvalidPass"))
                    {
                        EqE_App.APP.SendMsgBox_OK(indent, "Invalid password for " + user, EqE_App.MyForms.MyFormType.mySignInPage_onCancel);
                        return ret;
                    }
                    EqE_App.APP.SendMsgBox_OK_Cancel(indent, "We apologize for the (Unknown)cloud error.", "Please send a Bug Report", "to help us improve TMA.", EqE_App.MyForms.MyFormType.mySignInPage_onOK, EqE_App.MyForms.MyFormType.mySignInPage_onCancel);
                    return ret;
                }
                EqE_App.APP.SendMsgBox_OK(indent, "TMA cloud is currently unreachable.", "Please check connection.", EqE_App.MyForms.MyFormType.mySignInPage_onCancel);
            }
            return ret;
        }

        //Connects TMA over a TCP connection and sends a command to the specified system
        // In this case we decided that cloud communication should not be processed with updates.
        // this allows us to shorted the udpate clock to improve latancy of other systems.
        public static bool ConnectToCloud(string indent,
            eCloudCmd cld_cmd, MyClient _myClient, string user, string pass, 
            string ipaddr_xml, int port, out string hashed_PW,
            ref string eErr, bool force,
            out string err_msg, out bool gotSocket, out string content_xml, string nickname="")
        {
            // Connects the client to the server named in ipaddr_xml, sends one command and waits
            // for its reply. It returns true only when a reply arrives. gotSocket reports whether
            // a socket was obtained even if the command then failed, and content_xml holds the raw
            // reply.
            bool more = false;
            err_msg = "";
            content_xml = "";
            gotSocket = false;
            hashed_PW = "";
            // we can get here from 'Connect', 'GetAcctStatus', 'ProcessProductKey',...
            // if comm from somewhere else, then don't disrupt things with a nickname being passed in
            string _user = EqE_App.APP.isValid(user) ? user : nickname;
            // The address text sits inside a misc element; only its inner text is resolved and
            // used for the nickname.
            string ip_part = CloudML.StripElementOuter(indent, ipaddr_xml, "misc");
            
            if (more)
                MyDebug.DPrint_Output(Global.sprintf("{0} ======== {1} ========================================== ", indent, nickname));

            // this print happens at least 3x for every 'connect to cloud'
            MyDebug.DPrint_whereFrom( MyDebug.DPrint_Output(Global.sprintf("{0} user: '{1}' ===== connect too: {2} ==== {3} ", indent, _user, MyHTTP.getNameForIpAddr(ip_part), MyClk.myFormatedTime_now)));
            if (more)
	            MyDebug.DPrint(Global.sprintf("{0} ================================================== ", indent));
            
            if (more)
	            MyDebug.DPrint(Global.sprintf("{0} ================================================== ", indent));
            // isConnected will return true if you are already 'signed in'
            // because we call us here to sign in, don't prevent us from exe if we have already called once!!
            // we only want to return without exe if a method on a screen other than signin called us
            if (isConnected_User() && !force)
            {
                MyDebug.DPrint_whereFrom(Global.sprintf("{0} Local signin only", indent));

                err_msg = "Local signin only";
                return false;
            }
            int retryCnt = 1;
            try
            {
                
                // A null client returns false without setting err_msg, which the two-step overload
                // above treats as an unreachable cloud.
                if (_myClient == null)
                {
                    MyDebug.DPrint(Global.sprintf("{0} _myClient is null", indent));

                    return false;
                }
                _myClient.CldNickName = MyHTTP.getNameForIpAddr(ip_part);

                // With retryCnt at 1 the loop makes a single attempt. A larger count would repeat
                // the full close, connect and send sequence.
                for (int retry = 0; retry < retryCnt; retry++)
                {
                    
                    if (retry > 0)
                    {
                        string msg = (String.Format("Doing login...Retrying"));
                        EqE_App.MyForms.Form_Signin.changeLoginMsg(indent, msg);
                    }
                    // Both the client and its socket are closed first, so each attempt begins from
                    // no connection.
                    _myClient?.CloseClient(indent);
                    _myClient._my_socket?.CloseSocket(indent, 0);
                    err_msg = "";
                    bool allocationProblem = false;

                    IPAddress? dstAddress = MyHTTP.my_getIpAddr(ip_part);

                    // no longer have client
                    // Server, need to connect to USER client
                    _myClient.ipAddr_port = dstAddress?.ToString() + ":" + port.ToString();

                    // allows us to move from cloud to cloud
                    if (dstAddress == null || !CloudCnct.PhysicalConnect(dstAddress, port, _myClient))
                    {
                        MyDebug.DPrint(Global.sprintf("{0}ConnectToCloud returns false.", indent));
                        err_msg = "ConnectToCloud returns false";
                        allocationProblem = true;

                    }
                    // if we are a client, do the normal connect
                    if (!allocationProblem)
                    {

                        if (_myClient.haveSockets)
                        {

                            MyDebug.DPrint(Global.sprintf("{0}Here {1}    connected: {2}", indent, _myClient._my_socket?.NamedPtr, _myClient._my_socket?._isConnected("ConnectToCloud")));
                            // Set as soon as sockets exist, before the command is sent, so the
                            // caller can tell a failed connect from a failed command.
                            gotSocket = true;
                            CloudCmd cmd = new CloudCmd(cld_cmd);
                            
                            try
                            {
                                switch (cld_cmd)
                                {
                                    case eCloudCmd.Connect_DataTooCloud:
                                        cmd.name = user;
                                        // Only the hash of user and password is sent, and it is
                                        // handed back to the caller through hashed_PW.
                                        cmd.password = GenerateHash_PW(user,pass);

                                        // The content carries the app revision followed by its
                                        // build number, each wrapped by the CloudML helpers.
                                        cmd.content_xml = CloudML.int_(EqE_App.MyForms.Form_About.REVISION);
                                        cmd.content_xml += CloudML.int1_(EqE_App.MyForms.Form_About.BuildNumber);

                                        // 20190711 - Save platform into 'misc'
                                        string curDev = APP.CurrentDevice.Replace("Microsoft Windows","Win");
                                        // The platform text is the short platform code, then "-ph"
                                        // on a phone or three spaces, then build:revision, two
                                        // spaces and the device name. For example, a device named
                                        // "Microsoft Windows 10" is shortened to "Win 10".
                                        cmd.misc = APP.kPlatform_small + (APP.isPhone? "-ph" : "   ") + EqE_App.MyForms.Form_About.BuildNumber.ToString() + ":" +EqE_App.MyForms.Form_About.REVISION.ToString() + "  " +curDev;

                                        break;
                                    case eCloudCmd.ServerCheck:
                                        break;
                                    default:
                                        MyDebug.DoAssert(false, sprintf("{0}MUST handle all sending cmds here, got {1}", indent, cld_cmd.ToString()));
                                        break;
                                }
                            }
                            catch (Exception exx)
                            {
                                APP.DoNothing(exx);
                            }
                            hashed_PW = cmd.password;
                            string outgoing = cmd.MakeCommand();
                            MyDebug.DPrint(Global.sprintf("{0}Here {1}    connected: {2}", indent, _myClient._my_socket?.NamedPtr, _myClient._my_socket?._isConnected("ConnectToCloud")));

                            // all commands required to have a response to do the reply processing
                            xCloud.CmdReply fuby_dobee = MyTcpClient.my_SendCmdGetReply( indent,_myClient, outgoing, cld_cmd, _myClient._my_socket);
                            if (fuby_dobee.reply)
                            {
                                string msg = "{0}{1} Cloud is Connected !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!";

                                MyDebug.DPrint_eyeCatcher(Global.sprintf(msg, indent, _myClient?._my_socket));
                                _myClient.isLoggedIn = true;
                                content_xml = fuby_dobee.msg;
                                if (EqE_App.APP.isValid(content_xml))
                                {
                                    // 'pull in' rev. stamp and system string going to cloud.  this saves lots of 'finding' new scripts
                                    string buildNumber = EqE_App.ML.getInnerText( content_xml);

                                    if (EqE_App.APP.isValid(buildNumber))
                                    {
                                        MyDebug.DPrint(Global.sprintf("{0}BuildNumber from cloud: {1}    ", indent, buildNumber));

                                        // A text that does not parse falls back to 0. If the
                                        // cloud's number is larger, for example 512 against a
                                        // local 510, the new-version box is shown; its OK runs
                                        // onOK_newRev.
                                        if (EqE_App.MyConvert.ToInt32(buildNumber, 0) > EqE_App.MyForms.Form_About.BuildNumber)
                                        {
                                            EqE_App.MyForms.Form_Signin.haveNewRevMsg = true;
                                            EqE_App.APP.SendMsgBox_OK(indent, "A new version of The Math App is available.", onOK_newRev);
                                        }
                                    }
                                }

                                // Sign-in succeeds whether or not a newer version was reported.
                                return true;




                            }
                            else
                            {
                                // The reply error goes to both the ref eErr and err_msg, so a
                                // caller passing a token variable, as the overload above does,
                                // gets the error in it.
                                eErr = fuby_dobee.eErr;
                                err_msg = eErr;
                                // we get here when cloud is not connected.
                            }

                        }
                        else
                        {
                            MyDebug.DPrint(Global.sprintf("{0}HaveSockets is null ==================================================================", indent));
                            err_msg = "No Sockets available";
                        }
                        // A failed attempt closes the client, so a false return never leaves a
                        // half-open connection behind.
                        _myClient.CloseClient(indent);
                        MyDebug.DPrint(Global.sprintf("{0}{1}  failed, retry_cnt: {2}", indent, _myClient.NamedPtr, retry));
                    }
                }
                return false;
            }
            catch (Exception exception)
            {
                Global.DumpException_no_Assert( exception);
                err_msg = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs when the new-version box is confirmed. It queues opening the home page from the
        /// sign-in form and clears the flag so the message is not shown again. It always returns
        /// true.
        /// </summary>
        public static bool onOK_newRev(string indent)
        {
            EqE_App.APP.addMyToDo(indent, EqE_App.APP.eToDo.eOpenHomePage, EqE_App.MyForms.eForms.eForm_Signin);
            EqE_App.MyForms.Form_Signin.haveNewRevMsg = false;

            return true;
        }
        /// <summary>
        ///  Looks to see if string passed in has a TMA signature at the front of the string, and reports which one
        /// </summary>
        
        public static bool Check_TMA_Msg(string indent, string str, 
            out bool Sig_Connect, out bool Sig_FromClient, out bool Sig_FromCld, 
            out bool Sig_Response, out string gotTMA_MsgSig)
        {
            // The four flags start false and at most one is set. The prefixes are tested in the
            // order Connect, FromClient, FromCld, Response and the first match wins, so if one
            // signature were a prefix of another, the earlier one would be reported.
            Sig_Connect = false;
            Sig_FromClient = false;
            Sig_FromCld = false;
            Sig_Response = false;

            if (APP.isValid(str))
            {
                gotTMA_MsgSig = kTMA_MsgSig_Connect;
                if (str.StartsWith(gotTMA_MsgSig))
                {
                    Sig_Connect = true;
                    return true;
                }


                gotTMA_MsgSig = kTMA_MsgSig_FromClient;
                if (str.StartsWith(gotTMA_MsgSig))
                {
                    Sig_FromClient = true;
                    return true;
                }


                gotTMA_MsgSig = kTMA_MsgSig_FromCld;
                if (str.StartsWith(gotTMA_MsgSig))
                {
                    Sig_FromCld = true;
                    return true;
                }


                gotTMA_MsgSig = kTMA_MsgSig_Response;
                if (str.StartsWith(gotTMA_MsgSig))
                {
                    Sig_Response = true;
                    return true;
                }

                MyDebug.DPrint(Global.sprintf("{0}  nothing to trim: {1}", indent, str));
            }
            // Null or empty input, or text with no known signature, returns false with an empty
            // signature string.
            gotTMA_MsgSig = "";
            return false;



        }

        /// <summary>
        /// This is executed after we receive a message from the cloud
        /// </summary>
        public static async Task<bool> Incoming_FromCld(string indent, MyHttpMsg msg)
        {
            // Handles one message from the cloud. It strips any signature prefix, parses the text
            // as XML, reads the command attributes and acts only on PushNotify_App. Early exits
            // for an unparsable message, missing attributes, an unknown socket owner or an
            // exception return true, while reaching the dispatch returns false.
            try
            {
                string input = msg.MessageString;

                MyClient _userRequesting = msg.clientSocket.socketOwner;


                // To get here, we must have 'input' with a returned 'from the app' message header to reply back.
                if (Check_TMA_Msg(indent, input,
                    out bool Sig_Connect, out bool Sig_FromClient, out bool Sig_FromCld, out bool Sig_Response, out string gotTMA_MsgSig))
                {
                    // The signature prefix is removed before parsing, since the XML parser expects
                    // the message body only.
                    input = TrimTMA_MsgSig(indent, input);
                }

                // A message that does not parse as XML is dropped at this point.
                System.Xml.XmlElement doc = CloudML.Get_XmlDocElement(indent, input, out bool failParse);
                if (failParse)
                {
                    return true;
                }
                CloudCmd attr = CloudCmd.GetAttribs(indent, doc);
                if (attr == null)
                {

                    MyDebug.DPrint(Global.sprintf("{0}Unknown command  as attr is null:  Leave for debugging, remove and ignore for production", indent));

                    return true;
                }
                // Messages whose socket has no owning client are dropped, since a notification
                // needs a client to act on.
                if (msg == null || msg.clientSocket == null || msg.clientSocket.socketOwner == null)
                {
                    MyDebug.DPrint_Output(Global.sprintf("{0}Unknown user socket, bail here", indent));
                    return true;
                }

                // The command name is added to the indent so every later log line shows which
                // command it belongs to.
                indent = indent + attr.cmd.ToString() + ": ";

                string sTime = MyClk.myFormatedTime_short(DateTime.UtcNow);
                if (doc != null && attr != null)
                {
                    // this is for broadcast messages to from server to client
                    if (attr.cmd != eCloudCmd.PushNotify_App)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}{1} _pendingCmd: {2}:{3}  <<<<<<<<<<<<<< from server cnt: {4}    msg: {5} ", indent, msg.clientSocket.NamedPtr, attr.pending_cmd, attr._cmd_id_, input.Length, input));
                        MyDebug.DPrint_Output(Global.sprintf("{0}Unknown command  {1}   {2}", indent, gotTMA_MsgSig, msg.MessageString));
                        MyDebug.DPrint_eyeCatcher(MyDebug.DPrint_Output(Global.sprintf("{0}Unknown command  {1}", indent, attr.cmd)));
                        MyDebug.DoAssert(false, "FIXME, remove for production");
                    }
                    else
                    {
                        // The push notification is handled with the parsed document, its
                        // attributes, the message and the client that owns the socket.
                        await Do__PushNotify_App(indent,  doc, attr, msg, _userRequesting);
                    }
                }
                else
                {
                    MyDebug.DPrint_Output(Global.sprintf("{0} Nothing to do, likely invalid message '{1}' \n", indent, msg.MessageString));
                }
                return false;
            }
            catch (Exception ex)
            {
                // Exceptions are logged without asserting and the message counts as an early exit.
                Global.DumpException_no_Assert( ex);
                return true;
            }
        }
    }
}
