/*
 * Sends account, file and monitoring commands to a cloud server and turns its replies into results
 * for the app. Most account commands follow one pattern: connect the admin client with
 * forceConnection_Admin, build a CloudCmd, serialize it with MakeCommand, send it with
 * my_SendCmdGetReply, then disconnect the admin client and clear the connected flag in APP.Modes.
 * File and username commands instead use the user client, which must already be connected, and
 * leave it open. DoCloudCmd and DoCloudCmd_inner check that a reply's command id matches the
 * request before its content is used. doMonitor__Ping works on its own short-lived client.
 * doDebugPort__GetCompressedTraces packs trace files into a compressed Base64 string.
 */
using DebugStuff;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using System.Threading;
using System.Xml;
using EqE_App;
using System.Net;
using System.Net.Sockets;
using static DebugStuff.Global;
using static EqE_App.FileIO;
using static TMA_Cloud.MyTcpClient;


namespace TMA_Cloud
{
    public partial class xCloud
    {
        /// <summary>
        /// Asks the server, over the user client, to undelete a file. The file's id, location,
        /// type, owner and group are copied into an FS_Attribute, and its attributes are wrapped
        /// with the file name by CloudML.file as the command content. Returns false with "Http cmd
        /// Failed" when the reply is negative or its message is empty or otherwise not valid.
        /// </summary>
        public static bool Undelete_Cloud(string indent, MyFileInfo fi, out string err_msg)
        {
            err_msg = "";
            bool ok = true;

            MyDebug.DPrint(sprintf("{0}Here: ", indent));

            string name = fi.FileName;
            CloudCmd attr = new CloudCmd(eCloudCmd.Undelete, "Undelete_Cloud");

            FS_Attribute fs_attr = new FS_Attribute(fi);
            fs_attr.fileID = fi.FileID;
            fs_attr.loc = fi.FileLoc;
            fs_attr.type = fi.FileType;
            fs_attr.owner = fi.Owner;
            fs_attr.myGroup = fi.myGroup;
            attr.content_xml = CloudML.file(name, fs_attr.MakeAttrs());

            CmdReply reply = DoCloudCmd(indent, myClient_User, attr);
            if (!reply.reply || !APP.isValid(reply.msg))
            {
                MyDebug.DPrint(sprintf("{0}Http cmd Failed:  ", indent));
                err_msg = "Http cmd Failed";
                ok = false;
            }

            return ok;
        }



