/*
 * Handles the user actions of the Enter form: creating an equation file or a folder inside the
 * folder checked in the file picker, renaming the current file, reading matrix row and column
 * counts, and keeping placeholder text out of its text boxes. Folder creation takes two steps:
 * BT_Clk__newDirBut stages the cleaned name in Form_Picker._myFilePicker.DevicePicked_file_name
 * and opens the picker, and Do__newDirBut later reads that staged name. File saving reads both the
 * name and the XML content from that same picker object. When nothing is checked, a confirm prompt
 * offers useTopCloudFolder_File or useTopCloudFolder_Folder instead. Click_Handler maps
 * "Form_Enter_"-prefixed event names onto these handlers.
 */
using System;
using System.Linq;

using DebugStuff;
using TMA_Cloud;


namespace EqE_App
{
public partial class MyForms
{
    public partial class Form_Enter : MyFormType
    {
        /// <summary>
        /// Entry modes of the form. The create and rename handlers reset the shared whichEnterForm
        /// to none as they start, so after any of them runs the form is back in the none mode
        /// whatever the outcome.
        /// </summary>
        public enum enterForm
        {
            none,
            eRowCol,
            eDirName,
            eRename,
            eFileName,
            eVerify,
            eDelAcct
        }

        // ===============================================================
        // ===============================================================
        //
        //                            Top Picker Actions
        //
        // ===============================================================
        // ===============================================================


        public static bool useTopCloudFolder_File(string indent)
        {
            // Confirm callback for the nothing-checked prompt in Do__newFileBut_save. It creates
            // the file in the top Cloud folder instead of a checked folder, returns true on every
            // path, even when creation fails, and never closes the Enter form itself.
            MyFilePicker myFilePicker = APP.getFilePicker(indent);
            if (myFilePicker != null)
            {
                // The target folder is the first entry of the root file list, not anything the
                // user marked.
                TMA_Cloud.MyFileInfo fi = MyFileSystem.myRootFileInfo.fi_list.First();             // Top CloudFolder
                // The name and XML come from the values staged on the picker, not from the text
                // box, so they must already be set when this callback runs; the assert below
                // checks the name.
                string xml_after = Form_Picker._myFilePicker.write_xml_after_DevicePicked;
                string file_name = Form_Picker._myFilePicker.DevicePicked_file_name; 
                DebugStuff.MyDebug.DoAssert(APP.isValid(file_name), "Must have filename here");

                string error1, error2;
                // A null result from CreateFile is treated as failure, and only error1 appears in
                // the message.
                if (myFilePicker.CreateFile(indent, fi, file_name, TMA_Cloud.eFileType.equation, xml_after, out error1, out error2) == null)
                {
                    MyForms.getTopInstance(indent).TurnMsg_On(indent, "Create Failed::", error1, my_OKwithPop);
                }
                TMA_Cloud.MyFileInfo currentDir = myFilePicker.getCurrentDir(indent);
                // The reload is queued after both a successful and a failed create.
                APP.addMyToDo(indent, APP.eToDo.eReload_FileInfo_all);
            }
            else
            {
                // Without a picker nothing is created and no reload is queued; only the error
                // message is shown.
                MyForms.getTopInstance(indent).TurnMsg_On(indent, "Enternal Error", my_OKwithPop);
            }
            return true;
        }
        /// <summary>
        /// Confirm callback for the nothing-checked prompt in Do__newDirBut. The parent folder is
        /// the user's root directory from the picker. Like the file variant, it returns true on
        /// every path and leaves the Enter form open.
        /// </summary>
        public static bool useTopCloudFolder_Folder(string indent)
        {
            MyFilePicker myFilePicker = APP.getFilePicker(indent);
            if (myFilePicker != null)
            {
                TMA_Cloud.MyFileInfo fi = myFilePicker.getUserRootDir(indent);              // Top CloudFolder
                // A null root directory only produces debug output and an eye-catcher print here;
                // execution continues to the create call.
                if (fi == null)
                {
                    string str = DebugStuff.Global.sprintf("{0} getUserRootDir returned null", indent);
                    DebugStuff.MyDebug.DPrint_Output(str); DebugStuff.MyDebug.DPrint_eyeCatcher(str);
                }
                // The folder name is the one BT_Clk__newDirBut staged on the picker.
                string file_name = Form_Picker._myFilePicker.DevicePicked_file_name; 
                MyForms.MyErrorMsgs error2;
                // A null result is treated as failure, and error2 is wrapped together with a title
                // into the message that is shown.
                if (MyFileSystem.myFS_DoCreate_Dir(indent, fi, file_name, DateTime.UtcNow, out error2, false) == null)
                {
                    MyForms.getTopInstance(indent).TurnMsg_On(indent, new MyForms.MyErrorMsgs("Enternal Error", error2), my_OKwithPop);

                }
                APP.addMyToDo(indent, APP.eToDo.eReload_FileInfo_all);
            }
            else
            {
                MyForms.getTopInstance(indent).TurnMsg_On(indent, "Enternal Error", my_OKwithPop);
            }
            return true;
        }
        // ===============================================================
        // ===============================================================
        //
        //                            Button Actions
        //
        // ===============================================================
        // ===============================================================

