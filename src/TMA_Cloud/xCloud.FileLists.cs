/*
 * Static helpers on the partial xCloud class that send cloud commands for file listings, system
 * files, equation solutions, user info and file deletion. A typical helper builds a CloudCmd from
 * an eCloudCmd code and sends it through DoCloudCmd on the user or admin client. It counts the
 * reply as good only when it succeeded with a non-empty message, then parses that message as XML
 * and returns the root's inner XML, passed through fixXml, in an out string. The directory-filling
 * wrappers lower down feed that XML to MyFileInfo.ParseUserFileSys to fill a caller's MyFileInfo
 * node. Failures come back as a false return, with a message box in some helpers and only a debug
 * print in others.
 */
using System;
using System.Net.Http;

using System.Collections.Generic;
using M = MathNet.Numerics;
using System.Linq;

using System.IO;
using System.Net.NetworkInformation;


using EqE_App;
using MyPath = System.IO.Path;
using DebugStuff;
using static DebugStuff.Global;

namespace TMA_Cloud
{
    public partial class xCloud { //<===================================
        /*-----------------------------------------------------*/
        public static string ReadCloudSystemFile(string indent, string system_filename, out System.DateTime modified, out string err_msg) {
            err_msg = "";
            string ret_str = "";
            modified = new System.DateTime();
            try{
                // Unlike GetCloudSystemFileList, which sends its command without checking, this
                // path confirms the user connection first, so an offline call only logs and skips
                // the request.
                if(isConnected_User(null)) {
                    MyLinkedList<MyFileInfo> file_list = new MyLinkedList<MyFileInfo>("");
                    string err;
                    // The list is filled by GetCloudSystemFileList; a false return and an empty
                    // list both fall through to the same debug message.
                    if(xCloud.GetCloudSystemFileList(indent, file_list, out err) && file_list.Count > 0) {
                        foreach (MyFileInfo fi in file_list) {
                            MyDebug.DPrint(sprintf("{0}fi.FileName {1}   vs.   {2}  system_filename", indent, fi.FileName, system_filename));
                            // Plain string Equals is an exact, case-sensitive match on the whole
                            // name. The loop does not break, so every entry whose name matches is
                            // fetched in turn.
                            if (fi.FileName.Equals(system_filename)) {
                                MyDebug.DPrint(sprintf("{0}Found CloudContext file: {1}", indent, system_filename));
                                FS_Attribute fAt; string file_contents;
                                // A failed fetch of any matching entry ends the method at once
                                // with err_msg set, without looking at later entries.
                                if (!xCloud.GetCloudFile(indent, fi, out fAt, out file_contents).isValid()) {
                                    err_msg = "GetCloudFile failed";
                                    return "";
                                }
                            }
                        }
                    } else {
                        MyDebug.DPrint(sprintf("{0}GetCloudSystemFileList count = 0: {1}", indent, system_filename));
                    }
                } else {
                    MyDebug.DPrint(sprintf("{0}not connected: {1}", indent, system_filename));
                }
                return ret_str;
            }catch(System.Exception e){ DumpException_no_Assert(e);}
            return ret_str;
        }
        /// <summary>
        /// Parses one file reply. It returns null when the string is not valid, when it will not
        /// parse as XML (this also asserts) or when the root is not a file element. Otherwise it
        /// returns the attributes read from the file element and sets file_contents to that
        /// element's inner XML.
        /// </summary>
        public static FS_Attribute decodeFileAttributes(string indent, string file_xml, out string file_contents) {
            FS_Attribute powAt = null;
            file_contents = "";
            // isValid is checked before parsing, so an empty or unset string never reaches the XML
            // parser; file_contents stays "" on every early return.
            if(!file_xml.isValid()) {
                MyDebug.DPrint_eyeCatcher(sprintf("{0} file_xml is invalid ", indent));
                return null;
            }
            System.Xml.XmlElement fileElement = CloudML.Get_XmlDocElement(indent, file_xml);
            if (fileElement == null) {
                MyDebug.DPrint(sprintf("{0}must have valid xml here  A          msg: '{1}'", indent, file_xml));
                MyDebug.DoAssert(false,  sprintf("{0}must have valid xml here B           msg: '{1}'", indent, file_xml));
                return  powAt;
            }
            // A root with any other local name gives null with no assert, unlike the parse failure
            // above.
            if ( !(fileElement.LocalName == "file")) {
                MyDebug.DPrint(sprintf("{0}must have <file> element here            msg: '{1}'", indent, file_xml));
                return powAt;
            }
            powAt = FS_Attribute.GetAttribs(indent, fileElement, null);
            file_contents = ML.fixXml(fileElement.InnerXml);
            return powAt;
        }
        /// <summary>
        /// Same checks as the overload above, without the contents. bad_xml is set only when the
        /// string is invalid or fails to parse. A well-formed root that is not a file element
        /// returns null with bad_xml still false, which lets callers tell broken XML apart from the
        /// wrong element.
        /// </summary>
        public static FS_Attribute decodeFileAttributes(string indent, string file_xml, out bool bad_xml){
            bad_xml = false;
            FS_Attribute powAt = null;
            if(!file_xml.isValid()) {
                bad_xml = true;
                return null;
            }
            System.Xml.XmlElement fileElement = CloudML.Get_XmlDocElement(indent, file_xml);
            if (fileElement == null) {
                MyDebug.DPrint(sprintf("{0} invalid xml here: '{1}'", indent, file_xml), MyDebug.kNoTrim);
                bad_xml = true;
                return  null;
            }
            if ( !(fileElement.LocalName == "file")) {
                MyDebug.DPrint(sprintf("{0}must have <file> element here            msg: '{1}'", indent, file_xml));
                return powAt;
            }
            powAt = FS_Attribute.GetAttribs(indent, fileElement, null);
            return powAt;
        }

