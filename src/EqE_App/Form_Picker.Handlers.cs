using System;
using DebugStuff;
using System.IO;
using static DebugStuff.Global;
using static EqE_App.MyForms;
namespace EqE_App
{
    public partial class MyForms
    {
        public partial class Form_Picker : MyForms.MyFormType
        {

#if true

            public class PendingCloudFileSave
            {
                public static MyLinkedList<TMA_Cloud.MyFileInfo> FI_PendingList = new MyLinkedList<TMA_Cloud.MyFileInfo>("") ;
                public static void clearAutoSave_Pending( string indent)
                {
                    FI_PendingList.Clear(indent); //This will tell the other thread to stop doing the autoSave
                }
                public static void setAutoSave_Pending(string indent, TMA_Cloud.MyFileInfo fi)
                {
                    if (APP.Debug_AutoSave == true)
                    {
                        sprintf("{0} {1}  ", indent, fi.ToString()).DPrint_Output();
                    }
                    if (FI_PendingList.Contains(fi) == false)
                    {
                        FI_PendingList.Add(fi);
                    }
                }
                public static void doTheAutoSave(string indent)
                {
                    if (APP.isValid(FI_PendingList) == true)
                    {
                        foreach (var fi in FI_PendingList.ToArrayClear())
                        {
                            if (APP.Debug_AutoSave == true)
                            {
                                sprintf("{0} AutoSave Cloud: {1}  ", indent, fi.FileName).DPrint();
                                sprintf("{0} Save to cloud: {1}  {2}  ", indent, fi.Modified, fi.ToString()).DPrint();
                            }

                            string fn = MyFileSystem.GetLocalFile(indent, fi);
                            if (APP.isValid(fn) == true)
                            {
                                if (APP.Debug_AutoSave == true)
                                {
                                    sprintf("{0} AutoSave Cloud: {1}  {2}", indent, fi.FileName, fn).DPrint_Output(MyDebug.kNoTrim);
                                }
                                if (TMA_Cloud.xCloud.Push_CloudFile(indent, fi, fn, out string rc) == false)
                                {
                                    sprintf("{0} Unable to Send {1}  ", indent, rc).DPrint();
                                    sprintf("{0} Unable to Send {1}  ", indent, fi.FileName).DPrint();
                                }
                            }
                        }
                    }
                }
            } // End of class PendingCloudFileSave
#endif
            #region File System stuff 

            public enum eDoing { none, eFileOpen, eNewDir, eNewFileName, eNewFile} ;

            public static void BT_Clk__fsOpenBut(string indent)
            {
                sprintf("{0}",indent).DPrint();

                _this_.TurnMsg_On(indent, "Please wait", "Opening files", false);
                APP.addMyToDo(indent, APP.eToDo.eFS_OpenFile);

            }
            public static void BT_Clk__fsDeleteBut(string indent)
            {
            }

           

            public static void BT_Clk__fsRenameBut(string indent)
            {
            }

            /// <summary>
            /// Renames the file or folder selected in the list: the Enter form asks for the new name.
            /// </summary>
            public static void fsRenameBut_sync(string indent)
            {
                TMA_Cloud.MyFileInfo fi = APP.getFilePicker(indent)?.getFileFromPickerList(indent);
                if (fi == null)
                {
                    APP.SendMsgBox_OK(indent, "No file or", "folder selected");
                    return;
                }
                MyForms.buildAndOpen(indent, Form_Enter._this_, 0, false, false);
                Form_Enter._this_.setupRename(indent, fi);
            }

            /////////////////////////////////////////////////////////////////////////////////////////

            public static int numberOnList(string indent, MyLinkedList<TMA_Cloud.MyFileInfo> list)
            {
                int cnt = 0;
                numberOnList_recur(indent, list, ref cnt);
                return cnt;
            }