        public static void Do__newFileBut_save(string indent)
        {
            // Blocked while the new-file button is disabled; the message says this means not
            // logged in or not in an editable folder.
            if (checkButtonDisabled(indent, _myNewFileBut))
            {
                APP.SendMsgBox_OK(indent, "File modification disabled.", "Must be logged in and in ", "an editable folder.");
                return;
            }
            bool result = true;

            // Only the typed name is logged here; the name actually used below is the staged
            // DevicePicked_file_name.
            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} name: {1}", indent, _myNewFile_TB.myText));
            // The mode is reset before any check, so even an aborted save leaves whichEnterForm at
            // none.
            whichEnterForm = enterForm.none;
            MyFilePicker myFilePicker = APP.getFilePicker(indent);
            MyLinkedList<TMA_Cloud.MyFileInfo> fis = myFilePicker.getMarked_fileInfo(indent);
            // When the marked list fails APP.isValid or is empty, the user is asked whether to use
            // the top Cloud folder. Yes runs useTopCloudFolder_File and Cancel does nothing. This
            // method returns without closing the form.
            if (APP.isValid(fis, 1) == false || fis.Count == 0)
            {
                MyForms.getTopInstance(indent).TurnMsg_On(indent, "Nothing checked: ", "Use top Cloud folder?",
                                                            useTopCloudFolder_File, MyForms.MyFormType.myDoNothing_Cancel);
                return;
            }
            // Only the first marked item is tested and used as the parent; any further marked
            // items are ignored.
            if (fis.First().isDirectory == false)
            {
                MyForms.getTopInstance(indent).TurnMsg_On(indent, "Checked item is not a Folder: ", "Please select one Folder.", my_OKwithPop);
                return;
            }
            if (myFilePicker != null)
            {
                string xml_after = Form_Picker._myFilePicker.write_xml_after_DevicePicked;
                string file_name = Form_Picker._myFilePicker.DevicePicked_file_name; 
                DebugStuff.MyDebug.DoAssert(APP.isValid(file_name), "Must have filename here");
                string error1, error2;
                // Creates the equation file under the checked folder, using the staged name and
                // XML and the current UTC time. A null result means failure.
                if (MyFileSystem.myFS_DoCreate_File(indent, fis.First(), file_name, DateTime.UtcNow, TMA_Cloud.eFileType.equation, xml_after, out error1, out error2) == null)
                {
                    MyForms.getTopInstance(indent).TurnMsg_On(indent, "Create Failed::", error1, my_OKwithPop);
                    result = false;
                }
                else
                {
                    TMA_Cloud.MyFileInfo currentDir = myFilePicker.getCurrentDir(indent);
                }
                // The reload is queued after both success and failure.
                APP.addMyToDo(indent, APP.eToDo.eReload_FileInfo_all);

            }
            else
            {
                result = false;
                MyForms.getTopInstance(indent).TurnMsg_On(indent, "Enternal Error", my_OKwithPop);
            }
            // result is false only after a failed create or a missing picker, and in those cases
            // the Enter form stays open.
            if (result)
            {
                MyForms.CloseForm_DoPop(eForms.eForm_Enter);                    // Close Enter form only after you tell the Picker
            }
        }
        /// <summary>
        /// First step of folder creation. It validates the typed name and hands it to the file
        /// picker in eNewDir mode instead of creating anything itself; Do__newDirBut later does the
        /// creation using the staged name. Invalid names and text that still shows the placeholder
        /// do nothing and give no message.
        /// </summary>
        public static void BT_Clk__newDirBut(string indent)
        {
            whichEnterForm = enterForm.none;
            string NewDirName = cleanupNameDir(_myNewDir_TB.myText);
            if (APP.isValid(NewDirName))
            {
                // Proceeds when no placeholder is set or the text no longer contains it. Contains
                // matches substrings, so with a placeholder "name" the text "my name" is rejected.
                if (!APP.isValid(_myNewDir_TB.myPlaceholder) || !_myNewDir_TB.myText.Contains(_myNewDir_TB.myPlaceholder))
                {
                    Form_Picker._myFilePicker.DevicePicked_file_name = NewDirName;
                    // Clears the staged XML so that no content from an earlier new-file action
                    // stays on the picker.
                    Form_Picker._myFilePicker.write_xml_after_DevicePicked = "";
                    doOpenFilePicker(MyForms.getTop(indent), Form_Picker.eDoing.eNewDir);
                }
            }
        }
        /// <summary>
        /// Second step of folder creation. It creates a folder named by the staged
        /// DevicePicked_file_name inside the first checked folder, or offers the top Cloud folder
        /// when nothing is checked. The form closes only after a successful create.
        /// </summary>
        public static void Do__newDirBut(string indent)
        {
            if (checkButtonDisabled(indent, _myNewDirBut))
            {
                APP.SendMsgBox_OK(indent, "File modification disabled.", "Must be logged in and in ", "an editable folder.");
                return;
            }
            bool result = true;
            whichEnterForm = enterForm.none;
            // Reads the staged name rather than the text box; the value is whatever was last
            // stored on the picker.
            string NewDirName = Form_Picker._myFilePicker.DevicePicked_file_name;
            MyFilePicker myFilePicker = APP.getFilePicker(indent);
            if (myFilePicker != null)
            {
                MyLinkedList<TMA_Cloud.MyFileInfo> fis = myFilePicker.getMarked_fileInfo(indent);
                if (APP.isValid(fis, 1) == false || fis.Count == 0)
                {
                    MyForms.getTopInstance(indent).TurnMsg_On(indent, "Nothing checked: ", "Use top Cloud folder?",
                                                                useTopCloudFolder_Folder, MyForms.MyFormType.myDoNothing_Cancel);
                    return;
                }
                // As with files, only the first marked item is considered, and it must be a
                // directory.
                if (fis.First().isDirectory == false)
                {
                    MyForms.getTopInstance(indent).TurnMsg_On(indent, "Checked item is not a Folder: ", "Please select one Folder.", my_OKwithPop);
                    return;
                }
                TMA_Cloud.MyFileInfo fi = fis.First();
                MyForms.MyErrorMsgs error2;
                if (MyFileSystem.myFS_DoCreate_Dir(indent, fi, NewDirName, System.DateTime.UtcNow, out error2, false) == null)
                {
                    MyForms.getTopInstance(indent).TurnMsg_On(indent, new MyForms.MyErrorMsgs("Enternal Error", error2), my_OKwithPop);
                    result = false;
                }

                // The reload is queued even after a failed create.
                APP.addMyToDo(indent, APP.eToDo.eReload_FileInfo_all);
            }
            else
            {
                result = false;
                MyForms.getTopInstance(indent).TurnMsg_On(indent, "Enternal Error", my_OKwithPop);
            }
            if (result)
            {
                MyForms.CloseForm_DoPop(eForms.eForm_Enter);                    // Close Enter form only after you tell the Picker
            }

        }