        /*-----------------------------------------------------*/
        public static bool Get_EqSolution(string indent, string equation, out MyLinkedList<string> sols, 
        out string err_msg, out bool connect_attempt_failed) 
        {
            // sols stays null unless a list child is found and parses as valid. err_msg is never
            // filled here.
            sols = null;
            err_msg = "";
            bool ret_bool = false;
            // connect_attempt_failed is assigned on both branches because out parameters must be
            // set before return; it is true only when the user mode is not connected.
            if (APP.Modes.Connected_User) {
                connect_attempt_failed = false;
                CloudCmd cCmd_Get_Sol = new CloudCmd(eCloudCmd.Get_EqSolution, "Get_EqSolution", lineNum());
                // The equation goes out wrapped by CloudML.cdata, so its text travels inside the
                // command's content.
                cCmd_Get_Sol.content_xml = CloudML.cdata(equation);
                CmdReply cr = new CmdReply(false);
                MyClient my_client = xCloud.myClient_User;
                cr = DoCloudCmd(indent, my_client, cCmd_Get_Sol);
                if (cr.reply && cr.msg.isValid()) {
                    System.Xml.XmlElement xE = CloudML.Get_XmlDocElement(indent, cr.msg);
                    MyDebug.DPrint(sprintf("{0} xE.LocalName {1}", indent, xE.LocalName));
                    // The reply's root must have a list element as its first child. For example, a
                    // root whose first child is a list of two cdata-wrapped strings yields sols
                    // holding those two strings with the cdata wrapper stripped.
                    if ( !(xE.FirstChild == null) && xE.FirstChild.LocalName == "list") {
                        MyLinkedList<string> sol = CloudML.ParseListOfStrings(indent, xE.FirstChild.OuterXml);
                        if (sol.isValid()) {
                            sols = new MyLinkedList<string>("");
                            foreach (string sol_element in sol) {
                                string sol_fixed = CloudML.StripElementOuter(indent, sol_element, "cdata");
                                sols.Add(sol_fixed);
                                MyDebug.DPrint_Output(sprintf("{0} sol_fixed: {1}", indent, sol_fixed));
                            }
                        }
                        // The result is true whenever the list child exists, even if
                        // ParseListOfStrings gave an invalid list and sols was left null, so
                        // callers should check sols as well as the return.
                        ret_bool = true;
                    }
                } else {
                    // Only a failed or empty reply raises the message box. A reply without a list
                    // child returns false silently.
                    APP.SendMsgBox_OK(indent, "Http cmd Failed", MyForms.MyFormType.myDoNothing_OK);
                }
            } else {
                MyDebug.DPrint(sprintf("{0}Not connected", indent));
                connect_attempt_failed = true;
            }
            return ret_bool;
        }