            private static void numberOnList_recur(string indent, MyLinkedList<TMA_Cloud.MyFileInfo> list, ref int cnt)
            {
                if (APP.isValid(list) == true)
                {
                    var fe = new MyForEach<TMA_Cloud.MyFileInfo>(list.ToArray());
                    for (; fe.inRange; fe.next())
                    {
                        cnt = cnt + 1;
                        var fi = fe.current;
                        if (fi.Count > 0)
                        {
                            //for each subitem, make string with spaces before it
                            numberOnList_recur(indent + "   ", fi.fi_list, ref cnt);
                        }
                    }
                }
            }
            public static void BT_Clk__fsPasteBut(string indent)
            {
            }
            public static bool onOK_doPaste(string indent)
            {
                string alert_str = "";
                string msg_str0 = "";
                string msg_str1 = "";
                string msg_str2 = "";
                TMA_Cloud.MyFileInfo fi = APP.getFilePicker(indent).getFileFromPickerList(indent);

                if (fi != null)
                {
                    if (fi.isInShareFileDir == true)
                    {
                        alert_str = "This folder contains links to other users files";
                        msg_str0 = "with the 'Share' checkbox set and the user has ";
                        msg_str1 = sprintf("set {0} access in the Register Groups page.", MyCntx.Current_Login.UserName);
                        msg_str2 = "Paste not allowed";
                    }
                    else if (fi.isReadOnly("") == true)
                    {
                        alert_str = "Paste not allowed";
                        msg_str0 = "in read-only folder";
                    }

                    if (APP.isValid(alert_str) == true)
                    {
                        APP.SendMsgBox_OK(indent, alert_str, msg_str0, msg_str1, msg_str2, MyFormType.myDoNothing_OK);
                    }
                    else
                    {
                        APP.addMyToDo(indent, APP.eToDo.eFS_PasteFile);
                    }
                }
                else
                {
                    APP.SendMsgBox_OK(indent, "No folder selected", MyFormType.myDoNothing_OK);
                }
                return true;
            }

            public static void BT_Clk__fsNewFileBut(string indent)
            {
                APP.addMyToDo(indent, APP.eToDo.eFS_NewFile);
            }
            public static bool isNullOrRoot(TMA_Cloud.MyFileInfo fi)
            {
                if (fi == null)
                    return true;
                if (fi.parent == null)
                    return true;
                return false;
            }

            #endregion File System stuff

            ////////////////////////////////////////////////////
            #region Buttons

            public static void BT_Clk__homeBut(string indent)
            {
                APP.addMyToDo(indent, APP.eToDo.eOpenHomePage, _this_.theType);
            }

            public static void BT_Clk__multiSelectBut(string indent)
            {

            }

            public static void BT_Clk__connectedBut(string indent)
            {
                MyForms.doConnectedButton(MyDebug.GetIndent(), _this_.theType);
            }

            public static void BT_Clk__backBut(string indent)
            {
                MyForms.doBackButton(indent, _this_.theType);
            }
            public static void BT_Clk__hamburgerBut(string indent)
            {
                MyForms.doHamburgerButton(indent, _this_.theType);
            }


            public static void BT_Clk__contactsBut(string indent)
            {
                MyForms.doContactsButton(MyDebug.GetIndent(), _this_);
            }

            // clicking on the MyApp icon on the header bar
            public static void PN_Clk__iconPanel(string indent)
            {
                MyForms.doIconButton();
            }

            // clicking on the header bar, but not on a button
            public static void PN_Clk__headerPnl(string indent)
            {
                _this_.clearListSelections(indent);
            }
            // clicking of the content panel, but not on a button or the list
            public static void PN_Clk__contentPnl(string indent)
            {
            }

            //////////////////////////////////////////////
            public static void BT_Clk__helpBut(string indent)
            {
                doHelpButton(indent, _this_.theType);
            }

            public static void PN_Clk__mainPnl(string indent)
            {
                _this_.clearListSelections(indent);

            }

            /// <summary>
            /// clicking on the file system list, but not on one of the items
            ///  or empty space
            /// </summary>
            public static void PN_Clk__fsListPnl(string indent)
            {
            }
            public static void PN_Clk__buttonPnl(string indent)
            {
                _this_.clearListSelections(indent);

            }

            ////////////////////////////////////////////
            #endregion
            public static void PN_Clk__iconWait(string indent)
            {
                _this_.clearListSelections(indent);

            }
            public static void PN_Clk__waitPnl(string indent)
            {
                _this_.clearListSelections(indent);

            }
            public static void PN_Clk__msgIcon(string indent)
            {
                _this_.clearListSelections(indent);

            }
            public static void PN_Clk__msgPnl(string indent)
            {
                _this_.clearListSelections(indent);

            }