        /// <summary>
        /// Stores the Rows and Cols box values into MyOp's matrix dimensions, then closes this form
        /// through the cancel path and starts the editor's matrix action. Blank text sets a
        /// dimension to 0. If the text left after cleanupUserInput is rejected by Convert.ToInt32,
        /// for example "abc", or overflows Int32, for example "99999999999", the exception is
        /// caught and an 'Invalid ... value' box is shown. That dimension then keeps its previous
        /// value, and processing continues either way.
        /// </summary>
        public static void BT_Clk__createMatrix_But(string indent)
        {
            try
            {
                // For Cols, text that fails APP.isValid or is a single space counts as blank.
                if (APP.isValid(_myCols_TB.myText) && _myCols_TB.myText != " ")
                {
                    MyOp.Matrix_R_C__Cols = System.Convert.ToInt32(MyForms.cleanupUserInput(_myCols_TB.myText));
                }
                else
                {
                    MyOp.Matrix_R_C__Cols = 0;
                }
            }
            catch (System.Exception e)
            {
                APP.removeWarning(e);
                APP.SendMsgBox_OK(indent, DebugStuff.Global.sprintf("Invalid Cols value: '{0}'", _myCols_TB.myText));
            }
            try
            {
                // For Rows, text that fails APP.isValid or is empty counts as blank.
                if (APP.isValid(_myRows_TB.myText) && _myRows_TB.myText != "")
                {
                    MyOp.Matrix_R_C__Rows = System.Convert.ToInt32(MyForms.cleanupUserInput(_myRows_TB.myText));
                }
                else
                {
                    MyOp.Matrix_R_C__Rows = 0;
                }
            }
            catch (System.Exception e)
            {
                APP.removeWarning(e);
                APP.SendMsgBox_OK(indent, DebugStuff.Global.sprintf("Invalid Rows value: '{0}'", _myRows_TB.myText));
            }
            // Cancelling runs onCancel and pops this form before Form_Editor.BT_Clk__matrixBut
            // runs, and by then both dimensions are already stored in MyOp.
            BT_Clk__cancelBut(indent);
            Form_Editor.BT_Clk__matrixBut(indent);
            //   no Editor calls Enter form, then Matrix calls back into editor
            APP.Skip_DD_Clear = true;               // Free Xtra on Dblclick Bug
        }