        /*-----------------------------------------------------*/
        public static bool GetCloud_FileList_xml(string indent, string user_name, CloudML.MyGroup group, out string xmlFS, out bool cloud_only, out string err_msg) {
            err_msg = "";
            bool ret_bool = false;
            xmlFS = "";
            cloud_only = false;
            if (APP.Modes.Connected_User) {
                CloudCmd cCmd = new CloudCmd(eCloudCmd.FileList, "GetCloud_FileList_xml", lineNum());
                // A group sets the directory name and id on the command and marks the listing
                // cloud_only. The owner's name is added as content only when the group belongs to
                // someone other than the current login.
                if(group != null) {
                    cCmd.group = group.dirName;
                    cCmd.group_id = group.id;
                    if(!group.owner.Equals(MyCntx.Current_Login.UserName)) {
                        cCmd.content_xml = CloudML.name(group.owner);
                    }   
                    cloud_only = true;
                }
                if(user_name.isValid()) {
                    // Setting both a group owned by someone else and a user name would put two
                    // names in content, so the assert guards that combination; the user name then
                    // overwrites it.
                    MyDebug.DoAssert(!cCmd.content_xml.isValid(), "can't have both user and a group set (for now: fixme)");
                    cCmd.content_xml = CloudML.name(user_name);
                    // Asking for the kTMA_Name user also sets the command's group to that same
                    // name.
                    if(user_name.Equals(kTMA_Name)) {
                        cCmd.group = kTMA_Name;
                    }   
                }
                long start_tick = APP.getFreeRunClkCurrent();
                CmdReply response = DoCloudCmd(indent, myClient_User, cCmd);
                if (response.reply && response.msg.isValid()) {
                    // The prefix test needs the trailing space, so a reply such as "<cloud>" with
                    // no attributes is rejected and only logged.
                    if (response.msg.StartsWith("<cloud ")) {
                        System.Xml.XmlElement xE = CloudML.Get_XmlDocElement(indent, response.msg);
                        if (xE.LocalName == "cloud") {
                            xmlFS = ML.fixXml(xE.InnerXml);
                        }
                        // The return is true once the prefix matches, even if the parsed root's
                        // local name differed and xmlFS was left "".
                        ret_bool = true;
                    } else {
                        MyDebug.DPrint(sprintf("{0}Not a cloud cmd, got: {1}", indent, response.msg), MyDebug.kNoTrim);
                    }
                } else {
                    APP.SendMsgBox_OK(indent, "Http cmd Failed", MyForms.MyFormType.myDoNothing_OK);
                }
            } else {
                MyDebug.DPrint(sprintf("{0}Not connected", indent));
            }
            return ret_bool;
        }
        /*-----------------------------------------------------*/
        public static bool GetCloud_FileList_xml(string indent, out string xmlFS, out bool cloud_only, out string err_msg) {
             // Unscoped listing: an empty user name and a null group, so neither scoping branch
             // runs and cloud_only comes back false.
             return xCloud.GetCloud_FileList_xml(indent, "", null, out xmlFS, out cloud_only, out err_msg);
        }

