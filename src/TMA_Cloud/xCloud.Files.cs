/*
 * Client-side helpers that turn group, file, directory, sharing and voice operations into cloud
 * commands and read the replies. Many methods follow one pattern. They copy fields from a
 * MyFileInfo into an FS_Attribute and wrap its attributes in a CloudML file element as the
 * CloudCmd's content. They then send it under xCloud.myClient_User and treat a reply whose reply
 * flag is set as success, often also needing a valid msg. The group lookups call DoCloudCmd_inner
 * and parse the raw XML, while file uploads skip DoCloudCmd and call MyTcpClient directly.
 * SetShareFile may call CreateCloudFileOrDir and PutCloudFile first, and WriteCloudSystemFile
 * combines GetCloudSystemFileList with PutCloudFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DebugStuff;
using EqE_App;
using System.IO;
using System.Xml;
using static DebugStuff.Global;
using static EqE_App.MyForms;


namespace TMA_Cloud
{
    public partial class xCloud
    {
        #region Groups
        /// <summary>
        /// Fetches the group list with a Get_Groups command and parses it into MyGroup entries.
        /// forUser is only checked with APP.isValid; the command itself goes out under
        /// xCloud.myClient_User. The list starts empty and stays empty for an invalid user or an
        /// empty reply. err comes from DoCloudCmd_inner when a request is made, or reads "Invalid
        /// User: " plus the name otherwise.
        /// </summary>
        public static MyLinkedList<CloudML.MyGroup> Get_MyGroups_List(string indent, string forUser, out string err)
        {
            MyLinkedList<CloudML.MyGroup> groupId_list = new MyLinkedList<CloudML.MyGroup>("");

            CloudCmd my_DataCmd = new CloudCmd(eCloudCmd.Get_Groups, "Get_MyGroups_List", MyDebug.Line());
            if (APP.isValid(forUser))
            {
                string xml_pkt = DoCloudCmd_inner(indent, xCloud.myClient_User, my_DataCmd, out err);
                // A null or empty packet is only logged as an empty list; err keeps whatever
                // DoCloudCmd_inner set.
                if (xml_pkt != null && xml_pkt!="")
                {
                    // Replaces the initial empty list, so the caller gets exactly what
                    // parseGroupId_List returns.
                    groupId_list = CloudML.parseGroupId_List(indent, xml_pkt);
                    // Guards the debug loop, since the parsed result is not assumed to be usable.
                    if(APP.isValid(groupId_list))
                    {
                        foreach (CloudML.MyGroup grp in groupId_list)
                        {
                            MyDebug.DPrint(sprintf("{0} Group: '{1}'        {2}", indent, grp.owner, grp.__dirName));
                        }
                    }
                }
                else
                {
                    MyDebug.DPrint(sprintf("{0} empty list", indent));
                }
            }
            else
            {
                err = "Invalid User: " + forUser;
            }

            return groupId_list;
        }

        /// <summary>
        /// Same flow as Get_MyGroups_List but sends Get_GroupsImIn and logs nothing per group; the
        /// parsed result is returned without an isValid check.
        /// </summary>
        public static MyLinkedList<CloudML.MyGroup> Get_GroupsImIn_List(string indent, string forUser, out string err)
        {
            MyLinkedList<CloudML.MyGroup> groupId_list = new MyLinkedList<CloudML.MyGroup>("");

            CloudCmd my_DataCmd = new CloudCmd(eCloudCmd.Get_GroupsImIn, "Get_GroupsImIn_List", MyDebug.Line());
            if (APP.isValid(forUser))
            {
                string xml_pkt = DoCloudCmd_inner(indent, xCloud.myClient_User, my_DataCmd, out err);
                if (xml_pkt != null && xml_pkt != "")
                {
                    groupId_list = CloudML.parseGroupId_List(indent, xml_pkt);
                }
                else
                {
                    MyDebug.DPrint(sprintf("{0} empty list", indent));
                }
            }
            else
            {
                err = "Invalid User: " + forUser;
            }

            return groupId_list;
        }
        #endregion

        #region CREATE
        /// <summary>
        /// Wraps the string-error overload for callers that want MyErrorMsgs: msgs stays null on
        /// success and holds the error text on failure. The assert rejects MyDocs files before
        /// anything is sent.
        /// </summary>
        public static bool CreateCloudFileOrDir(string indent, MyFileInfo fi, out MyErrorMsgs msgs)
        {
            msgs = null;
            MyDebug.DoAssert(fi.isMyDocsFile == false, "Never put MyDoc files to cloud");
            bool success;
            string err_msg;

            success = CreateCloudFileOrDir(indent, fi, out err_msg);

            if (!success)
            {
                msgs = new MyErrorMsgs(err_msg);
            }

            return success;
        }

        /// <summary>
        /// Creates a cloud record for fi as a directory (DirNew) or a file (FileNew), carrying
        /// owner, location, type, parent directory and group. The file element's content is empty,
        /// so only metadata goes out; SetShareFile follows this call with PutCloudFile to send the
        /// contents. Returns true on a positive reply, or on a successful undelete when the server
        /// reports that the file already exists.
        /// </summary>
        public static bool CreateCloudFileOrDir(string indent, MyFileInfo fi, out string err_msg)
        {
            bool success = false;
            err_msg = "";

            MyDebug.DPrint_whereFrom(sprintf("{0}Here:    fi: {1}", indent, fi.ToString()));

            MyArrayList<string> ar = new MyArrayList<string>();

            string fname = fi.FileName;
            FS_Attribute fs_attrs = new FS_Attribute(fi);
            // The owner must already be set by the caller; it is copied into the attributes below.
            MyDebug.DoAssert(fi.Owner != "", "must have a valid owner here");

            fs_attrs.owner = fi.Owner;
            fs_attrs.loc = fi.FileLoc;
            fs_attrs.type = fi.FileType;
            fs_attrs.dirID = fi.parent_DirID;
            fs_attrs.myGroup = fi.myGroup;
            fs_attrs.name = fname;

            CloudCmd my_DataCmd;
            if (fi.isDirectory)
            {
                my_DataCmd = new CloudCmd(eCloudCmd.DirNew, "CreateCloudFileOrDir", MyDebug.Line());
            }
            else
            {
                my_DataCmd = new CloudCmd(eCloudCmd.FileNew, "CreateCloudFileOrDir", MyDebug.Line());
            }

            // When the item belongs to a group, the group name and id travel on the command
            // itself, besides the myGroup attribute.
            if (fi.myGroup != null)
            {
                my_DataCmd.group = fi.myGroup.dirName;
                my_DataCmd.group_id = fi.myGroup.id;
            }

            my_DataCmd.content_xml = CloudML.file("", fs_attrs.MakeAttrs());

            // Parses the built command as XML before sending; a null document means the command
            // text is malformed, so nothing is sent and false is returned.
            var doc = CloudML.Get_XmlDocElement(indent, my_DataCmd.MakeCommand());
            if (doc == null)
            {
                err_msg = "Bad Xml programming error.";
                return false;
            }

            long len;
            // Start timestamp for the elapsed time that MyClk.SinceLast prints once the reply
            // arrives.
            len = APP.getFreeRunClkCurrent();

            CmdReply reply = DoCloudCmd(indent, xCloud.myClient_User, my_DataCmd);

            if (reply.reply && APP.isValid(reply.msg))
            {
                MyDebug.DPrint(sprintf("{0} {1} msg:   '{2}'", indent, MyClk.SinceLast(ref len), reply.msg));

                // file already exists: undelete
                if (fi.isDirectory == false && reply.msg.Contains("my_cmd=\"Resp_Fail\""))
                {
                    // For a file, a positive reply that contains my_cmd="Resp_Fail" is taken to
                    // mean the record already exists, so it is undeleted and that outcome becomes
                    // the result. Directories skip this check and count as created.
                    success = Undelete_Cloud(indent, fi, out string err);
                    MyDebug.DPrint(sprintf("{0} returns: {1}", indent, success));
                    if (!success)
                    {
                        err_msg = err;
                    }
                }
                else
                {
                    success = true;
                }
            }
            else
            {
                // On failure the server's message plus the file name is preferred. The generic
                // text is used only while still connected, so when disconnected err_msg stays
                // empty and the caller sees false with no text.
                if (APP.isValid(reply.msg))
                {
                    err_msg = " " + reply.msg + "  " + fname;
                }
                else
                {
                    if (isConnected_User(null))
                    {
                        err_msg = " CreateCloudFile Failed: " + fname;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Sends a Rename command that carries fi's FileID together with fi.FileName; the file name
        /// is also passed as the file element's content. A failure shows a message box and returns
        /// false with a short err_msg.
        /// </summary>
        public static bool RenameCloudFile(string indent, MyFileInfo fi, out string err_msg)
        {
            MyDebug.DoAssert(fi.isMyDocsFile == false, "Never put MyDoc files to cloud");

            err_msg = "";
            bool success = false;
            // When APP.notConnected reports no connection, returns false before building anything,
            // with err_msg empty.
            if (APP.notConnected(indent, "Must be connected to use this feature")) { return success; }

            MyDebug.DPrint(sprintf("{0}Here:    fi: {1}", indent, fi.ToString()));

            string fname = fi.FileName;
            FS_Attribute fs_attrs = new FS_Attribute(fi);
            fs_attrs.owner = fi.Owner;
            fs_attrs.loc = fi.FileLoc;
            fs_attrs.type = fi.FileType;

            fs_attrs.fileID = fi.FileID;
            fs_attrs.name = fi.FileName;

            CloudCmd my_DataCmd = new CloudCmd(eCloudCmd.Rename, "RenameCloudFile", MyDebug.Line());

            my_DataCmd.content_xml = CloudML.file(fname, fs_attrs.MakeAttrs());
            long len;
            len = APP.getFreeRunClkCurrent();

            CmdReply reply = DoCloudCmd(indent, xCloud.myClient_User, my_DataCmd);

            if (reply.reply && APP.isValid(reply.msg))
            {
                MyDebug.DPrint(sprintf("{0} {1} msg:   '{2}'", indent, MyClk.SinceLast(ref len), reply.msg));
                success = true;
            }
            else
            {
                APP.SendMsgBox_OK(indent, "RenameCloudFile Failed:", fname, MyClk.SinceLast(ref len), (Func<string, bool>)MyFormType.myDoNothing_OK);
                err_msg = "RenameCloudFile Failed:";
            }

            return success;
        }
        /// <summary>
        /// Requests edit permission on a shared file, naming the current login as the user.
        /// </summary>
        static public bool PermReq_ofShareFile(string indent, MyFileInfo fi, out string xml)
        {
            return PermReq_ofShareFile(indent, fi, out xml, MyCntx.Current_Login.UserName);
        }
        /// <summary>
        /// Same request, but names the file's owner as the user sent in misc.
        /// </summary>
        static public bool PermReqOff_ofShareFile(string indent, MyFileInfo fi, out string xml)
        {
            return PermReq_ofShareFile(indent, fi, out xml, fi.Owner);
        }
        /// <summary>
        /// Sends an EditRequest with user in misc, then reads the file element from the reply into
        /// xml (its inner XML). Returns false when the reply fails or when the decoded edited_by
        /// differs from the current login name; otherwise sets fi.EditedBy to user. A positive
        /// reply with no file element still returns true, with xml left empty.
        /// </summary>
        static bool PermReq_ofShareFile(string indent, MyFileInfo fi, out string xml, string user)
        {
            xml = "";
            bool success = false;

            if (APP.notConnected(indent, "PermRequest Failed:", fi.FileName)) { return success; }

            MyDebug.DPrint(sprintf("{0}Here:    fi: {1}", indent, fi.ToString()));

            string fname = fi.FileName;

            FS_Attribute fs_attrs = new FS_Attribute(fi);
            fs_attrs.owner = fi.Owner;
            fs_attrs.loc = fi.FileLoc;
            fs_attrs.type = fi.FileType;

            fs_attrs.fileID = fi.FileID;
            fs_attrs.name = fi.FileName;
            fs_attrs.pathName = fi.PathName;
            // isTempFile marks MyDocs files, which this request accepts, unlike create and rename,
            // which assert against them.
            fs_attrs.isTempFile = fi.isMyDocsFile;


            CloudCmd my_DataCmd = new CloudCmd(eCloudCmd.EditRequest, "PermReq_ofShareFile", MyDebug.Line());

            my_DataCmd.content_xml = CloudML.file(fname, fs_attrs.MakeAttrs());
            my_DataCmd.misc = user;
            long len;
            len = APP.getFreeRunClkCurrent();

            CmdReply reply = DoCloudCmd(indent, xCloud.myClient_User, my_DataCmd);

            if (reply.reply && APP.isValid(reply.msg))
            {
                string msg = reply.msg;
                MyDebug.DPrint(sprintf("{0} {1} msg:   '{2}'", indent, MyClk.SinceLast(ref len), msg));
                success = true;
                var doc = CloudML.Get_XmlDocElement(indent, msg);

                if (doc == null)
                {
                    string toss = DebugStuff.MyDebug.DPrint(sprintf("{0}must something here         msg: '{1}'", indent, msg));
                    MyDebug.DoAssert(false, toss);
                    return success;
                }
                var xMl = doc;

                if (xMl.HasChildNodes)
                {
                    // Only child elements named file are used; a later file element overwrites xml
                    // from an earlier one.
                    foreach (XmlNode node in xMl)
                    {
                        if (node.LocalName.Equals("file"))
                        {
                            xml = node.InnerXml;
                            success = true;
                            FS_Attribute loc;
                            // Decodes the attributes from the whole element (OuterXml), so
                            // edited_by is available for the permission check.
                            loc = decodeFileAttributes(
                                indent,
                                node.OuterXml,
                                out string xml_contents
                                );
                            MyDebug.DoAssert(loc != null, "Must have FS attributes here");

                            // didn't get permission: Bail
                            if (!MyCntx.Current_Login.UserName.Equals(loc.edited_by)) 
                            {
                                MyDebug.DPrint_eyeCatcher(sprintf("{0} Didn't get permission: {1} has it", indent, loc.edited_by));

                                return false;
                            }
                            // Reached only when the server lists the current login as editor;
                            // fi.EditedBy then takes the user passed in, which for
                            // PermReqOff_ofShareFile is the owner.
                            fi.EditedBy = user;
                        }
                    }
                }
            }
            else
            {
                // A failed or empty reply shows a message box and returns false.
                APP.SendMsgBox_OK(indent, "Edit Request Failed:", fi.FileName, (Func<string, bool>)MyFormType.myDoNothing_OK);
            }

            return success;
        }

        /// <summary>
        /// Sends fi's share state to the server, with the isShared bool appended after the file
        /// element. A MyDocs file with no FileID first gets a new Guid and is registered with
        /// CreateCloudFileOrDir. Its contents are then uploaded with PutCloudFile when file_xml is
        /// valid, so the share command refers to an existing record. Success needs a positive reply
        /// that also parses as XML.
        /// </summary>
        public static bool SetShareFile(string indent, MyFileInfo fi, string file_xml)
        {
            bool success = false;

            if (APP.notConnected(indent, "SetShareFile Failed:", fi.FileName)) 
            {
                return success; 
            }

            MyDebug.DPrint_Output(sprintf("{0}Here: {1}   fi: {2}", indent, fi.isShared, fi.ToString()));

            if (fi.isMyDocsFile && fi.FileID == Guid.Empty)
            {
                MyDebug.DPrint(sprintf("{0}Need to add a temporary file to DB so set a new FileID ", indent));
                // The new id is written into fi itself, so the caller's object keeps it even if
                // the create or the upload fails.
                fi.FileID = Guid.NewGuid();
                // The upload runs only when the create succeeded and there is content to send.
                if (CreateCloudFileOrDir(indent, fi, out string err) && APP.isValid(file_xml))
                {
                    PutCloudFile(indent, fi, file_xml, out err, false);
                }
            }

            string fname = fi.FileName;
            FS_Attribute fs_attrs = new FS_Attribute(fi);
            fs_attrs.owner = fi.Owner;
            fs_attrs.loc = fi.FileLoc;
            fs_attrs.type = fi.FileType;
            fs_attrs.fileID = fi.FileID;
            fs_attrs.name = fi.FileName;
            fs_attrs.pathName = fi.PathName;
            fs_attrs.isTempFile = fi.isMyDocsFile;
            // dirPathStr comes from getDirPathStr() here, while SetHelpFlag reads the dirPathStr
            // field directly.
            fs_attrs.dirPathStr = fi.getDirPathStr();

            CloudCmd my_DataCmd = new CloudCmd(eCloudCmd.SetShareFile, "SetShareFile", MyDebug.Line());

            my_DataCmd.content_xml = CloudML.file("", fs_attrs.MakeAttrs()) + CloudML.bool_(fi.isShared);
            long len;
            len = APP.getFreeRunClkCurrent();

            CmdReply reply = DoCloudCmd(indent, xCloud.myClient_User, my_DataCmd);

            if (reply.reply && APP.isValid(reply.msg))
            {
                string msg = reply.msg;
                MyDebug.DPrint(sprintf("{0} {1} msg:   '{2}'", indent, MyClk.SinceLast(ref len), msg));
                var doc = CloudML.Get_XmlDocElement(indent, msg);

                if (doc == null)
                {
                    string toss = DebugStuff.MyDebug.DPrint(sprintf("{0}must something here         msg: '{1}'", indent, msg));
                    MyDebug.DoAssert(false, toss);
                    return success;
                }
                // success is set only after the reply parses, so an unparseable reply returns
                // false after the assert.
                success = true;
            }
            else
            {
                APP.SendMsgBox_OK(indent, "SetShareFile Failed:", fi.FileName, (Func<string, bool>)MyFormType.myDoNothing_OK);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Sends fi's help flag with its id, name, owner and path, and appends the isShared bool as
        /// SetShareFile does. The reply content is not inspected. A positive reply with a valid msg
        /// is success; otherwise a message box shows reply.eErr and false is returned.
        /// </summary>
        public static bool SetHelpFlag(string indent, MyFileInfo fi)
        {
            bool success = false;
            if (APP.notConnected(indent, "SetHelpFlag Failed:", fi.FileName)) { return success; }

            MyDebug.DPrint(sprintf("{0}Here:    fi: {1}", indent, fi.ToString()));

            string fname = fi.FileName;
            FS_Attribute fs_attrs = new FS_Attribute(fi);
            fs_attrs.owner = fi.Owner;
            fs_attrs.fileID = fi.FileID;
            fs_attrs.name = fi.FileName;
            fs_attrs.helpFlag = fi.isHelpFlag;
            fs_attrs.dirPathStr = fi.dirPathStr;
            fs_attrs.pathName = fi.PathName;
            fs_attrs.isTempFile = fi.isMyDocsFile;

            CloudCmd my_DataCmd = new CloudCmd(eCloudCmd.SetHelpFlag, "SetHelpFlag", MyDebug.Line());

            my_DataCmd.content_xml = CloudML.file("", fs_attrs.MakeAttrs()) + CloudML.bool_(fi.isShared);
            long len;
            len = APP.getFreeRunClkCurrent();

            CmdReply reply = DoCloudCmd(indent, xCloud.myClient_User, my_DataCmd);

            if (reply.reply && APP.isValid(reply.msg))
            {
                success = true;
            }
            else
            {
                APP.SendMsgBox_OK(indent, "SetHelpFlag Failed:", fi.FileName, reply.eErr.ToString(), (Func<string, bool>)MyFormType.myDoNothing_OK);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Sends one recorded voice item in a VoicePush command: the next entry in
        /// MyFilePicker.ListenQueue, Base64-encoded and wrapped as CDATA. A failed reply shows a
        /// message box with reply.eErr and returns false.
        /// </summary>
        public static bool VoicePush(string indent, MyFileInfo fi)
        {
            bool success = false;

            if (APP.notConnected(indent, "VoicePush Failed:", fi.FileName))
            {
                return success;
            }

            MyDebug.DPrint(sprintf("{0}Here:    fi: {1}", indent, fi.ToString()));

            string fname = fi.FileName;
            FS_Attribute fs_attribs = new FS_Attribute(fi);
            fs_attribs.owner = fi.Owner;
            fs_attribs.fileID = fi.FileID;
            fs_attribs.name = fi.FileName;
            fs_attribs.helpFlag = fi.isHelpFlag;
            fs_attribs.dirPathStr = fi.dirPathStr;
            fs_attribs.pathName = fi.PathName;
            fs_attribs.isTempFile = fi.isMyDocsFile;
            
            CloudCmd my_DataCmd = new CloudCmd(eCloudCmd.VoicePush, "VoicePush", MyDebug.Line());

            // The item is dequeued before sending, so it leaves the queue whether or not the push
            // succeeds. Base64 keeps the binary data valid inside the XML packet.
            string voicedata = Convert.ToBase64String(MyFilePicker.ListenQueue.Dequeue());
            my_DataCmd.content_xml = CloudML.cdata(voicedata);

            long len;
            len = APP.getFreeRunClkCurrent();

            CmdReply reply = DoCloudCmd(indent, myClient_User, my_DataCmd);

            if (reply.reply && APP.isValid(reply.msg))
            {
                success = true;
            }
            else
            {
                APP.SendMsgBox_OK(indent, "VoicePush Failed:", fi.FileName, reply.eErr.ToString(), (Func<string, bool>)MyFormType.myDoNothing_OK);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Sets whether one group contact may edit. The command carries the group's name and id and
        /// the current login as name. Its content is the contact's user name followed by the
        /// can-edit bool. Success needs a positive reply that parses as XML; a failure shows a
        /// message box naming the contact.
        /// </summary>
        public static bool SetCanEditGroup(string indent, CloudML.MyGroup group, CloudML.MyGroupContact group_contact, out string reply_eErr)
        {
            reply_eErr = "";
            bool success = false;
            string owner = MyCntx.Current_Login.UserName;
            // The connection check reports the current login name, since there is no file name to
            // show.
            if (APP.notConnected(indent, "SetCanEditGroup Failed:", owner)) 
            {
                return success; 
            }

            MyDebug.DPrint(sprintf("{0}Here:    group: {1}", indent, group.ToString()));

            CloudCmd my_DataCmd = new CloudCmd(eCloudCmd.Set_CanEditGrp, "SetCanEditGroup", MyDebug.Line());

            my_DataCmd.group = group.dirName;
            my_DataCmd.group_id = group.id;
            my_DataCmd.name = owner;
            my_DataCmd.content_xml = CloudML.name(group_contact._user_name);
            my_DataCmd.content_xml += CloudML.bool_(group_contact._can_edit);
            long len;
            len = APP.getFreeRunClkCurrent();

            CmdReply reply = DoCloudCmd(indent, xCloud.myClient_User, my_DataCmd);

            if (reply.reply && APP.isValid(reply.msg))
            {
                string msg = reply.msg;
                MyDebug.DPrint(sprintf("{0} {1} msg:   '{2}'", indent, MyClk.SinceLast(ref len), msg));
                var doc = CloudML.Get_XmlDocElement(indent, msg);
                
                if(doc == null)
                {
                    string toss = DebugStuff.MyDebug.DPrint(sprintf("{0}must something here         msg: '{1}'", indent, msg));
                    MyDebug.DoAssert(false, toss);
                    return success;
                }

                success = true;
            }
            else
            {
                APP.SendMsgBox_OK(indent, "SetCanEditGroup Failed:", group_contact._user_name, (Func<string, bool>)MyFormType.myDoNothing_OK);
                success = false;
            }

            return success;
        }
        #endregion

        #region SAVE CONTENTS
        /// <summary>
        /// MyErrorMsgs wrapper over the string overload: msgs stays null on success and holds
        /// err_msg on failure.
        /// </summary>
        public static bool PutCloudFile(string indent, MyFileInfo fi, string xml, out MyErrorMsgs msgs, bool use_existing_modified = false)
        {
            msgs = null;
            string err_msg;

            bool success = PutCloudFile(indent, fi, xml, out err_msg, use_existing_modified);

            if (!success)
            {
                msgs = new MyErrorMsgs(err_msg);
            }

            return success;
        }
        /// <summary>
        /// Uploads file contents with FilePush_xml straight through MyTcpClient and always stamps
        /// modified with the current UTC time. Shared files send their directory path string, and
        /// unshared ones send an empty string. Returns false with err_msg set when disconnected,
        /// when the command text is invalid, or when the reply is missing or negative.
        /// </summary>
        static public bool Push_CloudFile(string indent, MyFileInfo fi, string xml, out string err_msg)
        {
            err_msg = "";
            string dirPath = "";
            if (fi.isShared)
            {
                dirPath = fi.getDirPathStr();
            }

            long len;
            len = APP.getFreeRunClkCurrent();

            if (!CloudCnct.Cloud_Connected)
            {
                MyDebug.DPrint(sprintf("{0}Not connected", indent));
                err_msg = "Not connected";
                return false;
            }

            CloudCmd my_DataCmd = new CloudCmd(eCloudCmd.FilePush_xml, "Push_CloudFile", MyDebug.Line());


            // Files must already have a FileID; SetShareFile assigns one before uploading a new
            // MyDocs file.
            MyDebug.DoAssert(fi.FileID != Guid.Empty, "All cloud files must have valid FileID");
            FS_Attribute fs_attrs = new FS_Attribute(fi);
            string fname = fi.FileName;

            fs_attrs.dirPathStr = dirPath;
            fs_attrs.notify = eNotify.mod;
            // Keeps only the text after the last colon: "a:b:c.xml" gives "c.xml". With no colon,
            // LastIndexOf returns -1, so Remove(0, 0) leaves the name unchanged.
            fs_attrs.name = fname.Remove(0, fname.LastIndexOf(":") + 1);
            fs_attrs.modified = DateTime.UtcNow;

            my_DataCmd.content_xml = CloudML.file(xml, fs_attrs.MakeAttrs());

            if (APP.Debug_LiveShare)
            {
                // kNoTrim makes the log keep the whole content rather than a shortened form.
                MyDebug.DPrint(sprintf("{0}Debug_LiveShare:  Here xml: {1}", indent, xml), MyDebug.kNoTrim);
            }

            string pkt = my_DataCmd.MakeCommand();

            if (APP.isValid(pkt))
            {
                // This goes straight to MyTcpClient and not through DoCloudCmd; a failed send
                // returns false with the reply's error.
                CmdReply reply = MyTcpClient.my_SendCmdGetReply(indent, xCloud.myClient_User, pkt, my_DataCmd.cmd);
                if (reply == null || !reply.reply)
                {
                    // A null reply leaves err_msg empty.
                    err_msg = reply?.eErr ?? "";
                    return false;
                }
            }
            else
            {
                err_msg = "File Push failed: Bad Command";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same upload as Push_CloudFile, but uses FilePut_xml, or SystemFilePut_xml when
        /// fi.isSystem is set. With use_existing_modified true, the modified value set by the
        /// FS_Attribute constructor is kept rather than replaced by the current UTC time. The
        /// result is the reply's own flag, false for a null reply, with err_msg taken from eErr.
        /// </summary>
        static public bool PutCloudFile(string indent, MyFileInfo fi, string xml, out string err_msg, bool use_existing_modified = false)
        {
            err_msg = "";
            // Starts as a positive placeholder; every path that reaches the final return replaces
            // it with the real reply first.
            CmdReply reply = new CmdReply(true, "");

            string dirPath = "";
            if (fi.isShared)
            {
                dirPath = fi.getDirPathStr();
            }

            long len;
            len = APP.getFreeRunClkCurrent();

            if (!CloudCnct.Cloud_Connected)
            {
                MyDebug.DPrint(sprintf("{0}Not connected", indent));
                err_msg = "Not connected";
                return false;
            }

            // System files, such as those marked by WriteCloudSystemFile, use their own put
            // command.
            eCloudCmd cmd = eCloudCmd.FilePut_xml;
            if (fi.isSystem)
            {
                cmd = eCloudCmd.SystemFilePut_xml;
            }

            CloudCmd my_DataCmd = new CloudCmd(cmd, "PutCloudFile", MyDebug.Line());

            MyDebug.DoAssert(fi.FileID != Guid.Empty, "All cloud files must have valid FileID");
            FS_Attribute fs_attrs = new FS_Attribute(fi);
            string fname = fi.FileName;

            fs_attrs.dirPathStr = dirPath;
            fs_attrs.notify = eNotify.mod;
            fs_attrs.name = fname.Remove(0, fname.LastIndexOf(":") + 1);
            if(!use_existing_modified)
            {
                fs_attrs.modified = DateTime.UtcNow;
            }

            my_DataCmd.content_xml = CloudML.file(xml, fs_attrs.MakeAttrs());
            MyDebug.DPrint_whereFrom(sprintf("{0}Here          fs_attrs: {1}", indent, fs_attrs.ToString()));

            string pkt = my_DataCmd.MakeCommand();
            if (APP.isValid(pkt))
            {
                reply = MyTcpClient.my_SendCmdGetReply(indent, xCloud.myClient_User, pkt, my_DataCmd.cmd);
                if (reply == null || !reply.reply)
                {
                    err_msg = reply?.eErr ?? "";
                }
            }
            else
            {
                err_msg = "File Put failed: Bad Command";
                return false;
            }


            return reply != null && reply.reply;
        }

        /// <summary>
        /// Sends directory metadata with Update_Dir, using the name after the last colon as
        /// Push_CloudFile does. Returns false without a message when disconnected; otherwise
        /// returns the reply's flag.
        /// </summary>
        public static bool PutCloudDir(string indent, MyFileInfo fi)
        {
            CmdReply cld_reply = new CmdReply(true, "");
            MyDebug.DPrint(sprintf("{0}Here: ", indent));

            long len;
            len = APP.getFreeRunClkCurrent();

            if (!CloudCnct.Cloud_Connected)
            {
                MyDebug.DPrint(sprintf("{0}Not connected", indent));
                return false;
            }

            CloudCmd my_DataCmd = new CloudCmd(eCloudCmd.Update_Dir, "PutCloudDir", MyDebug.Line());
            FS_Attribute fs_attrs = new FS_Attribute(fi);
            string fname = fi.FileName;

            fs_attrs.name = fname.Remove(0, fname.LastIndexOf(":") + 1);

            my_DataCmd.content_xml = CloudML.file("", fs_attrs.MakeAttrs());

            cld_reply = MyTcpClient.my_SendCmdGetReply(indent, xCloud.myClient_User, my_DataCmd.MakeCommand(), my_DataCmd.cmd);

            return cld_reply.reply;

           
        }
        #endregion

        #region Cloud System Files
        /// <summary>
        /// Overwrites the contents of an existing cloud system file, matched by exact,
        /// case-sensitive FileName within the list from GetCloudSystemFileList. Only the first
        /// match is written, marked isSystem so PutCloudFile uses SystemFilePut_xml. A name with no
        /// match fails with "Write failed: " plus the name, and no file is created here. Returns
        /// true only when a match was written.
        /// </summary>
        public static bool WriteCloudSystemFile(string indent, string system_filename, string data_xml, DateTime modified, out string err_msg)
        {
            bool success = false;
            err_msg = "";
            bool fnd = false;

            if (success) { MyDebug.DPrint_whereFrom(sprintf("{0}{1}", indent, system_filename)); }

            if (isConnected_User(null))
            {
                MyLinkedList<MyFileInfo> info_list = new MyLinkedList<MyFileInfo>("");
                if (GetCloudSystemFileList(indent, info_list, out string ok) && info_list.Count > 0)
                {
                    foreach (MyFileInfo fi in info_list)
                    {
                        if (success) { MyDebug.DPrint(sprintf("{0}fi.FileName: {1}   system_filename: {2}", indent, fi.FileName, system_filename)); }

                        if (fi.FileName.Equals(system_filename))
                        {
                            fi.isSystem = true;
                            fi.Modified = modified;
                            if (success) { MyDebug.DPrint(sprintf("{0}Found CloudContext file: {1}", indent, system_filename)); }
                            // A failed put returns at once with PutCloudFile's error; later
                            // entries are not tried.
                            if (!PutCloudFile(indent, fi, data_xml, out string err, false))
                            {
                                err_msg = err;
                                return false;
                            }
                            else
                            {
                                fnd = true;
                                break;
                            }
                        }
                    }
                    // The list came back but held no entry with this name.
                    if (!fnd) { err_msg = "Write failed: " + system_filename; }
                }
                else
                {
                    // A failed list request and an empty list are treated the same way.
                    MyDebug.DPrint(sprintf("{0}GetCloudSystemFileList count = 0: {1}", indent, system_filename));
                    fnd = false;
                    err_msg = "Write failed: " + system_filename;
                }
            }
            else
            {
                // Without a user connection nothing is fetched or written, and false is returned
                // with "Not connected".
                MyDebug.DPrint(sprintf("{0}not connected: {1}", indent, system_filename));
                fnd = false;
                err_msg = "Not connected";
            }

            return fnd;
        }


        #endregion
    }
}