        /// <summary>
        /// Renames the current file or folder to the name typed in the rename box. A cleaned name
        /// that fails APP.isValid, or text that still contains the placeholder, falls through to
        /// the 'Invalid file name' message at the end.
        /// </summary>
        public static void BT_Clk__renameBut(string indent)
        {
            if (checkButtonDisabled(indent, _myRenameBut))
            {
                APP.SendMsgBox_OK(indent, "File modification disabled.", "Must be logged in and in ", "an editable folder.");
                return;
            }
            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}new name '{1}' ", indent, _myRename_TB.myText));
            whichEnterForm = enterForm.none;

            string NewName = cleanupName(_myRename_TB.myText);
            if (APP.isValid(NewName))
            {
                if (!APP.isValid(_myRename_TB.myPlaceholder) || !_myRename_TB.myText.Contains(_myRename_TB.myPlaceholder))
                {
                    if (currentFI != null)
                    {
                        // The comparison is exact and case-sensitive, so "Eq" and "eq" count as
                        // different names. A match only shows a message and keeps the form open.
                        if (currentFI.FileName == NewName)
                        {
                            // do not do anything
                            MyForms.getTopInstance(indent).TurnMsg_On(indent, "Same name entered", "nothing to rename", my_OKwithPop);
                        }
                        else
                        {
                            doRename(indent, NewName, currentFI);
                            // The form is popped right after doRename returns.
                            MyForms.CloseForm_DoPop(eForms.eForm_Enter);
                        }
                        return;
                    }
                    else
                    {
                        // With no current file info, a message is shown and the form stays open.
                        MyForms.getTopInstance(indent).TurnMsg_On(indent, "No file or", "folder selected", my_OKwithPop);
                        return;
                    }
                }
            }
            MyForms.getTopInstance(indent).TurnMsg_On(indent, "Invalid file name", my_OKwithPop);
        }
        public static void BT_Clk__cancelBut(string indent)
        {
            // Shared close path: it passes the verify label's text and the calling form to
            // onCancel, if a callback is set, and then pops the Enter form.
            // BT_Clk__createMatrix_But also closes through here.
            _this_.DumpMe(indent);

            if (onCancel != null)
            {
                onCancel(_myVerifyLbl1.myText, callingForm);
            }
            MyForms.CloseForm_DoPop(eForms.eForm_Enter);
        }