            public static void PN_Clk__saveAsPnl(string indent)
            {
                _this_.clearListSelections(indent);

            }


            public static void BT_Clk__dirUpBut(string indent)
            {
                _myFilePicker.doUpDir(indent);
                _this_.refreshMe(indent);
                _this_._myHeaderPnl.refreshMe_BM(indent);
            }

            public static void BT_Clk__browseDevBut(string indent)
            {
                _this_.TurnMsg_On(indent, "Please wait.", "Opening....", defaultOnOK, false);
                APP.addMyToDo(indent, APP.eToDo.eOpenPickerFile);
                _this_.refreshMe(indent);
                _this_._myHeaderPnl.refreshMe_BM(indent);
            }

            public static void BT_Clk__recentsBut(string indent)
            {
                doRecentsButton(indent, MyForms.eForms.eForm_Picker);
            }

            public static void TB_Foc__dirPathTB(string indent) { }
            public static void TB_Unfoc__dirPathTB(string indent) { }
            public static void TB_Chngd__dirPathTB(string indent) { }
            public static void TB_Chngd__saveAsTB(string indent) { }

            public static void BT_Clk__name_CB(string indent) { }

            public static void PN_Clk__listHeaderPnl(string indent) { }


            public override bool Click_Handler(string indent, string method_str)
            {
                bool rc = true;
                sprintf("{0} method_str:  {1}  ", indent, method_str).DPrint();
                switch (method_str)
                {
                    case "Form_Picker_LB_Clk__nameLbl":
                        DateAscending = false;
                        var fp = APP.getFilePicker(indent);
                        if (fp == null)
                            break;
                        fp.LoadPickerList_Root(indent);

                        break;
                    case "Form_Picker_BT_Clk__backBut":

                        BT_Clk__backBut(indent);
                        break;
                    case "Form_Picker_BT_Clk__forwardBut":
                        MyForms.doForwardButton(indent);
                        break;

                    case "Form_Picker_BT_Clk__hamburgerBut":
                        BT_Clk__hamburgerBut(indent);
                        break;

                    case "Form_Picker_BT_Clk__contactsBut":
                        BT_Clk__contactsBut(indent);
                        break;

                    case "Form_Picker_BT_Clk__keyboardBut":
                        BT_Clk__keyboardBut(indent);
                        break;

                    case "Form_Picker_BT_Clk__homeBut":
                        BT_Clk__homeBut(indent);
                        break;

                    case "Form_Picker_BT_Clk__cancelBut":
                        BT_Clk__cancelBut(indent);
                        break;

                    case "Form_Picker_BT_Clk__connectedBut":
                        BT_Clk__connectedBut(indent);
                        break;


                    /////////////////////////////////////////

                    case "Form_Picker_BT_Clk__fsCopyBut":

                        if (_myFsList.checkForcedScrolling(indent) == true)
                            break;

                        BT_Clk__fsCopyBut(indent);

                        break; // clicking on the Copy button

                    case "Form_Picker_BT_Clk__fsDeleteBut":

                        if (_myFsList.checkForcedScrolling(indent) == true)
                            break;

                        BT_Clk__fsDeleteBut(indent);

                        break; // clicking on the fsDelete button

                    case "Form_Picker_BT_Clk__fsNewFileBut":

                        if (_myFsList.checkForcedScrolling(indent) == true)
                            break;

                        BT_Clk__fsNewFileBut(indent);

                        break; // Create a file button

                    case "Form_Picker_BT_Clk__fsPasteBut":

                        if (_myFsList.checkForcedScrolling(indent) == true)
                            break;

                        BT_Clk__fsPasteBut(indent);

                        break; // clicking on the Paste button

                    case "Form_Picker_BT_Clk__fsRenameBut":

                        if (_myFsList.checkForcedScrolling(indent) == true)
                            break;

                        BT_Clk__fsRenameBut(indent);

                        break; // clicking on the fsRename button

                    case "Form_Picker_BT_Clk__fsOpenBut":
                        if (_myFsList.checkForcedScrolling(indent) == true)
                            break;

                        BT_Clk__fsOpenBut(indent);
                        break;

                    case "Form_Picker_BT_Clk__restoreBut":

                        if (_myFsList.checkForcedScrolling(indent) == true)
                            break;

                        BT_Clk__restoreBut(indent);
                        break;

                    case "Form_Picker_BT_Clk__emptyTrashBut":

                        if (_myFsList.checkForcedScrolling(indent) == true)
                            break;

                        BT_Clk__emptyTrashBut(indent);
                        break;

                    case "Form_Picker_BT_Clk__trashBut":

                        if (_myFsList.checkForcedScrolling(indent) == true)
                            break;

                        BT_Clk__trashBut(indent);
                        break;

                    case "Form_Picker_BT_Clk__newRecentsBut":

                        if (_myFsList.checkForcedScrolling(indent) == true)
                            break;

                        BT_Clk__recentsBut(indent);
                        break;

                    case "Form_Picker_BT_Clk__dirUpBut":
                        BT_Clk__dirUpBut(indent);
                        break;

                    case "Form_Picker_BT_Clk__newBrowseBut":
                        BT_Clk__browseDevBut(indent);
                        break;

                    case "Form_Picker_BT_Clk__pickerDone":
                        BT_Clk__pickerDoneBut(indent);
                        break;

                    case "Form_Picker_BT_Clk__upBut":
                        MyKey.My_KeyUp(null);
                        break;

                    case "Form_Picker_BT_Clk__downBut":
                        MyKey.My_KeyDown(null);
                        break;

                    case "Form_Picker_BT_Clk__backspaceBut":

                        MyKey.MyBackspace(null);
                        break;

                    case "Form_Picker_BT_Clk__enterBut":

                        MyKey.MyEnter(null);
                        break;

                    case "Form_Picker_BT_Clk__helpBut":
                        BT_Clk__helpBut(indent);
                        break;

                    case "Form_Picker_LV_Clk__fsList":
                        LV_Clk__fsList(indent);
                        break; // clicking on one of the files in the list box

                    case "Form_Picker_LV_RtClk__fsList":
                        LV_RtClk__fsList(indent);
                        break; // right clicking on one of the files in the list box

                    case "Form_Picker_PN_Clk__contentPnl":
                        PN_Clk__contentPnl(indent);
                        break;

                    case "Form_Picker_PN_Clk__fsListPnl":
                        PN_Clk__fsListPnl(indent);
                        break;

                    case "Form_Picker_PN_Clk__headerPnl":
                        PN_Clk__headerPnl(indent);
                        break;

                    case "Form_Picker_PN_Clk__iconPanel":
                        PN_Clk__iconPanel(indent);
                        break;

                    case "Form_Picker_PN_Clk__listHeaderPnl":
                        PN_Clk__listHeaderPnl(indent);
                        break;

                    case "Form_Picker_PN_Clk__mainPnl":
                        PN_Clk__mainPnl(indent);
                        break;

                    case "Form_Picker_PN_Clk__saveAsPnl":
                        PN_Clk__saveAsPnl(indent);
                        break;

                    case "Form_Picker_TB_Chngd__dirPathTB":
                        TB_Chngd__dirPathTB(indent);
                        break;

                    case "Form_Picker_TB_Chngd__saveAsTB":
                        TB_Chngd__saveAsTB(indent);
                        break;

                    case "Form_Picker_TB_Foc__dirPathTB":
                        TB_Foc__dirPathTB(indent);
                        break;

                    case "Form_Picker_TB_Unfoc__dirPathTB":
                        TB_Unfoc__dirPathTB(indent);
                        break;

                    case "Form_Picker_BT_Clk__vid1BT":
                        MyForms.Form_Signin.BT_Clk__vid_1_But(indent);
                        break;

                    case "Form_Picker_PN_Clk__msgInnerPnl":
                        // just an empty button to catch the clicks near the message.
                        break;

                    default:
                        if ((method_str.Contains("_LB_Clk__") == true)
                           || (method_str.Contains("_PN_Clk__") == true)
                           || (method_str.Contains("_TB_Chngd__") == true)
                           || (method_str.Contains("_TB_Foc__") == true)
                           || (method_str.Contains("_TB_Unfoc__") == true)
                           )
                        {
                            ;
                        }
                        else
                        {
                            rc = false;
                        }
                        break;
                }


                return rc;
            }
        }
    }
}