        /// <summary>
        /// Sends one command and checks the reply. The message is trimmed by TrimTMA_MsgSig and
        /// parsed as XML, and the command id in the reply must equal the id of the request. On an
        /// id mismatch, reply.reply is set to false and eErr names both ids. If the reply does not
        /// parse, the reply is returned as received. An exception is dumped and the reply built so
        /// far is returned, which is the initial false one if sending threw.
        /// </summary>
        public static CmdReply DoCloudCmd(string indent, MyClient _myClient, CloudCmd attr
                                                , int retry_cnt = 3, bool needTimeout = true)
        {
            CmdReply reply = new CmdReply(false, "");
            indent += "DoCloudCmd: ";
            try
            {
                // The id is read before sending so it can be compared with the id echoed in the
                // reply.
                int cmd_id = attr._cmd_id_;
                string msg = attr.MakeCommand();
                reply = my_SendCmdGetReply(indent, _myClient, msg, attr.cmd, null, needTimeout);
                reply.msg = TrimTMA_MsgSig(indent, reply.msg);
                if (APP.isValid(reply.msg))
                {
                    XmlElement elem = CloudML.Get_XmlDocElement(indent, reply.msg);
                    if (elem != null)
                    {
                        CloudCmd attr_received = CloudCmd.GetAttribs(indent, elem);
                        if (attr_received != null)
                        {
                            if (cmd_id != attr_received._cmd_id_)
                            {
                                reply.eErr = "Mismatch of id's: " + cmd_id.ToString() + ":" + attr_received._cmd_id_.ToString();
                                reply.reply = false;
                            }
                            else if (reply.msg != null)
                            {
                                return reply;
                            }
                        }
                        return reply;
                    }
                }
                MyDebug.DPrint(sprintf("{0}Here D:  failed   retry_cnt = {1}", indent, retry_cnt));
            }
            catch (Exception exc)
            {
                DumpException(exc);
            }
            MyDebug.DPrint(sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent));
            return reply;
        }
        /// <summary>
        /// Closes the shared user client.
        /// </summary>
        public static void DoClose_User(string indent)
        {
            MyDebug.DPrint(sprintf("{0}  Close User  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent));
            MyTcpClient.Close_User(indent, myClient_User);
        }
        /// <summary>
        /// Runs DoCloudCmd and returns only the content of the reply: the inner XML of its root
        /// element, passed through ML.fixXml. Any failed step returns "", and err always gets the
        /// reply's eErr, such as the id mismatch text. The shared counter nested_cnt is decremented
        /// only on the success path.
        /// </summary>
        public static string DoCloudCmd_inner(string indent, MyClient _myClient, CloudCmd attr, out string err)
        {
            CmdReply reply = DoCloudCmd(indent, _myClient, attr);
            err = reply.eErr;
            reply.msg = TrimTMA_MsgSig(indent, reply.msg);
            if (reply.reply && APP.isValid(reply.msg))
            {
                XmlElement elem = CloudML.Get_XmlDocElement(indent, reply.msg);
                if (elem != null)
                {
                    CloudCmd attr_received = CloudCmd.GetAttribs(indent, elem);
                    if (attr_received != null)
                    {
                        if (attr._cmd_id_ != attr_received._cmd_id_)
                        {
                            MyDebug.DPrint(sprintf("attr._cmd_id_ != attr_received._cmd_id_   {0} vs.  {1}   Mismatch of id's here", attr._cmd_id_, attr_received._cmd_id_));
                            MyDebug.DoAssert(attr._cmd_id_ == attr_received._cmd_id_, "Mismatch of id's here");
                        }

                        nested_cnt--;
                        return ML.fixXml(elem.InnerXml);
                    }
                    else
                    {
                        MyDebug.DPrint(sprintf("{0}  failed here: A", indent));
                    }
                }
                else
                {
                    MyDebug.DPrint(sprintf("{0}  failed here: B", indent));
                }
            }
            else
            {
                MyDebug.DPrint(sprintf("{0}  failed here: C", indent));
            }
            return "";
        }

        /// <summary>
        /// Overload for callers that do not need the content_xml output.
        /// </summary>
        public static bool forceConnection_Admin(string indent, IPAddress ipAddr = null)
        {
            return forceConnection_Admin(indent, out string content_xml, ipAddr);
        }
        /// <summary>
        /// Connects the admin client with the support credentials. The result is mirrored in
        /// APP.Modes through setConnected_Admin, so that flag matches the last connect attempt.
        /// content_xml is always "" here.
        /// </summary>
        public static bool forceConnection_Admin(string indent, out string content_xml, IPAddress ipAddr = null)
        {
            MyDebug.DPrint_Output(sprintf("{0} connect to cloud Admin", indent));

            content_xml = "";
            bool ok = ConnectToCloud(indent, eCloudCmd.Connect_DataTooCloud, myClient_Admin, tmaSupportAdmin, tmaSupportPass);
            MyDebug.DPrint_Output(sprintf("{0} ConnectToCloud returns {1}", indent, ok));

            if (ok)
            {
                APP.Modes.setConnected_Admin(indent, true);
            }
            else
            {
                APP.Modes.setConnected_Admin(indent, false);
            }

            return ok;
        }

        #region - - - - - - - - - - - - - -  DebugPort - - - - - - - - - - - - - - - - 
        /// <summary>
        /// Logs the summary and paths, then awaits the asynchronous sender with the same arguments.
        /// Because this method is async void, the caller gets control back at the first await that
        /// does not finish at once, and it cannot wait for the send or observe its outcome.
        /// </summary>
        public static async void DebugPort__SendJira(string indent, string fullPathName, string[] prev_fullPathName,
                                                     DateTime closedAt, string summary, string bugReportInfo, bool newFeature)
        {
            MyDebug.DPrint_Output(sprintf("{0} call await doDebugPort__SendJira:           {1}", indent, summary));
            MyDebug.DPrint_Output(sprintf("{0} call await doDebugPort__SendJira:           {1}", indent, fullPathName));
            MyDebug.DPrint_Output(sprintf("{0} call await doDebugPort__SendJira:           {1}", indent, prev_fullPathName));

            await doDebugPort__SendJira(indent, fullPathName, prev_fullPathName, closedAt, summary, bugReportInfo, newFeature);

            MyDebug.DPrint_Output(sprintf("{0} after await doDebugPort__SendJira:           {1}", indent, summary));
        }


        #endregion

        public static bool CreateUser(string indent, string user, out string reply_eErr)
        {
            reply_eErr = "";

            CmdReply reply = new CmdReply(false, "");
            MyDebug.DPrint_Output(sprintf("{0}  user {1}      eCloudCmd.Add_User: {2}", indent, user, eCloudCmd.Add_User.ToString()));

            MyDebug.DPrint(sprintf("{0}Connected", indent));

            bool notVerified = true;

            string pass = "pass";
            string nickname = user;

            if (user.Contains("@"))
            {
                int k = user.IndexOf("@");
                nickname = user.Remove(k);
            }

            // Add_newUser does the admin connect and disconnect itself, so this method needs no
            // connection of its own.
            if (!Add_newUser(indent, user, pass, nickname, notVerified, out reply_eErr))
            {
                return false;
            }
            
            return true; ;
        }

        /// <summary>
        /// Deletes an account over the admin connection. It returns false when the connection or
        /// the delete fails; reply_eErr is set only when the server answers with
        /// a failure.
        /// </summary>
        public static bool DeleteUser(string indent, string user, string pass, out string reply_eErr)
        {
            reply_eErr = "";

            CmdReply reply = new CmdReply(false, "");
            MyDebug.DPrint_Output(sprintf("{0}  user {1}      eCloudCmd.DeleteAccount: {2}", indent, user, eCloudCmd.DeleteAccount.ToString()));

            // Opens a fresh admin connection, since the delete is sent over the admin client.
            bool ok = xCloud.forceConnection_Admin(indent);

            MyClient myClient = myClient_Admin;
            if (ok)
            {
                CloudCmd attr = new CloudCmd(eCloudCmd.DeleteAccount, "DeleteUser");
                attr.name = user;
                // The server gets a hash made from both the user name and the password, not the
                // password itself.
                attr.password = GenerateHash_PW(user, pass);


                string msg = attr.MakeCommand();
                CmdReply reply_1 = my_SendCmdGetReply(indent, myClient, msg, attr.cmd);

                if (reply_1.reply)
                {
                    // The admin connection is closed and its flag cleared on success as well as on
                    // failure, so the next admin command always reconnects.
                    if (myClient == myClient_Admin)
                    {
                        DiscFromCloud_Admin(indent);
                        APP.Modes.setConnected_Admin(indent, false);
                    }
                    return true;
                }

                MyDebug.DPrint(sprintf("{0}  failed, reply_eErr: {1}", indent, reply_1.eErr.ToString()));
                MyDebug.DPrint_Output(sprintf("{0}  failed to connect ", indent));

                reply_eErr = reply_1.eErr.ToString();

                if (myClient == myClient_Admin)
                {
                    DiscFromCloud_Admin(indent);
                    APP.Modes.setConnected_Admin(indent, false);
                }
            }
            else
            {
                MyDebug.DPrint_Output(sprintf("{0}  failed to connect ", indent));
            }

            return false;
        }



        /// <summary>
        /// Creates an account over the admin client. The password is hashed with the user name, and
        /// the content comes from BuildNewUser with an empty private email and original name. A
        /// server error that contains "UserAlready" is replaced with a readable message. When the
        /// connect fails, err_msg stays "" and no disconnect is sent.
        /// </summary>
        public static bool Add_newUser(string indent, string user, string pass, string nickname, bool notVerified, out string err_msg)
        {
            err_msg = "";

            bool ok = false;

            ok = xCloud.forceConnection_Admin(indent);

            MyClient myClient = myClient_Admin;
            if (ok)
            {
                CloudCmd attr = new CloudCmd(eCloudCmd.Add_User, "Add_newUser");
                attr.name = user;
                attr.password = GenerateHash_PW(user, pass);

                string privateEmail = "";
                string origName = ""; ;

                attr.content_xml = BuildNewUser(indent, nickname, privateEmail, origName, notVerified);


                string msg = attr.MakeCommand();
                CmdReply reply = my_SendCmdGetReply(indent, myClient, msg, attr.cmd);

                if (reply.reply)
                {
                    if (myClient == myClient_Admin)
                    {
                        DiscFromCloud_Admin(indent);
                        APP.Modes.setConnected_Admin(indent, false);
                    }
                    return true;
                }

                MyDebug.DPrint(sprintf("{0}  failed, reply_eErr: {1}", indent, reply.eErr.ToString()));
                MyDebug.DPrint_Output(sprintf("{0}  failed to connect ", indent));

                ok = false;
                err_msg = reply.eErr.ToString();
                // Example: an eErr such as "UserAlreadyExists" becomes "User already exists ".
                if (err_msg.Contains("UserAlready"))
                {
                    err_msg = "User already exists ";
                }

                // The admin client is closed after a failed command, just as after a successful
                // one.
                if (myClient == myClient_Admin)
                {
                    DiscFromCloud_Admin(indent);
                    APP.Modes.setConnected_Admin(indent, false);
                }
            }
            else
            {
                MyDebug.DPrint_Output(sprintf("{0}  failed to connect ", indent));
            }

            return ok;
        }

        /// <summary>
        /// Checks whether a server answers, using a separate client named "ServerCheck", so the
        /// shared user and admin clients are not touched. A null address returns false without
        /// connecting. The ServerCheck command is sent on this client's own socket. On a positive
        /// reply, status gets the decoded content with any &lt;int&gt; wrapper removed:
        /// "&lt;int&gt;3&lt;/int&gt;" becomes "3". Returns true whenever the server replied, even
        /// if decoding gave nothing and status is still "".
        /// </summary>
        public static bool doMonitor__Ping(string indent, IPAddress useAddr, out string status)
        {
            status = "";
            string err_msg = "";
            try
            {
                MyClient myClient = new MyClient("ServerCheck");
                if (useAddr == null || !CloudCnct.PhysicalConnect(useAddr, kCloud_Port_0, myClient))
                {
                    MyDebug.DPrint_Output(sprintf("{0}ConnectToCloud returns false.", indent));
                    return false;
                }

                if (myClient.haveSockets)
                {
                    eCloudCmd cmd = eCloudCmd.ServerCheck;
                    CloudCmd attr = new CloudCmd(cmd, "doMonitor__Ping");
                    attr.name = "Monitor";
                    string msg = attr.MakeCommand();
                    CmdReply reply = my_SendCmdGetReply(indent, myClient, msg, cmd, myClient._my_socket);

                    if (reply.reply)
                    {
                        myClient.isLoggedIn = true;
                        CloudCmd attr_received;

                        // Decoding compares the reply against this request's command id; a failed
                        // decode leaves attr_received null.
                        DecodeResponse_Ping(indent, reply.msg, attr._cmd_id_, out attr_received, ref err_msg);
                        if (attr_received != null)
                        {
                            status = attr_received.content_xml;
                            if (APP.isValid(status))
                            {
                                if (status.StartsWith("<int>") && status.EndsWith("</int>"))
                                {
                                    status = status.Replace("<int>", "");
                                    status = status.Replace("</int>", "");

                                }
                            }
                        }

                        myClient?.CloseClient(indent);

                        return true;
                    }
                    err_msg = reply.eErr;
                }
                else
                {
                    MyDebug.DPrint(sprintf("{0}HaveSockets is null ==================================================================", indent));
                    err_msg = "No Sockets available";
                }

                // Reached when the send fails or no sockets exist; the client is closed before
                // returning false.
                myClient.CloseClient(indent);
                MyDebug.DPrint_Output(sprintf("{0}{1}  --------------------------- failed ---------------------------", indent, myClient.NamedPtr));

                return false;
            }
            catch (Exception exc)
            {
                // Any exception ends in false, and status keeps whatever was set before it.
                DumpException_no_Assert(exc);
                err_msg = exc.Message;
            }
            return false;
        }

        /// <summary>
        /// Asks the server to send a verification code to an email address or phone number, and
        /// returns the code from the reply. Returns "" with a message when the input is empty, or
        /// when it has no "@" and is not numeric: "bob" is rejected, "5551234" passes. The user
        /// "TMA" gets a fixed code without any contact with the server.
        /// </summary>
        public static string Send_VerifyCode(string indent, string user, out string err_msg)
        {
            err_msg = "";
            CmdReply reply = new CmdReply(false, "");
            MyDebug.DPrint(sprintf("{0}  user: {1}", indent, user));

            if (!APP.isValid(user))
            {
                err_msg = "Not a valid email or txt number";
                return "";
            }

            if (user == "TMA")
            {
                return "123456789";
            }


            if (!user.Contains("@") && !APP.isNumber(user))
            {
                err_msg = "Not a valid email or txt number";
                return "";
            }

            bool ok = xCloud.forceConnection_Admin(indent);

            if (ok)
            {

                MyClient myClient = myClient_Admin;
                MyDebug.DPrint(sprintf("{0}connected", indent));

                CloudCmd attr = new CloudCmd(eCloudCmd.Send_VerifyCode, "Send_VerifyCode");
                attr.name = user;

                string msg = attr.MakeCommand();
                reply = my_SendCmdGetReply(indent, myClient, msg, attr.cmd);

                if (reply.reply)
                {
                    err_msg = reply.eErr;

                    // Dashes are removed from the code: "12-34" becomes "1234".
                    string tempPass = extract_innerTxt(indent, reply.msg);
                    if (APP.isValid(tempPass))
                    {
                        tempPass = tempPass.Replace("-", "");
                    }

                    // The admin client is disconnected on every path after the input checks,
                    // including when the connect failed.
                    DiscFromCloud_Admin(indent);

                    return tempPass;
                }

                // A negative reply is reported with a generic message; the server's own eErr only
                // goes to the debug log.
                err_msg = "Not a valid text or email";
                MyDebug.DPrint(sprintf("{0}  failed, reply_eErr: {1}", indent, reply.eErr.ToString()));
            }

            MyDebug.DPrint(sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent));
            DiscFromCloud_Admin(indent);
            
            return "";
        }

        /// <summary>
        /// Tells the server that a user is validated, over the admin client. An invalid user name
        /// is reported in a message box and returns false before any connection is made. Returns
        /// true on a positive reply, and otherwise false with the server's eErr. The admin client
        /// is disconnected on every path after the name check.
        /// </summary>
        public static bool Send_ValidatedUser(string indent, string user, out string err_msg)
        {
            err_msg = "";
            CmdReply reply = new CmdReply(false, "");
            MyDebug.DPrint(sprintf("{0}  user: {1}", indent, user));

            if (!isValid_User(user)) {

                MyForms.OpenMsgBox_OKBut(indent, new string[] { "Invalide User: " , "'" + user + "'" });
                return false;
            }

            bool ok = xCloud.forceConnection_Admin(indent);

            if (ok)
            {

                MyClient myClient = myClient_Admin;
                MyDebug.DPrint(sprintf("{0}connected", indent));

                CloudCmd attr = new CloudCmd(eCloudCmd.SetValidatedUser, "Send_ValidatedUser");
                attr.name = user;

                string msg = attr.MakeCommand();
                reply = my_SendCmdGetReply(indent, myClient, msg, attr.cmd);

                if (reply.reply)
                {
                    string tempPass = extract_innerTxt(indent, reply.msg);
                    if (APP.isValid(tempPass))
                    {
                        tempPass = tempPass.Replace("-", "");
                    }

                    DiscFromCloud_Admin(indent);

                    return true;
                }


                err_msg = reply.eErr;
                MyDebug.DPrint(sprintf("{0}  failed, reply_eErr: {1}", indent, reply.eErr.ToString()));
            }

            MyDebug.DPrint(sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent));
            DiscFromCloud_Admin(indent);

            return false;
        }
        /// <summary>
        /// Renames an account over the user client, which must already be connected, because this
        /// method does not connect. The current credentials are sent hashed, and the new name goes
        /// in the content through CloudML.name. The connection is left open afterwards. When not
        /// connected, it returns false with "Not connected".
        /// </summary>
        public static bool Change_Username(string indent, string user, string pass, string change_name, out string err_msg)
        {
            err_msg = "";
            CmdReply reply = new CmdReply(false, "");

            if (isConnected_User(null))
            {

                MyDebug.DPrint(sprintf("{0}connected", indent));

                CloudCmd attr = new CloudCmd(eCloudCmd.Change_Username, "Change_Username");
                attr.name = user;
                attr.password = GenerateHash_PW(user, pass);

                attr.content_xml = CloudML.name(change_name);

                string msg = attr.MakeCommand();

                reply = my_SendCmdGetReply(indent, myClient_User, msg, attr.cmd);

                if (reply.reply)
                {
                    return true;
                }
                else
                {
                    err_msg = reply.eErr.ToString();
                    MyDebug.DPrint(sprintf("{0}  failed, reply_eErr: {1}", indent, reply.eErr.ToString()));
                }
            }
            else
            {
                MyDebug.DPrint(sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent));
                err_msg = "Not connected";
            }