        // ===============================================================
        // ===============================================================
        //            Panel & Label Actions
        // ===============================================================
        // ===============================================================

        public static void PN_Clk__iconPanel(string indent)
        {
            doIconButton();
        }

        public static void BT_Clk__connectedBut(string indent)
        {
            // Uses a fresh indent from MyDebug.GetIndent instead of the indent passed in.
            doConnectedButton(MyDebug.GetIndent(), _this_.theType);
        }

        /// <summary>
        /// Handlers with empty bodies: a click routed to one of them is accepted and does nothing.
        /// </summary>
        public static void PN_Clk__contentPnl(string indent)
        {
        }
        public static void PN_Clk__headerPnl(string indent)
        {
        }
        public static void PN_Clk__fromPnl(string indent)
        {
        }
        public static void PN_Clk__tooPnl(string indent)
        {
        }
        public static void PN_Clk__mainPnl(string indent)
        {
        }
        public static void PN_Clk__iconWait(string indent)
        {
        }
        public static void BT_Clk__backBut(string indent)
        {
            doBackButton(indent, _this_.theType);
        }
        public static void PN_Clk__waitPnl(string indent)
        {
        }
        public static void PN_Clk__msgIcon(string indent)
        {
        }
        public static void PN_Clk__msgPnl(string indent)
        {
        }

        public static void PN_Clk__newDirBorderPnl(string indent)
        {
        }
        public static void PN_Clk__newDirPnl(string indent)
        {
        }
        public static void PN_Clk__newFileBorderPnl(string indent)
        {
        }
        public static void PN_Clk__newFilePnl(string indent)
        {
        }
        public static void PN_Clk__renameBorderPnl(string indent)
        {
        }
        public static void PN_Clk__renamePnl(string indent)
        {
        }

        // ===============================================================
        // ===============================================================
        //                TextBox.Focus Actions
        // ===============================================================
        // ===============================================================

