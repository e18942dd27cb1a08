/*
 * Handles incoming push notifications from the cloud and sends the logged-in user's group and
 * share-contact commands. Each command method reads the current login name, checks the user
 * connection myClient_User with isConnected_User, fills a CloudCmd with name, group and CloudML
 * content, serializes it with MakeCommand and sends it through MyTcpClient.my_SendCmdGetReply,
 * returning true when the reply flag is set. Failed paths show a message box, and many of them
 * fall through to a common tail that logs, turns results.eErr into user text with
 * CloudCnct.getUserMsg and shows a second box. Do__PushNotify_App parses a notification element,
 * handles disconnect notices, checks the file XML and queues a reload through EqE_App.
 * ForceUserExists runs before member and contact commands so that the target account exists first.
 */
using System;
using System.Linq;
//
using System.Threading;
using Timer = System.Timers.Timer;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Xml;
using System.Reflection.Metadata;
//
using DebugStuff;
using static DebugStuff.Global;

//



namespace TMA_Cloud
{
public partial class xCloud
{
        //===============================
        //== Incoming push info
        //===============================
        private static async System.Threading.Tasks.Task<ErrReason> Do__PushNotify_App(string indent, System.Xml.XmlElement xE, CloudCmd attr, MyHttpMsg msg, MyClient current_client)
        {
            // eErr stays none on the disconnect-notice returns and after a normal enqueue. Only
            // the two validity checks and the catch block change it.
            ErrReason eErr = ErrReason.none;

            try
            {
                MyDebug.DPrint(sprintf("{0} We are being notified of a modification: {1}", indent, attr.ToString()), MyDebug.kNoTrim);

                //---------------
                // Get cloud info
                //---------------
                FS_Attribute my_file_attr = null;

                // my_xml stays empty unless a child named "file" is visited. The isValid check
                // below then decides whether the notification is processed.
                string my_xml = "";
                if ((xE.HasChildNodes)
                    && (0 < xE.ChildNodes.Count))
                {
                    // Attributes are read from the first child only, whichever node that is. A
                    // message with several children still yields one FS_Attribute.
                    my_file_attr = FS_Attribute.GetAttribs(indent, xE.FirstChild);

                    MyDebug.DPrint(sprintf("{0} get file   {1}  {2}  pathname: {3}  corrupted: {4} user_ids: {5}",
                                    indent,
                                    my_file_attr.name, my_file_attr.fileID, my_file_attr.pathName, my_file_attr.corrupted,
                                    my_file_attr.user_ids));

                    // Every child is visited. A "file" child stores the outer XML of
                    // ChildNodes[0], not of the node being visited, so the stored text is the
                    // file's own XML only when the file node comes first.
                    foreach (var node in xE)
                    {
                        var x = (System.Xml.XmlNode)node;
                        switch (x.LocalName)
                        {
                            case "file":
                                my_xml = xE.ChildNodes[0].OuterXml;
                                break;
                            case "misc":
                                // A "misc" child is matched by comparing the first child's inner
                                // text with the eDiscoReason names. On AnotherUser or ServerReboot
                                // the user sees a message box and the method returns with eErr
                                // still none, so nothing is queued. Any other text only leaves the
                                // switch, and the loop goes on.
                                if (xE.ChildNodes[0].InnerText == eDiscoReason.AnotherUser.ToString())
                                {
                                    EqE_App.APP.SendMsgBox_OK(indent, "Disconnect due to another", "login to this account.");
                                    return eErr;
                                }
                                else if (xE.ChildNodes[0].InnerText.Equals(eDiscoReason.ServerReboot.ToString()))
                                {
                                    EqE_App.APP.SendMsgBox_OK(indent, "Our apologies,", "Disconnected due to a", "Server reboot.");
                                    return eErr;
                                }
                                break;
                        }
                    } //for
                } //if

      
                //---------------
                // Check integrit
                //---------------
                if (!EqE_App.APP.isValid(my_xml))
                {
                    // If the stored file XML fails the app's validity check, the result is
                    // InvalidCmd with debug_this set, and nothing is queued.
                    eErr = ErrReason.create(ErrReason.enumErr.InvalidCmd, debug_this: true);
                    return eErr;
                }
                // my_file_attr is null when the element had no child nodes. This check turns an
                // empty notification into InvalidCmd when it gets past the XML check.
                if (my_file_attr == null)
                {
                    MyDebug.DPrint_Output(sprintf("{0} file_attr invalid here", indent));
                    eErr = ErrReason.create(ErrReason.enumErr.InvalidCmd, debug_this: true);
                    return eErr;
                }

                //---------------
                // Get work ready
                //---------------
                MyDebug.DPrint(sprintf("{0} for debugging only file_xml: {1}",
                            indent,
                            my_xml), MyDebug.kNoTrim);


                //---------------
                // Get info from Cloud that was modified
                //---------------
                var info = MyFileInfo.createInfoForFile(my_file_attr);

                //
                if (info != null)
                {
                    //send to App.CoreStuff to enqueue the & process

                    EqE_App.APP.addMyToDo_noDP(indent, EqE_App.APP.eToDo.eReload_FileInfo, my_xml, info);
                }

            } //try
            catch (Exception er)
            {
                // Any exception from parsing, logging or enqueueing lands here. The message and
                // the stack trace are logged as two separate lines.
                MyDebug.DPrint(sprintf("{0}{1} failed: {2} ",
                                indent, attr.cmd, er.Message));
                MyDebug.DPrint(sprintf("{0}{1} failed: {2} ",
                    indent, attr.cmd, er.StackTrace));

                // An error that was already recorded is kept. Otherwise ProgErr is set, so the
                // caller sees a failure for any exception.
                if (eErr.isNone) eErr = ErrReason.create(ErrReason.enumErr.ProgErr, debug_this: true);
                MyDebug.DPrint_whereFrom(sprintf("{0}{1} failed  eErr: {2} ",
                                indent, attr.cmd, eErr.ToString()));
            } //catch(Exception er)

            // Returns none when the reload was queued, and also when createInfoForFile returned
            // null and nothing was queued.
            return eErr;
        } //Do__PushNotify_App()

