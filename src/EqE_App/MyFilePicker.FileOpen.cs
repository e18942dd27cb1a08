/*
 * Opens a file into an editor page and keeps open pages in step with change notifications for
 * their files. Do_FileOpen matches the given file info to its entry on the directory lists, reads
 * the text from the cloud or local storage, builds the page from the XML and places it below the
 * topmost page. UpdateFile_Guid takes a notified file, finds its list entry or open page, and
 * copies the new flags onto that shared MyFileInfo object. It then calls UpdateFile____Guid once
 * for each kind of change, which routes to HandleOpenShareFiles, Do_GrabbarColorAndIcon or
 * Do_FileReload. Do_setupGrabBarColors picks the grab-bar and resize-bar colors from the file's
 * share, editor and read-only state.
 */
using System;
using System.IO;
using System.Linq;

using TMA_Cloud;

using DateTime = System.DateTime;
using InvalidDataException = System.IO.InvalidDataException;
using XmlException = System.Xml.XmlException;

namespace EqE_App {
    using DebugStuff;

    //------------------------------------------------------------------
    // This class is part of an on-screen-panel that simply contains
    // a list of file-names. It is meant as a prototype for the more
    // robust file (or dir) picker on a Phone or Web platform.
    //------------------------------------------------------------------
    public partial class MyFilePicker
    {
        /// <summary>
        /// Returns true only once the page is built and moved; every other exit returns false. Most
        /// of those set eErr, and any exception ends with "Invalid file or not-found". panel can
        /// already hold the built page when a later step fails. The location, name and permission
        /// are read from fi before the list sync below changes fi, and the location read here is
        /// only logged, because the branch further down replaces it.
        /// </summary>
        public static bool Do_FileOpen(string indent, MyFileInfo fi, out string eErr, bool SkipRefresh, bool isCascaded, out MyPageDiag panel)
        {
            eErr = "";
            panel = null;
            string filename = fi.FileName;
            Guid file_id = fi.FileID;
            eFileLoc theFileLoc = fi.FileLoc;
            eFileType fileType = fi.FileType;
            eFSPermission theFilePerm = fi.Permission;

            // This is queued before the try, so it stays queued even when the open fails.
            APP.addMyToDo(indent, APP.eToDo.eGrabBar_Max);

            try {
                MyFileInfo file_on_list;
                // Files in my docs are found by their own lookup; all others are found by FileID
                // on the directory lists.
                if (fi.isMyDocsFile) {
                    file_on_list = Find_myDocs_file(indent, MyFileSystem.myRootFileInfo, fi);
                } else {
                    // fi better be either local (my copy) or shared
                    file_on_list = FindFileInfo_forFileID(indent, MyFileSystem.myRootFileInfo, fi.FileID);
                    // A missing entry is only logged, with a dump of the lists, and the open
                    // continues with fi as passed.
                    if (file_on_list == null) {
                        MyDebug.DPrint(Global.sprintf("{0}{1}   file_on_list not found on dir lists", indent, fi.FileName));
                        MyFileSystem.DumpNestedFileList(indent + "not found: ", MyFileSystem.myRootFileInfo.getList);
                    }
                    else if (!object.ReferenceEquals(file_on_list, fi)) {
                        MyDebug.DPrint(Global.sprintf("{0}{1}   file_on_list same fi to open, make them match", indent, fi.FileName));
                        fi.EditedBy = file_on_list.EditedBy;
                        fi.user_ids = file_on_list.user_ids;
                        fi.isShared = file_on_list.isShared;
                        fi.parent_DirID = file_on_list.parent_DirID;
                        fi.Modified = file_on_list.Modified;
                        fi.isHelpFlag = file_on_list.isHelpFlag;
                        fi.dirPathStr = file_on_list.dirPathStr;
                    }
                }

                MyDebug.DPrint(Global.sprintf("{0}{1}   theFileLoc {2}", indent, fi.FileName, theFileLoc));

                // The source depends only on the connection: connected means cloud_only, not
                // connected means local. My-docs files are then forced to local in either case.
                if (!xCloud.isConnected_User()) {
                    // fallback to loading local file
                    MyDebug.DPrint(Global.sprintf("{0} not connected, open the local file   {1}", indent, fi.ToString()));;
                    theFileLoc = eFileLoc.local;
                } else {
                    theFileLoc = eFileLoc.cloud_only;
                }

                if (fi.isMyDocsFile) {
                    theFileLoc = eFileLoc.local;
                }

                // This check runs after the list lookup and sync, so those changes to fi have
                // already been made when an empty name is rejected.
                if (filename == "") {
                    MyDebug.DPrint(Global.sprintf("{0}filename is empty, return", indent));
                    eErr = "Filename is empty (prog-err-1234)";
                    return false;
                }

                // ok, open the selected file
                //      - first grab the file from disk or the cloud
                string theText = "";
                bool isNewFile = false;

                switch (theFileLoc) {
                    case eFileLoc.cloud_my:
                        MyDebug.DPrint(Global.sprintf("{0}{1}  cloud_my   {2}", indent, filename, theFilePerm));

                        // Reads the cloud copy and falls back to the local file. isNewFile is set
                        // when the cloud gave nothing, and the open fails only when both sources
                        // are empty.
                        theText = xCloud.GetCloudFile(indent, fi, out FS_Attribute cloud_atts, out string err);
                        if (!APP.isValid(theText)) {
                            isNewFile = true;
                            theText = MyFileSystem.GetLocalFile(indent, fi);

                            // hopefully the file doesn't exist anywhere
                            if (!APP.isValid(theText)) {
                                theText = null;
                                eErr = "File not found offline";
                                return false;
                            }
                        }
                        fi.Permission = cloud_atts.permission;
                        fi.EditedBy = cloud_atts.edited_by;
                        break;

                    case eFileLoc.cloud_only:
                        MyDebug.DPrint(Global.sprintf("{0}{1}  cloud_only   {2}", indent, filename, theFilePerm));

                        // The attributes are applied only when the cloud call returns them.
                        // Otherwise a message box shows err1 and the method returns false with
                        // eErr still empty.
                        theText = xCloud.GetCloudFile(indent, fi, out FS_Attribute atts, out string err1);

                        if (atts != null) {
                            fi.Permission = atts.permission;
                            fi.EditedBy = atts.edited_by;
                            fi.isShared = atts.shared;
                            fi.isHelpFlag = atts.helpFlag;
                            fi.dirPathStr = atts.dirPathStr;
                        }
                        else {
                            MyForms.OpenMsgBox_OKBut(indent,
                                MyForms.createToolTips("Unable to open file: ", err1),
                                MyForms.getTopInstance());
                            return false;
                        }
                        break;

                    case eFileLoc.local:
                    default: // we should not hit this ever, but if we do do a local load to be safe
                        MyDebug.DPrint(Global.sprintf("{0} eFileLoc.none defaults to local: {1}", indent, fi.ToString()));

                        // Used when offline, for my-docs files, and for any other location value.
                        theText = MyFileSystem.GetLocalFile(indent, fi);
                        break;
                }

                // The fix runs on whatever text came back, before the validity test, so the test
                // below sees the fixed text.
                theText = ML.fixXml(theText);

                // TheText must be the the xml for the file
                if (APP.isValid(theText)) {
                    // With SkipRefresh set, this file is not stored as the last file opened.
                    if (!SkipRefresh) {
                        MyCntx.SaveLastFileIO(indent, fi);
                    }
                    // Build the filename from the XML thats in the file
                    // and set the page name to that xml filename and update the tab
                    string xml_filename = "";
                    string att_from_xml;
                    DateTime modTime = DateTime.MinValue; // and in case we cannot deduce it.  
                    // The decode gives both the attributes and the XML file name. att_from_xml
                    // gets that name in both branches, so the branch only decides whether modTime
                    // and Permission come from the file; modTime stays MinValue when no attributes
                    // are decoded.
                    FS_Attribute fs_atts = xCloud.decodeFileAttributes(indent, theText, out xml_filename);
                    if (fs_atts != null) {
                        att_from_xml = xml_filename;
                        modTime = fs_atts.modified;
                        fi.Permission = fs_atts.permission;
                    } else {
                        att_from_xml = xml_filename;
                    }

                    // An empty name from the XML counts as bad contents and fails the open.
                    if (att_from_xml != "") {
                        int new_x = 0;
                        int new_y = 0;
                        // The new pane goes one grab-bar height below the topmost page, or at 0,0
                        // when no page is open. For example, a topmost page at 40,100 gives a new
                        // pane at 40 and 100 plus the grab-bar height.
                        MyPageDiag myCurrentPageDiag = APP.getTopmostPageDiag();
                        if (myCurrentPageDiag != null) {
                            new_x = myCurrentPageDiag.myX;
                            new_y = myCurrentPageDiag.myY + SysConst.kDef_GrabBar_Height;
                        }

                        bool use_parser3 = true;

                        // build (and load the entire file), mainly the constructor does a lot, including setting ModifyTime
                        // do not parse now if isNewFile is TRUE -- it must be delayed until after our push_apr
                        panel = APP.LoadPagesFromXml(indent, xml_filename, filename, modTime, isNewFile, fi, SkipRefresh, use_parser3);

                        // The same flag is set again on the topmost page further down.
                        panel.setisCascaded(indent, isCascaded); // required to be set here before opening windows below -- to avoid maximizing logic gates (touch / grow UI buttons)

                        // now move/size the pane
                        MyForms.MyFormType theForm = MyForms.getForm(MyForms.eForms.eForm_Editor);
                        // The available area is the header panel's width by the form height minus
                        // the header height. The pane height is that height minus new_y, with a
                        // minimum of 200. For example, a form 900 high with a 60 high header and
                        // new_y 700 gives 140, which is raised to 200.
                        MySize theWinSize = new MySize(theForm._myHeaderPnl.myW, theForm.myH - theForm._myHeaderPnl.myH);
                        MyLogicalDiagBase ldiag = APP.CurrentActivePage.Get_myLogWin(false);

                        int newWidth = theWinSize.Width;
                        int newHeight = theWinSize.Height - new_y;
                        if (newHeight < 200) {
                            newHeight = 200;
                        }

                        // A cascaded pane is half the width of the log window's parent and two
                        // grab bars high.
                        if (isCascaded) {
                            newWidth = ldiag._myParent.myW / 2;
                            newHeight = SysConst.kDef_GrabBar_Height * 2;
                            theWinSize.SetWidth(newWidth, indent, null);
                            theWinSize.SetHeight(newHeight, indent, null);
                        }

                        // When the load left no active page, this returns with "Invalid file xml",
                        // after panel has already been assigned.
                        if (APP.CurrentActivePage == null) {
                            eErr = "Invalid file xml";
                            return false;
                        }

                        // save off the fileinfo on the panel itself (for selected panel checks for rendering local file updates).
                        APP.getTopmostPageDiag().myFileInfo = fi;
                        APP.getTopmostPageDiag().setisCascaded(indent, isCascaded); // required to be set here before opening windows below -- to avoid maximizing logic gates (touch / grow UI buttons)
                        // The width is capped at the parent's width when the log window has a
                        // parent.
                        if (ldiag.hasParent) {
                            newWidth = Math.Min(ldiag._myParent.myW, newWidth); // don't get wider than the form window for iPad cases
                        }
                        bool forceMove = true;
                        // forceMove makes the move and size apply even if the pane is already
                        // placed.
                        ldiag.myMove(indent,
                            new MyPoint(new_x, new_y),
                            new MySize(newWidth, newHeight), forceMove);
                    } else {
                        // return failure if we got a null eqn
                        eErr = "Invalid file contents";
                        MyDebug.DPrint(Global.sprintf("{0}{1}     {2}", indent, filename, theText),
                            MyDebug.kDeepStack);
                        return false;
                    }
                } else {
                    // Text that is still empty or invalid after fixXml yields the cloud module's
                    // empty-file message.
                    eErr = xCloud.kEmptyFileMsg;
                    return false;
                }
            } catch (System.Exception e) {
                Global.DumpException_no_Assert(e);
                eErr = "Invalid file or not-found";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies one kind of change to a file that UpdateFile_Guid has already synced. Returns
        /// true when the change was acted on, and always returns true for a non-shared file, even
        /// with no open page. It returns false when the shared case does nothing, and false on any
        /// exception.
        /// </summary>
        public static bool UpdateFile____Guid(string indent, MyFileInfo file_on_list, MyPageDiag open_page, string xml_from_push_notify, eNotify whichNotify, bool debug_this = false) {
            bool updated_offscreen = false;
            try {
                if (debug_this) {
                    MyDebug.DPrint(Global.sprintf("{0} handle file: {1}", indent, file_on_list.ToString()));

                    MyDebug.DPrint(Global.sprintf("{0} whichNotify: {1}", indent, whichNotify));

                    MyDebug.DPrint(Global.sprintf("{0} open_page: {1}", indent, open_page?.namedPtr));
                }

                // UpdateFile_Guid copies the new flags before calling, so a file that has just
                // been unshared lands here whatever whichNotify says. HandleOpenShareFiles may
                // then close its page.
                if (!file_on_list.isShared) {
                    if (open_page != null) {
                        // this call handles off-screen updates (syncs the actual page to the _myFileInfo)
                        HandleOpenShareFiles(indent, open_page.GetChild_myGrabBar(), file_on_list);
                        updated_offscreen = true;
                    } else {
                        updated_offscreen = true;
                    }
                } else {
                    switch (whichNotify) {
                        // A change of editor resyncs the grab bar, redoes its colors and icon,
                        // then refreshes the side button panel and the header.
                        case eNotify.editby:
                            if (open_page != null) {
                                HandleOpenShareFiles(indent, open_page.GetChild_myGrabBar(), file_on_list);
                                Do_GrabbarColorAndIcon(indent, file_on_list, open_page);
                                MyForms.Form_Editor._mySideButPnl.refreshMe_BM(indent);
                                MyForms.Form_Editor._this_.refreshHeader(indent);
                                updated_offscreen = true;
                            }
                            break;

                        // For a shared file on an open page, this resyncs and recolors the grab
                        // bar and refreshes the side panel and header.
                        case eNotify.share:
                            if (debug_this) {
                                MyDebug.DPrint(Global.sprintf("{0} eNotify.share: ", indent));
                            }
                            // close the file if no longer shared
                            if (open_page != null) {
                                if (!file_on_list.isShared && file_on_list.isInShareFileDir) {
                                    open_page.Get_myGrabBar(false)?._my_Close(null);
                                } else {
                                    HandleOpenShareFiles(indent, open_page.GetChild_myGrabBar(), file_on_list);
                                    Do_GrabbarColorAndIcon(indent, file_on_list, open_page);
                                    MyForms.Form_Editor._mySideButPnl.refreshMe_BM(indent);
                                    MyForms.Form_Editor._this_.refreshHeader(indent);
                                }
                                updated_offscreen = true;
                            }
                            break;

                        // A help-flag change only resyncs the grab bar. The flag icon itself is
                        // set by Do_setupGrabBarColors.
                        case eNotify.helpflag:
                            if (open_page != null) {
                                HandleOpenShareFiles(indent, open_page.GetChild_myGrabBar(), file_on_list);
                                updated_offscreen = true;
                            }
                            break;

                        case eNotify.mod:
                            if (debug_this) {
                                MyDebug.DPrint(Global.sprintf("{0} eNotify.mod: {1}", indent, xml_from_push_notify),
                                    MyDebug.kNoTrim);
                            }

                            // The content is reloaded only when someone other than the logged-in
                            // user made the edit and updates are not paused. Otherwise the method
                            // returns false.
                            if (file_on_list.EditedBy != MyCntx.Current_Login.UserName && !isUpdatePause) {
                                // do the actual reload of open file here
                                Do_FileReload(indent, file_on_list, open_page, xml_from_push_notify, debug_this);
                                updated_offscreen = true;
                            }
                            break;

                        default:
                            if (debug_this) {
                                MyDebug.DPrint(Global.sprintf("{0} Notification NOT set", indent));
                            }
                            break;
                    }
                }
                if (APP.Debug_BackgroundPing) {
                    MyDebug.DPrint(Global.sprintf("{0} Update flags on our file lists {1}", indent, file_on_list.ToString()));
                }

            } catch (System.Exception e) {
                Global.DumpException_no_Assert(e);
                return false;
            }
            return (updated_offscreen);
        }

        //------------------------------------------------------------------
        // Handles a push notification for a file: finds it on our lists and
        // open pages, copies the new flags over and passes each change on.
        //------------------------------------------------------------------
        public static bool UpdateFile_Guid(string indent, MyFileInfo file, string xml_from_push_notify, bool changeEditor = false) {
            bool debug_this = APP.Debug_LiveShare;
            try {
                // The open pages are read before any lookup, so the share refresh below does not
                // change this list.
                MyLinkedList<MyPageDiag> open_files_list = MyForms.Form_Editor.getOpenFiles(indent);
                if (debug_this) {
                    MyDebug.DPrint_eyeCatcher(Global.sprintf("{0} file.Notification: {1}         look for fileID on our lists {2}", indent, file.Notification.ToString(), file.ToString()));
                }
                // When the file is not on the lists and the notice is a share, the share files are
                // reloaded. file_on_list is not looked up again afterwards, so it stays null
                // unless an open page matches below.
                MyFileInfo file_on_list = FindFileInfo_forFileID(indent, MyFileSystem.myRootFileInfo, file.FileID);
                if (file_on_list == null) {
                    if (debug_this) {
                        MyDebug.DPrint(Global.sprintf("{0} file.FileID not found on our lists {1}", indent, file.FileID));
                    }
                    if (file.Notification == eNotify.share) {
                        bool forceRefresh = true;
                        if (!_this_.Refresh_myShare_files(indent, null, forceRefresh)) {
                            MyDebug.DoAssert(false, "Cannot fail to refresh share files here. ");
                        }
                        if (debug_this) {
                            MyDebug.DPrint(Global.sprintf("{0} Done refreshing the share files {1}", indent, file.FileID));
                        }
                    }
                }

                MyPageDiag open_page = null;
                foreach (MyPageDiag pageDiag in open_files_list) {
                    if (debug_this) {
                        MyDebug.DPrint(Global.sprintf("{0} open_files_list: {1}", indent, pageDiag.fileInfo?.ToString()));
                    }
                    // The first open page with the same FileID wins, and its own file info object
                    // replaces the list entry as the one that gets updated.
                    if (pageDiag.fileInfo != null && pageDiag.fileInfo.FileID == file.FileID) {
                        file_on_list = pageDiag.fileInfo;
                        open_page = pageDiag;
                        break;
                    }
                }

                // When the file is neither listed nor open, it is ignored.
                if (file_on_list == null) {
                    if (debug_this) {
                        MyDebug.DPrint(Global.sprintf("{0} file isn't open or on our lists: {1}", indent, file?.ToString()));
                    }
                    return false;
                }

                // The changes are measured before the copy below, because the copy would make them
                // all equal. For example, a list entry marked shared with a notice marked unshared
                // gives sharedChanged true.
                bool helpFlagChanged = file_on_list.isHelpFlag != file.isHelpFlag;
                bool sharedChanged = file_on_list.isShared != file.isShared;
                bool editorChanged = file_on_list.EditedBy != file.EditedBy;
                // A content change counts only for mod notices, and never when the logged-in user
                // is the one who edited the file.
                bool contentsChanged = file.Notification == eNotify.mod;
                if (file.EditedBy == MyCntx.Current_Login.UserName) {
                    contentsChanged = false;
                }

                // The copy runs whether or not a page is open, so the list entry or page info
                // matches the notice either way.
                file_on_list.Modified = file.Modified;
                file_on_list.isHelpFlag = file.isHelpFlag;
                file_on_list.isDeleted = file.isDeleted;
                file_on_list.isShared = file.isShared;
                file_on_list.EditedBy = file.EditedBy;

                // Each change triggers its own call, in the order contents, help flag, share,
                // editor. changeEditor forces the editor call even when the editor name did not
                // change.
                if (open_page != null) {
                    MyDebug.DPrint(Global.sprintf("{0} file_on_list: {1}  ", indent, file_on_list.ToString()));
                    if (contentsChanged) {
                        UpdateFile____Guid(indent, file_on_list, open_page, xml_from_push_notify, eNotify.mod, debug_this);
                    }
                    if (helpFlagChanged) {
                        UpdateFile____Guid(indent, file_on_list, open_page, xml_from_push_notify, eNotify.helpflag, debug_this);
                    }
                    if (sharedChanged) {
                        UpdateFile____Guid(indent, file_on_list, open_page, xml_from_push_notify, eNotify.share, debug_this);
                    }
                    if (editorChanged || changeEditor) {
                        UpdateFile____Guid(indent, file_on_list, open_page, xml_from_push_notify, eNotify.editby, debug_this);
                    }
                } else if (debug_this) {
                    MyDebug.DPrint_eyeCatcher(Global.sprintf("{0} open_page not found: {1}", indent, file.ToString()));
                }

                bool refreshShares = true;
                if (debug_this) {
                    MyDebug.DPrint_eyeCatcher(Global.sprintf("{0} file_on_list: {1}  ", indent, file_on_list.ToString()));
                }
                // The share files are always refreshed before leaving. The method returns false on
                // every path, so its result does not report whether anything changed.
                if (!_this_.Refresh_myShare_files(indent, null, refreshShares)) {
                    MyDebug.DoAssert(false, "Cannot fail to refresh share files here. ");
                }
                return false;
            } catch (System.Exception e) {
                Global.DumpException_no_Assert(e);
                return false;
            }
        }

        /// <summary>
        /// The indent is extended with the file and editor for the log lines. The method then sets
        /// the colors, sets the grab-bar icon from the file info, and refreshes the page unless
        /// SkipRefresh is set. It always returns true.
        /// </summary>
        public static bool Do_GrabbarColorAndIcon(string indent, MyFileInfo fi, MyPageDiag pageDiag, bool SkipRefresh = false) {
            indent = indent + "GB-Reload " + fi.namedPtr + ": " + fi.EditedBy + ": ";
            Do_setupGrabBarColors(indent, fi, pageDiag);
            pageDiag?.GetChild_myGrabBar()?.setGrabBar_Icon(indent, APP.getIcon(indent, fi, false, false));
            if (!SkipRefresh) {
                APP.RefreshMe(indent, pageDiag, false);
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the pages of an open file from pushed XML without creating new UI. Returns
        /// false only when fi or pageDiag is null or an exception is caught. Invalid XML or an
        /// empty build is only logged, and the method still returns true.
        /// </summary>
        public static bool Do_FileReload(string indent, MyFileInfo fi, MyPageDiag pageDiag, string xml_from_push_notify, bool debug_this) {
            indent += "FileReload: ";
            try {
                if (fi != null && pageDiag != null) {
                    if (debug_this) {
                        MyDebug.DPrint(Global.sprintf("{0} do the actual reload of open file: {1}", indent, fi.ToString()));
                    }
                    MyGrabBar gb = pageDiag.GetChild_myGrabBar();
                    // The decode gives the file's XML and, when present, its attributes.
                    string xml_filename = xCloud.Decode_CloudFile(indent, fi, xml_from_push_notify,
                        out FS_Attribute atts_out, out string err);

                    if (!APP.isValid(xml_filename)) {
                        MyDebug.DPrint(Global.sprintf("{0} Invalid xml from the Push_Notify for {1}", indent, fi.ToString()));
                    } else {
                        // Without attributes, the editor is set to "unknown" and Modified is set
                        // to the current UTC time.
                        string edited_by = "unknown";
                        if (atts_out != null) {
                            edited_by = atts_out.edited_by;
                            fi.Modified = atts_out.modified;
                            fi.isHelpFlag = atts_out.helpFlag;
                            fi.dirPathStr = atts_out.dirPathStr;
                        } else {
                            fi.Modified = DateTime.UtcNow;
                        }

                        if (debug_this) {
                            MyDebug.DPrint(Global.sprintf("{0} fs_atts_out.edited_by: {1}", indent, edited_by));
                        }
                        fi.EditedBy = edited_by;

                        // The outer "file" element is stripped twice in a row, and the second
                        // result is what gets parsed.
                        xml_filename = ML.StripElementOuter(indent, xml_filename, "file");
                        string strippedXml = ML.StripElementOuter(indent, xml_filename, "file");

                        // parse the xml and build a new pageDiag

                        // build -- don't create UI
                        MyProject theFileProject = APP.BuildProjectFromXml(indent, strippedXml, fi, out int fileType, false, false);
                        if (theFileProject != null) {
                            if (debug_this) {
                                theFileProject.DumpAll("Updating pages: ");
                            }

                            // now update our stuff, first the panels
                            int newPageListIdx = fileType;
                            // First throws on an empty panel list, which ends in the catch and a
                            // false result.
                            MyPageDiag newPageDiag = theFileProject.PanelList.First();
                            if (debug_this) {
                                MyDebug.DPrint(Global.sprintf("{0} newPageDiag: {1}", indent, newPageDiag?.namedPtr));
                            }
                            MyScrollablePage scPage = pageDiag?.GetChild_myScrollablePage();
                            if (debug_this) {
                                MyDebug.DPrint(Global.sprintf("{0} scPage: {1}", indent, scPage?.namedPtr));
                            }
                            // The open page keeps its own window and only swaps in the new page
                            // list. It then shows the page at the fileType index and refreshes.
                            if (scPage != null && newPageDiag != null) {
                                // replace the pages of the open file with the newly built ones
                                pageDiag.replacePageList(indent, newPageDiag._myPageList);

                                APP.LoadPageTo_display(indent, pageDiag, APP.eListInc.use_idx, newPageListIdx, false, false);
                                if (debug_this) {
                                    MyDebug.DPrint(Global.sprintf("{0} scPage: {1}", indent, scPage.namedPtr_rect));
                                }
                                APP.RefreshMe(indent, pageDiag, false);
                            } else if (debug_this) {
                                MyDebug.DPrint_eyeCatcher(Global.sprintf("{0} scPage and newPageDiag both null: ", indent));
                            }
                        }
                    }
                } else {
                    return (false);
                }

            } catch (System.Exception e) {
                Global.DumpException_no_Assert(e);
                return (false);
            }
            return (true);
        }
        //------------------------------------------------------------------
        // Syncs the grab-bar of an open page with the file's share state.
        // A page whose file sits in the share dir but is no longer shared
        // (or was deleted) gets closed.
        //------------------------------------------------------------------
        public static void HandleOpenShareFiles(string indent, MyGrabBar gb, MyFileInfo fi) {
            // Logging is forced on here.
            bool debug_this = true;
            if (gb != null && fi != null) {
                if (debug_this) {
                    MyDebug.DPrint_whereFrom(Global.sprintf("{0} fi: {1}", indent, fi?.ToString()));
                }

                // The editor name reaches the grab bar's file info even when the bar has no share
                // button. Every other step needs the button.
                gb.fileInfo.EditedBy = fi.EditedBy;
                if (gb._myShareFileButton != null) {
                    if (debug_this) {
                        MyDebug.DPrint(Global.sprintf("{0} have button", indent));
                    }
                    // A page is closed only when its file is unshared or deleted and also lives in
                    // the share dir. The early return skips the relayout of a closed bar.
                    if (!fi.isShared || fi.isDeleted) { // unshared or deleted file
                        if (debug_this) {
                            MyDebug.DPrint(Global.sprintf("{0} not shared", indent));
                        }
                        if (fi.isInShareFileDir) { // should we close the page
                            if (debug_this) {
                                MyDebug.DPrint(Global.sprintf("{0} close the unshared file", indent));
                            }
                            gb._my_Close(null);
                            return;
                        }
                    }
                    // Otherwise the bar is laid out again with a server call and a size check,
                    // then the header colors, the parent's size and a refresh follow.
                    bool callServer = true;
                    bool check_grabBar_size = true;
                    gb.setupGrabBarLayout(indent, callServer, check_grabBar_size);
                    MyGrabBar.HandleHeaderColors(indent, gb.Get_myPageDiag(false), check_grabBar_size);
                    gb._myParent.CalcSizeLayout(indent, eDebug.Turn_Off);
                    APP.RefreshMe(indent, gb._myParent, false);
                }
            }
            return;
        }

        /// <summary>
        /// Picks one of four color schemes (shared monitor, shared editing, read-only or plain
        /// editing) for the grab bar and resize bar. Nothing is changed when the page has no grab
        /// bar; a missing resize bar is simply skipped.
        /// </summary>
        public static void Do_setupGrabBarColors(string indent, MyFileInfo fi, MyPageDiag panel) {
            bool debug_this = false;
            // Logging is forced on.
            debug_this = true;
            MyGrabBar gb = panel.GetChild_myGrabBar();
            MyResizeBar resizeBar = panel.GetChild_myResizeBar();
            if (gb == null) { return; }
            if (debug_this) {
                MyDebug.DPrint_whereFrom(Global.sprintf("{0} fi: {1}", indent, fi.ToString()));
            }
            if (fi.isShared) {
                if (debug_this) {
                    MyDebug.DPrint(Global.sprintf("{0} fi is shared", indent));
                }
                bool lookLikeReadOnly = false;
                bool iAmEditing = false;
                // For a shared file, the help button shows the flagged or plain palm icon from
                // isHelpFlag.
                if (fi.isHelpFlag) {
                    MyForms.setButton_icon(indent, gb._myHelpFlagButton, Entity.Palm_Flagged);
                } else {
                    MyForms.setButton_icon(indent, gb._myHelpFlagButton, Entity.Palm);
                }
                // A named editor decides the view: the logged-in user means editing, and anyone
                // else makes the page look read-only.
                if (APP.isValid(fi.EditedBy)) {
                    if (debug_this) {
                        MyDebug.DPrint(Global.sprintf("{0} setEditor_Icon: {1}", indent, fi.EditedBy));
                    }

                    if (fi.EditedBy == MyCntx.Current_Login.UserName) {
                        iAmEditing = true;
                    } else {
                        lookLikeReadOnly = true;
                    }
                }
                // Being the editor overrides read-only. For example, a shared file marked
                // read-only but edited by the logged-in user still gets editing colors, while the
                // same file edited by another user gets monitor colors.
                if ((fi.isReadOnly("") || APP.isPhone_ReadOnly || lookLikeReadOnly) && !iAmEditing) {
                    gb?.setupSharedMonitorColors(indent);
                    resizeBar?.setupSharedMonitorColors(indent);
                } else {
                    gb?.setupSharedEditingColors(indent);
                    resizeBar?.setupSharedEditingColors(indent);
                }
            } else if (fi.isReadOnly("") || APP.isPhone_ReadOnly) {
                if (debug_this) {
                    MyDebug.DPrint(Global.sprintf("{0} fi is read only", indent));
                }
                gb?.setupReadOnlyColors(indent);
                resizeBar?.setupReadOnlyColors(indent);
            } else {
                if (debug_this) {
                    MyDebug.DPrint(Global.sprintf("{0} fi is editing color (plain gray)", indent));
                }
                gb?.setupEditingColors(indent);
                resizeBar?.setupEditingColors(indent);
            }
        }

    } // public class MyFilePicker
}