        private static bool isContainsPlaceholder(string txt)
        {
            // Reports a placeholder only when both the folder and the file placeholder texts are
            // set and the text contains either one. If either placeholder is unset, the result is
            // false for any text.
            if (APP.isValid(txt) == false) {return false;}
            if (APP.isValid(InitialTxtValue_dir) && APP.isValid(InitialTxtValue_file))
            {
                if (txt.Contains(InitialTxtValue_dir) || txt.Contains(InitialTxtValue_file))
                {
                    return true;
                }
            }
            return false;
        }
        private static string removePlaceholder(string txt)
        {
            // Invalid input gives an empty string. Otherwise every occurrence of the folder
            // placeholder is removed if it is present, and only if it is absent is the file
            // placeholder removed; both are never removed. For example, with a folder placeholder
            // of "Folder", "Folderabc" becomes "abc".
            if (APP.isValid(txt) == false) {return "";}
            if (APP.isValid(InitialTxtValue_dir) && APP.isValid(InitialTxtValue_file))
            {
                if (txt.Contains(InitialTxtValue_dir))
                {
                    return txt.Replace(InitialTxtValue_dir, "");
                }
                else if (txt.Contains(InitialTxtValue_file))
                {
                    return txt.Replace(InitialTxtValue_file, "");
                }
            }
            return txt;
        }
        public static void TB_Foc__verifyTB(string indent)
        {
            // On focus, a box that still shows placeholder text is emptied, and then its inner
            // text box becomes the only selected one. If getMyVS returns null, null is passed on.
            MyControl_TextBox tb = verifyTB();
            if (isContainsPlaceholder(tb.myText))
            {
                tb.myText = "";
            }
            APP.setSelected_MyTextBox_only(indent, tb.getMyVS()?.GetChild_myTextBox());
        }
        public static void TB_Foc__newDir_TB(string indent)
        {
            // Same focus handling as the verify box, applied to the new-folder box.
            MyControl_TextBox tb = newDir_TB();
            if (isContainsPlaceholder(tb.myText))
            {
                tb.myText = "";
            }
            APP.setSelected_MyTextBox_only(indent, tb.getMyVS()?.GetChild_myTextBox());
        }
        public static void TB_Foc__newFile_TB(string indent)
        {
            // Same focus handling, applied to the new-file box.
            MyControl_TextBox tb = newFile_TB();
            if (isContainsPlaceholder(tb.myText))
            {
                tb.myText = "";
            }
            APP.setSelected_MyTextBox_only(indent, tb.getMyVS()?.GetChild_myTextBox());
        }
        public static void TB_Foc__rename_TB(string indent)
        {
            // Same focus handling, applied to the rename box.
            MyControl_TextBox tb = rename_TB();
            if (isContainsPlaceholder(tb.myText))
            {
                tb.myText = "";
            }
            APP.setSelected_MyTextBox_only(indent, tb.getMyVS()?.GetChild_myTextBox());
        }
        public static void TB_Foc__rows_TB(string indent)
        {
            // Focus between Rows and Cols is exclusive. Focusing one clears the other's focus and
            // sets both flags, so afterwards only rows_TB__focussed or only cols_TB__focussed is
            // true.
            ClrFocus_ColsTB(indent);
            rows_TB__focussed = true;
            cols_TB__focussed = false;
        }
        public static void TB_Foc__cols_TB(string indent)
        {
            ClrFocus_RowsTB(indent);
            rows_TB__focussed = false;
            cols_TB__focussed = true;
        }
        private static void ClrFocus_RowsTB(string indent)
        {
            _myRows_TB.clrFocus(indent);
        }
        private static void ClrFocus_ColsTB(string indent)
        {
            _myCols_TB.clrFocus(indent);
        }

        // ===============================================================
        // ===============================================================
        //                TextBox.UnFocus Actions
        // ===============================================================
        // ===============================================================

        public static void TB_Unfoc__verifyTB(string indent)
        {
        }
        public static void TB_Unfoc__newDir_TB(string indent)
        {
        }
        public static void TB_Unfoc__newFile_TB(string indent)
        {
        }
        public static void TB_Unfoc__rename_TB(string indent)
        {
        }

        // ===============================================================
        // ===============================================================
        //                TextBox.Changed Actions
        // ===============================================================
        // ===============================================================