        /*-----------------------------------------------------*/
        public static bool Get_FileListDeleted_xml(string indent, out string xmlFS, out string err_msg) {
            err_msg = "";
            bool ret_bool = false;
            xmlFS = "";
            if (APP.Modes.Connected_User) {
                CloudCmd cCmd = new CloudCmd(eCloudCmd.FileListDeleted, "Get_FileListDeleted_xml", lineNum());
                long start_tick = APP.getFreeRunClkCurrent();
                CmdReply response = DoCloudCmd(indent, myClient_User, cCmd);
                if (response.reply && response.msg.isValid()) {
                    // The reply must contain FS_Attribute.str_modified somewhere; otherwise the
                    // method returns false with no message box and no log.
                    if (response.msg.Contains(FS_Attribute.str_modified)) {
                        System.Xml.XmlElement xE = CloudML.Get_XmlDocElement(indent, response.msg);
                        if (xE.LocalName == "cloud") {
                            xmlFS = ML.fixXml(xE.InnerXml);
                        }
                        ret_bool = true;
                    }
                } else {
                    APP.SendMsgBox_OK(indent, "Http cmd Failed", MyForms.MyFormType.myDoNothing_OK);
                }
            } else {
                MyDebug.DPrint(sprintf("{0}Not connected", indent));
            }
            return ret_bool;
        }
        /*-----------------------------------------------------*/
        public static bool Get_FileListRecycled_xml(string indent, out string xmlFS, out string err_msg) {
            err_msg = "";
            bool ret_bool = false;
            xmlFS = "";
            if (APP.Modes.Connected_User) {
                CloudCmd cCmd = new CloudCmd(eCloudCmd.FileListRecycled, "Get_FileListRecycled_xml", lineNum());
                long start_tick = APP.getFreeRunClkCurrent();
                CmdReply response = DoCloudCmd(indent, myClient_User, cCmd);
                // Unlike the deleted list, any non-empty successful reply returns true here, with
                // no str_modified check.
                if (response.reply && response.msg.isValid()) {
                    System.Xml.XmlElement xE = CloudML.Get_XmlDocElement(indent, response.msg);
                    if (xE.LocalName == "cloud") {
                        xmlFS = ML.fixXml(xE.InnerXml);
                    }
                    ret_bool = true;
                } else {
                    APP.SendMsgBox_OK(indent, "Http cmd Failed", MyForms.MyFormType.myDoNothing_OK);
                }
            } else {
                MyDebug.DPrint(sprintf("{0}Not connected", indent));
            }
            return ret_bool;
        }

        /*-----------------------------------------------------*/
        public static bool GetShareFileList_xml(string indent, out string xmlFS, out string err_msg) {
            err_msg = "";
            bool ret_bool = false;
            xmlFS = "";
            if (APP.Modes.Connected_User) {
                CloudCmd cCmd = new CloudCmd(eCloudCmd.ShareFileList, "GetShareFileList_xml", lineNum());
                long start_tick = APP.getFreeRunClkCurrent();
                CmdReply response = DoCloudCmd(indent, myClient_User, cCmd);
                if (response.reply && response.msg.isValid()) {
                    // The str_modified check only gates filling xmlFS. A successful reply without
                    // it still returns true with xmlFS left "", which GetShareFilesList will then
                    // parse.
                    if (response.msg.Contains(FS_Attribute.str_modified)) {
                        System.Xml.XmlElement xE = CloudML.Get_XmlDocElement(indent, response.msg);
                        if (xE.LocalName == "cloud") {
                            xmlFS = ML.fixXml(xE.InnerXml);
                        }
                    }
                    ret_bool = true;
                } else {
                    APP.SendMsgBox_OK(indent, "Http cmd Failed", MyForms.MyFormType.myDoNothing_OK);
                }
            } else {
                MyDebug.DPrint(sprintf("{0}Not connected", indent));
            }
            return ret_bool;
        }

        /// <summary>
        /// Fills dir with a group's listing tagged as eFileLoc.cloud_only and with the cloud-only
        /// flag true. Only GetGroupFilesList, which tags the same listing cloud_my with the flag
        /// false, differs from it.
        /// </summary>
        public static bool Get_GroupsImOn_files(string indent, MyFileInfo dir, 
            CloudML.MyGroup group, MyFilePicker.eSortOrder topLevelNum) 
        {
            bool ret_bool = false;
            // group is dereferenced here, so a null group throws before any request is sent.
            MyDebug.DPrint(sprintf("{0}group: '{1}'", indent, group.ToString()));
            if(xCloud.GetCloud_FileList_xml(indent, "", group, out string xmlFS, out bool cloud_only, out string err_msg)) {
                bool cldOnly = true;
                // The cloud_only out value from the listing call is not used; the flag passed to
                // the parser is fixed at true.
                MyFileInfo.ParseUserFileSys(indent+"cld_only: ", eFileLoc.cloud_only, xmlFS, dir, group, cldOnly, topLevelNum);
                MyFileSystem.DumpNestedFileList(indent +"cld_only: ", dir.getList);
                ret_bool = true;
            }
            return ret_bool;
        }

        public static bool Get_TMA_Lib_files(string indent, MyFileInfo dir, 
            MyFilePicker.eSortOrder topLevelNum) 
        {
            bool ret_bool = false;
            MyDebug.DPrint(sprintf("{0}here: ", indent));
            return ret_bool;
        }