    /// <summary>
    /// Makes sure an account exists for the name. If DoesUserExist finds it, the method returns
    /// true with exists set to true. Otherwise it returns whether CreateUser succeeded, with exists
    /// left false. err_msg is cleared first and is filled only by CreateUser, so callers that pass
    /// their reply_eErr here get the creation error text back through it.
    /// </summary>
    public static bool ForceUserExists(string indent,
        string _user_name, ref string err_msg, out bool exists)
    {
        err_msg = ""; exists = false;
        bool b = false;
        if (DoesUserExist(indent, _user_name))
        {
            exists = true;
            return true;
        }

        if (CreateUser(indent, _user_name, out err_msg))
        {
            b = true;
        }
        return b;
    } //ForceUserExists

    /// <summary>
    /// Sends Add_Group with the login name and the new group name. exists is only ever set to
    /// false. A negative reply shows "Unable to add Group" with the server's error and returns
    /// false straight away. Only the not-connected path reaches the common tail at the end.
    /// </summary>
    public static bool Add_GroupName(string indent, string new_group_name, 
                out string reply_eErr, out bool exists)
    {
        exists = false; reply_eErr = ""; 
        CmdReply results = new CmdReply(false,"");

        // Every command in this class is sent on behalf of this login name, read before the
        // connection check.
        string my_user_name = EqE_App.MyCntx.Current_Login.UserName;

        MyDebug.DPrint(sprintf("{0}  user:group {1}   {2}", indent, my_user_name, new_group_name));

        // When the user connection is down, nothing is sent and reply_eErr becomes "Not
        // connected". results keeps the unsent default CmdReply, so the tail's getUserMsg falls
        // back to its default text.
        if (isConnected_User(myClient_User))
        {
            MyDebug.DPrint(sprintf("{0}Connected",indent));
            CloudCmd cm = new CloudCmd(eCloudCmd.Add_Group,"Add_GroupName"); 
            //add user
            cm.name = my_user_name;
            //Cloudml pairs
            cm.group = new_group_name;

    
            var msg = cm.MakeCommand();

            // results.reply is the success flag. results.eErr carries the server's error text,
            // which is shown in the message boxes.
            results = MyTcpClient.my_SendCmdGetReply(indent, myClient_User, msg, cm.cmd);
            if (results.reply)
            {
                MyDebug.DPrint(sprintf("{0}  Add_UserToGroup Success for Group: {1}", indent, new_group_name));
                return true;
            }
            else
            {
                EqE_App.APP.SendMsgBox_OK(indent, "Unable to add Group: ", new_group_name, results.eErr, EqE_App.MyForms.MyFormType.myDoNothing_OK);
                return false;
            }
        }
        else
        {
            reply_eErr = "Not connected";       
        }
        MyDebug.DPrint(sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!",
            indent));

