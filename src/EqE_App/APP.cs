using System;
using System.Threading;
using System.Diagnostics;

using TMA_Cloud;
using DebugStuff;

namespace EqE_App
{
    public static partial class APP
    {

        /// <summary>
        /// Handles at most one task per call. It returns false at once on an empty queue. Otherwise
        /// it dequeues the head and returns true for every kind except eDoNothing, even when the
        /// task is dropped for lack of sign-in or throws. Example: a queued eFS_Delete with nobody
        /// signed in is removed, logs "Not signed in" and returns true, so the next call moves on
        /// to the following task.
        /// </summary>
        static public bool HandleToDoTasks(String indent)
        {
            bool done_processing = false;
            // Checking the count before Dequeue keeps an empty queue from being touched; in that
            // case the method reports that nothing was processed.
            if (ToDoSync_FIFO.Count == 0)
            {
                return done_processing;
            }

            bool doIsDone = true;
            doIsDone = false;

            // The task leaves the queue before any check below, so every return path has already
            // consumed it and nothing here puts a rejected task back.
            MyToDo toDo = ToDoSync_FIFO.Dequeue();

            indent = toDo._myIndent;
            indent = toDo.namedPtr + "[" + ToDoSync_FIFO.Count + "]: ";
            doIsDone = doIsDone && toDo._myToDo != eToDo.eBM_mouse;
            if (doIsDone)
            {
                if (toDo._myToDo != eToDo.eDoNothing)
                MyDebug.DPrint(Global.sprintf("{0}Process HandleToDoTasks =======  {1} ===============================================================================",
                    indent, toDo.ToString()));
            }

            if (toDo._myToDo != eToDo.eDoNothing)
            {
                done_processing = true;
            }

            try
            {
                // The kind is switched on twice. This first pass either rejects sign-in-dependent
                // kinds or finishes a handful of kinds and returns early. Every other kind breaks
                // out and goes on to the second switch.
                switch (toDo._myToDo)
                {
                    // these need a signed in user
                    case eToDo.ePickAppendFile:
                    case eToDo.eSetButton_Connected:
                    case eToDo.eOpenFile:
                    case eToDo.eSwipeHistory:
                    case eToDo.eSwipeNotice:
                    case eToDo.eUpdateFilesAfterPing:
                    case eToDo.eOnFormOpen:
                    case eToDo.eFS_NewFile:
                    case eToDo.eFS_SaveAs:
                    case eToDo.eFS_MatrixRxC:
                    case eToDo.eFS_Rename:
                    case eToDo.eFS_CopyFileOrDir:
                    case eToDo.eFS_OpenFile:
                    case eToDo.eFS_Delete:
                    case eToDo.eFS_PasteFile:
                    case eToDo.eFS_Restore:
                    case eToDo.eFS_EmptyTrash:
                    case eToDo.eFS_Trash:
                    case eToDo.eFS_Export:
                    case eToDo.eFS_Import:
                    case eToDo.eDBA_UndeleteFiles:
                    case eToDo.eDBA_GetUsers:
                    case eToDo.eDBA_GetUserFiles:
                    case eToDo.eDBA_GetUsersOrgs:
                        // Kinds that pass this gate continue into the second switch. Several of
                        // them, namely eSwipeNotice, eUpdateFilesAfterPing, eFS_Export, eFS_Import
                        // and the eDBA_ kinds, have no case there, so they fall to its default and
                        // are handed to the top form's ProcessKey.
                        if (!MyCntx.isSignedIn())
                        {
                            MyDebug.DPrint(Global.sprintf("{0}Not signed in: ", indent));
                            return done_processing;
                        }
                        break;

                    case eToDo.eRedrawRow:
                        {
                            // The row's entry in MyBitmapCache is cleared first and the row is
                            // refreshed after. The assertion records that _myRow is expected to be
                            // a row object for this kind.
                            MyBitmapCache.ClearGraphicsBM(indent, toDo._myRow);

                            MyDebug.DoAssert(toDo._myRow != null,
                                "Must have valid eqRow, eqRowCmt or eqRowDrw here, got: " + toDo._myRow?.namedPtr);

                            RefreshMe(indent, toDo._myRow);
                            return done_processing;
                        }

                    // These kinds each make a single call and return here, so they never reach the
                    // second switch or its ProcessKey fallback.
                    case eToDo.eCurrentKeyHighlightOff:
                        Key_HighLight_TurnOff(indent);
                        return done_processing;

                    case eToDo.eRefreshMB:
                        RefreshMe(indent, toDo._myBase); 
                        return done_processing;

                    case eToDo.eMouseBackBut:
                        MyForms.doBackButton(indent, toDo._myForm);
                        return done_processing;
                }

                switch (toDo._myToDo)
                {
                    // Both kinds do no work. ePickAppendFile gets here only after passing the
                    // sign-in gate above.
                    case eToDo.eDoNothing:              break;                  // do nothing
                    case eToDo.ePickAppendFile:         break;
                    case eToDo.eDoNothing_1sec:
                        MyDebug.DPrint(Global.sprintf("{0}sleep for 1 sec", indent));
                        // The sleep blocks whichever thread is running this method for 1000 ms,
                        // and the next queued task waits until this call returns.
                        Thread.Sleep(1000);
                        MyDebug.DPrint(Global.sprintf("{0}After sleep", indent));
                        break;

                    case eToDo.eSendBugReport:
                        MyForms.Form_BugReport.doSendReport(indent);
                        break;
                        
                    case eToDo.eDoSplashScreen:
                        // DoSplashScreenOnce makes the waiting form open only on the first
                        // eDoSplashScreen; later requests only clear the flag again.
                        if (DoSplashScreenOnce)
                        {
                            DoSplashScreenOnce = false;
                            MyForms.Form_Waiting.makeInstance(indent);
                            MyForms.Form_Waiting waiting = MyForms.Form_Waiting._this_;
                            if (waiting != null)
                            {
                                MyForms.buildAndOpen(indent, waiting, 0, false, false);
                                // The waiting form's rectangle is set to the main window's width
                                // and height on the UI thread, after buildAndOpen has opened the
                                // form.
                                MyThread.myRunOnUIThread(() =>
                                {
                                    waiting.myRect = new MyRectangle(MyMainWindow.MyWidth, MyMainWindow.MyHeight);
                                },
                                "HandleToDoTasks");
                            }
                        }
                        DoSplashScreenOnce = false;

                        done_processing = true;
                        break;

                    case eToDo.eMakePDF:
                        // _myBase is cast to MyPage, so a task carrying another type throws
                        // InvalidCastException here, which the outer catch logs.
                        MyPage._getPdfFromCloud(indent, toDo._myString, (MyPage)toDo._myBase,
                            toDo._myString_1);
                        break;
                    case eToDo.eFileDrop:
                        MyFileSystem.myFS_DoFileDrop(indent, toDo._myStrList);
                        break;

                    // all keys we should not process if the menu is open directly
                    case eToDo.eButton_Up:
                    case eToDo.eButton_Down:
                    case eToDo.eButton_Left:
                    case eToDo.eButton_Right:
                    case eToDo.eButton_Space:
                        {
                            MyForms.MyFormType form;
                            // With no menu on top, the form gets the arrow or space key. With a
                            // menu on top, menuControl gets the first chance, and the form
                            // receives the key only if menuControl returns false and a form
                            // exists.
                            if (!isCheckTopForMenu(indent, out form))
                            {
                                form.ProcessKey(indent, toDo);
                            }
                            else if (!menuControl(indent, toDo._myToDo) && form != null)
                            {
                                form.ProcessKey(indent, toDo);
                            }
                        }
                        break;

                    case eToDo.eButton_Tab_Shifted:
                    case eToDo.eButton_PgUp:
                    case eToDo.eButton_PgDn:
                    case eToDo.eButton_Tab:
                    case eToDo.eButton_Ctrl_Plus:
                    case eToDo.eButton_Ctrl_Minus:
                    case eToDo.eButton_Slash:
                    case eToDo.eButton_Ctrl_Shift_S:
                    case eToDo.eButton_Ctrl_A:
                    case eToDo.eButton_Ctrl_C:
                    case eToDo.eButton_Ctrl_S:
                    case eToDo.eButton_Ctrl_V:
                    case eToDo.eButton_Ctrl_X:
                    case eToDo.eButton_Ctrl_Y:
                    case eToDo.eButton_Ctrl_Z:
                    case eToDo.eButton_Ctrl_P:
                    {
                            MyForms.MyFormType form;
                            // These keys go to the form only when no menu is on top. While a menu
                            // is on top they are dropped without any handling.
                            if (!isCheckTopForMenu(indent, out form))
                            {
                                form.ProcessKey(indent, toDo);
                            }
                        }
                        break;

                    case eToDo.eButton_Escape:
                        {
                            MyForms.MyFormType form;
                            // Escape resets the form's navigation, passes the key to the form, and
                            // then tries to close dialogs. Only when closeDialogsOnEscape returns
                            // false are the topmost page's selections cleared, and the form is
                            // redrawn in both cases.
                            if (!isCheckTopForMenu(indent, out form) && form != null)
                            {
                                form.Nav_reset(indent);
                                form.ProcessKey(indent, toDo);
                                if (!closeDialogsOnEscape("esc: "))
                                {
                                    MyPage page = getTopmostMyPage();
                                    if (page != null)
                                    {
                                        page.clearSelections(indent);
                                    }
                                }
                                form.refreshMe(indent);
                            }
                            // AllMenus_Off runs on every Escape, including when a menu is on top
                            // and the form branch above was skipped, so Escape always dismisses
                            // menus.
                            AllMenus_Off(indent);
                        }
                        break;

                    case eToDo.eButton_Enter:
                        {
                            MyForms.MyFormType form;
                            // With a menu on top, Enter goes to menuControl first and to the form
                            // only if that returns false. The break keeps the message-panel and
                            // form handling below from running.
                            if (isCheckTopForMenu(indent, out form))
                            {
                                if (!menuControl(indent, toDo._myToDo))
                                {
                                    if (form != null)
                                        form.ProcessKey(indent, toDo);
                                }
                                break;
                            }

                            // A visible message panel takes Enter before the form. Its optional OK
                            // callback runs, the panel is turned off, and the form never sees this
                            // key press.
                            if (form != null && form._myMsgPnl != null && form._myMsgPnl.isVisible())
                            {
                                if (form._myMsgOKBut_func != null)
                                    form._myMsgOKBut_func(indent);
                                form.TurnMsg_Off(indent);
                                break;
                            }
                            MyDebug.DPrint(Global.sprintf("{0}{1}  enter key", indent, form?.NamedPtr));
                            if (form != null)
                                form.ProcessKey(indent, toDo);
                        }
                        break;

                    case eToDo.eButton_Delete:
                        {
                            MyForms.MyFormType form;
                            // Delete is passed on only when no menu is on top and a form exists;
                            // otherwise it is ignored.
                            if (!isCheckTopForMenu(indent, out form))
                            {
                                if (form != null)
                                    form.ProcessKey(indent, toDo);
                            }
                        }
                        break;

                    case eToDo.eHelpFlagBut:
                        {
                            MyRowStk rs = null;
                            MyGrabBar gb = null;
                            MyFileInfo files = null;
                            // The flag belongs to the file info of either a picker list row
                            // (MyRowStk) or an editor grab bar (MyGrabBar). Any other _myBase type
                            // leaves files null, and the case ends without doing anything.
                            if (toDo._myBase is MyRowStk)
                            {
                                rs = (MyRowStk)toDo._myBase;
                                files = rs.fileInfo;
                            }
                            else if (toDo._myBase is MyGrabBar)
                            {
                                gb = (MyGrabBar)toDo._myBase;
                                files = gb.fileInfo;
                            }

                            MyDebug.DPrint(Global.sprintf("{0}eToDo.eHelpFlagBut:  {1}",
                                indent, files?.ToString()));
                            if (files == null)
                                break;

                            // The flag is toggled on the file info before the server call, and
                            // SetHelpFlag reads the new value from it. When SetHelpFlag returns
                            // false, the case stops before any button is changed.
                            files.isHelpFlag = !files.isHelpFlag;
                            bool help_flag = files.isHelpFlag;
                            if (!xCloud.SetHelpFlag(indent, files))
                                break;

                            MyDiagButton diag;

                            // Row stacks and grab bars keep the button in different places: a row
                            // stack uses its Help child button, a grab bar uses _myHelpFlagButton.
                            // Example: if isHelpFlag goes from false to true, the button's icon
                            // becomes Palm_Flagged.
                            if (rs != null)
                            {
                                diag = rs.GetChild_myDiagButton(eDiagCheckBoxType.Help);
                                if (diag == null)
                                    break;


                                if (files.isHelpFlag)
                                {
                                    MyForms.setButton_icon(indent, diag, Entity.Palm_Flagged);
                                }
                                else
                                {
                                    MyForms.setButton_icon(indent, diag, Entity.Palm);
                                }
                                RefreshMe(indent, rs);

                                MyBase parent = rs._myParent;
                                parent?.DumpAll(indent + "After-helpFlagButton-2: ");

                                break;
                            }

                            if (gb != null)
                            {
                                if (doIsDone) 
                                    MyDebug.DPrint(Global.sprintf("{0} fi: {1}", indent, 
                                        (files != null) ? files.ToString() : "is null"));
                                MyDiagButton button = gb._myHelpFlagButton;
                                if (button == null)
                                    break;

                                if (doIsDone) 
                                    MyDebug.DPrint(Global.sprintf("{0} change the button to {1}", indent, files.isHelpFlag));

                                if (files.isHelpFlag)
                                {
                                    MyForms.setButton_icon(indent, button, Entity.Palm_Flagged);
                                }
                                else
                                {
                                    MyForms.setButton_icon(indent, button, Entity.Palm);
                                }

                                // For a grab bar the parent is refreshed, not the grab bar itself,
                                // so the whole container around the button is redrawn.
                                RefreshMe(indent, gb._myParent);

                                MyBase myParent = gb._myParent;

                                myParent?.DumpAll(indent + "After-helpFlagButton-3: ");

                                break;
                            }
                        }
                        break;


                    case eToDo.eScrollWheel:
                        MyForms.MyFormType.doScrollWheel(indent, toDo._myForm, toDo._myInt);
                        break;
                    case eToDo.eScrollWheelSelectRect_down:
                        // Only the first scroll event of a selection stores the start row. Later
                        // events keep that anchor while doScrollWheelSelectRect extends the
                        // selection.
                        if (SelectionRect_SavedStartRow == null)
                            SelectionRect_SavedStartRow = toDo._myBase;
                        // The last argument gives the direction: false for the _down kind and true
                        // for the _up kind.
                        MyForms.Form_Editor.doScrollWheelSelectRect(indent, toDo._myInt, false);
                        break;

                    case eToDo.eScrollWheelSelectRect_up:
                        if (SelectionRect_SavedStartRow == null)
                            SelectionRect_SavedStartRow = toDo._myBase;
                        MyForms.Form_Editor.doScrollWheelSelectRect(indent, toDo._myInt, true);
                        break;

                    case eToDo.eBM_mouseBack:
                        // eBM_mouseBack calls its action directly, without the hover merging and
                        // action logging that eBM_mouse does.
                        if (toDo._myMouseAction != null)
                            toDo._myMouseAction(indent, toDo._myPoint, toDo._myT, toDo._myB, toDo._myB1);
                        break;

                    case eToDo.eBM_mouse:
                        // The task name is added to the indent, so debug lines from the action it
                        // calls are tagged with it.
                        indent += toDo.namedPtr + ": ";
                        if (toDo._myMouseAction != null)
                        {
                            // Hover events are recognized by comparing the delegate's target
                            // method name as a string. Renaming BM_doMouseHover_sync would quietly
                            // stop the merging below.
                            if (toDo._myMouseAction.Method.Name == "BM_doMouseHover_sync")
                            {
                                if (ToDoSync_FIFO.Count > 0)
                                {
                                    // Runs of queued hovers are merged into one. Example: with
                                    // hover B then click C waiting behind the current hover A, the
                                    // loop dequeues B and stops at C. Only B's action runs, and C
                                    // stays queued for the next call.
                                    for (MyToDo next = ToDoSync_FIFO.Next(); next != null; next = ToDoSync_FIFO.Next())
                                    {
                                        if ((next._myToDo != eToDo.eBM_mouse) ||
                                            (next._myMouseAction == null) ||
                                            (next._myMouseAction.Method.Name != "BM_doMouseHover_sync"))
                                            break;

                                        toDo = ToDoSync_FIFO.Dequeue();
                                    }
                                }

                                if (toDo._myMouseAction != null)
                                    toDo._myMouseAction(indent, toDo._myPoint, toDo._myT, toDo._myB, toDo._myB1);

                                break;
                            }

                            // Leave events run without being logged, which keeps the frequent
                            // leave actions out of the debug output.
                            if (toDo._myMouseAction.Method.Name != "BM_doMouseLeave_sync")
                            {
                                MyDebug.DPrint(Global.sprintf("{0}action:   {1}", indent, toDo._myMouseAction.Method.Name));
                            }
                            if (toDo._myMouseAction != null)
                                toDo._myMouseAction(indent, toDo._myPoint, toDo._myT, toDo._myB, toDo._myB1);
                            break;
                        }

                        // The delegate kinds are tried in a fixed order: the point action, then
                        // the object action, then the int action. Only the first non-null one
                        // runs.
                        if (toDo._myMouseAction_obj != null)
                        {
                            if (toDo._myMouseAction_obj != null)
                                toDo._myMouseAction_obj(indent, toDo._myObject, toDo._myPoint);
                            break;
                        }

                        if (toDo._myMouseAction_int != null)
                        {
                            if (toDo._myMouseAction_int != null)
                                toDo._myMouseAction_int(indent, toDo._myInt);

                            break;
                        }

                        // A mouse task that has none of the three delegates is only logged.
                        MyDebug.DPrint(Global.sprintf("{0}no action defined:   {1} ", indent, toDo.ToString()));
                        break;

                    case eToDo.eSyncMethod:
                        // The success method gets the indent stored in the task, not the one built
                        // at the top of this call.
                        if (toDo._mySuccessMethod != null)
                            toDo._mySuccessMethod(toDo._myIndent);
                        break;

                    case eToDo.eReload_FileInfo_all:
                        {
                            MyDebug.DPrint_Output(Global.sprintf("{0} eReload_FileInfo_all: ", indent));
                            bool local_only = false;
                            // With no file picker, nothing is reloaded and no wait message is
                            // shown.
                            MyFilePicker fpicker = MyFilePicker.getMyPicker();

                            if (fpicker == null)
                            {
                                break;
                            }

                            // The wait message is turned on here and turned off near the end of
                            // this case, after the list has been rebuilt and the last folder
                            // reopened.
                            MyForms.Form_Picker._this_.TurnMsg_On(indent, "Please Wait", "Re-loading file lists");

                            // The cloud list is fetched first and the picker root is rebuilt from
                            // it. The last opened folder is then looked up again by FileID,
                            // because the old file info objects are replaced.
                            // The trash listing, when it is the one shown and holds something, stays shown.
                            bool showingTrash = MyFilePicker.isTrashDir && MyFileSystem.myRecycledInfo.Count > 0;
                            fpicker.UpdateCloudFileList(indent, local_only);

                            if (showingTrash) fpicker.LoadPickerList_FI(indent, MyFileSystem.myRecycledInfo);
                            else fpicker.LoadPickerList_Root(indent);

                            // Writes the rebuilt root file-info tree to debug output.
                            fpicker.DumpFileInfo_recur(indent, MyFileSystem.myRootFileInfo);

                            // The previously opened folder is reopened only when the root listing
                            // is shown and its FileID still appears in the new tree; otherwise the
                            // root listing stays.
                            if (!showingTrash && MyFilePicker.lastOpened_Dir != null)
                            {
                                MyFileInfo lastDir = MyFilePicker.FindFileInfo_forFileID(indent, MyFileSystem.myRootFileInfo, MyFilePicker.lastOpened_Dir.FileID);
                                if (lastDir != null)
                                {
                                    fpicker.OpenFile_sync(indent, lastDir);
                                }
                            }
                            // lastOpened_Dir is cleared on every path through this case, so a
                            // later reload has nothing to reopen unless something sets it again.
                            MyFilePicker.lastOpened_Dir = null;

                            MyForms.Form_Picker._this_.TurnMsg_Off(indent);
                            MyForms.Form_Picker._this_.refreshMe(indent);

                            MyDebug.DPrint_Output(Global.sprintf("{0} After re-sync: ", indent));
                        }
                        break;

                    case eToDo.eReload_FileInfo_local:
                        {
                            // This reload passes local_only as true, always shows the root
                            // listing, and turns off messages on all forms instead of only the
                            // picker's.
                            bool local_only = true;

                            MyFilePicker fpicker = getFilePicker(indent);

                            fpicker.UpdateCloudFileList(indent, local_only);

                            fpicker.LoadPickerList_Root(indent);

                                MyForms.TurnMsgs_Off_allForms(indent);
                        }
                            break;

                    case eToDo.eDisconnect:
                        xCloud.DiscFromCloud_User(indent);
                        break;

                    case eToDo.eOpenHistory:
                        // _myInt is the index into the home page history list and is used both to
                        // open the entry and, on failure, to remove it.
                        MyFileInfo info = MyForms.Form_Home.getFileFromHistoryList(indent, toDo._myInt);
                        if (info == null)
                            break;

                        if (MyForms.Form_Home.OpenFile(indent, info))
                        {
                            MyForms.Form_Home._this_.TurnMsgs_Off(indent);
                        }
                        else
                        {
                            // An entry that fails to open is removed from the history at the same
                            // index. eSwipeHistory below removes an entry without trying to open
                            // it.
                            MyForms.Form_Home.removeEntryFromHistoryList(indent, toDo._myInt);
                        }

                        break;

                    case eToDo.eSwipeHistory:
                        MyForms.Form_Home.removeEntryFromHistoryList(indent, toDo._myInt);
                        break;

                    case eToDo.eOpenFile:
                        {
                            // The assertion expects a picker before handleOpenFile is called on
                            // it.
                            MyFilePicker openPicker = getFilePicker(indent);
                            MyDebug.DoAssert(openPicker != null, "must have picker here");
                            openPicker.handleOpenFile(indent);
                        }
                        break;

                    case eToDo.eOnFormOpen:
                        // A task without a form type does nothing.
                        if (toDo._myFormType == null)
                            break;
                        toDo._myFormType.OnFormOpen(indent);

                        break;

                    case eToDo.eFS_CopyFileOrDir:
                        // Each eFS_ picker case below looks up the picker through getFilePicker
                        // and does nothing when none is returned.
                        MyFilePicker fs_picker = getFilePicker(indent);
                        if (fs_picker != null)
                            fs_picker.CopyToClipBrd(indent);
                        break;

                    case eToDo.eFS_OpenFile:
                        MyFilePicker fs_picker2 = getFilePicker(indent);
                        // eFS_OpenFile passes null instead of a file info, while eFS_OpenThisFile
                        // passes the task's _myFileInfo.
                        if (fs_picker2 != null)
                            fs_picker2.OpenFiles(indent, null);
                        break;

                    case eToDo.eFS_OpenThisFile:
                        MyFilePicker fs_picker3 = getFilePicker(indent);
                        if (fs_picker3 != null)
                            fs_picker3.OpenFiles(indent, toDo._myFileInfo);
                        break;

                    case eToDo.eFS_PasteFile:
                        MyFilePicker fs_picker4 = getFilePicker(indent);
                        if (fs_picker4 != null)
                            fs_picker4.PasteFromClipBrd(indent);
                        break;

                    case eToDo.eFS_Delete:
                        MyFilePicker fs_picker5 = getFilePicker(indent);
                        if (fs_picker5 != null)
                            fs_picker5.DeleteFile(indent);
                        break;

                    case eToDo.eFS_Restore:
                        MyFilePicker fs_picker6 = getFilePicker(indent);
                        if (fs_picker6 != null)
                            fs_picker6.Restore(indent);
                        break;

                    case eToDo.eFS_EmptyTrash:
                        MyFilePicker fs_picker7 = getFilePicker(indent);
                        if (fs_picker7 != null)
                            fs_picker7.EmptyRecycle(indent);
                        break;

                    case eToDo.eFS_Trash:
                        MyFilePicker fs_picker8 = getFilePicker(indent);
                        if (fs_picker8 != null)
                            fs_picker8.Recycle(indent);
                        break;

                    case eToDo.eGetVerifyCode:
                        {
                            // Verify, delete account, save-as, new file and matrix size all use
                            // the same Form_Enter instance. Each opens it with buildAndOpen and
                            // then calls its own setup method on it.
                            MyForms.Form_Enter verifyDiag = MyForms.Form_Enter._this_;

                            MyForms.buildAndOpen(indent, verifyDiag, 0, false, false);

                            verifyDiag.setupVerify(indent, toDo._myString, toDo._myString_1, toDo._mySuccessMethod_1, toDo._myFailMethod_1, toDo._myFormType);
                        }
                        break;
                        
                    case eToDo.eDeleteAccount:
                        {
                            MyForms.Form_Enter verifyDiag = MyForms.Form_Enter._this_;

                            MyForms.buildAndOpen(indent, verifyDiag, 0, false, false);

                            verifyDiag.setupDelAcct(indent, toDo._myString, toDo._mySuccessMethod_1, toDo._myFormType);
                        }
                        break;

                    case eToDo.eFS_SaveAs:
                        {
                            // Save-as stores the page's XML in the picker's
                            // write_xml_after_DevicePicked field before the name dialog opens.
                            // eFS_NewFile stores CloudML.kEmptyFile in the same field, so both
                            // flows leave their content there.
                            MyForms.Form_Picker._myFilePicker.write_xml_after_DevicePicked = ((MyPageDiag)toDo._myBase).getPageDiagXml(indent);

                            MyFilePicker of = getFilePicker(indent);

                            MyForms.Form_Enter saveAsDiag = MyForms.Form_Enter._this_;

                            MyForms.buildAndOpen(indent, saveAsDiag, 0, false, false);

                            saveAsDiag.setupSaveAsFileName(indent, (MyPageDiag)toDo._myBase);
                        }
                        break;

                    case eToDo.eFS_NewFile:
                        MyForms.Form_Picker._myFilePicker.write_xml_after_DevicePicked = CloudML.kEmptyFile;

                        MyForms.Form_Enter renameDiag = MyForms.Form_Enter._this_;

                        MyForms.buildAndOpen(indent, renameDiag, 0, false, false);

                        renameDiag.setupFileName(indent);
                        break;

                    case eToDo.eFS_MatrixRxC:
                        MyForms.Form_Enter rc = MyForms.Form_Enter._this_;

                        MyForms.buildAndOpen(indent, rc, 0, false, false);

                        rc.setupRowCol(indent);
                        break;

                    case eToDo.eFS_Rename:
                        MyForms.Form_Picker.fsRenameBut_sync(indent);
                        break;

                    case eToDo.eFormEventMethod:
                        MyEvent.callEventMethod_synced(indent, toDo);
                        break;

                    case eToDo.eUI_Init_start:
                        // Resets the init counter to 0 and queues the first eUI_Init, so
                        // initialization starts over from step 0.
                        BackgroundInit_State = 0;
                        addMyToDo(indent, eToDo.eUI_Init);
                        break;

                    case eToDo.eUI_Init:
                        {

                            //
                            // BackgroundInit_State is incremented at the end of each BackgroundInit
                            //
                            // each time through we do the BackgroundInit_State task and then increment 
                            // to the next BackgroundInit_State
                            //

                            try
                            {
                                bool call_again = true;
                                String msg = "Initializing..";
                                // Each eUI_Init call runs one step and advances the counter.
                                // Trace: 0 shows "Build Menus..", 1 shows an empty message, 2
                                // builds the main menu, 3 turns messages off, 4 closes the waiting
                                // form, 5 shows an empty message, and 6 ends the chain. That makes
                                // seven calls in all, with the message shown one step before the
                                // work it names.
                                int bk = BackgroundInit_State++;
                                switch (bk)
                                {
                                    case 0:
                                        msg = "Build Menus..";
                                        break;

                                    case 2:
                                        msg = "Keyboard Conversion..";
                                        Build_MainMenu(indent);
                                        break;

                                    case 3:
                                        msg = "Close Waiting..";
                                        MyForms.TurnMsgs_Off_allForms(indent);
                                        break;

                                    case 4:
                                        msg = "Complete.";
                                        MyForms.CloseForm(indent, MyForms.Form_Waiting._this_);
                                        break;

                                    default:
                                        msg = "";
                                        break;

                                    // A case label's position does not matter in C#, so 6 still
                                    // reaches this case even though default appears above it. It
                                    // is the only step that does not queue another eUI_Init.
                                    case 6:
                                        call_again = false;
                                        MyForms.Form_Signin.TurnOff_ProgressPanel(indent);
                                        break;
                                }

                                if (call_again)
                                {
                                    // The progress message is posted and the next step is queued,
                                    // so each step runs on its own call and queued tasks in
                                    // between get their turn.
                                    MyForms.Form_Signin.addProgressMsg(indent, "Initializing", msg, "");

                                    addMyToDo(indent, eToDo.eUI_Init);
                                }
                                else
                                {
                                    MyDebug.DPrint(Global.sprintf("{0} BackgroundInit_State done", indent));
                                }
                            }
                            catch (Exception exc)
                            {
                                // When a step throws, addMyToDo above is skipped and the chain
                                // stops. The counter has already moved past the failed step.
                                Global.DumpException(exc, "");
                            }
                        }
                        break;

                    case eToDo.eSetButton_Connected:
                        {
                            // The top form gets the connection state from _myB, and its header
                            // panel is redrawn so the change shows.
                            MyForms.MyFormType topForm = MyForms.getTopInstance(indent);

                            topForm?.doConnected(indent, toDo._myB);

                            if (topForm != null)
                            {
                                MyForms.MyControl_Panel headerPnl = topForm.headerPnl();
                                if (headerPnl != null)
                                    headerPnl.refreshMe_BM(indent);
                            }
                        }
                        break;

                    case eToDo.eDoHyperLink:
                        String html = "";
                        // _myString is treated as a file path. Help opens only when that path maps
                        // to a file info and the content fetched from the cloud passes isValid.
                        if (isValid(toDo._myString))
                        {
                            MyFileInfo find_fi = MyFileSystem.getFileInfoForPath(indent, toDo._myString);
                            if (find_fi != null)
                            {
                                html = xCloud.GetCloudFile(indent, find_fi);
                            }
                        }
                        if (!isValid(html))
                            break;

                        MyForms.Form_Editor._this_.TurnHelp_On(indent, html);

                        break;

                    case eToDo.eReload_FileInfo:
                        // Passes the task's file info and _myString to UpdateFile_Guid.
                        MyFilePicker.UpdateFile_Guid(indent + "eReload_FileInfo: ",
                            toDo._myFileInfo, toDo._myString);
                        break;

                    case eToDo.eTouchTT_Row:
                        MyOp.onClk_eq_row(indent, DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Equation_row), DD__TT_OpMenu);
                        break;

                    case eToDo.eShareFileBut:
                        {
                            MyRowStk rs = null;
                            MyGrabBar gb = null;
                            MyFileInfo files = null;
                            // As with eHelpFlagBut, the file info comes from either a row stack or
                            // a grab bar, and any other type ends the case.
                            if (toDo._myBase is MyRowStk)
                            {
                                rs = (MyRowStk)toDo._myBase;
                                files = rs.fileInfo;
                            }
                            else if (toDo._myBase is MyGrabBar)
                            {
                                gb = (MyGrabBar)toDo._myBase;
                                files = gb.fileInfo;
                            }

                            MyDebug.DPrint(Global.sprintf("{0}eToDo.eShareFileBut:  {1}",
                                indent, files?.ToString()));


                            bool changed = false;
                            if (files == null)
                                break;

                            // A user who is not the owner can only stop sharing. isShared is
                            // forced to false and sent with a null file name, and the change
                            // counts as made whatever the server call returns.
                            if (files.Owner != MyCntx.Current_Login.UserName)
                            {
                                changed = true;
                                files.isShared = false;

                                xCloud.SetShareFile(indent, files, null);
                            }
                            else
                            {
                                // For the owner, sharing is toggled. When a MyDocs file becomes
                                // shared, its local file path is sent along; in every other case
                                // the name stays null.
                                files.isShared = !files.isShared;       // go to next state

                                string shareFileName = null;
                                if (files.isShared && files.isMyDocsFile)
                                    shareFileName = MyFileSystem.GetLocalFile(indent, files);

                                if (xCloud.SetShareFile(indent, files, shareFileName))
                                {
                                    changed = true;
                                }

                                // DateTime.MinValue is the earliest possible time, so any
                                // comparison with the current time treats the next ping as already
                                // due.
                                nextPingToSendTime = DateTime.MinValue;
                            }

                            // this is confusing to the user and allows the device to do something the server won't
                            files.isHelpFlag = false;

                            // Whatever the share result, the help flag is cleared. Permission
                            // requests are turned off only when SetHelpFlag succeeds.
                            if (xCloud.SetHelpFlag(indent, files)) // no permission for you right away
                            {
                                xCloud.PermReqOff_ofShareFile(indent, files, out string permReqResult);
                            }

                            if (changed)
                            {
                                if (rs != null)
                                {
                                    MyDiagButton diag;
                                    int idx;

                                    // A row for a file that is no longer shared but sits in the
                                    // share folder is removed outright. Its parent is then laid
                                    // out again and redrawn, and the button swap below is skipped.
                                    if (!files.isShared && files.isInShareFileDir)
                                    {
                                        MyBase parent1 = rs._myParent;
                                        rs.RemoveMe(indent);
                                        parent1.CalcSizeLayout(indent);
                                        RefreshMe(indent, parent1);
                                        parent1.DumpAll(indent + "After removing non-shared row: ");
                                        break;
                                    }

                                    diag = rs.GetChild_myDiagButton(eDiagCheckBoxType.Share);
                                    if (diag != null)
                                    {
                                        // RemoveMe returns the old button's index, and the new
                                        // share button goes in at that index so the row's layout
                                        // order stays the same.
                                        idx = diag.RemoveMe(indent);

                                        MyDiagButton newButton = MyFilePicker.MakeShareFileButton(indent, files,
                                            SysConst.kPicker_ListRow_H, MyFilePicker.mySetShareFileBut);

                                        MyDebug.DPrint(Global.sprintf("{0}eToDo.eShareFileBut: idx {1}  ", indent, idx));

                                        rs.myAddChild(indent, newButton, true, idx);
                                        MyView_Stk.calcSizeLoc_withTempVS(indent, rs);

                                        RefreshMe(indent, rs);

                                        rs._myParent?.DumpAll(indent + "After-ShareFileButton-2: ");
                                    }

                                }
                                if (gb != null)
                                {
                                    // In the editor, the open share files are handled, the grab
                                    // bar's colour and icon are updated, and the file is marked
                                    // for autosave. The save runs immediately, and then the next
                                    // pending save time is updated.
                                    MyFilePicker.HandleOpenShareFiles(indent, gb, files);

                                    MyFilePicker.Do_GrabbarColorAndIcon(indent, files, gb.Get_myPageDiag(false));
                                
                                    MyForms.Form_Picker.PendingCloudFileSave.setAutoSave_Pending(indent, gb.fileInfo);
                                    MyForms.Form_Picker.PendingCloudFileSave.doTheAutoSave("Timer: ");

                                    xCloud.UpdateNextPendingSaveTime();
                                }
                            }

                            // The editor header is refreshed for any grab bar, including when
                            // nothing changed.
                            if (gb != null)
                            {
                                MyForms.Form_Editor._this_.refreshHeader(indent);
                            }

                        }
                        break;

                    case eToDo.eDumpAll:
                        MyForms.DumpForm(indent, MyForms.getTopInstance(""));
                        break;

                    case eToDo.eSendErrMsg:
                        doSendMsgBox_synced(indent, toDo._myStrList, toDo._myOKMethod, toDo._myCancelMethod, toDo._myWhereFrom);
                        break;

                    case eToDo.eStartMsgDiag:			// start Msg Diag here
                        {
                            // Opens the op menu with the startup reason, puts both state machines
                            // in Idle, and then updates the editor's op menu button.
                            MyOp.DD__setOpMenuReason(indent, MyOp.eOMReason.startup);
                            DD__OpMenu_Open(indent, null);

                            DD__setState(indent, eDD__State.Idle);
                            DD__setStateDraggable(indent, eDD__StateDraggable.Idle);

                            MyForms.Form_Editor.Button_OpMenu(indent, null, false, true);
                        }
                        break;

                    case eToDo.eOpenBugReport:
                        MyDebug.DPrint(Global.sprintf("{0} {1} ", indent, toDo._myToDo));

                        open_the_BR_page();
                        break;

                    case eToDo.eOpenForm:
                        MyDebug.DPrint(Global.sprintf("{0} {1}   {2}", indent, toDo._myToDo, toDo._myForm));


                        // hide the keyboard - we loose track of it and it keeps the page futher up.
                        Keyboard_Off(indent);

                        // The current top form is read only for the debug lines below.
                        MyForms.eForms current = MyForms.getTop(indent);

                        MyForms.eForms form_to_open = toDo._myForm;
                        MyDebug.DPrint(Global.sprintf("{0} current: {1}  ", indent, current.ToString()));
                        MyDebug.DPrint(Global.sprintf("{0}     new: {1}  ", indent, form_to_open.ToString()));


                        // Named forms are opened by their singleton instance. The hyperlink form
                        // and every other kind go through OpenFormForType, which also receives
                        // _myInt and _myB.
                        switch (form_to_open)
                        {
                            case MyForms.eForms.eForm_Picker:
                                MyForms.OpenForm(indent, MyForms.Form_Picker._this_);
                                break;

                            case MyForms.eForms.eForm_Register:
                                MyForms.OpenForm(indent, MyForms.Form_Register._this_);
                                break;

                            case MyForms.eForms.eForm_Editor:
                                MyForms.OpenForm(indent, MyForms.Form_Editor._this_);
                                break;

                            case MyForms.eForms.eForm_BugReport:
                                MyForms.OpenForm(indent, MyForms.Form_BugReport._this_);
                                break;

                            case MyForms.eForms.eForm_Profile:
                                MyForms.OpenForm(indent, MyForms.Form_Profile._this_);
                                break;

                            case MyForms.eForms.eForm_Signin:
                                MyForms.OpenForm(indent, MyForms.Form_Signin._this_);
                                break;

                            case MyForms.eForms.eForm_HyperLink:
                            default:
                                MyForms.OpenFormForType(indent, form_to_open, toDo._myInt, toDo._myB);
                                break;
                        }
                        break;

                    case eToDo.eBuildForms:
                        {
                            try
                            {
                                // Cursor blinking is paused while every form instance is created
                                // and resumed after.
                                setStartupPauseCursorBlink(indent, true);

                                MyForms.Form_Signin.makeInstance(indent);
                                MyForms.Form_Home.makeInstance(indent);
                                MyForms.Form_Editor.makeInstance(indent);
                                MyForms.Form_About.makeInstance(indent);
                                MyForms.Form_Chat.makeInstance(indent);
                                MyForms.Form_Monitor.makeInstance(indent);
                                MyForms.Form_Register.makeInstance(indent);
                                MyForms.Form_Profile.makeInstance(indent);
                                MyForms.Form_Enter.makeInstance(indent);
                                MyForms.Form_Picker.makeInstance(indent);
                                MyForms.Form_Settings.makeInstance(indent);
                                MyForms.Form_BugReport.makeInstance(indent);

                                setStartupPauseCursorBlink(indent, false);

                                // The sign-in form gets the current connection state before
                                // eSigninDiag_atOpen is queued to open it on a later call. If
                                // creating the forms throws, that follow-up is never queued.
                                MyForms.Form_Signin._this_.doConnectedBase(indent, xCloud.isConnected_User());

                                addMyToDo(indent, eToDo.eSigninDiag_atOpen);
                            }
                            catch (Exception exc)
                            {
                                Global.DumpException(exc, indent);     // this msgBox hangs up on some tablets
                                break;
                            }
                            break;
                        }

                    case eToDo.eSigninDiag_atOpen:
                        // try to open the login automatically

                        MyDebug.DPrint(Global.sprintf("{0}Open login automatically  ============================================ {1}",
                            indent, MyCntx.theContext.Last_UserName));

                        // In monitor mode the monitor form opens in place of the sign-in form.
                        if (isMonitor)
                        {
                            MyForms.buildAndOpen(indent, MyForms.Form_Monitor._this_, 0, false, false);
                        }
                        else
                        {
                            MyForms.buildAndOpen(indent, MyForms.Form_Signin._this_, 0, false, false);

                        }

                        break;

                    case eToDo.eOpenMonitor:
                        
                        MyForms.Form_Signin.TurnOff_ProgressPanel(indent);

                        Monitor_On(indent);
                        break;

                    case eToDo.eOpenHomePage:
                        MyForms.Form_Signin.TurnOff_ProgressPanel(indent);

                        // The home page needs a connected user unless the sign-in form is in
                        // offline mode. A list that passes isValid shows the home page; otherwise
                        // the file picker opens over the current top form.
                        if (!xCloud.isConnected_User() && !MyForms.Form_Signin.workingOffline)
                        {
                            MyDebug.DPrint(Global.sprintf("{0}  not logged in: '{1}'", indent, MyCntx.Current_Login.UserName));

                            SendMsgBox_WaitForOK(indent, "Not logged in", "You must be logged in", "to access this page");
                        }
                        else if (isValid(MyForms.Form_Home.getHistoryList(indent)))
                        {
                            MyDebug.DPrint(Global.sprintf("{0}call UpdateCloudFileList from eOpenHomePage", indent));

                            HomePage_On(indent);
                        }
                        else
                        {
                            MyForms.doOpenFilePicker(MyForms.getTop(indent));
                        }

                        break;

                    case eToDo.eGoTo_TMA_Web:
                        GoToWebLink(indent, "http://www.homepage.example");
                        break;

                    case eToDo.eOpenThisLocalFile:
                        if (toDo._myFileInfo == null)
                            break;

                        // A file that is already open is brought to the front and the editor is
                        // shown, so it is not loaded a second time.
                        if (isFileOpen(indent, toDo._myFileInfo))
                        {
                            MyDebug.DPrint(Global.sprintf("{0}File is already open: {1}  ", indent, toDo._myFileInfo.namedPtr));

                            bringFileToFront(indent, toDo._myFileInfo);
                            
                            MyForms.OpenForm(indent, MyForms.getForm(MyForms.eForms.eForm_Editor));
                            break;
                        }

                        // The error string and the page Do_FileOpen returns are not used here.
                        MyFilePicker.Do_FileOpen(indent, toDo._myFileInfo, out String errStr, false,
                            false, out MyPageDiag nd);
                        break;

                    case eToDo.ePickImage:
                        
                        FileIO.PickImageForIcon(indent);

                        break;

                    case eToDo.eSaveSettings:
                        MyForms.Form_Settings.SaveSettings_Sync(indent);
                        break;

                    case eToDo.eResetSettings:
                        MyForms.Form_Settings.ResetSettings_Sync(indent);
                        break;

                    case eToDo.eSaveAs:
                        _ = (MyPageDiag)toDo._myBase;
                        break;

                    case eToDo.eOpenPickerFile:
                        MyDebug.DPrint_eyeCatcher(Global.sprintf(
                            "{0} call too  FileIO.PickTMAFile: ", indent));

                        FileIO.PickTMAFile(indent);

                        MyDebug.DPrint_eyeCatcher(Global.sprintf(
                            "{0} after call FileIO.PickTMAFile: ", indent));

                        
                        // When isDrd or isIOS is set, this case ends right after the pick call and
                        // the code below does not run.
                        if (isDrd || isIOS)
                        {
                            break;
                        }


                        MyForms.Form_Picker._this_.TurnMsg_On(indent, "Please wait.", "Opening File.",
                            MyFileSystem.getFileNamePartOfPath(MyForms.Form_Picker._myFilePicker.DevicePicked_full_pathname));

                        // The picked device path becomes a MyDocs file info, edited by the current
                        // login, and opens right away.
                        MyFileInfo picked_fileInfo = MyFileInfo.make_myDocs_FileInfo(indent, null,
                            MyForms.Form_Picker._myFilePicker.DevicePicked_full_pathname);
                        picked_fileInfo.EditedBy = MyCntx.Current_Login.UserName;

                        MyForms.Form_Picker._myFilePicker.OpenFile_sync(indent, picked_fileInfo);
                        break;

                    case eToDo.ePickFolder:
                       
                        FileIO.PickTMAFolder(indent, toDo._myString, toDo._myString_1);

                        break;


                    case eToDo.ePickerDone_Drd:
                        {
                            String path = toDo._myString;
                            String download_dir = toDo._myString_1;

                            MyDebug.DPrint_Output(Global.sprintf(
                                "{0}eToDo.ePickerDone_Drd:       Path:  {1}   ",
                                indent, path));

                            // The file info comes from the picker's DevicePicked_full_pathname;
                            // the task's path is only logged.
                            MyFileInfo local_fileInfo = MyFileInfo.make_myDocs_FileInfo(indent, null,
                                MyForms.Form_Picker._myFilePicker.DevicePicked_full_pathname);
                            local_fileInfo.EditedBy = MyCntx.Current_Login.UserName;

                            MyForms.Form_Picker._myFilePicker.OpenFile_sync(indent, local_fileInfo);
                        }
                        break;


                    case eToDo.ePickerDone:
                        {
                            String path = toDo._myString;
                            string message = toDo._myString_1;

                            MyFileInfo myDocs_FileInfo = MyFileInfo.make_myDocs_FileInfo(indent, null,
                                MyForms.Form_Picker._myFilePicker.DevicePicked_full_pathname);

                            // The file name is taken from the task's path, not from the device
                            // path. Example: a path ending in "\calc.eqe" gives FileName
                            // "calc.eqe".
                            myDocs_FileInfo.FileName = System.IO.Path.GetFileName(path);
                            myDocs_FileInfo.EditedBy = MyCntx.Current_Login.UserName;

                            MyFilePicker.doSave(indent, myDocs_FileInfo, message);

                            MyCntx.addEntryToHistory(indent, path);

                            // After the save and the history entry, opening is queued as
                            // eOpenThisLocalFile, so it happens on a later call.
                            addMyToDo(indent, eToDo.eOpenThisLocalFile, myDocs_FileInfo);
                        }
                        break;

                    case eToDo.eButton_Connect_Start:
                        MyForms.Form_Signin.Connect(indent);
                        break;

                    case eToDo.eButton_Connect_verify:
                        MyForms.Form_Signin.Connect_sync_1(indent);
                        break;

                    case eToDo.eButton_Connect:
                        MyForms.Form_Signin.Connect_sync(indent);
                        break;

                    case eToDo.eCloseForm:
                        MyForms.CloseForm(indent, toDo._myFormType);
                        break;

                    case eToDo.eCanEditBut:
                        {
                            String newLogin = toDo._myString;
                            // _myObject is cast to CloudML.MyGroup, so the task has to carry a
                            // group.
                            CloudML.MyGroup group = (CloudML.MyGroup)toDo._myObject;
                            bool canEdit = toDo._myB;

                            MyRowStk rs = null;
                            if (toDo._myBase is MyRowStk)
                                rs = (MyRowStk)toDo._myBase;

                            MyDebug.DPrint(Global.sprintf("{0}eToDo.eCanEditBut:  {1}   canEdit: {2}",
                                indent, newLogin, canEdit));

                            CloudML.MyGroupContact group_ctc = new CloudML.MyGroupContact(group.id,
                                newLogin, 0, "", canEdit, null);

                            String return_xml;

                            // The server change comes first. The Editor button in the row is
                            // replaced only when it succeeds, the row stack exists and the old
                            // button is found.
                            if (!xCloud.SetCanEditGroup(indent, group, group_ctc, out return_xml))
                                break;

                            if (rs == null)
                                break;

                            MyDiagButton canEditButOld = rs.GetChild_myDiagButton(eDiagCheckBoxType.Editor);

                            if (canEditButOld == null)
                                break;

                            MyDiagButton canEditButNew = MyForms.Form_Register.MakeCanEditButton(indent, canEdit,
                                SysConst.kContacts_ListRow_H);

                            // The new button goes in at the old button's index, so the column
                            // order of the row is kept.
                            int idx = canEditButOld.RemoveMe(indent);

                            rs.myAddChild(indent, canEditButNew, true, idx);
                            MyView_Stk.calcSizeLoc_withTempVS(indent, rs);
                            RefreshMe(indent, rs);

                            rs._myParent?.DumpAll(indent + "After-CanEditButton: ");

                        }
                        break;

                    default:
                        {
                            // Kinds with no case of their own are passed to the top form's
                            // ProcessKey. Without a top form they are only logged.
                            MyForms.MyFormType top = MyForms.getTopInstance(indent);
                            if (top != null)
                            {
                                top.ProcessKey(indent, toDo);
                                break;
                            }

                            MyDebug.DPrint(Global.sprintf("{0}Unhandled toDo in HandleToDoTasks: FIXME    {1}", indent, toDo.ToString()));
                        }
                        break;
                }
            }

            catch (Exception exc)
            {
                // Any exception from either switch is logged here and does not reach the caller,
                // and done_processing is still returned.
                Global.DumpException_no_Assert(exc, "");
            }
            
            if (doIsDone)
            {
                if (toDo._myToDo != eToDo.eDoNothing)
                MyDebug.DPrint(Global.sprintf("{0} Done =================  {1} ", indent, toDo?.ToString()));
            }

            // False only when the queue was empty or the task was eDoNothing.
            return done_processing;
        }
    }
}