            return false;
        }
        /// <summary>
        /// Asks the file picker for the user's root directory and only logs when the result is
        /// null. Nothing happens when there is no picker.
        /// </summary>
        public static void CreateInitialDirAndFiles(string indent)
        {
            MyFilePicker pickr = APP.getFilePicker(indent);
            if (pickr != null)
            {
                if (pickr.getUserRootDir(indent) == null)
                {
                    string msg = sprintf("{0} getUserRootDir returned null", indent);
                    MyDebug.DPrint_Output(msg);
                    MyDebug.DPrint_eyeCatcher(msg);
                }
            }
        }

        /// <summary>
        /// Builds one text from the current trace file and any earlier ones, compresses it and
        /// returns it as Base64. The out name gets the file name cut at its first ".log", plus a
        /// timestamp: "app.log" becomes "app__&lt;time&gt;.log". If the name starts with ".log", it
        /// is kept whole before the suffix is added.
        /// </summary>
        public static string doDebugPort__GetCompressedTraces(string indent, string fullPathName, string[] prev_fullPathName, out string name)
        {
            string user = FileIO.DT_ExtractUser(fullPathName);
            name = FileIO.DT_ExtractFileName(fullPathName);

            int kk = name.IndexOf(".log");
            string baseName = name;
            if (kk > 0)
            {
                baseName = name.Remove(kk);
            }

            string time = MyTime.Format_forFileName(DateTime.Now);
            name = sprintf("{0}__{1}.log", baseName, time);

            string str = sprintf("{0}  current file  {1} ", indent, fullPathName);

            // A failure to read the current file is not caught here and goes to the caller.
            str += File.ReadAllText(fullPathName);
            int mm;
            // For the current file, the contents come first, then the separator lines and its
            // path. For earlier files, the path and separators come first.
            for (mm = 0; mm < 10; mm++) { str += "---------------------------- End of current trace. -----------------------\n"; }
            str += "---------------------------- " + fullPathName;
            for (mm = 0; mm < 10; mm++) { str += "---------------------------- End of current trace. -----------------------\n"; }

            if (APP.isValid(prev_fullPathName))
            {
                // The try wraps the whole loop, so a file that cannot be read stops all files
                // after it. Its header is already appended, and the text built so far is kept.
                try
                {
                    int k = 1;
                    foreach (string s1 in prev_fullPathName)
                    {
                        str += sprintf("{0}  prev file[ {1} ]   {2} ", indent, k, s1);
                        string s2 = File.ReadAllText(s1);
                        for (int l = 0; l < 10; l++) { str += "---------------------------- End of trace. -----------------------\n"; }
                        str += "---------------------------- " + s1;
                        for (int l = 0; l < 10; l++) { str += "---------------------------- End of trace. -----------------------\n"; }

                        // Each line of an earlier trace is tagged with its 1-based position in the
                        // list, such as "---Prev-Trace[2] ", so its lines can be told apart from
                        // those of the current trace.
                        s2 = s2.Replace("\n", "\n---Prev-Trace[" + k.ToString() + "] ");
                        str += s2;
                        k++;
                    }
                }
                catch (Exception e)
                {
                    APP.removeWarning(e);
                }
            }

            // The text is encoded with myEncoding before compression. The original length from
            // compress is not returned, so the caller gets only the Base64 text.
            return Convert.ToBase64String(compress(myEncoding.GetBytes(str), out int originalLength));
        }
    }
}