        // This tail is reached after a lost connection. It tells the user to check the internet
        // connection unless getUserMsg maps eErr to other text.
        var mssg = CloudCnct.getUserMsg(results.eErr, "Please check internet connection.1");
        EqE_App.APP.SendMsgBox_OK(indent, "Unable to Register", mssg, EqE_App.MyForms.MyFormType.myDoNothing_OK);

        return false;
    }

/// <summary>
/// Same request shape and return pattern as Add_GroupName, but it sends Delete_Group for the named
/// group owned by the login user. A negative reply shows a box with the server's error and returns
/// false without reaching the tail.
/// </summary>
public static bool Del_GroupName(string indent, string new_group_name, 
                out string reply_eErr, out bool exists)
{
        exists = false; reply_eErr = ""; 
        CmdReply results = new CmdReply(false,"");

        string my_user_name = EqE_App.MyCntx.Current_Login.UserName;

        MyDebug.DPrint(sprintf("{0}  user:group {1}   {2}", indent, my_user_name, new_group_name));

        if (isConnected_User(myClient_User))
            {
                MyDebug.DPrint(sprintf("{0}Connected",indent));
                // The command carries only the login name and the group name. No group id is sent,
                // unlike the group-member commands below.
                CloudCmd cm = new CloudCmd(eCloudCmd.Delete_Group, "Del_GroupName"); 
                //add user
                cm.name = my_user_name;
                //Cloudml pairs
                cm.group = new_group_name;

        
                var msg = cm.MakeCommand();

                results = MyTcpClient.my_SendCmdGetReply(indent, myClient_User, msg, cm.cmd);
                if (results.reply)
                {
                    MyDebug.DPrint(sprintf("{0}  Add_UserToGroup Success for Group: {1}", indent, new_group_name));
                    return true;
                }
                else
                {
                    EqE_App.APP.SendMsgBox_OK(indent, "Unable to add Group: ", new_group_name, results.eErr, EqE_App.MyForms.MyFormType.myDoNothing_OK);
                    return false;
                }
            }
            else
            {
                reply_eErr = "Not connected";       
            }
            MyDebug.DPrint(sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!",
                indent));

        var mssg = CloudCnct.getUserMsg(results.eErr, "Please check internet connection.1");
        EqE_App.APP.SendMsgBox_OK(indent, "Unable to Register", mssg, EqE_App.MyForms.MyFormType.myDoNothing_OK);

