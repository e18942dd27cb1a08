/*
 * Builds the buttons shown on file-picker rows and grab bars (mute, help flag, pause, edit-request
 * spacer, marked checkbox) and handles their clicks, plus folder navigation over the tree rooted
 * at MyFileSystem.myRootFileInfo. Click handlers take the clicked object, resolve it to a MyRowStk
 * or MyGrabBar, and reach its MyFileInfo. Edit requests and releases go straight to xCloud, set
 * APP.doWaitingIcon and reset APP.nextPingToSendTime, while share and help-flag toggles are only
 * queued as APP to-do items and take effect later. Navigation finds the deepest open directory
 * with getLastOpenDir_recur, changes isOpen flags, lastOpened_Dir and DirStackList, then rebuilds
 * the list with LoadPickerList_Root.
 */
using System;
using System.Drawing;
using System.Security.AccessControl;
using DebugStuff;
using TMA_Cloud;
using static DebugStuff.Global;
using static EqE_App.APP;
using C = System.Console;

namespace EqE_App
{
    public partial class MyFilePicker
    {
        // Buttons

        public static MyDiagButton MakeMicButton(string indent, MyFileInfo fi, int height, Func<object, eKeyBehavior> up)
        {
            // Builds a square mute button, height by height, docked right on a clear background;
            // the debug ping flag only adds an indent trace.
            if (APP.Debug_BackgroundPing)
            {
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0}", indent));
            }
            // The button starts from Palm markup, but setButton_icon below replaces its icon with
            // MicOff; the caller supplies the release handler, and the press handler is always
            // MyButton.Button_Down.
            MyDiagButton but = new MyDiagButton(indent,
              new MyXml(ML.mo(Entity.Palm)), //xml
              "MuteBut", //myRenderCodeString
              new MyRectangle(height, height),
              new MyTouches(up, MyButton.Button_Down, null));
            but.SetChildren_FontSize(indent, SysConst.kPicker_Time_FontSize);
            MyForms.setButton_icon(indent, but, Entity.MicOff);
            but.setDocked_Right();
            but._myBackgroundColor = MyColors.Clear;
            but.myToolTips = MyForms.createToolTips(
                "Mutes our mic, but keeps listening to call");
            // The Mute tag lets code that looks up children by eDiagCheckBoxType find this button,
            // as the Marked and Help lookups further down do.
            but.ButtonType = eDiagCheckBoxType.Mute;
            return but;
        }
        public static MyDiagButton MakeHelpFlagButton(string indent, MyFileInfo fi, int height, Func<object, eKeyBehavior> up)
        {
            if (APP.Debug_BackgroundPing)
            {
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0}", indent));
            }
            MyDiagButton but = new MyDiagButton(indent,
              new MyXml(ML.mo(Entity.Palm)), //xml
              "HelpBut", //myRenderCodeString
              new MyRectangle(height, height),
              new MyTouches(up, MyButton.Button_Down, null));
            but.SetChildren_FontSize(indent, SysConst.kPicker_Time_FontSize);
            // The icon shows isHelpFlag as it was when the button was built; later toggles go
            // through setEntity_HelpFlagButton, which swaps the icon on this same button rather
            // than rebuilding it.
            if (fi.isHelpFlag)
            {
                MyForms.setButton_icon(indent, but, Entity.Palm_Flagged);
            }
            else
            {
                MyForms.setButton_icon(indent, but, Entity.Palm);
            }
            but.setDocked_Right();
            but._myBackgroundColor = MyColors.Clear;
            but.myToolTips = MyForms.createToolTips(
                "Hand Raised flag is set to",
                "get the attention of users",
                "monitoring this shared file.");
            // setEntity_HelpFlagButton finds this button through the Help tag, so the tag must
            // stay in step with that lookup.
            but.ButtonType = eDiagCheckBoxType.Help;
            return but;
        }
        public static MyDiagButton MakePauseUpdateButton(string indent, MyFileInfo fi, int height, Func<object, eKeyBehavior> up)
        {
            ML.EntityPair pauseEntity;
            {
                pauseEntity = Entity.Playback_Pause;
            }

            string sXml = ML.mo(pauseEntity);


            // The pause button is three heights wide and one height high, e.g. height 20 gives a
            // 60 by 20 button.
            MyDiagButton pauseBut = new MyDiagButton(indent, new MyXml(sXml), "PauseBut", new MyRectangle(height * 3, height),
              new MyTouches(up, MyButton.Button_Down, null));

            pauseBut.setDocked_Right();
            pauseBut._myBackgroundColor = null;
            // With type none, a lookup by Mute, Help or Marked never returns this button.
            pauseBut.ButtonType = eDiagCheckBoxType.none;

            if (APP.Debug_BackgroundPing)
            {
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0} {1}", indent, pauseBut?.namedPtr));
            }

            return pauseBut;
        }
        public static MyDiagButton MakeGB_IconButton(string indent, MyFileInfo fi, int fixed_h)
        {
            // A 10-wide, fixed_h-high spacer whose release handler is always myEditRequest, so
            // clicking it on a grab bar asks to become that file's current editor.
            MyDiagButton but = new MyDiagButton(indent, new MyXml(ML.mo(Entity.Space)),
              "IconBut", new MyRectangle(10, fixed_h), new MyTouches(myEditRequest, MyButton.Button_Down, null));

            if (APP.Debug_BackgroundPing)
            {
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0} {1}", indent, but?.namedPtr));
            }

            but.setDocked_Right();
            but._myBackgroundColor = SysConst.kDef_GrabBar_BackColor;
            return but;
        }

        public static MyDiagButton MakeMarkedButton(string indent, MyFileInfo fi, int height)
        {
            ML.EntityPair ei;
            // The checkbox markup is fixed from isMarked when the button is built; to change it,
            // setEntity_MarkedButton throws the button away and builds a new one.
            if (fi.isMarked)
            {
                ei = Entity.CheckboxFilled_rnd;
            }
            else
            {
                ei = Entity.CheckboxEmpty_rnd;
            }

            string sXml = ML.mo(ei);

            // The release handler is always mySetMarkedFileBut, whatever the caller passes in.
            MyDiagButton but = new MyDiagButton(indent,
              new MyXml(sXml), //xml
              "MarkedBut", //myRenderCodeString
              new MyRectangle(height, height),
              new MyTouches(mySetMarkedFileBut, MyButton.Button_Down, null));

            but.SetChildren_FontSize(indent, SysConst.kPicker_Time_FontSize);

            but._myBackgroundColor = null;
            // Both mySetMarkedFileBut and setEntity_MarkedButton find the row's checkbox through
            // this Marked tag.
            but.ButtonType = eDiagCheckBoxType.Marked;

            return but;
        }


        public static eKeyBehavior myEditRequest(object o)
        {
            // Asks the cloud to make this user the current editor of a file. It first runs the
            // enable check: if the sender resolves to a diag button that fails handleEnableCheck,
            // nothing is sent.
            string indent = MyDebug.GetIndent();

            var my_But = (o as MyBase)?.Get_myDiagButton();
            if ((my_But != null) && !my_But.handleEnableCheck(indent))
            {
                return eKeyBehavior.DoNothing;
            }



            // A row-stack sender supplies its own fileInfo; any other sender is traced to its
            // owning grab bar. Both paths set the waiting icon, send PermReq_ofShareFile and set
            // the next ping time to DateTime.MinValue, a time that is already past.
            if (o is MyRowStk)
            {
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked ", indent, (o as MyRowStk).namedPtr));
                APP.doWaitingIcon = true;
                MyFileInfo fi = (o as MyRowStk).fileInfo;
                TMA_Cloud.xCloud.PermReq_ofShareFile(indent, fi, out String txOut);
                APP.nextPingToSendTime = DateTime.MinValue;
            }
            else
            {
                // If the sender is neither a row stack nor inside a grab bar, no request is sent
                // and the handler just returns DoNothing.
                MyGrabBar MGbar = (o as MyBase)?.Get_myGrabBar();
                if (MGbar != null)
                {
                    APP.touchAnnotate_Add(indent, "Request to be the Current Editor of " + MGbar.fileInfo.FileName);
                    MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked ", indent));
                    APP.doWaitingIcon = true;
                    MyFileInfo fi = MGbar.fileInfo;
                    TMA_Cloud.xCloud.PermReq_ofShareFile(indent, fi, out String txOut);
                    APP.nextPingToSendTime = DateTime.MinValue;
                }
            }


            return eKeyBehavior.DoNothing;
        }



        public static eKeyBehavior myEditOff(object o)
        {
            string indent = MyDebug.GetIndent();

            // Gives up editing of a file. It uses the same enable check and the same row-stack or
            // grab-bar resolution as myEditRequest.
            var my_But = (o as MyBase)?.Get_myDiagButton();
            if ((my_But != null) && !my_But.handleEnableCheck(indent))
            {
                return eKeyBehavior.DoNothing;
            }

            MyGrabBar myGrabBar = null;
            MyFileInfo fi = null;

            // The waiting icon is set before the file is resolved, so it is set even on the early
            // return below when no file is found.
            APP.doWaitingIcon = true;
            if (o is MyRowStk)
            {
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked ", indent, (o as MyRowStk).namedPtr));

                fi = (o as MyRowStk).fileInfo;
            }
            else
            {
                myGrabBar = (o as MyBase)?.Get_myGrabBar();
                if (myGrabBar != null)
                {
                    fi = myGrabBar.fileInfo;
                }
            }


            if (fi == null)
            {
                return eKeyBehavior.DoNothing;
            }
            // After the release request is sent, the local copy is changed to match: the
            // notification becomes editby and EditedBy becomes Owner, so locally the owner holds
            // control again.
            TMA_Cloud.xCloud.PermReqOff_ofShareFile(indent, fi, out String txOut);
            APP.nextPingToSendTime = DateTime.MinValue;



            //local match to cloud
            fi.Notification = TMA_Cloud.eNotify.editby;
            fi.EditedBy = fi.Owner;


            // The changed fileInfo goes through UpdateFile_Guid before any grab-bar layout is
            // rebuilt from it.
            UpdateFile_Guid(indent, fi, null, false);   //getFileFromGuid else null (new or refresh)


            // not me has control now
            if (myGrabBar != null)
            {
                // Only grab-bar clicks reach this block; row-stack clicks skip it. The steps run
                // in order: rebuild the layout as not-editor, apply color and icon for the page,
                // recalculate sizes, then refresh the editor's side button panel and header.
                myGrabBar.setupGrabBarLayout(indent, false);
                Do_GrabbarColorAndIcon(indent, fi, myGrabBar.Get_myPageDiag(), true);
                myGrabBar.CalcSizeLayout(indent);

                MyForms.Form_Editor._mySideButPnl.refreshMe_BM(indent);
                MyForms.Form_Editor._this_.refreshHeader(indent);
            }



            return eKeyBehavior.DoNothing;
        }

        public static eKeyBehavior mySetShareFileBut_RO(object o)
        {
            // Used where sharing is not available. It changes no state and only shows this message
            // as a tooltip at Orig_Pt. For a row stack it uses the tooltips of the button that was
            // clicked; for a direct button click it uses that button's own tooltips; any other
            // sender gets nothing.
            string err_msg = "LiveShare not available in this directory";

            if (o is MyRowStk)
            {
                var myBut = (o as MyRowStk).buttonClicked;
                MyForms.myToolTip_turnOn(err_msg, MyView_Stk.Orig_Pt, (o as MyRowStk).Get_myView_Stk(), (myBut as MyDiagButton)?.myToolTips);
            }
            else if (o is MyDiagButton)
            {
                MyForms.myToolTip_turnOn(err_msg, MyView_Stk.Orig_Pt, (o as MyBase).Get_myView_Stk(), (o as MyDiagButton)?.myToolTips);
            }

            return eKeyBehavior.DoNothing;
        }

        public static eKeyBehavior mySetShareFileBut(object o)
        {
            if (o != null)
            {
                // Handles the share toggle on a picker row. The annotation text is chosen from the
                // current isShared value, before any change. The toggle itself is queued as an
                // eShareFileBut to-do carrying the row stack, so isShared is not changed inside
                // this handler.
                MyRowStk rowStk = (o as MyBase)?.Get_myRowStk();
                if (rowStk != null)
                {
                    string indent = MyDebug.GetIndent();
                    MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked  {1}", indent, rowStk?.namedPtr));

                    if (rowStk.fileInfo.isShared)
                    {
                        APP.touchAnnotate_Add(indent, "Turn off Shared for " + rowStk.fileInfo.FileName + " removing external access ");
                    }
                    else
                    {
                        APP.touchAnnotate_Add(indent, "Turn On Shared for " + rowStk.fileInfo.FileName + " Allowing others to view/edit it");
                    }



                    APP.addMyToDo(indent, APP.eToDo.eShareFileBut, rowStk);
                }
            }

            return eKeyBehavior.DoNothing;
        }

        public static eKeyBehavior mySetHelpFlagBut(object o)
        {
            if (o != null)
            {
                // Works like mySetShareFileBut, but for the help-hand flag: it reads isHelpFlag
                // only to word the annotation and queues eHelpFlagBut with the row stack.
                MyRowStk rowStk = (o as MyBase)?.Get_myRowStk();
                if (rowStk != null)
                {
                    string indent = MyDebug.GetIndent();
                    MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked  {1}", indent, rowStk?.namedPtr));

                    if (rowStk.fileInfo.isHelpFlag)
                    {
                        APP.touchAnnotate_Add(indent, "Turn off Help-Hand flag for " + rowStk.fileInfo.FileName);
                    }
                    else
                    {
                        APP.touchAnnotate_Add(indent, "Turn On Help-Hand flag for " + rowStk.fileInfo.FileName);
                    }



                    APP.addMyToDo(indent, APP.eToDo.eHelpFlagBut, rowStk);
                }
            }

            return eKeyBehavior.DoNothing;
        }


        public static eKeyBehavior mySetShareFileBut_GB(object o)
        {
            if (o != null)
            {
                string indent = MyDebug.GetIndent();
                // Grab-bar version of the share toggle: it logs the file name taken from the grab
                // bar's title and queues eShareFileBut with the grab bar instead of a row stack,
                // with no annotation.
                var MGbar = (o as MyBase)?.Get_myGrabBar();
                if (MGbar != null)
                {
                    MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked: {1} ", indent, MGbar.getFileNameFromTitle()));

                    APP.addMyToDo(indent, APP.eToDo.eShareFileBut, MGbar);
                }
            }

            return eKeyBehavior.DoNothing;
        }
        public static bool _Recording
        {
            get
            {
                // Each assignment is logged through DPrint_whereFrom, which records where the
                // setter was called from.
                return ___Recording;
            }
            set
            {
                ___Recording = value;
                MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("setting too: {0}", value));
            }
        }
        public static bool _Listening
        {
            get
            {
                // Logs each assignment the same way as _Recording.
                return ___Listening;
            }
            set
            {
                ___Listening = value;
                MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("setting too: {0}", value));
            }
        }

        public static void DoRecord()
        {
            MyDebug.DPrint_Output(DebugStuff.Global.sprintf("Start Recording --------------------------------------------"));

            // Sets _Recording and then blocks the calling thread until something else clears it.
            // The flag is checked every 3000 ms, so the method returns up to 3 s after the flag
            // drops; if it is cleared 1 s into a sleep, the method returns about 2 s later.
            _Recording = true;
            while (_Recording)
            {
                System.Threading.Thread.Sleep(3000);
            }
        }

        public static void DoPlay()
        {
            var ms = new System.IO.MemoryStream();

            MyDebug.DPrint_Output(DebugStuff.Global.sprintf("Listening done !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!"));
        }

        // grabBar Buttons

        public static eKeyBehavior myMicBut_GB(object o)
        {
            String indent = MyDebug.GetIndent();

            return eKeyBehavior.DoNothing;
        }


        // grabBar Buttons

        public static eKeyBehavior mySpeakerBut_GB(object o)
        {
            String indent = MyDebug.GetIndent();

            return eKeyBehavior.DoNothing;
        }
        // grabBar Buttons

        public static eKeyBehavior mySetHelpFlagBut_GB(object o)
        {
            if (o != null)
            {
                string indent = MyDebug.GetIndent();
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked {1}", indent, (o as MyBase)?.namedPtr));
                // Grab-bar version of mySetHelpFlagBut: it reads the grab bar's fileInfo only to
                // word the annotation and queues eHelpFlagBut with the grab bar.
                var MGbar = (o as MyBase)?.Get_myGrabBar();
                if (MGbar != null)
                {
                    if (MGbar.fileInfo.isHelpFlag)
                    {
                        APP.touchAnnotate_Add(indent, "Turn off Help-Hand flag for " + MGbar.fileInfo.FileName);
                    }
                    else
                    {
                        APP.touchAnnotate_Add(indent, "Turn On Help-Hand flag for " + MGbar.fileInfo.FileName);
                    }

                    MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked ", indent));

                    APP.addMyToDo(indent, APP.eToDo.eHelpFlagBut, MGbar);
                }
            }

            return eKeyBehavior.DoNothing;
        }
        public static eKeyBehavior mySetMarkedFileBut(object o)
        {
            if (o != null)
            {
                // Only row-stack senders are handled; any other object returns DoNothing and marks
                // nothing.
                if (o is MyRowStk)
                {
                    int index = (o as MyRowStk).myIndex;
                    MyRowStk rowStk = (MyRowStk)o;

                    MyFileInfo fi = rowStk.fileInfo;

                    string indent = MyDebug.GetIndent();
                    MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked  {1}", indent, rowStk.namedPtr));

                    if (fi != null)
                    {
                        MyLinkedList<MyFileInfo> list = new MyLinkedList<MyFileInfo>();

                        // The flag is flipped before the marked files are gathered, so a file that
                        // has just been marked is in the list alongside the files already marked.
                        fi.isMarked = !fi.isMarked;
                        MyDiagButton but = rowStk.GetChild_myDiagButton(eDiagCheckBoxType.Marked);

                        // Verify the share parents are the same beofre allowing them - do not want to mix parents
                        if (fi.isMarked)
                        {
                            // Marked files must share one parent. For example, if A in folder X is
                            // already marked and B in folder Y is clicked, the list holds A and B
                            // with different parents; the message box appears, B is unmarked
                            // again, and the method returns before the checkbox is redrawn.
                            getMarked_recur(indent, MyFileSystem.myRootFileInfo, list);
                            if (list.isValid(1))
                            {
                                // The first parent seen becomes the reference, and the others are
                                // compared by object identity, not by path. An item whose parent
                                // is null leaves the reference empty, so the next item's parent
                                // takes its place.
                                TMA_Cloud.MyFileInfo parent = null;
                                foreach (TMA_Cloud.MyFileInfo item in list)
                                {
                                    if (parent == null)
                                        parent = item.parent;

                                    if (!ReferenceEquals(parent, item.parent))
                                    {
                                        APP.SendMsgBox_OK(indent, "Only files/folers in the same"
                                          , "folder can be combined", MyForms.MyFormType.myDoNothing_OK);
                                        fi.isMarked = false;
                                        return eKeyBehavior.DoNothing;
                                    }
                                }
                            }
                        }
                        // Rebuilds the checkbox so it shows the new isMarked value.
                        setEntity_MarkedButton(indent, rowStk, fi.isMarked);

                        // While the marked list for the loaded folder passes isValid(1), the
                        // header shows open, copy and delete hints. Windows, Linux and isCrm add
                        // Ctrl key hints, and MAC adds Cmd hints; on any other platform the hint
                        // texts stay as a single space, so only the icons appear.
                        if (_this_.getMarked_fileInfo(indent, FS_CurrentInfoLoaded).isValid(1))
                        {

                            string s_open = " ";
                            string s_del = " ";
                            string s_copy = " ";
                            if (APP.isWin || APP.isLnx || APP.isCrm)
                            {
                                s_copy = " or <Ctrl-C>";
                                s_del = " or <del>";
                                s_open = " or <Enter>";
                            }
                            if (APP.isMAC)
                            {
                                s_copy = " or <Cmd-C>";
                                s_del = " or <del>";
                                s_open = " or <Enter>";
                            }

                            MyForms.Form_Picker.setHeaderHelpMessage(indent, "Have checked files. ",
                              Entity.But_FileOpen, s_open + " to open, ",
                              Entity.But_FileCopy, s_copy + " to copy.",
                              Entity.But_FileDelete, s_del + " to delete.");
                        }
                        else
                        {
                            MyForms.Form_Picker.clrHeaderHelpMessage(indent);
                        }
                        // The picker header is refreshed on both branches, so setting or clearing
                        // the hint shows up at once.
                        MyForms.Form_Picker._this_.refreshHeader(indent);
                    }
                    return eKeyBehavior.DoNothing;
                }
            }
            return eKeyBehavior.DoNothing;
        }


        // Icon Stuff
        public static void setEntity_MarkedButton(string indent, MyRowStk rowStk, Boolean marked = false)
        {
            // Replaces the checkbox instead of editing it. RemoveMe returns the old button's
            // index, and the new button is inserted at that index so its place in the row stays
            // the same. The new button is always kPicker_ListRow_H tall. Nothing happens if the
            // row has no Marked button or no fileInfo.
            MyDiagButton but = rowStk.GetChild_myDiagButton(eDiagCheckBoxType.Marked);
            if ((but != null) && (rowStk.fileInfo != null))
            {
                rowStk.fileInfo.isMarked = marked;
                int i = but.RemoveMe(indent, false);
                MyDiagButton hl = MakeMarkedButton(indent, rowStk.fileInfo, SysConst.kPicker_ListRow_H);
                rowStk.myAddChild(indent, hl, true, i);
                MyView_Stk.calcSizeLoc_withTempVS(indent, rowStk);
                APP.RefreshMe(indent, rowStk);
            }
        }

        public static void setEntity_HelpFlagButton(string indent, MyRowStk rowStk, Boolean isSet = false)
        {
            // Unlike the marked button, this one is updated in place: the file's flag is set, the
            // icon is swapped, and the background is reset. Nothing happens if the row has no Help
            // button or no fileInfo.
            MyDiagButton but = rowStk.GetChild_myDiagButton(eDiagCheckBoxType.Help);
            if ((but != null) && (rowStk.fileInfo != null))
            {
                rowStk.fileInfo.isHelpFlag = isSet;
                if (isSet)
                {
                    MyForms.setButton_icon(indent, but, Entity.Palm_Flagged);
                }
                else
                {
                    MyForms.setButton_icon(indent, but, Entity.Palm);
                }
                but.Set_myBackgroundColor(indent, null);
                APP.RefreshMe(indent, rowStk);
            }
        }



        // ListPickerFile Directory

        public static void getLastOpenDir_recur(string indent, MyLinkedList<MyFileInfo> list, ref TMA_Cloud.MyFileInfo lastOpenFi)
        {
            // Walks the tree depth first. Each open directory it meets is recorded and then
            // searched, so a later open sibling or a deeper open child overwrites the result. For
            // example, with A (open, holding open B) and then C (open), the result goes A, then B,
            // then C. If no open directory is found, lastOpenFi is left unchanged, so callers
            // start it at null.
            bool bDebug = true;

            // bDebug ends up false, so the trace prints in this method do not run.
            bDebug = false;
            for (int i = 0; i < list.Count; i++)
            {
                MyFileInfo fiOnList = list.AtIndex(i);
                if (bDebug)
                {
                    MyDebug.DPrint(DebugStuff.Global.sprintf("{0} fiOnList {1}    lastOpenFi: '{2}'", indent, fiOnList.ToString(), lastOpenFi?.FileName));

                }
                if ((fiOnList.isDirectory) && fiOnList.isOpen)
                {
                    lastOpenFi = fiOnList;
                    getLastOpenDir_recur(indent + "    ", fiOnList.getList, ref lastOpenFi);
                    if (bDebug)
                    {
                        MyDebug.DPrint(DebugStuff.Global.sprintf("{0} fiOnList {1}    lastOpenFi: '{2}'", indent, fiOnList.ToString(), lastOpenFi?.FileName));

                    }
                }
            }
            if (bDebug)
                MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}                   lastOpenFi: '{1}'", indent, lastOpenFi?.FileName));
        }

        public TMA_Cloud.MyFileInfo getFileEntryForDisplayedRow(string indent, int row)
        {

            // Maps a displayed row number to its file entry by handing the root list and the row
            // to getFileAtFlatIndex.
            return getFileAtFlatIndex(indent, MyFileSystem.myRootFileInfo.getList, row);
        }

        public static bool isAtTopLevel(string indent)
        {
            // Returns true only when getLastOpenDir_recur finds no open directory anywhere under
            // the root.
            bool isTopLevel = true;

            TMA_Cloud.MyFileInfo lastOpenFi = null;
            getLastOpenDir_recur(indent, MyFileSystem.myRootFileInfo.getList, ref lastOpenFi);
            if (lastOpenFi != null)
            {
                isTopLevel = false;
            }

            return isTopLevel;
        }

        public void doUpDir(string indent)
        {
            TMA_Cloud.MyFileInfo lastOpenFi = null;

            // Goes up one level by closing the deepest open directory. If that directory's parent
            // is still open, lastOpened_Dir is set to the closed directory; otherwise it is
            // cleared. For example, with Docs open and Work open inside it, Work is closed,
            // lastOpened_Dir becomes Work, and the reload shows Docs. When nothing is open,
            // nothing changes.
            getLastOpenDir_recur(indent, MyFileSystem.myRootFileInfo.getList, ref lastOpenFi);
            if (lastOpenFi != null)
            {
                if ((lastOpenFi.parent != null) && lastOpenFi.parent.isOpen)
                {
                    lastOpened_Dir = lastOpenFi;
                }
                else
                {
                    lastOpened_Dir = null;
                }
                lastOpenFi.isOpen = false;
                LoadPickerList_Root(indent);
            }
        }


        public void doHomeFolderBut(string indent)
        {
            // Resets the picker to the home view: it clears the directory stack, force-closes
            // every open directory, and removes the my-docs entries from the root. The loop runs
            // over a ToArray snapshot because Remove changes fi_list while it is being walked.
            lastOpened_Dir = null;
            DirStackList.Clear();
            //calls setFalse on all lastOpenerDir
            closeOpenDirs_Force(indent, MyFileSystem.myRootFileInfo);
            //remove from the list after close loop
            foreach (MyFileInfo fi in MyFileSystem.myRootFileInfo.fi_list.ToArray())
            {
                MyDebug.DPrint(DebugStuff.Global.sprintf("{0} at myRootFileInfo:  {1}", indent, fi.FileName));
                if (fi.isMyDocsFile)
                {
                    MyFileSystem.myRootFileInfo.Remove(fi);
                }
            }

            // After the old entries are removed, the top-level my-docs entries are added again,
            // the list is rebuilt, and the view is scrolled back to the start.
            getMyPicker().Get_myDocs_files_top(indent, MyFileSystem.myRootFileInfo);

            LoadPickerList_Root(indent);
            _myFilePickerList.my_ViewStk?.setScrollBy(indent, 0, 0);
        }
        public static eKeyBehavior doDirBackBut(object o)
        {
            string indent = "doBackDir: ";


            // Falls back to the picker's top my-docs directory when no my-docs directory has been
            // opened yet.
            if (Last_MyDocs_DirOpened_fi == null)
            {
                Last_MyDocs_DirOpened_fi = MyForms.Form_Picker.top_MyDocs_Directory;
            }

            if (Last_MyDocs_DirOpened_fi != null)
            {
                // Changes the stored entry itself: it is marked open, its FileID is set to
                // Guid.Empty, and its PathName is replaced by the path part of its own full name.
                // That same object is then loaded as the my-docs list.
                String dir = MyFileSystem.getPathPartOfFullPathName(Last_MyDocs_DirOpened_fi.PathName);
                Last_MyDocs_DirOpened_fi.isOpen = true;
                Last_MyDocs_DirOpened_fi.FileID = Guid.Empty;
                Last_MyDocs_DirOpened_fi.PathName = dir;

                getMyPicker().LoadMyDocs_PickerList(indent, Last_MyDocs_DirOpened_fi);
            }
            return eKeyBehavior.DoNothing;
        }

        public bool isLastOpenDir_ShareFile(string indent)
        {
            // True only when the deepest open directory, found as in doUpDir, is a share-file
            // directory; false when no directory is open.
            TMA_Cloud.MyFileInfo lastOpenFi = null;
            getLastOpenDir_recur(indent, MyFileSystem.myRootFileInfo.getList, ref lastOpenFi);
            if (lastOpenFi != null && lastOpenFi.isShareFile_Dir)
            {
                return true;
            }

            return false;
        }

        // refresh Directory
        public void doRefreshDir(string indent)
        {
            // Only queues a reload of all file info; the refresh happens when the to-do is
            // processed.
            APP.addMyToDo(indent, APP.eToDo.eReload_FileInfo_all);
        }



        public static void RegisterForFileExtension(String extension)
        {
        }


        public String GetDirName()
        {
            // With a null stack it returns " unknown dir ", and with an empty stack it returns
            // only the separator. If the top entry is a my-docs file, the result is its full
            // PathName plus the separator. Otherwise the display names of every non-root entry are
            // joined after a leading separator; with '/' as the separator, a stack of root,
            // Projects and Q3 gives "/Projects/Q3/".
            String str = SysConst.kSeparator.ToString();
            if (DirStackList == null)
            {
                return " unknown dir ";
            }
            if (DirStackList.Count > 0)
            {

                if (DirStackList.Last().isMyDocsFile)
                {
                    str = DirStackList.Last().PathName + SysConst.kSeparator;
                }
                else
                {
                    foreach (MyFileInfo fi in DirStackList)
                    {
                        if (fi.FileName != SysConst.kRoot_dirName)
                        {
                            str += fi.NicknameOrFilename;
                            str += SysConst.kSeparator;
                        }
                    }
                }
            }

            return str;
        }



        private static bool doMsg(string msg)
        {
            // Opens an OK message box with no title and always returns true.
            bool result = true;
            MyForms.OpenMsgBox_OKBut("", msg);
            return result;
        }
    }


}