        /// <summary>
        /// Same request as Get_GroupsImOn_files, but the entries are parsed as eFileLoc.cloud_my
        /// with the cloud-only flag false.
        /// </summary>
        public static bool GetGroupFilesList(string indent, MyFileInfo dir,
            CloudML.MyGroup group, MyFilePicker.eSortOrder topLevelNum) {
                bool ret_bool = false;
                MyDebug.DPrint(sprintf("{0}group: '{1}'", indent, group.ToString()));
                if(xCloud.GetCloud_FileList_xml(indent, "", group, out string xmlFS, out bool cloud_only, out string err_msg)) {
                    MyFileInfo.ParseUserFileSys(indent+ "cld_my: ", eFileLoc.cloud_my, xmlFS, dir, group, false, topLevelNum);
                    MyFileSystem.DumpNestedFileList(indent +"cld_my: ", dir.getList);
                    ret_bool = true;
                }
                return ret_bool;
        }
        /// <summary>
        /// Rebuilds dir from the shared-files listing. The list is cleared before the request, so a
        /// failed request leaves dir empty rather than stale.
        /// </summary>
        public static bool GetShareFilesList(string indent, MyFileInfo dir,
            MyFilePicker.eSortOrder topLevelNum)
        {
            bool ret_bool = false;
            MyDebug.DPrint(sprintf("{0}", indent));
            dir.getList.Clear(indent);
            if(xCloud.GetShareFileList_xml(indent, out string xmlFS, out string err_msg)) {
                // No group is passed because shared files are not tied to one; entries are tagged
                // cloud_my.
                MyFileInfo.ParseUserFileSys(indent + "share: ", eFileLoc.cloud_my, xmlFS, dir, null, false, topLevelNum);
                // Runs after parsing so that the flag is cleared on every entry just created,
                // nested ones included.
                xCloud.turnOff_tempFile_recur(indent, dir.getList);
                MyFileSystem.DumpNestedFileList(indent + "share: ", dir.getList);
                ret_bool = true;
            } else {
                MyDebug.DPrint(sprintf("{0} returns false with xmlFS: '{1}'", indent, xmlFS));
            }
            return ret_bool;
        }

        /// <summary>
        /// Walks the tree depth first and calls clr_isMyDocsFile on every node. A null child list
        /// ends that branch, and the indent grows by four spaces per level for the debug print.
        /// </summary>
        public static void turnOff_tempFile_recur(string indent, MyLinkedList<MyFileInfo> files) {
            if(files != null) {
                // Count is read on each pass and items are fetched by index, so the walk only
                // reads the list and never changes its length.
                for(int n=0; n<files.Count; n++) {
                    MyFileInfo fi = files.AtIndex(n);
                    fi.clr_isMyDocsFile();
                    MyDebug.DPrint(sprintf( indent+fi.ToString_noFileName()));
                    xCloud.turnOff_tempFile_recur(indent + "    ", fi.getList);
                }
            }
        }

