/*
 * Client-side account and user-list operations for the cloud service, all built on one pattern:
 * check the relevant connection, fill a CloudCmd, serialize it with MakeCommand, then send it with
 * MyTcpClient.my_SendCmdGetReply or DoCloudCmd_inner and read CmdReply.reply or parse the returned
 * XML. Most calls go over myClient_User, the signed-in user's socket. IsUserUpToDate and
 * ResetPassword instead open the admin connection with forceConnection_Admin and, once it is open,
 * close it again with DiscFromCloud_Admin plus setConnected_Admin(false). Teardown is centralised
 * in localDisconnect, which clears both sockets and the connected button; it is reached from the
 * background ping and from DiscFromCloud_User. Failures come back as false returns, out strings,
 * or message boxes built by CloudCnct.getUserMsg.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;
using static EqE_App.MyForms.MyFormType;

namespace TMA_Cloud {
	public partial class xCloud {

		/// <summary>
		/// Asks the server to remove userToRemove from group, acting as the signed-in user. The
		/// group's dirName and id identify the group, cmd.name carries the current login's name,
		/// and the removed user travels in content_xml. Returns true only on a positive reply;
		/// every other path, including no connection, ends in a message box.
		/// </summary>
		public static bool Remove_UserFromGroup(string indent, CloudML.MyGroup group, string userToRemove, out string reply_eErr) {
			reply_eErr = "";
			// Placeholder reply so the shared failure path below can read reply.eErr even when
			// nothing was sent because the user socket is down.
			CmdReply reply = new CmdReply(false, "");
			string adminName = EqE_App.MyCntx.Current_Login.UserName;
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  {1}:{2}   {3}", indent, adminName, group.dirName, userToRemove));

			if (isConnected_User(myClient_User)) {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Connected", indent));

				CloudCmd cmd = new CloudCmd(eCloudCmd.RemoveUserFromGroup, "Remove_UserFromGroup");
				cmd.group = group.dirName;
				cmd.group_id = group.id;
				cmd.name = adminName;
				cmd.content_xml = EqE_App.ML.name(userToRemove,"");
				var SndBuf = cmd.MakeCommand();

				reply = MyTcpClient.my_SendCmdGetReply(indent, myClient_User, SndBuf, cmd.cmd );

				if (reply.reply)
					return true;

				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  failed, reply_eErr: {1}", indent, reply_eErr));
			}
			else {
				reply_eErr = "Not connected";
			}
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent));
			// getUserMsg builds the message-box text from reply.eErr, with the second argument as
			// fallback text.
			string msg = CloudCnct.getUserMsg(reply.eErr, "Please check internet connection.1");

			EqE_App.APP.SendMsgBox_OK(indent, "Unable to Register", msg, myDoNothing_OK);
			return false;
		}

		//====================   Sent a Ping message in a seperate thread and wait for the reply

		public static void Send_MyPing_Async(string indent) {

			// Runs on a thread-pool thread and nothing awaits the task, so the caller returns at
			// once. Any outcome shows only through logging and the disconnect it may trigger.
			Task task = Task.Run(() => {
				int cmd_id = 0;

				// No ping is sent without a user connection; the log line appears only when
				// background-ping debugging is on.
				if (isConnected_User(myClient_User) == false) {
					if (EqE_App.APP.Debug_BackgroundPing) {
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Not connected", indent));
					}
					return;
				}

				// If another send is in flight, this ping is dropped rather than queued, so it
				// does not compete with that command on the same client; the next call tries
				// again.
				if (MyTcpClient.isBusy) {
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}busy, skip this one", indent));
					return;
				}

				CloudCmd cmd = new CloudCmd(eCloudCmd.Ping, "Send_MyPing_Async");
				// The id is kept so the failure log below can name this particular ping.
				cmd_id = cmd._cmd_id_;

				cmd.name = EqE_App.MyCntx.Current_Login.UserName;
				var SndBuf = cmd.MakeCommand();

				CmdReply reply = MyTcpClient.my_SendCmdGetReply( indent, myClient_User, SndBuf, cmd.cmd);
				if (reply.msg != null) {
					string userResponseMessage = "";
					CloudCmd replyCmd;
					// DecodeResponse_Ping checks the reply against this ping's _cmd_id_. Only a
					// decode failure or a null message counts as a dead link.
					if (DecodeResponse_Ping(indent, reply.msg, cmd._cmd_id_, out replyCmd, ref userResponseMessage)) {

					} else {
						DebugStuff.MyDebug.DPrint_Output(DebugStuff.Global.sprintf("{0}{1} ping failed, reconnect", indent, DebugStuff.Global.Ping_namedPtr(cmd_id)));
						// localDisconnect with the default fromUs=false clears both sockets and
						// shows the Disconnected box, whose OK handler is reLogin.
						localDisconnect(indent);
					}

				} else {
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ping returns null, disconnect", indent));
					localDisconnect(indent);
				}
			});

		}

		//======================    Send SetNickname message to the cloud    

		public static bool SetNickname(string indent, string user, string nickname, out string err_msg) {
			// Stores nickname for user on the server, wrapped as a name element in content_xml. On
			// failure err_msg holds the reply's eErr text, or "Not connected" when the user socket
			// is down. No message box is shown here, so the caller decides what to display.
			err_msg = "";
			bool reply = false;
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  user:nickname{1}:{2}", indent, user, nickname));

			if (isConnected_User()) {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}connected", indent));

				CloudCmd cmd = new CloudCmd(eCloudCmd.SetNickname, "SetNickname");
				cmd.name = user;
				cmd.content_xml = CloudML.name( nickname);
				var SndBuf = cmd.MakeCommand();

				CmdReply cmd_reply = MyTcpClient.my_SendCmdGetReply( indent, myClient_User, SndBuf, cmd.cmd);
				if (cmd_reply.reply)
					return true;
				err_msg = cmd_reply.eErr.ToString();

				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  failed, reply_eErr: {1}", indent, cmd_reply.eErr.ToString()));
			}
			else {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent));
				err_msg = "Not connected";
			}
			return false;
		}
		//======================    Send SetClassName message to the cloud    

		public static bool SetClassName(string indent, string user, string class_name, out string err_msg) {
			// Same exchange as SetNickname, with the SetClassName command and class_name as the
			// wrapped value.
			err_msg = "";
			CmdReply reply = new CmdReply(false, "");
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  class_name {1}", indent, class_name));

			if (isConnected_User()) {
				CloudCmd cmd = new CloudCmd(eCloudCmd.SetClassName, "SetClassName");
				cmd.name = user;
				cmd.content_xml = CloudML.name( class_name);
				var SndBuf = cmd.MakeCommand();

				reply = MyTcpClient.my_SendCmdGetReply( indent, myClient_User, SndBuf, cmd.cmd);
				if (reply.reply)
					return true;

				err_msg = reply.eErr.ToString();
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  failed, reply_eErr: {1}", indent, reply.eErr.ToString()));
			}
			else {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent));
				err_msg = "Not connected";
			}
			return false;
		}

		//======================    Send ValidatePassword message to the cloud    

		public static bool ValidatePassword(string indent, string user, string orig_pass) {

			// No message is sent, despite the heading above. The check hashes user and orig_pass
			// with GenerateHash_PW and compares the result with the hash held in
			// Modes.__Connected_HashedPW, so it relies on that field having been set for the
			// current user. A disconnected user always gets false.
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  user {1}", indent, user));

			if (isConnected_User() == false) {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Not connected", indent));
				return false;
			}

			return EqE_App.APP.Modes.__Connected_HashedPW == GenerateHash_PW(user, orig_pass);
		}

		//=======================    Send SetPassword message to the cloud    

		public static bool SetPassword(string indent, string user, string orig_pass, string pass) {
			// retry_cnt only appears in the failure log.
			int retry_cnt = 3;
			CmdReply reply = new CmdReply(false, "");
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  user {1}", indent, user));

			if (isConnected_User() == false) {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Not connected", indent));
				return false;
			}

			CloudCmd cmd = new CloudCmd(eCloudCmd.SetPassword, "SetPassword");
			cmd.name = user;
			// Both passwords travel only as GenerateHash_PW(user, ...) hashes: the new one in
			// cmd.password, the old one in content_xml. The account type sent is always Student.
			cmd.password = GenerateHash_PW(user, pass);
			cmd.type = eUserType.Student;

			cmd.content_xml = GenerateHash_PW(user, orig_pass);
			var SndBuf = cmd.MakeCommand();

			reply = MyTcpClient.my_SendCmdGetReply( indent, myClient_User, SndBuf, cmd.cmd);
			// A refused reply leads to the Unable to Set Password box, while a missing connection
			// returns false with only a log line.
			if (reply.reply)
				return true;
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  failed, retry_cnt: {1}", indent, retry_cnt));

			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent));
			string msg = CloudCnct.getUserMsg(reply.eErr, "Please check internet connection.4");
			EqE_App.APP.SendMsgBox_OK(indent, "Unable to Set Password", msg, myDoNothing_OK);
			return false;
		}

		//=======================    Send GetUserInfo message to the cloud    

		public static bool IsUserUpToDate(string indent, string user, out bool internet_good) {
			// Returns false only when the server answers with an account status that lacks
			// "UpToDate". Every other outcome returns true: no admin connection, a failed query,
			// or empty info or status. internet_good reports whether forceConnection_Admin
			// succeeded, so callers can tell an offline pass from a confirmed one.
			CmdReply reply = new CmdReply(false, "");
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  user {1}", indent, user));

			internet_good = forceConnection_Admin(indent);
			if (internet_good) { 
				CloudCmd cmd = new CloudCmd(eCloudCmd.GetUserInfo, "IsUserUpToDate");
				cmd.name = user;
				var SndBuf = cmd.MakeCommand();
				string env, err;

				// The query goes over the admin client. The admin link is closed and its flag
				// cleared before the answer is examined, so no return below leaves an admin
				// connection open.
				bool reply_ok = GetUserInfo_via_Admin( indent, out env, out err, user, myClient_Admin);
				DiscFromCloud_Admin( indent);
				EqE_App.APP.Modes.setConnected_Admin( indent, false);
				if (reply_ok) {
					if (EqE_App.APP.isValid(env)) {
						ParseUserInfo( indent, env, out _, out _, out string infoName, out string acctStatus);
						DebugStuff.MyDebug.DPrint_Output(DebugStuff.Global.sprintf("{0}  acctStatus  {1}     {2}", indent, acctStatus, infoName));
						if (EqE_App.APP.isValid(acctStatus)) {
							// This is a case-sensitive substring test, so any status containing
							// "UpToDate" gives true, a value such as "NotUpToDate" included.
							if (acctStatus.Contains("UpToDate")) {
								DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  Returning true ", indent));
								return true;
							} else {
								DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  Returning false ", indent));
								return false;
							}
						}
					}
					// There is internet access to the cloud however we didnt get a valid answer.
					DebugStuff.MyDebug.DPrint_eyeCatcher(DebugStuff.Global.sprintf("{0}  Defaulting to allowing access,  Fixme: Check local file to see if recent access is validated.", indent));
					return true;
				} else {
					// There is internet access to the cloud however we didnt get a valid answer.
					DebugStuff.MyDebug.DPrint_eyeCatcher(DebugStuff.Global.sprintf("{0}  Defaulting to allowing access,  Fixme: Check local file to see if recent access is validated.", indent));
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  No internet:  {1}", indent, err));
				}
			}


			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent));
			CloudCnct.getUserMsg(reply.eErr, "Please check internet connection.8");

			return true;			//	If we are not connected to the cloud jst allow the program to run.  Connectimg to the cloud is taken care of by another function.
		}

		//======================    Send ResetPassword message to the cloud    

		public static bool ResetPassword(string indent, string user) {
			// Sends ResetPassword for user over a freshly forced admin connection, so no user
			// sign-in is needed. The admin link is closed after both a success and a failure
			// reply. Returns false when the admin connection cannot be made or the server refuses.
			CmdReply reply = new CmdReply(false, "");
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  user {1}", indent, user));

			if (forceConnection_Admin(indent)) {
				CloudCmd cmd = new CloudCmd(eCloudCmd.ResetPassword, "ResetPassword");
				cmd.name = user;
				var SndBuf = cmd.MakeCommand();

				CmdReply cmd_reply = MyTcpClient.my_SendCmdGetReply( indent, myClient_Admin, SndBuf, cmd.cmd);

				if (cmd_reply.reply) {
					DiscFromCloud_Admin( indent);
					EqE_App.APP.Modes.setConnected_Admin( indent, false);
					return true;
				}

				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  failed, reply_eErr: {1}", indent, cmd_reply.eErr.ToString()));
				string err = cmd_reply.eErr.ToString(); ;

				DiscFromCloud_Admin( indent);
				EqE_App.APP.Modes.setConnected_Admin( indent, false);
			}
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent));
			CloudCnct.getUserMsg(reply.eErr, "Please check internet connection.8");
			return false;
		}


		/// <summary>
		/// True only while Modes.Connected_User is set and the login name equals one of the two
		/// fixed account names exactly; == is case-sensitive.
		/// </summary>
		public static bool isSystemAdmin() {
			bool isAdmin = false;

			if (EqE_App.APP.Modes.Connected_User) {
				if (EqE_App.MyCntx.Current_Login.UserName == "sysadmin_one" || EqE_App.MyCntx.Current_Login.UserName == "sysadmin_two")
					isAdmin = true;
			}
			return isAdmin;
		}

		/// <summary>
		/// Sends Disconnect on the user socket, then tears down locally whatever the reply. Both
		/// sockets are cleared, the login name is set to null, and the sign-in form's icon is
		/// refreshed if that form exists. The return value reports only whether the server
		/// acknowledged.
		/// </summary>
		public static bool DiscFromCloud_User(string indent) {
			DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}DiscFromCloud_User:", indent));

			int retry_cnt = 3;

			CmdReply reply = new CmdReply(true, "");

			if (isConnected_User() == false) {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Not connected", indent));
				return false;
			}

			CloudCmd cmd = new CloudCmd(eCloudCmd.Disconnect, "DiscFromCloud_User");
			var SndBuf = cmd.MakeCommand();

			reply = MyTcpClient.my_SendCmdGetReply( indent, myClient_User, SndBuf, cmd.cmd);
			bool fromUs = true;
			// fromUs=true suppresses localDisconnect's re-login prompt, because this disconnect
			// was requested here.
			localDisconnect(indent, fromUs);
			// After this, isSystemAdmin sees a null name and returns false.
			EqE_App.MyCntx.Current_Login.UserName = null;
			EqE_App.MyForms.Form_Signin._this_?.setConnectedButtonIcon(indent);

			if (reply.reply)
				return true;
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  failed, retry_cnt: {1}", indent, retry_cnt));

			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent));
			return false;
		}

		/// <summary>
		/// Local-only teardown shared by requested and detected disconnects. Clearing
		/// myClient_Admin as well means no admin link outlives the user link.
		/// </summary>
		public static void localDisconnect(string indent, bool fromUs = false) {
			DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}localDisconnect_User:", indent));

			clrSocket(indent, myClient_User);
			clrSocket(indent, myClient_Admin);
			EqE_App.APP.SetButton_Disconnected( indent);

			//  This occurs on the client side when we get a disconnect response from the server.

			if (fromUs == false)
				EqE_App.APP.SendMsgBox_OK(indent, "Disconnected: Click OK to login,", reLogin);
		}

		/// <summary>
		/// OK handler of the Disconnected box: reopens sign-in through m_Signin and always reports
		/// success.
		/// </summary>
		public static bool reLogin(string indent) {
			EqE_App.APP.m_Signin(null);
			return true;
		}

		public static bool continueOffline(string indent) {
			return true;
		}

		/// <summary>
		/// Admin counterpart of DiscFromCloud_User: sends Disconnect on myClient_Admin and clears
		/// only that socket, leaving the user link and button state alone. It does not clear the
		/// Modes admin flag; IsUserUpToDate and ResetPassword call setConnected_Admin(false)
		/// themselves right after.
		/// </summary>
		public static bool DiscFromCloud_Admin(string indent) {
			DebugStuff.MyDebug.DPrint_eyeCatcher(DebugStuff.Global.sprintf("{0}DiscFromCloud_Admin", indent));

			int retry_cnt = 3;
			CmdReply reply = new CmdReply(true, "");

			if (isConnected_Admin() == false) {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}_Admin  Not connected", indent));
				return false;
			}

			CloudCmd cmd = new CloudCmd(eCloudCmd.Disconnect, "DiscFromCloud_Admin");
			var SndBuf = cmd.MakeCommand();

			reply = MyTcpClient.my_SendCmdGetReply( indent, myClient_Admin, SndBuf, cmd.cmd);
			clrSocket(indent, myClient_Admin);
			if (reply.reply)
				return true;
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  failed, retry_cnt: {1}", indent, retry_cnt));

			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent));
			return false;
		}

		/// <summary>
		/// Overload that discards the attributes and error text; callers get the reply XML or null.
		/// </summary>
		public static string GetCloudFile(string indent, MyFileInfo fi) {
			return GetCloudFile(indent, fi, out FS_Attribute dont_use, out string err);
		}


		/// <summary>
		/// Requests one file as XML, using an FS_Attribute built from fi to identify it, and passes
		/// the reply through Decode_CloudFile. The XML is returned only when it is non-empty and
		/// its attributes decode, and fi.user_ids is then refreshed from them. Otherwise
		/// fs_attrs_out is null, err is "Invalid cloud file:" and the result is null.
		/// </summary>
		public static string GetCloudFile(string indent, MyFileInfo fi, out FS_Attribute fs_attrs_out, out string err) {
			string fileName = fi.FileName;
			CloudCmd cmd = new CloudCmd(eCloudCmd.FileGet_xml, "GetCloudFile");

			FS_Attribute attr = new FS_Attribute(fi);
			attr.edited_by = "";
			attr.fileID = fi.FileID;
			attr.loc = fi.FileLoc;
			attr.type = fi.FileType;
			attr.owner = fi.Owner;
			attr.myGroup = fi.myGroup;
			attr.pathName = fi.PathName;
			attr.isTempFile = fi.isMyDocsFile;

			// Keeps only the part after the last ':'. For example, "a:b:calc.tma" becomes
			// "calc.tma". A name with no colon is unchanged, because LastIndexOf gives -1 and
			// Remove(0, 0) removes nothing.
			attr.name = fileName.Remove(0, fileName.LastIndexOf(":") + 1);

			string xml = attr.MakeAttrs();
			cmd.content_xml = CloudML.file( "Inner-not-used", xml);
			var nanoStart = EqE_App.APP.getFreeRunClkCurrent();
			string msg = DoCloudCmd_inner(indent, myClient_User, cmd, out err);

			if (EqE_App.APP.isValid(msg)) {
				string content = Decode_CloudFile( indent, fi, msg, out fs_attrs_out, out err);
				if (EqE_App.APP.isValid(content) && fs_attrs_out != null) {
					fi.user_ids = fs_attrs_out.user_ids;
					return content;
				}
			}
			fs_attrs_out = null;
			err = "Invalid cloud file:";
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  returning null", indent));
			return null;
		}

		public static string Decode_CloudFile(string indent, MyFileInfo fi, string xml_from_cloud, out FS_Attribute fs_attrs_out, out string err) {
			string ret_val = "";
			err = "";
			fs_attrs_out = null;
			string msg = xml_from_cloud;

			if (!EqE_App.APP.isValid(msg)) {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}GetCloudFile Failed: No message", indent));
				EqE_App.APP.SendMsgBox_OK(indent, "GetCloudFile Failed:", fi.FileName, myDoNothing_OK);
				ret_val = "";
			} else {

				XmlElement root_element = CloudML.Get_XmlDocElement(indent, msg);
				if (root_element == null) {
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}must something here         msg: '{1}'", indent, msg));
					DebugStuff.MyDebug.DoAssert(false, DebugStuff.Global.sprintf("{0}must something here            msg: '{1}'", indent, msg));
					return "";
				}
				if (root_element.LocalName != "file") {
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}must have <file> element here            msg: '{1}'", indent, msg));
					DebugStuff.MyDebug.DoAssert(false, DebugStuff.Global.sprintf("{0}must have <file> element here            msg: '{1}'", indent, msg));
					return "";
				}

				string content = msg;
				if (EqE_App.APP.isValid(content)) {
					string errMsg_fileAttribs = "";
					// An exception while decoding attributes is logged and swallowed, leaving
					// fs_attrs_out null. GetCloudFile then treats the file as invalid even though
					// the XML is returned.
					try {
						fs_attrs_out = decodeFileAttributes(indent, content, out errMsg_fileAttribs);
					} catch (Exception ex) {
						DebugStuff.Global.DumpException_no_Assert(ex);
					}
				}
				return msg;
			}
			return ret_val;
		}




		/// <summary>
		/// The result is never null: it is empty when the command fails or the reply is empty, and
		/// otherwise filled by ParseGroupContacts from the reply XML. err comes straight from
		/// DoCloudCmd_inner.
		/// </summary>
		public static EqE_App.MyLinkedList<CloudML.MyGroupContact> Get_ShareFileUsers(string indent, out string err) {
			err = "";
			EqE_App.MyLinkedList<CloudML.MyGroupContact> contacts = new EqE_App.MyLinkedList<CloudML.MyGroupContact>("");

			CloudCmd cmd = new CloudCmd(eCloudCmd.Get_ShareFileUsers, "Get_ShareFileUsers");
			string msg = DoCloudCmd_inner(indent, myClient_User, cmd, out err);

			if (msg != null && msg != "") {
				CloudML.MyGroupContact.ParseGroupContacts(indent, msg, contacts);
				if (EqE_App.APP.isValid(contacts, 1)) {
					foreach (CloudML.MyGroupContact gc in contacts) {
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} Contact User: '{1}'        {2}", indent, gc._user_name, gc._nickname));
					}
				}
			}
			return contacts;
		}

		/// <summary>
		/// Same flow as Get_ShareFileUsers, except the caller picks the command through ecmd, so
		/// one method serves each contact-list query passed in.
		/// </summary>
		public static EqE_App.MyLinkedList<CloudML.MyGroupContact> Get_Users(string indent, eCloudCmd ecmd,  out string err) {
			err = "";
			EqE_App.MyLinkedList<CloudML.MyGroupContact> contacts = new EqE_App.MyLinkedList<CloudML.MyGroupContact>("");

			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Here: forUser: '{1}'     {2}",indent, EqE_App.MyCntx.Current_Login.UserName, ecmd.ToString()));

			CloudCmd cmd = new CloudCmd(ecmd, "Get_Users" );

			string msg = DoCloudCmd_inner(indent, myClient_User, cmd, out err);
			if (msg != null && msg != "") {
				CloudML.MyGroupContact.ParseGroupContacts(indent, msg, contacts);
				if (EqE_App.APP.isValid(contacts, 1)) {
					foreach (CloudML.MyGroupContact gc in contacts) {
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} Contact User: '{1}'        {2}", indent, gc._user_name, gc._nickname));
					}
				}
			}
			return contacts;
		}
		/// <summary>
		/// Get_Users with the command fixed to Get_AllContacts.
		/// </summary>
		public static EqE_App.MyLinkedList<CloudML.MyGroupContact> Get_AllContacts(string indent, out string err) {
			err = "";
			EqE_App.MyLinkedList<CloudML.MyGroupContact> contacts = new EqE_App.MyLinkedList<CloudML.MyGroupContact>("");

			CloudCmd cmd = new CloudCmd(eCloudCmd.Get_AllContacts, "Get_AllContacts" );

			string msg = DoCloudCmd_inner(indent, myClient_User, cmd, out err);
			if (msg != null && msg != "") {
				CloudML.MyGroupContact.ParseGroupContacts(indent, msg, contacts);
				if (EqE_App.APP.isValid(contacts, 1)) {
					foreach (CloudML.MyGroupContact gc in contacts) {
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} Contact User: '{1}'        {2}", indent, gc._user_name, gc._nickname));
					}
				}
			}
			return contacts;
		}

		/// <summary>
		/// An invalid group returns the empty list without contacting the server. Otherwise the
		/// group is identified by dirName and id, with the owner's name in content_xml. A null or
		/// empty reply, which includes a failed command, shows a Group ... is empty box.
		/// </summary>
		public static EqE_App.MyLinkedList<CloudML.MyGroupContact> GetUsersInGroup(string indent, CloudML.MyGroup group , out string err) {
			err = "";
			EqE_App.MyLinkedList<CloudML.MyGroupContact> contacts = new EqE_App.MyLinkedList<CloudML.MyGroupContact>("");

			CloudCmd cmd = new CloudCmd(eCloudCmd.Get_GroupUsers, "GetUsersInGroup" );
			if (EqE_App.APP.isValid(group)) {
				cmd.group = group.dirName;
				cmd.group_id = group.id;
				cmd.content_xml = CloudML.name( group.owner);

				string msg = DoCloudCmd_inner(indent, myClient_User, cmd, out err);
				if (msg != null && msg != "") {
					CloudML.MyGroupContact.ParseGroupContacts(indent, msg, contacts);
					if (EqE_App.APP.isValid(contacts, 1)) {
						foreach (CloudML.MyGroupContact gc in contacts) {
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} Contact User: '{1}'        {2}", indent, gc._user_name, gc._nickname));
						}
					}
				} else {
					EqE_App.APP.SendMsgBox_OK(indent, "Group: " + group + " is empty:", myDoNothing_OK);
				}
			}
			return contacts;
		}
	}
}