        return false;
} //Del_GroupName()

    /// <summary>
    /// Adds a contact to a group that is named by both its dirName and its id. The contact's
    /// account is created first if needed, and exists reports whether it was already there. A
    /// negative reply, or a failed creation, shows its own box and returns false. Only a lost
    /// connection reaches the tail.
    /// </summary>
    public static bool Add_FilesUserToGroup(string indent, CloudML.MyGroup group, 
                CloudML.MyGroupContact group_contact, 
                out string reply_eErr, out bool exists)
    {
        exists = false; reply_eErr = ""; 
        CmdReply results = new CmdReply(false,"");

        string my_user_name = EqE_App.MyCntx.Current_Login.UserName;

        MyDebug.DPrint(sprintf("{0}  user:group {1}:{2}  <<== {3}", indent, my_user_name,
                group.dirName, group_contact._user_name));

        if (isConnected_User(myClient_User))
        {
            MyDebug.DPrint(sprintf("{0}Connected",indent));
            // If the account cannot be created, no command is sent and the user is told the group
            // registration failed.
            if (ForceUserExists(indent, group_contact._user_name, 
                    ref reply_eErr, out exists))
            {

                CloudCmd cm = new CloudCmd(eCloudCmd.Add_UserToGroup, "Add_FilesUserToGroup"); 
                cm.group = group.dirName;
                cm.group_id = group.id;

                // cm.name is the login user (the group owner), while the member to add goes in
                // content_xml.
                cm.name = my_user_name;

                //Cloudml pairs
                cm.content_xml = CloudML.name(group_contact._user_name); //user name to add
                // The content is the member's name followed by the can-edit flag, so the flag is
                // tied to that one name.
                cm.content_xml += CloudML.bool_(group_contact._can_edit);

                var msg = cm.MakeCommand();

                results = MyTcpClient.my_SendCmdGetReply(indent, myClient_User, msg, cm.cmd);
                if (results.reply)
                {
                    MyDebug.DPrint(sprintf("{0}  Add_UserToGroup Success for {1} Group User: {2}", indent, 
                        group.dirName, group_contact._user_name));
                    return true;
                }
                else
                {
                    EqE_App.APP.SendMsgBox_OK(indent, "Unable to Register User", group_contact._user_name, results.eErr,  EqE_App.MyForms.MyFormType.myDoNothing_OK);
                    return false;
                }
            }
            else
            {
                EqE_App.APP.SendMsgBox_OK(indent, "Unable to Create User", group_contact._user_name, "Register to Group failed", EqE_App.MyForms.MyFormType.myDoNothing_OK);
                return false;
            }
        }
        else
        {
            reply_eErr = "Not connected";
        }

        MyDebug.DPrint(sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!",
            indent));

        var msssg = CloudCnct.getUserMsg(results.eErr, "Please check internet connection.1");
        EqE_App.APP.SendMsgBox_OK(indent, "Unable to Register", msssg, EqE_App.MyForms.MyFormType.myDoNothing_OK);

        return false;
    }

    /// <summary>
    /// The owner name must pass isValid and the new user must pass isValidUserName before the
    /// account is created and the command sent. A negative server reply only logs, then falls
    /// through to the common tail, so the user sees the generic "Unable to Register" box with the
    /// mapped error.
    /// </summary>
    public static bool Add_ShareContact(string indent, string new_user, string group_name, 
                out string reply_eErr, out bool exists)
    {
        reply_eErr = "";
        CmdReply results = new CmdReply(false,"");

        string owner = EqE_App.MyCntx.Current_Login.UserName;
        exists = false;

        MyDebug.DPrint(sprintf("{0}  user  {1}  <<== {2}", indent, owner, new_user));

        if (isConnected_User(myClient_User))
        {
            MyDebug.DPrint(sprintf("{0}connected",indent));

            if (EqE_App.APP.isValid(owner)
                && EqE_App.APP.isValidUserName(new_user))
            {
                if (ForceUserExists(indent, new_user, 
                        ref reply_eErr, out exists))
                {
                    CloudCmd cm = new CloudCmd(eCloudCmd.Add_ShareContact, "Add_ShareContact"); 
                    //add user
                    cm.name = owner;
                    //list of user contacts
                    cm.content_xml = CloudML.name(new_user);
                    // The group name goes in a misc element after the contact's name.
                    cm.content_xml += CloudML.misc(group_name);
                    // New share contacts are always sent with the flag set to true.
                    // Mod_ShareContact changes it later.
                    cm.content_xml += CloudML.bool_(true);

                    var msg = cm.MakeCommand();

                    results = MyTcpClient.my_SendCmdGetReply(indent, myClient_User, msg, cm.cmd);
                    if (results.reply)
                    {
                        MyDebug.DPrint(sprintf("{0}  Add_ShareContact Success for {1} ShareFile: {2}", indent, owner, new_user));
                        return true;
                    }
                    else
                    {
                        MyDebug.DPrint(sprintf("{0}  failed, reply_eErr: {1}",
                            indent, reply_eErr));
                    }
                
                }
                else
                {
                    // ForceUserExists returned false here, which means the account was missing and
                    // could not be created.
                    EqE_App.APP.SendMsgBox_OK(indent, "user doesn't exist", new_user, EqE_App.MyForms.MyFormType.myDoNothing_OK);
                }
            }
            else
            {
                EqE_App.APP.SendMsgBox_OK(indent, "Invalid user name", new_user, EqE_App.MyForms.MyFormType.myDoNothing_OK);
            }
        }
        else
        {
            reply_eErr = "Not connected";
        }

        MyDebug.DPrint(sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!",
            indent));

        var mssg = CloudCnct.getUserMsg(results.eErr, "Please check internet connection.1");
        EqE_App.APP.SendMsgBox_OK(indent, "Unable to Register", mssg, EqE_App.MyForms.MyFormType.myDoNothing_OK);

        return false;
    }

    /// <summary>
    /// Removes one share contact of the login user for a group. The checks and the ForceUserExists
    /// step match Add_ShareContact, so an unknown name is created before the delete is sent. Unlike
    /// the add, the content has no flag element: only the name and the group in misc.
    /// </summary>
    public static bool Del_ShareContact(string indent, string user_to_delete, 
        string group_name, out string reply_eErr)
    {
        reply_eErr = ""; 
        CmdReply results = new CmdReply(false, "");

        string owner = EqE_App.MyCntx.Current_Login.UserName;

        MyDebug.DPrint(sprintf("{0}  user  {1}  <<== {2}", indent, owner, user_to_delete));

        if (isConnected_User(myClient_User))
        {
            MyDebug.DPrint(sprintf("{0}connected", indent));

            if (EqE_App.APP.isValid(owner) 
                && EqE_App.APP.isValidUserName(user_to_delete))
            {
                if (ForceUserExists(indent, user_to_delete, 
                        ref reply_eErr, out bool exists))
                {
                    CloudCmd cm = new CloudCmd(eCloudCmd.Del_ShareContact,"Del_ShareContact"); 
                    //add user
                    cm.name = owner;

                    // The name element is built here through EqE_App.ML rather than CloudML.
                    cm.content_xml = EqE_App.ML.name(user_to_delete);
                    cm.content_xml += CloudML.misc(group_name);

                    var msg = cm.MakeCommand();

                    results = MyTcpClient.my_SendCmdGetReply(indent, myClient_User, msg, cm.cmd);
                    if (results.reply)
                    {
                        MyDebug.DPrint(sprintf("{0}  Del_ShareContact Success for {1} ShareFile: {2}", indent, owner, user_to_delete));
                        return true;
                    }
                    else
                    {
                        // A negative reply is only logged here. The user-facing message comes from
                        // the common tail below.
                        MyDebug.DPrint(sprintf("{0}  failed, reply_eErr: {1}", indent, reply_eErr));
                    }
                }
                else
                {
                    EqE_App.APP.SendMsgBox_OK(indent, "user doesn't exist", user_to_delete, EqE_App.MyForms.MyFormType.myDoNothing_OK);
                }
            }
            else
            {
                EqE_App.APP.SendMsgBox_OK(indent, "Invalid user name", user_to_delete, EqE_App.MyForms.MyFormType.myDoNothing_OK);
            }
        }
        else
        {
            reply_eErr = "Not connected";
        }

        MyDebug.DPrint(sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!",
            indent));

        var mssg = CloudCnct.getUserMsg(results.eErr, "Please check internet connection.1");
        EqE_App.APP.SendMsgBox_OK(indent, "Unable to Register", mssg, EqE_App.MyForms.MyFormType.myDoNothing_OK);

        return false;
    }

    /// <summary>
    /// Sends Del_ShareContactAll with only the owner name and no content, so the server gets no
    /// list of contacts in this command. Any failure ends in the common tail.
    /// </summary>
    public static bool Del_ShareContactAll(string indent, out string reply_eErr)
    {
        reply_eErr = ""; 
        CmdReply results = new CmdReply(false, "");

        string owner = EqE_App.MyCntx.Current_Login.UserName;

        MyDebug.DPrint(sprintf("{0}  ", indent));

        if (isConnected_User(myClient_User))
        {
            CloudCmd cm = new CloudCmd(eCloudCmd.Del_ShareContactAll, "Del_ShareContactAll"); 
            //add user
            cm.name = owner;

            var msg = cm.MakeCommand();

            results = MyTcpClient.my_SendCmdGetReply(indent, myClient_User, msg, cm.cmd);
            if (results.reply)
            {
                MyDebug.DPrint(sprintf("{0}  Del_ShareContactAll Success for {1} ShareFile", indent, owner));
                return true;
            }
            else
            {
                MyDebug.DPrint(sprintf("{0}  failed, reply_eErr: {1}",
                    indent, reply_eErr));
            }
        }
        else
        {
            reply_eErr = "Not connected";
        }

        MyDebug.DPrint(sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!",
            indent));

        var mssg = CloudCnct.getUserMsg(results.eErr, "Please check internet connection.1");
        EqE_App.APP.SendMsgBox_OK(indent, "Unable to Register", mssg,  EqE_App.MyForms.MyFormType.myDoNothing_OK);

        return false;
    } //Del_ShareContactAll(()

    /// <summary>
    /// Sends Sync_Contacts with only the owner name. As in Del_ShareContactAll, the result is just
    /// the reply flag, and no contact data is read back here.
    /// </summary>
    public static bool Sync_Contacts(string indent, out string reply_eErr)
    {
        reply_eErr = ""; 
        CmdReply results = new CmdReply(false, "");

        string owner = EqE_App.MyCntx.Current_Login.UserName;

        MyDebug.DPrint(sprintf("{0}  ", indent));

        if (isConnected_User(myClient_User))
        {
            CloudCmd cm = new CloudCmd(eCloudCmd.Sync_Contacts,"Sync_Contacts"); 
            //add user
            cm.name = owner;

            var msg = cm.MakeCommand();

            // The return value only reports whether the reply flag was set. Nothing from results
            // other than eErr is used.
            results = MyTcpClient.my_SendCmdGetReply(indent,
                        myClient_User, msg, cm.cmd);
            if (results.reply)
            {
                MyDebug.DPrint(sprintf("{0}  Del_ShareContactAll Success for {1} ShareFile", indent, owner));
                return true;
            }
            else
            {
                MyDebug.DPrint(sprintf("{0}  failed, reply_eErr: {1}",
                    indent, reply_eErr));
            }
        }
        else
        {
            reply_eErr = "Not connected";
        }

        MyDebug.DPrint(sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!",
            indent));

        var mssg = CloudCnct.getUserMsg(results.eErr, "Please check internet connection.1");
        EqE_App.APP.SendMsgBox_OK(indent, "Unable to Register", mssg, EqE_App.MyForms.MyFormType.myDoNothing_OK);

        return false;
    } //Sync_Contacts(.)

    /// <summary>
    /// Unlike the other contact commands, the owner comes from the caller rather than the login,
    /// and cm.name is set to the contact, not the owner. The content is owner, then name, then the
    /// enabled flag. Owner and user are checked one after the other, each with its own message box,
    /// and no account is created.
    /// </summary>
    public static bool Mod_ShareContact(string indent, string owner, string user, 
        bool enabled, out string reply_eErr)
    {
        reply_eErr = ""; 
        CmdReply results = new CmdReply(false, "");

        MyDebug.DPrint(sprintf("{0}  user  {1}  <<== {2}", indent, owner, user));

        if (isConnected_User(myClient_User))
        {
            MyDebug.DPrint(sprintf("{0}connected",indent));

            if (EqE_App.APP.isValid(owner))
            {
                if (EqE_App.APP.isValidUserName(user))
                {
                    {
                        // The extra brace block only scopes the command variables. Control flow is
                        // the same as without it.
                        CloudCmd cm = new CloudCmd(eCloudCmd.Mod_ShareContact,"Mod_ShareContact"); 
                        //add user
                        cm.name = user;

                        cm.content_xml = CloudML.owner(owner);
                        cm.content_xml += CloudML.name(user);
                        cm.content_xml += CloudML.bool_(enabled);

                        var msg = cm.MakeCommand();

                        results = MyTcpClient.my_SendCmdGetReply(indent, myClient_User, msg, cm.cmd);
                        if (results.reply)
                        {
                            MyDebug.DPrint(sprintf("{0}  Add_ShareContact Success for {1} ShareFile: {2}", indent, owner, user));
                            return true;
                        }
                        else
                        {
                            MyDebug.DPrint(sprintf("{0}  failed, reply_eErr: {1}",
                                indent, reply_eErr));
                        }
                    }
                }
                else
                {
                    EqE_App.APP.SendMsgBox_OK(indent, "Invalid user name", user, EqE_App.MyForms.MyFormType.myDoNothing_OK);
                }
            }
            else
            {
                EqE_App.APP.SendMsgBox_OK(indent, "Invalid owner name", owner, EqE_App.MyForms.MyFormType.myDoNothing_OK);
            }
        }
        else
        {
            reply_eErr = "Not connected";
        }

        MyDebug.DPrint(sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!",
            indent));

        var mssg = CloudCnct.getUserMsg(results.eErr, "Please check internet connection.1");
        EqE_App.APP.SendMsgBox_OK(indent, "Unable to Register", mssg, EqE_App.MyForms.MyFormType.myDoNothing_OK);

        return false;
    }

    /// <summary>
    /// Asks the server to remove every member of the group, named by both dirName and id. No member
    /// list is sent. On success nothing is logged. A negative reply logs and falls through to the
    /// tail, which shows "Unable to Delete users" with the mapped error.
    /// </summary>
    public static bool Delete_AllGroupUsers(string indent, 
        CloudML.MyGroup group, out string reply_eErr)
    {
        reply_eErr = ""; 
        CmdReply results = new CmdReply(false, "");

        string my_user_name = EqE_App.MyCntx.Current_Login.UserName;


        if (isConnected_User(myClient_User))
        {
            MyDebug.DPrint(sprintf("{0}Connected", indent));

            CloudCmd cm = new CloudCmd(eCloudCmd.Delete_GroupUsers, "Delete_AllGroupUsers");

            cm.group = group.dirName;
            cm.group_id = group.id;
            cm.name = my_user_name;

            var msg = cm.MakeCommand();

            // The same reply handling is used as for the other commands: reply decides the return
            // value and eErr feeds the tail's message.
            results = MyTcpClient.my_SendCmdGetReply(indent, myClient_User, msg, cm.cmd);
            if (results.reply)
            {
                return true;
            }
            else
            {
                MyDebug.DPrint(sprintf("{0}  failed, reply_eErr: {1}",
                    indent, reply_eErr));
            }
        }
        else
        {
            reply_eErr = "Not connected";
        }

        MyDebug.DPrint(sprintf("{0}  failed  !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!",
            indent));

        var mssg = CloudCnct.getUserMsg(results.eErr, "Please check internet connection.1");
        EqE_App.APP.SendMsgBox_OK(indent, "Unable to Delete users", mssg, EqE_App.MyForms.MyFormType.myDoNothing_OK);

        return false;
    }
}
}