        /*-----------------------------------------------------*/
        public static bool GetCloudSystemFileList(string indent, MyLinkedList<MyFileInfo> file_list, out string err_msg) {
            bool dbg = false;
            err_msg = "";
            bool ret_bool = false;                
            if(dbg){
                MyDebug.DPrint(sprintf("{0}", indent));
            }
            CloudCmd cCmd = new CloudCmd(eCloudCmd.SystemFileList, "GetCloudSystemFileList", lineNum());
            long start_tick = APP.getFreeRunClkCurrent();
            CmdReply response = DoCloudCmd(indent, myClient_User, cCmd);
            if (response.reply && response.msg.isValid()) {
                System.Xml.XmlElement xE = CloudML.Get_XmlDocElement(indent, response.msg);
                // A reply that parses to nothing or to a root with no children counts as failure,
                // but only logs; the message box is reserved for a failed or empty reply.
                if (xE == null || !xE.HasChildNodes) {
                    MyDebug.DPrint(sprintf("{0}must have one child here            msg: '{1}'", indent, response.msg));
                } else {
                    string xmlFS = ML.fixXml(xE.InnerXml);
                    if(dbg){
                        MyDebug.DPrint(sprintf("{0} {1} msg:   '{2}'", indent , MyClk.SinceLast(ref start_tick) , xmlFS)) ;
                    }
                    MyDebug.DoAssert(file_list != null, "must have a FileStuff list: AAAA");
                    MyFileInfo.ParseSystemFiles(indent, xmlFS, file_list, null);
                    ret_bool = true;
                }
            } else {
                APP.SendMsgBox_OK(indent, "Http System", "cmd Failed", MyForms.MyFormType.myDoNothing_OK);
            }
            return ret_bool;
        }
        /*-----------------------------------------------------*/
        public static bool DoesUserExist(string indent, string user)
        {
            bool ret_bool = false;                
            if(forceConnection_Admin(indent)) {
                if(xCloud.GetUserInfo(indent, out string info,  out string err_msg, user, myClient_Admin)){
                    ret_bool = true;
                }
                DiscFromCloud_Admin(indent);
            } else {
                // The message box here reports that the cloud cannot be reached, which is a
                // different case from a user that does not exist.
                MyForms.OpenMsgBox_OKBut(indent, new string[]{"Cloud unreachable:  ", "'"+user+"'" }, MyForms.getTopInstance(""));
            }
            // Runs on both paths, after the lookup or the message box.
            APP.setSelected_Button(indent);
            return ret_bool;
        }
        /*-----------------------------------------------------*/
        public static bool GetUserInfo(string indent, out string info_xml,
            out string err_msg, string forUser="", MyClient my_client=null)
        {
            err_msg = "";
            info_xml = "";
            bool ret_bool = false;                
            MyDebug.DPrint_Output(sprintf("{0}   eCloudCmd.GetUserInfo: {1}  '{2}'", indent , eCloudCmd.GetUserInfo.ToString(), forUser));
            CloudCmd cCmd = new CloudCmd(eCloudCmd.GetUserInfo, "GetUserInfo", lineNum());
            // An empty forUser leaves the command's name unset, so the request carries no user
            // name.
            if(forUser.isValid()) {
               cCmd.name = forUser;
            }  
            // A null client falls back to the user client; DoesUserExist passes the admin client
            // explicitly.
            if(my_client == null) {
                my_client = xCloud.myClient_User;
            }          
            long start_tick = APP.getFreeRunClkCurrent();
            CmdReply response = DoCloudCmd(indent, my_client, cCmd);
            if (response.reply && response.msg.isValid()) {
                System.Xml.XmlElement xE = CloudML.Get_XmlDocElement(indent, response.msg);
                if (xE == null || !xE.HasChildNodes) {
                    MyDebug.DPrint(sprintf("{0}must have one child here            msg: '{1}'", indent, response.msg));
                    ret_bool = false;
                } else {
                    info_xml = ML.fixXml(xE.InnerXml);
                    MyDebug.DPrint(sprintf("{0} {1} msg:   '{2}'", indent , MyClk.SinceLast(ref start_tick) , info_xml)) ;
                    ret_bool = true;
                }
            } else {
                MyDebug.DPrint(sprintf("{0} {1} cmd failed   '{2}'", indent , MyClk.SinceLast(ref start_tick) , info_xml)) ;
                ret_bool = false;
            }
            return ret_bool;
        }
        /*-----------------------------------------------------*/
        public static bool GetUserInfo_via_Admin(string indent, out string info_xml,
            out string err_msg, string forUser="", MyClient my_client=null)
        {
            err_msg = "";
            info_xml = "";
            bool ret_bool = false;                
            MyDebug.DPrint_Output(sprintf("{0}   eCloudCmd.GetUserInfo: {1}  '{2}'", indent , eCloudCmd.GetUserInfo.ToString(), forUser));
            CloudCmd cCmd = new CloudCmd(eCloudCmd.GetUserInfo, "GetUserInfo_via_Admin", lineNum());
            if(forUser.isValid()) {
               cCmd.name = forUser;
            }  
            if(my_client == null) {
                my_client = xCloud.myClient_Admin;
            }          
            long start_tick = APP.getFreeRunClkCurrent();
            CmdReply response = DoCloudCmd(indent, my_client, cCmd);
            if (response.reply && response.msg.isValid()) {
                System.Xml.XmlElement xE = CloudML.Get_XmlDocElement(indent, response.msg);
                if (xE == null || !xE.HasChildNodes) {
                    MyDebug.DPrint(sprintf("{0}must have one child here            msg: '{1}'", indent, response.msg));
                    ret_bool = false;
                } else {
                    info_xml = ML.fixXml(xE.InnerXml);
                    MyDebug.DPrint(sprintf("{0} {1} msg:   '{2}'", indent , MyClk.SinceLast(ref start_tick) , info_xml)) ;
                    ret_bool = true;
                }
            } else {
                MyDebug.DPrint(sprintf("{0} {1} cmd failed   '{2}'", indent , MyClk.SinceLast(ref start_tick) , info_xml)) ;
                ret_bool = false;
            }
            return ret_bool;
        }        
        /*-----------------------------------------------------*/
        public static bool PutUserInfo(string indent, string info_xml, out string err_msg) {
            err_msg = "";
            bool ret_bool = false;                
            MyDebug.DPrint(sprintf("{0}", indent));
            CloudCmd cCmd = new CloudCmd(eCloudCmd.PutUserInfo, "PutUserInfo", lineNum());
            MyDebug.DoAssert(info_xml.StartsWith("<content"),"need valid xml here");
            cCmd.content_xml = info_xml;
            long start_tick = APP.getFreeRunClkCurrent();
            CmdReply response = DoCloudCmd(indent, myClient_User, cCmd);
            if (response.reply && response.msg.isValid()) {
                // Success depends only on a good non-empty reply. The reply's XML is parsed only
                // for the debug print, and since info_xml is a by-value string parameter the
                // caller's string is unchanged.
                ret_bool = true;
                System.Xml.XmlElement xE = CloudML.Get_XmlDocElement(indent, response.msg);
                if (xE == null || !xE.HasChildNodes) {
                    MyDebug.DPrint(sprintf("{0}must have one child here            msg: '{1}'", indent, response.msg));
                } else {
                    info_xml = ML.fixXml(xE.InnerXml);
                    MyDebug.DPrint(sprintf("{0} {1} msg:   '{2}'", indent , MyClk.SinceLast(ref start_tick) , info_xml)) ;
                }
            } else {
                APP.SendMsgBox_OK(indent, "Http System", "cmd Failed", MyForms.MyFormType.myDoNothing_OK);
            }
            return  ret_bool;
        }
        /*-----------------------------------------------------*/
        public static bool Delete_Cloud(string indent, MyFileInfo fi, out string err_msg, 
                bool perm=false /*permanent*/) {
            err_msg = "";
            bool ret_bool = true;
            MyDebug.DPrint(sprintf("{0}Here: ", indent));
            CloudCmd cCmd;
            string fileName = fi.FileName;
            cCmd = new CloudCmd(eCloudCmd.Delete_File, "Delete_Cloud", lineNum());
            // The plain delete command is built first and replaced when perm is set, so the
            // command code is chosen by perm alone.
            if(perm) {
                cCmd = new CloudCmd(eCloudCmd.PermDelete_File, "Delete_Cloud", lineNum());
            }            
            FS_Attribute powAt = new FS_Attribute(fi);
            // Drops everything up to and including the last colon. For "grp:sub:eq.txt"
            // LastIndexOf gives 7, so Remove(0, 8) leaves "eq.txt"; a name with no colon gives -1
            // + 1 = 0 and stays whole.
            powAt.name = fileName.Remove(0, fileName.LastIndexOf(":") + 1);
            powAt.fileID = fi.FileID;
            powAt.loc = fi.FileLoc;
            powAt.type = fi.FileType;
            powAt.myGroup = fi.myGroup;
            powAt.owner = fi.Owner;
            // The attributes mark the file as deleted for both the plain and the permanent
            // command.
            powAt.deleted = true;
            powAt.dirPathStr = fi.getDirPathStr();
            powAt.corrupted = fi.isCorrupted;
            powAt.name = fileName.Remove(0, fileName.LastIndexOf(":") + 1);
            // The command's content pairs the full file name, colons included, with the
            // attributes, whose name field holds the stripped form.
            cCmd.content_xml = CloudML.file(fileName, powAt.MakeAttrs());
            CmdReply response = DoCloudCmd(indent, myClient_User, cCmd);
            // Only the reply flag is checked; the reply message is not read, and no message box is
            // shown on failure.
            if (!response.reply) {
                err_msg = response.eErr;
                MyDebug.DPrint(sprintf("{0}Http cmd Failed:  {1}", indent, err_msg));
                ret_bool = false;
            }
            return ret_bool;
        }
    }
}