        public static void TB_Chngd__verifyTB(string indent)
        {
        }
        public static void TB_Chngd_delAcct_TB(string indent)
        {
            // Strips placeholder text as soon as it appears among the typed text while keeping
            // what the user typed; for example, the placeholder followed by "x" becomes "x".
            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} myText: {1}   ", indent, delAcctTB().myText));
            if (isContainsPlaceholder(delAcctTB().myText))
            {
                delAcctTB().myText = removePlaceholder(delAcctTB().myText);
            }
        }
        public static void TB_Chngd__newDir_TB(string indent)
        {
            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} myText: {1}   ", indent, newDir_TB().myText));
            // Same stripping, applied to the new-folder box.
            if (isContainsPlaceholder(newDir_TB().myText))
            {
                newDir_TB().myText = removePlaceholder(newDir_TB().myText);
            }
        }
        public static void TB_Chngd__newFile_TB(string indent)
        {
            // Same stripping, applied to the new-file box.
            if (isContainsPlaceholder(newFile_TB().myText))
            {
                newFile_TB().myText = removePlaceholder(newFile_TB().myText);
            }
        }
        public static void TB_Chngd__rename_TB(string indent)
        {
            // Same stripping, applied to the rename box.
            if (isContainsPlaceholder(rename_TB().myText))
            {
                rename_TB().myText = removePlaceholder(rename_TB().myText);
            }
        }

        // ===============================================================
        // ===============================================================
        //                      Keyboard Handling
        // ===============================================================
        // ===============================================================

        public static void BT_Clk__keyboardBut(string indent)
        {
            MyKeyboard.ToggleKeyboard(indent);
        }
        /// <summary>
        /// Passes this form instance to the shared MyForms.SetKeyboard.
        /// </summary>
        public override void SetKeyboard(string indent, bool on_off) { MyForms.SetKeyboard(indent, this, on_off); }


        public override bool Click_Handler(string indent, string method_str)
        {
            // Routes an event name made of "Form_Enter_" plus the handler name to that handler and
            // returns true. Label clicks and the UserTB unfocus event are recognised but do
            // nothing, and they also return true.
            bool flag = true;

            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} method_str:  {1}  ", indent, method_str));
            switch (method_str)
            {
                case "Form_Enter_BT_Clk__hamburgerBut":
                    doHamburgerButton(indent, theType);
                    break;
                case "Form_Enter_BT_Clk__backBut":
                    BT_Clk__backBut(indent);
                    break;
                case "Form_Enter_BT_Clk__forwardBut":
                    doForwardButton(indent);
                    break;
                case "Form_Enter_BT_Clk__connectedBut":
                    BT_Clk__connectedBut(indent);
                    break;
                case "Form_Enter_BT_Clk__newDirBut":
                    BT_Clk__newDirBut(indent);
                    break;
                case "Form_Enter_BT_Clk__verifyBut":
                    BT_Clk__verifyBut(indent);
                    break;
                // The new-file button routes to BT_Clk__newFileBut; this switch never calls
                // Do__newFileBut_save.
                case "Form_Enter_BT_Clk__newFileBut":
                    BT_Clk__newFileBut(indent);
                    break;
                case "Form_Enter_BT_Clk__renameBut":
                    BT_Clk__renameBut(indent);
                    break;
                case "Form_Enter_BT_Clk__cancelBut":
                    BT_Clk__cancelBut(indent);
                    break;
                case "Form_Enter_BT_Clk__createMatrix_But":
                    BT_Clk__createMatrix_But(indent);
                    break;
                case "Form_Enter_BT_Clk__keyboardBut":
                    BT_Clk__keyboardBut(indent);
                    break;
                case "Form_Enter_PN_Clk__contentPnl":
                    PN_Clk__contentPnl(indent);
                    break;
                case "Form_Enter_PN_Clk__fromPnl":
                    PN_Clk__fromPnl(indent);
                    break;
                case "Form_Enter_PN_Clk__headerPnl":
                    PN_Clk__headerPnl(indent);
                    break;
                case "Form_Enter_PN_Clk__iconPanel":
                    PN_Clk__iconPanel(indent);
                    break;
                case "Form_Enter_PN_Clk__mainPnl":
                    PN_Clk__mainPnl(indent);
                    break;
                case "Form_Enter_PN_Clk__newDirBorderPnl":
                    PN_Clk__newDirBorderPnl(indent);
                    break;
                case "Form_Enter_PN_Clk__newDirPnl":
                    PN_Clk__newDirPnl(indent);
                    break;
                case "Form_Enter_PN_Clk__newFileBorderPnl":
                    PN_Clk__newFileBorderPnl(indent);
                    break;
                case "Form_Enter_PN_Clk__newFilePnl":
                    PN_Clk__newFilePnl(indent);
                    break;
                case "Form_Enter_PN_Clk__renameBorderPnl":
                    PN_Clk__renameBorderPnl(indent);
                    break;
                case "Form_Enter_PN_Clk__renamePnl":
                    PN_Clk__renamePnl(indent);
                    break;
                case "Form_Enter_PN_Clk__tooPnl":
                    PN_Clk__tooPnl(indent);
                    break;
                case "Form_Enter_TB_Chngd__verifyTB":
                    TB_Chngd__verifyTB(indent);
                    break;
                case "Form_Enter_TB_Chngd__newDir_TB":
                    TB_Chngd__newDir_TB(indent);
                    break;
                case "Form_Enter_TB_Chngd__newFile_TB":
                    TB_Chngd__newFile_TB(indent);
                    break;
                case "Form_Enter_TB_Chngd__rename_TB":
                    TB_Chngd__rename_TB(indent);
                    break;
                case "Form_Enter_TB_Foc__verifyTB":
                    TB_Foc__verifyTB(indent);
                    // Focus events also switch the on-screen keyboard on automatically after the
                    // handler runs; change and unfocus events do not.
                    MyKeyboard.Keyboard_AutoOn(indent);
                    break;
                case "Form_Enter_TB_Foc__newDir_TB":
                    TB_Foc__newDir_TB(indent);
                    MyKeyboard.Keyboard_AutoOn(indent);
                    break;
                case "Form_Enter_TB_Foc__newFile_TB":
                    TB_Foc__newFile_TB(indent);
                    MyKeyboard.Keyboard_AutoOn(indent);
                    break;
                case "Form_Enter_TB_Foc__rows_TB":
                    TB_Foc__rows_TB(indent);
                    MyKeyboard.Keyboard_AutoOn(indent);
                    break;
                case "Form_Enter_TB_Foc__cols_TB":
                    TB_Foc__cols_TB(indent);
                    MyKeyboard.Keyboard_AutoOn(indent);
                    break;
                case "Form_Enter_TB_Foc__rename_TB":
                    TB_Foc__rename_TB(indent);
                    MyKeyboard.Keyboard_AutoOn(indent);
                    break;

                case "Form_Enter_TB_Unfoc__verifyTB":
                    TB_Unfoc__verifyTB(indent);
                    break;
                case "Form_Enter_TB_Unfoc__newDir_TB":
                    TB_Unfoc__newDir_TB(indent);
                    break;
                case "Form_Enter_TB_Unfoc__newFile_TB":
                    TB_Unfoc__newFile_TB(indent);
                    break;
                case "Form_Enter_TB_Unfoc__rename_TB":
                    TB_Unfoc__rename_TB(indent);
                    break;
                case "Form_Enter_LB_Clk__fromLbl":
                    break;
                case "Form_Enter_LB_Clk__newFileLbl":
                    break;
                case "Form_Enter_LB_Clk__newDirLbl":
                    break;
                case "Form_Enter_LB_Clk__renameLbl":
                    break;
                case "Form_Enter_LB_Clk__postfix_Lbl":
                    break;
                case "Form_Enter_LB_Clk__nameToRenameLbl":
                    break;
                case "Form_Enter_LB_Clk__toLbl":
                    break;

                case "Form_Enter_TB_Unfoc__UserTB":
                    break;

                default:
                    // Unknown event names return false, which marks the event as not handled by
                    // this form.
                    flag = false;
                    break;
            }
            return flag;
        }
    }
}
}
